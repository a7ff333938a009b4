/*
 * Declares, without any implementation, the managed view of two late-bound COM dispinterfaces and
 * three delegate types. Calls on IPelriRex reach the component through IDispatch::Invoke using
 * each member's DispId, so the numbers decide which member runs, not the names or the declaration
 * order. IPelriRexEvents describes the calls the component makes back into a sink object. A sink
 * implements that interface and can pass three of those calls on to the delegates at the end,
 * whose parameter lists match them. Strings cross as BSTRs, and each interface is identified by
 * the GUID placed on it.
 */
#region

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace QuameDex {
    /// <summary>
    /// Because the interface is ComImport with InterfaceIsIDispatch, the component reaches a sink
    /// that implements it by DispId, not by vtable slot. Every DispId here must equal the number
    /// the component fires for that event. The GUID must equal the event interface ID the component
    /// asks for, or the sink is not found under it.
    /// </summary>
    [ComImport]
    [Guid("583AAFE8-5044-445F-9310-F6624843C7D0")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPelriRexEvents {
        /// <summary>
        /// Event DispIds start at 2 here and do not run unbroken; 5 is not used. A new method needs
        /// the DispId the component actually fires, not the next free integer.
        /// </summary>
        [DispId(2)] [MethodImpl(MethodImplOptions.PreserveSig)] void destroyed_1();

        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void objectNameChanged([In] [MarshalAs(UnmanagedType.BStr)] string p_objectName);

        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void windowTitleChanged([In] [MarshalAs(UnmanagedType.BStr)] string p_title);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void windowIconTextChanged([In] [MarshalAs(UnmanagedType.BStr)] string p_iconText);

        /// <summary>
        /// QPoint carries no MarshalAs attribute, so the default interop marshalling of that type
        /// decides how the point is read from the call's argument.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void customContextMenuRequested([In] QPoint p_pos);

        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void logDebuggingStatementChanged([In] [MarshalAs(UnmanagedType.BStr)] string p_message);

        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void soundStoppedChanged([In] [MarshalAs(UnmanagedType.BStr)] string p_soundId);

        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void masterMusicVolumeChanged([In] double p_volume);

        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void masterSoundVolumeChanged([In] double p_volume);

        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void createMusicInstanceChanged([In] [MarshalAs(UnmanagedType.BStr)] string p_name);

        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void createSoundInstanceChanged([In] [MarshalAs(UnmanagedType.BStr)] string p_name);

        /// <summary>
        /// A bool crosses a dispatch call as a VARIANT_BOOL, where true is -1 and false is 0. The
        /// interop layer converts it to and from the managed bool.
        /// </summary>
        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void audioInstanceLoopChanged([In] bool p_loop);

        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void audioInstanceVolumeChanged([In] double p_volume);

        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void audioInstancePitchChanged([In] double p_pitch);

        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void audioInstancePositionChanged([In] double p_xPos);

        /// <summary>
        /// These event methods take no arguments, unlike most others. The IPelriRex member of the
        /// same name without the Changed suffix is a getter-only bool.
        /// </summary>
        [DispId(18)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void playAudioInstanceChanged();

        [DispId(19)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void stopAudioInstanceChanged();

        [DispId(20)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void replayAudioInstanceChanged();

        [DispId(21)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void pauseAudioInstanceChanged();

        [DispId(22)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void resumeAudioInstanceChanged();

        [DispId(23)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void stopAllAudioInstancesChanged();

        [DispId(24)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void pauseAllAudioInstancesChanged();

        [DispId(25)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void resumeAllAudioInstancesChanged();

        /// <summary>
        /// The highest event DispId is 26. Its bool parameter has the same type as the getter-only
        /// timerStopped property on IPelriRex.
        /// </summary>
        [DispId(26)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void timerStoppedChanged([In] bool p_flag);
    }

    /// <summary>
    /// This is the outgoing dispinterface the host calls into. A property declared with only a
    /// getter is read-only through this declaration, and assigning to it will not compile.
    /// </summary>
    [ComImport]
    [Guid("746A30DF-FF36-4A39-AAC0-860224A2C401")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPelriRex {
        /// <summary>
        /// DispId 1 belongs to modal, and 2 is not used. A wrong id either reaches a different
        /// member or makes Invoke fail with DISP_E_MEMBERNOTFOUND, which surfaces as a
        /// COMException.
        /// </summary>
        bool modal
        {
            [DispId(1)]
            get;
        }

        /// <summary>
        /// The getter and setter share DispId 3. Invoke tells them apart by the property-get or
        /// property-put flag, so both accessors of one property carry the same id.
        /// </summary>
        bool enabled
        {
            [DispId(3)]
            get;

            [DispId(3)]
            set;
        }

        /// <summary>
        /// QRect is returned without MarshalAs, so the default marshalling of that type applies.
        /// </summary>
        QRect normalGeometry
        {
            [DispId(4)]
            get;
        }

        int x
        {
            [DispId(5)]
            get;
        }

        int y
        {
            [DispId(6)]
            get;
        }

        int width
        {
            [DispId(7)]
            get;
        }

        int height
        {
            [DispId(8)]
            get;
        }

        /// <summary>
        /// The four size limits are plain settable ints with no range check on this side. Any
        /// value, including a negative one, goes to the component as given.
        /// </summary>
        int minimumWidth
        {
            [DispId(10)]
            get;

            [DispId(10)]
            set;
        }

        int minimumHeight
        {
            [DispId(11)]
            get;

            [DispId(11)]
            set;
        }

        int maximumWidth
        {
            [DispId(12)]
            get;

            [DispId(12)]
            set;
        }

        int maximumHeight
        {
            [DispId(13)]
            get;

            [DispId(13)]
            set;
        }

        /// <summary>
        /// The font crosses as the stdole IFontDisp automation interface, and MarshalAs Interface
        /// on both accessors passes an interface pointer. The setter therefore takes a COM font
        /// object, not a System.Drawing.Font.
        /// </summary>
        stdole.IFontDisp font
        {
            [DispId(15)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;

            [DispId(15)]
            [param: MarshalAs(UnmanagedType.Interface)]
            set;
        }

        /// <summary>
        /// MousePointer and FocusPolicy are used without MarshalAs, so each takes the default
        /// marshalling of its type.
        /// </summary>
        MousePointer cursor
        {
            [DispId(16)]
            get;

            [DispId(16)]
            set;
        }

        bool mouseTracking
        {
            [DispId(17)]
            get;

            [DispId(17)]
            set;
        }

        FocusPolicy FocusPolicy
        {
            [DispId(18)]
            get;

            [DispId(18)]
            set;
        }

        bool updatesEnabled
        {
            [DispId(20)]
            get;

            [DispId(20)]
            set;
        }

        bool maximized
        {
            [DispId(21)]
            get;
        }

        bool fullScreen
        {
            [DispId(22)]
            get;
        }

        bool acceptDrops
        {
            [DispId(23)]
            get;

            [DispId(23)]
            set;
        }

        /// <summary>
        /// Every string property here has MarshalAs BStr on both the getter's return value and the
        /// setter's parameter. A returned BSTR is copied into a managed string, and a null string
        /// crosses as a null BSTR.
        /// </summary>
        string windowTitle
        {
            [DispId(24)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(24)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string windowIconText
        {
            [DispId(26)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(26)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        bool windowModified
        {
            [DispId(27)]
            get;

            [DispId(27)]
            set;
        }

        string toolTip
        {
            [DispId(28)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(28)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        int toolTipDuration
        {
            [DispId(29)]
            get;

            [DispId(29)]
            set;
        }

        string statusTip
        {
            [DispId(30)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(30)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string whatsThis
        {
            [DispId(31)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(31)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string accessibleName
        {
            [DispId(32)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(32)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string accessibleDescription
        {
            [DispId(33)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(33)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        bool autoFillBackground
        {
            [DispId(35)]
            get;

            [DispId(35)]
            set;
        }

        string styleSheet
        {
            [DispId(36)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(36)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        string windowFilePath
        {
            [DispId(38)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(38)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        int previewerType
        {
            [DispId(40)]
            get;

            [DispId(40)]
            set;
        }

        /// <summary>
        /// enginePtr is declared uint, so only 32 bits are exchanged; any value set or read lies
        /// between 0 and 4294967295.
        /// </summary>
        uint enginePtr
        {
            [DispId(41)]
            get;

            [DispId(41)]
            set;
        }

        string project
        {
            [DispId(42)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(42)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        int gameWidth
        {
            [DispId(43)]
            get;

            [DispId(43)]
            set;
        }

        int gameHeight
        {
            [DispId(44)]
            get;

            [DispId(44)]
            set;
        }

        /// <summary>
        /// zoom is an unchecked double; no clamping or validation happens on this side.
        /// </summary>
        double zoom
        {
            [DispId(45)]
            get;

            [DispId(45)]
            set;
        }

        string currentSceneKey
        {
            [DispId(46)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(46)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Several audio members from here on are getter-only, and each has an event in
        /// IPelriRexEvents with the same name plus Changed. The types agree (string with string,
        /// double with double, bool with bool), except that the play, stop, replay, pause and
        /// resume getters are bools whose events take no arguments.
        /// </summary>
        string logDebuggingStatement
        {
            [DispId(47)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string soundStopped
        {
            [DispId(48)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        double masterMusicVolume
        {
            [DispId(49)]
            get;

            [DispId(49)]
            set;
        }

        double masterSoundVolume
        {
            [DispId(50)]
            get;

            [DispId(50)]
            set;
        }

        string createMusicInstance
        {
            [DispId(51)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        string createSoundInstance
        {
            [DispId(52)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        bool audioInstanceLoop
        {
            [DispId(53)]
            get;
        }

        double audioInstanceVolume
        {
            [DispId(54)]
            get;
        }

        double audioInstancePitch
        {
            [DispId(55)]
            get;
        }

        double audioInstancePosition
        {
            [DispId(56)]
            get;
        }

        bool playAudioInstance
        {
            [DispId(57)]
            get;
        }

        bool stopAudioInstance
        {
            [DispId(58)]
            get;
        }

        bool replayAudioInstance
        {
            [DispId(59)]
            get;
        }

        bool pauseAudioInstance
        {
            [DispId(60)]
            get;
        }

        bool resumeAudioInstance
        {
            [DispId(61)]
            get;
        }

        bool stopAllAudioInstances
        {
            [DispId(62)]
            get;
        }

        bool pauseAllAudioInstances
        {
            [DispId(63)]
            get;
        }

        bool resumeAllAudioInstances
        {
            [DispId(64)]
            get;
        }

        /// <summary>
        /// soundId and audioCommandSuccess are, with the two master volumes, the only audio-group
        /// properties that also have a setter.
        /// </summary>
        string soundId
        {
            [DispId(65)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [DispId(65)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        bool audioCommandSuccess
        {
            [DispId(66)]
            get;

            [DispId(66)]
            set;
        }

        bool timerStopped
        {
            [DispId(67)]
            get;
        }

        /// <summary>
        /// setEnabled has DispId 68, not the 3 used by the enabled property. Calling this method
        /// and assigning the property are therefore two separate dispatch members.
        /// </summary>
        [DispId(68)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void setEnabled([In] bool p0);

        [DispId(69)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void setDisabled([In] bool p0);

        [DispId(70)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void setWindowModified([In] bool p0);

        [DispId(71)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void setWindowTitle([In] [MarshalAs(UnmanagedType.BStr)] string p0);

        [DispId(72)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void setStyleSheet([In] [MarshalAs(UnmanagedType.BStr)] string p_styleSheet);

        [DispId(73)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void setFocus();

        [DispId(74)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void setVisible([In] bool p_visible);

        [DispId(75)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void show();

        [DispId(76)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void hide();

        /// <summary>
        /// close is the only method here that returns a bool. The value is taken from the result
        /// VARIANT of the Invoke call.
        /// </summary>
        [DispId(77)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        bool close();

        [DispId(78)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void raise();

        [DispId(79)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void lower();

        /// <summary>
        /// UnmanagedType.Struct on an object parameter marshals it as a VARIANT, and [Optional]
        /// lets callers leave the rectangle out. The result comes back as an IPictureDisp interface
        /// pointer.
        /// </summary>
        [DispId(80)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.Interface)]
        stdole.IPictureDisp grab([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object p_rectangle);

        [DispId(81)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void refreshSize();

        [DispId(82)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void resetGame();

        [DispId(83)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void pauseGame();

        [DispId(84)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void resumeGame();

        /// <summary>
        /// The script text goes out as a BSTR, and the result comes back as a VARIANT mapped to
        /// object. The caller has to test the runtime type (string, double, bool, null and so on)
        /// before casting it.
        /// </summary>
        [DispId(85)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object evalJavascript([In] [MarshalAs(UnmanagedType.BStr)] string p_js);

        /// <summary>
        /// The two screen coordinates are passed by reference in both directions. The caller's
        /// current values are sent, and afterward the variables hold whatever the component wrote
        /// into them.
        /// </summary>
        [DispId(86)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void pointToScreen([In] int p_x, [In] int p_y, [In, Out] ref int p_screenX, [In, Out] ref int p_screenY);

        [DispId(87)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void keyDownEvent([In] int p_key, [In] bool p_shift);

        [DispId(88)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void keyUpEvent([In] int p_key, [In] bool p_shift);

        /// <summary>
        /// The buffer crosses as a SAFEARRAY of unsigned bytes passed by reference. After the call
        /// the variable is reassigned to an array built from what the component returned, so a
        /// reference kept to the array passed in may not see the new data.
        /// </summary>
        [DispId(89)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void screenShot([In] int p_width, [In] int p_height, [In, Out] [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)] ref byte[] p_imageBuffer);

        /// <summary>
        /// Each sound method below names its target by a BSTR id. The four methods whose names
        /// contain All take no id at all.
        /// </summary>
        [DispId(90)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void loadSoundFromEngine([In] [MarshalAs(UnmanagedType.BStr)] string p_filename, [In] [MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(91)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void unloadSoundFromEngine([In] [MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(92)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void setSoundLoopedFromEngine([In] [MarshalAs(UnmanagedType.BStr)] string p_id, [In] bool p_loop);

        [DispId(93)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void setSoundVolumeFromEngine([In] [MarshalAs(UnmanagedType.BStr)] string p_id, [In] double p_volume);

        [DispId(94)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void playSoundFromEngine([In] [MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(95)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void pauseSoundFromEngine([In] [MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(96)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void resumeSoundFromEngine([In] [MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(97)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void stopSoundFromEngine([In] [MarshalAs(UnmanagedType.BStr)] string p_id);

        [DispId(98)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void unloadAllSoundsFromEngine();

        [DispId(99)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void pauseAllSoundsFromEngine();

        [DispId(100)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void resumeAllSoundsFromEngine();

        [DispId(101)]
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void stopAllSoundsFromEngine();
    }

    /// <summary>
    /// Delegate types for the event sink.
    /// </summary>
    public delegate void IPelriRexEvents_audioInstanceLoopChangedEventHandler([In] bool p_loop);

    /// <summary>
    /// Its signature matches audioInstancePitchChanged, so a sink can pass that event's double
    /// straight to a handler of this type.
    /// </summary>
    public delegate void IPelriRexEvents_audioInstancePitchChangedEventHandler([In] double p_pitch);

    /// <summary>
    /// Its signature matches audioInstancePositionChanged, and it keeps that event's parameter name
    /// p_xPos.
    /// </summary>
    public delegate void IPelriRexEvents_audioInstancePositionChangedEventHandler([In] double p_xPos);
}
