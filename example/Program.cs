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
		liteav.ITXCopyrightedMedia* firstNative = Module1.LastCreatedMedia;
		ITXCopyrightedMedia second = ITXCopyrightedMedia.CreateCopyRightMedia();
		Console.WriteLine($"two media objects, each with its own native object: {firstNative != Module1.LastCreatedMedia}");

		first.setPreloadCallback(new PrintingPreloadCallback());
		TXMediaPreloadCallbackImpl* preloadSdk = firstNative->m_callback;
		foreach ((string musicId, int errorCode, string msg) in new[] { ("song-1", 0, "ok"), ("song-2", 1002, "download failed") })
		{
			preloadSdk->onPreloadStart(Utf8(musicId), Utf8("hq"));
			preloadSdk->onPreloadProgress(Utf8(musicId), Utf8("hq"), 0.5f);
			preloadSdk->onPreloadComplete(Utf8(musicId), Utf8("hq"), errorCode, Utf8(msg));
		}
		first.setPreloadCallback(null);
		preloadSdk->onPreloadStart(Utf8("song-3"), Utf8("hq"));
		Console.WriteLine("with no callback set, the start of song-3 was dropped");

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

	private static sbyte* Utf8(string text)
	{
		return (sbyte*)Marshal.StringToCoTaskMemUTF8(text);
	}
}

internal sealed class PrintingPreloadCallback : ITXMediaPreloadCallback
{
	public void onPreloadStart(string musicId, string bitrateDefinition)
	{
		Console.WriteLine($"preload start: {musicId} {bitrateDefinition}");
	}
	public void onPreloadProgress(string musicId, string bitrateDefinition, float progress)
	{
		Console.WriteLine($"preload progress: {musicId} {bitrateDefinition} {progress}");
	}
	public void onPreloadComplete(string musicId, string bitrateDefinition, int errorCode, string msg)
	{
		Console.WriteLine($"preload complete: {musicId} {bitrateDefinition} error {errorCode}: {msg}");
	}
}
