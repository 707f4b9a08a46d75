using System;
using System.Collections.Generic;
using System.Linq;

namespace Vector_Functions_3D
{
	/// <summary>
	/// The seven drawing modes, snapping (auto-connect) and the settings they read. A click of a
	/// mode calls its Draw* with the drawing point: the snap point when there is one, else the
	/// drawing pointer. A line takes two clicks, a polygon TempPolySides; a text or light is
	/// placed at once; an extrusion, plane or sphere starts at a click, follows the pointer
	/// (UpdateDrawing) and is fixed by the next click into polygons of the current group, one per
	/// face, since the .3dvc file, the editors and the exports know no other kind of shape.
	/// The initial settings are those the panels start with (MainWindow.cs).
	/// </summary>
	public partial class World3D
	{
		// Snapping (auto-connect): the status combos start on "Active", the distance boxes on "3".
		// ToggleACPoint switches ACActive alone, so Ctrl+A skips a snap while the mode keeps useAC.
		public bool useAC = true;
		public bool ACActive = true;
		public double ACThreshold = 3;
		/// <summary>The corner the drawing point snaps to (world coordinates), or null.</summary>
		public Vector3 ACStartPoint;
		// The guide line from the drawing pointer to ACStartPoint.
		private Line ACLine;

		// Colours handed over by MainWindow before each Draw* call; they start as the pickers do.
		public Color LineColor = new Color(0x000000), PolygonColor = new Color(0x0000FF), TextColor = new Color(0x000000),
			LightColor = new Color(0xFFFF00), ExtruderColor = new Color(0x689B3A), PlaneColor = new Color(0x34495E),
			SphereColor = new Color(0x17B7A6);

		// Lines.
		public double CurrentLineWidth = 1;
		// Polygons; the face combo starts on its third item, "Double" (MIRROR).
		public int TempPolySides = 3;
		public FaceType TempPolFace = FaceType.MIRROR;
		public double CurrentPolygonOpacity = 1;
		public int CurrentTextureId;
		// Texts.
		public string CurrentText = "";
		public double CurrentTextSize = 11;
		public bool CurrentTextOverlay;
		// Lights: the intensity is the light marker's opacity, the value the Light editor shows.
		public double CurrentLightIntensity = 1;
		// Extruder. Both items of the end combo are marked selected, so it ends on the second,
		// "Ending Closed". The face types of extruder, plane and sphere are the index of their
		// combo: 0 "Double Faced", 1 "Front Faced", 2 "Back Faced". Rotations are in radians, as
		// the Object3D rotation takes its typed angle.
		public Geometry TempExtGeo;
		public bool canUpdateExtruder;
		public double CurrentRadiusTop = 5, CurrentRadiusBottom = 5, CurrentRotation;
		public int CurrentSegmentsWidth = 4, CurrentSegmentsHeight = 3;
		public bool CurrentOpenEnd;
		public int CurrentExtruderFaceType;
		public double CurrentExtruderOpacity = 1;
		// Plane.
		public Geometry TempPlaGeo;
		public bool canUpdatePlane;
		public double CurrentPlaneWidth = 5, CurrentPlaneRotation;
		public int CurrentSegmentsPlaneWidth = 4, CurrentSegmentsPlaneHeight = 3;
		public int CurrentPlaneFaceType;
		public double CurrentPlaneOpacity = 1;
		// Sphere.
		public Geometry TempSphGeo;
		public bool canUpdateSphere;
		public int CurrentSegmentsSphereWidth = 8, CurrentSegmentsSphereHeight = 5;
		public double CurrentSphereRotation;
		public int CurrentSphereFaceType;
		public double CurrentSphereOpacity = 1;

		private ShapeInProgress drawing = new ShapeInProgress();

		/// <summary>A first click starts a line, the next one ends it.</summary>
		public void DrawTempLine()
		{
			Vector3 point = DrawingPoint();
			if (drawing.kind != ShapeInProgress.Kind.LINE)
			{
				CancelDraw();
				drawing.Start(scene, ShapeInProgress.Kind.LINE, point, new Line(new Geometry(), LineMaterial()));
				UpdateDrawing();
				return;
			}
			Line line = new Line(new Geometry(), LineMaterial());
			line.position = drawing.points[0].clone();
			line.geometry.AddVertex(new Vector3());
			line.geometry.AddVertex(point.sub(line.position));
			CancelDraw();
			Label(line.position, line.geometry.vertices);
			scene.add(line);
			LinesRegistry.Add(new LineRegistry(line.position.y + height_curr, line, Axis_master.position));
		}

