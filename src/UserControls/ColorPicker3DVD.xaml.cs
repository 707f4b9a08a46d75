/*
 * A color-picker user control that wraps an inner picker, xColorPicker, and mirrors its choice
 * into the SelectedColorPropertyValue dependency property. That copy happens when the inner picker
 * reports a color change and again when the left mouse button is released over it. Preset methods
 * write fixed colors only to the dependency property. The read methods take their values from
 * xColorPicker.SelectedColor instead, either as a digit string, as 0 to 1 fractions, or as an
 * opaque Color.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _3dVectorDrawer.UserControls
{
    /// <summary>
    /// Interaction logic for ColorPicker3DVD.xaml
    /// </summary>
    public partial class ColorPicker3DVD : UserControl
    {
        private string m_contName = "";
        public string ContName
        {
            get
            {
                return m_contName;
            }
            set
            {
                m_contName = value;
            }
        }

        /// <summary>
        /// The registered name matches the CLR wrapper below, which lets XAML bindings find it. The
        /// default is the all-zero Color: transparent, with every channel 0.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColorPropertyValue",
                typeof(Color),
                typeof(ColorPicker3DVD),
                new UIPropertyMetadata(default(Color)));

        public Color SelectedColorPropertyValue
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public ColorPicker3DVD()
        {
            InitializeComponent();

            // Bindings declared on the inner picker in XAML then resolve against this control's
            // own properties.
            this.xColorPicker.DataContext = this;
        }

        /// <summary>
        /// Concatenates the decimal values of red, green and blue with no separator and leaves out
        /// alpha. For example, R=0, G=12, B=255 gives "012255".
        /// </summary>
        public String getColor()
        {
            return xColorPicker.SelectedColor.R.ToString()
                + xColorPicker.SelectedColor.G.ToString()
                + xColorPicker.SelectedColor.B.ToString();
        }
        /// <summary>
        /// Scales each channel from 0 to 255 into the range 0 to 1, in the order R, G, B, A. For
        /// example, 255 becomes 1.0 and 128 becomes about 0.502.
        /// </summary>
        public Double[] getColorRGB()
        {
            return new Double[] {
             xColorPicker.SelectedColor.R / 255d,
            xColorPicker.SelectedColor.G / 255d,
            xColorPicker.SelectedColor.B / 255d,
            xColorPicker.SelectedColor.A / 255d };
        }

        private void ClrPcker_Background_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            this.SelectedColorPropertyValue = xColorPicker.SelectedColor;
        }

        private void ClrPcker_Axis_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {

        }

        public void selectBlueColor()
        {
            // The presets set only the dependency property and do not read the inner picker.
            this.SelectedColorPropertyValue = Color.FromRgb(0, 0, 255);
        }

        public void selectBlackColor()
        {
            this.SelectedColorPropertyValue = Color.FromRgb(0, 0, 0);
        }
        public void selectYellowColor()
        {
            this.SelectedColorPropertyValue = Color.FromRgb(255, 255, 0);
        }
        public void selectWhiteColor()
        {
            this.SelectedColorPropertyValue = Color.FromRgb(255, 255, 255);
        }
        public void selectGreenColor()
        {
            this.SelectedColorPropertyValue = Color.FromRgb(104, 155, 58);
        }
        public void selectSeaWaterColor()
        {
            this.SelectedColorPropertyValue = Color.FromRgb(23, 183, 166);
        }
        public void selectGrayColor()
        {
            this.SelectedColorPropertyValue = Color.FromRgb(52, 73, 94);
        }
        /// <summary>
        /// Passes the fractional channels through a Vector_Functions_3D.Color and converts its R(),
        /// G() and B() results back to bytes. Alpha is always 255, so the result is opaque whatever
        /// c.a holds.
        /// </summary>
        public System.Windows.Media.Color getWindowsMediaColor()
        {
            double[] colors = this.getColorRGB();
            Vector_Functions_3D.Color c = new Vector_Functions_3D.Color();
            c.r = colors[0];
            c.g = colors[1];
            c.b = colors[2];
            c.a = colors[3];
            return System.Windows.Media.Color.FromArgb((byte)255, (byte)c.R(), (byte)c.G(), (byte)c.B());
        }
        private void xColorPicker_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {

        }
        private void xColorPicker_LostFocus(object sender, RoutedEventArgs e)
        {
        }       
        private void xColorPicker_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void xColorPicker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void xColorPicker_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void xColorPicker_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {

        }

        private void xColorPicker_GotMouseCapture(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Copies the picker's color into the property again whenever the left button is released
        /// over it.
        /// </summary>
        private void xColorPicker_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.SelectedColorPropertyValue = xColorPicker.SelectedColor;
        }

    }
}
