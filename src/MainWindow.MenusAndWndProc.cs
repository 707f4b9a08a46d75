// ----------------- NAMESPACE -----------------

using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;



using System.Windows.Interop;
using System.Xml.Linq;
using Vector_Functions_3D;
using _3dVectorDrawer.UserControls;
using System.Runtime.CompilerServices;

using System.Windows.Media.Animation;

using System.Windows.Shapes;

using System.Windows.Threading;
// ----------------- NAMESPACE -----------------
namespace _3dVectorDrawer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Toggles wireframe display, opens the Format and Controls panels in the right dock, and
        /// routes raw window messages into drawing, zooming and drag-preview behaviour. WndProc
        /// handles messages by calling or queuing the private mouse handlers on the application
        /// dispatcher. A left press inside the canvas passes the chosen color and shape type to
        /// thisW, which does the drawing. While a panel label is dragged, the mouse-move handler
        /// moves the preview window thisP over a window, the left or right dock column, or free
        /// space, and records the chosen target in thisD. These methods share the
        /// thisInfo1–thisInfo3 window records, the thisItem fields that mark which panels are
        /// docked, IsDrawingMode and IsMouseDown.
        /// </summary>
        private void menu_tools_wireframe_mode_click(object sender, RoutedEventArgs e)
        {
            // The two branches differ only in the boolean they write: useWireframe, the flag on
            // thisW, and the material flag of every registered line and polygon.
            if (menu_tools_wireframe_mode.IsChecked)
            {
                // When outline mode is turned on, all the polygons change to lines
                // but the data about their original material transparency and color remains,
                // so that it can be used again once the outline mode is turned off.

                useWireframe = true;

                // With no thisW there is nothing drawn yet, so only this window's flag is stored.
                // It still holds the mode for later use.
                if(thisW != null)
                {
                    thisW.useWireframe = true;

                    // If there are some objects in the list, iterate through all of them
                    // and set their lines/polygons to wireframe = true.

                    foreach (LineRegistry lr in thisW.LinesRegistry)
                    {
                        // Only the wireframe flag is changed. Color and transparency stay on the
                        // material, which is why turning the mode off restores the old look.
                        lr.LineObj.material.wireframe = true;
                    }
                    foreach (PolygonRegistry pr in thisW.PolygonsRegistry)
                    {
                        pr.MeshObj.material.wireframe = true;
                    }
                }
            }
            else
            {
                // Mirror of the branch above: every existing line and polygon returns to its
                // normal material.
                useWireframe = false;

                if (thisW != null)
                {
                    thisW.useWireframe = false;

                    // If there are some objects in the list, iterate through all of them
                    // and set their lines/polygons to wireframe = false.

                    foreach (LineRegistry lr in thisW.LinesRegistry)
                    {
                        lr.LineObj.material.wireframe = false;
                    }
                    foreach (PolygonRegistry pr in thisW.PolygonsRegistry)
                    {
                        pr.MeshObj.material.wireframe = false;
                    }
                }
            }
        }

        private void menu_format_click(object sender, RoutedEventArgs e)
        {
            // If not inserted either as window or right dock, only then insert.

            bool alreadyExists = false;

            // thisItem2 and thisItem4 mark the Format panel as already docked in this window.
            // Either one is enough to block a second insert.
            if (thisItem2 != null || thisItem4 != null)
            {
                alreadyExists = true;
            }
            List<MenuWindowInfo> menuWindowInfoList;
            menuWindowInfoList= new List<MenuWindowInfo>()
            {
                thisInfo1,
                thisInfo2,
                thisInfo3
            };
            // Each record may be null or hold a closed window. Only a loaded window whose
            // thisItem2 is set counts as already holding the Format panel.
            foreach (MenuWindowInfo mwi in menuWindowInfoList)
            {
                // No other deductions can tell if the current format window exists, we need to make a check like this:

                if (mwi != null && mwi.Window != null && mwi.Window.IsLoaded && mwi.Window.thisItem2 != null) {
                    alreadyExists = true;
                }
            }

            // The right dock is shown only when it is hidden and no copy of the panel exists. The
            // column is set to 240 pixels, and the same amount is passed as -240 to
            // MainWindow_SizeChangeCurrentWidth.
            if (thisSplitRight.Visibility == Visibility.Hidden && alreadyExists == false)
            {
                thisSplitRight.Visibility = Visibility.Visible;
                colDef2Main.Width = new GridLength(240, GridUnitType.Pixel);
                MainWindow_SizeChangeCurrentWidth(-240);
            }

            // After the checks above, alreadyExists is false only when thisItem2 and thisItem4 are
            // both null. So this branch runs only when the panel exists nowhere.
            if ((this.thisItem2 == null || this.thisItem4 == null) && alreadyExists == false)
            {
                Insert_FormatOptionsRight();
                menu_format.IsChecked = true;
            }
            else
            {
                // The panel already exists, docked or in a window. Only the menu check mark is
                // set, and no second copy is made.
                menu_format.IsChecked = true;
            }
        }

        private void menu_controls_click(object sender, RoutedEventArgs e)
        {
            // If not inserted either as window or right dock, only then insert.

            bool alreadyExists = false;

            // Same test as in menu_format_click, using thisItem5 and thisItem6 for the Controls
            // panel.
            if (thisItem5 != null || thisItem6 != null)
            {
                alreadyExists = true;
            }

            List<MenuWindowInfo> menuWindowInfoList;
            menuWindowInfoList = new List<MenuWindowInfo>()
            {
                thisInfo1,
                thisInfo2,
                thisInfo3
            };

            // Similar to menu_format_click();
            foreach (MenuWindowInfo mwi in menuWindowInfoList)
            {
                if (mwi != null && mwi.Window != null && mwi.Window.IsLoaded && mwi.Window.thisItem3 != null)
                {
                    // thisItem3 is used to verify if the controls are shown in the window;
                    // this can only be done by verifying the tab associated with the window.

                    alreadyExists = true;
                }
            }

            // The dock is made visible only when no copy of the Controls panel exists anywhere.
            // Otherwise the dock keeps its current state and width.
            if (thisSplitRight.Visibility == Visibility.Hidden && alreadyExists == false)
            {
                // Make the right dock visible; if it is hidden, which is the case if the first time
                // tab is inserted.

                thisSplitRight.Visibility = Visibility.Visible;
                colDef2Main.Width = new GridLength(240, GridUnitType.Pixel);
                MainWindow_SizeChangeCurrentWidth(-240);
            }

            // As in menu_format_click, this branch runs only when thisItem5, thisItem6 and every
            // loaded window's thisItem3 are all null.
            if ((this.thisItem5 == null || this.thisItem6 == null) && alreadyExists == false)
            {
                Insert_ControlsOptionsRight();
                menu_controls.IsChecked = true;

                // Since both view/navigation (at idx 0) and key binding controls (at idx 1) are added, 
                // setting the current index to be 0 gets the user to choose between the two.

                thisTabControl.SelectedIndex = 0;
            }
            else
            {
                menu_controls.IsChecked = true;
            }
        }

        // ----------------- WndProc -----------------
        internal static ushort HIWORD(IntPtr dwValue)
        {
            // Returns bits 16 to 31 of the pointer value. Example: a value of 0xFF880000 gives
            // 0xFF88, which callers can cast to short to get -120.
            return (ushort)(((long)dwValue >> 16) & 0xffff);
        }

        /// <summary>
        /// Returns IntPtr.Zero and never sets handled, so WPF still processes every message it sees
        /// here. The hook only adds work on top of the normal handling.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0200:

                    // The handler runs once now, against the current cursor position. It runs
                    // again when the dispatcher reaches the queued call, after the work already
                    // waiting at Normal priority.
                    _3DVectorDrawer_Main_MouseMove();
                    
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        (System.Action)(() =>
                        {
                            _3DVectorDrawer_Main_MouseMove();
                        })
                    );

                    break;
                case 0xa0: // cursor moves on non-client area;

                    // This refreshes the drawing pointer in case when the drawing options window 
                    // happens to lie right under the main window and focus is never triggered
                    // after any button click in the drawing options window.
                    _3DVectorDrawer_Main_MouseMove();

                    // The queued second call refreshes the pointer again once pending dispatcher
                    // work has run, just as in the case above.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        (System.Action)(() =>
                        {
                            _3DVectorDrawer_Main_MouseMove();
                        })
                    );

                    break;
                case 0x0202:

                    // Button release is not handled inline. _3DVectorDrawer_Main_MouseUp is queued
                    // on the dispatcher and runs after the message returns.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        (System.Action)(() =>
                        {
                            _3DVectorDrawer_Main_MouseUp();
                        })
                    );

                    break;
                case 0xa2: // button release on non-client area;

                    // A release outside the client area is queued the same way, so the mouse-up
                    // handler still runs when the button is let go there.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        (System.Action)(() =>
                        {
                            _3DVectorDrawer_Main_MouseUp();
                        })
                    );

                    break;
                case 0x020A: // cursor wheel;
                    // Only the sign of the wheel's high word is kept. 120 becomes 1 and -120
                    // becomes -1, so each message zooms one step, whatever its size.
                    int zDelta = ((short)HIWORD(wParam) > 0) ? 1 : -1;
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        (System.Action)(() => {
                            // Before New (or after Close) there is no canvas to zoom.
                            if (canvas_draw == null) return;
                            canvas_draw._3DController.renderer.doZoom(zDelta);
                        }));
                    break;
                // Left button press: draws the current shape if the cursor is inside the canvas.
                case 0x0201:

                    // The whole left-press response is queued on the dispatcher, so it runs on the
                    // UI thread after this message returns. It also runs after any menu has opened
                    // in response to the same click.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(
                        DispatcherPriority.Normal,
                        (System.Action)(() => { 
                            // If any top-level menu has its submenu open, the click belongs to the
                            // menu and nothing is drawn.
                            foreach (MenuItem mi in Menu_Main.Items)
                            {
                                if (mi.IsSubmenuOpen == true) {
                                    return;
                                }
                            }

                            double x = 0, y = 0;

                            if (this.WindowState == WindowState.Maximized)
                            {
                                // if the window is maximized, its position is always (0,0);
                                x = 0; y = 0;
                            }
                            else
                            {
                                x = this.Left;
                                y = this.Top;
                            }

                            // Before New (or after Close) there is no canvas to draw on.
                            if (canvas_draw == null) return;

                            // The canvas origin and the cursor position are both in screen pixels,
                            // so they can be compared directly. The window's own Left and Top are
                            // not needed for the test below.
                            var canvasOrigin = canvas_draw.PointToScreen(new Point(0, 0));
                            
                            var mousePosX = System.Windows.Forms.Control.MousePosition.X;
                            var mousePosY = System.Windows.Forms.Control.MousePosition.Y;

                            var tempX = mousePosX - canvasOrigin.X;
                            var tempY = mousePosY - canvasOrigin.Y;

                            // Strict bounds on both axes use the canvas Width and Height. A click
                            // exactly on the canvas edge is ignored. Example: with the origin at
                            // x=100 and a width of 400, only x values from 101 to 499 draw.
                            if(mousePosX > canvasOrigin.X && mousePosX < canvasOrigin.X + canvas_draw.Width)
                            {
                                if(mousePosY > canvasOrigin.Y && mousePosY < canvasOrigin.Y + canvas_draw.Height)
                                {
                                    // Each shape type below follows the same steps. It reads the
                                    // matching picker's RGBA array into a new Color, passes it to
                                    // thisW, calls the matching Draw method, then refreshes the
                                    // drawing pointer. At most one branch matches, because
                                    // DrawingType holds a single value.
                                    if (this.IsDrawingMode == true && this.DrawingType == DrawType.Line)
                                    {
                                        // getColorRGB is read as an array of four values in r, g,
                                        // b, a order. Indexes 0 to 3 are copied field by field.
                                        double[] colorPickerRgba = pickLineColor.getColorRGB();

                                        var col = new Vector_Functions_3D.Color();
                                        col.r = colorPickerRgba[0];
                                        col.g = colorPickerRgba[1];
                                        col.b = colorPickerRgba[2];
                                        col.a = colorPickerRgba[3];

                                        thisW.LineColor = col;
                                        thisW.DrawTempLine();

                                        _3DVectorDrawer_Main_MouseMove();
                                    }

                                    if (this.IsDrawingMode == true && this.DrawingType == DrawType.Polygon)
                                    {
                                        double[] colorPickerRgba = pickPolygonColor.getColorRGB();

                                        var col = new Vector_Functions_3D.Color();
                                        col.r = colorPickerRgba[0];
                                        col.g = colorPickerRgba[1];
                                        col.b = colorPickerRgba[2];
                                        col.a = colorPickerRgba[3];

                                        thisW.PolygonColor = col;
                                        // Along with the color, the polygon takes the texture id
                                        // currently chosen in this window.
                                        thisW.CurrentTextureId = CurrentTextureId;
                                        thisW.DrawTempPolygon();

                                        _3DVectorDrawer_Main_MouseMove();
                                    }

                                    if (this.IsDrawingMode == true && this.DrawingType == DrawType.Text)
                                    {
                                        // Text made only of whitespace counts as empty. The
                                        // message box returns before any color or text is passed
                                        // to thisW.
                                        if (this.txtTValue.Text.Trim() == "")
                                        {
                                            var result = System.Windows.MessageBox.Show("Enter a valid value for text.", "Unable to Draw Empty Text", MessageBoxButton.OK, MessageBoxImage.Information);
                                            return;
                                        }

                                        double[] colorPickerRgba = pickTextColor.getColorRGB();

                                        var col = new Vector_Functions_3D.Color();
                                        col.r = colorPickerRgba[0];
                                        col.g = colorPickerRgba[1];
                                        col.b = colorPickerRgba[2];
                                        col.a = colorPickerRgba[3];

                                        thisW.TextColor = col;
                                        // The raw text, including any leading or trailing spaces,
                                        // is what gets drawn. Only the check above trims it.
                                        thisW.CurrentText = this.txtTValue.Text;
                                        thisW.DrawPointText();

                                        _3DVectorDrawer_Main_MouseMove();
                                    }

                                    if (this.IsDrawingMode == true && this.DrawingType == DrawType.Light)
                                    {
                                        double[] colorPickerRgba = pickLightColor.getColorRGB();

                                        var col = new Vector_Functions_3D.Color();
                                        col.r = colorPickerRgba[0];
                                        col.g = colorPickerRgba[1];
                                        col.b = colorPickerRgba[2];
                                        col.a = colorPickerRgba[3];

                                        thisW.LightColor = col;
                                        thisW.DrawPointLight();

                                        _3DVectorDrawer_Main_MouseMove();
                                    }

                                    if (this.IsDrawingMode == true && this.DrawingType == DrawType.Extrude)
                                    {
                                        double[] colorPickerRgba = pickExtruderColor.getColorRGB();

                                        var col = new Vector_Functions_3D.Color();
                                        col.r = colorPickerRgba[0];
                                        col.g = colorPickerRgba[1];
                                        col.b = colorPickerRgba[2];
                                        col.a = colorPickerRgba[3];

                                        thisW.ExtruderColor = col;

                                        // If a temporary extrusion already exists, its update flag
                                        // is cleared first. The sleep runs on the UI thread, so
                                        // the whole window stalls for 100 ms before the new
                                        // geometry is drawn.
                                        if (thisW.TempExtGeo != null) { thisW.canUpdateExtruder = false; Thread.Sleep(100); /* a buffer time for the brand new geometry*/ }
                                        thisW.DrawTempExtrudingGeometry();

                                        _3DVectorDrawer_Main_MouseMove();
                                    }

                                    if (this.IsDrawingMode == true && this.DrawingType == DrawType.Plane)
                                    {
                                        double[] colorPickerRgba = pickPlaneColor.getColorRGB();

                                        var col = new Vector_Functions_3D.Color();
                                        col.r = colorPickerRgba[0];
                                        col.g = colorPickerRgba[1];
                                        col.b = colorPickerRgba[2];
                                        col.a = colorPickerRgba[3];

                                        thisW.PlaneColor = col;
                                        // The same clear-and-wait step as for extrusion, applied
                                        // to the temporary plane geometry.
                                        if (thisW.TempPlaGeo != null) { thisW.canUpdatePlane = false; Thread.Sleep(100); /* a buffer time for the brand new geometry*/ }
                                        thisW.DrawTempPlaneGeometry();
                                        
                                        _3DVectorDrawer_Main_MouseMove();
                                    }

                                    if (this.IsDrawingMode == true && this.DrawingType == DrawType.Sphere)
                                    {
                                        double[] colorPickerRgba = pickSphereColor.getColorRGB();

                                        var col = new Vector_Functions_3D.Color();
                                        col.r = colorPickerRgba[0];
                                        col.g = colorPickerRgba[1];
                                        col.b = colorPickerRgba[2];
                                        col.a = colorPickerRgba[3];

                                        thisW.SphereColor = col;
                                        // The same clear-and-wait step, applied to the temporary
                                        // sphere geometry.
                                        if (thisW.TempSphGeo != null) { thisW.canUpdateSphere = false; Thread.Sleep(100); /* a buffer time for the brand new geometry*/ }
                                        thisW.DrawTempSphereGeometry();

                                        _3DVectorDrawer_Main_MouseMove();
                                    }
                                }
                            }

                        })
                     );

                    break;
                // This message is listed but does nothing here. WPF still handles it, because
                // handled stays false.
                case 0xA1:
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Called directly and through the dispatcher from WndProc and from the left-press handler.
        /// It does two jobs: it passes the canvas-relative cursor position to the renderer in
        /// drawing mode, and it places the preview window while a panel label is dragged.
        /// </summary>
        private void _3DVectorDrawer_Main_MouseMove()
        {
                try
                {

                    // canvas_draw is used without a null check. If it is missing, the exception
                    // goes to the catch block at the end.
                    if (IsDrawingMode == true)
                    {
                        double tempX = this.WindowState == WindowState.Maximized ? 0 : this.Left;
                        double tempY = this.WindowState == WindowState.Maximized ? 0 : this.Top;
                        
                        Point canvasOrigin = canvas_draw.PointToScreen(new Point(0, 0));
                        var mousePosX = System.Windows.Forms.Cursor.Position.X;
                        var mousePosY = System.Windows.Forms.Cursor.Position.Y;

                        // The subtraction turns the screen cursor position into canvas-relative
                        // pixels. Example: a cursor at 650 with the canvas origin at 600 gives 50.
                        var tempX2 = mousePosX - canvasOrigin.X;
                        var tempY2 = mousePosY - canvasOrigin.Y;

                        if (mousePosX > canvasOrigin.X && mousePosX < canvasOrigin.X + canvas_draw.Width)
                        {
                            if (mousePosY > canvasOrigin.Y && mousePosY < canvasOrigin.Y + canvas_draw.Height)
                            {
                                // A new position is recorded only while ChangeDrawingPointer is
                                // false. While it is set, later moves inside the canvas leave the
                                // stored coordinates unchanged.
                                if (!thisW.renderer.ChangeDrawingPointer)
                                {
                                    thisW.renderer.ChangeDrawingPointer = true;
                                    thisW.renderer.mousePosX = tempX2; thisW.renderer.mousePosY = tempY2;
                                }
                            }
                        }
                    }

                    // Drag preview runs only while the button is held and a preview window exists.
                    // The rest of the method decides where that preview should appear.
                    if (IsMouseDown == true && thisP != null)
                    {

                        double previewX = 0;
                        double previewY = 0;

                        // Define column widths based on 0 exception;

                        var colWidth2 = colDef2Main.ActualWidth == 0 ? 100 : colDef2Main.ActualWidth;
                        var colWidth0 = colDef0Main.ActualWidth == 0 ? 100 : colDef0Main.ActualWidth;

                        // A column with zero width is treated as 100 pixels wide. When the right
                        // column is zero, the middle column is reduced by the same 100. Example:
                        // right 0 and middle 800 give 100 and 700.
                        var colWidth1 = colDef2Main.ActualWidth == 0 ? colDef1Main.ActualWidth - 100 : colDef1Main.ActualWidth;

                        // The drag source is always treated as a Label. Another element type would
                        // throw on the cast and fall through to the catch.
                        if (CurrentMouseDownTarget != null)
                        {

                            previewX = System.Windows.Forms.Control.MousePosition.X;
                            previewY = System.Windows.Forms.Control.MousePosition.Y;

                            Label l = (Label)CurrentMouseDownTarget;
                            
                            MenuWindowInfo mwi = null;

                            System.Windows.Point labelOrigin = new System.Windows.Point(0, 0);

                            List<MenuWindowInfo> menuWindowInfoList;
                            menuWindowInfoList = new List<MenuWindowInfo>()
                            {
                                thisInfo1,
                                thisInfo2,
                                thisInfo3,
                            };

                            // The label text chooses which window record describes the dragged
                            // panel. labelOrigin is read only when that panel is currently docked;
                            // otherwise it stays at (0,0).
                            if (Convert.ToString(l.Content) == "Drawing Options")
                            {
                                mwi = thisInfo1;
                                if (thisItem != null)
                                {
                                    labelOrigin = l.PointToScreen(new System.Windows.Point(0, 0));
                                }
                            }
                            else if (Convert.ToString(l.Content) == "Format")
                            {
                                mwi = thisInfo2;
                                if (this.thisItem2 != null)
                                {
                                    labelOrigin = l.PointToScreen(new System.Windows.Point(0, 0));
                                }
                            }
                            else if (Convert.ToString(l.Content) == "Controls")
                            {
                                mwi = thisInfo3;
                                if (this.thisItem6 != null)
                                {
                                    labelOrigin = l.PointToScreen(new System.Windows.Point(0, 0));
                                }
                            }

                            else
                            {
                                // Any other label is matched to a loaded window of Multiple type.
                                // If several qualify, the last one in the list wins, and mwi can
                                // stay null if none does.
                                foreach (MenuWindowInfo childMwi in menuWindowInfoList)
                                {
                                    if (childMwi != null && childMwi.Window != null && childMwi.Window.IsLoaded && childMwi.Window.thisType == MenuWindow.MenuType.Multiple)
                                    {
                                        // We also need to know the mwi of window so we can detect its coords;

                                        mwi = childMwi;

                                    }
                                }

                            }

                            // if maximized, offset changes

                            var tempX = this.WindowState == WindowState.Maximized ? 0 : this.Left;
                            var tempY = this.WindowState == WindowState.Maximized ? 0 : this.Top;

                            var borderOffset = this.WindowState == WindowState.Maximized ? 0 : 10;

                            // Nothing moves while the cursor is between 40 and 10 pixels left of
                            // the label origin. Example: with the label at x=500, positions 460 to
                            // 490 leave the preview where it is.
                            if (previewX > labelOrigin.X - 10 || previewX < labelOrigin.X - 40)
                            {
                                if (this.thisSplitRight != null)
                                {
                                    // the disadvantage of TranslatePoint() is that it could access any object;
                                    // the advantage of TransformToAncestor() is that it only works if
                                    // a certain object is inserted somewhere in the object tree from the root;

                                    var g = (Grid)thisSplitRight.Parent;

                                    // The grid's position inside this window is combined with the
                                    // window's Left and Top to build screen-space zones. When the
                                    // window is maximized, Left and Top count as 0.
                                    var gridOrigin = g.TransformToAncestor((Visual)this).Transform(new Point(0, 0));

                                    // The right zone starts after the left and middle columns, and
                                    // the left zone starts at the grid's own origin. Both zones
                                    // use the window top and extend downward by grid_main's
                                    // height.
                                    double rightDockX1 = tempX + gridOrigin.X + colWidth1 + this.colDef0Main.ActualWidth;
                                    double rightDockY1 = tempY + gridOrigin.Y;
                                    double rightDockX2 = tempX + gridOrigin.X;
                                    double rightDockY2 = tempY + gridOrigin.Y;

                                    // The preview's top is placed below the menu bar, a
                                    // tool-window caption height and the border offset. The border
                                    // offset is 10 pixels in a normal window and 0 when maximized.
                                    var sriFontHeight = Convert.ToInt16(System.Windows.Forms.SystemInformation.ToolWindowCaptionHeight);

                                    var menuHeight = Convert.ToInt16(this.Menu_Main.ActualHeight);

                                    // Other loaded menu windows are tested first, so dropping onto
                                    // a window takes priority over the dock zones.
                                    foreach (MenuWindowInfo childMwi in menuWindowInfoList)
                                    {
                                        // A window qualifies if it is not the one being dragged.
                                        // The dragged window also qualifies when it is of Multiple
                                        // type and draggingItself is set. If mwi is null, the
                                        // Equals call throws and the catch hides the preview.
                                        if ((childMwi != null && !(mwi.Equals(childMwi)) && childMwi.Window != null && childMwi.Window.IsLoaded) || (childMwi != null && mwi.Window != null && childMwi.Window != null && childMwi.Window.IsLoaded && mwi.Window.thisType == MenuWindow.MenuType.Multiple && this.draggingItself == true))
                                        {

                                            double tempX2 = childMwi.Window.WindowState == WindowState.Maximized ? 0 : childMwi.Window.Left;
                                            double tempY2 = childMwi.Window.WindowState == WindowState.Maximized ? 0 : childMwi.Window.Top;

                                            // The bounds test uses the window's Width and Height.
                                            // On a match the preview is laid exactly over that
                                            // window, and WindowNameTarget records which one.
                                            if (previewX > tempX2 && previewX < tempX2 + childMwi.Window.Width && previewY > tempY2 && previewY < tempY2 + childMwi.Window.Height)
                                            {

                                                this.thisP.Left = tempX2;
                                                this.thisP.Top = tempY2;

                                                thisP.Resize(childMwi.Window.Width, childMwi.Window.Height);

                                                this.thisD = MenuState.InsideWindow;

                                                this.WindowNameTarget = childMwi.WindowName;

                                                return;
                                            }
                                        }
                                    }

                                    // The right dock zone matched. The preview is moved to the
                                    // column and resized only if its width differs, which avoids a
                                    // resize on every mouse move.
                                    if (previewX > rightDockX1 && previewX < rightDockX1 + colWidth2 && previewY > rightDockY1 && previewY < rightDockY1 + this.grid_main.ActualHeight)
                                    {
                                        this.thisP.Left = tempX + gridOrigin.X + borderOffset + colWidth1 + this.colDef0Main.ActualWidth;
                                        this.thisP.Top = menuHeight + sriFontHeight + tempY + borderOffset;

                                        // The preview is only resized when its width does not
                                        // already match the column, which avoids resizing on every
                                        // move; the state is switched either way.
                                        if (this.thisP.ActualWidth != colWidth2)
                                        {
                                            this.thisP.Left = tempX + borderOffset + gridOrigin.X + colWidth1 + this.colDef0Main.ActualWidth;
                                            this.thisP.Top = sriFontHeight + menuHeight + tempY + borderOffset;

                                            thisP.Resize(colWidth2, g.ActualHeight);
                                        }

                                        this.thisD = MenuState.RightDocked;

                                        if (!this.thisP.IsLoaded) this.thisP.Show();

                                        return;
                                    }
                                    else if (previewX > rightDockX2 && previewX < rightDockX2 + colWidth0 && previewY > rightDockY2 && previewY < rightDockY2 + this.grid_main.ActualHeight)
                                    {
                                        // The left dock zone matched. It is handled like the right
                                        // zone, but uses the first column's width and the grid
                                        // origin.
                                        this.thisP.Left = tempX + gridOrigin.X + borderOffset;
                                        this.thisP.Top = menuHeight + sriFontHeight + tempY + borderOffset;

                                        if (this.thisP.ActualWidth != colWidth0)
                                        {
                                            this.thisP.Left = tempX + borderOffset + gridOrigin.X;
                                            this.thisP.Top = sriFontHeight + menuHeight + tempY + borderOffset;

                                            thisP.Resize(colWidth0, g.ActualHeight);
                                        }

                                        this.thisD = MenuState.LeftDocked;

                                        if (!this.thisP.IsLoaded) this.thisP.Show();

                                        return;
                                    }
                                }

                                // Outside every zone the preview takes the menu window's saved
                                // size. When its width differs, the old preview is closed and a
                                // new one is built, with ShowActivated false so it does not take
                                // focus.
                                if (thisP.ActualWidth != mwi.MenuWindowWidth)
                                {
                                    thisP.Close();

                                    thisP = new PreviewWindow();
                                    thisP.ShowActivated = false;
                                    thisP.Resize(mwi.MenuWindowWidth, mwi.MenuWindowHeight);
                                }

                                // Both window states give the same placement: the preview's left
                                // edge sits MenuWindowOffset pixels left of the cursor, and its
                                // top is at the cursor.
                                if (this.WindowState == WindowState.Maximized)
                                {
                                    this.thisP.Left = previewX - mwi.MenuWindowOffset;
                                    this.thisP.Top = previewY;
                                }
                                else
                                {
                                    this.thisP.Left = previewX - mwi.MenuWindowOffset;
                                    this.thisP.Top = previewY;
                                }

                                // NewWindow marks that releasing the button here should open the
                                // panel in its own window.
                                this.thisD = MenuState.NewWindow;

                                if (!this.thisP.IsLoaded)
                                {
                                    this.thisP.Show();
                                }
                     
                            }

                        }

                    }

                }
                catch (Exception)
                {
                    // Any failure during the pointer or preview work hides the preview instead of
                    // passing the exception on. Examples are a missing canvas, an unexpected drag
                    // source or an unmatched label.
                    if (this.thisP != null) this.thisP.Hide();
                }
        }
        
        public void _3DVectorDrawer_Main_MouseDown()
        {
            // Capturing the mouse to this window keeps mouse input coming to it even after the
            // cursor leaves it during a drag.
            System.Windows.Input.Mouse.Capture(this);
        }
    }
}
