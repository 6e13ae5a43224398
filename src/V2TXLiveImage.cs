/*
 * Plain holder for an image's raw bytes with its pixel format, width, height and content length; a
 * new instance has no bytes, zero sizes and BGRA32 format.
 */
namespace ManageLiteAV
{
	public enum V2TXLiveImageType
	{
		V2TXLiveImageTypeBGRA32
	}

	public class V2TXLiveImage
	{
		public byte[] imageSrc;
        public V2TXLiveImageType imageType;				/// 图片格式
        public uint imageWidth;						    /// 图片宽度
        public uint imageHeight;						/// 图片高度
        public uint imageLength;						/// 图片内容长度，注意不是内存长度
        public V2TXLiveImage()
        { 
            imageSrc = null;
            imageType = V2TXLiveImageType.V2TXLiveImageTypeBGRA32;
		    imageWidth = 0u;
		    imageHeight = 0u;
		    imageLength = 0u;
	    }
    }
}
