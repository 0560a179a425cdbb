using System.Security;
using System.Security.Permissions;

namespace LantaRia
{
    class ManagedD3DManager
    {
        unsafe CD3DManager* pD3DManager;

        public unsafe ManagedD3DManager()
        {
            pD3DManager = CD3DManager.Create();
        }

        unsafe void Cleanup()
        {
            if (pD3DManager != null)
            {
                pD3DManager->Release();
                // Cleared after Release so a second cleanup does not release again.
                pD3DManager = null;    // Prevent reuse of disposed object
            }
        }

        public unsafe CD3DManager* Manager
        {
            get { return pD3DManager; }
        }

        /// <summary>
        /// Releases the native manager whether disposing is true or false, since it is not managed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Cleanup();
        }
    }
}
