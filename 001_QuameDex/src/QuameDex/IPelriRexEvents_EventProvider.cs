namespace QuameDex
{
	using System;
	using System.Runtime.InteropServices;
	using System.Collections;

	/// <summary>
	/// Handles the management of adding and removing event sink delegates for the Events interface <see cref="IPelriRexEvents_Event" />.
	/// </summary>
	internal sealed partial class IPelriRexEvents_EventProvider : IPelriRexEvents_Event, IDisposable
	{
		/// <summary>
		/// Weak reference to the COM type that fires the events.
		/// </summary>
		private WeakReference m_wkConnectionPointContainer;
		/// <summary>
		/// Used to keep track of the SinkHelpers associated to the event delegates.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;
		/// <summary>
		/// IConnectionPoint object for this connection point.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Instantiates the connection point and initializes the SinkHelper storage.
		/// </summary>
		private void Init()
		{
			// Called under the lock by the first add, or by an add after the last removal. It
			// looks up the connection point for this event interface and starts an empty helper
			// list.
			System.Runtime.InteropServices.ComTypes.IConnectionPoint pointTemp = null;
			// The interface id comes from the fixed 16 bytes. The container is only weakly held:
			// if it has been collected, Target is null and the call throws, leaving both fields
			// null.
			System.Guid CLSID_ConnectionPoint = new Guid(new byte[]{232, 175, 58, 88, 68, 80, 95, 68, 147, 16, 246, 98, 72, 67, 199, 208});			((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(ref CLSID_ConnectionPoint, out pointTemp);
			m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)pointTemp;
			// The list is created only after the point was found, so a failed lookup leaves the
			// point and the list null together.
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.destroyed" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_destroyed_1(IPelriRexEvents_destroyed_1EventHandler eventDelegate)
		{
				// All add and remove methods lock this same instance, so the shared helper list
				// and the connection point change as one step. Callers that lock the provider
				// themselves share this monitor.
				lock (this) 
				{
					// The point and the list are null together, both before the first subscription
					// and after the last removal, so this reconnects on demand.
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					// Every subscription gets its own helper and its own Advise call, even for a
					// delegate that is already subscribed. Adding one delegate twice gives two
					// connections and needs two removes.
					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					// Advise runs before the helper is listed, so if it throws the list is
					// unchanged and there is no cookie to undo.
					m_ConnectionPoint.Advise(eventSink, out cookie);
					// The cookie is the only handle Unadvise accepts, so it must stay with the
					// helper until removal.
					eventSink.m_dwCookie = cookie;
					eventSink.m_destroyed_1Delegate = eventDelegate;
					// The list holds helpers for every event kind, so its count is the total
					// number of live connections on this point.
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.destroyed" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_destroyed_1(IPelriRexEvents_destroyed_1EventHandler eventDelegate)
		{
			// Removing a delegate that was never added, or removing when nothing is subscribed,
			// does nothing.
			lock (this) 
			{
				// A null list means no subscription of any kind exists and the point is null too,
				// so there is nothing to unadvise.
				if (m_aEventSinkHelpers != null) 
				{
					// count is read once. This holds only because the loop breaks right after the
					// single RemoveAt below.
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Helpers added for other events leave this field null and are skipped.
						// Equals matches any delegate with the same target and method, not only
						// the same instance.
						if (sinkHelper.m_destroyed_1Delegate != null && sinkHelper.m_destroyed_1Delegate.Equals(eventDelegate)) 
						{
							// The helper leaves the list before Unadvise runs, so if Unadvise
							// throws the helper is already unlisted.
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							// count was taken before RemoveAt, so 1 means no helper of any event
							// kind remains. With one destroyed_1 helper and one windowTitleChanged
							// helper, count is 2 and the point stays open.
							if (count == 1) 
							{
								// Releasing the point and dropping the list together restores the
								// state the next add expects before it calls Init.
								Marshal.ReleaseComObject(m_ConnectionPoint);
								m_ConnectionPoint = null;
								m_aEventSinkHelpers = null;
							}
							// Only the first matching helper is removed per call.
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.objectNameChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_objectNameChanged(IPelriRexEvents_objectNameChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1: connect on demand, one Advise per delegate, and
				// keep the cookie for removal.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_objectNameChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.objectNameChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_objectNameChanged(IPelriRexEvents_objectNameChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same as remove_destroyed_1: only the first helper with an equal
						// objectNameChanged delegate is unadvised, and the point is released when
						// it was the last helper.
						if (sinkHelper.m_objectNameChangedDelegate != null && sinkHelper.m_objectNameChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.windowTitleChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_windowTitleChanged(IPelriRexEvents_windowTitleChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the windowTitleChanged
				// slot of a new helper.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_windowTitleChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.windowTitleChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_windowTitleChanged(IPelriRexEvents_windowTitleChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Only helpers holding an equal windowTitleChanged delegate match. The
						// point is released only when no helper of any kind is left.
						if (sinkHelper.m_windowTitleChangedDelegate != null && sinkHelper.m_windowTitleChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.windowIconTextChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_windowIconTextChanged(IPelriRexEvents_windowIconTextChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, using a separate connection for this
				// windowIconTextChanged delegate.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_windowIconTextChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.windowIconTextChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_windowIconTextChanged(IPelriRexEvents_windowIconTextChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Matches on the windowIconTextChanged field only. The first match is
						// unadvised, and the point closes with the last helper overall.
						if (sinkHelper.m_windowIconTextChangedDelegate != null && sinkHelper.m_windowIconTextChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.customContextMenuRequested" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_customContextMenuRequested(IPelriRexEvents_customContextMenuRequestedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// customContextMenuRequested slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_customContextMenuRequestedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.customContextMenuRequested" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_customContextMenuRequested(IPelriRexEvents_customContextMenuRequestedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// customContextMenuRequested field.
						if (sinkHelper.m_customContextMenuRequestedDelegate != null && sinkHelper.m_customContextMenuRequestedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.logDebuggingStatementChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_logDebuggingStatementChanged(IPelriRexEvents_logDebuggingStatementChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1. Each logDebuggingStatementChanged subscriber
				// holds its own cookie.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_logDebuggingStatementChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.logDebuggingStatementChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_logDebuggingStatementChanged(IPelriRexEvents_logDebuggingStatementChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// logDebuggingStatementChanged field.
						if (sinkHelper.m_logDebuggingStatementChangedDelegate != null && sinkHelper.m_logDebuggingStatementChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.soundStoppedChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_soundStoppedChanged(IPelriRexEvents_soundStoppedChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the soundStoppedChanged
				// slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_soundStoppedChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.soundStoppedChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_soundStoppedChanged(IPelriRexEvents_soundStoppedChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// soundStoppedChanged field.
						if (sinkHelper.m_soundStoppedChangedDelegate != null && sinkHelper.m_soundStoppedChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.masterMusicVolumeChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_masterMusicVolumeChanged(IPelriRexEvents_masterMusicVolumeChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// masterMusicVolumeChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_masterMusicVolumeChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.masterMusicVolumeChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_masterMusicVolumeChanged(IPelriRexEvents_masterMusicVolumeChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// masterMusicVolumeChanged field.
						if (sinkHelper.m_masterMusicVolumeChangedDelegate != null && sinkHelper.m_masterMusicVolumeChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.masterSoundVolumeChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_masterSoundVolumeChanged(IPelriRexEvents_masterSoundVolumeChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// masterSoundVolumeChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_masterSoundVolumeChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.masterSoundVolumeChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_masterSoundVolumeChanged(IPelriRexEvents_masterSoundVolumeChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// masterSoundVolumeChanged field.
						if (sinkHelper.m_masterSoundVolumeChangedDelegate != null && sinkHelper.m_masterSoundVolumeChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.createMusicInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_createMusicInstanceChanged(IPelriRexEvents_createMusicInstanceChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// createMusicInstanceChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_createMusicInstanceChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.createMusicInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_createMusicInstanceChanged(IPelriRexEvents_createMusicInstanceChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// createMusicInstanceChanged field.
						if (sinkHelper.m_createMusicInstanceChangedDelegate != null && sinkHelper.m_createMusicInstanceChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.createSoundInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_createSoundInstanceChanged(IPelriRexEvents_createSoundInstanceChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// createSoundInstanceChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_createSoundInstanceChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.createSoundInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_createSoundInstanceChanged(IPelriRexEvents_createSoundInstanceChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// createSoundInstanceChanged field.
						if (sinkHelper.m_createSoundInstanceChangedDelegate != null && sinkHelper.m_createSoundInstanceChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.audioInstanceLoopChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_audioInstanceLoopChanged(IPelriRexEvents_audioInstanceLoopChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// audioInstanceLoopChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_audioInstanceLoopChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.audioInstanceLoopChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_audioInstanceLoopChanged(IPelriRexEvents_audioInstanceLoopChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// audioInstanceLoopChanged field.
						if (sinkHelper.m_audioInstanceLoopChangedDelegate != null && sinkHelper.m_audioInstanceLoopChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.audioInstanceVolumeChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_audioInstanceVolumeChanged(IPelriRexEvents_audioInstanceVolumeChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// audioInstanceVolumeChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_audioInstanceVolumeChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.audioInstanceVolumeChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_audioInstanceVolumeChanged(IPelriRexEvents_audioInstanceVolumeChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// audioInstanceVolumeChanged field.
						if (sinkHelper.m_audioInstanceVolumeChangedDelegate != null && sinkHelper.m_audioInstanceVolumeChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.audioInstancePitchChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_audioInstancePitchChanged(IPelriRexEvents_audioInstancePitchChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// audioInstancePitchChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_audioInstancePitchChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.audioInstancePitchChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_audioInstancePitchChanged(IPelriRexEvents_audioInstancePitchChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// audioInstancePitchChanged field.
						if (sinkHelper.m_audioInstancePitchChangedDelegate != null && sinkHelper.m_audioInstancePitchChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.audioInstancePositionChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_audioInstancePositionChanged(IPelriRexEvents_audioInstancePositionChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// audioInstancePositionChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_audioInstancePositionChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.audioInstancePositionChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_audioInstancePositionChanged(IPelriRexEvents_audioInstancePositionChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// audioInstancePositionChanged field.
						if (sinkHelper.m_audioInstancePositionChangedDelegate != null && sinkHelper.m_audioInstancePositionChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.playAudioInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_playAudioInstanceChanged(IPelriRexEvents_playAudioInstanceChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// playAudioInstanceChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_playAudioInstanceChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.playAudioInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_playAudioInstanceChanged(IPelriRexEvents_playAudioInstanceChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// playAudioInstanceChanged field.
						if (sinkHelper.m_playAudioInstanceChangedDelegate != null && sinkHelper.m_playAudioInstanceChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.stopAudioInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_stopAudioInstanceChanged(IPelriRexEvents_stopAudioInstanceChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// stopAudioInstanceChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_stopAudioInstanceChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.stopAudioInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_stopAudioInstanceChanged(IPelriRexEvents_stopAudioInstanceChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// stopAudioInstanceChanged field.
						if (sinkHelper.m_stopAudioInstanceChangedDelegate != null && sinkHelper.m_stopAudioInstanceChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.replayAudioInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_replayAudioInstanceChanged(IPelriRexEvents_replayAudioInstanceChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// replayAudioInstanceChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_replayAudioInstanceChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.replayAudioInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_replayAudioInstanceChanged(IPelriRexEvents_replayAudioInstanceChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// replayAudioInstanceChanged field.
						if (sinkHelper.m_replayAudioInstanceChangedDelegate != null && sinkHelper.m_replayAudioInstanceChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.pauseAudioInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_pauseAudioInstanceChanged(IPelriRexEvents_pauseAudioInstanceChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// pauseAudioInstanceChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_pauseAudioInstanceChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.pauseAudioInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_pauseAudioInstanceChanged(IPelriRexEvents_pauseAudioInstanceChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// pauseAudioInstanceChanged field.
						if (sinkHelper.m_pauseAudioInstanceChangedDelegate != null && sinkHelper.m_pauseAudioInstanceChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.resumeAudioInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_resumeAudioInstanceChanged(IPelriRexEvents_resumeAudioInstanceChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// resumeAudioInstanceChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_resumeAudioInstanceChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.resumeAudioInstanceChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_resumeAudioInstanceChanged(IPelriRexEvents_resumeAudioInstanceChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// resumeAudioInstanceChanged field.
						if (sinkHelper.m_resumeAudioInstanceChangedDelegate != null && sinkHelper.m_resumeAudioInstanceChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.stopAllAudioInstancesChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_stopAllAudioInstancesChanged(IPelriRexEvents_stopAllAudioInstancesChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// stopAllAudioInstancesChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_stopAllAudioInstancesChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.stopAllAudioInstancesChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_stopAllAudioInstancesChanged(IPelriRexEvents_stopAllAudioInstancesChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// stopAllAudioInstancesChanged field.
						if (sinkHelper.m_stopAllAudioInstancesChangedDelegate != null && sinkHelper.m_stopAllAudioInstancesChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.pauseAllAudioInstancesChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_pauseAllAudioInstancesChanged(IPelriRexEvents_pauseAllAudioInstancesChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// pauseAllAudioInstancesChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_pauseAllAudioInstancesChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.pauseAllAudioInstancesChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_pauseAllAudioInstancesChanged(IPelriRexEvents_pauseAllAudioInstancesChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// pauseAllAudioInstancesChanged field.
						if (sinkHelper.m_pauseAllAudioInstancesChangedDelegate != null && sinkHelper.m_pauseAllAudioInstancesChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.resumeAllAudioInstancesChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_resumeAllAudioInstancesChanged(IPelriRexEvents_resumeAllAudioInstancesChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the
				// resumeAllAudioInstancesChanged slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_resumeAllAudioInstancesChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.resumeAllAudioInstancesChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_resumeAllAudioInstancesChanged(IPelriRexEvents_resumeAllAudioInstancesChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// resumeAllAudioInstancesChanged field.
						if (sinkHelper.m_resumeAllAudioInstancesChangedDelegate != null && sinkHelper.m_resumeAllAudioInstancesChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Subscribes a event sink delegate to the event <see cref="IPelriRexEvents_Event.timerStoppedChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void add_timerStoppedChanged(IPelriRexEvents_timerStoppedChangedEventHandler eventDelegate)
		{
				// Same steps as add_destroyed_1, storing the delegate in the timerStoppedChanged
				// slot.
				lock (this) 
				{
					if (m_ConnectionPoint == null) 
					{
						Init();
					}

					IPelriRexEvents_SinkHelper eventSink = new IPelriRexEvents_SinkHelper();
					int cookie = -1;

					m_ConnectionPoint.Advise(eventSink, out cookie);
					eventSink.m_dwCookie = cookie;
					eventSink.m_timerStoppedChangedDelegate = eventDelegate;
					m_aEventSinkHelpers.Add(eventSink);
				}
		}

		/// <summary>
		/// Removes a event sink delegate to the event <see cref="IPelriRexEvents_Event.timerStoppedChanged" />.
		/// </summary>
		/// <param name="eventDelegate">Event sink delegate.</param>
		public void remove_timerStoppedChanged(IPelriRexEvents_timerStoppedChangedEventHandler eventDelegate)
		{
			lock (this) 
			{
				if (m_aEventSinkHelpers != null) 
				{
					int count = m_aEventSinkHelpers.Count;
					for (int index = 0; index < count; index++)
					{
						IPelriRexEvents_SinkHelper sinkHelper = (IPelriRexEvents_SinkHelper)m_aEventSinkHelpers[index];

						// Same removal rules as remove_destroyed_1, applied to the
						// timerStoppedChanged field.
						if (sinkHelper.m_timerStoppedChangedDelegate != null && sinkHelper.m_timerStoppedChangedDelegate.Equals(eventDelegate)) 
						{
							m_aEventSinkHelpers.RemoveAt(index);
							m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);

							if (count == 1) 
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
		/// Instantiates the class.
		/// </summary>
		/// <param name="container">Type that implements the COM IConnectionPointContainer interface.</param>
		public IPelriRexEvents_EventProvider(object container)
		{
			// Only a weak reference is kept, so the provider alone does not keep the COM object
			// alive, and false means it is not tracked through finalization. The cast throws if
			// container does not implement IConnectionPointContainer. The point itself is looked
			// up by the first add, not here.
			m_wkConnectionPointContainer = new WeakReference((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container, false);
		}

		/// <summary>
		/// Cleans up the resources associated to the EventProvider.
		/// </summary>
		public void Dispose()
		{
			// Runs the finalizer's cleanup now. SuppressFinalize then keeps the garbage collector
			// from running it a second time.
			Finalize();
			GC.SuppressFinalize(this);
		}
	}
}
