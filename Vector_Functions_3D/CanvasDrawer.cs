using System.Windows.Controls;
using System.Windows.Media;

namespace Vector_Functions_3D
{
	/// <summary>
	/// The drawing surface: the renderer paints the scene on it, and it shows the overlays
	/// (units of measurement, face, line and light counts).
	/// </summary>
	public class CanvasDrawer : Canvas
	{
		public Controls3D _3DController;

		public bool ShowUnitsOfMeasurement;
		public string CurrentMeasureUnit;
		public int CurrentMeasureUnitNumber;
		public System.Windows.Media.Color CurrentMeasureColor;
		public bool ShowFaceCount;
		public System.Windows.Media.Color CurrentFaceCountColor;
		public bool ShowLineCount;
		public System.Windows.Media.Color CurrentLineCountColor;
		public bool ShowLightCount;
		public System.Windows.Media.Color CurrentLightCountColor;

		/// <summary>
		/// Draws the overlays that are switched on over the painted scene: the counts of faces,
		/// lines and lights at the top left, and the units scale at the bottom left. unitPixels is
		/// the length in pixels of one grid step (a world unit) where the camera looks; height is
		/// the picture's height.
		/// </summary>
		public void drawOverlays(RenderList list, double unitPixels, double height)
		{
			double top = 4;
			if (ShowFaceCount) top = text("Faces: " + list.faceCount, CurrentFaceCountColor, 6, top);
			if (ShowLineCount) top = text("Lines: " + list.lineCount, CurrentLineCountColor, 6, top);
			if (ShowLightCount) text("Lights: " + list.lightCount, CurrentLightCountColor, 6, top);
			if (ShowUnitsOfMeasurement && unitPixels > 0) drawScale(unitPixels, height);
		}

		/// <summary>Writes text with its top left at (left, top); returns the top of the next row.</summary>
		private double text(string content, System.Windows.Media.Color color, double left, double top)
		{
			TextBlock t = new TextBlock { Text = content, FontSize = 11, Foreground = new SolidColorBrush(color) };
			SetLeft(t, left);
			SetTop(t, top);
			Children.Add(t);
			return top + 16;
		}

		/// <summary>
		/// A bar of whole grid steps (at least 60 pixels long), ticked at each step where the ticks
		/// stand apart, and labelled with its length: steps times CurrentMeasureUnitNumber in
		/// CurrentMeasureUnit.
		/// </summary>
		private void drawScale(double unitPixels, double height)
		{
			double steps = ViewMath.scaleSteps(unitPixels, 60);
			double left = 10, y = height - 12, length = steps * unitPixels;
			SolidColorBrush stroke = new SolidColorBrush(CurrentMeasureColor);
			Children.Add(new System.Windows.Shapes.Line { X1 = left, Y1 = y, X2 = left + length, Y2 = y, Stroke = stroke, StrokeThickness = 1 });
			double tick = unitPixels >= 4 ? unitPixels : length;
			for (double x = 0; x <= length + 0.5; x += tick)
				Children.Add(new System.Windows.Shapes.Line { X1 = left + x, Y1 = y - 4, X2 = left + x, Y2 = y, Stroke = stroke, StrokeThickness = 1 });
			text(steps * CurrentMeasureUnitNumber + " " + CurrentMeasureUnit, CurrentMeasureColor, left + length + 6, y - 12);
		}
	}
}
