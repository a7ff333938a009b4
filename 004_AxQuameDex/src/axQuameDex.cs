/*
 * Turns calls arriving on the QuameDex.IPelriRexEvents interface into .NET events on an AxPelriRex
 * host. AxPelriRexEventMulticaster is the sink. Each of its interface methods packs the incoming
 * arguments into a new argument object, or into a plain System.EventArgs when the event carries no
 * data. It then hands that object, with the host as sender, to the matching RaiseOn method of the
 * AxPelriRex it was built with. Each small argument class holds one public field copied from the
 * incoming parameter, and the delegate types at the end let handlers receive these objects
 * strongly typed. The sink keeps no state besides its host reference, so it imposes no order on
 * incoming calls.
 */
#pragma warning disable 1591

namespace AxQuameDex
{

    #pragma warning restore 1591

    // Summary:
    //     IPelriRexEvents_objectNameChangedEvent
    public class IPelriRexEvents_objectNameChangedEvent
    {
    
        /// <summary>
        /// Holds the name exactly as objectNameChanged received it. Nothing checks for null or
        /// empty, so handlers must accept any string the source sends, including null.
        /// </summary>
        public System.String p_objectName;
    
        // Summary:
        //     Creates a new IPelriRexEvents_objectNameChangedEvent
        public IPelriRexEvents_objectNameChangedEvent(System.String p_objectName)
        {
            // The constructor only stores its argument. Unlike the events that carry no data,
            // these argument classes do not derive from System.EventArgs, so a method taking an
            // EventArgs parameter cannot be attached to their handler delegates.
            this.p_objectName = p_objectName;
        }

    }

    // Summary:
    //     IPelriRexEvents_windowTitleChangedEvent
    public class IPelriRexEvents_windowTitleChangedEvent
    {
    
        /// <summary>
        /// Title text forwarded by windowTitleChanged. The field is public and writable, and the
        /// sink builds one instance per call, so a change one receiver makes to this object is seen
        /// by any other code holding the same instance.
        /// </summary>
        public System.String p_title;
    
        // Summary:
        //     Creates a new IPelriRexEvents_windowTitleChangedEvent
        public IPelriRexEvents_windowTitleChangedEvent(System.String p_title)
        {
            this.p_title = p_title;
        }

    }

    // Summary:
    //     IPelriRexEvents_windowIconTextChangedEvent
    public class IPelriRexEvents_windowIconTextChangedEvent
    {
    
        /// <summary>
        /// Icon text from windowIconTextChanged, stored unchanged with no trimming or validation.
        /// </summary>
        public System.String p_iconText;
    
        // Summary:
        //     Creates a new IPelriRexEvents_windowIconTextChangedEvent
        public IPelriRexEvents_windowIconTextChangedEvent(System.String p_iconText)
        {
            this.p_iconText = p_iconText;
        }

    }

    // Summary:
    //     IPelriRexEvents_customContextMenuRequestedEvent
    public class IPelriRexEvents_customContextMenuRequestedEvent
    {
    
        /// <summary>
        /// Position handed to customContextMenuRequested, assigned to the field as received with no
        /// conversion.
        /// </summary>
        public QuameDex.QPoint p_pos;
    
        // Summary:
        //     Creates a new IPelriRexEvents_customContextMenuRequestedEvent
        public IPelriRexEvents_customContextMenuRequestedEvent(QuameDex.QPoint p_pos)
        {
            this.p_pos = p_pos;
        }

    }

    // Summary:
    //     IPelriRexEvents_logDebuggingStatementChangedEvent
    public class IPelriRexEvents_logDebuggingStatementChangedEvent
    {
    
        /// <summary>
        /// Message text from logDebuggingStatementChanged. Each incoming statement gets its own
        /// argument object, so handlers never see a later message overwrite an earlier one in this
        /// field.
        /// </summary>
        public System.String p_message;
    
        // Summary:
        //     Creates a new IPelriRexEvents_logDebuggingStatementChangedEvent
        public IPelriRexEvents_logDebuggingStatementChangedEvent(System.String p_message)
        {
            this.p_message = p_message;
        }

    }

    // Summary:
    //     IPelriRexEvents_soundStoppedChangedEvent
    public class IPelriRexEvents_soundStoppedChangedEvent
    {
    
