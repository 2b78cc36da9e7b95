using System;

namespace WSBSystem
{
    /// <summary>
    /// The view mode switched to, and what for.
    /// </summary>
    public class SwitchModeEventArgs : EventArgs
    {
        public SwitchModeEventArgs(ViewMode currentVM, EditCmd editCmd)
        {
            CurrentVM = currentVM;
            EditCmd = editCmd;
        }

        public ViewMode CurrentVM { get; private set; }

        public EditCmd EditCmd { get; private set; }
    }
}
