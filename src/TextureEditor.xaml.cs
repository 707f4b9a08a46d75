/*
 * Manages the texture list held by the main window through a DataGrid bound to the shared
 * TextureRegistry collection, with Image, Update and Delete columns added in code and a side panel
 * that previews and adds new image sources. Loaded and RefreshGrid build the same layout and then
 * hide and size columns by position, so the two must be changed together. Update, preview and add
 * check a source the same way: web-looking strings get an http prefix and are probed with a HEAD
 * request, local paths must exist, and a BitmapImage must be constructible from the result.
 * Deleting a texture also removes its entry from the main window's texture combo box and resets
 * any polygon that used it to the color picker's current color.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using Vector_Functions_3D;
using Microsoft.Win32;
using System.Net;

namespace _3dVectorDrawer
{
    public partial class TextureEditor : Window
    {
        #region Properties
        /// <summary>
        /// Link to the owning main window, set by the opener before the window loads, because
        /// Loaded dereferences it at once; through it the editor reaches the shared registries in
        /// thisW, the ComTextures combo box, the color picker and CurrentTextureId.
        /// </summary>
        public MainWindow thisMainWindow = null;
        #endregion

        public TextureEditor()
        {
            InitializeComponent();

            // Loaded builds the grid columns and Unloaded detaches the collection, so the grid
            // only tracks the shared list while this window is shown.
            this.Loaded += TextureEditor_Loaded;
            this.Unloaded += TextureEditor_Unloaded;




        }

        #region Load/Unload
        private void TextureEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TextureRegistry != null)
                {
                    // Dropping the binding stops the grid from following changes to the main
                    // window's collection after this window is gone; any exception here is
                    // ignored.
                    TextureRegistry.ItemsSource = null;

                }
            }
            catch (Exception)
            {

            }
        }

        private void TextureEditor_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindow thisMW = thisMainWindow;
            // Derived values are recomputed before binding so that the grid's first render shows
            // current data for every texture.
            foreach (TextureRegistry thisT in thisMW.thisW.TextureRegistry)
            {
                thisT.recomputeValues();
            }



            TextureRegistry.ItemsSource = thisMW.thisW.TextureRegistry;
            // A 60-unit row height matches the 60-unit width given to the Image column below, so
            // thumbnails get a square cell.
            TextureRegistry.RowHeight = 60;

            // Define the image hosting template
            FrameworkElementFactory mpPreview = new FrameworkElementFactory(typeof(Image));
            // Each thumbnail binds to the row item's ImageSource, so an item's stored path or URL
            // is what the image cell displays.
            mpPreview.SetBinding(Image.SourceProperty, new System.Windows.Data.Binding("ImageSource"));




            FrameworkElementFactory mpUpdate = new FrameworkElementFactory(typeof(Button));
            // The button label comes from the row item's Update property, so the item supplies its
            // own caption; Delete below does the same with its Delete property.
            mpUpdate.SetBinding(Button.ContentProperty, new System.Windows.Data.Binding("Update"));
            mpUpdate.SetValue(Button.HeightProperty, 20.0);
            mpUpdate.SetValue(Button.VerticalAlignmentProperty, VerticalAlignment.Top);
            FrameworkElementFactory mpDelete = new FrameworkElementFactory(typeof(ToggleButton));
            mpDelete.SetBinding(ToggleButton.ContentProperty, new System.Windows.Data.Binding("Delete"));
            mpDelete.SetValue(Button.HeightProperty, 20.0);
            mpDelete.SetValue(Button.VerticalAlignmentProperty, VerticalAlignment.Top);


            // The handlers are attached on the factory, so every button generated for every row
            // routes to the same method; those methods find their row through the grid's
            // CurrentItem, not through the sender.
            mpUpdate.AddHandler(Button.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => UpdateBtn_Click(o, k)));
            mpDelete.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => DeleteBtn_Click(o, k)));


            DataGridTemplateColumn thisCol = new DataGridTemplateColumn()
            {
                Header = "Image",
                CellTemplate = new DataTemplate() { VisualTree = mpPreview }
            };
            DataGridTemplateColumn thisCol2 = new DataGridTemplateColumn()
            {
                Header = "Update",
                CellTemplate = new DataTemplate() { VisualTree = mpUpdate }
            };
            DataGridTemplateColumn thisCol3 = new DataGridTemplateColumn()
            {
                Header = "Delete",
                CellTemplate = new DataTemplate() { VisualTree = mpDelete }
            };

            // DisplayIndex is set from the column count before adding, so the three new columns
            // appear after the existing ones in the order added; with 6 existing columns they
            // would get 6, 7 and 8.
            thisCol.DisplayIndex = TextureRegistry.Columns.Count;
            thisCol.Width = 60;

            thisCol2.DisplayIndex = TextureRegistry.Columns.Count + 1;
            thisCol3.DisplayIndex = TextureRegistry.Columns.Count + 2;

            TextureRegistry.Columns.Add(thisCol);
            TextureRegistry.Columns.Add(thisCol2);
            TextureRegistry.Columns.Add(thisCol3);


            // Columns are hidden by position, which relies on a fixed column order; if the columns
            // before the template ones change in number or order, these indexes hit different
            // columns, and the grid needs at least nine columns for index 8 to exist.
            TextureRegistry.Columns[0].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[1].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[2].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[4].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[6].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[7].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[8].Visibility = Visibility.Collapsed;

            // Column 3 is made read-only and column 5 takes star width so it fills the space left
            // by the fixed-width columns.
            TextureRegistry.Columns[3].IsReadOnly = true;
            TextureRegistry.Columns[5].Width = new DataGridLength(80, DataGridLengthUnitType.Star);
        }
        #endregion
        #region Data Functions

        public void BindGrid()
        {
        }
        #endregion
        #region UI Button Handlers
        private void SelectBtn_Click3(object sender, RoutedEventArgs e)
        {
            // Starts edit mode on the grid's current cell.
            TextureRegistry.BeginEdit();

        }

        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton thisBtn = (sender as ToggleButton);
            // The texture comes from the grid's current item, so the handler depends on the click
            // having made that row current.
            TextureRegistry thisT = (TextureRegistry.CurrentItem as TextureRegistry);

            // The message tells the user what the rest of this method does: unlink the polygons
            // and restore the default color.
            MessageBoxResult mbr = MessageBox.Show("Are you sure you want to delete Texture Id " + thisT.TextureId + "?" + "\nDeleting the texture will also unlink any faces or polygons\npreviously linked to this texture. They will be reset back to current default color.", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (mbr == MessageBoxResult.Yes)
            {
                MainWindow mw = thisMainWindow;
                // The texture is removed from the shared collection first; the following steps
                // update the things that referred to it.
                mw.thisW.TextureRegistry.Remove(thisT);

                // Dispatcher.Invoke runs synchronously, so the combo box has been updated before
                // the code below runs. The loop keeps the last item whose text equals the texture
                // id, and foundItem stays null if no item matches.
                thisMainWindow.ComTextures.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {

                    ComboBoxItem foundItem = null;
                    foreach (ComboBoxItem testItem in thisMainWindow.ComTextures.Items)
                    {
                        if ((string)testItem.Content == thisT.TextureId.ToString())
                        {
                            foundItem = testItem;
                        }


                    }
                    thisMainWindow.ComTextures.Items.Remove(foundItem);
                }));
                // After a delete the main window's selection goes back to the first combo entry
                // and its current texture id to 0.
                thisMainWindow.ComTextures.SelectedIndex = 0;
                thisMainWindow.CurrentTextureId = 0;


                double[] colorSel = null;
                // Invoke is synchronous here too, so colorSel has been read from the picker before
                // the loop uses it; the array is read as four channels in r, g, b, a order.
                thisMainWindow.pickPolygonColor.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {
                    colorSel = thisMainWindow.pickPolygonColor.getColorRGB();

                }));

                foreach (PolygonRegistry poly in thisMainWindow.thisW.PolygonsRegistry)
                {
                    //Check if any polys are linked to the texture being deleted
                    if (poly.MeshObj.material.map != null)
                    {
                        // Only polygons whose material map has this texture's id are touched.
                        // Their map is cleared and their color set to the picker color, and
                        // SelectedColor is rebuilt from the R, G and B values with alpha fixed at
                        // 255.
                        if (poly.MeshObj.material.map.TextureId == thisT.TextureId)
                        {
                            poly.MeshObj.material.map = null;
                            Vector_Functions_3D.Color defaultColorSel = new Vector_Functions_3D.Color();
                            defaultColorSel.r = colorSel[0];
                            defaultColorSel.g = colorSel[1];
                            defaultColorSel.b = colorSel[2];
                            defaultColorSel.a = colorSel[3];

                            poly.MeshObj.material.color = defaultColorSel;
                            poly.SelectedColor = System.Windows.Media.Color.FromArgb(255, (byte)poly.MeshObj.material.color.R(), (byte)poly.MeshObj.material.color.G(), (byte)poly.MeshObj.material.color.B());
                        }
                    }
                }
                // Rebinding, cancelling any open edit and refreshing makes the grid drop the
                // deleted row.
                TextureRegistry.ItemsSource = mw.thisW.TextureRegistry;
                TextureRegistry.CancelEdit();
                TextureRegistry.Items.Refresh();
            }


        }

        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton thisBtn = (sender as ToggleButton);
            // As in delete, the row is taken from the grid's current item.
            TextureRegistry thisT = (TextureRegistry.CurrentItem as TextureRegistry);
            MessageBoxResult mbr = MessageBox.Show("Are you sure you want to Update Texture Id " + thisT.TextureId + " src image?", "Update Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            MainWindow mw = thisMainWindow;
            // The selected index is captured before the edits below so the grid can scroll back to
            // the same row at the end.
            int tempIndex = TextureRegistry.SelectedIndex;

            if (mbr == MessageBoxResult.Yes)
            {
                // Only the selected cells that belong to this texture's row are kept. The sixth of
                // them is read as the image source, which needs at least six selected cells in
                // that row in column order.
                List<DataGridCellInfo> thisList = TextureRegistry.SelectedCells.Where(c => c.Item == thisT).ToList();
                // The candidate source is the text shown in that cell.
                string imgSrc = ((thisList[5].Column.GetCellContent(thisList[5].Item)) as TextBlock).Text;
                if (imgSrc.Trim() == "")
                {
                    MessageBoxResult testMB = MessageBox.Show("Please select a valid image", "Unable to Generate Preview", MessageBoxButton.OK, MessageBoxImage.Information);

                }
                else
                {
                    if (imgSrc.StartsWith("www.") || imgSrc.StartsWith("WWW.") || imgSrc.StartsWith("http://") || imgSrc.StartsWith("HTTP://") || imgSrc.StartsWith("https://") || imgSrc.StartsWith("HTTPS://") || !IsLocalPath(imgSrc))
                    {
                        string url = imgSrc;
                        HttpWebResponse response = null;

                        try
                        {
                            if (url.Length > 7)
                            {
                                if (!url.ToLower().StartsWith("http://") && !url.ToLower().StartsWith("https://"))
                                {
                                    url = "http://" + url;
                                }
                            }
                            var request = (HttpWebRequest)WebRequest.Create(url);
                            // HEAD asks only for headers, so the existence check does not download
                            // the image; HttpWebRequest.GetResponse throws WebException on
                            // connection failures and error status codes, which lands in the catch
                            // below.
                            request.Method = "HEAD";
                            response = (HttpWebResponse)request.GetResponse();


                            // The brush is built only to check that a BitmapImage can be made from
                            // the URL; it is not kept.
                            ImageBrush brush = new ImageBrush(new BitmapImage(new Uri(url)));

                            // From here the normalized URL, with its added scheme, is what gets
                            // stored.
                            imgSrc = url;
                        }
                        catch (WebException WebEx)
                        {
                            MessageBoxResult testMB = MessageBox.Show("Cannot find image at url: " + imgSrc, "Unable to Update Image", MessageBoxButton.OK, MessageBoxImage.Information);

                            return;
                        }
                        finally
                        {
                            // Closing the response in finally releases the connection on both the
                            // success and the failure path.
                            if (response != null)
                                response.Close();
                        }
                    }
                    else
                    {
                        // Local sources must name an existing file before any image is built from
                        // them.
                        if (!File.Exists(imgSrc))
                        {
                            MessageBoxResult testMB = MessageBox.Show("Cannot find image at local folder: " + imgSrc, "Unable to Update Image", MessageBoxButton.OK, MessageBoxImage.Information);

                            return;
                        }
                        else
                        {
                            try
                            {
                                // As in the remote branch, the brush only checks that the file
                                // loads as a BitmapImage; any exception cancels the update.
                                ImageBrush brush = new ImageBrush(new BitmapImage(new Uri(imgSrc)));
                                brush.Stretch = Stretch.Fill;

                            }
                            catch (Exception brushEx)
                            {
                                MessageBoxResult testMB = MessageBox.Show("Cannot find image at url: " + imgSrc, "Unable to Update Image", MessageBoxButton.OK, MessageBoxImage.Information);
                                return;
                            }
                        }
                    }

                    // The new source is written back and the texture's derived values recomputed
                    // before the grid is rebound.
                    thisT.ImageSource = imgSrc;
                    thisT.recomputeValues();
                    TextureRegistry.ItemsSource = mw.thisW.TextureRegistry;
                    // Committing and then cancelling ends whatever edit state the grid is in after
                    // the row changed.
                    TextureRegistry.CommitEdit();
                    TextureRegistry.CancelEdit();
                    // Scrolls back to the row at the index captured before the update.
                    TextureRegistry.ScrollIntoView(TextureRegistry.Items[tempIndex]);
                }
            }


        }
        private void PreviewBtn_Click(object sender, RoutedEventArgs e)
        {
            TextureImagePreview testPreview = new TextureImagePreview();
            // The preview window gets this editor through its thisMainWindow field; unlike a click
            // on an image cell, no image path is passed.
            testPreview.thisMainWindow = this;
            testPreview.Show();
        }
        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private void RefreshGrid_Click(object sender, RoutedEventArgs e)
        {
            // Source, items and every column are cleared before rebuilding, so the template
            // columns are not added a second time and the position-based hiding below lines up the
            // same way as in Loaded.
            TextureRegistry.ItemsSource = null;
            TextureRegistry.Items.Clear();
            TextureRegistry.Columns.Clear();
            MainWindow thisMW = thisMainWindow;
            foreach (TextureRegistry thisT in thisMW.thisW.TextureRegistry)
            {
                thisT.recomputeValues();
            }



            TextureRegistry.ItemsSource = thisMW.thisW.TextureRegistry;
            TextureRegistry.RowHeight = 60;

            // Define the image hosting template
            FrameworkElementFactory mpPreview = new FrameworkElementFactory(typeof(Image));
            mpPreview.SetBinding(Image.SourceProperty, new System.Windows.Data.Binding("ImageSource"));




            FrameworkElementFactory mpUpdate = new FrameworkElementFactory(typeof(Button));
            mpUpdate.SetBinding(Button.ContentProperty, new System.Windows.Data.Binding("Update"));
            mpUpdate.SetValue(Button.HeightProperty, 20.0);
            mpUpdate.SetValue(Button.VerticalAlignmentProperty, VerticalAlignment.Top);
            FrameworkElementFactory mpDelete = new FrameworkElementFactory(typeof(ToggleButton));
            mpDelete.SetBinding(ToggleButton.ContentProperty, new System.Windows.Data.Binding("Delete"));
            mpDelete.SetValue(Button.HeightProperty, 20.0);
            mpDelete.SetValue(Button.VerticalAlignmentProperty, VerticalAlignment.Top);


            mpUpdate.AddHandler(Button.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => UpdateBtn_Click(o, k)));
            mpDelete.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => DeleteBtn_Click(o, k)));


            DataGridTemplateColumn thisCol = new DataGridTemplateColumn()
            {
                Header = "Image",
                CellTemplate = new DataTemplate() { VisualTree = mpPreview }
            };
            DataGridTemplateColumn thisCol2 = new DataGridTemplateColumn()
            {
                Header = "Update",
                CellTemplate = new DataTemplate() { VisualTree = mpUpdate }
            };
            DataGridTemplateColumn thisCol3 = new DataGridTemplateColumn()
            {
                Header = "Delete",
                CellTemplate = new DataTemplate() { VisualTree = mpDelete }
            };

            thisCol.DisplayIndex = TextureRegistry.Columns.Count;
            thisCol.Width = 60;

            thisCol2.DisplayIndex = TextureRegistry.Columns.Count + 1;
            thisCol3.DisplayIndex = TextureRegistry.Columns.Count + 2;

            TextureRegistry.Columns.Add(thisCol);
            TextureRegistry.Columns.Add(thisCol2);
            TextureRegistry.Columns.Add(thisCol3);


            TextureRegistry.Columns[0].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[1].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[2].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[4].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[6].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[7].Visibility = Visibility.Collapsed;
            TextureRegistry.Columns[8].Visibility = Visibility.Collapsed;

            TextureRegistry.Columns[3].IsReadOnly = true;
            TextureRegistry.Columns[5].Width = new DataGridLength(80, DataGridLengthUnitType.Star);
        }
        private void txt_preview_Click(object sender, RoutedEventArgs e)
        {
            // Previews whatever source is typed in the text box, using the same remote/local test
            // as Update.
            string imgSrc = txt_img_src.Text;
            if (imgSrc.Trim() == "")
            {
                MessageBoxResult testMB = MessageBox.Show("Please select a valid image", "Unable to Generate Preview", MessageBoxButton.OK, MessageBoxImage.Information);

            }
            else
            {
                // Same prefixes as in UpdateBtn_Click, only listed in a different order.
                if (imgSrc.StartsWith("www.") || imgSrc.StartsWith("WWW.") || imgSrc.StartsWith("http://") || imgSrc.StartsWith("HTTPS://") || imgSrc.StartsWith("https://") || imgSrc.StartsWith("HTTP://") || !IsLocalPath(imgSrc))
                {
                    string url = imgSrc;
                    HttpWebResponse response = null;

                    try
                    {
                        if (url.Length > 7)
                        {
                            if (!url.ToLower().StartsWith("http://") && !url.ToLower().StartsWith("https://"))
                            {
                                url = "http://" + url;
                            }
                        }
                        var request = (HttpWebRequest)WebRequest.Create(url);
                        request.Method = "HEAD";
                        response = (HttpWebResponse)request.GetResponse();

                        // The old preview image is removed and the field replaced by a new Image;
                        // because the field now points at the new control, the next preview
                        // removes this one.
                        grd_preview.Children.Remove(img_preview);
                        img_preview = new Image();
                        img_preview.Source = null;
                        // The thumbnail is capped at 60 by 60, the same size as the grid's image
                        // cells.
                        img_preview.MaxWidth = 60;
                        img_preview.MaxHeight = 60;
                        BitmapImage bitImg1 = new BitmapImage(new Uri(url));

                        img_preview.Source = bitImg1;

                        grd_preview.Children.Add(img_preview);

                        imgSrc = url;

                    }
                    catch (WebException WebEx)
                    {
                        // The message shows the URL after the http prefix was added, not the typed
                        // text.
                        MessageBoxResult testMB = MessageBox.Show("Cannot find image at url: " + url, "Unable to Generate Preview", MessageBoxButton.OK, MessageBoxImage.Information);

                        return;
                    }
                    catch (Exception Ex)
                    {
                        MessageBoxResult testMB = MessageBox.Show("Cannot find image at url: " + url, "Unable to Generate Preview", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;

                    }
                    finally
                    {
                        if (response != null)
                            response.Close();
                    }
                }
                else
                {
                    // A missing local file only shows a message; nothing follows in the method, so
                    // no return is needed.
                    if (!File.Exists(imgSrc))
                    {
                        MessageBoxResult testMB = MessageBox.Show("Cannot find image at local folder: " + imgSrc, "Unable to Generate Preview", MessageBoxButton.OK, MessageBoxImage.Information);

                    }
                    else
                    {
                        try
                        {

                            grd_preview.Children.Remove(img_preview);
                            img_preview = new Image();
                            img_preview.Source = null;
                            img_preview.MaxWidth = 60;
                            img_preview.MaxHeight = 60;
                            BitmapImage bitImg1 = new BitmapImage(new Uri(imgSrc));

                            img_preview.Source = bitImg1;

                            grd_preview.Children.Add(img_preview);

                        }
                        catch (Exception Ex)
                        {
                            MessageBoxResult testMB = MessageBox.Show("Cannot find image at url: " + imgSrc, "Unable to Generate Preview", MessageBoxButton.OK, MessageBoxImage.Information);

                        }
                    }
                }

            }

        }
        private void btn_browse_local_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            // The first filter entry accepts all five image extensions together; the others narrow
            // to one type.
            fileDialog.Filter = "Files|*.gif;*.jpg;*.jpeg;*.png;*.bmp|GIF Files (*.gif)|*.gif|JPG Files (*.jpg)|*.jpg|JPEG Files (*.jpeg)|*.jpeg|PNG Files (*.png)|*.png|BMP Files (*.bmp)|*.bmp";
            bool? dialogFlag = fileDialog.ShowDialog();
            string imgSrc = "";
            if (dialogFlag == true)
            {
                // Only a confirmed dialog changes the text box; cancelling leaves the previous
                // source in place.
                imgSrc = fileDialog.FileName;
                txt_img_src.Text = imgSrc;
            }
        }

        private void btn_add_texture_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mw = thisMainWindow;
            // Adding runs the same checks and preview as txt_preview_Click, but every failure
            // returns before the registry is touched.
            string imgSrc = txt_img_src.Text;
            if (imgSrc.Trim() == "")
            {
                MessageBoxResult testMB = MessageBox.Show("Please select a valid image", "Unable to Generate Preview", MessageBoxButton.OK, MessageBoxImage.Information);

            }
            else
            {
                if (imgSrc.StartsWith("www.") || imgSrc.StartsWith("WWW.") || imgSrc.StartsWith("http://") || imgSrc.StartsWith("HTTPS://") || imgSrc.StartsWith("https://") || imgSrc.StartsWith("HTTP://") || !IsLocalPath(imgSrc))
                {
                    string url = imgSrc;
                    HttpWebResponse response = null;

                    try
                    {
                        if (url.Length > 7)
                        {
                            if (!url.ToLower().StartsWith("http://") && !url.ToLower().StartsWith("https://"))
                            {
                                url = "http://" + url;
                            }
                        }
                        var request = (HttpWebRequest)WebRequest.Create(url);
                        request.Method = "HEAD";
                        response = (HttpWebResponse)request.GetResponse();

                        grd_preview.Children.Remove(img_preview);
                        img_preview = new Image();
                        img_preview.Source = null;
                        img_preview.MaxWidth = 60;
                        img_preview.MaxHeight = 60;
                        BitmapImage bitImg1 = new BitmapImage(new Uri(url));

                        img_preview.Source = bitImg1;

                        grd_preview.Children.Add(img_preview);

                        imgSrc = url;

                    }
                    catch (WebException WebEx)
                    {
                        MessageBoxResult testMB = MessageBox.Show("Cannot find image at url: " + url, "Unable to Generate Preview", MessageBoxButton.OK, MessageBoxImage.Information);

                        return;
                    }
                    catch (Exception Ex)
                    {
                        MessageBoxResult testMB = MessageBox.Show("Cannot find image at url: " + url, "Unable to Add Image", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;

                    }
                    finally
                    {
                        if (response != null)
                            response.Close();
                    }
                }
                else
                {
                    if (!File.Exists(imgSrc))
                    {
                        MessageBoxResult testMB = MessageBox.Show("Cannot find image at local folder: " + imgSrc, "Unable to Generate Preview", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;

                    }
                    else
                    {
                        try
                        {

                            grd_preview.Children.Remove(img_preview);
                            img_preview = new Image();
                            img_preview.Source = null;
                            img_preview.MaxWidth = 60;
                            img_preview.MaxHeight = 60;
                            BitmapImage bitImg1 = new BitmapImage(new Uri(imgSrc));

                            img_preview.Source = bitImg1;

                            grd_preview.Children.Add(img_preview);

                        }
                        catch (Exception Ex)
                        {
                            MessageBoxResult testMB = MessageBox.Show("Cannot find image at url: " + imgSrc, "Unable to Generate Preview", MessageBoxButton.OK, MessageBoxImage.Information);
                            return;
                        }
                    }
                }
                // The new texture is built from the checked source, a normalized URL for web
                // sources, and the main window's TempPolySides value.
                mw.thisW.TextureRegistry.Add(new TextureRegistry(imgSrc, thisMainWindow.thisW.TempPolySides));

                mw.ComTextures.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate ()
                {

                    ComboBoxItem thisComItem = new ComboBoxItem();


                    // The combo entry is labelled with the highest TextureId in the registry, e.g.
                    // "5" for ids 1, 2 and 5, which assumes the new texture got the largest id;
                    // the list cannot be empty right after Add.
                    thisComItem.Content = mw.thisW.TextureRegistry.OrderByDescending(u => u.TextureId).FirstOrDefault().TextureId.ToString();

                    mw.ComTextures.Items.Add(thisComItem);

                }));
                // Rebinding and refreshing shows the new row in the grid.
                TextureRegistry.ItemsSource = mw.thisW.TextureRegistry;
                TextureRegistry.Items.Refresh();
            }
        }

        private void TextureRegistry_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Starting from the element actually clicked, the loop walks up the visual tree until
            // it reaches a cell or a column header.
            DependencyObject dep = (DependencyObject)e.OriginalSource;

            // iteratively traverse the visual tree
            while ((dep != null) &&
                    !(dep is DataGridCell) &&
                    !(dep is DataGridColumnHeader))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }

            if (dep == null)
                return;

            // A click on a column header does nothing here.
            if (dep is DataGridColumnHeader)
            {

                return;
            }

            if (dep is DataGridCell)
            {
                DataGridCell cell = dep as DataGridCell;
                DataGridTemplateColumn col = cell.Column as DataGridTemplateColumn;

                if (col != null)
                {
                    // The Image column is matched by its header text, so renaming that header in
                    // Loaded or RefreshGrid disables this preview.
                    if (col.Header.ToString() == "Image")
                    {
                        // The walk continues from the cell up to its row to get the texture bound
                        // to it.
                        while ((dep != null) &&
                            !(dep is DataGridRow))
                        {
                            dep = VisualTreeHelper.GetParent(dep);
                        }
                        if (dep == null)
                            return;

                        DataGridRow row = dep as DataGridRow;
                        TextureRegistry objSelected = (row.Item as TextureRegistry);
                        TextureImagePreview testPreview = new TextureImagePreview();
                        // Unlike PreviewBtn_Click, this preview receives the clicked row's image
                        // source before it is shown.
                        testPreview.thisMainWindow = this;
                        testPreview.imgSrc = objSelected.ImageSource;
                        testPreview.Show();

                    }
                }
            }
        }
        #endregion

        public bool IsLocalPath(string p)
        {
            try
            {
                // Sources starting with "http:" or "https:" followed by a single backslash count
                // as remote.
                if (p.ToLower().StartsWith("http:\\") || p.ToLower().StartsWith("https:\\"))
                {
                    return false;
                }
                return new Uri(p).IsFile;
            }
            catch (Exception)
            {
                return true;
            }
        }
    }
}
