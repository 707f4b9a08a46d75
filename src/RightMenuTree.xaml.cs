/*
 * A user control that exposes the TreeView declared in its XAML so outside code can fill and read
 * the right-hand menu tree directly.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for RightMenuTree.xaml
    /// </summary>
    public partial class RightMenuTree : UserControl
    {
        /// <summary>
        /// Returns the XAML-named tree itself, not a copy.
        /// </summary>
        public TreeView TreeViewControl
        {
            get { return RightMenuTreeControl; }
        }

        public RightMenuTree()
        {
            this.InitializeComponent();
        }

    }
}
