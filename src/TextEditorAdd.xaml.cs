/*
 * Manages a window whose DataGrid shows text rows that have not yet been placed; they are held in
 * theseTAdds, and each is a TextRegistry with a negative id from a shared static counter. On load,
 * and whenever RefreshGrid_Click rebuilds the grid, the grid is bound to that list, given three
 * template columns (overlay combo box, add button, color picker) and has most other columns
 * hidden. The Add button reads the current row's cells and validates its numbers. It then
 * positions the row's mesh relative to the main window's axis and moves the row into that window's
 * scene and registry. A row-count change seen on mouse down, or a click on the add-rows label,
 * triggers a full rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Vector_Functions_3D;

using System.Windows.Markup;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for TextEditorAdd.xaml
    /// </summary>
    public partial class TextEditorAdd : Window
    {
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

        private int m_CanvasWidth = 0;
        private int m_CanvasHeight = 0;
        private string m_CanvasBackgroundColor = "";
        private string m_CanvasAxisColor = "";

        /// <summary>
        /// Must be set by the opener before any handler runs. AddBtn_Click and DeleteBtn_Click
        /// reach the scene, axis, height and registry through its thisW member, so a null here
        /// makes them throw.
        /// </summary>
        public MainWindow thisMainWindow = null; // Assigned by mainWindow
        /// <summary>
        /// Row count at the last binding. TextRegistry_PreviewMouseDown compares it with
        /// theseTAdds.Count to decide whether the grid must be rebuilt.
        /// </summary>
        int itemCount = 0;
        /// <summary>
        /// Static, so every instance of this window shares it, and this class only ever decrements
        /// it. The first placeholder row gets -1, the next -2, and so on, so ids handed out here
        /// keep falling while the process runs.
        /// </summary>
        public static int THREE_TextRegistryCountAdd = -1;
        /// <summary>
        /// Rows waiting to be added. This list is the grid's ItemsSource, and AddBtn_Click removes
        /// a row from it once that row's mesh is in the scene.
        /// </summary>
        public List<TextRegistry> theseTAdds = new List<TextRegistry>();

        /// <summary>
        /// The handlers are attached after InitializeComponent, so the named DataGrid exists before
        /// any of them can run.
        /// </summary>
        public TextEditorAdd()
        {
            MainWindow ThisW = thisMainWindow;
            
            InitializeComponent();
            this.Loaded += TextEditor_Loaded;
            this.Unloaded += TextEditor_Unloaded;
            this.PreviewMouseDown += new MouseButtonEventHandler(TextRegistry_PreviewMouseDown);
            
        }

        /// <summary>
        /// Detaches the grid from its source when the window unloads. Any exception is swallowed,
        /// so unloading cannot fail here.
        /// </summary>
        private void TextEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TextRegistry != null)
                { TextRegistry.ItemsSource = null; }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Seeds two blank rows the first time the list is empty, binds the grid, builds the
        /// template columns and hides the rest. RefreshGrid_Click repeats this same layout after
        /// clearing the grid, so any column change made here has to be made there too.
        /// </summary>
        private void TextEditor_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindow ThisW = thisMainWindow;

            if (theseTAdds.Count == 0)
            {
                // Post-decrement: with the counter at -1, these two rows get ids -1 and -2 and
                // leave it at -3.
                theseTAdds.Add(new TextRegistry(false, THREE_TextRegistryCountAdd--));
                theseTAdds.Add(new TextRegistry(false, THREE_TextRegistryCountAdd--));
            }

                TextRegistry.ItemsSource = theseTAdds;
                // Recorded so the next preview mouse-down sees no change until rows are added or
                // removed.
                itemCount = TextRegistry.Items.Count;

                // Combo box cells take their items from the row's OverlayTextList, show
                // OverlayName and write the chosen OverlayId into OverlaySelected. AddBtn_Click
                // later reads the selected item and treats OverlayId 1 as overlay on.
                FrameworkElementFactory factoryConfigureComboBoxOverlayText = new FrameworkElementFactory(typeof(ComboBox));
                factoryConfigureComboBoxOverlayText.SetBinding(ComboBox.ItemsSourceProperty, new Binding("OverlayTextList"));
                factoryConfigureComboBoxOverlayText.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("OverlayName"));
                factoryConfigureComboBoxOverlayText.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("OverlayId"));
                factoryConfigureComboBoxOverlayText.SetBinding(ComboBox.SelectedValueProperty, new Binding("OverlaySelected"));
                factoryConfigureComboBoxOverlayText.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler((o, k) => ConfigureComboBoxOverlayText_SelectionChanged(o, k)));
                

                FrameworkElementFactory factoryAddButton = new FrameworkElementFactory(typeof(Button));
                factoryAddButton.SetValue(Button.ContentProperty, "Add Text");
                // AddBtn_Click works on the grid's CurrentItem, not on the clicked button's
                // DataContext.
                factoryAddButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => AddBtn_Click(o, k)));

                FrameworkElementFactory factoryColorPicker3DVD = new FrameworkElementFactory(typeof(_3dVectorDrawer.UserControls.ColorPicker3DVD));
                factoryColorPicker3DVD.SetBinding(_3dVectorDrawer.UserControls.ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
                // LostFocus copies the picked color into the current row's SelectedColor, and
                // Click puts the grid's current cell into edit mode.
                factoryColorPicker3DVD.AddHandler(Button.LostFocusEvent, new RoutedEventHandler((o, k) => SelectBtn_Click2(o, k)));
                factoryColorPicker3DVD.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click3(o, k)));

                
                DataGridTemplateColumn colOverlayText = new DataGridTemplateColumn()
                {
                    Header = "Overlay  ",
                    CellTemplate = new DataTemplate() { VisualTree = factoryConfigureComboBoxOverlayText }
                };
                
                DataGridTemplateColumn colAddItem = new DataGridTemplateColumn()
                {
                    Header = "Add",
                    CellTemplate = new DataTemplate() { VisualTree = factoryAddButton }
                };

                DataGridTemplateColumn colColorPicker3DVD = new DataGridTemplateColumn()
                {
                    Header = "Color",
                    CellTemplate = new DataTemplate() { VisualTree = factoryColorPicker3DVD }
                };


                // DisplayIndex sets where the template columns appear on screen: color at 22,
                // overlay at 26 and the add button at 31.
                colAddItem.DisplayIndex = 31;
                colColorPicker3DVD.DisplayIndex = 22;
                colOverlayText.DisplayIndex = 26;
                colColorPicker3DVD.Width = new DataGridLength(50.0, DataGridLengthUnitType.Pixel);
                
                // The hide indexes below are positions in the Columns collection, not display
                // positions. They therefore depend on how many columns the grid holds before these
                // three, and they shift if that set changes.
                TextRegistry.Columns.Add(colOverlayText);
                TextRegistry.Columns.Add(colAddItem);
                TextRegistry.Columns.Add(colColorPicker3DVD);

                //Hide desired columns (from user input)
                TextRegistry.Columns[0].Visibility = System.Windows.Visibility.Collapsed;
                // Together with column 0, positions 4 through 25 are hidden, leaving positions 1
                // to 3 and those from 26 on visible. Position 26 is then given a fixed 140-pixel
                // width.
                TextRegistry.Columns[ 4].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 5].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 6].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 7].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 8].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 9].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 10].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 11].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 12].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 13].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 14].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 15].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 16].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 17].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 18].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 19].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 20].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 21].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 22].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 23].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 24].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 25].Visibility = System.Windows.Visibility.Collapsed;
                TextRegistry.Columns[ 26].Width = new DataGridLength(140.0, DataGridLengthUnitType.Pixel);


        }
        /// <summary>
        /// Rebuilds the whole grid when the list size no longer matches itemCount, for example when
        /// theseTAdds has grown from 2 to 3 rows since the last binding. It then scrolls back to
        /// the selected row and stores the new count.
        /// </summary>
        private void TextRegistry_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MainWindow ThisW = thisMainWindow;

                if (TextRegistry != null)
                {
                    if (theseTAdds.Count != itemCount)
                    {
                        // for now, just do a complete refresh of the datagrid
                        // due to being unable to refresh only the text overlay column combobox
                        RefreshGrid_Click(new object(), new RoutedEventArgs());
                        // SelectedIndex is -1 when no row is selected, and indexing Items with -1
                        // would throw, hence the check.
                        if (TextRegistry.SelectedIndex > -1)
                        { TextRegistry.ScrollIntoView(TextRegistry.Items[TextRegistry.SelectedIndex]); }
                        itemCount = TextRegistry.Items.Count;
                        
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Resyncing the count after a failure stops later mouse-downs from retrying the
                // same rebuild every time.
                itemCount = TextRegistry.Items.Count;
            }
        }

        public void BindGrid()
        {
        }

        /// <summary>
        /// Toggles the button text between Select and Selected and sets the row's material
        /// isSelected to match; any other text leaves the flag alone. The edit is then cancelled
        /// and the items refreshed so the grid redraws, and the row is scrolled back into view.
        /// </summary>
        private void SelectBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = e.Source as ToggleButton;
            if (btn.Content.ToString() == "Select")
            {
                btn.Content = "Selected"; // Toggle text
                TextRegistry tr = (TextRegistry)btn.DataContext;
                Material mat = tr.MeshObj.material;
                mat.isSelected = true;
            }
            else if (btn.Content.ToString() == "Selected")
            {
                btn.Content = "Select"; // Toggle text
                TextRegistry tr = (TextRegistry)btn.DataContext;
                Material mat = tr.MeshObj.material;
                mat.isSelected = false;
            }

            TextRegistry.CancelEdit();
            TextRegistry.Items.Refresh();
            TextRegistry.ScrollIntoView(btn.DataContext);
        }

        /// <summary>
        /// Reads the picker's color through getWindowsMediaColor and stores it on the row given by
        /// CurrentItem. If no row is current, tr is null and the assignment throws.
        /// </summary>
        private void SelectBtn_Click2(object sender, RoutedEventArgs e)
        {
            _3dVectorDrawer.UserControls.ColorPicker3DVD curr = (_3dVectorDrawer.UserControls.ColorPicker3DVD)sender;
            TextRegistry tr = TextRegistry.CurrentItem as TextRegistry;
            tr.SelectedColor = curr.getWindowsMediaColor();
        }

        private void SelectBtn_Click3(object sender, RoutedEventArgs e)
        {
            //Place cell in edit mode
            TextRegistry.BeginEdit();
        }

        /// <summary>
        /// After a Yes, removes the current row from the main window's TextsRegistry and its mesh
        /// from the scene, and deletes the connecting line. It then rebinds this grid to
        /// TextsRegistry rather than theseTAdds and records the new count.
        /// </summary>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;
            TextRegistry tr = TextRegistry.CurrentItem as TextRegistry;
            // If no row is current, tr is null and reading tr.TextId throws before the dialog
            // appears.
            MessageBoxResult result = MessageBox.Show("Are you sure you want to delete Text Id " + tr.TextId + "?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {  
                MainWindow ThisW = thisMainWindow;
                ThisW.thisW.TextsRegistry.Remove(tr);
                //Remove the mesh object from the scene
                ThisW.thisW.scene.remove(tr.MeshObj);

                //Remove the line that dynamically connects the guide line with the text (if one)
                ThisW.thisW.DeleteACLine();

                TextRegistry.ItemsSource = ThisW.thisW.TextsRegistry;
                TextRegistry.CancelEdit();
                TextRegistry.Items.Refresh();
                itemCount = TextRegistry.Items.Count;
            }
        }

        /// <summary>
        /// Confirms, then reads each value from the current row's selected cells and checks the
        /// five numeric fields. It places the mesh relative to the main window's axis, fills in its
        /// material, and moves the row from theseTAdds into the scene and the main registry. An
        /// invalid number stops it before the mesh moves, but the color and overlay have already
        /// been written to the material by then.
        /// </summary>
        private void AddBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;
            TextRegistry tr = TextRegistry.CurrentItem as TextRegistry;

            MessageBoxResult result = MessageBox.Show("Are you sure you want to Add Text Id " + tr.TextId + " ?"
                    , "Add Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            MainWindow ThisW = thisMainWindow;
            int indexOfCell = TextRegistry.SelectedIndex;

            if (result == MessageBoxResult.Yes)
            {
                // Keeps only the selected cells that belong to this row. The numeric indexes below
                // are positions in this list, so they rely on the whole row being selected and on
                // the list order matching the column layout; with too few cells, cells[n] throws.
                List<DataGridCellInfo> cells = TextRegistry.SelectedCells.Where(c => c.Item == tr).ToList();

                //Get the color picker control from column 22
                var factoryControl22 = cells[22].Column.GetCellContent(cells[22].Item) as ContentPresenter;
                // The cell content is a ContentPresenter, and its first visual child is the
                // ColorPicker3DVD created by the template.
                var button22 = VisualTreeHelper.GetChild(factoryControl22, 0) as _3dVectorDrawer.UserControls.ColorPicker3DVD;
                // The four values are read as r, g, b and a. The mesh gets all four, while
                // SelectedColor fixes alpha at 255 and takes its bytes from R(), G() and B().
                double[] colors22 = button22.getColorRGB();
                Vector_Functions_3D.Color myColorObj = new Vector_Functions_3D.Color();
                myColorObj.r = colors22[0];
                myColorObj.g = colors22[1];
                myColorObj.b = colors22[2];
                myColorObj.a = colors22[3];
                tr.SelectedColor = System.Windows.Media.Color.FromArgb(255, (byte)myColorObj.R(), (byte)myColorObj.G(), (byte)myColorObj.B());
                tr.MeshObj.material.color = myColorObj;
                

                //Get the ComdoBox control from column 27
                var factoryControl27 = cells[27].Column.GetCellContent(cells[27].Item) as ContentPresenter;
                var ComboBox = VisualTreeHelper.GetChild(factoryControl27, 0) as ComboBox;
                // If no overlay was chosen, SelectedItem is null and cv.OverlayId throws. Only
                // OverlayId 1 turns overlay on; every other id leaves it off.
                TextRegistry.OverlayTextClass cv = (TextRegistry.OverlayTextClass)ComboBox.SelectedItem;
                bool mat_overlay = false;
                if (cv.OverlayId == 1)
                { mat_overlay = true; }
                    
                tr.MeshObj.material.overlay = mat_overlay;

                
                //Now set values based upon user entry for PosX1, PosY1, PosZ1, Size, GroupId
                
                //Get values
                string x = "";
                //As TextBox
                if (cells[29].Column.GetCellContent(cells[29].Item).GetType() == typeof(TextBox))
                {
                    // A cell in edit mode holds a TextBox and a cell in display mode holds a
                    // TextBlock, so each field checks the content type before reading Text. The
                    // same pattern repeats for y, z, size, group id and label.
                    x = (cells[29].Column.GetCellContent(cells[29].Item) as TextBox).Text;
                }
                else //As TextBlock
                {
                    x = (cells[29].Column.GetCellContent(cells[29].Item) as TextBlock).Text;
                }
                string y = "";
                if (cells[30].Column.GetCellContent(cells[30].Item).GetType() == typeof(TextBox))
                {
                    y = (cells[30].Column.GetCellContent(cells[30].Item) as TextBox).Text;
                }
                else //As TextBlock
                {
                    y = (cells[30].Column.GetCellContent(cells[30].Item) as TextBlock).Text;
                }
                string z = "";
                if (cells[31].Column.GetCellContent(cells[31].Item).GetType() == typeof(TextBox))
                {
                    z = (cells[31].Column.GetCellContent(cells[31].Item) as TextBox).Text;
                }
                else //As TextBlock
                {
                    z = (cells[31].Column.GetCellContent(cells[31].Item) as TextBlock).Text;
                }
                string sz = ""; //size
                if (cells[3].Column.GetCellContent(cells[3].Item).GetType() == typeof(TextBox))
                {
                    sz = (cells[3].Column.GetCellContent(cells[3].Item) as TextBox).Text;
                }
                else //As TextBlock
                {
                    sz = (cells[3].Column.GetCellContent(cells[3].Item) as TextBlock).Text;
                }
                string gpId = ""; //groupId
                if (cells[2].Column.GetCellContent(cells[2].Item).GetType() == typeof(TextBox))
                {
                    gpId = (cells[2].Column.GetCellContent(cells[2].Item) as TextBox).Text;
                }
                else //As TextBlock
                {
                    gpId = (cells[2].Column.GetCellContent(cells[2].Item) as TextBlock).Text;
                }

                string lbl = ""; //label
                if (cells[28].Column.GetCellContent(cells[28].Item).GetType() == typeof(TextBox))
                {
                    lbl = (cells[28].Column.GetCellContent(cells[28].Item) as TextBox).Text;
                }
                else //As TextBlock
                {
                    lbl = (cells[28].Column.GetCellContent(cells[28].Item) as TextBlock).Text;
                }

                //Store all 5 new values into a tuple array, paired with appropriate message
                Tuple<string, string>[] Vals5 = { new Tuple<string, string>("X1", x)
                                                , new Tuple<string, string>("Y1", y)
                                                , new Tuple<string, string>("Z1", z)
                                                , new Tuple<string, string>("Size", sz)
                                                , new Tuple<string, string>("GroupId", gpId)
                                                };
                //Verify each value is valid
                foreach (Tuple<string, string> entry in Vals5)
                {
                    double output = 0.0;
                    int wholeOutput = 0;
                    if (Double.TryParse(entry.Item2, out output) == false
                        || (entry.Item1 == "GroupId" && Int32.TryParse(entry.Item2, out wholeOutput) == false))
                    {
                        MessageBoxResult result2 = MessageBox.Show("The value of " + entry.Item2 + " is not valid for Field "
                            + entry.Item1 + "\nPlease correct error and try it again.", "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }

                //Set all 5 new values

                //Position X, Y, Z
                double fX = Convert.ToDouble(Vals5[0].Item2);
                double fY = Convert.ToDouble(Vals5[1].Item2);
                double fZ = Convert.ToDouble(Vals5[2].Item2);
                double newheight = fX;
                double newwidth = ThisW.thisW.height_curr;
                double newfY = fY;
                double newfZ = fZ;
                // X is measured back from the axis, Y is lowered by height_curr, and Z is measured
                // from the axis and negated when it is stored. Example: axis x 10 and z 4,
                // height_curr 2, entries X1 3, Y1 5 and Z1 6 give a position of (7, 3, -2).
                double newtX = ThisW.thisW.Axis_master.position.x - newheight;
                double newtY = newfY - newwidth;
                double newtZ = newfZ - ThisW.thisW.Axis_master.position.z;

                double diffX_Grp = newtX - tr.MeshObj.position.x;
                double diffZ_Grp = -newtZ - tr.MeshObj.position.z;
                double diffY_Grp = newtY - tr.MeshObj.position.y;

                //new vertices
                tr.MeshObj.geometry.vertices[0].x = 0;
                // The first vertex is zeroed, leaving the placement to the mesh position set next.
                tr.MeshObj.geometry.vertices[0].z = 0;
                tr.MeshObj.geometry.vertices[0].y = 0;

                tr.MeshObj.position.x = newtX;
                tr.MeshObj.position.y = newtY;
                tr.MeshObj.position.z = -newtZ;

                tr.PosX1 = fX;
                tr.PosY1 = fY;
                tr.PosZ1 = fZ;
                // Adding height_curr back to the new y recovers the entered Y1: 3 + 2 = 5 in the
                // example above.
                tr.Height = tr.MeshObj.position.y + ThisW.thisW.height_curr;

                //Label
                tr.MeshObj.name = "text";
                // The cast assumes the material is a MeshBasicMaterial, because textSize and label
                // are set through that type.
                MeshBasicMaterial mat = (MeshBasicMaterial)tr.MeshObj.material;
                mat.textSize = Convert.ToDouble(sz); //Size
                mat.label = lbl; //Label
                mat.overlay = mat_overlay; //Overlay
                
                // GroupId was checked above to be a whole number, so Convert.ToInt32 accepts it
                // here.
                tr.MeshObj.material.groupId = Convert.ToInt32(gpId); //GroupId

                // The row leaves the list before the rebuild below, so the rebuild sees one fewer
                // row. If the list ends up empty, the rebuild seeds two new placeholders.
                theseTAdds.Remove(tr);
                ThisW.thisW.scene.add(tr.MeshObj);

                // The main registry gets a new TextRegistry built from the same mesh, its height
                // and the axis position, not this row object.
                ThisW.thisW.TextsRegistry.Add(new TextRegistry(tr.MeshObj.position.y + ThisW.thisW.height_curr, lbl, tr.MeshObj, ThisW.thisW.Axis_master.position));

                TextRegistry.ItemsSource = theseTAdds;
                // CommitEdit followed by CancelEdit ends any edit still open on the grid before
                // the rebuild clears its columns.
                TextRegistry.CommitEdit();
                TextRegistry.CancelEdit();
                
                // for now, just do a complete refresh of the datagrid
                // due to being unable to refresh only the text overlay column combobox
                RefreshGrid_Click(new object(), new RoutedEventArgs());
            }
        } // End AddBtn_Click
           
            

    

        /// <summary>
        /// Same toggle as SelectBtn_Click: the text switches between Display and Displayed, and the
        /// material's isDisplayed is set to match.
        /// </summary>
        void DisplayBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = e.Source as ToggleButton;
            if (btn.Content.ToString() == "Display")
            {
                btn.Content = "Displayed"; // Toggle text
                TextRegistry tr = (TextRegistry)btn.DataContext;
                Material mat = tr.MeshObj.material;
                mat.isDisplayed = true;
            }
            else if (btn.Content.ToString() == "Displayed")
            {
                btn.Content = "Display"; // Toggle text
                TextRegistry tr = (TextRegistry)btn.DataContext;
                Material mat = tr.MeshObj.material;
                mat.isDisplayed = false;
            }

            TextRegistry.CancelEdit();
            TextRegistry.Items.Refresh();
            TextRegistry.ScrollIntoView(btn.DataContext);
        }

        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Rebuilds the grid from scratch, reseeding two rows if theseTAdds is empty. Items.Clear
        /// comes after ItemsSource is set to null because WPF does not allow Items to be changed
        /// while a source is bound.
        /// </summary>
        private void RefreshGrid_Click(object sender, RoutedEventArgs e)
        {
            //Clear entries
            TextRegistry.ItemsSource = null;
            TextRegistry.Items.Clear();
            // Every column is dropped, template ones included; otherwise each rebuild would add
            // another three template columns beside the old ones.
            TextRegistry.Columns.Clear();

            MainWindow ThisW = thisMainWindow;

            if (theseTAdds.Count == 0)
            {
                theseTAdds.Add(new TextRegistry(false, THREE_TextRegistryCountAdd--));
                theseTAdds.Add(new TextRegistry(false, THREE_TextRegistryCountAdd--));
            }

            TextRegistry.ItemsSource = theseTAdds;
            itemCount = TextRegistry.Items.Count;

            FrameworkElementFactory factoryConfigureComboBoxOverlayText = new FrameworkElementFactory(typeof(ComboBox));
            factoryConfigureComboBoxOverlayText.SetBinding(ComboBox.ItemsSourceProperty, new Binding("OverlayTextList"));
            factoryConfigureComboBoxOverlayText.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("OverlayName"));
            factoryConfigureComboBoxOverlayText.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("OverlayId"));
            factoryConfigureComboBoxOverlayText.SetBinding(ComboBox.SelectedValueProperty, new Binding("OverlaySelected"));
            factoryConfigureComboBoxOverlayText.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler((o, k) => ConfigureComboBoxOverlayText_SelectionChanged(o, k)));


            FrameworkElementFactory factoryAddButton = new FrameworkElementFactory(typeof(Button));
            factoryAddButton.SetValue(Button.ContentProperty, "Add Text");
            factoryAddButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => AddBtn_Click(o, k)));

            FrameworkElementFactory factoryColorPicker3DVD = new FrameworkElementFactory(typeof(_3dVectorDrawer.UserControls.ColorPicker3DVD));
            factoryColorPicker3DVD.SetBinding(_3dVectorDrawer.UserControls.ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            factoryColorPicker3DVD.AddHandler(Button.LostFocusEvent, new RoutedEventHandler((o, k) => SelectBtn_Click2(o, k)));
            factoryColorPicker3DVD.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click3(o, k)));


            DataGridTemplateColumn colOverlayText = new DataGridTemplateColumn()
            {
                Header = "Overlay  ",
                CellTemplate = new DataTemplate() { VisualTree = factoryConfigureComboBoxOverlayText }
            };

            DataGridTemplateColumn colAddItem = new DataGridTemplateColumn()
            {
                Header = "Add",
                CellTemplate = new DataTemplate() { VisualTree = factoryAddButton }
            };

            DataGridTemplateColumn colColorPicker3DVD = new DataGridTemplateColumn()
            {
                Header = "Color",
                CellTemplate = new DataTemplate() { VisualTree = factoryColorPicker3DVD }
            };


            colAddItem.DisplayIndex = 31;
            colColorPicker3DVD.DisplayIndex = 22;
            colOverlayText.DisplayIndex = 26;
            colColorPicker3DVD.Width = new DataGridLength(50.0, DataGridLengthUnitType.Pixel);

            TextRegistry.Columns.Add(colOverlayText);
            TextRegistry.Columns.Add(colAddItem);
            TextRegistry.Columns.Add(colColorPicker3DVD);

            //Hide desired columns (from user input)
            TextRegistry.Columns[0].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[4].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[5].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[6].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[7].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[8].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[9].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[10].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[11].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[12].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[13].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[14].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[15].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[16].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[17].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[18].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[19].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[20].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[21].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[22].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[23].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[24].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[25].Visibility = System.Windows.Visibility.Collapsed;
            TextRegistry.Columns[26].Width = new DataGridLength(140.0, DataGridLengthUnitType.Pixel);

        }

        /// <summary>
        /// Each click appends one more blank row with the next negative id, for example -3 after
        /// the two seeded rows. The rebuild makes it show at once and also updates itemCount.
        /// </summary>
        private void lblRowsAdd_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //Add another Text Registry for Adding more text
            theseTAdds.Add(new TextRegistry(false, THREE_TextRegistryCountAdd--));
            RefreshGrid_Click(new object(), new RoutedEventArgs());
        }

        private void ConfigureComboBoxOverlayText_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch { }
        }
    }
}
