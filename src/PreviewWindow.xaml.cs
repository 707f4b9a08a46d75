/*
 * A preview window that callers size as a unit and whose coloured outline they can show or hide.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for PreviewWindow.xaml
    /// </summary>
    public partial class PreviewWindow : Window
    {
        static Action EmptyDelegate = delegate () { };

        public PreviewWindow()
        {
            InitializeComponent();

            // BrushConverter yields a SolidColorBrush for a hex colour string, so the cast holds.
            OutlineF.Stroke = (SolidColorBrush)new BrushConverter().ConvertFrom("#9CC63E");
        }


        public void ReRender()
        {
        }

        public void HideColorBorder() {
            // Hidden keeps the outline's layout space, so the content does not shift.
            OutlineF.Visibility = Visibility.Hidden;
        }
        public void ShowColorBorder()
        {
            OutlineF.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The window, content grid and outline all get the same width and height, so the frame
        /// matches the content.
        /// </summary>
        public void Resize(double x, double y) {

            Width = x;
            Height = y;

            ContentG.Width = x;
            ContentG.Height = y;

            OutlineF.Width = x;
            OutlineF.Height = y;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e) {

        }
    }
}
