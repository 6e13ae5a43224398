using System;
using System.Runtime.InteropServices;

namespace ManageLiteAV
{
	public partial class ITXCopyrightedMedia : IDisposable

	{
		private delegate void AddrefDelegate();
		private delegate void AddrefRelease();
		
		private unsafe delegate void PreloadStartDelegate(sbyte* musicId, sbyte* bitrateDefinition);
		private unsafe delegate void PreloadProgressDelegate(sbyte* musicId, sbyte* bitrateDefinition, float progress);
		private unsafe delegate void PreloadCompleteDelegate(sbyte* musicId, sbyte* bitrateDefinition, int errorCode, sbyte* msg);

	    /// <summary>
	    /// Native object owned by this wrapper; null after Dispose.
	    /// </summary>
	    private unsafe liteav.ITXCopyrightedMedia* m_copyrightedMedia;
	    /// <summary>
	    /// Native memory holding the three function pointers; null until the first
	    /// setPreloadCallback and again after Dispose.
	    /// </summary>
	    private unsafe TXMediaPreloadCallbackImpl* m_callbackImpl = null;
	    /// <summary>
	    /// These delegate fields keep alive the delegates whose function pointers were handed to
	    /// native code; without them the garbage collector could reclaim a delegate and leave its
	    /// pointer dangling.
	    /// </summary>
	    private PreloadStartDelegate m_PreloadStartDelegate;
	    private PreloadProgressDelegate m_PreloadProgressDelegate;
	    private PreloadCompleteDelegate m_PreloadCompleteDelegate;
	    /// <summary>
	    /// Read by each handler on every event, so replacing it redirects later events; while it is
	    /// null, events are dropped.
	    /// </summary>
	    private ITXMediaPreloadCallback m_callback = null;

		private unsafe ITXCopyrightedMedia()
		{
		    m_copyrightedMedia = null;
		    m_callbackImpl = null;
		    m_copyrightedMedia = NativeSdk.CreateCopyRightMedia();


	    }
	    public static ITXCopyrightedMedia CreateCopyRightMedia()
	    { 
			return new ITXCopyrightedMedia();
		}

	    /// <summary>
	    /// Same as calling Dispose on the instance; a null instance throws NullReferenceException.
	    /// </summary>
	    public static void DestroyCopyRightMedia(ITXCopyrightedMedia instance)
	    {
		    instance.Dispose();
		}

		/// <summary>
		/// Registers the handlers with the native media object on the first call; later calls only
		/// swap the callback.
		/// </summary>
		public unsafe void setPreloadCallback(ITXMediaPreloadCallback callback)
		{
			m_callback = callback;
			if (m_callbackImpl == null)
			{
				m_PreloadStartDelegate = onPreloadStart;
				m_PreloadProgressDelegate = onPreloadProgress;
				m_PreloadCompleteDelegate = onPreloadComplete;
				// NativeMemory allocates outside the managed heap, so the struct's address stays
				// fixed while native code holds it.
				m_callbackImpl = (TXMediaPreloadCallbackImpl*)NativeMemory.AllocZeroed((nuint)sizeof(TXMediaPreloadCallbackImpl));
				m_callbackImpl->m_onPreloadStart = Marshal.GetFunctionPointerForDelegate(m_PreloadStartDelegate);
				m_callbackImpl->m_onPreloadProgress = Marshal.GetFunctionPointerForDelegate(m_PreloadProgressDelegate);
				m_callbackImpl->m_onPreloadComplete = Marshal.GetFunctionPointerForDelegate(m_PreloadCompleteDelegate);
				// Registered only once; the native object keeps calling through this same struct,
				// which is why later calls need only update m_callback.
				m_copyrightedMedia->setPreloadCallback(m_callbackImpl);
			}
		}
		