		/// <summary>
		/// Each click sets a corner; the last of TempPolySides makes the polygon, by the polygon
		/// editor's rule for TempPolFace, with the texture CurrentTextureId (0 for colour).
		/// </summary>
		public void DrawTempPolygon()
		{
			Vector3 point = DrawingPoint();
			if (drawing.kind != ShapeInProgress.Kind.POLYGON)
			{
				CancelDraw();
				drawing.Start(scene, ShapeInProgress.Kind.POLYGON, point, new Line(new Geometry(), OutlineMaterial(PolygonColor)));
				UpdateDrawing();
				return;
			}
			drawing.points.Add(point);
			if (drawing.points.Count < TempPolySides)
			{
				UpdateDrawing();
				return;
			}
			Vector3[] corners = drawing.points.Take(TempPolySides).ToArray();
			CancelDraw();
			MeshBasicMaterial material = MeshMaterial(PolygonColor, CurrentPolygonOpacity);
			List<UV> uvs = null;
			if (CurrentTextureId > 0)
			{
				TextureRegistry texture = this.TextureRegistry.Find(t => t.TextureId == CurrentTextureId);
				// As the sides combo does: the texture's UVs are reset for TempPolySides corners,
				// which a mode entered after the texture was picked may have changed.
				if (texture.UvsSides != TempPolySides)
				{
					texture.UvsSides = TempPolySides;
					texture.configureUVS();
				}
				uvs = texture.Uvs.Select(uv => uv.clone()).ToList();
				material.map = Map(texture.ImageSource, uvs);
			}
			AddPolygon(DrawRules.Polygon(corners, (int)TempPolFace, uvs, material));
		}

		/// <summary>
		/// A polygon's map as the .3dvc open makes it: an image of its own, cut to the uvs, with
		/// the id CurrentTextureId.
		/// </summary>
		private Texture Map(string imageSource, List<UV> uvs)
		{
			Texture map = new Texture(null);
			new TextureRegistry(imageSource, TempPolySides, uvs.Select(uv => uv.clone()).ToList(), ref map);
			map.TextureId = CurrentTextureId;
			map.UVApply = uvs.Select(uv => uv.clone()).ToList();
			return map;
		}

		/// <summary>Places CurrentText at the drawing point.</summary>
		public void DrawPointText()
		{
			Vector3 point = DrawingPoint();
			CancelDraw();
			// As the .3dvc open builds a text: a degenerate Face3 carries the label.
			Geometry geometry = new Geometry();
			for (int i = 0; i < 3; i++) geometry.AddVertex(new Vector3(), "");
			geometry.AddFace(new Face3(0, 0, 0));
			for (int i = 0; i < 3; i++) geometry.addUv(new UV(0.0, 1.0), 0);
			MeshBasicMaterial material = MeshMaterial(TextColor, 1);
			material.name = "text";
			material.label = CurrentText;
			material.textSize = CurrentTextSize;
			material.overlay = CurrentTextOverlay;
			Mesh mesh = new Mesh(geometry, material);
			mesh.name = "text";
			mesh.position = point;
			scene.add(mesh);
			TextsRegistry.Add(new TextRegistry(mesh.position.y + height_curr, CurrentText, mesh, Axis_master.position));
		}

		/// <summary>Places a light at the drawing point, marked as the .3dvc open marks one.</summary>
		public void DrawPointLight()
		{
			Vector3 point = DrawingPoint();
			CancelDraw();
			MeshBasicMaterial material = MeshMaterial(LightColor, CurrentLightIntensity);
			material.name = "light";
			Mesh mesh = new Mesh(new SphereGeometry(1.0, 6.0, 3.0), material);
			mesh.position = point;
			scene.add(mesh);
			LightsRegistry.Add(new LightRegistry(mesh.position.y + height_curr, mesh, Axis_master.position));
		}

