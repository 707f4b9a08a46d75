/*
 * Shows a window with a data grid for editing the lights held in the main window's LightsRegistry,
 * and writes each edit back to the light's data and its mesh in the scene. On load, and again
 * whenever the grid is rebuilt, every light recomputes its values from the axis position and
 * current height. The list is then bound to the grid, and template columns are added for select,
 * update, delete and color. Clicks in those cells change the light's selection flag, remove it
 * from the registry and scene, or read the edited cells back into the light and its mesh. A mouse
 * press anywhere in the window rebuilds the grid when the number of lights no longer matches the
 * count stored at the last bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Win32;
using Vector_Functions_3D;
using System.Windows.Input;
using System.Windows.Data;

namespace _3dVectorDrawer
{
    public partial class LightEditor : Window
    {
        /// <summary>
        /// Canvas settings are only stored here through the properties below; no method in this
        /// class reads them.
        /// </summary>
        private int m_CanvasWidth = 0;
        private int m_CanvasHeight = 0;
        private string m_CanvasBackgroundColor = "";
        private string m_CanvasAxisColor = "";

        public int CanvasWidth { get { return m_CanvasWidth; } set { m_CanvasWidth = value; } }
        public int CanvasHeight { get { return m_CanvasHeight; } set { m_CanvasHeight = value; } }
        public string CanvasBackgroundColor { get { return m_CanvasBackgroundColor; } set { m_CanvasBackgroundColor = value; } }
        public string CanvasAxisColor { get { return m_CanvasAxisColor; } set { m_CanvasAxisColor = value; } }

        /// <summary>
        /// Must be set before the window loads, because the load, refresh, delete and update
        /// handlers dereference it without a null check.
        /// </summary>
        public MainWindow thisMainWindow = null;
        /// <summary>
        /// Row count at the last bind. The mouse-down handler compares it with the registry's count
        /// to tell whether lights were added or removed elsewhere.
        /// </summary>
        private int itemCount = 0;

        public LightEditor()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(LightEditor_Loaded);
            this.Unloaded += new RoutedEventHandler(LightEditor_Unloaded);
            // Hooked on the whole window, so any mouse press first checks whether the grid is out
            // of step with the registry.
            this.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(LightRegistry_PreviewMouseDown);
        }

        /// <summary>
        /// Unbinds the grid when the window unloads, so it no longer holds the shared registry list
        /// as its source.
        /// </summary>
        private void LightEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (LightRegistry != null)
                {
                    LightRegistry.ItemsSource = null;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Builds the grid for the first time. The refresh handler repeats these same steps after
        /// clearing the grid.
        /// </summary>
        private void LightEditor_Loaded(object sender, RoutedEventArgs e)
        {          
            var thisMainWindow = this.thisMainWindow;

            // Each light recomputes its values from the axis position and current height before
            // binding, so the rows reflect the scene's current frame.
            foreach (LightRegistry item in thisMainWindow.thisW.LightsRegistry)
            {
                item.recomputeValues(thisMainWindow.thisW.Axis_master.position, thisMainWindow.thisW.height_curr);
            }
            LightRegistry.ItemsSource = thisMainWindow.thisW.LightsRegistry;
            itemCount = LightRegistry.Items.Count;

            // The color cell hosts a color picker bound to the row's SelectedColor. Losing focus
            // copies the picked color into the current row, and a click puts the grid into edit
            // mode.
            FrameworkElementFactory factory1 = new FrameworkElementFactory(typeof(_3dVectorDrawer.UserControls.ColorPicker3DVD));
            factory1.SetBinding(_3dVectorDrawer.UserControls.ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            factory1.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((o, k) => SelectBtn_Click2(o, k)));
            factory1.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click3(o, k)));

            // The select cell is a toggle button whose text comes from the row's Selection and
            // whose checked state comes from Checked.
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(ToggleButton));            
            factory.SetBinding(ToggleButton.ContentProperty, new Binding("Selection"));
            factory.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Checked"));        
            factory.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click(o, k)));

            FrameworkElementFactory factory2 = new FrameworkElementFactory(typeof(Button));
            factory2.SetBinding(ContentProperty, new Binding("Update"));

            FrameworkElementFactory factory3 = new FrameworkElementFactory(typeof(ToggleButton));
            factory3.SetBinding(ToggleButton.ContentProperty, new Binding("Delete"));


            factory2.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => UpdateBtn_Click(o, k)));
            factory3.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => DeleteBtn_Click(o, k)));

            DataGridTemplateColumn templateCol1 = new DataGridTemplateColumn()
            {
                Header = "Select / Identify",
                CellTemplate = new DataTemplate()
                {
                    VisualTree = factory,
                }
            };

            DataGridTemplateColumn templateCol2 = new DataGridTemplateColumn()
            {
                Header = "Update",
                CellTemplate = new DataTemplate()
                {
                    VisualTree = factory2,
                }
            };

            DataGridTemplateColumn templateCol3 = new DataGridTemplateColumn()
            {
                Header = "Delete",
                CellTemplate = new DataTemplate()
                {
                    VisualTree = factory3,
                }
            };

            DataGridTemplateColumn templateCol4 = new DataGridTemplateColumn()
            {
                Header = "Color",
                CellTemplate = new DataTemplate()
                {
                    VisualTree = factory1,
                }
            };
            // The three action columns are placed right after the columns already present when
            // this runs.
            templateCol1.DisplayIndex = LightRegistry.Columns.Count;
            templateCol2.DisplayIndex = LightRegistry.Columns.Count + 1;
            templateCol3.DisplayIndex = LightRegistry.Columns.Count + 2;
            templateCol4.Width = new DataGridLength(50, DataGridLengthUnitType.Pixel);
            // The color column is put at display position 20. The update handler reads position 20
            // of the row's selected cells as this column's cell.
            templateCol4.DisplayIndex = 20;
            
            LightRegistry.Columns.Add(templateCol1);
            LightRegistry.Columns.Add(templateCol2);
            LightRegistry.Columns.Add(templateCol3);
            LightRegistry.Columns.Add(templateCol4);

            // Columns 1 and 2 are left with whatever visibility they already have; every other
            // listed index is forced visible.
            LightRegistry.Columns[0].Visibility = Visibility.Visible;
            LightRegistry.Columns[3].Visibility = Visibility.Visible;
            LightRegistry.Columns[4].Visibility = Visibility.Visible;
            LightRegistry.Columns[5].Visibility = Visibility.Visible;
            LightRegistry.Columns[6].Visibility = Visibility.Visible;
            LightRegistry.Columns[7].Visibility = Visibility.Visible;
            LightRegistry.Columns[8].Visibility = Visibility.Visible;
            LightRegistry.Columns[9].Visibility = Visibility.Visible;
            LightRegistry.Columns[10].Visibility = Visibility.Visible;
            LightRegistry.Columns[11].Visibility = Visibility.Visible;
            LightRegistry.Columns[12].Visibility = Visibility.Visible;
            LightRegistry.Columns[13].Visibility = Visibility.Visible;
            LightRegistry.Columns[14].Visibility = Visibility.Visible;
            LightRegistry.Columns[15].Visibility = Visibility.Visible;
            LightRegistry.Columns[16].Visibility = Visibility.Visible;
            LightRegistry.Columns[17].Visibility = Visibility.Visible;
            LightRegistry.Columns[18].Visibility = Visibility.Visible;
            LightRegistry.Columns[19].Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Rebuilds the grid only when the registry's count differs from the stored count. For
        /// example, a stored count of 3 with 4 lights now in the registry triggers a rebuild, and
        /// afterwards the selected row is scrolled back into view.
        /// </summary>
        private void LightRegistry_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                var thisMainWindow = this.thisMainWindow;
                if (LightRegistry != null)
                {
                    if (thisMainWindow.thisW.LightsRegistry.Count != itemCount)
                    {
                        // The sender and arguments are placeholders, since the refresh handler
                        // uses neither.
                        RefreshGrid_Click(new object(), new RoutedEventArgs());
                        if (LightRegistry.SelectedIndex > -1)
                        {
                            LightRegistry.ScrollIntoView(LightRegistry.Items[LightRegistry.SelectedIndex]);
                        }                        
                        itemCount = LightRegistry.Items.Count;
                    }
                }
            }
            catch (Exception ex) { itemCount = LightRegistry.Items.Count; }
        }

        /// <summary>
        /// Runs when a row's color picker loses focus. It writes the picker's color into the grid's
        /// current item, which is assumed to be that picker's row.
        /// </summary>
        private void SelectBtn_Click2(object sender, RoutedEventArgs e)
        {
            var factory1 = (_3dVectorDrawer.UserControls.ColorPicker3DVD)sender;

            var thisLightRegistry = LightRegistry.CurrentItem as LightRegistry;
            thisLightRegistry.SelectedColor = factory1.getWindowsMediaColor();
        }

        /// <summary>
        /// Runs on a click inside the color picker and puts the grid into edit mode for the current
        /// cell.
        /// </summary>
        private void SelectBtn_Click3(object sender, RoutedEventArgs e)
        {
            LightRegistry.BeginEdit();
        }

        /// <summary>
        /// Flips the toggle's text between "Select" and "Selected" and sets the light material's
        /// isSelected flag to match. Any other text leaves the material untouched, but the grid is
        /// still refreshed.
        /// </summary>
        private void SelectBtn_Click(object sender, RoutedEventArgs e)
        {
            var s = e.Source as System.Windows.Controls.Primitives.ToggleButton;
            LightRegistry tempLight;
            MeshBasicMaterial selectedMaterial;

            if (s.Content.ToString() == "Select")
            {
                s.Content = "Selected";
                tempLight = s.DataContext as LightRegistry;
                // The cast assumes the light's material is a MeshBasicMaterial, since isSelected
                // is set on that type.
                selectedMaterial = tempLight.MeshObj.material as MeshBasicMaterial;
                selectedMaterial.isSelected = true;
            }
            else if (s.Content.ToString() == "Selected")
            {
                s.Content = "Select";
                tempLight = s.DataContext as LightRegistry;
                selectedMaterial = tempLight.MeshObj.material as MeshBasicMaterial;
                selectedMaterial.isSelected = false;
            }

            // The edit is cancelled first because WPF does not allow Items.Refresh while an edit
            // transaction is open.
            LightRegistry.CancelEdit();
            LightRegistry.Items.Refresh();
            LightRegistry.ScrollIntoView(s.DataContext);
        }

        /// <summary>
        /// Asks for confirmation, then removes the current row's light from the registry and its
        /// mesh from the scene, and rebinds the grid.
        /// </summary>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {            
            var s = sender as ToggleButton;

            LightRegistry TempLight = LightRegistry.CurrentItem as LightRegistry;
            MessageBoxResult result = MessageBox.Show("Are you sure you want to delete Light Id " + TempLight.LightId + "?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (result == MessageBoxResult.Yes)
            {
                var thisMainWindow = this.thisMainWindow;
                thisMainWindow.thisW.LightsRegistry.Remove(TempLight);
                thisMainWindow.thisW.scene.remove(TempLight.MeshObj);
                // DeleteACLine is called on the same object that owns the scene after every
                // confirmed removal.
                thisMainWindow.thisW.DeleteACLine();
                LightRegistry.ItemsSource = thisMainWindow.thisW.LightsRegistry;
                LightRegistry.CancelEdit();
                LightRegistry.Items.Refresh();
                // The stored count is updated here so the next mouse press does not see a mismatch
                // and rebuild the grid.
                itemCount = LightRegistry.Items.Count;
            }
        }

        /// <summary>
        /// Asks for confirmation, then reads the current row's cells back into the light: color,
        /// opacity, group and X1/Y1/Z1 position. The light's mesh is updated to match.
        /// </summary>
        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            var s = sender as System.Windows.Controls.Primitives.ToggleButton;

            LightRegistry TempLight = LightRegistry.CurrentItem as LightRegistry;

            MessageBoxResult result = MessageBox.Show("Are you sure you want to Update Light Id " + TempLight.LightId + " properties?", "Update Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            var thisMainWindow = this.thisMainWindow;
            // The selected index is captured before any change, so the same row can be scrolled
            // back into view at the end.
            var TempLightSelectedIndex = LightRegistry.SelectedIndex;

            if (result == MessageBoxResult.Yes)
            {
                var cells = LightRegistry.SelectedCells;
                // Keeps only the selected cells that belong to the light being updated. The fixed
                // positions used below are indexes into this filtered list.
                List<DataGridCellInfo> CellsList = cells.Where(c => c.Item == TempLight).ToList();

                // The color cell's content is a ContentPresenter whose first visual child is the
                // color picker built by the template.
                var _ColorPicker = VisualTreeHelper.GetChild((CellsList[20].Column.GetCellContent(CellsList[20].Item)) as ContentPresenter, 0) as _3dVectorDrawer.UserControls.ColorPicker3DVD;

                double[] ColorRGBA = _ColorPicker.getColorRGB();
                Vector_Functions_3D.Color rgb = new Vector_Functions_3D.Color();
                rgb.r = ColorRGBA[0];
                rgb.g = ColorRGBA[1];
                rgb.b = ColorRGBA[2];
                rgb.a = ColorRGBA[3];

                // The row's displayed color always gets full alpha (255), while the mesh material
                // receives the picker's own alpha in rgb.a.
                TempLight.SelectedColor = System.Windows.Media.Color.FromArgb(255, (byte)rgb.R(), (byte)rgb.G(), (byte)rgb.B());
                // Color is written before validation, so it stays applied even when a later field
                // is rejected.
                TempLight.MeshObj.material.color = rgb;

                string TempOpacity = "";
                // A cell in edit mode shows a TextBox and a cell not in edit mode shows a
                // TextBlock, so both are checked to read the current text.
                if (CellsList[21].Column.GetCellContent(CellsList[21].Item).GetType() == typeof(System.Windows.Controls.TextBox))
                {
                    TempOpacity = (CellsList[21].Column.GetCellContent(CellsList[21].Item) as System.Windows.Controls.TextBox).Text;
                }
                else
                {
                    TempOpacity = (CellsList[21].Column.GetCellContent(CellsList[21].Item) as System.Windows.Controls.TextBlock).Text;
                }

                string TempX1 = "";
                if (CellsList[22].Column.GetCellContent(CellsList[22].Item).GetType() == typeof(System.Windows.Controls.TextBox))
                {
                    TempX1 = (CellsList[22].Column.GetCellContent(CellsList[22].Item) as System.Windows.Controls.TextBox).Text;
                }
                else
                {
                    TempX1 = (CellsList[22].Column.GetCellContent(CellsList[22].Item) as System.Windows.Controls.TextBlock).Text;
                }

                string TempY1 = "";
                if (CellsList[23].Column.GetCellContent(CellsList[23].Item).GetType() == typeof(System.Windows.Controls.TextBox))
                {
                    TempY1 = (CellsList[23].Column.GetCellContent(CellsList[23].Item) as System.Windows.Controls.TextBox).Text;
                }
                else
                {
                    TempY1 = (CellsList[23].Column.GetCellContent(CellsList[23].Item) as System.Windows.Controls.TextBlock).Text;
                }

                string TempZ1 = "";
                if (CellsList[24].Column.GetCellContent(CellsList[24].Item).GetType() == typeof(System.Windows.Controls.TextBox))
                {
                    TempZ1 = (CellsList[24].Column.GetCellContent(CellsList[24].Item) as System.Windows.Controls.TextBox).Text;
                }
                else
                {
                    TempZ1 = (CellsList[24].Column.GetCellContent(CellsList[24].Item) as System.Windows.Controls.TextBlock).Text;
                }

                string TempGroup = "";
                // The group id is read from position 2 in the filtered cell list.
                if (CellsList[2].Column.GetCellContent(CellsList[2].Item).GetType() == typeof(System.Windows.Controls.TextBox))
                {
                    TempGroup = (CellsList[2].Column.GetCellContent(CellsList[2].Item) as System.Windows.Controls.TextBox).Text;
                }
                else
                {
                    TempGroup = (CellsList[2].Column.GetCellContent(CellsList[2].Item) as System.Windows.Controls.TextBlock).Text;
                }

                Tuple<string, string>[] ValidateArray = {
                    new Tuple<string, string>("Opacity", TempOpacity),
                    new Tuple<string, string>("X1", TempX1),
                    new Tuple<string, string>("Y1", TempY1),
                    new Tuple<string, string>("Z1", TempZ1),
                    new Tuple<string,string>("GroupId", TempGroup)
                };

                // All five fields must parse as numbers, the group id as a whole number, before
                // anything else is written. The first bad field shows an error and leaves opacity,
                // group and position unchanged.
                foreach (Tuple<string, string> item in ValidateArray)
                {
                    double outValue = 0;
                    int outInt = 0;
                    // A value such as "2.5" passes the double check but fails the Int32 check, so
                    // it is rejected only for GroupId.
                    if (!Double.TryParse(item.Item2, out outValue) || (item.Item1 == "GroupId" && !Int32.TryParse(item.Item2, out outInt)))
                    {
                        MessageBoxResult result2 = MessageBox.Show("The value of " + item.Item2 + " is not valid for Field " + item.Item1 + "\nPlease correct error and try it again.", "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }

                // Convert is safe to use here only because every value passed the TryParse checks
                // above.
                TempLight.MeshObj.material.opacity = Convert.ToDouble(TempOpacity);

                TempLight.Opacity = Convert.ToDouble(TempOpacity);
                TempLight.MeshObj.material.groupId = Convert.ToInt32(TempGroup);

                double TempLightCenterX = Convert.ToDouble(ValidateArray[1].Item2);
                double TempLightCenterY = Convert.ToDouble(ValidateArray[2].Item2);
                double TempLightCenterZ = Convert.ToDouble(ValidateArray[3].Item2);

                double TempLightCenterSaveX = TempLightCenterX;
                double TempHeightCurr = thisMainWindow.thisW.height_curr;
                double TempLightCenterSaveY = TempLightCenterY;
                double TempLightCenterSaveZ = TempLightCenterZ;

                TempLight.PosX1 = TempLightCenterX;
                TempLight.PosY1 = TempLightCenterY;
                TempLight.PosZ1 = TempLightCenterZ;

                // Mesh x and z are the axis position minus the entered value. For example, an axis
                // x of 100 with X1 = 30 gives a mesh x of 70.
                TempLight.MeshObj.position.x = (thisMainWindow.thisW.Axis_master.position.x) - TempLightCenterSaveX;
                // Mesh y is the entered Y1 minus the current height. For example, Y1 = 50 with a
                // height of 20 gives a mesh y of 30.
                TempLight.MeshObj.position.y = TempLightCenterSaveY - TempHeightCurr;
                TempLight.MeshObj.position.z = (thisMainWindow.thisW.Axis_master.position.z) - TempLightCenterSaveZ;

                // Adding the current height back recovers the entered Y1. Continuing the example,
                // 30 + 20 = 50.
                TempLight.Height = TempLight.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                LightRegistry.ItemsSource = thisMainWindow.thisW.LightsRegistry;
                // The edit is committed and then cancelled to close any edit transaction still
                // open before scrolling back to the updated row.
                LightRegistry.CommitEdit();

                LightRegistry.CancelEdit();
                LightRegistry.ScrollIntoView(LightRegistry.Items[TempLightSelectedIndex]);
            }
        }

        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Rebuilds the grid from scratch and repeats the load handler's steps. ItemsSource is
        /// cleared first because WPF rejects Items.Clear while an ItemsSource is set.
        /// </summary>
        private void RefreshGrid_Click(object sender, RoutedEventArgs e)
        {
            LightRegistry.ItemsSource = null;
            LightRegistry.Items.Clear();
            // The columns are cleared so that re-adding the four template columns does not
            // duplicate them.
            LightRegistry.Columns.Clear();
            var thisMainWindow = this.thisMainWindow;

            foreach (LightRegistry item in thisMainWindow.thisW.LightsRegistry)
            {
                item.recomputeValues(thisMainWindow.thisW.Axis_master.position, thisMainWindow.thisW.height_curr);
            }
            LightRegistry.ItemsSource = thisMainWindow.thisW.LightsRegistry;
            // The stored count is reset to the new row count, so the mouse-down check matches
            // again after the rebuild.
            itemCount = LightRegistry.Items.Count;

            FrameworkElementFactory factory1 = new FrameworkElementFactory(typeof(_3dVectorDrawer.UserControls.ColorPicker3DVD));
            factory1.SetBinding(_3dVectorDrawer.UserControls.ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            factory1.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((o, k) => SelectBtn_Click2(o, k)));
            factory1.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click3(o, k)));

            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(ToggleButton));
            factory.SetBinding(ToggleButton.ContentProperty, new Binding("Selection"));
            factory.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Checked"));
            factory.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => SelectBtn_Click(o, k)));

            FrameworkElementFactory factory2 = new FrameworkElementFactory(typeof(Button));
            factory2.SetBinding(ContentProperty, new Binding("Update"));

            FrameworkElementFactory factory3 = new FrameworkElementFactory(typeof(ToggleButton));
            factory3.SetBinding(ToggleButton.ContentProperty, new Binding("Delete"));


            factory2.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => UpdateBtn_Click(o, k)));
            factory3.AddHandler(Button.ClickEvent, new RoutedEventHandler((o, k) => DeleteBtn_Click(o, k)));

            DataGridTemplateColumn templateCol1 = new DataGridTemplateColumn()
            {
                Header = "Select / Identify",
                CellTemplate = new DataTemplate()
                {
                    VisualTree = factory,
                }
            };

            DataGridTemplateColumn templateCol2 = new DataGridTemplateColumn()
            {
                Header = "Update",
                CellTemplate = new DataTemplate()
                {
                    VisualTree = factory2,
                }
            };

            DataGridTemplateColumn templateCol3 = new DataGridTemplateColumn()
            {
                Header = "Delete",
                CellTemplate = new DataTemplate()
                {
                    VisualTree = factory3,
                }
            };

            DataGridTemplateColumn templateCol4 = new DataGridTemplateColumn()
            {
                Header = "Color",
                CellTemplate = new DataTemplate()
                {
                    VisualTree = factory1,
                }
            };
            // The column count read here is taken after Columns.Clear, so it reflects whatever
            // columns exist once binding has run.
            templateCol1.DisplayIndex = LightRegistry.Columns.Count;
            templateCol2.DisplayIndex = LightRegistry.Columns.Count + 1;
            templateCol3.DisplayIndex = LightRegistry.Columns.Count + 2;
            templateCol4.Width = new DataGridLength(50, DataGridLengthUnitType.Pixel);
            // Kept at 20 to match the position the update handler reads for the color cell.
            templateCol4.DisplayIndex = 20;
            
            LightRegistry.Columns.Add(templateCol1);
            LightRegistry.Columns.Add(templateCol2);
            LightRegistry.Columns.Add(templateCol3);
            LightRegistry.Columns.Add(templateCol4);

            // Columns 1 and 2 are again left untouched, while the others are forced visible, the
            // same as on load.
            LightRegistry.Columns[0].Visibility = Visibility.Visible;
            LightRegistry.Columns[3].Visibility = Visibility.Visible;
            LightRegistry.Columns[4].Visibility = Visibility.Visible;
            LightRegistry.Columns[5].Visibility = Visibility.Visible;
            LightRegistry.Columns[6].Visibility = Visibility.Visible;
            LightRegistry.Columns[7].Visibility = Visibility.Visible;
            LightRegistry.Columns[8].Visibility = Visibility.Visible;
            LightRegistry.Columns[9].Visibility = Visibility.Visible;
            LightRegistry.Columns[10].Visibility = Visibility.Visible;
            LightRegistry.Columns[11].Visibility = Visibility.Visible;
            LightRegistry.Columns[12].Visibility = Visibility.Visible;
            LightRegistry.Columns[13].Visibility = Visibility.Visible;
            LightRegistry.Columns[14].Visibility = Visibility.Visible;
            LightRegistry.Columns[15].Visibility = Visibility.Visible;
            LightRegistry.Columns[16].Visibility = Visibility.Visible;
            LightRegistry.Columns[17].Visibility = Visibility.Visible;
            LightRegistry.Columns[18].Visibility = Visibility.Visible;
            LightRegistry.Columns[19].Visibility = Visibility.Visible;
        }
    }
}
