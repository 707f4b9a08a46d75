// Stand-in for Xceed.Wpf.Toolkit.ColorPicker of the Extended WPF Toolkit, which no package registry here serves.
// It holds only what UserControls/ColorPicker3DVD uses: SelectedColor and SelectedColorChanged. It is a button
// that shows a swatch of SelectedColor; clicking it opens the Windows colour dialog, and the colour chosen there
// becomes SelectedColor and raises SelectedColorChanged. A colour set from code or through a binding only changes
// the swatch.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
	public class ColorPicker : Button
	{
		public static readonly DependencyProperty SelectedColorProperty =
			DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
				new FrameworkPropertyMetadata(default(Color), OnSelectedColorPropertyChanged));

		public static readonly RoutedEvent SelectedColorChangedEvent =
			EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
				typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

		readonly Rectangle swatch;

		public ColorPicker()
		{
			swatch = new Rectangle();
			swatch.Height = 14;
			swatch.MinWidth = 40;
			swatch.Stroke = Brushes.Gray;
			swatch.Fill = new SolidColorBrush(SelectedColor);
			Content = swatch;
			HorizontalContentAlignment = HorizontalAlignment.Stretch;
		}

		public Color SelectedColor
		{
			get { return (Color)GetValue(SelectedColorProperty); }
			set { SetValue(SelectedColorProperty, value); }
		}

		public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
		{
			add { AddHandler(SelectedColorChangedEvent, value); }
			remove { RemoveHandler(SelectedColorChangedEvent, value); }
		}

		static void OnSelectedColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ColorPicker picker = (ColorPicker)d;
			picker.swatch.Fill = new SolidColorBrush((Color)e.NewValue);
		}

		// The dialog has no alpha, so a picked colour is opaque. SetCurrentValue keeps a binding on SelectedColor.
		protected override void OnClick()
		{
			base.OnClick();
			using (System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog())
			{
				dialog.FullOpen = true;
				dialog.Color = System.Drawing.Color.FromArgb(SelectedColor.R, SelectedColor.G, SelectedColor.B);
				Color oldColor = SelectedColor;
				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					SetCurrentValue(SelectedColorProperty, Color.FromRgb(dialog.Color.R, dialog.Color.G, dialog.Color.B));
					if (SelectedColor != oldColor)
						RaiseEvent(new RoutedPropertyChangedEventArgs<Color>(oldColor, SelectedColor, SelectedColorChangedEvent));
				}
			}
		}
	}
}
