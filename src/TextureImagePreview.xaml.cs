/*
 * A window that shows one image file, whose path the caller puts in imgSrc, and sizes itself to
 * fit that image. Once the window has loaded, the image is read twice: once as the displayed
 * bitmap and once as a frame whose pixel size sets the window and content dimensions. Apart from
 * closing, the button handlers do nothing.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for TextureImagePreview.xaml
    /// </summary>
    public partial class TextureImagePreview : Window
    {
        public TextureEditor thisMainWindow = null;
        /// <summary>
        /// Must hold a valid absolute URI or file path before the window loads, because the Loaded
        /// handler passes it straight to the Uri constructor.
        /// </summary>
        public string imgSrc = "";

        public TextureImagePreview()
        {
            this.InitializeComponent();
            // Sizing happens on Loaded rather than in the constructor, so a caller can set imgSrc
            // after creating the window and before showing it.
            this.Loaded += TextureEditor_Loaded;
            this.Unloaded += TextureEditor_Unloaded;
        }
        private void TextureEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }
        private void TextureEditor_Loaded(object sender, RoutedEventArgs e)
        {

            BitmapImage bmi = new BitmapImage();
            bmi.BeginInit();
            bmi.UriSource = new Uri(this.imgSrc);
            // With no caching, the image is read from the file whenever it is needed instead of
            // being kept in memory.
            bmi.CacheOption = BitmapCacheOption.None;
            bmi.EndInit();

            this.PreviewImage.Source = bmi;
            // A separate frame is opened with delayed creation only to read the image's pixel
            // dimensions.
            var loadedImage = BitmapFrame.Create(new Uri(this.imgSrc), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);

            // get the image size in pixels
            int itemp_width = loadedImage.PixelWidth;
            int itemp_height = loadedImage.PixelHeight;

            // Adds a 100-unit margin to each dimension around the image; a 400 by 300 pixel image
            // gives a 500 by 400 window.
            this.Width = itemp_width + 100;
            this.Height = itemp_height + 100;

            // The content area gets the exact pixel size, so the margin lies outside it.
            this.MainContent.Width = itemp_width;
            this.MainContent.Height = itemp_height;
        }

        public void BindGrid()
        {
        }
        private void SelectBtn_Click3(object sender, System.Windows.RoutedEventArgs e)
        {

        }
        private void DeleteBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }
        private void UpdateBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {

        }
        private void DisplayBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void RefreshGrid_Click(object sender, RoutedEventArgs e)
        {
        }

        private void txt_preview_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btn_browse_local_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btn_add_texture_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
