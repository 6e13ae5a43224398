/*
 * xUnit tests drive the ManageLiteAV wrappers through NativeSdk. Each test makes a wrapper, reads
 * the callback object NativeSdk kept for it, and calls that object as the SDK would. It then
 * compares the events a RecordingCallback collected with the expected list. Parallel runs are
 * turned off because NativeSdk.LastCreatedMedia and the current network proxy are static and
 * shared by all tests.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;

// The tests share the stand-in's and the network proxy's static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ManageLiteAV.Tests;

public unsafe class MediaTests
{
	/// <summary>
	/// Shared with SongScoreTests. Each call allocates new unmanaged memory.
	/// </summary>
	internal static sbyte* Utf8(string text)
	{
		return (sbyte*)Marshal.StringToCoTaskMemUTF8(text);
	}

	[Fact]
	public void EachMediaOwnsItsNativeObjectAndASecondDisposeDoesNothing()
	{
		ITXCopyrightedMedia first = ITXCopyrightedMedia.CreateCopyRightMedia();
		// Read before the second create, because that call overwrites LastCreatedMedia.
		liteav.ITXCopyrightedMedia* firstNative = NativeSdk.LastCreatedMedia;
		ITXCopyrightedMedia second = ITXCopyrightedMedia.CreateCopyRightMedia();
		Assert.True(firstNative != NativeSdk.LastCreatedMedia);
		// second is released by Destroy and then Dispose, first by Dispose alone, so both release
		// paths run.
		ITXCopyrightedMedia.DestroyCopyRightMedia(second);
		second.Dispose();
		first.Dispose();
	}

	[Fact]
	public void PreloadEventsReachTheCallbackAsManagedStringsUntilItIsCleared()
	{
		ITXCopyrightedMedia media = ITXCopyrightedMedia.CreateCopyRightMedia();
		RecordingCallback callback = new RecordingCallback();
		media.setPreloadCallback(callback);
		TXMediaPreloadCallbackImpl* sdk = NativeSdk.LastCreatedMedia->m_callback;
		// The non-ASCII id checks that the UTF-8 bytes come back unchanged as a managed string.
		sbyte* id = Utf8("歌曲-1"), hq = Utf8("hq");
		sdk->onPreloadStart(id, hq);
		sdk->onPreloadProgress(id, hq, 0.5f);
		sdk->onPreloadComplete(id, hq, 1002, Utf8("failed"));
		media.setPreloadCallback(null);
		// Sent after the callback is cleared, and so missing from the expected list below, which
		// has three entries.
		sdk->onPreloadStart(id, hq);
		// The tuples are compared by value, so the progress 0.5f and the error code 1002 must
		// match exactly.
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

/// <summary>
/// Stores each event as a tuple tagged by its kind, in arrival order, for both callback interfaces
/// in one list.
/// </summary>
internal sealed class RecordingCallback : ITXMediaPreloadCallback, ITXCopyrightedSongScoreCallback
{
	public readonly List<object> Events = new List<object>();

	public void onPreloadStart(string musicId, string bitrateDefinition) => Events.Add(("start", musicId, bitrateDefinition));
	public void onPreloadProgress(string musicId, string bitrateDefinition, float progress) => Events.Add(("progress", musicId, bitrateDefinition, progress));
	public void onPreloadComplete(string musicId, string bitrateDefinition, int errorCode, string msg) => Events.Add(("complete", musicId, bitrateDefinition, errorCode, msg));
	public void onMIDISCoreUpdate(string musicId, int currentScore, int totalScore, int curIndex) => Events.Add(("update", musicId, currentScore, totalScore, curIndex));
	public void onMIDIGroveAndHint(string musicId, int isHit, float timeStamp, float pitch, int viewValue) => Events.Add(("hint", musicId, isHit, timeStamp, pitch, viewValue));
	public void onMIDIScorePrepared(string musicId) => Events.Add(("prepared", musicId));
	public void onMIDIScoreError(string musicId, TXCopyrightedError errCode, string errMsg) => Events.Add(("error", musicId, errCode, errMsg));
}

public unsafe class SongScoreTests
{
	[Fact]
	public void ScoringEventsReachTheCallbackWithTheHitFlagAndErrorCodeConverted()
	{
		ITXCopyrightedSongScore score = new ITXCopyrightedSongScore();
		liteav.ITXCopyrightedSongScore native = default;
		score.m_CopyrightedSongScore = &native;
		// The callback object exists even with a null managed callback, and this first prepared
		// event is dropped: the expected list holds only one.
		score.setSongScoreCallback(null);
		TXCopyrightedSongScoreCallbackImpl* sdk = native.m_callback;
		sbyte* id = MediaTests.Utf8("歌曲-1");
		sdk->onMIDIScorePrepared(id);
		RecordingCallback callback = new RecordingCallback();
		score.setSongScoreCallback(callback);
		sdk->onMIDIScorePrepared(id);
		sdk->onMIDIGroveAndHint(id, true, 1.5f, 60f, 3);
		sdk->onMIDIGroveAndHint(id, false, 2.5f, 62f, 0);
		sdk->onMIDISCoreUpdate(id, 80, 100, 0);
		sdk->onMIDIScoreError(id, (liteav.TXCopyrightedError)5, MediaTests.Utf8("bad"));
		// true arrives as 1 and false as 0, and error code 5 arrives as the same number.
		Assert.Equal(new object[] { ("prepared", "歌曲-1"), ("hint", "歌曲-1", 1, 1.5f, 60f, 3), ("hint", "歌曲-1", 0, 2.5f, 62f, 0), ("update", "歌曲-1", 80, 100, 0), ("error", "歌曲-1", (TXCopyrightedError)5, "bad") }, callback.Events);
	}
}

public class NetworkProxyTests
{
	[Fact]
	public void TheProxyIsSharedUntilItsCurrentInstanceIsDestroyed()
	{
		ITXNetworkProxy proxy = ITXNetworkProxy.createTXNetworkProxy();
		Assert.Same(proxy, ITXNetworkProxy.createTXNetworkProxy());
		// Destroying null leaves the current shared instance in place.
		ITXNetworkProxy.destroyTXNetworkProxy(null);
		Assert.Same(proxy, ITXNetworkProxy.createTXNetworkProxy());
		ITXNetworkProxy.destroyTXNetworkProxy(proxy);
		ITXNetworkProxy next = ITXNetworkProxy.createTXNetworkProxy();
		Assert.NotSame(proxy, next);
		// proxy is no longer the current instance, so destroying it again leaves next shared.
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
		// Width, height and length of a new image are all 0, like the three note fields below.
		Assert.Equal((0u, 0u, 0u), (image.imageWidth, image.imageHeight, image.imageLength));
		ITXCopyrightedSongScoreNoteItem note = new ITXCopyrightedSongScoreNoteItem();
		Assert.Equal((0, 0, 0), (note.startTime, note.duration, note.pitch));
	}
}
