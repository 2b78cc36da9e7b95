namespace GarvoVio
{
    /// <summary>
    /// The main window: the project's folders beside the card image view. The folder list is
    /// where the view's cards are dropped, and a full-screen window shows the current card.
    /// </summary>
    public class MainWindow : System.Windows.Window
    {
        private System.Windows.Controls.ListBox m_FolderList = new System.Windows.Controls.ListBox();
        private ImageAllView m_ImageAllView = new ImageAllView();

        public MainWindow()
        {
            WSBSystem.WSSystem system = WSBSystem.WSSystem.GetSystem();
            Title = "GarvoVio";
            Width = 1000;
            Height = 700;

            m_FolderList.DisplayMemberPath = "Name";
            m_FolderList.MinWidth = 150;
            m_FolderList.AllowDrop = true;
            m_FolderList.ItemsSource = system.GetDB().GetCategories(system.GetCurrProject().DBID);
            m_FolderList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(FolderList_SelectionChanged);
            m_FolderList.Drop += new System.Windows.DragEventHandler(FolderList_Drop);
            // The root: the view's drag reads the current folder from the start.
            m_FolderList.SelectedIndex = 0;

            // The view's drag uses this panel, the window's content, as its scope.
            System.Windows.Controls.DockPanel panel = new System.Windows.Controls.DockPanel();
            System.Windows.Controls.DockPanel.SetDock(m_FolderList, System.Windows.Controls.Dock.Left);
            panel.Children.Add(m_FolderList);
            panel.Children.Add(m_ImageAllView);
            Content = panel;

            PreviewDragOver += new System.Windows.DragEventHandler(MainWindow_PreviewDragOver);
            KeyDown += new System.Windows.Input.KeyEventHandler(MainWindow_KeyDown);
            system.GetEvent().OnViewModeSwitch += new WSBSystem.WSEvent.EventSwitchModeChange(MainWindow_OnViewModeSwitch);
        }

        private void FolderList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            WSBKernel.CateItem category = m_FolderList.SelectedItem as WSBKernel.CateItem;
            if (category != null)
                WSBSystem.WSSystem.GetSystem().GetCommand().RunSwitchCategory(category);
        }

        /// <summary>
        /// Records the folder under the pointer during a drag, or none.
        /// </summary>
        private void MainWindow_PreviewDragOver(object sender, System.Windows.DragEventArgs e)
        {
            System.Windows.Controls.ListBoxItem item = m_FolderList.ContainerFromElement((System.Windows.DependencyObject)e.OriginalSource) as System.Windows.Controls.ListBoxItem;
            WSBKernel.CateItem category = null;
            if (item != null)
                category = item.Content as WSBKernel.CateItem;
            WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.SetMouseOverCategory(category);
        }

        /// <summary>
        /// Moves the dropped cards to the folder under the pointer, but not onto the root from
        /// outside the recycle bin, nor onto the recycle bin from inside it.
        /// </summary>
        private void FolderList_Drop(object sender, System.Windows.DragEventArgs e)
        {
            WSBSystem.WSCardCollection collection = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection;
            WSBKernel.CateItem target = collection.GetMouseOverCategory();
            System.Collections.Generic.List<WSBKernel.WSCard> cards = e.Data.GetData("WSCardFormat") as System.Collections.Generic.List<WSBKernel.WSCard>;
            if (target == null || cards == null)
                return;
            if (WCSQLDB.WCSpecCategory.IsRecycle(collection.GetCurrentCategory().ID))
            {
                if (WCSQLDB.WCSpecCategory.IsRecycle(target.ID))
                    return;
            }
            else if (WCSQLDB.WCSpecCategory.IsRoot(target.ID))
                return;
            WSBSystem.WSSystem.GetSystem().GetCommand().RunMoveCards(cards, target);
        }

        private void MainWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
            {
                WSBKernel.WSCard card = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();
                if (card != null)
                    m_ImageAllView.Delete(card);
            }
        }

        /// <summary>
        /// Shows the current card's front in a maximised window; closing it switches back to the
        /// image view.
        /// </summary>
        private void MainWindow_OnViewModeSwitch(object sender, WSBSystem.SwitchModeEventArgs e)
        {
            WSBKernel.WSCard card = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();
            if (e.CurrentVM != WSBSystem.ViewMode.CARD_FULLSCREEN_VIEW || card == null)
                return;
            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = (System.Windows.Media.ImageSource)new ImageConverter().Convert(card.Front_Pic, typeof(System.Windows.Media.ImageSource), null, System.Globalization.CultureInfo.CurrentCulture);
            System.Windows.Window window = new System.Windows.Window();
            window.Owner = this;
            window.Title = card.Tag;
            window.WindowState = System.Windows.WindowState.Maximized;
            window.Content = image;
            window.Closed += new System.EventHandler(FullScreen_Closed);
            window.Show();
        }

        private void FullScreen_Closed(object sender, System.EventArgs e)
        {
            WSBSystem.WSSystem.GetSystem().GetCommand().RunSwitchViewMode(WSBSystem.ViewMode.CARD_IMAGE_VIEW, WSBSystem.EditCmd.DISPLAY);
        }
    }
}
