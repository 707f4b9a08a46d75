/*
 * Builds the right-hand "Drawing Options" tab. It makes a new TabItem with a clickable label
 * header, whose content is a two-row grid holding a subtitle and a RightMenuTree. On the first
 * call, while thisTv1 is null, it creates that tree and fills it with nine expandable nodes:
 * Lines, Polygons, Text, Lights, Textures, Geometry Extruder, Geometry Plane, Geometry Sphere and
 * Object 3D. Each node holds a fixed-width Grid of GroupBoxes stacked by top margins, and most of
 * its inputs are wired to MainWindow handlers and kept in MainWindow fields. Later calls skip the
 * build: they empty the grid in thisItem3, ask any windows in thisInfo1 to thisInfo3 to remove
 * their drawing options, and re-attach the same RightMenuTree to the new tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using _3dVectorDrawer.UserControls;

namespace _3dVectorDrawer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each call creates a new TabItem and appends it to thisTabControl, but the tree of
        /// controls is built only once and then lives on in thisTv1. Layout changes made below
        /// therefore reach only a tree built by a later process start, because an existing thisTv1
        /// is never rebuilt by this method. The header label, the wrapper grid and the subtitle are
        /// rebuilt on every call. The RightMenuTree that owns thisTv1 is taken from its current
        /// place and moved into the new tab each time.
        /// </summary>
        public void Insert_DrawingOptionsRight()
        {
            // Runs on both the build path and the reuse path, so the drawing-options menu entry
            // shows as checked whenever this tab is inserted. Nothing in this method clears the
            // check again.
            menu_drawing_options.IsChecked = true;
            // thisItem is overwritten on every call. A TabItem made by an earlier call stays
            // wherever it was added; only this field stops referring to it. Code elsewhere that
            // uses thisItem always sees the newest tab.
            thisItem = new TabItem();
            // The header is a Label held in the field thislblDO rather than a plain string. A
            // Label has a MouseDown event, which is wired below, and the field keeps the header
            // reachable after this method returns. Like thisItem, the field is replaced on each
            // call.
            thislblDO = new Label();
            thislblDO.Content = "Drawing Options";
            thislblDO.HorizontalAlignment = HorizontalAlignment.Stretch;
            thislblDO.VerticalAlignment = VerticalAlignment.Stretch;
            // thislbl_MouseDown receives clicks on the header. The stretch settings above let the
            // label fill the space its header presenter gives it, so the clickable area is not
            // limited to the text itself.
            thislblDO.MouseDown += thislbl_MouseDown;
            // The top margin of -8 lifts the label 8 pixels inside the tab header. The other sides
            // stay at 0.
            thislblDO.Margin = new Thickness(0, -8, 0, 0);
            thisItem.Header = thislblDO;
            // With a stretched header the tab claims the width its panel offers. The header does
            // not shrink to the text.
            thisItem.HorizontalAlignment = HorizontalAlignment.Stretch;

            // thisTv1 is null only before the first build. Once this block has run, every later
            // call takes the else branch and reuses the same TreeView with all its fields and
            // handlers. Any state the user has left in the controls, such as typed values, checked
            // toggles or combo selections, is therefore still there when the tab is opened again.
            if (thisTv1 == null)
            {
                // Only the inner TreeView is stored. Its owning RightMenuTree is recovered at the
                // end of the method through thisTv1.Parent and a cast to RightMenuTree. The
                // TreeView therefore has to stay a direct child of the user control created here,
                // or that cast fails.
                thisTv1 = new RightMenuTree().TreeViewControl;

                thisTv1.BorderThickness = new Thickness(0, 0, 0, 0);
                // The tree has no border and takes the system menu-bar brush as its background. It
                // is stretched horizontally together with its item content.
                thisTv1.Background = System.Windows.SystemColors.MenuBarBrush;
                thisTv1.HorizontalAlignment = HorizontalAlignment.Stretch;
                thisTv1.HorizontalContentAlignment = HorizontalAlignment.Stretch;

                // The nine node locals start as null and are each assigned in their own segment
                // block. They are only needed while building: once added, the nodes are held by
                // thisTv1.Items.
                TreeViewItem thisTvItem_1 = null;
                TreeViewItem thisTvItem_2 = null;
                TreeViewItem thisTvItem_3 = null;
                TreeViewItem thisTvItem_4 = null;
                TreeViewItem thisTvItem_5 = null;
                TreeViewItem thisTvItem_6 = null;
                TreeViewItem thisTvItem_7 = null;
                TreeViewItem thisTvItem_8 = null;
                TreeViewItem thisTvItem_9 = null;

                // Lines Segment
                {
                    //    TreeViewItem
                    //     Grid (1)
                    //      GrounBox  (drawing | view from )
                    //        Grid
                    //           chkSetDrawingPointer + chkSetDrawFromCoordinates
                    //           TextBox  Group    (drawing params)
                    thisTvItem_1 = new TreeViewItem();
                    // The header text is the caption of the collapsible node. The Grid added as
                    // this node's only item becomes the panel shown when the user expands it.
                    thisTvItem_1.Header = "Lines";
                    thisTvItem_1.Margin = new Thickness(3, 5, 5, 6);
                    thisTvItem_1.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisTvItem_1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    // thisGrid1 is a MainWindow field, unlike the GroupBoxes inside it. Code
                    // outside this method can therefore reach the whole Lines panel, for example
                    // to resize it.
                    thisGrid1 = new Grid();
                    // The width comes from startSplitRightWidth() once, at build time. Later
                    // changes of the available width only reach this panel if other code updates
                    // thisGrid1.Width. The same rule holds for every segment grid below.
                    thisGrid1.Width = startSplitRightWidth();
                    thisGrid1.Focusable = false;
                    thisGrid1.HorizontalAlignment = HorizontalAlignment.Stretch;
                    // The -7 left margin shifts the panel 7 pixels left of where the TreeViewItem
                    // would place its child. Every segment grid uses the same Thickness(-7, 2, 2,
                    // 2), so all nine panels line up.
                    thisGrid1.Margin = new Thickness(-7, 2, 2, 2);

                    //    GrounBox  (drawing | view from )
                    {
                        GroupBox ng = new GroupBox();
                        ng.Header = "Draw Line";
                        ng.HorizontalAlignment = HorizontalAlignment.Stretch;
                        ng.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        // thisGrid1 defines no rows or columns, so every GroupBox added to it sits
                        // in the same single cell. Their vertical places come only from
                        // VerticalAlignment.Top plus a fixed top margin and height. Each box's top
                        // margin equals the previous box's top plus its height plus 10 pixels.
                        ng.VerticalAlignment = VerticalAlignment.Top;

                        //      Grid
                        //        chkSetDrawingPointer + chkSetDrawFromCoordinates
                        {
                            // Inner layout of the draw box: a 60-pixel label column and one star
                            // column for the inputs.
                            Grid ig = new Grid();
                            ig.HorizontalAlignment = HorizontalAlignment.Stretch;
                            ig.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(60, GridUnitType.Pixel);
                            // The weight 0.5 makes no difference here, because c2 is the only star
                            // column and takes all the width left after 60 pixels. Example: a
                            // 240-pixel grid gives the input column 180 pixels, exactly as a
                            // weight of 1 would.
                            c2.Width = new GridLength(0.5, GridUnitType.Star);

                            ig.ColumnDefinitions.Add(c1);
                            ig.ColumnDefinitions.Add(c2);

                            RowDefinition r1 = new RowDefinition();
                            r1.Height = new GridLength(33, GridUnitType.Pixel);
                            RowDefinition r2 = new RowDefinition();
                            r2.Height = new GridLength(33, GridUnitType.Pixel);
                            // r3 keeps the RowDefinition default of one star. The Group row takes
                            // whatever height is left under the two fixed 33-pixel toggle rows.
                            RowDefinition r3 = new RowDefinition();

                            ig.RowDefinitions.Add(r1);
                            ig.RowDefinitions.Add(r2);
                            ig.RowDefinitions.Add(r3);

                            // Grid lines are off in every inner grid of this method. Switching one
                            // to true shows that grid's cell borders while adjusting layout.
                            ig.ShowGridLines = false;

                            // chkSetDrawingPointer is a MainWindow field, so handlers elsewhere
                            // can reach its checked state. It is created before
                            // chkSetDrawFromCoordinates but placed in row 1, below it: the row
                            // index, not the order of creation, decides what is shown on top.
                            chkSetDrawingPointer = new ToggleButton();
                            // The Click handler is attached before the content and layout are set.
                            // That order does not matter, because no click can arrive before the
                            // control is shown.
                            chkSetDrawingPointer.Click += chkSetDrawingPointer_Click;
                            chkSetDrawingPointer.Content = "Set Drawing Mode";
                            chkSetDrawingPointer.Margin = new Thickness(5, 8, 0, 5);

                            Grid.SetRow(chkSetDrawingPointer, 1);
                            Grid.SetColumn(chkSetDrawingPointer, 0);
                            // A column span of 2 stretches the toggle across the 60-pixel label
                            // column and the input column, so it covers the full width of the box.
                            Grid.SetColumnSpan(chkSetDrawingPointer, 2);

                            ig.Children.Add(chkSetDrawingPointer);


                            // The Draw From Coors toggle for lines is a separate field with its
                            // own Click handler, chkSetDrawFromCoordinates_Click.
                            chkSetDrawFromCoordinates = new ToggleButton();
                            chkSetDrawFromCoordinates.Click += chkSetDrawFromCoordinates_Click;
                            chkSetDrawFromCoordinates.Content = "Draw From Coors";
                            chkSetDrawFromCoordinates.Margin = new Thickness(5, 8, 0, 5);

                            // Row 0 puts Draw From Coors at the very top of the box, above Set
                            // Drawing Mode.
                            Grid.SetRow(chkSetDrawFromCoordinates, 0);
                            Grid.SetColumn(chkSetDrawFromCoordinates, 0);
                            Grid.SetColumnSpan(chkSetDrawFromCoordinates, 2);

                            ig.Children.Add(chkSetDrawFromCoordinates);

                            //  TextBox  Group    (drawing params)
                            Label vl = new Label();
                            vl.Content = "Group:";
                            Grid.SetRow(vl, 2);
                            Grid.SetColumn(vl, 0);
                            ig.Children.Add(vl);

                            // txtLGroup starts at "0". The same txtGroup_PreviewKeyDown is
                            // attached to all seven group boxes (txtLGroup, txtPGroup, txtTGroup,
                            // txtLiGroup, txtEXGroup, txtPLGroup, txtSPGroup). The handler learns
                            // which box raised the key through its sender argument.
                            txtLGroup = new TextBox();
                            txtLGroup.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtLGroup.Height = 22;
                            txtLGroup.Text = "0";
                            txtLGroup.PreviewKeyDown += txtGroup_PreviewKeyDown;
                            Grid.SetRow(txtLGroup, 2);
                            Grid.SetColumn(txtLGroup, 1);
                            ig.Children.Add(txtLGroup);

                            ng.Content = ig;
                        }

                        // The box is added to thisGrid1 before its margin and height are set. WPF
                        // re-runs layout when those properties change, so the order of these three
                        // lines has no effect on the result.
                        thisGrid1.Children.Add(ng);
                        ng.Margin = new Thickness(0, 0, 0, 0);
                        // The box is 115 pixels tall at top 0. The next box starts at 0 + 115 + 10
                        // = 125, so changing this height means shifting the top margin of every
                        // box below it in the Lines panel by the same amount.
                        ng.Height = 115;
                    }

                    // GrounBox  (repo)
                    {
                        // The Reposition Pointer box has three coordinate boxes. A copy of it
                        // appears in the Lines, Polygons, Text, Lights, Extruder, Plane and Sphere
                        // panels, each copy with its own set of fields.
                        GroupBox nh = new GroupBox();
                        nh.Header = "Reposition Pointer";
                        nh.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nh.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nh.VerticalAlignment = VerticalAlignment.Top;

                        ///        Grid
                        {
                            Grid nr = new Grid();
                            nr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nr.VerticalAlignment = VerticalAlignment.Top;
                            // TabNavigation Cycle keeps the Tab key inside this grid. With the
                            // TabIndex values 11, 12 and 13 set below, Tab goes X, Y, Z and then
                            // wraps back to X instead of leaving the box.
                            nr.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Cycle);

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            ColumnDefinition c3 = new ColumnDefinition();
                            ColumnDefinition c4 = new ColumnDefinition();
                            ColumnDefinition c5 = new ColumnDefinition();
                            ColumnDefinition c6 = new ColumnDefinition();

                            // Narrow 15-pixel label columns alternate with 0.35-star field
                            // columns. The three star weights are equal, so each field gets a
                            // third of the width left over. Example: a 245-pixel grid leaves 245 -
                            // 3 × 15 = 200 pixels, about 66.7 per field.
                            c1.Width = new GridLength(15, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.35, GridUnitType.Star);
                            c3.Width = new GridLength(15, GridUnitType.Pixel);
                            c4.Width = new GridLength(0.35, GridUnitType.Star);
                            c5.Width = new GridLength(15, GridUnitType.Pixel);
                            c6.Width = new GridLength(0.35, GridUnitType.Star);

                            nr.ColumnDefinitions.Add(c1);
                            nr.ColumnDefinitions.Add(c2);
                            nr.ColumnDefinitions.Add(c3);
                            nr.ColumnDefinitions.Add(c4);
                            nr.ColumnDefinitions.Add(c5);
                            nr.ColumnDefinitions.Add(c6);

                            nr.ShowGridLines = false;

                            // Both rows keep the default one-star height and share the grid's
                            // height equally when it is constrained.
                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nr.RowDefinitions.Add(r1);
                            nr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Press Cntrl+P To Use";

                            // The hint label spans all six columns in row 0. The X, Y and Z labels
                            // and fields share row 1.
                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            Grid.SetColumnSpan(vl1, 6);

                            nr.Children.Add(vl1);

                            Label l1 = new Label();
                            l1.FontSize = 10;
                            l1.Content = "X";
                            Grid.SetRow(l1, 1);
                            Grid.SetColumn(l1, 0);
                            nr.Children.Add(l1);
                            // txtXAxis is the Lines panel's X field. The other reposition panels
                            // use txtXAxis2, 3, 4, 6, 7 and 8, and the same pattern holds for the
                            // Y and Z fields.
                            txtXAxis = new TextBox();
                            txtXAxis.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtXAxis.Height = 22;
                            // TabIndex is compared among the elements inside this cycling
                            // container. Reusing 11 to 13 in every reposition box therefore does
                            // not mix the boxes' tab order with one another.
                            txtXAxis.TabIndex = 11;
                            Grid.SetRow(txtXAxis, 1);
                            Grid.SetColumn(txtXAxis, 1);
                            // PreviewKeyDown sees each key before the TextBox handles it.
                            // GotKeyboardFocus fires when the box gains focus, and GotMouseCapture
                            // fires when a mouse press in the box makes it capture the mouse. All
                            // seven X fields share these three handlers, so any per-panel logic
                            // depends on the sender.
                            txtXAxis.PreviewKeyDown += txtXAxis_PreviewKeyDown;
                            txtXAxis.GotKeyboardFocus += txtXAxis_GotKeyboardFocus;
                            txtXAxis.GotMouseCapture += txtXAxis_GotMouseCapture;
                            nr.Children.Add(txtXAxis);


                            Label l2 = new Label();
                            l2.FontSize = 10;
                            l2.Content = "Y";
                            Grid.SetRow(l2, 1);
                            Grid.SetColumn(l2, 2);
                            nr.Children.Add(l2);
                            txtYAxis = new TextBox();
                            txtYAxis.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtYAxis.Height = 22;
                            txtYAxis.TabIndex = 12;
                            Grid.SetRow(txtYAxis, 1);
                            Grid.SetColumn(txtYAxis, 3);
                            // The Y field has its own three handlers, shared with the Y field of
                            // every other reposition box.
                            txtYAxis.PreviewKeyDown += txtYAxis_PreviewKeyDown;
                            txtYAxis.GotKeyboardFocus += txtYAxis_GotKeyboardFocus;
                            txtYAxis.GotMouseCapture += txtYAxis_GotMouseCapture;
                            nr.Children.Add(txtYAxis);


                            Label l3 = new Label();
                            l3.FontSize = 10;
                            l3.Content = "Z";
                            Grid.SetRow(l3, 1);
                            Grid.SetColumn(l3, 4);
                            nr.Children.Add(l3);
                            txtZAxis = new TextBox();
                            txtZAxis.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtZAxis.Height = 22;
                            txtZAxis.TabIndex = 13;
                            Grid.SetRow(txtZAxis, 1);
                            // Column 6 lies past the last defined column, index 5. A WPF Grid
                            // places an out-of-range column index in its last column, so the Z
                            // field ends up in column 5, right of its label in column 4. The same
                            // holds in every reposition box.
                            Grid.SetColumn(txtZAxis, 6);
                            txtZAxis.PreviewKeyDown += txtZAxis_PreviewKeyDown;
                            txtZAxis.GotKeyboardFocus += txtZAxis_GotKeyboardFocus;
                            txtZAxis.GotMouseCapture += txtZAxis_GotMouseCapture;
                            nr.Children.Add(txtZAxis);

                            nh.Content = nr;
                        }

                        thisGrid1.Children.Add(nh);
                        // The box starts 125 pixels down and is 80 tall, so it ends at 205. That
                        // leaves the 10-pixel gap before the auto-connect box at 215.
                        nh.Margin = new Thickness(0, 125, 0, 0);
                        nh.Height = 80;
                    }

                    // GrounBox  (auto connectr options)
                    {
                        // The Auto Connect Lines box pairs a status combo with a distance box.
                        // Each panel that has this box owns its own pair of fields; here they are
                        // ACStatusL and txtACDisL.
                        GroupBox nz = new GroupBox();
                        nz.Header = "Auto Connect Lines";
                        nz.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nz.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nz.VerticalAlignment = VerticalAlignment.Top;

                        //        Grid
                        {
                            Grid vr = new Grid();
                            vr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            vr.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            // The 66-pixel label column holds Status: and Distance:. The star
                            // column gives the combo and the text box the remaining width.
                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            vr.ColumnDefinitions.Add(c1);
                            vr.ColumnDefinitions.Add(c2);

                            vr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            vr.RowDefinitions.Add(r1);
                            vr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Status:";
                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            vr.Children.Add(vl1);

                            //   ComboBox
                            {
                                // ACStatusL is a field. Its SelectionChanged handler is attached
                                // before any item is added, so the handler is already in place
                                // when the preselected Active item goes in. Lines, Text and Lights
                                // use ACStatus_SelectionChanged, while Polygons, Extruder, Plane
                                // and Sphere use ACStatus_SelectionChanged2.
                                ACStatusL = new ComboBox();

                                ACStatusL.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ACStatusL.Height = 22;
                                ACStatusL.Background = System.Windows.Media.Brushes.LightBlue;
                                ACStatusL.SelectionChanged += ACStatus_SelectionChanged;

                                System.Windows.Controls.ComboBoxItem lbitem1 = new ComboBoxItem();
                                lbitem1.Content = "Active";
                                // Setting IsSelected on the ComboBoxItem before it is added makes
                                // Active, at index 0, the starting selection without setting
                                // SelectedIndex. Disabled is index 1.
                                lbitem1.IsSelected = true;
                                ACStatusL.Items.Add(lbitem1);

                                System.Windows.Controls.ComboBoxItem lbitem2 = new ComboBoxItem();
                                lbitem2.Content = "Disabled";
                                ACStatusL.Items.Add(lbitem2);

                                Grid.SetRow(ACStatusL, 0);
                                Grid.SetColumn(ACStatusL, 1);
                                vr.Children.Add(ACStatusL);

                            }

                            Label vl2 = new Label();
                            vl2.Content = "Distance:";
                            Grid.SetRow(vl2, 1);
                            Grid.SetColumn(vl2, 0);
                            vr.Children.Add(vl2);

                            // The distance starts at "3". txtACDis_PreviewKeyDown serves the
                            // Lines, Text and Lights distance boxes, txtACDis_PreviewKeyDown2 only
                            // the Polygons one, and txtACDis_PreviewKeyDown3 the Extruder, Plane
                            // and Sphere ones.
                            txtACDisL = new TextBox();
                            txtACDisL.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtACDisL.Height = 22;
                            txtACDisL.Text = "3";
                            txtACDisL.PreviewKeyDown += txtACDis_PreviewKeyDown;
                            Grid.SetRow(txtACDisL, 1);
                            Grid.SetColumn(txtACDisL, 1);
                            vr.Children.Add(txtACDisL);

                            nz.Content = vr;
                        }

                        thisGrid1.Children.Add(nz);
                        // 215 = 125 + 80 + 10. The box is 80 tall, so it ends at 295.
                        nz.Margin = new Thickness(0, 215, 0, 0);
                        nz.Height = 80;
                    }

                    // GroupBox  (line opions)
                    {
                        // The Line Styles box has three rows: thickness, type and colour.
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Line Styles";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //           ShowGridLines off
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);
                            nj.ColumnDefinitions.Add(c2);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();
                            RowDefinition r3 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);
                            nj.RowDefinitions.Add(r2);
                            nj.RowDefinitions.Add(r3);

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Thickness:";
                                Grid.SetRow(l1, 0);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   TextBox
                            {
                                // txtThickness is a local, not a field, and starts at "1". After
                                // this method the box can be reached only through the visual tree
                                // or as the sender passed to txtThickness_PreviewKeyDown.
                                TextBox txtThickness = new TextBox();
                                txtThickness.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtThickness.Height = 22;
                                txtThickness.Text = "1";
                                txtThickness.PreviewKeyDown += txtThickness_PreviewKeyDown;
                                Grid.SetRow(txtThickness, 0);
                                Grid.SetColumn(txtThickness, 1);
                                nj.Children.Add(txtThickness);
                            }

                            //   Label
                            {
                                Label nk = new Label();
                                nk.Content = "Type:";
                                Grid.SetRow(nk, 1);
                                Grid.SetColumn(nk, 0);
                                nj.Children.Add(nk);
                            }

                            //   ComboBox
                            {

                                // cok1 is a local with a single Strip item and no event handler.
                                // The Type choice is fixed at Strip and cannot be read through a
                                // field.
                                ComboBox cok1 = new ComboBox();
                                cok1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                cok1.Height = 22;
                                cok1.Background = System.Windows.Media.Brushes.LightBlue;

                                System.Windows.Controls.ComboBoxItem cokItem1 = new ComboBoxItem();
                                cokItem1.Content = "Strip";
                                cokItem1.IsSelected = true;
                                cok1.Items.Add(cokItem1);

                                Grid.SetRow(cok1, 1);
                                Grid.SetColumn(cok1, 1);
                                nj.Children.Add(cok1);
                            }

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Color:";
                                Grid.SetRow(l1, 2);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   ColorPicker
                            {
                                // pickLineColor is a ColorPicker3DVD field. selectBlackColor is
                                // called before the picker is placed in the grid, so the preset is
                                // in place from the first time it is shown.
                                pickLineColor = new ColorPicker3DVD();
                                pickLineColor.selectBlackColor();

                                Grid.SetRow(pickLineColor, 2);
                                Grid.SetColumn(pickLineColor, 1);
                                nj.Children.Add(pickLineColor);
                            }

                            n1.Content = nj;
                        }

                        thisGrid1.Children.Add(n1);
                        // 305 = 215 + 80 + 10. The box is 108 tall for its three rows and ends at
                        // 413.
                        n1.Margin = new Thickness(0, 305, 0, 0);
                        n1.Height = 108;
                    }

                    // GroupBox  (line registry)
                    {
                        // The name n1 is used again in a new brace block. Each block keeps its
                        // locals apart, which is why names such as n1, nj, c1 and r1 recur through
                        // the method without clashing.
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Edit / Delete Lines";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //        Grid
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();

                            c1.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);

                            // The editor button is a ToggleButton, so its IsChecked state flips
                            // with each click. It is a local, so lineRegistryBtn_Click reaches it
                            // only through the sender.
                            ToggleButton btnLineRegistry = new ToggleButton();
                            btnLineRegistry.Click += this.lineRegistryBtn_Click;
                            btnLineRegistry.Content = "Open Line Editor";
                            btnLineRegistry.Margin = new Thickness(5, 8, 5, 5);
                            // With one star column and one row, the button needs no Grid.SetRow or
                            // Grid.SetColumn: it fills cell (0, 0) by default.
                            nj.Children.Add(btnLineRegistry);

                            n1.Content = nj;
                        }

                        thisGrid1.Children.Add(n1);
                        // 423 = 305 + 108 + 10. With a height of 60, the Lines panel's last box
                        // ends at 483.
                        n1.Margin = new Thickness(0, 423, 0, 0);
                        n1.Height = 60;
                    }

                    // The panel grid becomes the only item of the Lines node, and the node is
                    // appended to the tree. The order of these Add calls fixes the order of the
                    // nine nodes shown to the user.
                    thisTvItem_1.Items.Add(thisGrid1);
                    thisTv1.Items.Add(thisTvItem_1);
                }

                // Polygon Segment
                {
                    //  TreeViewItem
                    //    Grid (2)
                    //      GrounBox  (drawing | view from )
                    //        Grid
                    //           chkSetDrawingPointer + chkSetDrawFromCoordinates
                    //           Combos Faces and Shades
                    //           TextBox  Group    (drawing params)
                    thisTvItem_2 = new TreeViewItem();
                    // The Polygons node is built like Lines, but its draw box also chooses sides
                    // and face, and its style box adds opacity, texture and UV-map settings.
                    thisTvItem_2.Header = "Polygons";
                    thisTvItem_2.Margin = new Thickness(3, 5, 5, 6);
                    thisTvItem_2.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisTvItem_2.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    // thisGrid2 holds the Polygons panel. It uses the same width source and
                    // margins as thisGrid1.
                    thisGrid2 = new Grid();
                    thisGrid2.Width = startSplitRightWidth();
                    thisGrid2.Focusable = false;
                    thisGrid2.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisGrid2.Margin = new Thickness(-7, 2, 2, 2);

                    //    GrounBox  (drawing | view from )
                    {
                        GroupBox ng = new GroupBox();
                        ng.Header = "Draw Polygon";
                        ng.HorizontalAlignment = HorizontalAlignment.Stretch;
                        ng.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        ng.VerticalAlignment = VerticalAlignment.Top;

                        //      Grid
                        //        chkSetDrawingPointer + chkSetDrawFromCoordinates
                        {
                            Grid ig = new Grid();
                            ig.HorizontalAlignment = HorizontalAlignment.Stretch;
                            ig.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            // The label column here is 63 pixels wide, where the Lines box uses
                            // 60. c2 is again the only star column and takes all remaining width.
                            c1.Width = new GridLength(63, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            ig.ColumnDefinitions.Add(c1);
                            ig.ColumnDefinitions.Add(c2);

                            RowDefinition r1 = new RowDefinition();
                            r1.Height = new GridLength(33, GridUnitType.Pixel);
                            RowDefinition r2 = new RowDefinition();
                            r2.Height = new GridLength(33, GridUnitType.Pixel);
                            RowDefinition r3 = new RowDefinition();
                            RowDefinition r4 = new RowDefinition();
                            // r3, r4 and r5 keep the default one-star height and share the space
                            // under the two 33-pixel toggle rows. They hold Sides, Face and Group.
                            RowDefinition r5 = new RowDefinition();

                            ig.RowDefinitions.Add(r1);
                            ig.RowDefinitions.Add(r2);
                            ig.RowDefinitions.Add(r3);
                            ig.RowDefinitions.Add(r4);
                            ig.RowDefinitions.Add(r5);

                            ig.ShowGridLines = false;

                            // The polygon mode toggles are fields of their own, separate from the
                            // Lines toggles, each with its own Click handler. As in Lines, Set
                            // Drawing Mode sits in row 1 and Draw From Coors in row 0.
                            chkSetDrawingPointerPolygon = new ToggleButton();
                            chkSetDrawingPointerPolygon.Click += chkSetDrawingPointerPolygon_Click;
                            chkSetDrawingPointerPolygon.Content = "Set Drawing Mode";
                            chkSetDrawingPointerPolygon.Margin = new Thickness(5, 8, 0, 5);
                            Grid.SetRow(chkSetDrawingPointerPolygon, 1);
                            Grid.SetColumn(chkSetDrawingPointerPolygon, 0);
                            Grid.SetColumnSpan(chkSetDrawingPointerPolygon, 2);

                            ig.Children.Add(chkSetDrawingPointerPolygon);


                            chkSetDrawFromCoordinatesPolygon = new ToggleButton();
                            chkSetDrawFromCoordinatesPolygon.Click += chkSetDrawFromCoordinatesPolygon_Click;
                            chkSetDrawFromCoordinatesPolygon.Content = "Draw From Coors";
                            chkSetDrawFromCoordinatesPolygon.Margin = new Thickness(5, 8, 0, 5);

                            Grid.SetRow(chkSetDrawFromCoordinatesPolygon, 0);
                            Grid.SetColumn(chkSetDrawFromCoordinatesPolygon, 0);
                            Grid.SetColumnSpan(chkSetDrawFromCoordinatesPolygon, 2);

                            ig.Children.Add(chkSetDrawFromCoordinatesPolygon);

                            //           Combos Faces and Shades
                            {
                                //   Label
                                {
                                    Label pl1 = new Label();
                                    pl1.Content = "Sides:";
                                    Grid.SetRow(pl1, 2);
                                    Grid.SetColumn(pl1, 0);
                                    ig.Children.Add(pl1);
                                }

                                //   ComboBox
                                {
                                    // ComPOLSides offers "3" and "4". The first item's text comes
                                    // from (3).ToString(), which gives the same "3" as a literal.
                                    // Its SelectionChanged handler is attached before the items
                                    // are added.
                                    ComPOLSides = new ComboBox();

                                    ComPOLSides.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    ComPOLSides.Height = 22;
                                    ComPOLSides.Background = System.Windows.Media.Brushes.LightBlue;
                                    ComPOLSides.SelectionChanged += ComPOLSides_SelectionChanged;

                                    System.Windows.Controls.ComboBoxItem pitem1 = new ComboBoxItem();
                                    pitem1.Content = (3).ToString();
                                    pitem1.IsSelected = true;
                                    ComPOLSides.Items.Add(pitem1);

                                    System.Windows.Controls.ComboBoxItem pitem2 = new ComboBoxItem();
                                    pitem2.Content = "4";
                                    ComPOLSides.Items.Add(pitem2);

                                    Grid.SetRow(ComPOLSides, 2);
                                    Grid.SetColumn(ComPOLSides, 1);
                                    ig.Children.Add(ComPOLSides);

                                }

                                //   Label
                                {
                                    Label pl2 = new Label();
                                    pl2.Content = "Face:";
                                    Grid.SetRow(pl2, 3);
                                    Grid.SetColumn(pl2, 0);
                                    ig.Children.Add(pl2);
                                }

                                //   ComboBox
                                {
                                    // comPOLFace first has Front preselected through IsSelected.
                                    // The SelectedIndex assignment below then moves the selection
                                    // elsewhere, and ComPOLFace_SelectionChanged is already
                                    // attached for both steps.
                                    comPOLFace = new ComboBox();

                                    comPOLFace.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    comPOLFace.Height = 22;
                                    comPOLFace.Background = System.Windows.Media.Brushes.LightBlue;
                                    comPOLFace.SelectionChanged += ComPOLFace_SelectionChanged;

                                    System.Windows.Controls.ComboBoxItem pitem1 = new ComboBoxItem();
                                    pitem1.Content = "Front";
                                    pitem1.IsSelected = true;
                                    comPOLFace.Items.Add(pitem1);

                                    System.Windows.Controls.ComboBoxItem pitem2 = new ComboBoxItem();
                                    pitem2.Content = "Back";
                                    comPOLFace.Items.Add(pitem2);

                                    System.Windows.Controls.ComboBoxItem pitem3 = new ComboBoxItem();
                                    pitem3.Content = "Double";
                                    comPOLFace.Items.Add(pitem3);

                                    // Index 2 is the third item, Double. It replaces Front as the
                                    // selection, so the panel starts on Double.
                                    comPOLFace.SelectedIndex = 2;

                                    Grid.SetRow(comPOLFace, 3);
                                    Grid.SetColumn(comPOLFace, 1);
                                    ig.Children.Add(comPOLFace);

                                }
                            }

                            //  TextBox  Group    (drawing params)
                            Label vl = new Label();
                            vl.Content = "Group:";
                            Grid.SetRow(vl, 4);
                            Grid.SetColumn(vl, 0);
                            ig.Children.Add(vl);

                            // txtPGroup sits in row 4, the last of the five rows, and uses the
                            // shared group handler.
                            txtPGroup = new TextBox();
                            txtPGroup.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtPGroup.Height = 22;
                            txtPGroup.Text = "0";
                            txtPGroup.PreviewKeyDown += txtGroup_PreviewKeyDown;
                            Grid.SetRow(txtPGroup, 4);
                            Grid.SetColumn(txtPGroup, 1);
                            ig.Children.Add(txtPGroup);

                            ng.Content = ig;
                        }

                        thisGrid2.Children.Add(ng);
                        ng.Margin = new Thickness(0, 0, 0, 0);
                        // The box is 167 tall, more than the Lines draw box's 115, because of its
                        // two extra combo rows. The reposition box below starts at 0 + 167 + 10 =
                        // 177.
                        ng.Height = 167;
                    }
                    
                    // GrounBox  (repo)
                    {
                        GroupBox nh = new GroupBox();
                        nh.Header = "Reposition Pointer";
                        nh.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nh.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nh.VerticalAlignment = VerticalAlignment.Top;

                        ///        Grid
                        {
                            Grid nr = new Grid();
                            nr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nr.VerticalAlignment = VerticalAlignment.Top;
                            nr.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Cycle);

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            ColumnDefinition c3 = new ColumnDefinition();
                            ColumnDefinition c4 = new ColumnDefinition();
                            ColumnDefinition c5 = new ColumnDefinition();
                            ColumnDefinition c6 = new ColumnDefinition();

                            c1.Width = new GridLength(15, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.35, GridUnitType.Star);
                            c3.Width = new GridLength(15, GridUnitType.Pixel);
                            c4.Width = new GridLength(0.35, GridUnitType.Star);
                            c5.Width = new GridLength(15, GridUnitType.Pixel);
                            c6.Width = new GridLength(0.35, GridUnitType.Star);

                            nr.ColumnDefinitions.Add(c1);
                            nr.ColumnDefinitions.Add(c2);
                            nr.ColumnDefinitions.Add(c3);
                            nr.ColumnDefinitions.Add(c4);
                            nr.ColumnDefinitions.Add(c5);
                            nr.ColumnDefinitions.Add(c6);

                            nr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nr.RowDefinitions.Add(r1);
                            nr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Press Cntrl+P To Use";

                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            Grid.SetColumnSpan(vl1, 6);

                            nr.Children.Add(vl1);

                            Label l1 = new Label();
                            l1.FontSize = 10;
                            l1.Content = "X";
                            Grid.SetRow(l1, 1);
                            Grid.SetColumn(l1, 0);
                            nr.Children.Add(l1);
                            // txtXAxis2 to txtZAxis2 are the Polygons copies of the reposition
                            // fields. They are wired to the same handlers as the Lines fields.
                            txtXAxis2 = new TextBox();
                            txtXAxis2.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtXAxis2.Height = 22;
                            txtXAxis2.TabIndex = 11;
                            Grid.SetRow(txtXAxis2, 1);
                            Grid.SetColumn(txtXAxis2, 1);
                            txtXAxis2.PreviewKeyDown += txtXAxis_PreviewKeyDown; ;
                            txtXAxis2.GotKeyboardFocus += txtXAxis_GotKeyboardFocus;
                            txtXAxis2.GotMouseCapture += txtXAxis_GotMouseCapture;
                            nr.Children.Add(txtXAxis2);


                            Label l2 = new Label();
                            l2.FontSize = 10;
                            l2.Content = "Y";
                            Grid.SetRow(l2, 1);
                            Grid.SetColumn(l2, 2);
                            nr.Children.Add(l2);
                            txtYAxis2 = new TextBox();
                            txtYAxis2.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtYAxis2.Height = 22;
                            txtYAxis2.TabIndex = 12;
                            Grid.SetRow(txtYAxis2, 1);
                            Grid.SetColumn(txtYAxis2, 3);
                            txtYAxis2.PreviewKeyDown += txtYAxis_PreviewKeyDown; ;
                            txtYAxis2.GotKeyboardFocus += txtYAxis_GotKeyboardFocus;
                            txtYAxis2.GotMouseCapture += txtYAxis_GotMouseCapture;
                            nr.Children.Add(txtYAxis2);


                            Label l3 = new Label();
                            l3.FontSize = 10;
                            l3.Content = "Z";
                            Grid.SetRow(l3, 1);
                            Grid.SetColumn(l3, 4);
                            nr.Children.Add(l3);
                            txtZAxis2 = new TextBox();
                            txtZAxis2.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtZAxis2.Height = 22;
                            txtZAxis2.TabIndex = 13;
                            Grid.SetRow(txtZAxis2, 1);
                            Grid.SetColumn(txtZAxis2, 6);
                            txtZAxis2.PreviewKeyDown += txtZAxis_PreviewKeyDown; ;
                            txtZAxis2.GotKeyboardFocus += txtZAxis_GotKeyboardFocus;
                            txtZAxis2.GotMouseCapture += txtZAxis_GotMouseCapture;
                            nr.Children.Add(txtZAxis2);

                            nh.Content = nr;
                        }

                        thisGrid2.Children.Add(nh);
                        // 177 = 0 + 167 + 10. The box ends at 257.
                        nh.Margin = new Thickness(0, 177, 0, 0);
                        nh.Height = 80;
                    }

                    // GrounBox  (auto connectr options)
                    {
                        GroupBox nz = new GroupBox();
                        nz.Header = "Auto Connect Lines";
                        nz.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nz.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nz.VerticalAlignment = VerticalAlignment.Top;

                        //        Grid
                        {
                            Grid vr = new Grid();
                            vr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            vr.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            vr.ColumnDefinitions.Add(c1);
                            vr.ColumnDefinitions.Add(c2);

                            vr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            vr.RowDefinitions.Add(r1);
                            vr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Status:";
                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            vr.Children.Add(vl1);

                            //   ComboBox
                            {
                                // ACStatusP is wired to ACStatus_SelectionChanged2, unlike the
                                // Lines status combo.
                                ACStatusP = new ComboBox();

                                ACStatusP.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ACStatusP.Height = 22;
                                ACStatusP.Background = System.Windows.Media.Brushes.LightBlue;
                                ACStatusP.SelectionChanged += ACStatus_SelectionChanged2;

                                System.Windows.Controls.ComboBoxItem pitem1 = new ComboBoxItem();
                                pitem1.Content = "Active";
                                pitem1.IsSelected = true;
                                ACStatusP.Items.Add(pitem1);

                                System.Windows.Controls.ComboBoxItem pitem2 = new ComboBoxItem();
                                pitem2.Content = "Disabled";
                                ACStatusP.Items.Add(pitem2);

                                Grid.SetRow(ACStatusP, 0);
                                Grid.SetColumn(ACStatusP, 1);
                                vr.Children.Add(ACStatusP);

                            }

                            Label vl2 = new Label();
                            vl2.Content = "Distance:";
                            Grid.SetRow(vl2, 1);
                            Grid.SetColumn(vl2, 0);
                            vr.Children.Add(vl2);

                            txtACDisP = new TextBox();
                            txtACDisP.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtACDisP.Height = 22;
                            txtACDisP.Text = "3";
                            // txtACDisP has its own handler, txtACDis_PreviewKeyDown2, which no
                            // other distance box uses.
                            txtACDisP.PreviewKeyDown += txtACDis_PreviewKeyDown2;
                            Grid.SetRow(txtACDisP, 1);
                            Grid.SetColumn(txtACDisP, 1);
                            vr.Children.Add(txtACDisP);

                            nz.Content = vr;
                        }

                        thisGrid2.Children.Add(nz);

                        // 267 = 177 + 80 + 10.
                        nz.Margin = new Thickness(0, 267, 0, 0);
                        nz.Height = 80;
                    }

                    // GroupBox  (polygon options)
                    {
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Polygon Styles";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //           ShowGridLines off
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);
                            nj.ColumnDefinitions.Add(c2);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();
                            RowDefinition r3 = new RowDefinition();
                            // The Polygon Styles grid has four rows: opacity, colour, texture and
                            // UV map.
                            RowDefinition r4 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);
                            nj.RowDefinitions.Add(r2);
                            nj.RowDefinitions.Add(r3);
                            nj.RowDefinitions.Add(r4);

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Opacity:";
                                Grid.SetRow(l1, 0);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   TextBox
                            {
                                // txtOpacity is a field, unlike the Lines thickness box, and
                                // starts at "1".
                                txtOpacity = new TextBox();
                                txtOpacity.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtOpacity.Height = 22;
                                txtOpacity.Text = "1";
                                txtOpacity.PreviewKeyDown += txtOpacity_PreviewKeyDown;
                                Grid.SetRow(txtOpacity, 0);
                                Grid.SetColumn(txtOpacity, 1);
                                nj.Children.Add(txtOpacity);
                            }

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Color:";
                                Grid.SetRow(l1, 1);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   ColorPicker
                            {
                                // pickPolygonColor starts on the preset applied by
                                // selectBlueColor.
                                pickPolygonColor = new ColorPicker3DVD();
                                pickPolygonColor.selectBlueColor();

                                Grid.SetRow(pickPolygonColor, 1);
                                Grid.SetColumn(pickPolygonColor, 1);
                                nj.Children.Add(pickPolygonColor);
                            }

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Texture:";
                                Grid.SetRow(l1, 2);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   ComboBox
                            {

                                // ComTextures is a field. When built, it holds only the Use Color
                                // item, and this method adds no texture entries to it.
                                ComTextures = new ComboBox();
                                ComTextures.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ComTextures.Height = 22;
                                ComTextures.Background = System.Windows.Media.Brushes.LightBlue;
                                ComTextures.SelectionChanged += ComTextures_SelectionChanged;

                                System.Windows.Controls.ComboBoxItem mrbitem = new ComboBoxItem();
                                mrbitem.Content = "Use Color";
                                mrbitem.IsSelected = true;
                                ComTextures.Items.Add(mrbitem);

                                Grid.SetRow(ComTextures, 2);
                                Grid.SetColumn(ComTextures, 1);
                                nj.Children.Add(ComTextures);
                            }

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "UV Map:";
                                Grid.SetRow(l1, 3);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   Button
                            {
                                Button PalBtnConfigUVMap = new Button();
                                PalBtnConfigUVMap.Content = "Configure";
                                PalBtnConfigUVMap.Height = 22;
                                // The handler is wrapped in an explicit RoutedEventHandler. This
                                // behaves the same as attaching the method group directly, as the
                                // other controls do.
                                PalBtnConfigUVMap.Click += new RoutedEventHandler(btnUVMapConfigure_Click);

                                Grid.SetRow(PalBtnConfigUVMap, 3);
                                Grid.SetColumn(PalBtnConfigUVMap, 1);
                                nj.Children.Add(PalBtnConfigUVMap);
                            }

                            n1.Content = nj;
                        }

                        thisGrid2.Children.Add(n1);
                        // 357 = 267 + 80 + 10. The box is 132 tall for its four rows.
                        n1.Margin = new Thickness(0, 357, 0, 0);
                        n1.Height = 132;
                    }

                    // GroupBox  (polygon registry)
                    {
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Edit / Delete Polygons";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //        Grid
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();

                            c1.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);

                            ToggleButton btnPolygonRegistry = new ToggleButton();
                            btnPolygonRegistry.Click += this.polygonRegistryBtn_Click;
                            btnPolygonRegistry.Content = "Open Polygon Editor";
                            btnPolygonRegistry.Margin = new Thickness(5, 8, 5, 5);
                            nj.Children.Add(btnPolygonRegistry);

                            n1.Content = nj;
                        }

                        thisGrid2.Children.Add(n1);
                        // 499 = 357 + 132 + 10. The Polygons panel ends at 559.
                        n1.Margin = new Thickness(0, 499, 0, 0);
                        n1.Height = 60;
                    }

                    // Polygons becomes the second node of the tree.
                    thisTvItem_2.Items.Add(thisGrid2);
                    thisTv1.Items.Add(thisTvItem_2);
                }   

                // Text Segment
                {
                    //  TreeViewItem
                    //    Grid (3)
                    //      GrounBox  (drawing | view from )
                    //        Grid
                    //           chkSetDrawingPointer + chkSetDrawFromCoordinates
                    //           TextBox Value
                    //           TextBox  Group    (drawing params)
                    thisTvItem_3 = new TreeViewItem();
                    // The Text node has a draw box holding the text value, followed by reposition,
                    // auto-connect, style and editor boxes.
                    thisTvItem_3.Header = "Text";
                    thisTvItem_3.Margin = new Thickness(3, 5, 5, 6);
                    thisTvItem_3.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisTvItem_3.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    thisGrid3 = new Grid();
                    thisGrid3.Width = startSplitRightWidth();
                    thisGrid3.Focusable = false;
                    thisGrid3.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisGrid3.Margin = new Thickness(-7, 2, 2, 2);

                    //    GrounBox  (drawing | view from )
                    {
                        GroupBox ng = new GroupBox();
                        ng.Header = "Draw Text";
                        ng.HorizontalAlignment = HorizontalAlignment.Stretch;
                        ng.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        ng.VerticalAlignment = VerticalAlignment.Top;

                        //      Grid
                        //        chkSetDrawingPointer + chkSetDrawFromCoordinates
                        {
                            Grid ig = new Grid();
                            ig.HorizontalAlignment = HorizontalAlignment.Stretch;
                            ig.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(60, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.5, GridUnitType.Star);

                            ig.ColumnDefinitions.Add(c1);
                            ig.ColumnDefinitions.Add(c2);

                            RowDefinition r1 = new RowDefinition();
                            r1.Height = new GridLength(33, GridUnitType.Pixel);
                            RowDefinition r2 = new RowDefinition();
                            r2.Height = new GridLength(33, GridUnitType.Pixel);
                            RowDefinition r3 = new RowDefinition();
                            // All four rows here are fixed at 33 pixels, unlike the Lines and
                            // Polygons draw boxes, whose last rows use star heights. That gives 4
                            // × 33 = 132 pixels of rows inside a 154-pixel GroupBox.
                            r3.Height = new GridLength(33, GridUnitType.Pixel);
                            RowDefinition r4 = new RowDefinition();
                            r4.Height = new GridLength(33, GridUnitType.Pixel);

                            ig.RowDefinitions.Add(r1);
                            ig.RowDefinitions.Add(r2);
                            ig.RowDefinitions.Add(r3);
                            ig.RowDefinitions.Add(r4);

                            ig.ShowGridLines = false;

                            // The text mode toggles follow the Lines pattern, with Set Drawing
                            // Mode in row 1 and Draw From Coors in row 0, each with its own
                            // Text-specific handler.
                            chkSetDrawingPointerText = new ToggleButton();
                            chkSetDrawingPointerText.Click += chkSetDrawingPointerText_Click;
                            chkSetDrawingPointerText.Content = "Set Drawing Mode";
                            chkSetDrawingPointerText.Margin = new Thickness(5, 8, 0, 5);

                            Grid.SetRow(chkSetDrawingPointerText, 1);
                            Grid.SetColumn(chkSetDrawingPointerText, 0);
                            Grid.SetColumnSpan(chkSetDrawingPointerText, 2);

                            ig.Children.Add(chkSetDrawingPointerText);


                            chkSetDrawFromCoordinatesText = new ToggleButton();
                            chkSetDrawFromCoordinatesText.Click += chkSetDrawFromCoordinatesText_Click;
                            chkSetDrawFromCoordinatesText.Content = "Draw From Coors";
                            chkSetDrawFromCoordinatesText.Margin = new Thickness(5, 8, 0, 5);

                            Grid.SetRow(chkSetDrawFromCoordinatesText, 0);
                            Grid.SetColumn(chkSetDrawFromCoordinatesText, 0);
                            Grid.SetColumnSpan(chkSetDrawFromCoordinatesText, 2);

                            ig.Children.Add(chkSetDrawFromCoordinatesText);

                            //           TextBox Value
                            {
                                //   Label
                                {
                                    Label tl = new Label();
                                    tl.Content = "Text:";
                                    Grid.SetRow(tl, 2);
                                    Grid.SetColumn(tl, 0);
                                    ig.Children.Add(tl);
                                }

                                //   TextBox
                                {
                                    // txtTValue starts empty. Its only wiring is
                                    // txtTextValue_PreviewKeyDown.
                                    txtTValue = new TextBox();

                                    txtTValue.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    txtTValue.Height = 22;
                                    txtTValue.Text = "";
                                    txtTValue.PreviewKeyDown += txtTextValue_PreviewKeyDown;
                                    Grid.SetRow(txtTValue, 2);
                                    Grid.SetColumn(txtTValue, 1);
                                    ig.Children.Add(txtTValue);
                                }
                            }

                            //  TextBox  Group    (drawing params)
                            Label vl = new Label();
                            vl.Content = "Group:";
                            Grid.SetRow(vl, 3);
                            Grid.SetColumn(vl, 0);
                            ig.Children.Add(vl);

                            // txtTGroup in row 3 is the group field for text and uses the shared
                            // group handler.
                            txtTGroup = new TextBox();
                            txtTGroup.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtTGroup.Height = 22;
                            txtTGroup.Text = "0";
                            txtTGroup.PreviewKeyDown += txtGroup_PreviewKeyDown;
                            Grid.SetRow(txtTGroup, 3);
                            Grid.SetColumn(txtTGroup, 1);
                            ig.Children.Add(txtTGroup);

                            ng.Content = ig;

                        }

                        thisGrid3.Children.Add(ng);
                        ng.Margin = new Thickness(0, 0, 0, 0);
                        // The box is 154 tall. The next box starts at 0 + 154 + 10 = 164.
                        ng.Height = 154;
                    }

                    //  TreeViewItem
                    //    Grid (3)
                    //      GrounBox  (repo)
                    //        Grid
                    //           TextBox
                    {
                        GroupBox nh = new GroupBox();
                        nh.Header = "Reposition Pointer";
                        nh.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nh.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nh.VerticalAlignment = VerticalAlignment.Top;

                        ///        Grid
                        {
                            Grid nr = new Grid();
                            nr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nr.VerticalAlignment = VerticalAlignment.Top;
                            nr.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Cycle);

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            ColumnDefinition c3 = new ColumnDefinition();
                            ColumnDefinition c4 = new ColumnDefinition();
                            ColumnDefinition c5 = new ColumnDefinition();
                            ColumnDefinition c6 = new ColumnDefinition();

                            c1.Width = new GridLength(15, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.35, GridUnitType.Star);
                            c3.Width = new GridLength(15, GridUnitType.Pixel);
                            c4.Width = new GridLength(0.35, GridUnitType.Star);
                            c5.Width = new GridLength(15, GridUnitType.Pixel);
                            c6.Width = new GridLength(0.35, GridUnitType.Star);

                            nr.ColumnDefinitions.Add(c1);
                            nr.ColumnDefinitions.Add(c2);
                            nr.ColumnDefinitions.Add(c3);
                            nr.ColumnDefinitions.Add(c4);
                            nr.ColumnDefinitions.Add(c5);
                            nr.ColumnDefinitions.Add(c6);

                            nr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nr.RowDefinitions.Add(r1);
                            nr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Press Cntrl+P To Use";

                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            Grid.SetColumnSpan(vl1, 6);

                            nr.Children.Add(vl1);

                            Label l1 = new Label();
                            l1.FontSize = 10;
                            l1.Content = "X";
                            Grid.SetRow(l1, 1);
                            Grid.SetColumn(l1, 0);
                            nr.Children.Add(l1);
                            // txtXAxis3 to txtZAxis3 are the Text copies of the coordinate fields.
                            txtXAxis3 = new TextBox();
                            txtXAxis3.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtXAxis3.Height = 22;
                            txtXAxis3.TabIndex = 11;
                            Grid.SetRow(txtXAxis3, 1);
                            Grid.SetColumn(txtXAxis3, 1);
                            txtXAxis3.PreviewKeyDown += txtXAxis_PreviewKeyDown; ;
                            txtXAxis3.GotKeyboardFocus += txtXAxis_GotKeyboardFocus;
                            txtXAxis3.GotMouseCapture += txtXAxis_GotMouseCapture;
                            nr.Children.Add(txtXAxis3);


                            Label l2 = new Label();
                            l2.FontSize = 10;
                            l2.Content = "Y";
                            Grid.SetRow(l2, 1);
                            Grid.SetColumn(l2, 2);
                            nr.Children.Add(l2);
                            txtYAxis3 = new TextBox();
                            txtYAxis3.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtYAxis3.Height = 22;
                            txtYAxis3.TabIndex = 12;
                            Grid.SetRow(txtYAxis3, 1);
                            Grid.SetColumn(txtYAxis3, 3);
                            txtYAxis3.PreviewKeyDown += txtYAxis_PreviewKeyDown; ;
                            txtYAxis3.GotKeyboardFocus += txtYAxis_GotKeyboardFocus;
                            txtYAxis3.GotMouseCapture += txtYAxis_GotMouseCapture;
                            nr.Children.Add(txtYAxis3);


                            Label l3 = new Label();
                            l3.FontSize = 10;
                            l3.Content = "Z";
                            Grid.SetRow(l3, 1);
                            Grid.SetColumn(l3, 4);
                            nr.Children.Add(l3);
                            txtZAxis3 = new TextBox();
                            txtZAxis3.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtZAxis3.Height = 22;
                            txtZAxis3.TabIndex = 13;
                            Grid.SetRow(txtZAxis3, 1);
                            Grid.SetColumn(txtZAxis3, 6);
                            txtZAxis3.PreviewKeyDown += txtZAxis_PreviewKeyDown; ;
                            txtZAxis3.GotKeyboardFocus += txtZAxis_GotKeyboardFocus;
                            txtZAxis3.GotMouseCapture += txtZAxis_GotMouseCapture;
                            nr.Children.Add(txtZAxis3);

                            nh.Content = nr;
                        }

                        thisGrid3.Children.Add(nh);
                        // 164 = 0 + 154 + 10.
                        nh.Margin = new Thickness(0, 164, 0, 0);
                        nh.Height = 80;
                    }

                    // GrounBox  (auto connectr options)
                    {
                        GroupBox nz = new GroupBox();
                        nz.Header = "Auto Connect Lines";
                        nz.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nz.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nz.VerticalAlignment = VerticalAlignment.Top;

                        //        Grid
                        {
                            Grid vr = new Grid();
                            vr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            vr.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            vr.ColumnDefinitions.Add(c1);
                            vr.ColumnDefinitions.Add(c2);

                            vr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            vr.RowDefinitions.Add(r1);
                            vr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Status:";
                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            vr.Children.Add(vl1);

                            //   ComboBox
                            {
                                // ACStatusT shares ACStatus_SelectionChanged with the Lines and
                                // Lights status combos.
                                ACStatusT= new ComboBox();

                                ACStatusT.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ACStatusT.Height = 22;
                                ACStatusT.Background = System.Windows.Media.Brushes.LightBlue;
                                ACStatusT.SelectionChanged += ACStatus_SelectionChanged;

                                System.Windows.Controls.ComboBoxItem titem1 = new ComboBoxItem();
                                titem1.Content = "Active";
                                titem1.IsSelected = true;
                                ACStatusT.Items.Add(titem1);

                                System.Windows.Controls.ComboBoxItem titem2 = new ComboBoxItem();
                                titem2.Content = "Disabled";
                                ACStatusT.Items.Add(titem2);

                                Grid.SetRow(ACStatusT, 0);
                                Grid.SetColumn(ACStatusT, 1);
                                vr.Children.Add(ACStatusT);

                            }

                            Label vl2 = new Label();
                            vl2.Content = "Distance:";
                            Grid.SetRow(vl2, 1);
                            Grid.SetColumn(vl2, 0);
                            vr.Children.Add(vl2);

                            txtACDisT = new TextBox();
                            txtACDisT.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtACDisT.Height = 22;
                            txtACDisT.Text = "3";
                            // txtACDisT shares txtACDis_PreviewKeyDown with txtACDisL and
                            // txtACDisLi.
                            txtACDisT.PreviewKeyDown += txtACDis_PreviewKeyDown;
                            Grid.SetRow(txtACDisT, 1);
                            Grid.SetColumn(txtACDisT, 1);
                            vr.Children.Add(txtACDisT);

                            nz.Content = vr;
                        }

                        thisGrid3.Children.Add(nz);
                        // 254 = 164 + 80 + 10.
                        nz.Margin = new Thickness(0, 254, 0, 0);
                        nz.Height = 80;
                    }

                    //  TreeViewItem
                    //    Grid (3)
                    //      GroupBox (text style)
                    {
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Text Styles";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //           ShowGridLines off
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);
                            nj.ColumnDefinitions.Add(c2);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();
                            RowDefinition r3 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);
                            nj.RowDefinitions.Add(r2);
                            nj.RowDefinitions.Add(r3);

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Size:";
                                Grid.SetRow(l1, 0);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   TextBox
                            {
                                // txtSize is a local that starts at "11". Like txtThickness, it
                                // can be found later only through the visual tree or as the sender
                                // of txtSize_PreviewKeyDown.
                                TextBox txtSize = new TextBox();
                                txtSize.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtSize.Height = 22;
                                txtSize.Text = "11";
                                txtSize.PreviewKeyDown += txtSize_PreviewKeyDown;
                                Grid.SetRow(txtSize, 0);
                                Grid.SetColumn(txtSize, 1);
                                nj.Children.Add(txtSize);
                            }

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Overlay:";
                                Grid.SetRow(l1, 1);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   ComboBox
                            {

                                // ComTOverlay is a field with No preselected at index 0 and Yes at
                                // index 1. Setting IsSelected = false on the second item repeats
                                // the default.
                                ComTOverlay = new ComboBox();
                                ComTOverlay.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ComTOverlay.Height = 22;
                                ComTOverlay.Background = System.Windows.Media.Brushes.LightBlue;
                                ComTOverlay.SelectionChanged += ComTOverlay_SelectionChanged;

                                System.Windows.Controls.ComboBoxItem titem4 = new ComboBoxItem();
                                titem4.Content = "No";
                                titem4.IsSelected = true;
                                ComTOverlay.Items.Add(titem4);

                                System.Windows.Controls.ComboBoxItem titem5 = new ComboBoxItem();
                                titem5.Content = "Yes";
                                titem5.IsSelected = false;
                                ComTOverlay.Items.Add(titem5);

                                Grid.SetRow(ComTOverlay, 1);
                                Grid.SetColumn(ComTOverlay, 1);
                                nj.Children.Add(ComTOverlay);
                            }

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Color:";
                                Grid.SetRow(l1, 2);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   ColorPicker
                            {
                                // pickTextColor starts on the selectBlackColor preset, the same
                                // call used for the line colour.
                                pickTextColor = new ColorPicker3DVD();
                                pickTextColor.selectBlackColor();

                                Grid.SetRow(pickTextColor, 2);
                                Grid.SetColumn(pickTextColor, 1);
                                nj.Children.Add(pickTextColor);
                            }

                            n1.Content = nj;
                        }

                        thisGrid3.Children.Add(n1);
                        // 344 = 254 + 80 + 10.
                        n1.Margin = new Thickness(0, 344, 0, 0);
                        n1.Height = 108;
                    }

                    // GroupBox  (text registry)
                    {
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Edit / Delete Text";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //        Grid
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();

                            c1.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);

                            // This local has the same name, btnLineRegistry, as the Lines editor
                            // button but lives in its own block scope. It is wired to
                            // TextRegistryBtn_Click.
                            ToggleButton btnLineRegistry = new ToggleButton();
                            btnLineRegistry.Click += this.TextRegistryBtn_Click;
                            btnLineRegistry.Content = "Open Text Editor";
                            btnLineRegistry.Margin = new Thickness(5, 8, 5, 5);
                            nj.Children.Add(btnLineRegistry);

                            n1.Content = nj;
                        }

                        thisGrid3.Children.Add(n1);
                        // 462 = 344 + 108 + 10. The Text panel ends at 522.
                        n1.Margin = new Thickness(0, 462, 0, 0);
                        n1.Height = 60;
                    }

                    thisTvItem_3.Items.Add(thisGrid3);
                    thisTv1.Items.Add(thisTvItem_3);
                }

                // Lights Segment
                {
                    //  TreeViewItem
                    //    Grid (4)
                    //        GroupBox
                    thisTvItem_4 = new TreeViewItem();
                    // The Lights node is stored in thisGrid14 although it is the fourth node. The
                    // grid field numbers do not follow the node order: Textures uses thisGrid12,
                    // Extruder thisGrid8, Plane thisGrid10, Sphere thisGrid11 and Object 3D
                    // thisGrid13.
                    thisTvItem_4.Header = "Lights";
                    thisTvItem_4.Margin = new Thickness(3, 5, 5, 6);
                    thisTvItem_4.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisTvItem_4.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    thisGrid14 = new Grid();
                    thisGrid14.Width = startSplitRightWidth();
                    thisGrid14.Focusable = false;
                    thisGrid14.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisGrid14.Margin = new Thickness(-7, 2, 2, 2);

                    //          GrouBox
                    {
                        GroupBox bp1 = new GroupBox();
                        bp1.Header = "Draw Light";
                        bp1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        bp1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        bp1.VerticalAlignment = VerticalAlignment.Top;
                        //          Grid 
                        {
                            Grid hj1 = new Grid();
                            hj1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            hj1.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            // Only rx1 gets a fixed height of 33 pixels. rx2 and rx3 keep the
                            // default one-star height and split what is left.
                            RowDefinition rx1 = new RowDefinition();
                            RowDefinition rx2 = new RowDefinition();
                            RowDefinition rx3 = new RowDefinition();

                            c1.Width = new GridLength(70, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);
                            rx1.Height = new GridLength(33, GridUnitType.Pixel);
                            hj1.RowDefinitions.Add(rx1);
                            hj1.RowDefinitions.Add(rx2);
                            hj1.RowDefinitions.Add(rx3);

                            hj1.ColumnDefinitions.Add(c1);
                            hj1.ColumnDefinitions.Add(c2);

                            hj1.ShowGridLines = false;

                            {
                                // ToggleButton
                                chkSetDrawingPointerLight = new ToggleButton();
                                chkSetDrawingPointerLight.Click += chkSetDrawingPointerLight_Click;
                                chkSetDrawingPointerLight.Content = "Set Drawing Mode";
                                chkSetDrawingPointerLight.Margin = new Thickness(5, 8, 0, 5);

                                Grid.SetRow(chkSetDrawingPointerLight, 0);
                                Grid.SetColumn(chkSetDrawingPointerLight, 0);
                                Grid.SetColumnSpan(chkSetDrawingPointerLight, 2);

                                hj1.Children.Add(chkSetDrawingPointerLight);


                                // Label
                                Label jh4 = new Label();
                                jh4.Content = "Type:";
                                Grid.SetRow(jh4, 1);
                                Grid.SetColumn(jh4, 0);
                                hj1.Children.Add(jh4);


                                // ComboBox
                                ComboBox ComLiType = new ComboBox();

                                ComLiType.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ComLiType.Height = 22;
                                ComLiType.Background = System.Windows.Media.Brushes.LightBlue;
                                ComLiType.SelectionChanged += ComLiType_SelectionChanged;

                                System.Windows.Controls.ComboBoxItem cui1 = new ComboBoxItem();
                                cui1.Content = "Point";
                                cui1.IsSelected = true;
                                ComLiType.Items.Add(cui1);


                                Grid.SetRow(ComLiType, 1);
                                Grid.SetColumn(ComLiType, 1);

                                hj1.Children.Add(ComLiType);

                                Label jh5 = new Label();
                                jh5.Content = "For Group:";
                                Grid.SetRow(jh5, 2);
                                Grid.SetColumn(jh5, 0);
                                hj1.Children.Add(jh5);


                                // txtLiGroup is labelled For Group: but is wired to the same
                                // txtGroup_PreviewKeyDown as the drawing group boxes.
                                txtLiGroup = new TextBox();
                                txtLiGroup.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtLiGroup.Height = 22;
                                txtLiGroup.Text = "0";
                                txtLiGroup.PreviewKeyDown += txtGroup_PreviewKeyDown;
                                Grid.SetRow(txtLiGroup, 2);
                                Grid.SetColumn(txtLiGroup, 1);
                                hj1.Children.Add(txtLiGroup);
                            }

                            bp1.Content = hj1;
                        }
                        thisGrid14.Children.Add(bp1);
                        bp1.Margin = new Thickness(0, 0, 0, 0);
                        // The box is 115 tall, like the Lines draw box, so the reposition box
                        // again starts at 125.
                        bp1.Height = 115;
                    }

                    //      GrounBox  (repo)
                    {
                        GroupBox nh = new GroupBox();
                        nh.Header = "Reposition Pointer";
                        nh.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nh.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nh.VerticalAlignment = VerticalAlignment.Top;

                        ///        Grid
                        {
                            Grid nr = new Grid();
                            nr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nr.VerticalAlignment = VerticalAlignment.Top;
                            nr.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Cycle);

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            ColumnDefinition c3 = new ColumnDefinition();
                            ColumnDefinition c4 = new ColumnDefinition();
                            ColumnDefinition c5 = new ColumnDefinition();
                            ColumnDefinition c6 = new ColumnDefinition();

                            c1.Width = new GridLength(15, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.35, GridUnitType.Star);
                            c3.Width = new GridLength(15, GridUnitType.Pixel);
                            c4.Width = new GridLength(0.35, GridUnitType.Star);
                            c5.Width = new GridLength(15, GridUnitType.Pixel);
                            c6.Width = new GridLength(0.35, GridUnitType.Star);

                            nr.ColumnDefinitions.Add(c1);
                            nr.ColumnDefinitions.Add(c2);
                            nr.ColumnDefinitions.Add(c3);
                            nr.ColumnDefinitions.Add(c4);
                            nr.ColumnDefinitions.Add(c5);
                            nr.ColumnDefinitions.Add(c6);

                            nr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nr.RowDefinitions.Add(r1);
                            nr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Press Cntrl+P To Use";

                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            Grid.SetColumnSpan(vl1, 6);

                            nr.Children.Add(vl1);

                            Label l1 = new Label();
                            l1.FontSize = 10;
                            l1.Content = "X";
                            Grid.SetRow(l1, 1);
                            Grid.SetColumn(l1, 0);
                            nr.Children.Add(l1);
                            // txtXAxis4 to txtZAxis4 are the Lights copies of the coordinate
                            // fields.
                            txtXAxis4 = new TextBox();
                            txtXAxis4.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtXAxis4.Height = 22;
                            txtXAxis4.TabIndex = 11;
                            Grid.SetRow(txtXAxis4, 1);
                            Grid.SetColumn(txtXAxis4, 1);
                            txtXAxis4.PreviewKeyDown += txtXAxis_PreviewKeyDown; ;
                            txtXAxis4.GotKeyboardFocus += txtXAxis_GotKeyboardFocus;
                            txtXAxis4.GotMouseCapture += txtXAxis_GotMouseCapture;
                            nr.Children.Add(txtXAxis4);


                            Label l2 = new Label();
                            l2.FontSize = 10;
                            l2.Content = "Y";
                            Grid.SetRow(l2, 1);
                            Grid.SetColumn(l2, 2);
                            nr.Children.Add(l2);
                            txtYAxis4 = new TextBox();
                            txtYAxis4.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtYAxis4.Height = 22;
                            txtYAxis4.TabIndex = 12;
                            Grid.SetRow(txtYAxis4, 1);
                            Grid.SetColumn(txtYAxis4, 3);
                            txtYAxis4.PreviewKeyDown += txtYAxis_PreviewKeyDown; ;
                            txtYAxis4.GotKeyboardFocus += txtYAxis_GotKeyboardFocus;
                            txtYAxis4.GotMouseCapture += txtYAxis_GotMouseCapture;
                            nr.Children.Add(txtYAxis4);


                            Label l3 = new Label();
                            l3.FontSize = 10;
                            l3.Content = "Z";
                            Grid.SetRow(l3, 1);
                            Grid.SetColumn(l3, 4);
                            nr.Children.Add(l3);
                            txtZAxis4 = new TextBox();
                            txtZAxis4.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtZAxis4.Height = 22;
                            txtZAxis4.TabIndex = 13;
                            Grid.SetRow(txtZAxis4, 1);
                            Grid.SetColumn(txtZAxis4, 6);
                            txtZAxis4.PreviewKeyDown += txtZAxis_PreviewKeyDown; ;
                            txtZAxis4.GotKeyboardFocus += txtZAxis_GotKeyboardFocus;
                            txtZAxis4.GotMouseCapture += txtZAxis_GotMouseCapture;
                            nr.Children.Add(txtZAxis4);

                            nh.Content = nr;
                        }

                        thisGrid14.Children.Add(nh);
                        // 125 = 0 + 115 + 10.
                        nh.Margin = new Thickness(0, 125, 0, 0);
                        nh.Height = 80;
                    }

                    //      GrounBox  (auto connectr options)
                    {
                        GroupBox nz = new GroupBox();
                        nz.Header = "Auto Connect Lines";
                        nz.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nz.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nz.VerticalAlignment = VerticalAlignment.Top;

                        //        Grid
                        {
                            Grid vr = new Grid();
                            vr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            vr.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            vr.ColumnDefinitions.Add(c1);
                            vr.ColumnDefinitions.Add(c2);

                            vr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            vr.RowDefinitions.Add(r1);
                            vr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Status:";
                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            vr.Children.Add(vl1);

                            //   ComboBox
                            {
                                // ACStatusLi joins Lines and Text on ACStatus_SelectionChanged.
                                ACStatusLi = new ComboBox();

                                ACStatusLi.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ACStatusLi.Height = 22;
                                ACStatusLi.Background = System.Windows.Media.Brushes.LightBlue;
                                ACStatusLi.SelectionChanged += ACStatus_SelectionChanged;

                                System.Windows.Controls.ComboBoxItem litem1 = new ComboBoxItem();
                                litem1.Content = "Active";
                                litem1.IsSelected = true;
                                ACStatusLi.Items.Add(litem1);

                                System.Windows.Controls.ComboBoxItem litem2 = new ComboBoxItem();
                                litem2.Content = "Disabled";
                                ACStatusLi.Items.Add(litem2);

                                Grid.SetRow(ACStatusLi, 0);
                                Grid.SetColumn(ACStatusLi, 1);
                                vr.Children.Add(ACStatusLi);

                            }

                            Label vl2 = new Label();
                            vl2.Content = "Distance:";
                            Grid.SetRow(vl2, 1);
                            Grid.SetColumn(vl2, 0);
                            vr.Children.Add(vl2);

                            txtACDisLi = new TextBox();
                            txtACDisLi.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtACDisLi.Height = 22;
                            txtACDisLi.Text = "3";
                            txtACDisLi.PreviewKeyDown += txtACDis_PreviewKeyDown;
                            Grid.SetRow(txtACDisLi, 1);
                            Grid.SetColumn(txtACDisLi, 1);
                            vr.Children.Add(txtACDisLi);

                            nz.Content = vr;
                        }

                        thisGrid14.Children.Add(nz);
                        // 215 = 125 + 80 + 10. The box ends at 295.
                        nz.Margin = new Thickness(0, 215, 0, 0);
                        nz.Height = 80;
                    }

                    //      GroupBox (light style)
                    {
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Light Styles";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //           ShowGridLines off
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);
                            nj.ColumnDefinitions.Add(c2);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);
                            nj.RowDefinitions.Add(r2);

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Intensity:";
                                Grid.SetRow(l1, 0);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   TextBox
                            {
                                // txtIntensity is a local that starts at "1". It can be reached
                                // later only as the sender of txtIntensity_PreviewKeyDown or
                                // through the visual tree.
                                TextBox txtIntensity = new TextBox();
                                txtIntensity.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtIntensity.Height = 22;
                                txtIntensity.Text = "1";
                                txtIntensity.PreviewKeyDown += txtIntensity_PreviewKeyDown;
                                Grid.SetRow(txtIntensity, 0);
                                Grid.SetColumn(txtIntensity, 1);
                                nj.Children.Add(txtIntensity);
                            }

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Color:";
                                Grid.SetRow(l1, 1);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   ColorPicker
                            {
                                // pickLightColor starts on the selectYellowColor preset.
                                pickLightColor = new ColorPicker3DVD();
                                pickLightColor.selectYellowColor();

                                Grid.SetRow(pickLightColor, 1);
                                Grid.SetColumn(pickLightColor, 1);
                                nj.Children.Add(pickLightColor);
                            }

                            n1.Content = nj;
                        }

                        thisGrid14.Children.Add(n1);
                        // The top of 307 leaves a 12-pixel gap after the auto-connect box (215 +
                        // 80 = 295), two pixels more than the 10 used between the other boxes. At
                        // 83 tall, the box ends at 390.
                        n1.Margin = new Thickness(0, 307, 0, 0);
                        n1.Height = 83;
                    }

                    // GroupBox  (light registry)
                    {
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Edit / Delete Lights";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //        Grid
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();

                            c1.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);

                            ToggleButton btnLightRegistry = new ToggleButton();
                            btnLightRegistry.Click += this.lightRegistryBtn_Click;
                            btnLightRegistry.Content = "Open Light Editor";
                            btnLightRegistry.Margin = new Thickness(5, 8, 5, 5);
                            nj.Children.Add(btnLightRegistry);

                            n1.Content = nj;
                        }

                        thisGrid14.Children.Add(n1);
                        // The top of 403 leaves 13 pixels after the style box, which ends at 307 +
                        // 83 = 390. The Lights panel ends at 463.
                        n1.Margin = new Thickness(0, 403, 0, 0);
                        n1.Height = 60;
                    }

                    thisTvItem_4.Items.Add(thisGrid14);
                    thisTv1.Items.Add(thisTvItem_4);
                }

                // Textures Segment
                {
                    //  TreeViewItem
                    //    Grid (5)
                    //        GroupBox
                    thisTvItem_5 = new TreeViewItem();
                    // The Textures node holds only one box with an editor button. It has no
                    // drawing mode, reposition or auto-connect box, and no coordinate fields
                    // numbered 5 are created in this method.
                    thisTvItem_5.Header = "Textures";
                    thisTvItem_5.Margin = new Thickness(3, 5, 5, 6);
                    thisTvItem_5.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisTvItem_5.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    thisGrid12 = new Grid();
                    thisGrid12.Width = startSplitRightWidth();
                    thisGrid12.Focusable = false;
                    thisGrid12.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisGrid12.Margin = new Thickness(-7, 2, 2, 2);

                    //          GrouBox
                    {
                        GroupBox bp1 = new GroupBox();
                        bp1.Header = "Create / Edit Textures";
                        bp1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        bp1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        bp1.VerticalAlignment = VerticalAlignment.Top;
                        //          Grid 
                        {
                            Grid hj1 = new Grid();
                            hj1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            hj1.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            RowDefinition rx1 = new RowDefinition();

                            c1.Width = new GridLength(1, GridUnitType.Star);
                            hj1.RowDefinitions.Add(rx1);

                            hj1.ColumnDefinitions.Add(c1);

                            hj1.ShowGridLines = false;

                            {
                                // ToggleButton
                                ToggleButton portalRegistryBtn = new ToggleButton();
                                // The local is named portalRegistryBtn but is wired to
                                // textureRegistryBtn_Click.
                                portalRegistryBtn.Click += this.textureRegistryBtn_Click;
                                portalRegistryBtn.Content = "Open Texture Editor";
                                portalRegistryBtn.Margin = new Thickness(5, 8, 5, 5);
                                hj1.Children.Add(portalRegistryBtn);
                            }

                            bp1.Content = hj1;
                        }
                        thisGrid12.Children.Add(bp1);
                        // This box sits at a top margin of 5, where the first box of every other
                        // panel uses 0.
                        bp1.Margin = new Thickness(0, 5, 0, 0);
                        bp1.Height = 60;
                    }

                    thisTvItem_5.Items.Add(thisGrid12);
                    thisTv1.Items.Add(thisTvItem_5);
                }

                // Extruder Segment
                {
                    //  TreeViewItem
                    //    Grid (6)
                    //        GroupBox
                    thisTvItem_6 = new TreeViewItem();
                    // The Geometry Extruder node has the tallest draw box of all, with nine
                    // 33-pixel rows.
                    thisTvItem_6.Header = "Geometry Extruder";
                    thisTvItem_6.Margin = new Thickness(3, 5, 5, 6);
                    thisTvItem_6.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisTvItem_6.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    thisGrid8 = new Grid();
                    thisGrid8.Width = startSplitRightWidth();
                    thisGrid8.Focusable = false;
                    thisGrid8.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisGrid8.Margin = new Thickness(-7, 2, 2, 2);

                    //          GrouBox
                    {
                        GroupBox bp1 = new GroupBox();
                        bp1.Header = "Draw Extruded Figure";
                        bp1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        bp1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        bp1.VerticalAlignment = VerticalAlignment.Top;
                        //          Grid 
                        {
                            Grid hj1 = new Grid();
                            hj1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            hj1.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            RowDefinition rx1 = new RowDefinition();
                            RowDefinition rx2 = new RowDefinition();
                            RowDefinition rx3 = new RowDefinition();
                            RowDefinition rx4 = new RowDefinition();

                            RowDefinition rx5 = new RowDefinition();
                            RowDefinition rx6 = new RowDefinition();
                            RowDefinition rx7 = new RowDefinition();
                            RowDefinition rx8 = new RowDefinition();

                            RowDefinition rx9 = new RowDefinition();

                            // The 100-pixel label column makes room for labels such as Width/2
                            // Bottom:. The 0.5 weight on c2 again has no effect, because it is the
                            // only star column.
                            c1.Width = new GridLength(100, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.5, GridUnitType.Star);
                            rx1.Height = new GridLength(33, GridUnitType.Pixel);
                            rx2.Height = new GridLength(33, GridUnitType.Pixel);
                            rx3.Height = new GridLength(33, GridUnitType.Pixel);
                            rx4.Height = new GridLength(33, GridUnitType.Pixel);
                            rx5.Height = new GridLength(33, GridUnitType.Pixel);
                            rx6.Height = new GridLength(33, GridUnitType.Pixel);
                            rx7.Height = new GridLength(33, GridUnitType.Pixel);
                            rx8.Height = new GridLength(33, GridUnitType.Pixel);
                            // Nine fixed rows add up to 9 × 33 = 297 pixels. That leaves 23 pixels
                            // of the 320-pixel GroupBox for its header and border.
                            rx9.Height = new GridLength(33, GridUnitType.Pixel);

                            hj1.RowDefinitions.Add(rx1);
                            hj1.RowDefinitions.Add(rx2);
                            hj1.RowDefinitions.Add(rx3);
                            hj1.RowDefinitions.Add(rx4);
                            hj1.RowDefinitions.Add(rx5);
                            hj1.RowDefinitions.Add(rx6);
                            hj1.RowDefinitions.Add(rx7);
                            hj1.RowDefinitions.Add(rx8);
                            hj1.RowDefinitions.Add(rx9);

                            hj1.ColumnDefinitions.Add(c1);
                            hj1.ColumnDefinitions.Add(c2);

                            hj1.ShowGridLines = false;

                            {
                                // ToggleButton
                                chkSetDrawingPointerExtruder = new ToggleButton();
                                // The extruder toggle is wired to chkSetExtruderPointer_Click, a
                                // name that does not follow the field's name,
                                // chkSetDrawingPointerExtruder.
                                chkSetDrawingPointerExtruder.Click += chkSetExtruderPointer_Click;
                                chkSetDrawingPointerExtruder.Content = "Set Drawing Mode";
                                chkSetDrawingPointerExtruder.Margin = new Thickness(5, 8, 0, 5);

                                Grid.SetRow(chkSetDrawingPointerExtruder, 0);
                                Grid.SetColumn(chkSetDrawingPointerExtruder, 0);
                                Grid.SetColumnSpan(chkSetDrawingPointerExtruder, 2);

                                hj1.Children.Add(chkSetDrawingPointerExtruder);


                                // ComboBox
                                ComEXES = new ComboBox();

                                ComEXES.Margin = new Thickness(5, 0, 0, 0);
                                ComEXES.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ComEXES.Height = 22;
                                ComEXES.Background = System.Windows.Media.Brushes.LightBlue;
                                ComEXES.SelectionChanged += ComEXES_SelectionChanged;

                                System.Windows.Controls.ComboBoxItem cui1 = new ComboBoxItem();
                                cui1.Content = "Ending Open";
                                cui1.IsSelected = true;
                                ComEXES.Items.Add(cui1);

                                System.Windows.Controls.ComboBoxItem cui2 = new ComboBoxItem();
                                cui2.Content = "Ending Closed";
                                cui2.IsSelected = true;
                                ComEXES.Items.Add(cui2);


                                Grid.SetRow(ComEXES, 1);
                                Grid.SetColumn(ComEXES, 0);
                                Grid.SetColumnSpan(ComEXES, 2);

                                hj1.Children.Add(ComEXES);


                                // ComboBox
                                ComEXFT = new ComboBox();

                                ComEXFT.Margin = new Thickness(5, 0, 0, 0);
                                ComEXFT.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ComEXFT.Height = 22;
                                ComEXFT.Background = System.Windows.Media.Brushes.LightBlue;
                                ComEXFT.SelectionChanged += ComEXFT_SelectionChanged;

                                System.Windows.Controls.ComboBoxItem cui3 = new ComboBoxItem();
                                cui3.Content = "Double Faced";
                                cui3.IsSelected = true;
                                ComEXFT.Items.Add(cui3);

                                System.Windows.Controls.ComboBoxItem cui4 = new ComboBoxItem();
                                cui4.Content = "Front Faced";
                                ComEXFT.Items.Add(cui4);

                                System.Windows.Controls.ComboBoxItem cui5 = new ComboBoxItem();
                                cui5.Content = "Back Faced";
                                ComEXFT.Items.Add(cui5);


                                Grid.SetRow(ComEXFT, 2);
                                Grid.SetColumn(ComEXFT, 0);
                                Grid.SetColumnSpan(ComEXFT, 2);
                                hj1.Children.Add(ComEXFT);




                                // Label
                                Label jh4 = new Label();
                                jh4.Content = "Width/2 Top:";
                                Grid.SetRow(jh4, 3);
                                Grid.SetColumn(jh4, 0);
                                hj1.Children.Add(jh4);


                                // Textbox
                                txtEXRT = new TextBox();
                                txtEXRT.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtEXRT.Height = 22;
                                txtEXRT.Text = "5";
                                txtEXRT.PreviewKeyDown += txtEXRT_PreviewKeyDown;
                                Grid.SetRow(txtEXRT, 3);
                                Grid.SetColumn(txtEXRT, 1);
                                hj1.Children.Add(txtEXRT);


                                // Label
                                Label jh5 = new Label();
                                jh5.Content = "Width/2 Bottom:";
                                Grid.SetRow(jh5, 4);
                                Grid.SetColumn(jh5, 0);
                                hj1.Children.Add(jh5);


                                // Textbox
                                txtEXRB = new TextBox();
                                txtEXRB.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtEXRB.Height = 22;
                                txtEXRB.Text = "5";
                                txtEXRB.PreviewKeyDown += txtEXRB_PreviewKeyDown;
                                Grid.SetRow(txtEXRB, 4);
                                Grid.SetColumn(txtEXRB, 1);
                                hj1.Children.Add(txtEXRB);


                                // Label
                                Label jh6 = new Label();
                                jh6.Content = "#Blocks Width:";
                                Grid.SetRow(jh6, 5);
                                Grid.SetColumn(jh6, 0);
                                hj1.Children.Add(jh6);


                                // Textbox
                                txtEXSW = new TextBox();
                                txtEXSW.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtEXSW.Height = 22;
                                txtEXSW.Text = "4";
                                txtEXSW.PreviewKeyDown += txtEXSW_PreviewKeyDown;
                                Grid.SetRow(txtEXSW, 5);
                                Grid.SetColumn(txtEXSW, 1);
                                hj1.Children.Add(txtEXSW);


                                // Label
                                Label jh7 = new Label();
                                jh7.Content = "#Blocks Height:";
                                Grid.SetRow(jh7, 6);
                                Grid.SetColumn(jh7, 0);
                                hj1.Children.Add(jh7);


                                // Textbox
                                txtEXSH = new TextBox();
                                txtEXSH.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtEXSH.Height = 22;
                                txtEXSH.Text = "3";
                                txtEXSH.PreviewKeyDown += txtEXSH_PreviewKeyDown;
                                Grid.SetRow(txtEXSH, 6);
                                Grid.SetColumn(txtEXSH, 1);
                                hj1.Children.Add(txtEXSH);


                                // Label
                                Label jh8 = new Label();
                                jh8.Content = "Rotation:";
                                Grid.SetRow(jh8, 7);
                                Grid.SetColumn(jh8, 0);
                                hj1.Children.Add(jh8);


                                // Textbox
                                txtEXR = new TextBox();
                                txtEXR.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtEXR.Height = 22;
                                txtEXR.Text = "0";
                                txtEXR.PreviewKeyDown += txtEXR_PreviewKeyDown;
                                Grid.SetRow(txtEXR, 7);
                                Grid.SetColumn(txtEXR, 1);
                                hj1.Children.Add(txtEXR);


                                // Label
                                Label jh9 = new Label();
                                jh9.Content = "Group:";
                                Grid.SetRow(jh9, 8);
                                Grid.SetColumn(jh9, 0);
                                hj1.Children.Add(jh9);


                                // Textbox
                                txtEXGroup = new TextBox();
                                txtEXGroup.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtEXGroup.Height = 22;
                                txtEXGroup.Text = "0";
                                txtEXGroup.PreviewKeyDown += txtGroup_PreviewKeyDown;
                                Grid.SetRow(txtEXGroup, 8);
                                Grid.SetColumn(txtEXGroup, 1);
                                hj1.Children.Add(txtEXGroup);

                            }

                            bp1.Content = hj1;
                        }
                        thisGrid8.Children.Add(bp1);
                        bp1.Margin = new Thickness(0, 0, 0, 0);
                        // The box is 320 tall. The reposition box starts at 0 + 320 + 10 = 330.
                        bp1.Height = 320;
                    }

                    //  TreeViewItem
                    //    Grid
                    //      GrounBox  (repo)
                    {
                        GroupBox nh = new GroupBox();
                        nh.Header = "Reposition Pointer";
                        nh.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nh.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nh.VerticalAlignment = VerticalAlignment.Top;

                        ///        Grid
                        {
                            Grid nr = new Grid();
                            nr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nr.VerticalAlignment = VerticalAlignment.Top;
                            nr.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Cycle);

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            ColumnDefinition c3 = new ColumnDefinition();
                            ColumnDefinition c4 = new ColumnDefinition();
                            ColumnDefinition c5 = new ColumnDefinition();
                            ColumnDefinition c6 = new ColumnDefinition();

                            c1.Width = new GridLength(15, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.35, GridUnitType.Star);
                            c3.Width = new GridLength(15, GridUnitType.Pixel);
                            c4.Width = new GridLength(0.35, GridUnitType.Star);
                            c5.Width = new GridLength(15, GridUnitType.Pixel);
                            c6.Width = new GridLength(0.35, GridUnitType.Star);

                            nr.ColumnDefinitions.Add(c1);
                            nr.ColumnDefinitions.Add(c2);
                            nr.ColumnDefinitions.Add(c3);
                            nr.ColumnDefinitions.Add(c4);
                            nr.ColumnDefinitions.Add(c5);
                            nr.ColumnDefinitions.Add(c6);

                            nr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nr.RowDefinitions.Add(r1);
                            nr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Press Cntrl+P To Use";

                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            Grid.SetColumnSpan(vl1, 6);

                            nr.Children.Add(vl1);

                            Label l1 = new Label();
                            l1.FontSize = 10;
                            l1.Content = "X";
                            Grid.SetRow(l1, 1);
                            Grid.SetColumn(l1, 0);
                            nr.Children.Add(l1);
                            // txtXAxis6 to txtZAxis6 are the Extruder copies. The suffix 6 matches
                            // thisTvItem_6, not the grid field thisGrid8.
                            txtXAxis6 = new TextBox();
                            txtXAxis6.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtXAxis6.Height = 22;
                            txtXAxis6.TabIndex = 11;
                            Grid.SetRow(txtXAxis6, 1);
                            Grid.SetColumn(txtXAxis6, 1);
                            txtXAxis6.PreviewKeyDown += txtXAxis_PreviewKeyDown; ;
                            txtXAxis6.GotKeyboardFocus += txtXAxis_GotKeyboardFocus;
                            txtXAxis6.GotMouseCapture += txtXAxis_GotMouseCapture;
                            nr.Children.Add(txtXAxis6);


                            Label l2 = new Label();
                            l2.FontSize = 10;
                            l2.Content = "Y";
                            Grid.SetRow(l2, 1);
                            Grid.SetColumn(l2, 2);
                            nr.Children.Add(l2);
                            txtYAxis6 = new TextBox();
                            txtYAxis6.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtYAxis6.Height = 22;
                            txtYAxis6.TabIndex = 12;
                            Grid.SetRow(txtYAxis6, 1);
                            Grid.SetColumn(txtYAxis6, 3);
                            txtYAxis6.PreviewKeyDown += txtYAxis_PreviewKeyDown; ;
                            txtYAxis6.GotKeyboardFocus += txtYAxis_GotKeyboardFocus;
                            txtYAxis6.GotMouseCapture += txtYAxis_GotMouseCapture;
                            nr.Children.Add(txtYAxis6);


                            Label l3 = new Label();
                            l3.FontSize = 10;
                            l3.Content = "Z";
                            Grid.SetRow(l3, 1);
                            Grid.SetColumn(l3, 4);
                            nr.Children.Add(l3);
                            txtZAxis6 = new TextBox();
                            txtZAxis6.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtZAxis6.Height = 22;
                            txtZAxis6.TabIndex = 13;
                            Grid.SetRow(txtZAxis6, 1);
                            Grid.SetColumn(txtZAxis6, 6);
                            txtZAxis6.PreviewKeyDown += txtZAxis_PreviewKeyDown; ;
                            txtZAxis6.GotKeyboardFocus += txtZAxis_GotKeyboardFocus;
                            txtZAxis6.GotMouseCapture += txtZAxis_GotMouseCapture;
                            nr.Children.Add(txtZAxis6);

                            nh.Content = nr;
                        }

                        thisGrid8.Children.Add(nh);
                        // 330 = 0 + 320 + 10.
                        nh.Margin = new Thickness(0, 330, 0, 0);
                        nh.Height = 80;
                    }

                    //  TreeViewItem
                    //    Grid (6)
                    //      GroupBox (extruded )
                    {
                        // In the Extruder panel the style box comes before the auto-connect box,
                        // the reverse of the order in the Lines, Polygons, Text and Lights panels.
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Extruded Figure Style";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //           ShowGridLines off
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);
                            nj.ColumnDefinitions.Add(c2);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);
                            nj.RowDefinitions.Add(r2);

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Opacity:";
                                Grid.SetRow(l1, 0);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   TextBox
                            {
                                // txtOpacityEx is a field that starts at "1" and has its own
                                // handler.
                                txtOpacityEx = new TextBox();
                                txtOpacityEx.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtOpacityEx.Height = 22;
                                txtOpacityEx.Text = "1";
                                txtOpacityEx.PreviewKeyDown += txtOpacityEx_PreviewKeyDown;
                                Grid.SetRow(txtOpacityEx, 0);
                                Grid.SetColumn(txtOpacityEx, 1);
                                nj.Children.Add(txtOpacityEx);
                            }

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Color:";
                                Grid.SetRow(l1, 1);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   ColorPicker
                            {
                                // pickExtruderColor starts on the selectGreenColor preset.
                                pickExtruderColor = new ColorPicker3DVD();
                                pickExtruderColor.selectGreenColor();

                                Grid.SetRow(pickExtruderColor, 1);
                                Grid.SetColumn(pickExtruderColor, 1);
                                nj.Children.Add(pickExtruderColor);
                            }

                            n1.Content = nj;
                        }

                        thisGrid8.Children.Add(n1);
                        // 420 = 330 + 80 + 10. The box is 83 tall and ends at 503.
                        n1.Margin = new Thickness(0, 420, 0, 0);
                        n1.Height = 83;
                    }

                    // GrounBox  (auto connectr options)
                    {
                        GroupBox nz = new GroupBox();
                        nz.Header = "Auto Connect Lines";
                        nz.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nz.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nz.VerticalAlignment = VerticalAlignment.Top;

                        //        Grid
                        {
                            Grid vr = new Grid();
                            vr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            vr.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            vr.ColumnDefinitions.Add(c1);
                            vr.ColumnDefinitions.Add(c2);

                            vr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            vr.RowDefinitions.Add(r1);
                            vr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Status:";
                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            vr.Children.Add(vl1);

                            //   ComboBox
                            {
                                // ACStatusEx is wired to ACStatus_SelectionChanged2, like the
                                // Polygons combo.
                                ACStatusEx = new ComboBox();

                                ACStatusEx.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ACStatusEx.Height = 22;
                                ACStatusEx.Background = System.Windows.Media.Brushes.LightBlue;
                                ACStatusEx.SelectionChanged += ACStatus_SelectionChanged2;

                                System.Windows.Controls.ComboBoxItem exitem1 = new ComboBoxItem();
                                exitem1.Content = "Active";
                                exitem1.IsSelected = true;
                                ACStatusEx.Items.Add(exitem1);

                                System.Windows.Controls.ComboBoxItem exitem2 = new ComboBoxItem();
                                exitem2.Content = "Disabled";
                                ACStatusEx.Items.Add(exitem2);

                                Grid.SetRow(ACStatusEx, 0);
                                Grid.SetColumn(ACStatusEx, 1);
                                vr.Children.Add(ACStatusEx);

                            }

                            Label vl2 = new Label();
                            vl2.Content = "Distance:";
                            Grid.SetRow(vl2, 1);
                            Grid.SetColumn(vl2, 0);
                            vr.Children.Add(vl2);

                            txtACDisEx = new TextBox();
                            txtACDisEx.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtACDisEx.Height = 22;
                            txtACDisEx.Text = "3";
                            // txtACDisEx uses txtACDis_PreviewKeyDown3, which it shares with the
                            // Plane and Sphere distance boxes.
                            txtACDisEx.PreviewKeyDown += txtACDis_PreviewKeyDown3;
                            Grid.SetRow(txtACDisEx, 1);
                            Grid.SetColumn(txtACDisEx, 1);
                            vr.Children.Add(txtACDisEx);

                            nz.Content = vr;
                        }

                        thisGrid8.Children.Add(nz);
                        // 513 = 420 + 83 + 10. The Extruder panel ends at 593, the deepest of the
                        // nine panels.
                        nz.Margin = new Thickness(0, 513, 0, 0);
                        nz.Height = 80;
                    }

                    // The Extruder becomes the sixth node.
                    thisTvItem_6.Items.Add(thisGrid8);
                    thisTv1.Items.Add(thisTvItem_6);
                }

                // Plane Segment
                {
                    //  TreeViewItem
                    //    Grid (7)
                    //        GroupBox
                    thisTvItem_7 = new TreeViewItem();
                    // The Geometry Plane node has seven 33-pixel rows in its draw box.
                    thisTvItem_7.Header = "Geometry Plane";
                    thisTvItem_7.Margin = new Thickness(3, 5, 5, 6);
                    thisTvItem_7.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisTvItem_7.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    thisGrid10 = new Grid();
                    thisGrid10.Width = startSplitRightWidth();
                    thisGrid10.Focusable = false;
                    thisGrid10.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisGrid10.Margin = new Thickness(-7, 2, 2, 2);

                    //          GrouBox
                    {
                        GroupBox bp1 = new GroupBox();
                        bp1.Header = "Draw Plane Figure";
                        bp1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        bp1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        bp1.VerticalAlignment = VerticalAlignment.Top;
                        //          Grid 
                        {
                            Grid hj1 = new Grid();
                            hj1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            hj1.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            RowDefinition rx1 = new RowDefinition();
                            RowDefinition rx2 = new RowDefinition();
                            RowDefinition rx3 = new RowDefinition();
                            RowDefinition rx4 = new RowDefinition();

                            RowDefinition rx5 = new RowDefinition();
                            RowDefinition rx6 = new RowDefinition();
                            RowDefinition rx7 = new RowDefinition();

                            c1.Width = new GridLength(100, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.5, GridUnitType.Star);
                            rx1.Height = new GridLength(33, GridUnitType.Pixel);
                            rx2.Height = new GridLength(33, GridUnitType.Pixel);
                            rx3.Height = new GridLength(33, GridUnitType.Pixel);
                            rx4.Height = new GridLength(33, GridUnitType.Pixel);
                            rx5.Height = new GridLength(33, GridUnitType.Pixel);
                            rx6.Height = new GridLength(33, GridUnitType.Pixel);
                            // Seven rows add up to 7 × 33 = 231 pixels inside the 256-pixel
                            // GroupBox.
                            rx7.Height = new GridLength(33, GridUnitType.Pixel);

                            hj1.RowDefinitions.Add(rx1);
                            hj1.RowDefinitions.Add(rx2);
                            hj1.RowDefinitions.Add(rx3);
                            hj1.RowDefinitions.Add(rx4);
                            hj1.RowDefinitions.Add(rx5);
                            hj1.RowDefinitions.Add(rx6);
                            hj1.RowDefinitions.Add(rx7);

                            hj1.ColumnDefinitions.Add(c1);
                            hj1.ColumnDefinitions.Add(c2);

                            hj1.ShowGridLines = false;

                            {
                                // ToggleButton
                                chkSetDrawingPointerPlane = new ToggleButton();
                                chkSetDrawingPointerPlane.Click += chkSetPlanePointer_Click;
                                chkSetDrawingPointerPlane.Content = "Set Drawing Mode";
                                chkSetDrawingPointerPlane.Margin = new Thickness(5, 8, 0, 5);

                                Grid.SetRow(chkSetDrawingPointerPlane, 0);
                                Grid.SetColumn(chkSetDrawingPointerPlane, 0);
                                Grid.SetColumnSpan(chkSetDrawingPointerPlane, 2);

                                hj1.Children.Add(chkSetDrawingPointerPlane);

                                // ComboBox
                                ComPLFT = new ComboBox();

                                ComPLFT.Margin = new Thickness(5, 0, 0, 0);
                                ComPLFT.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ComPLFT.Height = 22;
                                ComPLFT.Background = System.Windows.Media.Brushes.LightBlue;
                                ComPLFT.SelectionChanged += ComPLFT_SelectionChanged;

                                System.Windows.Controls.ComboBoxItem cui3 = new ComboBoxItem();
                                cui3.Content = "Double Faced";
                                cui3.IsSelected = true;
                                ComPLFT.Items.Add(cui3);

                                System.Windows.Controls.ComboBoxItem cui4 = new ComboBoxItem();
                                cui4.Content = "Front Faced";
                                ComPLFT.Items.Add(cui4);

                                System.Windows.Controls.ComboBoxItem cui5 = new ComboBoxItem();
                                cui5.Content = "Back Faced";
                                ComPLFT.Items.Add(cui5);


                                Grid.SetRow(ComPLFT, 1);
                                Grid.SetColumn(ComPLFT, 0);
                                Grid.SetColumnSpan(ComPLFT, 2);
                                hj1.Children.Add(ComPLFT);




                                // Label
                                Label jh4 = new Label();
                                jh4.Content = "Width:";
                                Grid.SetRow(jh4, 2);
                                Grid.SetColumn(jh4, 0);
                                hj1.Children.Add(jh4);


                                // Textbox
                                txtPLW = new TextBox();
                                txtPLW.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtPLW.Height = 22;
                                txtPLW.Text = "5";
                                txtPLW.PreviewKeyDown += txtPLW_PreviewKeyDown;
                                Grid.SetRow(txtPLW, 2);
                                Grid.SetColumn(txtPLW, 1);
                                hj1.Children.Add(txtPLW);


                                // Label
                                Label jh6 = new Label();
                                jh6.Content = "#Blocks Width:";
                                Grid.SetRow(jh6, 3);
                                Grid.SetColumn(jh6, 0);
                                hj1.Children.Add(jh6);


                                // Textbox
                                txtPLSW = new TextBox();
                                txtPLSW.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtPLSW.Height = 22;
                                txtPLSW.Text = "4";
                                txtPLSW.PreviewKeyDown += txtPLSW_PreviewKeyDown;
                                Grid.SetRow(txtPLSW, 3);
                                Grid.SetColumn(txtPLSW, 1);
                                hj1.Children.Add(txtPLSW);


                                // Label
                                Label jh7 = new Label();
                                jh7.Content = "#Blocks Height:";
                                Grid.SetRow(jh7, 4);
                                Grid.SetColumn(jh7, 0);
                                hj1.Children.Add(jh7);


                                // Textbox
                                txtPLSH = new TextBox();
                                txtPLSH.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtPLSH.Height = 22;
                                txtPLSH.Text = "3";
                                txtPLSH.PreviewKeyDown += txtPLSH_PreviewKeyDown;
                                Grid.SetRow(txtPLSH, 4);
                                Grid.SetColumn(txtPLSH, 1);
                                hj1.Children.Add(txtPLSH);


                                // Label
                                Label jh8 = new Label();
                                jh8.Content = "Rotation:";
                                Grid.SetRow(jh8, 5);
                                Grid.SetColumn(jh8, 0);
                                hj1.Children.Add(jh8);


                                // Textbox
                                txtPLR = new TextBox();
                                txtPLR.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtPLR.Height = 22;
                                txtPLR.Text = "0";
                                txtPLR.PreviewKeyDown += txtPLR_PreviewKeyDown;
                                Grid.SetRow(txtPLR, 5);
                                Grid.SetColumn(txtPLR, 1);
                                hj1.Children.Add(txtPLR);


                                // Label
                                Label jh9 = new Label();
                                jh9.Content = "Group:";
                                Grid.SetRow(jh9, 6);
                                Grid.SetColumn(jh9, 0);
                                hj1.Children.Add(jh9);


                                // Textbox
                                txtPLGroup = new TextBox();
                                txtPLGroup.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtPLGroup.Height = 22;
                                txtPLGroup.Text = "0";
                                txtPLGroup.PreviewKeyDown += txtGroup_PreviewKeyDown;
                                Grid.SetRow(txtPLGroup, 6);
                                Grid.SetColumn(txtPLGroup, 1);
                                hj1.Children.Add(txtPLGroup);

                            }

                            bp1.Content = hj1;
                        }
                        thisGrid10.Children.Add(bp1);
                        bp1.Margin = new Thickness(0, 0, 0, 0);
                        // The box is 256 tall. The reposition box starts at 0 + 256 + 10 = 266.
                        bp1.Height = 256;
                    }

                    //  TreeViewItem
                    //    Grid
                    //      GrounBox  (repo)
                    {
                        GroupBox nh = new GroupBox();
                        nh.Header = "Reposition Pointer";
                        nh.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nh.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nh.VerticalAlignment = VerticalAlignment.Top;

                        ///        Grid
                        {
                            Grid nr = new Grid();
                            nr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nr.VerticalAlignment = VerticalAlignment.Top;
                            nr.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Cycle);

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            ColumnDefinition c3 = new ColumnDefinition();
                            ColumnDefinition c4 = new ColumnDefinition();
                            ColumnDefinition c5 = new ColumnDefinition();
                            ColumnDefinition c6 = new ColumnDefinition();

                            c1.Width = new GridLength(15, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.35, GridUnitType.Star);
                            c3.Width = new GridLength(15, GridUnitType.Pixel);
                            c4.Width = new GridLength(0.35, GridUnitType.Star);
                            c5.Width = new GridLength(15, GridUnitType.Pixel);
                            c6.Width = new GridLength(0.35, GridUnitType.Star);

                            nr.ColumnDefinitions.Add(c1);
                            nr.ColumnDefinitions.Add(c2);
                            nr.ColumnDefinitions.Add(c3);
                            nr.ColumnDefinitions.Add(c4);
                            nr.ColumnDefinitions.Add(c5);
                            nr.ColumnDefinitions.Add(c6);

                            nr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nr.RowDefinitions.Add(r1);
                            nr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Press Cntrl+P To Use";

                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            Grid.SetColumnSpan(vl1, 6);

                            nr.Children.Add(vl1);

                            Label l1 = new Label();
                            l1.FontSize = 10;
                            l1.Content = "X";
                            Grid.SetRow(l1, 1);
                            Grid.SetColumn(l1, 0);
                            nr.Children.Add(l1);
                            // txtXAxis7 to txtZAxis7 are the Plane copies of the coordinate
                            // fields.
                            txtXAxis7 = new TextBox();
                            txtXAxis7.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtXAxis7.Height = 22;
                            txtXAxis7.TabIndex = 11;
                            Grid.SetRow(txtXAxis7, 1);
                            Grid.SetColumn(txtXAxis7, 1);
                            txtXAxis7.PreviewKeyDown += txtXAxis_PreviewKeyDown; ;
                            txtXAxis7.GotKeyboardFocus += txtXAxis_GotKeyboardFocus;
                            txtXAxis7.GotMouseCapture += txtXAxis_GotMouseCapture;
                            nr.Children.Add(txtXAxis7);


                            Label l2 = new Label();
                            l2.FontSize = 10;
                            l2.Content = "Y";
                            Grid.SetRow(l2, 1);
                            Grid.SetColumn(l2, 2);
                            nr.Children.Add(l2);
                            txtYAxis7 = new TextBox();
                            txtYAxis7.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtYAxis7.Height = 22;
                            txtYAxis7.TabIndex = 12;
                            Grid.SetRow(txtYAxis7, 1);
                            Grid.SetColumn(txtYAxis7, 3);
                            txtYAxis7.PreviewKeyDown += txtYAxis_PreviewKeyDown; ;
                            txtYAxis7.GotKeyboardFocus += txtYAxis_GotKeyboardFocus;
                            txtYAxis7.GotMouseCapture += txtYAxis_GotMouseCapture;
                            nr.Children.Add(txtYAxis7);


                            Label l3 = new Label();
                            l3.FontSize = 10;
                            l3.Content = "Z";
                            Grid.SetRow(l3, 1);
                            Grid.SetColumn(l3, 4);
                            nr.Children.Add(l3);
                            txtZAxis7 = new TextBox();
                            txtZAxis7.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtZAxis7.Height = 22;
                            txtZAxis7.TabIndex = 13;
                            Grid.SetRow(txtZAxis7, 1);
                            Grid.SetColumn(txtZAxis7, 6);
                            txtZAxis7.PreviewKeyDown += txtZAxis_PreviewKeyDown; ;
                            txtZAxis7.GotKeyboardFocus += txtZAxis_GotKeyboardFocus;
                            txtZAxis7.GotMouseCapture += txtZAxis_GotMouseCapture;
                            nr.Children.Add(txtZAxis7);

                            nh.Content = nr;
                        }

                        thisGrid10.Children.Add(nh);
                        // 266 = 0 + 256 + 10.
                        nh.Margin = new Thickness(0, 266, 0, 0);
                        nh.Height = 80;
                    }

                    //  TreeViewItem
                    //    Grid (7)
                    //      GroupBox (plane)
                    {
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Plane Figure Style";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //           ShowGridLines off
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);
                            nj.ColumnDefinitions.Add(c2);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);
                            nj.RowDefinitions.Add(r2);

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Opacity:";
                                Grid.SetRow(l1, 0);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   TextBox
                            {
                                // txtOpacityPl is a field that starts at "1".
                                txtOpacityPl = new TextBox();
                                txtOpacityPl.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtOpacityPl.Height = 22;
                                txtOpacityPl.Text = "1";
                                txtOpacityPl.PreviewKeyDown += txtOpacityPl_PreviewKeyDown;
                                Grid.SetRow(txtOpacityPl, 0);
                                Grid.SetColumn(txtOpacityPl, 1);
                                nj.Children.Add(txtOpacityPl);
                            }

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Color:";
                                Grid.SetRow(l1, 1);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   ColorPicker
                            {
                                // pickPlaneColor starts on the selectGrayColor preset.
                                pickPlaneColor = new ColorPicker3DVD();
                                pickPlaneColor.selectGrayColor();

                                Grid.SetRow(pickPlaneColor, 1);
                                Grid.SetColumn(pickPlaneColor, 1);
                                nj.Children.Add(pickPlaneColor);
                            }

                            n1.Content = nj;
                        }

                        thisGrid10.Children.Add(n1);
                        // 356 = 266 + 80 + 10.
                        n1.Margin = new Thickness(0, 356, 0, 0);
                        n1.Height = 83;
                    }

                    // GrounBox  (auto connectr options)
                    {
                        GroupBox nz = new GroupBox();
                        nz.Header = "Auto Connect Lines";
                        nz.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nz.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nz.VerticalAlignment = VerticalAlignment.Top;

                        //        Grid
                        {
                            Grid vr = new Grid();
                            vr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            vr.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            vr.ColumnDefinitions.Add(c1);
                            vr.ColumnDefinitions.Add(c2);

                            vr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            vr.RowDefinitions.Add(r1);
                            vr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Status:";
                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            vr.Children.Add(vl1);

                            //   ComboBox
                            {
                                // ACStatusPl is wired to ACStatus_SelectionChanged2.
                                ACStatusPl = new ComboBox();

                                ACStatusPl.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ACStatusPl.Height = 22;
                                ACStatusPl.Background = System.Windows.Media.Brushes.LightBlue;
                                ACStatusPl.SelectionChanged += ACStatus_SelectionChanged2;

                                System.Windows.Controls.ComboBoxItem pitem1 = new ComboBoxItem();
                                pitem1.Content = "Active";
                                pitem1.IsSelected = true;
                                ACStatusPl.Items.Add(pitem1);

                                System.Windows.Controls.ComboBoxItem pitem2 = new ComboBoxItem();
                                pitem2.Content = "Disabled";
                                ACStatusPl.Items.Add(pitem2);

                                Grid.SetRow(ACStatusPl, 0);
                                Grid.SetColumn(ACStatusPl, 1);
                                vr.Children.Add(ACStatusPl);

                            }

                            Label vl2 = new Label();
                            vl2.Content = "Distance:";
                            Grid.SetRow(vl2, 1);
                            Grid.SetColumn(vl2, 0);
                            vr.Children.Add(vl2);

                            txtACDisPl = new TextBox();
                            txtACDisPl.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtACDisPl.Height = 22;
                            txtACDisPl.Text = "3";
                            // txtACDisPl uses txtACDis_PreviewKeyDown3.
                            txtACDisPl.PreviewKeyDown += txtACDis_PreviewKeyDown3;
                            Grid.SetRow(txtACDisPl, 1);
                            Grid.SetColumn(txtACDisPl, 1);
                            vr.Children.Add(txtACDisPl);

                            nz.Content = vr;
                        }

                        thisGrid10.Children.Add(nz);
                        // 449 = 356 + 83 + 10. The Plane panel ends at 529.
                        nz.Margin = new Thickness(0, 449, 0, 0);
                        nz.Height = 80;
                    }


                    thisTvItem_7.Items.Add(thisGrid10);
                    thisTv1.Items.Add(thisTvItem_7);
                }

                // Sphere Segment
                {
                    //  TreeViewItem
                    //    Grid (8)
                    //        GroupBox
                    thisTvItem_8 = new TreeViewItem();
                    // The Geometry Sphere node has six 33-pixel rows in its draw box.
                    thisTvItem_8.Header = "Geometry Sphere";
                    thisTvItem_8.Margin = new Thickness(3, 5, 5, 6);
                    thisTvItem_8.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisTvItem_8.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    thisGrid11 = new Grid();
                    thisGrid11.Width = startSplitRightWidth();
                    thisGrid11.Focusable = false;
                    thisGrid11.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisGrid11.Margin = new Thickness(-7, 2, 2, 2);

                    //          GrouBox
                    {
                        GroupBox bp1 = new GroupBox();
                        bp1.Header = "Draw Sphere Figure";
                        bp1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        bp1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        bp1.VerticalAlignment = VerticalAlignment.Top;
                        //          Grid 
                        {
                            Grid hj1 = new Grid();
                            hj1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            hj1.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            RowDefinition rx1 = new RowDefinition();
                            RowDefinition rx2 = new RowDefinition();
                            RowDefinition rx3 = new RowDefinition();
                            RowDefinition rx4 = new RowDefinition();

                            RowDefinition rx5 = new RowDefinition();
                            RowDefinition rx6 = new RowDefinition();


                            c1.Width = new GridLength(100, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.5, GridUnitType.Star);
                            rx1.Height = new GridLength(33, GridUnitType.Pixel);
                            rx2.Height = new GridLength(33, GridUnitType.Pixel);
                            rx3.Height = new GridLength(33, GridUnitType.Pixel);
                            rx4.Height = new GridLength(33, GridUnitType.Pixel);

                            rx5.Height = new GridLength(33, GridUnitType.Pixel);
                            // Six rows add up to 6 × 33 = 198 pixels inside the 224-pixel
                            // GroupBox.
                            rx6.Height = new GridLength(33, GridUnitType.Pixel);

                            hj1.RowDefinitions.Add(rx1);
                            hj1.RowDefinitions.Add(rx2);
                            hj1.RowDefinitions.Add(rx3);
                            hj1.RowDefinitions.Add(rx4);

                            hj1.RowDefinitions.Add(rx5);
                            hj1.RowDefinitions.Add(rx6);

                            hj1.ColumnDefinitions.Add(c1);
                            hj1.ColumnDefinitions.Add(c2);

                            hj1.ShowGridLines = false;

                            {
                                // ToggleButton
                                chkSetDrawingPointerSphere = new ToggleButton();
                                chkSetDrawingPointerSphere.Click += chkSetSpherePointer_Click;
                                chkSetDrawingPointerSphere.Content = "Set Drawing Mode";
                                chkSetDrawingPointerSphere.Margin = new Thickness(5, 8, 0, 5);

                                Grid.SetRow(chkSetDrawingPointerSphere, 0);
                                Grid.SetColumn(chkSetDrawingPointerSphere, 0);
                                Grid.SetColumnSpan(chkSetDrawingPointerSphere, 2);

                                hj1.Children.Add(chkSetDrawingPointerSphere);

                                // ComboBox
                                ComSPFT = new ComboBox();

                                ComSPFT.Margin = new Thickness(5, 0, 0, 0);
                                ComSPFT.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ComSPFT.Height = 22;
                                ComSPFT.Background = System.Windows.Media.Brushes.LightBlue;
                                ComSPFT.SelectionChanged += ComSPFT_SelectionChanged;

                                System.Windows.Controls.ComboBoxItem cui3 = new ComboBoxItem();
                                cui3.Content = "Double Faced";
                                cui3.IsSelected = true;
                                ComSPFT.Items.Add(cui3);

                                System.Windows.Controls.ComboBoxItem cui4 = new ComboBoxItem();
                                cui4.Content = "Front Faced";
                                ComSPFT.Items.Add(cui4);

                                System.Windows.Controls.ComboBoxItem cui5 = new ComboBoxItem();
                                cui5.Content = "Back Faced";
                                ComSPFT.Items.Add(cui5);


                                Grid.SetRow(ComSPFT, 1);
                                Grid.SetColumn(ComSPFT, 0);
                                Grid.SetColumnSpan(ComSPFT, 2);
                                hj1.Children.Add(ComSPFT);

                                // Label
                                Label jh4 = new Label();
                                jh4.Content = "#Blocks Width:";
                                Grid.SetRow(jh4, 2);
                                Grid.SetColumn(jh4, 0);
                                hj1.Children.Add(jh4);


                                // Textbox
                                txtSPSW = new TextBox();
                                txtSPSW.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtSPSW.Height = 22;
                                txtSPSW.Text = "8";
                                txtSPSW.PreviewKeyDown += txtSPSW_PreviewKeyDown;
                                Grid.SetRow(txtSPSW, 2);
                                Grid.SetColumn(txtSPSW, 1);
                                hj1.Children.Add(txtSPSW);



                                // Label
                                Label jh7 = new Label();
                                jh7.Content = "#Blocks Height:";
                                Grid.SetRow(jh7, 3);
                                Grid.SetColumn(jh7, 0);
                                hj1.Children.Add(jh7);


                                // Textbox
                                txtSPSH = new TextBox();
                                txtSPSH.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtSPSH.Height = 22;
                                txtSPSH.Text = "5";
                                txtSPSH.PreviewKeyDown += txtSPSH_PreviewKeyDown;
                                Grid.SetRow(txtSPSH, 3);
                                Grid.SetColumn(txtSPSH, 1);
                                hj1.Children.Add(txtSPSH);


                                // Label
                                Label jh8 = new Label();
                                jh8.Content = "Rotation:";
                                Grid.SetRow(jh8, 4);
                                Grid.SetColumn(jh8, 0);
                                hj1.Children.Add(jh8);


                                // Textbox
                                txtSPR = new TextBox();
                                txtSPR.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtSPR.Height = 22;
                                txtSPR.Text = "0";
                                txtSPR.PreviewKeyDown += txtSPR_PreviewKeyDown;
                                Grid.SetRow(txtSPR, 4);
                                Grid.SetColumn(txtSPR, 1);
                                hj1.Children.Add(txtSPR);


                                // Label
                                Label jh9 = new Label();
                                jh9.Content = "Group:";
                                Grid.SetRow(jh9, 5);
                                Grid.SetColumn(jh9, 0);
                                hj1.Children.Add(jh9);


                                // Textbox
                                txtSPGroup = new TextBox();
                                txtSPGroup.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtSPGroup.Height = 22;
                                txtSPGroup.Text = "0";
                                txtSPGroup.PreviewKeyDown += txtGroup_PreviewKeyDown;
                                Grid.SetRow(txtSPGroup, 5);
                                Grid.SetColumn(txtSPGroup, 1);
                                hj1.Children.Add(txtSPGroup);

                            }

                            bp1.Content = hj1;
                        }
                        thisGrid11.Children.Add(bp1);
                        bp1.Margin = new Thickness(0, 0, 0, 0);
                        // The box is 224 tall. The reposition box starts at 0 + 224 + 10 = 234.
                        bp1.Height = 224;
                    }

                    //  TreeViewItem
                    //    Grid
                    //      GrounBox  (repo)
                    {
                        GroupBox nh = new GroupBox();
                        nh.Header = "Reposition Pointer";
                        nh.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nh.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nh.VerticalAlignment = VerticalAlignment.Top;

                        ///        Grid
                        {
                            Grid nr = new Grid();
                            nr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nr.VerticalAlignment = VerticalAlignment.Top;
                            nr.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Cycle);

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            ColumnDefinition c3 = new ColumnDefinition();
                            ColumnDefinition c4 = new ColumnDefinition();
                            ColumnDefinition c5 = new ColumnDefinition();
                            ColumnDefinition c6 = new ColumnDefinition();

                            c1.Width = new GridLength(15, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.35, GridUnitType.Star);
                            c3.Width = new GridLength(15, GridUnitType.Pixel);
                            c4.Width = new GridLength(0.35, GridUnitType.Star);
                            c5.Width = new GridLength(15, GridUnitType.Pixel);
                            c6.Width = new GridLength(0.35, GridUnitType.Star);

                            nr.ColumnDefinitions.Add(c1);
                            nr.ColumnDefinitions.Add(c2);
                            nr.ColumnDefinitions.Add(c3);
                            nr.ColumnDefinitions.Add(c4);
                            nr.ColumnDefinitions.Add(c5);
                            nr.ColumnDefinitions.Add(c6);

                            nr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nr.RowDefinitions.Add(r1);
                            nr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Press Cntrl+P To Use";

                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            Grid.SetColumnSpan(vl1, 6);

                            nr.Children.Add(vl1);

                            Label l1 = new Label();
                            l1.FontSize = 10;
                            l1.Content = "X";
                            Grid.SetRow(l1, 1);
                            Grid.SetColumn(l1, 0);
                            nr.Children.Add(l1);
                            // txtXAxis8 to txtZAxis8 are the Sphere copies of the coordinate
                            // fields.
                            txtXAxis8 = new TextBox();
                            txtXAxis8.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtXAxis8.Height = 22;
                            txtXAxis8.TabIndex = 11;
                            Grid.SetRow(txtXAxis8, 1);
                            Grid.SetColumn(txtXAxis8, 1);
                            txtXAxis8.PreviewKeyDown += txtXAxis_PreviewKeyDown; ;
                            txtXAxis8.GotKeyboardFocus += txtXAxis_GotKeyboardFocus;
                            txtXAxis8.GotMouseCapture += txtXAxis_GotMouseCapture;
                            nr.Children.Add(txtXAxis8);


                            Label l2 = new Label();
                            l2.FontSize = 10;
                            l2.Content = "Y";
                            Grid.SetRow(l2, 1);
                            Grid.SetColumn(l2, 2);
                            nr.Children.Add(l2);
                            txtYAxis8 = new TextBox();
                            txtYAxis8.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtYAxis8.Height = 22;
                            txtYAxis8.TabIndex = 12;
                            Grid.SetRow(txtYAxis8, 1);
                            Grid.SetColumn(txtYAxis8, 3);
                            txtYAxis8.PreviewKeyDown += txtYAxis_PreviewKeyDown; ;
                            txtYAxis8.GotKeyboardFocus += txtYAxis_GotKeyboardFocus;
                            txtYAxis8.GotMouseCapture += txtYAxis_GotMouseCapture;
                            nr.Children.Add(txtYAxis8);


                            Label l3 = new Label();
                            l3.FontSize = 10;
                            l3.Content = "Z";
                            Grid.SetRow(l3, 1);
                            Grid.SetColumn(l3, 4);
                            nr.Children.Add(l3);
                            txtZAxis8 = new TextBox();
                            txtZAxis8.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtZAxis8.Height = 22;
                            txtZAxis8.TabIndex = 13;
                            Grid.SetRow(txtZAxis8, 1);
                            Grid.SetColumn(txtZAxis8, 6);
                            txtZAxis8.PreviewKeyDown += txtZAxis_PreviewKeyDown; ;
                            txtZAxis8.GotKeyboardFocus += txtZAxis_GotKeyboardFocus;
                            txtZAxis8.GotMouseCapture += txtZAxis_GotMouseCapture;
                            nr.Children.Add(txtZAxis8);

                            nh.Content = nr;
                        }

                        thisGrid11.Children.Add(nh);
                        // 234 = 0 + 224 + 10.
                        nh.Margin = new Thickness(0, 234, 0, 0);
                        nh.Height = 80;
                    }

                    //  TreeViewItem
                    //    Grid (8)
                    //      GroupBox (sphere)
                    {
                        GroupBox n1 = new GroupBox();
                        n1.Header = "Sphere Figure Style";
                        n1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        n1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        n1.VerticalAlignment = VerticalAlignment.Top;
                        //           ShowGridLines off
                        {
                            Grid nj = new Grid();
                            nj.HorizontalAlignment = HorizontalAlignment.Stretch;
                            nj.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            nj.ColumnDefinitions.Add(c1);
                            nj.ColumnDefinitions.Add(c2);

                            nj.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            nj.RowDefinitions.Add(r1);
                            nj.RowDefinitions.Add(r2);

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Opacity:";
                                Grid.SetRow(l1, 0);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   TextBox
                            {
                                // txtOpacitySp is a field that starts at "1".
                                txtOpacitySp = new TextBox();
                                txtOpacitySp.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtOpacitySp.Height = 22;
                                txtOpacitySp.Text = "1";
                                txtOpacitySp.PreviewKeyDown += txtOpacitySp_PreviewKeyDown;
                                Grid.SetRow(txtOpacitySp, 0);
                                Grid.SetColumn(txtOpacitySp, 1);
                                nj.Children.Add(txtOpacitySp);
                            }

                            //   Label
                            {
                                Label l1 = new Label();
                                l1.Content = "Color:";
                                Grid.SetRow(l1, 1);
                                Grid.SetColumn(l1, 0);
                                nj.Children.Add(l1);
                            }

                            //   ColorPicker
                            {
                                // pickSphereColor starts on the selectSeaWaterColor preset.
                                pickSphereColor = new ColorPicker3DVD();
                                pickSphereColor.selectSeaWaterColor();

                                Grid.SetRow(pickSphereColor, 1);
                                Grid.SetColumn(pickSphereColor, 1);
                                nj.Children.Add(pickSphereColor);
                            }

                            n1.Content = nj;
                        }

                        thisGrid11.Children.Add(n1);
                        // 324 = 234 + 80 + 10.
                        n1.Margin = new Thickness(0, 324, 0, 0);
                        n1.Height = 83;
                    }

                    // GrounBox  (auto connectr options)
                    {
                        GroupBox nz = new GroupBox();
                        nz.Header = "Auto Connect Lines";
                        nz.HorizontalAlignment = HorizontalAlignment.Stretch;
                        nz.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        nz.VerticalAlignment = VerticalAlignment.Top;

                        //        Grid
                        {
                            Grid vr = new Grid();
                            vr.HorizontalAlignment = HorizontalAlignment.Stretch;
                            vr.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            c1.Width = new GridLength(66, GridUnitType.Pixel);
                            c2.Width = new GridLength(1, GridUnitType.Star);

                            vr.ColumnDefinitions.Add(c1);
                            vr.ColumnDefinitions.Add(c2);

                            vr.ShowGridLines = false;

                            RowDefinition r1 = new RowDefinition();
                            RowDefinition r2 = new RowDefinition();

                            vr.RowDefinitions.Add(r1);
                            vr.RowDefinitions.Add(r2);

                            Label vl1 = new Label();
                            vl1.Content = "Status:";
                            Grid.SetRow(vl1, 0);
                            Grid.SetColumn(vl1, 0);
                            vr.Children.Add(vl1);

                            //   ComboBox
                            {
                                // ACStatusSp is wired to ACStatus_SelectionChanged2.
                                ACStatusSp = new ComboBox();

                                ACStatusSp.HorizontalAlignment = HorizontalAlignment.Stretch;
                                ACStatusSp.Height = 22;
                                ACStatusSp.Background = System.Windows.Media.Brushes.LightBlue;
                                ACStatusSp.SelectionChanged += ACStatus_SelectionChanged2;

                                System.Windows.Controls.ComboBoxItem spitem1 = new ComboBoxItem();
                                spitem1.Content = "Active";
                                spitem1.IsSelected = true;
                                ACStatusSp.Items.Add(spitem1);

                                System.Windows.Controls.ComboBoxItem spitem2 = new ComboBoxItem();
                                spitem2.Content = "Disabled";
                                ACStatusSp.Items.Add(spitem2);

                                Grid.SetRow(ACStatusSp, 0);
                                Grid.SetColumn(ACStatusSp, 1);
                                vr.Children.Add(ACStatusSp);

                            }

                            Label vl2 = new Label();
                            vl2.Content = "Distance:";
                            Grid.SetRow(vl2, 1);
                            Grid.SetColumn(vl2, 0);
                            vr.Children.Add(vl2);

                            txtACDisSp = new TextBox();
                            txtACDisSp.HorizontalAlignment = HorizontalAlignment.Stretch;
                            txtACDisSp.Height = 22;
                            txtACDisSp.Text = "3";
                            // txtACDisSp uses txtACDis_PreviewKeyDown3.
                            txtACDisSp.PreviewKeyDown += txtACDis_PreviewKeyDown3;
                            Grid.SetRow(txtACDisSp, 1);
                            Grid.SetColumn(txtACDisSp, 1);
                            vr.Children.Add(txtACDisSp);

                            nz.Content = vr;
                        }

                        thisGrid11.Children.Add(nz);
                        // 417 = 324 + 83 + 10. The Sphere panel ends at 497.
                        nz.Margin = new Thickness(0, 417, 0, 0);
                        nz.Height = 80;
                    }


                    thisTvItem_8.Items.Add(thisGrid11);
                    thisTv1.Items.Add(thisTvItem_8);
                }

                // Object 3D Segment
                {
                    //  TreeViewItem
                    //    Grid (9)
                    //        GroupBox
                    thisTvItem_9 = new TreeViewItem();
                    // The Object 3D node has an editor button, an object selector, and move and
                    // rotate boxes. It has no drawing-mode toggle, reposition box or auto-connect
                    // box.
                    thisTvItem_9.Header = "Object 3D";
                    thisTvItem_9.Margin = new Thickness(3, 5, 5, 6);
                    thisTvItem_9.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisTvItem_9.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    thisGrid13 = new Grid();
                    thisGrid13.Width = startSplitRightWidth();
                    thisGrid13.Focusable = false;
                    thisGrid13.HorizontalAlignment = HorizontalAlignment.Stretch;
                    thisGrid13.Margin = new Thickness(-7, 2, 2, 2);

                    //          GrouBox
                    {
                        GroupBox bp1 = new GroupBox();
                        bp1.Header = "Add / Update Object3D";
                        bp1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        bp1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        bp1.VerticalAlignment = VerticalAlignment.Top;
                        //          Grid 
                        {
                            Grid hj1 = new Grid();
                            hj1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            hj1.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            RowDefinition rx1 = new RowDefinition();
                            RowDefinition rx2 = new RowDefinition();

                            c1.Width = new GridLength(100, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.5, GridUnitType.Star);
                            rx1.Height = new GridLength(33, GridUnitType.Pixel);
                            rx2.Height = new GridLength(33, GridUnitType.Pixel);

                            hj1.RowDefinitions.Add(rx1);
                            hj1.RowDefinitions.Add(rx2);

                            hj1.ColumnDefinitions.Add(c1);
                            hj1.ColumnDefinitions.Add(c2);

                            hj1.ShowGridLines = false;

                            {
                                // ToggleButton
                                ToggleButton btnObject3DRegistryBtn = new ToggleButton();
                                // The toggle is added to the grid before its row and column are
                                // set. Grid.SetRow and Grid.SetColumn only set attached
                                // properties, so they take effect either way.
                                btnObject3DRegistryBtn.Click += this.object3DRegistryBtn_Click;
                                btnObject3DRegistryBtn.Content = "Open Object3D Editor";
                                btnObject3DRegistryBtn.Margin = new Thickness(5, 8, 5, 5);
                                hj1.Children.Add(btnObject3DRegistryBtn);
                                Grid.SetRow(btnObject3DRegistryBtn, 0);
                                Grid.SetColumn(btnObject3DRegistryBtn, 0);
                                Grid.SetColumnSpan(btnObject3DRegistryBtn, 2);
                            }

                            bp1.Content = hj1;
                        }
                        thisGrid13.Children.Add(bp1);
                        bp1.Margin = new Thickness(0, 0, 0, 0);
                        // The box is 60 tall. The selector box starts at 0 + 60 + 10 = 70.
                        bp1.Height = 60;
                    }

                    {
                        GroupBox bp1 = new GroupBox();
                        bp1.Header = "Object3D Properties";
                        bp1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        bp1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        bp1.VerticalAlignment = VerticalAlignment.Top;
                        //          Grid 
                        {
                            Grid hj1 = new Grid();
                            hj1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            hj1.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();

                            RowDefinition rx1 = new RowDefinition();
                            RowDefinition rx2 = new RowDefinition();
                            RowDefinition rx3 = new RowDefinition();
                            RowDefinition rx4 = new RowDefinition();
                            RowDefinition rx5 = new RowDefinition();
                            RowDefinition rx6 = new RowDefinition();

                            c1.Width = new GridLength(100, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.5, GridUnitType.Star);
                            rx1.Height = new GridLength(33, GridUnitType.Pixel);
                            rx2.Height = new GridLength(33, GridUnitType.Pixel);
                            rx3.Height = new GridLength(33, GridUnitType.Pixel);
                            rx4.Height = new GridLength(33, GridUnitType.Pixel);
                            rx5.Height = new GridLength(33, GridUnitType.Pixel);
                            // Six rows of 33 pixels add up to 198 pixels, while the GroupBox
                            // holding them is 60 tall and only row 0 gets a control.
                            rx6.Height = new GridLength(33, GridUnitType.Pixel);

                            hj1.RowDefinitions.Add(rx1);
                            hj1.RowDefinitions.Add(rx2);
                            hj1.RowDefinitions.Add(rx3);
                            hj1.RowDefinitions.Add(rx4);
                            hj1.RowDefinitions.Add(rx5);
                            hj1.RowDefinitions.Add(rx6);

                            hj1.ColumnDefinitions.Add(c1);
                            hj1.ColumnDefinitions.Add(c2);

                            hj1.ShowGridLines = false;

                            {
                                // ComboBox
                                Obj3DSel = new ComboBox();

                                Obj3DSel.Margin = new Thickness(5, 0, 0, 0);
                                Obj3DSel.HorizontalAlignment = HorizontalAlignment.Stretch;
                                Obj3DSel.Height = 22;
                                Obj3DSel.Background = System.Windows.Media.Brushes.LightBlue;

                                System.Windows.Controls.ComboBoxItem cui3 = new ComboBoxItem();
                                cui3.Content = "Select Object3D";
                                cui3.Tag = "-1";
                                cui3.IsSelected = true;
                                Obj3DSel.Items.Add(cui3);

                                Grid.SetRow(Obj3DSel, 0);
                                Grid.SetColumn(Obj3DSel, 0);
                                Grid.SetColumnSpan(Obj3DSel, 2);
                                hj1.Children.Add(Obj3DSel);
                            }

                            bp1.Content = hj1;
                        }
                        thisGrid13.Children.Add(bp1);
                        // 70 = 0 + 60 + 10.
                        bp1.Margin = new Thickness(0, 70, 0, 0);
                        bp1.Height = 60;
                    }

                    // Object3D reposition
                    {
                        GroupBox bp1 = new GroupBox();
                        bp1.Header = "Object3D Reposition";
                        bp1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        bp1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        bp1.VerticalAlignment = VerticalAlignment.Top;
                        //          Grid 
                        {
                            Grid hj1 = new Grid();
                            hj1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            hj1.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            RowDefinition rx1 = new RowDefinition();
                            RowDefinition rx2 = new RowDefinition();
                            RowDefinition rx3 = new RowDefinition();
                            RowDefinition rx4 = new RowDefinition();

                            c1.Width = new GridLength(100, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.5, GridUnitType.Star);
                            rx1.Height = new GridLength(33, GridUnitType.Pixel);
                            rx2.Height = new GridLength(33, GridUnitType.Pixel);
                            rx3.Height = new GridLength(33, GridUnitType.Pixel);
                            rx4.Height = new GridLength(33, GridUnitType.Pixel);


                            hj1.RowDefinitions.Add(rx1);
                            hj1.RowDefinitions.Add(rx2);
                            hj1.RowDefinitions.Add(rx3);
                            hj1.RowDefinitions.Add(rx4);


                            hj1.ColumnDefinitions.Add(c1);
                            hj1.ColumnDefinitions.Add(c2);

                            hj1.ShowGridLines = false;

                            {
                                // Label
                                Label jh4 = new Label();
                                jh4.Content = "Move X By:";
                                Grid.SetRow(jh4, 0);
                                Grid.SetColumn(jh4, 0);
                                hj1.Children.Add(jh4);


                                // Textbox
                                txtMoveXBy = new TextBox();
                                txtMoveXBy.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtMoveXBy.Height = 22;
                                txtMoveXBy.Text = "0";
                                txtMoveXBy.PreviewKeyDown += txtMoveXBy_PreviewKeyDown;
                                Grid.SetRow(txtMoveXBy, 0);
                                Grid.SetColumn(txtMoveXBy, 1);
                                hj1.Children.Add(txtMoveXBy);



                                // Label
                                Label jh5 = new Label();
                                jh5.Content = "Move Y By:";
                                Grid.SetRow(jh5, 1);
                                Grid.SetColumn(jh5, 0);
                                hj1.Children.Add(jh5);


                                // Textbox
                                txtMoveYBy = new TextBox();
                                txtMoveYBy.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtMoveYBy.Height = 22;
                                txtMoveYBy.Text = "0";
                                txtMoveYBy.PreviewKeyDown += txtMoveYBy_PreviewKeyDown;
                                Grid.SetRow(txtMoveYBy, 1);
                                Grid.SetColumn(txtMoveYBy, 1);
                                hj1.Children.Add(txtMoveYBy);



                                // Label
                                Label jh6 = new Label();
                                jh6.Content = "Move Z By:";
                                Grid.SetRow(jh6, 2);
                                Grid.SetColumn(jh6, 0);
                                hj1.Children.Add(jh6);


                                // Textbox
                                txtMoveZBy = new TextBox();
                                txtMoveZBy.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtMoveZBy.Height = 22;
                                txtMoveZBy.Text = "0";
                                txtMoveZBy.PreviewKeyDown += txtMoveZBy_PreviewKeyDown;
                                Grid.SetRow(txtMoveZBy, 2);
                                Grid.SetColumn(txtMoveZBy, 1);
                                hj1.Children.Add(txtMoveZBy);


                                // Commit Move spans both columns in row 3 and is wired to
                                // Object3DCommitMoveBtn_Click. As a ToggleButton, its checked
                                // state flips with every click.
                                ToggleButton CommitMove = new ToggleButton();
                                CommitMove.Click += new RoutedEventHandler(Object3DCommitMoveBtn_Click);
                                CommitMove.Content = "Commit Move";
                                CommitMove.Margin = new Thickness(5, 8, 5, 5);
                                hj1.Children.Add(CommitMove);
                                Grid.SetRow(CommitMove, 3);
                                Grid.SetColumn(CommitMove, 0);
                                Grid.SetColumnSpan(CommitMove, 2);
                            }

                            bp1.Content = hj1;
                        }
                        thisGrid13.Children.Add(bp1);
                        bp1.Margin = new Thickness(0, 140, 0, 0);
                        // 140 = 70 + 60 + 10. Four 33-pixel rows (132 pixels) sit inside the
                        // 160-pixel box.
                        bp1.Height = 160;
                    }


                    // Object3D rotation
                    {
                        GroupBox bp1 = new GroupBox();
                        bp1.Header = "Object3D Rotation";
                        bp1.HorizontalAlignment = HorizontalAlignment.Stretch;
                        bp1.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                        bp1.VerticalAlignment = VerticalAlignment.Top;
                        //          Grid 
                        {
                            Grid hj1 = new Grid();
                            hj1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            hj1.VerticalAlignment = VerticalAlignment.Top;

                            ColumnDefinition c1 = new ColumnDefinition();
                            ColumnDefinition c2 = new ColumnDefinition();
                            RowDefinition rx1 = new RowDefinition();
                            RowDefinition rx2 = new RowDefinition();
                            RowDefinition rx3 = new RowDefinition();
                            RowDefinition rx4 = new RowDefinition();
                            RowDefinition rx5 = new RowDefinition();

                            c1.Width = new GridLength(100, GridUnitType.Pixel);
                            c2.Width = new GridLength(0.5, GridUnitType.Star);
                            rx1.Height = new GridLength(33, GridUnitType.Pixel);
                            rx2.Height = new GridLength(33, GridUnitType.Pixel);
                            rx3.Height = new GridLength(33, GridUnitType.Pixel);
                            rx4.Height = new GridLength(33, GridUnitType.Pixel);
                            rx5.Height = new GridLength(33, GridUnitType.Pixel);


                            hj1.RowDefinitions.Add(rx1);
                            hj1.RowDefinitions.Add(rx2);
                            hj1.RowDefinitions.Add(rx3);
                            hj1.RowDefinitions.Add(rx4);
                            hj1.RowDefinitions.Add(rx5);

                            hj1.ColumnDefinitions.Add(c1);
                            hj1.ColumnDefinitions.Add(c2);

                            hj1.ShowGridLines = false;

                            {
                                // Label
                                Label jh4 = new Label();
                                jh4.Content = "Rotate X By:";
                                Grid.SetRow(jh4, 0);
                                Grid.SetColumn(jh4, 0);
                                hj1.Children.Add(jh4);


                                // Textbox
                                txtRotateXBy = new TextBox();
                                txtRotateXBy.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtRotateXBy.Height = 22;
                                txtRotateXBy.Text = "0";
                                txtRotateXBy.PreviewKeyDown += txtRotateXBy_PreviewKeyDown;
                                Grid.SetRow(txtRotateXBy, 0);
                                Grid.SetColumn(txtRotateXBy, 1);
                                hj1.Children.Add(txtRotateXBy);



                                // Label
                                Label jh5 = new Label();
                                jh5.Content = "Rotate Y By:";
                                Grid.SetRow(jh5, 1);
                                Grid.SetColumn(jh5, 0);
                                hj1.Children.Add(jh5);


                                // Textbox
                                txtRotateYBy = new TextBox();
                                txtRotateYBy.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtRotateYBy.Height = 22;
                                txtRotateYBy.Text = "0";
                                txtRotateYBy.PreviewKeyDown += txtRotateYBy_PreviewKeyDown;
                                Grid.SetRow(txtRotateYBy, 1);
                                Grid.SetColumn(txtRotateYBy, 1);
                                hj1.Children.Add(txtRotateYBy);



                                // Label
                                Label jh6 = new Label();
                                jh6.Content = "Rotate Z By:";
                                Grid.SetRow(jh6, 2);
                                Grid.SetColumn(jh6, 0);
                                hj1.Children.Add(jh6);


                                // Textbox
                                txtRotateZBy = new TextBox();
                                txtRotateZBy.HorizontalAlignment = HorizontalAlignment.Stretch;
                                txtRotateZBy.Height = 22;
                                txtRotateZBy.Text = "0";
                                txtRotateZBy.PreviewKeyDown += txtRotateZBy_PreviewKeyDown;
                                Grid.SetRow(txtRotateZBy, 2);
                                Grid.SetColumn(txtRotateZBy, 1);
                                hj1.Children.Add(txtRotateZBy);


                                // ComboBox
                                Obj3DRotSel = new ComboBox();

                                Obj3DRotSel.Margin = new Thickness(5, 0, 0, 0);
                                Obj3DRotSel.HorizontalAlignment = HorizontalAlignment.Stretch;
                                Obj3DRotSel.Height = 22;
                                Obj3DRotSel.Background = System.Windows.Media.Brushes.LightBlue;

                                System.Windows.Controls.ComboBoxItem cui3 = new ComboBoxItem();
                                cui3.Content = "Rotate on Centroid";
                                cui3.Tag = "1";
                                cui3.IsSelected = true;
                                Obj3DRotSel.Items.Add(cui3);

                                System.Windows.Controls.ComboBoxItem cui1 = new ComboBoxItem();
                                cui1.Content = "Rotate on Axis";
                                cui1.Tag = "2";
                                cui1.IsSelected = false;
                                Obj3DRotSel.Items.Add(cui1);

                                Grid.SetRow(Obj3DRotSel, 3);
                                Grid.SetColumn(Obj3DRotSel, 0);
                                Grid.SetColumnSpan(Obj3DRotSel, 2);
                                hj1.Children.Add(Obj3DRotSel);

                                // Commit Rotation fills row 4, the fifth row, and is wired to
                                // Object3DCommitRotationBtn_Click.
                                ToggleButton CommitRotate = new ToggleButton();
                                CommitRotate.Click += new RoutedEventHandler(Object3DCommitRotationBtn_Click);
                                CommitRotate.Content = "Commit Rotation";
                                CommitRotate.Margin = new Thickness(5, 8, 5, 5);
                                hj1.Children.Add(CommitRotate);
                                Grid.SetRow(CommitRotate, 4);
                                Grid.SetColumn(CommitRotate, 0);
                                Grid.SetColumnSpan(CommitRotate, 2);

                            }

                            bp1.Content = hj1;
                        }
                        thisGrid13.Children.Add(bp1);
                        bp1.Margin = new Thickness(0, 310, 0, 0);
                        // 310 = 140 + 160 + 10. Five 33-pixel rows (165 pixels) sit inside 195,
                        // and the Object 3D panel ends at 505.
                        bp1.Height = 195;
                    }


                    thisTvItem_9.Items.Add(thisGrid13);
                    // Object 3D becomes the ninth and last node.
                    thisTv1.Items.Add(thisTvItem_9);
                }
            }
            else
            {



                // Reuse path. When thisItem3 is set, its Content must be a Grid, because the cast
                // would throw otherwise. Clear then removes all of that grid's children.
                if (thisItem3 != null)
                {
                    Grid thisGrid_3 = (Grid)thisItem3.Content;
                    thisGrid_3.Children.Clear();
                }
                // thisInfo1 to thisInfo3 may each be null, and so may their Window. Both are
                // checked before RemoveDrawingOptions is called, so missing windows are skipped.
                List<MenuWindowInfo> minfos = new List<MenuWindowInfo>() { thisInfo1, thisInfo2, thisInfo3 };
                foreach (MenuWindowInfo minfo in minfos)
                {
                    if (minfo != null && minfo.Window != null) { minfo.Window.RemoveDrawingOptions(); }
                }
            }

            // The wrapper grid is built on every call. Row 0 is fixed at 30 pixels for the
            // subtitle, and row 1 keeps the default star height for the tree.
            Grid thisGrid_1 = new Grid();
            thisGrid_1.HorizontalAlignment = HorizontalAlignment.Stretch;
            thisGrid_1.VerticalAlignment = VerticalAlignment.Top;

            RowDefinition rrxx1 = new RowDefinition();
            RowDefinition rrxx2 = new RowDefinition();

            rrxx1.Height = new GridLength(30, GridUnitType.Pixel);

            thisGrid_1.RowDefinitions.Add(rrxx1);
            thisGrid_1.RowDefinitions.Add(rrxx2);
            thisGrid_1.ShowGridLines = false;



            // GenerateSubTitle returns a Grid. It is added to the wrapper before its row is set,
            // which is fine because Grid.SetRow only sets an attached property.
            Grid thisGridSubTile = GenerateSubTitle("Drawing Configuration", "DrawingOptions", 1);
            thisGrid_1.Children.Add(thisGridSubTile);

            Grid.SetRow(thisGridSubTile, 0);

            // The RightMenuTree that owns thisTv1 moves into the new tab here. A WPF element can
            // be in only one panel's Children at a time, and Children.Add throws if it already has
            // a parent. On the reuse path the tree must therefore no longer sit in another panel
            // by now, which is why the clean-up in the else branch runs before this point.
            Grid.SetRow((RightMenuTree)thisTv1.Parent, 1);
            thisGrid_1.Children.Add((RightMenuTree)thisTv1.Parent);

            // The tab gets its content last and only then is appended to thisTabControl. thisItem
            // still refers to it after the method returns.
            thisItem.Content = thisGrid_1;
            thisTabControl.Items.Add(thisItem);
        }
    }
}
