/*
 * Runs a WPF window where new polygons are drafted as rows of the PolygonRegistry data grid before
 * they join the main window's scene. The draft rows live in thesePAdds. PolygonEditor_Loaded and
 * RefreshGrid_Click both bind the grid to that list, give each row its texture choices, and append
 * template columns for an Add button, side and face pickers, a color picker, a texture picker and
 * a UV button. The cell handlers find sibling cells by their position among the current row's
 * selected cells, then read the combo boxes or text shown there. UpdateBtn_Click turns a draft row
 * into mesh geometry in world coordinates, hands a new entry to the main window's PolygonsRegistry
 * and scene, and drops the draft. thisMainWindow must be set before the window loads, because
 * every path reaches the scene and the texture registry through main.thisW.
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
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Vector_Functions_3D;
using _3dVectorDrawer;
using _3dVectorDrawer.UserControls;
using System.Collections.ObjectModel;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for PolygonEditorAdd.xaml
    /// </summary>
    public partial class PolygonEditorAdd : Window
    {
        /// <summary>
        /// Canvas settings are held as plain backing fields behind pass-through properties; width
        /// and height start at 0.
        /// </summary>
        private int m_CanvasWidth = 0;
        public int CanvasWidth
        {
            get { return m_CanvasWidth; }
            set { m_CanvasWidth = value; }
        }

        private int m_CanvasHeight = 0;
        public int CanvasHeight
        {
            get { return m_CanvasHeight; }
            set { m_CanvasHeight = value; }
        }

        private string m_CanvasBackgroundColor = "";
        public string CanvasBackgroundColor
        {
            get { return m_CanvasBackgroundColor; }
            set { m_CanvasBackgroundColor = value; }
        }

        private string m_CanvasAxisColor = "";
        public string CanvasAxisColor
        {
            get { return m_CanvasAxisColor; }
            set { m_CanvasAxisColor = value; }
        }

        /// <summary>
        /// Source of ids for draft rows. It is static, so every instance of this window shares it.
        /// Each new row takes the current value and then decrements it, so ids run -1, -2, -3 and
        /// so on, and they don't repeat while only these decrements change the counter.
        /// </summary>
        public static int THREE_PolygonRegistryCountAdd = -1;
        /// <summary>
        /// Owning main window. It must be assigned before the window loads, because Loaded, the
        /// add, delete and texture handlers, and the grid rebuild all dereference it to reach
        /// thisW.
        /// </summary>
        public MainWindow thisMainWindow = null;

        /// <summary>
        /// Number of grid items recorded at the last rebuild. PolygonEditor_PreviewMouseDown
        /// compares it with thesePAdds.Count to notice when the grid no longer shows the draft
        /// list.
        /// </summary>
        private int itemCount = 0;

        /// <summary>
        /// Draft polygons shown in the grid. A row leaves this list in UpdateBtn_Click, when its
        /// mesh is handed to the main window.
        /// </summary>
        public List<PolygonRegistry> thesePAdds = new List<PolygonRegistry>();
        public List<TextureRegistry> TextureRegistryAdds = new List<TextureRegistry>();

        /// <summary>
        /// Only the window events are wired here. The grid's template columns are built on Loaded,
        /// after the caller has had the chance to set thisMainWindow and supply drafts.
        /// </summary>
        public PolygonEditorAdd()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(PolygonEditor_Loaded);
            this.Unloaded += new RoutedEventHandler(PolygonEditor_Unloaded);
            this.PreviewMouseDown += new MouseButtonEventHandler(PolygonEditor_PreviewMouseDown);
        }

        /// <summary>
        /// Detaches the grid from the draft list when the window unloads. Every exception is
        /// swallowed, so unloading continues whatever happens here.
        /// </summary>
        private void PolygonEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // PolygonRegistry here is the grid element from the markup. It shares its name
                // with the row type PolygonRegistry that the handlers use in casts and
                // constructors.
                if (PolygonRegistry != null)
                {
                    PolygonRegistry.ItemsSource = null;
                }
            }
            catch (Exception eX)
            {

            }
        }

        /// <summary>
        /// Builds the grid the first time the window is shown. Each draft gets its texture choices.
        /// A draft whose mesh already has a texture map also gets a Prospect, rebuilt from that
        /// texture's image, the row's SideSelected and a new list of the map's UVs passed through
        /// clone(), so the UV editor starts from the existing mapping.
        /// </summary>
        private void PolygonEditor_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindow main = this.thisMainWindow;

            // Drafts supplied before loading are kept as they are; only an empty list is seeded
            // with two blank rows.
            if (thesePAdds.Count == 0)
            {

                // Post-decrement: on the first window the rows get ids -1 and -2, and the counter
                // is left at -3 for the next row.
                thesePAdds.Add(new PolygonRegistry(false, THREE_PolygonRegistryCountAdd--));
                thesePAdds.Add(new PolygonRegistry(false, THREE_PolygonRegistryCountAdd--));
            }

            // One choice per registered texture, keyed by its TextureId. The same choice objects
            // are added to every row's own list below.
            var TextureList = main.thisW.TextureRegistry.Select(xl => new PolygonRegistry.TextureClass(xl.TextureId)).ToList();

            foreach (var thisP in thesePAdds)
            {
                // Choice 0 means no texture. The handlers treat a selected id of 0 as
                // use-the-color and look up any id above 0 in the texture registry.
                List<PolygonRegistry.TextureClass> tList = new List<PolygonRegistry.TextureClass>() { new PolygonRegistry.TextureClass(0, "Use Color") };
                tList.AddRange(TextureList);

                // Each row gets its own collection, so a row's combo list can be replaced without
                // touching the other rows.
                thisP.TextureList = new ObservableCollection<PolygonRegistry.TextureClass>(tList);

                if (thisP.MeshObj.material.map != null)
                {
                    var foundTexture = main.thisW.TextureRegistry.Find(xl => xl.TextureId == thisP.MeshObj.material.map.TextureId);
                    var tUvs = thisP.MeshObj.material.map.UVApply.Select(xl => xl.clone()).ToList();
                    thisP.Prospect = new TextureRegistry(foundTexture.ImageSource, thisP.SideSelected, tUvs);
                }
            }

            // The drafts are bound before the columns are added, so itemCount holds the row count
            // that the PreviewMouseDown check starts from.
            PolygonRegistry.ItemsSource = thesePAdds;
            itemCount = PolygonRegistry.Items.Count;

            // Each factory below is the visual tree of one template column. The combo boxes bind
            // their choice list, display name, value key and selected value to properties of the
            // row, so a choice made in a cell is written back to that row's PolygonRegistry
            // object.
            FrameworkElementFactory f1 = new FrameworkElementFactory(typeof(ComboBox));
            f1.SetBinding(ComboBox.ItemsSourceProperty, new Binding("SidesList"));
            f1.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("SideName"));
            f1.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("SideId"));
            f1.SetBinding(ComboBox.SelectedValueProperty, new Binding("SideSelected"));

            FrameworkElementFactory f2 = new FrameworkElementFactory(typeof(ComboBox));
            f2.SetBinding(ComboBox.ItemsSourceProperty, new Binding("FacesList"));
            f2.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("FaceName"));
            f2.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("FaceId"));
            f2.SetBinding(ComboBox.SelectedValueProperty, new Binding("FaceSelected"));

            // When the color picker loses focus, SelectBtn_Click2 copies its color to the current
            // row. Any button click inside the picker starts a grid edit through SelectBtn_Click3.
            FrameworkElementFactory f3 = new FrameworkElementFactory(typeof(ColorPicker3DVD));
            f3.SetBinding(ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            f3.AddHandler(ColorPicker3DVD.LostFocusEvent, new RoutedEventHandler((o, k) => SelectBtn_Click2(o, k)));
            f3.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click3(o, k)));

            FrameworkElementFactory f4 = new FrameworkElementFactory(typeof(ComboBox));
            f4.SetBinding(ComboBox.ItemsSourceProperty, new Binding("TextureList"));
            f4.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("TextureName"));
            f4.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("TextureId"));
            f4.SetBinding(ComboBox.SelectedValueProperty, new Binding("TextureSelected"));

            // The Add button runs UpdateBtn_Click for the current row. The toggle button, labelled
            // by the row's Configure property, opens the UV editor through ConfigureBtn_Click.
            FrameworkElementFactory eb = new FrameworkElementFactory(typeof(Button));
            eb.SetValue(Button.ContentProperty, "Add Polygon");

            FrameworkElementFactory eb5 = new FrameworkElementFactory(typeof(ToggleButton));
            eb5.SetBinding(ToggleButton.ContentProperty, new Binding("Configure"));

            eb.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => UpdateBtn_Click(o, k)));
            eb5.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler((o, k) => ConfigureBtn_Click(o, k)));

            // A change to either the texture choice or the side choice rebuilds the row's
            // Prospect, because the image and the side count together decide which UV layout
            // applies.
            f4.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler((o, k) => ConfigureComboBoxTexture_SelectionChanged(o, k)));
            f1.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler((o, k) => ConfigureComboBoxSides_SelectionChanged(o, k)));

            var channelIdCell = new DataGridTemplateColumn();
            channelIdCell.Header = "Add";
            channelIdCell.CellTemplate = new DataTemplate { VisualTree = eb };

            var channelIdCell1 = new DataGridTemplateColumn();
            channelIdCell1.Header = "Sides  ";
            channelIdCell1.CellTemplate = new DataTemplate { VisualTree = f1 };

            var channelIdCell2 = new DataGridTemplateColumn();
            channelIdCell2.Header = "Face  ";
            channelIdCell2.CellTemplate = new DataTemplate { VisualTree = f2 };

            var channelIdCell3 = new DataGridTemplateColumn();
            channelIdCell3.Header = "Color";
            channelIdCell3.CellTemplate = new DataTemplate { VisualTree = f3 };
            channelIdCell3.Width = new DataGridLength(50, DataGridLengthUnitType.Pixel);

            var channelIdCell4 = new DataGridTemplateColumn();
            channelIdCell4.Header = "Texture Id";
            channelIdCell4.CellTemplate = new DataTemplate { VisualTree = f4 };
            channelIdCell4.Width = new DataGridLength(70, DataGridLengthUnitType.Pixel);

            var channelIdCell5 = new DataGridTemplateColumn();
            channelIdCell5.Header = "UV Map";
            channelIdCell5.CellTemplate = new DataTemplate { VisualTree = eb5 };

            // Columns.Count is read before any template column is added, so the Add button goes
            // after all existing columns. The other display indexes, 19, 21, 22 and 25, are the
            // same positions the handlers use among a row's selected cells for the side, face,
            // color and texture cells, so changing one of them means changing those handlers as
            // well.
            channelIdCell.DisplayIndex = PolygonRegistry.Columns.Count;
            channelIdCell1.DisplayIndex = 19;
            channelIdCell2.DisplayIndex = 21;
            channelIdCell3.DisplayIndex = 22;
            channelIdCell4.DisplayIndex = 25;
            channelIdCell5.DisplayIndex = 26;

            PolygonRegistry.Columns.Add(channelIdCell);
            PolygonRegistry.Columns.Add(channelIdCell1);
            PolygonRegistry.Columns.Add(channelIdCell2);
            PolygonRegistry.Columns.Add(channelIdCell3);
            PolygonRegistry.Columns.Add(channelIdCell4);
            PolygonRegistry.Columns.Add(channelIdCell5);

            // These indexes address the Columns collection after the six template columns have
            // been appended, not the display order. Below 41, only columns 2, 3 and 22 to 34 stay
            // visible. RefreshGrid_Click repeats this exact list, so the two lists must be kept in
            // step.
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

        /// <summary>
        /// Runs before any mouse press in the window is handled. For example, after DeleteBtn_Click
        /// binds the grid to the main registry and stores that registry's item count, a count
        /// different from thesePAdds.Count makes the next press rebuild the grid from the drafts.
        /// </summary>
        private void PolygonEditor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MainWindow main = this.thisMainWindow;

                if (PolygonRegistry != null)
                {
                    // Equal counts mean the grid still matches the drafts, so nothing is rebuilt
                    // and the press goes through untouched.
                    if (thesePAdds.Count != itemCount)
                    {
                        RefreshGrid_Click(new object(), new RoutedEventArgs());

                        // Keeps the selected row in view after the rebuild. SelectedIndex is -1
                        // when nothing is selected, so scrolling is skipped in that case.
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
                // On any failure the stored count is resynced to the grid, so the next press
                // compares against what is shown now.
                itemCount = PolygonRegistry.Items.Count;
            }
        }

        /// <summary>
        /// Runs when a row's texture choice changes. For an id above 0 it looks up that texture and
        /// reads the row's side choice from position 19 of the current item's selected cells; that
        /// cell's content presenter holds the ComboBox as its first visual child. It converts the
        /// side name to a number, for example "4" to 4, and sets a new Prospect from the texture
        /// image and that side count. An id of 0 or no selection leaves Prospect as it was.
        /// </summary>
        private void ConfigureComboBoxTexture_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                MainWindow main = this.thisMainWindow;

                var checkSides = sender as ComboBox;
                // The row is taken from the grid's CurrentItem, not from the sender's DataContext,
                // so the grid's current row must be the row whose combo changed.
                var thisP = PolygonRegistry.CurrentItem as PolygonRegistry;
                var currentPolygonValue = (PolygonRegistry.TextureClass)checkSides.SelectedItem;

                if (currentPolygonValue != null)
                {
                    // Convert.ToInt16 turns the id into a short, which is then widened to int.
                    int CurrentTextureId = Convert.ToInt16(currentPolygonValue.TextureId);

                    if (CurrentTextureId > 0)
                    {
                        var foundTexture = main.thisW.TextureRegistry.Find(xl => xl.TextureId == CurrentTextureId);
                        var lstAddCell = PolygonRegistry.SelectedCells.Where(c => c.Item == thisP).ToList();

                        if (lstAddCell.Count > 0)
                        {
                            // The Count check only guards the empty case. A list with 19 or fewer
                            // cells throws at [19], ends in the catch and changes nothing.
                            var cellInfoSide = lstAddCell[19];
                            var cellContentSide = cellInfoSide.Column.GetCellContent(cellInfoSide.Item) as ContentPresenter;
                            var cmbSideBox = VisualTreeHelper.GetChild(cellContentSide, 0) as ComboBox;

                            var currentSidesValue = (PolygonRegistry.SidesClass)cmbSideBox.SelectedItem;
                            int SideValueId = Convert.ToInt16(currentSidesValue.SideName);

                            thisP.Prospect = new TextureRegistry(foundTexture.ImageSource, SideValueId, true);
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Mirror of the texture handler for the side choice. The new side count is applied only
        /// when the same row's texture combo, at position 25 of its selected cells, holds an id
        /// above 0. Prospect is then rebuilt from that texture's image. With "Use Color" selected,
        /// a side change leaves Prospect untouched.
        /// </summary>
        private void ConfigureComboBoxSides_SelectionChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                MainWindow main = this.thisMainWindow;

                var checkSides = sender as ComboBox;
                var thisP = PolygonRegistry.CurrentItem as PolygonRegistry;
                var currentPolygonValue = (PolygonRegistry.SidesClass)checkSides.SelectedItem;
                // Cells are matched to the row by reference to the current item, so cells of other
                // selected rows are ignored.
                List<DataGridCellInfo> lstCell = PolygonRegistry.SelectedCells.Where(c => c.Item == thisP).ToList();

                if (lstCell.Count > 0)
                {
                    if (currentPolygonValue != null)
                    {
                        var cellInfoTexture = lstCell[25];
                        var cellContentTexture = cellInfoTexture.Column.GetCellContent(cellInfoTexture.Item) as ContentPresenter;
                        var cmbTexureBox = VisualTreeHelper.GetChild(cellContentTexture, 0) as ComboBox;

                        var currentTextureValue = (PolygonRegistry.TextureClass)cmbTexureBox.SelectedItem;

                        if (currentTextureValue != null)
                        {
                            int CurrentTextureId = Convert.ToInt16(currentTextureValue.TextureId);

                            if (CurrentTextureId > 0)
                            {
                                // The side name is parsed as a number, so a side entry named "3"
                                // yields 3.
                                int SideValueId = Convert.ToInt16(currentPolygonValue.SideName);
                                var foundTexture = main.thisW.TextureRegistry.Find(xl => xl.TextureId == CurrentTextureId);
                                thisP.Prospect = new TextureRegistry(foundTexture.ImageSource, SideValueId, true);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Opens the UV editor for the current row. The row needs a Prospect, which Loaded,
        /// RefreshGrid_Click and the two combo handlers set; without one, or with texture id 0
        /// selected, a warning is shown instead. The editor is given the Prospect object itself as
        /// thisT, the same object UpdateBtn_Click later reads its Uvs from. Show is not modal, so
        /// this handler returns while the editor stays open.
        /// </summary>
        private void ConfigureBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var toggButton = sender as ToggleButton;
                var thisP = PolygonRegistry.CurrentItem as PolygonRegistry;

                if (thisP.Prospect != null)
                {
                    UVConfigurator cfg = new UVConfigurator();
                    cfg.imgSrc = thisP.Prospect.ImageSource;
                    cfg.thisT = thisP.Prospect;

                    // When this row has no selected cells, no editor and no warning appear.
                    List<DataGridCellInfo> lstCell = PolygonRegistry.SelectedCells.Where(c => c.Item == thisP).ToList();

                    if (lstCell.Count > 0)
                    {
                        var cellInfoTexture = lstCell[25];
                        var cellContentTexture = cellInfoTexture.Column.GetCellContent(cellInfoTexture.Item) as ContentPresenter;
                        var cmbTextureBox = VisualTreeHelper.GetChild(cellContentTexture, 0) as ComboBox;

                        var currentTextureValue = (PolygonRegistry.TextureClass)cmbTextureBox.SelectedItem;

                        if (currentTextureValue != null)
                        {
                            int CurrentTextureId = Convert.ToInt16(currentTextureValue.TextureId);

                            // Prospect can remain set while the combo shows "Use Color", so the
                            // selected texture is checked as well.
                            if (CurrentTextureId == 0)
                            {
                                MessageBoxResult result = MessageBox.Show("There are no textures linked to polygon id: " + thisP.PolygonId + ".\n" +
                                    "PLease link to a texture before trying to update the UVs", "Cannot edit UVs", MessageBoxButton.OK, MessageBoxImage.Warning);

                                return;
                            }
                        }

                        var cellInfoSide = lstCell[19];
                        var cellContentSide = cellInfoSide.Column.GetCellContent(cellInfoSide.Item) as ContentPresenter;
                        var cmbSidesBox = VisualTreeHelper.GetChild(cellContentSide, 0) as ComboBox;

                        var currentTexturesValue = (PolygonRegistry.SidesClass)cmbSidesBox.SelectedItem;
                        // A side name of 3 picks the three-point layout; any other number picks
                        // the four-point layout.
                        int sideValue = Convert.ToInt16(currentTexturesValue.SideName);

                        if (sideValue == 3)
                        {
                            cfg.ConfiguratorType = UVConfigurator.UVType.Face3;
                        }
                        else
                        {
                            cfg.ConfiguratorType = UVConfigurator.UVType.Face4;
                        }

                        // The editor opens only after both the texture check and the side read
                        // succeed. Any exception along the way, such as a missing cell at position
                        // 19 or 25, is swallowed and nothing opens.
                        cfg.Show();
                    }
                }
                else
                {
                    MessageBoxResult result = MessageBox.Show("There are no textures linked to polygon id: " + thisP.PolygonId + ".\n" +
                                    "PLease link to a texture before trying to update the UVs", "Cannot edit UVs", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Toggles the selection flag on the row's MeshBasicMaterial by flipping the button text
        /// between "Select" and "Selected". A button showing any other text only triggers the
        /// refresh below.
        /// </summary>
        private void SelectBtn_Click(object sender, RoutedEventArgs e)
        {
            var selButton = e.Source as ToggleButton;

            if (selButton.Content.ToString() == "Select")
            {
                selButton.Content = "Selected";

                var thisP = selButton.DataContext as PolygonRegistry;
                var thisMaterial = thisP.MeshObj.material as MeshBasicMaterial;
                thisMaterial.isSelected = true;
            }
            else if (selButton.Content.ToString() == "Selected")
            {
                selButton.Content = "Select";

                var thisP = selButton.DataContext as PolygonRegistry;
                var thisMaterial = thisP.MeshObj.material as MeshBasicMaterial;
                thisMaterial.isSelected = false;
            }

            // The edit is cancelled first because Items.Refresh is not allowed while an edit
            // transaction is open.
            PolygonRegistry.CancelEdit();
            PolygonRegistry.Items.Refresh();
            PolygonRegistry.ScrollIntoView(selButton.DataContext);
        }

        /// <summary>
        /// Copies the picker's current color into the grid's current row when the picker loses
        /// focus.
        /// </summary>
        private void SelectBtn_Click2(object sender, RoutedEventArgs e)
        {
            var z = (ColorPicker3DVD)sender;
            var thisP = PolygonRegistry.CurrentItem as PolygonRegistry;
            thisP.SelectedColor = z.getWindowsMediaColor();
        }

        /// <summary>
        /// Starts an edit on the grid whenever a button inside the color picker is clicked.
        /// </summary>
        private void SelectBtn_Click3(object sender, RoutedEventArgs e)
        {
            PolygonRegistry.BeginEdit();
        }

        /// <summary>
        /// After confirmation, this removes the current row's polygon from the main registry and
        /// its mesh from the scene, then calls DeleteACLine. The grid is then bound to the main
        /// registry instead of the drafts, and itemCount is taken from it; if that count differs
        /// from thesePAdds.Count, the next mouse press binds the drafts again.
        /// </summary>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            var selButton = sender as ToggleButton;
            var thisP = PolygonRegistry.CurrentItem as PolygonRegistry;

            MessageBoxResult result = MessageBox.Show("Are you sure you want to delete Polygon Id " + thisP.PolygonId + "?",
                "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                MainWindow main = this.thisMainWindow;

                main.thisW.PolygonsRegistry.Remove(thisP);
                main.thisW.scene.remove(thisP.MeshObj);
                main.thisW.DeleteACLine();

                // Rebinding after the removal shows the registry without the deleted entry.
                // CancelEdit precedes Items.Refresh for the same reason as in SelectBtn_Click.
                PolygonRegistry.ItemsSource = main.thisW.PolygonsRegistry;
                PolygonRegistry.CancelEdit();
                PolygonRegistry.Items.Refresh();
                itemCount = PolygonRegistry.Items.Count;
            }
        }

        /// <summary>
        /// Turns the current draft row into a finished polygon. After a Yes, it reads the row's
        /// cells by position, then sets the color, texture map, faces and UVs. Next it checks the
        /// numeric text cells, converts the typed points to world coordinates relative to the main
        /// window's axis and height, recomputes the derived geometry, and hands a new registry
        /// entry to the main window. Choosing No leaves everything unchanged.
        /// </summary>
        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            var selButton = sender as ToggleButton;
            var thisP = PolygonRegistry.CurrentItem as PolygonRegistry;

            MessageBoxResult result = MessageBox.Show("Are you sure you want to Add Polygon Id " + thisP.PolygonId + " ?",
                "Add Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);

            MainWindow main = this.thisMainWindow;
            int index = PolygonRegistry.SelectedIndex;

            if (result == MessageBoxResult.Yes)
            {
                // Every cell read below indexes this list by position. The row must have cells at
                // positions 3, 19, 21, 22, 25 and 27 to 39 among its selected cells, or the
                // indexing throws.
                var lstCell = PolygonRegistry.SelectedCells.Where(c => c.Item == thisP).ToList();

                // Position 22 is the color column's slot; its content presenter holds the
                // ColorPicker3DVD as its first visual child.
                var cellInfoOpacity = lstCell[22];
                var cellContentOpacity = cellInfoOpacity.Column.GetCellContent(cellInfoOpacity.Item) as ContentPresenter;
                var cpOpacity = VisualTreeHelper.GetChild(cellContentOpacity, 0) as ColorPicker3DVD;
                // getColorRGB supplies four channels, read here as red, green, blue and alpha.
                double[] arrOpacity = cpOpacity.getColorRGB();

                Vector_Functions_3D.Color tempMaterialColor = new Vector_Functions_3D.Color();
                tempMaterialColor.r = arrOpacity[0];
                tempMaterialColor.g = arrOpacity[1];
                tempMaterialColor.b = arrOpacity[2];
                tempMaterialColor.a = arrOpacity[3];

                // The row's SelectedColor is always stored opaque with alpha 255, while the
                // material color keeps the picker's alpha in its a channel.
                thisP.SelectedColor = System.Windows.Media.Color.FromArgb(255, (byte)tempMaterialColor.R(), (byte)tempMaterialColor.G(), (byte)tempMaterialColor.B());
                thisP.MeshObj.material.color = tempMaterialColor;

                // cmbSidesBox is read from position 21, the face combo's slot, and cmbTextureBox
                // from position 19, the slot the other handlers read as the side count. Below,
                // cmbTextureBox.SelectedIndex picks three or four points (0 or 1), and
                // cmbSidesBox.SelectedIndex picks which way the face is wound.
                var cellInfoSide = lstCell[21];
                var cellContentSide = cellInfoSide.Column.GetCellContent(cellInfoSide.Item) as ContentPresenter;
                var cmbSidesBox = VisualTreeHelper.GetChild(cellContentSide, 0) as ComboBox;

                var cellInfoTexture = lstCell[19];
                var cellContentTexture = cellInfoTexture.Column.GetCellContent(cellInfoTexture.Item) as ContentPresenter;
                var cmbTextureBox = VisualTreeHelper.GetChild(cellContentTexture, 0) as ComboBox;

                // Existing faces and UV arrays are emptied, so the faces added below are the
                // mesh's only ones, and fIndex counts those faces from 0.
                thisP.MeshObj.geometry.faces = new Face[] { };
                thisP.MeshObj.geometry.faceUvs = new object[][] { };
                thisP.MeshObj.geometry.faceVertexUvs = new object[][][] { };

                var cellInfoTexureId = lstCell[25];
                var cellContentTextureId = cellInfoTexureId.Column.GetCellContent(cellInfoTexureId.Item) as ContentPresenter;
                var cmbTextureIdBox = VisualTreeHelper.GetChild(cellContentTextureId, 0) as ComboBox;
                var currentTextureValue = (PolygonRegistry.TextureClass)cmbTextureIdBox.SelectedItem;

                int CurrentTextureId = 0;
                List<UV> uvArr = new List<UV>();

                // Three cases decide the map and the UVs. A texture id above 0 builds a new map
                // from Prospect and uses Prospect.Uvs for the faces. Id 0 clears both the map and
                // Prospect. No selection clears the map but keeps Prospect. The last two cases use
                // placeholder UVs of (1,1), three or four of them to match the point count.
                if (currentTextureValue != null)
                {
                    CurrentTextureId = Convert.ToInt16(currentTextureValue.TextureId);

                    if (CurrentTextureId > 0)
                    {
                        TextureRegistry ImageObj = thisP.Prospect;
                        uvArr = ImageObj.Uvs;

                        // The image is loaded from Prospect.ImageSource read as a URI. The new
                        // Texture takes its TextureId from the selected combo value rather than
                        // from Prospect, and its UVApply gets a new list of cloned UVs.
                        Texture aText = new Texture(new BitmapImage(new Uri(ImageObj.ImageSource)));
                        aText.cropped = ImageObj.TextureObj.cropped.Clone();
                        aText.TextureId = CurrentTextureId;

                        aText.UVApply = uvArr.Select(item => item.clone()).ToList();

                        thisP.MeshObj.material.map = aText;
                    }
                    else
                    {
                        // With "Use Color" chosen, both the map and Prospect are cleared, so
                        // ConfigureBtn_Click warns until a texture is picked again.
                        thisP.MeshObj.material.map = null;
                        thisP.Prospect = null;

                        if (cmbTextureBox.SelectedIndex == 0)
                        {
                            uvArr = new List<UV>() { new UV(1, 1), new UV(1, 1), new UV(1, 1) };
                        }
                        else
                        {
                            uvArr = new List<UV>() { new UV(1, 1), new UV(1, 1), new UV(1, 1), new UV(1, 1) };
                        }
                    }
                }
                else
                {
                    // With no texture selection at all, the map is cleared but Prospect is left in
                    // place.
                    thisP.MeshObj.material.map = null;

                    if (cmbTextureBox.SelectedIndex == 0)
                    {
                        uvArr = new List<UV>() { new UV(1, 1), new UV(1, 1), new UV(1, 1) };
                    }
                    else
                    {
                        uvArr = new List<UV>() { new UV(1, 1), new UV(1, 1), new UV(1, 1), new UV(1, 1) };
                    }
                }

                int fIndex = 0;

                // Three-point case. Choice 0 winds the face 2,1,0 with UVs in order 0,1,2. Choice
                // 1 winds it 0,1,2 with the UVs rotated to 2,0,1. Choice 2 adds both windings as
                // faces 0 and 1, each with its own UV set. Any other choice, including -1 for
                // none, acts like 0.
                if (cmbTextureBox.SelectedIndex == 0)
                {
                    switch (cmbSidesBox.SelectedIndex)
                    {
                        case 0:
                            thisP.MeshObj.geometry.AddFace(new Face3(2, 1, 0));
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[0].u, uvArr[0].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[1].u, uvArr[1].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[2].u, uvArr[2].v), fIndex);

                            break;
                        case 1:
                            thisP.MeshObj.geometry.AddFace(new Face3(0, 1, 2));
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[2].u, uvArr[2].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[0].u, uvArr[0].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[1].u, uvArr[1].v), fIndex);
                            break;
                        case 2:
                            thisP.MeshObj.geometry.AddFace(new Face3(0, 1, 2));
                            thisP.MeshObj.geometry.AddFace(new Face3(2, 1, 0));

                            thisP.MeshObj.geometry.addUv(new UV(uvArr[2].u, uvArr[2].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[0].u, uvArr[0].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[1].u, uvArr[1].v), fIndex);

                            fIndex++;

                            thisP.MeshObj.geometry.addUv(new UV(uvArr[0].u, uvArr[0].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[1].u, uvArr[1].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[2].u, uvArr[2].v), fIndex);

                            break;
                        default:
                            thisP.MeshObj.geometry.AddFace(new Face3(2, 1, 0));
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[0].u, uvArr[0].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[1].u, uvArr[1].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[2].u, uvArr[2].v), fIndex);

                            break;
                    }

                    // When a row whose SideSelected is 4 gets three-point geometry, its fourth
                    // vertex and its stored fourth point are reset to zero.
                    if (thisP.SideSelected == 4)
                    {
                        thisP.MeshObj.geometry.vertices[3].x = 0;
                        thisP.MeshObj.geometry.vertices[3].y = 0;
                        thisP.MeshObj.geometry.vertices[3].z = 0;

                        thisP.PosX4 = 0;
                        thisP.PosY4 = 0;
                        thisP.PosZ4 = 0;
                    }
                }

                // Four-point case, same pattern. Choice 0 winds 3,2,1,0 with UVs 0 to 3, choice 1
                // winds 0,1,2,3 with UVs rotated to 2,3,0,1, choice 2 adds both, and anything else
                // acts like 0. If the point-count combo is at neither index 0 nor 1, no face is
                // added at all.
                if (cmbTextureBox.SelectedIndex == 1)
                {
                    switch (cmbSidesBox.SelectedIndex)
                    {
                        case 0:
                            thisP.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[0].u, uvArr[0].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[1].u, uvArr[1].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[2].u, uvArr[2].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[3].u, uvArr[3].v), fIndex);
                            break;
                        case 1:
                            thisP.MeshObj.geometry.AddFace(new Face4(0, 1, 2, 3));
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[2].u, uvArr[2].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[3].u, uvArr[3].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[0].u, uvArr[0].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[1].u, uvArr[1].v), fIndex);

                            break;
                        case 2:
                            thisP.MeshObj.geometry.AddFace(new Face4(0, 1, 2, 3));
                            thisP.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));

                            thisP.MeshObj.geometry.addUv(new UV(uvArr[2].u, uvArr[2].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[3].u, uvArr[3].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[0].u, uvArr[0].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[1].u, uvArr[1].v), fIndex);

                            fIndex++;

                            thisP.MeshObj.geometry.addUv(new UV(uvArr[0].u, uvArr[0].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[1].u, uvArr[1].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[2].u, uvArr[2].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[3].u, uvArr[3].v), fIndex);
                            break;
                        default:
                            thisP.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[0].u, uvArr[0].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[1].u, uvArr[1].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[2].u, uvArr[2].v), fIndex);
                            thisP.MeshObj.geometry.addUv(new UV(uvArr[3].u, uvArr[3].v), fIndex);
                            break;
                    }
                }


                // SideSelected and FaceSelected are reset from getSideSelection and
                // getFaceSelection, and the SideSelected == 4 test for the fourth point below uses
                // these values.
                thisP.SideSelected = thisP.getSideSelection();
                thisP.FaceSelected = thisP.getFaceSelection();

                // Centroids, normals and tangents are computed from the new faces. The vertices
                // are moved further down, and these are computed again once they are in place.
                thisP.MeshObj.geometry.computeCentroids();
                thisP.MeshObj.geometry.computeFaceNormals();
                thisP.MeshObj.geometry.computeTangents();

                // Each text cell's content is read as a TextBox when it is one, and otherwise as a
                // TextBlock. Positions 27 to 39 hold the opacity and the X, Y and Z of points 1 to
                // 4, and position 3 holds the group id.
                var cellInfoOpactiy = lstCell[27];
                var cellContentOpacity2 = cellInfoOpactiy.Column.GetCellContent(cellInfoOpactiy.Item);
                string Opacity = "";
                if (cellContentOpacity2.GetType() == typeof(TextBox))
                {
                    Opacity = (cellContentOpacity2 as TextBox).Text;
                }
                else
                {
                    Opacity = (cellContentOpacity2 as TextBlock).Text;
                }

                //X1
                var cellInfoColor = lstCell[28];
                var cellContentColor = cellInfoColor.Column.GetCellContent(cellInfoColor.Item);
                string XPos1 = "";
                if (cellContentColor.GetType() == typeof(TextBox))
                {
                    XPos1 = (cellContentColor as TextBox).Text;
                }
                else
                {
                    XPos1 = (cellContentColor as TextBlock).Text;
                }

                var cellInfoUpdate = lstCell[29];
                //Y1
                var cellContentUpdate = cellInfoUpdate.Column.GetCellContent(cellInfoUpdate.Item);
                string YPos1 = "";
                if (cellContentUpdate.GetType() == typeof(TextBox))
                {
                    YPos1 = (cellContentUpdate as TextBox).Text;
                }
                else
                {
                    YPos1 = (cellContentUpdate as TextBlock).Text;
                }

                var cellInfoHeight = lstCell[30];
                //Z1
                var cellContentHeight = cellInfoHeight.Column.GetCellContent(cellInfoHeight.Item);
                string ZPos1 = "";
                if (cellContentHeight.GetType() == typeof(TextBox))
                {
                    ZPos1 = (cellContentHeight as TextBox).Text;
                }
                else
                {
                    ZPos1 = (cellContentHeight as TextBlock).Text;
                }

                var cellInfoX2 = lstCell[31];
                //X2
                var cellContentX2 = cellInfoX2.Column.GetCellContent(cellInfoX2.Item);
                string XPos2 = "";
                if (cellContentX2.GetType() == typeof(TextBox))
                {
                    XPos2 = (cellContentX2 as TextBox).Text;
                }
                else
                {
                    XPos2 = (cellContentX2 as TextBlock).Text;
                }

                var cellInfoY2 = lstCell[32];
                //Y2
                var cellContentY2 = cellInfoY2.Column.GetCellContent(cellInfoY2.Item);
                string YPos2 = "";
                if (cellContentY2.GetType() == typeof(TextBox))
                {
                    YPos2 = (cellContentY2 as TextBox).Text;
                }
                else
                {
                    YPos2 = (cellContentY2 as TextBlock).Text;
                }

                var cellInfoZ2 = lstCell[33];
                //Z2
                var cellContentZ2 = cellInfoZ2.Column.GetCellContent(cellInfoZ2.Item);
                string ZPos2 = "";
                if (cellContentZ2.GetType() == typeof(TextBox))
                {
                    ZPos2 = (cellContentZ2 as TextBox).Text;
                }
                else
                {
                    ZPos2 = (cellContentZ2 as TextBlock).Text;
                }

                var cellInfoX3 = lstCell[34];
                //X3
                var cellContentX3 = cellInfoX3.Column.GetCellContent(cellInfoX3.Item);
                string XPos3 = "";
                if (cellContentX3.GetType() == typeof(TextBox))
                {
                    XPos3 = (cellContentX3 as TextBox).Text;
                }
                else
                {
                    XPos3 = (cellContentX3 as TextBlock).Text;
                }

                var cellInfoY3 = lstCell[35];
                //Y3
                var cellContentY3 = cellInfoY3.Column.GetCellContent(cellInfoY3.Item);
                string YPos3 = "";
                if (cellContentY3.GetType() == typeof(TextBox))
                {
                    YPos3 = (cellContentY3 as TextBox).Text;
                }
                else
                {
                    YPos3 = (cellContentY3 as TextBlock).Text;
                }

                var cellInfoZ3 = lstCell[36];
                //Z3
                var cellContentZ3 = cellInfoZ3.Column.GetCellContent(cellInfoZ3.Item);
                string ZPos3 = "";
                if (cellContentZ3.GetType() == typeof(TextBox))
                {
                    ZPos3 = (cellContentZ3 as TextBox).Text;
                }
                else
                {
                    ZPos3 = (cellContentZ3 as TextBlock).Text;
                }

                var cellInfoX4 = lstCell[37];
                //X4
                var cellContentX4 = cellInfoX4.Column.GetCellContent(cellInfoX4.Item);
                string XPos4 = "";
                if (cellContentX4.GetType() == typeof(TextBox))
                {
                    XPos4 = (cellContentX4 as TextBox).Text;
                }
                else
                {
                    XPos4 = (cellContentX4 as TextBlock).Text;
                }

                var cellInfoY4 = lstCell[38];
                //Y4
                var cellContentY4 = cellInfoY4.Column.GetCellContent(cellInfoY4.Item);
                string YPos4 = "";
                if (cellContentY4.GetType() == typeof(TextBox))
                {
                    YPos4 = (cellContentY4 as TextBox).Text;
                }
                else
                {
                    YPos4 = (cellContentY4 as TextBlock).Text;
                }

                var cellInfoZ4 = lstCell[39];
                //Z4
                var cellContentZ4 = cellInfoZ4.Column.GetCellContent(cellInfoZ4.Item);
                string ZPos4 = "";
                if (cellContentZ4.GetType() == typeof(TextBox))
                {
                    ZPos4 = (cellContentZ4 as TextBox).Text;
                }
                else
                {
                    ZPos4 = (cellContentZ4 as TextBlock).Text;
                }

                var cellInfoGroupID = lstCell[3];
                //Group ID
                var cellContentGroupId = cellInfoGroupID.Column.GetCellContent(cellInfoGroupID.Item);
                string GroupId = "";
                if (cellContentGroupId.GetType() == typeof(TextBox))
                {
                    GroupId = (cellContentGroupId as TextBox).Text;
                }
                else
                {
                    GroupId = (cellContentGroupId as TextBlock).Text;
                }

                //Test for correct numbers in all entries
                var thisTupleArray = new Tuple<string, string>[] {
                    new Tuple<string, string> ("Opacity", Opacity),
                    new Tuple<string, string> ("X1", XPos1),
                    new Tuple<string, string> ("Y1", YPos1),
                    new Tuple<string, string> ("Z1", ZPos1),
                    new Tuple<string, string> ("X2", XPos2),
                    new Tuple<string, string> ("Y2", YPos2),
                    new Tuple<string, string> ("Z2", ZPos2),
                    new Tuple<string, string> ("X3", XPos3),
                    new Tuple<string, string> ("Y3", YPos3),
                    new Tuple<string, string> ("Z3", ZPos3),
                    new Tuple<string, string> ("X4", XPos4),
                    new Tuple<string, string> ("Y4", YPos4),
                    new Tuple<string, string> ("Z4", ZPos4),
                    new Tuple<string, string> ("GroupId", GroupId)
            };

                // Every field must parse as a double, and GroupId must also parse as an int, so
                // "2.5" passes for opacity but fails for GroupId. X4, Y4 and Z4 are checked even
                // for three-point polygons. The first failure shows the field and its value, then
                // returns. By then the color, map, faces and UVs above have already been changed;
                // nothing from here on is applied.
                foreach (var thisTuple in thisTupleArray)
                {
                    double num1 = 0;
                    int num2 = 0;

                    if (!double.TryParse(thisTuple.Item2, out num1) || (thisTuple.Item1 == "GroupId" && !int.TryParse(thisTuple.Item2, out num2)))
                    {
                        var finalValue = MessageBox.Show("The value of " + thisTuple.Item2 + " is not valid for Field " + thisTuple.Item1 + "\nPlease correct error and try it again.", "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }

                thisP.MeshObj.material.opacity = Convert.ToDouble(Opacity);
                thisP.Opacity = Convert.ToDouble(Opacity);

                // GroupId is also checked as a whole number above, because it is converted with
                // Convert.ToInt32 on the string.
                thisP.MeshObj.material.groupId = Convert.ToInt32(GroupId);

                #region "Change points 1"

                // Point 1 becomes the mesh position. A typed point (X, Y, Z) maps to world
                // coordinates as x = axis.x - X, y = Y - height_curr and z = axis.z - Z. With the
                // axis at x 10 and z 5, height_curr 2 and input (3, 7, 4), the world point is (7,
                // 5, 1).
                double num11 = Convert.ToDouble(thisTupleArray[1].Item2);
                double num21 = Convert.ToDouble(thisTupleArray[2].Item2);
                double num31 = Convert.ToDouble(thisTupleArray[3].Item2);

                double num11a = (num11);
                double num21a = main.thisW.height_curr;
                double num31a = (num21);
                double num31b = (num31);

                double num11b = main.thisW.Axis_master.position.x - num11a;
                double num21b = (num31a - num21a);
                double num31c = num31b - main.thisW.Axis_master.position.z;

                // Per-axis offsets from the old mesh position to the new one. num51 is compared
                // with world z and num61 with world y.
                double num41 = num11b - (thisP.MeshObj.position.x);
                double num51 = -num31c - (thisP.MeshObj.position.z);
                double num61 = num21b - (thisP.MeshObj.position.y);

                #endregion

                // Vertex 1 moves back by the same offset the origin moves forward, which keeps its
                // world position; the point 2 step below then assigns it outright.
                thisP.MeshObj.geometry.vertices[1].x -= num41;
                thisP.MeshObj.geometry.vertices[1].z -= num51;
                thisP.MeshObj.geometry.vertices[1].y -= num61;

                thisP.MeshObj.position.x = num11b;
                thisP.MeshObj.position.y = num21b;
                thisP.MeshObj.position.z = -num31c;

                thisP.PosX1 = num11;
                thisP.PosY1 = num21;
                thisP.PosZ1 = num31;

                // Mesh y plus height_curr equals the typed Y1; with the numbers above, 5 + 2 = 7.
                // The later repeats give the same value, since only point 1 moves the mesh.
                thisP.Height = thisP.MeshObj.position.y + main.thisW.height_curr; //update the height

                #region "Change points 2"

                double num12 = Convert.ToDouble(thisTupleArray[4].Item2);
                double num22 = Convert.ToDouble(thisTupleArray[5].Item2);
                double num32 = Convert.ToDouble(thisTupleArray[6].Item2);

                double num12a = (num12);
                double num22a = main.thisW.height_curr;
                double num32a = (num22);
                double num32b = (num32);

                double num12b = main.thisW.Axis_master.position.x - num12a;
                double num22b = (num32a - num22a);
                double num32c = num32b - main.thisW.Axis_master.position.z;

                #endregion

                // Points 2, 3 and 4 become vertices 1, 2 and 3, each as its world point minus the
                // mesh position. Vertex 0 is not set here, because point 1 is carried by the mesh
                // position.
                thisP.MeshObj.geometry.vertices[1].x = num12b - (thisP.MeshObj.position.x);
                thisP.MeshObj.geometry.vertices[1].y = num22b - (thisP.MeshObj.position.y);
                thisP.MeshObj.geometry.vertices[1].z = -num32c - (thisP.MeshObj.position.z);

                thisP.PosX2 = num12;
                thisP.PosY2 = num22;
                thisP.PosZ2 = num32;

                thisP.Height = thisP.MeshObj.position.y + main.thisW.height_curr; //update the height

                #region "Change points 3"

                double num13 = Convert.ToDouble(thisTupleArray[7].Item2);
                double num23 = Convert.ToDouble(thisTupleArray[8].Item2);
                double num33 = Convert.ToDouble(thisTupleArray[9].Item2);

                double num13a = (num13);
                double num23a = main.thisW.height_curr;
                double num33a = (num23);
                double num33b = (num33);

                double num13b = main.thisW.Axis_master.position.x - num13a;
                double num23b = (num33a - num23a);
                double num33c = num33b - main.thisW.Axis_master.position.z;

                #endregion

                thisP.MeshObj.geometry.vertices[2].x = num13b - (thisP.MeshObj.position.x);
                thisP.MeshObj.geometry.vertices[2].y = num23b - (thisP.MeshObj.position.y);
                thisP.MeshObj.geometry.vertices[2].z = -num33c - (thisP.MeshObj.position.z);

                thisP.PosX3 = num13;
                thisP.PosY3 = num23;
                thisP.PosZ3 = num33;

                thisP.Height = thisP.MeshObj.position.y + main.thisW.height_curr; //update the height

                // The fourth point is applied only when SideSelected is 4. Otherwise vertex 3
                // keeps its coordinates, and only its label is cleared.
                if (thisP.SideSelected == 4)
                {
                    #region "Change points 4"

                    double num14 = Convert.ToDouble(thisTupleArray[10].Item2);
                    double num24 = Convert.ToDouble(thisTupleArray[11].Item2);
                    double num34 = Convert.ToDouble(thisTupleArray[12].Item2);

                    double num14a = (num14);
                    double num24a = main.thisW.height_curr;
                    double num34a = (num24);
                    double num34b = (num34);

                    double num14b = main.thisW.Axis_master.position.x - num14a;
                    double num24b = (num34a - num24a);
                    double num34c = num34b - main.thisW.Axis_master.position.z;

                    #endregion

                    thisP.MeshObj.geometry.vertices[3].x = num14b - (thisP.MeshObj.position.x);
                    thisP.MeshObj.geometry.vertices[3].y = num24b - (thisP.MeshObj.position.y);
                    thisP.MeshObj.geometry.vertices[3].z = -num34c - (thisP.MeshObj.position.z);

                    thisP.PosX4 = num14;
                    thisP.PosY4 = num24;
                    thisP.PosZ4 = num34;

                    thisP.Height = thisP.MeshObj.position.y + main.thisW.height_curr; //update the height

                    // Labels hold the typed values rounded to one decimal and joined by commas. In
                    // a culture that writes decimals with a point, input (3.14, 7, 4.06) gives
                    // "3.1,7,4.1".
                    thisP.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisP.PosX1, 1).ToString() + "," + Math.Round(thisP.PosY1, 1).ToString() + "," + Math.Round(thisP.PosZ1, 1).ToString();
                    thisP.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisP.PosX2, 1).ToString() + "," + Math.Round(thisP.PosY2, 1).ToString() + "," + Math.Round(thisP.PosZ2, 1).ToString();
                    thisP.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisP.PosX3, 1).ToString() + "," + Math.Round(thisP.PosY3, 1).ToString() + "," + Math.Round(thisP.PosZ3, 1).ToString();
                    thisP.MeshObj.geometry.vertices[3].vcoordinate = Math.Round(thisP.PosX4, 1).ToString() + "," + Math.Round(thisP.PosY4, 1).ToString() + "," + Math.Round(thisP.PosZ4, 1).ToString();
                }
                else
                {
                    thisP.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisP.PosX1, 1).ToString() + "," + Math.Round(thisP.PosY1, 1).ToString() + "," + Math.Round(thisP.PosZ1, 1).ToString();
                    thisP.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisP.PosX2, 1).ToString() + "," + Math.Round(thisP.PosY2, 1).ToString() + "," + Math.Round(thisP.PosZ2, 1).ToString();
                    thisP.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisP.PosX3, 1).ToString() + "," + Math.Round(thisP.PosY3, 1).ToString() + "," + Math.Round(thisP.PosZ3, 1).ToString();
                    // A three-point polygon gets an empty label on vertex 3, so only three
                    // vertices carry a coordinate label.
                    thisP.MeshObj.geometry.vertices[3].vcoordinate = "";
                }

                // Centroids, normals and tangents are computed again now that the vertices are in
                // place.
                thisP.MeshObj.geometry.computeCentroids();
                thisP.MeshObj.geometry.computeFaceNormals();
                thisP.MeshObj.geometry.computeTangents();

                // The draft leaves thesePAdds and its mesh joins the scene. The main registry gets
                // a new PolygonRegistry built from the mesh, its height (mesh y plus height_curr)
                // and the axis position, rather than the draft object itself.
                thesePAdds.Remove(thisP);
                main.thisW.scene.add(thisP.MeshObj);
                main.thisW.PolygonsRegistry.Add(new PolygonRegistry(thisP.MeshObj.position.y + main.thisW.height_curr, thisP.MeshObj, main.thisW.Axis_master.position));

                PolygonRegistry.ItemsSource = thesePAdds;
                // Committing and then cancelling ends any open cell or row edit before
                // RefreshGrid_Click detaches and rebuilds the grid.
                PolygonRegistry.CommitEdit();
                PolygonRegistry.CancelEdit();

                RefreshGrid_Click(new object(), new RoutedEventArgs());
            }

        }

        /// <summary>
        /// Same toggle pattern as SelectBtn_Click, applied to isDisplayed with the texts "Display"
        /// and "Displayed". Here any exception is swallowed, and the refresh is then skipped.
        /// </summary>
        private void DisplayBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var selButton = e.Source as ToggleButton;

                if (selButton.Content.ToString() == "Display")
                {
                    selButton.Content = "Displayed";

                    var thisP = selButton.DataContext as PolygonRegistry;
                    var thisMaterial = thisP.MeshObj.material as MeshBasicMaterial;
                    thisMaterial.isDisplayed = true;
                }
                else if (selButton.Content.ToString() == "Displayed")
                {
                    selButton.Content = "Display";

                    var thisP = selButton.DataContext as PolygonRegistry;
                    var thisMaterial = thisP.MeshObj.material as MeshBasicMaterial;
                    thisMaterial.isDisplayed = false;
                }

                PolygonRegistry.CancelEdit();
                PolygonRegistry.Items.Refresh();
                PolygonRegistry.ScrollIntoView(selButton.DataContext);
            }
            catch
            {

            }
        }

        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        #region "Grid Properties"
        /// <summary>
        /// Rebuilds the whole grid from thesePAdds. It detaches the grid and clears its items and
        /// columns, repeats the texture choice and Prospect setup from PolygonEditor_Loaded,
        /// rebinds the drafts and records itemCount. It then recreates the same six template
        /// columns with the same display indexes and hidden columns. It runs after each add, from
        /// the row-add label, and when PreviewMouseDown sees a count mismatch.
        /// </summary>
        private void RefreshGrid_Click(object sender, RoutedEventArgs e)
        {
            PolygonRegistry.ItemsSource = null;
            // ItemsSource is cleared first because Items.Clear is not allowed while an items
            // source is bound.
            PolygonRegistry.Items.Clear();
            PolygonRegistry.Columns.Clear();

            MainWindow main = this.thisMainWindow;
            var TextureList = main.thisW.TextureRegistry.Select(xl => new PolygonRegistry.TextureClass(xl.TextureId)).ToList();

            foreach (var thisP in thesePAdds)
            {
                List<PolygonRegistry.TextureClass> tList = new List<PolygonRegistry.TextureClass>() { new PolygonRegistry.TextureClass(0, "Use Color") };
                tList.AddRange(TextureList);

                thisP.TextureList = new ObservableCollection<PolygonRegistry.TextureClass>(tList);

                if (thisP.MeshObj.material.map != null)
                {
                    var foundTexture = main.thisW.TextureRegistry.Find(xl => xl.TextureId == thisP.MeshObj.material.map.TextureId);
                    var tUvs = thisP.MeshObj.material.map.UVApply.Select(xl => xl.clone()).ToList();
                    thisP.Prospect = new TextureRegistry(foundTexture.ImageSource, thisP.SideSelected, tUvs);
                }
            }

            // Rebinding resets itemCount to the draft count, which stops PreviewMouseDown from
            // rebuilding again on the next press.
            PolygonRegistry.ItemsSource = thesePAdds;

            itemCount = PolygonRegistry.Items.Count;

            FrameworkElementFactory f1 = new FrameworkElementFactory(typeof(ComboBox));
            f1.SetBinding(ComboBox.ItemsSourceProperty, new Binding("SidesList"));
            f1.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("SideName"));
            f1.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("SideId"));
            f1.SetBinding(ComboBox.SelectedValueProperty, new Binding("SideSelected"));

            FrameworkElementFactory f2 = new FrameworkElementFactory(typeof(ComboBox));
            f2.SetBinding(ComboBox.ItemsSourceProperty, new Binding("FacesList"));
            f2.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("FaceName"));
            f2.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("FaceId"));
            f2.SetBinding(ComboBox.SelectedValueProperty, new Binding("FaceSelected"));

            FrameworkElementFactory f3 = new FrameworkElementFactory(typeof(ColorPicker3DVD));
            f3.SetBinding(ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            f3.AddHandler(ColorPicker3DVD.LostFocusEvent, new RoutedEventHandler((o, k) => SelectBtn_Click2(o, k)));
            f3.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click3(o, k)));

            FrameworkElementFactory f4 = new FrameworkElementFactory(typeof(ComboBox));
            f4.SetBinding(ComboBox.ItemsSourceProperty, new Binding("TextureList"));
            f4.SetBinding(ComboBox.DisplayMemberPathProperty, new Binding("TextureName"));
            f4.SetBinding(ComboBox.SelectedValuePathProperty, new Binding("TextureId"));
            f4.SetBinding(ComboBox.SelectedValueProperty, new Binding("TextureSelected"));

            FrameworkElementFactory eb = new FrameworkElementFactory(typeof(Button));
            eb.SetValue(Button.ContentProperty, "Add Polygon");


            FrameworkElementFactory eb5 = new FrameworkElementFactory(typeof(ToggleButton));
            eb5.SetBinding(ToggleButton.ContentProperty, new Binding("Configure"));

            eb.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => UpdateBtn_Click(o, k)));
            eb5.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler((o, k) => ConfigureBtn_Click(o, k)));

            f4.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler((o, k) => ConfigureComboBoxTexture_SelectionChanged(o, k)));
            f1.AddHandler(ComboBox.SelectionChangedEvent, new SelectionChangedEventHandler((o, k) => ConfigureComboBoxSides_SelectionChanged(o, k)));

            var channelIdCell = new DataGridTemplateColumn();
            channelIdCell.Header = "Add";
            channelIdCell.CellTemplate = new DataTemplate { VisualTree = eb };

            var channelIdCell1 = new DataGridTemplateColumn();
            channelIdCell1.Header = "Sides  ";
            channelIdCell1.CellTemplate = new DataTemplate { VisualTree = f1 };

            var channelIdCell2 = new DataGridTemplateColumn();
            channelIdCell2.Header = "Face  ";
            channelIdCell2.CellTemplate = new DataTemplate { VisualTree = f2 };

            var channelIdCell3 = new DataGridTemplateColumn();
            channelIdCell3.Header = "Color";
            channelIdCell3.CellTemplate = new DataTemplate { VisualTree = f3 };
            channelIdCell3.Width = new DataGridLength(50, DataGridLengthUnitType.Pixel);

            var channelIdCell4 = new DataGridTemplateColumn();
            channelIdCell4.Header = "Texture Id";
            channelIdCell4.CellTemplate = new DataTemplate { VisualTree = f4 };
            channelIdCell4.Width = new DataGridLength(70, DataGridLengthUnitType.Pixel);

            var channelIdCell5 = new DataGridTemplateColumn();
            channelIdCell5.Header = "UV Map";
            channelIdCell5.CellTemplate = new DataTemplate { VisualTree = eb5 };

            // Read after Columns.Clear and the rebinding above, so it counts whatever columns the
            // grid holds at this point.
            channelIdCell.DisplayIndex = PolygonRegistry.Columns.Count;
            channelIdCell1.DisplayIndex = 19;
            channelIdCell2.DisplayIndex = 21;
            channelIdCell3.DisplayIndex = 22;
            channelIdCell4.DisplayIndex = 25;
            channelIdCell5.DisplayIndex = 26;

            PolygonRegistry.Columns.Add(channelIdCell);
            PolygonRegistry.Columns.Add(channelIdCell1);
            PolygonRegistry.Columns.Add(channelIdCell2);
            PolygonRegistry.Columns.Add(channelIdCell3);
            PolygonRegistry.Columns.Add(channelIdCell4);
            PolygonRegistry.Columns.Add(channelIdCell5);

            // Same hidden list as in PolygonEditor_Loaded. Every index here must exist, or the
            // Columns indexer throws ArgumentOutOfRangeException.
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
        #endregion "Grid Properties"

        /// <summary>
        /// Clicking the label adds one blank draft row with the next negative id, for example -3
        /// after the two seeded rows. The grid is then rebuilt so the new row gets its texture
        /// choices and template cells.
        /// </summary>
        private void lblRowsAdd_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            thesePAdds.Add(new PolygonRegistry(false, THREE_PolygonRegistryCountAdd--));
            RefreshGrid_Click(new object(), new RoutedEventArgs());
        }
    }
}