		private unsafe void onPreloadStart(sbyte* musicId, sbyte* bitrateDefinition)
    	{
    		// A null callback skips the string conversion entirely.
    		if(m_callback != null)
    		{
			    string pstrMusicID = Marshal.PtrToStringUTF8((IntPtr)musicId);
			    string pstrBitrateDefinition = Marshal.PtrToStringUTF8((IntPtr)bitrateDefinition);
			    m_callback.onPreloadStart(pstrMusicID, pstrBitrateDefinition);
		    }
	    }
		private unsafe void onPreloadProgress(sbyte* musicId, sbyte* bitrateDefinition, float progress)
		{
			if(m_callback != null)
			{
			    string pstrMusicID = Marshal.PtrToStringUTF8((IntPtr)musicId);
			    string pstrBitrateDefinition = Marshal.PtrToStringUTF8((IntPtr)bitrateDefinition);
			    m_callback.onPreloadProgress(pstrMusicID, pstrBitrateDefinition, progress);
			}
		}
		private unsafe void onPreloadComplete(sbyte* musicId, sbyte* bitrateDefinition, int errorCode, sbyte* msg)
        {
            if(m_callback != null)
            {
	            string pstrMusicID, pstrBitrateDefinition, pstrMsg;
			    // PtrToStringUTF8 turns a null pointer into a null string, so a missing message
			    // reaches the callback as null.
			    pstrMusicID = Marshal.PtrToStringUTF8((IntPtr)musicId);
			    pstrBitrateDefinition = Marshal.PtrToStringUTF8((IntPtr)bitrateDefinition);
			    pstrMsg = Marshal.PtrToStringUTF8((IntPtr)msg);
                m_callback.onPreloadComplete(pstrMusicID, pstrBitrateDefinition, errorCode, pstrMsg);
           }
        }
		

#region IDisposable Support
		/// <summary>
		/// Frees the native media object and clears the pointer, so a second call does nothing.
		/// </summary>
		protected virtual unsafe void Dispose(bool disposing)
		{
			if (m_copyrightedMedia != null)
			{
				NativeSdk.DestroyCopyRightMedia(m_copyrightedMedia);
				m_copyrightedMedia = null;
			}
			// NativeMemory.Free ignores a null pointer, so this also works when setPreloadCallback
			// was never called.
			NativeMemory.Free(m_callbackImpl);
			m_callbackImpl = null;
		}

		public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
#endregion
	}

	/// <summary>
	/// Implemented by the calling program to receive preload events.
	/// </summary>
	public interface ITXMediaPreloadCallback
	{
		void onPreloadStart(string musicId, string bitrateDefinition);
		void onPreloadProgress(string musicId, string bitrateDefinition, float progress);
		void onPreloadComplete(string musicId, string bitrateDefinition, int errorCode, string msg);
	}

	/// <summary>
	/// Native-side callback object that the native media object calls; it calls the managed
	/// handlers through their function pointers.
	/// </summary>
	internal unsafe struct TXMediaPreloadCallbackImpl
	{
		internal IntPtr m_onPreloadStart;
		internal IntPtr m_onPreloadProgress;
		internal IntPtr m_onPreloadComplete;

		/// <summary>
		/// Each method reinterprets its stored IntPtr as an unmanaged function pointer whose
		/// parameters match the managed delegate, so these signatures and the delegate types must
		/// stay in step.
		/// </summary>
		internal void onPreloadStart(sbyte* musicId, sbyte* bitrateDefinition)
		{
			((delegate* unmanaged<sbyte*, sbyte*, void>)m_onPreloadStart)(musicId, bitrateDefinition);
		}
		internal void onPreloadProgress(sbyte* musicId, sbyte* bitrateDefinition, float progress)
		{
			((delegate* unmanaged<sbyte*, sbyte*, float, void>)m_onPreloadProgress)(musicId, bitrateDefinition, progress);
		}
		internal void onPreloadComplete(sbyte* musicId, sbyte* bitrateDefinition, int errorCode, sbyte* msg)
		{
			((delegate* unmanaged<sbyte*, sbyte*, int, sbyte*, void>)m_onPreloadComplete)(musicId, bitrateDefinition, errorCode, msg);
		}
	}
}
