/*
 * Relays MIDI scoring events from a native song-score object to a managed
 * ITXCopyrightedSongScoreCallback. The native object is reached through the public
 * m_CopyrightedSongScore pointer. The constructor leaves that pointer null, and it must be set
 * before setSongScoreCallback, which dereferences it. On the first setSongScoreCallback, four
 * private handlers are wrapped in delegates, their function pointers are stored in a zeroed native
 * TXCopyrightedSongScoreCallbackImpl, and that struct is registered with the native object. Each
 * handler converts UTF-8 arguments to strings and calls the current callback.
 */
using System;
using System.Runtime.InteropServices;

namespace ManageLiteAV
{
    public class ITXCopyrightedSongScoreNoteItem
    {
        public int startTime = 0;
        public int duration = 0;
        public int pitch = 0;
    }

    /// <summary>
    /// Numbered as liteav.TXCopyrightedError, since native error codes are mapped to it by value.
    /// </summary>
    public enum TXCopyrightedError
    {
    }

    /// <summary>
    /// Implemented by the calling program to receive song scoring events.
    /// </summary>
    public interface ITXCopyrightedSongScoreCallback
    {
        void onMIDISCoreUpdate(string musicId, int currentScore, int totalScore, int curIndex);
        /// <summary>
        /// isHit is 1 for a hit and 0 otherwise, converted by the score wrapper from the native
        /// one-byte flag.
        /// </summary>
        void onMIDIGroveAndHint(string musicId, int isHit, float timeStamp, float pitch, int viewValue);
        void onMIDIScorePrepared(string musicId);
        void onMIDIScoreError(string musicId, TXCopyrightedError errCode, string errMsg);
    }

    /// <summary>
    /// Native-side callback object that the native score object calls; it calls the managed
    /// handlers through their function pointers, the hit flag as one byte.
    /// </summary>
    internal unsafe struct TXCopyrightedSongScoreCallbackImpl
    {
        internal IntPtr m_onMIDISCoreUpdate;
        internal IntPtr m_onMIDIGroveAndHint;
        internal IntPtr m_onMIDIScorePrepared;
        internal IntPtr m_onMIDIScoreError;

        internal void onMIDISCoreUpdate(sbyte* musicId, int currentScore, int totalScore, int curIndex)
        {
            ((delegate* unmanaged<sbyte*, int, int, int, void>)m_onMIDISCoreUpdate)(musicId, currentScore, totalScore, curIndex);
        }
        /// <summary>
        /// The bool is sent as one byte, 1 or 0, matching the U1 marshalling on the managed
        /// delegate that receives it.
        /// </summary>
        internal void onMIDIGroveAndHint(sbyte* musicId, bool isHit, float timeStamp, float pitch, int viewValue)
        {
            ((delegate* unmanaged<sbyte*, byte, float, float, int, void>)m_onMIDIGroveAndHint)(musicId, isHit ? (byte)1 : (byte)0, timeStamp, pitch, viewValue);
        }
        internal void onMIDIScorePrepared(sbyte* musicId)
        {
            ((delegate* unmanaged<sbyte*, void>)m_onMIDIScorePrepared)(musicId);
        }
        /// <summary>
        /// The error code is passed on as the native enum unchanged; the managed handler converts
        /// it by value.
        /// </summary>
        internal void onMIDIScoreError(sbyte* musicId, liteav.TXCopyrightedError errCode, sbyte* errMsg)
        {
            ((delegate* unmanaged<sbyte*, liteav.TXCopyrightedError, sbyte*, void>)m_onMIDIScoreError)(musicId, errCode, errMsg);
        }
    }

    public class ITXCopyrightedSongScore
    {
		/// <summary>
		/// MarshalAs U1 makes the hit flag a single byte, so a native 0 reads as false and any
		/// nonzero byte as true.
		/// </summary>
		private unsafe delegate void MIDIGroveAndHintDelegate(sbyte* musicId, [MarshalAs(UnmanagedType.U1)] bool isHit, float timeStamp, float pitch, int viewValue);
		private unsafe delegate void MIDISCoreUpdateDelegate(sbyte* musicId, int currentScore, int totalScore, int curIndex);
		private unsafe delegate void MIDIScoreErrorDelegate(sbyte* musicId, liteav.TXCopyrightedError errCode, sbyte* errMsg);
		private unsafe delegate void MIDIScoreFinishDelegate(sbyte* musicId, int* scoreArray, int arrayCount, int totalScore);
		private unsafe delegate void MIDIScorePreparedDelegate(sbyte* musicId);
		
