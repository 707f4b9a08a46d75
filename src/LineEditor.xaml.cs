using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Vector_Functions_3D;
using System.Windows.Controls;
using System.Windows.Data;
using _3dVectorDrawer.UserControls;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Lógica de interacción para LineEditor.xaml
    /// </summary>
    public partial class LineEditor : Window
    {
#region Canvas master vectors changes

        private int m_CanvasWidth = 0;
        private int m_CanvasHeight = 0;
        private String m_CanvasBackgroundColor = "";
        private String m_CanvasAxisColor = "";

        /// <summary>
        /// Gets or sets the canvas width.
        /// </summary>
        /// <value>
        /// The canvas width.
        /// </value>
        public int CanvasWidth
        {
            get
            {
                return m_CanvasWidth;
            }
            set
            {
                m_CanvasWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the Height of the canvas.
        /// </summary>
        /// <value>
        /// The Height of the canvas.
        /// </value>
        public int CanvasHeight
        {
            get
            {
                return m_CanvasHeight;
            }
            set
            {
                m_CanvasHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the canvas Background color.
        /// </summary>
        /// <value>
        /// The canvas background color.
        /// </value>
        public String CanvasBackgroundColor
        {
            get
            {
                return m_CanvasBackgroundColor;
            }
            set
            {
                m_CanvasBackgroundColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the color of the canvas axis.
        /// </summary>
        /// <value>
        /// The color of the canvas axis.
        /// </value>
        public String CanvasAxisColor
        {
            get
            {
                return m_CanvasAxisColor;
            }
            set
            {
                m_CanvasAxisColor = value;
            }
        }

#endregion

        /// <summary>
        /// The this main window
        /// </summary>
        public MainWindow thisMainWindow = null;

        /// <summary>
        /// The item count
        /// </summary>
        private int itemCount = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="LineEditor"/> class.
        /// </summary>
        public LineEditor()
        {
            // Handlers are attached after InitializeComponent so that LineRegistry and RefreshGrid
            // already exist when they fire.
            InitializeComponent();
            Loaded += LineEditor_Loaded;
            Unloaded += LineEditor_Unloaded;
            // Attached to the whole window, not only the grid, so any click inside the editor
            // first checks whether the drawing changed and reloads the grid before the click is
            // handled.
            PreviewMouseDown += LineRegistry_PreviewMouseDown;
        }

        /// <summary>
        /// Handles the Unloaded event of the LineEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void LineEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching ItemsSource lets the grid drop its hold on the main window's LinesRegistry
            // collection when the editor goes away. Any failure here is ignored so closing the
            // window is never blocked.
            try
            {
                if (LineRegistry != null)
                {
                    LineRegistry.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Handles the Loaded event of the LineEditor control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void LineEditor_Loaded(object sender, RoutedEventArgs e)
        {
            //Load Vectors registry to DataGrid
            MainWindow mainWind = thisMainWindow;
            // Each line's shown values are recomputed from the current axis position and working
            // height before binding, so the rows match the drawing as it is now, not as it was
            // when the line was drawn.
            foreach (Vector_Functions_3D.LineRegistry line in mainWind.thisW.LinesRegistry)
            {
                line.recomputeValues(mainWind.thisW.Axis_master.position, mainWind.thisW.height_curr);
            }
            LineRegistry.ItemsSource = mainWind.thisW.LinesRegistry;
            // Remembers the row count so that LineRegistry_PreviewMouseDown can tell when lines
            // were added or removed elsewhere.
            itemCount = LineRegistry.Items.Count;

            
            // The Display and Select toggles bind both their text and their checked state to the
            // row, so a refresh shows the state stored on the line rather than the last click.
            FrameworkElementFactory factoryDisplayButton = new FrameworkElementFactory(typeof(System.Windows.Controls.Primitives.ToggleButton));
            factoryDisplayButton.SetBinding(ContentControl.ContentProperty, new Binding("DisplayCoordinates"));
            factoryDisplayButton.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("Displayed"));

            FrameworkElementFactory factorySelectButton = new FrameworkElementFactory(typeof(System.Windows.Controls.Primitives.ToggleButton));
            factorySelectButton.SetBinding(ContentControl.ContentProperty, new Binding("Selection"));
            factorySelectButton.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("Checked"));
            // Click handlers are attached through the factory, so every generated cell button gets
            // its own handler. The Select and Display handlers find their row through the clicked
            // button; the Update and Delete handlers use the grid's current item.
            factorySelectButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click(o, k)));

            FrameworkElementFactory factoryUpdateButton = new FrameworkElementFactory(typeof(System.Windows.Controls.Button));
            factoryUpdateButton.SetBinding(ContentControl.ContentProperty, new Binding("Update"));
            FrameworkElementFactory factoryDeleteButton = new FrameworkElementFactory(typeof(System.Windows.Controls.Primitives.ToggleButton));
            factoryDeleteButton.SetBinding(ContentControl.ContentProperty, new Binding("Delete"));

            factoryUpdateButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => UpdateBtn_Click(o, k)));
            factoryDisplayButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => DisplayBtn_Click(o, k)));
            factoryDeleteButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => DeleteBtn_Click(o, k)));

            FrameworkElementFactory factoryColorPicker = new FrameworkElementFactory(typeof(ColorPicker3DVD));
            factoryColorPicker.SetBinding(ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            // The colour is written back to the row when the picker loses focus. A click inside
            // the picker only puts the grid into edit mode (SelectBtn_Click3).
            factoryColorPicker.AddHandler(Control.LostFocusEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click2(o, k)));
            factoryColorPicker.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click3(o, k)));

            // Create template column and set cell editing layout:
            System.Windows.Controls.DataGridTemplateColumn factoryDisplayColumn = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = "Coordinates Display",
                CellTemplate = new DataTemplate { VisualTree = factoryDisplayButton } // Display buttons.
            };
            System.Windows.Controls.DataGridTemplateColumn factorySelectColumn = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = "Select / Identify",
                CellTemplate = new DataTemplate { VisualTree = factorySelectButton } // Display Select buttons.
            };
            System.Windows.Controls.DataGridTemplateColumn factoryUpdateColumn = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = "Update",
                CellTemplate = new DataTemplate { VisualTree = factoryUpdateButton } // Display Update buttons.
            };
            System.Windows.Controls.DataGridTemplateColumn factoryDeleteColumn = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = "Delete",
                CellTemplate = new DataTemplate { VisualTree = factoryDeleteButton } // Display Delete buttons.
            };
            System.Windows.Controls.DataGridTemplateColumn factoryColorPickerColumn = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = "Color",
                CellTemplate = new DataTemplate { VisualTree = factoryColorPicker } // Display Color Picker.
            };
            // These display positions are taken from the column count before the template columns
            // are added. Each later column is placed one step further on.
            factoryDisplayColumn.DisplayIndex = LineRegistry.Columns.Count;
            factorySelectColumn.DisplayIndex = LineRegistry.Columns.Count + 1;
            factoryUpdateColumn.DisplayIndex = LineRegistry.Columns.Count + 2;
            factoryDeleteColumn.DisplayIndex = LineRegistry.Columns.Count + 3;
            // The colour column is pinned to display position 11, whatever the column count is.
            factoryColorPickerColumn.DisplayIndex = 11;
            factoryColorPickerColumn.Width = new DataGridLength(50.0, DataGridLengthUnitType.Pixel);

            LineRegistry.Columns.Add(factoryDisplayColumn); // Display column.
            LineRegistry.Columns.Add(factorySelectColumn); // display Select column.
            LineRegistry.Columns.Add(factoryUpdateColumn); // display Update column;
            LineRegistry.Columns.Add(factoryDeleteColumn); // display delete column.
            LineRegistry.Columns.Add(factoryColorPickerColumn); // display Color column.

            //Hide Unneeded Columns
            LineRegistry.Columns[0].Visibility = Visibility.Hidden;
            LineRegistry.Columns[1].Visibility = Visibility.Hidden;
            LineRegistry.Columns[4].Visibility = Visibility.Hidden;
            LineRegistry.Columns[5].Visibility = Visibility.Hidden;
            LineRegistry.Columns[6].Visibility = Visibility.Hidden;
            LineRegistry.Columns[7].Visibility = Visibility.Hidden;
            LineRegistry.Columns[8].Visibility = Visibility.Hidden;
            LineRegistry.Columns[9].Visibility = Visibility.Hidden;
            LineRegistry.Columns[10].Visibility = Visibility.Hidden;
            LineRegistry.Columns[11].Visibility = Visibility.Hidden;
        }

