/*
 * Declares managed wrappers for a set of COM device objects (jog shuttles, joysticks, keypads, and
 * handler objects that enumerate and fetch them), plus a provider that turns .NET event
 * subscriptions into COM connection-point subscriptions. Calls on the classes and interfaces go
 * straight to the native objects through InternalCall externs, identified by DispId and interface
 * GUID. For events, the first add_ call finds the jog shuttle events connection point on the
 * container. Each add_ call then advises one new sink helper per handler and stores it in a shared
 * list. Each remove_ call unadvises the matching helper and releases the connection point once the
 * list empties. All add and remove calls on one provider serialize on a lock on the provider
 * itself.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BriraDex
{
    // Helper for Event Handling
    internal sealed partial class _ITelvonexJogShuttleEvents_EventProvider
        : _ITelvonexJogShuttleEvents_Event, System.IDisposable
    {
        // Constructor
        public _ITelvonexJogShuttleEvents_EventProvider(object container)
        {
            // The container is the COM object whose events are wanted; the cast asks it for
            // IConnectionPointContainer, and nothing else is looked up until the first handler is
            // added.
            m_ConnectionPointContainer
                = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
        }

        // Implement IDisposable
        public void Dispose()
        {
            // Finalize is called directly here to run the provider's cleanup now; SuppressFinalize
            // then stops the garbage collector from running the finalizer a second time.
            Finalize();
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called only under the lock and only when m_ConnectionPoint is null, that is, before the
        /// first subscription or after the last one was removed. It looks up the connection point
        /// by the events interface GUID and starts a fresh, empty helper list, so the connection
        /// point and the list become non-null together.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pConnectionPoint = null;

            // typeof(...).GUID reads the Guid attribute of the events interface;
            // FindConnectionPoint takes it by ref because the COM signature passes a pointer to
            // the IID.
            System.Guid EventsGuid = typeof(_ITelvonexJogShuttleEvents).GUID;

            m_ConnectionPointContainer.FindConnectionPoint(ref EventsGuid, out pConnectionPoint);
            m_ConnectionPoint = pConnectionPoint;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Every handler gets its own sink helper and its own Advise call, so adding two handlers
        /// creates two independent COM subscriptions with two cookies, and adding the same handler
        /// twice subscribes it twice.
        /// </summary>
        public void add_ButtonDown(_ITelvonexJogShuttleEvents_ButtonDownEventHandler handler)
        {
            // The lock covers lazy initialization, Advise and the list update, so two threads
            // adding handlers at once cannot both run Init or interleave changes to the list.
            lock (this)
            {
                // The first subscription, or the first after the list emptied, needs Init; later
                // adds reuse the same connection point and list.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ITelvonexJogShuttleEvents_SinkHelper helper = new _ITelvonexJogShuttleEvents_SinkHelper();

                int cookie;

                // Advise hands the helper to the COM object as its event sink and returns a cookie
                // identifying this subscription; the cookie is kept on the helper because Unadvise
                // needs it.
                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                // Only the ButtonDown slot of this helper is set; its other delegate fields stay
                // null, which is how the remove_ methods tell which event a helper belongs to.
                helper.m_ButtonDownDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Removes at most one subscription: the first helper in list order whose ButtonDown
        /// delegate equals the handler. A handler added twice needs two removals; a handler never
        /// added, or a call before any add, does nothing.
        /// </summary>
        public void remove_ButtonDown(_ITelvonexJogShuttleEvents_ButtonDownEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // size is the count before removal; the loop breaks right after RemoveAt, so
                    // the shifted indices are never read.
                    int size = m_aEventSinkHelpers.Count;

                    for (int index = 0; index < size; index++)
                    {
                        _ITelvonexJogShuttleEvents_SinkHelper helper = (_ITelvonexJogShuttleEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Delegate Equals compares target and method, so a separately created
                        // delegate for the same method on the same object still matches.
                        if (helper.m_ButtonDownDelegate != null && helper.m_ButtonDownDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise with the stored cookie ends only this helper's
                            // subscription; other helpers on the same connection point keep their
                            // own cookies and subscriptions.
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                            // size counts helpers of all five events, since they share one list.
                            // With two helpers, size is 2 and the connection point stays after one
                            // removal. With one left, size is 1, so removing it releases the
                            // connection point and drops the list, and the next add_ calls Init
                            // again.
                            if (size <= 1)
                            {
                                // ReleaseComObject lowers the runtime callable wrapper's reference
                                // count on the connection point; nulling the field afterwards is
                                // what makes the next add_ look it up again.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_ButtonDown, but the handler goes into the helper's ButtonUp slot.
        /// </summary>
        public void add_ButtonUp(_ITelvonexJogShuttleEvents_ButtonUpEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ITelvonexJogShuttleEvents_SinkHelper helper = new _ITelvonexJogShuttleEvents_SinkHelper();

                int cookie;

                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ButtonUpDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Same as remove_ButtonDown, matching on the ButtonUp slot; removing the last helper of
        /// any kind releases the shared connection point.
        /// </summary>
        public void remove_ButtonUp(_ITelvonexJogShuttleEvents_ButtonUpEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int size = m_aEventSinkHelpers.Count;

                    for (int index = 0; index < size; index++)
                    {
                        _ITelvonexJogShuttleEvents_SinkHelper helper = (_ITelvonexJogShuttleEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (helper.m_ButtonUpDelegate != null && helper.m_ButtonUpDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                            if (size <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_ButtonDown, with the handler stored in the ShuttleMove slot.
        /// </summary>
        public void add_ShuttleMove(_ITelvonexJogShuttleEvents_ShuttleMoveEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ITelvonexJogShuttleEvents_SinkHelper helper = new _ITelvonexJogShuttleEvents_SinkHelper();

                int cookie;

                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ShuttleMoveDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Matches on the ShuttleMove slot; only the first equal handler in list order is removed.
        /// </summary>
        public void remove_ShuttleMove(_ITelvonexJogShuttleEvents_ShuttleMoveEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int size = m_aEventSinkHelpers.Count;

                    for (int index = 0; index < size; index++)
                    {
                        _ITelvonexJogShuttleEvents_SinkHelper helper = (_ITelvonexJogShuttleEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (helper.m_ShuttleMoveDelegate != null && helper.m_ShuttleMoveDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                            if (size <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_ButtonDown, with the handler stored in the JogMove slot.
        /// </summary>
        public void add_JogMove(_ITelvonexJogShuttleEvents_JogMoveEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ITelvonexJogShuttleEvents_SinkHelper helper = new _ITelvonexJogShuttleEvents_SinkHelper();

                int cookie;

                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_JogMoveDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Matches on the JogMove slot and otherwise follows remove_ButtonDown step for step.
        /// </summary>
        public void remove_JogMove(_ITelvonexJogShuttleEvents_JogMoveEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int size = m_aEventSinkHelpers.Count;

                    for (int index = 0; index < size; index++)
                    {
                        _ITelvonexJogShuttleEvents_SinkHelper helper = (_ITelvonexJogShuttleEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (helper.m_JogMoveDelegate != null && helper.m_JogMoveDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                            if (size <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_ButtonDown, with the handler stored in the Error slot.
        /// </summary>
        public void add_Error(_ITelvonexJogShuttleEvents_ErrorEventHandler handler)
        {
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _ITelvonexJogShuttleEvents_SinkHelper helper = new _ITelvonexJogShuttleEvents_SinkHelper();

                int cookie;

                m_ConnectionPoint.Advise(helper, out cookie);
                helper.m_dwCookie = cookie;
                helper.m_ErrorDelegate = handler;
                m_aEventSinkHelpers.Add(helper);
            }
        }

        /// <summary>
        /// Matches on the Error slot; as in the other remove_ methods, the connection point is
        /// released when the list held one helper before this removal.
        /// </summary>
        public void remove_Error(_ITelvonexJogShuttleEvents_ErrorEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    int size = m_aEventSinkHelpers.Count;

                    for (int index = 0; index < size; index++)
                    {
                        _ITelvonexJogShuttleEvents_SinkHelper helper = (_ITelvonexJogShuttleEvents_SinkHelper)m_aEventSinkHelpers[index];
                        if (helper.m_ErrorDelegate != null && helper.m_ErrorDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                            if (size <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        // Container for ConnectionPoint
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer
          m_ConnectionPointContainer;
        // Array of EventSinks
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null before the first add and after the last removal; while it is non-null,
        /// m_aEventSinkHelpers is non-null too, which the add_ methods rely on when they skip Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
    }

    // Callback sink helpers
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _ITelvonexKeyPadHandlerEvents_SinkHelper : _ITelvonexKeyPadHandlerEvents
    {
        /// <summary>
        /// The internal constructor limits creation to this assembly; the cookie starts at 0 until
        /// an Advise result is stored in it.
        /// </summary>
        internal _ITelvonexKeyPadHandlerEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }

        // Storage for cookie
        public int m_dwCookie;
    }

    /// <summary>Device Handling Classes</summary>
    [ComImport]
    [Guid("EAF0CE54-D6BD-4D84-BD30-B02146944DEE")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("BriraDex._ITelvonexJogShuttleEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class TelvonexJogShuttleClass : ITelvonexJogShuttle, TelvonexJogShuttle, _ITelvonexJogShuttleEvents_Event
    {
        /// <summary>
        /// InternalCall externs have no managed body; each call goes to the COM object created for
        /// this class GUID. These DispIds must match ITelvonexJogShuttle and the native type library.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void Activate();

        /// <summary>
        /// These members take no arguments and return nothing, so a failing native call reaches the
        /// caller only as an exception from the runtime's HRESULT translation.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void DeActivate();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void Close();

        /// <summary>
        /// The five events share names with the add_/remove_ pairs of
        /// _ITelvonexJogShuttleEvents_EventProvider above. ComSourceInterfaces names
        /// _ITelvonexJogShuttleEvents as the source interface, in the null-separated,
        /// double-null-terminated list format that attribute expects.
        /// </summary>
        public virtual extern event _ITelvonexJogShuttleEvents_ButtonDownEventHandler ButtonDown;
        public virtual extern event _ITelvonexJogShuttleEvents_ButtonUpEventHandler ButtonUp;
        public virtual extern event _ITelvonexJogShuttleEvents_ShuttleMoveEventHandler ShuttleMove;
        public virtual extern event _ITelvonexJogShuttleEvents_JogMoveEventHandler JogMove;
        public virtual extern event _ITelvonexJogShuttleEvents_ErrorEventHandler Error;
    }

    /// <summary>
    /// A jog shuttle can be fetched by index, by id or by name; all three return the same
    /// TelvonexJogShuttle interface.
    /// </summary>
    [ComImport]
    [Guid("7CC50CF7-AB83-4DF7-80A9-CA43FB554BBB")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class TelvonexJogShuttleHandlerClass : ITelvonexJogShuttleHandler, TelvonexJogShuttleHandler
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern int EnumerateJogShuttles();

        /// <summary>
        /// Each lookup returns the coclass interface TelvonexJogShuttle, marshaled as a COM
        /// interface pointer, so the caller receives a runtime callable wrapper around the native
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        public virtual extern TelvonexJogShuttle GetJogShuttle([In] int index);

        /// <summary>
        /// Takes an int id, a separate parameter from the positional index that GetJogShuttle
        /// takes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3)]
        public virtual extern TelvonexJogShuttle GetJogShuttleById([In] int jogShuttleId);

        /// <summary>
        /// Name is marshaled as a BSTR, so the string crosses to native code as a length-prefixed
        /// COM string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        public virtual extern TelvonexJogShuttle GetJogShuttleByName([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }

    /// <summary>
    /// Joystick coclass; its methods reach the native object by DispId, and its events come through
    /// _ITelvonexJoystickEvents, named by ComSourceInterfaces.
    /// </summary>
    [ComImport]
    [Guid("A087542B-DF45-4CCA-8E4D-8BE8BD243547")]
    [ComSourceInterfaces("BriraDex._ITelvonexJoystickEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class TelvonexJoystickClass :
      ITelvonexJoystick, TelvonexJoystick, _ITelvonexJoystickEvents_Event
    {
        /// <summary>
        /// Joystick DispIds start at 13 here and in ITelvonexJoystick; the two must stay identical,
        /// because late-bound calls use these numbers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void Activate();

        /// <summary>
        /// DispId 14 follows Activate's 13, and the ids here continue without gaps up to 20.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void DeActivate();

        /// <summary>
        /// Returns all six settings for one telvonex in a single call. SetConfiguration takes the same
        /// values in the same order, so read first to change one setting and keep the rest.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern void GetConfiguration(
            [In] int telvonex,
            out int deadzone,
            out int overlap,
            out int threshold,
            out float sensitivity,
            out float curveCoeff,
            out bool inverted);

        /// <summary>
        /// Takes as inputs the same seven values that GetConfiguration returns, in the same order:
        /// the telvonex selector, then deadzone, overlap and threshold as ints, sensitivity and
        /// curveCoeff as floats, and inverted as a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        public virtual extern void SetConfiguration(
            [In] int telvonex,
            [In] int deadzone,
            [In] int overlap,
            [In] int threshold,
            [In] float sensitivity,
            [In] float curveCoeff,
            [In] bool inverted);

        /// <summary>
        /// cameraTelvonex is passed as a plain int; the CAMERA_TELVONEX members hold the values 0, 1 and 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        public virtual extern void MapTelvonex(
            [In] int joystickTelvonex,
            [In] int cameraTelvonex);

        /// <summary>
        /// The long parameters here and in RunControlPanel are 64-bit in C# regardless of process
        /// bitness, and they have the same width in ITelvonexJoystick.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        public virtual extern void SetParent(
            [In] long parentWindow,
            [In] bool foregroundRequired);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        public virtual extern void Close();
        
        /// <summary>
        /// owningWindow is a long, like the parentWindow argument of SetParent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void RunControlPanel([In] long owningWindow);
    }

    /// <summary>
    /// Joystick handler coclass; three of its lookups take strings (name, instance guid and product
    /// guid) marshaled as BSTRs rather than typed values.
    /// </summary>
    [ComImport]
    [Guid("5C28E4D4-539F-4C9B-87EA-E483D9AF37A8")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class TelvonexJoystickHandlerClass : ITelvonexJoystickHandler, TelvonexJoystickHandler
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern int EnumerateJoysticks();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        public virtual extern TelvonexJoystick GetJoystick([In] int index);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3)]
        public virtual extern TelvonexJoystick GetJoystickById([In] int joystickId);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        public virtual extern TelvonexJoystick GetJoystickByName(
            [In, MarshalAs(UnmanagedType.BStr)] string Name);

        /// <summary>
        /// instanceGuid is a plain string; a caller holding a System.Guid must pass it as text,
        /// since this class declares no Guid-typed overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(5)]
        public virtual extern TelvonexJoystick GetJoystickByGuid(
            [In, MarshalAs(UnmanagedType.BStr)] string instanceGuid);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(6)]
        public virtual extern TelvonexJoystick GetJoystickByProductGuid(
            [In, MarshalAs(UnmanagedType.BStr)] string ProductGuid);
    }

    /// <summary>
    /// Keypad coclass; its DispIds restart at 1, independent of the joystick numbering.
    /// </summary>
    [ComImport]
    [Guid("220265B4-F56A-497E-8EA8-B75DAD88A4A2")]
    [ComSourceInterfaces("BriraDex._ITelvonexKeyPadEvents\0\0")]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class TelvonexKeyPadClass : ITelvonexKeyPad, TelvonexKeyPad, _ITelvonexKeyPadEvents_Event
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern void Activate();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern void DeActivate();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void Close();

        /// <summary>
        /// SetBackLight is the only keypad member with arguments; theKey and theState carry no In
        /// or MarshalAs attributes, so both use default COM marshaling.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void SetBackLight(int theKey, bool theState);
    }

    /// <summary>
    /// Unlike the other handler classes, the keypad handler also raises events, through
    /// _ITelvonexKeyPadHandlerEvents.
    /// </summary>
    [ComImport]
    [Guid("7A72DE87-60CD-446E-9CE7-074DA5DA4FCF")]
    [ComSourceInterfaces("BriraDex._ITelvonexKeyPadHandlerEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    public class TelvonexKeyPadHandlerClass : ITelvonexKeyPadHandler, TelvonexKeyPadHandler, _ITelvonexKeyPadHandlerEvents_Event
    {
        /// <summary>
        /// The keypad lookups mirror the jog shuttle handler: by index, by id and by name, each
        /// returning the TelvonexKeyPad interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        public virtual extern int EnumerateKeyPads();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        public virtual extern TelvonexKeyPad GetKeyPad([In] int index);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3)]
        public virtual extern TelvonexKeyPad GetKeyPadById([In] int keyPadId);

        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        public virtual extern TelvonexKeyPad GetKeyPadByName(
            [In, MarshalAs(UnmanagedType.BStr)] string Name);
    }

    #region Enum Definitions
    /// <summary>
    /// Each member is defined as its predecessor plus one, so PAN is 0, TILT is 0 + 1 = 1 and ZOOM
    /// is 1 + 1 = 2; inserting a member in the middle would shift every later value.
    /// </summary>
    public enum CAMERA_TELVONEX
    {
        CAMERA_TELVONEX_PAN = 0,
        CAMERA_TELVONEX_TILT = (CAMERA_TELVONEX_PAN + 1),
        CAMERA_TELVONEX_ZOOM = (CAMERA_TELVONEX_TILT + 1),
    }
    #endregion

    /// <summary>
    /// FDual marks the interface as dual, callable both through its vtable and through IDispatch by
    /// DispId. For a ComImport interface, the declaration order of members fixes the vtable slots,
    /// so Activate, DeActivate and Close must stay in this order.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("B8A4B223-7E91-4FC6-97BD-DAA2E33A903E")]
    public interface ITelvonexJogShuttle
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void Activate();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        void DeActivate();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        void Close();
    }

    /// <summary>
    /// Member order must match the native vtable, as for ITelvonexJogShuttle.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("BAD45FCA-F430-4E35-874D-B0CDD06F9785")]
    public interface ITelvonexJogShuttleHandler
    {
        /// <summary>
        /// The DispIds 1 to 4 on these four members are the same as in
        /// TelvonexJogShuttleHandlerClass.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        int EnumerateJogShuttles();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        TelvonexJogShuttle GetJogShuttle([In] int index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3)]
        TelvonexJogShuttle GetJogShuttleById([In] int jogShuttleId);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        TelvonexJogShuttle GetJogShuttleByName([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }

    /// <summary>
    /// Member order and the DispIds 13 to 20 must match both the native interface and
    /// TelvonexJoystickClass.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("734363E5-427A-4D69-90AB-51D1451CA2C4")]
    public interface ITelvonexJoystick
    {
        /// <summary>
        /// Vtable calls use slot order, not DispId, so Activate must remain the first declared
        /// member even though its DispId is 13.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(13)]
        void Activate();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(14)]
        void DeActivate();
        /// <summary>
        /// The native call fills all six out parameters, so a caller wanting one value still
        /// supplies variables for the other five.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(15)]
        void GetConfiguration([In] int telvonex, out int deadzone, out int overlap, out int threshold, out float sensitivity, out float curveCoeff, out bool inverted);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16)]
        void SetConfiguration(
            [In] int telvonex, 
            [In] int deadzone, 
            [In] int overlap, 
            [In] int threshold, 
            [In] float sensitivity, 
            [In] float curveCoeff, 
            [In] bool inverted);
        /// <summary>
        /// cameraTelvonex receives a CAMERA_TELVONEX value cast to int, as in
        /// TelvonexJoystickClass.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(17)]
        void MapTelvonex([In] int joystickTelvonex, [In] int cameraTelvonex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(18)]
        void SetParent([In] long parentWindow, [In] bool foregroundRequired);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(19)]
        void Close();
        /// <summary>
        /// RunControlPanel is last both in declaration order and by DispId 20; the earlier slots
        /// stay unchanged only while members before it keep their order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(20)]
        void RunControlPanel([In] long owningWindow);
    }
}
