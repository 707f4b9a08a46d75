using System.Windows;
using System.Windows.Controls;

namespace _3dVectorDrawer
{
    // This is the view of the quick start guide.
    public partial class QuickStartGuideSOLRIFEN : Window
    {
        public QuickStartGuideSOLRIFEN()
        {
            // Builds the menu declared in XAML.
            InitializeComponent();
        }

        /// <summary>
        /// Handler for the Close menu item wired in XAML; closes only this guide window.
        /// </summary>
        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
