/*
 * Puts the main window into one shape-drawing mode at a time (light, extruder, plane or sphere),
 * copies that mode's option fields onto the active drawing object `thisW`, and handles the
 * window's hook, label-drag and right-splitter plumbing. Each mode button's Content text ("Set
 * Drawing Mode" / "Unset Drawing Mode") is the on/off state. Entering a mode resets the six other
 * mode buttons, then updates the shared `IsDrawingMode`, `DrawingType` and `useAC` fields and the
 * `thisCntrls` pointer position. Every handler first requires `thisW` to exist, so a drawing must
 * be started before any mode or editor can be used. The splitter methods keep a fixed set of
 * option grids sized to the right-hand column.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Vector_Functions_3D;


namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Toggles light drawing mode. Whether it turns on or off depends on the button's Content
        /// text, not on IsChecked, so the label and the mode must be changed together. The other
        /// mode handlers in this class follow the same steps with their own controls.
        /// </summary>
        private void chkSetDrawingPointerLight_Click(object sender, RoutedEventArgs e)
        {
            // With no drawing open there is nothing to draw into. The user is told so, and the
            // sender, a ToggleButton, is unchecked so it does not stay pressed while the mode is
            // off.
            if (thisW == null)
            {
                MessageBoxResult mbr = MessageBox.Show("Start a new drawing before using Drawing Mode", "Can't use DW Mode", MessageBoxButton.OK, MessageBoxImage.Information);
                System.Windows.Controls.Primitives.ToggleButton me = (System.Windows.Controls.Primitives.ToggleButton)sender;
                me.IsChecked = false;
            }
            else
            {
                // A label of "Set Drawing Mode" means the mode is currently off, so this branch
                // turns it on. Any other label text, including "Unset Drawing Mode", takes the
                // else branch and turns it off.
                if ((string)chkSetDrawingPointerLight.Content == "Set Drawing Mode")
                {
                    // Showing "Unset" on this button and putting every other mode button back to
                    // "Set" and unchecked means at most one of these buttons reads "Unset". The
                    // Set/Unset test above therefore stays correct when the user jumps straight
                    // from one mode to another.
                    chkSetDrawingPointerLight.Content = "Unset Drawing Mode";
                    chkSetDrawingPointer.Content = "Set Drawing Mode";
                    chkSetDrawingPointer.IsChecked = false;
                    chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPolygon.IsChecked = false;
                    chkSetDrawingPointerText.Content = "Set Drawing Mode";
                    chkSetDrawingPointerText.IsChecked = false;
                    chkSetDrawingPointerExtruder.Content = "Set Drawing Mode";
                    chkSetDrawingPointerExtruder.IsChecked = false;
                    chkSetDrawingPointerPlane.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPlane.IsChecked = false;
                    chkSetDrawingPointerSphere.Content = "Set Drawing Mode";
                    chkSetDrawingPointerSphere.IsChecked = false;
                    // Mouse input drives the drawing while a mode is on. Both exit paths set this
                    // back to false.
                    thisW.renderer.MouseAsControl = true;
                    // The group box should hold an integer. Empty or non-integer text keeps the
                    // previous group.
                    int grpLi;
                    if (int.TryParse(txtLiGroup.Text, out grpLi))
                    {
                        thisW.CurrentGroup = grpLi;
                    }
                    double AC2;
                    if (double.TryParse(txtACDisLi.Text, out AC2))
                    {
                        double ACDist = Convert.ToDouble(txtACDisLi.Text);
                        thisW.ACThreshold = ACDist;
                    }
                    // Index 0 of the status combo turns AC on. Any other index, including -1 when
                    // nothing is selected, turns it off. The flag is written to the window field
                    // and to both `thisW` flags so all three agree.
                    if (ACStatusLi.SelectedIndex==0)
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
                        // When AC is off, any AC line already drawn is removed right away.
                        thisW.DeleteACLine();
                    }
                    // The shared mode fields record the active mode. Every exit path puts them
                    // back to false and null.
                    IsDrawingMode = true;
                    DrawingType = DrawType.Light;
                    // The drawing pointer restarts at the origin: a reset is requested, X, Y and Z
                    // are zeroed and `reconcile` is cleared to 0, so a new mode never starts from
                    // the last mode's pointer position.
                    thisCntrls.ResetPointerPos = true;
                    thisCntrls.position_ptnX = 0;
                    thisCntrls.position_ptnY = 0;
                    thisCntrls.position_ptnZ = 0;
                    thisCntrls.reconcile = 0;
                    if (thisW != null)
                    {
                        // The normal pointer is hidden and the drawing pointer shown in its place.
                        // Each mode passes its own colour value, so the active mode can be told
                        // apart by pointer colour.
                        thisW.pointer.visible = false;
                        ChangeDRawingPointerColor(10040012);
                        thisW.drawing_pointer.visible = true;
                        thisW.DeleteACLine();
                    }
                }
                else
                {
                    // Leaving the mode restores the normal pointer and hands the mouse back to the
                    // view. Only this button's label changes, because the other mode buttons were
                    // already reset when this mode was entered.
                    chkSetDrawingPointerLight.Content = "Set Drawing Mode";
                    IsDrawingMode = false;
                    DrawingType = null;
                    thisW.renderer.MouseAsControl = false;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = true;
                        thisW.drawing_pointer.visible = false;
                        // AC is switched off on exit whatever the status combo shows, and its line
                        // is deleted. UpdateView then redraws without the drawing pointer.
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
        /// Toggles extruder drawing mode. It follows the same on/off scheme as the light handler
        /// and also reads the extruder's end, face, radius, segment, rotation and opacity options
        /// into the `Current…` settings on `thisW`.
        /// </summary>
        private void chkSetExtruderPointer_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult mbr = MessageBox.Show("Start a new drawing before using Geometry Extruding Mode", "Can't use EXT Mode", MessageBoxButton.OK, MessageBoxImage.Information);
                System.Windows.Controls.Primitives.ToggleButton me = (System.Windows.Controls.Primitives.ToggleButton)sender;
                me.IsChecked = false;
            }
            else
            {
                // This button's label is the mode state. "Set Drawing Mode" means off, so entering
                // the mode also resets the other six mode buttons.
                if ((string)chkSetDrawingPointerExtruder.Content == "Set Drawing Mode")
                {
                    chkSetDrawingPointerExtruder.Content = "Unset Drawing Mode";
                    chkSetDrawingPointer.Content = "Set Drawing Mode";
                    chkSetDrawingPointer.IsChecked = false;
                    chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPolygon.IsChecked = false;
                    chkSetDrawingPointerText.Content = "Set Drawing Mode";
                    chkSetDrawingPointerText.IsChecked = false;
                    chkSetDrawingPointerLight.Content = "Set Drawing Mode";
                    chkSetDrawingPointerLight.IsChecked = false;
                    chkSetDrawingPointerPlane.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPlane.IsChecked = false;
                    chkSetDrawingPointerSphere.Content = "Set Drawing Mode";
                    chkSetDrawingPointerSphere.IsChecked = false;
                    thisW.renderer.MouseAsControl = true;
                    int grpEx;
                    // The group number is taken only when the group text parses as an int.
                    // Otherwise the current group stays as it is.
                    if (int.TryParse(txtEXGroup.Text, out grpEx))
                    {
                        thisW.CurrentGroup = grpEx;
                    }
                    double AC2;
                    if (double.TryParse(txtACDisEx.Text, out AC2))
                    {
                        double ACDist = Convert.ToDouble(txtACDisEx.Text);
                        thisW.ACThreshold = ACDist;
                    }
                    if (ACStatusEx.SelectedIndex == 0)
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
                    // Index 0 sets an open end and index 1 a closed end. Any other index, such as
                    // -1 with nothing selected, leaves `CurrentOpenEnd` unchanged.
                    switch(ComEXES.SelectedIndex)
                    {
                        case 0:
                            {
                                thisW.CurrentOpenEnd = true;
                                break;
                            }
                        case 1:
                            {
                                thisW.CurrentOpenEnd = false;
                                break;
                            }
                    }
                    // Combo index 0, 1 or 2 becomes the face type of the same number. Any other
                    // index keeps the previous face type.
                    switch (ComEXFT.SelectedIndex)
                    {
                        case 0:
                            {
                                thisW.CurrentExtruderFaceType = 0;
                                break;
                            }
                        case 1:
                            {
                                thisW.CurrentExtruderFaceType = 1;
                                break;
                            }
                        case 2:
                            {
                                thisW.CurrentExtruderFaceType = 2;
                                break;
                            }
                    }
                    // The top and bottom radii are each taken only when their text parses as a
                    // double. Blank or invalid text keeps the earlier radius.
                    double AC21;
                    if (double.TryParse(txtEXRT.Text, out AC21))
                    {
                        double ACRT = Convert.ToDouble(txtEXRT.Text);
                        thisW.CurrentRadiusTop = ACRT;
                    }

                    double AC22;
                    if (double.TryParse(txtEXRB.Text, out AC22))
                    {
                        double ACRB = Convert.ToDouble(txtEXRB.Text);
                        thisW.CurrentRadiusBottom = ACRB;
                    }

                    int AC3;
                    // The int range test runs first so that Convert.ToInt16 cannot overflow. For
                    // example, "40000" parses as an int but is above 32767, so it is skipped and
                    // no exception is thrown.
                    if (int.TryParse(txtEXSW.Text, out AC3) && AC3 >= Int16.MinValue && AC3 <= Int16.MaxValue)
                    {
                        int ACSW = Convert.ToInt16(txtEXSW.Text);
                        thisW.CurrentSegmentsWidth = ACSW;
                    }

                    int AC4;
                    if (int.TryParse(txtEXSH.Text, out AC4) && AC4 >= Int16.MinValue && AC4 <= Int16.MaxValue)
                    {
                        int ACSH = Convert.ToInt16(txtEXSH.Text);
                        thisW.CurrentSegmentsHeight = ACSH;
                    }

                    // The rotation is taken from the rotation box only when it parses as a double.
                    // Otherwise `CurrentRotation` is left unchanged.
                    double AC5;
                    if (double.TryParse(txtEXR.Text, out AC5))
                    {
                        double ACR = Convert.ToDouble(txtEXR.Text);
                        thisW.CurrentRotation = ACR;
                    }

                    // Opacity is accepted only strictly between 0 and 1. "0.5" is stored, while
                    // "0", "1" or "1.5" parse but fail the range test, and the previous opacity
                    // stays.
                    double AC6;
                    if (double.TryParse(txtOpacityEx.Text, out AC6))
                    {
                        double AC = Convert.ToDouble(txtOpacityEx.Text);
                        if ((AC) > 0 && AC < 1)
                        {
                            thisW.CurrentExtruderOpacity = AC;
                        }
                    }
                    
                    // The mode is marked as Extrude, and the pointer is reset to the origin
                    // exactly as in light mode.
                    IsDrawingMode = true;
                    DrawingType = DrawType.Extrude;
                    thisCntrls.ResetPointerPos = true;
                    thisCntrls.position_ptnX = 0;
                    thisCntrls.position_ptnY = 0;
                    thisCntrls.position_ptnZ = 0;
                    thisCntrls.reconcile = 0;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = false;
                        // The pointer is recoloured with the extruder mode's own colour value.
                        ChangeDRawingPointerColor(6855482);
                        thisW.drawing_pointer.visible = true;
                        thisW.DeleteACLine();
                    }
                }
                else
                {
                    // Turning the mode off clears the mode fields, switches AC off and redraws. It
                    // is the same exit path as light mode.
                    chkSetDrawingPointerExtruder.Content = "Set Drawing Mode";
                    IsDrawingMode = false;
                    DrawingType = null;
                    thisW.renderer.MouseAsControl = false;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = true;
                        thisW.drawing_pointer.visible = false;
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
        /// Toggles plane drawing mode. It has the same structure as the extruder handler, but it
        /// reads plane width, segments, rotation, face type and opacity from the plane controls.
        /// </summary>
        private void chkSetPlanePointer_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult mbr = MessageBox.Show("Start a new drawing before using Geometry Plane Mode", "Can't use Plane Mode", MessageBoxButton.OK, MessageBoxImage.Information);
                System.Windows.Controls.Primitives.ToggleButton me = (System.Windows.Controls.Primitives.ToggleButton)sender;
                me.IsChecked = false;
            }
            else
            {
                // "Set Drawing Mode" on the plane button means the mode is off, so this click
                // turns it on and resets the other six buttons.
                if ((string)chkSetDrawingPointerPlane.Content == "Set Drawing Mode")
                {
                    chkSetDrawingPointerPlane.Content = "Unset Drawing Mode";
                    chkSetDrawingPointer.Content = "Set Drawing Mode";
                    chkSetDrawingPointer.IsChecked = false;
                    chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPolygon.IsChecked = false;
                    chkSetDrawingPointerText.Content = "Set Drawing Mode";
                    chkSetDrawingPointerText.IsChecked = false;
                    chkSetDrawingPointerLight.Content = "Set Drawing Mode";
                    chkSetDrawingPointerLight.IsChecked = false;
                    chkSetDrawingPointerExtruder.Content = "Set Drawing Mode";
                    chkSetDrawingPointerExtruder.IsChecked = false;
                    chkSetDrawingPointerSphere.Content = "Set Drawing Mode";
                    chkSetDrawingPointerSphere.IsChecked = false;
                    thisW.renderer.MouseAsControl = true;
                    int grpPl;
                    if (int.TryParse(txtPLGroup.Text, out grpPl))
                    {
                        thisW.CurrentGroup = grpPl;
                    }
                    double AC2;
                    if (double.TryParse(txtACDisPl.Text, out AC2))
                    {
                        double ACDist = Convert.ToDouble(txtACDisPl.Text);
                        thisW.ACThreshold = ACDist;
                    }
                    // The plane tab's own AC status combo and AC distance box set the same shared
                    // AC state that the other modes use.
                    if (ACStatusPl.SelectedIndex == 0)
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
                    // Face type index 0 to 2 maps directly to the stored value. Any other index
                    // keeps the last plane face type.
                    switch (ComPLFT.SelectedIndex)
                    {
                        case 0:
                            {
                                thisW.CurrentPlaneFaceType = 0;
                                break;
                            }
                        case 1:
                            {
                                thisW.CurrentPlaneFaceType = 1;
                                break;
                            }
                        case 2:
                            {
                                thisW.CurrentPlaneFaceType = 2;
                                break;
                            }
                    }
                    double AC3;
                    // The plane width changes only on valid double text.
                    if (double.TryParse(txtPLW.Text, out AC3))
                    {
                        double ACW = Convert.ToDouble(txtPLW.Text);
                        thisW.CurrentPlaneWidth = ACW;
                    }

                    int AC4;
                    // The segment counts must fit a 16-bit signed range before Convert.ToInt16 is
                    // called, so out-of-range numbers such as 70000 are ignored rather than
                    // throwing.
                    if (int.TryParse(txtPLSW.Text, out AC4) && AC4 >= Int16.MinValue && AC4 <= Int16.MaxValue)
                    {
                        int ACSW = Convert.ToInt16(txtPLSW.Text);
                        thisW.CurrentSegmentsPlaneWidth = ACSW;
                    }

                    int AC5;
                    if (int.TryParse(txtPLSH.Text, out AC5) && AC5 >= Int16.MinValue && AC5 <= Int16.MaxValue)
                    {
                        int ACH = Convert.ToInt16(txtPLSH.Text);
                        thisW.CurrentSegmentsPlaneHeight = ACH;
                    }

                    double AC7;
                    if (double.TryParse(txtPLR.Text, out AC7))
                    {
                        double ACR = Convert.ToDouble(txtPLR.Text);
                        thisW.CurrentPlaneRotation = ACR;
                    }

                    double AC6;
                    // Like extruder opacity, plane opacity must lie strictly inside (0, 1).
                    // Boundary values 0 and 1 are rejected.
                    if (double.TryParse(txtOpacityPl.Text, out AC6))
                    {
                        double AC = Convert.ToDouble(txtOpacityPl.Text);
                        if ((AC) > 0 && AC < 1)
                        {
                            thisW.CurrentPlaneOpacity = AC;
                        }
                    }
                    
                    IsDrawingMode = true;
                    // The plane mode is recorded, and the drawing pointer restarts at the origin.
                    DrawingType = DrawType.Plane;
                    thisCntrls.ResetPointerPos = true;
                    thisCntrls.position_ptnX = 0;
                    thisCntrls.position_ptnY = 0;
                    thisCntrls.position_ptnZ = 0;
                    thisCntrls.reconcile = 0;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = false;
                        ChangeDRawingPointerColor(3426654);
                        thisW.drawing_pointer.visible = true;
                        thisW.DeleteACLine();
                    }
                }
                else
                {
                    // Leaving plane mode restores the normal pointer, turns AC off, deletes the AC
                    // line and redraws.
                    chkSetDrawingPointerPlane.Content = "Set Drawing Mode";
                    IsDrawingMode = false;
                    DrawingType = null;
                    thisW.renderer.MouseAsControl = false;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = true;
                        thisW.drawing_pointer.visible = false;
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
        /// Toggles sphere drawing mode. It follows the same on/off and reset scheme as the other
        /// modes and reads the sphere's face type, segment counts, rotation and opacity.
        /// </summary>
        private void chkSetSpherePointer_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult mbr = MessageBox.Show("Start a new drawing before using Geometry Sphere Mode", "Can't use Sphere Mode", MessageBoxButton.OK, MessageBoxImage.Information);
                System.Windows.Controls.Primitives.ToggleButton me = (System.Windows.Controls.Primitives.ToggleButton)sender;
                me.IsChecked = false;
            }
            else
            {
                if ((string)chkSetDrawingPointerSphere.Content == "Set Drawing Mode")
                {
                    // The same six buttons are reset as in the other handlers, only in a different
                    // order. The order has no effect, since each one is simply set to "Set" and
                    // unchecked.
                    chkSetDrawingPointerSphere.Content = "Unset Drawing Mode";
                    chkSetDrawingPointerPlane.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPlane.IsChecked = false;
                    chkSetDrawingPointer.Content = "Set Drawing Mode";
                    chkSetDrawingPointer.IsChecked = false;
                    chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
                    chkSetDrawingPointerPolygon.IsChecked = false;
                    chkSetDrawingPointerText.Content = "Set Drawing Mode";
                    chkSetDrawingPointerText.IsChecked = false;
                    chkSetDrawingPointerLight.Content = "Set Drawing Mode";
                    chkSetDrawingPointerLight.IsChecked = false;
                    chkSetDrawingPointerExtruder.Content = "Set Drawing Mode";
                    chkSetDrawingPointerExtruder.IsChecked = false;
                    thisW.renderer.MouseAsControl = true;
                    int grpSp;
                    if (int.TryParse(txtSPGroup.Text, out grpSp))
                    {
                        thisW.CurrentGroup = grpSp;
                    }
                    double AC2;
                    if (double.TryParse(txtACDisSp.Text, out AC2))
                    {
                        double ACDist = Convert.ToDouble(txtACDisSp.Text);
                        thisW.ACThreshold = ACDist;
                    }
                    // Sphere mode reads its own AC status combo. Index 0 turns AC on, and any
                    // other index turns it off and deletes the AC line.
                    if (ACStatusSp.SelectedIndex == 0)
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
                    // Face type is copied only for indices 0 to 2. An empty selection leaves the
                    // earlier sphere face type in place.
                    switch (ComSPFT.SelectedIndex)
                    {
                        case 0:
                            {
                                thisW.CurrentSphereFaceType = 0;
                                break;
                            }
                        case 1:
                            {
                                thisW.CurrentSphereFaceType = 1;
                                break;
                            }
                        case 2:
                            {
                                thisW.CurrentSphereFaceType = 2;
                                break;
                            }
                    }
                    int AC4;
                    // Width and height segment counts are applied only when they parse and fit
                    // Int16. Each is checked on its own, so one bad field does not block the
                    // other.
                    if (int.TryParse(txtSPSW.Text, out AC4) && AC4 >= Int16.MinValue && AC4 <= Int16.MaxValue)
                    {
                        int ACSW = Convert.ToInt16(txtSPSW.Text);
                        thisW.CurrentSegmentsSphereWidth = ACSW;
                    }

                    int AC5;
                    if (int.TryParse(txtSPSH.Text, out AC5) && AC5 >= Int16.MinValue && AC5 <= Int16.MaxValue)
                    {
                        int ACH = Convert.ToInt16(txtSPSH.Text);
                        thisW.CurrentSegmentsSphereHeight = ACH;
                    }

                    double AC7;
                    if (double.TryParse(txtSPR.Text, out AC7))
                    {
                        double ACR = Convert.ToDouble(txtSPR.Text);
                        thisW.CurrentSphereRotation = ACR;
                    }

                    // Sphere opacity must also lie strictly between 0 and 1 to be stored.
                    double AC6;
                    if (double.TryParse(txtOpacitySp.Text, out AC6))
                    {
                        double AC = Convert.ToDouble(txtOpacitySp.Text);
                        if ((AC) > 0 && AC < 1)
                        {
                            thisW.CurrentSphereOpacity = AC;
                        }
                    }
                    
                    // The sphere mode is recorded, and the pointer is reset to the origin before
                    // the sphere's pointer colour is applied.
                    IsDrawingMode = true;
                    DrawingType = DrawType.Sphere;
                    thisCntrls.ResetPointerPos = true;
                    thisCntrls.position_ptnX = 0;
                    thisCntrls.position_ptnY = 0;
                    thisCntrls.position_ptnZ = 0;
                    thisCntrls.reconcile = 0;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = false;
                        ChangeDRawingPointerColor(1554342);
                        thisW.drawing_pointer.visible = true;
                        thisW.DeleteACLine();
                    }
                }
                else
                {
                    // Exiting sphere mode follows the common exit path: mode fields cleared, AC
                    // off, normal pointer restored, view redrawn.
                    chkSetDrawingPointerSphere.Content = "Set Drawing Mode";
                    IsDrawingMode = false;
                    DrawingType = null;
                    thisW.renderer.MouseAsControl = false;
                    if (thisW != null)
                    {
                        thisW.pointer.visible = true;
                        thisW.drawing_pointer.visible = false;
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
        /// Opens the line editor for entering coordinates by hand. Unlike the mode handlers, it
        /// changes no drawing-mode state.
        /// </summary>
        private void chkSetDrawFromCoordinates_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                // Without a drawing the editor cannot be used, so the sender toggle is unchecked
                // after the message.
                MessageBoxResult mbr = MessageBox.Show("Start a new drawing before using Draw From Coordinates Editor", "Can't use DW Mode", MessageBoxButton.OK, MessageBoxImage.Information);
                System.Windows.Controls.Primitives.ToggleButton me = (System.Windows.Controls.Primitives.ToggleButton)sender;
                me.IsChecked = false;
            }
            else
            {
                // A new editor is created on every click and given a reference back to this
                // window. Show is non-modal and returns at once, so several editors can be open at
                // the same time.
                LineEditorAdd EditDrawW = new LineEditorAdd();
                EditDrawW.thisMainWindow = this;
                EditDrawW.Show();
            }
        }

        /// <summary>
        /// Opens the polygon coordinate editor. It works the same way as the line editor: the
        /// drawing must exist, and each click gives a new non-modal window with a back-reference.
        /// </summary>
        private void chkSetDrawFromCoordinatesPolygon_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult mbr = MessageBox.Show("Start a new drawing before using Draw From Coordinates Editor", "Can't use DW Mode", MessageBoxButton.OK, MessageBoxImage.Information);
                System.Windows.Controls.Primitives.ToggleButton me = (System.Windows.Controls.Primitives.ToggleButton)sender;
                me.IsChecked = false;
            }
            else
            {
                PolygonEditorAdd EditDrawW = new PolygonEditorAdd();
                EditDrawW.thisMainWindow = this;
                EditDrawW.Show();
            }
        }

        /// <summary>
        /// Opens the text coordinate editor under the same rules as the other coordinate editors.
        /// </summary>
        private void chkSetDrawFromCoordinatesText_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult mbr = MessageBox.Show("Start a new drawing before using Draw From Coordinates Editor", "Can't use DW Mode", MessageBoxButton.OK, MessageBoxImage.Information);
                System.Windows.Controls.Primitives.ToggleButton me = (System.Windows.Controls.Primitives.ToggleButton)sender;
                me.IsChecked = false;
            }
            else
            {
                TextEditorAdd EditDrawW = new TextEditorAdd();
                EditDrawW.thisMainWindow = this;
                EditDrawW.Show();
            }
        }

        /// <summary>
        /// Turns off drawing mode from outside the mode buttons. Only the plain, polygon and light
        /// buttons get their labels reset here. The extruder, plane and sphere labels, IsChecked
        /// states and AC settings are left as they are.
        /// </summary>
        public void unsetAllDrawingModes()
        {
            // Each block clears `IsDrawingMode` and `DrawingType`, hands the mouse back to the
            // view, shows the normal pointer, hides the drawing pointer and redraws.
            chkSetDrawingPointer.Content = "Set Drawing Mode";
            IsDrawingMode = false;
            DrawingType = null;
            thisW.renderer.MouseAsControl = false;
            if (thisW != null)
            {
                thisW.pointer.visible = true;
                thisW.drawing_pointer.visible = false;
                thisW.UpdateView();
            }

            chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
            IsDrawingMode = false;
            DrawingType = null;
            thisW.renderer.MouseAsControl = false;
            if (thisW != null)
            {
                thisW.pointer.visible = true;
                thisW.drawing_pointer.visible = false;
                thisW.UpdateView();
            }

            // The light button's label is reset in this last block. Its shared-state steps repeat
            // those of the blocks above.
            chkSetDrawingPointerLight.Content = "Set Drawing Mode";
            IsDrawingMode = false;
            DrawingType = null;
            thisW.renderer.MouseAsControl = false;
            if (thisW != null)
            {
                thisW.pointer.visible = true;
                thisW.drawing_pointer.visible = false;
                thisW.UpdateView();
            }
        }

        /// <summary>
        /// Recolours the drawing pointer by walking two levels of its children. A direct child
        /// whose exact type is Line is recoloured, and then each child is treated as an Object3D
        /// and its own Line children are recoloured too. Deeper descendants are not visited.
        /// </summary>
        private void ChangeDRawingPointerColor(int color)
        {
            foreach (var child in thisW.drawing_pointer.children)
            {
                // GetType() == typeof(Line) matches only objects whose runtime type is exactly
                // Line, so subclasses of Line are not recoloured.
                if(child.GetType() == typeof (Line))
                {
                    Line child2 = (Line)child; 
                    child2.material.color = new Color(color);
                }
                // Each direct child is cast to Object3D so that its children can be walked,
                // whether or not it was a Line itself.
                var child3 = (Object3D)child;
                foreach (var child4 in child3.children)
                {
                    if (child4.GetType() == typeof(Line))
                    {
                        Line child5 = (Line)child4;
                        child5.material.color = new Color(color);
                    }
                }
            }
        }

        /// <summary>
        /// SourceInitialized fires once the native window handle exists, which is the earliest
        /// point where an HwndSource can be obtained. The hook sends this window's Win32 messages
        /// through the WndProc method.
        /// </summary>
        private void Window1_SourceInitialized(object sender, System.EventArgs e)
        {
            System.Windows.Interop.WindowInteropHelper helper = new System.Windows.Interop.WindowInteropHelper(this);
            System.Windows.Interop.HwndSource source = System.Windows.Interop.HwndSource.FromHwnd(helper.Handle);
            source.AddHook(WndProc);
        }

        /// <summary>
        /// Brings this window to the foreground and gives it keyboard focus. Topmost is then set
        /// false so the window does not stay pinned above other windows.
        /// </summary>
        private void Activate_App()
        {
            Activate();  // Activates itself in case it already exists but is not active
            this.Focus();
            Topmost = false;
        }

        /// <summary>
        /// Starts a drag from one of the menu labels. It records the label as the target and sets
        /// `IsMouseDown`.
        /// </summary>
        public void thislbl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Controls.Label thisL = (System.Windows.Controls.Label)sender;
            IsMouseDown = true;
            CurrentMouseDownTarget = thisL;
            // A fresh PreviewWindow is made on every press. With ShowActivated false, showing it
            // later does not take focus away from this window.
            thisP = new PreviewWindow();
            thisP.ShowActivated = false;
            // Capturing the mouse to the main window makes later move and release events arrive
            // here even when the pointer leaves the label.
            Mouse.Capture(this);
        }

        /// <summary>
        /// Starts the same drag state for a press that comes from a MenuWindow. The menu type
        /// chooses which label becomes the target, and `draggingItself` is stored as given. Unlike
        /// the label handler, this method does not capture the mouse.
        /// </summary>
        public void setMouseDown(MenuWindow.MenuType? theType, bool draggingItself)
        {
            IsMouseDown = true;
            this.draggingItself = draggingItself;

            // The checks are independent ifs. A null or unlisted menu type matches none of them,
            // so `CurrentMouseDownTarget` keeps whatever it held before.
            if (theType == MenuWindow.MenuType.DrawingOptionsOnly)
            {
                CurrentMouseDownTarget = this.thislblDO;
            }
            if (theType == MenuWindow.MenuType.FormatOnly)
            {
                CurrentMouseDownTarget = this.thislblF;
            }

            if (theType == MenuWindow.MenuType.ControlsOnly)
            {
                CurrentMouseDownTarget = thislblC;
            }

            if (theType == MenuWindow.MenuType.Multiple)
            {
                // For a Multiple menu there is no single label, so a new Label with the content
                // "Multiple" stands as the target.
                Label l = new Label();
                l.Content = "Multiple";
                CurrentMouseDownTarget = l;
            }

            // An existing preview window is reused and focused. A new one is created only when
            // none exists.
            if (thisP == null)
            {
                thisP = new PreviewWindow();
                thisP.ShowActivated = false;
            }
            else
            {
                thisP.Focus();
            }
        }

        /// <summary>
        /// After the right splitter is dragged, the option grids in the right column are resized to
        /// fit. The column's new width is taken as its ActualWidth minus the HorizontalChange: a
        /// drag to the right of 50 on a 300-wide column gives 250.
        /// </summary>
        public void thisSplitRight_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // The width change is reported to the window's size handling first, before any grid is
            // resized.
            MainWindow_SizeChangeCurrentWidth(e.HorizontalChange);
            // The grids are resized only when the new column width minus 60 is positive. For
            // example, 300 - 50 = 250 gives 190 > 0, so resizing goes ahead.
            if (grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 60 > 0)
            {
                if (thisGrid1 != null && thisItem != null)
                {
                    // Each grid gets the new column width minus 95, and only when that is
                    // positive. With a new width of 250, w is 155. With a new width of 90, w is
                    // -5, so the grid keeps its old width even though the 60 test passed.
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid1.Width = w;
                    }
                }
                if (thisGrid2 != null && thisItem != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid2.Width = w;
                    }
                }
                if (thisGrid3 != null && thisItem != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid3.Width = w;
                    }
                }
                if (thisGrid12 != null && thisItem != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid12.Width = w;
                    }
                }
                if (thisGrid8 != null && thisItem != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid8.Width = w;
                    }
                }
                if (thisGrid10 != null && thisItem != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid10.Width = w;
                    }
                }
                if (thisGrid9 != null && thisItem != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid9.Width = w;
                    }
                }
                if (thisGrid11 != null && thisItem != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid11.Width = w;
                    }
                }
                if (thisGrid13 != null && thisItem != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid13.Width = w;
                    }
                }
                // Grids 4, 14, 5 and 6 resize only when `thisItem2` exists. Grids 1, 2, 3, 12, 8,
                // 10, 9, 11 and 13 above depend on `thisItem`.
                if (thisGrid4 != null && thisItem2 != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid4.Width = w;
                    }
                }
                if (thisGrid14 != null && thisItem2 != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid14.Width = w;
                    }
                }
                if (thisGrid5 != null && thisItem2 != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid5.Width = w;
                    }
                }
                if (thisGrid6 != null && thisItem2 != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid6.Width = w;
                    }
                }
                // Grid 7 depends on `thisItem6` instead of the other two items.
                if (thisGrid7 != null && thisItem6 != null)
                {
                    double w = grid_main.ColumnDefinitions[2].ActualWidth + ((e.HorizontalChange) * (-1)) - 95;
                    if (w > 0)
                    {
                        thisGrid7.Width = w;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the width that the right-column option grids currently use, falling back to 145.
        /// </summary>
        public double startSplitRightWidth()
        {
            double w = 145;
            // With no tabs at all, the default 145 is returned without looking at the grids.
            if (thisTabControl.Items.Count == 0)
            {
                return w;
            }

            // Grids are checked in a fixed order, and the last one that exists, has its tab item
            // present and has an explicit Width wins. A WPF Width of NaN means the width was never
            // set, so that grid is skipped.
            if ((thisGrid1 != null) && (thisItem != null) && (!double.IsNaN(thisGrid1.Width)))
            {
                w = thisGrid1.Width;
            }
            if ((thisGrid2 != null) && (thisItem != null) && (!double.IsNaN(thisGrid2.Width)))
            {
                w = thisGrid2.Width;
            }
            if ((thisGrid3 != null) && (thisItem != null) && (!double.IsNaN(thisGrid3.Width)))
            {
                w = thisGrid3.Width;
            }
            if ((thisGrid12 != null) && (thisItem != null) && (!double.IsNaN(thisGrid12.Width)))
            {
                w = thisGrid12.Width;
            }
            if ((thisGrid8 != null) && (thisItem != null) && (!double.IsNaN(thisGrid8.Width)))
            {
                w = thisGrid8.Width;
            }
            if ((thisGrid10 != null) && (thisItem != null) && (!double.IsNaN(thisGrid10.Width)))
            {
                w = thisGrid10.Width;
            }
            if ((thisGrid11 != null) && (thisItem != null) && (!double.IsNaN(thisGrid11.Width)))
            {
                w = thisGrid11.Width;
            }
            if ((thisGrid13 != null) && (thisItem != null) && (!double.IsNaN(thisGrid13.Width)))
            {
                w = thisGrid13.Width;
            }
            // Grids that depend on `thisItem2` come after the `thisItem` ones and override them.
            // For example, grid 1 at 200 and grid 4 at 180 give 180.
            if ((thisGrid4 != null) && (thisItem2 != null) && (!double.IsNaN(thisGrid4.Width)))
            {
                w = thisGrid4.Width;
            }
            if ((thisGrid5 != null) && (thisItem2 != null) && (!double.IsNaN(thisGrid5.Width)))
            {
                w = thisGrid5.Width;
            }
            if ((thisGrid6 != null) && (thisItem2 != null) && (!double.IsNaN(thisGrid6.Width)))
            {
                w = thisGrid6.Width;
            }
            // Grid 7 is checked last, so when it qualifies its width is returned. Grids 9 and 14
            // are not consulted here.
            if ((thisGrid7 != null) && (thisItem6 != null) && (!double.IsNaN(thisGrid7.Width)))
            {
                w = thisGrid7.Width;
            }

            // If no grid qualifies, w still holds the 145 default.
            return w;
        }
    }
}
