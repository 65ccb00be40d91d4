namespace CollectSearch
{
    /// <summary>
    /// A control that tells MenuManager which edit commands it offers.
    /// </summary>
    public interface ISupportsEdit
    {
        bool UndoVisible { get; }
        bool CanUndo { get; }
        bool RedoVisible { get; }
        bool CanRedo { get; }
        bool CanCut { get; }
        bool CanCopy { get; }
        bool CanPaste { get; }
        bool CanSelectAll { get; }
        bool CanDelete { get; }
        bool CanShowProperties { get; }
    }
}
