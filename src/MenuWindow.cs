/*
 * Runs a floating WPF window that holds up to three panels (drawing options, format, controls) as
 * tabs in a right-docked vertical tab control, moving tree panels supplied from outside into each
 * tab. A hook on the native window procedure relays title-bar drags, mouse moves, button releases
 * and wheel turns to the owning MainWindow, which receives the window size and drag offset through
 * its thisInfo records. thisType and the thisItem, thisItem2 and thisItem3 fields together track
 * which panels are present; the Insert, Remove and close-button methods keep them updated. Key
 * commands bound here act on the owner's drawing state by focusing its text boxes or switching AC
 * on and off. The code casts Owner to MainWindow throughout, and each thisTv tree must be set
 * before its Insert method runs.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using _3dVectorDrawer.UserControls;

namespace _3dVectorDrawer
{
	/// <summary>
	/// Interaction logic for MenuWindow.xaml
	/// </summary>
	public partial class MenuWindow : Window
	{
		/// <summary>
		/// These commands are static, so every MenuWindow shares the same objects; each run of the
		/// constructor adds its key gestures to them again.
		/// </summary>
		public static RoutedCommand Command3 = new RoutedCommand();  //command to start services repositioning
		public static RoutedCommand Command4 = new RoutedCommand();  //command to start escape function
		public static RoutedCommand Command5 = new RoutedCommand();  //command to show/hide available ACs points
		public static RoutedCommand Command6 = new RoutedCommand();  //command to show/hide intervals between lines
		public static RoutedCommand Command7 = new RoutedCommand();  //command to toggle AC functions on and off

		/// <summary>
		/// Describes which panels the window holds; the drag, close-button and remove code set
		/// Multiple when more than one of the three tabs is present.
		/// </summary>
		public enum MenuType
		{
			DrawingOptionsOnly,
			FormatOnly,
			ControlsOnly,
			BothDrawingAndFormat,
			Multiple
		}

		/// <summary>
		/// Standard Win32 message and system-command identifiers that WndProc compares against the
		/// incoming message number.
		/// </summary>
		const int WM_SYSCOMMAND = 274;  //for dragging window
		const int WM_MOUSEMOVE = 512;
		const int SC_MOVE = 61456;
		const int WM_NCMOUSEMOVE = 160;
		const int WM_LBUTTONUP = 514;
		const int WM_NCLBUTTONUP = 162;
		const int WM_MOUSEWHEEL = 522;

		public int CanvasWidth { get { return m_CanvasWidth; } set { m_CanvasWidth = value; } }
		public int CanvasHeight { get { return m_CanvasHeight; } set { m_CanvasHeight = value; } }
		public string CanvasBackgroundColor { get { return m_CanvasBackgroundColor; } set { m_CanvasBackgroundColor = value; } }
		public string CanvasAxisColor { get { return m_CanvasAxisColor; } set { m_CanvasAxisColor = value; } }
		/// <summary>
		/// Set by any tab-header press and cleared in Window_Main_MouseUp; Window_Main_MouseMove
		/// does nothing while it is false.
		/// </summary>
		public bool IsMouseDown = false;
		private static Random random = new Random();
		private int m_CanvasWidth = 0;
		private int m_CanvasHeight = 0;
		private string m_CanvasBackgroundColor = "";
		private string m_CanvasAxisColor = "";


		/// <summary>
		/// The header Label pressed in Multiple mode; its text decides which panel
		/// Window_Main_MouseMove hands to the owner.
		/// </summary>
		public object CurrentMouseDownTarget = null;
		/// <summary>
		/// Created in the constructor; every Insert and Remove method adds or removes its tab items
		/// here.
		/// </summary>
		private VerticalMenuTabRight thisTabControl = null;
		/// <summary>
		/// Preview window shown over this window while a header is dragged; created on a header
		/// press in Multiple mode and closed and cleared on mouse up once it has been shown.
		/// </summary>
		private PreviewWindow thisP = null;
		/// <summary>
		/// Set from outside; each Insert method moves the tree's parent RightMenuTree into its tab,
		/// so the matching tree must be assigned before that call.
		/// </summary>
		public TreeView thisTv1 = null;
		public TreeView thisTv2 = null;
		public TreeView thisTv3 = null;
		/// <summary>
		/// thisItem, thisItem2 and thisItem3 hold the drawing-options, format and controls tabs;
		/// each is non-null while its tab is in the tab control and is nulled when the tab is
		/// removed.
		/// </summary>
		public TabItem thisItem = null;
		public TabItem thisItem2 = null;
		public TabItem thisItem3 = null;
		public TabItem thisItem6 = null;
		private Grid thisGrid1 = null;
		private Grid thisGrid2 = null;
		private Grid thisGrid3 = null;
		private Grid thisGrid4 = null;
		private Grid thisGrid5 = null;
		private Grid thisGrid6 = null;
		private Grid thisGrid7 = null;
		/// <summary>
		/// Stays null until an Insert method runs; WndProc, thislbl_MouseDown and the close logic
		/// read it.
		/// </summary>
		public MenuType? thisType = null;

		/// <summary>
		/// Loaded in the constructor; GenerateSubTitle looks up the "CrossButton" style in it.
		/// </summary>
		private ResourceDictionary CloseTab = new ResourceDictionary();
		ToggleButton chkSetDrawingPointer = null;
		ToggleButton chkSetDrawingPointerPolygon = null;
		ToggleButton chkSetDrawingPointerLight = null;
		ColorPicker3DVD pickLineColor = null;
		ColorPicker3DVD pickPolygonColor = null;
		ColorPicker3DVD pickLightColor = null;
		ColorPicker3DVD pickMeasColor = null;
		ColorPicker3DVD pickFaceCountColor = null;
		ColorPicker3DVD pickLineCountColor = null;
		ColorPicker3DVD pickLightCountColor = null;
		public TextBox txtXAxis = null;
		public TextBox txtYAxis = null;
		public TextBox txtZAxis = null;
		public TextBox txtXAxis2 = null;
		public TextBox txtYAxis2 = null;
		public TextBox txtZAxis2 = null;
		public TextBox txtXAxis3 = null;
		public TextBox txtYAxis3 = null;
		public TextBox txtZAxis3 = null;
		public TextBox txtLGroup = null;
		public TextBox txtPGroup = null;
		public TextBox txtLiGroup = null;

		public MenuWindow()
		{
			InitializeComponent();
			SourceInitialized += Window1_SourceInitialized;


			MainWindow m = (MainWindow)Owner;

			// Ctrl+P, Escape, Ctrl+A, Ctrl+D and Ctrl+S map to reposition, escape, AC point
			// display, AC distance and AC on/off respectively.
			Command3.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control));   //Set command accelerator to control[p]
			Command4.InputGestures.Add(new KeyGesture(Key.Escape));  //Set command accelerator to escape key
			Command5.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));  //Set command accelerator to control[a]
			Command6.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control));  //Set command accelerator to control[d]
			Command7.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));  //Set command accelerator to control[s]

			// The bindings sit on this window, so the shortcuts fire while keyboard focus is
			// inside it.
			CommandBindings.Add(new CommandBinding(Command3, handle_reposition_services_command));	//Establish command bindings
			CommandBindings.Add(new CommandBinding(Command4, handle_escape_command));
			CommandBindings.Add(new CommandBinding(Command5, handle_toggle_available_ACs));
			CommandBindings.Add(new CommandBinding(Command6, handle_change_AC_distance));
			CommandBindings.Add(new CommandBinding(Command7, handle_disable_enable_AC));

			// The relative URI is resolved as an application resource when the dictionary loads;
			// GenerateSubTitle fails to find its style if that resource lacks the key.
			CloseTab.Source = new Uri("/Resources_D/CrossButton.xaml", UriKind.RelativeOrAbsolute);

			// A single star column fills the window; MenuWindowW_SizeChanged reads this column's
			// ActualWidth to size the owner's panels.
			ColumnDefinition c1 = new ColumnDefinition();
			c1.Width = new GridLength(1, GridUnitType.Star);
			grid_window.ColumnDefinitions.Add(c1);
			grid_window.ShowGridLines = false;


			// The DockPanel sits above other row 0 content because of its z-index of 1.
			DockPanel thisDock = new DockPanel();
			thisDock.Background = SystemColors.MenuBarBrush;
			Grid.SetRow(thisDock, 0);
			Grid.SetColumn(thisDock, 0);
			grid_window.Children.Add(thisDock);
			Panel.SetZIndex(thisDock, 1);

			// A 7-pixel strip docked on the left, ahead of the bordered tab control.
			Rectangle thisRect = new Rectangle();
			thisRect.Fill = SystemColors.MenuBarBrush;
			thisRect.Width = 7;

			thisDock.Children.Add(thisRect);
			DockPanel.SetDock(thisRect, Dock.Left);
			Panel.SetZIndex(thisRect, 5);

			// The border is the DockPanel's last child, so by default it fills the space left
			// after the strip.
			Border thisBd = new Border();
			thisBd.BorderBrush = SystemColors.ControlLightBrush;
			thisBd.BorderThickness = new Thickness(2, 2, 2, 2);
			Grid.SetRow(thisBd, 0);
			Grid.SetColumn(thisBd, 0);
			thisDock.Children.Add(thisBd);
			DockPanel.SetDock(thisBd, Dock.Left);
			Panel.SetZIndex(thisBd, 5);

			// Tab headers are placed on the right; the tab items themselves are added later by the
			// Insert methods.
			thisTabControl = new VerticalMenuTabRight();
			thisTabControl.TabStripPlacement = Dock.Right;
			thisTabControl.HorizontalAlignment = HorizontalAlignment.Stretch;
			thisBd.Child = thisTabControl;
			thisTabControl.Background = SystemColors.MenuBarBrush;
		}

		/// <summary>
		/// SourceInitialized is raised once the native window handle exists, which is the earliest
		/// point a message hook can be added.
		/// </summary>
		private void Window1_SourceInitialized(object sender, EventArgs e)
		{
			WindowInteropHelper helper = new WindowInteropHelper(this);
			HwndSource source = HwndSource.FromHwnd(helper.Handle);

			source.AddHook(new HwndSourceHook(WndProc));
		}

		/// <summary>
		/// Returns IntPtr.Zero without setting handled to true, so every message still reaches
		/// WPF's normal processing; mouse work is posted to the dispatcher so it runs after the
		/// current message is done.
		/// </summary>
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			int i;
			MainWindow m2;
			int x;

			switch (msg)
			{
				// Moves over both the client area and the frame feed the same drag check.
				case WM_NCMOUSEMOVE:
					Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new System.Action(() => Window_Main_MouseMove()));
					break;
				case WM_MOUSEMOVE:
					Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new System.Action(() => Window_Main_MouseMove()));
					break;
				case WM_SYSCOMMAND:
					{
						// Windows uses the low four bits of a WM_SYSCOMMAND wParam internally, so
						// they are masked off first; for example 0xF012 & 0xFFF0 gives 0xF010,
						// which is SC_MOVE.
						i = wParam.ToInt32() & 0xfff0;
						if (i == SC_MOVE)  //if dragging window
						{
							m2 = (MainWindow) Owner;
							// Screen X of the cursor; the offset stored below is the cursor's
							// distance from the window's left edge, e.g. cursor at 500 with Left
							// at 420 gives 80.
							x = System.Windows.Forms.Control.MousePosition.X;
							int particon = 0;

							// Each block runs if thisType already names that panel or if that
							// panel's tab exists, and each one overwrites thisType; with both
							// drawing and format tabs present, two blocks run and particon reaches
							// 2.
							if ((thisType == MenuType.DrawingOptionsOnly && thisType != null) || thisItem != null)
							{
								m2.thisInfo1.MenuWindowWidth = (int)this.ActualWidth;
								m2.thisInfo1.MenuWindowHeight = (int)this.ActualHeight;
								m2.thisInfo1.MenuWindowOffset = x - (int)Left;
								thisType = MenuType.DrawingOptionsOnly;
								particon = particon + 1;
							}
							if (thisType == MenuType.FormatOnly && thisType != null || thisItem2 != null)
							{
								m2.thisInfo2.MenuWindowWidth = (int)this.ActualWidth;
								m2.thisInfo2.MenuWindowHeight = (int)this.ActualHeight;
								m2.thisInfo2.MenuWindowOffset = x - (int)Left;
								thisType = MenuType.FormatOnly;
								particon = particon + 1;
							}
							if (thisType == MenuType.ControlsOnly && thisType != null || thisItem3 != null)
							{
								m2.thisInfo3.MenuWindowWidth = (int)this.ActualWidth;
								m2.thisInfo3.MenuWindowHeight = (int)this.ActualHeight;
								m2.thisInfo3.MenuWindowOffset = x - (int)Left;
								thisType = MenuType.ControlsOnly;
								particon = particon + 1;
							}

							// Two or more matching panels mean the owner is told the whole window,
							// not a single panel, is being dragged.
							if (particon > 1)
							{
								thisType = MenuType.Multiple;
							}

							// The owner learns which panel or panels are moving from thisType,
							// after their size and offset were written to its thisInfo records
							// above.
							m2.setMouseDown(thisType,false);
							m2._3DVectorDrawer_Main_MouseDown();

							// Left unhandled so Windows still carries out the move.
							handled = false;
						}
					}
					break;
				// A button release over either the client area or the frame ends any header drag.
				case WM_LBUTTONUP:
					Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new System.Action(() => Window_Main_MouseUp()));
					break;
				case WM_NCLBUTTONUP:
					Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new System.Action(() => Window_Main_MouseUp()));
					break;
				case WM_MOUSEWHEEL:
					MainWindow thisM2 = (MainWindow)Owner;
					// The high word of wParam holds the signed wheel delta, so the sign of that
					// word gives the wheel direction. Only the direction is used: +1 for
					// a turn away from the user and -1 for a turn toward the user.
					int dist = (short)MainWindow.HIWORD(wParam) > 0 ? 1 : -1;
					// Posted at Background priority, so the wheel request is processed after
					// pending input and rendering work.
					Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
					{
						// Wheel turns are ignored unless the owner is in drawing mode.
						if (thisM2.IsDrawingMode)
						{
							double thisM_X = WindowState == WindowState.Maximized ? 0 : Left;
							double thisM_Y = WindowState == WindowState.Maximized ? 0 : Top;

							// Canvas origin in screen coordinates; subtracting it turns the cursor
							// position into canvas coordinates, e.g. canvas at (100, 80) and
							// cursor at (350, 200) give (250, 120).
							Point CanvasLoc = thisM2.canvas_draw.PointToScreen(new Point(0, 0));
							double x1 = System.Windows.Forms.Control.MousePosition.X;
							double y1 = System.Windows.Forms.Control.MousePosition.Y;
							double x2 = x1 - CanvasLoc.X;
							double y2 = y1 - CanvasLoc.Y;


							// Acts only when the cursor is strictly inside the canvas bounds,
							// measured with its Width and Height, and no earlier request is still
							// flagged on the renderer.
							if (x1 > CanvasLoc.X && x1 < CanvasLoc.X + thisM2.canvas_draw.Width &&
								y1 > CanvasLoc.Y && y1 < CanvasLoc.Y + thisM2.canvas_draw.Height &&
								!thisM2.thisW.renderer.ChangeDrawingPointer)
							{

								// The flag plus position and direction are written for the
								// renderer; currZ receives only +1 or -1.
								thisM2.thisW.renderer.ChangeDrawingPointer = true;
								thisM2.thisW.renderer.mousePosX = x2;
								thisM2.thisW.renderer.mousePosY = y2;
								thisM2.thisW.renderer.currZ = dist;
							}

						}

					}));
					
					break;
				default:
					break;
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Gives focus back to the owner, if there is one, after this window closes.
		/// </summary>
		private void MenuWindowW_Closed(object sender, EventArgs e)
		{
			if (Owner == null) return;
			Owner.Focus();
		}

		/// <summary>
		/// When the owner's menu state is InsideWindow nothing happens; otherwise each panel this
		/// window holds has its owner menu item unchecked, unless the owner still has that panel
		/// under its own tab fields.
		/// </summary>
		private void MenuWindowW_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{

			MainWindow m = (MainWindow)Owner;
			if (m.thisD == MainWindow.MenuState.InsideWindow) return;

			if (thisItem2 != null && m.thisItem2 == null && m.thisItem4 == null) m.menu_format.IsChecked = false;
			if (thisItem != null && m.thisItem == null && m.thisItem3 == null) m.menu_drawing_options.IsChecked = false;
			if (thisItem3 != null && m.thisItem5 == null && m.thisItem6 == null) m.menu_controls.IsChecked = false;
			
		}

		/// <summary>
		/// Ctrl+P: shows a message when no drawing exists or drawing mode is off; otherwise focuses
		/// the owner's X coordinate box for the current draw type and selects its text so typing
		/// replaces it.
		/// </summary>
		private void handle_reposition_services_command(object sender, ExecutedRoutedEventArgs e)
		{
			MainWindow m = (MainWindow)Owner;
			if (m != null)
			{
				if (m.thisW == null)
				{
					MessageBoxResult result = System.Windows.MessageBox.Show("Start a new drawing before using Reposition Services", "Can't use Reposition Services", MessageBoxButton.OK, MessageBoxImage.Information);
				}
				else if (!m.IsDrawingMode)
				{
					MessageBoxResult result = System.Windows.MessageBox.Show("Toggle drawing mode on to use Reposition Services", "Can't use Reposition Services", MessageBoxButton.OK, MessageBoxImage.Information);
				}
				else
				{
					if (m.txtXAxis != null && m.DrawingType == MainWindow.DrawType.Line)
					{
						m.txtXAxis.Focus();
						m.txtXAxis.SelectAll();
					}
					if (m.txtXAxis2 != null && m.DrawingType == MainWindow.DrawType.Polygon)
					{
						m.txtXAxis2.Focus();
						m.txtXAxis2.SelectAll();
					}
					if (m.txtXAxis3 != null && m.DrawingType == MainWindow.DrawType.Text)
					{
						m.txtXAxis3.Focus();
						m.txtXAxis3.SelectAll();
					}
					if (m.txtXAxis4 != null && m.DrawingType == MainWindow.DrawType.Light)
					{
						m.txtXAxis4.Focus();
						m.txtXAxis4.SelectAll();
					}

					if (m.txtXAxis6 != null && m.DrawingType == MainWindow.DrawType.Extrude)
					{
						m.txtXAxis6.Focus();
						m.txtXAxis6.SelectAll();
					}

					if (m.txtXAxis7 != null && m.DrawingType == MainWindow.DrawType.Plane)
					{
						m.txtXAxis7.Focus();
						m.txtXAxis7.SelectAll();
					}

					if (m.txtXAxis8 != null && m.DrawingType == MainWindow.DrawType.Sphere)
					{
						m.txtXAxis8.Focus();
						m.txtXAxis8.SelectAll();
					}
				}
			}
		}

		/// <summary>
		/// Ctrl+A: switches the display of AC points on the drawing, only in drawing mode.
		/// </summary>
		private void handle_toggle_available_ACs(object sender, ExecutedRoutedEventArgs e)
		{
			MainWindow m = (MainWindow)Owner;
			if (m != null)
			{
				if (m.IsDrawingMode)
				{
					m.thisW.ToggleACPoint();
				}
			}
		}

		/// <summary>
		/// Escape: cancels the drawing in progress, only in drawing mode.
		/// </summary>
		private void handle_escape_command(object sender, ExecutedRoutedEventArgs e)
		{
			MainWindow m = (MainWindow)Owner;
			if (m != null)
			{
				if (m.IsDrawingMode)
				{
					m.thisW.CancelDraw();
				}
			}
		}

		/// <summary>
		/// Ctrl+D: focuses and selects the owner's AC distance box that matches the current draw
		/// type; other draw types do nothing.
		/// </summary>
		private void handle_change_AC_distance(object sender, ExecutedRoutedEventArgs e)
		{
			MainWindow m = (MainWindow)Owner;
			if (m != null)
			{
				if (m.IsDrawingMode)
				{
					switch (m.DrawingType)
					{
						case MainWindow.DrawType.Line:
							m.txtACDisL.Focus();
							m.txtACDisL.SelectAll();
							break;
						case MainWindow.DrawType.Polygon:
							m.txtACDisP.Focus();
							m.txtACDisP.SelectAll();
							break;
						case MainWindow.DrawType.Text:
							m.txtACDisT.Focus();
							m.txtACDisT.SelectAll();
							break;
						case MainWindow.DrawType.Light:
							m.txtACDisLi.Focus();
							m.txtACDisLi.SelectAll();
							break;
						case MainWindow.DrawType.Extrude:
							m.txtACDisEx.Focus();
							m.txtACDisEx.SelectAll();
							break;
						case MainWindow.DrawType.Plane:
							m.txtACDisPl.Focus();
							m.txtACDisPl.SelectAll();
							break;
						case MainWindow.DrawType.Sphere:
							m.txtACDisSp.Focus();
							m.txtACDisSp.SelectAll();
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Ctrl+S: in every case, selected index 1 means AC is off and is switched to index 0 (on);
		/// any other index, including -1 for no selection, is switched to 1 (off).
		/// </summary>
		private void handle_disable_enable_AC(object sender, ExecutedRoutedEventArgs e)
		{
			MainWindow m = (MainWindow)Owner;
			if (m != null)
			{
				if (m.IsDrawingMode)
				{
					switch (m.DrawingType)
					{
						case MainWindow.DrawType.Line:
							// The owner's useAC, the drawing's ACActive and the drawing's useAC
							// are set together so all three agree; turning AC off also calls
							// DeleteACLine.
							if (m.ACStatusL.SelectedIndex == 1)
							{
								m.ACStatusL.SelectedIndex = 0;
								m.useAC = true;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = true;
							}
							else
							{
								m.ACStatusL.SelectedIndex = 1;
								m.useAC = false;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = false;
								m.thisW.DeleteACLine();
							}
							break;
						case MainWindow.DrawType.Polygon:
							if (m.ACStatusP.SelectedIndex == 1)
							{
								m.ACStatusP.SelectedIndex = 0;
								m.useAC = true;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = true;
							}
							else
							{
								m.ACStatusP.SelectedIndex = 1;
								m.useAC = false;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = false;
								m.thisW.DeleteACLine();
							}
							break;
						case MainWindow.DrawType.Text:
							if (m.ACStatusT.SelectedIndex == 1)
							{
								m.ACStatusT.SelectedIndex = 0;
								m.useAC = true;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = true;
							}
							else
							{
								m.ACStatusT.SelectedIndex = 1;
								m.useAC = false;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = false;
								m.thisW.DeleteACLine();
							}
							break;
						case MainWindow.DrawType.Light:
							if (m.ACStatusLi.SelectedIndex == 1)
							{
								m.ACStatusLi.SelectedIndex = 0;
								m.useAC = true;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = true;
							}
							else
							{
								m.ACStatusLi.SelectedIndex = 1;
								m.useAC = false;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = false;
								m.thisW.DeleteACLine();
							}
							break;
						case MainWindow.DrawType.Extrude:
							if (m.ACStatusEx.SelectedIndex == 1)
							{
								m.ACStatusEx.SelectedIndex = 0;
								m.useAC = true;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = true;
							}
							else
							{
								m.ACStatusEx.SelectedIndex = 1;
								m.useAC = false;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = false;
								m.thisW.DeleteACLine();
							}
							break;
						case MainWindow.DrawType.Plane:
							if (m.ACStatusPl.SelectedIndex == 1)
							{
								m.ACStatusPl.SelectedIndex = 0;
								m.useAC = true;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = true;
							}
							else
							{
								m.ACStatusPl.SelectedIndex = 1;
								m.useAC = false;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = false;
								m.thisW.DeleteACLine();
							}
							break;
						case MainWindow.DrawType.Sphere:
							if (m.ACStatusSp.SelectedIndex == 1)
							{
								m.ACStatusSp.SelectedIndex = 0;
								m.useAC = true;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = true;
							}
							else
							{
								m.ACStatusSp.SelectedIndex = 1;
								m.useAC = false;
								m.thisW.ACActive = m.useAC;
								m.thisW.useAC = false;
								m.thisW.DeleteACLine();
							}
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Sets thisType to ControlsOnly whatever tabs already exist; the next title-bar drag
		/// recomputes Multiple from the tab fields.
		/// </summary>
		public void Insert_ControlsOptions()
		{
			thisType = MenuType.ControlsOnly;

			thisItem3 = new TabItem();
			Label thisTab = new Label();
			thisTab.Content = "Controls";
			thisTab.HorizontalAlignment = HorizontalAlignment.Stretch;
			thisTab.VerticalAlignment = VerticalAlignment.Stretch;
			// The header press starts the drag-out logic in thislbl_MouseDown and
			// Window_Main_MouseMove.
			thisTab.MouseDown += thislbl_MouseDown;
			thisTab.Margin = new Thickness(0, -8, 0, 0);
			thisItem3.Header = thisTab;

			Grid thisG = new Grid();
			thisG.HorizontalAlignment = HorizontalAlignment.Stretch;
			thisG.VerticalAlignment = VerticalAlignment.Top;

			// Row 0 is a fixed 30-pixel title bar and row 1 takes the rest for the tree panel.
			RowDefinition r1 = new RowDefinition();
			RowDefinition r2 = new RowDefinition();
			r1.Height = new GridLength(30, GridUnitType.Pixel);
			thisG.RowDefinitions.Add(r1);
			thisG.RowDefinitions.Add(r2);
			thisG.ShowGridLines = false;

			Grid thisSubTitle = GenerateSubTitle("Navigation Controls", "ControlOptions");
			thisG.Children.Add(thisSubTitle);

			Grid.SetRow(thisSubTitle, 0);
			// A WPF element can have only one parent, so the RightMenuTree must not be a child of
			// another panel here; the close and Remove methods clear this grid to release it.
			Grid.SetRow(thisTv3.Parent as RightMenuTree, 1);
			thisG.Children.Add(thisTv3.Parent as RightMenuTree);

			thisItem3.Content = thisG;
			thisTabControl.Items.Add(thisItem3);
		}

		/// <summary>
		/// Same layout as Insert_ControlsOptions, except the tab is added to the tab control before
		/// its content is filled in.
		/// </summary>
		public void Insert_FormatOptions()
		{
			thisType = MenuType.FormatOnly;

			thisItem2 = new TabItem();
			Label thisTab = new Label();
			thisTab.Content = "Format";
			thisTab.HorizontalAlignment = HorizontalAlignment.Stretch;
			thisTab.VerticalAlignment = VerticalAlignment.Stretch;
			thisTab.MouseDown += thislbl_MouseDown;
			thisTab.Margin = new Thickness(0, -8, 0, 0);
			thisItem2.Header = thisTab;

			Grid thisG = new Grid();
			thisG.HorizontalAlignment = HorizontalAlignment.Stretch;
			thisG.VerticalAlignment = VerticalAlignment.Top;

			RowDefinition r1 = new RowDefinition();
			RowDefinition r2 = new RowDefinition();

			r1.Height = new GridLength(30, GridUnitType.Pixel);
			thisG.RowDefinitions.Add(r1);
			thisG.RowDefinitions.Add(r2);

			thisG.ShowGridLines = false;
			thisTabControl.Items.Add(thisItem2);

			Grid thisSubTitle = GenerateSubTitle("Format And Export Settings", "FormatOptions");
			thisG.Children.Add(thisSubTitle);

			Grid.SetRow(thisSubTitle, 0);
			Grid.SetRow(thisTv2.Parent as RightMenuTree, 1);
			thisG.Children.Add(thisTv2.Parent as RightMenuTree);

			thisItem2.Content = thisG;
		}

		/// <summary>
		/// Same layout as Insert_ControlsOptions; thisType is overwritten with DrawingOptionsOnly.
		/// </summary>
		public void Insert_DrawingOptions()
		{
			thisType = MenuType.DrawingOptionsOnly;

			thisItem = new TabItem();
			Label thisTab = new Label();
			thisTab.Content = "Drawing Options";
			thisTab.HorizontalAlignment = HorizontalAlignment.Stretch;
			thisTab.VerticalAlignment = VerticalAlignment.Stretch;
			thisTab.MouseDown += thislbl_MouseDown;
			thisTab.Margin = new Thickness(0, -8, 0, 0);
			thisItem.Header = thisTab;
			thisItem.HorizontalAlignment = HorizontalAlignment.Stretch;

			Grid thisG = new Grid();
			thisG.HorizontalAlignment = HorizontalAlignment.Stretch;
			thisG.VerticalAlignment = VerticalAlignment.Top;

			RowDefinition r1 = new RowDefinition();
			RowDefinition r2 = new RowDefinition();

			r1.Height = new GridLength(30, GridUnitType.Pixel);
			thisG.RowDefinitions.Add(r1);
			thisG.RowDefinitions.Add(r2);
			thisG.ShowGridLines = false;

			Grid thisSubTitle = GenerateSubTitle("Drawing Configuration", "DrawingOptions");
			thisG.Children.Add(thisSubTitle);

			Grid.SetRow(thisSubTitle, 0);
			Grid.SetRow(thisTv1.Parent as RightMenuTree, 1);
			thisG.Children.Add(thisTv1.Parent as RightMenuTree);

			thisItem.Content = thisG;
			thisTabControl.Items.Add(thisItem);
		}

		/// <summary>
		/// Builds the title bar: the label sits in the star column and a 15-pixel close button in
		/// the 20-pixel column; the tag string must be one that thisC_Click compares against.
		/// </summary>
		public Grid GenerateSubTitle(string thisSubTitle, string TagOptions)
		{
			Grid thisSub = new Grid();
			thisSub.HorizontalAlignment = HorizontalAlignment.Stretch;
			thisSub.VerticalAlignment = VerticalAlignment.Top;
			thisSub.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#5A8EBB");
			ColumnDefinition c1 = new ColumnDefinition();
			ColumnDefinition c2 = new ColumnDefinition();
			c2.Width = new GridLength(20, GridUnitType.Pixel);
			thisSub.ColumnDefinitions.Add(c1);
			thisSub.ColumnDefinitions.Add(c2);
			thisSub.ShowGridLines = false;


			// Yields null when CloseTab has no "CrossButton" entry, in which case the button gets
			// no style.
			Style thisStyle = CloseTab["CrossButton"] as Style;

			CrossButton thisC = new CrossButton();
			thisC.Style = thisStyle;
			thisC.Width = 15;
			thisC.Height = 15;
			thisC.IsEnabled = true;
			thisC.Click += thisC_Click;
			thisC.Tag = TagOptions;
			thisSub.Children.Add(thisC);

			Label thisL = new Label();
			thisL.Content = thisSubTitle;
			thisSub.Children.Add(thisL);
			Grid.SetColumn(thisL, 0);
			Grid.SetColumn(thisC, 1);

			return thisSub;
		}

		/// <summary>
		/// Removes the tab named by the button's tag, clears its grid so the shared tree panel is
		/// released, unchecks the owner's menu item, then rebuilds thisType from the remaining
		/// tabs; the window closes when none are left.
		/// </summary>
		private void thisC_Click(object sender, RoutedEventArgs e)
		{
			string thisSelectedOption = (sender as CrossButton).Tag.ToString();
			MainWindow m = (MainWindow)Owner;

			if (thisSelectedOption == "FormatOptions")
			{
				thisTabControl.Items.Remove(thisItem2);
				Grid g = (Grid) thisItem2.Content;
				g.Children.Clear();
				thisItem2 = null;
				thisTabControl.SelectedIndex = 0;
				m.menu_format.IsChecked = false;

				// The last true test wins, so for example closing Format with both other tabs
				// present ends at Multiple; if no tab remains thisType is left unchanged.
				if (thisItem != null) thisType = MenuType.DrawingOptionsOnly;
				if (thisItem3 != null) thisType = MenuType.ControlsOnly;
				if (thisItem != null && thisItem3 != null) thisType = MenuType.Multiple;
			}

			if (thisSelectedOption == "DrawingOptions")
			{
				thisTabControl.Items.Remove(thisItem);
				Grid g = (Grid)thisItem.Content;
				g.Children.Clear();
				thisItem = null;
				thisTabControl.SelectedIndex = 0;
				m.menu_drawing_options.IsChecked = false;

				if (thisItem2 != null) thisType = MenuType.FormatOnly;
				if (thisItem3 != null) thisType = MenuType.ControlsOnly;
				if (thisItem2 != null && thisItem3 != null) thisType = MenuType.Multiple;
			}

			if (thisSelectedOption == "ControlOptions")
			{
				thisTabControl.Items.Remove(thisItem3);
				Grid g = (Grid)thisItem3.Content;
				g.Children.Clear();
				thisItem3 = null;
				thisTabControl.SelectedIndex = 0;
				m.menu_controls.IsChecked = false;

				if (thisItem2 != null) thisType = MenuType.FormatOnly;
				if (thisItem != null) thisType = MenuType.DrawingOptionsOnly;
				if (thisItem2 != null && thisItem != null) thisType = MenuType.Multiple;
			}

			if (thisItem == null && thisItem2 == null && thisItem3 == null) Close();
		}

		/// <summary>
		/// In Multiple mode a header press prepares a preview window and captures the mouse to this
		/// window, so moves and the release keep arriving after the pointer leaves it; in other
		/// modes it only sets IsMouseDown.
		/// </summary>
		private void thislbl_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if(thisType == MenuType.Multiple)
			{
				if (thisP == null)
				{
					thisP = new PreviewWindow();
				}
				Label thisL = (Label) sender;
				CurrentMouseDownTarget = thisL;
				System.Windows.Input.Mouse.Capture(this);
			}
			IsMouseDown = true;
		}

		/// <summary>
		/// Unlike the close button, this neither unchecks the owner's menu item nor closes the
		/// window, and it sets thisType to FormatOnly whatever tabs remain.
		/// </summary>
		public void RemoveDrawingOptions()
		{
			if (thisItem != null)
			{
				Grid g = (Grid)thisItem.Content;
				g.Children.Clear();
				thisTabControl.Items.Remove(thisItem);
				thisItem = null;
				thisTabControl.SelectedIndex = 0;
				thisType = MenuType.FormatOnly;
			}
		}

		/// <summary>
		/// Does nothing when the format tab is absent; otherwise sets thisType to
		/// DrawingOptionsOnly whatever tabs remain.
		/// </summary>
		public void RemoveFormatOptions()
		{
			if (thisItem2 != null)
			{
				Grid g = (Grid)thisItem2.Content;
				g.Children.Clear();
				thisTabControl.Items.Remove(thisItem2);
				thisItem2 = null;
				thisTabControl.SelectedIndex = 0;
				thisType = MenuType.DrawingOptionsOnly;
			}
		}

		/// <summary>
		/// Does nothing when the controls tab is absent; otherwise sets thisType to
		/// DrawingOptionsOnly whatever tabs remain.
		/// </summary>
		public void RemoveControlsOptions()
		{
			if (thisItem3 != null)
			{
				Grid g = (Grid)thisItem3.Content;
				g.Children.Clear();
				thisTabControl.Items.Remove(thisItem3);
				thisItem3 = null;
				thisTabControl.SelectedIndex = 0;
				thisType = MenuType.DrawingOptionsOnly;
			}
		}

		public void Resize(double x, double y)
		{
			Width = x;
			Height = y;
		}

		private void opt_close_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Runs from the dispatcher after each mouse move message and acts only while a header is
		/// held and a preview window exists. Inside the window's bounds the preview covers the
		/// window; once the cursor leaves, the drag ends and the pressed panel is handed to the
		/// owner. Any exception is discarded.
		/// </summary>
		private void Window_Main_MouseMove()
		{
			try
			{
				if (IsMouseDown)
				{
					if (thisP != null)
					{
						int x = System.Windows.Forms.Control.MousePosition.X;
						int y = System.Windows.Forms.Control.MousePosition.Y;
						double left = this.Left;
						double top = this.Top;
						// Compares the cursor's screen position with the window's Left, Top,
						// ActualWidth and ActualHeight, using strict bounds.
						if (x > left && x < left + this.ActualWidth && y > top && y < top + this.ActualHeight)
						{
							thisP.Left = Left;
							thisP.Top = Top;
							thisP.Resize(this.Width, this.Height);
							thisP.Focus();
							// Show is called only on the first move; later moves just reposition
							// and resize the preview.
							if(!thisP.IsLoaded) thisP.Show();
						}
						else
						{
							// Releases capture and closes the preview before the owner takes over
							// the drag.
							Window_Main_MouseUp();
							Label thisL = (Label)CurrentMouseDownTarget;

							MainWindow m = (MainWindow)Owner;
							x = System.Windows.Forms.Control.MousePosition.X;
							if (thisL.Content.ToString() == "Format")
							{
								m.thisInfo2.MenuWindowWidth = (int)this.ActualWidth;
								m.thisInfo2.MenuWindowHeight = (int)this.ActualHeight;
								// The x terms cancel, leaving half the window width; (int)Width is
								// cast before dividing, so a width of 301 gives 150 and the window
								// ends up centred on the cursor.
								m.thisInfo2.MenuWindowOffset = x + (int)Width/2 - x;
								m.setMouseDown(MenuType.FormatOnly,true);
								m._3DVectorDrawer_Main_MouseDown();
							}
							else if (thisL.Content.ToString() == "Controls")
							{
								m.thisInfo3.MenuWindowWidth = (int)this.ActualWidth;
								m.thisInfo3.MenuWindowHeight = (int)this.ActualHeight;
								m.thisInfo3.MenuWindowOffset = x + (int)Width / 2 - x;
								m.setMouseDown(MenuType.ControlsOnly, true);
								m._3DVectorDrawer_Main_MouseDown();
							}
							else
							{
								m.thisInfo1.MenuWindowWidth = (int)this.ActualWidth;
								m.thisInfo1.MenuWindowHeight = (int)this.ActualHeight;
								m.thisInfo1.MenuWindowOffset = x + (int)Width / 2 - x;
								m.setMouseDown(MenuType.DrawingOptionsOnly,false);
								m._3DVectorDrawer_Main_MouseDown();
							}
							CurrentMouseDownTarget = null;
						}
					}
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Closes and forgets the preview only once it has been shown; a preview that was created
		/// but never shown is kept for the next press.
		/// </summary>
		private void Window_Main_MouseUp()
		{
			try
			{
				if (thisP != null)
				{
					if (thisP.IsLoaded)
					{
						thisP.Close();
						thisP = null;
					}
				}

				if (IsMouseDown)
				{
					System.Windows.Input.Mouse.Capture(null);
				}
			
				IsMouseDown = false;
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// When the single column is wider than 60, each owner grid belonging to a shown tab is set
		/// to the column width minus 95, e.g. 400 gives 305.
		/// </summary>
		private void MenuWindowW_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			MainWindow m = (MainWindow)Owner;
			if (grid_window.ColumnDefinitions[0].ActualWidth - 60 > 0)
			{
				if (m != null)
				{
					// Grids 1 to 3 and 8 to 14 follow the drawing-options tab, grids 4 to 6 follow
					// the format tab and grid 7 follows the controls tab.
					if (m.thisGrid1 != null && thisItem != null) m.thisGrid1.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid2 != null && thisItem != null) m.thisGrid2.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid3 != null && thisItem != null) m.thisGrid3.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid4 != null && thisItem2 != null) m.thisGrid4.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid5 != null && thisItem2 != null) m.thisGrid5.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid6 != null && thisItem2 != null) m.thisGrid6.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid7 != null && thisItem3 != null) m.thisGrid7.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;

					if (m.thisGrid8 != null && thisItem != null) m.thisGrid8.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid9 != null && thisItem != null) m.thisGrid9.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid10 != null && thisItem != null) m.thisGrid10.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid11 != null && thisItem != null) m.thisGrid11.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid12 != null && thisItem != null) m.thisGrid12.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid13 != null && thisItem != null) m.thisGrid13.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
					if (m.thisGrid14 != null && thisItem != null) m.thisGrid14.Width = grid_window.ColumnDefinitions[0].ActualWidth - 95;
				}
			}
		}
	}
}
