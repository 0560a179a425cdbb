/*
 * Declares the COM interop types for the jog shuttle, joystick and keypad devices. There are
 * coclass interfaces that C# can construct with new, and dual default interfaces whose body-less
 * methods the runtime forwards to the COM object. There are also dispatch-only outgoing interfaces
 * with the .NET event interfaces that wrap them. The handler interfaces hand out device objects
 * looked up by index, id, name or GUID string, each typed as a coclass interface. Events travel
 * from the COM object through a connection point to a sink helper, which calls the delegates added
 * through an _Event interface. Of the outgoing interfaces shown, only the jog shuttle's declares
 * any members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BriraDex
{
    #region Coclass interfaces
    /// <summary>
    /// Each coclass interface carries the GUID of its default interface and names its class, so
    /// that new on the interface creates the COM object.
    /// </summary>
    [ComImport]
    [Guid("B8A4B223-7E91-4FC6-97BD-DAA2E33A903E")]
    [CoClass(typeof(TelvonexJogShuttleClass))]
    public interface TelvonexJogShuttle : ITelvonexJogShuttle, _ITelvonexJogShuttleEvents_Event
    {
    }

    /// <summary>
    /// Its base list has no _Event interface, so an object made through it offers no .NET events to
    /// add handlers to.
    /// </summary>
    [ComImport]
    [Guid("BAD45FCA-F430-4E35-874D-B0CDD06F9785")]
    [CoClass(typeof(TelvonexJogShuttleHandlerClass))]
    public interface TelvonexJogShuttleHandler : ITelvonexJogShuttleHandler
    {
    }

    /// <summary>
    /// Its event base, _ITelvonexJoystickEvents_Event, declares no event and names no provider, so
    /// a joystick object gives no event to subscribe to.
    /// </summary>
    [ComImport]
    [Guid("734363E5-427A-4D69-90AB-51D1451CA2C4")]
    [CoClass(typeof(TelvonexJoystickClass))]
    public interface TelvonexJoystick : ITelvonexJoystick, _ITelvonexJoystickEvents_Event
    {
    }

    /// <summary>
    /// Shares its GUID with ITelvonexJoystickHandler, the interface that supplies all of its
    /// members.
    /// </summary>
    [ComImport]
    [Guid("4565EFC6-43C5-4A02-893A-A619289B5F8B")]
    [CoClass(typeof(TelvonexJoystickHandlerClass))]
    public interface TelvonexJoystickHandler : ITelvonexJoystickHandler
    {
    }

    [ComImport]
    [Guid("05766860-E355-41C1-A39B-4A0F67CC6F36")]
    [CoClass(typeof(TelvonexKeyPadClass))]
    public interface TelvonexKeyPad : ITelvonexKeyPad, _ITelvonexKeyPadEvents_Event
    {
    }

    /// <summary>
    /// Adding a handler to one of its events goes to _ITelvonexKeyPadHandlerEvents_EventProvider,
    /// named by the ComEventInterface attribute of its event base.
    /// </summary>
    [ComImport]
    [Guid("6A30FAE4-D1D9-4ACA-B8AD-508DEEB36283")]
    [CoClass(typeof(TelvonexKeyPadHandlerClass))]
    public interface TelvonexKeyPadHandler : ITelvonexKeyPadHandler, _ITelvonexKeyPadHandlerEvents_Event
    {
    }
    #endregion

    #region Default interfaces
    /// <summary>
    /// Member order and DispIds match TelvonexJoystickHandlerClass.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("4565EFC6-43C5-4A02-893A-A619289B5F8B")]
    public interface ITelvonexJoystickHandler
    {
        /// <summary>
        /// ComImport methods have no body: the runtime calls the vtable slot given by declaration
        /// order, since a dual interface is bound early. Moving a member shifts every later slot.
        /// DispIds matter only to late-bound callers going through IDispatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        int EnumerateJoysticks();
        /// <summary>
        /// The interface pointer returned is wrapped in a runtime callable wrapper typed as the
        /// coclass interface, so the caller gets both the joystick's methods and its event
        /// interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        TelvonexJoystick GetJoystick([In] int index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3)]
        TelvonexJoystick GetJoystickById([In] int joystickId);
        /// <summary>
        /// The name is passed as a BSTR, and a null string is passed as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        TelvonexJoystick GetJoystickByName([In, MarshalAs(UnmanagedType.BStr)] string Name);
        /// <summary>
        /// The GUID travels as text in a BSTR, not as a Guid structure, so the caller chooses its
        /// string form.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(5)]
        TelvonexJoystick GetJoystickByGuid([In, MarshalAs(UnmanagedType.BStr)] string instanceGuid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(6)]
        TelvonexJoystick GetJoystickByProductGuid([In, MarshalAs(UnmanagedType.BStr)] string ProductGuid);
    }

    /// <summary>
    /// Member order and DispIds match TelvonexKeyPadClass.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("05766860-E355-41C1-A39B-4A0F67CC6F36")]
    public interface ITelvonexKeyPad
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
        /// <summary>
        /// In a COM interface method a bool is marshalled as VARIANT_BOOL by default.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        void SetBackLight(int theKey, bool theState);
    }

    /// <summary>
    /// Member order and DispIds match TelvonexKeyPadHandlerClass.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable), Guid("6A30FAE4-D1D9-4ACA-B8AD-508DEEB36283")]
    public interface ITelvonexKeyPadHandler
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        int EnumerateKeyPads();
        /// <summary>
        /// Like GetJoystick, this returns a wrapper typed as TelvonexKeyPad. Its events interface
        /// declares no events, so only the ITelvonexKeyPad methods can be used.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(2)]
        TelvonexKeyPad GetKeyPad([In] int index);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(3)]
        TelvonexKeyPad GetKeyPadById([In] int keyPadId);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(4)]
        TelvonexKeyPad GetKeyPadByName([In, MarshalAs(UnmanagedType.BStr)] string Name);
    }
    #endregion

    #region Event interfaces
    /// <summary>
    /// The outgoing interface of the jog shuttle; its GUID is the one its provider's Init asks for.
    /// </summary>
    [ComImport]
    [Guid("4F12A272-8D8F-48EA-BEC2-B89FB44A00AF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _ITelvonexJogShuttleEvents
    {
        /// <summary>
        /// The interface is dispatch-only, so the COM object raises an event by calling Invoke with
        /// a DispId, and the runtime maps that DispId to one of these methods on the sink helper.
        /// The DispIds, not the order of the members, must match what the object sends.
        /// </summary>
        [DispId(1)]
        void ButtonDown(int button);
        [DispId(2)]
        void ButtonUp(int button);
        [DispId(3)]
        void ShuttleMove(int position);
        [DispId(4)]
        void JogMove(int delta);
        [DispId(5)]
        void Error(int errorCode);
    }

    /// <summary>
    /// Each delegate takes the same single int as its event method, so the sink helper passes the
    /// value through unchanged.
    /// </summary>
    public delegate void _ITelvonexJogShuttleEvents_ButtonDownEventHandler(int button);
    public delegate void _ITelvonexJogShuttleEvents_ButtonUpEventHandler(int button);
    public delegate void _ITelvonexJogShuttleEvents_ShuttleMoveEventHandler(int position);
    public delegate void _ITelvonexJogShuttleEvents_JogMoveEventHandler(int delta);
    public delegate void _ITelvonexJogShuttleEvents_ErrorEventHandler(int errorCode);

    /// <summary>
    /// Subscribing to one of these events on a COM object makes the runtime create the provider
    /// named here, with the object as its connection point container.
    /// </summary>
    [ComEventInterface(typeof(_ITelvonexJogShuttleEvents), typeof(_ITelvonexJogShuttleEvents_EventProvider))]
    [ComVisible(false)]
    public interface _ITelvonexJogShuttleEvents_Event
    {
        /// <summary>
        /// Add and remove reach the provider's explicit implementation, which forwards them to
        /// add_ButtonDown and remove_ButtonDown.
        /// </summary>
        event _ITelvonexJogShuttleEvents_ButtonDownEventHandler ButtonDown;
        event _ITelvonexJogShuttleEvents_ButtonUpEventHandler ButtonUp;
        event _ITelvonexJogShuttleEvents_ShuttleMoveEventHandler ShuttleMove;
        event _ITelvonexJogShuttleEvents_JogMoveEventHandler JogMove;
        event _ITelvonexJogShuttleEvents_ErrorEventHandler Error;
    }

    /// <summary>
    /// No member of the joystick's outgoing interface is named anywhere, so it declares none.
    /// </summary>
    [ComImport]
    [Guid("25FFBA4A-8508-4C27-83EC-CE69394800F6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _ITelvonexJoystickEvents
    {
    }

    /// <summary>
    /// Unlike the other three _Event interfaces it carries no ComEventInterface attribute, so no
    /// event provider is tied to it.
    /// </summary>
    [ComVisible(false)]
    public interface _ITelvonexJoystickEvents_Event
    {
    }

    [ComImport]
    [Guid("6735AFFD-6EFC-490F-BED9-18F9D17B8E3B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _ITelvonexKeyPadEvents
    {
    }

    [ComEventInterface(typeof(_ITelvonexKeyPadEvents), typeof(_ITelvonexKeyPadEvents_EventProvider))]
    [ComVisible(false)]
    public interface _ITelvonexKeyPadEvents_Event
    {
    }

    [ComImport]
    [Guid("7815A3FE-7D60-41F7-813E-79437AA47B4D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _ITelvonexKeyPadHandlerEvents
    {
    }

    /// <summary>
    /// Its provider's cleanup casts each stored sink to _ITelvonexKeyPadHandlerEvents_SinkHelper
    /// and unadvises it by its cookie.
    /// </summary>
    [ComEventInterface(typeof(_ITelvonexKeyPadHandlerEvents), typeof(_ITelvonexKeyPadHandlerEvents_EventProvider))]
    [ComVisible(false)]
    public interface _ITelvonexKeyPadHandlerEvents_Event
    {
    }
    #endregion
}
