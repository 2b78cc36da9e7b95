/*
 * Lays out items as a grid and does its own scrolling as the ScrollViewer's IScrollInfo. Each
 * measure takes the tile size from the tile at the top of the view and works out columns, rows,
 * extent and viewport. It then clamps the offset, realizes the containers of the rows in view and
 * removes the rest. Arrange places each container by its item index, and SetVerticalOffset
 * invalidates measure so the realized range follows the scroll.
 */
using System;

namespace GarvoVio
{
    /// <summary>
    /// The card list's items panel: equal tiles in rows, as many as fit across, scrolled
    /// vertically. The tile size is the measured size of a tile. Containers are generated only
    /// for the rows in view and the others are removed.
    /// </summary>
    public class VirtualizingTilePanel : System.Windows.Controls.VirtualizingPanel, System.Windows.Controls.Primitives.IScrollInfo
    {
        /// <summary>
        /// Pixels moved by one line step; a wheel step moves three lines, which is 48.
        /// </summary>
        private const double LineSize = 16;

        /// <summary>
        /// Zero until the first measure that has items; it keeps its value when the list becomes
        /// empty.
        /// </summary>
        private System.Windows.Size m_TileSize = new System.Windows.Size(0, 0);
        /// <summary>
        /// Starts at 1 so index arithmetic never divides by zero before a tile is measured.
        /// </summary>
        private int m_Columns = 1;
        private int m_FirstVisible = 0;
        private int m_LastVisible = -1;
        private System.Windows.Size m_Extent = new System.Windows.Size(0, 0);
        private System.Windows.Size m_Viewport = new System.Windows.Size(0, 0);
        /// <summary>
        /// Kept between 0 and extent height minus viewport height by both measure and
        /// SetVerticalOffset.
        /// </summary>
        private double m_VerticalOffset = 0;

        /// <summary>
        /// The indexes of the first and last tiles in view; last is below first when there are
        /// none.
        /// </summary>
        public void GetVisibleRange(out int first, out int last)
        {
            first = m_FirstVisible;
            last = m_LastVisible;
        }

        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            // InternalChildren is read first: that makes the panel's generator ready.
            System.Windows.Controls.UIElementCollection children = this.InternalChildren;
            System.Windows.Controls.Primitives.IItemContainerGenerator generator = this.ItemContainerGenerator;
            System.Windows.Controls.ItemsControl owner = System.Windows.Controls.ItemsControl.GetItemsOwner(this);
            // With no items owner, the count is zero.
            int count = owner == null ? 0 : owner.Items.Count;

            if (count > 0)
            {
                // The tile at the top of the view sets the tile size.
                int top = Math.Min(FirstIndex(), count - 1);
                // Top is clamped so that an offset left over after items were removed still names
                // an item; realizing it first lets its DesiredSize be read.
                Realize(top, top);
                m_TileSize = children[generator.GeneratorPositionFromIndex(top).Index].DesiredSize;
            }
            // An infinite width or an unknown tile size keeps the previous column count. A width
            // of 500 with 120-wide tiles gives 4 columns.
            if (m_TileSize.Width > 0 && !double.IsInfinity(availableSize.Width))
                m_Columns = Math.Max(1, (int)(availableSize.Width / m_TileSize.Width));

            // Rounds up: 10 items in 4 columns make 3 rows, so 120 by 150 tiles give an extent of
            // 480 by 450.
            int rows = (count + m_Columns - 1) / m_Columns;
            System.Windows.Size extent = new System.Windows.Size(m_Columns * m_TileSize.Width, rows * m_TileSize.Height);
            System.Windows.Size viewport = new System.Windows.Size(
                double.IsInfinity(availableSize.Width) ? extent.Width : availableSize.Width,
                double.IsInfinity(availableSize.Height) ? extent.Height : availableSize.Height);
            // The scroll viewer is told only when the extent or viewport has changed.
            bool scrollChanged = extent != m_Extent || viewport != m_Viewport;
            m_Extent = extent;
            m_Viewport = viewport;
            // A shrinking extent or a growing viewport pulls the offset back; when the extent is
            // smaller than the viewport, the offset becomes 0.
            m_VerticalOffset = Math.Max(0, Math.Min(m_VerticalOffset, m_Extent.Height - m_Viewport.Height));
            if (scrollChanged && ScrollOwner != null)
                ScrollOwner.InvalidateScrollInfo();

