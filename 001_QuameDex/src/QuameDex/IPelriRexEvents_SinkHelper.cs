/*
 * Turns incoming IPelriRexEvents calls into .NET delegate calls. Each interface method reads its
 * own public delegate field and, when that field is set, invokes it with the same argument it
 * received. The delegate fields are the only state, and code holding a sink assigns them after
 * construction. An event that arrives before its field is assigned ends without effect. The
 * methods do not depend on each other and need no particular call order, and the internal
 * constructor means only code in this assembly can create a sink.
 */
namespace QuameDex
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Receives the previewer's outgoing COM events and forwards each one to the matching delegate
    /// field. ClassInterfaceType.None exposes no generated class interface, so COM callers reach
    /// this object only through IPelriRexEvents. Every handler starts as null, and an event with
    /// no handler attached is dropped silently.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class IPelriRexEvents_SinkHelper : IPelriRexEvents
    {
        /// <summary>
        /// Handler fields are public and have no add/remove accessors, so setup code writes them
        /// directly. A plain assignment replaces any handler already stored, while += builds a
        /// multicast delegate that the forwarding method calls in the order the handlers were
        /// added.
        /// </summary>
        public IPelriRexEvents_audioInstanceLoopChangedEventHandler m_audioInstanceLoopChangedDelegate = null;
        public IPelriRexEvents_audioInstancePitchChangedEventHandler m_audioInstancePitchChangedDelegate = null;
        public IPelriRexEvents_audioInstancePositionChangedEventHandler m_audioInstancePositionChangedDelegate = null;
        public IPelriRexEvents_audioInstanceVolumeChangedEventHandler m_audioInstanceVolumeChangedDelegate = null;
        public IPelriRexEvents_createMusicInstanceChangedEventHandler m_createMusicInstanceChangedDelegate = null;
        public IPelriRexEvents_createSoundInstanceChangedEventHandler m_createSoundInstanceChangedDelegate = null;
        public IPelriRexEvents_customContextMenuRequestedEventHandler m_customContextMenuRequestedDelegate = null;
        public IPelriRexEvents_destroyed_1EventHandler m_destroyed_1Delegate = null;
        /// <summary>
        /// The constructor sets this to zero, and none of the event methods here read or change it.
        /// </summary>
        public int m_dwCookie;
        public IPelriRexEvents_logDebuggingStatementChangedEventHandler m_logDebuggingStatementChangedDelegate = null;
        public IPelriRexEvents_masterMusicVolumeChangedEventHandler m_masterMusicVolumeChangedDelegate = null;
        public IPelriRexEvents_masterSoundVolumeChangedEventHandler m_masterSoundVolumeChangedDelegate = null;
        public IPelriRexEvents_objectNameChangedEventHandler m_objectNameChangedDelegate = null;
        public IPelriRexEvents_pauseAllAudioInstancesChangedEventHandler m_pauseAllAudioInstancesChangedDelegate = null;
        public IPelriRexEvents_pauseAudioInstanceChangedEventHandler m_pauseAudioInstanceChangedDelegate = null;
        public IPelriRexEvents_playAudioInstanceChangedEventHandler m_playAudioInstanceChangedDelegate = null;
        public IPelriRexEvents_replayAudioInstanceChangedEventHandler m_replayAudioInstanceChangedDelegate = null;
        public IPelriRexEvents_resumeAllAudioInstancesChangedEventHandler m_resumeAllAudioInstancesChangedDelegate = null;
        public IPelriRexEvents_resumeAudioInstanceChangedEventHandler m_resumeAudioInstanceChangedDelegate = null;
        public IPelriRexEvents_soundStoppedChangedEventHandler m_soundStoppedChangedDelegate = null;
        public IPelriRexEvents_stopAllAudioInstancesChangedEventHandler m_stopAllAudioInstancesChangedDelegate = null;
        public IPelriRexEvents_stopAudioInstanceChangedEventHandler m_stopAudioInstanceChangedDelegate = null;
        public IPelriRexEvents_timerStoppedChangedEventHandler m_timerStoppedChangedDelegate = null;
        public IPelriRexEvents_windowIconTextChangedEventHandler m_windowIconTextChangedDelegate = null;
        public IPelriRexEvents_windowTitleChangedEventHandler m_windowTitleChangedDelegate = null;

        /// <summary>
        /// Carries no data either way: a set handler learns only that the notification came, and an
        /// unset one means the call returns having done nothing.
        /// </summary>
        public void destroyed_1()
        {
            // The null check guards every invocation in this class, because invoking a null
            // delegate field would throw NullReferenceException back into the incoming COM call.
            // An event with no handler is therefore dropped rather than failing.
            if (this.m_destroyed_1Delegate != null)
            {
                // The sink catches nothing, so an exception thrown inside the handler leaves this
                // method and goes to whoever raised the event.
                this.m_destroyed_1Delegate();
                return;
            }
        }

        /// <summary>
        /// The string goes to the handler unchanged, including null or empty values, since the sink
        /// does no checking of its own.
        /// </summary>
        public void objectNameChanged(string a)
        {
            if (this.m_objectNameChangedDelegate != null)
            {
                this.m_objectNameChangedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// Same shape as objectNameChanged but a separate field, so a handler hooked there does not
        /// receive title changes.
        /// </summary>
        public void windowTitleChanged(string a)
        {
            if (this.m_windowTitleChangedDelegate != null)
            {
                this.m_windowTitleChangedDelegate(a);
                return;
            }
        }

        public void windowIconTextChanged(string a)
        {
            if (this.m_windowIconTextChangedDelegate != null)
            {
                this.m_windowIconTextChangedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// The QPoint is passed through exactly as the caller supplied it, and no coordinate
        /// translation happens here.
        /// </summary>
        public void customContextMenuRequested(QuameDex.QPoint a)
        {
            if (this.m_customContextMenuRequestedDelegate != null)
            {
                this.m_customContextMenuRequestedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// Debug text arrives as a single string per call, and the sink neither buffers nor joins
        /// successive statements.
        /// </summary>
        public void logDebuggingStatementChanged(string a)
        {
            if (this.m_logDebuggingStatementChangedDelegate != null)
            {
                this.m_logDebuggingStatementChangedDelegate(a);
                return;
            }
        }

        public void soundStoppedChanged(string a)
        {
            if (this.m_soundStoppedChangedDelegate != null)
            {
                this.m_soundStoppedChangedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// Doubles pass through without clamping. For example, 0.75 reaches the handler as 0.75,
        /// and a negative or NaN value arrives just as it was sent, so any range rule belongs in
        /// the handler.
        /// </summary>
        public void masterMusicVolumeChanged(double a)
        {
            if (this.m_masterMusicVolumeChangedDelegate != null)
            {
                this.m_masterMusicVolumeChangedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// Sound and music master volumes use separate fields, so hooking one leaves the other
        /// unobserved.
        /// </summary>
        public void masterSoundVolumeChanged(double a)
        {
            if (this.m_masterSoundVolumeChangedDelegate != null)
            {
                this.m_masterSoundVolumeChangedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// Creation notices for music and sound use separate fields and methods, so a handler must
        /// be assigned to each one it should see.
        /// </summary>
        public void createMusicInstanceChanged(string a)
        {
            if (this.m_createMusicInstanceChangedDelegate != null)
            {
                this.m_createMusicInstanceChangedDelegate(a);
                return;
            }
        }

        public void createSoundInstanceChanged(string a)
        {
            if (this.m_createSoundInstanceChangedDelegate != null)
            {
                this.m_createSoundInstanceChangedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// The bool is forwarded as is, and the sink keeps no copy to compare with a later call, so
        /// two calls with the same value both reach the handler.
        /// </summary>
        public void audioInstanceLoopChanged(bool a)
        {
            if (this.m_audioInstanceLoopChangedDelegate != null)
            {
                this.m_audioInstanceLoopChangedDelegate(a);
                return;
            }
        }

        public void audioInstanceVolumeChanged(double a)
        {
            if (this.m_audioInstanceVolumeChangedDelegate != null)
            {
                this.m_audioInstanceVolumeChangedDelegate(a);
                return;
            }
        }

        public void audioInstancePitchChanged(double a)
        {
            if (this.m_audioInstancePitchChangedDelegate != null)
            {
                this.m_audioInstancePitchChangedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// Position, like pitch and volume above, is a raw double the sink does not check, so its
        /// unit and range are whatever the caller uses.
        /// </summary>
        public void audioInstancePositionChanged(double a)
        {
            if (this.m_audioInstancePositionChangedDelegate != null)
            {
                this.m_audioInstancePositionChangedDelegate(a);
                return;
            }
        }

        /// <summary>
        /// This method and the stop, replay, pause and resume methods that follow take no
        /// parameters, so their handlers receive no identifier for the instance involved.
        /// </summary>
        public void playAudioInstanceChanged()
        {
            if (this.m_playAudioInstanceChangedDelegate != null)
            {
                this.m_playAudioInstanceChangedDelegate();
                return;
            }
        }

        public void stopAudioInstanceChanged()
        {
            if (this.m_stopAudioInstanceChangedDelegate != null)
            {
                this.m_stopAudioInstanceChangedDelegate();
                return;
            }
        }

        public void replayAudioInstanceChanged()
        {
            if (this.m_replayAudioInstanceChangedDelegate != null)
            {
                this.m_replayAudioInstanceChangedDelegate();
                return;
            }
        }

        public void pauseAudioInstanceChanged()
        {
            if (this.m_pauseAudioInstanceChangedDelegate != null)
            {
                this.m_pauseAudioInstanceChangedDelegate();
                return;
            }
        }

        public void resumeAudioInstanceChanged()
        {
            if (this.m_resumeAudioInstanceChangedDelegate != null)
            {
                this.m_resumeAudioInstanceChangedDelegate();
                return;
            }
        }

        /// <summary>
        /// The all-instance notifications have their own fields, separate from the single-instance
        /// ones, so hooking stopAudioInstanceChanged does not also catch
        /// stopAllAudioInstancesChanged.
        /// </summary>
        public void stopAllAudioInstancesChanged()
        {
            if (this.m_stopAllAudioInstancesChangedDelegate != null)
            {
                this.m_stopAllAudioInstancesChangedDelegate();
                return;
            }
        }

        public void pauseAllAudioInstancesChanged()
        {
            if (this.m_pauseAllAudioInstancesChangedDelegate != null)
            {
                this.m_pauseAllAudioInstancesChangedDelegate();
                return;
            }
        }

        public void resumeAllAudioInstancesChanged()
        {
            if (this.m_resumeAllAudioInstancesChangedDelegate != null)
            {
                this.m_resumeAllAudioInstancesChangedDelegate();
                return;
            }
        }

        /// <summary>
        /// The only bool notification besides the loop change, and it follows the same rule: no
        /// stored state, one forwarded call per event.
        /// </summary>
        public void timerStoppedChanged(bool a)
        {
            if (this.m_timerStoppedChangedDelegate != null)
            {
                this.m_timerStoppedChangedDelegate(a);
                return;
            }
        }
        /// <summary>
        /// Sets the cookie to zero and every handler to null, the same values the field
        /// initializers give, so handlers exist only once outside code assigns them. Because this
        /// is the only constructor and it is internal, code outside the assembly cannot create a
        /// sink.
        /// </summary>
        internal IPelriRexEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_destroyed_1Delegate = null;
            this.m_objectNameChangedDelegate = null;
            this.m_windowTitleChangedDelegate = null;
            this.m_windowIconTextChangedDelegate = null;
            this.m_customContextMenuRequestedDelegate = null;
            this.m_logDebuggingStatementChangedDelegate = null;
            this.m_soundStoppedChangedDelegate = null;
            this.m_masterMusicVolumeChangedDelegate = null;
            this.m_masterSoundVolumeChangedDelegate = null;
            this.m_createMusicInstanceChangedDelegate = null;
            this.m_createSoundInstanceChangedDelegate = null;
            this.m_audioInstanceLoopChangedDelegate = null;
            this.m_audioInstanceVolumeChangedDelegate = null;
            this.m_audioInstancePitchChangedDelegate = null;
            this.m_audioInstancePositionChangedDelegate = null;
            this.m_playAudioInstanceChangedDelegate = null;
            this.m_stopAudioInstanceChangedDelegate = null;
            this.m_replayAudioInstanceChangedDelegate = null;
            this.m_pauseAudioInstanceChangedDelegate = null;
            this.m_resumeAudioInstanceChangedDelegate = null;
            this.m_stopAllAudioInstancesChangedDelegate = null;
            this.m_pauseAllAudioInstancesChangedDelegate = null;
            this.m_resumeAllAudioInstancesChangedDelegate = null;
            // Adding an event to the interface needs three matching pieces: a delegate field, a
            // forwarding method with a null check, and a reset line here.
            this.m_timerStoppedChangedDelegate = null;
        }
    }
}
