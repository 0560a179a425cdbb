using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BriraDex
{
    // Callback sink helper of the jog shuttle: one delegate per event, set by the provider's add
    // method that advised it.
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _ITelvonexJogShuttleEvents_SinkHelper : _ITelvonexJogShuttleEvents
    {
        internal _ITelvonexJogShuttleEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }

        public int m_dwCookie;
        public _ITelvonexJogShuttleEvents_ButtonDownEventHandler m_ButtonDownDelegate;
        public _ITelvonexJogShuttleEvents_ButtonUpEventHandler m_ButtonUpDelegate;
        public _ITelvonexJogShuttleEvents_ShuttleMoveEventHandler m_ShuttleMoveDelegate;
        public _ITelvonexJogShuttleEvents_JogMoveEventHandler m_JogMoveDelegate;
        public _ITelvonexJogShuttleEvents_ErrorEventHandler m_ErrorDelegate;

        public void ButtonDown(int button)
        {
            if (m_ButtonDownDelegate != null)
                m_ButtonDownDelegate(button);
        }

        public void ButtonUp(int button)
        {
            if (m_ButtonUpDelegate != null)
                m_ButtonUpDelegate(button);
        }

        public void ShuttleMove(int position)
        {
            if (m_ShuttleMoveDelegate != null)
                m_ShuttleMoveDelegate(position);
        }

        public void JogMove(int delta)
        {
            if (m_JogMoveDelegate != null)
                m_JogMoveDelegate(delta);
        }

        public void Error(int errorCode)
        {
            if (m_ErrorDelegate != null)
                m_ErrorDelegate(errorCode);
        }
    }

    internal static class EventProviderCleanup
    {
        /// <summary>
        /// Unadvises every sink and releases the connection point. Only a COM object is released;
        /// a managed connection point is left to the collector.
        /// </summary>
        internal static void Release(IConnectionPoint connectionPoint, ArrayList sinks, Converter<object, int> cookieOf)
        {
            if (connectionPoint == null)
                return;
            if (sinks != null)
            {
                foreach (object sink in sinks)
                    connectionPoint.Unadvise(cookieOf(sink));
            }
            if (Marshal.IsComObject(connectionPoint))
                Marshal.ReleaseComObject(connectionPoint);
        }
    }

    internal sealed partial class _ITelvonexJogShuttleEvents_EventProvider
    {
        // C# joins no interface event to methods named add_X and remove_X, so each event of the
        // interface is implemented here and forwards to them.
        event _ITelvonexJogShuttleEvents_ButtonDownEventHandler _ITelvonexJogShuttleEvents_Event.ButtonDown
        {
            add { add_ButtonDown(value); }
            remove { remove_ButtonDown(value); }
        }

        event _ITelvonexJogShuttleEvents_ButtonUpEventHandler _ITelvonexJogShuttleEvents_Event.ButtonUp
        {
            add { add_ButtonUp(value); }
            remove { remove_ButtonUp(value); }
        }

        event _ITelvonexJogShuttleEvents_ShuttleMoveEventHandler _ITelvonexJogShuttleEvents_Event.ShuttleMove
        {
            add { add_ShuttleMove(value); }
            remove { remove_ShuttleMove(value); }
        }

        event _ITelvonexJogShuttleEvents_JogMoveEventHandler _ITelvonexJogShuttleEvents_Event.JogMove
        {
            add { add_JogMove(value); }
            remove { remove_JogMove(value); }
        }

        event _ITelvonexJogShuttleEvents_ErrorEventHandler _ITelvonexJogShuttleEvents_Event.Error
        {
            add { add_Error(value); }
            remove { remove_Error(value); }
        }

        // Called by Dispose: a destructor could not be called from there.
        public void Finalize()
        {
            lock (this)
            {
                EventProviderCleanup.Release(m_ConnectionPoint, m_aEventSinkHelpers, sink => ((_ITelvonexJogShuttleEvents_SinkHelper)sink).m_dwCookie);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }

    internal sealed partial class _ITelvonexKeyPadEvents_EventProvider
    {
        // Its events name no member, so no sink is ever advised: only the connection point is
        // released.
        public void Finalize()
        {
            lock (this)
            {
                EventProviderCleanup.Release(m_ConnectionPoint, null, null);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }

    internal sealed partial class _ITelvonexKeyPadHandlerEvents_EventProvider
    {
        public void Finalize()
        {
            lock (this)
            {
                EventProviderCleanup.Release(m_ConnectionPoint, m_aEventSinkHelpers, sink => ((_ITelvonexKeyPadHandlerEvents_SinkHelper)sink).m_dwCookie);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }
    }
}
