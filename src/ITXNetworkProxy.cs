/*
 * Keeps at most one shared ITXNetworkProxy, created lazily under a static lock, and each instance
 * owns one native proxy object obtained from NativeSdk. createTXNetworkProxy returns the shared
 * instance and creates it on first use. destroyTXNetworkProxy disposes it and clears the slot only
 * when it is given that same instance, so a later create makes a fresh one.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace ManageLiteAV
{
    public partial class ITXNetworkProxy : IDisposable
    {
		private static ITXNetworkProxy sInstance = null;
        private static Object slocker = new Object();
        private unsafe global::ITXNetworkProxy* m_network_proxy;
		
		private void Release()
		{
            DestroyNativeProxy();
        }

        public static ITXNetworkProxy createTXNetworkProxy()
        {
            lock (slocker)
            {
                if (sInstance == null)
                {
                    sInstance = new ITXNetworkProxy();
                }
                return sInstance;
            }
        }

        public static void destroyTXNetworkProxy(ITXNetworkProxy network_proxy)
        { 
            // A null argument, or any object other than the current instance, is ignored.
            lock (slocker)
            { 
                if (network_proxy != null)
                { 
                    if(sInstance != null)
                    {
                        if(network_proxy == sInstance)
                        {
                            sInstance.Dispose();
                            sInstance = null;
                        }
                    }
                }
            }
        }

        private unsafe ITXNetworkProxy()
        {
		    m_network_proxy = null;
		    if (m_network_proxy == null)
		    {
			    m_network_proxy = NativeSdk.createTXNetworkProxy();
		    }
	    }

	    [HandleProcessCorruptedStateExceptions]
	    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	    {
		    // Both branches free the native proxy; the disposing flag changes nothing here.
		    if (disposing)
		    {
			    DestroyNativeProxy();
			    return;
		    }
		    DestroyNativeProxy();
	    }
		
		public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Frees the native proxy and clears the pointer, so a second call does nothing.
		/// </summary>
		private unsafe void DestroyNativeProxy()
		{
			if (m_network_proxy != null)
			{
				NativeSdk.destroyTXNetworkProxy(m_network_proxy);
				m_network_proxy = null;
			}
		}
    }
}
