namespace WSBSystem
{
    /// <summary>
    /// The program's events, through which the parts learn of each other's changes.
    /// </summary>
    public class WSEvent
    {
        public delegate void EventGetCard(object sender, GetCardEventArgs e);
        public delegate void EventSwitchModeChange(object sender, SwitchModeEventArgs e);
        public delegate void EventCategoryChange(object sender, CategoryChangeEventArgs e);

        public event EventGetCard OnGetCard;
        public event EventSwitchModeChange OnViewModeSwitch;
        public event EventCategoryChange OnCategoryChange;

        /// <summary>
        /// Tells that the picked card has changed; card is null when no card is picked.
        /// </summary>
        public void NotifyCardSelectedChange(object sender, WSBKernel.WSCard card)
        {
            if (OnGetCard != null)
                OnGetCard(sender, new GetCardEventArgs(card));
        }

        /// <summary>
        /// Tells that the view mode has switched.
        /// </summary>
        public void NotifyViewModeSwitch(object sender, ViewMode viewMode, EditCmd editCmd)
        {
            if (OnViewModeSwitch != null)
                OnViewModeSwitch(sender, new SwitchModeEventArgs(viewMode, editCmd));
        }

        /// <summary>
        /// Tells that the current folder has changed and its cards are loaded.
        /// </summary>
        public void NotifyCategoryChange(object sender, WSBKernel.CateItem category)
        {
            if (OnCategoryChange != null)
                OnCategoryChange(sender, new CategoryChangeEventArgs(category));
        }
    }
}
