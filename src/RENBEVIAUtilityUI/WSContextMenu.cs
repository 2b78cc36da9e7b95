namespace RENBEVIAUtilityUI
{
    /// <summary>
    /// The card context menu: Copy, Cut, Paste and Delete. The view joins each item to its own
    /// handler.
    /// </summary>
    public class WSContextMenu : System.Windows.Controls.ContextMenu
    {
        public readonly System.Windows.Controls.MenuItem MenuItemCopy = new System.Windows.Controls.MenuItem();
        public readonly System.Windows.Controls.MenuItem MenuItemCut = new System.Windows.Controls.MenuItem();
        public readonly System.Windows.Controls.MenuItem MenuItemPaste = new System.Windows.Controls.MenuItem();
        public readonly System.Windows.Controls.MenuItem MenuItemDelete = new System.Windows.Controls.MenuItem();

        public WSContextMenu()
        {
            MenuItemCopy.Header = "Copy";
            MenuItemCut.Header = "Cut";
            MenuItemPaste.Header = "Paste";
            MenuItemDelete.Header = "Delete";
            this.Items.Add(MenuItemCopy);
            this.Items.Add(MenuItemCut);
            this.Items.Add(MenuItemPaste);
            this.Items.Add(MenuItemDelete);
        }
    }
}
