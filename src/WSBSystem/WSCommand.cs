namespace WSBSystem
{
    /// <summary>
    /// The commands that the views run on the system.
    /// </summary>
    public class WSCommand
    {
        /// <summary>
        /// Switches the view mode: every part that listens to OnViewModeSwitch follows.
        /// </summary>
        public void RunSwitchViewMode(ViewMode viewMode, EditCmd editCmd)
        {
            WSSystem.GetSystem().GetEvent().NotifyViewModeSwitch(this, viewMode, editCmd);
        }
    }
}
