using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
namespace BriraDex
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed partial class _ITelvonexKeyPadHandlerEvents_EventProvider : _ITelvonexKeyPadHandlerEvents_Event, IDisposable
    {
        IConnectionPointContainer m_ConnectionPointContainer;
        ArrayList m_aEventSinkHelpers;
        IConnectionPoint m_ConnectionPoint;
        void Init()
        {
            IConnectionPoint pCP = null;
            Guid guid = new Guid(new byte[] { 0xFE, 0xA3, 0x15, 0x78, 0x60, 0x7D, 0xF7, 0x41, 0x81, 0x3E, 0x79, 0x43, 0x7A, 0xA4, 0x7B, 0x4D });
            // A failing HRESULT, such as no matching connection point, surfaces as a COMException.
            m_ConnectionPointContainer.FindConnectionPoint(ref guid, out pCP);
            m_ConnectionPoint = (IConnectionPoint)pCP;
            m_aEventSinkHelpers = new ArrayList();
        }
        public _ITelvonexKeyPadHandlerEvents_EventProvider(object pUnk)
        {
            // A null pUnk is stored as null; an object lacking IConnectionPointContainer throws
            // InvalidCastException.
            m_ConnectionPointContainer = (IConnectionPointContainer)pUnk;
        }
        public void Dispose()
        {
            Finalize();
            // Cleanup already ran above, so the finalizer must not repeat it.
            GC.SuppressFinalize(this);
        }
    }
}
