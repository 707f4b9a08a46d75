/*
 * Builds the main drawing window's shell and keeps its shared state in public and private fields,
 * such as menu grids, toggles, color pickers, input boxes and display flags. The constructor loads
 * the named XAML elements, hooks the window events, loads two resource dictionaries, and binds
 * seven keyboard gestures to their handlers. It then lays out a three-column grid: a left menu
 * column that starts collapsed, a central area, and a right menu column. Each menu column hosts a
 * vertical tab control and has its own splitter. Last, it fills the right-hand menus. The steps
 * run in order because later ones read what earlier ones create, such as grid_main and the
 * splitter preview style.
 */
namespace _3dVectorDrawer
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Input;
    using SIO = System.IO;
    using NET = System.Net;
    using TPL = System.Threading.Tasks;
    using GENERIC = System.Collections.Generic;
    using Vector_Functions_3D;
    using _3dVectorDrawer.UserControls;
    using System.Windows.Media.Media3D;
    
    /// <summary>
    ///     MainWindow interaction logic.
    /// </summary>
    public partial class MainWindow : Window
    {
        // WM_SYSCOMMAND constant value.
        private const int WM_SYSCOMMAND = 0x0112;

        // WM constants.
        private const int WM_MOUSEMOVE = 0x0200,
                          SC_MOVE = 0xF010,
                          WM_NCMOUSEMOVE = 0x00A0,
                          WM_NCRBUTTONDOWN = 0x00A4,
                          WM_RBUTTONDOWN = 0x0204,
                          WM_LBUTTONUP = 0x0202,
                          WM_NCLBUTTONUP = 0x00A2,
                          WM_MOUSEWHEEL = 0x020A,
                          WM_LBUTTONDOWN = 0x0201;

        // Menu grids.
        public Grid thisGrid1;
        /// <summary>
        /// These grids are declared here but are not assigned anywhere in the constructor.
        /// </summary>
        public Grid thisGrid2;
        public Grid thisGrid3;
        public Grid thisGrid4;
        public Grid thisGrid5;
        public Grid thisGrid6;
        public Grid thisGrid7;
        public Grid thisGrid8;
        public Grid thisGrid9;
        public Grid thisGrid10;
        public Grid thisGrid11;
        public Grid thisGrid12;
        public Grid thisGrid13;
        public Grid thisGrid14;

        // 3D world controls.
        public Controls3D thisCntrls;

        // Drawing pointer toggles.
        private System.Windows.Controls.Primitives.ToggleButton chkSetDrawingPointer;
        /// <summary>
        /// None of these toggle fields is created in the constructor, so each stays null until
        /// other code assigns it.
        /// </summary>
        private System.Windows.Controls.Primitives.ToggleButton chkSetDrawingPointerPolygon;
        private System.Windows.Controls.Primitives.ToggleButton chkSetDrawingPointerText;
        private System.Windows.Controls.Primitives.ToggleButton chkSetDrawingPointerLight;
        private System.Windows.Controls.Primitives.ToggleButton chkSetDrawingPointerExtruder;
        private System.Windows.Controls.Primitives.ToggleButton chkSetDrawingPointerPlane;
        private System.Windows.Controls.Primitives.ToggleButton chkSetDrawingPointerSphere;
        private System.Windows.Controls.Primitives.ToggleButton chkSetDrawFromCoordinates;
        private System.Windows.Controls.Primitives.ToggleButton chkSetDrawFromCoordinatesPolygon;
        private System.Windows.Controls.Primitives.ToggleButton chkSetDrawFromCoordinatesText;

        // Color pickers.
        public ColorPicker3DVD pickLineColor;
        /// <summary>
        /// None of these color picker fields is created in the constructor.
        /// </summary>
        public ColorPicker3DVD pickPolygonColor;
        public ColorPicker3DVD pickTextColor;
        public ColorPicker3DVD pickLightColor;
        public ColorPicker3DVD pickMeasColor;
        public ColorPicker3DVD pickCoorColor;
        public ColorPicker3DVD pickFaceCountColor;
        public ColorPicker3DVD pickLineCountColor;
        public ColorPicker3DVD pickLightCountColor;
        public ColorPicker3DVD pickExtruderColor;
        public ColorPicker3DVD pickPlaneColor;
        public ColorPicker3DVD pickSphereColor;

        // Window state.
        public bool IsMouseDown;
        /// <summary>
        /// Nullable enum fields thisD and DrawingType start as null, so code that reads them must
        /// allow for a null value.
        /// </summary>
        private PreviewWindow thisP;
        public MenuState? thisD;
        public DrawType? DrawingType;
        public object CurrentMouseDownTarget;
        private GridSplitter thisSplitRight;
        private GridSplitter thisSplitLeft;
        private ColumnDefinition colDef0Main;
        private ColumnDefinition colDef1Main;
        private ColumnDefinition colDef2Main;
        /// <summary>
        /// These three titles read "Drawing Options", "Format" and "Controls", matching the names
        /// of the three Insert_ calls that end the constructor.
        /// </summary>
        public MenuWindowInfo thisInfo1 = new MenuWindowInfo("Drawing Options");
        public MenuWindowInfo thisInfo2 = new MenuWindowInfo("Format");
        public MenuWindowInfo thisInfo3 = new MenuWindowInfo("Controls");
        public bool draggingItself;
        /// <summary>
        /// Both dictionaries start empty. They only get content when their Source is set in the
        /// constructor. CustomSplit must be loaded before its preview style is looked up by key.
        /// </summary>
        private ResourceDictionary CloseTab = new ResourceDictionary();
        private ResourceDictionary CustomSplit = new ResourceDictionary();
        /// <summary>
        /// WindowNameTarget starts as an empty string rather than null, so string calls on it are
        /// fine before it is first set.
        /// </summary>
        public string WindowNameTarget = "";
        public bool IsDrawingMode;
        /// <summary>
        /// These display flags all start as true, so the axis, the units, and the face, line and
        /// light counts are shown by default.
        /// </summary>
        public bool ShowAxis = true;
        public bool ShowUnitsOfMeasurement = true;
        public bool ShowFaceCount = true;
        public bool ShowLineCount = true;
        public bool ShowLightCount = true;
        /// <summary>
        /// CurrentFile starts empty rather than null.
        /// </summary>
        public string CurrentFile = "";
        /// <summary>
        /// The unit text starts as "cm" and the unit number starts as 1. Code that changes one of
        /// them may need to change the other too.
        /// </summary>
        public string CurrentMeasureUnit = "cm";
        public int CurrentMeasureUnitNumber = 1;
        /// <summary>
        /// Defaults for moving: a distance of 3.0, moveRadial off, and a radialFactor of 20.0.
        /// </summary>
        public double moveDistance = 3.0;
        public bool moveRadial;
        public double radialFactor = 20.0;
        /// <summary>
        /// useAC and ShowACStartPoint start as true. Wireframe and coordinate display start as
        /// false.
        /// </summary>
        public bool ShowACStartPoint = true;
        public bool ShowLinesPolygonsCoordinates;
        public bool useAC = true;
        public bool useWireframe;
        public int CurrentTextureId;
        /// <summary>
        /// The change counter starts at zero and the three dirty flags start as false, so a new
        /// window begins with nothing marked as changed.
        /// </summary>
        public int ChangesCount;
        public bool IsDirtyL;
        public bool IsDirtyP;
        public bool IsDirtyT;

        // Coordinate inputs.
        public TextBox txtXAxis;
        /// <summary>
        /// Eight numbered sets of X, Y and Z text boxes. The constructor does not create any of
        /// them.
        /// </summary>
        public TextBox txtYAxis;
        public TextBox txtZAxis;
        public TextBox txtXAxis2;
        public TextBox txtYAxis2;
        public TextBox txtZAxis2;
        public TextBox txtXAxis3;
        public TextBox txtYAxis3;
        public TextBox txtZAxis3;
        public TextBox txtXAxis4;
        public TextBox txtYAxis4;
        public TextBox txtZAxis4;
        public TextBox txtXAxis5;
        public TextBox txtYAxis5;
        public TextBox txtZAxis5;
        public TextBox txtXAxis6;
        public TextBox txtYAxis6;
        public TextBox txtZAxis6;
        public TextBox txtXAxis7;
        public TextBox txtYAxis7;
        public TextBox txtZAxis7;
        public TextBox txtXAxis8;
        public TextBox txtYAxis8;
        public TextBox txtZAxis8;

        // Group inputs.
        public TextBox txtLGroup;
        /// <summary>
        /// One group text box for each kind of item, following the same suffixes as the AC boxes
        /// below.
        /// </summary>
        public TextBox txtTGroup;
        public TextBox txtPGroup;
        public TextBox txtLiGroup;
        public TextBox txtEXGroup;
        public TextBox txtPLGroup;
        public TextBox txtSPGroup;

        // AC status and distance inputs.
        public ComboBox ACStatusT;
        /// <summary>
        /// The status combo boxes and distance text boxes come in pairs, one pair per suffix: T, L,
        /// P, Li, Ex, Pl and Sp.
        /// </summary>
        public TextBox txtACDisT;
        public ComboBox ACStatusL;
        public TextBox txtACDisL;
        public ComboBox ACStatusP;
        public TextBox txtACDisP;
        public ComboBox ACStatusLi;
        public TextBox txtACDisLi;
        public ComboBox ACStatusEx;
        public TextBox txtACDisEx;
        public ComboBox ACStatusPl;
        public TextBox txtACDisPl;
        public ComboBox ACStatusSp;
        public TextBox txtACDisSp;

        // Move and rotate inputs.
        public TextBox txtMoveXBy;
        /// <summary>
        /// Move and rotate amounts are kept as separate X, Y and Z text boxes.
        /// </summary>
        public TextBox txtMoveYBy;
        public TextBox txtMoveZBy;
        public TextBox txtRotateXBy;
        public TextBox txtRotateYBy;
        public TextBox txtRotateZBy;

        // Shape format inputs.
        public ComboBox ComPOLSides;
        /// <summary>
        /// Format inputs grouped by prefix: POL and T items, EX items, PL items and SP items, each
        /// with its own opacity box.
        /// </summary>
        public ComboBox comPOLFace;
        public ComboBox ComTextures;
        public ComboBox ComTOverlay;
        public TextBox txtOpacity;
        public ComboBox ComEXES;
        public ComboBox ComEXFT;
        public TextBox txtEXRT;
        public TextBox txtEXRB;
        public TextBox txtEXSW;
        public TextBox txtEXSH;
        public TextBox txtEXR;
        public TextBox txtOpacityEx;
        public ComboBox ComPLFT;
        public TextBox txtPLW;
        public TextBox txtPLSW;
        public TextBox txtPLSH;
        public TextBox txtPLR;
        public TextBox txtOpacityPl;
        public ComboBox ComSPFT;
        public ComboBox Obj3DSel;
        public ComboBox Obj3DRotSel;
        public TextBox txtSPSW;
        public TextBox txtSPSH;
        public TextBox txtSPR;
        public TextBox txtOpacitySp;
        public TextBox txtTValue;

        /// <summary>
        ///     MainWindow constructor.
        /// </summary>
        public MainWindow()
        {
            // InitializeComponent must run first. It creates the named XAML elements used below,
            // such as grid_main. Before this call those elements are null.
            InitializeComponent();

            // The window will be the topmost object while it is active,
            // that's also always put it back to being the topmost object,
            // regardless of us clicking at any area inside of it.
            Topmost = true;
            // Activate_App runs only after the window content has first been rendered. The lambda
            // ignores the sender and event arguments.
            ContentRendered += (sender, eventArgs) => Activate_App();
            // Window1_SourceInitialized runs once the native window handle exists, and
            // MainWindow_SizeChanged runs on every resize.
            SourceInitialized += new EventHandler(Window1_SourceInitialized);
            SizeChanged += new SizeChangedEventHandler(MainWindow_SizeChanged);

            // Initialize custom control templates codes.
            CloseTab.Source = new Uri("/Resources_D/CrossButton.xaml", UriKind.RelativeOrAbsolute);
            // Setting Source loads the XAML dictionary from a relative pack URI. CustomSplit has
            // to be loaded here because the left splitter looks up "AdvancedGridSplitterPreview"
            // from it a few lines later.
            CustomSplit.Source = new Uri("/Resources_D/CustomSplitter.xaml", UriKind.RelativeOrAbsolute);

            // Initialize app commands.
            Command1.InputGestures.Add(new KeyGesture(Key.E, ModifierKeys.Control));
            // The shortcuts are Ctrl+E, Ctrl+N, Ctrl+P, Escape, Ctrl+A, Ctrl+D and Ctrl+S, in the
            // same order as the bindings below. Command5, on Ctrl+A, goes to the AC toggle
            // handler.
            Command2.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
            Command3.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control));
            Command4.InputGestures.Add(new KeyGesture(Key.Escape));
            Command5.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));
            Command6.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control));
            Command7.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
            // Each binding links one command to its Executed handler. Because the bindings sit on
            // the window, the gestures reach them from any focused element inside it.
            CommandBindings.Add(new CommandBinding(Command1, handle_close_app_from_command));
            CommandBindings.Add(new CommandBinding(Command2, handle_new_session_from_command));
            CommandBindings.Add(new CommandBinding(Command3, handle_reposition_services_command));
            CommandBindings.Add(new CommandBinding(Command4, handle_escape_command));
            CommandBindings.Add(new CommandBinding(Command5, handle_toggle_available_ACs));
            CommandBindings.Add(new CommandBinding(Command6, handle_change_AC_distance));
            CommandBindings.Add(new CommandBinding(Command7, handle_disable_enable_AC));

            // Setup main window column dividers (this for the grid itself).
            colDef0Main = new ColumnDefinition();
            // The left and right columns are fixed at 240 pixels, and the middle column keeps the
            // default star width. For example, in a 1200-pixel-wide grid the middle column gets
            // 720 pixels, and once the left column is set to 0 it gets 960.
            colDef1Main = new ColumnDefinition();
            colDef2Main = new ColumnDefinition();
            colDef0Main.Width = new GridLength(240.0, GridUnitType.Pixel);
            colDef2Main.Width = new GridLength(240.0, GridUnitType.Pixel);
            grid_main.ColumnDefinitions.Add(colDef0Main);
            grid_main.ColumnDefinitions.Add(colDef1Main);
            grid_main.ColumnDefinitions.Add(colDef2Main);
            // Grid lines are hidden, so the column edges only show through the added borders and
            // splitters.
            grid_main.ShowGridLines = false;


            // Setup dragging for left hand side splitter.
            thisSplitLeft = new GridSplitter();
            // With ShowsPreview on, the columns resize only when the drag ends, and only a styled
            // preview moves during the drag. If the key is missing from CustomSplit, the lookup
            // plus the "as" cast gives a null preview style.
            thisSplitLeft.ShowsPreview = true;
            var thisPreviewStyle1 = CustomSplit["AdvancedGridSplitterPreview"] as Style;
            var thisDragStyle1 = new Style();
            thisSplitLeft.PreviewStyle = thisPreviewStyle1;
            // The splitter is 10 pixels wide and aligned to the left of column 1. It sits on the
            // boundary with the left menu and has a 2-pixel right border.
            thisSplitLeft.Width = 10.0;
            thisSplitLeft.HorizontalAlignment = HorizontalAlignment.Left;
            thisSplitLeft.Background = SystemColors.MenuBarBrush;
            // Column sizes are applied after a drag in thisSplitLeft_DragCompleted.
            thisSplitLeft.DragCompleted += new System.Windows.Controls.Primitives.DragCompletedEventHandler(thisSplitLeft_DragCompleted);
            thisSplitLeft.BorderThickness = new Thickness(0.0, 0.0, 2.0, 0.0);
            thisSplitLeft.BorderBrush = SystemColors.ControlLightBrush;

            // Add couple extra elements to add aesthetic effect to opening
            // and closing of the menu to the left.
            Grid.SetRow(thisSplitLeft, 0);
            // The splitter goes in the middle column, not the menu column, and a z-index of 3
            // keeps it above the panels drawn there.
            Grid.SetColumn(thisSplitLeft, 1);
            grid_main.Children.Add(thisSplitLeft);
            Panel.SetZIndex(thisSplitLeft, 3);
            // The dock panel fills the left menu column at z-index 1, below the splitter.
            var thisDP1 = new DockPanel()
            {
                Background = SystemColors.MenuBarBrush
            };
            Grid.SetRow(thisDP1, 0);
            Grid.SetColumn(thisDP1, 0);
            grid_main.Children.Add(thisDP1);
            Panel.SetZIndex(thisDP1, 1);
            // The negative margin of 7 pixels moves the panel left past the column edge by exactly
            // the width of the rectangle docked below.
            thisDP1.Margin = new Thickness(-7.0, 0.0, 0.0, 0.0);
            var thisRectL3 = new System.Windows.Shapes.Rectangle()
            {
                Fill = SystemColors.MenuBarBrush, Width = 7.0
            };
            // The 7-pixel rectangle is docked first, so it takes the panel's leftmost strip.
            thisDP1.Children.Add(thisRectL3);
            DockPanel.SetDock(thisRectL3, Dock.Left);
            Panel.SetZIndex(thisRectL3, 5);
            // The border has no left side, so it joins the rectangle without a visible line.
            var thisBorderLeft = new Border()
            {
                BorderBrush = SystemColors.ControlLightBrush,
                BorderThickness = new Thickness(0.0, 2.0, 2.0, 2.0)
            };
            Grid.SetRow(thisBorderLeft, 0);
            Grid.SetColumn(thisBorderLeft, 0);
            // As the last child of a DockPanel with the default LastChildFill, this border fills
            // all the remaining space even though it is docked left.
            thisDP1.Children.Add(thisBorderLeft);
            DockPanel.SetDock(thisBorderLeft, Dock.Left);
            Panel.SetZIndex(thisBorderLeft, 5);
            // The left tab control puts its tab strip on its left side and stretches across the
            // border.
            thisTabControl2 = new VerticalMenuTabLeft();
            thisTabControl2.TabStripPlacement = Dock.Left;
            thisTabControl2.HorizontalAlignment = HorizontalAlignment.Stretch;
            thisBorderLeft.Child = thisTabControl2;
            thisTabControl2.Background = SystemColors.MenuBarBrush;

            // Close tab by default.
            thisSplitLeft.Visibility = Visibility.Hidden;
            // The left menu starts closed: the splitter is hidden and the column width set to 240
            // earlier is overridden to 0.
            colDef0Main.Width = new GridLength(0.0, GridUnitType.Pixel);

            // Setup dragging for right hand side splitter.
            thisSplitRight = new GridSplitter();
            // The right splitter is 6 pixels wide and gets no preview style, so it uses the
            // default preview.
            thisSplitRight.ShowsPreview = true;
            thisSplitRight.Width = 6.0;
            thisSplitRight.HorizontalAlignment = HorizontalAlignment.Left;
            thisSplitRight.Background = SystemColors.MenuBarBrush;
            // Column sizes are applied after a drag in thisSplitRight_DragCompleted.
            thisSplitRight.DragCompleted += new System.Windows.Controls.Primitives.DragCompletedEventHandler(thisSplitRight_DragCompleted);

            // Add couple extra elements to add aesthetic effect to opening
            // and closing of the menu to the right.
            Grid.SetRow(thisSplitRight, 0);
            // Aligned left inside column 2, the splitter lies on the right menu's inner edge, with
            // z-index 3 keeping it above that column's dock panel.
            Grid.SetColumn(thisSplitRight, 2);
            grid_main.Children.Add(thisSplitRight);
            Panel.SetZIndex(thisSplitRight, 3);
            var thisBorderRight = new Border()
            {
                BorderBrush = SystemColors.ControlLightBrush,
                BorderThickness = new Thickness(2.0, 2.0, 2.0, 2.0)
            };
            // This border goes in the middle column at the default z-index and draws a 2-pixel
            // frame on all four sides of the central area.
            Grid.SetRow(thisBorderRight, 0);
            Grid.SetColumn(thisBorderRight, 1);
            grid_main.Children.Add(thisBorderRight);
            var thisDP2 = new DockPanel()
            {
                Background = SystemColors.MenuBarBrush
            };
            // Like the left menu, this dock panel sits at z-index 1, but it has no negative
            // margin, so it starts right at the column edge.
            Grid.SetRow(thisDP2, 0);
            Grid.SetColumn(thisDP2, 2);
            grid_main.Children.Add(thisDP2);
            Panel.SetZIndex(thisDP2, 1);
            var thisRectR3 = new System.Windows.Shapes.Rectangle()
            {
                Fill = SystemColors.MenuBarBrush, Width = 7.0
            };
            // The 7-pixel rectangle docked on the left sits under the splitter's 6-pixel strip,
            // which is drawn above it.
            thisDP2.Children.Add(thisRectR3);
            DockPanel.SetDock(thisRectR3, Dock.Left);
            Panel.SetZIndex(thisRectR3, 5);
            var thisBorderRight2 = new Border()
            {
                BorderBrush = SystemColors.ControlLightBrush,
                BorderThickness = new Thickness(2.0, 2.0, 2.0, 2.0)
            };
            Grid.SetRow(thisBorderRight2, 0);
            Grid.SetColumn(thisBorderRight2, 2);
            // Added last, this border fills the rest of the right dock panel.
            thisDP2.Children.Add(thisBorderRight2);
            DockPanel.SetDock(thisBorderRight2, Dock.Left);
            Panel.SetZIndex(thisBorderRight2, 5);
            // The right tab control mirrors the left one but places its tab strip on its right
            // side.
            thisTabControl = new VerticalMenuTabRight();
            thisTabControl.TabStripPlacement = Dock.Right;
            thisTabControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            thisBorderRight2.Child = thisTabControl;
            thisTabControl.Background = SystemColors.MenuBarBrush;

            // Show some initial data.
            Insert_DrawingOptionsRight();
            // These calls come last, after the right tab control has been created and placed in
            // the layout.
            Insert_FormatOptionsRight();
            Insert_ControlsOptionsRight();
        }
    }
}
