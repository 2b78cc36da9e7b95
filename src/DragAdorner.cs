/*
 * Gives a drag a floating picture. The constructor lays the element out, then keeps as the
 * adorner's one visual child either a rectangle painted with a VisualBrush of the element or the
 * element itself. Setting an offset asks the enclosing adorner layer to update. The layer then
 * calls GetDesiredTransform, which adds the offsets as a translation, so moving the picture needs
 * no new layout.
 */
using System;

namespace GarvoVio
{
    /// <summary>
    /// Draws a picture of an element over owner while a drag goes on, at LeftOffset and
    /// TopOffset in owner's coordinates. The element need not be in a visual tree: the adorner
    /// lays it out itself, at the given size, a negative size counting as zero.
    /// </summary>
    public class DragAdorner : System.Windows.Documents.Adorner
    {
        private System.Windows.UIElement m_Child;
        private double m_LeftOffset = 0;
        private double m_TopOffset = 0;

        public DragAdorner(System.Windows.UIElement owner, System.Windows.UIElement adornElement, bool useVisualBrush, double opacity, double width, double height)
            : base(owner)
        {
            width = Math.Max(0, width);
            height = Math.Max(0, height);
            // Laid out here because nothing else lays out an element that is outside a visual
            // tree; without this the brush or the child would have no size to show.
            adornElement.Measure(new System.Windows.Size(width, height));
            adornElement.Arrange(new System.Windows.Rect(0, 0, width, height));

            if (useVisualBrush)
            {
                // Only the brush is faded and only the rectangle joins this adorner, so the
                // element's own opacity and parent stay as they are.
                System.Windows.Media.VisualBrush brush = new System.Windows.Media.VisualBrush(adornElement);
                brush.Opacity = opacity;
                System.Windows.Shapes.Rectangle rect = new System.Windows.Shapes.Rectangle();
                rect.Width = width;
                rect.Height = height;
                rect.Fill = brush;
                m_Child = rect;
            }
            else
            {
                // Here the element itself is faded and becomes this adorner's child.
                adornElement.Opacity = opacity;
                m_Child = adornElement;
            }
            // Not hit-testable, so drag events reach the elements under the picture.
            this.IsHitTestVisible = false;
            this.AddVisualChild(m_Child);
        }

        public double LeftOffset
        {
            get { return m_LeftOffset; }
            set
            {
                m_LeftOffset = value;
                UpdatePosition();
            }
        }

        public double TopOffset
        {
            get { return m_TopOffset; }
            set
            {
                m_TopOffset = value;
                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            // Before the adorner is added to a layer there is no layer to update; the offsets
            // still apply once the layer asks for the transform.
            System.Windows.Documents.AdornerLayer layer = System.Windows.Media.VisualTreeHelper.GetParent(this) as System.Windows.Documents.AdornerLayer;
            if (layer != null)
                layer.Update(this.AdornedElement);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            return m_Child;
        }

        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            m_Child.Measure(constraint);
            return m_Child.DesiredSize;
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            // Arranged at its desired size at the origin; its placement comes only from
            // GetDesiredTransform.
            m_Child.Arrange(new System.Windows.Rect(m_Child.DesiredSize));
            return finalSize;
        }

        public override System.Windows.Media.GeneralTransform GetDesiredTransform(System.Windows.Media.GeneralTransform transform)
        {
            System.Windows.Media.GeneralTransformGroup result = new System.Windows.Media.GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // With LeftOffset 30 and TopOffset 10, the picture is drawn 30 right and 10 down from
            // where the base transform puts it.
            result.Children.Add(new System.Windows.Media.TranslateTransform(m_LeftOffset, m_TopOffset));
            return result;
        }
    }
}