        /// <summary>
        /// Identifier from soundStoppedChanged, kept as a string with no parsing or lookup.
        /// </summary>
        public System.String p_soundId;
    
        // Summary:
        //     Creates a new IPelriRexEvents_soundStoppedChangedEvent
        public IPelriRexEvents_soundStoppedChangedEvent(System.String p_soundId)
        {
            this.p_soundId = p_soundId;
        }

    }

    // Summary:
    //     IPelriRexEvents_masterMusicVolumeChangedEvent
    public class IPelriRexEvents_masterMusicVolumeChangedEvent
    {
    
        /// <summary>
        /// Volume from masterMusicVolumeChanged as a double. No range is enforced here, so a call
        /// with 1.5 or -0.2 reaches handlers unchanged.
        /// </summary>
        public System.Double p_volume;
    
        // Summary:
        //     Creates a new IPelriRexEvents_masterMusicVolumeChangedEvent
        public IPelriRexEvents_masterMusicVolumeChangedEvent(System.Double p_volume)
        {
            this.p_volume = p_volume;
        }

    }
    // Summary:
    //     IPelriRexEvents_masterSoundVolumeChangedEvent
    public class IPelriRexEvents_masterSoundVolumeChangedEvent
    {
    
        /// <summary>
        /// This class has the same shape as the music-volume argument but is a separate type with
        /// its own delegate. A handler written for music volume therefore cannot be attached to the
        /// sound-volume event.
        /// </summary>
        public System.Double p_volume;
    
        // Summary:
        //     Creates a new IPelriRexEvents_masterSoundVolumeChangedEvent
        public IPelriRexEvents_masterSoundVolumeChangedEvent(System.Double p_volume)
        {
            this.p_volume = p_volume;
        }

    }

    // Summary:
    //     IPelriRexEvents_createMusicInstanceChangedEvent
    public class IPelriRexEvents_createMusicInstanceChangedEvent
    {
    
        /// <summary>
        /// Name from createMusicInstanceChanged, passed on as received.
        /// </summary>
        public System.String p_name;
    
        // Summary:
        //     Creates a new IPelriRexEvents_createMusicInstanceChangedEvent
        public IPelriRexEvents_createMusicInstanceChangedEvent(System.String p_name)
        {
            this.p_name = p_name;
        }

    }

    // Summary:
    //     IPelriRexEvents_createSoundInstanceChangedEvent
    public class IPelriRexEvents_createSoundInstanceChangedEvent
    {
    
        /// <summary>
        /// Mirrors the music-instance argument for sounds. It is a distinct type, so the two
        /// creation events keep separate handler signatures.
        /// </summary>
        public System.String p_name;
    
        // Summary:
        //     Creates a new IPelriRexEvents_createSoundInstanceChangedEvent
        public IPelriRexEvents_createSoundInstanceChangedEvent(System.String p_name)
        {
            this.p_name = p_name;
        }

    }

    // Summary:
    //     IPelriRexEvents_audioInstanceLoopChangedEvent
    public class IPelriRexEvents_audioInstanceLoopChangedEvent
    {
    
        /// <summary>
        /// Loop flag from audioInstanceLoopChanged. Both true and false are forwarded; the sink
        /// drops no call because its value looks unchanged.
        /// </summary>
        public System.Boolean p_loop;
    
        // Summary:
        //     Creates a new IPelriRexEvents_audioInstanceLoopChangedEvent
        public IPelriRexEvents_audioInstanceLoopChangedEvent(System.Boolean p_loop)
        {
            this.p_loop = p_loop;
        }

    }
    // Summary:
    //     IPelriRexEvents_audioInstanceVolumeChangedEvent
    public class IPelriRexEvents_audioInstanceVolumeChangedEvent
    {
    
        /// <summary>
        /// Instance volume as an unclamped double, distinct from both master volumes.
        /// </summary>
        public System.Double p_volume;
    
        // Summary:
        //     Creates a new IPelriRexEvents_audioInstanceVolumeChangedEvent
        public IPelriRexEvents_audioInstanceVolumeChangedEvent(System.Double p_volume)
        {
            this.p_volume = p_volume;
        }

    }

