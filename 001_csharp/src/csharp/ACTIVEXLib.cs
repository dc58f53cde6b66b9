/*
 * Declares the .NET view of a COM camera-monitor component so managed code can create it, call
 * into it and take its callbacks. _DCamMonitor lists the members callers invoke, each by DispId,
 * and _DCamMonitorEvents lists the callbacks the component raises. CamMonitor joins _DCamMonitor
 * with an event interface and, through its CoClass attribute, lets C# code write new CamMonitor()
 * to get a CamMonitorClass. CamMonitorClass has no bodies: the runtime routes each extern member
 * to the live COM object. The delegates at the end repeat each of the 13 callback signatures, one
 * delegate per callback, for handlers written in managed code.
 */
namespace ACTIVEXLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Pure dispatch interface: every call goes through IDispatch::Invoke with the member's DispId,
    /// so those ids must match the component's type library. Member order and names here do not
    /// affect which method runs. CamMonitor below reuses this GUID.
    /// </summary>
    [ComImport, Guid("330FF951-5ACE-4D72-A6BC-ED847790E793"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _DCamMonitor
    {
        /// <summary>
        /// Declared void, so this call returns no status. Every string in this interface is
        /// marshaled as a BSTR, and the two credential strings are handed to the component as
        /// given.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        void Connect([In, MarshalAs(UnmanagedType.BStr)] string ip, [In, MarshalAs(UnmanagedType.BStr)] string login, [In, MarshalAs(UnmanagedType.BStr)] string password, [In, MarshalAs(UnmanagedType.BStr)] string arch_password, int param);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
        int IsConnected();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)]
        int SendRawMessage([In, MarshalAs(UnmanagedType.BStr)] string msg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)]
        int DoReactMonitor([In, MarshalAs(UnmanagedType.BStr)] string react_string);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)]
        int ShowCam(int cam_id, int compress, int show);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(11)]
        int Disconnect();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)]
        int RemoveAllCams();
        /// <summary>
        /// DispIds in this interface mix bases: 13 here is decimal, while 0x10 is 16. DispId(20)
        /// below equals 0x14.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(13)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetCurIP();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(14)]
        void SetCallBackOptions(int cam_id, int options);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(15)]
        int SendRawMessageEx([In, MarshalAs(UnmanagedType.BStr)] string type, [In, MarshalAs(UnmanagedType.BStr)] string id, [In, MarshalAs(UnmanagedType.BStr)] string action, [In, MarshalAs(UnmanagedType.BStr)] string paramsFormat, [In, MarshalAs(UnmanagedType.Struct)] ref object @params);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x10)]
        int GetCamProcessing(int cam, int property, int value);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x11)]
        int SetCamProcessing(int cam, int property, int value);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x12)]
        int SetCamSize(int cam, int w, int h);
        /// <summary>
        /// The frame comes back as a BSTR, converted to a .NET string. quality is passed through as
        /// a bare int.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(20)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetCurrentFrame(int cam, int quality);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x16)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetLayout();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x17)]
        void SetLayout([In, MarshalAs(UnmanagedType.BStr)] string layout);
        /// <summary>
        /// -552 is the standard OLE DispId for the AboutBox stock method. It sits between 0x17 and
        /// 0x15 here, which is harmless because calls bind by id, not by position.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-552)]
        void AboutBox();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x15)]
        void SetCamParams(int cam_id, int wish_width, int fps);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x18)]
        void SetExportDir([In, MarshalAs(UnmanagedType.BStr)] string dir);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x19)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetExportDir();
        /// <summary>
        /// Names and values both travel as strings; nothing here limits which names are accepted.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x1b)]
        void SetParam([In, MarshalAs(UnmanagedType.BStr)] string param_name, [In, MarshalAs(UnmanagedType.BStr)] string param_value);
    }

    /// <summary>
    /// Outgoing interface: the component calls these members on a sink, invoking by DispId, so any
    /// sink must keep each id. Ids 6 to 9 here overlap method ids of _DCamMonitor without a clash,
    /// because each interface has its own DispId space.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("47B729DF-C557-46CD-9E7D-2B773BBBA9E6")]
    public interface _DCamMonitorEvents
    {
        /// <summary>
        /// -609, and -605 to -607 further down, are the standard OLE stock event DispIds for
        /// ready-state change and mouse down, move and up.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-609)]
        void ReadyStateChange(int ReadyState);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        void OnMsgReceive([In, MarshalAs(UnmanagedType.BStr)] string msg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)]
        void OnCamListChange(int cam_id, int action);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        void OnConnectStateChanged(int state);
        /// <summary>
        /// Button and Shift are 16-bit shorts. ComAliasName only tags x and y as stdole pixel
        /// coordinates and does not change how they are marshaled.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        void DblClick(short Button, short Shift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-605)]
        void MouseDown(short Button, short Shift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        /// <summary>
        /// DateTime is carried as an OLE Automation DATE and converted by the runtime on each
        /// callback. frame is a ref VARIANT whose content type is set by the sender.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)]
        void OnVideoFrame(int cam_id, DateTime date, int fraction, [MarshalAs(UnmanagedType.Struct)] ref object frame);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-607)]
        void MouseUp(short Button, short Shift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-606)]
        void MouseMove(short Button, short Shift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        void OnMonitorEvent(int event_type, int param1, int param2);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
        void OnMsgReceiveEx([In, MarshalAs(UnmanagedType.BStr)] string type, [In, MarshalAs(UnmanagedType.BStr)] string id, [In, MarshalAs(UnmanagedType.BStr)] string action, [In, MarshalAs(UnmanagedType.BStr)] string paramsFormat, [MarshalAs(UnmanagedType.Struct)] ref object @params);
        /// <summary>
        /// Extends OnVideoFrame with milliseconds, a file name, a frame position and subtitles.
        /// Both strings arrive as BSTRs, and frame stays last as a ref VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)]
        void OnVideoFrameEx(int cam_id, DateTime date, int fraction, int milliseconds, [In, MarshalAs(UnmanagedType.BStr)] string filename, int frameNumber, int totalFrames, [In, MarshalAs(UnmanagedType.BStr)] string subtitles, [MarshalAs(UnmanagedType.Struct)] ref object frame);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)]
        void OnUserTimeEnter(int cam_id, DateTime date);
    }

    /// <summary>
    /// Because it shares _DCamMonitor's GUID and names CamMonitorClass as its CoClass, C# accepts
    /// new CamMonitor(). That expression creates a CamMonitorClass and hands it back typed as this
    /// interface. It adds no members of its own.
    /// </summary>
    [ComImport, Guid("330FF951-5ACE-4D72-A6BC-ED847790E793"), CoClass(typeof(CamMonitorClass))]
    public interface CamMonitor : _DCamMonitor, _DCamMonitorEvents_Event
    {
    }

    /// <summary>
    /// ComVisible(false) keeps this interface out of what COM sees. Being a base of both CamMonitor
    /// and CamMonitorClass, anything declared on it is reachable through either.
    /// </summary>
    [ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _DCamMonitorEvents_Event
    {
    }

    /// <summary>
    /// Constructing this class activates the COM object by this CLSID, so the component must be
    /// registered on the machine. The type library flags it FLicensed, so creation may require a
    /// license from the component. ClassInterfaceType.None generates no extra class interface.
    /// ComSourceInterfaces names the event interface in a string list ended by a double null
    /// character.
    /// </summary>
    [ComImport, Guid("3A41B075-E368-4F94-9E59-5F26DC102BF4"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FLicensed), ComSourceInterfaces("ACTIVEXLib._DCamMonitorEvents\0\0")]
    public class CamMonitorClass : _DCamMonitor, CamMonitor, _DCamMonitorEvents_Event
    {
        /// <summary>
        /// extern with no body: the runtime sends each call to the COM object by DispId. Each id
        /// here should equal the one on _DCamMonitor, or a call made through the class and one made
        /// through the interface would reach different methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        public virtual extern void Connect([In, MarshalAs(UnmanagedType.BStr)] string ip, [In, MarshalAs(UnmanagedType.BStr)] string login, [In, MarshalAs(UnmanagedType.BStr)] string password, [In, MarshalAs(UnmanagedType.BStr)] string arch_password, int param);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)]
        public virtual extern int IsConnected();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)]
        public virtual extern int SendRawMessage([In, MarshalAs(UnmanagedType.BStr)] string msg);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)]
        public virtual extern int DoReactMonitor([In, MarshalAs(UnmanagedType.BStr)] string react_string);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)]
        public virtual extern int ShowCam(int cam_id, int compress, int show);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(11)]
        public virtual extern int Disconnect();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)]
        public virtual extern int RemoveAllCams();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(13)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCurIP();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(14)]
        public virtual extern void SetCallBackOptions(int cam_id, int options);
        /// <summary>
        /// Same ref VARIANT rule as in _DCamMonitor: the caller's params variable may hold a
        /// different value after the call.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(15)]
        public virtual extern int SendRawMessageEx([In, MarshalAs(UnmanagedType.BStr)] string type, [In, MarshalAs(UnmanagedType.BStr)] string id, [In, MarshalAs(UnmanagedType.BStr)] string action, [In, MarshalAs(UnmanagedType.BStr)] string paramsFormat, [In, MarshalAs(UnmanagedType.Struct)] ref object @params);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x10)]
        public virtual extern int GetCamProcessing(int cam, int property, int value);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x11)]
        public virtual extern int SetCamProcessing(int cam, int property, int value);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x12)]
        public virtual extern int SetCamSize(int cam, int w, int h);
        /// <summary>
        /// DispId(20) is the decimal form of 0x14, matching GetCurrentFrame on the interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(20)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCurrentFrame(int cam, int quality);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x16)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetLayout();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x17)]
        public virtual extern void SetLayout([In, MarshalAs(UnmanagedType.BStr)] string layout);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(-552)]
        public virtual extern void AboutBox();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x15)]
        public virtual extern void SetCamParams(int cam_id, int wish_width, int fps);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x18)]
        public virtual extern void SetExportDir([In, MarshalAs(UnmanagedType.BStr)] string dir);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x19)] [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetExportDir();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(0x1b)]
        public virtual extern void SetParam([In, MarshalAs(UnmanagedType.BStr)] string param_name, [In, MarshalAs(UnmanagedType.BStr)] string param_value);
    }

    /// <summary>
    /// ComVisible(false) keeps this delegate and every delegate after it .NET-only. Each copies one
    /// _DCamMonitorEvents signature along with its marshaling attributes, so a handler's parameter
    /// list must match that callback exactly.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_DblClickEventHandler(short Button, short Shift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_MouseDownEventHandler(short Button, short Shift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_MouseMoveEventHandler(short Button, short Shift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_MouseUpEventHandler(short Button, short Shift, [In, ComAliasName("stdole.OLE_XPOS_PIXELS")] int x, [In, ComAliasName("stdole.OLE_YPOS_PIXELS")] int y);

    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_OnCamListChangeEventHandler(int cam_id, int action);

    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_OnConnectStateChangedEventHandler(int state);

    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_OnMonitorEventEventHandler(int event_type, int param1, int param2);

    /// <summary>
    /// msg is a BSTR converted to a .NET string before a handler sees it.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_OnMsgReceiveEventHandler([In, MarshalAs(UnmanagedType.BStr)] string msg);

    /// <summary>
    /// Because params is ref, a handler can assign to it; whether the component reads the new value
    /// back is up to the component.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_OnMsgReceiveExEventHandler([In, MarshalAs(UnmanagedType.BStr)] string type, [In, MarshalAs(UnmanagedType.BStr)] string id, [In, MarshalAs(UnmanagedType.BStr)] string action, [In, MarshalAs(UnmanagedType.BStr)] string paramsFormat, [MarshalAs(UnmanagedType.Struct)] ref object @params);

    /// <summary>
    /// An OLE Automation DATE has no time zone, so the DateTime a handler receives has Kind
    /// Unspecified.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_OnUserTimeEnterEventHandler(int cam_id, DateTime date);

    /// <summary>
    /// frame is passed by reference as a VARIANT; its runtime type depends on what the component
    /// sends.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_OnVideoFrameEventHandler(int cam_id, DateTime date, int fraction, [MarshalAs(UnmanagedType.Struct)] ref object frame);

    /// <summary>
    /// Nine parameters in the same order as OnVideoFrameEx, with frame last and passed by
    /// reference.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_OnVideoFrameExEventHandler(int cam_id, DateTime date, int fraction, int milliseconds, [In, MarshalAs(UnmanagedType.BStr)] string filename, int frameNumber, int totalFrames, [In, MarshalAs(UnmanagedType.BStr)] string subtitles, [MarshalAs(UnmanagedType.Struct)] ref object frame);

    /// <summary>
    /// ReadyState is a plain int; its values are set by the component, not by this file.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCamMonitorEvents_ReadyStateChangeEventHandler(int ReadyState);
}
