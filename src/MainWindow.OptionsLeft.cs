/*
 * Builds the three tabs of the left vertical menu (Drawing Options, Format, Controls) and supplies
 * random identifiers for tree items. Each Insert method ticks its menu entry, makes a new TabItem
 * with a label header, and empties the Grid of an earlier tab so that the shared TreeView's
 * RightMenuTree parent can be moved. It then places a heading in a 30-pixel first row and that
 * RightMenuTree in the second row before adding the tab to thisTabControl2.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.XPath;
using System.Windows.Media.Media3D;
using Microsoft.Win32;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The three trees are reused across calls; their parents, not the trees themselves, are
        /// moved between tab grids.
        /// </summary>
        TreeView thisTv1;
        TreeView thisTv2;
        TreeView thisTv3;
        VerticalMenuTabLeft thisTabControl2;
        public TabItem thisItem;
        public TabItem thisItem2;
        public TabItem thisItem3;
        public TabItem thisItem4;
        public TabItem thisItem5;
        public TabItem thisItem6;

        Label thislblDO;
        Label thislblF;
        Label thislblC;

        #region Left Menu Options Insert and Remove
        /// <summary>
        /// Calling this again makes a fresh tab and label, and the label header gets the MouseDown
        /// handler again.
        /// </summary>
        public void Insert_ControlsOptionsLeft()
        {
            menu_controls.IsChecked = true;
            thisItem5 = new TabItem();
            thislblC = new Label();
            thislblC.Content = "Controls";
            thislblC.HorizontalAlignment = HorizontalAlignment.Stretch;
            thislblC.VerticalAlignment = VerticalAlignment.Stretch;
            thislblC.MouseDown += new MouseButtonEventHandler(thislbl_MouseDown);
            thislblC.Margin = new Thickness(0, -8, 0, 0);
            
            thisItem5.Header = thislblC;               
                    
            Grid stackpanel2 = new Grid();
            stackpanel2.HorizontalAlignment = HorizontalAlignment.Stretch;
            stackpanel2.VerticalAlignment = VerticalAlignment.Top;
            RowDefinition rd = new RowDefinition();
            RowDefinition rd2 = new RowDefinition();
            rd.Height = new GridLength(30, GridUnitType.Pixel);
            stackpanel2.RowDefinitions.Add(rd);
            stackpanel2.RowDefinitions.Add(rd2);
            
            stackpanel2.ShowGridLines = false;
            // A WPF element can sit in only one panel at a time. Clearing the grid of the earlier
            // tab detaches the RightMenuTree, so the later Children.Add does not throw. When
            // thisItem6 is null, nothing is cleared.
            if (thisItem6 != null)
            {
                // The cast needs thisItem6.Content to be a Grid, or it throws
                // InvalidCastException.
                Grid clearSP = (Grid)thisItem6.Content;
                clearSP.Children.Clear();
            }            

            Grid stackpanelHeading = GenerateSubTitle("Navigation Controls", "ControlFunctions", 0);
            stackpanel2.Children.Add(stackpanelHeading);
            Grid.SetRow(stackpanelHeading, 0);
            // thisTv3.Parent must be a RightMenuTree, or the cast throws. SetRow only stores the
            // attached row value, so it may come before the Add.
            Grid.SetRow((RightMenuTree)thisTv3.Parent, 1);
            stackpanel2.Children.Add((RightMenuTree)thisTv3.Parent);
            
            thisItem5.Content = stackpanel2;            
            thisTabControl2.Items.Add(thisItem5);
        }
        public void Insert_FormatOptionsLeft()
        {
            menu_format.IsChecked = true;
            thisItem4 = new TabItem();
            
            thislblF = new Label();
            thislblF.Content = "Format";
            thislblF.HorizontalAlignment = HorizontalAlignment.Stretch;
            thislblF.VerticalAlignment = VerticalAlignment.Stretch;
            thislblF.MouseDown += new MouseButtonEventHandler(thislbl_MouseDown);
            thislblF.Margin = new Thickness(0, -8, 0, 0);
            
            thisItem4.Header = thislblF;
            
            Grid stackpanel2 = new Grid();
            stackpanel2.HorizontalAlignment = HorizontalAlignment.Stretch;
            stackpanel2.VerticalAlignment = VerticalAlignment.Top;
            RowDefinition rd = new RowDefinition();
            RowDefinition rd2 = new RowDefinition();            
            rd.Height = new GridLength(30, GridUnitType.Pixel);
            stackpanel2.RowDefinitions.Add(rd);
            stackpanel2.RowDefinitions.Add(rd2);
            stackpanel2.ShowGridLines = false;
            // The tree's parent is released from thisItem2's grid here, the same way the Controls
            // tab releases it from thisItem6.
            if (thisItem2 != null)
            {
                Grid clearSP = (Grid)thisItem2.Content;
                clearSP.Children.Clear();
            }
            
            thisTabControl2.Items.Add(thisItem4);

            Grid stackpanelHeading = GenerateSubTitle("Format And Export Settings", "FormatOptions", 0);
            
            stackpanel2.Children.Add(stackpanelHeading);
            Grid.SetRow(stackpanelHeading, 0);
            Grid.SetRow((RightMenuTree)thisTv2.Parent, 1);
            stackpanel2.Children.Add((RightMenuTree)thisTv2.Parent);
            
            thisItem4.Content = stackpanel2;
        }
        public void Insert_DrawingOptionsLeft()
        {
            menu_drawing_options.IsChecked = true;
            
            thisItem3 = new TabItem();
            
            thislblDO = new Label();
            thislblDO.Content = "Drawing Options";
            thislblDO.HorizontalAlignment = HorizontalAlignment.Stretch;
            thislblDO.VerticalAlignment = VerticalAlignment.Stretch;
            thislblDO.MouseDown += new MouseButtonEventHandler(thislbl_MouseDown);
            thislblDO.Margin = new Thickness(0, -8, 0, 0);
            
            thisItem3.Header = thislblDO;
            thisItem3.HorizontalAlignment = HorizontalAlignment.Stretch;

            // The Drawing Options tab frees thisTv1's parent from thisItem's grid before the new
            // grid takes it.
            if (thisItem != null)
            {
                Grid clearsp = (Grid)thisItem.Content;
                clearsp.Children.Clear();
            }
                        

            Grid stackpanel2 = new Grid();
            stackpanel2.HorizontalAlignment = HorizontalAlignment.Stretch;
            stackpanel2.VerticalAlignment = VerticalAlignment.Top;
            RowDefinition rd = new RowDefinition();
            RowDefinition rd2 = new RowDefinition();   
            // Only the first row gets a fixed 30 pixels for the heading. The second row keeps the
            // default height for the tree.
            rd.Height = new GridLength(30, GridUnitType.Pixel);            
            stackpanel2.RowDefinitions.Add(rd);
            stackpanel2.RowDefinitions.Add(rd2);
            stackpanel2.ShowGridLines = false;

            Grid stackpanelHeading_2 = GenerateSubTitle("Drawing Configuration", "DrawingOptions", 0);
            stackpanel2.Children.Add(stackpanelHeading_2);
            Grid.SetRow(stackpanelHeading_2, 0);
                        
            // Row 1 puts the tree container under the heading placed in row 0.
            Grid.SetRow((RightMenuTree)thisTv1.Parent, 1);
            stackpanel2.Children.Add((RightMenuTree)thisTv1.Parent);
            
            thisItem3.Content = stackpanel2;
            
            thisTabControl2.Items.Add(thisItem3);
        }
        #endregion

        #region Generate Random String For TreeView Item Unique ID
        /// <summary>
        /// Builds a string from uppercase letters and digits, with one random pick per position
        /// through the shared random field. For example, length 3 gives three picks from the 36
        /// characters. Length 0 gives an empty string, and a negative length throws from
        /// Enumerable.Repeat.
        /// </summary>
        public static string RandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            // Repeat yields the same 36-character string length times, and each is mapped to one
            // character at a random index from 0 to 35.
            return new string(Enumerable.Repeat(chars, length).Select(s => s[random.Next(s.Length)]).ToArray());
        }
        #endregion
    }
}
