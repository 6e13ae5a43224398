// The example: a calling program of the library. Where the native SDK would report events, it
// plays the SDK through the stand-in in stubs/.
using System;
using System.Runtime.InteropServices;

namespace ManageLiteAV.Example;

internal static unsafe class Program
{
	private static void Main()
	{
		ITXCopyrightedMedia first = ITXCopyrightedMedia.CreateCopyRightMedia();
		liteav.ITXCopyrightedMedia* firstNative = NativeSdk.LastCreatedMedia;
		// NativeSdk.LastCreatedMedia is overwritten by every CreateCopyRightMedia call, so the
		// first object's native pointer must be read here, before the second one is made.
		ITXCopyrightedMedia second = ITXCopyrightedMedia.CreateCopyRightMedia();
		Console.WriteLine($"two media objects, each with its own native object: {firstNative != NativeSdk.LastCreatedMedia}");

		first.setPreloadCallback(new PrintingPreloadCallback());
		// NativeSdk keeps the callback object handed over by setPreloadCallback in m_callback;
		// calling its methods below plays the part of the SDK reporting preload events.
		TXMediaPreloadCallbackImpl* preloadSdk = firstNative->m_callback;
		sbyte* hq = Utf8("hq");
		// Two runs of start, half-way progress and completion: song-1 ends with error code 0,
		// song-2 with 1002.
		foreach ((string musicId, int errorCode, string msg) in new[] { ("song-1", 0, "ok"), ("song-2", 1002, "download failed") })
		{
			sbyte* id = Utf8(musicId);
			preloadSdk->onPreloadStart(id, hq);
			preloadSdk->onPreloadProgress(id, hq, 0.5f);
			preloadSdk->onPreloadComplete(id, hq, errorCode, Utf8(msg));
		}
		// The native object still holds the same callback object, so the SDK can still report
		// events; with no managed callback set, nothing is printed for them.
		first.setPreloadCallback(null);
		preloadSdk->onPreloadStart(Utf8("song-3"), hq);
		Console.WriteLine("with no callback set, the start of song-3 was dropped");

		ITXCopyrightedMedia.DestroyCopyRightMedia(first);
		ITXCopyrightedMedia.DestroyCopyRightMedia(second);
		// Runs after DestroyCopyRightMedia has already released second, showing that the repeated
		// release has no effect.
		second.Dispose();
		Console.WriteLine("both destroyed; a second Dispose did nothing");
		try
		{
			// Caught so that the program carries on to the proxy and scoring parts.
			ITXCopyrightedMedia.DestroyCopyRightMedia(null);
		}
		catch (NullReferenceException)
		{
			Console.WriteLine("DestroyCopyRightMedia(null) threw NullReferenceException");
		}

		ITXNetworkProxy proxy = ITXNetworkProxy.createTXNetworkProxy();
		// createTXNetworkProxy returns one shared object until it is destroyed; the next call
		// after that makes a new one.
		Console.WriteLine($"network proxy asked for twice, the same object: {ReferenceEquals(proxy, ITXNetworkProxy.createTXNetworkProxy())}");
		ITXNetworkProxy.destroyTXNetworkProxy(proxy);
		Console.WriteLine($"after destroy, a new object: {!ReferenceEquals(proxy, ITXNetworkProxy.createTXNetworkProxy())}");

		ITXCopyrightedSongScore score = new ITXCopyrightedSongScore();
		// NativeSdk has no creator for scoring objects, so a default struct in Main's own frame is
		// used and its address is put into the wrapper.
		liteav.ITXCopyrightedSongScore nativeScore = default;
		score.m_CopyrightedSongScore = &nativeScore;
		score.setSongScoreCallback(new PrintingScoreCallback());
		TXCopyrightedSongScoreCallbackImpl* scoreSdk = nativeScore.m_callback;
		sbyte* song = Utf8("song-1");
		scoreSdk->onMIDIScorePrepared(song);
		// The SDK passes the hit flag as a bool; the managed callback receives it as an int, true
		// as 1 and false as 0.
		scoreSdk->onMIDIGroveAndHint(song, true, 1.5f, 60f, 3);
		scoreSdk->onMIDIGroveAndHint(song, false, 2.5f, 62f, 0);
		scoreSdk->onMIDISCoreUpdate(song, 80, 100, 0);
		scoreSdk->onMIDISCoreUpdate(song, 150, 200, 1);
		// The native error enum declares no members, so a raw code is cast; the callback gets the
		// same number as a managed TXCopyrightedError.
		scoreSdk->onMIDIScoreError(song, (liteav.TXCopyrightedError)3, Utf8("pitch data missing"));

		V2TXLiveImage image = new V2TXLiveImage();
		Console.WriteLine($"new V2TXLiveImage: {image.imageType}, {image.imageWidth}x{image.imageHeight}, {image.imageLength} bytes");
	}

	/// <summary>
	/// Copies the text into unmanaged memory as null-terminated UTF-8, the form the native
	/// callbacks take their strings in.
	/// </summary>
	private static sbyte* Utf8(string text)
	{
		return (sbyte*)Marshal.StringToCoTaskMemUTF8(text);
	}
}

internal sealed class PrintingPreloadCallback : ITXMediaPreloadCallback
{
	public void onPreloadStart(string musicId, string bitrateDefinition) => Console.WriteLine($"preload start: {musicId} {bitrateDefinition}");
	public void onPreloadProgress(string musicId, string bitrateDefinition, float progress) => Console.WriteLine($"preload progress: {musicId} {bitrateDefinition} {progress}");
	public void onPreloadComplete(string musicId, string bitrateDefinition, int errorCode, string msg) => Console.WriteLine($"preload complete: {musicId} {bitrateDefinition} error {errorCode}: {msg}");
}

internal sealed class PrintingScoreCallback : ITXCopyrightedSongScoreCallback
{
	public void onMIDISCoreUpdate(string musicId, int currentScore, int totalScore, int curIndex) => Console.WriteLine($"score update: {musicId} {currentScore}/{totalScore} at {curIndex}");
	public void onMIDIGroveAndHint(string musicId, int isHit, float timeStamp, float pitch, int viewValue) => Console.WriteLine($"grove and hint: {musicId} hit {isHit} at {timeStamp}, pitch {pitch}, view {viewValue}");
	public void onMIDIScorePrepared(string musicId) => Console.WriteLine($"score prepared: {musicId}");
	public void onMIDIScoreError(string musicId, TXCopyrightedError errCode, string errMsg) => Console.WriteLine($"score error: {musicId} {errCode}: {errMsg}");
}
