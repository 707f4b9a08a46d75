/*
 * Drives a window that groups the drawing's line, polygon and text elements into Object3D entries,
 * shows those entries in a data grid, and clones an entry at an offset. Group ids are gathered
 * from the three element registries held by thisMainWindow.thisW and listed in NewObj3DGroups.
 * Each Object3DRegistry in thisW.ObjectsRegistry becomes a grid row whose template columns hold a
 * multi-select group list and wireframe, update and delete buttons. Every change is followed by
 * the same refresh chain: the group list first, then the grid, which reads that list, then the
 * clone picker and the main window's Object3D combo box. Cloning copies every element of the
 * chosen entry's groups under newly numbered groups, adds the copies to the scene and registries,
 * shifts them by the Z, X and Y move boxes, and registers them as a new entry.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Vector_Functions_3D;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for Object3DEditor.xaml
    /// </summary>
    public partial class Object3DEditor : Window
    {
        // container to store the count of ThreeJs Elements
        public static int THREE_PolygonRegistryCountAdd = -1;
        /// <summary>
        /// These counters, with the polygon counter above, are static, so every editor window in
        /// the process shares them. Each cloned element is constructed with the current value, and
        /// the value is then post-decremented, so the clones of one kind get -1, -2, -3 and onward.
        /// The value keeps falling for the life of the process and never returns to zero or a
        /// positive number.
        /// </summary>
        public static int THREE_LineRegistryCountAdd = -1;
        public static int THREE_TextRegistryCountAdd = -1;

        public int CanvasWidth
        {
            get { return m_CanvasWidth; }
            set { m_CanvasWidth = value; }
        }

        public int CanvasHeight
        {
            get { return m_CanvasHeight; }
            set { m_CanvasHeight = value; }
        }

        public string CanvasBackgroundColor
        {
            get { return m_CanvasBackgroundColor; }
            set { m_CanvasBackgroundColor = value; }
        }

        public string CanvasAxisColor
        {
            get { return m_CanvasAxisColor; }
            set { m_CanvasAxisColor = value; }
        }

        private int m_CanvasWidth = 0;
        private int m_CanvasHeight = 0;

        private string m_CanvasBackgroundColor = "";
        private string m_CanvasAxisColor = "";

        /// <summary>
        /// Must be assigned by whoever creates the window before it is shown. Object3DEditor_Loaded
        /// and every handler below reach the registries, the scene and the main window's combo box
        /// through it, without checking for null.
        /// </summary>
        public MainWindow thisMainWindow = null;

        /// <summary>
        /// Row count of the grid as of the last rebuild. Object3DEditor_PreviewMouseDown compares
        /// it with the live count to tell whether ObjectsRegistry gained or lost entries since
        /// then.
        /// </summary>
        private int itemCount = 0;

        /// <summary>
        /// Only wires up the handlers. The grid, the group list and the clone picker are filled
        /// later, in Object3DEditor_Loaded, once the window is in the visual tree and
        /// thisMainWindow has been set.
        /// </summary>
        public Object3DEditor()
        {
            MainWindow thisM = thisMainWindow;

            InitializeComponent();

            this.Loaded += Object3DEditor_Loaded;
            this.Unloaded += Object3DEditor_Unloaded;
            // Subscribing at the preview stage lets the row-count check run before any control
            // inside the window handles the same mouse press.
            this.PreviewMouseDown += Object3DEditor_PreviewMouseDown;
        }

        /// <summary>
        /// Detaches the grid from ObjectsRegistry when the window leaves the tree, so the grid no
        /// longer holds or enumerates the shared list. Any exception raised while doing so is
        /// swallowed.
        /// </summary>
        private void Object3DEditor_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Object3DRegistryGrid != null)
                {
                    Object3DRegistryGrid.ItemsSource = null;                    
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Fills the group list and the grid the first time the window loads, and builds the grid's
        /// four template columns. It repeats the steps of RefreshGroupIds_Click followed by
        /// RefreshGrid_Click, and adds one call to fill the clone picker at the end. A change to
        /// either copy of these steps has to be made in the matching method as well.
        /// </summary>
        private void Object3DEditor_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindow thisMainWindow = this.thisMainWindow;
            // get the available group ids
            List<int> availableGroupIds = new List<int>();

            // Group ids are collected from lines, then polygons, then texts, with a linear
            // Contains check to skip repeats, so the list keeps first-seen order. For example,
            // lines in groups 1, 1, 2 and polygons in 2, 3 give 1, 2, 3. A registry that is null
            // is skipped rather than treated as an error.
            if (thisMainWindow.thisW.LinesRegistry != null)
            {
                foreach (LineRegistry line in thisMainWindow.thisW.@LinesRegistry)
                {
                    if (!availableGroupIds.Contains(line.GroupId))
                    {
                        availableGroupIds.Add(line.GroupId);
                    }
                }
            }

            if (thisMainWindow.thisW.PolygonsRegistry != null)
            {
                foreach (PolygonRegistry polygont in thisMainWindow.thisW.@PolygonsRegistry)
                {
                    if (!availableGroupIds.Contains(polygont.GroupId))
                    {
                        availableGroupIds.Add(polygont.GroupId);
                    }
                }
            }

            if (thisMainWindow.thisW.TextsRegistry != null)
            {
                foreach (TextRegistry texta in thisMainWindow.thisW.@TextsRegistry)
                {
                    if (!availableGroupIds.Contains(texta.GroupId))
                    {
                        availableGroupIds.Add(texta.GroupId);
                    }
                }
            }

            // populate the NewObj3DGroups list with the group ids, marking those already part of an Object3D
            this.NewObj3DGroups.Items.Clear();

            // get fresh copy of Tuple<int, int>
            List<Tuple<int, int>> @LinkedGroups = new List<Tuple<int, int>>();

            // Flattens every entry into (Object3DId, groupId) pairs, so one search can tell which
            // entry claims a group. For example, entry 5 with groups [2, 4] adds (5, 2) and (5,
            // 4).
            if (thisMainWindow.thisW.ObjectsRegistry != null)
            {
                foreach (Object3DRegistry obj3d in thisMainWindow.thisW.ObjectsRegistry)
                {
                    // get all of the object 3d references
                    @LinkedGroups.AddRange(obj3d.GroupsIds.Select(xs => new Tuple<int, int>( obj3d.Object3DId, xs)));
                }
            }


            // Each group becomes one ListBoxItem whose Tag holds the id as a string.
            // AddObject3D_Btn_Click later turns that Tag back into a number with Convert.ToInt16.
            foreach (int groupID in availableGroupIds)
            {
                ListBoxItem item = new ListBoxItem()
                {
                    Content = "Group [" + groupID.ToString() + "]",
                    Tag = groupID.ToString(),
                };

                // check if it is part of an Object3D
                Tuple<int, int> xref = @LinkedGroups.Find(xs => xs.Item2 == groupID);

                // Find returns the first pair for the group, so if two entries list the same
                // group, only the earlier one in ObjectsRegistry order is named. A claimed group
                // gets a style that makes its item unfocusable, plus a suffix such as "Group [2]
                // Part Of Obj3DId = 5". AddObject3D_Btn_Click still checks selected groups against
                // existing entries on its own.
                if (xref != null)
                {
                    Style style = new Style();
                    style.Setters.Add(new Setter(ListBoxItem.FocusableProperty, false));

                    item.Style = style;
                    item.Content += " Part Of Obj3DId = " + xref.Item1.ToString();
                }

                this.NewObj3DGroups.Items.Add(item);
            }

            // Runs only after NewObj3DGroups has been rebuilt, because each entry is handed that
            // item collection. Unlike the branch above, ObjectsRegistry is enumerated here without
            // a null check, so it must exist by the time the window loads.
            foreach (Object3DRegistry @object3D in thisMainWindow.thisW.ObjectsRegistry)
            {
                @object3D.UpdateGroupIdsCollection(this.NewObj3DGroups.Items);
            }
            
            // Binding straight to the shared ObjectsRegistry means each row's data context is the
            // live Object3DRegistry instance. The recorded count is the baseline for the row-count
            // check on mouse presses.
            Object3DRegistryGrid.ItemsSource = thisMainWindow.thisW.@ObjectsRegistry;
            this.itemCount = Object3DRegistryGrid.Items.Count;

            /////// custom datagrid fields for Object 3d 
            FrameworkElementFactory listboxFactory = new FrameworkElementFactory(typeof(ListBox));
            
            // Each row's group list is a fixed 90 units tall. Multiple selection mode lets a click
            // toggle one group without clearing the others, which is how UpdateBtn_Click receives
            // a set of groups.
            listboxFactory.SetValue(ListBox.HeightProperty, (double)90);
            listboxFactory.SetValue(ListBox.SelectionModeProperty, SelectionMode.Multiple);
            // With virtualization on, WPF only creates item containers for visible items. Turning
            // it off makes every ListBoxItem exist when the list box's Loaded event fires, so
            // Loaded_Item can style and preselect all of them, including those scrolled out of
            // view.
            listboxFactory.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, false);

            // add the loaded event where you can seek through the list items and change the style (group color etc)
            listboxFactory.AddHandler(ListBox.LoadedEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => Loaded_Item(o, k)));


            // this is the button that will update the Obj 3d with the currently selected group ids
            FrameworkElementFactory updatefactory = new FrameworkElementFactory(typeof(Button));
            // The button label is bound to the row object's Update property rather than fixed
            // text. The delete and wireframe buttons below are labelled the same way, from the
            // Delete and Wireframe properties.
            updatefactory.SetBinding(Button.ContentProperty, new Binding("Update"));
            updatefactory.SetValue(Button.HeightProperty, (double)22);
            updatefactory.SetValue(Button.VerticalAlignmentProperty, VerticalAlignment.Top);
            
            // this is the button that allows the deletion of the Obj3D
            FrameworkElementFactory displayUpdateFactory = new FrameworkElementFactory(typeof(ToggleButton));
            // A ToggleButton is used for delete, but DeleteBtn_Click never reads its checked
            // state; only the click matters.
            displayUpdateFactory.SetBinding(ToggleButton.ContentProperty, new Binding("Delete"));
            displayUpdateFactory.SetValue(ToggleButton.HeightProperty, (double)22);
            displayUpdateFactory.SetValue(ToggleButton.VerticalAlignmentProperty, VerticalAlignment.Top);
            

            // bind the linked groups of every object 3d
            listboxFactory.SetBinding(ListBox.ItemsSourceProperty, new Binding("GroupList"));            
            // These two lines bind the path properties themselves to the row's GroupName and
            // GroupId values. The paths the list box uses are therefore whatever strings those
            // properties hold on each row object, not the literal words GroupName and GroupId.
            listboxFactory.SetBinding(ListBox.DisplayMemberPathProperty, new Binding("GroupName"));
            listboxFactory.SetBinding(ListBox.SelectedValuePathProperty, new Binding("GroupId"));
            
            
            FrameworkElementFactory selectObj3DFactory = new FrameworkElementFactory(typeof(ToggleButton));
            // SelectBtn_Click decides whether to switch wireframe on or off by comparing this
            // bound text, so the Wireframe property must hold exactly "Set Wireframe" or "Unset
            // Wireframe" for a click to act.
            selectObj3DFactory.SetBinding(ToggleButton.ContentProperty, new Binding("Wireframe"));
            selectObj3DFactory.SetValue(ToggleButton.HeightProperty, (double)22);
            selectObj3DFactory.SetValue(ToggleButton.VerticalAlignmentProperty, VerticalAlignment.Top);
            

            // Handlers are attached through the factories, so every button created for every row
            // calls the same method. That method then works out which row it is acting on.
            updatefactory.AddHandler(Button.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => UpdateBtn_Click(o, k)));
            displayUpdateFactory.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => DeleteBtn_Click(o, k)));

            selectObj3DFactory.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click(o, k)));


            // Define templates for DataGrid columns
            DataGridTemplateColumn dcListBox = new DataGridTemplateColumn()
            {
                Header = "Linked GroupIds",
                CellTemplate = new DataTemplate
                {
                    VisualTree = listboxFactory
                }
            };

            // Each template column wraps one factory in a DataTemplate. The grid creates one
            // element tree per row from it, with the row's Object3DRegistry as the data context.
            DataGridTemplateColumn dcUpdateBtn = new DataGridTemplateColumn()
            {
                Header = "Update",
                CellTemplate = new DataTemplate
                {
                    VisualTree = updatefactory
                }
            };

            DataGridTemplateColumn dcDeleteBtn = new DataGridTemplateColumn()
            {
                Header = "Delete",
                CellTemplate = new DataTemplate
                {
                    VisualTree = displayUpdateFactory
                }
            };

            DataGridTemplateColumn dcShowWireframeBtn = new DataGridTemplateColumn()
            {
                Header = "Show WireFrame",
                CellTemplate = new DataTemplate
                {
                    VisualTree = selectObj3DFactory
                }
            };

            // Appended in display order: group list, wireframe, update, delete. The column indexes
            // used below, and the cell index 9 in UpdateBtn_Click, depend on what the grid already
            // holds at this point.
            Object3DRegistryGrid.Columns.Add(dcListBox);
            Object3DRegistryGrid.Columns.Add(dcShowWireframeBtn);
            Object3DRegistryGrid.Columns.Add(dcUpdateBtn);
            Object3DRegistryGrid.Columns.Add(dcDeleteBtn);

            

            // Indexes 0 to 8 must already exist when these lines run; index 0 is made read-only
            // and 1 to 8 are hidden. A missing index throws ArgumentOutOfRangeException out of the
            // Loaded handler. UpdateBtn_Click reads the group list from the row's selected cell at
            // index 9, so it depends on this same layout.
            Object3DRegistryGrid.Columns[0].IsReadOnly = true;
            Object3DRegistryGrid.Columns[1].Visibility = System.Windows.Visibility.Hidden;
            
            Object3DRegistryGrid.Columns[2].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[5].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[6].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[7].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[8].Visibility = System.Windows.Visibility.Hidden;

            // Widths are in WPF device-independent pixels. The group list gets the most room
            // because it shows a 90-unit-tall multi-select list.
            dcListBox.Width = new DataGridLength(300, DataGridLengthUnitType.Pixel);
           
            dcUpdateBtn.Width = new DataGridLength(70, DataGridLengthUnitType.Pixel);
            dcDeleteBtn.Width = new DataGridLength(70, DataGridLengthUnitType.Pixel);
            dcShowWireframeBtn.Width = new DataGridLength(105, DataGridLengthUnitType.Pixel);

            // The sender and event arguments are placeholders; RefreshCloneFromObj3DId_Click does
            // not read them.
            RefreshCloneFromObj3DId_Click(new object(), new RoutedEventArgs());
        }

        /// <summary>
        /// Runs when a row's group list box loads. It walks the list box's visual tree for item
        /// containers; each container's Content is the GroupIdClass item bound from GroupList. It
        /// applies that item's GroupStyle and selects the items it marks as selected. Selection is
        /// only ever switched on here, never off.
        /// </summary>
        private void Loaded_Item(object sender, RoutedEventArgs e)
        {
            var listBox = sender as ListBox;
            Object3DRegistry.GroupIdClass context;

            foreach (System.Windows.Controls.ListBoxItem child in GetChildrenOfType<System.Windows.Controls.ListBoxItem>(listBox))
            {
                // The cast throws InvalidCastException if a container holds anything other than a
                // GroupIdClass. The list box's ItemsSource must therefore be a collection of that
                // type.
                context = (Object3DRegistry.GroupIdClass)child.Content;

                // set the style necessary for the selected item
                child.Style = context.GroupStyle;

                // select it if this is within the list of linked references
                if (context.IsSelected)
                {
                    child.IsSelected = context.IsSelected;
                }
            }
        }

        /// <summary>
        /// Walks the visual tree depth-first in child order and returns every descendant of type T.
        /// Matches nested inside other matches are included, and the parent itself is not. For a
        /// ListBox, the containers come back in the order the items panel holds them, after passing
        /// through the border, scroll viewer and presenter layers.
        /// </summary>
        public List<T> GetChildrenOfType<T>(DependencyObject parent) where T : DependencyObject
        {
            List<T> elements= new List<T>();
            int c = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < c; i++)
            {
                DependencyObject obj = VisualTreeHelper.GetChild(parent, i);
                if (obj is T)
                    elements.Add((T)obj);
                elements.AddRange(GetChildrenOfType<T>(obj));
            }
            return elements;
        }

        /// <summary>
        /// On every mouse press anywhere in the window, the grid's row count is compared with
        /// itemCount. A different count means rows were added or removed since the last rebuild, so
        /// the grid is rebuilt and the selected row, if there is one, is scrolled back into view.
        /// Any exception is swallowed and the baseline reset to the current count, so a failing
        /// rebuild is not retried on every later click.
        /// </summary>
        private void Object3DEditor_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MainWindow thisMainWindow = this.thisMainWindow;
                if (Object3DRegistryGrid != null)
                {
                    if (Object3DRegistryGrid.Items.Count != this.itemCount)
                    {
                        // RefreshGrid_Click uses the group list as it currently stands and does
                        // not rebuild it. Group labels may therefore lag until one of the handlers
                        // that also runs RefreshGroupIds_Click is used.
                        this.RefreshGrid_Click(new object(), new RoutedEventArgs());

                        if (Object3DRegistryGrid.SelectedIndex > -1)
                        {
                            Object3DRegistryGrid.ScrollIntoView(Object3DRegistryGrid.Items[Object3DRegistryGrid.SelectedIndex]);
                        }

                        this.itemCount = Object3DRegistryGrid.Items.Count;
                    }
                }
            } catch (Exception){ this.itemCount = Object3DRegistryGrid.Items.Count; }
        }

        public void BindGrid()
        {

        }

        /// <summary>
        /// Toggles wireframe rendering for the entry in the clicked row, found through the button's
        /// DataContext. "Set Wireframe" turns wireframe on for every line and polygon whose group
        /// belongs to the entry and relabels the button "Unset Wireframe"; the reverse text turns
        /// it off. Text elements are left unchanged. A label matching neither text changes nothing
        /// but still refreshes the grid.
        /// </summary>
        private void SelectBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow thisMainWindow = this.thisMainWindow;
            ToggleButton de = e.Source as ToggleButton;

            if (de.Content.ToString() == "Set Wireframe")
            {
                de.Content = "Unset Wireframe";

                // The row whose button was clicked decides which object is changed.
                Object3DRegistry @obj3d = de.DataContext as Object3DRegistry;

                // setthe property in the datagrid
                @obj3d.Wireframe = "Unset Wireframe";


                // loop through all elements for the selected Obj3d
                if (thisMainWindow.thisW.LinesRegistry != null)
                {
                    // Lines are matched by group membership alone, so a line in a shared group is
                    // affected no matter which entry's button was pressed. A null LinesRegistry or
                    // PolygonsRegistry simply skips that kind of element.
                    foreach (LineRegistry thisLine in thisMainWindow.thisW.@LinesRegistry)
                    {
                        var thisL = thisLine;

                        if (@obj3d.GroupsIds.Contains(thisL.GroupId))
                        {
                            thisL.LineObj.material.wireframe = true;
                        }
                    }
                }

                if (thisMainWindow.thisW.PolygonsRegistry != null)
                {
                    foreach (PolygonRegistry thisPolygon in thisMainWindow.thisW.@PolygonsRegistry)
                    {
                        var thisP = thisPolygon;

                        if (@obj3d.GroupsIds.Contains(thisP.GroupId))
                        {
                            thisP.MeshObj.material.wireframe = true;
                        }
                    }
                }
            }
            else if (de.Content.ToString() == "Unset Wireframe")
            {
                de.Content = "Set Wireframe";

                Object3DRegistry @obj3d = de.DataContext as Object3DRegistry;

                // setthe property in the datagrid
                @obj3d.Wireframe = "Set Wireframe";


                // loop through all elements for the selected Obj3d
                if (thisMainWindow.thisW.LinesRegistry != null)
                {
                    foreach (LineRegistry thisLine in thisMainWindow.thisW.@LinesRegistry)
                    {
                        var thisL = thisLine;

                        if (@obj3d.GroupsIds.Contains(thisL.GroupId))
                        {
                            thisL.LineObj.material.wireframe = false;
                        }
                    }
                }

                if (thisMainWindow.thisW.PolygonsRegistry != null)
                {
                    foreach (PolygonRegistry thisPolygon in thisMainWindow.thisW.@PolygonsRegistry)
                    {
                        var thisP = thisPolygon;

                        if (@obj3d.GroupsIds.Contains(thisP.GroupId))
                        {
                            thisP.MeshObj.material.wireframe = false;
                        }
                    }
                }
            }

            // CancelEdit ends any pending cell edit before Items.Refresh regenerates the rows. The
            // regenerated button text is then read again from the Wireframe property just set.
            // ScrollIntoView brings the same row object back into view after the refresh.
            Object3DRegistryGrid.CancelEdit();
            Object3DRegistryGrid.Items.Refresh();
            Object3DRegistryGrid.ScrollIntoView(de.DataContext);
        }        

        private void SelectBtn_Click2(object sender, RoutedEventArgs e)
        {
        }
        
        private void SelectBtn_Click3(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Removes the grid's current entry after a Yes/No confirmation. Only the entry is removed;
        /// its lines, polygons and texts stay in their registries, and their groups show as free in
        /// the rebuilt group list. CurrentItem must be an Object3DRegistry, because the
        /// confirmation text reads its Object3DId before anything is checked.
        /// </summary>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton thisClick = sender as System.Windows.Controls.Primitives.ToggleButton;
            Object3DRegistry obj3d = Object3DRegistryGrid.CurrentItem as Object3DRegistry;

            MessageBoxResult result = System.Windows.MessageBox.Show("Are you sure you want to delete Object 3D Id " + obj3d.Object3DId + "?", "Delete Confirmation", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                MainWindow thisMainWindow = this.thisMainWindow;

                // remove this one from the container
                thisMainWindow.thisW.ObjectsRegistry.Remove(obj3d);

                // Runs after the entry has left ObjectsRegistry and before any list is rebuilt.
                thisMainWindow.thisW.DeleteACLine();

                // The group list is rebuilt before the grid, because RefreshGrid_Click hands
                // NewObj3DGroups to every entry. The clone picker and the main window's combo box
                // follow so the deleted id disappears from both.
                RefreshGroupIds_Click(new object(), new RoutedEventArgs());
                RefreshGrid_Click(new object(), new RoutedEventArgs());
                RefreshCloneFromObj3DId_Click(new object(), new RoutedEventArgs());
                RefreshMainObject3DDropDown(new object(), new RoutedEventArgs());

                this.itemCount = Object3DRegistryGrid.Items.Count;
            }
        }

        /// <summary>
        /// Replaces the current entry's GroupsIds with the groups selected in that row's list box,
        /// after a Yes/No confirmation. The chosen groups are stored exactly as selected; no other
        /// entry's groups are consulted here. Only the group list and the grid are rebuilt, because
        /// no entry id changes.
        /// </summary>
        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton thisClick = sender as System.Windows.Controls.Primitives.ToggleButton;
            
            Object3DRegistry obj3d = Object3DRegistryGrid.CurrentItem as Object3DRegistry;

            // As in DeleteBtn_Click, the entry comes from CurrentItem, and its id is read for the
            // prompt before anything else is checked.
            MessageBoxResult result = System.Windows.MessageBox.Show("Are you sure you want to Update Object 3D Id " + obj3d.Object3DId + " ?", "Update Confirmation", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);

            MainWindow thisMainWindow = this.thisMainWindow;

            if (result == System.Windows.MessageBoxResult.Yes)
            {
                // need to get the cell content in order to find the listbox and then to display the selected item in the combobox;
                // only the cells of this object's row count, when other rows are selected too
                List<DataGridCellInfo> cellInfo = Object3DRegistryGrid.SelectedCells.Where(c => c.Item == obj3d).ToList();

                // Index 9 counts only this row's selected cells, so at least ten of the row's
                // cells must be selected or the indexer throws. GetCellContent returns the
                // ContentPresenter made from the group-list template, and the ListBox is its first
                // visual child.
                var cont = cellInfo[9].Column.GetCellContent(cellInfo[9].Item);

                ContentPresenter presenter = cont as ContentPresenter;
                var listBox = System.Windows.Media.VisualTreeHelper.GetChild(presenter, 0) as ListBox;


                List<int> SelectedGroups = new List<int>();
                List<int> UnAvailableGroups = new List<int>();

                // SelectedItems holds GroupIdClass items because the list box's ItemsSource is the
                // row's GroupList. Any other item type would make this foreach cast throw.
                foreach (Object3DRegistry.GroupIdClass groupId in listBox.SelectedItems)
                {
                    SelectedGroups.Add(groupId.GroupId);
                }

                // An empty selection is rejected before GroupsIds is touched, so an entry never
                // ends up with no groups through this button.
                if (SelectedGroups.Count == 0)
                {
                    MessageBoxResult result1 = System.Windows.MessageBox.Show("Please select one or more groups available to create an Object 3D", "Update Object 3D Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    return;
                }

                // The new list replaces the old one outright, so a group that was deselected is
                // released from the entry. It then shows as free when RefreshGroupIds_Click
                // rebuilds the group list.
                obj3d.GroupsIds = SelectedGroups;

                RefreshGroupIds_Click(new object(), new RoutedEventArgs());
                RefreshGrid_Click(new object(), new RoutedEventArgs());

                // The rebuilt grid still holds the same object, so its row is scrolled back into
                // view.
                Object3DRegistryGrid.ScrollIntoView(obj3d);
            }
        }
        
        private void DisplayBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Closing raises Unloaded, which detaches the grid from ObjectsRegistry.
        /// </summary>
        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Rebuilds the grid from scratch against ObjectsRegistry: detaches the source, drops all
        /// columns, re-binds, then recreates the four template columns with the same settings as
        /// Object3DEditor_Loaded. Callers run RefreshGroupIds_Click first so that each entry is
        /// handed an up-to-date group list.
        /// </summary>
        private void RefreshGrid_Click(object sender, RoutedEventArgs e)
        {
            // ItemsSource is cleared before Items.Clear, because WPF throws
            // InvalidOperationException when Items is changed while an ItemsSource is in use.
            // Columns.Clear drops the previous template columns so they are not added a second
            // time.
            Object3DRegistryGrid.ItemsSource = null;
            Object3DRegistryGrid.Items.Clear();
            Object3DRegistryGrid.Columns.Clear();

            MainWindow thisMainWindow = this.thisMainWindow;

            // available groupIds for selection
            foreach (Object3DRegistry @object3D in thisMainWindow.thisW.ObjectsRegistry)
            {
                // Reads NewObj3DGroups exactly as it stands, which is why every handler that
                // changes groups calls RefreshGroupIds_Click before this method.
                @object3D.UpdateGroupIdsCollection(NewObj3DGroups.Items);
            }

            Object3DRegistryGrid.ItemsSource = thisMainWindow.thisW.@ObjectsRegistry;
            // Resetting the baseline here means the next mouse press does not trigger a second
            // rebuild for the same change.
            this.itemCount = Object3DRegistryGrid.Items.Count;

            /////// custom datagrid fields for Object 3d 
            FrameworkElementFactory listboxFactory = new FrameworkElementFactory(typeof(ListBox));
            
            // The same list box settings as in Object3DEditor_Loaded: fixed height, multiple
            // selection and no virtualization, so Loaded_Item sees every item container.
            listboxFactory.SetValue(ListBox.HeightProperty, (double)90);
            listboxFactory.SetValue(ListBox.SelectionModeProperty, SelectionMode.Multiple);
            listboxFactory.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, false);

            // add the loaded event where you can seek through the list items and change the style (group color etc)
            listboxFactory.AddHandler(ListBox.LoadedEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => Loaded_Item(o, k)));

            // bind the linked groups of every object 3d
            listboxFactory.SetBinding(ListBox.ItemsSourceProperty, new Binding("GroupList"));
            // As in Object3DEditor_Loaded, the display and value paths are bound to each row's
            // GroupName and GroupId values rather than set as literal text.
            listboxFactory.SetBinding(ListBox.DisplayMemberPathProperty, new Binding("GroupName"));
            listboxFactory.SetBinding(ListBox.SelectedValuePathProperty, new Binding("GroupId"));

            // this is the button that will update the Obj 3d with the currently selected group ids
            FrameworkElementFactory updatefactory = new FrameworkElementFactory(typeof(Button));
            updatefactory.SetBinding(Button.ContentProperty, new Binding("Update"));
            updatefactory.SetValue(Button.HeightProperty, (double)22);
            updatefactory.SetValue(Button.VerticalAlignmentProperty, VerticalAlignment.Top);

            // this is the button that allows the deletion of the Obj3D
            FrameworkElementFactory displayUpdateFactory = new FrameworkElementFactory(typeof(ToggleButton));
            displayUpdateFactory.SetBinding(ToggleButton.ContentProperty, new Binding("Delete"));
            displayUpdateFactory.SetValue(ToggleButton.HeightProperty, (double)22);
            displayUpdateFactory.SetValue(ToggleButton.VerticalAlignmentProperty, VerticalAlignment.Top);

            FrameworkElementFactory selectObj3DFactory = new FrameworkElementFactory(typeof(ToggleButton));
            selectObj3DFactory.SetBinding(ToggleButton.ContentProperty, new Binding("Wireframe"));
            selectObj3DFactory.SetValue(ToggleButton.HeightProperty, (double)22);
            selectObj3DFactory.SetValue(ToggleButton.VerticalAlignmentProperty, VerticalAlignment.Top);

            // New factories mean new handler attachments. The columns removed by Columns.Clear are
            // dropped together with their old handlers, so each button still calls its method once
            // per click.
            updatefactory.AddHandler(Button.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => UpdateBtn_Click(o, k)));
            displayUpdateFactory.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => DeleteBtn_Click(o, k)));

            selectObj3DFactory.AddHandler(ToggleButton.ClickEvent, new RoutedEventHandler((object o, RoutedEventArgs k) => SelectBtn_Click(o, k)));

            // Define templates for DataGrid columns
            DataGridTemplateColumn dcListBox = new DataGridTemplateColumn()
            {
                Header = "Linked GroupIds",
                CellTemplate = new DataTemplate
                {
                    VisualTree = listboxFactory
                }
            };

            DataGridTemplateColumn dcUpdateBtn = new DataGridTemplateColumn()
            {
                Header = "Update",
                CellTemplate = new DataTemplate
                {
                    VisualTree = updatefactory
                }
            };

            DataGridTemplateColumn dcDeleteBtn = new DataGridTemplateColumn()
            {
                Header = "Delete",
                CellTemplate = new DataTemplate
                {
                    VisualTree = displayUpdateFactory
                }
            };

            DataGridTemplateColumn dcShowWireframeBtn = new DataGridTemplateColumn()
            {
                Header = "Show WireFrame",
                CellTemplate = new DataTemplate
                {
                    VisualTree = selectObj3DFactory
                }
            };

            // Same append order as in Object3DEditor_Loaded, so the index rules below and cell
            // index 9 in UpdateBtn_Click still hold after a rebuild.
            Object3DRegistryGrid.Columns.Add(dcListBox);
            Object3DRegistryGrid.Columns.Add(dcShowWireframeBtn);
            Object3DRegistryGrid.Columns.Add(dcUpdateBtn);
            Object3DRegistryGrid.Columns.Add(dcDeleteBtn);

            // The same precondition as at load time: indexes 0 to 8 must exist at this point or
            // the indexer throws, and index 0 becomes read-only while 1 to 8 are hidden.
            Object3DRegistryGrid.Columns[0].IsReadOnly = true;

            Object3DRegistryGrid.Columns[1].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[2].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[3].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[4].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[5].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[6].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[7].Visibility = System.Windows.Visibility.Hidden;
            Object3DRegistryGrid.Columns[8].Visibility = System.Windows.Visibility.Hidden;

            dcListBox.Width = new DataGridLength(300, DataGridLengthUnitType.Pixel);
            
            dcUpdateBtn.Width = new DataGridLength(70, DataGridLengthUnitType.Pixel);
            dcDeleteBtn.Width = new DataGridLength(70, DataGridLengthUnitType.Pixel);
            dcShowWireframeBtn.Width = new DataGridLength(105, DataGridLengthUnitType.Pixel);
        }

        /// <summary>
        /// Rebuilds NewObj3DGroups with the same steps as the start of Object3DEditor_Loaded. It
        /// collects distinct group ids from lines, polygons and texts in first-seen order, then
        /// marks each group claimed by an entry with an unfocusable style and a "Part Of Obj3DId"
        /// suffix naming the first entry found.
        /// </summary>
        private void RefreshGroupIds_Click(object sender, RoutedEventArgs e)
        {
            MainWindow thisMainWindow = this.thisMainWindow;

            // get the available group ids
            List<int> availableGroupIds = new List<int>();

            if (thisMainWindow.thisW.LinesRegistry != null)
            {
                foreach (LineRegistry line in thisMainWindow.thisW.@LinesRegistry)
                {
                    if (!availableGroupIds.Contains(line.GroupId))
                    {
                        availableGroupIds.Add(line.GroupId);
                    }
                }
            }

            if (thisMainWindow.thisW.PolygonsRegistry != null)
            {
                foreach (PolygonRegistry polygont in thisMainWindow.thisW.@PolygonsRegistry)
                {
                    if (!availableGroupIds.Contains(polygont.GroupId))
                    {
                        availableGroupIds.Add(polygont.GroupId);
                    }
                }
            }

            if (thisMainWindow.thisW.TextsRegistry != null)
            {
                foreach (TextRegistry texta in thisMainWindow.thisW.@TextsRegistry)
                {
                    if (!availableGroupIds.Contains(texta.GroupId))
                    {
                        availableGroupIds.Add(texta.GroupId);
                    }
                }
            }

            // populate the NewObj3DGroups list with the group ids, marking those already part of an Object3D
            this.NewObj3DGroups.Items.Clear();

            // get fresh copy of Tuple<int, int>
            List<Tuple<int, int>> @LinkedGroups = new List<Tuple<int, int>>();

            // The pairs are rebuilt on every call, so they always reflect the GroupsIds lists as
            // they stand now. An entry listing groups [3, 7] under id 2 contributes (2, 3) and (2,
            // 7).
            if (thisMainWindow.thisW.ObjectsRegistry != null)
            {
                foreach (Object3DRegistry obj3d in thisMainWindow.thisW.ObjectsRegistry)
                {
                    // get all of the object 3d references
                    @LinkedGroups.AddRange(obj3d.GroupsIds.Select(xs => new Tuple<int, int>(obj3d.Object3DId, xs)));
                }
            }

            foreach (int groupID in availableGroupIds)
            {
                ListBoxItem item = new ListBoxItem()
                {
                    Content = "Group [" + groupID.ToString() + "]",
                    Tag = groupID.ToString(),
                };

                // check if it is part of an Object3D
                Tuple<int, int> xref = @LinkedGroups.Find(xs => xs.Item2 == groupID);

                // A group shared by two entries is labelled with whichever entry comes first in
                // ObjectsRegistry, because Find stops at the first pair.
                if (xref != null)
                {
                    Style style = new Style();
                    style.Setters.Add(new Setter(ListBoxItem.FocusableProperty, false));

                    item.Style = style;
                    item.Content += " Part Of Obj3DId = " + xref.Item1.ToString();
                }

                this.NewObj3DGroups.Items.Add(item);
            }               
        }

        /// <summary>
        /// Refills the clone picker with one item per entry, in ObjectsRegistry order. Content and
        /// Tag both hold the id as a string, and CloneObject3D_Btn_Click converts the Tag back with
        /// Convert.ToInt16. Clearing first means a previous selection is lost.
        /// </summary>
        private void RefreshCloneFromObj3DId_Click(object sender, RoutedEventArgs e)
        {
            MainWindow thisMainWindow = this.thisMainWindow;

            CloneFromObj3DId.Items.Clear();

            if (thisMainWindow.thisW.ObjectsRegistry != null)
            {
                foreach (Object3DRegistry obj3d in thisMainWindow.thisW.ObjectsRegistry)
                {
                    ListBoxItem item = new ListBoxItem()
                    {
                        Content = obj3d.Object3DId.ToString(),
                        Tag = obj3d.Object3DId.ToString(),
                    };

                    this.CloneFromObj3DId.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Rebuilds the main window's Object3D combo box: a placeholder item first, selected, then
        /// one item per distinct entry id. Dispatcher.Invoke runs the delegate synchronously on the
        /// combo box's thread; when called from that same UI thread it runs straight away, inside
        /// the call.
        /// </summary>
        private void RefreshMainObject3DDropDown(object sender, RoutedEventArgs e)
        {                                       
            MainWindow thisMainWindow = this.thisMainWindow;

            thisMainWindow.Obj3DSel.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
            delegate
            {

                thisMainWindow.Obj3DSel.Items.Clear();

                // make sure the "Select Object3D" is cleared out
                ComboBoxItem item2 = new ComboBoxItem()
                {
                    Content = "Select Object3D",
                    Tag = "-1",
                    IsSelected = true,
                };
                
                // The placeholder's Tag of "-1" is also compared in the loop below, so an entry id
                // of -1 would be treated as already listed and skipped.
                thisMainWindow.Obj3DSel.Items.Add(item2);

                bool isSelected;

                // Each entry is compared by Tag against everything added so far, so repeated ids
                // appear once. For example, ids 1, 2, 2 produce the placeholder, 1 and 2. The
                // inner scan makes this quadratic in the number of entries.
                foreach (Object3DRegistry obj3d in thisMainWindow.thisW.ObjectsRegistry)
                {
                    isSelected = false;

                    foreach (ComboBoxItem item in thisMainWindow.Obj3DSel.Items)
                    {
                        if (item.Tag.ToString() == obj3d.Object3DId.ToString())
                        {
                            isSelected = true;
                        }
                    }

                    if (!isSelected)
                    {
                        // Content holds the id as an int while Tag holds its string form; the
                        // duplicate check above compares the Tag strings.
                        item2 = new ComboBoxItem()
                        {
                            Content = obj3d.Object3DId,
                            Tag = obj3d.Object3DId.ToString(),
                        };

                        thisMainWindow.Obj3DSel.Items.Add(item2);
                    }
                }        
                
            }));
        }

        /// <summary>
        /// Creates a new entry from the groups selected in NewObj3DGroups. Each selected group that
        /// another entry already claims gets its own message box and is left out, while the
        /// remaining groups still go into the new entry. If none remain, the user is told and
        /// nothing is created.
        /// </summary>
        private void AddObject3D_Btn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow thisMainWindow = this.thisMainWindow;

            List<int> SelectedGroups = new List<int>();
            // Despite its name, this list collects the groups already claimed by existing entries.
            // It is used only to reject those groups.
            List<int> AvailableGroups = new List<int>();

            if (thisMainWindow.thisW.ObjectsRegistry != null)
            {
                foreach (Object3DRegistry ObjReg in thisMainWindow.thisW.ObjectsRegistry)
                {
                    AvailableGroups.AddRange(ObjReg.GroupsIds);
                }
            }

            // get the selected groups that will apply to the transformation of the Object
            foreach (ListBoxItem item in NewObj3DGroups.Items)
            {
                if (item.IsSelected)
                {
                    // Convert.ToInt16 limits group ids to -32768..32767; a Tag outside that range
                    // throws OverflowException. The resulting short widens to int for the Contains
                    // lookup.
                    if (AvailableGroups.Contains(Convert.ToInt16(item.Tag)))
                    {
                        MessageBoxResult result1 = System.Windows.MessageBox.Show("The Group Id [" + item.Tag + "] is already part of another Object3D", "Create Object 3D Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        SelectedGroups.Add(Convert.ToInt16(item.Tag));
                    }
                }
            }

            if (SelectedGroups.Count == 0)
            {
                MessageBoxResult result1 = System.Windows.MessageBox.Show("Please select one or more groups available to create an Object 3D", "Create Object 3D Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }

            // If ObjectsRegistry is null, nothing is created, but the four refreshes below still
            // run.
            if (thisMainWindow.thisW.ObjectsRegistry != null)
            {
                thisMainWindow.thisW.ObjectsRegistry.Add(new Object3DRegistry(SelectedGroups));
            }

            // Refresh order matters: groups first so the grid sees the new claims, then the grid,
            // then the two id lists so the new entry can be picked for cloning or in the main
            // window.
            RefreshGroupIds_Click(new object(), new RoutedEventArgs());
            RefreshGrid_Click(new object(), new RoutedEventArgs());
            RefreshCloneFromObj3DId_Click(new object(), new RoutedEventArgs());
            RefreshMainObject3DDropDown(new object(), new RoutedEventArgs());
        }

        /// <summary>
        /// Clones the entry picked in CloneFromObj3DId. First it validates the picked id and the
        /// three move boxes. It then gives each of the entry's groups a fresh id above every group
        /// in use and builds a copy of each line, polygon and text in those groups. The copies go
        /// into the scene and the registries, are shifted by the move amounts in Z, X, Y order, and
        /// their new groups are registered as a new entry.
        /// </summary>
        private void CloneObject3D_Btn_Click(object sender, RoutedEventArgs e)
        {            
            // need to get latest group id      
            System.Windows.Controls.ListBoxItem item = (ListBoxItem)CloneFromObj3DId.SelectedItem;
            
            // Without a picked entry there is nothing to clone, so the method returns before
            // touching any registry.
            if (item == null)
            {
                MessageBoxResult result1 = System.Windows.MessageBox.Show("Please select one Object 3D Id in order to clone", "Clone Object 3D Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }

            // The three move boxes are checked before anything is cloned, so a box that is not a
            // number leaves no unregistered clones behind.
            if (!double.TryParse(this.txtMoveZBy.Text, out _) || !double.TryParse(this.txtMoveXBy.Text, out _) || !double.TryParse(this.txtMoveYBy.Text, out _))
            {
                System.Windows.MessageBox.Show("Please enter a number in each move box in order to clone", "Clone Object 3D Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return;
            }
            
            MainWindow thisMainWindow = this.thisMainWindow;
           #region Clone Elements

                // now all of the references, lines etc
            #region Obtain Object Id where groupid > maxgroupId
            // need to get the latest maxgroupid
            
            List<int> MaxGroupIdTest = new List<int>();

            // line registry
            if (thisMainWindow.thisW.LinesRegistry != null)
            {
                // Same distinct-group scan over lines, polygons and texts as
                // RefreshGroupIds_Click, used here only to find the highest group id in use.
                foreach (LineRegistry line in thisMainWindow.thisW.@LinesRegistry)
                {
                    if (!MaxGroupIdTest.Contains(line.GroupId))
                    {
                        MaxGroupIdTest.Add(line.GroupId);
                    }
                }
            }

            if (thisMainWindow.thisW.PolygonsRegistry != null)
            {
                foreach (PolygonRegistry polygont in thisMainWindow.thisW.@PolygonsRegistry)
                {
                    if (!MaxGroupIdTest.Contains(polygont.GroupId))
                    {
                        MaxGroupIdTest.Add(polygont.GroupId);
                    }
                }
            }

            if (thisMainWindow.thisW.TextsRegistry != null)
            {
                foreach (TextRegistry texta in thisMainWindow.thisW.@TextsRegistry)
                {
                    if (!MaxGroupIdTest.Contains(texta.GroupId))
                    {
                        MaxGroupIdTest.Add(texta.GroupId);
                    }
                }
            }

            // Sorting descending and taking the first element yields the maximum, or 0 when no
            // element exists, so new groups then start at 1.
            int maxGroupId = MaxGroupIdTest.OrderByDescending(u => u).FirstOrDefault();

            #endregion
            #region Get Object ids and the max object id
            // Obtain the Object3D Id which needs to be cloned
            int ObjectId = Convert.ToInt16(item.Tag);

            // get the list of groupids that belong to this Object3D and store them sorted
            List<int> ObjGroupIds = new List<int>();

            // Maps each old group of the entry to a new group. The old groups are sorted and
            // numbered upward from maxGroupId: with a maximum of 7 and groups {5, 3}, the pairs
            // are (3, 8) and (5, 9). If several entries share the picked id, each one adds pairs
            // and the counter keeps climbing.
            List<Tuple<int, int>> @ChangedGroupRefs = new List<Tuple<int, int>>();

            if (thisMainWindow.thisW.ObjectsRegistry != null)
            {
                foreach (Object3DRegistry objReg in thisMainWindow.thisW.ObjectsRegistry)
                {
                    if (objReg.Object3DId == ObjectId)
                    {
                        ObjGroupIds = objReg.GroupsIds.OrderBy(x => x).ToList();

                        foreach (int groupId in ObjGroupIds)
                        {
                            maxGroupId++;
                            @ChangedGroupRefs.Add(new Tuple<int, int>(groupId, maxGroupId));
                        }
                    }
                }
            }

            int MaxObject3DId = thisMainWindow.thisW.ObjectsRegistry.Select(x => x.Object3DId).OrderByDescending(p => p).FirstOrDefault();

            #endregion
            #region Lines

            // get all of the Line elements with the groupid that needs to be cloned and update the groupids
            if (thisMainWindow.thisW.LinesRegistry != null)
            {
                // Copies are collected first and added after the loop, because adding to
                // LinesRegistry while enumerating it would make the List enumerator throw
                // InvalidOperationException. It also keeps the new lines from being visited and
                // cloned again in the same pass.
                List<LineRegistry> @ToBeAdded = new List<LineRegistry>();

                foreach (LineRegistry thisLineRegistry in thisMainWindow.thisW.@LinesRegistry)
                {                       
                    var thisL = thisLineRegistry;
                    // A line is cloned only when its group has a pair; the copy gets the paired
                    // new group further down.
                    Tuple<int, int> xref = @ChangedGroupRefs.Find(xs => xs.Item1 == thisL.GroupId);

                    if (xref != null)
                    {                        
                        // NewLine serves as a builder. Only its LineObj is carried into the
                        // registry entry created at the end of this block; NewLine itself is never
                        // added.
                        LineRegistry NewLine = new LineRegistry(false, THREE_LineRegistryCountAdd--);

                        // The color is copied component by component into a new instance, so the
                        // copy's material does not share a color object with the source.
                        Vector_Functions_3D.Color newColor = new Vector_Functions_3D.Color();
                        newColor.r = thisL.LineObj.material.color.r;
                        newColor.g = thisL.LineObj.material.color.g;
                        newColor.b = thisL.LineObj.material.color.b;
                        newColor.a = thisL.LineObj.material.color.a;

                        // SelectedColor is always fully opaque; the source's alpha is carried only
                        // in the material color.
                        NewLine.SelectedColor = System.Windows.Media.Color.FromArgb((byte)255, (byte)newColor.R(), (byte)newColor.G(), (byte)newColor.B());
                        NewLine.LineObj.material.color = newColor;

                        // Scene position is derived from the stored first point: x mirrored around
                        // the axis origin, y measured from height_curr, and z offset from the axis
                        // origin and negated. For example, with axis x 100 and z 50, height_curr
                        // 10 and a point at (30, 15, 70), the position is (70, 5, -20).
                        double PosX1 = Convert.ToDouble(thisL.PosX1);
                        double PosY1 = Convert.ToDouble(thisL.PosY1);
                        double PosZ1 = Convert.ToDouble(thisL.PosZ1);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisL.LineObj.position.x;
                        double zDeltaPos = -zpos - thisL.LineObj.position.z;
                        double yDeltaPos = ypos - thisL.LineObj.position.y;


                        NewLine.LineObj.geometry.vertices[1].x -= xDeltaPos;
                        NewLine.LineObj.geometry.vertices[1].z -= zDeltaPos;
                        NewLine.LineObj.geometry.vertices[1].y -= yDeltaPos;

                        NewLine.LineObj.position.x = xpos;
                        NewLine.LineObj.position.y = ypos;
                        NewLine.LineObj.position.z = -zpos;

                        NewLine.PosX1 = PosX1;
                        NewLine.PosY1 = PosY1;
                        NewLine.PosZ1 = PosZ1;
                        // Height is the source's scene y plus height_curr; with the example's y of
                        // 5 and height_curr of 10 it is 15, matching PosY1 when the source is
                        // consistent. It is assigned again with the same value after the second
                        // point.
                        NewLine.Height = thisL.LineObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX2 = Convert.ToDouble(thisL.PosX2);
                        double PosY2 = Convert.ToDouble(thisL.PosY2);
                        double PosZ2 = Convert.ToDouble(thisL.PosZ2);
                        double x2 = PosX2;
                        double y2 = thisMainWindow.thisW.height_curr;
                        double z2 = PosZ2;

                        double xpos1 = @thisMainWindow.thisW.Axis_master.position.x - x2;
                        double ypos1 = PosY2 - y2;
                        double zpos1 = z2 - @thisMainWindow.thisW.Axis_master.position.z;

                        // The second endpoint is stored relative to the source's position, which
                        // equals the copy's position when the source's stored point and position
                        // agree. With the same axis values, a second point at (50, 25, 90) gives
                        // (-20, 10, -20).
                        NewLine.LineObj.geometry.vertices[1].x = xpos1 - thisL.LineObj.position.x;
                        NewLine.LineObj.geometry.vertices[1].y = ypos1 - thisL.LineObj.position.y;
                        NewLine.LineObj.geometry.vertices[1].z = -zpos1 - thisL.LineObj.position.z;

                        NewLine.PosX2 = PosX2;
                        NewLine.PosY2 = PosY2;
                        NewLine.PosZ2 = PosZ2;
                        NewLine.Height = thisL.LineObj.position.y + thisMainWindow.thisW.height_curr;

                            // The text coordinates come from the source's points, rounded to one
                            // decimal and joined with commas using the current culture's number
                            // format. For example, (30.04, 15, 70.26) becomes "30,15,70.3" where
                            // the decimal separator is a dot.
                            NewLine.LineObj.geometry.vertices[0].vcoordinate = Math.Round(thisL.PosX1, 1) + "," +
                            Math.Round(thisL.PosY1, 1) + "," +
                            Math.Round(thisL.PosZ1, 1);

                            NewLine.LineObj.geometry.vertices[1].vcoordinate = Math.Round(thisL.PosX2, 1) + "," +
                            Math.Round(thisL.PosY2, 1) + "," +
                            Math.Round(thisL.PosZ2, 1);
                        

                        // Both casts throw InvalidCastException unless the materials are
                        // LineBasicMaterial, which line width needs. Reading through these
                        // references copies the width onto the new material.
                        Vector_Functions_3D.LineBasicMaterial TempStorage = (Vector_Functions_3D.LineBasicMaterial)thisL.LineObj.material;
                        Vector_Functions_3D.LineBasicMaterial TempStorage1 = (Vector_Functions_3D.LineBasicMaterial)NewLine.LineObj.material;

                        // Putting the copy in the new group keeps it apart from the source, so
                        // moving or wireframing one does not affect the other.
                        NewLine.LineObj.material.groupId = Convert.ToInt32(xref.Item2);

                        TempStorage1.linewidth = TempStorage.linewidth;

                        
                            // The registry entry takes the height, the built LineObj and the axis
                            // origin. The height is computed from the source's position, the same
                            // value given to NewLine.Height.
                            var myThing = new LineRegistry((thisL.LineObj.position.y + thisMainWindow.thisW.height_curr), NewLine.LineObj, thisMainWindow.thisW.Axis_master.position);
                            @ToBeAdded.Add(myThing);
                        
                    }
                }
                // Each copy is added to the scene and to LinesRegistry together, after enumeration
                // of LinesRegistry has finished.
                foreach(var tobeadded in @ToBeAdded){
                    Vector_Functions_3D.Object3D compiler = thisMainWindow.thisW.scene;
                    compiler.add(tobeadded.LineObj);
                    thisMainWindow.thisW.LinesRegistry.Add(tobeadded);
                }
            }
            #endregion

            #region Polygons

            // get all of the Polygon elements with the groupid that needs to be cloned and update the groupids
            if (thisMainWindow.thisW.PolygonsRegistry != null)
            {
                // Collected and added after the loop for the same reason as the lines:
                // PolygonsRegistry cannot change while it is being enumerated.
                List<PolygonRegistry> @ToBeAdded = new List<PolygonRegistry>();

                foreach (PolygonRegistry polygon in thisMainWindow.thisW.@PolygonsRegistry)
                {
                    var thisP = polygon;
                    Tuple<int, int> xref = @ChangedGroupRefs.Find(xs => xs.Item1 == thisP.GroupId);

                    if (xref != null)
                    {
                        // As with lines, NewPolygon serves as a builder: only its MeshObj is
                        // passed to the registry entry created at the end.
                        PolygonRegistry NewPolygon = new PolygonRegistry(false, THREE_PolygonRegistryCountAdd--);

                        Vector_Functions_3D.Color newColor1 = new Vector_Functions_3D.Color();
                        newColor1.r = thisP.MeshObj.material.color.r;
                        newColor1.g = thisP.MeshObj.material.color.g;
                        newColor1.b = thisP.MeshObj.material.color.b;
                        newColor1.a = thisP.MeshObj.material.color.a;

                        NewPolygon.SelectedColor = System.Windows.Media.Color.FromArgb((byte)255, (byte)newColor1.R(), (byte)newColor1.G(), (byte)newColor1.B());
                        NewPolygon.MeshObj.material.color = newColor1;

                        // All face and UV arrays are emptied, so only the faces added by the
                        // switches below make up the copy's geometry.
                        NewPolygon.MeshObj.geometry.faces = new Vector_Functions_3D.Face[0];
                        NewPolygon.MeshObj.geometry.faceUvs = new object[0][];
                        NewPolygon.MeshObj.geometry.faceVertexUvs = new object[0][][];

                        // A texture id above 0 means the source is textured. The copy then gets a
                        // new Texture loaded from the same image, with cloned UVs, so editing the
                        // copy's UVs does not change the source's.
                        int CurrentTextureId = thisP.TextureSelected;
                        List<UV> CurrentUV = new List<UV>();

                        if (CurrentTextureId > 0){
                            
                            CurrentUV = thisP.MeshObj.material.map.UVApply;
                            // Find returns null when TextureRegistry has no entry with that id,
                            // and the image source is read from the result without a check. Every
                            // texture id in use must therefore have an entry.
                            var ThisMapS = thisMainWindow.thisW.TextureRegistry.Find(xl => xl.TextureId == CurrentTextureId);                            
                            var ThisUV = CurrentUV.Select(xl => (UV)xl.clone()).ToList();

                            Vector_Functions_3D.Texture ThisNewT = new Vector_Functions_3D.Texture(new System.Windows.Media.Imaging.BitmapImage(new System.Uri(ThisMapS.ImageSource)));
                            // The registry object built here receives the new texture by ref.
                            // TextureId and UVApply are set on the texture after this constructor
                            // returns.
                            var ThisNewTR = new TextureRegistry(ThisMapS.ImageSource, thisP.getSideSelection()
                                , ThisUV
                                , ref ThisNewT);

                            ThisNewT.TextureId = CurrentTextureId;
                            // UVApply needs at least three entries for a triangle and four for a
                            // quad, because the face switches below index CurrentUV directly.
                            ThisNewT.UVApply = CurrentUV.Select(uv => (UV)uv.clone()).ToList();
                            
                            NewPolygon.MeshObj.material.map = ThisNewT;
                        } else {
                            // Without a texture the map and Prospect are cleared, and placeholder
                            // UVs of (1, 1) are created. Three or four are made to match the side
                            // count, so the indexes in the face switches stay in range.
                            NewPolygon.MeshObj.material.map = null;
                            NewPolygon.Prospect = null;

                            if (thisP.getSideSelection() == 3){
                                CurrentUV = new List<UV>{new UV(1,1), new UV(1,1), new UV(1,1)};
                            } else {
                                CurrentUV = new List<UV>{new UV(1,1), new UV(1,1), new UV(1,1), new UV(1,1)};
                            }
                        }

                        // TRIANGLE OR QUAD?
                        int uvnumber = 0;

                        // getFaceSelection picks the winding. Case 0 and any unknown value add
                        // face (2, 1, 0) with UVs in order 0, 1, 2. Case 1 adds (0, 1, 2) with UVs
                        // rotated to 2, 0, 1, and case 2 adds both windings so the triangle shows
                        // from both sides.
                        if (thisP.getSideSelection() == 3){
                            switch (thisP.getFaceSelection()){
                                case 0:
                                    NewPolygon.MeshObj.geometry.AddFace(new Face3(2 , 1, 0));
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[0].u, CurrentUV[0].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[1].u, CurrentUV[1].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[2].u, CurrentUV[2].v), uvnumber);
                                    break;
                                case 1:
                                    NewPolygon.MeshObj.geometry.AddFace(new Face3(0, 1, 2));
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[2].u, CurrentUV[2].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[0].u, CurrentUV[0].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[1].u, CurrentUV[1].v), uvnumber);
                                    break;
                                case 2:
                                    NewPolygon.MeshObj.geometry.AddFace(new Face3(0, 1, 2));
                                    NewPolygon.MeshObj.geometry.AddFace(new Face3(2, 1, 0));
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[2].u, CurrentUV[2].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[0].u, CurrentUV[0].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[1].u, CurrentUV[1].v), uvnumber);
                                    // The second face of a two-sided triangle adds its UVs after
                                    // uvnumber is raised to 1, so its three UVs are added under 1
                                    // and the first face's under 0.
                                    uvnumber++;
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[0].u, CurrentUV[0].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[1].u, CurrentUV[1].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[2].u, CurrentUV[2].v), uvnumber);
                                    break;
                                default:
                                    NewPolygon.MeshObj.geometry.AddFace(new Face3(2 , 1, 0));
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[0].u, CurrentUV[0].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[1].u, CurrentUV[1].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[2].u, CurrentUV[2].v), uvnumber);
                                    break;
                            }

                            // The side count is read both through getSideSelection and through
                            // SideSelected. When the method reports a triangle but the property
                            // still says 4, the copy's fourth vertex and stored fourth point are
                            // zeroed.
                            if (thisP.SideSelected == 4){
                                NewPolygon.MeshObj.geometry.vertices[3].x = 0;
                                NewPolygon.MeshObj.geometry.vertices[3].y = 0;
                                NewPolygon.MeshObj.geometry.vertices[3].z = 0;

                                NewPolygon.PosX4 = 0;
                                NewPolygon.PosY4 = 0;
                                NewPolygon.PosZ4 = 0;
                            }
                        }

                        // Quad faces follow the triangle pattern with four indexes: case 0 and
                        // unknown values wind (3, 2, 1, 0) with UVs in order, case 1 winds (0, 1,
                        // 2, 3) with UVs rotated to 2, 3, 0, 1, and case 2 adds both windings.
                        if (thisP.getSideSelection() == 4){

                            switch (thisP.getFaceSelection()){
                                case 0:
                                    NewPolygon.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[0].u, CurrentUV[0].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[1].u, CurrentUV[1].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[2].u, CurrentUV[2].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[3].u, CurrentUV[3].v), uvnumber);
                                    break;
                                case 1:
                                    NewPolygon.MeshObj.geometry.AddFace(new Face4(0, 1, 2, 3));
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[2].u, CurrentUV[2].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[3].u, CurrentUV[3].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[0].u, CurrentUV[0].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[1].u, CurrentUV[1].v), uvnumber);
                                    break;
                                case 2:
                                    NewPolygon.MeshObj.geometry.AddFace(new Face4(0, 1, 2, 3));
                                    NewPolygon.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[2].u, CurrentUV[2].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[3].u, CurrentUV[3].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[0].u, CurrentUV[0].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[1].u, CurrentUV[1].v), uvnumber);
                                    // The back face's UVs are added under index 1, in order 0, 1,
                                    // 2, 3.
                                    uvnumber++;
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[0].u, CurrentUV[0].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[1].u, CurrentUV[1].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[2].u, CurrentUV[2].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[3].u, CurrentUV[3].v), uvnumber);
                                    break;
                                default:
                                    NewPolygon.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[0].u, CurrentUV[0].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[1].u, CurrentUV[1].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[2].u, CurrentUV[2].v), uvnumber);
                                    NewPolygon.MeshObj.geometry.addUv(new UV(CurrentUV[3].u, CurrentUV[3].v), uvnumber);
                                    break;
                            }
                        }

                            // Copies the side and face choices so later edits of the copy rebuild
                            // the same shape and winding.
                            NewPolygon.SideSelected = thisP.getSideSelection();
                            NewPolygon.FaceSelected = thisP.getFaceSelection();

                        // Centroids, normals and tangents are computed only after all faces exist,
                        // because each is derived from the face list just built.
                        NewPolygon.MeshObj.geometry.computeCentroids();
                        NewPolygon.MeshObj.geometry.computeFaceNormals();
                        NewPolygon.MeshObj.geometry.computeTangents();
                        NewPolygon.MeshObj.material.opacity = Convert.ToDouble(thisP.MeshObj.material.opacity);
                        NewPolygon.Opacity = Convert.ToDouble(thisP.MeshObj.material.opacity);    
                        NewPolygon.MeshObj.material.groupId = Convert.ToInt32(xref.Item2);
                        
                        // Same position rule as for lines: the first stored point fixes the mesh
                        // position, and vertices 1 to 3 are stored relative to the source's
                        // position.
                        double PosX1 = Convert.ToDouble(thisP.PosX1);
                        double PosY1 = Convert.ToDouble(thisP.PosY1);
                        double PosZ1 = Convert.ToDouble(thisP.PosZ1);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisP.MeshObj.position.x;
                        double zDeltaPos = -zpos - thisP.MeshObj.position.z;
                        double yDeltaPos = ypos - thisP.MeshObj.position.y;


                        NewPolygon.MeshObj.geometry.vertices[1].x -= xDeltaPos;
                        NewPolygon.MeshObj.geometry.vertices[1].z -= zDeltaPos;
                        NewPolygon.MeshObj.geometry.vertices[1].y -= yDeltaPos;

                        NewPolygon.MeshObj.position.x = xpos;
                        NewPolygon.MeshObj.position.y = ypos;
                        NewPolygon.MeshObj.position.z = -zpos;

                        NewPolygon.PosX1 = PosX1;
                        NewPolygon.PosY1 = PosY1;
                        NewPolygon.PosZ1 = PosZ1;
                        NewPolygon.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX2 = Convert.ToDouble(thisP.PosX2);
                        double PosY2 = Convert.ToDouble(thisP.PosY2);
                        double PosZ2 = Convert.ToDouble(thisP.PosZ2);
                        double x2 = PosX2;
                        double y2 = thisMainWindow.thisW.height_curr;
                        double z2 = PosZ2;

                        double xpos1 = @thisMainWindow.thisW.Axis_master.position.x - x2;
                        double ypos1 = PosY2 - y2;
                        double zpos1 = z2 - @thisMainWindow.thisW.Axis_master.position.z;
                        
                        NewPolygon.MeshObj.geometry.vertices[1].x = xpos1 - thisP.MeshObj.position.x;
                        NewPolygon.MeshObj.geometry.vertices[1].y = ypos1 - thisP.MeshObj.position.y;
                        NewPolygon.MeshObj.geometry.vertices[1].z = -zpos1 - thisP.MeshObj.position.z;

                        NewPolygon.PosX2 = PosX2;
                        NewPolygon.PosY2 = PosY2;
                        NewPolygon.PosZ2 = PosZ2;
                        NewPolygon.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        // The third point feeds vertices[2] with the same mirroring. For example,
                        // with axis x 100, a point with x 40 gives 60, minus the source's position
                        // x.
                        double PosX3 = Convert.ToDouble(thisP.PosX3);
                        double PosY3 = Convert.ToDouble(thisP.PosY3);
                        double PosZ3 = Convert.ToDouble(thisP.PosZ3);
                        double x3 = PosX3;
                        double y3 = thisMainWindow.thisW.height_curr;
                        double z3 = PosZ3;

                        double xpos2 = @thisMainWindow.thisW.Axis_master.position.x - x3;
                        double ypos2 = PosY3 - y3;
                        double zpos2 = z3 - @thisMainWindow.thisW.Axis_master.position.z;

                        NewPolygon.MeshObj.geometry.vertices[2].x = xpos2 - thisP.MeshObj.position.x;
                        NewPolygon.MeshObj.geometry.vertices[2].y = ypos2 - thisP.MeshObj.position.y;
                        NewPolygon.MeshObj.geometry.vertices[2].z = -zpos2 - thisP.MeshObj.position.z;

                        NewPolygon.PosX3 = PosX3;
                        NewPolygon.PosY3 = PosY3;
                        NewPolygon.PosZ3 = PosZ3;
                        NewPolygon.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        // The fourth point is taken only when SideSelected is 4; otherwise the
                        // copy's fourth vertex keeps whatever the builder left, or the zeros set
                        // above.
                        if (thisP.SideSelected == 4){
                            double PosX4 = Convert.ToDouble(thisP.PosX4);
                            double PosY4 = Convert.ToDouble(thisP.PosY4);
                            double PosZ4 = Convert.ToDouble(thisP.PosZ4);
                            double x4 = PosX4;
                            double y4 = thisMainWindow.thisW.height_curr;
                            double z4 = PosZ4;

                            double xpos3 = @thisMainWindow.thisW.Axis_master.position.x - x4;
                            double ypos3 = PosY4 - y4;
                            double zpos3 = z4 - @thisMainWindow.thisW.Axis_master.position.z;

                            NewPolygon.MeshObj.geometry.vertices[3].x = xpos3 - thisP.MeshObj.position.x;
                            NewPolygon.MeshObj.geometry.vertices[3].y = ypos3 - thisP.MeshObj.position.y;
                            NewPolygon.MeshObj.geometry.vertices[3].z = -zpos3 - thisP.MeshObj.position.z;

                            NewPolygon.PosX4 = PosX4;
                            NewPolygon.PosY4 = PosY4;
                            NewPolygon.PosZ4 = PosZ4;
                            NewPolygon.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                            NewPolygon.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisP.PosX1, 1) + "," +
                                Math.Round(thisP.PosY1, 1) + "," +
                                Math.Round(thisP.PosZ1, 1);

                            NewPolygon.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisP.PosX2, 1) + "," +
                                Math.Round(thisP.PosY2, 1) + "," +
                                Math.Round(thisP.PosZ2, 1);

                            NewPolygon.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisP.PosX3, 1) + "," +
                                Math.Round(thisP.PosY3, 1) + "," +
                                Math.Round(thisP.PosZ3, 1);

                            NewPolygon.MeshObj.geometry.vertices[3].vcoordinate = Math.Round(thisP.PosX4, 1) + "," +
                                Math.Round(thisP.PosY4, 1) + "," +
                                Math.Round(thisP.PosZ4, 1);
                        } else {
                            // For a triangle, the fourth coordinate text is the empty string,
                            // while the three others follow the same rounding as for quads.
                            NewPolygon.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisP.PosX1, 1) + "," +
                                Math.Round(thisP.PosY1, 1) + "," +
                                Math.Round(thisP.PosZ1, 1);

                            NewPolygon.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisP.PosX2, 1) + "," +
                                Math.Round(thisP.PosY2, 1) + "," +
                                Math.Round(thisP.PosZ2, 1);

                            NewPolygon.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisP.PosX3, 1) + "," +
                                Math.Round(thisP.PosY3, 1) + "," +
                                Math.Round(thisP.PosZ3, 1);

                            NewPolygon.MeshObj.geometry.vertices[3].vcoordinate = "";
                        }
                        
                        // The registry entry takes its height from the source polygon's scene y
                        // plus height_curr, together with the built MeshObj and the axis origin.
                        @ToBeAdded.Add(
                                        new PolygonRegistry((polygon.MeshObj.position.y + thisMainWindow.thisW.height_curr), NewPolygon.MeshObj, thisMainWindow.thisW.Axis_master.position)
                        );             
                    }
                }
                      
                // Each copy goes into the scene and PolygonsRegistry only after enumeration of the
                // registry has finished.
                foreach (var tobeadded in @ToBeAdded)
                {
                    Vector_Functions_3D.Object3D compiler = thisMainWindow.thisW.scene;                    
                    compiler.add(tobeadded.MeshObj);
                    thisMainWindow.thisW.PolygonsRegistry.Add(tobeadded);
                }
            }
            #endregion

            #region Texts

            // get all of the Text elements with the groupid that needs to be cloned and update the groupids
            if (thisMainWindow.thisW.TextsRegistry != null)
            {
                // Text copies are collected and added after the loop, like lines and polygons, so
                // TextsRegistry is not changed while it is being enumerated.
                List<TextRegistry> @ToBeAdded = new List<TextRegistry>();

                foreach (TextRegistry thisText in thisMainWindow.thisW.@TextsRegistry)
                {
                    var thisT = thisText;
                    Tuple<int, int> xref = @ChangedGroupRefs.Find(xs => xs.Item1 == thisT.GroupId);

                    if (xref != null)
                    {
                        TextRegistry NewText = new TextRegistry(false, THREE_TextRegistryCountAdd--);

                        Vector_Functions_3D.Color newColor = new Vector_Functions_3D.Color();
                        newColor.r = thisT.MeshObj.material.color.r;
                        newColor.g = thisT.MeshObj.material.color.g;
                        newColor.b = thisT.MeshObj.material.color.b;
                        newColor.a = thisT.MeshObj.material.color.a;

                        NewText.SelectedColor = System.Windows.Media.Color.FromArgb((byte)255, (byte)newColor.R(), (byte)newColor.G(), (byte)newColor.B());
                        NewText.MeshObj.material.color = newColor;
                        // Overlay is copied here and again from the cast material below, so both
                        // assignments give the same value.
                        NewText.MeshObj.material.overlay = thisT.MeshObj.material.overlay;

                        // A text element has only one stored point; it fixes the mesh position
                        // with the same rule as lines, for example (30, 15, 70) giving (70, 5,
                        // -20) for axis x 100, z 50 and height_curr 10.
                        double PosX1 = Convert.ToDouble(thisT.PosX1);
                        double PosY1 = Convert.ToDouble(thisT.PosY1);
                        double PosZ1 = Convert.ToDouble(thisT.PosZ1);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisT.MeshObj.position.x;
                        double zDeltaPos = -zpos - thisT.MeshObj.position.z;
                        double yDeltaPos = ypos - thisT.MeshObj.position.y;


                        NewText.MeshObj.geometry.vertices[1].x -= xDeltaPos;
                        NewText.MeshObj.geometry.vertices[1].z -= zDeltaPos;
                        NewText.MeshObj.geometry.vertices[1].y -= yDeltaPos;

                        NewText.MeshObj.position.x = xpos;
                        NewText.MeshObj.position.y = ypos;
                        NewText.MeshObj.position.z = -zpos;

                        NewText.PosX1 = PosX1;
                        NewText.PosY1 = PosY1;
                        NewText.PosZ1 = PosZ1;
                        NewText.Height = thisT.MeshObj.position.y + thisMainWindow.thisW.height_curr;                        

                        // Both casts throw InvalidCastException unless the text materials are
                        // MeshBasicMaterial, which carries the text size and label copied below.
                        var oldMeshBasicMaterial = (Vector_Functions_3D.MeshBasicMaterial)thisT.MeshObj.material;
                        var newMeshBasicMaterial = (Vector_Functions_3D.MeshBasicMaterial)NewText.MeshObj.material;

                        NewText.MeshObj.material.groupId = Convert.ToInt32(xref.Item2);

                        thisT.MeshObj.name = "text";
                        newMeshBasicMaterial.textSize = oldMeshBasicMaterial.textSize;
                        newMeshBasicMaterial.label = oldMeshBasicMaterial.label;
                        newMeshBasicMaterial.overlay = oldMeshBasicMaterial.overlay;

                            // The label passed to the registry is the one just copied, so the copy
                            // shows the same text as the source.
                            @ToBeAdded.Add(new TextRegistry(thisT.MeshObj.position.y + thisMainWindow.thisW.height_curr, newMeshBasicMaterial.label, NewText.MeshObj, thisMainWindow.thisW.Axis_master.position));
                        
                    }
                }

                // Each text copy goes into the scene and TextsRegistry only after the loop has
                // finished.
                foreach (var tobeadded in @ToBeAdded)
                {
                    Vector_Functions_3D.Object3D compiler = thisMainWindow.thisW.scene;
                    compiler.add(tobeadded.MeshObj);
                    thisMainWindow.thisW.TextsRegistry.Add(tobeadded);
                }
            }
            #endregion
                
            #endregion
            #region Move Cloned
            // get all of the group ids for all cloned elements
            List<int> LinksToClone = @ChangedGroupRefs.Select(xs => xs.Item2).ToList();

            // The one variable holds the Z, then the X, then the Y move amount. Each pass starts
            // from the stored points left by the previous pass, so the three shifts add up.
            double dXAmount = 0;

            // The Z box is parsed first. All three boxes were checked before cloning, so these
            // returns are not reached.
            if (!double.TryParse(this.txtMoveZBy.Text, out dXAmount))
            {
                return;
            }

            // A zero amount skips the whole pass; nothing else is done for that axis.
            if (dXAmount != 0)
            {
                // get all of the cloned line elements 
                foreach (LineRegistry thisLine in thisMainWindow.thisW.LinesRegistry)
                {
                    var thisL = thisLine;

                    // Only the copies match here, because their groups are new ids that no other
                    // element uses. The source elements are never moved.
                    if (LinksToClone.Contains(thisL.GroupId))
                    {
                        double PosX1 = Convert.ToDouble(thisL.PosX1);
                        double PosY1 = Convert.ToDouble(thisL.PosY1);
                        // Shifting z moves the stored points and then rebuilds the position from
                        // them. With axis z 50 and a Z move of 5, a first point at z 70 becomes
                        // 75, zpos 25, and position z -25.
                        double PosZ1 = Convert.ToDouble(thisL.PosZ1 + dXAmount);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisL.LineObj.position.x;
                        double zDeltaPos = -zpos - thisL.LineObj.position.z;
                        double yDeltaPos = ypos - thisL.LineObj.position.y;

                        thisL.LineObj.geometry.vertices[1].x -= xDeltaPos;
                        thisL.LineObj.geometry.vertices[1].z -= zDeltaPos;
                        thisL.LineObj.geometry.vertices[1].y -= yDeltaPos;

                        thisL.LineObj.position.x = xpos;
                        thisL.LineObj.position.y = ypos;
                        thisL.LineObj.position.z = -zpos;

                        thisL.PosX1 = PosX1;
                        thisL.PosY1 = PosY1;
                        thisL.PosZ1 = PosZ1;
                        thisL.Height = thisL.LineObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX2 = Convert.ToDouble(thisL.PosX2);
                        double PosY2 = Convert.ToDouble(thisL.PosY2);
                        double PosZ2 = Convert.ToDouble(thisL.PosZ2 + dXAmount);
                        double x2 = PosX2;
                        double y2 = thisMainWindow.thisW.height_curr;
                        double z2 = PosZ2;

                        double xpos1 = @thisMainWindow.thisW.Axis_master.position.x - x2;
                        double ypos1 = PosY2 - y2;
                        double zpos1 = z2 - @thisMainWindow.thisW.Axis_master.position.z;

                        // The endpoint is rebuilt relative to the moved position, so a uniform
                        // shift leaves it unchanged. With a second point at z 90 shifted to 95,
                        // zpos1 is 45, and -45 - (-25) gives -20, as before the move.
                        thisL.LineObj.geometry.vertices[1].x = xpos1 - thisL.LineObj.position.x;
                        thisL.LineObj.geometry.vertices[1].y = ypos1 - thisL.LineObj.position.y;
                        thisL.LineObj.geometry.vertices[1].z = -zpos1 - thisL.LineObj.position.z;

                        thisL.PosX2 = PosX2;
                        thisL.PosY2 = PosY2;
                        thisL.PosZ2 = PosZ2;
                        thisL.Height = thisL.LineObj.position.y + thisMainWindow.thisW.height_curr;

                        // The coordinate texts are rewritten from the shifted points, so they
                        // match what the scene now shows.
                        thisL.LineObj.geometry.vertices[0].vcoordinate = Math.Round(thisL.PosX1, 1) + "," +
                            Math.Round(thisL.PosY1, 1) + "," +
                            Math.Round(thisL.PosZ1, 1);

                        thisL.LineObj.geometry.vertices[1].vcoordinate = Math.Round(thisL.PosX2, 1) + "," +
                            Math.Round(thisL.PosY2, 1) + "," +
                            Math.Round(thisL.PosZ2, 1);
                    }
                }

                // get all of the cloned polygon elements 
                foreach (PolygonRegistry polygon in thisMainWindow.thisW.PolygonsRegistry)
                {
                    var thisP = polygon;

                    // Polygons follow the same rule over three or four points. The fourth point is
                    // moved only when SideSelected is 4.
                    if (LinksToClone.Contains(thisP.GroupId))
                    {
                        double PosX1 = Convert.ToDouble(thisP.PosX1);
                        double PosY1 = Convert.ToDouble(thisP.PosY1);
                        double PosZ1 = Convert.ToDouble(thisP.PosZ1 + dXAmount);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisP.MeshObj.position.x;
                        double zDeltaPos = -zpos - thisP.MeshObj.position.z;
                        double yDeltaPos = ypos - thisP.MeshObj.position.y;


                        thisP.MeshObj.geometry.vertices[1].x -= xDeltaPos;
                        thisP.MeshObj.geometry.vertices[1].z -= zDeltaPos;
                        thisP.MeshObj.geometry.vertices[1].y -= yDeltaPos;

                        thisP.MeshObj.position.x = xpos;
                        thisP.MeshObj.position.y = ypos;
                        thisP.MeshObj.position.z = -zpos;

                        thisP.PosX1 = PosX1;
                        thisP.PosY1 = PosY1;
                        thisP.PosZ1 = PosZ1;
                        thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX2 = Convert.ToDouble(thisP.PosX2);
                        double PosY2 = Convert.ToDouble(thisP.PosY2);
                        double PosZ2 = Convert.ToDouble(thisP.PosZ2 + dXAmount);
                        double x2 = PosX2;
                        double y2 = thisMainWindow.thisW.height_curr;
                        double z2 = PosZ2;

                        double xpos1 = @thisMainWindow.thisW.Axis_master.position.x - x2;
                        double ypos1 = PosY2 - y2;
                        double zpos1 = z2 - @thisMainWindow.thisW.Axis_master.position.z;

                        thisP.MeshObj.geometry.vertices[1].x = xpos1 - thisP.MeshObj.position.x;
                        thisP.MeshObj.geometry.vertices[1].y = ypos1 - thisP.MeshObj.position.y;
                        thisP.MeshObj.geometry.vertices[1].z = -zpos1 - thisP.MeshObj.position.z;

                        thisP.PosX2 = PosX2;
                        thisP.PosY2 = PosY2;
                        thisP.PosZ2 = PosZ2;
                        thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX3 = Convert.ToDouble(thisP.PosX3);
                        double PosY3 = Convert.ToDouble(thisP.PosY3);
                        double PosZ3 = Convert.ToDouble(thisP.PosZ3 + dXAmount);
                        double x3 = PosX3;
                        double y3 = thisMainWindow.thisW.height_curr;
                        double z3 = PosZ3;

                        double xpos2 = @thisMainWindow.thisW.Axis_master.position.x - x3;
                        double ypos2 = PosY3 - y3;
                        double zpos2 = z3 - @thisMainWindow.thisW.Axis_master.position.z;

                        thisP.MeshObj.geometry.vertices[2].x = xpos2 - thisP.MeshObj.position.x;
                        thisP.MeshObj.geometry.vertices[2].y = ypos2 - thisP.MeshObj.position.y;
                        thisP.MeshObj.geometry.vertices[2].z = -zpos2 - thisP.MeshObj.position.z;

                        thisP.PosX3 = PosX3;
                        thisP.PosY3 = PosY3;
                        thisP.PosZ3 = PosZ3;
                        thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        if (thisP.SideSelected == 4){
                            double PosX4 = Convert.ToDouble(thisP.PosX4);
                            double PosY4 = Convert.ToDouble(thisP.PosY4);
                            double PosZ4 = Convert.ToDouble(thisP.PosZ4 + dXAmount);
                            double x4 = PosX4;
                            double y4 = thisMainWindow.thisW.height_curr;
                            double z4 = PosZ4;

                            double xpos3 = @thisMainWindow.thisW.Axis_master.position.x - x4;
                            double ypos3 = PosY4 - y4;
                            double zpos3 = z4 - @thisMainWindow.thisW.Axis_master.position.z;

                            thisP.MeshObj.geometry.vertices[3].x = xpos3 - thisP.MeshObj.position.x;
                            thisP.MeshObj.geometry.vertices[3].y = ypos3 - thisP.MeshObj.position.y;
                            thisP.MeshObj.geometry.vertices[3].z = -zpos3 - thisP.MeshObj.position.z;

                            thisP.PosX4 = PosX4;
                            thisP.PosY4 = PosY4;
                            thisP.PosZ4 = PosZ4;
                            thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                            thisP.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisP.PosX1, 1) + "," +
                                Math.Round(thisP.PosY1, 1) + "," +
                                Math.Round(thisP.PosZ1, 1);

                            thisP.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisP.PosX2, 1) + "," +
                                Math.Round(thisP.PosY2, 1) + "," +
                                Math.Round(thisP.PosZ2, 1);

                            thisP.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisP.PosX3, 1) + "," +
                                Math.Round(thisP.PosY3, 1) + "," +
                                Math.Round(thisP.PosZ3, 1);

                            thisP.MeshObj.geometry.vertices[3].vcoordinate = Math.Round(thisP.PosX4, 1) + "," +
                                Math.Round(thisP.PosY4, 1) + "," +
                                Math.Round(thisP.PosZ4, 1);
                        } else {
                            // For triangles, the fourth coordinate text stays empty after the
                            // move.
                            thisP.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisP.PosX1, 1) + "," +
                                Math.Round(thisP.PosY1, 1) + "," +
                                Math.Round(thisP.PosZ1, 1);

                            thisP.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisP.PosX2, 1) + "," +
                                Math.Round(thisP.PosY2, 1) + "," +
                                Math.Round(thisP.PosZ2, 1);

                            thisP.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisP.PosX3, 1) + "," +
                                Math.Round(thisP.PosY3, 1) + "," +
                                Math.Round(thisP.PosZ3, 1);

                            thisP.MeshObj.geometry.vertices[3].vcoordinate = "";
                        }                        
                    }
                }

                // get all of the cloned text elements 
                foreach (TextRegistry thisText in thisMainWindow.thisW.TextsRegistry)
                {
                    var thisT = thisText;

                    // Texts have a single point, so only their position and first stored point
                    // change. Their vertex coordinate texts are not rewritten in any of the three
                    // passes.
                    if (LinksToClone.Contains(thisT.GroupId))
                    {
                        double PosX1 = Convert.ToDouble(thisT.PosX1);
                        double PosY1 = Convert.ToDouble(thisT.PosY1);
                        double PosZ1 = Convert.ToDouble(thisT.PosZ1 + dXAmount);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisT.MeshObj.position.x;
                        double zDeltaPos = -zpos - thisT.MeshObj.position.z;
                        double yDeltaPos = ypos - thisT.MeshObj.position.y;


                        thisT.MeshObj.geometry.vertices[1].x -= xDeltaPos;
                        thisT.MeshObj.geometry.vertices[1].z -= zDeltaPos;
                        thisT.MeshObj.geometry.vertices[1].y -= yDeltaPos;

                        thisT.MeshObj.position.x = xpos;
                        thisT.MeshObj.position.y = ypos;
                        thisT.MeshObj.position.z = -zpos;

                        thisT.PosX1 = PosX1;
                        thisT.PosY1 = PosY1;
                        thisT.PosZ1 = PosZ1;
                        thisT.Height = thisT.MeshObj.position.y + thisMainWindow.thisW.height_curr;                        
                    }
                }
            }

            // Reset before parsing the X box; TryParse overwrites the value in any case.
            dXAmount = 0;

            if (!double.TryParse(this.txtMoveXBy.Text, out dXAmount))
            {
                return;
            }

            // The X pass moves stored x values by the amount, and the mirrored position moves the
            // other way. With axis x 100, a first point at x 30 moved by 10 becomes 40, and
            // position x drops from 70 to 60.
            if (dXAmount != 0)
            {
                // get all of the cloned line elements 
                foreach (LineRegistry thisLine in thisMainWindow.thisW.LinesRegistry)
                {
                    var thisL = thisLine;

                    if (LinksToClone.Contains(thisL.GroupId))
                    {
                        double PosX1 = Convert.ToDouble(thisL.PosX1 + dXAmount);
                        double PosY1 = Convert.ToDouble(thisL.PosY1);
                        double PosZ1 = Convert.ToDouble(thisL.PosZ1);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisL.LineObj.position.x;
                        double zDeltaPos = -zpos - thisL.LineObj.position.z;
                        double yDeltaPos = ypos - thisL.LineObj.position.y;

                        thisL.LineObj.geometry.vertices[1].x -= xDeltaPos;
                        thisL.LineObj.geometry.vertices[1].z -= zDeltaPos;
                        thisL.LineObj.geometry.vertices[1].y -= yDeltaPos;

                        thisL.LineObj.position.x = xpos;
                        thisL.LineObj.position.y = ypos;
                        thisL.LineObj.position.z = -zpos;

                        thisL.PosX1 = PosX1;
                        thisL.PosY1 = PosY1;
                        thisL.PosZ1 = PosZ1;
                        thisL.Height = thisL.LineObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX2 = Convert.ToDouble(thisL.PosX2 + dXAmount);
                        double PosY2 = Convert.ToDouble(thisL.PosY2);
                        double PosZ2 = Convert.ToDouble(thisL.PosZ2);
                        double x2 = PosX2;
                        double y2 = thisMainWindow.thisW.height_curr;
                        double z2 = PosZ2;

                        double xpos1 = @thisMainWindow.thisW.Axis_master.position.x - x2;
                        double ypos1 = PosY2 - y2;
                        double zpos1 = z2 - @thisMainWindow.thisW.Axis_master.position.z;

                        thisL.LineObj.geometry.vertices[1].x = xpos1 - thisL.LineObj.position.x;
                        thisL.LineObj.geometry.vertices[1].y = ypos1 - thisL.LineObj.position.y;
                        thisL.LineObj.geometry.vertices[1].z = -zpos1 - thisL.LineObj.position.z;

                        thisL.PosX2 = PosX2;
                        thisL.PosY2 = PosY2;
                        thisL.PosZ2 = PosZ2;
                        thisL.Height = thisL.LineObj.position.y + thisMainWindow.thisW.height_curr;

                        thisL.LineObj.geometry.vertices[0].vcoordinate = Math.Round(thisL.PosX1, 1) + "," +
                            Math.Round(thisL.PosY1, 1) + "," +
                            Math.Round(thisL.PosZ1, 1);

                        thisL.LineObj.geometry.vertices[1].vcoordinate = Math.Round(thisL.PosX2, 1) + "," +
                            Math.Round(thisL.PosY2, 1) + "," +
                            Math.Round(thisL.PosZ2, 1);
                    }
                }

                // get all of the cloned polygon elements 
                foreach (PolygonRegistry polygon in thisMainWindow.thisW.PolygonsRegistry)
                {
                    var thisP = polygon;

                    if (LinksToClone.Contains(thisP.GroupId))
                    {
                        // Each polygon point's x is shifted by the same amount, so the vertices,
                        // stored relative to the moved position, keep their offsets.
                        double PosX1 = Convert.ToDouble(thisP.PosX1 + dXAmount);
                        double PosY1 = Convert.ToDouble(thisP.PosY1);
                        double PosZ1 = Convert.ToDouble(thisP.PosZ1);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisP.MeshObj.position.x;
                        double zDeltaPos = -zpos - thisP.MeshObj.position.z;
                        double yDeltaPos = ypos - thisP.MeshObj.position.y;


                        thisP.MeshObj.geometry.vertices[1].x -= xDeltaPos;
                        thisP.MeshObj.geometry.vertices[1].z -= zDeltaPos;
                        thisP.MeshObj.geometry.vertices[1].y -= yDeltaPos;

                        thisP.MeshObj.position.x = xpos;
                        thisP.MeshObj.position.y = ypos;
                        thisP.MeshObj.position.z = -zpos;

                        thisP.PosX1 = PosX1;
                        thisP.PosY1 = PosY1;
                        thisP.PosZ1 = PosZ1;
                        thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX2 = Convert.ToDouble(thisP.PosX2 + dXAmount);
                        double PosY2 = Convert.ToDouble(thisP.PosY2);
                        double PosZ2 = Convert.ToDouble(thisP.PosZ2);
                        double x2 = PosX2;
                        double y2 = thisMainWindow.thisW.height_curr;
                        double z2 = PosZ2;

                        double xpos1 = @thisMainWindow.thisW.Axis_master.position.x - x2;
                        double ypos1 = PosY2 - y2;
                        double zpos1 = z2 - @thisMainWindow.thisW.Axis_master.position.z;

                        thisP.MeshObj.geometry.vertices[1].x = xpos1 - thisP.MeshObj.position.x;
                        thisP.MeshObj.geometry.vertices[1].y = ypos1 - thisP.MeshObj.position.y;
                        thisP.MeshObj.geometry.vertices[1].z = -zpos1 - thisP.MeshObj.position.z;

                        thisP.PosX2 = PosX2;
                        thisP.PosY2 = PosY2;
                        thisP.PosZ2 = PosZ2;
                        thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX3 = Convert.ToDouble(thisP.PosX3 + dXAmount);
                        double PosY3 = Convert.ToDouble(thisP.PosY3);
                        double PosZ3 = Convert.ToDouble(thisP.PosZ3);
                        double x3 = PosX3;
                        double y3 = thisMainWindow.thisW.height_curr;
                        double z3 = PosZ3;

                        double xpos2 = @thisMainWindow.thisW.Axis_master.position.x - x3;
                        double ypos2 = PosY3 - y3;
                        double zpos2 = z3 - @thisMainWindow.thisW.Axis_master.position.z;

                        thisP.MeshObj.geometry.vertices[2].x = xpos2 - thisP.MeshObj.position.x;
                        thisP.MeshObj.geometry.vertices[2].y = ypos2 - thisP.MeshObj.position.y;
                        thisP.MeshObj.geometry.vertices[2].z = -zpos2 - thisP.MeshObj.position.z;

                        thisP.PosX3 = PosX3;
                        thisP.PosY3 = PosY3;
                        thisP.PosZ3 = PosZ3;
                        thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        if (thisP.SideSelected == 4){
                            double PosX4 = Convert.ToDouble(thisP.PosX4 + dXAmount);
                            double PosY4 = Convert.ToDouble(thisP.PosY4);
                            double PosZ4 = Convert.ToDouble(thisP.PosZ4);
                            double x4 = PosX4;
                            double y4 = thisMainWindow.thisW.height_curr;
                            double z4 = PosZ4;

                            double xpos3 = @thisMainWindow.thisW.Axis_master.position.x - x4;
                            double ypos3 = PosY4 - y4;
                            double zpos3 = z4 - @thisMainWindow.thisW.Axis_master.position.z;

                            thisP.MeshObj.geometry.vertices[3].x = xpos3 - thisP.MeshObj.position.x;
                            thisP.MeshObj.geometry.vertices[3].y = ypos3 - thisP.MeshObj.position.y;
                            thisP.MeshObj.geometry.vertices[3].z = -zpos3 - thisP.MeshObj.position.z;

                            thisP.PosX4 = PosX4;
                            thisP.PosY4 = PosY4;
                            thisP.PosZ4 = PosZ4;
                            thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;
                            
                            thisP.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisP.PosX1, 1) + "," +
                                Math.Round(thisP.PosY1, 1) + "," +
                                Math.Round(thisP.PosZ1, 1);

                            thisP.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisP.PosX2, 1) + "," +
                                Math.Round(thisP.PosY2, 1) + "," +
                                Math.Round(thisP.PosZ2, 1);

                            thisP.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisP.PosX3, 1) + "," +
                                Math.Round(thisP.PosY3, 1) + "," +
                                Math.Round(thisP.PosZ3, 1);

                            thisP.MeshObj.geometry.vertices[3].vcoordinate = Math.Round(thisP.PosX4, 1) + "," +
                                Math.Round(thisP.PosY4, 1) + "," +
                                Math.Round(thisP.PosZ4, 1);
                        } else {
                            thisP.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisP.PosX1, 1) + "," +
                                Math.Round(thisP.PosY1, 1) + "," +
                                Math.Round(thisP.PosZ1, 1);

                            thisP.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisP.PosX2, 1) + "," +
                                Math.Round(thisP.PosY2, 1) + "," +
                                Math.Round(thisP.PosZ2, 1);

                            thisP.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisP.PosX3, 1) + "," +
                                Math.Round(thisP.PosY3, 1) + "," +
                                Math.Round(thisP.PosZ3, 1);

                            thisP.MeshObj.geometry.vertices[3].vcoordinate = "";
                        }
                    }
                }

                // get all of the cloned text elements 
                foreach (TextRegistry thisText in thisMainWindow.thisW.TextsRegistry)
                {
                    var thisT = thisText;

                    if (LinksToClone.Contains(thisT.GroupId))
                    {
                        // Text position x follows the same mirroring: a move of +10 lowers
                        // position x by 10.
                        double PosX1 = Convert.ToDouble(thisT.PosX1 + dXAmount);
                        double PosY1 = Convert.ToDouble(thisT.PosY1);
                        double PosZ1 = Convert.ToDouble(thisT.PosZ1);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisT.MeshObj.position.x;
                        double zDeltaPos = -zpos - thisT.MeshObj.position.z;
                        double yDeltaPos = ypos - thisT.MeshObj.position.y;


                        thisT.MeshObj.geometry.vertices[1].x -= xDeltaPos;
                        thisT.MeshObj.geometry.vertices[1].z -= zDeltaPos;
                        thisT.MeshObj.geometry.vertices[1].y -= yDeltaPos;

                        thisT.MeshObj.position.x = xpos;
                        thisT.MeshObj.position.y = ypos;
                        thisT.MeshObj.position.z = -zpos;

                        thisT.PosX1 = PosX1;
                        thisT.PosY1 = PosY1;
                        thisT.PosZ1 = PosZ1;
                        thisT.Height = thisT.MeshObj.position.y + thisMainWindow.thisW.height_curr;
                    }
                }
            }

            // Reset before parsing the Y box, the last of the three passes.
            dXAmount = 0;

            if (!double.TryParse(this.txtMoveYBy.Text, out dXAmount))
            {
                return;
            }

            // The Y pass moves the stored y values, and since ypos is measured from height_curr,
            // position y rises by the same amount. With height_curr 10, a first point at y 15
            // moved by 3 gives ypos 8 and Height 18.
            if (dXAmount != 0)
            {
                // get all of the cloned line elements 
                foreach (LineRegistry thisLine in thisMainWindow.thisW.LinesRegistry)
                {
                    var thisL = thisLine;

                    if (LinksToClone.Contains(thisL.GroupId))
                    {
                        double PosX1 = Convert.ToDouble(thisL.PosX1);
                        double PosY1 = Convert.ToDouble(thisL.PosY1 + dXAmount);
                        double PosZ1 = Convert.ToDouble(thisL.PosZ1);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisL.LineObj.position.x;
                        double zDeltaPos = -zpos - thisL.LineObj.position.z;
                        double yDeltaPos = ypos - thisL.LineObj.position.y;

                        thisL.LineObj.geometry.vertices[1].x -= xDeltaPos;
                        thisL.LineObj.geometry.vertices[1].z -= zDeltaPos;
                        thisL.LineObj.geometry.vertices[1].y -= yDeltaPos;

                        thisL.LineObj.position.x = xpos;
                        thisL.LineObj.position.y = ypos;
                        thisL.LineObj.position.z = -zpos;

                        thisL.PosX1 = PosX1;
                        thisL.PosY1 = PosY1;
                        thisL.PosZ1 = PosZ1;
                        thisL.Height = thisL.LineObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX2 = Convert.ToDouble(thisL.PosX2);
                        double PosY2 = Convert.ToDouble(thisL.PosY2 + dXAmount);
                        double PosZ2 = Convert.ToDouble(thisL.PosZ2);
                        double x2 = PosX2;
                        double y2 = thisMainWindow.thisW.height_curr;
                        double z2 = PosZ2;

                        double xpos1 = @thisMainWindow.thisW.Axis_master.position.x - x2;
                        double ypos1 = PosY2 - y2;
                        double zpos1 = z2 - @thisMainWindow.thisW.Axis_master.position.z;

                        thisL.LineObj.geometry.vertices[1].x = xpos1 - thisL.LineObj.position.x;
                        thisL.LineObj.geometry.vertices[1].y = ypos1 - thisL.LineObj.position.y;
                        thisL.LineObj.geometry.vertices[1].z = -zpos1 - thisL.LineObj.position.z;

                        thisL.PosX2 = PosX2;
                        thisL.PosY2 = PosY2;
                        thisL.PosZ2 = PosZ2;
                        thisL.Height = thisL.LineObj.position.y + thisMainWindow.thisW.height_curr;

                        thisL.LineObj.geometry.vertices[0].vcoordinate = Math.Round(thisL.PosX1, 1) + "," +
                            Math.Round(thisL.PosY1, 1) + "," +
                            Math.Round(thisL.PosZ1, 1);

                        thisL.LineObj.geometry.vertices[1].vcoordinate = Math.Round(thisL.PosX2, 1) + "," +
                            Math.Round(thisL.PosY2, 1) + "," +
                            Math.Round(thisL.PosZ2, 1);
                    }
                }

                // get all of the cloned polygon elements 
                foreach (PolygonRegistry polygon in thisMainWindow.thisW.PolygonsRegistry)
                {
                    var thisP = polygon;

                    if (LinksToClone.Contains(thisP.GroupId))
                    {
                        double PosX1 = Convert.ToDouble(thisP.PosX1);
                        // Polygon points are raised one by one with the same amount, so the vertex
                        // offsets relative to the new position stay as they were.
                        double PosY1 = Convert.ToDouble(thisP.PosY1 + dXAmount);
                        double PosZ1 = Convert.ToDouble(thisP.PosZ1);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisP.MeshObj.position.x;
                        double zDeltaPos = -zpos - thisP.MeshObj.position.z;
                        double yDeltaPos = ypos - thisP.MeshObj.position.y;


                        thisP.MeshObj.geometry.vertices[1].x -= xDeltaPos;
                        thisP.MeshObj.geometry.vertices[1].z -= zDeltaPos;
                        thisP.MeshObj.geometry.vertices[1].y -= yDeltaPos;

                        thisP.MeshObj.position.x = xpos;
                        thisP.MeshObj.position.y = ypos;
                        thisP.MeshObj.position.z = -zpos;

                        thisP.PosX1 = PosX1;
                        thisP.PosY1 = PosY1;
                        thisP.PosZ1 = PosZ1;
                        thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX2 = Convert.ToDouble(thisP.PosX2);
                        double PosY2 = Convert.ToDouble(thisP.PosY2 + dXAmount);
                        double PosZ2 = Convert.ToDouble(thisP.PosZ2);
                        double x2 = PosX2;
                        double y2 = thisMainWindow.thisW.height_curr;
                        double z2 = PosZ2;

                        double xpos1 = @thisMainWindow.thisW.Axis_master.position.x - x2;
                        double ypos1 = PosY2 - y2;
                        double zpos1 = z2 - @thisMainWindow.thisW.Axis_master.position.z;

                        thisP.MeshObj.geometry.vertices[1].x = xpos1 - thisP.MeshObj.position.x;
                        thisP.MeshObj.geometry.vertices[1].y = ypos1 - thisP.MeshObj.position.y;
                        thisP.MeshObj.geometry.vertices[1].z = -zpos1 - thisP.MeshObj.position.z;

                        thisP.PosX2 = PosX2;
                        thisP.PosY2 = PosY2;
                        thisP.PosZ2 = PosZ2;
                        thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        double PosX3 = Convert.ToDouble(thisP.PosX3);
                        double PosY3 = Convert.ToDouble(thisP.PosY3 + dXAmount);
                        double PosZ3 = Convert.ToDouble(thisP.PosZ3);
                        double x3 = PosX3;
                        double y3 = thisMainWindow.thisW.height_curr;
                        double z3 = PosZ3;

                        double xpos2 = @thisMainWindow.thisW.Axis_master.position.x - x3;
                        double ypos2 = PosY3 - y3;
                        double zpos2 = z3 - @thisMainWindow.thisW.Axis_master.position.z;

                        thisP.MeshObj.geometry.vertices[2].x = xpos2 - thisP.MeshObj.position.x;
                        thisP.MeshObj.geometry.vertices[2].y = ypos2 - thisP.MeshObj.position.y;
                        thisP.MeshObj.geometry.vertices[2].z = -zpos2 - thisP.MeshObj.position.z;

                        thisP.PosX3 = PosX3;
                        thisP.PosY3 = PosY3;
                        thisP.PosZ3 = PosZ3;
                        thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                        if (thisP.SideSelected == 4){
                            double PosX4 = Convert.ToDouble(thisP.PosX4);
                            double PosY4 = Convert.ToDouble(thisP.PosY4 + dXAmount);
                            double PosZ4 = Convert.ToDouble(thisP.PosZ4);
                            double x4 = PosX4;
                            double y4 = thisMainWindow.thisW.height_curr;
                            double z4 = PosZ4;

                            double xpos3 = @thisMainWindow.thisW.Axis_master.position.x - x4;
                            double ypos3 = PosY4 - y4;
                            double zpos3 = z4 - @thisMainWindow.thisW.Axis_master.position.z;

                            thisP.MeshObj.geometry.vertices[3].x = xpos3 - thisP.MeshObj.position.x;
                            thisP.MeshObj.geometry.vertices[3].y = ypos3 - thisP.MeshObj.position.y;
                            thisP.MeshObj.geometry.vertices[3].z = -zpos3 - thisP.MeshObj.position.z;

                            thisP.PosX4 = PosX4;
                            thisP.PosY4 = PosY4;
                            thisP.PosZ4 = PosZ4;
                            thisP.Height = thisP.MeshObj.position.y + thisMainWindow.thisW.height_curr;

                            thisP.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisP.PosX1, 1) + "," +
                                Math.Round(thisP.PosY1, 1) + "," +
                                Math.Round(thisP.PosZ1, 1);

                            thisP.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisP.PosX2, 1) + "," +
                                Math.Round(thisP.PosY2, 1) + "," +
                                Math.Round(thisP.PosZ2, 1);

                            thisP.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisP.PosX3, 1) + "," +
                                Math.Round(thisP.PosY3, 1) + "," +
                                Math.Round(thisP.PosZ3, 1);

                            thisP.MeshObj.geometry.vertices[3].vcoordinate = Math.Round(thisP.PosX4, 1) + "," +
                                Math.Round(thisP.PosY4, 1) + "," +
                                Math.Round(thisP.PosZ4, 1);
                        } else {
                            thisP.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisP.PosX1, 1) + "," +
                                Math.Round(thisP.PosY1, 1) + "," +
                                Math.Round(thisP.PosZ1, 1);

                            thisP.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisP.PosX2, 1) + "," +
                                Math.Round(thisP.PosY2, 1) + "," +
                                Math.Round(thisP.PosZ2, 1);

                            thisP.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisP.PosX3, 1) + "," +
                                Math.Round(thisP.PosY3, 1) + "," +
                                Math.Round(thisP.PosZ3, 1);

                            thisP.MeshObj.geometry.vertices[3].vcoordinate = "";
                        }
                    }
                }

                // get all of the cloned text elements 
                foreach (TextRegistry thisText in thisMainWindow.thisW.TextsRegistry)
                {
                    var thisT = thisText;

                    if (LinksToClone.Contains(thisT.GroupId))
                    {
                        // Only the text's first point and position move; its Height follows the
                        // new position y plus height_curr.
                        double PosX1 = Convert.ToDouble(thisT.PosX1);
                        double PosY1 = Convert.ToDouble(thisT.PosY1 + dXAmount);
                        double PosZ1 = Convert.ToDouble(thisT.PosZ1);

                        double x1 = PosX1;
                        double y1 = thisMainWindow.thisW.height_curr;
                        double z1 = PosZ1;

                        double xpos = @thisMainWindow.thisW.Axis_master.position.x - x1;
                        double ypos = PosY1 - y1;
                        double zpos = z1 - @thisMainWindow.thisW.Axis_master.position.z;

                        double xDeltaPos = xpos - thisT.MeshObj.position.x;
                        double zDeltaPos = -zpos - thisT.MeshObj.position.z;
                        double yDeltaPos = ypos - thisT.MeshObj.position.y;


                        thisT.MeshObj.geometry.vertices[1].x -= xDeltaPos;
                        thisT.MeshObj.geometry.vertices[1].z -= zDeltaPos;
                        thisT.MeshObj.geometry.vertices[1].y -= yDeltaPos;

                        thisT.MeshObj.position.x = xpos;
                        thisT.MeshObj.position.y = ypos;
                        thisT.MeshObj.position.z = -zpos;

                        thisT.PosX1 = PosX1;
                        thisT.PosY1 = PosY1;
                        thisT.PosZ1 = PosZ1;
                        thisT.Height = thisT.MeshObj.position.y + thisMainWindow.thisW.height_curr;
                    }
                }
            }
            #endregion

           // The new entry lists every new group, including any group whose source group held no
           // elements. If ObjectsRegistry is null, the copies stay in the scene and registries
           // without an entry.
           if (thisMainWindow.thisW.ObjectsRegistry != null)
            {
                thisMainWindow.thisW.ObjectsRegistry.Add(new Object3DRegistry(LinksToClone));
            }

            // Same refresh order as the other handlers: group list, grid, clone picker, then the
            // main window's combo box, so the new groups show as claimed and the new entry can be
            // picked straight away.
            RefreshGroupIds_Click(new object(), new RoutedEventArgs());
            RefreshGrid_Click(new object(), new RoutedEventArgs());
            RefreshCloneFromObj3DId_Click(new object(), new RoutedEventArgs());
            RefreshMainObject3DDropDown(new object(), new RoutedEventArgs());
        }
    }
}
