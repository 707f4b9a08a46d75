/*
 * Keyboard, selection and click handlers that turn the window's input controls into changes on the
 * drawing world object `thisW`, the pointer helper `thisCntrls` and `canvas_draw`. Pressing Enter
 * in the axis and radial-factor boxes parses a number, applies it, and flashes the box orange
 * while a background thread runs the matching ResetColour. Combo boxes map their selected index to
 * units, face types, side counts, texture ids, auto-connect flags and shape face types. The three
 * "Set Drawing Mode" toggles for line, polygon and text each switch off the other mode buttons.
 * They then copy their panel's group, threshold and auto-connect settings into `thisW`, zero the
 * pointer position and show the drawing pointer. Most handlers do nothing to the world while
 * `thisW` is null, so they can fire before a drawing exists.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Threading;
using System.Windows.Threading;
using Vector_Functions_3D;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.Windows.Interop;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles keys in the Z axis box. Enter moves the drawing pointer along Z, while Escape or
        /// Ctrl+A hands keyboard focus back to the drawing canvas.
        /// </summary>
        private void txtZAxis_PreviewKeyDown(object sender, KeyEventArgs e)
        {
          
            // Enter only acts while drawing mode is on. Outside drawing mode it falls through to
            // the other branches, which do not match Return, so the TextBox processes it normally.
            // Escape and Ctrl+A are honoured in either mode.
            if (IsDrawingMode == true&& e.Key == Key.Return)
            {
                double RealValue;
                Point p;
                RealValue = 0;
                // Text that does not parse, such as "abc", leaves the handler without setting
                // Handled, so nothing moves and the TextBox keeps the key; "12.5" parses to 12.5
                // and continues.
                if (double.TryParse(((TextBox)sender).Text, out RealValue)==false)
                {
                    return;
                }
                // The canvas's top-left corner (0,0) converted to screen pixels, passed with the
                // value so the pointer can be placed relative to where the canvas sits on screen.
                p = canvas_draw.PointToScreen(new System.Windows.Point(0, 0));

                thisCntrls.RepositionPointerZ(Convert.ToDouble(((TextBox)sender).Text),p.X,p.Y);
                // Marking the event handled stops the Enter key from reaching the TextBox's own
                // KeyDown processing.
                e.Handled = true;
                
                // set up a thread to change bacl the control's colour
                ZAxisColourReset thistj = new ZAxisColourReset();
                // The holder object carries the TextBox to the thread; the box is turned orange
                // here on the UI thread before the thread starts.
                thistj.thisTxt = (TextBox)sender;
                thistj.thisTxt.Background = Brushes.DarkOrange;
                (new Thread(thistj.ResetColour)).Start();
            }
            else if (e.Key == Key.Escape)
            {
                // Escape clears keyboard focus from the box and gives it to the canvas, so keys
                // typed next go to the drawing instead of the text field.
                Keyboard.ClearFocus();
                // Focusable is set before Focus() because WPF will not give focus to an element
                // whose Focusable is false.
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;
            }
            else if ((Keyboard.IsKeyDown(Key.LeftCtrl)||Keyboard.IsKeyDown(Key.RightCtrl))&& e.Key == Key.A)
            {
                // Ctrl+A is consumed here, so the TextBox never runs its select-all; focus moves
                // to the canvas the same way as with Escape.
                Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same key handling as the Z box, but Enter repositions the pointer along the Y axis and
        /// uses the Y colour-reset holder.
        /// </summary>
        private void txtYAxis_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (IsDrawingMode == true && e.Key == Key.Return)
            {
                double RealValue;
                Point p;
                RealValue = 0;
                if (double.TryParse(((TextBox)sender).Text, out RealValue) == false)
                {
                    return;
                }
                p = canvas_draw.PointToScreen(new System.Windows.Point(0, 0));
                // The value is passed with the canvas's screen origin, exactly as for the other
                // two axes.
                thisCntrls.RepositionPointerY(Convert.ToDouble(((TextBox)sender).Text), p.X, p.Y);
                e.Handled = true;

                // set up a thread to change bacl the control's colour
                YAxisColourReset thistk = new YAxisColourReset();
                thistk.thisTxt = (TextBox)sender;
                thistk.thisTxt.Background = Brushes.DarkOrange;
                (new Thread(thistk.ResetColour)).Start();
            }
            else if (e.Key == Key.Escape)
            {
                Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;
            }
            else if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && e.Key == Key.A)
            {
                Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same key handling as the Z and Y boxes, but Enter moves the pointer along X and flashes
        /// the box through XAxisColourReset.
        /// </summary>
        private void txtXAxis_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (IsDrawingMode == true && e.Key == Key.Return)
            {
                double RealValue;
                Point p;
                RealValue = 0;
                if (double.TryParse(((TextBox)sender).Text, out RealValue) == false)
                {
                    return;
                }
                p = canvas_draw.PointToScreen(new System.Windows.Point(0, 0));
                // A valid number such as "-3" reaches RepositionPointerX as -3.0 along with the
                // canvas's screen position.
                thisCntrls.RepositionPointerX(Convert.ToDouble(((TextBox)sender).Text), p.X, p.Y);
                e.Handled = true;

                // set up a thread to change bacl the control's colour
                XAxisColourReset thistl = new XAxisColourReset();
                thistl.thisTxt = (TextBox)sender;
                thistl.thisTxt.Background = Brushes.DarkOrange;
                (new Thread(thistl.ResetColour)).Start();
            }
            else if (e.Key == Key.Escape)
            {
                Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;
            }
            else if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && e.Key == Key.A)
            {
                Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Maps the unit combo index to a unit abbreviation, keeps it in the window's field, and
        /// copies it to the canvas. For example, index 3 gives "m" and index 6 gives "mi".
        /// </summary>
        public void MeasureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            switch (cb.SelectedIndex)
            {
                case 0:
                    CurrentMeasureUnit = "mm";
                    break;
                case 1:
                    CurrentMeasureUnit = "cm";
                    break;
                case 2:
                    CurrentMeasureUnit = "in";
                    break;
                case 3:
                    CurrentMeasureUnit = "m";
                    break;
                case 4:
                    CurrentMeasureUnit = "ft";
                    break;
                case 5:
                    CurrentMeasureUnit = "km";
                    break;
                case 6:
                    CurrentMeasureUnit = "mi";
                    break;
                // Any index outside 0..6, including -1 when nothing is selected, falls back to
                // "cm", the same as index 1.
                default:
                    CurrentMeasureUnit = "cm";
                    break;

            }
            // While canvas_draw is still null, only the window's own unit is stored and the canvas
            // gets no copy.
            if (canvas_draw != null)
            {
                canvas_draw.CurrentMeasureUnit = CurrentMeasureUnit;
            }
        }

        /// <summary>
        /// Sets the face type used for new polygons: index 0 is SINGLE, 1 is DOUBLE, 2 is MIRROR,
        /// and anything else, including -1, is SINGLE. With no world loaded the choice is ignored
        /// here; the polygon mode toggle reads comPOLFace again when drawing starts.
        /// </summary>
        public void ComPOLFace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (thisW != null)
            {
                switch (cb.SelectedIndex)
                {
                    case 0:
                        thisW.TempPolFace = World3D.FaceType.SINGLE;
                        break;

                    case 1:
                        thisW.TempPolFace = World3D.FaceType.DOUBLE;
                        break;

                    case 2:
                        thisW.TempPolFace = World3D.FaceType.MIRROR;
                        break;

                    default:
                        thisW.TempPolFace = World3D.FaceType.SINGLE;
                        break;

                }
            }
        }
        /// <summary>
        /// Sets the polygon side count from the combo. Index 0 gives 3 sides, and every other
        /// index, including -1, gives 4. The current texture's side count is then brought into line
        /// with it.
        /// </summary>
        public void ComPOLSides_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           ComboBox cb = (ComboBox)sender;
           if (thisW != null)
           {
               // Only the first entry means triangles; there is no third value, so the side count
               // is always either 3 or 4.
               if (cb.SelectedIndex == 0)
               {
                   thisW.TempPolySides = 3;
               }
               else
               {
                   thisW.TempPolySides = 4;
               }
               // A numbre of faces were allready drawn and this is considered
               // as a change of sides side!! All items with 
               // polySides of the previous TextureId have to be adjusted.
               if (CurrentTextureId > 0)
               {
                       // Texture id 0 means no texture, so a registry lookup only happens for a
                       // positive id, matched on TextureId.
                       TextureRegistry txre = thisW.TextureRegistry.Find(xl => xl.TextureId == CurrentTextureId);
                       // configureUVS is only called when the stored side count differs. Choosing
                       // 4 while the texture already holds 4 does no work.
                       if (txre.UvsSides != thisW.TempPolySides)
                       {
                           txre.UvsSides = thisW.TempPolySides;
                           txre.configureUVS();
                       }
               }
           }

        }
        /// <summary>
        /// Tracks the selected texture id. Entry 0 stands for no texture, and any other entry's
        /// text content is read as the numeric id.
        /// </summary>
        public void ComTextures_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // An empty selection (-1) is treated the same as entry 0, giving texture id 0.
            if (cb.SelectedIndex == 0||cb.SelectedIndex == -1)
            {
                CurrentTextureId = 0;
                // Setting SelectedIndex from -1 to 0 raises SelectionChanged again. The nested
                // call takes this same branch, finds the index already 0, and the assignment then
                // changes nothing, so no further event follows.
                cb.SelectedIndex = 0;

            }
            else
            {
                ComboBoxItem cbi = (ComboBoxItem)cb.SelectedItem;
                // The item's Content text becomes the id; an item reading "5" gives
                // CurrentTextureId 5.
                CurrentTextureId = Convert.ToInt16(cbi.Content);
                if (thisW != null)
                {
                    // As in the side-count handler, the chosen texture's side count is matched to
                    // the current polygon side count and its UVs are rebuilt only when they
                    // differ.
                    if (CurrentTextureId > 0)
                    {
                        TextureRegistry txre = thisW.TextureRegistry.Find(xl => xl.TextureId == CurrentTextureId);
                        if (txre.UvsSides != thisW.TempPolySides)
                        {
                            txre.UvsSides = thisW.TempPolySides;
                            txre.configureUVS();
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Turns auto-connect on for index 0 and off for any other index. The flag is stored in the
        /// window field and mirrored into the world's ACActive and useAC. With no world loaded,
        /// nothing changes, not even the window's own field.
        /// </summary>
        public void ACStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (thisW != null)
            {
                if (cb.SelectedIndex == 0)
                {
                    useAC = true;
                    thisW.ACActive = useAC;
                    thisW.useAC = useAC;
 
                }
                else
                {
                    useAC = false;
                    thisW.ACActive = useAC;
                    thisW.useAC = useAC;
                }
            }
 
        }
        /// <summary>
        /// Sets the same three auto-connect flags in the same way as ACStatus_SelectionChanged, for
        /// a second combo box.
        /// </summary>
        public void ACStatus_SelectionChanged2(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (thisW != null)
            {
                if (cb.SelectedIndex == 0)
                {
                    useAC = true;
                    thisW.ACActive = useAC;
                    thisW.useAC = useAC;

                }
                else
                {
                    useAC = false;
                    thisW.ACActive = useAC;
                    thisW.useAC = useAC;
                }
            }
 
        }
        /// <summary>
        /// Writes the same TempPolFace mapping as ComPOLFace_SelectionChanged: 0 is SINGLE, 1 is
        /// DOUBLE, 2 is MIRROR, and any other index is SINGLE.
        /// </summary>
        public void ComLiType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
             if (thisW != null)
            {
                switch (cb.SelectedIndex)
                {
                    case 0:
                        thisW.TempPolFace = World3D.FaceType.SINGLE;
                        break;

                    case 1:
                        thisW.TempPolFace = World3D.FaceType.DOUBLE;
                        break;

                    case 2:
                        thisW.TempPolFace = World3D.FaceType.MIRROR;
                        break;

                    default:
                        thisW.TempPolFace = World3D.FaceType.SINGLE;
                        break;

                }
            }
       }
        /// <summary>
        /// Index 0 turns the world's text overlay flag off; every other index, including -1, turns
        /// it on.
        /// </summary>
        public void ComTOverlay_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (thisW != null)
            {
                if (cb.SelectedIndex == 0)
                {
                    thisW.CurrentTextOverlay = false;
                }
                else
                {
                    thisW.CurrentTextOverlay = true;
                }
            }
        }
        /// <summary>
        /// Sets whether new extrusions are open-ended: index 0 gives true and index 1 gives false.
        /// </summary>
        public void ComEXES_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (thisW != null)
            {
                // Any shape in progress is cancelled before the setting changes, even when the
                // index is outside 0..1 and the flag itself stays as it was.
                thisW.CancelDraw();
                switch (cb.SelectedIndex)
                {
                    case 0:
                        thisW.CurrentOpenEnd = true;
                        break;

                    case 1:
                        thisW.CurrentOpenEnd = false;
                        break;
                }
            }

       }

        /// <summary>
        /// Copies the extruder face-type index (0, 1 or 2) into the world after cancelling any
        /// drawing in progress. Other indices, such as -1, cancel but keep the previous face type.
        /// </summary>
        public void ComEXFT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (thisW != null)
            {
                thisW.CancelDraw();
                switch (cb.SelectedIndex)
                {
                    case 0:
                        thisW.CurrentExtruderFaceType = 0;
                        break;

                    case 1:
                        thisW.CurrentExtruderFaceType = 1;
                        break;

                    case 2:
                        thisW.CurrentExtruderFaceType = 2;
                        break;
                }
            }

        }
        /// <summary>
        /// Plane counterpart of the extruder face-type handler. It cancels the current draw and
        /// stores index 0, 1 or 2 as the plane face type, and leaves it unchanged for any other
        /// index.
        /// </summary>
        public void ComPLFT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (thisW != null)
            {
                thisW.CancelDraw();
                switch (cb.SelectedIndex)
                {
                    case 0:
                        thisW.CurrentPlaneFaceType = 0;
                        break;

                    case 1:
                        thisW.CurrentPlaneFaceType= 1;
                        break;

                    case 2:
                        thisW.CurrentPlaneFaceType = 2;
                        break;
                }
            }

        }
        /// <summary>
        /// Sphere counterpart of the extruder face-type handler. It cancels the current draw and
        /// stores index 0, 1 or 2 as the sphere face type, and leaves it unchanged for any other
        /// index.
        /// </summary>
        public void ComSPFT_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            if (thisW != null)
            {
                thisW.CancelDraw();
                switch (cb.SelectedIndex)
                {
                    case 0:
                        thisW.CurrentSphereFaceType = 0;
                        break;

                    case 1:
                        thisW.CurrentSphereFaceType = 1;
                        break;

                    case 2:
                        thisW.CurrentSphereFaceType = 2;
                        break;
                }
            }

        }
        /// <summary>
        /// Clearing the radial lock box records the unlocked state in moveRadial and unlocks the
        /// world. RadialFactor_PreviewKeyDown reads moveRadial to decide whether to re-lock.
        /// </summary>
        public void checkLR_Unchecked(object sender, RoutedEventArgs e)
        {
            moveRadial = false;
            if (thisW != null)
            {
                thisW.UnlockRadial();

            }

        }
        /// <summary>
        /// Ticking the radial lock box records the locked state and locks the world when one
        /// exists. With no world, only moveRadial is set.
        /// </summary>
        public void checkLR_Checked(object sender, RoutedEventArgs e)
        {
            
            moveRadial = true;
            if (thisW != null)
            {
                thisW.LockRadial();

            }
        }
        /// <summary>
        /// Enter in the radial-factor box applies a new factor to the world and the window, then
        /// flashes the box orange like the axis boxes. Unlike those boxes, it does not require
        /// drawing mode.
        /// </summary>
        public void RadialFactor_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                double RealValue;
                RealValue = 0;

                // Non-numeric text returns without marking the key handled, leaving both stored
                // factors unchanged.
                if (!double.TryParse(((TextBox)sender).Text, out RealValue))
                {
                    return;
                }
                double newFactor = 0;
                newFactor = Convert.ToDouble(((TextBox)sender).Text);
                if (thisW != null)
                {
                    // While the radial lock is on, the world is unlocked first, the factor
                    // changed, and the lock applied again, so the active lock is set up after the
                    // new factor is in place.
                    if (moveRadial)
                    {
                        thisW.UnlockRadial();
                        thisW.radialFactor = newFactor;
                     
                        thisW.LockRadial();
                    }
                    else
                    {
                        thisW.radialFactor = newFactor;
                    }
                }
                // The window's own copy is updated even when no world exists, so it keeps the last
                // value entered.
                radialFactor = newFactor;
                e.Handled = true;

                // set up a thread to change bacl the control's colour
                RadialFactorColourReset thistn = new RadialFactorColourReset();
                thistn.thisTxt = (TextBox)sender;
                thistn.thisTxt.Background = Brushes.DarkOrange;
                (new Thread(thistn.ResetColour)).Start();
            }
 
        }

        /// <summary>
        /// Builds a panel header: a grid with a stretching label column and a 20-pixel column
        /// holding a small close button. The orientation and tag decide which panel is removed when
        /// the button is clicked.
        /// </summary>
        public Grid GenerateSubTitle(string thisSubTitle,string TagOptions,int orientation)
        {
                Grid thisGrid;
                thisGrid = new Grid();
                thisGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                thisGrid.Background =  (SolidColorBrush)new BrushConverter().ConvertFrom("#5A8EBB");

                ColumnDefinition lblcolDef1 = new ColumnDefinition();
                ColumnDefinition lblcolDef2 = new ColumnDefinition();
                // The first column keeps the default star width and takes whatever space is left,
                // so the label fills the header and the button sits at the right edge.
                lblcolDef2.Width = new GridLength(20, GridUnitType.Pixel);

                thisGrid.ColumnDefinitions.Add(lblcolDef1);
                thisGrid.ColumnDefinitions.Add(lblcolDef2);

                thisGrid.ShowGridLines = false;

                Style cb;
                // The button's look comes from the "CrossButton" style in the CloseTab resource
                // dictionary. The cast gives null if that key holds no Style.
                cb = CloseTab["CrossButton"] as Style;
                CrossButton chatClose = new CrossButton();
                chatClose.Style = cb;
                chatClose.Width = 15;
                chatClose.Height = 15;
                chatClose.IsEnabled = true;

                // Orientation 1 wires the button to the right-side removal handler. Any other
                // value, such as 0 or 2, wires it to the left-side handler.
                if (orientation == 1)
                {
                    chatClose.Click += new RoutedEventHandler(thisCR_Click);
                }
                else
                {
                    chatClose.Click += new RoutedEventHandler(thisCL_Click); 
                }
                // The tag string is what the click handlers compare against; only "FormatOptions",
                // "DrawingOptions" and "ControlFunctions" cause a removal.
                chatClose.Tag = TagOptions;
 
                thisGrid.Children.Add(chatClose);
                Label lbl = new Label();

                lbl.Content = thisSubTitle;
                thisGrid.Children.Add(lbl);
                // Column positions are set after both children are added; the label goes in column
                // 0 and the button in column 1.
                Grid.SetColumn(lbl, 0);
                Grid.SetColumn(chatClose, 1);
                return thisGrid;

        }

        /// <summary>
        /// Removes the right-side panel named by the clicked button's tag and unchecks the matching
        /// menu item, so the menu shows the panel as closed. A tag that matches none of the three
        /// names does nothing.
        /// </summary>
        private void thisCR_Click(object sender, RoutedEventArgs e)
        {
            string thisTag;
            thisTag = ((CrossButton)sender).Tag.ToString();
            if (thisTag == "FormatOptions")
            {
                Remove_FormatOptionsRight();
                menu_format.IsChecked = false;

            }
            if (thisTag == "DrawingOptions")
            {
                Remove_DrawingOptionsRight();
                menu_drawing_options.IsChecked = false;

            }
            if (thisTag == "ControlFunctions")
            {
                Remove_ControlsOptionsRight();
                menu_controls.IsChecked = false;

            }
        }
        /// <summary>
        /// Left-side version of thisCR_Click. It removes the left panel for the tag and unchecks
        /// the same menu item.
        /// </summary>
        private void thisCL_Click(object sender, RoutedEventArgs e)
        {
            string thisTag;
            thisTag = ((CrossButton)sender).Tag.ToString();
            if (thisTag == "FormatOptions")
            {
                Remove_FormatOptionsLeft();
                menu_format.IsChecked = false;
            }
            if (thisTag == "DrawingOptions")
            {
                Remove_DrawingOptionsLeft();
                menu_drawing_options.IsChecked = false;
            }
            if (thisTag == "ControlFunctions")
            {
                Remove_ControlsOptionsLeft();
                menu_controls.IsChecked = false;
            }
        }
        /// <summary>
        /// Toggles line drawing mode. The button's Content text, not IsChecked, holds the mode:
        /// "Set Drawing Mode" means off, and clicking turns it on, while any other text turns it
        /// off.
        /// </summary>
        private void chkSetDrawingPointer_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                // Drawing mode needs a world to draw into. Without one, the user is told and the
                // toggle is forced back to unchecked.
                MessageBoxResult result = MessageBox.Show("Start a new drawing before using Drawing Mode", "Can't use DW Mode",
                                               MessageBoxButton.OK,
                                               MessageBoxImage.Asterisk);
                ToggleButton tb1 = (ToggleButton)sender;

                tb1.IsChecked = false;
            }
            else
            {
                // Turning line mode on resets each of the other five mode buttons' text and check
                // state, so only one drawing mode shows as active.
                if ((string)chkSetDrawingPointer.Content == "Set Drawing Mode")
                    {
                    chkSetDrawingPointer.Content = "Unset Drawing Mode";
                    chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPolygon.IsChecked = false;

                    chkSetDrawingPointerLight.Content = "Set Drawing Mode";
                    chkSetDrawingPointerLight.IsChecked = false;

                    chkSetDrawingPointerText.Content = "Set Drawing Mode";
                    chkSetDrawingPointerText.IsChecked = false;

                    chkSetDrawingPointerExtruder.Content = "Set Drawing Mode";
                    chkSetDrawingPointerExtruder.IsChecked = false;

                    chkSetDrawingPointerPlane.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPlane.IsChecked = false;

                    chkSetDrawingPointerSphere.Content = "Set Drawing Mode";
                    chkSetDrawingPointerSphere.IsChecked = false;
                    // The renderer is switched to using the mouse as a control for as long as a
                    // drawing mode is on.
                    thisW.renderer.MouseAsControl = true;
                    // The group text should be an integer. Empty or non-integer text keeps the
                    // previous group.
                    int groupId;
                    if (int.TryParse(txtLGroup.Text, out groupId))
                    {
                        thisW.CurrentGroup = groupId;
                    }
                    // An auto-connect distance that does not parse keeps the world's previous
                    // threshold; "2.5" sets it to 2.5.
                    double x = 0;

                    if (double.TryParse(txtACDisL.Text, out x) == true)
                    {
                        double newDistance = Convert.ToDouble(txtACDisL.Text);
                        thisW.ACThreshold = newDistance;
                    }
                    // This re-reads the line panel's own auto-connect combo, so a mode starts with
                    // that panel's setting whatever another panel chose earlier. Index 0 means on;
                    // when off, the auto-connect line is removed.
                    if (ACStatusL.SelectedIndex == 0)
                    {
                        useAC = true;
                        thisW.ACActive = useAC;
                        thisW.useAC = useAC;

                    }
                    else
                    {
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = useAC;

                        thisW.DeleteACLine();
                    }

                    // These flags are what the axis text boxes and the rest of the window check;
                    // the pointer is reset so every new drawing starts from position 0,0,0.
                    IsDrawingMode = true;
                    DrawingType = DrawType.Line;
                    // ResetPointerPos is raised together with zeroed X, Y and Z positions and
                    // reconcile, so the next pointer move starts from the origin.
                    thisCntrls.ResetPointerPos = true;
                    thisCntrls.position_ptnX = 0;
                    thisCntrls.position_ptnY = 0;
                    thisCntrls.position_ptnZ = 0;
                    thisCntrls.reconcile = 0;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = false;
                        // The normal pointer is hidden and the drawing pointer shown in this
                        // mode's colour; the polygon and text modes each pass a different colour
                        // value.
                        ChangeDRawingPointerColor(0x0000FF);
                        thisW.drawing_pointer.visible = true;
                        thisW.DeleteACLine();

                    }



                }
                else
                {
                    // Turning line mode off clears the mode type, hands the mouse back to the
                    // renderer, restores the normal pointer, refreshes the view, and disables
                    // auto-connect while removing its line.
                    chkSetDrawingPointer.Content = "Set Drawing Mode";
                    IsDrawingMode = false;
                    DrawingType = null;
                    thisW.renderer.MouseAsControl = false;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = true;
                        thisW.drawing_pointer.visible = false;
                        thisW.UpdateView();
                        //turn off AC movement 
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = useAC;

                        thisW.DeleteACLine();
                    }

                }
            }
        }
        /// <summary>
        /// Toggles polygon drawing mode in the same pattern as the line toggle, using the polygon
        /// panel's inputs. It also sets side count, face type and opacity for the polygons that
        /// follow.
        /// </summary>
        private void chkSetDrawingPointerPolygon_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult result = MessageBox.Show("Start a new drawing before using Drawing Mode", "Can't use DW Mode",
                                               MessageBoxButton.OK,
                                               MessageBoxImage.Asterisk);
                ToggleButton tb1 = (ToggleButton)sender;

                tb1.IsChecked = false;
            }
            else
            {
                if ((string)chkSetDrawingPointerPolygon.Content == "Set Drawing Mode")
                    {
                    chkSetDrawingPointerPolygon.Content = "Unset Drawing Mode";
                    chkSetDrawingPointer.Content = "Set Drawing Mode";
                    chkSetDrawingPointer.IsChecked = false;

                    chkSetDrawingPointerText.Content = "Set Drawing Mode";
                    chkSetDrawingPointerText.IsChecked = false;

                    chkSetDrawingPointerLight.Content = "Set Drawing Mode";
                    chkSetDrawingPointerLight.IsChecked = false;

                    chkSetDrawingPointerExtruder.Content = "Set Drawing Mode";
                    chkSetDrawingPointerExtruder.IsChecked = false;

                    chkSetDrawingPointerPlane.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPlane.IsChecked = false;

                    chkSetDrawingPointerSphere.Content = "Set Drawing Mode";
                    chkSetDrawingPointerSphere.IsChecked = false;


                    thisW.renderer.MouseAsControl = true;
                    int groupId;
                    // As in the other modes, a group box that does not hold an integer leaves the
                    // current group unchanged.
                    if (int.TryParse(txtPGroup.Text, out groupId))
                    {
                        thisW.CurrentGroup = groupId;
                    }
                    double x = 0;
                    if (double.TryParse(txtACDisP.Text, out x) == true)
                    {
                        double newDistance = Convert.ToDouble(txtACDisP.Text);
                        thisW.ACThreshold = newDistance;
                    }
                    if (ACStatusP.SelectedIndex == 0)
                    {
                        useAC = true;
                        thisW.ACActive = useAC;
                        thisW.useAC = useAC;

                    }
                    else
                    {
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = useAC;

                        thisW.DeleteACLine();
                    }


                   

                    // The side count and face type are read again from the polygon panel here, so
                    // they apply even if their combos changed while no world existed.
                    if (ComPOLSides.SelectedIndex == 0)
                    {
                        thisW.TempPolySides = 3;
                    }
                    else
                    {
                        thisW.TempPolySides = 4;
                    }
                
                // Same index-to-face mapping as ComPOLFace_SelectionChanged, with SINGLE for index
                // 0 and for any unknown index.
                switch (comPOLFace.SelectedIndex)
                    {
                        case 0:
                            thisW.TempPolFace = World3D.FaceType.SINGLE;
                            break;

                        case 1:
                            thisW.TempPolFace = World3D.FaceType.DOUBLE;
                            break;

                        case 2:
                            thisW.TempPolFace = World3D.FaceType.MIRROR;
                            break;

                        default:
                            thisW.TempPolFace = World3D.FaceType.SINGLE;
                            break;

                    }

                    
                    // Opacity is only accepted strictly between 0 and 1. For example, "0.5" is
                    // used, while "0", "1" or "1.2" keep the previous opacity.
                    double x2 = 0;
                    if (double.TryParse(txtOpacity.Text, out x2) == true)
                    {
                        double newOPcity = Convert.ToDouble(txtOpacity.Text);
                        if (newOPcity > 0 && newOPcity < 1)
                        { 
                            thisW.CurrentPolygonOpacity = newOPcity;
                        }
                    }


                    IsDrawingMode = true;
                    DrawingType = DrawType.Polygon;
                    thisCntrls.ResetPointerPos = true;
                    thisCntrls.position_ptnX = 0;
                    thisCntrls.position_ptnY = 0;
                    thisCntrls.position_ptnZ = 0;
                    thisCntrls.reconcile = 0;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = false;
                        // The polygon pointer gets its own colour value, which differs from the
                        // line and text modes.
                        ChangeDRawingPointerColor(0xFF3300);
                        thisW.drawing_pointer.visible = true;
                        thisW.DeleteACLine();
                    }

                }
                else
                {
                    // Leaving polygon mode restores the normal pointer, turns auto-connect off and
                    // removes its line, and then refreshes the view.
                    chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
                    IsDrawingMode = false;
                    DrawingType = null;
                    thisW.renderer.MouseAsControl = false;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = true;
                        thisW.drawing_pointer.visible = false;
                        //turn off AC movement 
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = useAC;

                        thisW.DeleteACLine();
                        thisW.UpdateView();

                    }

                }
            }
        }
        /// <summary>
        /// Toggles text drawing mode in the same pattern as the line toggle. It takes group,
        /// threshold and auto-connect from the text panel's controls.
        /// </summary>
        private void chkSetDrawingPointerText_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult result = MessageBox.Show("Start a new drawing before using Drawing Mode", "Can't use DW Mode",
                                               MessageBoxButton.OK,
                                               MessageBoxImage.Asterisk);
                ToggleButton tb1 = (ToggleButton)sender;
                tb1.IsChecked = false;
            }
            else
            {
                // Text mode is on only after a click made while the button read "Set Drawing
                // Mode". The other five mode buttons are reset so they all read off.
                if ((string)chkSetDrawingPointerText.Content == "Set Drawing Mode")
                    {
                    chkSetDrawingPointerText.Content = "Unset Drawing Mode";
                    chkSetDrawingPointerLight.Content = "Set Drawing Mode";
                    chkSetDrawingPointerLight.IsChecked = false;

                    chkSetDrawingPointer.Content = "Set Drawing Mode";
                    chkSetDrawingPointer.IsChecked = false;

                    chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPolygon.IsChecked = false;

                    chkSetDrawingPointerExtruder.Content = "Set Drawing Mode";
                    chkSetDrawingPointerExtruder.IsChecked = false;

                    chkSetDrawingPointerPlane.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPlane.IsChecked = false;

                    chkSetDrawingPointerSphere.Content = "Set Drawing Mode";
                    chkSetDrawingPointerSphere.IsChecked = false;

                    thisW.renderer.MouseAsControl = true;
                    // The text group field should hold an integer, otherwise the group stays.
                    int groupId;
                    if (int.TryParse(txtTGroup.Text, out groupId))
                    {
                        thisW.CurrentGroup = groupId;
                    }
                    double x = 0;
                    if (double.TryParse(txtACDisT.Text, out x) == true)
                    {
                        double newDistance = Convert.ToDouble(txtACDisT.Text);
                        thisW.ACThreshold = newDistance;
                    }

                    if (ACStatusT.SelectedIndex == 0)
                    {
                        useAC = true;
                        thisW.ACActive = useAC;
                        thisW.useAC = useAC;

                    }
                    else
                    {
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = useAC;

                        thisW.DeleteACLine();
                    }


                    // DrawType.Text is recorded together with a pointer reset to the origin,
                    // exactly as for lines and polygons.
                    IsDrawingMode = true;
                    DrawingType = DrawType.Text;
                    thisCntrls.ResetPointerPos = true;
                    thisCntrls.position_ptnX = 0;
                    thisCntrls.position_ptnY = 0;
                    thisCntrls.position_ptnZ = 0;
                    thisCntrls.reconcile = 0;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = false;
                        // The text mode pointer gets its own colour value, so the active mode can
                        // be told apart on the canvas.
                        ChangeDRawingPointerColor(0xFF0066);
                        thisW.drawing_pointer.visible = true;
                        thisW.DeleteACLine();
                 

                    }

                }
                else
                {
                    // Switching text mode off undoes the mode flags, gives the mouse back to the
                    // renderer, shows the normal pointer, clears auto-connect, and redraws.
                    chkSetDrawingPointerText.Content = "Set Drawing Mode";
                    IsDrawingMode = false;
                    DrawingType = null;
                    thisW.renderer.MouseAsControl = false;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = true;
                        thisW.drawing_pointer.visible = false;
                        //turn off AC movement 
                        useAC = false;
                        thisW.ACActive = useAC;
                        thisW.useAC = useAC;
                        thisW.DeleteACLine();
                        thisW.UpdateView();
                    }

                }
            }
        }
    }
}
