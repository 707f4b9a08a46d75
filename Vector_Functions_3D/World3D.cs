using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Vector_Functions_3D
{
	/// <summary>
	/// The drawing's world: scene, camera, renderer, centre axis, pointers, the registries of
	/// everything drawn, and the settings that the side panels write.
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

		public void Start3DWorld() { throw new NotImplementedException(); }
		public void UpdateView() { throw new NotImplementedException(); }
		public void ToggleAxisVisibility() { throw new NotImplementedException(); }
		public void LockRadial() { throw new NotImplementedException(); }
		public void UnlockRadial() { throw new NotImplementedException(); }
	}
}
