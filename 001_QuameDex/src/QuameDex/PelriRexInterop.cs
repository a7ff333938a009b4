/*
 * Declares the COM binding for a native preview control: IPelriRex is an IDispatch-only interface,
 * and PelriRexClass is its creatable coclass, which lists the same members under ids 68 to 101.
 * Managed code reaches the control either by casting a PelriRexClass instance to IPelriRex or by
 * calling the class's extern members, and the runtime packs the arguments into VARIANTs for each
 * call. The members cover window state, game reset, pause and resume, script evaluation,
 * coordinate mapping, synthetic key input, image capture and sounds named by a string id.
 * ComSourceInterfaces ties the class to IPelriRexEvents, so managed handlers can subscribe to
 * events that the control raises.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QuameDex
{
    /// <summary>
    /// Late-bound dispatch interface. Every call goes through IDispatch::Invoke by the DispId
    /// below, so the ids, not the method names or their order, bind each call to the native
    /// control. The ids must stay equal to those on PelriRexClass.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("746A30DF-FF36-4A39-AAC0-860224A2C401")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface IPelriRex
    {
        /// <summary>
        /// Across IDispatch a C# bool travels as a VT_BOOL VARIANT, so true and false reach the
        /// native side as VARIANT_TRUE and VARIANT_FALSE rather than as 1 and 0.
        /// </summary>
        [DispId(68)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setEnabled([In] bool p0);

        /// <summary>
        /// setDisabled has its own id, separate from setEnabled, so calling setEnabled(false) and
        /// calling setDisabled(true) are two distinct native invocations.
        /// </summary>
        [DispId(69)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setDisabled([In] bool p0);

        [DispId(70)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setWindowModified([In] bool p0);

        /// <summary>
        /// The managed string is converted to a BSTR for the duration of the call, so the native
        /// side receives a length-prefixed wide string rather than a managed reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(71)]
        void setWindowTitle([In][MarshalAs(UnmanagedType.BStr)] string p0);

        [DispId(72)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setStyleSheet([In][MarshalAs(UnmanagedType.BStr)] string p_styleSheet);

        [DispId(73)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setFocus();

        [DispId(74)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setVisible([In] bool p_visible);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(75)]
        void show();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(76)]
        void hide();

        /// <summary>
        /// close is one of only three members that return a value, together with grab and
        /// evalJavascript; every other member is void or reports back through ref parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(77)]
        bool close();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(78)]
        void raise();

        [DispId(79)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void lower();

        /// <summary>
        /// If the caller omits p_rectangle, C# supplies Type.Missing, which is sent as a VT_ERROR
        /// VARIANT meaning "parameter not found" rather than as null. The result is typed as
        /// stdole.IPictureDisp, so callers need the stdole interop assembly.
        /// </summary>
        [DispId(80)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [return: ComAliasName("stdole.IPictureDisp")]
        stdole.IPictureDisp grab([In][Optional][MarshalAs(UnmanagedType.Struct)] object p_rectangle);

        [DispId(81)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void refreshSize();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(82)]
        void resetGame();

        /// <summary>
        /// pauseGame and resumeGame are separate ids (83 and 84) rather than a single call with a
        /// bool parameter, unlike setVisible.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(83)]
        void pauseGame();

        [DispId(84)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void resumeGame();

        /// <summary>
        /// The VARIANT result is unpacked into a boxed object, so callers must test its runtime
        /// type: for example, a VT_BSTR result arrives as string, VT_I4 as int and VT_EMPTY as
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(85)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object evalJavascript([In][MarshalAs(UnmanagedType.BStr)] string p_js);

        /// <summary>
        /// p_x and p_y go in by value, while p_screenX and p_screenY are ref, so the caller passes
        /// two variables and reads them after the call; for example, calling with (10, 20, ref sx,
        /// ref sy) leaves the native results in sx and sy.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(86)]
        void pointToScreen([In] int p_x, [In] int p_y, [In][Out] ref int p_screenX, [In][Out] ref int p_screenY);

        /// <summary>
        /// The shift state is sent as its own bool on each key call rather than as a separate key
        /// event, and the up call at id 88 has the same shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(87)]
        void keyDownEvent([In] int p_key, [In] bool p_shift);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(88)]
        void keyUpEvent([In] int p_key, [In] bool p_shift);

        /// <summary>
        /// The image buffer is a SAFEARRAY of unsigned bytes passed by ref, so the native side may
        /// hand back a different array; read p_imageBuffer after the call instead of keeping a
        /// reference taken before it.
        /// </summary>
        [DispId(89)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void screenShot([In] int p_width, [In] int p_height, [In][Out][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] ref byte[] p_imageBuffer);

        /// <summary>
        /// Only this call takes a file name; the other per-sound members take just the id string,
        /// so they name a sound by the id passed here.
        /// </summary>
        [DispId(90)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void loadSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_filename, [In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(91)]
        void unloadSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(92)]
        void setSoundLoopedFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id, [In] bool p_loop);

        /// <summary>
        /// The volume is sent as a VT_R8 double; no range is enforced on the managed side.
        /// </summary>
        [DispId(93)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void setSoundVolumeFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id, [In] double p_volume);

        [DispId(94)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void playSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(95)]
        void pauseSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(96)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void resumeSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(97)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void stopSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id);

        /// <summary>
        /// The four "All" members (98 to 101) take no arguments and mirror the per-id unload,
        /// pause, resume and stop calls at 91 and 95 to 97.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(98)]
        void unloadAllSoundsFromEngine();

        [DispId(99)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void pauseAllSoundsFromEngine();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(100)]
        void resumeAllSoundsFromEngine();

        [DispId(101)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void stopAllSoundsFromEngine();
    }

    /// <summary>
    /// COM-imported coclass for the preview control. Its members carry no bodies and the runtime
    /// forwards each one to the native object. Each DispId here must match the one on IPelriRex,
    /// or a call through the class reaches a different native method than the same call through the
    /// interface.
    /// </summary>
    [Guid("1D2C905B-19C5-4B84-BD70-01AFA9702035")]
    [TypeLibType(TypeLibTypeFlags.FAggregatable | TypeLibTypeFlags.FControl | TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("QuameDex.IPelriRexEvents\0\0")]
    [ComImport]
    public class PelriRexClass : IPelriRex, PelriRex, IPelriRexEvents_Event
    {
        /// <summary>
        /// Each member is extern with InternalCall, so it has no managed body; the runtime routes
        /// the call to the native object created from the class Guid.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(68)]
        public virtual extern void setEnabled([In] bool p0);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(69)]
        public virtual extern void setDisabled([In] bool p0);

        [DispId(70)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setWindowModified([In] bool p0);

        [DispId(71)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setWindowTitle([In][MarshalAs(UnmanagedType.BStr)] string p0);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(72)]
        public virtual extern void setStyleSheet([In][MarshalAs(UnmanagedType.BStr)] string p_styleSheet);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(73)]
        public virtual extern void setFocus();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(74)]
        public virtual extern void setVisible([In] bool p_visible);

        [DispId(75)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void show();

        [DispId(76)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void hide();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(77)]
        public virtual extern bool close();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(78)]
        public virtual extern void raise();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(79)]
        public virtual extern void lower();

        /// <summary>
        /// The same optional-argument rule applies here as on the interface: omitting p_rectangle
        /// sends a "parameter not found" VARIANT, not null.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(80)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [return: ComAliasName("stdole.IPictureDisp")]
        public virtual extern stdole.IPictureDisp grab([In][MarshalAs(UnmanagedType.Struct)][Optional] object p_rectangle);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(81)]
        public virtual extern void refreshSize();

        [DispId(82)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void resetGame();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(83)]
        public virtual extern void pauseGame();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(84)]
        public virtual extern void resumeGame();

        /// <summary>
        /// The return is marshalled as a VARIANT struct in the same way as the interface member, so
        /// the caller gets the same boxed types here.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(85)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object evalJavascript([In][MarshalAs(UnmanagedType.BStr)] string p_js);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(86)]
        public virtual extern void pointToScreen([In] int p_x, [In] int p_y, [In][Out] ref int p_screenX, [In][Out] ref int p_screenY);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(87)]
        public virtual extern void keyDownEvent([In] int p_key, [In] bool p_shift);

        [DispId(88)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void keyUpEvent([In] int p_key, [In] bool p_shift);

        /// <summary>
        /// The array is passed by ref here as well, so any replacement buffer from the native side
        /// is written back to the caller's variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(89)]
        public virtual extern void screenShot([In] int p_width, [In] int p_height, [In][Out][MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] ref byte[] p_imageBuffer);

        /// <summary>
        /// The file name comes first and the id second; swapping the two strings would still
        /// compile, because both parameters are string.
        /// </summary>
        [DispId(90)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void loadSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_filename, [In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(91)]
        public virtual extern void unloadSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(92)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setSoundLoopedFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id, [In] bool p_loop);

        [DispId(93)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void setSoundVolumeFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id, [In] double p_volume);

        [DispId(94)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void playSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(95)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void pauseSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(96)]
        public virtual extern void resumeSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(97)]
        public virtual extern void stopSoundFromEngine([In][MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(98)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void unloadAllSoundsFromEngine();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(99)]
        public virtual extern void pauseAllSoundsFromEngine();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(100)]
        public virtual extern void resumeAllSoundsFromEngine();

        /// <summary>
        /// stopAllSoundsFromEngine closes the id range at 101, matching the last id on IPelriRex.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(101)]
        public virtual extern void stopAllSoundsFromEngine();
    }
}
