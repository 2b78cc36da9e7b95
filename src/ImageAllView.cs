/*
 * Shows the sorted card collection as image tiles in a WPF list box, where the user can switch
 * every tile between front and back pictures, flip single tiles, zoom with a slider and drag the
 * selected cards elsewhere. Selection changes are written into the global card collection and
 * announced through the system event hub. View-mode, category and side changes all end in
 * LoadPicFromCard, which rebinds the two images inside every realized tile. A drag begins with the
 * press point stored in PreviewMouseLeftButtonDown. MouseMove checks the system drag threshold,
 * builds a preview in a hidden list box and runs StartDragInProcAdorner, which blocks in
 * DoDragDrop while an adorner follows the pointer; afterwards, moved cards are removed according
 * to the source and target categories and the selection index is restored. The flipNo index list
 * is shared by Button_Click, LoadPicFromCard and the side buttons.
 */
#pragma warning disable 1591

using System;
using System.Diagnostics;
using System.Windows;

namespace GarvoVio {
    
    
    /// <summary>
    /// ImageAllView
    /// </summary>
    public partial class ImageAllView : System.Windows.Controls.UserControl {


        
        /// <summary>
        /// The getter reads through the global object on every access and keeps no cached copy, so
        /// counts taken after cards are removed see the current sorted collection.
        /// </summary>
        public System.Windows.Controls.ItemCollection CardCollection {
            get {
                return WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.SortedCardCollection;
            }
        }
        
        #region Protected

        // The mouse position where a drag may start
        protected System.Windows.Point m_startPoint;

        #endregion
        
        
        #region Private
        
        /// <summary>
        /// Holds an adorner only while StartDragInProcAdorner is running and is set back to null
        /// afterwards, which is why DragOver and PreviewDrop test it for null first.
        /// </summary>
        private DragAdorner _adorner = null;
        /// <summary>
        /// The adorner layer of the drag scope that the preview adorner was added to, kept so that
        /// the same layer can remove it once the drag ends.
        /// </summary>
        private System.Windows.Documents.AdornerLayer _layer;
        private System.Windows.FrameworkElement _dragScope;
        /// <summary>
        /// Never placed in the visual tree by this control; it only carries the preview tiles that
        /// DragAdorner draws, and it is refilled at the start of each drag.
        /// </summary>
        private System.Windows.Controls.ListBox HideListView = null;
        /// <summary>
        /// Set to true only for the span of the blocking DoDragDrop call in StartDragInProcAdorner,
        /// and set to false after cleanup.
        /// </summary>
        private bool IsDragging = false;
        /// <summary>
        /// Set by DragScope_DragLeave when the pointer leaves the bounds of the main window
        /// content. DragScope_QueryContinueDrag then cancels the drag, and each new drag resets it
        /// to false.
        /// </summary>
        private bool _dragHasLeftScope = false;
        
        #endregion
        
        #region Public

        /// <summary>
        /// These are the two values taken by CardSide and by the side argument of LoadPicFromCard;
        /// any value other than FrontPic is treated as the back side.
        /// </summary>
        private const int FrontPic = 0;
        private const int BackPic = 1;

        /// <summary>
        /// Remembers which face the tiles show. It is set to front on Loaded and by the two side
        /// buttons, and it is read when the drag preview is built and when tiles are rebound after
        /// system events.
        /// </summary>
        public int CardSide
        {
            get { return _cardSide; }
            set { _cardSide = value; }
        }

        /// <summary>
        /// Item indexes of tiles flipped with Button_Click, toggled on each click. LoadPicFromCard
        /// resets the FlipControl of each listed tile, and the side buttons clear the list after
        /// rebinding.
        /// </summary>
        System.Collections.Generic.List<int> flipNo = new System.Collections.Generic.List<int>();
        private int _cardSide;

        #endregion

        
        /// <summary>
        /// InitializeComponent must run first so that BtnFront and ListBoxConverter exist before
        /// they are used. System events are subscribed later, in Loaded, because the system may not
        /// exist yet at construction.
        /// </summary>
        public ImageAllView() 
        {	
            this.InitializeComponent();
           
            //初始g化，吩e扭榱潜硎具M更改card圖片的前面
            this.BtnFront.IsChecked = true;
            HideListView = new System.Windows.Controls.ListBox();

            this.Loaded += new System.Windows.RoutedEventHandler(ImageAllView_Loaded);
            // Selection changes are copied into the global collection, and the press and move
            // handlers together decide when a drag starts.
            ListBoxConverter.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(ListBoxConverter_SelectionChanged);
            ListBoxConverter.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ListBoxConverter_PreviewMouseLeftButtonDown);
            ListBoxConverter.MouseMove += new System.Windows.Input.MouseEventHandler(ListBoxConverter_MouseMove);

            // Each right-button release builds a fresh context menu in
            // ImageAllView_MouseRightButtonUp.
            this.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(ImageAllView_MouseRightButtonUp);

        }

