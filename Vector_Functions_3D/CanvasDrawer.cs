using System.Windows.Controls;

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
	}
}
