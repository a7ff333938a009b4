namespace DrataZo.Xaml.DialogBoxes
{
    /// <summary>
    /// Asked before the current project is closed, replaced or reopened with unsaved changes. It is
    /// the save-on-quit dialog: Don't Save gives true, Cancel false, Save the result of saving.
    /// </summary>
    public class SaveProjectDialog : CloseAppDialog
    {
    }
}