        /// <summary>
        /// Tests current itself first and then each visual parent in turn, returning the first one
        /// of type T, or null once the root is passed. For example, a press on the Image inside a
        /// tile's template climbs to that tile's ListBoxItem.
        /// </summary>
        private static T FindAncestor<T>(System.Windows.DependencyObject current)
            where T : System.Windows.DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = System.Windows.Media.VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        /// <summary>
        /// Runs only while the left button is held. Once the pointer has moved past the system drag
        /// distance from m_startPoint, it builds the preview, runs the blocking drag, then removes
        /// moved cards from the collection and restores the selection index.
        /// </summary>
        private void ListBoxConverter_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) 
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {

                // Get the current mouse position 
                System.Windows.Point mousePos = e.GetPosition(null);
                // Both points are taken relative to the window (GetPosition(null)), so the
                // difference is the pointer travel since the press stored in
                // PreviewMouseLeftButtonDown.
                System.Windows.Vector diff = mousePos - m_startPoint;

                // Either axis alone can start the drag. For example, with a minimum of 4 pixels, a
                // move of 5 pixels right and 0 pixels down starts it, while 3 pixels on both axes
                // does not.
                if (Math.Abs(diff.X) > System.Windows.SystemParameters.MinimumHorizontalDragDistance ||
                   Math.Abs(diff.Y) > System.Windows.SystemParameters.MinimumVerticalDragDistance)
                {
                    // Get the dragged ListBoxItem 
                    // The press must be on a tile. A move over empty space or the scroll bar
                    // starts no drag.
                    System.Windows.Controls.ListBoxItem listBoxItem = FindAncestor<System.Windows.Controls.ListBoxItem>((System.Windows.DependencyObject)e.OriginalSource);

                    if (listBoxItem != null)
                    {
                        // Drops the preview tiles of the previous drag before the new preview is
                        // built.
                        HideListView.Items.Clear();
                        // The preview shows the globally selected cards, not only the card under
                        // the pointer.
                        System.Collections.Generic.List<WSBKernel.WSCard> selectedCards = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetSelectCards();

                        foreach (WSBKernel.WSCard card in selectedCards)
                        {
                            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                            System.Windows.Controls.Grid grid = new System.Windows.Controls.Grid();

                            System.Windows.Controls.Border border = new System.Windows.Controls.Border();
                            border.CornerRadius = new System.Windows.CornerRadius(6);
                            border.BorderThickness = new System.Windows.Thickness(2);
                            // The preview uses the same face that the tiles currently show.
                            if (CardSide == FrontPic)
                                image.Source = loadicon(card.Front_Pic);
                            else
                                image.Source = loadicon(card.Back_Pic);

                            // Adding the border first places the image on top of it in the grid.
                            grid.Children.Add(border);
                            grid.Children.Add(image);
                            this.HideListView.Items.Add(grid);
                            // Once a second card is added, the preview collapses to one tile
                            // carrying a count badge. With three selected cards: card 1 gives 1
                            // item; card 2 gives 2 items, so the list is cleared and card 2's grid
                            // gets badge "3"; card 3 gives 2 items again, and the result is a
                            // single tile for card 3 with badge "3".
                            if (HideListView.Items.Count > 1)
                            {
                                HideListView.Items.Clear();
                                System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
                                rect.RadiusX = rect.RadiusY = 4;
                                rect.Height = rect.Width = 40;

                                System.Windows.Media.LinearGradientBrush lgb = new System.Windows.Media.LinearGradientBrush();
                                lgb.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.AliceBlue, 0));
                                lgb.GradientStops.Add(new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Blue, 1));
                                rect.Fill = lgb;
                                grid.Children.Add(rect);

                                System.Windows.Controls.TextBlock textblock = new System.Windows.Controls.TextBlock();
                                // The badge shows the total number of selected cards, not the
                                // number processed so far.
                                textblock.Text = selectedCards.Count.ToString();
                                System.Windows.FontSizeConverter fsc = new System.Windows.FontSizeConverter();
                                // FontSizeConverter turns points into device-independent pixels,
                                // so "16pt" becomes 16 × 96 / 72 ≈ 21.33.
                                textblock.FontSize = (double)fsc.ConvertFromString("16pt");
                                textblock.Margin = new System.Windows.Thickness(7);
                                textblock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                                textblock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                                System.Windows.Media.Effects.BlurEffect be = new System.Windows.Media.Effects.BlurEffect();
                                be.Radius = 1;
                                be.KernelType = System.Windows.Media.Effects.KernelType.Box;
                                textblock.Effect = be;
                                textblock.Foreground = System.Windows.Media.Brushes.White;
                                grid.Children.Add(textblock);
                                HideListView.Items.Add(grid);

                            }
                        }

                        // DoDragDrop inside this call is synchronous, so everything below runs
                        // only after the drop or cancel has finished.
                        StartDragInProcAdorner(e, listBoxItem);
                        // The index is read after the drag and before any removal, so the
                        // selection can be restored relative to its old position.
                        int originalIdx = this.ListBoxConverter.SelectedIndex;
                        WSBKernel.CateItem currentArea = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory();
                        WSBKernel.CateItem targetArea = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetMoveTargetCate();

                        // Each card in the move list is removed from the underlying collection or
                        // kept. If the source is the recycle area, it is always removed. Otherwise
                        // it is removed when the target is the recycle area, or when none of its
                        // categories still has the current area's ID.
                        foreach (WSBKernel.WSCard card in WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetMoveCard())
                        {
                            bool cardInMove = false;
                            if (!WCSQLDB.WCSpecCategory.IsRecycle(currentArea.ID))
                            {
                                if (WCSQLDB.WCSpecCategory.IsRecycle(targetArea.ID))   //資源製在前，Root在後
                                {
                                    WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.CardCollection.Remove(card);
                                }
                                else  //移動回Root
                                {
                                    // If any entry of card.Category matches the current area, the
                                    // card still belongs to the shown category and stays listed.
                                    for (int i = 0; i < card.Category.Count; i++)
                                    {
                                        if (card.Category[i].ID == currentArea.ID) //資源製在前，決定目標資料夾是在fullcard的前面或後面
                                        {
                                            cardInMove = true;
                                            break;
                                        }

                                    }
                                    if (!cardInMove)
                                    {
                                        WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.CardCollection.Remove(card);
                                    }
                                }

                            }
                            else
                            {//資源回收經過拖拉都要移除
                                WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.CardCollection.Remove(card);
                            }

                        }


                        // Keeps the same index if it is still in range, or else steps back one.
                        // For example, with index 4 of 5 selected and one card removed, the count
                        // is 4, so index 3 is selected. With index 1 and a count of 1, the
                        // step-back test (0 > 0) fails and the selection is left alone.
                        if (originalIdx < CardCollection.Count)
                        {
                            this.ListBoxConverter.SelectedIndex = originalIdx;
                        }
                        else
                            if ((originalIdx - 1) < CardCollection.Count)
                        {
                            if ((originalIdx - 1) > 0)
                                this.ListBoxConverter.SelectedIndex = originalIdx - 1;
                        }
                    }//end listboxitem
                }
            }
        }

        /// <summary>
        /// Opens the file and decodes it to a bitmap 300 pixels wide; only the width is set, so WPF
        /// scales the height in proportion. OnLoad caching reads the whole image during EndInit,
        /// which is why the stream can be closed right after. IgnoreColorProfile skips any embedded
        /// colour profile.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage loadicon(string value)
        {
            System.Windows.Media.Imaging.BitmapImage source=new System.Windows.Media.Imaging.BitmapImage();
            System.IO.FileStream ms = null;
            // An empty path shows the bundled placeholder image and does not touch the file
            // system. value must not be null, because its Length is read.
            if (value.Length == 0)
            {
                return new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/GarvoVio;component/Images/無名片圖354x217.png", UriKind.RelativeOrAbsolute));
            }
            else
                try
                {
                    ms = new System.IO.FileStream(value, System.IO.FileMode.Open, System.IO.FileAccess.Read);

                    source.BeginInit();
                    source.StreamSource = ms;
                    source.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreColorProfile;
                    source.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    source.DecodePixelWidth = 300;
                    source.EndInit();

                    // These attached render options must be set before Freeze, because a frozen
                    // object rejects further property changes.
                    System.Windows.Media.RenderOptions.SetCachingHint(source, System.Windows.Media.CachingHint.Cache);
                    System.Windows.Media.RenderOptions.SetCacheInvalidationThresholdMinimum(source, 0.5);
                    System.Windows.Media.RenderOptions.SetCacheInvalidationThresholdMaximum(source, 2.0);

                    // The stream is also closed in finally; closing a FileStream a second time is
                    // harmless.
                    ms.Close();

                    // Freezing makes the bitmap usable from other threads and stops further
                    // changes. On failure the caller gets null, and the error is logged as a
                    // warning.
                    source.Freeze();
                }
                catch (Exception err)
                {
                    GetSystem().WriteLog("FunctionName:loadPic", WSBUtility.LOG_LEVEL.WARNING, "Error Message:" + err.ToString());
                    source = null;
                }
                finally
                {
                    if (ms != null)
                        ms.Close();
                }
            return source;
        }

        /// <summary>
        /// Copies SelectedItems in their order and records where the primary SelectedItem sits
        /// among them by CardID; for example, selected A, B, C with primary B gives newIdx 1. The
        /// list and position go to SetSelectCards, and then the primary card is broadcast through
        /// NotifyCardSelectedChange.
        /// </summary>
        private void ListBoxConverter_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Collections.Generic.List<WSBKernel.WSCard> selectedCards = new System.Collections.Generic.List<WSBKernel.WSCard>();
            WSBKernel.WSCard pickCard = null;
            if (ListBoxConverter.SelectedItem != null)
            {
                pickCard = (WSBKernel.WSCard)ListBoxConverter.SelectedItem;
            }
            int currentIdx = 0;
            int newIdx = 0;
            foreach (WSBKernel.WSCard card in ListBoxConverter.SelectedItems)
            {
                if (pickCard.CardID == card.CardID)
                    newIdx = currentIdx;
                selectedCards.Add(card);
                currentIdx++;
            }
            WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.SetSelectCards(selectedCards, newIdx);
            WSBSystem.WSSystem.GetSystem().GetEvent().NotifyCardSelectedChange(sender, pickCard);
        }

        /// <summary>
        /// Handlers are attached to the items of a newly created menu, so repeated right-clicks
        /// never stack handlers on one menu. The previous menu is simply replaced.
        /// </summary>
        private void ImageAllView_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            RENBEVIAUtilityUI.WSContextMenu imgContextMenu = new RENBEVIAUtilityUI.WSContextMenu();
            imgContextMenu.MenuItemCopy.Click += new System.Windows.RoutedEventHandler(MenuItemCopy_Click);
            imgContextMenu.MenuItemCut.Click += new System.Windows.RoutedEventHandler(MenuItemCut_Click);
            imgContextMenu.MenuItemPaste.Click += new System.Windows.RoutedEventHandler(MenuItemPaste_Click);
            imgContextMenu.MenuItemDelete.Click += new System.Windows.RoutedEventHandler(MenuItemDelete_Click);

            this.ContextMenu = null;
            this.ContextMenu = imgContextMenu;
        }


        void ListBoxConverter_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
        }

        /// <summary>
        /// Clearing DataContext and then assigning this control again makes every binding in the
        /// list box that depends on it re-evaluate; start and end are not read.
        /// </summary>
        public void MakeVisible(int start, int end)
        {
            this.ListBoxConverter.DataContext = null;

            ListBoxConverter.DataContext = this;

        }

        #region WSCMContexItem EventHandler
        /// <summary>
        /// Each of the four menu handlers reads the primary selected card and, when the click came
        /// from a MenuItem, shows a message box with the card's Tag plus an action word, titled
        /// with the menu item's header.
        /// </summary>
        private void MenuItemCopy_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WSBKernel.WSCard card = (WSBKernel.WSCard)ListBoxConverter.SelectedItem;
            System.Windows.Controls.MenuItem mi = e.Source as System.Windows.Controls.MenuItem;
            if (mi != null)
            {
                System.Windows.MessageBox.Show(card.Tag.ToString() + "will be copy", mi.Header.ToString());
            }

        }
        private void MenuItemCut_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WSBKernel.WSCard card = (WSBKernel.WSCard)ListBoxConverter.SelectedItem;
            System.Windows.Controls.MenuItem mi = e.Source as System.Windows.Controls.MenuItem;
            if (mi != null)
            {
                System.Windows.MessageBox.Show(card.Tag.ToString() + "will be cut", mi.Header.ToString());
            }
        }
        private void MenuItemPaste_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WSBKernel.WSCard card = (WSBKernel.WSCard)ListBoxConverter.SelectedItem;
            System.Windows.Controls.MenuItem mi = e.Source as System.Windows.Controls.MenuItem;
            if (mi != null)
            {
                System.Windows.MessageBox.Show(card.Tag.ToString() + "will be paste", mi.Header.ToString());
            }
        }
        private void MenuItemDelete_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WSBKernel.WSCard card = (WSBKernel.WSCard)ListBoxConverter.SelectedItem;
            System.Windows.Controls.MenuItem mi = e.Source as System.Windows.Controls.MenuItem;
            if (mi != null)
            {
                System.Windows.MessageBox.Show(card.Tag.ToString() + "will be delete", mi.Header.ToString());
            }
        }
        #endregion

        private void ImageName_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Builds a new collection on every read, with one false per list box item, so changes made
        /// to the returned collection are not kept.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<bool> WasLoaded
        {

            get
            {
                System.Collections.Generic.List<bool> _wasLoaded = new System.Collections.Generic.List<bool>();
                for (int i = 0; i < this.ListBoxConverter.Items.Count; i++)
                {
                    _wasLoaded.Add(false);
                }

                return new System.Collections.ObjectModel.ObservableCollection<bool>(_wasLoaded);
            }
        }

        /// <summary>
        /// Returns at once for an empty list. Finds the VirtualizingTilePanel inside the list box's
        /// ItemsPresenter, then walks the items, rebinding the front ("ImageName") and back
        /// ("BackImageName") images in each realized tile's template and setting their tooltips.
        /// </summary>
        private void LoadPicFromCard(int side)
        {
            if (ListBoxConverter.Items.Count == 0)
                return;
            System.Windows.Controls.ItemsPresenter itmpresenter = this.FindVisualChild<System.Windows.Controls.ItemsPresenter>(ListBoxConverter);
            VirtualizingTilePanel tilePanel = this.FindVisualChild<VirtualizingTilePanel>(itmpresenter);
            int first;
            int last;
            tilePanel.GetVisibleRange(out first, out last);

            // The loop indexes ListBoxConverter.Items up to CardCollection.Count, so the two
            // counts must match.
            for (int i = 0; i < CardCollection.Count; i++)
            {
                System.Windows.Controls.ListBoxItem itm = (System.Windows.Controls.ListBoxItem)ListBoxConverter.ItemContainerGenerator.ContainerFromItem(ListBoxConverter.Items[i]);

                // A virtualizing panel creates containers only for realized items; items without
                // one are skipped, so only realized tiles are rebound here.
                if (itm == null)
                {
                    continue;
                }

                System.Windows.Controls.ContentPresenter current = this.FindVisualChild<System.Windows.Controls.ContentPresenter>(itm);
                // Flipped tiles are put back to their unflipped state before rebinding, so the
                // front image becomes the visible face again.
                if (flipNo.Contains(i))
                {
                    FlipControl fc = this.FindVisualChild<FlipControl>(itm);
                    fc.Reset();

                }
                System.Windows.DataTemplate dataTemplate = current.ContentTemplate;
                System.Windows.Controls.Image frontImage = (System.Windows.Controls.Image)dataTemplate.FindName("ImageName", current);
                System.Windows.Data.Binding frontImageBinding;
                // With side BackPic, the front image binds to Back_Pic and the back image to
                // Front_Pic, so the visible face shows backs and a flip reveals the fronts.
                if (side == FrontPic)
                    frontImageBinding = new System.Windows.Data.Binding("Front_Pic");
                else
                    frontImageBinding = new System.Windows.Data.Binding("Back_Pic");
                frontImageBinding.Converter = new ImageConverter();
                // Both bindings resolve synchronously on the UI thread, through ImageConverter,
                // when they are set.
                frontImageBinding.IsAsync = false;
                frontImage.SetBinding(System.Windows.Controls.Image.SourceProperty, frontImageBinding);


                System.Windows.Controls.Image backImage = (System.Windows.Controls.Image)dataTemplate.FindName("BackImageName", current);
                System.Windows.Data.Binding backImageBinding;
                if (side == FrontPic)
                    backImageBinding = new System.Windows.Data.Binding("Back_Pic");
                else
                    backImageBinding = new System.Windows.Data.Binding("Front_Pic");
                backImageBinding.Converter = new ImageConverter();
                backImageBinding.IsAsync = false;
                backImage.SetBinding(System.Windows.Controls.Image.SourceProperty, backImageBinding);

                // The card comes from the image's inherited DataContext, and ToText gives the same
                // tooltip for both faces.
                WSBKernel.WSCard card = (WSBKernel.WSCard)frontImage.DataContext;
                frontImage.ToolTip = card.ToText();
                backImage.ToolTip = card.ToText();
            }
        }

        /// <summary>
        /// Searches depth-first: each direct child is tested and, if it does not match, its own
        /// subtree is searched before the next sibling. The first match at any depth is returned,
        /// and null is returned when obj is null or nothing matches.
        /// </summary>
        private childItem FindVisualChild<childItem>(System.Windows.DependencyObject obj)
            where childItem : System.Windows.DependencyObject
        {
            if (obj != null)
            {
                //遍歷所有一級子對象
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    System.Windows.DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
                    if (child != null && child is childItem)
                        return (childItem)child;
                    else
                    {
                        //遞歸往下找
                        childItem childOfChild = FindVisualChild<childItem>(child);
                        if (childOfChild != null)
                            return childOfChild;
                    }
                }
            }
            return null;
        } 

        /// <summary>
        /// Rebinding runs before flipNo is cleared, because LoadPicFromCard needs the list to reset
        /// the flipped tiles.
        /// </summary>
        private void BtnFront_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CardSide = FrontPic;
            this.BtnFront.IsChecked = true;
            this.BtnBack.IsChecked = false;
            LoadPicFromCard(FrontPic);
            flipNo.Clear();
        }

        /// <summary>
        /// Same order as the front button: rebind with the flip list still filled, then clear it.
        /// </summary>
        private void BtnBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CardSide = BackPic;
            this.BtnFront.IsChecked = false;
            this.BtnBack.IsChecked = true;
            LoadPicFromCard(BackPic);
            flipNo.Clear();
        }

        /// <summary>
        /// Returns the system singleton, or null if none exists yet.
        /// </summary>
        public WSBSystem.WSSystem GetSystem()
        {
            if (WSBSystem.WSSystem.GetSystem() != null)
                return WSBSystem.WSSystem.GetSystem();
            return null;
        }

        /// <summary>
        /// System events are subscribed only if the system exists when the control loads; CardSide
        /// starts at front.
        /// </summary>
        private void ImageAllView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (GetSystem() != null)
            {
                CardSide = FrontPic;
                GetSystem().GetEvent().OnGetCard +=new WSBSystem.WSEvent.EventGetCard(ImageAllView_OnGetCard);
                GetSystem().GetEvent().OnViewModeSwitch += new WSBSystem.WSEvent.EventSwitchModeChange(ImageAllView_OnViewModeSwitch);
                GetSystem().GetEvent().OnCategoryChange += new WSBSystem.WSEvent.EventCategoryChange(ImageAllView_OnCategoryChange);
            }
        }

        /// <summary>
        /// A category change rebinds the tiles with the side currently chosen.
        /// </summary>
        void ImageAllView_OnCategoryChange(object sender, WSBSystem.CategoryChangeEventArgs e)
        {
            LoadPicFromCard(CardSide);

        }

        private void ImageAllView_OnGetCard(object sender, WSBSystem.GetCardEventArgs e)
        {
        }

        public void SetSelectItemIndex(int index)
        {
            this.ListBoxConverter.SelectedIndex = index;
        }

        public int GetSelectItemIndex()
        {
            return this.ListBoxConverter.SelectedIndex;
        }

        /// <summary>
        /// The card is deleted from the current project's database first. Only on success is it
        /// removed from the in-memory collection and the selection restored, by the same step-back
        /// rule as after a drag but using the underlying collection's count. Returns false if there
        /// is no project or the database delete fails.
        /// </summary>
        public bool Delete(WSBKernel.WSCard aCard)
        {
            if (WSBSystem.WSSystem.GetSystem().GetCurrProject() != null)
            {
                WCSQLDB.WSResult result = WSBSystem.WSSystem.GetSystem().GetDB().DeleteCard(WSBSystem.WSSystem.GetSystem().GetCurrProject().DBID, aCard);
                if (result.Success)
                {
                    int originalIdx = this.ListBoxConverter.SelectedIndex;

                    WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.Delete(aCard);
                    if (originalIdx < WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.CardCollection.Count)
                    {
                        this.ListBoxConverter.SelectedIndex = originalIdx;
                    }
                    else
                        if ((originalIdx - 1) < WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.CardCollection.Count)
                    {
                        if ((originalIdx - 1) > 0)
                            this.ListBoxConverter.SelectedIndex = originalIdx - 1;
                    }


                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// On entering the image view, a non-empty global selection is rebound and copied into the
        /// list box. Either way, StatusChanged is subscribed so the tiles are rebound and scrolled
        /// once the containers exist.
        /// </summary>
        private void ImageAllView_OnViewModeSwitch(object sender, WSBSystem.SwitchModeEventArgs e)
        {
            if (e.CurrentVM == WSBSystem.ViewMode.CARD_IMAGE_VIEW)
            {
                System.Collections.Generic.List<WSBKernel.WSCard> cards = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetSelectCards();
                if (cards.Count > 0)
                {
                    LoadPicFromCard(CardSide);

                    // Changing SelectedItems raises SelectionChanged, which writes the selection
                    // back into the global collection.
                    this.ListBoxConverter.SelectedItems.Clear();
                    foreach (WSBKernel.WSCard c in cards)
                    {
                        this.ListBoxConverter.SelectedItems.Add(c);
                    }

                }
                this.ListBoxConverter.ItemContainerGenerator.StatusChanged += new System.EventHandler(ItemContainerGenerator_StatusChanged); 
            }
        }

        /// <summary>
        /// Acts only once the generator reports ContainersGenerated and the list has items. It
        /// rebinds the tiles, stops if the last item is not a card, and otherwise scrolls the
        /// global current card into view.
        /// </summary>
        void ItemContainerGenerator_StatusChanged(object sender, System.EventArgs e)
        {
            if (this.ListBoxConverter.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                if (this.ListBoxConverter.Items.Count > 0)
                {
                    LoadPicFromCard(CardSide);
                    WSBKernel.WSCard lastCard = this.ListBoxConverter.Items[this.ListBoxConverter.Items.Count - 1] as WSBKernel.WSCard;
                    if (lastCard == null) return;


                    WSBKernel.WSCard selectedItem = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCard();
                    this.ListBoxConverter.ScrollIntoView(selectedItem);



                }



            }
        }


        #region 介面拖拉事件

        /// <summary>
        /// The first press after a view switch unsubscribes StatusChanged. A new delegate for the
        /// same method and target compares equal, so the removal finds the earlier handler.
        /// </summary>
        private void ListBoxConverter_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Unsubscribe the event since the list was filled
            this.ListBoxConverter.ItemContainerGenerator.StatusChanged -= new System.EventHandler(ItemContainerGenerator_StatusChanged);
            
            // Store the mouse position 
            m_startPoint = e.GetPosition(null);

        }

        /// <summary>
        /// Hit-tests the point, then climbs visual parents until ItemFromContainer yields an item.
        /// Returns null when nothing is hit or when the climb reaches the list box itself.
        /// </summary>
        static object GetDataFromListBox(System.Windows.Controls.ListBox source, System.Windows.Point point)
        {
            System.Windows.UIElement element = source.InputHitTest(point) as System.Windows.UIElement;
            if (element != null)
            {
                object data = DependencyProperty.UnsetValue;
                while (data == DependencyProperty.UnsetValue)
                {
                    data = source.ItemContainerGenerator.ItemFromContainer(element);

                    if (data == DependencyProperty.UnsetValue)
                    {
                        element = System.Windows.Media.VisualTreeHelper.GetParent(element) as System.Windows.UIElement;
                    }

                    if (element == source)
                    {
                        return null;
                    }
                }
                if (data != DependencyProperty.UnsetValue)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// During each drag this is set to the main window's content, which receives the drag-over,
        /// leave, continue and drop events.
        /// </summary>
        public System.Windows.FrameworkElement DragScope
        {
            get { return _dragScope; }
            set { _dragScope = value; }
        }

        /// <summary>
        /// Turns on AllowDrop for the scope, attaches the drag handlers, adds the preview adorner
        /// and runs the blocking DoDragDrop. Then it restores AllowDrop, removes the adorner and
        /// detaches every handler, so nothing stays attached between drags.
        /// </summary>
        private void StartDragInProcAdorner(System.Windows.Input.MouseEventArgs e, System.Windows.Controls.ListBoxItem listboxItem)
        {

            DragScope = System.Windows.Application.Current.MainWindow.Content as System.Windows.FrameworkElement;
            // Debug.Assert checks only in debug builds that the main window content is a
            // FrameworkElement.
            Debug.Assert(DragScope != null);

            bool previousDrop = DragScope.AllowDrop;
            DragScope.AllowDrop = true;


            GiveFeedbackEventHandler hndGiveFeedback = new GiveFeedbackEventHandler(DragSource_GiveFeedback);
            //when dragging over a listbox, item will fire give feedback event
            //otherwise, dragscope will fire that
            this.ListBoxConverter.GiveFeedback += hndGiveFeedback;

            DragEventHandler hndDragScopeOver = new DragEventHandler(DragScope_DragOver);
            DragScope.PreviewDragOver += hndDragScopeOver;

            DragEventHandler hndDragScopeLeave = new DragEventHandler(DragScope_DragLeave);
            DragScope.DragLeave += hndDragScopeLeave;

            QueryContinueDragEventHandler hndQueryContinueDrag = new QueryContinueDragEventHandler(DragScope_QueryContinueDrag);
            DragScope.QueryContinueDrag += hndQueryContinueDrag;

            //drop preview event handler do the adorner clean up work
            //PreviewDrop -> Drop -> DragLeave
            DragScope.PreviewDrop += new System.Windows.DragEventHandler(DragScope_PreviewDrop);

            // Forces a layout pass on the preview list box before DragAdorner is built from it,
            // using the dragged tile's width and its height minus 80.
            HideListView.UpdateLayout();
            this._adorner = new DragAdorner(DragScope, this.HideListView, true, 0.5, listboxItem.ActualWidth, listboxItem.ActualHeight - 80);
            this._layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(DragScope);
            this._layer.Add(_adorner);
            this.IsDragging = true;
            this._dragHasLeftScope = false;

            System.Collections.Generic.List<WSBKernel.WSCard> cards = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetSelectCards();
            // Drop targets must ask for the same "WSCardFormat" name to get the list of selected
            // cards; only the Copy effect is offered.
            System.Windows.DataObject data = new System.Windows.DataObject("WSCardFormat", cards);
            System.Windows.DragDrop.DoDragDrop(listboxItem, data, System.Windows.DragDropEffects.Copy);

            //reset previous drop setting
            DragScope.AllowDrop = previousDrop;


            //clean up
            this._layer.Remove(_adorner);
            _adorner = null;


            ListBoxConverter.GiveFeedback -= hndGiveFeedback;
            DragScope.DragLeave -= hndDragScopeLeave;
            DragScope.QueryContinueDrag -= hndQueryContinueDrag;
            DragScope.PreviewDragOver -= hndDragScopeOver;
            // Removing with a new delegate works because delegates with the same target and method
            // compare equal.
            DragScope.PreviewDrop -= new System.Windows.DragEventHandler(DragScope_PreviewDrop);

            IsDragging = false;
            // The cursor set during feedback is put back to the arrow when the drag ends.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }


        /// <summary>
        /// Removes the adorner as soon as a drop is about to be delivered, so the preview is gone
        /// before the drop handlers run.
        /// </summary>
        void DragScope_PreviewDrop(object sender, System.Windows.DragEventArgs e)
        {
            if (_adorner != null)
                System.Windows.Documents.AdornerLayer.GetAdornerLayer(DragScope).Remove(_adorner);
        }

        /// <summary>
        /// Cancels the drag once DragLeave has recorded that the pointer left the scope; otherwise
        /// WPF's default continue/drop decision stands.
        /// </summary>
        void DragScope_QueryContinueDrag(object sender, System.Windows.QueryContinueDragEventArgs e)
        {
            if (_dragHasLeftScope)
            {
                e.Action = System.Windows.DragAction.Cancel;
                e.Handled = true;
            }

        }

        /// <summary>
        /// DragLeave also fires when moving between child elements, so the drag is marked as left
        /// only when the event originates on the scope itself and the position lies outside its
        /// content bounds. The cursor goes back to the arrow on every leave.
        /// </summary>
        void DragScope_DragLeave(object sender, System.Windows.DragEventArgs e)
        {
            if (e.OriginalSource == DragScope)
            {
                System.Windows.Point p = e.GetPosition(DragScope);
                System.Windows.Rect r = System.Windows.Media.VisualTreeHelper.GetContentBounds(DragScope);
                if (!r.Contains(p))
                {

                    this._dragHasLeftScope = true;
                    e.Handled = true;

                }
            } this.Cursor = System.Windows.Input.Cursors.Arrow;
        }


        /// <summary>
        /// On each preview drag-over, the adorner's offsets are set to the pointer position
        /// relative to the scope.
        /// </summary>
        void DragScope_DragOver(object sender, System.Windows.DragEventArgs args)
        {
            if (_adorner != null)
            {
                _adorner.LeftOffset = args.GetPosition(DragScope).X;
                _adorner.TopOffset = args.GetPosition(DragScope).Y;
            }

         
        }


        /// <summary>
        /// From an ordinary category, hovering the root shows No; from the recycle area, hovering
        /// the recycle area shows No; anything else shows Arrow. With no category under the
        /// pointer, the last cursor is kept. UseDefaultCursors is set to false so WPF does not
        /// override the choice.
        /// </summary>
        void DragSource_GiveFeedback(object sender, System.Windows.GiveFeedbackEventArgs e)
        {
            
            try
            {
                WSBKernel.CateItem mouseOverItem = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetMouseOverCategory();
                WSBKernel.CateItem currentArea = WSBSystem.WSSystem.GetSystem().GetGlobalObj().CardCollection.GetCurrentCategory();
                if (mouseOverItem != null)
                {
                    if (!WCSQLDB.WCSpecCategory.IsRecycle(currentArea.ID))
                    {
                        if(WCSQLDB.WCSpecCategory.IsRoot(mouseOverItem.ID))
                        {
                            this.Cursor = System.Windows.Input.Cursors.No;
                        }
                        else
                            this.Cursor = System.Windows.Input.Cursors.Arrow;
                    }
                    else
                    {
                        if(WCSQLDB.WCSpecCategory.IsRecycle(mouseOverItem.ID))
                            this.Cursor = System.Windows.Input.Cursors.No;
                        else
                            this.Cursor = System.Windows.Input.Cursors.Arrow;
                    }
                }
                System.Windows.Input.Mouse.SetCursor(this.Cursor);
                e.UseDefaultCursors = false;
                e.Handled = true;

            }
            finally
            {
            }


        }
        #endregion


        #region 全螢幕模式
        
        /// <summary>
        /// A double-click on a tile image asks the command layer to switch to full-screen display,
        /// provided the system and its command object exist.
        /// </summary>
        private void ImageName_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (WSBSystem.WSSystem.GetSystem() != null && WSBSystem.WSSystem.GetSystem().GetCommand() != null)
                    WSBSystem.WSSystem.GetSystem().GetCommand().RunSwitchViewMode(WSBSystem.ViewMode.CARD_FULLSCREEN_VIEW, WSBSystem.EditCmd.DISPLAY);
            }
        }


        #endregion


     

        /// <summary>
        /// Toggles the clicked tile's item index in flipNo. The index comes from the button's data
        /// item through its container; for example, clicking tile 3 twice adds 3 and then removes
        /// it.
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.Button button= sender as System.Windows.Controls.Button;
            object data = button.DataContext;
            System.Windows.Controls.ListBoxItem lbi = this.ListBoxConverter.ItemContainerGenerator.ContainerFromItem(data) as System.Windows.Controls.ListBoxItem;
            System.Windows.Controls.ListBox listBox = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(lbi) as System.Windows.Controls.ListBox;
            
            if (flipNo.Contains(listBox.ItemContainerGenerator.IndexFromContainer(lbi)))
                flipNo.Remove(listBox.ItemContainerGenerator.IndexFromContainer(lbi));
            else
                flipNo.Add(listBox.ItemContainerGenerator.IndexFromContainer(lbi));
        }

        /// <summary>
        /// Steps the slider down by 10, clamped at its minimum. For example, 15 with a minimum of
        /// 10 gives 5, which is raised to 10.
        /// </summary>
        private void Btn_ZoomOut(object sender, System.Windows.RoutedEventArgs e)
        {
            double tmpValue = SizeSlider.Value;
            tmpValue -= 10;
            if (tmpValue < SizeSlider.Minimum)
                tmpValue = SizeSlider.Minimum;
            SizeSlider.Value = tmpValue;
        }

        /// <summary>
        /// Steps the slider up by 10, clamped at its maximum.
        /// </summary>
        private void Btn_ZoomIn(object sender, System.Windows.RoutedEventArgs e)
        {
            double tmpValue = SizeSlider.Value;
            tmpValue += 10;
            if (tmpValue > SizeSlider.Maximum)
                tmpValue = SizeSlider.Maximum;
            SizeSlider.Value = tmpValue;
        }


    }
}

#pragma warning restore 1591