	    private unsafe void onMIDISCoreUpdate(sbyte* musicId, int currentScore, int totalScore, int curIndex)
	    {
		    if (m_callback != null)
		    {
				string str = Marshal.PtrToStringUTF8((IntPtr)musicId);
			    m_callback.onMIDISCoreUpdate(str, currentScore, totalScore, curIndex);
		    }
	    }
		private unsafe void onMIDIGroveAndHint(sbyte* musicId, [MarshalAs(UnmanagedType.U1)] bool isHit, float timeStamp, float pitch, int viewValue)
	    {
		    if (m_callback != null)
		    {
				string str = Marshal.PtrToStringUTF8((IntPtr)musicId);
			    // Example: a native byte of 1 gives isHit true, and the callback receives 1.
			    m_callback.onMIDIGroveAndHint(str, (isHit == true) ? 1 : 0, timeStamp, pitch, viewValue);
		    }
	    }
		private unsafe void onMIDIScorePrepared(sbyte* musicId)
	    {
		    if (m_callback != null)
		    {
			    string str = Marshal.PtrToStringUTF8((IntPtr)musicId);
				m_callback.onMIDIScorePrepared(str);
		    }
		}
		private unsafe void onMIDIScoreError(sbyte* musicId, liteav.TXCopyrightedError errCode, sbyte* errMsg)
	    {
		    if (m_callback != null)
		    { 
				string pstrMusicID = Marshal.PtrToStringUTF8((IntPtr)musicId);
				string pstrErrMsg = Marshal.PtrToStringUTF8((IntPtr)errMsg);
				// The cast keeps the numeric value, so a native code of 3 arrives as
				// (TXCopyrightedError)3 even though the managed enum has no named member for it.
				m_callback.onMIDIScoreError(pstrMusicID, (TXCopyrightedError)errCode ,pstrErrMsg);
		    }
	    }

        /// <summary>
        /// No native object is created here; because the class is not partial,
        /// m_CopyrightedSongScore stays null until it is assigned from outside this class.
        /// </summary>
        public unsafe ITXCopyrightedSongScore()
        {
            m_CopyrightedSongScore = null;
            m_callback = null;
        }

		/// <summary>
		/// Registers the handlers with the native score object in m_CopyrightedSongScore on the first
		/// call; later calls only swap the callback.
		/// </summary>
		public unsafe void setSongScoreCallback(ITXCopyrightedSongScoreCallback callback)
		{
			m_callback = callback;
			// m_callbackImpl is the registered-once flag: non-null means the struct already exists
			// and the native object holds it.
			if (m_callbackImpl == null)
			{
				m_MIDISCoreUpdateDelegate = onMIDISCoreUpdate;
				m_MIDIGroveAndHintDelegate = onMIDIGroveAndHint;
				m_MIDIScorePreparedDelegate = onMIDIScorePrepared;
				m_MIDIScoreErrorDelegate = onMIDIScoreError;
				m_callbackImpl = (TXCopyrightedSongScoreCallbackImpl*)NativeMemory.AllocZeroed((nuint)sizeof(TXCopyrightedSongScoreCallbackImpl));
				m_callbackImpl->m_onMIDISCoreUpdate = Marshal.GetFunctionPointerForDelegate(m_MIDISCoreUpdateDelegate);
				m_callbackImpl->m_onMIDIGroveAndHint = Marshal.GetFunctionPointerForDelegate(m_MIDIGroveAndHintDelegate);
				m_callbackImpl->m_onMIDIScorePrepared = Marshal.GetFunctionPointerForDelegate(m_MIDIScorePreparedDelegate);
				m_callbackImpl->m_onMIDIScoreError = Marshal.GetFunctionPointerForDelegate(m_MIDIScoreErrorDelegate);
				m_CopyrightedSongScore->setSongScoreCallback(m_callbackImpl);
			}
		}


	    public unsafe liteav.ITXCopyrightedSongScore* m_CopyrightedSongScore;
        private ITXCopyrightedSongScoreCallback m_callback;
        private unsafe TXCopyrightedSongScoreCallbackImpl* m_callbackImpl = null;
	    /// <summary>
	    /// These delegate fields keep the handlers reachable while native code holds their function
	    /// pointers; a collected delegate would leave its pointer dangling.
	    /// </summary>
	    private MIDISCoreUpdateDelegate m_MIDISCoreUpdateDelegate;
	    private MIDIGroveAndHintDelegate m_MIDIGroveAndHintDelegate;
	    private MIDIScoreFinishDelegate m_MIDIScoreFinishDelegate;
	    private MIDIScorePreparedDelegate m_MIDIScorePreparedDelegate;
	    private MIDIScoreErrorDelegate m_MIDIScoreErrorDelegate;
    }
}
