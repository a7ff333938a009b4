/*
 * Checks that UndoableList records each insert, remove, move and set as an undo step, that a
 * transaction undoes as one step, and that changes made while ignoring are never recorded. Every
 * test starts from a cleared UndoManager, so steps from another test never count.
 */
using DrataZo.Undo;
using Xunit;

namespace DrataZo.Tests.Model
{
    /// <summary>
    /// UndoableList logs each change with the (process-wide) UndoManager; tests that use the
    /// manager share this collection so they don't run at the same time.
    /// </summary>
    [Collection("UndoManager")]
    public class UndoableListTests
    {
        public UndoableListTests()
        {
            // xUnit builds a new instance per test, so each test begins with empty undo and redo
            // stacks.
            UndoManager.Clear();
        }

        [Fact]
        public void InsertRemoveAndMoveAreUndoneAndRedoneOneByOne()
        {
            var list = new UndoableList<string>();
            list.Add("A");
            list.Add("B");
            list.Insert(1, "C");
            list.Remove("A");
            list.Add("D");
            list.Move("C", "D");
            // [A,B] becomes [A,C,B] after the insert, then [C,B] after the remove, then [C,B,D]
            // after the add, and the move gives [B,D,C].
            Assert.Equal(new[] { "B", "D", "C" }, list);

            UndoManager.Undo();
            Assert.Equal(new[] { "C", "B", "D" }, list);
            UndoManager.Undo();
            UndoManager.Undo();
            // The first undo reverses the move to [C,B,D]. The next two remove D and put A back,
            // giving [A,C,B].
            Assert.Equal(new[] { "A", "C", "B" }, list);

            UndoManager.Redo();
            UndoManager.Redo();
            UndoManager.Redo();
            Assert.Equal(new[] { "B", "D", "C" }, list);
            Assert.False(UndoManager.CanRedo);

            // Copying the list out reads it and raises no change.
            int changes = 0;
            list.CollectionChanged += (sender, e) => changes++;
            Assert.Equal(new[] { "B", "D", "C" }, new System.Collections.Generic.List<string>(list));
            Assert.Equal(0, changes);
        }

        [Fact]
        public void ATransactionIsUndoneAndRedoneAsOneStep()
        {
            var list = new UndoableList<int> { 1 };
            using (UndoManager.BeginTransaction())
            {
                list.Add(2);
                list.RemoveAt(0);
                list.Insert(0, 3);
                list[1] = 4;
            }
            Assert.Equal(new[] { 3, 4 }, list);

            UndoManager.Undo();
            Assert.Equal(new[] { 1 }, list);
            // The collection initializer's Add(1) ran outside the transaction as a step of its
            // own, so one step is still left to undo.
            Assert.True(UndoManager.CanUndo);

            UndoManager.Redo();
            Assert.Equal(new[] { 3, 4 }, list);
        }

        [Fact]
        public void IgnoredChangesAreNotLoggedAndANewChangeDropsTheRedoSteps()
        {
            var list = new UndoableList<string>();
            using (UndoManager.IgnoreChanges())
            {
                list.Add("loaded");
            }
            // The load inside IgnoreChanges leaves nothing to undo and does not mark the manager
            // dirty.
            Assert.False(UndoManager.CanUndo);
            Assert.False(UndoManager.IsDirty);

            list.Add("x");
            Assert.True(UndoManager.IsDirty);
            UndoManager.Undo();
            Assert.True(UndoManager.CanRedo);

            list.Add("y");
            // The new Add after an undo clears the redo stack, so "x" cannot come back.
            Assert.False(UndoManager.CanRedo);
            Assert.Equal(new[] { "loaded", "y" }, list);
        }
    }
}
