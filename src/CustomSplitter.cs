/*
 * A GridSplitter subclass whose default style is looked up by its own type instead of
 * GridSplitter's.
 */
using System.Windows;
using System.Windows.Controls;

namespace _3dVectorDrawer
{
    public class CustomSplitter : GridSplitter
    {
        static CustomSplitter() {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomSplitter),
            new FrameworkPropertyMetadata(typeof(CustomSplitter)));
        }
    }
}
