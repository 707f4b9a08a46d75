/*
 * A window that lists the text labels of the main window's 3D scene in a data grid and lets the
 * user select, recolour, move, relabel, change the overlay of, or delete each one. Each text is a
 * TextRegistry row bound from thisMainWindow.thisW.TextsRegistry. Loading the window or rebuilding
 * the grid first recomputes every row from the axis position and current height, then binds the
 * list and appends five template columns holding the buttons, colour picker and overlay combo box.
 * A mouse press anywhere in the window rebuilds the grid when the registry's count differs from
 * itemCount or the main window's IsDirtyT flag is set. Update and Delete write straight to the
 * row's mesh and to the scene, so thisMainWindow must be assigned before the window loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Vector_Functions_3D;
using System.Windows.Documents;
using _3dVectorDrawer.UserControls;
using Color = System.Windows.Media.Color;
using System.Windows.Media;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for TextEditor.xaml
    /// </summary>
    public partial class TextEditor : Window
    {
        /// <summary>
        /// Plain backing fields for the four public canvas properties below; their setters store
        /// the value with no checks.
        /// </summary>
        private int m_CanvasWidth = 0;
        private int m_CanvasHeight = 0;
        private string m_CanvasBackgroundColor = "";
        private string m_CanvasAxisColor = "";

        public int CanvasWidth
        {
            get { return m_CanvasWidth; }
            set { m_CanvasWidth = value; }
        }

        public int CanvasHeight
        {
            get { return m_CanvasHeight; }
            set { m_CanvasHeight = value; }
        }

        public string CanvasBackgroundColor
        {
            get { return m_CanvasBackgroundColor; }
            set { m_CanvasBackgroundColor = value; }
        }

        public string CanvasAxisColor
        {
            get { return m_CanvasAxisColor; }
            set { m_CanvasAxisColor = value; }
        }
        /// <summary>
        /// Owner window whose thisW holds the text registry, scene, axis and current height; every
        /// handler except the constructor dereferences it.
        /// </summary>
        public MainWindow thisMainWindow = null;

        /// <summary>
        /// Shared by every editor instance because it is static; each added row takes its value and
        /// decrements it, so the first added row gets id -1, the next -2, and so on.
        /// </summary>
        public static int THREE_TextRegistryCount = -1;

        /// <summary>
        /// Number of grid items at the last bind, compared against the registry count on each mouse
        /// press to detect changes made from the main window.
        /// </summary>
        int itemCount = 0;
        // Add or Delete Text
        public List<TextRegistry> theseTAdds = new List<TextRegistry>();
        /// <summary>
        /// Layout and handler wiring only; the grid is bound later in TextEditor_Loaded, once
        /// thisMainWindow has been set.
        /// </summary>
        public TextEditor()
        {
            MainWindow mw = thisMainWindow;
            InitializeComponent();
            this.Loaded += TextEditor_Loaded;
            this.Unloaded += TextEditor_Unloaded;
            this.PreviewMouseDown += TextRegistry_PreviewMouseDown;
        }

        /// <summary>
        /// Clearing ItemsSource detaches the grid from the main window's registry when this window
        /// closes.
        /// </summary>
        private void TextEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TextRegistry != null)
                {
                    TextRegistry.ItemsSource = null;
                }
            }
            catch (Exception)
            {
                // cell may have just been removed due to an Add/Subtract in Main Window
            }
        }

        /// <summary>
        /// Before binding, each row refreshes its own values from the axis position and current
        /// height, so the grid shows values for the scene as it stands now.
        /// </summary>
        private void TextEditor_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindow mw = thisMainWindow;
            foreach (TextRegistry tr in mw.thisW.TextsRegistry)
            {
                tr.recomputeValues(mw.thisW.Axis_master.position, mw.thisW.height_curr);
            }

            TextRegistry.ItemsSource = mw.thisW.TextsRegistry;
            itemCount = TextRegistry.Items.Count;

            // Overlay combo box per row: its items, display and value paths and selected value all
            // come from the row, through OverlayTextList, OverlayName, OverlayId and
            // OverlaySelected.
            FrameworkElementFactory comboBoxOverlays = new FrameworkElementFactory(typeof(ComboBox));
            comboBoxOverlays.SetBinding(ComboBox.ItemsSourceProperty, new Binding("OverlayTextList"));
            comboBoxOverlays.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("OverlayName"));
            comboBoxOverlays.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("OverlayId"));
            comboBoxOverlays.SetBinding(ComboBox.SelectedValueProperty, new Binding("OverlaySelected"));
            comboBoxOverlays.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler((object o, SelectionChangedEventArgs k) => ConfigureComboBoxOverlayText_SelectionChanged(o, k)));

            // Toggle button whose caption is bound to the row's Selection text; SelectBtn_Click
            // switches it between "Select" and "Selected".
            FrameworkElementFactory selectBtn = new FrameworkElementFactory(typeof(ToggleButton));
            selectBtn.SetBinding(ToggleButton.ContentProperty, new Binding("Selection"));
            selectBtn.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Checked"));
            selectBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click(o, k)));

            FrameworkElementFactory updateBtn = new FrameworkElementFactory(typeof(System.Windows.Controls.Button));
            updateBtn.SetValue(System.Windows.Controls.ContentControl.ContentProperty, "Update");
            updateBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => UpdateBtn_Click(o, k)));

            FrameworkElementFactory deleteBtn = new FrameworkElementFactory(typeof(System.Windows.Controls.Button));
            deleteBtn.SetValue(System.Windows.Controls.ContentControl.ContentProperty, "Delete");
            deleteBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => DeleteBtn_Click(o, k)));

            // Colour picker cell: losing focus copies its colour into the current row, and a click
            // puts the grid into edit mode.
            FrameworkElementFactory colorBtn = new FrameworkElementFactory(typeof(UserControls.ColorPicker3DVD));
            colorBtn.SetBinding(ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            colorBtn.AddHandler(System.Windows.Controls.Button.LostFocusEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click2(o, k)));
            colorBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click3(o, k)));

            var hideComboBox1 = new DataGridTemplateColumn { Header = "Overlay  ", CellTemplate = new DataTemplate { VisualTree = comboBoxOverlays } };
            var hideComboBox2 = new DataGridTemplateColumn { Header = "Select / Indentify", CellTemplate = new DataTemplate { VisualTree = selectBtn } };
            var hideComboBoxUpdate = new DataGridTemplateColumn { Header = "Update", CellTemplate = new DataTemplate { VisualTree = updateBtn } };
            var hideComboBoxColor = new DataGridTemplateColumn { Header = "Color", CellTemplate = new DataTemplate { VisualTree = colorBtn } };
            var hideComboBoxDelete = new DataGridTemplateColumn { Header = "Delete", CellTemplate = new DataTemplate { VisualTree = deleteBtn } };

            // DisplayIndex sets where a column appears on screen, not its index in Columns; the
            // numeric indexes further down still refer to positions in the Columns collection.
            hideComboBox2.DisplayIndex = 31; // Select / Indentify btn
            hideComboBoxUpdate.DisplayIndex = 32; // Update btn
            hideComboBoxColor.DisplayIndex = 22; // Color picker
            hideComboBoxDelete.DisplayIndex = 34; // Delete btn
            hideComboBox1.DisplayIndex = 26; // Overlay ComboBox
            hideComboBoxColor.Width = new DataGridLength(50, DataGridLengthUnitType.Pixel);

            // The five template columns are appended after the columns the grid already holds, so
            // they take the next positions in Columns.
            TextRegistry.Columns.Add(hideComboBox1);
            TextRegistry.Columns.Add(hideComboBox2);
            TextRegistry.Columns.Add(hideComboBoxUpdate);
            TextRegistry.Columns.Add(hideComboBoxColor);
            TextRegistry.Columns.Add(hideComboBoxDelete);

            // These indexes are positions in Columns; any change to the row type's properties or
            // to the Add calls above shifts which column each line hides, locks or widens.
            TextRegistry.Columns[0].Visibility = Visibility.Hidden;
            TextRegistry.Columns[1].IsReadOnly = true;
            TextRegistry.Columns[4].Visibility = Visibility.Hidden;
            TextRegistry.Columns[5].Visibility = Visibility.Hidden;
            TextRegistry.Columns[6].Visibility = Visibility.Hidden;
            TextRegistry.Columns[7].Visibility = Visibility.Hidden;
            TextRegistry.Columns[8].Visibility = Visibility.Hidden;
            TextRegistry.Columns[9].Visibility = Visibility.Hidden;
            TextRegistry.Columns[10].Visibility = Visibility.Hidden;
            TextRegistry.Columns[11].Visibility = Visibility.Hidden;
            TextRegistry.Columns[12].Visibility = Visibility.Hidden;
            TextRegistry.Columns[13].Visibility = Visibility.Hidden;
            TextRegistry.Columns[14].Visibility = Visibility.Hidden;
            TextRegistry.Columns[15].Visibility = Visibility.Hidden;
            TextRegistry.Columns[16].Visibility = Visibility.Hidden;
            TextRegistry.Columns[17].Visibility = Visibility.Hidden;
            TextRegistry.Columns[18].Visibility = Visibility.Hidden;
            TextRegistry.Columns[19].Visibility = Visibility.Hidden;
            TextRegistry.Columns[20].Visibility = Visibility.Hidden;
            TextRegistry.Columns[21].Visibility = Visibility.Hidden;
            TextRegistry.Columns[22].Visibility = Visibility.Hidden;
            TextRegistry.Columns[23].Visibility = Visibility.Hidden;
            TextRegistry.Columns[24].Visibility = Visibility.Hidden;
            TextRegistry.Columns[25].Visibility = Visibility.Hidden;
            TextRegistry.Columns[26].Width = new DataGridLength(140, DataGridLengthUnitType.Pixel);
        }

        /// <summary>
        /// Runs on every mouse press in the window, ahead of the grid's own handling, so a change
        /// made in the main window is picked up before the user acts on a stale row.
        /// </summary>
        private void TextRegistry_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MainWindow mw = thisMainWindow;
                if (TextRegistry != null)
                {
                    // Rebuild when the item count changed or the main window flagged the texts as
                    // dirty; after the rebuild the flag is cleared and itemCount is reset so the
                    // next press does nothing until something changes again.
                    if (mw.thisW.TextsRegistry.Count != itemCount || mw.IsDirtyT) // Update Grid
                    {
                        RefreshGrid_Click(new object(), new RoutedEventArgs());
                        mw.IsDirtyT = false;

                        // SelectedIndex is -1 when no row is selected, in which case nothing is
                        // scrolled.
                        if (TextRegistry.SelectedIndex > -1)
                            TextRegistry.ScrollIntoView(TextRegistry.Items[TextRegistry.SelectedIndex]);

                        itemCount = TextRegistry.Items.Count;
                    }
                }
            }
            catch (Exception)
            {
                // cell may have just been removed due to an Add/Subtract in Main Window
                itemCount = TextRegistry.Items.Count;
            }
        }

        public void BindGrid()
        {
        }

        /// <summary>
        /// Caption text decides the action: "Select" marks the row's material as selected and
        /// "Selected" clears it; any other caption leaves the material unchanged. The row comes
        /// from the button's DataContext, not from the grid's current item.
        /// </summary>
        private void SelectBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton _sender = e.Source as System.Windows.Controls.Primitives.ToggleButton;
            if (_sender.Content.ToString() == "Select")
            {
                _sender.Content = "Selected";
                // The row is taken from the clicked button's own row.
                TextRegistry currT = _sender.DataContext as TextRegistry;
 
                MeshBasicMaterial material = currT.MeshObj.material as MeshBasicMaterial;
                material.isSelected = true; // Now select this text
            }
            else if (_sender.Content.ToString() == "Selected")
            {
                _sender.Content = "Select";
                TextRegistry currT = _sender.DataContext as TextRegistry;
              
                MeshBasicMaterial material = currT.MeshObj.material as MeshBasicMaterial;
                material.isSelected = false; // Now deselect this text
            }
            // Ending any pending edit before Items.Refresh matters, because the grid does not
            // allow a refresh while a row is being edited; the clicked row is then scrolled back
            // into view.
            TextRegistry.CancelEdit();
            TextRegistry.Items.Refresh();
            TextRegistry.ScrollIntoView(_sender.DataContext);
        }

        /// <summary>
        /// Raised when the colour picker loses focus; the colour is written to the grid's
        /// CurrentItem, which is the row being edited after SelectBtn_Click3.
        /// </summary>
        private void SelectBtn_Click2(object sender, RoutedEventArgs e)
        {
            ColorPicker3DVD win = (ColorPicker3DVD)sender;
           
            //  record color change here
            TextRegistry currT = TextRegistry.CurrentItem as TextRegistry;

            currT.SelectedColor = win.getWindowsMediaColor();
        }
        /// <summary>
        /// Putting the grid into edit mode on a click in the colour picker makes the row current,
        /// which SelectBtn_Click2 and UpdateBtn_Click read through CurrentItem.
        /// </summary>
        private void SelectBtn_Click3(object sender, RoutedEventArgs e)
        {
            TextRegistry.BeginEdit(); // go into edit mode
        }
        /// <summary>
        /// The text to delete is the grid's CurrentItem; when the user answers No, nothing changes.
        /// </summary>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton _sender = sender as System.Windows.Controls.Primitives.ToggleButton;
            TextRegistry currT = TextRegistry.CurrentItem as TextRegistry;

            MessageBoxResult res = MessageBox.Show("Are you sure you want to delete Text Id " + currT.TextId + "?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (res == MessageBoxResult.Yes)
            {                
                MainWindow mw = this.thisMainWindow;
                // The row is removed from the registry list and its mesh from the scene, so the
                // text disappears from both the grid and the 3D view.
                mw.thisW.TextsRegistry.Remove(currT);
                mw.thisW.scene.remove(currT.MeshObj);

                // ensure default lines.
                mw.thisW.DeleteACLine();

                // Rebinding, ending the edit and refreshing bring the grid in line with the
                // shortened list; setting itemCount afterwards stops the next mouse press from
                // rebuilding the grid again.
                TextRegistry.ItemsSource = mw.thisW.TextsRegistry;
                TextRegistry.CancelEdit(); // prevent exception crash due to grid binding that will do a value conversion
                TextRegistry.Items.Refresh();
                itemCount = TextRegistry.Items.Count;
            }
        }
        /// <summary>
        /// Reads every edited value straight from the current row's cells, writes colour and
        /// overlay to the mesh at once, then validates position, size and group before moving the
        /// mesh and writing the material's text settings.
        /// </summary>
        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton _sender = sender as System.Windows.Controls.Primitives.ToggleButton;
            TextRegistry currT = TextRegistry.CurrentItem as TextRegistry;
            MessageBoxResult res = MessageBox.Show("Are you sure you want to Update Text Id " + currT.TextId + " ?", "Add Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            MainWindow mw = this.thisMainWindow;
            // Row index kept so the same row can be scrolled back into view after the edit is
            // committed.
            int rindex = TextRegistry.SelectedIndex;
            if (res == MessageBoxResult.Yes)
            {
                // update grid row
                List<DataGridCellInfo> selectedcells = TextRegistry.SelectedCells.Where(c => c.Item == currT).ToList();

                //Color
                ContentPresenter myColorPicker = selectedcells[22].Column.GetCellContent(selectedcells[22].Item) as ContentPresenter;
                // selectedcells holds the cells of the current row in grid order, and each value
                // below is found by a fixed position in that list (22 colour, 27 overlay, 28
                // label, 29 to 31 X, Y and Z, 3 size, 2 group), so any change to the column layout
                // moves them. Each template cell is a ContentPresenter whose first visual child is
                // the control built from the column's factory.
                ColorPicker3DVD c3dvd = VisualTreeHelper.GetChild(myColorPicker, 0) as ColorPicker3DVD;
                // The picker returns four components, read in the order r, g, b, a.
                double[] cRGB = c3dvd.getColorRGB();

                Vector_Functions_3D.Color newMSColor = new Vector_Functions_3D.Color();
                newMSColor.r = cRGB[0]; newMSColor.g = cRGB[1]; newMSColor.b = cRGB[2]; newMSColor.a = cRGB[3];
                // The grid colour takes its alpha as 255 whatever cRGB[3] holds; the a component
                // only reaches the mesh colour set on the next line.
                currT.SelectedColor = Color.FromArgb((byte)255, (byte)newMSColor.R(), (byte)newMSColor.G(), (byte)newMSColor.B());
                currT.MeshObj.material.color = newMSColor;

                //Overlay
                ContentPresenter myOverlay = selectedcells[27].Column.GetCellContent(selectedcells[27].Item) as ContentPresenter;
                ComboBox myCB = VisualTreeHelper.GetChild(myOverlay, 0) as ComboBox;
                TextRegistry.OverlayTextClass myCurrentItemOverlay = (TextRegistry.OverlayTextClass)myCB.SelectedItem;
                bool BoolOverlay = false;
                // An overlay id of 1 turns the overlay on; every other id turns it off.
                if (myCurrentItemOverlay.OverlayId == 1)
                    BoolOverlay = true;
                currT.MeshObj.material.overlay = BoolOverlay;

                // Text X1
                string X11 = "";
                // A cell being edited holds a TextBox, while a cell that is only displayed holds a
                // TextBlock, so both are checked to read the current text.
                if (selectedcells[29].Column.GetCellContent(selectedcells[29].Item).GetType() == typeof(TextBox))
                    X11 = (selectedcells[29].Column.GetCellContent(selectedcells[29].Item) as TextBox).Text;
                else
                    X11 = (selectedcells[29].Column.GetCellContent(selectedcells[29].Item) as TextBlock).Text;

                // Text Y1
                string Y11 = "";
                if (selectedcells[30].Column.GetCellContent(selectedcells[30].Item).GetType() == typeof(TextBox))
                    Y11 = (selectedcells[30].Column.GetCellContent(selectedcells[30].Item) as TextBox).Text;
                else
                    Y11 = (selectedcells[30].Column.GetCellContent(selectedcells[30].Item) as TextBlock).Text;

                // Z1                    
                string Z11 = "";
                if (selectedcells[31].Column.GetCellContent(selectedcells[31].Item).GetType() == typeof(TextBox))
                    Z11 = (selectedcells[31].Column.GetCellContent(selectedcells[31].Item) as TextBox).Text;
                else
                    Z11 = (selectedcells[31].Column.GetCellContent(selectedcells[31].Item) as TextBlock).Text;

                // size
                string fs1 = "";
                if (selectedcells[3].Column.GetCellContent(selectedcells[3].Item).GetType() == typeof(TextBox))
                    fs1 = (selectedcells[3].Column.GetCellContent(selectedcells[3].Item) as TextBox).Text;
                else
                    fs1 = (selectedcells[3].Column.GetCellContent(selectedcells[3].Item) as TextBlock).Text;

                // gid
                string gid1 = "";
                if (selectedcells[2].Column.GetCellContent(selectedcells[2].Item).GetType() == typeof(TextBox))
                    gid1 = (selectedcells[2].Column.GetCellContent(selectedcells[2].Item) as TextBox).Text;
                else
                    gid1 = (selectedcells[2].Column.GetCellContent(selectedcells[2].Item) as TextBlock).Text;

                // value of the label
                string label1 = "";
                if (selectedcells[28].Column.GetCellContent(selectedcells[28].Item).GetType() == typeof(TextBox))
                    label1 = (selectedcells[28].Column.GetCellContent(selectedcells[28].Item) as TextBox).Text;
                else
                    label1 = (selectedcells[28].Column.GetCellContent(selectedcells[28].Item) as TextBlock).Text;

                // All five values must parse as double, the group id as a whole number, before
                // anything below writes position, size, label or group. Colour and overlay were
                // already written to the mesh above, so a rejected value leaves those two changes
                // in place.
                Tuple<string /*Field*/, string /*Value*/>[] fields =
                {
                    new Tuple<string, string>("X1", X11),
                    new Tuple<string, string>("Y1", Y11),
                    new Tuple<string, string>("Z1", Z11),
                    new Tuple<string, string>("Size", fs1),
                    new Tuple<string, string>("GroupId", gid1),
                };

                // Fields are checked in the order X1, Y1, Z1, Size, GroupId and only the first bad
                // one is reported. For example a GroupId of "3" passes both checks, while "3.5"
                // passes the double check, fails the whole-number check and stops the update.
                foreach (Tuple<string, string> el in fields)
                {
                    double e1 = 0;
                    int g1 = 0;
                    bool p1 = Double.TryParse(el.Item2, out e1);
                    if (!p1 || (el.Item1 == "GroupId" && !Int32.TryParse(el.Item2, out g1)))
                    {
                        MessageBoxResult x = MessageBox.Show("The value of " + el.Item2 + " is not valid for Field " + el.Item1 + "\nPlease correct error and try it again.",
                                "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);

                        // Returning here skips position, size, label and group, and also skips the
                        // commit and scroll at the end, so the grid stays in edit mode.
                        return;
                    }
                }

                // Ready to update position 
                double PosX1 = Convert.ToDouble(fields[0].Item2);
                double PosY1 = Convert.ToDouble(fields[1].Item2);
                double PosZ1 = Convert.ToDouble(fields[2].Item2);
                // copy values 
                double pos1x = PosX1;
                // The entered X1, Y1, Z1 are scene coordinates and are turned into the mesh's
                // local position relative to the axis: x is mirrored around the axis x, y is
                // measured from the current height, and z is taken from the axis z and then
                // negated. Example: axis at x 100, z 50, height 20, input X1 30, Y1 25, Z1 70 give
                // 70, 5 and 20, so the mesh moves to (70, 5, -20).
                double height_curr = mw.thisW.height_curr;
                double pos1y = PosY1;
                double pos1z = PosZ1;

                // compute new local position
                double xaxis1 = mw.thisW.Axis_master.position.x - pos1x;
                double yaxis1 = pos1y - height_curr;
                double zaxis1 = pos1z - mw.thisW.Axis_master.position.z;

                // net effect from current local position 
                double newx = (xaxis1 - currT.MeshObj.position.x);
                double newz = (-zaxis1 - currT.MeshObj.position.z);
                double newy = (yaxis1 - currT.MeshObj.position.y);

                // The first vertex is set to the mesh's own origin, so the text's placement comes
                // only from the position written next.
                currT.MeshObj.geometry.vertices[0].x = 0;
                currT.MeshObj.geometry.vertices[0].z = 0;
                currT.MeshObj.geometry.vertices[0].y = 0;

                currT.MeshObj.position.x = xaxis1;
                currT.MeshObj.position.y = yaxis1;
                currT.MeshObj.position.z = -zaxis1;

                // update the class values after the Validation
                currT.PosX1 = PosX1;
                currT.PosY1 = PosY1;
                currT.PosZ1 = PosZ1;
                // Height is rebuilt from the new local y; in the example above 5 + 20 = 25, which
                // matches the entered Y1.
                currT.Height = currT.MeshObj.position.y + mw.thisW.height_curr;
                currT.MeshObj.name = "text";

                //FontSett
                MeshBasicMaterial matText = (MeshBasicMaterial)currT.MeshObj.material;
                // Size and group are converted again from the raw strings; the validation loop
                // above has already checked both.
                matText.textSize = Convert.ToDouble(fs1);
                matText.label = label1;
                matText.overlay = BoolOverlay;
                // The group value was also checked as a whole number above, because it is
                // converted here with Convert.ToInt32.
                matText.groupId = Convert.ToInt32(gid1);

                // CommitEdit saves the row's pending cell edits and CancelEdit then ends whatever
                // edit mode is left, before the updated row is scrolled back into view.
                TextRegistry.ItemsSource = mw.thisW.TextsRegistry;
                TextRegistry.CommitEdit(); // commit and close update
                TextRegistry.CancelEdit(); // now close mouse selection activity and end edit mode
                TextRegistry.ScrollIntoView(TextRegistry.Items[rindex]);
            }
        }

        /// <summary>
        /// Same caption-driven toggle as SelectBtn_Click, but for the material's isDisplayed flag:
        /// "Display" sets it and "Displayed" clears it.
        /// </summary>
        private void DisplayBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton _sender = e.Source as System.Windows.Controls.Primitives.ToggleButton;
            if (_sender.Content.ToString() == "Display")
            {
                _sender.Content = "Displayed";
                TextRegistry currT = _sender.DataContext as TextRegistry;
                Material material = currT.MeshObj.material;
                material.isDisplayed = true; // Now opaque display this text
            }
            else if (_sender.Content.ToString() == "Displayed")
            {
                _sender.Content = "Display";
                TextRegistry currT = _sender.DataContext as TextRegistry;
                Material material = currT.MeshObj.material;
                material.isDisplayed = false; // Do not opaque display this text
            }
            TextRegistry.CancelEdit();
            TextRegistry.Items.Refresh();
            TextRegistry.ScrollIntoView(_sender.DataContext);
        }

        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Builds the grid again from scratch; it repeats the setup in TextEditor_Loaded step for
        /// step, so a change to the columns has to be made in both places.
        /// </summary>
        private void RefreshGrid_Click(object sender, RoutedEventArgs e)
        {
            // unbind grid
            TextRegistry.ItemsSource = null;
            // ItemsSource is set to null first because Items.Clear cannot be used while the grid
            // is bound to a source.
            TextRegistry.Items.Clear();
            TextRegistry.Columns.Clear();

            MainWindow mw = thisMainWindow;
            // Each row is recomputed against the current axis and height before rebinding, so rows
            // edited or moved from the main window show fresh values.
            foreach (TextRegistry tr in mw.thisW.TextsRegistry)
            {
                tr.recomputeValues(mw.thisW.Axis_master.position, mw.thisW.height_curr);
            }

            TextRegistry.ItemsSource = mw.thisW.TextsRegistry;
            itemCount = TextRegistry.Items.Count;

            // Same five template columns as in TextEditor_Loaded; clearing Columns above removed
            // the earlier ones, so adding them again does not create duplicates.
            FrameworkElementFactory comboBoxOverlays = new FrameworkElementFactory(typeof(ComboBox));
            comboBoxOverlays.SetBinding(ComboBox.ItemsSourceProperty, new Binding("OverlayTextList"));
            comboBoxOverlays.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("OverlayName"));
            comboBoxOverlays.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("OverlayId"));
            comboBoxOverlays.SetBinding(ComboBox.SelectedValueProperty, new Binding("OverlaySelected"));
            comboBoxOverlays.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler((object o, SelectionChangedEventArgs k) => ConfigureComboBoxOverlayText_SelectionChanged(o, k)));

            FrameworkElementFactory selectBtn = new FrameworkElementFactory(typeof(ToggleButton));
            selectBtn.SetBinding(ToggleButton.ContentProperty, new Binding("Selection"));
            selectBtn.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Checked"));
            selectBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click(o, k)));

            FrameworkElementFactory updateBtn = new FrameworkElementFactory(typeof(System.Windows.Controls.Button));
            updateBtn.SetValue(System.Windows.Controls.ContentControl.ContentProperty, "Update");
            updateBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => UpdateBtn_Click(o, k)));

            FrameworkElementFactory deleteBtn = new FrameworkElementFactory(typeof(System.Windows.Controls.Button));
            deleteBtn.SetValue(System.Windows.Controls.ContentControl.ContentProperty, "Delete");
            deleteBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => DeleteBtn_Click(o, k)));
            
            FrameworkElementFactory colorBtn = new FrameworkElementFactory(typeof(UserControls.ColorPicker3DVD));
            colorBtn.SetBinding(ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            colorBtn.AddHandler(System.Windows.Controls.Button.LostFocusEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click2(o, k)));
            colorBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click3(o, k)));
            
            var hideComboBox1 = new DataGridTemplateColumn { Header = "Overlay  ", CellTemplate = new DataTemplate { VisualTree = comboBoxOverlays } };
            var hideComboBox2 = new DataGridTemplateColumn { Header = "Select / Indentify", CellTemplate = new DataTemplate { VisualTree = selectBtn } };
            var hideComboBoxUpdate = new DataGridTemplateColumn { Header = "Update", CellTemplate = new DataTemplate { VisualTree = updateBtn } };
            var hideComboBoxColor = new DataGridTemplateColumn { Header = "Color", CellTemplate = new DataTemplate { VisualTree = colorBtn } };
            var hideComboBoxDelete = new DataGridTemplateColumn { Header = "Delete", CellTemplate = new DataTemplate { VisualTree = deleteBtn } };

            hideComboBox2.DisplayIndex = 31; // Select / Indentify btn
            hideComboBoxUpdate.DisplayIndex = 32; // Update btn
            hideComboBoxColor.DisplayIndex = 22; // Color picker
            hideComboBoxDelete.DisplayIndex = 34; // Delete btn
            hideComboBox1.DisplayIndex = 26; // Overlay ComboBox
            hideComboBoxColor.Width = new DataGridLength(50, DataGridLengthUnitType.Pixel);

            TextRegistry.Columns.Add(hideComboBox1);
            TextRegistry.Columns.Add(hideComboBox2);
            TextRegistry.Columns.Add(hideComboBoxUpdate);
            TextRegistry.Columns.Add(hideComboBoxColor);
            TextRegistry.Columns.Add(hideComboBoxDelete);

            // The same Columns positions as in TextEditor_Loaded are hidden, locked and widened,
            // and they depend on the same column order.
            TextRegistry.Columns[0].Visibility = Visibility.Hidden;
            TextRegistry.Columns[1].IsReadOnly = true;
            TextRegistry.Columns[4].Visibility = Visibility.Hidden;
            TextRegistry.Columns[5].Visibility = Visibility.Hidden;
            TextRegistry.Columns[6].Visibility = Visibility.Hidden;
            TextRegistry.Columns[7].Visibility = Visibility.Hidden;
            TextRegistry.Columns[8].Visibility = Visibility.Hidden;
            TextRegistry.Columns[9].Visibility = Visibility.Hidden;
            TextRegistry.Columns[10].Visibility = Visibility.Hidden;
            TextRegistry.Columns[11].Visibility = Visibility.Hidden;
            TextRegistry.Columns[12].Visibility = Visibility.Hidden;
            TextRegistry.Columns[13].Visibility = Visibility.Hidden;
            TextRegistry.Columns[14].Visibility = Visibility.Hidden;
            TextRegistry.Columns[15].Visibility = Visibility.Hidden;
            TextRegistry.Columns[16].Visibility = Visibility.Hidden;
            TextRegistry.Columns[17].Visibility = Visibility.Hidden;
            TextRegistry.Columns[18].Visibility = Visibility.Hidden;
            TextRegistry.Columns[19].Visibility = Visibility.Hidden;
            TextRegistry.Columns[20].Visibility = Visibility.Hidden;
            TextRegistry.Columns[21].Visibility = Visibility.Hidden;
            TextRegistry.Columns[22].Visibility = Visibility.Hidden;
            TextRegistry.Columns[23].Visibility = Visibility.Hidden;
            TextRegistry.Columns[24].Visibility = Visibility.Hidden;
            TextRegistry.Columns[25].Visibility = Visibility.Hidden;
            TextRegistry.Columns[26].Width = new DataGridLength(140, DataGridLengthUnitType.Pixel);
        }

        /// <summary>
        /// Each click adds a TextRegistry with the next negative id to theseTAdds, then rebuilds
        /// the grid from the main window's registry.
        /// </summary>
        private void lblRowsAdd_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Add new texts from label click
            // new Id...   < 0 for Added texts that are not recorded in MainWindow yet
            theseTAdds.Add(new TextRegistry(false, THREE_TextRegistryCount--));
            // Update grid Rows
            RefreshGrid_Click(new object(), new RoutedEventArgs());
        }

        /// <summary>
        /// Wired to every overlay combo box in the grid; the chosen overlay reaches the mesh only
        /// when UpdateBtn_Click reads the combo box's selected item.
        /// </summary>
        private void ConfigureComboBoxOverlayText_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch
            {

            }
        }
    }
}
