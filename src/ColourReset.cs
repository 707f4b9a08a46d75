using System;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace _3dVectorDrawer
{
    public partial class MainWindow
    {
        /// <summary>
        /// Runs on a worker thread after a box has been set to dark orange to confirm a new value:
        /// the orange holds for half a second, then fades back to the normal background on the
        /// box's own thread, and the box's background is then cleared back to its default.
        /// </summary>
        internal static void ColorTransitionBackground(TextBox thisTxt)
        {
            Thread.Sleep(500);
            thisTxt.Dispatcher.BeginInvoke((Action)(() =>
            {
                var flash = new SolidColorBrush(Colors.DarkOrange);
                thisTxt.Background = flash;
                var fade = new ColorAnimation(System.Windows.SystemColors.WindowColor, TimeSpan.FromMilliseconds(500));
                // A newer flash (Enter pressed again meanwhile) keeps its own brush.
                fade.Completed += (sender, e) =>
                {
                    if (thisTxt.Background == flash)
                    {
                        thisTxt.ClearValue(Control.BackgroundProperty);
                    }
                };
                flash.BeginAnimation(SolidColorBrush.ColorProperty, fade);
            }));
        }
    }

    /// <summary>
    /// Holds a coordinate or factor box whose background was set to dark orange; ResetColour is
    /// started on its own thread (MainWindow.AxisInputsAndDrawingModes.cs) and fades the box back.
    /// </summary>
    public class ColourReset
    {
        public TextBox thisTxt;

        public void ResetColour()
        {
            MainWindow.ColorTransitionBackground(thisTxt);
        }
    }

    public class XAxisColourReset : ColourReset { }

    public class YAxisColourReset : ColourReset { }

    public class ZAxisColourReset : ColourReset { }

    public class RadialFactorColourReset : ColourReset { }
}
