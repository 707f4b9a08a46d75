using System;

namespace Vector_Functions_3D
{
	/// <summary>
	/// The seven drawing modes, snapping (auto-connect) and the settings they read.
	/// </summary>
	public partial class World3D
	{
		// Snapping (auto-connect).
		public bool useAC;
		public bool ACActive;
		public double ACThreshold;

		// Colours handed over by MainWindow before each Draw* call.
		public Color LineColor, PolygonColor, TextColor, LightColor, ExtruderColor, PlaneColor, SphereColor;

		// Lines.
		public double CurrentLineWidth = 1;
		// Polygons.
		public int TempPolySides = 3;
		public FaceType TempPolFace = FaceType.SINGLE;
		public double CurrentPolygonOpacity = 1;
		public int CurrentTextureId;
		// Texts.
		public string CurrentText = "";
		public double CurrentTextSize;
		public bool CurrentTextOverlay;
		// Lights.
		public double CurrentLightIntensity;
		// Extruder.
		public Geometry TempExtGeo;
		public bool canUpdateExtruder;
		public double CurrentRadiusTop, CurrentRadiusBottom, CurrentRotation;
		public int CurrentSegmentsWidth, CurrentSegmentsHeight;
		public bool CurrentOpenEnd;
		public int CurrentExtruderFaceType;
		public double CurrentExtruderOpacity = 1;
		// Plane.
		public Geometry TempPlaGeo;
		public bool canUpdatePlane;
		public double CurrentPlaneWidth, CurrentPlaneRotation;
		public int CurrentSegmentsPlaneWidth, CurrentSegmentsPlaneHeight;
		public int CurrentPlaneFaceType;
		public double CurrentPlaneOpacity = 1;
		// Sphere.
		public Geometry TempSphGeo;
		public bool canUpdateSphere;
		public int CurrentSegmentsSphereWidth, CurrentSegmentsSphereHeight;
		public double CurrentSphereRotation;
		public int CurrentSphereFaceType;
		public double CurrentSphereOpacity = 1;

		public void DrawTempLine() { throw new NotImplementedException(); }
		public void DrawTempPolygon() { throw new NotImplementedException(); }
		public void DrawPointText() { throw new NotImplementedException(); }
		public void DrawPointLight() { throw new NotImplementedException(); }
		public void DrawTempExtrudingGeometry() { throw new NotImplementedException(); }
		public void DrawTempPlaneGeometry() { throw new NotImplementedException(); }
		public void DrawTempSphereGeometry() { throw new NotImplementedException(); }
		public void CancelDraw() { throw new NotImplementedException(); }
		public void DeleteACLine() { throw new NotImplementedException(); }
		public void ToggleACPoint() { throw new NotImplementedException(); }
	}
}