    // Summary:
    //     IPelriRexEvents_audioInstancePitchChangedEvent
    public class IPelriRexEvents_audioInstancePitchChangedEvent
    {
    
        /// <summary>
        /// Pitch as an unclamped double, forwarded exactly as audioInstancePitchChanged received
        /// it.
        /// </summary>
        public System.Double p_pitch;
    
        // Summary:
        //     Creates a new IPelriRexEvents_audioInstancePitchChangedEvent
        public IPelriRexEvents_audioInstancePitchChangedEvent(System.Double p_pitch)
        {
            this.p_pitch = p_pitch;
        }

    }

    // Summary:
    //     IPelriRexEvents_audioInstancePositionChangedEvent
    public class IPelriRexEvents_audioInstancePositionChangedEvent
    {
    
        /// <summary>
        /// Carries a single coordinate, p_xPos. Handlers of the position event receive only this
        /// one value.
        /// </summary>
        public System.Double p_xPos;
    
        // Summary:
        //     Creates a new IPelriRexEvents_audioInstancePositionChangedEvent
        public IPelriRexEvents_audioInstancePositionChangedEvent(System.Double p_xPos)
        {
            this.p_xPos = p_xPos;
        }

    }

    // Summary:
    //     IPelriRexEvents_timerStoppedChangedEvent
    public class IPelriRexEvents_timerStoppedChangedEvent
    {
    
        /// <summary>
        /// Flag from timerStoppedChanged. It is passed through unchanged, so handlers must read it
        /// rather than assume the timer stopped.
        /// </summary>
        public System.Boolean p_flag;
    
        // Summary:
        //     Creates a new IPelriRexEvents_timerStoppedChangedEvent
        public IPelriRexEvents_timerStoppedChangedEvent(System.Boolean p_flag)
        {
            this.p_flag = p_flag;
        }

    }
    

#pragma warning disable 1591

