// The example: a calling program of the library. Where the native SDK would report events, it
// plays the SDK through the stand-in in stubs/.
using System;

namespace ManageLiteAV.Example;

internal static unsafe class Program
{
	private static void Main()
	{
		ITXCopyrightedMedia first = ITXCopyrightedMedia.CreateCopyRightMedia();
		liteav.ITXCopyrightedMedia* firstNative = Module1.LastCreatedMedia;
		ITXCopyrightedMedia second = ITXCopyrightedMedia.CreateCopyRightMedia();
		Console.WriteLine($"two media objects, each with its own native object: {firstNative != Module1.LastCreatedMedia}");
		ITXCopyrightedMedia.DestroyCopyRightMedia(first);
		ITXCopyrightedMedia.DestroyCopyRightMedia(second);
		second.Dispose();
		Console.WriteLine("both destroyed; a second Dispose did nothing");
		try
		{
			ITXCopyrightedMedia.DestroyCopyRightMedia(null);
		}
		catch (NullReferenceException)
		{
			Console.WriteLine("DestroyCopyRightMedia(null) threw NullReferenceException");
		}

		ITXNetworkProxy proxy = ITXNetworkProxy.createTXNetworkProxy();
		Console.WriteLine($"network proxy asked for twice, the same object: {ReferenceEquals(proxy, ITXNetworkProxy.createTXNetworkProxy())}");
		ITXNetworkProxy.destroyTXNetworkProxy(proxy);
		Console.WriteLine($"after destroy, a new object: {!ReferenceEquals(proxy, ITXNetworkProxy.createTXNetworkProxy())}");

		V2TXLiveImage image = new V2TXLiveImage();
		Console.WriteLine($"new V2TXLiveImage: {image.imageType}, {image.imageWidth}x{image.imageHeight}, {image.imageLength} bytes");
	}
}
