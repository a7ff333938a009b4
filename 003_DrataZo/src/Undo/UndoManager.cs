using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using DrataZo.GameObjects;

namespace DrataZo.Undo
{
	/// <summary>
	/// Keeps the editor's undo and redo history. Model classes log each change as a pair of
	/// method calls (replayed by reflection, so the logged method names must stay) or as a property
	/// change. Every change logged inside a transaction becomes one undo step. Changes made inside
	/// IgnoreChanges, while Paused, or while an undo or redo is replayed are not logged.
	/// The ignore and transaction scopes are shared by all threads, because a load entered on a
	/// pool thread goes on through UIThread on the UI thread.
	/// </summary>
	public class UndoManager
	{
		#region Steps

		/// <summary>
		/// One logged change.
		/// </summary>
		private abstract class Change
		{
			public abstract void Undo();
			public abstract void Redo();
		}

		private class MethodChange : Change
		{
			public object Target;
			public string UndoMethod, RedoMethod;
			public object[] UndoArgs, RedoArgs;

			public override void Undo() { Invoke(UndoMethod, UndoArgs); }
			public override void Redo() { Invoke(RedoMethod, RedoArgs); }

			private void Invoke(string method, object[] args)
			{
				// The default binder picks the overload from the runtime types of the arguments.
				Target.GetType().InvokeMember(method,
					BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
					null, Target, args);
			}
		}

		private class PropertyChange : Change
		{
			public object Target;
			public string Property;
			public object OldValue, NewValue;

			public override void Undo() { Set(OldValue); }
			public override void Redo() { Set(NewValue); }

			private void Set(object value)
			{
				Target.GetType().GetProperty(Property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.SetValue(Target, value, null);
			}
		}

		/// <summary>
		/// XML snapshots of registered IUndoable objects, taken before their first change in the
		/// step. Undo and redo each restore the snapshots after taking new ones of the current
		/// state, so the two directions swap.
		/// </summary>
		private class SnapshotChange : Change
		{
			public UndoContext Context = new UndoContext();
			public readonly List<string> Keys = new List<string>();

			public override void Undo() { Swap(); }
			public override void Redo() { Swap(); }

			private void Swap()
			{
				var current = new UndoContext();
				foreach (var key in Keys)
				{
					var undoable = UndoRegistry.Instance.GetObject(key);
					if (undoable != null)
					{
						current.Store(undoable);
					}
				}
				Context.RestoreAll();
				Context = current;
			}
		}

		/// <summary>
		/// The changes of one undo step, in the order they were made.
		/// </summary>
		private class Step
		{
			public readonly List<Change> Changes = new List<Change>();
			public SnapshotChange Snapshot;
		}

		private class Scope : IDisposable
		{
			private Action m_end;

			public Scope(Action end)
			{
				m_end = end;
			}

			public void Dispose()
			{
				// A second Dispose does nothing.
				var end = Interlocked.Exchange(ref m_end, null);
				if (end != null)
				{
					end();
				}
			}
		}

		#endregion

		/// <summary>
		/// Snapshots larger than this many bytes are moved to temporary files.
		/// </summary>
		private const int ArchiveThreshold = 64 * 1024;

		private static readonly UndoManager ms_instance = new UndoManager();

		private readonly object m_lock = new object();
		private readonly Stack<Step> m_undoSteps = new Stack<Step>();
		private readonly Stack<Step> m_redoSteps = new Stack<Step>();
		private Step m_openStep;
		private int m_transactionDepth;
		private int m_ignoreDepth;
		private bool m_replaying;
		private bool m_isDirty;

		private UndoManager()
		{
		}

		public static UndoManager Instance
		{
			get { return ms_instance; }
		}

		/// <summary>
		/// While true nothing is logged; set while snapshots are restored.
		/// </summary>
		public bool Paused { get; set; }

		#region Scopes

		/// <summary>
		/// Nothing is logged until the returned object is disposed.
		/// </summary>
		public static IDisposable IgnoreChanges()
		{
			var manager = ms_instance;
			Interlocked.Increment(ref manager.m_ignoreDepth);
			return new Scope(() => Interlocked.Decrement(ref manager.m_ignoreDepth));
		}

		/// <summary>
		/// Every change logged until the returned object is disposed becomes one undo step.
		/// Transactions nest; the step closes with the outermost one.
		/// </summary>
		public static IDisposable BeginTransaction()
		{
			var manager = ms_instance;
			lock (manager.m_lock)
			{
				manager.m_transactionDepth++;
			}
			return new Scope(manager.EndTransaction);
		}

		private void EndTransaction()
		{
			lock (m_lock)
			{
				m_transactionDepth--;
				if (m_transactionDepth == 0 && m_openStep != null)
				{
					var step = m_openStep;
					m_openStep = null;
					Push(step);
				}
			}
		}

		/// <summary>
		/// Loading code calls this: objects read from files must not become undo steps.
		/// </summary>
		public static void AssertIgnoringChanges()
		{
			Debug.Assert(ms_instance.IsIgnoring, "Changes must be ignored here: wrap the call in UndoManager.IgnoreChanges().");
		}

		private bool IsIgnoring
		{
			get { return m_ignoreDepth > 0 || Paused || m_replaying; }
		}

		#endregion

		#region Logging