    /// <summary>
    /// With no class interface generated, COM clients see this sink only through
    /// IPelriRexEvents. Method names and signatures must keep matching that interface, or the
    /// class stops compiling as its implementation.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxPelriRexEventMulticaster : QuameDex.IPelriRexEvents
    {
    
        /// <summary>
        /// Receives every forwarded event and is also passed on as the sender. The constructor sets
        /// it once and no method of the sink reassigns it.
        /// </summary>
        private AxPelriRex parent;
    
        /// <summary>
        /// No null check is made here. A sink built with null constructs without error but throws
        /// NullReferenceException on its first incoming event, when the RaiseOn call dereferences
        /// parent.
        /// </summary>
        public AxPelriRexEventMulticaster(AxPelriRex parent)
        {
            this.parent = parent;
        }
    
            
        /// <summary>
        /// Every method is virtual, so a subclass can override a single event to filter or alter
        /// it. An override that does not call the base version skips the RaiseOn call, and that
        /// event never reaches the host.
        /// </summary>
        public virtual void destroyed_1()
        {
            // Each call creates its own EventArgs even though it carries no data, so every
            // data-less event in this sink gets a new instance.
            System.EventArgs e = new System.EventArgs();
            // The sender passed on is the host wrapper, not this sink, so handlers can cast sender
            // to AxPelriRex.
            parent.RaiseOndestroyed_1(parent, e);
        }
    
        public virtual void objectNameChanged(string p_objectName)
        {
            // Wraps the incoming string before forwarding. For example, objectNameChanged("panel")
            // produces an argument object whose p_objectName is "panel", and that object goes to
            // the host.
            IPelriRexEvents_objectNameChangedEvent e = new IPelriRexEvents_objectNameChangedEvent(p_objectName);
            parent.RaiseOnobjectNameChanged(parent, e);
        }
    
        public virtual void windowTitleChanged(string p_title)
        {
            // Same wrap-then-forward step. The argument object exists only for this call, and the
            // sink keeps no reference to it afterwards.
            IPelriRexEvents_windowTitleChangedEvent e = new IPelriRexEvents_windowTitleChangedEvent(p_title);
            parent.RaiseOnwindowTitleChanged(parent, e);
        }
    
        public virtual void windowIconTextChanged(string p_iconText)
        {
            IPelriRexEvents_windowIconTextChangedEvent e = new IPelriRexEvents_windowIconTextChangedEvent(p_iconText);
            parent.RaiseOnwindowIconTextChanged(parent, e);
        }
    
        public virtual void customContextMenuRequested(QuameDex.QPoint p_pos)
        {
            // The QPoint is stored into the argument object as it arrived, with no offset or
            // coordinate mapping applied by the sink.
            IPelriRexEvents_customContextMenuRequestedEvent e = new IPelriRexEvents_customContextMenuRequestedEvent(p_pos);
            parent.RaiseOncustomContextMenuRequested(parent, e);
        }
    
        public virtual void logDebuggingStatementChanged(string p_message)
        {
            IPelriRexEvents_logDebuggingStatementChangedEvent e = new IPelriRexEvents_logDebuggingStatementChangedEvent(p_message);
            parent.RaiseOnlogDebuggingStatementChanged(parent, e);
        }
    
        public virtual void soundStoppedChanged(string p_soundId)
        {
            // The sound identifier goes to the host as a string. Matching it to a particular sound
            // is left to handlers.
            IPelriRexEvents_soundStoppedChangedEvent e = new IPelriRexEvents_soundStoppedChangedEvent(p_soundId);
            parent.RaiseOnsoundStoppedChanged(parent, e);
        }
    
        public virtual void masterMusicVolumeChanged(double p_volume)
        {
            // For example, masterMusicVolumeChanged(0.5) creates an object with p_volume 0.5 and
            // calls parent.RaiseOnmasterMusicVolumeChanged(parent, that object). The sink does no
            // rounding, scaling or conversion.
            IPelriRexEvents_masterMusicVolumeChangedEvent e = new IPelriRexEvents_masterMusicVolumeChangedEvent(p_volume);
            parent.RaiseOnmasterMusicVolumeChanged(parent, e);
        }
    
        public virtual void masterSoundVolumeChanged(double p_volume)
        {
            // Same path as the music volume, but routed to the separate sound-volume raise method.
            // Swapping the two methods would deliver values to the wrong handlers without any
            // compile error, because both take a double.
            IPelriRexEvents_masterSoundVolumeChangedEvent e = new IPelriRexEvents_masterSoundVolumeChangedEvent(p_volume);
            parent.RaiseOnmasterSoundVolumeChanged(parent, e);
        }
    
        public virtual void createMusicInstanceChanged(string p_name)
        {
            IPelriRexEvents_createMusicInstanceChangedEvent e = new IPelriRexEvents_createMusicInstanceChangedEvent(p_name);
            parent.RaiseOncreateMusicInstanceChanged(parent, e);
        }
    
        public virtual void createSoundInstanceChanged(string p_name)
        {
            IPelriRexEvents_createSoundInstanceChangedEvent e = new IPelriRexEvents_createSoundInstanceChangedEvent(p_name);
            parent.RaiseOncreateSoundInstanceChanged(parent, e);
        }
    
        public virtual void audioInstanceLoopChanged(bool p_loop)
        {
            // The bool is copied straight in, e.g. audioInstanceLoopChanged(false) yields p_loop
            // false for handlers.
            IPelriRexEvents_audioInstanceLoopChangedEvent e = new IPelriRexEvents_audioInstanceLoopChangedEvent(p_loop);
            parent.RaiseOnaudioInstanceLoopChanged(parent, e);
        }
    
        public virtual void audioInstanceVolumeChanged(double p_volume)
        {
            IPelriRexEvents_audioInstanceVolumeChangedEvent e = new IPelriRexEvents_audioInstanceVolumeChangedEvent(p_volume);
            parent.RaiseOnaudioInstanceVolumeChanged(parent, e);
        }
    
        public virtual void audioInstancePitchChanged(double p_pitch)
        {
            IPelriRexEvents_audioInstancePitchChangedEvent e = new IPelriRexEvents_audioInstancePitchChangedEvent(p_pitch);
            parent.RaiseOnaudioInstancePitchChanged(parent, e);
        }
    
        public virtual void audioInstancePositionChanged(double p_xPos)
        {
            // Only the x position crosses from the interface to the host. The interface method has
            // no other coordinate parameter to forward.
            IPelriRexEvents_audioInstancePositionChangedEvent e = new IPelriRexEvents_audioInstancePositionChangedEvent(p_xPos);
            parent.RaiseOnaudioInstancePositionChanged(parent, e);
        }
    
        /// <summary>
        /// Play, stop, replay, pause and resume carry no data. Handlers learn only that the event
        /// happened, not which audio instance it concerns.
        /// </summary>
        public virtual void playAudioInstanceChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnplayAudioInstanceChanged(parent, e);
        }
    
