using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;

// The tests share the stand-in's and the network proxy's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ManageLiteAV.Tests;

public unsafe class MediaTests
{
	internal static sbyte* Utf8(string text)
	{
		return (sbyte*)Marshal.StringToCoTaskMemUTF8(text);
	}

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
	public void PreloadEventsReachTheCallbackAsManagedStringsUntilItIsCleared()
	{
		ITXCopyrightedMedia media = ITXCopyrightedMedia.CreateCopyRightMedia();
		RecordingPreloadCallback callback = new RecordingPreloadCallback();
		media.setPreloadCallback(callback);
		TXMediaPreloadCallbackImpl* sdk = Module1.LastCreatedMedia->m_callback;
		sdk->onPreloadStart(Utf8("歌曲-1"), Utf8("hq"));
		sdk->onPreloadProgress(Utf8("歌曲-1"), Utf8("hq"), 0.5f);
		sdk->onPreloadComplete(Utf8("歌曲-1"), Utf8("hq"), 1002, Utf8("failed"));
		media.setPreloadCallback(null);
		sdk->onPreloadStart(Utf8("dropped"), Utf8("hq"));
		Assert.Equal(new object[] { ("start", "歌曲-1", "hq"), ("progress", "歌曲-1", "hq", 0.5f), ("complete", "歌曲-1", "hq", 1002, "failed") }, callback.Events);
		ITXCopyrightedMedia.DestroyCopyRightMedia(media);
		media.Dispose();
	}

	[Fact]
	public void DestroyingNullThrows()
	{
		Assert.Throws<NullReferenceException>(() => ITXCopyrightedMedia.DestroyCopyRightMedia(null));
	}
}

internal sealed class RecordingPreloadCallback : ITXMediaPreloadCallback
{
	public readonly List<object> Events = new List<object>();

	public void onPreloadStart(string musicId, string bitrateDefinition) => Events.Add(("start", musicId, bitrateDefinition));
	public void onPreloadProgress(string musicId, string bitrateDefinition, float progress) => Events.Add(("progress", musicId, bitrateDefinition, progress));
	public void onPreloadComplete(string musicId, string bitrateDefinition, int errorCode, string msg) => Events.Add(("complete", musicId, bitrateDefinition, errorCode, msg));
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
