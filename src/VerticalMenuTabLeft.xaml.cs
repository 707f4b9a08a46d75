/*
 * A TabControl subclass whose tabs and appearance for the left vertical menu are defined entirely
 * in its XAML.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for VerticalMenuTabLeft.xaml
    /// </summary>
    public partial class VerticalMenuTabLeft : TabControl
    {
        public VerticalMenuTabLeft()
        {
            this.InitializeComponent();
        }
    }
}
