using System;
using Xunit;

// The tests share the stand-in's and the network proxy's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ManageLiteAV.Tests;

public unsafe class MediaTests
{
	[Fact]
	public void EachMediaOwnsItsNativeObjectAndASecondDisposeDoesNothing()
	{
		ITXCopyrightedMedia first = ITXCopyrightedMedia.CreateCopyRightMedia();
		liteav.ITXCopyrightedMedia* firstNative = Module1.LastCreatedMedia;
		ITXCopyrightedMedia second = ITXCopyrightedMedia.CreateCopyRightMedia();
		Assert.True(firstNative != Module1.LastCreatedMedia);
		ITXCopyrightedMedia.DestroyCopyRightMedia(second);
		second.Dispose();
		first.Dispose();
	}

	[Fact]
	public void DestroyingNullThrows()
	{
		Assert.Throws<NullReferenceException>(() => ITXCopyrightedMedia.DestroyCopyRightMedia(null));
	}
}

public class NetworkProxyTests
{
	[Fact]
	public void TheProxyIsSharedUntilItsCurrentInstanceIsDestroyed()
	{
		ITXNetworkProxy proxy = ITXNetworkProxy.createTXNetworkProxy();
		Assert.Same(proxy, ITXNetworkProxy.createTXNetworkProxy());
		ITXNetworkProxy.destroyTXNetworkProxy(null);
		Assert.Same(proxy, ITXNetworkProxy.createTXNetworkProxy());
		ITXNetworkProxy.destroyTXNetworkProxy(proxy);
		ITXNetworkProxy next = ITXNetworkProxy.createTXNetworkProxy();
		Assert.NotSame(proxy, next);
		ITXNetworkProxy.destroyTXNetworkProxy(proxy);
		Assert.Same(next, ITXNetworkProxy.createTXNetworkProxy());
	}
}

public class DataClassTests
{
	[Fact]
	public void NewDataObjectsHoldTheirDefaults()
	{
		V2TXLiveImage image = new V2TXLiveImage();
		Assert.Null(image.imageSrc);
		Assert.Equal(V2TXLiveImageType.V2TXLiveImageTypeBGRA32, image.imageType);
		Assert.Equal((0u, 0u, 0u), (image.imageWidth, image.imageHeight, image.imageLength));
		ITXCopyrightedSongScoreNoteItem note = new ITXCopyrightedSongScoreNoteItem();
		Assert.Equal((0, 0, 0), (note.startTime, note.duration, note.pitch));
	}
}
