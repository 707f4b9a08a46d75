/*
 * A TabControl for the right vertical menu that adds a brush property for the selected tab's
 * background, so its XAML or a consumer can set that color.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for VerticalMenuTabRight.xaml
    /// </summary>
    public partial class VerticalMenuTabRight : TabControl
    {
        public VerticalMenuTabRight()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A Brush-valued dependency property, null by default, is registered under the name
        /// SelectedBgClr with RightMenuTab as its owner type.
        /// </summary>
        public static readonly DependencyProperty SelectedBgClrProperty =
            DependencyProperty.Register("SelectedBgClr",
                typeof(Brush),
                typeof(RightMenuTab),
                new UIPropertyMetadata(null));

        /// <summary>
        /// The Category attribute groups this property under Appearance in a designer's property
        /// grid.
        /// </summary>
        [Category("Appearance")]
        public Brush SelectedBgClr
        {
            get { return (Brush)GetValue(SelectedBgClrProperty); }
            set { SetValue(SelectedBgClrProperty, value); }
        }
    }
}
