/*
 * Code-behind for a TabControl that only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace _3dVectorDrawer
{
	public partial class RightMenuTab : TabControl
	{
		public RightMenuTab()
		{
			InitializeComponent();
		}
	}
}
