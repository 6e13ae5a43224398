// Stand-in for the native media SDK, which can't be had here. It only allocates and frees the
// native objects and keeps the callback objects handed to them; it reports no events by itself.
// A calling program or a test plays the SDK by calling the kept callback objects.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: InternalsVisibleTo("ManageLiteAV.Example")]
[assembly: InternalsVisibleTo("ManageLiteAV.Tests")]

/// <summary>
/// Native network proxy. Internal, so that callers writing ITXNetworkProxy get ManageLiteAV's.
/// </summary>
internal struct ITXNetworkProxy
{
}

namespace liteav
{
	public enum TXCopyrightedError
	{
	}

	/// <summary>
	/// Native media object: keeps the preload callback object handed to it.
	/// </summary>
	public unsafe struct ITXCopyrightedMedia
	{
		internal ManageLiteAV.TXMediaPreloadCallbackImpl* m_callback;

		internal void setPreloadCallback(ManageLiteAV.TXMediaPreloadCallbackImpl* callback)
		{
			m_callback = callback;
		}
	}

	/// <summary>
	/// Native song-scoring object: keeps the scoring callback object handed to it.
	/// </summary>
	public unsafe struct ITXCopyrightedSongScore
	{
		internal ManageLiteAV.TXCopyrightedSongScoreCallbackImpl* m_callback;

		internal void setSongScoreCallback(ManageLiteAV.TXCopyrightedSongScoreCallbackImpl* callback)
		{
			m_callback = callback;
		}
	}
}

namespace ManageLiteAV
{
	internal static unsafe class NativeSdk
	{
		/// <summary>
		/// The last media object created, so that its events can be reported.
		/// </summary>
		internal static liteav.ITXCopyrightedMedia* LastCreatedMedia;

		internal static liteav.ITXCopyrightedMedia* CreateCopyRightMedia()
		{
			LastCreatedMedia = (liteav.ITXCopyrightedMedia*)NativeMemory.AllocZeroed((nuint)sizeof(liteav.ITXCopyrightedMedia));
			return LastCreatedMedia;
		}

		internal static void DestroyCopyRightMedia(liteav.ITXCopyrightedMedia* media)
		{
			NativeMemory.Free(media);
		}

		internal static global::ITXNetworkProxy* createTXNetworkProxy()
		{
			return (global::ITXNetworkProxy*)NativeMemory.AllocZeroed((nuint)sizeof(global::ITXNetworkProxy));
		}

		internal static void destroyTXNetworkProxy(global::ITXNetworkProxy* proxy)
		{
			NativeMemory.Free(proxy);
		}
	}
}
