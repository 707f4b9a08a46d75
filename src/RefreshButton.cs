/*
 * A Button subclass whose default style is looked up by its own type, not Button's.
 */
using System.Windows;
using System.Windows.Controls;

namespace _3dVectorDrawer
{
    public class RefreshButton : Button
    {
        static RefreshButton() {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RefreshButton),
            new FrameworkPropertyMetadata(typeof(RefreshButton)));
        }

    }
}
