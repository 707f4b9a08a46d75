using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Vector_Functions_3D
{
	/// <summary>
	/// Settings of one drawing pass that the Format panel sets.
	/// </summary>
	public class RenderContext
	{
		public System.Windows.Media.Color CurrentCoordinatesColor = Colors.Black;
	}

	/// <summary>
	/// A painter's renderer: projects the scene through the camera and draws it with WPF shapes
	/// on the CanvasDrawer, far faces first. Call it on the UI thread only.
	/// </summary>
	public class Renderer
	{
		public CanvasDrawer canvas;
		public World3D world;
		public Projector _projector = new Projector();
		public RenderContext _context = new RenderContext();

		// In a drawing mode the mouse moves the drawing pointer; otherwise hand-overs are dropped.
		public bool MouseAsControl;
		public bool ShowACStartPoint;
		public bool ShowLinesPolygonsCoordinates;

		// Drawing-pointer hand-over: MainWindow or MenuWindow sets the mouse position (canvas
		// pixels) and the depth step, then raises ChangeDrawingPointer; render() takes them.
		public bool ChangeDrawingPointer;
		public double mousePosX, mousePosY;
		public double currZ;

		// The size of the picture in pixels (setSize).
		internal double _width, _height;

		private static readonly System.Windows.Media.Color Highlight = Colors.DarkOrange;

		public Renderer(CanvasDrawer canvas, World3D world)
		{
			this.canvas = canvas;
			this.world = world;
		}

		public void setSize(double width, double height)
		{
			_width = width;
			_height = height;
		}

		/// <summary>The wheel: +1 zooms in one step, -1 out, by narrowing or widening the camera's view.</summary>
		public void doZoom(double direction)
		{
			world.camera.fov = ViewMath.zoomFov(world.camera.fov, direction);
			world.camera.updateProjectionMatrix();
		}

		/// <summary>
		/// Takes a pending pointer reset or mouse hand-over, then paints the scene: the items far
		/// to near, the overlay texts and coordinates, the snapping start point and the canvas's
		/// overlays.
		/// </summary>
		public void render(Scene scene, Camera camera)
		{
			_projector.updateViewProjectionMatrix(camera);
			Controls3D controls = canvas._3DController;
			if (controls != null && controls.ResetPointerPos) controls.resetPointer();
			if (ChangeDrawingPointer)
			{
				if (MouseAsControl && controls != null) controls.followMouse(mousePosX, mousePosY, currZ);
				currZ = 0;
				ChangeDrawingPointer = false;
			}

			RenderList list = new RenderList();
			list.build(scene, camera, _projector, _width, _height, ShowLinesPolygonsCoordinates, world.Axis_master.position, world.height_curr);
			canvas.Children.Clear();
			foreach (RenderItem item in list.items) draw(item);
			foreach (RenderItem item in list.overlays) draw(item);
			if (ShowACStartPoint && world.ACStartPoint != null) drawMarker(camera, world.ACStartPoint);
			double depth = ViewMath.viewDepth(camera, camera.target);
			canvas.drawOverlays(list, depth > 0 ? ViewMath.pixelsPerUnit(camera, _height, depth) : 0, _height);
		}

		private static Brush brush(Color color, double alpha)
		{
			SolidColorBrush b = new SolidColorBrush(System.Windows.Media.Color.FromArgb(
				(byte)Math.Round(Math.Max(0, Math.Min(1, alpha)) * 255), (byte)color.R(), (byte)color.G(), (byte)color.B()));
			b.Freeze();
			return b;
		}

		/// <summary>The opacity an item is drawn with; items an editor set not displayed are faint.</summary>
		private static double alphaOf(Material m)
		{
			return m.opacity * m.color.a * (m.isDisplayed ? 1 : 0.25);
		}

		private static PointCollection points(RenderItem item)
		{
			PointCollection pc = new PointCollection(item.x.Length);
			for (int i = 0; i < item.x.Length; i++) pc.Add(new Point(item.x[i], item.y[i]));
			return pc;
		}

		private void draw(RenderItem item)
		{
			Material m = item.material;
			switch (item.kind)
			{
				case RenderItem.Kind.Segment:
					double width = m is LineBasicMaterial ? ((LineBasicMaterial)m).linewidth : 1;
					if (m.isSelected) canvas.Children.Add(segment(item, new SolidColorBrush(Highlight), width + 4));
					canvas.Children.Add(segment(item, brush(m.color, alphaOf(m)), width));
					break;
				case RenderItem.Kind.Face:
					drawFace(item);
					break;
				case RenderItem.Kind.Text:
					TextBlock text = label(item, ((MeshBasicMaterial)m).textSize > 0 ? ((MeshBasicMaterial)m).textSize : 11, brush(m.color, alphaOf(m)));
					if (m.isSelected) text.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, Highlight.R, Highlight.G, Highlight.B));
					canvas.Children.Add(text);
					break;
				case RenderItem.Kind.Label:
					SolidColorBrush coordinates = new SolidColorBrush(_context.CurrentCoordinatesColor);
					coordinates.Freeze();
					canvas.Children.Add(label(item, 10, coordinates));
					break;
			}
		}

		private static System.Windows.Shapes.Line segment(RenderItem item, Brush stroke, double thickness)
		{
			return new System.Windows.Shapes.Line
			{
				X1 = item.x[0], Y1 = item.y[0], X2 = item.x[1], Y2 = item.y[1],
				Stroke = stroke, StrokeThickness = thickness,
				StrokeStartLineCap = PenLineCap.Round, StrokeEndLineCap = PenLineCap.Round
			};
		}

		private static TextBlock label(RenderItem item, double size, Brush foreground)
		{
			TextBlock t = new TextBlock { Text = item.text, FontSize = size, Foreground = foreground };
			Canvas.SetLeft(t, item.x[0]);
			Canvas.SetTop(t, item.y[0] - size);
			return t;
		}

		/// <summary>
		/// A face: outlined in wireframe, else filled with its colour, or with its texture image
		/// mapped through the corners' UVs (a fan of triangles, each with its own image map).
		/// A selected face gets a highlighted outline.
		/// </summary>
		private void drawFace(RenderItem item)
		{
			Material m = item.material;
			double alpha = alphaOf(m);
			if (m.wireframe)
				canvas.Children.Add(new Polygon { Points = points(item), Stroke = brush(m.color, alpha), StrokeThickness = 1 });
			else if (item.uvs != null && m.map.image != null)
			{
				for (int i = 1; i + 1 < item.x.Length; i++)
				{
					int[] k = { 0, i, i + 1 };
					double[] sx = new double[3], sy = new double[3], tx = new double[3], ty = new double[3];
					for (int j = 0; j < 3; j++)
					{
						sx[j] = item.x[k[j]];
						sy[j] = item.y[k[j]];
						tx[j] = item.uvs[k[j]].u;
						ty[j] = 1 - item.uvs[k[j]].v;
					}
					double[] map = ViewMath.triangleMap(sx, sy, tx, ty);
					if (map == null) continue;
					ImageBrush image = new ImageBrush(m.map.image)
					{
						ViewportUnits = BrushMappingMode.Absolute,
						Viewport = new Rect(0, 0, 1, 1),
						Stretch = Stretch.Fill,
						Opacity = alpha,
						Transform = new MatrixTransform(map[0], map[1], map[2], map[3], map[4], map[5])
					};
					canvas.Children.Add(new Polygon
					{
						Points = new PointCollection { new Point(sx[0], sy[0]), new Point(sx[1], sy[1]), new Point(sx[2], sy[2]) },
						Fill = image
					});
				}
			}
			else
			{
				Brush fill = brush(m.color, alpha);
				// An opaque face is also stroked in its colour, which closes the hairline gaps
				// between neighbouring faces.
				canvas.Children.Add(new Polygon { Points = points(item), Fill = fill, Stroke = alpha >= 1 ? fill : null, StrokeThickness = 0.5 });
			}
			if (m.isSelected)
				canvas.Children.Add(new Polygon { Points = points(item), Stroke = new SolidColorBrush(Highlight), StrokeThickness = 2 });
		}

		/// <summary>The snapping start point: a ring in the highlight colour.</summary>
		private void drawMarker(Camera camera, Vector3 point)
		{
			double[] p = ViewMath.toPixel(camera, point, _width, _height);
			if (p == null) return;
			Ellipse ring = new Ellipse { Width = 10, Height = 10, Stroke = new SolidColorBrush(Highlight), StrokeThickness = 2 };
			Canvas.SetLeft(ring, p[0] - 5);
			Canvas.SetTop(ring, p[1] - 5);
			canvas.Children.Add(ring);
		}
	}
}