        public virtual void stopAudioInstanceChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnstopAudioInstanceChanged(parent, e);
        }
    
        public virtual void replayAudioInstanceChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnreplayAudioInstanceChanged(parent, e);
        }
    
        public virtual void pauseAudioInstanceChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnpauseAudioInstanceChanged(parent, e);
        }
    
        public virtual void resumeAudioInstanceChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnresumeAudioInstanceChanged(parent, e);
        }
    
        public virtual void stopAllAudioInstancesChanged()
        {
            // The three methods for all audio instances follow the same pattern as the
            // single-instance ones, each routed to its own raise method.
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnstopAllAudioInstancesChanged(parent, e);
        }
    
        public virtual void pauseAllAudioInstancesChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnpauseAllAudioInstancesChanged(parent, e);
        }
    
        public virtual void resumeAllAudioInstancesChanged()
        {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnresumeAllAudioInstancesChanged(parent, e);
        }
    
        public virtual void timerStoppedChanged(bool p_flag)
        {
            // Last mapping in the sink. Every interface method here forwards to exactly one
            // RaiseOn method, so a new interface event needs both a method here and a raise method
            // on the host.
            IPelriRexEvents_timerStoppedChangedEvent e = new IPelriRexEvents_timerStoppedChangedEvent(p_flag);
            parent.RaiseOntimerStoppedChanged(parent, e);
        }
    }
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_audioInstanceLoopChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_audioInstanceLoopChangedEventHandler(object sender, IPelriRexEvents_audioInstanceLoopChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_audioInstancePitchChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_audioInstancePitchChangedEventHandler(object sender, IPelriRexEvents_audioInstancePitchChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_audioInstancePositionChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_audioInstancePositionChangedEventHandler(object sender, IPelriRexEvents_audioInstancePositionChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_audioInstanceVolumeChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_audioInstanceVolumeChangedEventHandler(object sender, IPelriRexEvents_audioInstanceVolumeChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_createMusicInstanceChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_createMusicInstanceChangedEventHandler(object sender, IPelriRexEvents_createMusicInstanceChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_createSoundInstanceChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_createSoundInstanceChangedEventHandler(object sender, IPelriRexEvents_createSoundInstanceChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_customContextMenuRequestedEvent
    //     e) delegate
    //
    // Returns:
    //     This method has no return value.
    public delegate void IPelriRexEvents_customContextMenuRequestedEventHandler(object sender, IPelriRexEvents_customContextMenuRequestedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_logDebuggingStatementChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_logDebuggingStatementChangedEventHandler(object sender, IPelriRexEvents_logDebuggingStatementChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_masterMusicVolumeChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_masterMusicVolumeChangedEventHandler(object sender, IPelriRexEvents_masterMusicVolumeChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_masterSoundVolumeChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_masterSoundVolumeChangedEventHandler(object sender, IPelriRexEvents_masterSoundVolumeChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_objectNameChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_objectNameChangedEventHandler(object sender, IPelriRexEvents_objectNameChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_soundStoppedChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_soundStoppedChangedEventHandler(object sender, IPelriRexEvents_soundStoppedChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_timerStoppedChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_timerStoppedChangedEventHandler(object sender, IPelriRexEvents_timerStoppedChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_windowIconTextChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_windowIconTextChangedEventHandler(object sender, IPelriRexEvents_windowIconTextChangedEvent e);
    // Summary:
    //     IPelriRexEvents EventHandler(IPelriRexEvents_windowTitleChangedEvent
    //     e) delegate
    public delegate void IPelriRexEvents_windowTitleChangedEventHandler(object sender, IPelriRexEvents_windowTitleChangedEvent e);

    #pragma warning restore 1591
}
