/*
 * Modal dialog that gathers the settings for a new canvas: width, height, a full-screen flag, and
 * background and axis colors. The Update handler checks the width and height text boxes as
 * integers. When both parse, it copies all values into the public properties, sets DialogResult to
 * true and closes. Otherwise it shows a message and stays open. Close sets DialogResult to false,
 * so a caller should read the properties only after ShowDialog returns true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for NewWindow.xaml
    /// </summary>
    public partial class NewWindow : Window
    {
        public int CanvasWidth
        {
            get
            {
                return m_CanvasWidth;
            }
            set
            {
                m_CanvasWidth = value;
            }
        }
        public int CanvasHeight
        {
            get
            {
                return m_CanvasHeight;
            }
            set
            {
                m_CanvasHeight = value;
            }
        }
        /// <summary>
        /// Holds 1 or 0 rather than a bool, set from the checkbox each time Update succeeds.
        /// </summary>
        public int CanvasFullScreen
        {
            get
            {
                return m_CanvasFullScreen;
            }
            set
            {
                m_CanvasFullScreen = value;
            }
        }
        public System.Windows.Media.Color CanvasBackgroundColor
        {
            get
            {
                return m_CanvasBackgroundColor;
            }
            set
            {
                m_CanvasBackgroundColor = value;
            }
        }
        public System.Windows.Media.Color CanvasAxisColor
        {
            get
            {
                return m_CanvasAxisColor;
            }
            set
            {
                m_CanvasAxisColor = value;
            }
        }

        /// <summary>
        ///     Desc: Canvas Width
        /// </summary>
        private int m_CanvasWidth = 0;

        /// <summary>
        ///     Desc: Canvas Height
        /// </summary>
        private int m_CanvasHeight = 0;

        /// <summary>
        ///     Desc: Background Color of Image.
        /// </summary>
        private System.Windows.Media.Color m_CanvasBackgroundColor = new System.Windows.Media.Color();

        /// <summary>
        ///     Desc:   Axis Color for Plane.
        /// </summary>
        private System.Windows.Media.Color m_CanvasAxisColor = new System.Windows.Media.Color();

        /// <summary>
        ///     Desc: Sets whether the canvas is full screen.
        /// </summary>
        private int m_CanvasFullScreen = 0;

        /// <summary>
        /// Desc: This is the Initial Contstructor for the canvas size selection window. Will serve as a way to determine how the canvas is to be sized and what colors it is to use.
        /// </summary>
        public NewWindow()
        {
            // Must run before the lines below, because they use the controls that this call
            // creates.
            InitializeComponent();
            // Pre-fills a 464 by 380 canvas size.
            btn_canvas_width.Text = "464";
            btn_canvas_height.Text = "380";
            this.ClrPcker_Axis.selectBlackColor();
            ClrPcker_Background.selectWhiteColor();
        }

        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            // The properties keep whatever they last held: 0 sizes and all-zero colors if Update
            // never succeeded.
            this.DialogResult = false;
            this.Close();
        }

        private void btn_update_Click(object sender, RoutedEventArgs e)
        {
            int canvWidth = 0;
            int canvHeight = 0;

            // Width is checked before height, so two bad boxes report only the width. Any integer
            // passes, including 0 and negatives.
            if (int.TryParse(btn_canvas_width.Text, out canvWidth))
            {
                if (int.TryParse(btn_canvas_height.Text, out canvHeight))
                {
                    if (chk_full_screen.IsChecked.Value)
                    {
                        this.CanvasFullScreen = 1;
                    }
                    else
                    {
                        this.CanvasFullScreen = 0;
                    }

                    this.CanvasWidth = canvWidth;
                    this.CanvasHeight = canvHeight;
                    // The colors are read from the pickers at the moment of the click.
                    this.CanvasBackgroundColor = this.ClrPcker_Background.SelectedColorPropertyValue;
                    this.CanvasAxisColor = this.ClrPcker_Axis.SelectedColorPropertyValue;
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    MessageBox.Show("The value entered for canvas height is incorrect.");
                }
            }
            else
            {
                MessageBox.Show("The value entered for canvas width is incorrect.");
            }
        }

        /// <summary>
        /// Only enables or disables the size boxes and leaves their text as it is, so Update still
        /// parses and stores both sizes when full screen is checked.
        /// </summary>
        private void chk_full_screen_Click(object sender, RoutedEventArgs e)
        {
            CheckBox sender_t = (CheckBox)sender;
            if (sender_t.IsChecked.Value)
            {
                btn_canvas_width.IsEnabled = false;
                btn_canvas_height.IsEnabled = false;
            }
            else
            {
                btn_canvas_width.IsEnabled = true;
                btn_canvas_height.IsEnabled = true;
            }
        }
    }
}
