using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Vector_Functions_3D
{
	/// <summary>
	/// The drawing's world: scene, camera, renderer, centre axis, pointers, the registries of
	/// everything drawn, and the settings that the side panels write.
	/// The camera starts at the world origin looking along +z at the centre axis, which stands
	/// AxisDistance ahead and height_curr below it. Coordinates are shown relative to the axis
	/// with x and z mirrored (ViewMath.worldToShown), so on screen shown x runs right, y up and
	/// z toward the viewer, and the viewer starts at shown (0, height_curr, AxisDistance).
	/// </summary>
	public partial class World3D
	{
		public enum FaceType { SINGLE, DOUBLE, MIRROR }

		// Set by MainWindow before Start3DWorld.
		public CanvasDrawer Container;
		public double scene_width;
		public double scene_height;
		public double scene_aspect;
		public System.Windows.Media.Color m_axis_color;
		public bool useFullSizeWindow;
		public bool ShowAxis = true;
		public TextBox txtXAxis, txtYAxis, txtZAxis;
		public TextBox txtXAxis2, txtYAxis2, txtZAxis2;
		public TextBox txtXAxis3, txtYAxis3, txtZAxis3;
		public TextBox txtXAxis4, txtYAxis4, txtZAxis4;
		public TextBox txtXAxis5, txtYAxis5, txtZAxis5;
		public TextBox txtXAxis6, txtYAxis6, txtZAxis6;
		public TextBox txtXAxis7, txtYAxis7, txtZAxis7;
		public TextBox txtXAxis8, txtYAxis8, txtZAxis8;

		// Built by Start3DWorld.
		public Scene scene;
		public Camera camera;
		public Renderer renderer;
		public Object3D Axis_master;
		public Object3D pointer;
		public Object3D drawing_pointer;
		public double height_curr;
		public bool terminateRenderCalls;
		public double radialFactor = 20.0;

		public List<LineRegistry> LinesRegistry = new List<LineRegistry>();
		public List<PolygonRegistry> PolygonsRegistry = new List<PolygonRegistry>();
		public List<TextRegistry> TextsRegistry = new List<TextRegistry>();
		public List<LightRegistry> LightsRegistry = new List<LightRegistry>();
		public List<TextureRegistry> TextureRegistry = new List<TextureRegistry>();
		public List<Object3DRegistry> ObjectsRegistry = new List<Object3DRegistry>();

		public bool useWireframe;
		public int CurrentGroup;

		// The viewer's eye height above the centre axis, and how far ahead the axis stands.
		private const double EyeHeight = 10, AxisDistance = 50;
		private const double AxisLength = 10, PointerSize = 1, DrawingPointerSize = 1.5;

		// Set by LockRadial: sideways moves go round the centre radialFactor ahead.
		internal bool radialLocked;
		private DispatcherTimer renderTimer;

		/// <summary>
		/// Builds the scene, camera, renderer, centre axis and pointers, and starts the render
		/// loop, which redraws about 30 times a second on the UI thread until terminateRenderCalls
		/// is set or the canvas is taken out of the window.
		/// </summary>
		public void Start3DWorld()
		{
			scene = new Scene();
			scene_aspect = scene_height > 0 ? scene_width / scene_height : 1;
			camera = new Camera(45, scene_aspect, 0.1, 10000);
			height_curr = EyeHeight;

			Axis_master = cross(m_axis_color.R << 16 | m_axis_color.G << 8 | m_axis_color.B, AxisLength);
			Axis_master.position.set(0, -height_curr, AxisDistance);
			Axis_master.visible = ShowAxis;
			camera.target.copy(Axis_master.position);
			pointer = cross(0xFF0000, PointerSize);
			drawing_pointer = cross(0x0000FF, DrawingPointerSize);
			drawing_pointer.position.copy(Axis_master.position);
			drawing_pointer.visible = false;
			scene.add(Axis_master);
			scene.add(pointer);
			scene.add(drawing_pointer);

			renderer = new Renderer(Container, this);
			renderer.setSize(scene_width, scene_height);
			// Background priority lets input go first when a frame is slow.
			renderTimer = new DispatcherTimer(DispatcherPriority.Background);
			renderTimer.Interval = TimeSpan.FromMilliseconds(33);
			renderTimer.Tick += renderTick;
			renderTimer.Start();
		}

		/// <summary>Three lines of length 2 * size in colour hex crossing at the origin along x, y and z.</summary>
		private static Object3D cross(int hex, double size)
		{
			Object3D o = new Object3D();
			foreach (Vector3 d in new[] { new Vector3(size, 0, 0), new Vector3(0, size, 0), new Vector3(0, 0, size) })
			{
				Geometry g = new Geometry();
				g.AddVertex(d.clone().multiplyScalar(-1));
				g.AddVertex(d);
				LineBasicMaterial m = new LineBasicMaterial(new Parameter());
				m.color = new Color(hex);
				o.add(new Line(g, m));
			}
			return o;
		}

		private void renderTick(object sender, EventArgs e)
		{
			if (terminateRenderCalls || Container.Parent == null)
			{
				renderTimer.Stop();
				renderTimer.Tick -= renderTick;
				return;
			}
			UpdateView();
		}

		/// <summary>Draws the scene at once; the pointer marks the point the camera looks at.</summary>
		public void UpdateView()
		{
			pointer.position.copy(camera.target);
			renderer.render(scene, camera);
		}

		/// <summary>Shows or hides the centre axis, flipping ShowAxis (the menu flips its own flag alike).</summary>
		public void ToggleAxisVisibility()
		{
			ShowAxis = !ShowAxis;
			Axis_master.visible = ShowAxis;
		}

		/// <summary>From now on sideways moves go round the centre radialFactor ahead, which the target moves to.</summary>
		public void LockRadial()
		{
			radialLocked = true;
			CameraMoves.lockRadial(camera, radialFactor);
		}

		public void UnlockRadial()
		{
			radialLocked = false;
		}

		/// <summary>
		/// Called whenever the engine moves drawing_pointer: writes its shown coordinates into the
		/// coordinate boxes of the drawing panels, then lets the shape in progress follow it.
		/// </summary>
		public void DrawingPointerMoved()
		{
			Vector3 shown = ViewMath.worldToShown(drawing_pointer.position, Axis_master.position, height_curr);
			showCoordinates(shown, txtXAxis, txtYAxis, txtZAxis);
			showCoordinates(shown, txtXAxis2, txtYAxis2, txtZAxis2);
			showCoordinates(shown, txtXAxis3, txtYAxis3, txtZAxis3);
			showCoordinates(shown, txtXAxis4, txtYAxis4, txtZAxis4);
			showCoordinates(shown, txtXAxis5, txtYAxis5, txtZAxis5);
			showCoordinates(shown, txtXAxis6, txtYAxis6, txtZAxis6);
			showCoordinates(shown, txtXAxis7, txtYAxis7, txtZAxis7);
			showCoordinates(shown, txtXAxis8, txtYAxis8, txtZAxis8);
			UpdateDrawing();
		}

		private static void showCoordinates(Vector3 shown, TextBox x, TextBox y, TextBox z)
		{
			if (x != null) x.Text = Math.Round(shown.x, 2).ToString();
			if (y != null) y.Text = Math.Round(shown.y, 2).ToString();
			if (z != null) z.Text = Math.Round(shown.z, 2).ToString();
		}
	}
}