		/// <summary>
		/// Starts an extrusion from the drawing point up to the pointer, or fixes the one that
		/// follows the pointer.
		/// </summary>
		public void DrawTempExtrudingGeometry()
		{
			DrawShape(ShapeInProgress.Kind.EXTRUDER, TempExtGeo, ref canUpdateExtruder, ExtruderColor, CurrentExtruderOpacity, CurrentExtruderFaceType);
		}

		/// <summary>Starts a plane from the drawing point to the pointer, or fixes it.</summary>
		public void DrawTempPlaneGeometry()
		{
			DrawShape(ShapeInProgress.Kind.PLANE, TempPlaGeo, ref canUpdatePlane, PlaneColor, CurrentPlaneOpacity, CurrentPlaneFaceType);
		}

		/// <summary>Starts a sphere around the drawing point out to the pointer, or fixes it.</summary>
		public void DrawTempSphereGeometry()
		{
			DrawShape(ShapeInProgress.Kind.SPHERE, TempSphGeo, ref canUpdateSphere, SphereColor, CurrentSphereOpacity, CurrentSphereFaceType);
		}

		/// <summary>
		/// Called by the world side after each move of drawing_pointer: snaps, then makes the shape
		/// in progress follow the drawing point (a temporary shape only while its canUpdate* is
		/// set).
		/// </summary>
		public void UpdateDrawing()
		{
			UpdateSnap();
			if (drawing.kind == ShapeInProgress.Kind.NONE) return;
			Vector3 point = DrawingPoint(), start = drawing.points[0];
			Vector3 reach = point.clone().sub(start);
			switch (drawing.kind)
			{
				case ShapeInProgress.Kind.LINE:
				case ShapeInProgress.Kind.POLYGON:
					((Line)drawing.temp).geometry = DrawRules.Outline(drawing.points, point, drawing.kind == ShapeInProgress.Kind.POLYGON);
					break;
				case ShapeInProgress.Kind.EXTRUDER:
					if (canUpdateExtruder)
						((Mesh)drawing.temp).geometry = TempExtGeo = DrawRules.Extrusion(reach, CurrentRadiusTop, CurrentRadiusBottom,
							CurrentSegmentsWidth, CurrentSegmentsHeight, CurrentOpenEnd, CurrentRotation);
					break;
				case ShapeInProgress.Kind.PLANE:
					if (canUpdatePlane)
						((Mesh)drawing.temp).geometry = TempPlaGeo = DrawRules.Plane(reach, CurrentPlaneWidth,
							CurrentSegmentsPlaneWidth, CurrentSegmentsPlaneHeight, CurrentPlaneRotation);
					break;
				case ShapeInProgress.Kind.SPHERE:
					if (canUpdateSphere)
						((Mesh)drawing.temp).geometry = TempSphGeo = DrawRules.Sphere(reach.length(),
							CurrentSegmentsSphereWidth, CurrentSegmentsSphereHeight, CurrentSphereRotation);
					break;
			}
		}

		/// <summary>Drops the shape in progress and its temporary object.</summary>
		public void CancelDraw()
		{
			drawing.Clear(scene);
			TempExtGeo = TempPlaGeo = TempSphGeo = null;
			canUpdateExtruder = canUpdatePlane = canUpdateSphere = false;
		}

		/// <summary>Removes the guide line and forgets the snap point.</summary>
		public void DeleteACLine()
		{
			if (ACLine != null) scene.remove(ACLine);
			ACLine = null;
			ACStartPoint = null;
		}

		/// <summary>Switches the snap point off (the drawing point is the pointer) or on again.</summary>
		public void ToggleACPoint()
		{
			ACActive = !ACActive;
			UpdateDrawing();
		}

		private Vector3 DrawingPoint()
		{
			return (ACStartPoint ?? drawing_pointer.position).clone();
		}

