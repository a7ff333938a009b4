namespace DrataZo.Xaml.ViewModel
{
    /// <summary>
    /// Values used to describe the type of a behavior
    /// </summary>
    public enum BehaviorType
    {
        /// <summary>
        /// Kinds of behavior nodes in the editor tree.
        /// </summary>
        Behavior,
        Group,
        Rule,
        Timer,
        Loop,
        LoopOverTable,
        Note
    }
}
