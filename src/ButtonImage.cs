/*
 * Declares five attached properties of type ImageSource, one for each button look (normal, mouse
 * over, pressed, disabled and checked), so any DependencyObject can carry a picture for each
 * state. Each property is registered without metadata, so its default is null and setting it runs
 * no callback. The class only stores and returns the images through the WPF property system;
 * showing them is left to whatever reads them.
 */
using System.Windows;
using System.Windows.Media;

namespace GarvoVio
{
    /// <summary>
    /// Static because attached properties live in static fields and are reached only through the
    /// static Get and Set pairs.
    /// </summary>
    public static class ButtonImage
    {

        /// <summary>
        /// The registered name must match the Get and Set method names after their prefix, or XAML
        /// cannot resolve the attached property.
        /// </summary>
        public static readonly DependencyProperty NormalButtonImageProperty =
            DependencyProperty.RegisterAttached("NormalButtonImage", typeof(ImageSource),
            typeof(ButtonImage));

        public static ImageSource GetNormalButtonImage(DependencyObject obj)
        {
            // An unset property yields the null default, and the cast passes null through
            // unchanged.
            return (ImageSource)obj.GetValue(NormalButtonImageProperty);

        }

        public static void SetNormalButtonImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(NormalButtonImageProperty, value);
        }

        public static readonly DependencyProperty MouseOverButtonImageProperty =
            DependencyProperty.RegisterAttached("MouseOverButtonImage", typeof(ImageSource),
            typeof(ButtonImage));

        public static ImageSource GetMouseOverButtonImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(MouseOverButtonImageProperty);

        }

        public static void SetMouseOverButtonImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(MouseOverButtonImageProperty, value);
        }

        /// <summary>
        /// Pressed, disabled and checked follow the same register, get and set pattern as the
        /// normal image.
        /// </summary>
        public static readonly DependencyProperty PressedButtonImageProperty =
            DependencyProperty.RegisterAttached("PressedButtonImage", typeof(ImageSource),
            typeof(ButtonImage));

        public static ImageSource GetPressedButtonImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(PressedButtonImageProperty);

        }

        public static void SetPressedButtonImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(PressedButtonImageProperty, value);
        }

        public static readonly DependencyProperty DisabledButtonImageProperty =
            DependencyProperty.RegisterAttached("DisabledButtonImage", typeof(ImageSource),
            typeof(ButtonImage));

        public static ImageSource GetDisabledButtonImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(DisabledButtonImageProperty);

        }

        public static void SetDisabledButtonImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(DisabledButtonImageProperty, value);
        }

        public static readonly DependencyProperty CheckedButtonImageProperty =
            DependencyProperty.RegisterAttached("CheckedButtonImage", typeof(ImageSource),
            typeof(ButtonImage));

        public static ImageSource GetCheckedButtonImage(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(CheckedButtonImageProperty);

        }

        public static void SetCheckedButtonImage(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(CheckedButtonImageProperty, value);
        }

    }
}
