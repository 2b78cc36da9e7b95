/*
 * Carries the folder that RunSwitchCategory switched to, which NotifyCategoryChange hands to
 * OnCategoryChange listeners.
 */
using System;

namespace WSBSystem
{
    /// <summary>
    /// The folder switched to.
    /// </summary>
    public class CategoryChangeEventArgs : EventArgs
    {
        public CategoryChangeEventArgs(WSBKernel.CateItem category)
        {
            Category = category;
        }

        public WSBKernel.CateItem Category { get; private set; }
    }
}