		/// <summary>
		/// With useAC and ACActive, the nearest corner of a shown line or polygon within
		/// ACThreshold of the drawing pointer becomes ACStartPoint, and a guide line joins them.
		/// </summary>
		private void UpdateSnap()
		{
			Vector3 pointer = drawing_pointer.position;
			Vector3 snap = (useAC && ACActive) ? DrawRules.Snap(pointer, Corners(), ACThreshold) : null;
			if (snap == null)
			{
				DeleteACLine();
				return;
			}
			ACStartPoint = snap;
			if (ACLine == null)
			{
				ACLine = new Line(new Geometry(), OutlineMaterial(new Color(0xFF8C00)));
				ACLine.name = "helper";
				scene.add(ACLine);
			}
			ACLine.position = pointer.clone();
			ACLine.geometry = DrawRules.Outline(new List<Vector3> { pointer }, snap, false);
		}

		/// <summary>The world positions of the corners of the shown lines and polygons.</summary>
		private IEnumerable<Vector3> Corners()
		{
			foreach (LineRegistry line in LinesRegistry.Where(l => l.LineObj.material.isDisplayed))
				foreach (Vector3 v in line.LineObj.geometry.vertices)
					yield return line.LineObj.position.clone().add(v);
			foreach (PolygonRegistry polygon in PolygonsRegistry.Where(p => p.MeshObj.material.isDisplayed))
				foreach (int i in polygon.MeshObj.geometry.faces.SelectMany(f => f.indices()).Distinct())
					yield return polygon.MeshObj.position.clone().add(polygon.MeshObj.geometry.vertices[i]);
		}

		/// <summary>
		/// With no temporary shape (temp), starts one of kind at the drawing point, to follow the
		/// pointer while canUpdate is set; else fixes temp.
		/// </summary>
		private void DrawShape(ShapeInProgress.Kind kind, Geometry temp, ref bool canUpdate, Color color, double opacity, int faceType)
		{
			if (temp != null)
			{
				FixShape(temp, faceType, color, opacity);
				return;
			}
			Vector3 point = DrawingPoint();
			CancelDraw();
			drawing.Start(scene, kind, point, new Mesh(new Geometry(), MeshMaterial(color, opacity)));
			canUpdate = true;
			UpdateDrawing();
		}

		/// <summary>
		/// Makes each face of the temporary shape a polygon of the current group: "Front Faced"
		/// polygons face outward (up for a plane), "Back Faced" inward, "Double Faced" both ways.
		/// </summary>
		private void FixShape(Geometry shape, int faceType, Color color, double opacity)
		{
			Vector3 start = drawing.points[0];
			CancelDraw();
			foreach (Vector3[] corners in DrawRules.FaceCorners(shape, start))
				AddPolygon(DrawRules.Polygon(corners, DrawRules.ShapeFaceSelection(faceType), null, MeshMaterial(color, opacity)));
		}

		private void AddPolygon(Mesh mesh)
		{
			Label(mesh.position, mesh.geometry.faces[0].indices().Select(i => mesh.geometry.vertices[i]));
			mesh.material.wireframe = useWireframe;
			scene.add(mesh);
			PolygonsRegistry.Add(new PolygonRegistry(mesh.position.y + height_curr, mesh, Axis_master.position));
		}

		/// <summary>Labels vertices (relative to position) with their shown coordinates.</summary>
		private void Label(Vector3 position, IEnumerable<Vector3> vertices)
		{
			foreach (Vector3 v in vertices)
			{
				Vector3 shown = ViewMath.worldToShown(position.clone().add(v), Axis_master.position, height_curr);
				v.vcoordinate = Math.Round(shown.x, 1) + "," + Math.Round(shown.y, 1) + "," + Math.Round(shown.z, 1);
			}
		}

		private static Color Copy(Color color)
		{
			return new Color { r = color.r, g = color.g, b = color.b, a = color.a };
		}

		private LineBasicMaterial LineMaterial()
		{
			LineBasicMaterial material = OutlineMaterial(LineColor);
			material.linewidth = CurrentLineWidth;
			material.groupId = CurrentGroup;
			material.wireframe = useWireframe;
			return material;
		}

		private static LineBasicMaterial OutlineMaterial(Color color)
		{
			LineBasicMaterial material = new LineBasicMaterial(new Parameter());
			material.color = Copy(color);
			return material;
		}

		private MeshBasicMaterial MeshMaterial(Color color, double opacity)
		{
			MeshBasicMaterial material = new MeshBasicMaterial(new Parameter { opacity = opacity });
			material.color = Copy(color);
			material.groupId = CurrentGroup;
			return material;
		}
	}
}
