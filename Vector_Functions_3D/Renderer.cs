using System;

namespace Vector_Functions_3D
{
	/// <summary>
	/// Settings of one drawing pass that the Format panel sets.
	/// </summary>
	public class RenderContext
	{
		public System.Windows.Media.Color CurrentCoordinatesColor;
	}

	/// <summary>
	/// A painter's renderer: projects the scene through the camera and draws it with WPF shapes
	/// on the CanvasDrawer, far faces first.
	/// </summary>
	public class Renderer
	{
		public CanvasDrawer canvas;
		public World3D world;
		public Projector _projector = new Projector();
		public RenderContext _context = new RenderContext();

		public bool MouseAsControl;
		public bool ShowACStartPoint;
		public bool ShowLinesPolygonsCoordinates;

		// Drawing-pointer hand-over: MainWindow or MenuWindow sets the mouse position (canvas
		// pixels) and the depth step, then raises ChangeDrawingPointer; render() takes them.
		public bool ChangeDrawingPointer;
		public double mousePosX, mousePosY;
		public double currZ;

		public Renderer(CanvasDrawer canvas, World3D world)
		{
			this.canvas = canvas;
			this.world = world;
		}

		public void render(Scene scene, Camera camera) { throw new NotImplementedException(); }
		public void setSize(double width, double height) { throw new NotImplementedException(); }
		public void doZoom(double direction) { throw new NotImplementedException(); }
	}
}
