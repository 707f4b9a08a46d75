/*
 * A Button subclass that takes its default look from a style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace _3dVectorDrawer
{
    public class CrossButton : Button
    {
        static CrossButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CrossButton),
                new FrameworkPropertyMetadata(typeof(CrossButton)));
        }
    }
}
