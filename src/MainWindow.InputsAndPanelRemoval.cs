/*
 * Keyboard handlers for the main window's settings text boxes, and removal of option tabs from the
 * two side tab controls. Every handler reacts to Return by validating the box's text and giving
 * feedback: it paints the box dark orange and passes it to ColorTransitionBackground on a freshly
 * started thread. The size, opacity, intensity, plane, extruder and sphere handlers also write the
 * parsed value into a property of thisW. Escape in any box moves keyboard focus to canvas_draw.
 * The Remove_ methods each empty one tab item's Grid, detach the item, clear the field that held
 * it and select the first tab.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;
using Text = System.Windows.Controls.TextBox;
using TabControl = System.Windows.Controls.TabControl;
using Vector_Functions_3D;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Media.TextFormatting;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Model that receives the values typed into the boxes. While it is null, Return does
        /// nothing in every handler here, but Escape still moves focus to the canvas.
        /// </summary>
        public World3D thisW;
        /// <summary>
        /// Drawing surface that takes keyboard focus on Escape. Each Escape branch sets Focusable
        /// before calling Focus, because WPF will not focus an element whose Focusable is false.
        /// </summary>
        public Vector_Functions_3D.CanvasDrawer canvas_draw;

        /// <summary>
        /// Right-hand tab control. The Remove_…Right methods detach their tab items from it and
        /// reset its SelectedIndex to 0.
        /// </summary>
        private VerticalMenuTabRight thisTabControl;



        // Press enter while focus is in textbox to redraw
        private void txtSize_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // This is a Preview (tunnelling) handler, so it sees the key before the TextBox does.
            // Keys other than Return and Escape fall through untouched, so normal typing still
            // works.
            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val)) return;

                // Parses the same text a second time; the result equals val.
                double size = Convert.ToDouble(((Text)sender).Text);



                // Text size has no range check, so 0 or negative numbers are stored as typed.
                thisW.CurrentTextSize = size;

                ((Text)sender).Background = Brushes.DarkOrange;

                // The colour transition runs on its own thread so this handler returns at once. A
                // new thread is started on every accepted Return, so pressing Return repeatedly
                // starts several ColorTransitionBackground calls on the same box.
                new Thread(() =>
                {
                    // The cast assumes this handler is attached only to TextBox controls; any
                    // other sender throws InvalidCastException.
                    ColorTransitionBackground(((Text)sender));

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                // Dropping focus does not apply the text. A value typed and then abandoned with
                // Escape stays in the box but never reaches thisW.
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                // Marking Escape handled in the preview stage stops it from reaching the TextBox's
                // own KeyDown handling.
                e.Handled = true;

            }

        }


        // Press enter while focus is in polygon formatting Opacity textbox to redraw
        private void txtOpacity_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Same Return/Escape pattern as the text size box, plus a 0 to 1 range check. Return
            // is not marked handled here.
            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val)) return;
                double opacity = Convert.ToDouble(((Text)sender).Text);
                MessageBoxResult result;
                // The closed range 0 to 1 is accepted: "0", "0.5" and "1" pass. "1.5" or "-0.1"
                // shows the message box and returns, leaving CurrentPolygonOpacity and the
                // background unchanged.
                if (opacity < 0.0 || opacity > 1.0)
                {
                    result = System.Windows.MessageBox.Show("Please enter a value between 0 and 1 for Opacity", "Incorrect Opacity Value",
                                             MessageBoxButton.OK, MessageBoxImage.Information); return;
                }



                // Stored only after the range check, so this path never writes a polygon opacity
                // outside 0 to 1.
                thisW.CurrentPolygonOpacity = opacity;



                ((Text)sender).Background = Brushes.DarkOrange;

                // The feedback thread is started only for a value that was accepted and stored.
                new Thread(() =>
                {


                    ColorTransitionBackground(((Text)sender));
                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }


        // Press enter while focus is in extruder formatting Opacity textbox to redraw
        private void txtOpacityEx_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Extruder opacity box. Validation matches the polygon opacity box, but the value goes
            // to CurrentExtruderOpacity.
            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val)) return;
                double opacity = Convert.ToDouble(((Text)sender).Text);
                MessageBoxResult result;
                // For example, "0.25" is stored and the box flashes, while "2" triggers the
                // message box and nothing changes.
                if (opacity < 0.0 || opacity > 1.0)
                {
                    result = System.Windows.MessageBox.Show("Please enter a value between 0 and 1 for Opacity", "Incorrect Opacity Value",
                                             MessageBoxButton.OK, MessageBoxImage.Information); return;
                }

                // Reached only for values in 0 to 1.
                thisW.CurrentExtruderOpacity = opacity;

                ((Text)sender).Background = Brushes.DarkOrange;

                // The flash starts after the model is updated, so it confirms a stored value.
                new Thread(() =>
                {
                    ColorTransitionBackground(((Text)sender));

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }


        // Press enter while focus is in plane formatting Opacity textbox to redraw
        private void txtOpacityPl_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Plane opacity box, with the same parse, range check and feedback as the other
            // opacity boxes.
            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val)) return;
                double opacity = Convert.ToDouble(((Text)sender).Text);
                MessageBoxResult result;
                // The bounds are inclusive, so a fully transparent (0) or fully opaque (1) plane
                // can be entered.
                if (opacity < 0.0 || opacity > 1.0)
                {
                    result = System.Windows.MessageBox.Show("Please enter a value between 0 and 1 for Opacity", "Incorrect Opacity Value",
                                             MessageBoxButton.OK, MessageBoxImage.Information); return;
                }
                // Written only after both the parse and the range check succeed.
                thisW.CurrentPlaneOpacity = opacity;

                ((Text)sender).Background = Brushes.DarkOrange;
                new Thread(() =>
                {
                    ColorTransitionBackground(((Text)sender));
                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }


        // Press enter while focus is in sphere formatting Opacity textbox to redraw
        private void txtOpacitySp_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Sphere opacity box, following the same three steps: silent return on unparsable
            // text, message box outside 0 to 1, store and flash otherwise.
            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val)) return;
                double opacity = Convert.ToDouble(((Text)sender).Text);
                MessageBoxResult result;
                // "0.75" passes; "-1" shows the message box and returns before
                // CurrentSphereOpacity is touched.
                if (opacity < 0.0 || opacity > 1.0)
                {
                    result = System.Windows.MessageBox.Show("Please enter a value between 0 and 1 for Opacity", "Incorrect Opacity Value",
                                             MessageBoxButton.OK, MessageBoxImage.Information); return;
                }

                // Updated only for a value within 0 to 1.
                thisW.CurrentSphereOpacity = opacity;

                ((Text)sender).Background = Brushes.DarkOrange;
                new Thread(() =>
                {
                    ColorTransitionBackground(((Text)sender));
                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }





        // Press enter while focus is in lighting formatting Intensity textbox to redraw
        private void txtIntensity_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // Light intensity box. It shares the 0 to 1 range of the opacity boxes but has its own
            // message wording.
            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val)) return;
                double intensity = Convert.ToDouble(((Text)sender).Text);
                MessageBoxResult result;
                // "1" is accepted as the top of the range; "1.01" is rejected with the message
                // box.
                if (intensity < 0.0 || intensity > 1.0)
                {
                    result = System.Windows.MessageBox.Show("Please enter a value between 0 and 1 for Intensity", "Incorrect Intensity Value",
                                             MessageBoxButton.OK, MessageBoxImage.Information); return;
                }

                // Stored only after the range check.
                thisW.CurrentLightIntensity = intensity;

                ((Text)sender).Background = Brushes.DarkOrange;


                new Thread(() =>
                {
                    ColorTransitionBackground(((Text)sender));
                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }

        /// <summary>
        /// Rotation-about-x box. Unlike the other numeric boxes, non-numeric text here is reported
        /// with a message box instead of a silent return.
        /// </summary>
        private void txtRotateXBy_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                // "12.5" and "-90" pass; an empty box or "x" shows the message box and returns
                // before any feedback is started.
                if (!Double.TryParse(((Text)sender).Text, out val))
                {
                    MessageBoxResult result =
                       System.Windows.MessageBox.Show("Please enter a numeric value for rotation x", "Incorrect Rotation Value",
                       MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                ((Text)sender).Background = Brushes.DarkOrange;

                // Numeric text gets the same orange flash as the other boxes.
                new Thread(() =>
                {
                    ColorTransitionBackground(((Text)sender));
                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }

        /// <summary>
        /// Rotation-about-y box, following the same pattern as the x box: message on non-numeric
        /// text, flash on numeric text.
        /// </summary>
        private void txtRotateYBy_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                // Only the current-culture numeric format is accepted; any number, including
                // negative ones, passes.
                if (!Double.TryParse(((Text)sender).Text, out val))
                {
                    MessageBoxResult result =
                      System.Windows.MessageBox.Show("Please enter a numeric value for rotation y", "Incorrect Rotation Value",
                      MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {

                    ColorTransitionBackground(((Text)sender));
                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }

        /// <summary>
        /// Rotation-about-z box, matching the x and y boxes apart from its message text.
        /// </summary>
        private void txtRotateZBy_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                // The message box is modal, so the handler does not continue until it is
                // dismissed, and then it returns.
                if (!Double.TryParse(((Text)sender).Text, out val))
                {
                    MessageBoxResult result =
                     System.Windows.MessageBox.Show("Please enter a numeric value for rotation z", "Incorrect Rotation Value",
                     MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                ((Text)sender).Background = Brushes.DarkOrange;


                new Thread(() =>
                {
                    ColorTransitionBackground(((Text)sender));
                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }


        /// <summary>
        /// Move-by-x box. Non-numeric text is reported with a message box; numeric text gets the
        /// orange flash.
        /// </summary>
        private void txtMoveXBy_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                // "3" and "-0.5" pass; "3cm" does not parse and shows the message box.
                if (!Double.TryParse(((Text)sender).Text, out val))
                {
                    MessageBoxResult result =
                         System.Windows.MessageBox.Show("Please enter a numeric value for move by x", "Incorrect Move By Value",
                         MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground(((Text)sender));
                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }
        /// <summary>
        /// Move-by-y box, with the same validation and feedback as the move-by-x box.
        /// </summary>
        private void txtMoveYBy_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val))
                {
                    MessageBoxResult result =
                        System.Windows.MessageBox.Show("Please enter a numeric value for move by y", "Incorrect Move By Value",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                ((Text)sender).Background = Brushes.DarkOrange;


                new Thread(() =>
                {
                    ColorTransitionBackground(((Text)sender));
                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }

        /// <summary>
        /// Move-by-z box, completing the set of three move-by handlers that share one structure.
        /// </summary>
        private void txtMoveZBy_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return && thisW != null)
            {
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val))
                {
                    MessageBoxResult result =
                     System.Windows.MessageBox.Show("Please enter a numeric value for move by z", "Incorrect Move By Value",
                     MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground(((Text)sender));
                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }
        /// <summary>
        /// Removes the right-side controls tab held in thisItem6. The field is cleared after
        /// removal, so the null check makes any later call a no-op.
        /// </summary>
        public void Remove_ControlsOptionsRight()
        {
            if (thisItem6 != null)
            {
                // The cast requires the tab's Content to be a Grid; anything else throws
                // InvalidCastException before the tab is removed. Clearing Children releases the
                // Grid's elements from it as their parent.
                Grid thisGrid = (Grid)thisItem6.Content;
                thisGrid.Children.Clear();
                // The item is detached from the right-hand tab control only after its contents
                // have been cleared.
                thisTabControl.Items.Remove(thisItem6);

                thisItem6 = null;
                // Selects the first tab, so selection moves to a tab that is still present.
                thisTabControl.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Removes the right-side format tab held in thisItem2, in the same order: clear the Grid,
        /// detach the item, null the field, select the first tab.
        /// </summary>
        public void Remove_FormatOptionsRight()
        {
            if (thisItem2 != null)
            {
                // Throws InvalidCastException if the tab's Content is not a Grid.
                Grid thisGrid = (Grid)thisItem2.Content;
                thisGrid.Children.Clear();
                thisTabControl.Items.Remove(thisItem2);

                thisItem2 = null;
                thisTabControl.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Removes the right-side drawing tab held in thisItem. Repeated calls do nothing once the
        /// field is null.
        /// </summary>
        public void Remove_DrawingOptionsRight()
        {
            if (thisItem != null)
            {
                Grid thisGrid = (Grid)thisItem.Content;
                thisGrid.Children.Clear();
                thisTabControl.Items.Remove(thisItem);

                thisItem = null;
                thisTabControl.SelectedIndex = 0;
            }


        }

        /// <summary>
        /// Left-side counterpart of the controls removal. It works on thisItem5 and thisTabControl2
        /// instead of the right-hand control.
        /// </summary>
        public void Remove_ControlsOptionsLeft()
        {
            if (thisItem5 != null)
            {
                // Same Grid requirement as the right-side methods: the Content must be a Grid or
                // the cast throws.
                Grid thisGrid = (Grid)thisItem5.Content;
                thisGrid.Children.Clear();
                thisTabControl2.Items.Remove(thisItem5);

                thisItem5 = null;
                // The selection reset applies to the left-hand control, the one the item was
                // removed from.
                thisTabControl2.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Removes the left-side format tab held in thisItem4 from thisTabControl2.
        /// </summary>
        public void Remove_FormatOptionsLeft()
        {
            if (thisItem4 != null)
            {
                Grid thisGrid = (Grid)thisItem4.Content;
                thisGrid.Children.Clear();
                thisTabControl2.Items.Remove(thisItem4);

                thisItem4 = null;
                thisTabControl2.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Removes the left-side drawing tab held in thisItem3 from thisTabControl2, then clears
        /// the field so the method can be called safely again.
        /// </summary>
        public void Remove_DrawingOptionsLeft()
        {
            if (thisItem3 != null)
            {
                Grid thisGrid = (Grid)thisItem3.Content;
                thisGrid.Children.Clear();
                thisTabControl2.Items.Remove(thisItem3);

                thisItem3 = null;
                thisTabControl2.SelectedIndex = 0;
            }


        }

        /// <summary>
        /// Plane width box. This geometry handler stops any drawing in progress and marks Return as
        /// handled.
        /// </summary>
        private void txtPLW_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                // CancelDraw runs before parsing, so even text that fails to parse still stops the
                // current drawing.
                thisW.CancelDraw();

                double val = 0;
                // Unparsable width returns silently, with no message; the draw has already been
                // cancelled.
                if (!Double.TryParse(((Text)sender).Text, out val)) return;

                double width = Convert.ToDouble(((Text)sender).Text);



                // No range check, so zero or negative widths are stored as typed.
                thisW.CurrentPlaneWidth = width;


                // Marking Return handled keeps the key from reaching the TextBox.
                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                // Flash feedback follows the update, as in the other handlers.
                new Thread(() =>
                {

                    ColorTransitionBackground((Text)sender);

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }

        /// <summary>
        /// Number of segments across the plane width. The text must be an integer, so "2.5" fails
        /// Int32.TryParse and returns silently.
        /// </summary>
        private void txtPLSW_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();

                int val = 0;
                // The extra bounds keep the value within Int16 (-32768 to 32767), so
                // Convert.ToInt16 below cannot overflow. "40000" passes Int32.TryParse but fails
                // the bound and returns silently; "0" and "-5" pass both checks.
                if (!Int32.TryParse(((Text)sender).Text, out val) || val < Int16.MinValue || val > Int16.MaxValue) return;

                // The text is converted to short and widened back into an int. For text within the
                // checked bounds this gives the same number as val.
                int segments = Convert.ToInt16(((Text)sender).Text);

                // Zero or negative segment counts are not rejected here.
                thisW.CurrentSegmentsPlaneWidth = segments;

                e.Handled = true;


                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }

            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }
        }

        /// <summary>
        /// Number of segments along the plane height, with the same integer and Int16 range checks
        /// as the width segments.
        /// </summary>
        private void txtPLSH_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();

                int val = 0;
                // "100" passes; "70000" is out of the Int16 range and returns silently, after
                // CancelDraw has already run.
                if (!Int32.TryParse(((Text)sender).Text, out val) || val < Int16.MinValue || val > Int16.MaxValue) return;

                int segments = Convert.ToInt16(((Text)sender).Text);

                // Stored only after both the parse and the bound checks succeed.
                thisW.CurrentSegmentsPlaneHeight = segments;

                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }

        /// <summary>
        /// Extruder segments along its width. The draw is cancelled first, then the same integer
        /// and Int16 checks apply.
        /// </summary>
        private void txtEXSW_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();

                int val = 0;
                // Text with a sign, such as "+12", parses as an integer and passes; decimals and
                // blanks do not.
                if (!Int32.TryParse(((Text)sender).Text, out val) || val < Int16.MinValue || val > Int16.MaxValue) return;

                int segments = Convert.ToInt16(((Text)sender).Text);


                // Written directly to the model, with no lower limit.
                thisW.CurrentSegmentsWidth = segments;

                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }

            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }

        /// <summary>
        /// Sphere segments along its width. It follows the plane and extruder segment handlers step
        /// for step.
        /// </summary>
        private void txtSPSW_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();

                int val = 0;
                // Out-of-range or non-integer text returns silently, with no message box.
                if (!Int32.TryParse(((Text)sender).Text, out val) || val < Int16.MinValue || val > Int16.MaxValue) return;
                int segments = Convert.ToInt16(((Text)sender).Text);


                // The parsed count goes straight to the sphere width setting.
                thisW.CurrentSegmentsSphereWidth = segments;

                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }

            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }

        /// <summary>
        /// Sphere segments along its height, using the same cancel, parse, bound check and store
        /// sequence.
        /// </summary>
        private void txtSPSH_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();
                int val = 0;
                // "32767" is the largest accepted value; "32768" is rejected by the upper bound.
                if (!Int32.TryParse(((Text)sender).Text, out val) || val < Int16.MinValue || val > Int16.MaxValue) return;
                int segments = Convert.ToInt16(((Text)sender).Text);


                // Stored only for integers in the Int16 range.
                thisW.CurrentSegmentsSphereHeight = segments;

                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }

        /// <summary>
        /// Extruder segments along its height, the last of the six integer segment handlers.
        /// </summary>
        private void txtEXSH_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();
                int val = 0;
                // The Int16 bounds guard Convert.ToInt16 below, so that conversion cannot throw on
                // this path.
                if (!Int32.TryParse(((Text)sender).Text, out val) || val < Int16.MinValue || val > Int16.MaxValue) return;
                int segments = Convert.ToInt16(((Text)sender).Text);


                // The height segment count is written only after validation.
                thisW.CurrentSegmentsHeight = segments;

                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }

        }

        /// <summary>
        /// Extruder top radius. Any number that parses, negative values included, is stored after
        /// the draw is cancelled.
        /// </summary>
        private void txtEXRT_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();

                double val = 0;
                // A failed parse leaves the radius unchanged but still follows CancelDraw.
                if (!Double.TryParse(((Text)sender).Text, out val)) return;

                double size = Convert.ToDouble(((Text)sender).Text);


                // Top radius is not checked against the bottom radius.
                thisW.CurrentRadiusTop = size;

                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }


        }

        /// <summary>
        /// Extruder bottom radius, handled exactly like the top radius box.
        /// </summary>
        private void txtEXRB_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val)) return;
                // Repeats the parse; for text that passed TryParse the result equals val.
                double size = Convert.ToDouble(((Text)sender).Text);

                // No range check, so 0 is accepted.
                thisW.CurrentRadiusBottom = size;

                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }


        }

        /// <summary>
        /// Extruder rotation. The value is stored as typed, with no wrapping or range check, so
        /// "400" is kept as 400.
        /// </summary>
        private void txtEXR_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val)) return;
                // Same current-culture parse as TryParse, so it cannot throw here.
                double rotation = Convert.ToDouble(((Text)sender).Text);


                // Written only after a successful parse.
                thisW.CurrentRotation = rotation;

                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }


        }

        /// <summary>
        /// Plane rotation, following the extruder rotation handler: cancel the draw, parse, store,
        /// mark handled, flash.
        /// </summary>
        private void txtPLR_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val)) return;
                // Unparsable text returns after CancelDraw, without a message box.
                double rotation = Convert.ToDouble(((Text)sender).Text);


                // Negative angles are stored as typed.
                thisW.CurrentPlaneRotation = rotation;

                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }


        }

        /// <summary>
        /// Sphere rotation, the last geometry handler, with the same cancel, parse and store
        /// sequence.
        /// </summary>
        private void txtSPR_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && thisW != null)
            {
                thisW.CancelDraw();
                double val = 0;
                if (!Double.TryParse(((Text)sender).Text, out val)) return;
                // Text that passed TryParse converts to the same value here.
                double rotation = Convert.ToDouble(((Text)sender).Text);


                // No limits apply to the stored sphere rotation.
                thisW.CurrentSphereRotation = rotation;

                e.Handled = true;

                ((Text)sender).Background = Brushes.DarkOrange;

                new Thread(() =>
                {
                    ColorTransitionBackground((Text)sender);

                }).Start();

            }
            else if (e.Key == Key.Escape)
            {
                System.Windows.Input.Keyboard.ClearFocus();
                canvas_draw.Focusable = true;
                canvas_draw.Focus();
                e.Handled = true;

            }


        }

    }

}