		/// <summary>
		/// Undo calls target.undoMethod(undoArgs), redo calls target.redoMethod(redoArgs).
		/// </summary>
		public static void LogMethodChange(object target, string undoMethod, object[] undoArgs, string redoMethod, object[] redoArgs)
		{
			ms_instance.Log(new MethodChange
			{
				Target = target,
				UndoMethod = undoMethod,
				UndoArgs = undoArgs,
				RedoMethod = redoMethod,
				RedoArgs = redoArgs
			});
		}

		/// <summary>
		/// Undo sets the property back to oldValue, redo sets it to newValue.
		/// </summary>
		public static void LogPropertyChange(object target, string property, object oldValue, object newValue)
		{
			ms_instance.Log(new PropertyChange
			{
				Target = target,
				Property = property,
				OldValue = oldValue,
				NewValue = newValue
			});
		}

		private void Log(Change change)
		{
			lock (m_lock)
			{
				if (IsIgnoring)
				{
					return;
				}
				CurrentStep().Changes.Add(change);
				CommitUnlessInTransaction();
			}
		}

		/// <summary>
		/// The open transaction's step, or a new step that the caller commits.
		/// </summary>
		private Step CurrentStep()
		{
			if (m_openStep == null)
			{
				m_openStep = new Step();
			}
			return m_openStep;
		}

		private void CommitUnlessInTransaction()
		{
			if (m_transactionDepth == 0)
			{
				var step = m_openStep;
				m_openStep = null;
				Push(step);
			}
		}

		private void Push(Step step)
		{
			if (step.Changes.Count == 0)
			{
				return;
			}
			if (step.Snapshot != null && step.Snapshot.Context.TotalSize > ArchiveThreshold)
			{
				step.Snapshot.Context.Archive(ArchiveThreshold);
			}
			m_undoSteps.Push(step);
			m_redoSteps.Clear();
			m_isDirty = true;
		}

		/// <summary>
		/// Registered objects are snapshot before each change, so a change can be undone by
		/// restoring the earlier state.
		/// </summary>
		public void RegisterEventHandlers(IUndoable undoable)
		{
			undoable.PropertyChanging += (sender, e) => StoreSnapshot(undoable);
			var list = undoable as IUndoableList;
			if (list != null)
			{
				list.CollectionChanging += (sender, e) => StoreSnapshot(undoable);
			}
		}

		private void StoreSnapshot(IUndoable undoable)
		{
			lock (m_lock)
			{
				if (IsIgnoring)
				{
					return;
				}
				var step = CurrentStep();
				if (step.Snapshot == null)
				{
					step.Snapshot = new SnapshotChange();
					step.Changes.Add(step.Snapshot);
				}
				if (!step.Snapshot.Keys.Contains(undoable.UndoKey))
				{
					step.Snapshot.Keys.Add(undoable.UndoKey);
				}
				step.Snapshot.Context.Store(undoable);
				CommitUnlessInTransaction();
			}
		}

		#endregion

		#region Undo and redo

		public static bool CanUndo
		{
			get { lock (ms_instance.m_lock) { return ms_instance.m_undoSteps.Count > 0 && ms_instance.m_transactionDepth == 0; } }
		}

		public static bool CanRedo
		{
			get { lock (ms_instance.m_lock) { return ms_instance.m_redoSteps.Count > 0 && ms_instance.m_transactionDepth == 0; } }
		}

		/// <summary>
		/// True once a step is logged, undone or redone, or a change that is not logged (tables) is
		/// made; Clear and saving set it back to false. Like logging, setting it true does nothing
		/// while changes are ignored.
		/// </summary>
		public static bool IsDirty
		{
			get { return ms_instance.m_isDirty; }
			set
			{
				if (!value || !ms_instance.IsIgnoring)
				{
					ms_instance.m_isDirty = value;
				}
			}
		}

		/// <summary>
		/// Reverts the last step, its changes in reverse order.
		/// </summary>
		public static void Undo()
		{
			ms_instance.Replay(ms_instance.m_undoSteps, ms_instance.m_redoSteps, true);
		}

		/// <summary>
		/// Makes the last undone step again, its changes in their first order.
		/// </summary>
		public static void Redo()
		{
			ms_instance.Replay(ms_instance.m_redoSteps, ms_instance.m_undoSteps, false);
		}

		private void Replay(Stack<Step> from, Stack<Step> to, bool undo)
		{
			lock (m_lock)
			{
				if (from.Count == 0 || m_transactionDepth > 0)
				{
					return;
				}
				var step = from.Pop();
				m_replaying = true;
				try
				{
					if (undo)
					{
						for (int i = step.Changes.Count - 1; i >= 0; i--)
						{
							step.Changes[i].Undo();
						}
					}
					else
					{
						foreach (var change in step.Changes)
						{
							change.Redo();
						}
					}
				}
				finally
				{
					m_replaying = false;
				}
				to.Push(step);
				m_isDirty = true;
			}
		}

		/// <summary>
		/// Forgets the whole history, as when another project is opened.
		/// </summary>
		public static void Clear()
		{
			lock (ms_instance.m_lock)
			{
				ms_instance.m_undoSteps.Clear();
				ms_instance.m_redoSteps.Clear();
				ms_instance.m_openStep = null;
				ms_instance.m_isDirty = false;
			}
		}

		#endregion
	}
}
