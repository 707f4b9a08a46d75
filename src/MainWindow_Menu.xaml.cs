/*
 * Builds a "Controls" tab for the main window's tab control: a clickable header label, a 30-pixel
 * title row, and below it a tree view of camera navigation buttons, distance and factor fields,
 * and a radial-movement checkbox. The tree view (thisTv3) and its "Camera Standard" item are built
 * only on the first call and kept in fields. Later calls reuse that same tree, first clearing
 * thisItem5's grid and asking each of up to three menu windows to remove their controls options.
 * Each arrow button subscribes separate press, release and mouse-leave handlers, and the text
 * boxes pass their key presses to their own PreviewKeyDown handlers.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Documents.Serialization;
using Microsoft.Win32;
using Vector_Functions_3D;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Creates a fresh tab on every call and appends it to thisTabControl; thisItem6 and
        /// thislblC are overwritten, and any tab added by an earlier call is not removed here.
        /// </summary>
        public void Insert_ControlsOptionsRight()
        {
            menu_controls.IsChecked = true;
            thisItem6 = new TabItem();
            thislblC = new Label();
            thislblC.Content = "Controls";
            thislblC.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            thislblC.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            thislblC.MouseDown += thislbl_MouseDown;
            // The -8 top margin pulls the header label upward within the tab header; clicks on it
            // go to thislbl_MouseDown.
            thislblC.Margin = new Thickness(0, -8, 0, 0);
            thisItem6.Header = thislblC;

            Grid thisGrid = new Grid();
            thisGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            thisGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            RowDefinition row = new RowDefinition();
            RowDefinition secondRow = new RowDefinition();
            // Only the first row gets a fixed 30-pixel height for the title; the second row keeps
            // the default star height and takes the remaining space for the tree.
            row.Height = new GridLength(30, GridUnitType.Pixel);
            thisGrid.RowDefinitions.Add(row);
            thisGrid.RowDefinitions.Add(secondRow);

            thisGrid.ShowGridLines = false;

            // The null test on thisTv3 is the only thing that decides whether the tree is built,
            // so the button panel below is created once per window and shared by every later call.
            if (thisTv3 == null)
            { // Before controls panel was added.
                // The tree is the TreeViewControl of a new RightMenuTree, and the end of this
                // method casts thisTv3.Parent back to RightMenuTree. The tree must therefore stay
                // a child of that RightMenuTree, or the cast fails.
                thisTv3 = new RightMenuTree().TreeViewControl;
                thisTv3.BorderThickness = new Thickness(0, 0, 0, 0);
                thisTv3.Background = System.Windows.SystemColors.MenuBarBrush;
                thisTv3.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisTv3.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;

                TreeViewItem thisItem7 = null;
                thisItem7 = new TreeViewItem();
                thisItem7.Header = "Camera Standard";
                thisItem7.Margin = new Thickness(3, 5, 5, 6);
                thisItem7.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisItem7.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;

                thisGrid7 = new Grid();
                // The width comes from startSplitRightWidth() once, when the tree is first built;
                // later calls take the else branch and do not recompute it.
                thisGrid7.Width = startSplitRightWidth();
                thisGrid7.Focusable = false;
                thisGrid7.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisGrid7.Margin = new Thickness(-7, 2, 2, 2);

                GroupBox thisBox51 = new GroupBox();
                thisBox51.Header = "Displacement X, Z";
                thisBox51.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisBox51.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisBox51.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                // Column 0 is star-sized and column 1 is 30 pixels wide. Row 0 is a 100-pixel pad
                // holding all four arrow buttons, and rows 1 to 3 are 25-pixel rows for the
                // displacement, radial checkbox and radial factor.
                Grid thisGrid8 = new Grid();
                thisGrid8.ShowGridLines = false;
                thisGrid8.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                thisGrid8.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                ColumnDefinition thisColumn51 = new ColumnDefinition();
                thisColumn51.Width = new GridLength(1, GridUnitType.Star);
                ColumnDefinition thisColumn52 = new ColumnDefinition();
                thisColumn52.Width = new GridLength(30, GridUnitType.Pixel);

                RowDefinition thisRow51 = new RowDefinition();
                thisRow51.Height = new GridLength(100, GridUnitType.Pixel);
                RowDefinition thisRow52 = new RowDefinition();
                thisRow52.Height = new GridLength(25, GridUnitType.Pixel);
                RowDefinition thisRow53 = new RowDefinition();
                thisRow53.Height = new GridLength(25, GridUnitType.Pixel);
                RowDefinition thisRow54 = new RowDefinition();
                thisRow54.Height = new GridLength(25, GridUnitType.Pixel);

                thisGrid8.RowDefinitions.Add(thisRow51);
                thisGrid8.RowDefinitions.Add(thisRow52);
                thisGrid8.RowDefinitions.Add(thisRow53);
                thisGrid8.RowDefinitions.Add(thisRow54);
                thisGrid8.ColumnDefinitions.Add(thisColumn51);
                thisGrid8.ColumnDefinitions.Add(thisColumn52);
                // The arrow buttons are pushed around with negative margins, and clipping keeps
                // any part that lands outside the grid from drawing over neighbouring boxes.
                thisGrid8.ClipToBounds = true;

                // All four arrows share row 0 across both columns and are centred by default, so
                // only their margins place them. With centring, a margin moves a button by half
                // its value: top -42 puts the up arrow's centre at 29 in the 100-pixel row and top
                // 58 puts the down arrow's at 79. The left and right arrows (top 8) sit at 54,
                // shifted 40 pixels left or right by their ±80 side margins.
                Button thisBtn51 = new Button();
                thisBtn51.Content = Char.ConvertFromUtf32(9650); // ▲, up triangle
                thisBtn51.Width = 36;
                thisBtn51.Height = 22;
                thisBtn51.Margin = new Thickness(0, -42, 0, 0);
                thisBtn51.PreviewMouseDown += new MouseButtonEventHandler(btnMoveUp_MouseDown);
                thisBtn51.PreviewMouseUp += new MouseButtonEventHandler(btnMoveUp_MouseUp);
                thisBtn51.MouseLeave += new MouseEventHandler(btnMoveUp_MouseLeave);
                thisGrid8.Children.Add(thisBtn51);
                Grid.SetRow(thisBtn51, 0);
                Grid.SetColumn(thisBtn51, 0);
                Grid.SetColumnSpan(thisBtn51, 2);

                Button thisBtn52 = new Button();
                thisBtn52.Content = Char.ConvertFromUtf32(9660); // ▼, down triangle, 25BC black down-pointing triangle dec. value 9660
                thisBtn52.Width = 36;
                thisBtn52.Height = 22;
                thisBtn52.Margin = new Thickness(0, 58, 0, 0);
                thisBtn52.PreviewMouseDown += new MouseButtonEventHandler(btnMoveDown_MouseDown);
                thisBtn52.PreviewMouseUp += new MouseButtonEventHandler(btnMoveDown_MouseUp);
                thisBtn52.MouseLeave += new MouseEventHandler(btnMoveDown_MouseLeave);
                thisGrid8.Children.Add(thisBtn52);
                Grid.SetRow(thisBtn52, 0);
                Grid.SetColumn(thisBtn52, 0);
                Grid.SetColumnSpan(thisBtn52, 2);

                Button thisBtn53 = new Button();
                thisBtn53.Content = Char.ConvertFromUtf32(9664); // ◀, left triangle
                thisBtn53.Width = 36;
                thisBtn53.Height = 22;
                thisBtn53.Margin = new Thickness(-80, 8, 0, 0);
                thisBtn53.PreviewMouseDown += new MouseButtonEventHandler(btnMoveLeft_MouseDown);
                thisBtn53.PreviewMouseUp += new MouseButtonEventHandler(btnMoveLeft_MouseUp);
                thisBtn53.MouseLeave += new MouseEventHandler(btnMoveLeft_MouseLeave);
                thisGrid8.Children.Add(thisBtn53);
                Grid.SetRow(thisBtn53, 0);
                Grid.SetColumn(thisBtn53, 0);
                Grid.SetColumnSpan(thisBtn53, 2);

                Button thisBtn54 = new Button();
                thisBtn54.Content = Char.ConvertFromUtf32(9654); // ▶, right triangle
                thisBtn54.Width = 36;
                thisBtn54.Height = 22;
                thisBtn54.Margin = new Thickness(80, 8, 0, 0);
                thisBtn54.PreviewMouseDown += new MouseButtonEventHandler(btnMoveRight_MouseDown);
                thisBtn54.PreviewMouseUp += new MouseButtonEventHandler(btnMoveRight_MouseUp);
                thisBtn54.MouseLeave += new MouseEventHandler(btnMoveRight_MouseLeave);
                thisGrid8.Children.Add(thisBtn54);
                Grid.SetRow(thisBtn54, 0);
                Grid.SetColumn(thisBtn54, 0);
                Grid.SetColumnSpan(thisBtn54, 2);

                Label thisLabel71 = new Label();
                thisLabel71.Content = "Displacement:";
                Grid.SetRow(thisLabel71, 1);
                Grid.SetColumn(thisLabel71, 0);
                thisGrid8.Children.Add(thisLabel71);

                // The grid has only columns 0 and 1, and WPF clamps a larger column index to the
                // last one. This box therefore sits in the 30-pixel column, and so does the radial
                // factor box further down.
                TextBox thisTBox71 = new TextBox();
                thisTBox71.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisTBox71.Height = 22;
                // Starts with the text "3"; the text box itself does nothing with it, and key
                // presses go to txtMoveDistance_PreviewKeyDown.
                thisTBox71.Text = (3).ToString();
                thisTBox71.PreviewKeyDown += new KeyEventHandler(txtMoveDistance_PreviewKeyDown);
                Grid.SetRow(thisTBox71, 1);
                Grid.SetColumn(thisTBox71, 2);
                thisGrid8.Children.Add(thisTBox71);

                Label thisLabel72 = new Label();
                thisLabel72.Content = "Radial Mvmt:";
                Grid.SetRow(thisLabel72, 2);
                Grid.SetColumn(thisLabel72, 0);
                thisGrid8.Children.Add(thisLabel72);

                // The checkbox reports both directions of change, so the radial mode is switched
                // on through checkLR_Checked and off through checkLR_Unchecked.
                CheckBox thischeckB71 = new CheckBox();
                thischeckB71.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                thischeckB71.Height = 22;
                thischeckB71.Margin = new Thickness(0, 5, 0, 0);
                thischeckB71.Checked += new RoutedEventHandler(checkLR_Checked);
                thischeckB71.Unchecked += new RoutedEventHandler(checkLR_Unchecked);
                Grid.SetRow(thischeckB71, 2);
                Grid.SetColumn(thischeckB71, 1);
                thisGrid8.Children.Add(thischeckB71);

                Label thisLabel73 = new Label();
                thisLabel73.Content = "Radial Factor:";
                Grid.SetRow(thisLabel73, 3);
                Grid.SetColumn(thisLabel73, 0);
                thisGrid8.Children.Add(thisLabel73);

                TextBox thisTBox72 = new TextBox();
                thisTBox72.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisTBox72.Height = 22;
                // Starts with the text "20"; key presses are handled by
                // RadialFactor_PreviewKeyDown.
                thisTBox72.Text = (20).ToString();
                thisTBox72.PreviewKeyDown += new KeyEventHandler(RadialFactor_PreviewKeyDown);
                Grid.SetRow(thisTBox72, 3);
                Grid.SetColumn(thisTBox72, 2);
                thisGrid8.Children.Add(thisTBox72);

                thisBox51.Content = thisGrid8;

                GroupBox thisBox61 = new GroupBox();
                thisBox61.Header = "Look Y";
                thisBox61.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisBox61.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisBox61.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                // This grid has one fixed 150-pixel column and no row definitions, so both buttons
                // share the single cell and are separated only by their top margins.
                Grid thisGrid9 = new Grid();
                thisGrid9.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                thisGrid9.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                ColumnDefinition thisColumn61 = new ColumnDefinition();
                thisColumn61.Width = new GridLength(150, GridUnitType.Pixel);

                thisGrid9.ColumnDefinitions.Add(thisColumn61);

                // Unlike the displacement grid, grid lines are turned on here and in the
                // Displacement Y grid.
                thisGrid9.ShowGridLines = true;
                thisGrid9.ClipToBounds = true;
                Button thisBtn61 = new Button();
                thisBtn61.Content = Char.ConvertFromUtf32(9650); // ▲, up triangle
                thisBtn61.Width = 36;
                thisBtn61.Height = 22;
                // With both buttons centred in one cell, top margins of -30 and 70 separate them
                // vertically, the same way as the arrow pad above.
                thisBtn61.Margin = new Thickness(0, -30, 0, 0);
                thisBtn61.PreviewMouseDown += new MouseButtonEventHandler(btnLookUp_MouseDown);
                thisBtn61.PreviewMouseUp += new MouseButtonEventHandler(btnLookUp_MouseUp);
                thisBtn61.MouseLeave += new MouseEventHandler(btnLookUp_MouseLeave);
                thisGrid9.Children.Add(thisBtn61);

                Button thisBtn62 = new Button();
                thisBtn62.Content = Char.ConvertFromUtf32(9660); // ▼, down triangle
                thisBtn62.Width = 36;
                thisBtn62.Height = 22;
                thisBtn62.Margin = new Thickness(0, 70, 0, 0);
                thisBtn62.PreviewMouseDown += new MouseButtonEventHandler(btnLookDown_MouseDown);
                thisBtn62.PreviewMouseUp += new MouseButtonEventHandler(btnLookDown_MouseUp);
                thisBtn62.MouseLeave += new MouseEventHandler(btnLookDown_MouseLeave);
                thisGrid9.Children.Add(thisBtn62);

                thisBox61.Content = thisGrid9;
                // Displacement Y repeats the Look Y layout exactly, with the same sizes and
                // margins, but wires the btnYUp and btnYDown handlers instead.
                GroupBox thisBox71 = new GroupBox();
                thisBox71.Header = "Displacement Y";
                thisBox71.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisBox71.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch;
                thisBox71.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                Grid thisGrid10 = new Grid();
                thisGrid10.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                thisGrid10.VerticalAlignment = System.Windows.VerticalAlignment.Top;

                ColumnDefinition thisColumn71 = new ColumnDefinition();
                thisColumn71.Width = new GridLength(150, GridUnitType.Pixel);

                thisGrid10.ColumnDefinitions.Add(thisColumn71);

                thisGrid10.ShowGridLines = true;
                thisGrid10.ClipToBounds = true;
                Button thisBtn72 = new Button();
                thisBtn72.Content = Char.ConvertFromUtf32(9650); // ▲, up triangle
                thisBtn72.Width = 36;
                thisBtn72.Height = 22;
                thisBtn72.Margin = new Thickness(0, -30, 0, 0);
                thisBtn72.PreviewMouseDown += new MouseButtonEventHandler(btnYUp_MouseDown);
                thisBtn72.PreviewMouseUp += new MouseButtonEventHandler(btnYUp_MouseUp);
                thisBtn72.MouseLeave += new MouseEventHandler(btnYUp_MouseLeave);
                thisGrid10.Children.Add(thisBtn72);

                Button thisBtn73 = new Button();
                thisBtn73.Content = Char.ConvertFromUtf32(9660); // ▼, down triangle
                thisBtn73.Width = 36;
                thisBtn73.Height = 22;
                thisBtn73.Margin = new Thickness(0, 70, 0, 0);
                thisBtn73.PreviewMouseDown += new MouseButtonEventHandler(btnYDown_MouseDown);
                thisBtn73.PreviewMouseUp += new MouseButtonEventHandler(btnYDown_MouseUp);
                thisBtn73.MouseLeave += new MouseEventHandler(btnYDown_MouseLeave);
                thisGrid10.Children.Add(thisBtn73);

                thisBox71.Content = thisGrid10;

                // All three group boxes share thisGrid7's single cell and are top-aligned, so
                // their top margins stack them. Box 51 spans 0 to 200, box 61 spans 213 to 343 and
                // box 71 spans 352 to 482. Changing a height without shifting the following
                // margins makes the boxes overlap.
                thisGrid7.Children.Add(thisBox71);
                thisBox71.Margin = new Thickness(0, 352, 0, 0);
                thisBox71.Height = 130;

                thisGrid7.Children.Add(thisBox61);
                thisBox61.Margin = new Thickness(0, 213, 0, 0);
                thisBox61.Height = 130;

                thisGrid7.Children.Add(thisBox51);
                thisBox51.Margin = new Thickness(0, 0, 0, 0);
                thisBox51.Height = 200;

                // thisGrid7 is the only content of the "Camera Standard" item, and that item is
                // the only one added to the tree here.
                thisItem7.Items.Add(thisGrid7);
                thisTv3.Items.Add(thisItem7);
            }
            else {
                // After the controls panel was added:
                if (thisItem5 != null)
                {
                    // Reached only when the tree already exists. The cast assumes thisItem5's
                    // content is a Grid and throws if it is some other element. A WPF element can
                    // belong to only one panel at a time, so the shared RightMenuTree host must be
                    // released by its previous container before it is added to the new grid at the
                    // end. Clearing this grid and the RemoveControlsOptions calls below are the
                    // steps taken before that add.
                    Grid curGrid = (Grid)thisItem5.Content;
                    curGrid.Children.Clear();
                }
                // Up to three window slots are checked, and null entries or entries whose Window
                // is null are skipped. Each remaining window is asked to remove its controls
                // options.
                List<MenuWindowInfo> Windows = new List<MenuWindowInfo> { thisInfo1, thisInfo2, thisInfo3 };
                foreach (MenuWindowInfo w in Windows)
                {
                    if ((w != null) && (w.Window != null))
                    {
                        w.Window.RemoveControlsOptions();
                    }
                }
            }
            // The title always goes in the 30-pixel row 0, whichever branch ran above.
            Grid thisTitle = GenerateSubTitle("Navigation Controls", "ControlFunctions", 1);
            thisGrid.Children.Add(thisTitle);
            Grid.SetRow(thisTitle, 0);
            // Grid.Row is an attached property, so setting it before the element is added still
            // takes effect. The tree host is the RightMenuTree that owns thisTv3, placed in the
            // star-sized row 1.
            Grid.SetRow((RightMenuTree)thisTv3.Parent, 1);
            thisGrid.Children.Add((RightMenuTree)thisTv3.Parent);
            thisItem6.Content = thisGrid;
            // The tab is appended at the end of the tab control's item list.
            thisTabControl.Items.Add(thisItem6);
        }
    }
}
