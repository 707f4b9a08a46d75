/*
 * Finishes a drag of a menu group (Drawing Options, Format, Controls, or a whole "Multiple"
 * window) when the mouse is released. It reads the drop state that the drag code stored in thisD
 * and moves the dragged group to one of four places: a new floating MenuWindow, the right docking
 * station, the left docking station, or another open floating window. The three MenuWindowInfo
 * slots thisInfo1 to thisInfo3 are the floating windows it scans. Before a group is inserted
 * anywhere, it is removed from the other windows and from the opposite station, so it lives in one
 * place. At the end it hides any station whose three slots are empty, then resizes the main window
 * by comparing station visibility captured on entry with visibility at exit. It expects thisP,
 * CurrentMouseDownTarget, thisD and WindowNameTarget to be set by the drag code, and clears the
 * first three.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

using Microsoft.Win32;
using System.Xml.Serialization;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region _3DVectorDrawer_Main_MouseUp

        /// <summary>
        /// Perform these tasks when the mouse is released
        /// </summary>
        private void _3DVectorDrawer_Main_MouseUp()
        {
            // Any exception thrown anywhere below is caught by the empty catch at the end of the
            // method. The handler then stops, and every move it had already made stays in place.
            try
            {
                // Snapshot of the right station's visibility before any docking changes. Anything
                // other than Visible (Collapsed included) is mapped to Hidden, so later tests only
                // deal with two values. It is compared with the station's final visibility to
                // choose a resize call at the end.
                Visibility ontarget0 = thisSplitRight.Visibility == Visibility.Visible ? Visibility.Visible : Visibility.Hidden;
                // Same snapshot for the left station. For example, left visible on entry and
                // hidden at the end leads to one of the full-size calls below.
                Visibility ontarget6 = thisSplitLeft.Visibility == Visibility.Visible ? Visibility.Visible : Visibility.Hidden;

                // thisP is the small window that follows the pointer during a drag. When it is
                // null, no drop is processed and only the station hiding and resizing after this
                // block run.
                if (thisP != null) //Perform these tasks if we are dragging a small detached menu window
                {
                    // Capture is released and the drag window closed first. IsMouseDown and
                    // draggingItself are then cleared, so later mouse moves are not treated as
                    // part of the finished drag.
                    Mouse.Capture(null);
                    thisP.Close();
                    IsMouseDown = false;
                    draggingItself = false;

                    // thisD is tested against several states in turn. Each branch that handles the
                    // drop sets it to null, so no later state block in this handler acts on the
                    // same release.
                    if (thisD == MenuState.NewWindow) //Perform if we are not hovering over a docking station
                    {
                        // With no dragged item recorded, nothing moves, but thisP is still cleared
                        // below.
                        if (CurrentMouseDownTarget != null)
                        {
                            // The dragged item is cast to a Label, and its text, not the control
                            // itself, selects which group branch runs. The text is read from lbl,
                            // so clearing CurrentMouseDownTarget inside a branch does not change
                            // the later comparisons.
                            Label lbl = (Label)CurrentMouseDownTarget;
                            // Drawing Options has thisInfo1 as its home slot. The Format and
                            // Controls branches below repeat these steps with thisInfo2 and
                            // thisInfo3, with the roles of thisItem, thisItem2 and thisItem3
                            // rotated.
                            if (Convert.ToString(lbl.Content) == "Drawing Options")
                            {
                                //temporary collection that holds the window triplets
                                List<MenuWindowInfo> windows = new List<MenuWindowInfo> { thisInfo1, thisInfo2, thisInfo3 };
                                // The home slot has no live window, so the group is taken out of
                                // whichever floating window holds it and given a fresh window in
                                // thisInfo1.
                                if (thisInfo1.Window == null || !thisInfo1.Window.IsLoaded)
                                {
                                    // A window is changed only if it is non-null, loaded and
                                    // currently holds drawing options. Empty slots and closed
                                    // windows are skipped.
                                    foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                    {
                                        MenuWindowInfo currentWindow = window;
                                        if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem != null)
                                        {
                                            // After removal, the window's type is recomputed from
                                            // the groups it still holds. Format and controls gives
                                            // Multiple, format alone gives FormatOnly, and
                                            // controls alone gives ControlsOnly. If it holds
                                            // neither, none of the three tests match and thisType
                                            // keeps its earlier value.
                                            currentWindow.Window.RemoveDrawingOptions();
                                            if (currentWindow.Window.thisItem2 != null && currentWindow.Window.thisItem3 != null)
                                            {
                                                currentWindow.Window.thisType = MenuWindow.MenuType.Multiple;
                                            }
                                            if (currentWindow.Window.thisItem2 != null && currentWindow.Window.thisItem3 == null)
                                            {
                                                currentWindow.Window.thisType = MenuWindow.MenuType.FormatOnly;
                                            }
                                            if (currentWindow.Window.thisItem3 != null && currentWindow.Window.thisItem2 == null)
                                            {
                                                currentWindow.Window.thisType = MenuWindow.MenuType.ControlsOnly;
                                            }
                                        }
                                    }
                                    // A newly constructed WPF window reports ActualWidth 0 until
                                    // it is laid out. The comparison therefore normally fails, and
                                    // Resize applies the slot's stored MenuWindowWidth and
                                    // MenuWindowHeight.
                                    thisInfo1.Window = new MenuWindow();
                                    if (thisInfo1.Window.ActualWidth != thisInfo1.MenuWindowWidth) { thisInfo1.Window.Resize(thisInfo1.MenuWindowWidth, thisInfo1.MenuWindowHeight); }
                                    // The group is also taken off both docking stations, so after
                                    // the drop it exists only in the new floating window.
                                    Remove_DrawingOptionsRight();
                                    Remove_DrawingOptionsLeft();
                                    CurrentMouseDownTarget = null;
                                    // The shared thisTv1 is handed to the window before
                                    // Insert_DrawingOptions is called. Every insert in this
                                    // handler follows the same order: assign the matching thisTv
                                    // field, then call the insert method.
                                    thisInfo1.Window.thisTv1 = thisTv1;
                                    thisInfo1.Window.Insert_DrawingOptions();
                                    // Show is called first and Owner is set afterwards. Position
                                    // and focus are applied further down, after both paths join.
                                    thisInfo1.Window.Show();
                                    thisInfo1.Window.Owner = this;
                                    // The new window's offset in its slot starts from 0.
                                    thisInfo1.MenuWindowOffset = 0;
                                }
                                else
                                {
                                    // The home slot already has a live window. A Multiple window
                                    // is split so that the dragged window keeps only drawing
                                    // options. A window of any other type is not changed here and
                                    // is only moved to the drop point below.
                                    if (thisInfo1.Window.thisType == MenuWindow.MenuType.Multiple)
                                    {
                                        // In this branch oth1 records that format options were
                                        // split off and oth2 that controls were split off. exists
                                        // makes sure only one new window is built for them.
                                        bool oth1 = false, oth2 = false, exists = false;
                                        foreach (MenuWindowInfo window in windows)
                                        {
                                            MenuWindowInfo currentWindow = window;
                                            // Each loaded window holding drawing options loses its
                                            // format and controls groups and is marked
                                            // DrawingOptionsOnly.
                                            if (currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem != null)
                                            {
                                                if (currentWindow.Window.thisItem2 != null)
                                                {
                                                    oth1 = true;
                                                    currentWindow.Window.RemoveFormatOptions();
                                                }
                                                if (currentWindow.Window.thisItem3 != null)
                                                {
                                                    oth2 = true;
                                                    currentWindow.Window.RemoveControlsOptions();
                                                }
                                                currentWindow.Window.thisType = MenuWindow.MenuType.DrawingOptionsOnly;
                                            }
                                        }

                                        // The split-off groups go into the first free slot,
                                        // meaning one whose Window is null or not loaded, scanned
                                        // from thisInfo1 to thisInfo3. Example: thisInfo1 held
                                        // drawing options and controls, so only oth2 is true. A
                                        // new window in thisInfo2 (or in thisInfo3 if thisInfo2 is
                                        // live) then receives controls and is marked ControlsOnly.
                                        foreach (MenuWindowInfo window in windows)
                                        {
                                            MenuWindowInfo currentWindow = window;
                                            if ((currentWindow.Window == null || !currentWindow.Window.IsLoaded) && !exists)
                                            {
                                                // The slot object is reused and only its Window is
                                                // replaced. Size comes from thisInfo1's stored
                                                // dimensions, not from the receiving slot's own
                                                // values.
                                                currentWindow.Window = new MenuWindow();
                                                if (currentWindow.Window.ActualWidth != thisInfo1.MenuWindowWidth) { currentWindow.Window.Resize(thisInfo1.MenuWindowWidth, thisInfo1.MenuWindowHeight); }
                                                if (oth1)
                                                {
                                                    currentWindow.Window.thisTv2 = thisTv2;
                                                    currentWindow.Window.Insert_FormatOptions();
                                                    currentWindow.Window.thisType = MenuWindow.MenuType.FormatOnly;
                                                }
                                                if (oth2)
                                                {
                                                    currentWindow.Window.thisTv3 = thisTv3;
                                                    currentWindow.Window.Insert_ControlsOptions();
                                                    currentWindow.Window.thisType = MenuWindow.MenuType.ControlsOnly;
                                                }
                                                // With both flags set, the ControlsOnly assignment
                                                // just above is overwritten with Multiple, because
                                                // the window then holds format and controls
                                                // together.
                                                if (oth1 && oth2) { currentWindow.Window.thisType = MenuWindow.MenuType.Multiple; }
                                                currentWindow.Window.Owner = this;
                                                currentWindow.Window.Show();
                                                // The new window starts where the dragged window was
                                                // before the drop. The dragged window itself is
                                                // moved to the drop point after this loop.
                                                currentWindow.Window.Left = thisInfo1.Window.Left;
                                                currentWindow.Window.Top = thisInfo1.Window.Top;
                                                currentWindow.Window.Focus();
                                                exists = true;
                                            }
                                        }
                                    }
                                }
                                // Runs on both paths. The window now holding drawing options is
                                // placed at the drag window's last position, which is where the
                                // mouse was released, and then receives focus.
                                thisInfo1.Window.Top = thisP.Top;
                                thisInfo1.Window.Left = thisP.Left;
                                thisInfo1.Window.Focus();
                                // Clearing thisD stops the docked and inside-window blocks below
                                // from also handling this release.
                                thisD = null;
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Format")
                            {
                                //temporary collection that holds the window triplets
                                List<MenuWindowInfo> windows = new List<MenuWindowInfo> { thisInfo1, thisInfo2, thisInfo3 };
                                // Same steps as the Drawing Options branch, with thisInfo2 as home
                                // slot, thisTv2, and Insert_FormatOptions / RemoveFormatOptions.
                                if (thisInfo2.Window == null || !thisInfo2.Window.IsLoaded)
                                {
                                    foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                    {
                                        MenuWindowInfo currentWindow = window;
                                        // A window losing format options is retyped from what
                                        // remains. Drawing options and controls gives Multiple,
                                        // drawing options alone gives DrawingOptionsOnly, and
                                        // controls alone gives ControlsOnly.
                                        if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem2 != null)
                                        {
                                            currentWindow.Window.RemoveFormatOptions();
                                            if (currentWindow.Window.thisItem != null && currentWindow.Window.thisItem3 != null)
                                            {
                                                currentWindow.Window.thisType = MenuWindow.MenuType.Multiple;
                                            }
                                            if (currentWindow.Window.thisItem != null && currentWindow.Window.thisItem3 == null)
                                            {
                                                currentWindow.Window.thisType = MenuWindow.MenuType.DrawingOptionsOnly;
                                            }
                                            if (currentWindow.Window.thisItem3 != null && currentWindow.Window.thisItem == null)
                                            {
                                                currentWindow.Window.thisType = MenuWindow.MenuType.ControlsOnly;
                                            }
                                        }
                                    }
                                    // As before, a fresh window normally has ActualWidth 0, so it
                                    // gets thisInfo2's stored size.
                                    thisInfo2.Window = new MenuWindow();
                                    if (thisInfo2.Window.ActualWidth != thisInfo2.MenuWindowWidth) { thisInfo2.Window.Resize(thisInfo2.MenuWindowWidth, thisInfo2.MenuWindowHeight); }
                                    // The format group is removed from both stations, so the
                                    // floating window is its only place.
                                    Remove_FormatOptionsRight();
                                    Remove_FormatOptionsLeft();
                                    CurrentMouseDownTarget = null;
                                    thisInfo2.Window.thisTv2 = thisTv2;
                                    thisInfo2.Window.Insert_FormatOptions();
                                    thisInfo2.Window.Show();
                                    thisInfo2.Window.Owner = this;
                                    thisInfo2.MenuWindowOffset = 0;
                                }
                                else
                                {
                                    if (thisInfo2.Window.thisType == MenuWindow.MenuType.Multiple)
                                    {
                                        // In this branch oth1 means drawing options were split off
                                        // and oth2 means controls were split off.
                                        bool oth1 = false, oth2 = false, exists = false;
                                        foreach (MenuWindowInfo window in windows)
                                        {
                                            MenuWindowInfo currentWindow = window;
                                            if (currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem2 != null)
                                            {
                                                if (currentWindow.Window.thisItem != null)
                                                {
                                                    oth1 = true;
                                                    currentWindow.Window.RemoveDrawingOptions();
                                                }
                                                if (currentWindow.Window.thisItem3 != null)
                                                {
                                                    oth2 = true;
                                                    currentWindow.Window.RemoveControlsOptions();
                                                }
                                                // Each window that held format options is reduced to
                                                // format only.
                                                currentWindow.Window.thisType = MenuWindow.MenuType.FormatOnly;
                                            }
                                        }

                                        foreach (MenuWindowInfo window in windows)
                                        {
                                            MenuWindowInfo currentWindow = window;
                                            // Example: a Multiple window holding all three groups
                                            // is dragged as Format. The first loop removes drawing
                                            // options and controls and marks it FormatOnly. This
                                            // loop then builds one window with both removed
                                            // groups, and the final test marks it Multiple.
                                            if ((currentWindow.Window == null || !currentWindow.Window.IsLoaded) && !exists)
                                            {
                                                currentWindow.Window = new MenuWindow();
                                                // The new window takes thisInfo2's stored
                                                // dimensions.
                                                if (currentWindow.Window.ActualWidth != thisInfo2.MenuWindowWidth) { currentWindow.Window.Resize(thisInfo2.MenuWindowWidth, thisInfo2.MenuWindowHeight); }
                                                if (oth1)
                                                {
                                                    currentWindow.Window.thisTv1 = thisTv1;
                                                    currentWindow.Window.Insert_DrawingOptions();
                                                    currentWindow.Window.thisType = MenuWindow.MenuType.DrawingOptionsOnly;
                                                }
                                                if (oth2)
                                                {
                                                    currentWindow.Window.thisTv3 = thisTv3;
                                                    currentWindow.Window.Insert_ControlsOptions();
                                                    currentWindow.Window.thisType = MenuWindow.MenuType.ControlsOnly;
                                                }
                                                if (oth1 && oth2) { currentWindow.Window.thisType = MenuWindow.MenuType.Multiple; }
                                                currentWindow.Window.Owner = this;
                                                currentWindow.Window.Show();
                                                currentWindow.Window.Left = thisInfo2.Window.Left;
                                                currentWindow.Window.Top = thisInfo2.Window.Top;
                                                currentWindow.Window.Focus();
                                                exists = true;
                                            }
                                        }
                                    }
                                }
                                // The format window is moved to the drop point and focused,
                                // whichever path ran.
                                thisInfo2.Window.Top = thisP.Top;
                                thisInfo2.Window.Left = thisP.Left;
                                thisInfo2.Window.Focus();
                                thisD = null;
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Controls")
                            {
                                // Controls uses thisInfo3 as home slot. The temporary list is
                                // declared inside each path because the two paths are separate
                                // scopes.
                                if (thisInfo3.Window == null || !thisInfo3.Window.IsLoaded) //Run if there are no menu windows that have the correct menu items
                                {
                                    //temporary collection that holds the window triplets
                                    List<MenuWindowInfo> windows = new List<MenuWindowInfo> { thisInfo1, thisInfo2, thisInfo3 };
                                    foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                    {
                                        MenuWindowInfo currentWindow = window;
                                        // Only loaded windows currently holding controls are
                                        // changed.
                                        if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem3 != null)
                                        {
                                            currentWindow.Window.RemoveControlsOptions();
                                            // Retyping after controls are removed: drawing options
                                            // and format gives Multiple, drawing options alone
                                            // gives DrawingOptionsOnly, and format alone gives
                                            // FormatOnly.
                                            if (currentWindow.Window.thisItem != null && currentWindow.Window.thisItem2 != null)
                                            {
                                                currentWindow.Window.thisType = MenuWindow.MenuType.Multiple;
                                            }
                                            if (currentWindow.Window.thisItem != null && currentWindow.Window.thisItem2 == null)
                                            {
                                                currentWindow.Window.thisType = MenuWindow.MenuType.DrawingOptionsOnly;
                                            }
                                            if (currentWindow.Window.thisItem2 != null && currentWindow.Window.thisItem == null)
                                            {
                                                currentWindow.Window.thisType = MenuWindow.MenuType.FormatOnly;
                                            }
                                        }
                                    }
                                    // A fresh window normally has ActualWidth 0, so it gets
                                    // thisInfo3's stored size before the controls group is
                                    // inserted.
                                    thisInfo3.Window = new MenuWindow();
                                    if (thisInfo3.Window.ActualWidth != thisInfo3.MenuWindowWidth) { thisInfo3.Window.Resize(thisInfo3.MenuWindowWidth, thisInfo3.MenuWindowHeight); }
                                    Remove_ControlsOptionsRight();
                                    Remove_ControlsOptionsLeft();
                                    CurrentMouseDownTarget = null;
                                    thisInfo3.Window.thisTv3 = thisTv3;
                                    thisInfo3.Window.Insert_ControlsOptions();
                                    thisInfo3.Window.Show();
                                    thisInfo3.Window.Owner = this;
                                    thisInfo3.MenuWindowOffset = 0;
                                }
                                else
                                {
                                    if (thisInfo3.Window.thisType == MenuWindow.MenuType.Multiple)
                                    {
                                        // In this branch oth1 means drawing options were split off
                                        // and oth2 means format was split off.
                                        bool oth1 = false, oth2 = false, exists = false;
                                        //temporary collection that holds the window triplets
                                        List<MenuWindowInfo> windows = new List<MenuWindowInfo> { thisInfo1, thisInfo2, thisInfo3 };
                                        foreach (MenuWindowInfo window in windows)
                                        {
                                            MenuWindowInfo currentWindow = window;
                                            if (currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem3 != null)
                                            {
                                                if (currentWindow.Window.thisItem != null)
                                                {
                                                    oth1 = true;
                                                    currentWindow.Window.RemoveDrawingOptions();
                                                }
                                                if (currentWindow.Window.thisItem2 != null)
                                                {
                                                    oth2 = true;
                                                    currentWindow.Window.RemoveFormatOptions();
                                                }
                                                // Each window that held controls is left with
                                                // controls only.
                                                currentWindow.Window.thisType = MenuWindow.MenuType.ControlsOnly;
                                            }
                                        }

                                        foreach (MenuWindowInfo window in windows)
                                        {
                                            MenuWindowInfo currentWindow = window;
                                            // The first free slot receives the split-off groups.
                                            // exists stops a second window from being created when
                                            // more than one slot is free.
                                            if ((currentWindow.Window == null || !currentWindow.Window.IsLoaded) && !exists)
                                            {
                                                currentWindow.Window = new MenuWindow();
                                                if (currentWindow.Window.ActualWidth != thisInfo3.MenuWindowWidth) { currentWindow.Window.Resize(thisInfo3.MenuWindowWidth, thisInfo3.MenuWindowHeight); }
                                                if (oth1)
                                                {
                                                    currentWindow.Window.thisTv1 = thisTv1;
                                                    currentWindow.Window.Insert_DrawingOptions();
                                                    currentWindow.Window.thisType = MenuWindow.MenuType.DrawingOptionsOnly;
                                                }
                                                if (oth2)
                                                {
                                                    currentWindow.Window.thisTv2 = thisTv2;
                                                    currentWindow.Window.Insert_FormatOptions();
                                                    currentWindow.Window.thisType = MenuWindow.MenuType.FormatOnly;
                                                }
                                                // A window that received both drawing options and
                                                // format is marked Multiple, replacing the
                                                // FormatOnly set just above.
                                                if (oth1 && oth2) { currentWindow.Window.thisType = MenuWindow.MenuType.Multiple; }
                                                currentWindow.Window.Owner = this;
                                                currentWindow.Window.Show();
                                                currentWindow.Window.Left = thisInfo3.Window.Left;
                                                currentWindow.Window.Top = thisInfo3.Window.Top;
                                                currentWindow.Window.Focus();
                                                exists = true;
                                            }
                                        }
                                    }
                                }
                                // The controls window is moved to the drop point and focused.
                                thisInfo3.Window.Top = thisP.Top;
                                thisInfo3.Window.Left = thisP.Left;
                                thisInfo3.Window.Focus();
                                thisD = null;
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Multiple")
                            {
                                //temporary collection that holds the window triplets
                                List<MenuWindowInfo> windows = new List<MenuWindowInfo> { thisInfo1, thisInfo2, thisInfo3 };
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // Each loaded Multiple window is moved to the drop point.
                                    // thisD is cleared only when at least one is found; with none,
                                    // the state stays NewWindow.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisType == MenuWindow.MenuType.Multiple)
                                    {
                                        currentWindow.Window.Top = thisP.Top;
                                        currentWindow.Window.Left = thisP.Left;
                                        currentWindow.Window.Focus();
                                        thisD = null;
                                    }
                                }
                            }
                        }
                        // Clears the drag window reference on this path. The assignment at the end
                        // of the outer block does the same for every state.
                        thisP = null;
                    }

                    ////////////////////////////////////////

                    if (thisD == MenuState.RightDocked) //Perform if we are hovering over the right docking station
                    {
                        // The right station accepts a single group only when its slot for that
                        // group is empty: thisItem for Drawing Options, thisItem2 for Format, and
                        // thisItem6 for Controls. These same three fields decide at the end
                        // whether the right station is hidden.
                        if (CurrentMouseDownTarget != null)
                        {
                            //temporary collection that holds the window triplets
                            List<MenuWindowInfo> windows = new List<MenuWindowInfo> { thisInfo1, thisInfo2, thisInfo3 };
                            Label lbl = (Label)CurrentMouseDownTarget;
                            if (Convert.ToString(lbl.Content) == "Drawing Options" && thisItem == null)
                            {
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // The group is removed from every loaded floating window that
                                    // holds it. A window left with none of the three groups is
                                    // closed.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem != null)
                                    {
                                        currentWindow.Window.RemoveDrawingOptions();
                                        if (currentWindow.Window.thisItem == null && currentWindow.Window.thisItem2 == null && currentWindow.Window.thisItem3 == null)
                                        {
                                            currentWindow.Window.Close();
                                        }
                                    }
                                }
                                // Inserting on the right and removing from the left keeps the
                                // group in one station only.
                                Insert_DrawingOptionsRight();
                                Remove_DrawingOptionsLeft();
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Format" && thisItem2 == null)
                            {
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // Same removal for format options. A window that loses its
                                    // last group is closed.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem2 != null)
                                    {
                                        currentWindow.Window.RemoveFormatOptions();
                                        if (currentWindow.Window.thisItem == null && currentWindow.Window.thisItem2 == null && currentWindow.Window.thisItem3 == null)
                                        {
                                            currentWindow.Window.Close();
                                        }
                                    }
                                }
                                // The format group moves to the right station and leaves the left
                                // one.
                                Insert_FormatOptionsRight();
                                Remove_FormatOptionsLeft();
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Controls" && thisItem6 == null)
                            {
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // Same removal for controls. Windows emptied by it are closed.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem3 != null)
                                    {
                                        currentWindow.Window.RemoveControlsOptions();
                                        if (currentWindow.Window.thisItem == null && currentWindow.Window.thisItem2 == null && currentWindow.Window.thisItem3 == null)
                                        {
                                            currentWindow.Window.Close();
                                        }
                                    }
                                }
                                // The controls group moves to the right station and leaves the
                                // left one.
                                Insert_ControlsOptionsRight();
                                Remove_ControlsOptionsLeft();
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Multiple")
                            {
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // Each loaded Multiple window is emptied group by group into
                                    // the right station, then closed.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisType == MenuWindow.MenuType.Multiple)
                                    {
                                        if (currentWindow.Window.thisItem != null)
                                        {
                                            currentWindow.Window.RemoveDrawingOptions();
                                            Insert_DrawingOptionsRight();
                                            Remove_DrawingOptionsLeft();
                                        }
                                        if (currentWindow.Window.thisItem2 != null)
                                        {
                                            currentWindow.Window.RemoveFormatOptions();
                                            Insert_FormatOptionsRight();
                                            Remove_FormatOptionsLeft();
                                        }
                                        if (currentWindow.Window.thisItem3 != null)
                                        {
                                            currentWindow.Window.RemoveControlsOptions();
                                            Insert_ControlsOptionsRight();
                                            Remove_ControlsOptionsLeft();
                                        }
                                        currentWindow.Window.Close();
                                        // thisType is cleared on the closed window object, which
                                        // the slot still references, so it no longer reads as
                                        // Multiple.
                                        currentWindow.Window.thisType = null;
                                    }
                                }
                            }
                            // A station used for the first time is shown with a fixed 240-pixel
                            // column. The same 240 is the fallback width in the resize step at the
                            // end.
                            if (thisSplitRight.Visibility == Visibility.Hidden)
                            {
                                thisSplitRight.Visibility = Visibility.Visible;
                                colDef2Main.Width = new GridLength(240, GridUnitType.Pixel);
                            }
                        }
                        // Both are cleared even when no label was dragged, so the release always
                        // ends the right-dock state.
                        CurrentMouseDownTarget = null;
                        thisD = null;
                    }

                    ////////////////////////////////////////

                    if (thisD == MenuState.LeftDocked) //Perform if we are hovering over the left docking station
                    {
                        if (CurrentMouseDownTarget != null)
                        {
                            //temporary collection that holds the window triplets
                            List<MenuWindowInfo> windows = new List<MenuWindowInfo> { thisInfo1, thisInfo2, thisInfo3 };
                            Label lbl = (Label)CurrentMouseDownTarget;
                            // The left station's slots are thisItem3, thisItem4 and thisItem5 for
                            // Drawing Options, Format and Controls. These are the fields tested at
                            // the end when deciding whether to hide the left station.
                            if (Convert.ToString(lbl.Content) == "Drawing Options" && thisItem3 == null)
                            {
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // Each loaded floating window holding drawing options gives it
                                    // up, and a window left with no group is closed.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem != null)
                                    {
                                        currentWindow.Window.RemoveDrawingOptions();
                                        if (currentWindow.Window.thisItem == null && currentWindow.Window.thisItem2 == null && currentWindow.Window.thisItem3 == null)
                                        {
                                            currentWindow.Window.Close();
                                        }
                                    }
                                }
                                // Mirror of the right-dock move: insert on the left, remove from
                                // the right.
                                Insert_DrawingOptionsLeft();
                                Remove_DrawingOptionsRight();
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Format" && thisItem4 == null)
                            {
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // Same removal for format options before it joins the left
                                    // station.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem2 != null)
                                    {
                                        currentWindow.Window.RemoveFormatOptions();
                                        if (currentWindow.Window.thisItem == null && currentWindow.Window.thisItem2 == null && currentWindow.Window.thisItem3 == null)
                                        {
                                            currentWindow.Window.Close();
                                        }
                                    }
                                }
                                // Format moves to the left station and leaves the right one.
                                Insert_FormatOptionsLeft();
                                Remove_FormatOptionsRight();
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Controls" && thisItem5 == null)
                            {
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // Same removal for controls before it joins the left station.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisItem3 != null)
                                    {
                                        currentWindow.Window.RemoveControlsOptions();
                                        if (currentWindow.Window.thisItem == null && currentWindow.Window.thisItem2 == null && currentWindow.Window.thisItem3 == null)
                                        {
                                            currentWindow.Window.Close();
                                        }
                                    }
                                }
                                // Controls moves to the left station and leaves the right one.
                                Insert_ControlsOptionsLeft();
                                Remove_ControlsOptionsRight();
                            }
                            // Runs whenever a label was dropped on the left station, whatever its
                            // text. If any of the three left slots is still empty, the left tab
                            // control switches to its first tab.
                            if (thisItem3 == null || thisItem4 == null || thisItem5 == null) { thisTabControl2.SelectedIndex = 0; }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Multiple")
                            {
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // Each loaded Multiple window is emptied into the left
                                    // station, then closed, and its type cleared as in the
                                    // right-dock version.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisType == MenuWindow.MenuType.Multiple)
                                    {
                                        if (currentWindow.Window.thisItem != null)
                                        {
                                            currentWindow.Window.RemoveDrawingOptions();
                                            Insert_DrawingOptionsLeft();
                                            Remove_DrawingOptionsRight();
                                        }
                                        if (currentWindow.Window.thisItem2 != null)
                                        {
                                            currentWindow.Window.RemoveFormatOptions();
                                            Insert_FormatOptionsLeft();
                                            Remove_FormatOptionsRight();
                                        }
                                        if (currentWindow.Window.thisItem3 != null)
                                        {
                                            currentWindow.Window.RemoveControlsOptions();
                                            Insert_ControlsOptionsLeft();
                                            Remove_ControlsOptionsRight();
                                        }
                                        currentWindow.Window.Close();
                                        currentWindow.Window.thisType = null;
                                    }
                                }
                            }
                            // A newly used left station is shown at 240 pixels, the same width the
                            // right station gets.
                            if (thisSplitLeft.Visibility == Visibility.Hidden)
                            {
                                thisSplitLeft.Visibility = Visibility.Visible;
                                colDef0Main.Width = new GridLength(240, GridUnitType.Pixel);
                            }
                        }
                        // Both are cleared even when no label was dragged, ending the left-dock
                        // state.
                        CurrentMouseDownTarget = null;
                        thisD = null;
                    }

                    if (thisD == MenuState.InsideWindow) //Perform if we are hovering over an opened menu window 
                    {
                        if (CurrentMouseDownTarget != null)
                        {
                            //temporary collection that holds the window triplets
                            List<MenuWindowInfo> windows = new List<MenuWindowInfo> { thisInfo1, thisInfo2, thisInfo3 };
                            Label lbl = (Label)CurrentMouseDownTarget;
                            // The drop is onto an open floating window. WindowNameTarget names the
                            // receiving window, and the dragged group joins it.
                            if (Convert.ToString(lbl.Content) == "Drawing Options")
                            {
                                string currentName = "";
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // The receiving window must be loaded and named
                                    // WindowNameTarget. It must not already hold drawing options
                                    // and must not be DrawingOptionsOnly.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisType != MenuWindow.MenuType.DrawingOptionsOnly && currentWindow.Window.thisItem == null && currentWindow.WindowName == WindowNameTarget)
                                    {
                                        // The group leaves both docking stations before joining
                                        // the floating window.
                                        Remove_DrawingOptionsLeft();
                                        Remove_DrawingOptionsRight();
                                        currentName = currentWindow.WindowName;
                                        foreach (MenuWindowInfo window2 in windows) //Run as long as there are more windows
                                        {
                                            MenuWindowInfo currentWindow2 = window2;
                                            // Every other loaded window holding drawing options
                                            // loses it, and one left with neither format nor
                                            // controls is closed. The test on currentName skips
                                            // this removal when the receiving window's name is
                                            // null or empty.
                                            if (currentWindow2 != null && currentWindow2.Window != null && currentWindow2.Window.IsLoaded && currentWindow2.Window.thisItem != null && currentWindow2.WindowName != currentName && !string.IsNullOrEmpty(currentName))
                                            {
                                                currentWindow2.Window.RemoveDrawingOptions();
                                                if (currentWindow2.Window.thisItem2 == null && currentWindow2.Window.thisItem3 == null) { currentWindow2.Window.Close(); }
                                            }
                                        }
                                        currentWindow.Window.thisTv1 = thisTv1;
                                        currentWindow.Window.Insert_DrawingOptions();
                                        // The receiving window is marked Multiple, whatever type
                                        // it had before.
                                        currentWindow.Window.thisType = MenuWindow.MenuType.Multiple;
                                    }
                                }
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Format")
                            {
                                string currentName = "";
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // Same rules as the Drawing Options drop, using thisItem2,
                                    // FormatOnly, thisTv2 and the format insert and remove
                                    // methods.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisType != MenuWindow.MenuType.FormatOnly && currentWindow.Window.thisItem2 == null && currentWindow.WindowName == WindowNameTarget)
                                    {
                                        Remove_FormatOptionsLeft();
                                        Remove_FormatOptionsRight();
                                        currentName = currentWindow.WindowName;
                                        foreach (MenuWindowInfo window2 in windows) //Run as long as there are more windows
                                        {
                                            MenuWindowInfo currentWindow2 = window2;
                                            // Other windows holding format options give it up. A
                                            // window left with neither drawing options nor
                                            // controls is closed.
                                            if (currentWindow2 != null && currentWindow2.Window != null && currentWindow2.Window.IsLoaded && currentWindow2.Window.thisItem2 != null && currentWindow2.WindowName != currentName && !string.IsNullOrEmpty(currentName))
                                            {
                                                currentWindow2.Window.RemoveFormatOptions();
                                                if (currentWindow2.Window.thisItem == null && currentWindow2.Window.thisItem3 == null) { currentWindow2.Window.Close(); }
                                            }
                                        }
                                        currentWindow.Window.thisTv2 = thisTv2;
                                        currentWindow.Window.Insert_FormatOptions();
                                        // The window receiving format options is marked Multiple.
                                        currentWindow.Window.thisType = MenuWindow.MenuType.Multiple;
                                    }
                                }
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Controls")
                            {
                                string currentName = "";
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    // Same rules again for Controls, using thisItem3, ControlsOnly
                                    // and thisTv3.
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisType != MenuWindow.MenuType.ControlsOnly && currentWindow.Window.thisItem3 == null && currentWindow.WindowName == WindowNameTarget)
                                    {
                                        Remove_ControlsOptionsLeft();
                                        Remove_ControlsOptionsRight();
                                        currentName = currentWindow.WindowName;
                                        foreach (MenuWindowInfo window2 in windows) //Run as long as there are more windows
                                        {
                                            MenuWindowInfo currentWindow2 = window2;
                                            // Other windows holding controls give it up. A window
                                            // left with neither drawing options nor format is
                                            // closed.
                                            if (currentWindow2 != null && currentWindow2.Window != null && currentWindow2.Window.IsLoaded && currentWindow2.Window.thisItem3 != null && currentWindow2.WindowName != currentName && !string.IsNullOrEmpty(currentName))
                                            {
                                                currentWindow2.Window.RemoveControlsOptions();
                                                if (currentWindow2.Window.thisItem == null && currentWindow2.Window.thisItem2 == null) { currentWindow2.Window.Close(); }
                                            }
                                        }
                                        currentWindow.Window.thisTv3 = thisTv3;
                                        currentWindow.Window.Insert_ControlsOptions();
                                        // The window receiving controls is marked Multiple.
                                        currentWindow.Window.thisType = MenuWindow.MenuType.Multiple;
                                    }
                                }
                            }

                            ////////////////////////////////////////

                            if (Convert.ToString(lbl.Content) == "Multiple")
                            {
                                // The loop keeps the last loaded Multiple window in slot order
                                // from thisInfo1 to thisInfo3. If two qualify, only the later one
                                // is used as the source.
                                MenuWindowInfo currentMultipleWindow = null;
                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded && currentWindow.Window.thisType == MenuWindow.MenuType.Multiple)
                                    {
                                        currentMultipleWindow = currentWindow;
                                    }
                                }
                                // The source window is closed before its groups are moved. Its
                                // thisItem, thisItem2 and thisItem3 fields are still read
                                // afterwards to decide which groups to transfer.
                                currentMultipleWindow.Window.Close();

                                foreach (MenuWindowInfo window in windows) //Run as long as there are more windows
                                {
                                    MenuWindowInfo currentWindow = window;
                                    if (currentWindow != null && currentWindow.Window != null && currentWindow.Window.IsLoaded)
                                    {
                                        // Only the window named WindowNameTarget receives the
                                        // groups. For each group present in the source, the group
                                        // is taken off both stations and the source window,
                                        // inserted into the receiver, and the receiver is marked
                                        // Multiple.
                                        if (currentWindow.WindowName == WindowNameTarget)
                                        {
                                            if (currentMultipleWindow.Window.thisItem != null)
                                            {
                                                Remove_DrawingOptionsLeft();
                                                Remove_DrawingOptionsRight();
                                                currentMultipleWindow.Window.RemoveDrawingOptions();
                                                currentWindow.Window.thisTv1 = thisTv1;
                                                currentWindow.Window.Insert_DrawingOptions();
                                                currentWindow.Window.thisType = MenuWindow.MenuType.Multiple;
                                            }
                                            if (currentMultipleWindow.Window.thisItem2 != null)
                                            {
                                                Remove_FormatOptionsLeft();
                                                Remove_FormatOptionsRight();
                                                currentMultipleWindow.Window.RemoveFormatOptions();
                                                currentWindow.Window.thisTv2 = thisTv2;
                                                currentWindow.Window.Insert_FormatOptions();
                                                currentWindow.Window.thisType = MenuWindow.MenuType.Multiple;
                                            }
                                            if (currentMultipleWindow.Window.thisItem3 != null)
                                            {
                                                Remove_ControlsOptionsLeft();
                                                Remove_ControlsOptionsRight();
                                                currentMultipleWindow.Window.RemoveControlsOptions();
                                                currentWindow.Window.thisTv3 = thisTv3;
                                                currentWindow.Window.Insert_ControlsOptions();
                                                currentWindow.Window.thisType = MenuWindow.MenuType.Multiple;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Cleared even when no label was dragged, ending the inside-window state.
                        CurrentMouseDownTarget = null;
                        thisD = null;
                    }
                    // Ends the drag on every path, including a state none of the blocks above
                    // handled.
                    thisP = null;
                }

                ////////////////////////////////////////

                if(thisItem == null && thisItem2 == null && thisItem6 == null)
                {
                    // Runs on every release, dragged or not. When the right station's three slots
                    // (thisItem, thisItem2, thisItem6) are all empty, it is hidden and its column
                    // collapsed to 0 pixels.
                    thisSplitRight.Visibility = Visibility.Hidden;
                    colDef2Main.Width = new GridLength(0, GridUnitType.Pixel);
                }
                if (thisItem3 == null && thisItem4 == null && thisItem5 == null)
                {
                    // When the left station's slots thisItem3, thisItem4 and thisItem5 are all
                    // empty, the left station is hidden and its column collapsed.
                    thisSplitLeft.Visibility = Visibility.Hidden;
                    colDef0Main.Width = new GridLength(0, GridUnitType.Pixel);
                }

                ////////////////////////////////////////

                //Fullsize
                if (ontarget0 == Visibility.Visible || ontarget6 == Visibility.Visible)
                {
                    // At least one station was open on entry and both are closed now, so the
                    // full-size call gets 0. Example: only the right station was open and its last
                    // group was dragged out, so MainWindow_FullSizeChange(0) runs.
                    if (thisSplitRight.Visibility == Visibility.Hidden && thisSplitLeft.Visibility == Visibility.Hidden) { MainWindow_FullSizeChange(0); }
                }

                ////////////////////////////////////////

                if (ontarget0 == Visibility.Hidden)
                {
                    // The right station was closed on entry and may have just been opened. If the
                    // left was open on entry, the call is made only while the left is still open.
                    if (thisSplitRight.Visibility == Visibility.Visible && ontarget6 != Visibility.Hidden)
                    {
                        // The argument is the negated right column width. ActualWidth is updated
                        // only after a WPF layout pass, so it can still be 0 right after the
                        // column was set to 240 above; 240 is used then. Example: ActualWidth 0
                        // gives -240, and 300 gives -300.
                        if (thisSplitLeft.Visibility != Visibility.Hidden) { MainWindow_SizeChangeCurrentWidth(-(colDef2Main.ActualWidth == 0 ? 240 : colDef2Main.ActualWidth)); }
                    }
                    // The right station opened while the left was already closed on entry, so the
                    // same negated width is passed without further checks.
                    if (thisSplitRight.Visibility == Visibility.Visible && ontarget6 == Visibility.Hidden)
                    {
                        MainWindow_SizeChangeCurrentWidth(-(colDef2Main.ActualWidth == 0 ? 240 : colDef2Main.ActualWidth));
                    }
                }

                ////////////////////////////////////////

                if (ontarget6 == Visibility.Hidden)
                {
                    // Mirror for the left station: it was closed on entry. If the right was open
                    // on entry, the call is made only while the right is still open.
                    if (thisSplitLeft.Visibility == Visibility.Visible && ontarget0 != Visibility.Hidden)
                    {
                        if (thisSplitRight.Visibility != Visibility.Hidden) { MainWindow_SizeChangeCurrentWidth(-(colDef0Main.ActualWidth == 0 ? 240 : colDef0Main.ActualWidth)); }
                    }
                    if (thisSplitLeft.Visibility == Visibility.Visible && ontarget0 == Visibility.Hidden)
                    {
                        // The left station opened while the right was closed on entry. The negated
                        // left column width is passed, with the same 240 fallback when ActualWidth
                        // is still 0.
                        MainWindow_SizeChangeCurrentWidth(-(colDef0Main.ActualWidth == 0 ? 240 : colDef0Main.ActualWidth));
                    }
                }

                ////////////////////////////////////////

                //Fullsize with right partially open to the left
                if (ontarget0 == Visibility.Visible && ontarget6 == Visibility.Visible)
                {
                    // Both stations were open on entry; now the right is closed and the left open.
                    // The left column's current width is passed; for example, a 240-pixel left
                    // column gives MainWindow_FullSizeChange(240).
                    if (thisSplitRight.Visibility == Visibility.Hidden && thisSplitLeft.Visibility == Visibility.Visible) { MainWindow_FullSizeChange(colDef0Main.ActualWidth); }
                }

                ////////////////////////////////////////

                //Fullsize with left partially open to the right
                if (ontarget0 == Visibility.Visible && ontarget6 == Visibility.Visible)
                {
                    // Both stations were open on entry; now the left is closed and the right open,
                    // so the right column's current width is passed.
                    if (thisSplitLeft.Visibility == Visibility.Hidden && thisSplitRight.Visibility == Visibility.Visible) { MainWindow_FullSizeChange(colDef2Main.ActualWidth); }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion //_3DVectorDrawer_Main_MouseUp
    }
}
