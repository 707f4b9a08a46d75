/*
 * Keeps the 3D drawing canvas, the scene size and camera aspect, and the width of the left-hand
 * panel grids in step with the window and its splitter, and starts, closes and drives a drawing
 * session. A new session builds a CanvasDrawer in column 1 of grid_main and a World3D around it,
 * hands the world the window's text boxes and settings, and stores both in canvas_draw and thisW.
 * The resize methods, the close handler and several command handlers read those two fields. The
 * canvas-resizing methods act only when the session was started full size, and each ends by
 * pushing the new canvas size into the scene, camera and renderer in the same order. The keyboard
 * command handlers use IsDrawingMode and DrawingType to pick which panel's text box or
 * auto-connect combo box to act on, and closing a session clears canvas_draw, thisW and those two
 * fields together.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using Vector_Functions_3D;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.Windows.Forms;
using _3dVectorDrawer.UserControls;
using System.Drawing.Imaging;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Controls.Primitives;


namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs when a drag of the left splitter ends. HorizontalChange is positive when the
        /// splitter moves right, so it is negated for the canvas: a drag of +50 shrinks the canvas
        /// by 50 while the left column grows. Then each listed panel grid that exists, and whose
        /// tab item exists, is set to the new left column width minus 95.
        /// </summary>
        public void thisSplitLeft_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            MainWindow_SizeChangeCurrentWidth(e.HorizontalChange * -1);
            // Skips all grid resizing unless the left column after the drag would be wider than
            // 60. For example, ActualWidth 300 and a change of -250 give 300 - 250 - 60 = -10, so
            // nothing is resized, while a change of +50 gives 290 and the grids proceed.
            if (grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange - 60 > 0)
            {
                if (thisGrid1 != null && thisItem3 != null)
                {
                    // With ActualWidth 300 and a change of +50 the grid width is 300 + 50 - 95 =
                    // 255. A column width between 60 and 95 passes the outer check but gives a
                    // non-positive width here, so the grid keeps its old size.
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid1.Width = newWidth;
                    }
                }
                if (thisGrid2 != null && thisItem3 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid2.Width = newWidth;
                    }
                }
                if (thisGrid3 != null && thisItem3 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid3.Width = newWidth;
                    }
                }
                if (thisGrid12 != null && thisItem3 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid12.Width = newWidth;
                    }
                }
                if (thisGrid8 != null && thisItem3 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid8.Width = newWidth;
                    }
                }
                if (thisGrid10 != null && thisItem3 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid10.Width = newWidth;
                    }
                }

                if (thisGrid11 != null && thisItem3 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid11.Width = newWidth;
                    }
                }
                if (thisGrid13 != null && thisItem3 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid13.Width = newWidth;
                    }
                }
                // Grids tied to thisItem4 and, further down, thisItem5 use the same formula; the
                // tab item check only decides whether a grid is touched at all.
                if (thisGrid4 != null && thisItem4 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid4.Width = newWidth;
                    }
                }
                if (thisGrid5 != null && thisItem4 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid5.Width = newWidth;
                    }
                }
                if (thisGrid6 != null && thisItem4 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid6.Width = newWidth;
                    }
                }
                if (thisGrid7 != null && thisItem5 != null)
                {
                    double newWidth = grid_main.ColumnDefinitions[0].ActualWidth + e.HorizontalChange * 1 - 95;
                    if (newWidth > 0)
                    {
                        thisGrid7.Width = newWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the width the left panel grids currently have. It starts at 145 and returns that
        /// unchanged when thisTabControl2 has no items. Otherwise each checked grid with an
        /// explicit width overwrites the result in turn, so the last one in this order wins: if
        /// thisGrid1.Width is 200 and thisGrid7.Width is 180 with thisItem5 present, the result is
        /// 180.
        /// </summary>
        public double startSplitLeftWidth()
        {
            double gridsWidth = 145;
            if (thisTabControl2.Items.Count == 0)
            {
                return gridsWidth;
            }
            if (thisGrid1 != null && thisItem3 != null)
            {
                // A WPF element's Width is NaN while it is sized automatically, so such grids are
                // skipped and the previous value, or 145, stands.
                if (!Double.IsNaN(thisGrid1.Width))
                {
                    gridsWidth = thisGrid1.Width;
                }
            }
            if (thisGrid2 != null && thisItem3 != null)
            {
                if (!Double.IsNaN(thisGrid2.Width))
                {
                    gridsWidth = thisGrid2.Width;
                }
            }
            if (thisGrid3 != null && thisItem3 != null)
            {
                if (!Double.IsNaN(thisGrid3.Width))
                {
                    gridsWidth = thisGrid3.Width;
                }
            }
            if (thisGrid12 != null && thisItem3 != null)
            {
                if (!Double.IsNaN(thisGrid12.Width))
                {
                    gridsWidth = thisGrid12.Width;
                }
            }
            if (thisGrid8 != null && thisItem3 != null)
            {
                if (!Double.IsNaN(thisGrid8.Width))
                {
                    gridsWidth = thisGrid8.Width;
                }
            }
            if (thisGrid10 != null && thisItem3 != null)
            {
                if (!Double.IsNaN(thisGrid10.Width))
                {
                    gridsWidth = thisGrid10.Width;
                }
            }
            if (thisGrid11 != null && thisItem3 != null)
            {
                if (!Double.IsNaN(thisGrid11.Width))
                {
                    gridsWidth = thisGrid11.Width;
                }
            }
            if (thisGrid4 != null && thisItem4 != null)
            {
                if (!Double.IsNaN(thisGrid4.Width))
                {
                    gridsWidth = thisGrid4.Width;
                }
            }
            if (thisGrid5 != null && thisItem4 != null)
            {
                if (!Double.IsNaN(thisGrid5.Width))
                {
                    gridsWidth = thisGrid5.Width;
                }
            }
            if (thisGrid6 != null && thisItem4 != null)
            {
                if (!Double.IsNaN(thisGrid6.Width))
                {
                    gridsWidth = thisGrid6.Width;
                }
            }
            if (thisGrid7 != null && thisItem5 != null)
            {
                if (!Double.IsNaN(thisGrid7.Width))
                {
                    gridsWidth = thisGrid7.Width;
                }
            }
            return gridsWidth;
        }

        /// <summary>
        /// Handles window resizes. Only for a full-size session that has a canvas does the canvas
        /// follow column 1 of grid_main, kept 2 smaller in each direction; a column 800 wide and a
        /// grid 600 high give a 798 by 598 canvas.
        /// </summary>
        public void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (thisW != null)
            {
                if (thisW.useFullSizeWindow)
                {
                    if (canvas_draw != null)
                    {
                        canvas_draw.Width = grid_main.ColumnDefinitions[1].ActualWidth - 2;
                        canvas_draw.Height = grid_main.ActualHeight - 2;
                        thisW.scene_width = canvas_draw.Width;
                        thisW.scene_height = canvas_draw.Height;
                        // The scene size is stored even before a renderer exists, but aspect,
                        // projection and renderer size only change once there is one. For 798 by
                        // 598 the aspect is about 1.334; a height of 0 gives an infinite or NaN
                        // aspect rather than an exception, since these are doubles.
                        if (thisW.renderer != null)
                        {
                            thisW.scene_aspect = (canvas_draw.Width / canvas_draw.Height);
                            thisW.camera.aspect = (canvas_draw.Width / canvas_draw.Height);
                            thisW.camera.updateProjectionMatrix();
                            thisW.renderer.setSize(canvas_draw.Width, canvas_draw.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sizes the canvas to the whole grid_main width less offset, rather than to column 1, and
        /// 2 less again; a grid 1000 wide with offset 200 gives a canvas 798 wide. Height follows
        /// the grid as in MainWindow_SizeChanged, and the same full-size and null checks apply.
        /// </summary>
        public void MainWindow_FullSizeChange(double offset)
        {
            if (thisW != null)
            {
                if (thisW.useFullSizeWindow)
                {
                    if (canvas_draw != null)
                    {
                        canvas_draw.Width = grid_main.ActualWidth - offset - 2;
                        canvas_draw.Height = grid_main.ActualHeight - 2;
                        thisW.scene_width = canvas_draw.Width;
                        thisW.scene_height = canvas_draw.Height;
                        if (thisW.renderer != null)
                        {
                            thisW.scene_aspect = (canvas_draw.Width / canvas_draw.Height);
                            thisW.camera.aspect = (canvas_draw.Width / canvas_draw.Height);
                            thisW.camera.updateProjectionMatrix();
                            thisW.renderer.setSize(canvas_draw.Width, canvas_draw.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds width to the current grid_main width instead of subtracting it: with a grid 1000
        /// wide, width -200 gives 798 and width 200 gives 1198. Height and the scene, camera and
        /// renderer updates work as in the other resize methods.
        /// </summary>
        public void MainWindow_SizeChangeByWidth(double width)
        {
            if (thisW != null)
            {
                if (thisW.useFullSizeWindow)
                {
                    if (canvas_draw != null)
                    {
                        canvas_draw.Width = (width + grid_main.ActualWidth - 2);
                        canvas_draw.Height = grid_main.ActualHeight - 2;
                        thisW.scene_width = canvas_draw.Width;
                        thisW.scene_height = canvas_draw.Height;
                        if (thisW.renderer != null)
                        {
                            thisW.scene_aspect = (canvas_draw.Width / canvas_draw.Height);
                            thisW.camera.aspect = (canvas_draw.Width / canvas_draw.Height);
                            thisW.camera.updateProjectionMatrix();
                            thisW.renderer.setSize(canvas_draw.Width, canvas_draw.Height);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes the canvas width by a signed delta relative to its own current Width, not the
        /// grid's, so repeated calls add up: a 798-wide canvas becomes 748 after -50 and 798 again
        /// after +50. The splitter handler calls it with the negated drag distance, and height is
        /// still re-read from the grid each time.
        /// </summary>
        public void MainWindow_SizeChangeCurrentWidth(double width)
        {
            if (thisW != null)
            {
                if (thisW.useFullSizeWindow)
                {
                    if (canvas_draw != null)
                    {
                        // Width is assigned in both branches of handle_new_session_click, so the
                        // sum starts from that explicit value.
                        canvas_draw.Width = (width + canvas_draw.Width);
                        canvas_draw.Height = grid_main.ActualHeight - 2;
                        thisW.scene_width = canvas_draw.Width;
                        thisW.scene_height = canvas_draw.Height;
                        if (thisW.renderer != null)
                        {
                            thisW.scene_aspect = (canvas_draw.Width / canvas_draw.Height);
                            thisW.camera.aspect = (canvas_draw.Width / canvas_draw.Height);
                            thisW.camera.updateProjectionMatrix();
                            thisW.renderer.setSize(canvas_draw.Width, canvas_draw.Height);
                        }
                    }
                }
            }
        }

        private static void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                if (e.ClickCount == 2)
                {
                }
                else
                {
                }
            }
        }

        void sample_add_poligon4()
        {
        }
        /// <summary>
        /// Starts a new session through a modal NewWindow owned by this window. Nothing changes
        /// unless ShowDialog returns true, so closing or cancelling the dialog leaves the current
        /// canvas and world in place. An existing canvas is removed and the texture list reset
        /// first, then the canvas and the world around it are built from the dialog's choices and
        /// the window's current settings.
        /// </summary>
        void handle_new_session_click()
        {
            NewWindow window = new NewWindow();
            window.Owner = this;
            if (window.ShowDialog() == true)
            {
                // Removing the canvas from grid_main takes it off screen; thisW is replaced by a
                // new World3D further down.
                if (canvas_draw != null)
                {
                    //clean previous
                    grid_main.Children.Remove(canvas_draw);
                    canvas_draw = null;

                    //reset combo box
                    ComTextures.Items.Clear();
                    // The texture combo box goes back to its single default entry, selected, and
                    // ChangesCount returns to 0; handle_close_session_click compares that count
                    // with the registry totals to detect edits.
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = "Use Color";
                    item.IsSelected = true;
                    ComTextures.Items.Add(item);
                    ChangesCount = 0;
                }
                // The new canvas takes the measurement unit, the four overlay colours from the
                // colour pickers and, below, the four Show flags from the window, so settings
                // chosen before the session carry over into it.
                canvas_draw = new CanvasDrawer();
                canvas_draw.CurrentMeasureUnit = CurrentMeasureUnit;
                canvas_draw.CurrentMeasureUnitNumber = CurrentMeasureUnitNumber;
                canvas_draw.CurrentMeasureColor = pickMeasColor.SelectedColorPropertyValue;
                canvas_draw.CurrentFaceCountColor = pickFaceCountColor.SelectedColorPropertyValue;
                canvas_draw.CurrentLineCountColor = pickLineCountColor.SelectedColorPropertyValue;
                canvas_draw.CurrentLightCountColor = pickLightCountColor.SelectedColorPropertyValue;
                // CanvasFullScreen equal to 1 sizes the canvas to the current column 1 area,
                // without the 2-unit margin that the resize methods subtract later. Any other
                // value uses the width and height entered in the dialog, and the resize methods
                // leave such sessions alone.
                if (window.CanvasFullScreen == 1)
                {
                    canvas_draw.Width = grid_main.ColumnDefinitions[1].ActualWidth;
                    canvas_draw.Height = grid_main.ActualHeight;
                }
                else
                {
                    canvas_draw.Width = window.CanvasWidth;
                    canvas_draw.Height = window.CanvasHeight;
                }
                canvas_draw.Name = "canvas_draw";
                // ClipToBounds keeps drawn content from showing outside the canvas area.
                canvas_draw.ClipToBounds = true;
                canvas_draw.Background = new SolidColorBrush(window.CanvasBackgroundColor);
                canvas_draw.ShowUnitsOfMeasurement = ShowUnitsOfMeasurement;
                canvas_draw.ShowFaceCount = ShowFaceCount;
                canvas_draw.ShowLineCount = ShowLineCount;
                canvas_draw.ShowLightCount = ShowLightCount;
                // Row 0, column 1 of grid_main is the area that the size handlers measure through
                // ColumnDefinitions[1].
                Grid.SetRow(canvas_draw, 0);
                Grid.SetColumn(canvas_draw, 1);
                grid_main.Children.Add(canvas_draw);

                // The world keeps the canvas as its container and starts with the same scene size.
                // useFullSizeWindow decides whether the size handlers above do anything for this
                // session.
                thisW = new World3D();
                thisW.Container = canvas_draw;
                thisW.scene_width = canvas_draw.Width;
                thisW.scene_height = canvas_draw.Height;
                thisW.useFullSizeWindow = (window.CanvasFullScreen == 1 ? true : false);
                thisW.m_axis_color = window.CanvasAxisColor;
                // The eight sets of X, Y and Z text boxes are handed to the world as references,
                // one set per panel, including the X boxes that handle_reposition_services_command
                // focuses.
                thisW.ShowAxis = ShowAxis;
                //Textboxes:
                thisW.txtXAxis = txtXAxis;
                thisW.txtYAxis = txtYAxis;
                thisW.txtZAxis = txtZAxis;
                thisW.txtXAxis2 = txtXAxis2;
                thisW.txtYAxis2 = txtYAxis2;
                thisW.txtZAxis2 = txtZAxis2;
                thisW.txtXAxis3 = txtXAxis3;
                thisW.txtYAxis3 = txtYAxis3;
                thisW.txtZAxis3 = txtZAxis3;
                thisW.txtXAxis4 = txtXAxis4;
                thisW.txtYAxis4 = txtYAxis4;
                thisW.txtZAxis4 = txtZAxis4;
                thisW.txtXAxis5 = txtXAxis5;
                thisW.txtYAxis5 = txtYAxis5;
                thisW.txtZAxis5 = txtZAxis5;
                thisW.txtXAxis6 = txtXAxis6;
                thisW.txtYAxis6 = txtYAxis6;
                thisW.txtZAxis6 = txtZAxis6;
                thisW.txtXAxis7 = txtXAxis7;
                thisW.txtYAxis7 = txtYAxis7;
                thisW.txtZAxis7 = txtZAxis7;
                thisW.txtXAxis8 = txtXAxis8;
                thisW.txtYAxis8 = txtYAxis8;
                thisW.txtZAxis8 = txtZAxis8;
                // Start3DWorld runs after the container, size and text boxes are set. The lines
                // below dereference thisW.renderer without a null check, so they must stay after
                // this call.
                thisW.Start3DWorld();
                thisCntrls = new Controls3D(thisW);
                //disable or enable auto connect vertices at start
                thisW.useAC = useAC;
                // The window's auto-connect flag, coordinate display options, wireframe setting
                // and coordinate colour are copied into the new world and renderer.
                thisW.renderer.ShowACStartPoint = ShowACStartPoint;
                thisW.renderer.ShowLinesPolygonsCoordinates = ShowLinesPolygonsCoordinates;
                thisW.useWireframe = useWireframe;
                thisW.renderer._context.CurrentCoordinatesColor = pickCoorColor.SelectedColorPropertyValue;
                // Radial movement is locked only when moveRadial is set; radialFactor is copied
                // either way.
                if (moveRadial)
                {
                    thisW.LockRadial();
                }
                thisW.radialFactor = radialFactor;

                // This subscription is removed in handle_close_session_click before the canvas
                // reference is cleared.
                canvas_draw.MouseLeftButtonDown += canvas_draw_MouseLeftButtonDown;
            }
        }

        private void canvas_draw_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void handle_close_app_from_command(object sender, ExecutedRoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// The command route and the menu click route both end in handle_new_session_click.
        /// </summary>
        private void handle_new_session_from_command(object sender, ExecutedRoutedEventArgs e)
        {
            handle_new_session_click();
        }

        /// <summary>
        /// Moves keyboard focus to the X coordinate box of the panel that matches DrawingType and
        /// selects its text, so typing replaces the value. Line maps to txtXAxis, Polygon to 2,
        /// Text to 3, Light to 4, Extrude to 6, Plane to 7 and Sphere to 8; a null DrawingType
        /// focuses nothing.
        /// </summary>
        private void handle_reposition_services_command(object sender, ExecutedRoutedEventArgs e)
        {
            // thisW is checked before drawing mode, so with no session the user sees the
            // new-drawing message, not the drawing-mode one.
            if (thisW == null)
            {
                System.Windows.MessageBox.Show("Start a new drawing before using Reposition Services", "Can't use Reposition Services", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (IsDrawingMode == false)
            {
                System.Windows.MessageBox.Show("Toggle drawing mode on to use Reposition Services", "Can't use Reposition Services", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            if (txtXAxis != null)
            {
                if (DrawingType == DrawType.Line)
                {
                    txtXAxis.Focus();
                    txtXAxis.SelectAll();
                }
            }
            if (txtXAxis2 != null)
            {
                if (DrawingType == DrawType.Polygon)
                {
                    txtXAxis2.Focus();
                    txtXAxis2.SelectAll();
                }
            }
            if (txtXAxis3 != null)
            {
                if (DrawingType == DrawType.Text)
                {
                    txtXAxis3.Focus();
                    txtXAxis3.SelectAll();
                }
            }
            if (txtXAxis4 != null)
            {
                if (DrawingType == DrawType.Light)
                {
                    txtXAxis4.Focus();
                    txtXAxis4.SelectAll();
                }
            }
            if (txtXAxis6 != null)
            {
                if (DrawingType == DrawType.Extrude)
                {
                    txtXAxis6.Focus();
                    txtXAxis6.SelectAll();
                }
            }
            if (txtXAxis7 != null)
            {
                if (DrawingType == DrawType.Plane)
                {
                    txtXAxis7.Focus();
                    txtXAxis7.SelectAll();
                }
            }
            if (txtXAxis8 != null)
            {
                if (DrawingType == DrawType.Sphere)
                {
                    txtXAxis8.Focus();
                    txtXAxis8.SelectAll();
                }
            }
        }

        /// <summary>
        /// Cancels the drawing in progress. It checks IsDrawingMode but not thisW, so it relies on
        /// drawing mode being off whenever no session exists; handle_close_session_click keeps that
        /// true by clearing both together.
        /// </summary>
        private void handle_escape_command(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsDrawingMode == true)
            {
                thisW.CancelDraw();
            }
        }
        /// <summary>
        /// Uses the same guard as the Escape handler and lets the world toggle its auto-connect
        /// point.
        /// </summary>
        private void handle_toggle_available_ACs(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsDrawingMode == true)
            {
                thisW.ToggleACPoint();
            }
        }
        /// <summary>
        /// Focuses and selects the auto-connect distance box of the panel for the current
        /// DrawingType, pairing types with panels in the same way as the reposition command.
        /// Without drawing mode nothing happens, and thisW is not needed because only text boxes
        /// are touched.
        /// </summary>
        private void handle_change_AC_distance(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsDrawingMode == true)
            {
                if (DrawingType == DrawType.Line)
                {
                    txtACDisL.Focus();
                    txtACDisL.SelectAll();
                }

                if (DrawingType == DrawType.Polygon)
                {
                    txtACDisP.Focus();
                    txtACDisP.SelectAll();
                }
                if (DrawingType == DrawType.Text)
                {
                    txtACDisT.Focus();
                    txtACDisT.SelectAll();
                }
                if (DrawingType == DrawType.Light)
                {
                    txtACDisLi.Focus();
                    txtACDisLi.SelectAll();
                }
                if (DrawingType == DrawType.Extrude)
                {
                    txtACDisEx.Focus();
                    txtACDisEx.SelectAll();
                }
                if (DrawingType == DrawType.Plane)
                {
                    txtACDisPl.Focus();
                    txtACDisPl.SelectAll();
                }
                if (DrawingType == DrawType.Sphere)
                {
                    txtACDisSp.Focus();
                    txtACDisSp.SelectAll();
                }
            }
        }
        /// <summary>
        /// Flips auto-connect for the current drawing type's panel. SelectedIndex 1 means off: it
        /// becomes 0, and useAC, thisW.ACActive and thisW.useAC all become true. Any other index,
        /// including -1 for no selection, is treated as on and switched to 1, with all three set
        /// false and the world's auto-connect line deleted.
        /// </summary>
        private void handle_disable_enable_AC(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsDrawingMode == true)
            {
                if (DrawingType == DrawType.Line)
                {
                    if (ACStatusL.SelectedIndex == 1)
                    {
                        ACStatusL.SelectedIndex = 0;
                        // useAC is one window-level field written by every panel's branch, so
                        // toggling on one panel also changes the value that later sessions copy
                        // into thisW.useAC.
                        useAC = true;
                        thisW.ACActive = useAC;
                        thisW.useAC = true;
                    }
                    else
                    {
                        ACStatusL.SelectedIndex = 1;
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = false;
                        // Turning auto-connect off also removes any auto-connect line already
                        // shown; turning it on draws nothing here.
                        thisW.DeleteACLine();
                    }
                }

                if (DrawingType == DrawType.Polygon)
                {
                    if (ACStatusP.SelectedIndex == 1)
                    {
                        ACStatusP.SelectedIndex = 0;
                        useAC = true;
                        thisW.ACActive = useAC;
                        thisW.useAC = true;
                    }
                    else
                    {
                        ACStatusP.SelectedIndex = 1;
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = false;
                        thisW.DeleteACLine();
                    }
                }
                if (DrawingType == DrawType.Text)
                {
                    if (ACStatusT.SelectedIndex == 1)
                    {
                        ACStatusT.SelectedIndex = 0;
                        useAC = true;
                        thisW.ACActive = useAC;
                        thisW.useAC = true;
                    }
                    else
                    {
                        ACStatusT.SelectedIndex = 1;
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = false;
                        thisW.DeleteACLine();
                    }
                }
                if (DrawingType == DrawType.Light)
                {
                    if (ACStatusLi.SelectedIndex == 1)
                    {
                        ACStatusLi.SelectedIndex = 0;
                        useAC = true;
                        thisW.ACActive = useAC;
                        thisW.useAC = true;
                    }
                    else
                    {
                        ACStatusLi.SelectedIndex = 1;
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = false;
                        thisW.DeleteACLine();
                    }
                }
                if (DrawingType == DrawType.Extrude)
                {
                    if (ACStatusEx.SelectedIndex == 1)
                    {
                        ACStatusEx.SelectedIndex = 0;
                        useAC = true;
                        thisW.ACActive = useAC;
                        thisW.useAC = true;
                    }
                    else
                    {
                        ACStatusEx.SelectedIndex = 1;
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = false;
                        thisW.DeleteACLine();
                    }
                }
                if (DrawingType == DrawType.Plane)
                {
                    if (ACStatusPl.SelectedIndex == 1)
                    {
                        ACStatusPl.SelectedIndex = 0;
                        useAC = true;
                        thisW.ACActive = useAC;
                        thisW.useAC = true;
                    }
                    else
                    {
                        ACStatusPl.SelectedIndex = 1;
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = false;
                        thisW.DeleteACLine();
                    }
                }
                if (DrawingType == DrawType.Sphere)
                {
                    if (ACStatusSp.SelectedIndex == 1)
                    {
                        ACStatusSp.SelectedIndex = 0;
                        useAC = true;
                        thisW.ACActive = useAC;
                        thisW.useAC = true;
                    }
                    else
                    {
                        ACStatusSp.SelectedIndex = 1;
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = false;
                        thisW.DeleteACLine();
                    }
                }
            }
        }
        private void new_session_event_click(object sender, RoutedEventArgs e)
        {
            handle_new_session_click();
        }

        private void handle_close_event_click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Closes the current session, first offering to save when the count of lines, polygons,
        /// texts and lights differs from ChangesCount. For example, ChangesCount 0 with 3 lines, 1
        /// polygon, 0 texts and 2 lights gives 6, which differs, so ChangesCount becomes 6 and the
        /// question is shown. Answering No, or finding no difference, tears the session down;
        /// answering Yes only runs the save handler and leaves the session open, and because
        /// ChangesCount then equals the totals, a second close goes straight to teardown.
        /// </summary>
        private void handle_close_session_click(object sender, RoutedEventArgs e)
        {
            // With no canvas there is no session and nothing happens; the code below reads thisW
            // on the basis that a canvas comes with a world.
            if (canvas_draw != null)
            {
                //check lines count
                if (this.ChangesCount != thisW.LinesRegistry.Count + thisW.PolygonsRegistry.Count + thisW.TextsRegistry.Count + thisW.LightsRegistry.Count)
                {
                    // The new total is stored before asking, whatever the answer turns out to be.
                    this.ChangesCount = thisW.LinesRegistry.Count + thisW.PolygonsRegistry.Count + thisW.TextsRegistry.Count + thisW.LightsRegistry.Count;
                    //changes has been done and ask if if they want to save
                    MessageBoxResult result = System.Windows.MessageBox.Show(this, "Changes have been detected. Do you want to save your changes?",
                    "Close Confirmation", System.Windows.MessageBoxButton.YesNo);
                    if (result == System.Windows.MessageBoxResult.Yes){
                        this.handle_save_session_click(sender, e);
                    }
                    else
                    {
                        ChangesCount = 0;
                        // The click handler is detached and the canvas emptied and removed from
                        // grid_main before the reference is cleared.
                        canvas_draw.MouseLeftButtonDown -= canvas_draw_MouseLeftButtonDown;
                        canvas_draw.Children.Clear();
                        grid_main.Children.Remove(canvas_draw);
                        canvas_draw = null;
                        // Garbage Collection:
                        thisW.terminateRenderCalls = true;
                        // terminateRenderCalls is set on the world before thisW is dropped,
                        // because after that nothing in this window can reach it.
                        thisW = null;
                        thisCntrls = null;
                        // Title, current file, the four drawing-mode check box labels,
                        // IsDrawingMode and DrawingType go back to their no-session values;
                        // clearing IsDrawingMode keeps the command handlers from calling into the
                        // now null thisW.
                        Title = "3D Vector Drawer";
                        CurrentFile = "";
                        chkSetDrawingPointerLight.Content = "Set Drawing Mode";
                        chkSetDrawingPointer.Content = "Set Drawing Mode";
                        chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
                        chkSetDrawingPointerExtruder.Content = "Set Drawing Mode";
                        IsDrawingMode = false;
                        DrawingType = null;

                        //reset combo box
                        ComTextures.Items.Clear();
                        // This resets the texture list in the same way as
                        // handle_new_session_click.
                        ComboBoxItem item = new ComboBoxItem();
                        item.Content = "Use Color";
                        item.IsSelected = true;
                        ComTextures.Items.Add(item);
                    }
                }
                else
                {
                    //no changes to be saved just clean canvas
                    ChangesCount = 0;
                    // This branch repeats the No branch's teardown step for step, so a change to
                    // one needs the same change in the other.
                    canvas_draw.MouseLeftButtonDown -= canvas_draw_MouseLeftButtonDown;
                    canvas_draw.Children.Clear();
                    grid_main.Children.Remove(canvas_draw);
                    canvas_draw = null;
                    // Garbage Collection:
                    thisW.terminateRenderCalls = true;
                    thisW = null;
                    thisCntrls = null;
                    Title = "3D Vector Drawer";
                    CurrentFile = "";
                    chkSetDrawingPointerLight.Content = "Set Drawing Mode";
                    chkSetDrawingPointer.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
                    chkSetDrawingPointerExtruder.Content = "Set Drawing Mode";
                    IsDrawingMode = false;
                    DrawingType = null;
                    //reset combo box
                    ComTextures.Items.Clear();
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = "Use Color";
                    item.IsSelected = true;
                    ComTextures.Items.Add(item);
                }
            }
        }
    }
}