#region Grid Events

        /// <summary>
        /// Handles the PreviewMouseDown event of the LineRegistry control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void LineRegistry_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                MainWindow mainWin = thisMainWindow;
                if (LineRegistry != null)
                {
                    // The grid is rebuilt only when the line count differs from the last known
                    // count or the main window has flagged the lines as changed. Without this
                    // check every click would rebuild all columns.
                    if (mainWin.thisW.LinesRegistry.Count != itemCount || mainWin.IsDirtyL == true)
                    {
                        RefreshGrid_Click(new object(), new RoutedEventArgs());
                        // The flag is cleared only after the rebuild, so a failed rebuild is
                        // retried on the next click.
                        mainWin.IsDirtyL = false;
                        // SelectedIndex is -1 when no row is selected, and Items[-1] would throw.
                        if (LineRegistry.SelectedIndex > -1)
                        {
                            LineRegistry.ScrollIntoView(LineRegistry.Items[LineRegistry.SelectedIndex]);
                        }
                        // Re-read after the rebuild so the next click compares against the
                        // reloaded count.
                        itemCount = LineRegistry.Items.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                // Even on failure the count is brought back in step, so a lasting error does not
                // trigger a rebuild on every mouse press.
                itemCount = LineRegistry.Items.Count;
            }
        }

