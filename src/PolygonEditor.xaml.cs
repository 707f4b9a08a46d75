/*
 * Shows the main window's polygon list in an editable grid, adds template columns with combo
 * boxes, a colour picker and action buttons, and writes a row's edits back into that polygon's
 * mesh. PolygonEditor_Loaded and RefreshGrid_Click both build the grid from
 * thisMainWindow.thisW.PolygonsRegistry, a list this window shares with the main window and
 * changes in place on delete, update and group actions. Handlers find a row's controls by their
 * position in SelectedCells, so they depend on the column layout built here. The itemCount field
 * and the main window's IsDirtyP flag decide when a mouse press rebuilds the grid, and
 * thisMainWindow has to be set before the window loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Vector_Functions_3D;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using _3dVectorDrawer.UserControls;

namespace _3dVectorDrawer
{
    public partial class PolygonEditor : Window
    {
        #region "member variables and properties"
        /// <summary>
        /// Plain stored values with no change notification; each property below reads and writes
        /// its backing field directly, so setting one does not redraw anything by itself.
        /// </summary>
        int m_CanvasWidth = 0;
        public int CanvasWidth
        {
            get { return m_CanvasWidth; }
            set { m_CanvasWidth = value; }
        }

        int m_CanvasHeight = 0;
        public int CanvasHeight
        {
            get { return m_CanvasHeight; }
            set { m_CanvasHeight = value; }
        }

        string m_CanvasBackgroundColor = "";
        public string CanvasBackgroundColor
        {
            get { return m_CanvasBackgroundColor; }
            set { m_CanvasBackgroundColor = value; }
        }

        string m_CanvasAxisColor = "";
        public string CanvasAxisColor
        {
            get { return m_CanvasAxisColor; }
            set { m_CanvasAxisColor = value; }
        }

        /// <summary>
        /// The opener has to assign this before Loaded fires, because PolygonEditor_Loaded
        /// dereferences it at once. Most handlers reach the polygon list, the texture list, the
        /// scene, the axis position and the current height through its thisW member.
        /// </summary>
        public MainWindow thisMainWindow = null;
        /// <summary>
        /// Row count recorded at the last bind, delete or refresh. PolygonEditor_PreviewMouseDown
        /// compares it with the shared list's count to notice polygons that were added or removed
        /// outside this window.
        /// </summary>
        private int itemCount = 0;
        #endregion

        /// <summary>
        /// PreviewMouseDown is a tunnelling event, so the window sees a press before the clicked
        /// control does, and any pending grid rebuild happens before a button in the grid handles
        /// the click.
        /// </summary>
        public PolygonEditor()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PolygonEditor_Loaded);
            this.Unloaded += new RoutedEventHandler(PolygonEditor_Unloaded);
            this.PreviewMouseDown += new MouseButtonEventHandler(PolygonEditor_PreviewMouseDown);
        }

        /// <summary>
        /// Clearing ItemsSource detaches the grid from the shared polygon list when the window goes
        /// away; any exception raised while doing so is ignored.
        /// </summary>
        private void PolygonEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PolygonRegistry != null)
                {
                    PolygonRegistry.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void PolygonEditor_Loaded(object sender, RoutedEventArgs e)
        {
            // A null thisMainWindow makes the first member access below throw out of the Loaded
            // handler, so the grid would stay empty.
            var mainWnd = this.thisMainWindow;
            // One TextureClass per registered texture, built once and then shared by every
            // polygon's texture list below; only the collection and the leading "Use Color" entry
            // are new per polygon.
            List<PolygonRegistry.TextureClass> texList = (mainWnd.thisW.TextureRegistry.Select(xl => new PolygonRegistry.TextureClass(xl.TextureId))).ToList();
            foreach (PolygonRegistry thisP in mainWnd.thisW.PolygonsRegistry)
            {
                // Each polygon is recomputed against the current axis position and height before
                // binding; UpdateBtn_Click converts entered coordinates with these same two
                // values, so both sides use one reference.
                thisP.recomputeValues(mainWnd.thisW.Axis_master.position, mainWnd.thisW.height_curr);
                List<PolygonRegistry.TextureClass> thisTexList = new List<PolygonRegistry.TextureClass>();
                // Id 0 is the "Use Color" entry at the top of every list. The texture, sides and
                // update handlers treat an id of 0 or less as "no texture".
                thisTexList.Add(new PolygonRegistry.TextureClass(0, "Use Color"));
                thisTexList.AddRange(texList);
                // Each row gets its own ObservableCollection, so the texture combo in one row has
                // its own list instance even though the texture entries inside it are shared
                // objects.
                thisP.TextureList = new ObservableCollection<PolygonRegistry.TextureClass>(thisTexList);
                // Only polygons whose material already has a map get a Prospect at bind time. Its
                // UVs are cloned into a new list, so the Prospect does not hold the map's own
                // UVApply list.
                if (thisP.MeshObj.material.map != null)
                {
                    // The texture is found by the map's id, and the Prospect is built from that
                    // registered texture's image together with the row's current side selection.
                    var thisTexture = mainWnd.thisW.TextureRegistry.Find(xl => xl.TextureId == thisP.MeshObj.material.map.TextureId);
                    List<UV> newUvs = (thisP.MeshObj.material.map.UVApply.Select(xl => xl.clone())).ToList();
                    thisP.Prospect = new TextureRegistry(thisTexture.ImageSource, thisP.SideSelected, newUvs);
                }
            }
            // The grid is bound to the shared list itself; itemCount records the row count that
            // the mouse-press check compares against.
            PolygonRegistry.ItemsSource = mainWnd.thisW.PolygonsRegistry;
            itemCount = PolygonRegistry.Items.Count;

            // Template columns are built from FrameworkElementFactory objects, and each binding
            // path names a property of the PolygonRegistry row that the cell is bound to. The
            // sides combo lists SidesList, shows SideName and stores the chosen entry's SideId
            // into SideSelected.
            FrameworkElementFactory comboSides = new FrameworkElementFactory(typeof(ComboBox));
            comboSides.SetBinding(ComboBox.ItemsSourceProperty, new Binding("SidesList"));
            comboSides.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("SideName"));
            comboSides.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("SideId"));
            comboSides.SetBinding(ComboBox.SelectedValueProperty, new Binding("SideSelected"));

            // The face combo stores FaceId into FaceSelected; UpdateBtn_Click reads this combo's
            // SelectedIndex 0, 1 or 2 to choose the winding of the faces it builds.
            FrameworkElementFactory comboFace = new FrameworkElementFactory(typeof(ComboBox));
            comboFace.SetBinding(ComboBox.ItemsSourceProperty, new Binding("FacesList"));
            comboFace.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("FaceName"));
            comboFace.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("FaceId"));
            comboFace.SetBinding(ComboBox.SelectedValueProperty, new Binding("FaceSelected"));

            // The picker copies its colour to the row when it loses focus, and starts a grid edit
            // when any button inside it is clicked, because Button.ClickEvent bubbles up from its
            // children to the picker.
            FrameworkElementFactory colorPicker = new FrameworkElementFactory(typeof(ColorPicker3DVD));
            colorPicker.SetBinding(ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            colorPicker.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((o, k) => SelectBtn_Click2(o, k)));
            colorPicker.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click3(o, k)));

            // The texture combo stores TextureId into TextureSelected; a change of its selection
            // rebuilds the row's Prospect through ConfigureComboBoxTexture_SelectionChanged.
            FrameworkElementFactory comboTextures = new FrameworkElementFactory(typeof(ComboBox));
            comboTextures.SetBinding(ComboBox.ItemsSourceProperty, new Binding("TextureList"));
            comboTextures.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("TextureName"));
            comboTextures.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("TextureId"));
            comboTextures.SetBinding(ComboBox.SelectedValueProperty, new Binding("TextureSelected"));

            // The display and select toggles take their captions from DisplayCoordinates and
            // Selection, and their click handlers compare exactly those caption strings to decide
            // the new state.
            FrameworkElementFactory FactoryDisplayButton = new FrameworkElementFactory(typeof(ToggleButton));
            FactoryDisplayButton.SetBinding(ToggleButton.ContentProperty, new Binding("DisplayCoordinates"));
            FactoryDisplayButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Displayed"));

            FrameworkElementFactory FactorySelectButton = new FrameworkElementFactory(typeof(ToggleButton));
            FactorySelectButton.SetBinding(ToggleButton.ContentProperty, new Binding("Selection"));
            FactorySelectButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Checked"));
            FactorySelectButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click(o, k)));

            // Update is a plain Button while Delete and UV Map are toggle buttons; all of them are
            // wired through Button.ClickEvent, which ToggleButton raises as well since both derive
            // from ButtonBase.
            FrameworkElementFactory FactoryUpdateButton = new FrameworkElementFactory(typeof(Button));
            FactoryUpdateButton.SetBinding(Button.ContentProperty, new Binding("Update"));

            FrameworkElementFactory FactoryDeleteButton = new FrameworkElementFactory(typeof(ToggleButton));
            FactoryDeleteButton.SetBinding(ToggleButton.ContentProperty, new Binding("Delete"));

            FrameworkElementFactory FactoryUvConfigureButton = new FrameworkElementFactory(typeof(ToggleButton));
            FactoryUvConfigureButton.SetBinding(ToggleButton.ContentProperty, new Binding("Configure"));

            FactoryDisplayButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => DisplayBtn_Click(o, k)));
            FactoryUpdateButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => UpdateBtn_Click(o, k)));
            FactoryDeleteButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => DeleteBtn_Click(o, k)));
            FactoryUvConfigureButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => ConfigureBtn_Click(o, k)));
            // Both combos get selection handlers, and each handler reads the other combo's current
            // value, so the Prospect is rebuilt whether the texture or the sides count is changed.
            comboTextures.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler((o, k) => ConfigureComboBoxTexture_SelectionChanged(o, k)));
            comboSides.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler((o, k) => ConfigureComboBoxSides_SelectionChanged(o, k)));

            // Each template column wraps one factory in a DataTemplate; every row gets its own
            // control instance built from that factory.
            DataGridTemplateColumn dColDisplayCoords = new DataGridTemplateColumn();
            dColDisplayCoords.Header = "Coordinates Display";
            dColDisplayCoords.CellTemplate = new DataTemplate() { VisualTree = FactoryDisplayButton };

            DataGridTemplateColumn dColSelect = new DataGridTemplateColumn();
            dColSelect.Header = "Select / Identify";
            dColSelect.CellTemplate = new DataTemplate() { VisualTree = FactorySelectButton };

            DataGridTemplateColumn dColUpdate = new DataGridTemplateColumn();
            dColUpdate.Header = "Update";
            dColUpdate.CellTemplate = new DataTemplate() { VisualTree = FactoryUpdateButton };

            DataGridTemplateColumn dColDelete = new DataGridTemplateColumn();
            dColDelete.Header = "Delete";
            dColDelete.CellTemplate = new DataTemplate() { VisualTree = FactoryDeleteButton };

            //[index:19]
            DataGridTemplateColumn dColComboSides = new DataGridTemplateColumn();
            dColComboSides.Header = "Sides  ";
            dColComboSides.CellTemplate = new DataTemplate() { VisualTree = comboSides };

            //[index:21]
            DataGridTemplateColumn dColComboFace = new DataGridTemplateColumn();
            dColComboFace.Header = "Face  ";
            dColComboFace.CellTemplate = new DataTemplate() { VisualTree = comboFace };

            //[index:22]
            DataGridTemplateColumn dColColor = new DataGridTemplateColumn();
            dColColor.Header = "Color";
            dColColor.Width = new DataGridLength(50, DataGridLengthUnitType.Pixel);
            dColColor.CellTemplate = new DataTemplate() { VisualTree = colorPicker };

            //[index:25]
            DataGridTemplateColumn dColComboTextures = new DataGridTemplateColumn();
            dColComboTextures.Header = "Texture Id";
            dColComboTextures.Width = new DataGridLength(70, DataGridLengthUnitType.Pixel);
            dColComboTextures.CellTemplate = new DataTemplate() { VisualTree = comboTextures };

            //[index:26]
            DataGridTemplateColumn dColConfigUV = new DataGridTemplateColumn();
            dColConfigUV.Header = "UV Map";
            dColConfigUV.CellTemplate = new DataTemplate() { VisualTree = FactoryUvConfigureButton };

            // The four button columns are placed after whatever columns the grid holds at this
            // point. The other template columns get fixed display indices, and the handlers later
            // read SelectedCells at 19, 21, 22 and 25 expecting the sides, face, colour and
            // texture cells there.
            dColDisplayCoords.DisplayIndex = PolygonRegistry.Columns.Count;
            dColSelect.DisplayIndex = PolygonRegistry.Columns.Count + 1;
            dColUpdate.DisplayIndex = PolygonRegistry.Columns.Count + 2;
            dColDelete.DisplayIndex = PolygonRegistry.Columns.Count + 3;
            dColComboSides.DisplayIndex = 19;
            dColComboFace.DisplayIndex = 21;
            dColColor.DisplayIndex = 22;
            dColComboTextures.DisplayIndex = 25;
            dColConfigUV.DisplayIndex = 26;

            // In the Columns collection these nine go at the end in this order, whatever their
            // DisplayIndex says about where they appear on screen.
            PolygonRegistry.Columns.Add(dColDisplayCoords);
            PolygonRegistry.Columns.Add(dColSelect);
            PolygonRegistry.Columns.Add(dColUpdate);
            PolygonRegistry.Columns.Add(dColDelete);
            PolygonRegistry.Columns.Add(dColComboSides);
            PolygonRegistry.Columns.Add(dColComboFace);
            PolygonRegistry.Columns.Add(dColColor);
            PolygonRegistry.Columns.Add(dColComboTextures);
            PolygonRegistry.Columns.Add(dColConfigUV);

            // Visibility is set by position in the Columns collection, not by display index: among
            // positions 0 to 40 only 2, 3 and 22 to 34 stay visible. The grid needs at least 41
            // columns by now, or the indexer throws.
            PolygonRegistry.Columns[0].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[1].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[4].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[5].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[6].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[7].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[8].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[9].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[10].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[11].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[12].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[13].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[14].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[15].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[16].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[17].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[18].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[19].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[20].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[21].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[35].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[36].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[37].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[38].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[39].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[40].Visibility = Visibility.Hidden;
        }

        private void PolygonEditor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var mainWnd = this.thisMainWindow;
                if (PolygonRegistry != null)
                {
                    // A rebuild runs when the shared list changed size since the last bind or when
                    // the main window set IsDirtyP; the flag is cleared here only after the
                    // rebuild has finished.
                    if (mainWnd.thisW.PolygonsRegistry.Count != itemCount || mainWnd.IsDirtyP)
                    {
                        // The sender and arguments are placeholders, since RefreshGrid_Click uses
                        // neither of them.
                        RefreshGrid_Click(new Object(), new RoutedEventArgs());
                        mainWnd.IsDirtyP = false;
                        // If a row is still selected after the rebuild, it is scrolled back into
                        // view so the user keeps their place.
                        if (PolygonRegistry.SelectedIndex > -1)
                        {
                            PolygonRegistry.ScrollIntoView(PolygonRegistry.Items[PolygonRegistry.SelectedIndex]);
                        }
                        itemCount = PolygonRegistry.Items.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                // The count is recorded even when the rebuild fails, so a count mismatch alone
                // does not start another failing rebuild on every press.
                itemCount = PolygonRegistry.Items.Count;
            }
        }

        private void ConfigureComboBoxTexture_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                var mainWnd = this.thisMainWindow;
                ComboBox cbx = (ComboBox)sender;
                // The row comes from the grid's CurrentItem, not from the combo's DataContext, so
                // the handler relies on the changed combo being in the current row.
                var thisP = PolygonRegistry.CurrentItem as PolygonRegistry;
                PolygonRegistry.TextureClass curTextureItem = ((PolygonRegistry.TextureClass)cbx.SelectedItem);
                if (curTextureItem != null)
                {
                    // Convert.ToInt16 limits ids to the short range, and an id above 32767 throws
                    // into the empty catch. An id of 0 ("Use Color") skips the rebuild and leaves
                    // the Prospect as it was.
                    int CurrentTextureId = Convert.ToInt16(curTextureItem.TextureId);
                    if (CurrentTextureId > 0)
                    {
                        var thisTexture = mainWnd.thisW.TextureRegistry.Find(xl => xl.TextureId == CurrentTextureId);
                        // Only this row's cells are kept; the positional read below needs the
                        // whole row selected so that position 19 is the sides cell.
                        List<DataGridCellInfo> selectedCells = PolygonRegistry.SelectedCells.Where(c => c.Item == thisP).ToList();
                        if (selectedCells.Count > 0)
                        {
                            // GetCellContent returns the ContentPresenter of the template cell,
                            // and its first visual child is the ComboBox made by the sides
                            // factory.
                            ContentPresenter cell = selectedCells[19].Column.GetCellContent(selectedCells[19].Item) as ContentPresenter;
                            ComboBox ChildCombo = VisualTreeHelper.GetChild(cell, 0) as ComboBox;
                            PolygonRegistry.SidesClass sideItem = ((PolygonRegistry.SidesClass)ChildCombo.SelectedItem);
                            // SideName is parsed as a number and used as the side count; a
                            // non-numeric name throws a FormatException that the catch swallows,
                            // leaving Prospect unchanged.
                            var currentSides = Convert.ToInt16(sideItem.SideName);
                            // A fresh Prospect replaces any earlier one, so UVs set in the
                            // configurator for the previous texture are not carried over to the
                            // new texture.
                            thisP.Prospect = new TextureRegistry(thisTexture.ImageSource, currentSides, true);
                        }
                    }
                }
            }
            catch { }
        }

        private void ConfigureComboBoxSides_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                var mainWnd = this.thisMainWindow;
                ComboBox cbx = (ComboBox)sender;
                // Like the texture handler, this takes the row from CurrentItem and the other
                // combo from the row's selected cells.
                var thisP = PolygonRegistry.CurrentItem as PolygonRegistry;
                PolygonRegistry.SidesClass sideItem = ((PolygonRegistry.SidesClass)cbx.SelectedItem);
                List<DataGridCellInfo> selectedCells = PolygonRegistry.SelectedCells.Where(c => c.Item == thisP).ToList();
                if (selectedCells.Count > 0)
                {
                    if (sideItem != null)
                    {
                        // Position 25 is the texture cell. With no selected texture or an id of 0
                        // nothing is rebuilt, so changing the sides of a colour-only polygon
                        // leaves its Prospect untouched.
                        ContentPresenter cell = selectedCells[25].Column.GetCellContent(selectedCells[25].Item) as ContentPresenter;
                        ComboBox ChildCombo = VisualTreeHelper.GetChild(cell, 0) as ComboBox;
                        PolygonRegistry.TextureClass texItem = ((PolygonRegistry.TextureClass)ChildCombo.SelectedItem);
                        if (texItem != null)
                        {
                            int CurrentTextureId = Convert.ToInt16(texItem.TextureId);
                            if (CurrentTextureId > 0)
                            {
                                var currentSides = Convert.ToInt16(sideItem.SideName);
                                var thisTexture = mainWnd.thisW.TextureRegistry.Find(xl => xl.TextureId == CurrentTextureId);
                                thisP.Prospect = new TextureRegistry(thisTexture.ImageSource, currentSides, true);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        private void ConfigureBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = sender as System.Windows.Controls.Primitives.ToggleButton;
                var curItem = PolygonRegistry.CurrentItem as PolygonRegistry;
                // A Prospect exists only after a texture was chosen in the combo or a map was
                // found at bind time; without one the warning in the else branch is shown instead.
                if (curItem.Prospect != null)
                {
                    // The configurator receives the Prospect object itself, the same object whose
                    // Uvs UpdateBtn_Click reads when it builds the map.
                    var configWnd = new UVConfigurator();
                    configWnd.imgSrc = curItem.Prospect.ImageSource;
                    configWnd.thisT = curItem.Prospect;
                    List<DataGridCellInfo> selectedCells = PolygonRegistry.SelectedCells.Where(c => c.Item == curItem).ToList();
                    if (selectedCells.Count > 0)
                    {
                        ContentPresenter cell = selectedCells[25].Column.GetCellContent(selectedCells[25].Item) as ContentPresenter;
                        ComboBox ChildCombo = VisualTreeHelper.GetChild(cell, 0) as ComboBox;
                        PolygonRegistry.TextureClass curTexture = ((PolygonRegistry.TextureClass)ChildCombo.SelectedItem);
                        if (curTexture != null)
                        {
                            var curTextureId = Convert.ToInt16(curTexture.TextureId);
                            // Prospect can still be set while the combo shows "Use Color", since
                            // switching the combo to id 0 does not clear it; this check blocks the
                            // configurator in that case.
                            if (curTextureId == 0)
                            {
                                var result = MessageBox.Show("There are no textures linked to polygon id: " + curItem.PolygonId + ".\nPLease link to a texture before trying to update the UVs", "Cannot edit UVs", MessageBoxButton.OK, MessageBoxImage.Warning);
                                return;
                            }
                        }
                        // Position 19 is read again for the side count: 3 selects the triangle
                        // layout and any other count the quad layout.
                        cell = selectedCells[19].Column.GetCellContent(selectedCells[19].Item) as ContentPresenter;
                        ChildCombo = VisualTreeHelper.GetChild(cell, 0) as ComboBox;
                        PolygonRegistry.SidesClass sidesItem = ((PolygonRegistry.SidesClass)ChildCombo.SelectedItem);
                        var sides = Convert.ToInt16(sidesItem.SideName);
                        if (sides == 3)
                        {
                            configWnd.ConfiguratorType = UVConfigurator.UVType.Face3;
                        }
                        else
                        {
                            configWnd.ConfiguratorType = UVConfigurator.UVType.Face4;
                        }
                        // Show is non-modal, so this handler returns at once and the grid stays
                        // usable while the UVs are edited.
                        configWnd.Show();
                    }
                }
                else
                {
                    var result = MessageBox.Show("There are no textures linked to polygon id: " + curItem.PolygonId + ".\nPLease link to a texture before trying to update the UVs", "Cannot edit UVs", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch
            {
            }
        }

        private void SelectBtn_Click(object sender, RoutedEventArgs e)
        {
            var btn = e.Source as System.Windows.Controls.Primitives.ToggleButton;
            // The caption decides the new state: "Select" marks the material selected and
            // "Selected" clears it. Any other caption changes nothing but the grid is still
            // refreshed. The isSelected flag is what the group and multi-texture actions filter
            // on.
            if (btn.Content.ToString() == "Select")
            {
                btn.Content = "Selected";
                var thisP = btn.DataContext as PolygonRegistry;
                // The as-cast yields null for a material that is not a MeshBasicMaterial, and the
                // next line then throws out of this handler.
                var thisM = thisP.MeshObj.material as MeshBasicMaterial;
                thisM.isSelected = true;
            }
            else if (btn.Content.ToString() == "Selected")
            {
                btn.Content = "Select";
                var thisP = btn.DataContext as PolygonRegistry;
                var thisM = thisP.MeshObj.material as MeshBasicMaterial;
                thisM.isSelected = false;
            }
            // CancelEdit ends any pending cell edit first, because WPF refuses Items.Refresh while
            // an edit transaction is open; Refresh then regenerates the rows.
            PolygonRegistry.CancelEdit();
            PolygonRegistry.Items.Refresh();
            // The refresh regenerates the rows, so the clicked polygon is scrolled back into view.
            PolygonRegistry.ScrollIntoView(btn.DataContext);
        }

        private void SelectBtn_Click2(object sender, RoutedEventArgs e)
        {
            ColorPicker3DVD clrPicker = (ColorPicker3DVD)sender;
            var curItem = PolygonRegistry.CurrentItem as PolygonRegistry;
            // Only the row's SelectedColor changes here; in this window the mesh material's colour
            // is written only when Update is pressed.
            curItem.SelectedColor = clrPicker.getWindowsMediaColor();
        }

        private void SelectBtn_Click3(object sender, RoutedEventArgs e)
        {
            // Starts an edit on the grid's current cell whenever a button inside the colour picker
            // is clicked.
            PolygonRegistry.BeginEdit();
        }

        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.Primitives.ToggleButton;
            // The polygon comes from CurrentItem rather than from the button's DataContext.
            var curItem = PolygonRegistry.CurrentItem as PolygonRegistry;
            var result = MessageBox.Show("Are you sure you want to delete Polygon Id " + curItem.PolygonId + "?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                var mainWnd = this.thisMainWindow;
                // The polygon is removed both from the shared list and from the scene, and
                // DeleteACLine runs on the main data, as after every delete and group change in
                // this window.
                mainWnd.thisW.PolygonsRegistry.Remove(curItem);
                mainWnd.thisW.scene.remove(curItem.MeshObj);
                mainWnd.thisW.DeleteACLine();
                // The shared list raises no change events of its own, so the same list is
                // reassigned and the items refreshed to make the removal show.
                PolygonRegistry.ItemsSource = mainWnd.thisW.PolygonsRegistry;
                PolygonRegistry.CancelEdit();
                PolygonRegistry.Items.Refresh();
                // Updating itemCount here keeps PolygonEditor_PreviewMouseDown from rebuilding the
                // whole grid on the next click.
                itemCount = PolygonRegistry.Items.Count;
            }
        }

        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as System.Windows.Controls.Primitives.ToggleButton;
            var curItem = PolygonRegistry.CurrentItem as PolygonRegistry;
            var result = MessageBox.Show("Are you sure you want to Update Polygon Id " + curItem.PolygonId + " properties?", "Update Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            var mainWnd = this.thisMainWindow;
            // The index is captured before any dialog, so the same row can be scrolled into view
            // at the end.
            int curIndex = PolygonRegistry.SelectedIndex;
            if (result == MessageBoxResult.Yes)
            {
                #region "Access all cells"
                // All reads below go by position in this row's cell list: 22 colour, 21 face, 19
                // sides, 25 texture, 27 opacity, 28 to 39 the twelve coordinates and 3 the group
                // id. If the row is not wholly selected, these indexers throw.
                List<DataGridCellInfo> selectedCells = PolygonRegistry.SelectedCells.Where(c => c.Item == curItem).ToList();
                ContentPresenter cell = selectedCells[22].Column.GetCellContent(selectedCells[22].Item) as ContentPresenter;
                ColorPicker3DVD clrPicker = VisualTreeHelper.GetChild(cell, 0) as ColorPicker3DVD;
                // getColorRGB returns four values that become r, g, b and a of the material
                // colour.
                double[] rgb = clrPicker.getColorRGB();
                Vector_Functions_3D.Color curClr = new Vector_Functions_3D.Color();
                curClr.r = rgb[0];
                curClr.g = rgb[1];
                curClr.b = rgb[2];
                curClr.a = rgb[3];
                // The grid's colour is built with alpha 255 from the colour's R, G and B, so the
                // row swatch stays opaque even when a is below full.
                curItem.SelectedColor = System.Windows.Media.Color.FromArgb(255, (byte)curClr.R(), (byte)curClr.G(), (byte)curClr.B());
                curItem.MeshObj.material.color = curClr;

                cell = selectedCells[21].Column.GetCellContent(selectedCells[21].Item) as ContentPresenter;
                ComboBox ChildComboFace = VisualTreeHelper.GetChild(cell, 0) as ComboBox;
                cell = selectedCells[19].Column.GetCellContent(selectedCells[19].Item) as ContentPresenter;
                ComboBox ChildComboSides = VisualTreeHelper.GetChild(cell, 0) as ComboBox;

                // The faces and both UV arrays are emptied, so the faces added below are the only
                // ones on the mesh after the update.
                curItem.MeshObj.geometry.faces = new Face[] { };
                curItem.MeshObj.geometry.faceUvs = new object[][] { };
                curItem.MeshObj.geometry.faceVertexUvs = new object[][][] { };

                cell = selectedCells[25].Column.GetCellContent(selectedCells[25].Item) as ContentPresenter;
                ComboBox ChildCombo = VisualTreeHelper.GetChild(cell, 0) as ComboBox;
                PolygonRegistry.TextureClass curTexture = ((PolygonRegistry.TextureClass)ChildCombo.SelectedItem);
                // On the colour-only paths uvs is filled with three or four (1, 1) entries to
                // match the sides index, so the face code below can read uvs[0] to uvs[2] or
                // uvs[3].
                int curTextureId = 0;
                List<UV> uvs = new List<UV>();
                if (curTexture != null)
                {
                    curTextureId = Convert.ToInt16(curTexture.TextureId);
                    if (curTextureId > 0)
                    {
                        // Prospect has to be set here; it is created when a texture is chosen in
                        // the combo or at bind time. The new map takes its image path, cropped
                        // region and UVs from it, and its id from the combo.
                        var thisTexture = curItem.Prospect;
                        uvs = thisTexture.Uvs;
                        // A new BitmapImage is loaded from the Prospect's ImageSource, read as a
                        // URI, every time Update runs.
                        var newMat = new Texture(new BitmapImage(new Uri(thisTexture.ImageSource)));
                        newMat.cropped = thisTexture.TextureObj.cropped.Clone();
                        newMat.TextureId = curTextureId;
                        // The map gets its own list of cloned UVs, so later edits to the
                        // Prospect's list do not reach the applied map.
                        newMat.UVApply = uvs.Select(item => item.clone()).ToList();
                        curItem.MeshObj.material.map = newMat;
                    }
                    else
                    {
                        // Choosing "Use Color" drops both the map and the Prospect, so
                        // ConfigureBtn_Click refuses this row until a texture is picked again.
                        curItem.MeshObj.material.map = null;
                        curItem.Prospect = null;
                        if (ChildComboSides.SelectedIndex == 0)
                        {
                            uvs = new List<UV>(new UV[] { new UV(1, 1), new UV(1, 1), new UV(1, 1) });
                        }
                        else
                        {
                            uvs = new List<UV>(new UV[] { new UV(1, 1), new UV(1, 1), new UV(1, 1), new UV(1, 1) });
                        }
                    }
                }
                else
                {
                    // With no texture item selected the map is removed but the Prospect is kept.
                    curItem.MeshObj.material.map = null;
                    if (ChildComboSides.SelectedIndex == 0)
                    {
                        uvs = new List<UV>(new UV[] { new UV(1, 1), new UV(1, 1), new UV(1, 1) });
                    }
                    else
                    {
                        uvs = new List<UV>(new UV[] { new UV(1, 1), new UV(1, 1), new UV(1, 1), new UV(1, 1) });
                    }
                }

                // faceUvsCount is the UV slot for the next face: 0 for the first face, raised to 1
                // before the UVs of the second face in the double-sided cases.
                int faceUvsCount = 0;
                int faceVerticesCount = 0;
                // Sides index 0 builds a triangle from vertices 0 to 2.
                if (ChildComboSides.SelectedIndex == 0)
                {
                    // Face index 0 and any other unexpected index, such as -1 with nothing chosen,
                    // use the 2,1,0 winding; index 1 uses 0,1,2; index 2 adds both faces.
                    switch (ChildComboFace.SelectedIndex)
                    {
                        //Front Side Only (Regular)
                        case 0:
                            curItem.MeshObj.geometry.AddFace(new Face3(2, 1, 0));
                            curItem.MeshObj.geometry.addUv(new UV(uvs[0].u, uvs[0].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[1].u, uvs[1].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[2].u, uvs[2].v), faceUvsCount);
                            break;
                        //Back Side Only (Double Sided/Reversed)
                        case 1:
                            curItem.MeshObj.geometry.AddFace(new Face3(0, 1, 2));
                            curItem.MeshObj.geometry.addUv(new UV(uvs[2].u, uvs[2].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[0].u, uvs[0].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[1].u, uvs[1].v), faceUvsCount);
                            break;
                        //Both Sides (Double sided)
                        case 2:
                            // The 0,1,2 face is added first, so UV slot 0 holds the reversed
                            // order's UVs and slot 1 the front order's.
                            curItem.MeshObj.geometry.AddFace(new Face3(0, 1, 2));
                            curItem.MeshObj.geometry.AddFace(new Face3(2, 1, 0));
                            curItem.MeshObj.geometry.addUv(new UV(uvs[2].u, uvs[2].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[0].u, uvs[0].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[1].u, uvs[1].v), faceUvsCount);
                            faceUvsCount++;
                            curItem.MeshObj.geometry.addUv(new UV(uvs[0].u, uvs[0].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[1].u, uvs[1].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[2].u, uvs[2].v), faceUvsCount);
                            break;
                        //Front Side Only (Default)
                        default:
                            curItem.MeshObj.geometry.AddFace(new Face3(2, 1, 0));
                            curItem.MeshObj.geometry.addUv(new UV(uvs[0].u, uvs[0].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[1].u, uvs[1].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[2].u, uvs[2].v), faceUvsCount);
                            break;
                    }
                    //for 3 sides reset the vert 4 to zeros
                    if (curItem.SideSelected == 4)
                    {
                        curItem.MeshObj.geometry.vertices[3].x = 0;
                        curItem.MeshObj.geometry.vertices[3].y = 0;
                        curItem.MeshObj.geometry.vertices[3].z = 0;
                        // The row's stored fourth point is cleared along with the mesh's fourth
                        // vertex.
                        curItem.PosX4 = 0;
                        curItem.PosY4 = 0;
                        curItem.PosZ4 = 0;
                    }
                }
                // Sides index 1 builds a quad from vertices 0 to 3. Any index other than 0 or 1
                // adds no face at all, leaving the mesh with the empty face arrays set above.
                if (ChildComboSides.SelectedIndex == 1)
                {
                    switch (ChildComboFace.SelectedIndex)
                    {
                        //Front Side Only (Regular)
                        case 0:
                            curItem.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));
                            curItem.MeshObj.geometry.addUv(new UV(uvs[0].u, uvs[0].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[1].u, uvs[1].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[2].u, uvs[2].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[3].u, uvs[3].v), faceUvsCount);
                            break;
                        //Back Side Only (Double Sided/Reversed)
                        case 1:
                            curItem.MeshObj.geometry.AddFace(new Face4(0, 1, 2, 3));
                            curItem.MeshObj.geometry.addUv(new UV(uvs[2].u, uvs[2].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[3].u, uvs[3].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[0].u, uvs[0].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[1].u, uvs[1].v), faceUvsCount);
                            break;
                        //Both Sides (Double sided)
                        case 2:
                            // As with the triangle, the 0,1,2,3 face comes first and takes slot 0,
                            // and the front-order UVs go into slot 1.
                            curItem.MeshObj.geometry.AddFace(new Face4(0, 1, 2, 3));
                            curItem.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));
                            curItem.MeshObj.geometry.addUv(new UV(uvs[2].u, uvs[2].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[3].u, uvs[3].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[0].u, uvs[0].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[1].u, uvs[1].v), faceUvsCount);
                            faceUvsCount++;
                            curItem.MeshObj.geometry.addUv(new UV(uvs[0].u, uvs[0].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[1].u, uvs[1].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[2].u, uvs[2].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[3].u, uvs[3].v), faceUvsCount);
                            break;
                        //Front Side Only (Default)
                        default:
                            curItem.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));
                            curItem.MeshObj.geometry.addUv(new UV(uvs[0].u, uvs[0].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[1].u, uvs[1].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[2].u, uvs[2].v), faceUvsCount);
                            curItem.MeshObj.geometry.addUv(new UV(uvs[3].u, uvs[3].v), faceUvsCount);
                            break;
                    }
                    if (curItem.SideSelected == 3)
                    {
                        faceVerticesCount = 3;
                    }
                }

                // SideSelected and FaceSelected are reset from getSideSelection and
                // getFaceSelection; the vertex code below branches on the SideSelected value set
                // here.
                curItem.SideSelected = curItem.getSideSelection();
                curItem.FaceSelected = curItem.getFaceSelection();
                // Centroids, normals and tangents are first computed for the new faces, before the
                // vertices are moved.
                curItem.MeshObj.geometry.computeCentroids();
                curItem.MeshObj.geometry.computeFaceNormals();
                curItem.MeshObj.geometry.computeTangents();

                string txtOpacity = "";
                // A text cell shows a TextBox while it is being edited and a TextBlock otherwise,
                // so both are checked in order to read what the user typed even before it is
                // committed.
                if (selectedCells[27].Column.GetCellContent(selectedCells[27].Item).GetType() == typeof(TextBox))
                {
                    txtOpacity = (selectedCells[27].Column.GetCellContent(selectedCells[27].Item) as TextBox).Text;
                }
                else
                {
                    txtOpacity = (selectedCells[27].Column.GetCellContent(selectedCells[27].Item) as TextBlock).Text;
                }

                string txtCord1 = "";
                // Positions 28 to 39 hold X1, Y1, Z1 through X4, Y4, Z4 in that order, matching
                // the tuple list below.
                if (selectedCells[28].Column.GetCellContent(selectedCells[28].Item).GetType() == typeof(TextBox))
                {
                    txtCord1 = (selectedCells[28].Column.GetCellContent(selectedCells[28].Item) as TextBox).Text;
                }
                else
                {
                    txtCord1 = (selectedCells[28].Column.GetCellContent(selectedCells[28].Item) as TextBlock).Text;
                }

                string txtCord2 = "";
                if (selectedCells[29].Column.GetCellContent(selectedCells[29].Item).GetType() == typeof(TextBox))
                {
                    txtCord2 = (selectedCells[29].Column.GetCellContent(selectedCells[29].Item) as TextBox).Text;
                }
                else
                {
                    txtCord2 = (selectedCells[29].Column.GetCellContent(selectedCells[29].Item) as TextBlock).Text;
                }

                string txtCord3 = "";
                if (selectedCells[30].Column.GetCellContent(selectedCells[30].Item).GetType() == typeof(TextBox))
                {
                    txtCord3 = (selectedCells[30].Column.GetCellContent(selectedCells[30].Item) as TextBox).Text;
                }
                else
                {
                    txtCord3 = (selectedCells[30].Column.GetCellContent(selectedCells[30].Item) as TextBlock).Text;
                }

                string txtCord4 = "";
                if (selectedCells[31].Column.GetCellContent(selectedCells[31].Item).GetType() == typeof(TextBox))
                {
                    txtCord4 = (selectedCells[31].Column.GetCellContent(selectedCells[31].Item) as TextBox).Text;
                }
                else
                {
                    txtCord4 = (selectedCells[31].Column.GetCellContent(selectedCells[31].Item) as TextBlock).Text;
                }

                string txtCord5 = "";
                if (selectedCells[32].Column.GetCellContent(selectedCells[32].Item).GetType() == typeof(TextBox))
                {
                    txtCord5 = (selectedCells[32].Column.GetCellContent(selectedCells[32].Item) as TextBox).Text;
                }
                else
                {
                    txtCord5 = (selectedCells[32].Column.GetCellContent(selectedCells[32].Item) as TextBlock).Text;
                }

                string txtCord6 = "";
                if (selectedCells[33].Column.GetCellContent(selectedCells[33].Item).GetType() == typeof(TextBox))
                {
                    txtCord6 = (selectedCells[33].Column.GetCellContent(selectedCells[33].Item) as TextBox).Text;
                }
                else
                {
                    txtCord6 = (selectedCells[33].Column.GetCellContent(selectedCells[33].Item) as TextBlock).Text;
                }

                string txtCord7 = "";
                if (selectedCells[34].Column.GetCellContent(selectedCells[34].Item).GetType() == typeof(TextBox))
                {
                    txtCord7 = (selectedCells[34].Column.GetCellContent(selectedCells[34].Item) as TextBox).Text;
                }
                else
                {
                    txtCord7 = (selectedCells[34].Column.GetCellContent(selectedCells[34].Item) as TextBlock).Text;
                }

                string txtCord8 = "";
                if (selectedCells[35].Column.GetCellContent(selectedCells[35].Item).GetType() == typeof(TextBox))
                {
                    txtCord8 = (selectedCells[35].Column.GetCellContent(selectedCells[35].Item) as TextBox).Text;
                }
                else
                {
                    txtCord8 = (selectedCells[35].Column.GetCellContent(selectedCells[35].Item) as TextBlock).Text;
                }

                string txtCord9 = "";
                if (selectedCells[36].Column.GetCellContent(selectedCells[36].Item).GetType() == typeof(TextBox))
                {
                    txtCord9 = (selectedCells[36].Column.GetCellContent(selectedCells[36].Item) as TextBox).Text;
                }
                else
                {
                    txtCord9 = (selectedCells[36].Column.GetCellContent(selectedCells[36].Item) as TextBlock).Text;
                }

                string txtCord10 = "";
                if (selectedCells[37].Column.GetCellContent(selectedCells[37].Item).GetType() == typeof(TextBox))
                {
                    txtCord10 = (selectedCells[37].Column.GetCellContent(selectedCells[37].Item) as TextBox).Text;
                }
                else
                {
                    txtCord10 = (selectedCells[37].Column.GetCellContent(selectedCells[37].Item) as TextBlock).Text;
                }

                string txtCord11 = "";
                if (selectedCells[38].Column.GetCellContent(selectedCells[38].Item).GetType() == typeof(TextBox))
                {
                    txtCord11 = (selectedCells[38].Column.GetCellContent(selectedCells[38].Item) as TextBox).Text;
                }
                else
                {
                    txtCord11 = (selectedCells[38].Column.GetCellContent(selectedCells[38].Item) as TextBlock).Text;
                }

                string txtCord12 = "";
                if (selectedCells[39].Column.GetCellContent(selectedCells[39].Item).GetType() == typeof(TextBox))
                {
                    txtCord12 = (selectedCells[39].Column.GetCellContent(selectedCells[39].Item) as TextBox).Text;
                }
                else
                {
                    txtCord12 = (selectedCells[39].Column.GetCellContent(selectedCells[39].Item) as TextBlock).Text;
                }

                string txtGrpId = "";
                // Position 3 holds the group id, one of the two columns left visible in front of
                // the hidden block.
                if (selectedCells[3].Column.GetCellContent(selectedCells[3].Item).GetType() == typeof(TextBox))
                {
                    txtGrpId = (selectedCells[3].Column.GetCellContent(selectedCells[3].Item) as TextBox).Text;
                }
                else
                {
                    txtGrpId = (selectedCells[3].Column.GetCellContent(selectedCells[3].Item) as TextBlock).Text;
                }
                #endregion

                // Each text is paired with its field name, so a parse failure can name the field
                // in the error message.
                var textboxes = new Tuple<string, string>[]
                {
                    new Tuple<string,string>("Opacity",txtOpacity),
                    new Tuple<string,string>("X1",txtCord1),
                    new Tuple<string,string>("Y1",txtCord2),
                    new Tuple<string,string>("Z1",txtCord3),
                    new Tuple<string,string>("X2",txtCord4),
                    new Tuple<string,string>("Y2",txtCord5),
                    new Tuple<string,string>("Z2",txtCord6),
                    new Tuple<string,string>("X3",txtCord7),
                    new Tuple<string,string>("Y3",txtCord8),
                    new Tuple<string,string>("Z3",txtCord9),
                    new Tuple<string,string>("X4",txtCord10),
                    new Tuple<string,string>("Y4",txtCord11),
                    new Tuple<string,string>("Z4",txtCord12),
                    new Tuple<string,string>("GroupId",txtGrpId)
                };

                // Every field must parse as a double, including X4 to Z4 for a triangle. The first
                // failure shows its value and field and returns before the opacity, group id or
                // any vertex is written.
                foreach (Tuple<string, string> tb in textboxes)
                {
                    double d = 0;
                    int n = 0;
                    if (!double.TryParse(tb.Item2, out d) || (tb.Item1 == "GroupId" && !int.TryParse(tb.Item2, out n)))
                    {
                        var wndResult = MessageBox.Show("The value of " + (String)tb.Item2 + " is not valid for Field " + tb.Item1 + "\nPlease correct error and try it again.", "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }

                //Assign Opacity and Group Id
                curItem.MeshObj.material.opacity = Convert.ToDouble(txtOpacity);
                curItem.Opacity = Convert.ToDouble(txtOpacity);
                // The group id is also checked as a whole number above, so a value such as "2.5"
                // stops the update before ToInt32 runs here.
                curItem.MeshObj.material.groupId = Convert.ToInt32(txtGrpId);

                //Vertices Point 1
                var PosX1 = Convert.ToDouble(textboxes[1].Item2);
                var PosY1 = Convert.ToDouble(textboxes[2].Item2);
                var PosZ1 = Convert.ToDouble(textboxes[3].Item2);
                // Entered values map to scene axes as x = axis X - X1, y = Y1 - current height, z
                // = Z1 - axis Z, and the mesh position stores -z. Example: axis x 10, axis z 5,
                // height 2 and point (4, 7, 8) give x 6, y 5, z 3, so the position becomes (6, 5,
                // -3).
                double xVal = PosX1;
                double yVal = mainWnd.thisW.height_curr;
                double zVal = PosY1;
                double valZ = PosZ1;
                var x = mainWnd.thisW.Axis_master.position.x - xVal;
                var y = zVal - yVal;
                var z = valZ - mainWnd.thisW.Axis_master.position.z;
                // The difference between the new point and the old position is worked out before
                // the position is overwritten below.
                double xNew = x - curItem.MeshObj.position.x;
                double zNew = -z - curItem.MeshObj.position.z;
                double yNew = y - curItem.MeshObj.position.y;
                curItem.MeshObj.geometry.vertices[1].x -= xNew;
                curItem.MeshObj.geometry.vertices[1].z -= zNew;
                curItem.MeshObj.geometry.vertices[1].y -= yNew;
                // Point 1 becomes the mesh position itself; points 2 to 4 are then written as
                // offsets from it.
                curItem.MeshObj.position.x = x;
                curItem.MeshObj.position.y = y;
                curItem.MeshObj.position.z = -z;
                curItem.PosX1 = PosX1;
                curItem.PosY1 = PosY1;
                curItem.PosZ1 = PosZ1;
                // Height works back to the entered Y1: in the example, position y 5 plus height 2
                // gives 7.
                curItem.Height = curItem.MeshObj.position.y + mainWnd.thisW.height_curr;

                //Vertices Point 2
                var PosX2 = Convert.ToDouble(textboxes[4].Item2);
                var PosY2 = Convert.ToDouble(textboxes[5].Item2);
                var PosZ2 = Convert.ToDouble(textboxes[6].Item2);
                xVal = PosX2;
                yVal = mainWnd.thisW.height_curr;
                zVal = PosY2;
                valZ = PosZ2;
                // Point 2 uses the same conversion and is stored in vertices[1] relative to the
                // new position. Continuing the example, point (1, 2, 5) gives x 9, y 0, z 0, so
                // the vertex becomes (3, -5, 3).
                x = mainWnd.thisW.Axis_master.position.x - xVal;
                y = zVal - yVal;
                z = valZ - mainWnd.thisW.Axis_master.position.z;
                curItem.MeshObj.geometry.vertices[1].x = x - curItem.MeshObj.position.x;
                curItem.MeshObj.geometry.vertices[1].y = y - curItem.MeshObj.position.y;
                curItem.MeshObj.geometry.vertices[1].z = -z - curItem.MeshObj.position.z;
                curItem.PosX2 = PosX2;
                curItem.PosY2 = PosY2;
                curItem.PosZ2 = PosZ2;
                // Height is recomputed from the unchanged position, so it still equals Y1.
                curItem.Height = curItem.MeshObj.position.y + mainWnd.thisW.height_curr;

                //Vertices Point 3
                var PosX3 = Convert.ToDouble(textboxes[7].Item2);
                var PosY3 = Convert.ToDouble(textboxes[8].Item2);
                var PosZ3 = Convert.ToDouble(textboxes[9].Item2);
                xVal = PosX3;
                yVal = mainWnd.thisW.height_curr;
                zVal = PosY3;
                valZ = PosZ3;
                // Point 3 goes into vertices[2] by the same conversion and offset.
                x = mainWnd.thisW.Axis_master.position.x - xVal;
                y = zVal - yVal;
                z = valZ - mainWnd.thisW.Axis_master.position.z;
                curItem.MeshObj.geometry.vertices[2].x = x - curItem.MeshObj.position.x;
                curItem.MeshObj.geometry.vertices[2].y = y - curItem.MeshObj.position.y;
                curItem.MeshObj.geometry.vertices[2].z = -z - curItem.MeshObj.position.z;
                curItem.PosX3 = PosX3;
                curItem.PosY3 = PosY3;
                curItem.PosZ3 = PosZ3;
                curItem.Height = curItem.MeshObj.position.y + mainWnd.thisW.height_curr;

                // The fourth point is converted only when SideSelected is 4; for a triangle X4 to
                // Z4 are validated but not used.
                if (curItem.SideSelected == 4)
                {
                    //Vertices Point 4
                    var PosX4 = Convert.ToDouble(textboxes[10].Item2);
                    var PosY4 = Convert.ToDouble(textboxes[11].Item2);
                    var PosZ4 = Convert.ToDouble(textboxes[12].Item2);
                    xVal = PosX4;
                    yVal = mainWnd.thisW.height_curr;
                    zVal = PosY4;
                    valZ = PosZ4;
                    x = mainWnd.thisW.Axis_master.position.x - xVal;
                    y = zVal - yVal;
                    z = valZ - mainWnd.thisW.Axis_master.position.z;
                    curItem.MeshObj.geometry.vertices[3].x = x - curItem.MeshObj.position.x;
                    curItem.MeshObj.geometry.vertices[3].y = y - curItem.MeshObj.position.y;
                    curItem.MeshObj.geometry.vertices[3].z = -z - curItem.MeshObj.position.z;
                    curItem.PosX4 = PosX4;
                    curItem.PosY4 = PosY4;
                    curItem.PosZ4 = PosZ4;
                    curItem.Height = curItem.MeshObj.position.y + mainWnd.thisW.height_curr;

                    // vcoordinate holds each entered point rounded to one decimal and joined with
                    // commas; for example 4.26, 7 and 8.04 give "4.3,7,8". ToString follows the
                    // current culture, so the decimal separator may itself be a comma.
                    curItem.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(curItem.PosX1, 1).ToString() + "," + Math.Round(curItem.PosY1, 1).ToString() + "," + Math.Round(curItem.PosZ1, 1).ToString();
                    curItem.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(curItem.PosX2, 1).ToString() + "," + Math.Round(curItem.PosY2, 1).ToString() + "," + Math.Round(curItem.PosZ2, 1).ToString();
                    curItem.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(curItem.PosX3, 1).ToString() + "," + Math.Round(curItem.PosY3, 1).ToString() + "," + Math.Round(curItem.PosZ3, 1).ToString();
                    curItem.MeshObj.geometry.vertices[3].vcoordinate = Math.Round(curItem.PosX4, 1).ToString() + "," + Math.Round(curItem.PosY4, 1).ToString() + "," + Math.Round(curItem.PosZ4, 1).ToString();
                }
                else
                {
                    curItem.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(curItem.PosX1, 1).ToString() + "," + Math.Round(curItem.PosY1, 1).ToString() + "," + Math.Round(curItem.PosZ1, 1).ToString();
                    curItem.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(curItem.PosX2, 1).ToString() + "," + Math.Round(curItem.PosY2, 1).ToString() + "," + Math.Round(curItem.PosZ2, 1).ToString();
                    curItem.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(curItem.PosX3, 1).ToString() + "," + Math.Round(curItem.PosY3, 1).ToString() + "," + Math.Round(curItem.PosZ3, 1).ToString();
                    // A triangle's fourth vcoordinate is emptied so no fourth point is shown for
                    // it.
                    curItem.MeshObj.geometry.vertices[3].vcoordinate = "";
                }

                // Computed again now that the vertices are in place.
                curItem.MeshObj.geometry.computeCentroids();
                curItem.MeshObj.geometry.computeFaceNormals();
                curItem.MeshObj.geometry.computeTangents();

                // The list is rebound and any open edit committed and then cancelled, before
                // scrolling back to the row index saved at the start.
                PolygonRegistry.ItemsSource = mainWnd.thisW.PolygonsRegistry;
                PolygonRegistry.CommitEdit();
                PolygonRegistry.CancelEdit();
                PolygonRegistry.ScrollIntoView(PolygonRegistry.Items[curIndex]);
            }
        }

        private void DisplayBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var btn = e.Source as System.Windows.Controls.Primitives.ToggleButton;
                // Same caption-driven toggle as SelectBtn_Click, here for the material's
                // isDisplayed flag; any exception, such as one from a material that is not a
                // MeshBasicMaterial, is ignored.
                if (btn.Content.ToString() == "Display")
                {
                    btn.Content = "Displayed";
                    var thisP = btn.DataContext as PolygonRegistry;
                    var thisM = thisP.MeshObj.material as MeshBasicMaterial;
                    thisM.isDisplayed = true;
                }
                else if (btn.Content.ToString() == "Displayed")
                {
                    btn.Content = "Display";
                    var thisP = btn.DataContext as PolygonRegistry;
                    var thisM = thisP.MeshObj.material as MeshBasicMaterial;
                    thisM.isDisplayed = false;
                }
                PolygonRegistry.CancelEdit();
                PolygonRegistry.Items.Refresh();
                PolygonRegistry.ScrollIntoView(btn.DataContext);
            }
            catch
            {
            }
        }

        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            // Closing raises Unloaded, which detaches the grid from the shared list.
            this.Close();
        }

        private void RefreshGrid_Click(object sender, RoutedEventArgs e)
        {
            // ItemsSource is cleared first because Items.Clear is not allowed while the grid is
            // bound to a source.
            PolygonRegistry.ItemsSource = null;
            PolygonRegistry.Items.Clear();
            // Columns are cleared so that the template columns added below are not added a second
            // time.
            PolygonRegistry.Columns.Clear();
            var mainWnd = this.thisMainWindow;
            // From here the grid is rebuilt with the same per-polygon setup and columns as
            // PolygonEditor_Loaded; the positional reads in the handlers depend on both builds
            // staying the same.
            List<PolygonRegistry.TextureClass> texList = (mainWnd.thisW.TextureRegistry.Select(xl => new PolygonRegistry.TextureClass(xl.TextureId))).ToList();
            foreach (PolygonRegistry thisP in mainWnd.thisW.PolygonsRegistry)
            {
                thisP.recomputeValues(mainWnd.thisW.Axis_master.position, mainWnd.thisW.height_curr);
                List<PolygonRegistry.TextureClass> thisTexList = new List<PolygonRegistry.TextureClass>();
                thisTexList.Add(new PolygonRegistry.TextureClass(0, "Use Color"));
                thisTexList.AddRange(texList);
                thisP.TextureList = new ObservableCollection<PolygonRegistry.TextureClass>(thisTexList);
                if (thisP.MeshObj.material.map != null)
                {
                    var thisTexture = mainWnd.thisW.TextureRegistry.Find(xl => xl.TextureId == thisP.MeshObj.material.map.TextureId);
                    List<UV> newUvs = (thisP.MeshObj.material.map.UVApply.Select(xl => xl.clone())).ToList();
                    thisP.Prospect = new TextureRegistry(thisTexture.ImageSource, thisP.SideSelected, newUvs);
                }
            }
            PolygonRegistry.ItemsSource = mainWnd.thisW.PolygonsRegistry;
            itemCount = PolygonRegistry.Items.Count;

            FrameworkElementFactory comboSides = new FrameworkElementFactory(typeof(ComboBox));
            comboSides.SetBinding(ComboBox.ItemsSourceProperty, new Binding("SidesList"));
            comboSides.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("SideName"));
            comboSides.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("SideId"));
            comboSides.SetBinding(ComboBox.SelectedValueProperty, new Binding("SideSelected"));

            FrameworkElementFactory comboFace = new FrameworkElementFactory(typeof(ComboBox));
            comboFace.SetBinding(ComboBox.ItemsSourceProperty, new Binding("FacesList"));
            comboFace.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("FaceName"));
            comboFace.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("FaceId"));
            comboFace.SetBinding(ComboBox.SelectedValueProperty, new Binding("FaceSelected"));

            FrameworkElementFactory colorPicker = new FrameworkElementFactory(typeof(ColorPicker3DVD));
            colorPicker.SetBinding(ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            colorPicker.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((o, k) => SelectBtn_Click2(o, k)));
            colorPicker.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click3(o, k)));

            FrameworkElementFactory comboTextures = new FrameworkElementFactory(typeof(ComboBox));
            comboTextures.SetBinding(ComboBox.ItemsSourceProperty, new Binding("TextureList"));
            comboTextures.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("TextureName"));
            comboTextures.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("TextureId"));
            comboTextures.SetBinding(ComboBox.SelectedValueProperty, new Binding("TextureSelected"));

            FrameworkElementFactory FactoryDisplayButton = new FrameworkElementFactory(typeof(ToggleButton));
            FactoryDisplayButton.SetBinding(ToggleButton.ContentProperty, new Binding("DisplayCoordinates"));
            FactoryDisplayButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Displayed"));

            FrameworkElementFactory FactorySelectButton = new FrameworkElementFactory(typeof(ToggleButton));
            FactorySelectButton.SetBinding(ToggleButton.ContentProperty, new Binding("Selection"));
            FactorySelectButton.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Checked"));
            FactorySelectButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click(o, k)));

            FrameworkElementFactory FactoryUpdateButton = new FrameworkElementFactory(typeof(Button));
            FactoryUpdateButton.SetBinding(Button.ContentProperty, new Binding("Update"));

            FrameworkElementFactory FactoryDeleteButton = new FrameworkElementFactory(typeof(ToggleButton));
            FactoryDeleteButton.SetBinding(ToggleButton.ContentProperty, new Binding("Delete"));

            FrameworkElementFactory FactoryUvConfigureButton = new FrameworkElementFactory(typeof(ToggleButton));
            FactoryUvConfigureButton.SetBinding(ToggleButton.ContentProperty, new Binding("Configure"));

            FactoryDisplayButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => DisplayBtn_Click(o, k)));
            FactoryUpdateButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => UpdateBtn_Click(o, k)));
            FactoryDeleteButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => DeleteBtn_Click(o, k)));
            FactoryUvConfigureButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => ConfigureBtn_Click(o, k)));
            comboTextures.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler((o, k) => ConfigureComboBoxTexture_SelectionChanged(o, k)));
            comboSides.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler((o, k) => ConfigureComboBoxSides_SelectionChanged(o, k)));

            DataGridTemplateColumn dColDisplayCoords = new DataGridTemplateColumn();
            dColDisplayCoords.Header = "Coordinates Display";
            dColDisplayCoords.CellTemplate = new DataTemplate() { VisualTree = FactoryDisplayButton };

            DataGridTemplateColumn dColSelect = new DataGridTemplateColumn();
            dColSelect.Header = "Select / Identify";
            dColSelect.CellTemplate = new DataTemplate() { VisualTree = FactorySelectButton };

            DataGridTemplateColumn dColUpdate = new DataGridTemplateColumn();
            dColUpdate.Header = "Update";
            dColUpdate.CellTemplate = new DataTemplate() { VisualTree = FactoryUpdateButton };

            DataGridTemplateColumn dColDelete = new DataGridTemplateColumn();
            dColDelete.Header = "Delete";
            dColDelete.CellTemplate = new DataTemplate() { VisualTree = FactoryDeleteButton };

            //[index:19]
            DataGridTemplateColumn dColComboSides = new DataGridTemplateColumn();
            dColComboSides.Header = "Sides  ";
            dColComboSides.CellTemplate = new DataTemplate() { VisualTree = comboSides };

            //[index:21]
            DataGridTemplateColumn dColComboFace = new DataGridTemplateColumn();
            dColComboFace.Header = "Face  ";
            dColComboFace.CellTemplate = new DataTemplate() { VisualTree = comboFace };

            //[index:22]
            DataGridTemplateColumn dColColor = new DataGridTemplateColumn();
            dColColor.Header = "Color";
            dColColor.Width = new DataGridLength(50, DataGridLengthUnitType.Pixel);
            dColColor.CellTemplate = new DataTemplate() { VisualTree = colorPicker };

            //[index:25]
            DataGridTemplateColumn dColComboTextures = new DataGridTemplateColumn();
            dColComboTextures.Header = "Texture Id";
            dColComboTextures.Width = new DataGridLength(70, DataGridLengthUnitType.Pixel);
            dColComboTextures.CellTemplate = new DataTemplate() { VisualTree = comboTextures };

            //[index:26]
            DataGridTemplateColumn dColConfigUV = new DataGridTemplateColumn();
            dColConfigUV.Header = "UV Map";
            dColConfigUV.CellTemplate = new DataTemplate() { VisualTree = FactoryUvConfigureButton };

            // The column count is read after the source was reassigned above, exactly as at load
            // time.
            dColDisplayCoords.DisplayIndex = PolygonRegistry.Columns.Count;
            dColSelect.DisplayIndex = PolygonRegistry.Columns.Count + 1;
            dColUpdate.DisplayIndex = PolygonRegistry.Columns.Count + 2;
            dColDelete.DisplayIndex = PolygonRegistry.Columns.Count + 3;
            dColComboSides.DisplayIndex = 19;
            dColComboFace.DisplayIndex = 21;
            dColColor.DisplayIndex = 22;
            dColComboTextures.DisplayIndex = 25;
            dColConfigUV.DisplayIndex = 26;

            PolygonRegistry.Columns.Add(dColDisplayCoords);
            PolygonRegistry.Columns.Add(dColSelect);
            PolygonRegistry.Columns.Add(dColUpdate);
            PolygonRegistry.Columns.Add(dColDelete);
            PolygonRegistry.Columns.Add(dColComboSides);
            PolygonRegistry.Columns.Add(dColComboFace);
            PolygonRegistry.Columns.Add(dColColor);
            PolygonRegistry.Columns.Add(dColComboTextures);
            PolygonRegistry.Columns.Add(dColConfigUV);

            // The same positions are hidden as at load, and at least 41 columns are needed here
            // too.
            PolygonRegistry.Columns[0].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[1].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[4].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[5].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[6].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[7].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[8].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[9].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[10].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[11].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[12].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[13].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[14].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[15].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[16].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[17].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[18].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[19].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[20].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[21].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[35].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[36].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[37].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[38].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[39].Visibility = Visibility.Hidden;
            PolygonRegistry.Columns[40].Visibility = Visibility.Hidden;
        }

        private void Button_Click_Mass_Update(object sender, RoutedEventArgs e)
        {
            int iDelete = 0;
            // Deletes every polygon whose GroupId equals the entered whole number, after a
            // confirmation that states how many will go.
            if (!int.TryParse(txtDeleteGrp.Text, out iDelete))
            {
                MessageBox.Show("Place enter a valid value for Group Id", "Incorrect Group Id Value", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                var mainWnd = this.thisMainWindow;
                var filteredPolygonRegistry = mainWnd.thisW.PolygonsRegistry.FindAll(lst => lst.GroupId == iDelete);
                if (filteredPolygonRegistry.Count == 0)
                {
                    MessageBox.Show("There are no polygons related to Group Id = " + iDelete.ToString(), "Incorrect Group Id Value", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    var delRes = MessageBox.Show("Are you sure you want to delete (" + filteredPolygonRegistry.Count + ") polygons from Group Id " + iDelete.ToString() + "?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (delRes == MessageBoxResult.Yes)
                    {
                        // Meshes are removed from the scene using the list FindAll returned,
                        // before RemoveAll drops the matching rows from the shared list.
                        foreach (PolygonRegistry t in filteredPolygonRegistry)
                        {
                            mainWnd.thisW.scene.remove(t.MeshObj);
                        }
                        mainWnd.thisW.PolygonsRegistry.RemoveAll(lst => lst.GroupId == iDelete);
                        mainWnd.thisW.DeleteACLine();
                        // itemCount is not updated here, so the next mouse press sees a different
                        // count and rebuilds the grid.
                        PolygonRegistry.ItemsSource = mainWnd.thisW.PolygonsRegistry;
                        PolygonRegistry.CancelEdit();
                    }
                }
            }
        }

        private void Button_Click_Mass_Update_Grp(object sender, RoutedEventArgs e)
        {
            int newGrp = 0;
            if (!int.TryParse(txtChangeGrp.Text, out newGrp))
            {
                MessageBox.Show("Place enter a valid value for Group Id", "Incorrect Group Id Value", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                var mainWnd = this.thisMainWindow;
                var selectedPoly = new List<PolygonRegistry>();
                // "Selected" here means the material's isSelected flag set by the grid's select
                // toggle, not the grid's own row selection.
                foreach (PolygonRegistry t in mainWnd.thisW.PolygonsRegistry)
                {
                    var a = t;
                    var thisM = a.MeshObj.material as MeshBasicMaterial;
                    if (thisM.isSelected)
                    {
                        selectedPoly.Add(a);
                    }
                }
                if (selectedPoly.Count == 0)
                {
                    MessageBox.Show("There are no polygons selected to apply a group id to", "No Polygons Selected", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    foreach (PolygonRegistry t in selectedPoly)
                    {
                        var a = t;
                        // Both the row's GroupId and the material's groupId are set; the mass
                        // delete above filters on the row's value.
                        a.GroupId = newGrp;
                        a.MeshObj.material.groupId = newGrp;
                    }
                    mainWnd.thisW.DeleteACLine();
                    PolygonRegistry.ItemsSource = mainWnd.thisW.PolygonsRegistry;
                    PolygonRegistry.CancelEdit();
                    PolygonRegistry.Items.Refresh();
                }
            }
        }

        private void ComboBoxItem_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void ComMultiTextures_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var mainWnd = this.thisMainWindow;
            ComMultiTextures.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                // The list is rebuilt only when its length differs from the texture count plus the
                // "Select Id" placeholder, so a change of ids that keeps the same count keeps the
                // old entries.
                if (ComMultiTextures.Items.Count != mainWnd.thisW.TextureRegistry.Count + 1)
                {
                    ComMultiTextures.Items.Clear();
                    ComboBoxItem comboBoxItem = new ComboBoxItem();
                    comboBoxItem.Content = "Select Id";
                    // Tag "-1" marks the placeholder; the configure handler refuses index 0 before
                    // any Tag is parsed.
                    comboBoxItem.Tag = "-1";
                    ComMultiTextures.Items.Add(comboBoxItem);
                    foreach (TextureRegistry txRegistry in mainWnd.thisW.TextureRegistry)
                    {
                        comboBoxItem = new ComboBoxItem();
                        comboBoxItem.Content = txRegistry.TextureId.ToString();
                        comboBoxItem.Tag = txRegistry.TextureId.ToString();
                        ComMultiTextures.Items.Add(comboBoxItem);
                    }
                }
            }));
        }

        private void BtnConfigureMultiTextureUvs_Click(object sender, RoutedEventArgs e)
        {
            var mainWnd = this.thisMainWindow;
            var selectedPoly = new List<PolygonRegistry>();
            // Gathers every polygon whose material has isSelected set, in list order.
            foreach (PolygonRegistry t in mainWnd.thisW.PolygonsRegistry)
            {
                var a = t;
                var thisM = a.MeshObj.material as MeshBasicMaterial;
                if (thisM.isSelected)
                {
                    selectedPoly.Add(a);
                }
            }
            if (selectedPoly.Count == 0)
            {
                MessageBox.Show("There are no polygons selected to apply a texture to", "No Polygons Selected", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                // Index 0 is the placeholder and -1 means nothing is chosen; both are refused.
                if (ComMultiTextures.SelectedIndex <= 0)
                {
                    var result = MessageBox.Show("Please select a texture id before using the multi texturer for polygons.", "Unable to Use UV Configurator", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    var txtTextureId = ((ComboBoxItem)ComMultiTextures.SelectedItem).Tag.ToString();
                    // The Tag text is converted inside the lookup for each texture compared; an id
                    // with no match leaves tRegistry null and nothing opens.
                    var tRegistry = mainWnd.thisW.TextureRegistry.Find(tr => tr.TextureId == Convert.ToInt32(txtTextureId));
                    if (tRegistry != null)
                    {
                        var configWnd = new UVConfiguratorMultipleTextures();
                        configWnd.imgSrc = tRegistry.ImageSource;
                        configWnd.thisMainWindow = mainWnd;
                        configWnd.thisT = tRegistry;
                        // The configurator receives the selected polygons and the main window, and
                        // is always opened with the Face3 layout, whatever side counts those
                        // polygons have.
                        configWnd.PolygonsSelected = selectedPoly;
                        configWnd.ConfiguratorType = UVConfiguratorMultipleTextures.UVType.Face3;
                        configWnd.Show();
                    }
                }
            }
        }
    }
}
