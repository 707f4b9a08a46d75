/*
 * Builds the "Format" tab of the right-hand menu and adds it to thisTabControl. The tab's body is
 * a two-row grid: a subtitle on top and, below it, a shared TreeView with four branches: units of
 * measurement, coordinate color, geometric count colors, and data export buttons. The tree and all
 * of its controls are created only on the first call and kept in thisTv2 and the thisGrid fields.
 * Later calls reuse that tree after clearing thisItem4's grid and calling RemoveFormatOptions on
 * each menu window, because the tree's host can only have one parent. Every call still creates a
 * new TabItem and header label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Xml.Serialization;

namespace _3dVectorDrawer {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window {

        // INSERT FORMAT OPTIONS RIGHT MENU TAB
        public void Insert_FormatOptionsRight() {
            // The format menu entry is checked first. The TabItem and its header label are then
            // created fresh on every call, replacing whatever thisItem2 and thislblF held before.
            menu_format.IsChecked = true;

            thisItem2 = new TabItem();
            thislblF = new Label();
            thislblF.Content = "Format";
            thislblF.HorizontalAlignment = HorizontalAlignment.Stretch;
            thislblF.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            // The header label stretches to fill the tab header, so a click anywhere on the header
            // reaches thislbl_MouseDown.
            thislblF.MouseDown += thislbl_MouseDown;
            // The negative top margin lifts the label 8 units inside the tab header.
            thislblF.Margin = new Thickness(0, -8, 0, 0);

            thisItem2.Header = thislblF;
            Grid tGrid = new Grid();
            tGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
            tGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            // The outer grid has two rows. Row 0 is fixed at 30 pixels for the subtitle added at
            // the end. Row 1 keeps the default star height for the tree host.
            var R0 = new RowDefinition();
            R0.Height = new GridLength(30, GridUnitType.Pixel);
            var R1 = new RowDefinition();
            tGrid.RowDefinitions.Add(R0);
            tGrid.RowDefinitions.Add(R1);

            tGrid.ShowGridLines = false;
            // TREEVIEW and SubTitle           
            if (thisTv2 == null) {
                // Everything from here to the end of this branch runs only while thisTv2 is null.
                // Later calls therefore reuse the same controls with their current selections and
                // event subscriptions instead of building new ones, and subscribing again here
                // would not happen on reuse.
                thisTv2 = new RightMenuTree().TreeViewControl; 
                thisTv2.BorderThickness = new Thickness(0, 0, 0, 0);
                thisTv2.Background = System.Windows.SystemColors.MenuBarBrush;
                thisTv2.HorizontalAlignment = HorizontalAlignment.Stretch;
                thisTv2.HorizontalContentAlignment = HorizontalAlignment.Stretch;

                // MeasurementTypes TreeView child
                TreeViewItem treeTitle = null;
                treeTitle = new TreeViewItem();
                treeTitle.Header = "Units of Measurement";
                treeTitle.Margin = new Thickness(3, 5, 5, 6);
                treeTitle.HorizontalAlignment = HorizontalAlignment.Stretch;
                treeTitle.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                // Generate a Grid in which to hold the following Controls:
                thisGrid4 = new Grid();
                // Each of the four panel grids takes its width from startSplitRightWidth() once,
                // at build time; nothing in this method resizes them on later calls.
                thisGrid4.Width = startSplitRightWidth();
                thisGrid4.Focusable = false;
                thisGrid4.HorizontalAlignment = HorizontalAlignment.Stretch;
                thisGrid4.Margin = new Thickness(-7, 2, 2, 2);
                // Fit a GroupBox around all TreeViewItem controls
                GroupBox groupMeasType = new GroupBox();
                groupMeasType.Header = "Measurement Type";
                groupMeasType.HorizontalAlignment = HorizontalAlignment.Stretch;
                groupMeasType.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                groupMeasType.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                Grid gridM = new Grid();
                gridM.HorizontalAlignment = HorizontalAlignment.Stretch;
                gridM.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                var c0 = new ColumnDefinition();
                var c1 = new ColumnDefinition();
                // Column 0 is a fixed 66 pixels for captions and column 1 takes the remaining
                // width. Every option grid below repeats this layout, so captions and controls
                // line up across the panels.
                c0.Width = new GridLength(66, GridUnitType.Pixel);
                c1.Width = new GridLength(1, GridUnitType.Star);
                gridM.ColumnDefinitions.Add(c0);
                gridM.ColumnDefinitions.Add(c1);
                gridM.ShowGridLines = false;
                // These three rows keep the default star height, so they split equally whatever
                // space the 105-high GroupBox leaves after its header and border.
                var r0 = new RowDefinition(); var r1 = new RowDefinition(); var r2 = new RowDefinition();
                gridM.RowDefinitions.Add(r0);
                gridM.RowDefinitions.Add(r1);
                gridM.RowDefinitions.Add(r2);
                Label lbl = new Label();
                lbl.Content = "Measure:";
                Grid.SetRow(lbl, 0);
                Grid.SetColumn(lbl, 0);
                gridM.Children.Add(lbl);
                ComboBox measureComboBox = new ComboBox();
                measureComboBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                measureComboBox.Height = 22;
                measureComboBox.Background = System.Windows.Media.Brushes.LightBlue;
                // The handler is attached before any item is added. Selections made during
                // construction, including the SelectedIndex assignment below, therefore already
                // reach MeasureType_SelectionChanged, before the number box and color picker of
                // this panel exist.
                measureComboBox.SelectionChanged += MeasureType_SelectionChanged;              
                ComboBoxItem item = new ComboBoxItem();
                item.Content = "mm";
                // mm is marked selected as it is added, but the SelectedIndex assignment after the
                // list replaces that choice.
                item.IsSelected = true;
                measureComboBox.Items.Add(item);
                item = new ComboBoxItem();
                item.Content = "cm";
                measureComboBox.Items.Add(item);
                item = new ComboBoxItem();
                item.Content = "in";
                measureComboBox.Items.Add(item);
                item = new ComboBoxItem();
                item.Content = "m";
                measureComboBox.Items.Add(item);
                item = new ComboBoxItem();
                item.Content = "ft";
                measureComboBox.Items.Add(item);
                item = new ComboBoxItem();
                item.Content = "km";
                measureComboBox.Items.Add(item);
                item = new ComboBoxItem();
                item.Content = "mi";
                measureComboBox.Items.Add(item);


                // Items are indexed in insertion order: 0 mm, 1 cm, 2 in, 3 m, 4 ft, 5 km, 6 mi.
                // Index 1 therefore makes cm the starting unit. Inserting or reordering items
                // changes which unit this index selects.
                measureComboBox.SelectedIndex = 1;
                Grid.SetRow(measureComboBox, 0);
                Grid.SetColumn(measureComboBox, 1);
                gridM.Children.Add(measureComboBox);


                Label lblA = new Label();
                lblA.Content = "Number:";
                Grid.SetRow(lblA, 1);
                Grid.SetColumn(lblA, 0);
                gridM.Children.Add(lblA);

                TextBox txtMeasNumber = new TextBox();
                txtMeasNumber.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                txtMeasNumber.Height = 22;
                // The number box starts at "1".
                txtMeasNumber.Text = 1.ToString();
               // txtMeasNum_PreviewKeyDown sees each key in the tunnelling phase, before the
               // TextBox itself handles the key.
               txtMeasNumber.PreviewKeyDown += txtMeasNum_PreviewKeyDown;
                Grid.SetRow(txtMeasNumber, 1);
                Grid.SetColumn(txtMeasNumber, 1);
                gridM.Children.Add(txtMeasNumber);

                Label lblAA = new Label();
                lblAA.Content = "Color:";
                Grid.SetRow(lblAA, 2);
                Grid.SetColumn(lblAA, 0);
                gridM.Children.Add(lblAA);

                pickMeasColor = new UserControls.ColorPicker3DVD();
                // Each color picker starts on black, and its change handler is attached only after
                // selectBlackColor. Any change that call makes is therefore finished before the
                // handler is listening. All five pickers in this method follow the same order.
                pickMeasColor.selectBlackColor();
                pickMeasColor.xColorPicker.SelectedColorChanged += xColorMeas_SelectedColorChanged; 
                Grid.SetRow(pickMeasColor, 2);
                Grid.SetColumn(pickMeasColor, 1);
                gridM.Children.Add(pickMeasColor);

          

                groupMeasType.Content = gridM;
                groupMeasType.Margin = new Thickness(0, 0, 0, 0);
                // The three equal rows divide this fixed 105 height, so adding a row to gridM
                // needs this height raised as well.
                groupMeasType.Height = 105;
                thisGrid4.Children.Add(groupMeasType);

               // Each branch holds its grid as the single child item of a TreeViewItem, so
               // expanding the branch header reveals the grid.
               treeTitle.Items.Add(thisGrid4);
                thisTv2.Items.Add(treeTitle);


                // Coordinates TreeViewItem child
                TreeViewItem treeCoords = null;
                treeCoords = new TreeViewItem();
                treeCoords.Header = "Coordinates";
                treeCoords.Margin = new Thickness(3, 5, 5, 6);
                treeCoords.HorizontalAlignment = HorizontalAlignment.Stretch;
                treeCoords.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                // Generate a Grid in which to hold the following Controls:
                thisGrid9 = new Grid();
                thisGrid9.Width = startSplitRightWidth();
                thisGrid9.Focusable = false;
                thisGrid9.HorizontalAlignment = HorizontalAlignment.Stretch;
                thisGrid9.Margin = new Thickness(-7, 2, 2, 2);
                // Fit a GroupBox around all TreeViewItem controls
                GroupBox groupCoorType = new GroupBox();
                // The Coordinates branch has one row with a single color picker, inside a GroupBox
                // 53 high. That height is used by every one-row panel below.
                groupCoorType.Header = "Display Color";
                groupCoorType.HorizontalAlignment = HorizontalAlignment.Stretch;
                groupCoorType.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                groupCoorType.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                Grid gridC = new Grid();
                gridC.HorizontalAlignment = HorizontalAlignment.Stretch;
                gridC.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                var gc0 = new ColumnDefinition();
                var gc1 = new ColumnDefinition();
                gc0.Width = new GridLength(66, GridUnitType.Pixel);
                gc1.Width = new GridLength(1, GridUnitType.Star);
                gridC.ColumnDefinitions.Add(gc0);
                gridC.ColumnDefinitions.Add(gc1);
                gridC.ShowGridLines = false;
                var gr0 = new RowDefinition(); 
                gridC.RowDefinitions.Add(gr0);

                Label lblG = new Label();
                lblG.Content = "Color:";
                Grid.SetRow(lblG, 0);
                Grid.SetColumn(lblG, 0);
                gridC.Children.Add(lblG);
                pickCoorColor = new UserControls.ColorPicker3DVD();
                pickCoorColor.selectBlackColor();
                // Coordinate color changes go to xColorCoor_SelectedColorChanged, separate from
                // the measurement color handler above.
                pickCoorColor.xColorPicker.SelectedColorChanged += xColorCoor_SelectedColorChanged; 
                Grid.SetRow(pickCoorColor, 0);
                Grid.SetColumn(pickCoorColor, 1);
                gridC.Children.Add(pickCoorColor);

                groupCoorType.Content = gridC;
                groupCoorType.Margin = new Thickness(0, 0, 0, 0);
                groupCoorType.Height = 53;
                thisGrid9.Children.Add(groupCoorType);

                treeCoords.Items.Add(thisGrid9);
                thisTv2.Items.Add(treeCoords);


                //Face Count Display TreeViewItem child
                TreeViewItem treeFaceCount = null;
                treeFaceCount = new TreeViewItem();
                treeFaceCount.Header = "Geometric Counts";
                treeFaceCount.Margin = new Thickness(3, 5, 5, 6);
                treeFaceCount.HorizontalAlignment = HorizontalAlignment.Stretch;
                treeFaceCount.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                // Generate a Grid in which to hold the following Controls:
                thisGrid5 = new Grid();
                // The Geometric Counts grid defines no rows or columns, so its three GroupBoxes
                // share one cell and are stacked only by their top margins with top alignment.
                thisGrid5.Width = startSplitRightWidth();
                thisGrid5.Focusable = false;
                thisGrid5.HorizontalAlignment = HorizontalAlignment.Stretch;
                thisGrid5.Margin = new Thickness(-7, 2, 2, 2);

                GroupBox groupFaceCountType = new GroupBox();
                groupFaceCountType.Header = "Face Count Display";
                groupFaceCountType.HorizontalAlignment = HorizontalAlignment.Stretch;
                groupFaceCountType.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                groupFaceCountType.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                Grid gridFC = new Grid();
                gridFC.HorizontalAlignment = HorizontalAlignment.Stretch;
                gridFC.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                var fc0 = new ColumnDefinition();
                var fc1 = new ColumnDefinition();
                fc0.Width = new GridLength(66, GridUnitType.Pixel);
                fc1.Width = new GridLength(1, GridUnitType.Star);
                gridFC.ColumnDefinitions.Add(fc0);
                gridFC.ColumnDefinitions.Add(fc1);
                gridFC.ShowGridLines = false;
                var frFC0 = new RowDefinition();
                gridFC.RowDefinitions.Add(frFC0);

                Label lblFC = new Label();
                lblFC.Content = "Color:";
                Grid.SetRow(lblFC, 0);
                Grid.SetColumn(lblFC, 0);
                gridFC.Children.Add(lblFC);
                pickFaceCountColor = new UserControls.ColorPicker3DVD();
                pickFaceCountColor.selectBlackColor();
                // Face, line and light count colors each have their own handler, so each count
                // display can be colored independently.
                pickFaceCountColor.xColorPicker.SelectedColorChanged += xColorFaceCount_SelectedColorChanged;
                Grid.SetRow(pickFaceCountColor, 0);
                Grid.SetColumn(pickFaceCountColor, 1);
                gridFC.Children.Add(pickFaceCountColor);

                groupFaceCountType.Content = gridFC;
                groupFaceCountType.Margin = new Thickness(0, 0, 0, 0);
                // With top margin 0 and height 53, this box spans 0 to 53. The line box starts at
                // 63 and the light box at 127, leaving gaps of 10 and 11.
                groupFaceCountType.Height = 53;
                thisGrid5.Children.Add(groupFaceCountType);


                GroupBox groupLineCountType = new GroupBox();
                groupLineCountType.Header = "Line Count Display";
                
                groupLineCountType.HorizontalAlignment = HorizontalAlignment.Stretch;
                groupLineCountType.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                groupLineCountType.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                Grid gridLC = new Grid();
                gridLC.HorizontalAlignment = HorizontalAlignment.Stretch;
                gridLC.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                var Lc0 = new ColumnDefinition();
                var Lc1 = new ColumnDefinition();
                Lc0.Width = new GridLength(66, GridUnitType.Pixel);
                Lc1.Width = new GridLength(1, GridUnitType.Star);
                gridLC.ColumnDefinitions.Add(Lc0);
                gridLC.ColumnDefinitions.Add(Lc1);
                gridLC.ShowGridLines = false;
                var frLC0 = new RowDefinition();
                gridLC.RowDefinitions.Add(frLC0);

                Label lblLC = new Label();
                lblLC.Content = "Color:";
                Grid.SetRow(lblLC, 0);
                Grid.SetColumn(lblLC, 0);
                gridLC.Children.Add(lblLC);
                pickLineCountColor = new UserControls.ColorPicker3DVD();
                pickLineCountColor.selectBlackColor();
                pickLineCountColor.xColorPicker.SelectedColorChanged += xColorLineCount_SelectedColorChanged;
                Grid.SetRow(pickLineCountColor, 0);
                Grid.SetColumn(pickLineCountColor, 1);
                gridLC.Children.Add(pickLineCountColor);

                groupLineCountType.Content = gridLC;
                // Margin 63 places this box at 63 to 116 within the shared cell. If a box above
                // grows, this margin and the later ones must move by the same amount, or the boxes
                // overlap.
                groupLineCountType.Margin = new Thickness(0, 63, 0, 0);
                groupLineCountType.Height = 53;
                thisGrid5.Children.Add(groupLineCountType);

                GroupBox groupLightCountType = new GroupBox();
                groupLightCountType.Header = "Light Count Display";
                groupLightCountType.HorizontalAlignment = HorizontalAlignment.Stretch;
                groupLightCountType.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                groupLightCountType.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                Grid gridLiC = new Grid();
                gridLiC.HorizontalAlignment = HorizontalAlignment.Stretch;
                gridLiC.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                var Lic0 = new ColumnDefinition();
                var Lic1 = new ColumnDefinition();
                Lic0.Width = new GridLength(66, GridUnitType.Pixel);
                Lic1.Width = new GridLength(1, GridUnitType.Star);
                gridLiC.ColumnDefinitions.Add(Lic0);
                gridLiC.ColumnDefinitions.Add(Lic1);
                gridLiC.ShowGridLines = false;
                var frLiC0 = new RowDefinition();
                gridLiC.RowDefinitions.Add(frLiC0);

                Label lblLiC = new Label();
                lblLiC.Content = "Color:";
                Grid.SetRow(lblLiC, 0);
                Grid.SetColumn(lblLiC, 0);
                gridLiC.Children.Add(lblLiC);
                pickLightCountColor = new UserControls.ColorPicker3DVD();
                pickLightCountColor.selectBlackColor();
                pickLightCountColor.xColorPicker.SelectedColorChanged += xColorLightCount_SelectedColorChanged;
                Grid.SetRow(pickLightCountColor, 0);
                Grid.SetColumn(pickLightCountColor, 1);
                gridLiC.Children.Add(pickLightCountColor);

                groupLightCountType.Content = gridLiC;
                // This box spans 127 to 180 and is the lowest of the three, so the expanded branch
                // is about 180 units tall plus the grid's own margin.
                groupLightCountType.Margin = new Thickness(0, 127, 0, 0);
                groupLightCountType.Height = 53;
                thisGrid5.Children.Add(groupLightCountType);

              // The counts grid becomes the only item of the Geometric Counts branch, like the
              // other branches.
              treeFaceCount.Items.Add(thisGrid5);
                thisTv2.Items.Add(treeFaceCount);


                //Export TreeViewItem child
                TreeViewItem treeExport = null;
                treeExport = new TreeViewItem();
                treeExport.Header = "Data Exports";
                treeExport.Margin = new Thickness(3, 5, 5, 6);
                treeExport.HorizontalAlignment = HorizontalAlignment.Stretch;
                treeExport.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                // Generate a Grid in which to hold the following Controls:
                thisGrid6 = new Grid();
                // The Data Exports grid works like the counts grid: four GroupBoxes in one cell,
                // stacked by top margins 0, 60, 120 and 180.
                thisGrid6.Width = startSplitRightWidth();
                thisGrid6.Focusable = false;
                thisGrid6.HorizontalAlignment = HorizontalAlignment.Stretch;
                thisGrid6.Margin = new Thickness(-7, 2, 2, 2);
                
                // CSV
                GroupBox groupCSVExpType = new GroupBox();
                groupCSVExpType.Header = "CSV Format";
                groupCSVExpType.HorizontalAlignment = HorizontalAlignment.Stretch;
                groupCSVExpType.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                groupCSVExpType.VerticalAlignment = System.Windows.VerticalAlignment.Top;
              
                Grid gridCSVE = new Grid();
                gridCSVE.HorizontalAlignment = HorizontalAlignment.Stretch;
                gridCSVE.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                var csve0 = new ColumnDefinition();
                var cscv1 = new ColumnDefinition();
                csve0.Width = new GridLength(66, GridUnitType.Pixel);
                cscv1.Width = new GridLength(1, GridUnitType.Star);
                gridCSVE.ColumnDefinitions.Add(csve0);
                gridCSVE.ColumnDefinitions.Add(cscv1);
                gridCSVE.ShowGridLines = false;
              
                var rVcsve = new RowDefinition(); 
                gridCSVE.RowDefinitions.Add(rVcsve);

                Button btnCSVExport = new Button();             
                // Each export format has its own click handler. This panel only wires the buttons
                // and leaves the exporting to those handlers.
                btnCSVExport.Click += CSVBtn_Click;
                btnCSVExport.Content = "Export to CSV";
                Grid.SetRow(btnCSVExport, 0);
                Grid.SetColumn(btnCSVExport, 0);
                // The button spans both columns, so it fills the row instead of sitting in the
                // 66-pixel caption column.
                Grid.SetColumnSpan(btnCSVExport, 2);
                gridCSVE.Children.Add(btnCSVExport);

                groupCSVExpType.Content = gridCSVE;
                thisGrid6.Children.Add(groupCSVExpType);
                // Margin and height are set after the box is already a child of the grid; layout
                // reads them on its next pass, so this order still takes effect.
                groupCSVExpType.Margin = new Thickness(0, 0, 0, 0);
                // The CSV box spans 0 to 53.
                groupCSVExpType.Height = 53;



                // XML
                GroupBox groupXMLExpType = new GroupBox();
                groupXMLExpType.Header = "XML Format";
                groupXMLExpType.HorizontalAlignment = HorizontalAlignment.Stretch;
                groupXMLExpType.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                groupXMLExpType.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                Grid gridXMLE = new Grid();
                gridXMLE.HorizontalAlignment = HorizontalAlignment.Stretch;
                gridXMLE.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                var vxmle0 = new ColumnDefinition();
                var cxmlc1 = new ColumnDefinition();
                vxmle0.Width = new GridLength(66, GridUnitType.Pixel);
                cxmlc1.Width = new GridLength(1, GridUnitType.Star);
                gridXMLE.ColumnDefinitions.Add(vxmle0);
                gridXMLE.ColumnDefinitions.Add(cxmlc1);
                gridXMLE.ShowGridLines = false;

                var rVxmle = new RowDefinition();
                gridXMLE.RowDefinitions.Add(rVxmle);

                Button btnXMLExport = new Button();
                btnXMLExport.Click += XMLBtn_Click;
                btnXMLExport.Content = "Export to XML";
                Grid.SetRow(btnXMLExport, 0);
                Grid.SetColumn(btnXMLExport, 0);
                Grid.SetColumnSpan(btnXMLExport, 2);
                gridXMLE.Children.Add(btnXMLExport);

                groupXMLExpType.Content = gridXMLE;
                thisGrid6.Children.Add(groupXMLExpType);
                // The XML box spans 60 to 113, 7 units below the CSV box.
                groupXMLExpType.Margin = new Thickness(0, 60, 0, 0);
                groupXMLExpType.Height = 53;




                // JSON
                GroupBox groupJSONExpType = new GroupBox();
                groupJSONExpType.Header = "JSON Format";
                groupJSONExpType.HorizontalAlignment = HorizontalAlignment.Stretch;
                groupJSONExpType.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                groupJSONExpType.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                Grid gridJSONE = new Grid();
                gridJSONE.HorizontalAlignment = HorizontalAlignment.Stretch;
                gridJSONE.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                var vjsone0 = new ColumnDefinition();
                var cjsonc1 = new ColumnDefinition();
                vjsone0.Width = new GridLength(66, GridUnitType.Pixel);
                cjsonc1.Width = new GridLength(1, GridUnitType.Star);
                gridJSONE.ColumnDefinitions.Add(vjsone0);
                gridJSONE.ColumnDefinitions.Add(cjsonc1);
                gridJSONE.ShowGridLines = false;

                var rVjsone = new RowDefinition();
                gridJSONE.RowDefinitions.Add(rVjsone);

                Button btnJSONExport = new Button();
                btnJSONExport.Click += JSONBtn_Click;
                btnJSONExport.Content = "Export to JSON";
                Grid.SetRow(btnJSONExport, 0);
                Grid.SetColumn(btnJSONExport, 0);
                Grid.SetColumnSpan(btnJSONExport, 2);
                gridJSONE.Children.Add(btnJSONExport);

                groupJSONExpType.Content = gridJSONE;
                thisGrid6.Children.Add(groupJSONExpType);
                // The JSON box spans 120 to 173.
                groupJSONExpType.Margin = new Thickness(0, 120, 0, 0);
                groupJSONExpType.Height = 53;

                GroupBox groupThreeJSExpType = new GroupBox();
                groupThreeJSExpType.Header = "Three.js Format";
                groupThreeJSExpType.HorizontalAlignment = HorizontalAlignment.Stretch;
                groupThreeJSExpType.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                groupThreeJSExpType.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                Grid gridT3E = new Grid();
                gridT3E.HorizontalAlignment = HorizontalAlignment.Stretch;
                gridT3E.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                var T3e0 = new ColumnDefinition();
                var T3e1 = new ColumnDefinition();
                T3e0.Width = new GridLength(66, GridUnitType.Pixel);
                T3e1.Width = new GridLength(1, GridUnitType.Star);
                gridT3E.ColumnDefinitions.Add(T3e0);
                gridT3E.ColumnDefinitions.Add(T3e1);
                gridT3E.ShowGridLines = false;
                var frT3e0 = new RowDefinition();
                var frT3e1 = new RowDefinition();
                var frT3e2 = new RowDefinition();
                // The first two rows are fixed at 33 pixels, each holding a 22-high button. The
                // third row keeps star height and gets whatever the 149-high GroupBox has left,
                // which is used for the note label.
                frT3e0.Height = new GridLength(33, GridUnitType.Pixel);
                frT3e1.Height = new GridLength(33, GridUnitType.Pixel);
                gridT3E.RowDefinitions.Add(frT3e0);
                gridT3E.RowDefinitions.Add(frT3e1);
                gridT3E.RowDefinitions.Add(frT3e2);

                Button btn3JSExport = new Button();
                btn3JSExport.Height = 22;
                // The two Three.js buttons use separate handlers: one for the object model export,
                // one for the Javascript export.
                btn3JSExport.Click += THREEJSBtn_Click;
                btn3JSExport.Content = "Export to ObjectModel";
                Grid.SetRow(btn3JSExport, 0);
                Grid.SetColumn(btn3JSExport, 0);
                Grid.SetColumnSpan(btn3JSExport, 2);
                gridT3E.Children.Add(btn3JSExport);

                Button btn3JSJscriptExport = new Button();              
                btn3JSJscriptExport.Height = 22;
                btn3JSJscriptExport.Click += THREEJSJscriptBtn_Click;
                btn3JSJscriptExport.Content = "Export to Javascript";
                Grid.SetRow(btn3JSJscriptExport, 1);
                Grid.SetColumn(btn3JSJscriptExport, 0);
                Grid.SetColumnSpan(btn3JSJscriptExport, 2);
                gridT3E.Children.Add(btn3JSJscriptExport);
                Label lblT3JExport = new Label();
                lblT3JExport.FontSize = 9.0;
                // The note uses \n line breaks and a 9-point font so its four lines fit the star
                // row left below the two buttons.
                lblT3JExport.Content = "* Lights not fully supported.\n* Text/Lbls not fully supported.\n* Face4s converted to Face3s.\nHint: Do update before Export";
                gridT3E.Children.Add(lblT3JExport);
                // Row, column and span are attached properties, so setting them after the label is
                // already a child still positions it at the next layout pass.
                Grid.SetRow(lblT3JExport, 2);
                Grid.SetColumn(lblT3JExport, 0);
                Grid.SetColumnSpan(lblT3JExport, 2);
                
                groupThreeJSExpType.Content = gridT3E;
                thisGrid6.Children.Add(groupThreeJSExpType);
                // Top margin 180 plus height 149 puts this box at 180 to 329, making it the bottom
                // of the export branch.
                groupThreeJSExpType.Margin = new Thickness(0, 180, 0, 0);
                groupThreeJSExpType.Height = 149;


                // The export grid is the only item of the Data Exports branch, the fourth and last
                // child of thisTv2.
                treeExport.Items.Add(thisGrid6);
                thisTv2.Items.Add(treeExport);
            }  else {
                // On reuse, the tree's host is added to tGrid at the end of this method. A WPF
                // element can have only one logical parent, so whatever thisItem4's grid holds is
                // cleared first; if the host sits there, this frees it.
                if (thisItem4 != null) {
                    // The cast requires thisItem4's Content to be a Grid; any other content type
                    // throws InvalidCastException here.
                    Grid parentNew = (Grid)thisItem4.Content;
                    parentNew.Children.Clear();
                }
                // The three window infos are gathered only so one loop can visit them. Null
                // entries and entries without a Window are skipped, and each remaining window has
                // RemoveFormatOptions called on it.
                List<MenuWindowInfo> thisInfoList = new List<MenuWindowInfo>();
                thisInfoList.Add(thisInfo1); thisInfoList.Add(thisInfo2);
                thisInfoList.Add(thisInfo3);
                foreach (MenuWindowInfo thisInfo in thisInfoList) {
                    if ((thisInfo != null) && (thisInfo.Window != null)) {
                        thisInfo.Window.RemoveFormatOptions();
                    }
                }
            }
            // The new tab is added on every call, whether the tree was just built or reused. It
            // stays empty until Content is assigned at the end.
            thisTabControl.Items.Add(thisItem2);


            /// SubTitle
            Grid subTitle = GenerateSubTitle("Format And Export Settings", "FormatOptions", 1);
            // The subtitle grid from GenerateSubTitle goes into the 30-pixel row 0. Setting its
            // row after adding it still works because Grid reads the attached value during layout.
            tGrid.Children.Add(subTitle);
            Grid.SetRow(subTitle, 0);

            // The tree is placed through its parent, which this code expects to be a
            // RightMenuTree. That host, not the TreeView itself, goes into row 1, and it must be
            // free of any earlier parent by now, which is what the reuse branch above prepares.
            Grid.SetRow(thisTv2.Parent as RightMenuTree, 1);
            tGrid.Children.Add(thisTv2.Parent as RightMenuTree);
            // Only now does the tab receive its body, so the header exists in thisTabControl
            // slightly before the content it shows.
            thisItem2.Content = tGrid;
        }
    }
}
