namespace GarvoVio
{
    /// <summary>
    /// A card tile with two faces. It shows FrontSide; a button Click that bubbles up from
    /// either face turns it to the other one, and Reset turns it back to the front. Both faces
    /// stay in the tree, so both take the tile's DataContext.
    /// </summary>
    public class FlipControl : System.Windows.Controls.ContentControl
    {
        private System.Windows.Controls.Grid m_Faces = new System.Windows.Controls.Grid();
        private System.Windows.UIElement m_FrontSide = null;
        private System.Windows.UIElement m_BackSide = null;
        private bool m_ShowsBack = false;

        public FlipControl()
        {
            this.Content = m_Faces;
            this.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new System.Windows.RoutedEventHandler(FlipControl_Click));
        }

        public System.Windows.UIElement FrontSide
        {
            get { return m_FrontSide; }
            set { m_FrontSide = SetSide(m_FrontSide, value); ShowSide(); }
        }

        public System.Windows.UIElement BackSide
        {
            get { return m_BackSide; }
            set { m_BackSide = SetSide(m_BackSide, value); ShowSide(); }
        }

        /// <summary>
        /// Turns the tile back to the front.
        /// </summary>
        public void Reset()
        {
            m_ShowsBack = false;
            ShowSide();
        }

        private System.Windows.UIElement SetSide(System.Windows.UIElement oldSide, System.Windows.UIElement newSide)
        {
            if (oldSide != null)
                m_Faces.Children.Remove(oldSide);
            if (newSide != null)
                m_Faces.Children.Add(newSide);
            return newSide;
        }

        private void ShowSide()
        {
            if (m_FrontSide != null)
                m_FrontSide.Visibility = m_ShowsBack ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            if (m_BackSide != null)
                m_BackSide.Visibility = m_ShowsBack ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        private void FlipControl_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_ShowsBack = !m_ShowsBack;
            ShowSide();
        }
    }
}