            int first = 0;
            int last = -1;
            if (count > 0)
            {
                // Capped at the first index of the last row, so a stale offset still shows the
                // bottom row.
                first = Math.Min(FirstIndex(), (rows - 1) * m_Columns);
                // Counts partly shown rows too. With offset 200, 150-high tiles and a 300-high
                // view, this is ceiling((50 + 300) / 150) = 3 rows; with 4 columns first is 4, and
                // for 10 items last is min(9, 15) = 9.
                double rowsInView = Math.Ceiling((m_VerticalOffset % TileHeight() + m_Viewport.Height) / TileHeight());
                last = (int)Math.Min(count - 1, first + rowsInView * m_Columns - 1);
                Realize(first, last);
            }

            // Containers out of view are removed.
            for (int i = children.Count - 1; i >= 0; i--)
            {
                // Walking backward keeps the indexes still to visit valid after a removal;
                // position (i, 0) maps child i to its item index.
                System.Windows.Controls.Primitives.GeneratorPosition position = new System.Windows.Controls.Primitives.GeneratorPosition(i, 0);
                int itemIndex = generator.IndexFromGeneratorPosition(position);
                if (itemIndex < first || itemIndex > last)
                {
                    // The generator and the children are removed together, so child i keeps
                    // matching generator position i.
                    generator.Remove(position, 1);
                    RemoveInternalChildRange(i, 1);
                }
            }
            m_FirstVisible = first;
            m_LastVisible = last;

            // The panel takes the viewport size; the extent goes only to the scroll viewer.
            return viewport;
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            System.Windows.Controls.Primitives.IItemContainerGenerator generator = this.ItemContainerGenerator;
            for (int i = 0; i < this.InternalChildren.Count; i++)
            {
                // Placement comes from the item index: with 4 columns of 120 by 150 tiles, index 6
                // goes to column 2, row 1, which is x 240 and, at offset 200, y -50.
                int itemIndex = generator.IndexFromGeneratorPosition(new System.Windows.Controls.Primitives.GeneratorPosition(i, 0));
                this.InternalChildren[i].Arrange(new System.Windows.Rect(
                    (itemIndex % m_Columns) * m_TileSize.Width,
                    (itemIndex / m_Columns) * m_TileSize.Height - m_VerticalOffset,
                    m_TileSize.Width, m_TileSize.Height));
            }
            return finalSize;
        }

        /// <summary>
        /// Generates, adds and measures the containers of the items from first to last.
        /// </summary>
        private void Realize(int first, int last)
        {
            System.Windows.Controls.Primitives.IItemContainerGenerator generator = this.ItemContainerGenerator;
            // An offset of 0 means item first already has a container at child Index; otherwise
            // Index is the realized child before it, so new containers start at Index + 1.
            System.Windows.Controls.Primitives.GeneratorPosition start = generator.GeneratorPositionFromIndex(first);
            int childIndex = start.Offset == 0 ? start.Index : start.Index + 1;
            // Starting at a realized item is allowed, so GenerateNext hands back existing
            // containers with newlyRealized false.
            using (generator.StartAt(start, System.Windows.Controls.Primitives.GeneratorDirection.Forward, true))
            {
                for (int i = first; i <= last; i++, childIndex++)
                {
                    bool newlyRealized;
                    System.Windows.UIElement child = (System.Windows.UIElement)generator.GenerateNext(out newlyRealized);
                    if (newlyRealized)
                    {
                        // childIndex advances for every item, so new containers go in item order
                        // among the existing children.
                        if (childIndex >= this.InternalChildren.Count)
                            AddInternalChild(child);
                        else
                            InsertInternalChild(childIndex, child);
                        generator.PrepareItemContainer(child);
                    }
                    // Measured with unlimited room so the tile reports its natural size, which
                    // MeasureOverride takes as the tile size.
                    child.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                }
            }
        }

        /// <summary>
        /// The index of the first tile of the top row in view.
        /// </summary>
        private int FirstIndex()
        {
            // Whole rows scrolled past, times the column count: offset 200, tile height 150 and 4
            // columns give 1 × 4 = 4.
            return (int)(m_VerticalOffset / TileHeight()) * m_Columns;
        }

