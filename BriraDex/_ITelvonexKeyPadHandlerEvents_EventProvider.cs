/*
 * Wraps a COM object's connection-point container so event sinks can be attached. The constructor
 * only stores the container, and Init must run before the connection point or sink-helper list is
 * used. Dispose runs Finalize, then suppresses later finalization.
 */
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
            Guid guid = typeof(_ITelvonexKeyPadHandlerEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref guid, out pCP);
            m_ConnectionPoint = pCP;
            m_aEventSinkHelpers = new ArrayList();
        }
        public _ITelvonexKeyPadHandlerEvents_EventProvider(object pUnk)
        {
            // The cast throws InvalidCastException if pUnk lacks IConnectionPointContainer.
            m_ConnectionPointContainer = (IConnectionPointContainer)pUnk;
        }
        public void Dispose()
        {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