#endregion

        /// <summary>
        /// Binds the grid.
        /// </summary>
        public void BindGrid()
        {
        }

#region Grid Button Handlers

        /// <summary>
        /// Handles the Click event of the SelectBtn control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SelectBtn_Click(object sender, RoutedEventArgs e)
        {
                //Retrieve the ToggleButton content.
                System.Windows.Controls.Primitives.ToggleButton clickedBtn = e.Source as System.Windows.Controls.Primitives.ToggleButton;
                // The state is read from the button's text. Only the exact texts "Select" and
                // "Selected" toggle. Any other content leaves the line untouched but still
                // refreshes the grid.
                if (clickedBtn.Content.ToString() == "Select")
                {
                    clickedBtn.Content = "Selected";
                    //Mark the LineRegistry Item as selected.
                    // The row is taken from the clicked button's data context, so it does not
                    // depend on which row is selected in the grid.
                    Vector_Functions_3D.LineRegistry linereg = clickedBtn.DataContext as Vector_Functions_3D.LineRegistry;
                    Vector_Functions_3D.LineBasicMaterial selectedMat = linereg.LineObj.material as Vector_Functions_3D.LineBasicMaterial;
                    selectedMat.isSelected = true;
                }
                else if(clickedBtn.Content.ToString() == "Selected")
                {
                    clickedBtn.Content = "Select";
                    //Mark the LineRegistry Item as not selected.
                    Vector_Functions_3D.LineRegistry lineReg = clickedBtn.DataContext as Vector_Functions_3D.LineRegistry;
                    Vector_Functions_3D.LineBasicMaterial selectedMat = lineReg.LineObj.material as Vector_Functions_3D.LineBasicMaterial;
                    selectedMat.isSelected = false;
                }

                //All done, refresh.
                LineRegistry.CancelEdit();
                LineRegistry.Items.Refresh();
                // Scrolls back to the clicked row, since a refresh can move the view.
                LineRegistry.ScrollIntoView(clickedBtn.DataContext);
        }

        /// <summary>
        /// Handles the LostFocus event of the SelectBtn control 2.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SelectBtn_Click2(object sender, RoutedEventArgs e)
        {
            // The sender is the picker cell itself, because the handler is attached on the
            // ColorPicker3DVD element. The colour goes to the grid's current item.
            _3dVectorDrawer.UserControls.ColorPicker3DVD myColor = (_3dVectorDrawer.UserControls.ColorPicker3DVD)sender;
            Vector_Functions_3D.LineRegistry edited_line = LineRegistry.CurrentItem as Vector_Functions_3D.LineRegistry;
            edited_line.SelectedColor = myColor.getWindowsMediaColor();
        }

        /// <summary>
        /// Handles the Click event of the SelectBtn control 3.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void SelectBtn_Click3(object sender, RoutedEventArgs e)
        {
            // Puts the current row into edit mode when the picker is clicked, so the colour change
            // is treated as an edit of that row.
            LineRegistry.BeginEdit();
        }

        /// <summary>
        /// Handles the Click event of the DeleteBtn control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            // The line to delete is the grid's current item, not the row of the clicked button.
            // Nothing is changed unless the user answers Yes.
            System.Windows.Controls.Primitives.ToggleButton clickedBtn = sender as System.Windows.Controls.Primitives.ToggleButton;
            Vector_Functions_3D.LineRegistry record = (LineRegistry.CurrentItem as Vector_Functions_3D.LineRegistry);
            MessageBoxResult result = MessageBox.Show("Are you sure you want to delete Line Id " + record.LineId + "?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                MainWindow mainWin = thisMainWindow;
                // The line is removed both from the registry and from the scene. If either step
                // were skipped, the grid and the drawing would disagree.
                mainWin.thisW.LinesRegistry.Remove(record);
                mainWin.thisW.scene.remove(record.LineObj);
                mainWin.thisW.DeleteACLine();
                // ItemsSource is set again and Items.Refresh is called so the removed row goes
                // away. The count is then reset so the next mouse press does not trigger a full
                // rebuild.
                LineRegistry.ItemsSource = mainWin.thisW.LinesRegistry;
                LineRegistry.CancelEdit();
                LineRegistry.Items.Refresh();
                itemCount = LineRegistry.Items.Count;
            }
        }

        /// <summary>
        /// Handles the Click event of the UpdateBtn control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton clickedBtn = sender as System.Windows.Controls.Primitives.ToggleButton;
            Vector_Functions_3D.LineRegistry record = (LineRegistry.CurrentItem as Vector_Functions_3D.LineRegistry);
            MessageBoxResult result = MessageBox.Show("Are you sure you want to Update Line Id " + record.LineId + " positions?", "Update Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            MainWindow mainWin = thisMainWindow;
            // The selected index is captured before any edit, so the view can scroll back to the
            // same row at the end.
            int index = LineRegistry.SelectedIndex;

            if (result == MessageBoxResult.Yes)
            {
                //Retrieve the related cells from the LineRegistry model
                var cells = LineRegistry.SelectedCells.Where(cell => cell.Item == record).ToList();

                //Extract the color from the Color Picker cell
                ContentPresenter cp = cells[11].Column.GetCellContent(cells[11].Item) as ContentPresenter;
                // The template cell holds a ContentPresenter whose first visual child is the
                // ColorPicker3DVD.
                var colorPicker = VisualTreeHelper.GetChild(cp, 0) as ColorPicker3DVD;
                // getColorRGB gives r, g, b, a in that order. The WPF colour always gets full
                // opacity (255), whatever alpha the picker holds.
                double[] c = colorPicker.getColorRGB();
                Vector_Functions_3D.Color updatedColor = new Vector_Functions_3D.Color();
                updatedColor.r = c[0];
                updatedColor.g = c[1];
                updatedColor.b = c[2];
                updatedColor.a = c[3];
                record.SelectedColor = System.Windows.Media.Color.FromArgb( (byte)255, (byte)updatedColor.R(), (byte)updatedColor.G(), (byte)updatedColor.B());
                record.LineObj.material.color = updatedColor;


                //Retrieve X1 value 
                String X1txt = "";
                // A cell in edit mode shows a TextBox and otherwise a TextBlock. Both are checked
                // so typed but uncommitted values are read too.
                if (cells[14].Column.GetCellContent(cells[14].Item).GetType() == typeof(TextBox))
                {
                    X1txt = (cells[14].Column.GetCellContent(cells[14].Item) as TextBox).Text;
                }
                else
                {
                    X1txt = (cells[14].Column.GetCellContent(cells[14].Item) as TextBlock).Text;
                }

                //Retrieve Y1 value
                String Y1txt = "";
                if (cells[15].Column.GetCellContent(cells[15].Item).GetType() == typeof(TextBox))
                {
                    Y1txt = (cells[15].Column.GetCellContent(cells[15].Item) as TextBox).Text;
                }
                else
                {
                    Y1txt = (cells[15].Column.GetCellContent(cells[15].Item) as TextBlock).Text;
                }

                //Retrieve Z1 value
                String Z1txt = "";
                if (cells[16].Column.GetCellContent(cells[16].Item).GetType() == typeof(TextBox))
                {
                    Z1txt = (cells[16].Column.GetCellContent(cells[16].Item) as TextBox).Text;
                }
                else
                {
                    Z1txt = (cells[16].Column.GetCellContent(cells[16].Item) as TextBlock).Text;
                }

                //Retrieve X2 value 
                String X2txt = "";
                if (cells[17].Column.GetCellContent(cells[17].Item).GetType() == typeof(TextBox))
                {
                    X2txt = (cells[17].Column.GetCellContent(cells[17].Item) as TextBox).Text;
                }
                else
                {
                    X2txt = (cells[17].Column.GetCellContent(cells[17].Item) as TextBlock).Text;
                }

                //Retrieve Y2 value
                String Y2txt = "";
                if (cells[18].Column.GetCellContent(cells[18].Item).GetType() == typeof(TextBox))
                {
                    Y2txt = (cells[18].Column.GetCellContent(cells[18].Item) as TextBox).Text;
                }
                else
                {
                    Y2txt = (cells[18].Column.GetCellContent(cells[18].Item) as TextBlock).Text;
                }

                //Retrieve Z2 value
                String Z2txt = "";
                if (cells[19].Column.GetCellContent(cells[19].Item).GetType() == typeof(TextBox))
                {
                    Z2txt = (cells[19].Column.GetCellContent(cells[19].Item) as TextBox).Text;
                }
                else
                {
                    Z2txt = (cells[19].Column.GetCellContent(cells[19].Item) as TextBlock).Text;
                }

                //Retrieve Thickness value
                String Th1txt = "";
                if (cells[13].Column.GetCellContent(cells[13].Item).GetType() == typeof(TextBox))
                {
                    Th1txt = (cells[13].Column.GetCellContent(cells[13].Item) as TextBox).Text;
                }
                else
                {
                    Th1txt = (cells[13].Column.GetCellContent(cells[13].Item) as TextBlock).Text;
                }

                //Retrieve Group Id value
                String gptxt = "";
                if (cells[3].Column.GetCellContent(cells[3].Item).GetType() == typeof(TextBox))
                {
                    gptxt = (cells[3].Column.GetCellContent(cells[3].Item) as TextBox).Text;
                }
                else
                {
                    gptxt = (cells[3].Column.GetCellContent(cells[3].Item) as TextBlock).Text;
                }
                // Validate cells
                Tuple<String, String>[] fieldsToValidate = new Tuple<string, string>[]
                {
                    new Tuple<String, String>("X1", X1txt),
                    new Tuple<String, String>("Y1", Y1txt),
                    new Tuple<String, String>("Z1", Z1txt),
                    new Tuple<String, String>("X2", X2txt),
                    new Tuple<String, String>("Y2", Y2txt),
                    new Tuple<String, String>("Z2", Z2txt),
                    new Tuple<String, String>("Thickness", Th1txt),
                    new Tuple<String, String>("GroupId", gptxt)
                };

                // All eight fields must parse as numbers under the current culture before anything
                // is changed. The first bad field stops the update with a message, so a partial
                // update never happens.
                foreach (Tuple<String, String> f in fieldsToValidate)
                {
                    double number;
                    int wholeNumber;
                    if (!double.TryParse(f.Item2, out number) || (f.Item1 == "GroupId" && !int.TryParse(f.Item2, out wholeNumber)))
                    {
                        MessageBoxResult res = MessageBox.Show("The value of " + f.Item2 + " is not valid for Field " + f.Item1 + "\nPlease correct error and try it again.", "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }

                // Begin update process

                // Retrieve and update Line-Registry beginning vertex with the propper position adjustment (vector & screen)
                double x_end1 = Convert.ToDouble(fieldsToValidate[0].Item2);
                double y_end1 = Convert.ToDouble(fieldsToValidate[1].Item2);
                double z_end1 = Convert.ToDouble(fieldsToValidate[2].Item2);
                double transX1 = x_end1;
                double transH1 = mainWin.thisW.height_curr;
                double transZ1 = y_end1;
                double transY1 = z_end1;
                double posX1 = (mainWin.thisW.Axis_master.position.x - transX1);
                double posH1 = (transZ1 - transH1);
                double posZ1 = (transY1 - mainWin.thisW.Axis_master.position.z);

                // Adjust polyline orgin position
                double updateRefX1 = posX1 - record.LineObj.position.x;
                double updateRefZ1 = -posZ1 - record.LineObj.position.z;
                double updateRefY1 = posH1 - record.LineObj.position.y;
                record.LineObj.geometry.vertices[1].x -= updateRefX1;
                record.LineObj.geometry.vertices[1].z -= updateRefZ1;
                record.LineObj.geometry.vertices[1].y -= updateRefY1;

                record.LineObj.position.x = posX1;
                record.LineObj.position.y = posH1;
                // The scene z is stored negated, matching the sign flip used for vertex 1 above.
                record.LineObj.position.z = -posZ1;
                record.PosX1 = x_end1;
                record.PosY1 = y_end1;
                record.PosZ1 = z_end1;
                // Height is turned back into user units. Scene height 10 plus working height 10
                // gives 20, the Y1 that was entered.
                record.Height = (record.LineObj.position.y + mainWin.thisW.height_curr);

                //Retrieve and update Line-Registry ending vertex with the propper position adjustment
                double x_end2 = Convert.ToDouble(fieldsToValidate[3].Item2);
                double y_end2 = Convert.ToDouble(fieldsToValidate[4].Item2);
                double z_end2 = Convert.ToDouble(fieldsToValidate[5].Item2);
                double transX2 = x_end2;
                double transH2 = mainWin.thisW.height_curr;
                double transZ2 = y_end2;
                double transY2 = z_end2;
                // The end point uses the same mapping as the start point.
                double posX2 = (mainWin.thisW.Axis_master.position.x - transX2);
                double posH2 = (transZ2 - transH2);
                double posZ2 = (transY2 - mainWin.thisW.Axis_master.position.z);

                // Adjust polyline destination position
                record.LineObj.geometry.vertices[1].x = posX2 - record.LineObj.position.x;
                record.LineObj.geometry.vertices[1].y = posH2 - record.LineObj.position.y;
                record.LineObj.geometry.vertices[1].z = -posZ2 - record.LineObj.position.z;
                record.PosX2 = x_end2;
                record.PosY2 = y_end2;
                record.PosZ2 = z_end2;
                record.Height = (record.LineObj.position.y + mainWin.thisW.height_curr);

                //Update segment (start) Coordinate3D
                record.LineObj.geometry.vertices[0].vcoordinate = Math.Round(record.PosX1, 1).ToString() + ',' + Math.Round(record.PosY1, 1).ToString() + ',' + Math.Round(record.PosZ1, 1).ToString();
                record.LineObj.geometry.vertices[1].vcoordinate = Math.Round(record.PosX2, 1).ToString() + ',' + Math.Round(record.PosY2, 1).ToString() + ',' + Math.Round(record.PosZ2, 1).ToString();


                //Retrieve and update Line-Registry Thickness
                Vector_Functions_3D.LineBasicMaterial lineMat = record.LineObj.material as LineBasicMaterial;
                // Thickness and group id are converted from the text again. The earlier check
                // proved that the texts parse, the group id as a whole number.
                lineMat.linewidth = Convert.ToDouble(Th1txt);

                //Update GroupId 
                record.LineObj.material.groupId = Convert.ToInt32(gptxt);

                //Update relevant records in main collection too.
                LineRegistry.ItemsSource = mainWin.thisW.LinesRegistry;
                LineRegistry.CommitEdit();
                LineRegistry.CancelEdit();

                // Scrolls back to the row captured before the update.
                LineRegistry.ScrollIntoView(LineRegistry.Items[index]);
            }
        }
        
        /// <summary>
        /// Handles the Click event of the DisplayBtn control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void DisplayBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton clickedBtn = e.Source as System.Windows.Controls.Primitives.ToggleButton;
            // Same text-driven toggle as SelectBtn_Click, using "Display" and "Displayed". It sets
            // isDisplayed on the line's material for the clicked row.
            if (clickedBtn.Content.ToString() == "Display")
            {
                clickedBtn.Content = "Displayed";
                //Mark the LineRegistry Item as Displayed.
                Vector_Functions_3D.LineRegistry linereg = clickedBtn.DataContext as Vector_Functions_3D.LineRegistry;
                Vector_Functions_3D.LineBasicMaterial selectedMat = linereg.LineObj.material as Vector_Functions_3D.LineBasicMaterial;
                selectedMat.isDisplayed = true;
            }
            else if (clickedBtn.Content.ToString() == "Displayed")
            {
                clickedBtn.Content = "Display";
                //Mark the LineRegistry Item as not Displayed.
                Vector_Functions_3D.LineRegistry linereg = clickedBtn.DataContext as Vector_Functions_3D.LineRegistry;
                Vector_Functions_3D.LineBasicMaterial selectedMat = linereg.LineObj.material as Vector_Functions_3D.LineBasicMaterial;
                selectedMat.isDisplayed = false;
            }
            // The edit is cancelled before the refresh, for the same reason as in SelectBtn_Click.
            LineRegistry.CancelEdit();
            LineRegistry.Items.Refresh();
            LineRegistry.ScrollIntoView(clickedBtn.DataContext);
        }

#endregion

        /// <summary>
        /// Handles the Click event of the opt_close control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handles the Click event of the RefreshGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void RefreshGrid_Click(object sender, RoutedEventArgs e)
        {
            // ItemsSource must be cleared before Items.Clear, because WPF throws when the Items
            // collection is changed while ItemsSource is in use.
            LineRegistry.ItemsSource = null;
            LineRegistry.Items.Clear();
            // All columns are removed so the generated and template columns are built again from
            // scratch. Otherwise the template columns would be added a second time on every
            // refresh.
            LineRegistry.Columns.Clear();

            //Reload Vectors registry to DataGrid
            MainWindow mainWind = thisMainWindow;
            // This mirrors LineEditor_Loaded: values are recomputed, the grid is rebound and the
            // same columns are rebuilt and hidden. Changes to one copy must also be made in the
            // other.
            foreach (Vector_Functions_3D.LineRegistry line in mainWind.thisW.LinesRegistry)
            {
                line.recomputeValues(mainWind.thisW.Axis_master.position, mainWind.thisW.height_curr);
            }
            LineRegistry.ItemsSource = mainWind.thisW.LinesRegistry;
            itemCount = LineRegistry.Items.Count;


            FrameworkElementFactory factoryDisplayButton = new FrameworkElementFactory(typeof(System.Windows.Controls.Primitives.ToggleButton));
            factoryDisplayButton.SetBinding(ContentControl.ContentProperty, new Binding("DisplayCoordinates"));
            factoryDisplayButton.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("Displayed"));

            FrameworkElementFactory factorySelectButton = new FrameworkElementFactory(typeof(System.Windows.Controls.Primitives.ToggleButton));
            factorySelectButton.SetBinding(ContentControl.ContentProperty, new Binding("Selection"));
            factorySelectButton.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("Checked"));
            factorySelectButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click(o, k)));

            FrameworkElementFactory factoryUpdateButton = new FrameworkElementFactory(typeof(System.Windows.Controls.Button));
            factoryUpdateButton.SetBinding(ContentControl.ContentProperty, new Binding("Update"));
            FrameworkElementFactory factoryDeleteButton = new FrameworkElementFactory(typeof(System.Windows.Controls.Primitives.ToggleButton));
            factoryDeleteButton.SetBinding(ContentControl.ContentProperty, new Binding("Delete"));

            factoryUpdateButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => UpdateBtn_Click(o, k)));
            factoryDisplayButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => DisplayBtn_Click(o, k)));
            factoryDeleteButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => DeleteBtn_Click(o, k)));

            FrameworkElementFactory factoryColorPicker = new FrameworkElementFactory(typeof(ColorPicker3DVD));
            factoryColorPicker.SetBinding(ColorPicker3DVD.SelectedColorProperty, new Binding("SelectedColor"));
            factoryColorPicker.AddHandler(Control.LostFocusEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click2(o, k)));
            factoryColorPicker.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click3(o, k)));

            // Create template column and set cell editing layout:
            System.Windows.Controls.DataGridTemplateColumn factoryDisplayColumn = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = "Coordinates Display",
                CellTemplate = new DataTemplate { VisualTree = factoryDisplayButton } // Display buttons.
            };
            System.Windows.Controls.DataGridTemplateColumn factorySelectColumn = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = "Select / Identify",
                CellTemplate = new DataTemplate { VisualTree = factorySelectButton } // Display Select buttons.
            };
            System.Windows.Controls.DataGridTemplateColumn factoryUpdateColumn = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = "Update",
                CellTemplate = new DataTemplate { VisualTree = factoryUpdateButton } // Display Update buttons.
            };
            System.Windows.Controls.DataGridTemplateColumn factoryDeleteColumn = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = "Delete",
                CellTemplate = new DataTemplate { VisualTree = factoryDeleteButton } // Display Delete buttons.
            };
            System.Windows.Controls.DataGridTemplateColumn factoryColorPickerColumn = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = "Color",
                CellTemplate = new DataTemplate { VisualTree = factoryColorPicker } // Display Color Picker.
            };
            factoryDisplayColumn.DisplayIndex = LineRegistry.Columns.Count;
            factorySelectColumn.DisplayIndex = LineRegistry.Columns.Count + 1;
            factoryUpdateColumn.DisplayIndex = LineRegistry.Columns.Count + 2;
            factoryDeleteColumn.DisplayIndex = LineRegistry.Columns.Count + 3;
            factoryColorPickerColumn.DisplayIndex = 11;
            factoryColorPickerColumn.Width = new DataGridLength(50.0, DataGridLengthUnitType.Pixel);

            LineRegistry.Columns.Add(factoryDisplayColumn); // Display column.
            LineRegistry.Columns.Add(factorySelectColumn); // display Select column.
            LineRegistry.Columns.Add(factoryUpdateColumn); // display Update column;
            LineRegistry.Columns.Add(factoryDeleteColumn); // display delete column.
            LineRegistry.Columns.Add(factoryColorPickerColumn); // display Color column.

            //Hide Unneeded Columns
            LineRegistry.Columns[0].Visibility = Visibility.Hidden;
            LineRegistry.Columns[1].Visibility = Visibility.Hidden;
            LineRegistry.Columns[4].Visibility = Visibility.Hidden;
            LineRegistry.Columns[5].Visibility = Visibility.Hidden;
            LineRegistry.Columns[6].Visibility = Visibility.Hidden;
            LineRegistry.Columns[7].Visibility = Visibility.Hidden;
            LineRegistry.Columns[8].Visibility = Visibility.Hidden;
            LineRegistry.Columns[9].Visibility = Visibility.Hidden;
            LineRegistry.Columns[10].Visibility = Visibility.Hidden;
            LineRegistry.Columns[11].Visibility = Visibility.Hidden;
        }
    }
}