        private double TileHeight()
        {
            // At least 1, so FirstIndex and the rows-in-view count never divide by zero.
            return Math.Max(1, m_TileSize.Height);
        }

        protected override void OnItemsChanged(object sender, System.Windows.Controls.Primitives.ItemsChangedEventArgs args)
        {
            switch (args.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    // Removed, replaced or moved items drop their containers at the positions the
                    // generator reports, so the children stay aligned with it; other actions
                    // change no children here.
                    RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    RemoveInternalChildRange(args.OldPosition.Index, args.ItemUICount);
                    break;
            }
        }

        /// <summary>
        /// Scrolls the tile at index into view; ListBox.ScrollIntoView calls it for a tile not
        /// yet generated.
        /// </summary>
        protected override void BringIndexIntoView(int index)
        {
            // The offset moves only when the row is cut off. Index 9 in 4 columns, with 150-high
            // tiles, a 300-high view and offset 0, has top 300 and bottom 450, so the offset
            // becomes 150.
            double top = (index / m_Columns) * m_TileSize.Height;
            if (top < m_VerticalOffset)
                SetVerticalOffset(top);
            else if (top + m_TileSize.Height > m_VerticalOffset + m_Viewport.Height)
                SetVerticalOffset(top + m_TileSize.Height - m_Viewport.Height);
        }

        #region IScrollInfo

        public bool CanHorizontallyScroll { get; set; }

        public bool CanVerticallyScroll { get; set; }

        public double ExtentWidth
        {
            get { return m_Extent.Width; }
        }

        public double ExtentHeight
        {
            get { return m_Extent.Height; }
        }

        public double ViewportWidth
        {
            get { return m_Viewport.Width; }
        }

        public double ViewportHeight
        {
            get { return m_Viewport.Height; }
        }

        public double HorizontalOffset
        {
            get { return 0; }
        }

        public double VerticalOffset
        {
            get { return m_VerticalOffset; }
        }

        public System.Windows.Controls.ScrollViewer ScrollOwner { get; set; }

        public void LineUp()
        {
            SetVerticalOffset(m_VerticalOffset - LineSize);
        }

        public void LineDown()
        {
            SetVerticalOffset(m_VerticalOffset + LineSize);
        }

        public void PageUp()
        {
            SetVerticalOffset(m_VerticalOffset - m_Viewport.Height);
        }

        public void PageDown()
        {
            SetVerticalOffset(m_VerticalOffset + m_Viewport.Height);
        }

        public void MouseWheelUp()
        {
            SetVerticalOffset(m_VerticalOffset - 3 * LineSize);
        }

        public void MouseWheelDown()
        {
            SetVerticalOffset(m_VerticalOffset + 3 * LineSize);
        }

        // The list scrolls only vertically.
        public void LineLeft()
        {
        }

        public void LineRight()
        {
        }

        public void PageLeft()
        {
        }

        public void PageRight()
        {
        }

        public void MouseWheelLeft()
        {
        }

        public void MouseWheelRight()
        {
        }

        public void SetHorizontalOffset(double offset)
        {
        }

        public void SetVerticalOffset(double offset)
        {
            // Clamped to the range from 0 to extent height minus viewport height: an extent of 450
            // and a viewport of 300 allow 0 to 150.
            offset = Math.Max(0, Math.Min(offset, m_Extent.Height - m_Viewport.Height));
            if (offset != m_VerticalOffset)
            {
                m_VerticalOffset = offset;
                if (ScrollOwner != null)
                    ScrollOwner.InvalidateScrollInfo();
                // The new measure realizes the rows now in view and removes the others.
                InvalidateMeasure();
            }
        }

        public System.Windows.Rect MakeVisible(System.Windows.Media.Visual visual, System.Windows.Rect rectangle)
        {
            // Finds the realized child that is, or contains, the visual and scrolls that child's
            // item into view.
            for (int i = 0; i < this.InternalChildren.Count; i++)
            {
                if (this.InternalChildren[i] == visual || this.InternalChildren[i].IsAncestorOf(visual))
                {
                    BringIndexIntoView(this.ItemContainerGenerator.IndexFromGeneratorPosition(new System.Windows.Controls.Primitives.GeneratorPosition(i, 0)));
                    break;
                }
            }
            return rectangle;
        }

        #endregion
    }
}
