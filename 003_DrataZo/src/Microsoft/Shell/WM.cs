namespace Microsoft.Shell
{
    /// <summary>
    /// Window message ids, as NativeMethods.MessageHandler receives them. No code names a message
    /// yet, so no id is listed.
    /// </summary>
    internal enum WM
    {
    }
}
