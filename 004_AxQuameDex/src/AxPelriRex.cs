/*
 * Wraps a COM control reached through the IPelriRex interface as a Windows Forms control, so a
 * form can host it and use it through ordinary .NET members. AxHost creates the control from the
 * class id, AttachInterfaces stores the resulting interface in the shared ocx field, and every
 * property and method forwards to ocx, throwing InvalidActiveXStateException while that field is
 * still null. Events flow the other way: CreateSink attaches an event multicaster to the control's
 * IPelriRexEvents connection point. Handlers that hosts add through the public events are kept in
 * delegate fields and run by the internal RaiseOn methods. DetachSink later drops the connection
 * through the stored cookie, so CreateSink must run before it for the cookie to exist.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuameDex;
namespace AxQuameDex {
		 /// <summary>
		 /// Host wrapper around the previewer control. Members map one-to-one onto IPelriRex,
		 /// and the DispId on each property matches the control's dispatch id.
		 /// </summary>
		 [DesignTimeVisible(true)]
		 [AxHost.ClsidAttribute("{1d2c905b-19c5-4b84-bd70-01afa9702035}")]
		 public class AxPelriRex: AxHost	{
			/// <summary>
			/// Interface to the running control. It is null until AttachInterfaces assigns it, and
			/// it stays null if that cast fails. Every forwarding member tests it first and throws
			/// InvalidActiveXStateException instead of dereferencing null, so a host that touches a
			/// property too early gets that exception, not a NullReferenceException.
			/// </summary>
			private IPelriRex ocx = null;
			/// <summary>
			/// Sink object handed to the control's connection point. CreateSink builds it with this
			/// wrapper as its constructor argument; it is null until then.
			/// </summary>
			private AxPelriRexEventMulticaster eventMulticaster = null;
			/// <summary>
			/// Handle for the event connection made in CreateSink; DetachSink calls Disconnect on
			/// it. It keeps its default null if CreateSink never reaches the assignment.
			/// </summary>
			private AxHost.ConnectionPointCookie cookie;



			/// <summary>
			/// Backing delegate for an event. Like every field in this block, it holds the chain
			/// built by Delegate.Combine in the matching add accessor and is null while nobody is
			/// subscribed, which is why each RaiseOn method tests for null before invoking.
			/// </summary>
			private EventHandler destroyed_1Event;
			/// <summary>
			/// Typed with the generated IPelriRexEvents_objectNameChangedEventHandler delegate, so
			/// handlers receive the matching generated argument object rather than plain EventArgs.
			/// </summary>
			private IPelriRexEvents_objectNameChangedEventHandler objectNameChangedEvent;
			private IPelriRexEvents_windowTitleChangedEventHandler windowTitleChangedEvent;
			private IPelriRexEvents_windowIconTextChangedEventHandler windowIconTextChangedEvent;
			private IPelriRexEvents_customContextMenuRequestedEventHandler customContextMenuRequestedEvent;
			private IPelriRexEvents_logDebuggingStatementChangedEventHandler logDebuggingStatementChangedEvent;
			private IPelriRexEvents_soundStoppedChangedEventHandler soundStoppedChangedEvent;
			/// <summary>
			/// The two master volume events each have their own generated delegate type, so a
			/// handler written for one cannot be attached to the other without a separate method.
			/// </summary>
			private IPelriRexEvents_masterMusicVolumeChangedEventHandler masterMusicVolumeChangedEvent;
			private IPelriRexEvents_masterSoundVolumeChangedEventHandler masterSoundVolumeChangedEvent;
			private IPelriRexEvents_createMusicInstanceChangedEventHandler createMusicInstanceChangedEvent;
			private IPelriRexEvents_createSoundInstanceChangedEventHandler createSoundInstanceChangedEvent;
			private IPelriRexEvents_audioInstanceLoopChangedEventHandler audioInstanceLoopChangedEvent;
			private IPelriRexEvents_audioInstanceVolumeChangedEventHandler audioInstanceVolumeChangedEvent;
			private IPelriRexEvents_audioInstancePitchChangedEventHandler audioInstancePitchChangedEvent;
			private IPelriRexEvents_audioInstancePositionChangedEventHandler audioInstancePositionChangedEvent;
			/// <summary>
			/// From here to the three all-instances fields, the audio command notifications use
			/// plain EventHandler, so their handlers receive a System.EventArgs, which carries no
			/// data fields of its own.
			/// </summary>
			private EventHandler playAudioInstanceChangedEvent;

			private EventHandler stopAudioInstanceChangedEvent;

			private EventHandler replayAudioInstanceChangedEvent;

			private EventHandler pauseAudioInstanceChangedEvent;

			private EventHandler resumeAudioInstanceChangedEvent;

			/// <summary>
			/// Backing fields for the all-instances notifications, also plain EventHandler chains.
			/// </summary>
			private EventHandler stopAllAudioInstancesChangedEvent;
			private EventHandler pauseAllAudioInstancesChangedEvent;
			private EventHandler resumeAllAudioInstancesChangedEvent;

			/// <summary>
			/// Unlike the audio command fields above, the timer notification has its own generated
			/// delegate type and argument class.
			/// </summary>
			private IPelriRexEvents_timerStoppedChangedEventHandler timerStoppedChangedEvent;
			/// <summary>
			/// Passes the class id string to AxHost, which uses it to create the control. It
			/// matches the ClsidAttribute value on the class, so the two strings have to be kept in
			/// step when either changes.
			/// </summary>
			public AxPelriRex()
			: base("1d2c905b-19c5-4b84-bd70-01afa9702035")
			{
			}

			/// <summary>
			/// Read-only: with no setter, the value can only come from the control. Hidden from
			/// designer serialization, as every property in this class is, so the Windows Forms
			/// designer does not write it into generated form code.
			/// </summary>
			[ DispId(1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool modal   {
				get { 
					// PropertyGet in the exception tells the caller that a read failed; the
					// property name string is the wrapper's name, not the interface member's.
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("modal",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.modal; 
				}
				 
				 
			}
			/// <summary>
			/// Exposed as Ctlenabled but bound to the interface's enabled member. It is separate
			/// from the Enabled property AxHost inherits from Control, so reading or writing one
			/// here does not go through the other.
			/// </summary>
			[ DispId(3), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool Ctlenabled   {
				get { 
					// Reports Ctlenabled, the wrapper's name, in the exception, even though the
					// member read on ocx is enabled.
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Ctlenabled",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.enabled; 
				}
				set { 
					// PropertySet distinguishes a failed write from a failed read in the
					// exception.
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Ctlenabled",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.enabled =value;
				}
				 
			}
			/// <summary>
			/// Returns the QuameDex.QRect produced by the interop layer, not a
			/// System.Drawing.Rectangle; read-only in this wrapper.
			/// </summary>
			[ DispId(4), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  QuameDex.QRect normalGeometry   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("normalGeometry",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.normalGeometry; 
				}
				 
				 
			}
			/// <summary>
			/// Position read from the control. Neither x nor y has a setter here, so the wrapper
			/// offers no way to move the control through these two members.
			/// </summary>
			[ DispId(5), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int x   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("x",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.x; 
				}
				 
				 
			}
			[ DispId(6), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int y   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("y",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.y; 
				}
				 
				 
			}
			/// <summary>
			/// Reads the interface's width member. It is separate from the Width property inherited
			/// from Control, and it is read-only here.
			/// </summary>
			[ DispId(7), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int Ctlwidth   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Ctlwidth",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.width; 
				}
				 
				 
			}
			/// <summary>
			/// Same pattern as Ctlwidth: the interface's height member under a prefixed name,
			/// read-only, separate from Control.Height.
			/// </summary>
			[ DispId(8), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int Ctlheight   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Ctlheight",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.height; 
				}
				 
				 
			}
			/// <summary>
			/// Read and write are forwarded unchanged; the wrapper applies no range check, so any
			/// rule that a minimum stays at or below the maximum is left to the control.
			/// </summary>
			[ DispId(10), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int minimumWidth   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("minimumWidth",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.minimumWidth; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("minimumWidth",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.minimumWidth =value;
				}
				 
			}
			/// <summary>
			/// Pairs with minimumWidth and is forwarded the same way, with no check against
			/// maximumHeight.
			/// </summary>
			[ DispId(11), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int minimumHeight   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("minimumHeight",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.minimumHeight; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("minimumHeight",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.minimumHeight =value;
				}
				 
			}
			/// <summary>
			/// Upper bound for width, forwarded unchanged; the wrapper does not compare it with
			/// minimumWidth.
			/// </summary>
			[ DispId(12), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int maximumWidth   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("maximumWidth",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.maximumWidth; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("maximumWidth",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.maximumWidth =value;
				}
				 
			}
			/// <summary>
			/// Upper bound for height, forwarded unchanged like the other three size limits.
			/// </summary>
			[ DispId(13), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int maximumHeight   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("maximumHeight",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.maximumHeight; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("maximumHeight",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.maximumHeight =value;
				}
				 
			}
			/// <summary>
			/// ComAliasName records that the interface exposes this member as stdole.IFontDisp
			/// while the wrapper presents a System.Drawing.Font.
			/// </summary>
			[ DispId(15), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ComAliasName("stdole.IFontDisp")]
			public virtual  System.Drawing.Font Ctlfont   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Ctlfont",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					// AxHost.GetFontFromIFont converts the control's OLE font into a
					// System.Drawing.Font before returning it, so callers never see the COM font
					// object.
					return AxHost.GetFontFromIFont(ocx.font); 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Ctlfont",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
				// cast to the interface type, then use a special method to cast to stdole.IFontDisp.
				// see "How to host ActiveX controls in Windows Forms" at http://support.microsoft.com/default.aspx?scid=kb;EN-US;813809
					ocx.font = (stdole.IFontDisp)GetIFontFromFont(value);
				}
				 
			}
			/// <summary>
			/// Typed as the QuameDex.MousePointer enumeration from the interop assembly, not a
			/// Windows Forms Cursor, and independent of the Cursor property inherited from Control.
			/// </summary>
			[ DispId(16), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  QuameDex.MousePointer Ctlcursor   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Ctlcursor",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.cursor; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Ctlcursor",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.cursor =value;
				}
				 
			}
			/// <summary>
			/// Boolean forwarded both ways without conversion.
			/// </summary>
			[ DispId(17), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool mouseTracking   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("mouseTracking",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.mouseTracking; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("mouseTracking",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.mouseTracking =value;
				}
				 
			}
			/// <summary>
			/// The property and its type share the name FocusPolicy, so the type is written fully
			/// qualified as QuameDex.FocusPolicy to keep the declaration unambiguous.
			/// </summary>
			[ DispId(18), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  QuameDex.FocusPolicy FocusPolicy   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FocusPolicy",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.FocusPolicy; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("FocusPolicy",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.FocusPolicy =value;
				}
				 
			}
			/// <summary>
			/// Boolean forwarded both ways; the wrapper does not suspend its own painting when it
			/// is set.
			/// </summary>
			[ DispId(20), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool updatesEnabled   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("updatesEnabled",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.updatesEnabled; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("updatesEnabled",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.updatesEnabled =value;
				}
				 
			}
			/// <summary>
			/// Read-only state reported by the control; the wrapper has no member that sets it
			/// directly.
			/// </summary>
			[ DispId(21), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool maximized   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("maximized",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.maximized; 
				}
				 
				 
			}
			/// <summary>
			/// Read-only, like maximized.
			/// </summary>
			[ DispId(22), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool fullScreen   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("fullScreen",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.fullScreen; 
				}
				 
				 
			}
			/// <summary>
			/// Forwarded to the control's own flag. It is separate from the AllowDrop property
			/// inherited from Control.
			/// </summary>
			[ DispId(23), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool acceptDrops   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("acceptDrops",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.acceptDrops; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("acceptDrops",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.acceptDrops =value;
				}
				 
			}
			/// <summary>
			/// The same state can also be changed through setWindowTitle; both paths forward to the
			/// control, and the windowTitleChanged event is the wrapper's route for hearing about
			/// changes.
			/// </summary>
			[ DispId(24), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string windowTitle   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("windowTitle",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.windowTitle; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("windowTitle",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.windowTitle =value;
				}
				 
			}
			/// <summary>
			/// Read and write forwarded; changes can be observed through the windowIconTextChanged
			/// event.
			/// </summary>
			[ DispId(26), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string windowIconText   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("windowIconText",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.windowIconText; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("windowIconText",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.windowIconText =value;
				}
				 
			}
			/// <summary>
			/// Writable here and also through setWindowModified, which forwards to a separate
			/// interface method.
			/// </summary>
			[ DispId(27), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool windowModified   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("windowModified",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.windowModified; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("windowModified",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.windowModified =value;
				}
				 
			}
			/// <summary>
			/// String forwarded unchanged in both directions, including null.
			/// </summary>
			[ DispId(28), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string toolTip   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("toolTip",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.toolTip; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("toolTip",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.toolTip =value;
				}
				 
			}
			/// <summary>
			/// Integer forwarded unchanged; units and limits are whatever the control applies.
			/// </summary>
			[ DispId(29), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int toolTipDuration   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("toolTipDuration",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.toolTipDuration; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("toolTipDuration",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.toolTipDuration =value;
				}
				 
			}
			/// <summary>
			/// String forwarded unchanged in both directions.
			/// </summary>
			[ DispId(30), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string statusTip   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("statusTip",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.statusTip; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("statusTip",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.statusTip =value;
				}
				 
			}
			/// <summary>
			/// String forwarded unchanged in both directions.
			/// </summary>
			[ DispId(31), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string whatsThis   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("whatsThis",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.whatsThis; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("whatsThis",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.whatsThis =value;
				}
				 
			}
			/// <summary>
			/// Bound to the interface's accessibleName member and separate from the AccessibleName
			/// property inherited from Control, so the two can hold different values.
			/// </summary>
			[ DispId(32), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string CtlaccessibleName   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CtlaccessibleName",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.accessibleName; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CtlaccessibleName",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.accessibleName =value;
				}
				 
			}
			/// <summary>
			/// Bound to the interface's accessibleDescription member and separate from
			/// Control.AccessibleDescription.
			/// </summary>
			[ DispId(33), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string CtlaccessibleDescription   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CtlaccessibleDescription",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.accessibleDescription; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("CtlaccessibleDescription",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.accessibleDescription =value;
				}
				 
			}
			/// <summary>
			/// Boolean forwarded both ways without conversion.
			/// </summary>
			[ DispId(35), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool autoFillBackground   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("autoFillBackground",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.autoFillBackground; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("autoFillBackground",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.autoFillBackground =value;
				}
				 
			}
			/// <summary>
			/// Writable here and through setStyleSheet; both hand the string to the control
			/// unchanged.
			/// </summary>
			[ DispId(36), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string styleSheet   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("styleSheet",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.styleSheet; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("styleSheet",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.styleSheet =value;
				}
				 
			}
			/// <summary>
			/// String forwarded unchanged; the wrapper does not check that it names an existing
			/// file.
			/// </summary>
			[ DispId(38), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string windowFilePath   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("windowFilePath",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.windowFilePath; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("windowFilePath",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.windowFilePath =value;
				}
				 
			}
			/// <summary>
			/// Plain integer forwarded both ways; this wrapper defines no enumeration or valid
			/// range for it.
			/// </summary>
			[ DispId(40), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int previewerType   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("previewerType",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.previewerType; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("previewerType",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.previewerType =value;
				}
				 
			}
			/// <summary>
			/// Unsigned 32-bit value passed through unchanged; the wrapper does no conversion to or
			/// from IntPtr.
			/// </summary>
			[ DispId(41), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  uint enginePtr   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("enginePtr",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.enginePtr; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("enginePtr",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.enginePtr =value;
				}
				 
			}
			/// <summary>
			/// String forwarded unchanged in both directions.
			/// </summary>
			[ DispId(42), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string project   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("project",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.project; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("project",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.project =value;
				}
				 
			}
			/// <summary>
			/// Integer forwarded unchanged; the wrapper does not tie it to Ctlwidth or to the
			/// host's size.
			/// </summary>
			[ DispId(43), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int gameWidth   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("gameWidth",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.gameWidth; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("gameWidth",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.gameWidth =value;
				}
				 
			}
			/// <summary>
			/// Integer forwarded unchanged, like gameWidth.
			/// </summary>
			[ DispId(44), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  int gameHeight   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("gameHeight",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.gameHeight; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("gameHeight",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.gameHeight =value;
				}
				 
			}
			/// <summary>
			/// Double forwarded unchanged; the wrapper does not clamp it.
			/// </summary>
			[ DispId(45), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  double zoom   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("zoom",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.zoom; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("zoom",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.zoom =value;
				}
				 
			}
			/// <summary>
			/// String forwarded unchanged in both directions.
			/// </summary>
			[ DispId(46), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string currentSceneKey   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("currentSceneKey",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.currentSceneKey; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("currentSceneKey",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.currentSceneKey =value;
				}
				 
			}
			/// <summary>
			/// Read-only here; changes are reported through the logDebuggingStatementChanged event
			/// rather than by a setter.
			/// </summary>
			[ DispId(47), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string logDebuggingStatement   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("logDebuggingStatement",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.logDebuggingStatement; 
				}
				 
				 
			}
			/// <summary>
			/// Read-only string with a matching soundStoppedChanged event.
			/// </summary>
			[ DispId(48), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string soundStopped   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("soundStopped",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.soundStopped; 
				}
				 
				 
			}
			/// <summary>
			/// Read and write forwarded; the masterMusicVolumeChanged event reports changes made on
			/// the control's side.
			/// </summary>
			[ DispId(49), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  double masterMusicVolume   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("masterMusicVolume",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.masterMusicVolume; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("masterMusicVolume",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.masterMusicVolume =value;
				}
				 
			}
			/// <summary>
			/// Same pattern as masterMusicVolume, with its own change event.
			/// </summary>
			[ DispId(50), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  double masterSoundVolume   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("masterSoundVolume",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.masterSoundVolume; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("masterSoundVolume",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.masterSoundVolume =value;
				}
				 
			}
			/// <summary>
			/// Read-only string with a createMusicInstanceChanged event; the wrapper offers no
			/// setter for it.
			/// </summary>
			[ DispId(51), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string createMusicInstance   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("createMusicInstance",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.createMusicInstance; 
				}
				 
				 
			}
			/// <summary>
			/// Read-only string paired with createSoundInstanceChanged.
			/// </summary>
			[ DispId(52), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string createSoundInstance   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("createSoundInstance",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.createSoundInstance; 
				}
				 
				 
			}
			/// <summary>
			/// From here to audioInstancePosition, the per-instance audio values are read-only and
			/// each has a matching Changed event.
			/// </summary>
			[ DispId(53), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool audioInstanceLoop   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("audioInstanceLoop",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.audioInstanceLoop; 
				}
				 
				 
			}
			/// <summary>
			/// Read-only double with an audioInstanceVolumeChanged event.
			/// </summary>
			[ DispId(54), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  double audioInstanceVolume   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("audioInstanceVolume",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.audioInstanceVolume; 
				}
				 
				 
			}
			/// <summary>
			/// Read-only double with an audioInstancePitchChanged event.
			/// </summary>
			[ DispId(55), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  double audioInstancePitch   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("audioInstancePitch",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.audioInstancePitch; 
				}
				 
				 
			}
			/// <summary>
			/// Read-only double with an audioInstancePositionChanged event.
			/// </summary>
			[ DispId(56), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  double audioInstancePosition   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("audioInstancePosition",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.audioInstancePosition; 
				}
				 
				 
			}
			/// <summary>
			/// From here to resumeAllAudioInstances, each member is a read-only bool whose name
			/// plus Changed gives a plain EventHandler event.
			/// </summary>
			[ DispId(57), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool playAudioInstance   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("playAudioInstance",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.playAudioInstance; 
				}
				 
				 
			}
			[ DispId(58), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool stopAudioInstance   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("stopAudioInstance",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.stopAudioInstance; 
				}
				 
				 
			}
			[ DispId(59), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool replayAudioInstance   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("replayAudioInstance",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.replayAudioInstance; 
				}
				 
				 
			}
			[ DispId(60), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool pauseAudioInstance   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("pauseAudioInstance",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.pauseAudioInstance; 
				}
				 
				 
			}
			[ DispId(61), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool resumeAudioInstance   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("resumeAudioInstance",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.resumeAudioInstance; 
				}
				 
				 
			}
			/// <summary>
			/// The all-instances flags follow the same read-only pattern as the per-instance ones
			/// above.
			/// </summary>
			[ DispId(62), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool stopAllAudioInstances   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("stopAllAudioInstances",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.stopAllAudioInstances; 
				}
				 
				 
			}
			[ DispId(63), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool pauseAllAudioInstances   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("pauseAllAudioInstances",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.pauseAllAudioInstances; 
				}
				 
				 
			}
			[ DispId(64), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool resumeAllAudioInstances   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("resumeAllAudioInstances",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.resumeAllAudioInstances; 
				}
				 
				 
			}
			/// <summary>
			/// One of the few audio members with a setter; the string is forwarded unchanged in
			/// both directions.
			/// </summary>
			[ DispId(65), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  string soundId   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("soundId",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.soundId; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("soundId",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.soundId =value;
				}
				 
			}
			/// <summary>
			/// Writable boolean forwarded both ways without conversion.
			/// </summary>
			[ DispId(66), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool audioCommandSuccess   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("audioCommandSuccess",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.audioCommandSuccess; 
				}
				set { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("audioCommandSuccess",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet); }
					ocx.audioCommandSuccess =value;
				}
				 
			}
			/// <summary>
			/// Read-only boolean paired with the timerStoppedChanged event.
			/// </summary>
			[ DispId(67), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public virtual  bool timerStopped   {
				get { 
					if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("timerStopped",System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet); }
					return ocx.timerStopped; 
				}
				 
				 
			}
			/// <summary>
			/// Custom accessors keep subscribers in the backing field. Combine appends, so a
			/// handler added twice runs twice; Remove drops the last matching occurrence and yields
			/// null once the chain is empty. Example: adding A, B, A and then removing A leaves A,
			/// B.
			/// </summary>
			public event EventHandler destroyed_1	{
				add { destroyed_1Event = (EventHandler)System.Delegate.Combine(destroyed_1Event, value); }
				remove { destroyed_1Event = (EventHandler)System.Delegate.Remove(destroyed_1Event, value); }
			}
			/// <summary>
			/// Same accessor pattern; handlers get the generated objectNameChanged argument type.
			/// </summary>
			public event IPelriRexEvents_objectNameChangedEventHandler objectNameChanged	{
				add { objectNameChangedEvent = (IPelriRexEvents_objectNameChangedEventHandler)System.Delegate.Combine(objectNameChangedEvent, value); }
				remove { objectNameChangedEvent = (IPelriRexEvents_objectNameChangedEventHandler)System.Delegate.Remove(objectNameChangedEvent, value); }
			}
			/// <summary>
			/// Raised through RaiseOnwindowTitleChanged; this is the notification side of the
			/// windowTitle property.
			/// </summary>
			public event IPelriRexEvents_windowTitleChangedEventHandler windowTitleChanged	{
				add { windowTitleChangedEvent = (IPelriRexEvents_windowTitleChangedEventHandler)System.Delegate.Combine(windowTitleChangedEvent, value); }
				remove { windowTitleChangedEvent = (IPelriRexEvents_windowTitleChangedEventHandler)System.Delegate.Remove(windowTitleChangedEvent, value); }
			}
			public event IPelriRexEvents_windowIconTextChangedEventHandler windowIconTextChanged	{
				add { windowIconTextChangedEvent = (IPelriRexEvents_windowIconTextChangedEventHandler)System.Delegate.Combine(windowIconTextChangedEvent, value); }
				remove { windowIconTextChangedEvent = (IPelriRexEvents_windowIconTextChangedEventHandler)System.Delegate.Remove(windowIconTextChangedEvent, value); }
			}
			public event IPelriRexEvents_customContextMenuRequestedEventHandler customContextMenuRequested	{
				add { customContextMenuRequestedEvent = (IPelriRexEvents_customContextMenuRequestedEventHandler)System.Delegate.Combine(customContextMenuRequestedEvent, value); }
				remove { customContextMenuRequestedEvent = (IPelriRexEvents_customContextMenuRequestedEventHandler)System.Delegate.Remove(customContextMenuRequestedEvent, value); }
			}
			/// <summary>
			/// Pairs with the read-only logDebuggingStatement property.
			/// </summary>
			public event IPelriRexEvents_logDebuggingStatementChangedEventHandler logDebuggingStatementChanged	{
				add { logDebuggingStatementChangedEvent = (IPelriRexEvents_logDebuggingStatementChangedEventHandler)System.Delegate.Combine(logDebuggingStatementChangedEvent, value); }
				remove { logDebuggingStatementChangedEvent = (IPelriRexEvents_logDebuggingStatementChangedEventHandler)System.Delegate.Remove(logDebuggingStatementChangedEvent, value); }
			}
			public event IPelriRexEvents_soundStoppedChangedEventHandler soundStoppedChanged	{
				add { soundStoppedChangedEvent = (IPelriRexEvents_soundStoppedChangedEventHandler)System.Delegate.Combine(soundStoppedChangedEvent, value); }
				remove { soundStoppedChangedEvent = (IPelriRexEvents_soundStoppedChangedEventHandler)System.Delegate.Remove(soundStoppedChangedEvent, value); }
			}
			/// <summary>
			/// Pairs with masterMusicVolume; the accessors follow the same Combine and Remove rules
			/// as destroyed_1.
			/// </summary>
			public event IPelriRexEvents_masterMusicVolumeChangedEventHandler masterMusicVolumeChanged	{
				add { masterMusicVolumeChangedEvent = (IPelriRexEvents_masterMusicVolumeChangedEventHandler)System.Delegate.Combine(masterMusicVolumeChangedEvent, value); }
				remove { masterMusicVolumeChangedEvent = (IPelriRexEvents_masterMusicVolumeChangedEventHandler)System.Delegate.Remove(masterMusicVolumeChangedEvent, value); }
			}
			public event IPelriRexEvents_masterSoundVolumeChangedEventHandler masterSoundVolumeChanged	{
				add { masterSoundVolumeChangedEvent = (IPelriRexEvents_masterSoundVolumeChangedEventHandler)System.Delegate.Combine(masterSoundVolumeChangedEvent, value); }
				remove { masterSoundVolumeChangedEvent = (IPelriRexEvents_masterSoundVolumeChangedEventHandler)System.Delegate.Remove(masterSoundVolumeChangedEvent, value); }
			}
			public event IPelriRexEvents_createMusicInstanceChangedEventHandler createMusicInstanceChanged	{
				add { createMusicInstanceChangedEvent = (IPelriRexEvents_createMusicInstanceChangedEventHandler)System.Delegate.Combine(createMusicInstanceChangedEvent, value); }
				remove { createMusicInstanceChangedEvent = (IPelriRexEvents_createMusicInstanceChangedEventHandler)System.Delegate.Remove(createMusicInstanceChangedEvent, value); }
			}
			public event IPelriRexEvents_createSoundInstanceChangedEventHandler createSoundInstanceChanged	{
				add { createSoundInstanceChangedEvent = (IPelriRexEvents_createSoundInstanceChangedEventHandler)System.Delegate.Combine(createSoundInstanceChangedEvent, value); }
				remove { createSoundInstanceChangedEvent = (IPelriRexEvents_createSoundInstanceChangedEventHandler)System.Delegate.Remove(createSoundInstanceChangedEvent, value); }
			}
			public event IPelriRexEvents_audioInstanceLoopChangedEventHandler audioInstanceLoopChanged	{
				add { audioInstanceLoopChangedEvent = (IPelriRexEvents_audioInstanceLoopChangedEventHandler)System.Delegate.Combine(audioInstanceLoopChangedEvent, value); }
				remove { audioInstanceLoopChangedEvent = (IPelriRexEvents_audioInstanceLoopChangedEventHandler)System.Delegate.Remove(audioInstanceLoopChangedEvent, value); }
			}
			public event IPelriRexEvents_audioInstanceVolumeChangedEventHandler audioInstanceVolumeChanged	{
				add { audioInstanceVolumeChangedEvent = (IPelriRexEvents_audioInstanceVolumeChangedEventHandler)System.Delegate.Combine(audioInstanceVolumeChangedEvent, value); }
				remove { audioInstanceVolumeChangedEvent = (IPelriRexEvents_audioInstanceVolumeChangedEventHandler)System.Delegate.Remove(audioInstanceVolumeChangedEvent, value); }
			}
			public event IPelriRexEvents_audioInstancePitchChangedEventHandler audioInstancePitchChanged	{
				add { audioInstancePitchChangedEvent = (IPelriRexEvents_audioInstancePitchChangedEventHandler)System.Delegate.Combine(audioInstancePitchChangedEvent, value); }
				remove { audioInstancePitchChangedEvent = (IPelriRexEvents_audioInstancePitchChangedEventHandler)System.Delegate.Remove(audioInstancePitchChangedEvent, value); }
			}
			public event IPelriRexEvents_audioInstancePositionChangedEventHandler audioInstancePositionChanged	{
				add { audioInstancePositionChangedEvent = (IPelriRexEvents_audioInstancePositionChangedEventHandler)System.Delegate.Combine(audioInstancePositionChangedEvent, value); }
				remove { audioInstancePositionChangedEvent = (IPelriRexEvents_audioInstancePositionChangedEventHandler)System.Delegate.Remove(audioInstancePositionChangedEvent, value); }
			}
			/// <summary>
			/// Plain EventHandler events from here down to resumeAllAudioInstancesChanged, matching
			/// their EventHandler backing fields.
			/// </summary>
			public event EventHandler playAudioInstanceChanged	{
				add { playAudioInstanceChangedEvent = (EventHandler)System.Delegate.Combine(playAudioInstanceChangedEvent, value); }
				remove { playAudioInstanceChangedEvent = (EventHandler)System.Delegate.Remove(playAudioInstanceChangedEvent, value); }
			}
			public event EventHandler stopAudioInstanceChanged	{
				add { stopAudioInstanceChangedEvent = (EventHandler)System.Delegate.Combine(stopAudioInstanceChangedEvent, value); }
				remove { stopAudioInstanceChangedEvent = (EventHandler)System.Delegate.Remove(stopAudioInstanceChangedEvent, value); }
			}
			public event EventHandler replayAudioInstanceChanged	{
				add { replayAudioInstanceChangedEvent = (EventHandler)System.Delegate.Combine(replayAudioInstanceChangedEvent, value); }
				remove { replayAudioInstanceChangedEvent = (EventHandler)System.Delegate.Remove(replayAudioInstanceChangedEvent, value); }
			}
			public event EventHandler pauseAudioInstanceChanged	{
				add { pauseAudioInstanceChangedEvent = (EventHandler)System.Delegate.Combine(pauseAudioInstanceChangedEvent, value); }
				remove { pauseAudioInstanceChangedEvent = (EventHandler)System.Delegate.Remove(pauseAudioInstanceChangedEvent, value); }
			}
			public event EventHandler resumeAudioInstanceChanged	{
				add { resumeAudioInstanceChangedEvent = (EventHandler)System.Delegate.Combine(resumeAudioInstanceChangedEvent, value); }
				remove { resumeAudioInstanceChangedEvent = (EventHandler)System.Delegate.Remove(resumeAudioInstanceChangedEvent, value); }
			}
			public event EventHandler stopAllAudioInstancesChanged	{
				add { stopAllAudioInstancesChangedEvent = (EventHandler)System.Delegate.Combine(stopAllAudioInstancesChangedEvent, value); }
				remove { stopAllAudioInstancesChangedEvent = (EventHandler)System.Delegate.Remove(stopAllAudioInstancesChangedEvent, value); }
			}
			public event EventHandler pauseAllAudioInstancesChanged	{
				add { pauseAllAudioInstancesChangedEvent = (EventHandler)System.Delegate.Combine(pauseAllAudioInstancesChangedEvent, value); }
				remove { pauseAllAudioInstancesChangedEvent = (EventHandler)System.Delegate.Remove(pauseAllAudioInstancesChangedEvent, value); }
			}
			public event EventHandler resumeAllAudioInstancesChanged	{
				add { resumeAllAudioInstancesChangedEvent = (EventHandler)System.Delegate.Combine(resumeAllAudioInstancesChangedEvent, value); }
				remove { resumeAllAudioInstancesChangedEvent = (EventHandler)System.Delegate.Remove(resumeAllAudioInstancesChangedEvent, value); }
			}
			/// <summary>
			/// Generated delegate type rather than EventHandler, matching its backing field.
			/// </summary>
			public event IPelriRexEvents_timerStoppedChangedEventHandler timerStoppedChanged	{
				add { timerStoppedChangedEvent = (IPelriRexEvents_timerStoppedChangedEventHandler)System.Delegate.Combine(timerStoppedChangedEvent, value); }
				remove { timerStoppedChangedEvent = (IPelriRexEvents_timerStoppedChangedEventHandler)System.Delegate.Remove(timerStoppedChangedEvent, value); }
			}
			/// <summary>
			/// Forwards p0 unchanged. MethodInvoke in the exception marks the failure as a method
			/// call rather than a property access.
			/// </summary>
			public virtual  void setEnabled( bool p0){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("setEnabled",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.setEnabled( p0);
			}
			/// <summary>
			/// Separate interface method from setEnabled; the wrapper does not turn one into the
			/// other.
			/// </summary>
			public virtual  void setDisabled( bool p0){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("setDisabled",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.setDisabled( p0);
			}
			/// <summary>
			/// Method counterpart of the windowModified setter; it calls a separate interface
			/// method.
			/// </summary>
			public virtual  void setWindowModified( bool p0){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("setWindowModified",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.setWindowModified( p0);
			}
			/// <summary>
			/// Method counterpart of the windowTitle setter, forwarding p0 unchanged.
			/// </summary>
			public virtual  void setWindowTitle( string p0){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("setWindowTitle",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.setWindowTitle( p0);
			}
			/// <summary>
			/// Method counterpart of the styleSheet setter.
			/// </summary>
			public virtual  void setStyleSheet( string p_styleSheet){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("setStyleSheet",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.setStyleSheet( p_styleSheet);
			}
			/// <summary>
			/// Calls the control's own focus method; it is independent of Control.Focus on the
			/// host.
			/// </summary>
			public virtual  void setFocus(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("setFocus",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.setFocus();
			}
			/// <summary>
			/// Forwards p_visible; the Visible property inherited from Control is not updated by
			/// this wrapper.
			/// </summary>
			public virtual  void setVisible( bool p_visible){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("setVisible",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.setVisible( p_visible);
			}
			/// <summary>
			/// The control's own show and hide methods, independent of Control.Show and
			/// Control.Hide.
			/// </summary>
			public virtual  void show(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("show",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.show();
			}
			public virtual  void hide(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("hide",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.hide();
			}
			/// <summary>
			/// Returns the control's bool result unchanged.
			/// </summary>
			public virtual  bool close(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("close",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				return ocx.close();
			}
			/// <summary>
			/// raise and lower forward with no arguments.
			/// </summary>
			public virtual  void raise(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("raise",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.raise();
			}
			public virtual  void lower(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("lower",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.lower();
			}
			/// <summary>
			/// Overload with no arguments, used when the caller has no rectangle to pass.
			/// </summary>
			public virtual  System.Drawing.Image grab(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("grab",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				// Calls grab through reflection with Type.Missing so that the control fills in its
				// own default for the optional rectangle argument. A C# call, as in grab(object) below,
				// cannot leave that argument out.
				Type p_ocx_Type=typeof(QuameDex.IPelriRex);
				// Type.Missing fills the single slot for the omitted argument; the array length
				// has to match the method's parameter count, or Invoke throws
				// TargetParameterCountException.
				object[] args=new object[]{Type.Missing};
				// Looked up on the interface type, not the COM object's runtime type, so the call
				// goes through IPelriRex. The lookup repeats on every call.
				System.Reflection.MethodInfo method=p_ocx_Type.GetMethod("grab");
				// Invoke returns object; the cast to stdole.IPictureDisp throws
				// InvalidCastException for any other type, and an exception raised inside the
				// called method arrives wrapped in TargetInvocationException.
				// GetPictureFromIPicture then turns the COM picture into a System.Drawing.Image.
				stdole.IPictureDisp pic=(stdole.IPictureDisp)(method.Invoke(this.ocx,args));return AxHost.GetPictureFromIPicture(pic);
			}
			/// <summary>
			/// Passes p_rectangle through as an object, so what the control accepts there is up to
			/// the control.
			/// </summary>
			public virtual  System.Drawing.Image grab( object p_rectangle){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("grab",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				return AxHost.GetPictureFromIPicture(ocx.grab( p_rectangle));
			}
			/// <summary>
			/// No-argument call forwarded as-is.
			/// </summary>
			public virtual  void refreshSize(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("refreshSize",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.refreshSize();
			}
			/// <summary>
			/// resetGame, pauseGame and resumeGame each forward with no arguments and return
			/// nothing, so a caller learns of failure only through an exception from the control.
			/// </summary>
			public virtual  void resetGame(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("resetGame",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.resetGame();
			}
			public virtual  void pauseGame(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("pauseGame",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.pauseGame();
			}
			public virtual  void resumeGame(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("resumeGame",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.resumeGame();
			}
			/// <summary>
			/// p_js goes to the control as given and the result comes back as object with no
			/// conversion; callers cast it themselves.
			/// </summary>
			public virtual  object evalJavascript( string p_js){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("evalJavascript",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				return ocx.evalJavascript( p_js);
			}
			/// <summary>
			/// p_x and p_y go in by value; after the call the caller's p_screenX and p_screenY
			/// variables hold what the control wrote to them.
			/// </summary>
			public virtual  void pointToScreen( int p_x, int p_y, ref int p_screenX, ref int p_screenY){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("pointToScreen",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				// The control's interface takes these by ref, as the wrapper does.
				ocx.pointToScreen( p_x,  p_y,  ref  p_screenX,  ref  p_screenY);
			}
			/// <summary>
			/// The key code is passed as a raw int, with no mapping from System.Windows.Forms.Keys,
			/// together with the shift flag.
			/// </summary>
			public virtual  void keyDownEvent( int p_key, bool p_shift){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("keyDownEvent",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.keyDownEvent( p_key,  p_shift);
			}
			/// <summary>
			/// Release counterpart of keyDownEvent, with the same raw int key code.
			/// </summary>
			public virtual  void keyUpEvent( int p_key, bool p_shift){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("keyUpEvent",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.keyUpEvent( p_key,  p_shift);
			}
			/// <summary>
			/// p_width and p_height go in by value; the buffer's size is not checked against them
			/// here.
			/// </summary>
			public virtual  void screenShot( int p_width, int p_height, ref byte[] p_imageBuffer){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("screenShot",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				// As with pointToScreen, the buffer is passed on by ref.
				ocx.screenShot( p_width,  p_height,  ref  p_imageBuffer);
			}
			/// <summary>
			/// The wrapper keeps no record of loaded ids; p_filename and p_id both go to the
			/// control as given.
			/// </summary>
			public virtual  void loadSoundFromEngine( string p_filename, string p_id){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("loadSoundFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.loadSoundFromEngine( p_filename,  p_id);
			}
			/// <summary>
			/// Only the id is passed; unknown ids are handled, or not, by the control.
			/// </summary>
			public virtual  void unloadSoundFromEngine( string p_id){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("unloadSoundFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.unloadSoundFromEngine( p_id);
			}
			/// <summary>
			/// Each per-sound call from here to stopSoundFromEngine takes the same kind of id
			/// string as loadSoundFromEngine and forwards it unchanged.
			/// </summary>
			public virtual  void setSoundLoopedFromEngine( string p_id, bool p_loop){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("setSoundLoopedFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.setSoundLoopedFromEngine( p_id,  p_loop);
			}
			/// <summary>
			/// Double volume forwarded without clamping.
			/// </summary>
			public virtual  void setSoundVolumeFromEngine( string p_id, double p_volume){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("setSoundVolumeFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.setSoundVolumeFromEngine( p_id,  p_volume);
			}
			public virtual  void playSoundFromEngine( string p_id){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("playSoundFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.playSoundFromEngine( p_id);
			}
			public virtual  void pauseSoundFromEngine( string p_id){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("pauseSoundFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.pauseSoundFromEngine( p_id);
			}
			public virtual  void resumeSoundFromEngine( string p_id){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("resumeSoundFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.resumeSoundFromEngine( p_id);
			}
			public virtual  void stopSoundFromEngine( string p_id){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("stopSoundFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.stopSoundFromEngine( p_id);
			}
			/// <summary>
			/// From here on, the all-sounds calls take no arguments and act on the control's whole
			/// set, not on any list kept by the wrapper.
			/// </summary>
			public virtual  void unloadAllSoundsFromEngine(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("unloadAllSoundsFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.unloadAllSoundsFromEngine();
			}
			public virtual  void pauseAllSoundsFromEngine(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("pauseAllSoundsFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.pauseAllSoundsFromEngine();
			}
			public virtual  void resumeAllSoundsFromEngine(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("resumeAllSoundsFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.resumeAllSoundsFromEngine();
			}
			public virtual  void stopAllSoundsFromEngine(){
				if (ocx == null) { throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("stopAllSoundsFromEngine",System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke); }
				ocx.stopAllSoundsFromEngine();
			}
			/// <summary>
			/// Runs when AxHost wires up events. The multicaster receives the control's
			/// IPelriRexEvents calls and hands them to the RaiseOn methods below. Without the
			/// cookie, no event on this class ever fires.
			/// </summary>
			protected override void CreateSink(){
				// Create the event multicaster object to delegate events
				try {
					// Built before the cookie because the ConnectionPointCookie constructor needs
					// the sink object it will connect.
					eventMulticaster=new AxPelriRexEventMulticaster(this);
					// Connects the multicaster for IPelriRexEvents through ocx, so this depends on
					// AttachInterfaces having set ocx. If the connection fails, the catch discards
					// the exception and cookie keeps its previous value, so no control events
					// reach the wrapper.
					cookie=new AxHost.ConnectionPointCookie(ocx,eventMulticaster,typeof(QuameDex.IPelriRexEvents));
				}
				catch(Exception){
				}
			}
			/// <summary>
			/// Disconnects the event connection. If cookie was never set, the call throws and the
			/// catch discards it, so teardown never sees an exception from here.
			/// </summary>
			protected override void DetachSink(){
				try {
				cookie.Disconnect();
				}		
			catch(Exception){
				}
			}
			/// <summary>
			/// Called by AxHost once the control exists. GetOcx returns the underlying object; if
			/// it does not implement IPelriRex the cast throws, the catch discards it, and ocx
			/// stays null, so every member afterwards throws InvalidActiveXStateException.
			/// </summary>
			protected override void AttachInterfaces(){
				try {
				// cast the ocx object to controls' RCW object type.
				this.ocx=(QuameDex.IPelriRex)this.GetOcx();
				}
				catch(Exception){
				}
			}
			/// <summary>
			/// The null test skips the call when nobody is subscribed; sender and e pass through
			/// unchanged, so handlers receive exactly what the caller supplied. Internal, so hosts
			/// cannot raise events themselves.
			/// </summary>
			internal void RaiseOndestroyed_1(object sender, System.EventArgs e) {
				if (destroyed_1Event != null)
					destroyed_1Event(sender, e);
			}
			/// <summary>
			/// Same pattern, with the generated argument object passed through untouched.
			/// </summary>
			internal void RaiseOnobjectNameChanged(object sender, IPelriRexEvents_objectNameChangedEvent e) {
				if (objectNameChangedEvent != null)
					objectNameChangedEvent(sender, e);
			}
			/// <summary>
			/// Runs windowTitleChanged handlers in subscription order, since invoking a multicast
			/// delegate calls its chain in the order it was built.
			/// </summary>
			internal void RaiseOnwindowTitleChanged(object sender, IPelriRexEvents_windowTitleChangedEvent e) {
				if (windowTitleChangedEvent != null)
					windowTitleChangedEvent(sender, e);
			}
			internal void RaiseOnwindowIconTextChanged(object sender, IPelriRexEvents_windowIconTextChangedEvent e) {
				if (windowIconTextChangedEvent != null)
					windowIconTextChangedEvent(sender, e);
			}
			internal void RaiseOncustomContextMenuRequested(object sender, IPelriRexEvents_customContextMenuRequestedEvent e) {
				if (customContextMenuRequestedEvent != null)
					customContextMenuRequestedEvent(sender, e);
			}
			/// <summary>
			/// Same null test; an exception in one handler stops the rest of the chain, because a
			/// multicast delegate runs its targets one after another.
			/// </summary>
			internal void RaiseOnlogDebuggingStatementChanged(object sender, IPelriRexEvents_logDebuggingStatementChangedEvent e) {
				if (logDebuggingStatementChangedEvent != null)
					logDebuggingStatementChangedEvent(sender, e);
			}
			internal void RaiseOnsoundStoppedChanged(object sender, IPelriRexEvents_soundStoppedChangedEvent e) {
				if (soundStoppedChangedEvent != null)
					soundStoppedChangedEvent(sender, e);
			}
			/// <summary>
			/// Volume change notifications pass their generated argument objects through untouched.
			/// </summary>
			internal void RaiseOnmasterMusicVolumeChanged(object sender, IPelriRexEvents_masterMusicVolumeChangedEvent e) {
				if (masterMusicVolumeChangedEvent != null)
					masterMusicVolumeChangedEvent(sender, e);
			}
			internal void RaiseOnmasterSoundVolumeChanged(object sender, IPelriRexEvents_masterSoundVolumeChangedEvent e) {
				if (masterSoundVolumeChangedEvent != null)
					masterSoundVolumeChangedEvent(sender, e);
			}
			internal void RaiseOncreateMusicInstanceChanged(object sender, IPelriRexEvents_createMusicInstanceChangedEvent e) {
				if (createMusicInstanceChangedEvent != null)
					createMusicInstanceChangedEvent(sender, e);
			}
			internal void RaiseOncreateSoundInstanceChanged(object sender, IPelriRexEvents_createSoundInstanceChangedEvent e) {
				if (createSoundInstanceChangedEvent != null)
					createSoundInstanceChangedEvent(sender, e);
			}
			/// <summary>
			/// The four per-instance value events follow the same null test and pass-through.
			/// </summary>
			internal void RaiseOnaudioInstanceLoopChanged(object sender, IPelriRexEvents_audioInstanceLoopChangedEvent e) {
				if (audioInstanceLoopChangedEvent != null)
					audioInstanceLoopChangedEvent(sender, e);
			}
			internal void RaiseOnaudioInstanceVolumeChanged(object sender, IPelriRexEvents_audioInstanceVolumeChangedEvent e) {
				if (audioInstanceVolumeChangedEvent != null)
					audioInstanceVolumeChangedEvent(sender, e);
			}
			internal void RaiseOnaudioInstancePitchChanged(object sender, IPelriRexEvents_audioInstancePitchChangedEvent e) {
				if (audioInstancePitchChangedEvent != null)
					audioInstancePitchChangedEvent(sender, e);
			}
			internal void RaiseOnaudioInstancePositionChanged(object sender, IPelriRexEvents_audioInstancePositionChangedEvent e) {
				if (audioInstancePositionChangedEvent != null)
					audioInstancePositionChangedEvent(sender, e);
			}
			/// <summary>
			/// EventHandler-based raisers start here; they take System.EventArgs, matching their
			/// backing fields.
			/// </summary>
			internal void RaiseOnplayAudioInstanceChanged(object sender, System.EventArgs e) {
				if (playAudioInstanceChangedEvent != null)
					playAudioInstanceChangedEvent(sender, e);
			}
			internal void RaiseOnstopAudioInstanceChanged(object sender, System.EventArgs e) {
				if (stopAudioInstanceChangedEvent != null)
					stopAudioInstanceChangedEvent(sender, e);
			}
			internal void RaiseOnreplayAudioInstanceChanged(object sender, System.EventArgs e) {
				if (replayAudioInstanceChangedEvent != null)
					replayAudioInstanceChangedEvent(sender, e);
			}
			internal void RaiseOnpauseAudioInstanceChanged(object sender, System.EventArgs e) {
				if (pauseAudioInstanceChangedEvent != null)
					pauseAudioInstanceChangedEvent(sender, e);
			}
			internal void RaiseOnresumeAudioInstanceChanged(object sender, System.EventArgs e) {
				if (resumeAudioInstanceChangedEvent != null)
					resumeAudioInstanceChangedEvent(sender, e);
			}
			/// <summary>
			/// All-instances raisers follow the same pattern as the per-instance ones.
			/// </summary>
			internal void RaiseOnstopAllAudioInstancesChanged(object sender, System.EventArgs e) {
				if (stopAllAudioInstancesChangedEvent != null)
					stopAllAudioInstancesChangedEvent(sender, e);
			}
			internal void RaiseOnpauseAllAudioInstancesChanged(object sender, System.EventArgs e) {
				if (pauseAllAudioInstancesChangedEvent != null)
					pauseAllAudioInstancesChangedEvent(sender, e);
			}
			internal void RaiseOnresumeAllAudioInstancesChanged(object sender, System.EventArgs e) {
				if (resumeAllAudioInstancesChangedEvent != null)
					resumeAllAudioInstancesChangedEvent(sender, e);
			}
			/// <summary>
			/// Last raiser; it uses the generated timer argument type like its backing field.
			/// </summary>
			internal void RaiseOntimerStoppedChanged(object sender, IPelriRexEvents_timerStoppedChangedEvent e) {
				if (timerStoppedChangedEvent != null)
					timerStoppedChangedEvent(sender, e);
			}
		}

}
