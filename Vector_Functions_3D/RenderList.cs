using System;
using System.Collections.Generic;

namespace Vector_Functions_3D
{
    /// <summary>
    /// One thing to paint, in canvas pixels: a line segment, a face (with the image coordinates
    /// of its corners when it is textured), a text or a vertex coordinate label. depth is its
    /// distance in front of the camera (the mean over its corners); order is the place it was
    /// met in the scene, which breaks ties.
    /// </summary>
    public class RenderItem
    {
        public enum Kind { Segment, Face, Text, Label }

        public Kind kind;
        public double depth;
        public double[] x, y;
        public UV[] uvs;
        public Object3D source;
        public Material material;
        public string text;
        public int order;
    }

    /// <summary>
    /// A painter's list of the scene as one camera sees it: items from far to near, clipped at
    /// the camera's near plane, with faces seen from behind left out; overlays (texts marked
    /// overlay, then the vertex coordinates) go on top in scene order. It also counts what the
    /// scene holds: line objects (less those named "helper"), lights and the faces of the other
    /// meshes.
    /// </summary>
    public class RenderList
    {
        public List<RenderItem> items = new List<RenderItem>();
        public List<RenderItem> overlays = new List<RenderItem>();
        public int lineCount, lightCount, faceCount;

        private Matrix4 viewProjection;
        private double width, height;
        private int order;

        /// <summary>
        /// Fills the list. coordinates adds a label at each vertex of the lines and polygons at the
        /// top of the scene: its vcoordinate, or else its shown coordinates (axis, heightCurr).
        /// </summary>
        public void build(Scene scene, Camera camera, Projector projector, double width, double height, bool coordinates, Vector3 axis, double heightCurr)
        {
            projector.updateViewProjectionMatrix(camera);
            scene.updateMatrixWorld(true);
            viewProjection = projector._viewProjectionMatrix;
            this.width = width;
            this.height = height;
            foreach (Object3D obj in scene.children)
            {
                Mesh mesh = obj as Mesh;
                if (obj is Line) { if (obj.name != "helper") lineCount++; }
                else if (mesh != null && mesh.material.name == "light") lightCount++;
                else if (mesh != null && mesh.material.name != "text") faceCount += mesh.geometry.faces.Length;
            }
            foreach (Object3D obj in scene.children) add(obj, coordinates, axis, heightCurr);
            items.Sort((a, b) => a.depth != b.depth ? b.depth.CompareTo(a.depth) : a.order.CompareTo(b.order));
        }

        private void add(Object3D obj, bool coordinates, Vector3 axis, double heightCurr)
        {
            if (!obj.visible) return;
            Line line = obj as Line;
            Mesh mesh = obj as Mesh;
            if (line != null) addLine(line);
            if (mesh != null && mesh.material.name == "text") addText(mesh);
            else if (mesh != null) addFaces(mesh);
            if (coordinates && obj.parent is Scene && (line != null || (mesh != null && mesh.material.name != "text" && mesh.material.name != "light")))
                addLabels(obj, line != null ? line.geometry : mesh.geometry, axis, heightCurr);
            foreach (Object3D child in obj.children) add(child, coordinates, axis, heightCurr);
        }

        /// <summary>Clip coordinates of a vertex of obj (not divided by w).</summary>
        private Vector4 clip(Object3D obj, Vector3 vertex)
        {
            Vector3 world = obj.matrixWorld.multiplyVector3(vertex.clone());
            return viewProjection.multiplyVector4(new Vector4().copy(world));
        }

        /// <summary>Distance in front of the near plane, in clip space: negative behind it.</summary>
        private static double nearSide(Vector4 c)
        {
            return c.z + c.w;
        }

        private static Vector4 lerp(Vector4 a, Vector4 b, double t)
        {
            return new Vector4(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
        }

        private RenderItem item(RenderItem.Kind kind, Object3D source, Material material, List<Vector4> corners)
        {
            RenderItem it = new RenderItem { kind = kind, source = source, material = material, order = order++ };
            it.x = new double[corners.Count];
            it.y = new double[corners.Count];
            for (int i = 0; i < corners.Count; i++)
            {
                it.x[i] = ViewMath.toPixelX(corners[i].x / corners[i].w, width);
                it.y[i] = ViewMath.toPixelY(corners[i].y / corners[i].w, height);
                it.depth += corners[i].w / corners.Count;
            }
            return it;
        }

        private void addLine(Line line)
        {
            Vector3[] v = line.geometry.vertices;
            for (int i = 0; i + 1 < v.Length; i++)
            {
                Vector4 a = clip(line, v[i]), b = clip(line, v[i + 1]);
                double da = nearSide(a), db = nearSide(b);
                if (da < 0 && db < 0) continue;
                if (da < 0) a = lerp(a, b, da / (da - db));
                else if (db < 0) b = lerp(a, b, da / (da - db));
                items.Add(item(RenderItem.Kind.Segment, line, line.material, new List<Vector4> { a, b }));
            }
        }

        private void addText(Mesh mesh)
        {
            Vector4 c = clip(mesh, new Vector3());
            if (nearSide(c) <= 0) return;
            RenderItem it = item(RenderItem.Kind.Text, mesh, mesh.material, new List<Vector4> { c });
            it.text = ((MeshBasicMaterial)mesh.material).label;
            (mesh.material.overlay ? overlays : items).Add(it);
        }

        private void addFaces(Mesh mesh)
        {
            Geometry g = mesh.geometry;
            object[][] layer = g.faceVertexUvs.Length > 0 ? g.faceVertexUvs[0] : new object[0][];
            for (int f = 0; f < g.faces.Length; f++)
            {
                int[] idx = g.faces[f].indices();
                bool textured = mesh.material.map != null && f < layer.Length && layer[f].Length >= idx.Length;
                List<Vector4> corners = new List<Vector4>();
                List<UV> uvs = new List<UV>();
                for (int k = 0; k < idx.Length; k++)
                {
                    corners.Add(clip(mesh, g.vertices[idx[k]]));
                    if (textured) uvs.Add((UV)layer[f][k]);
                }
                clipPolygon(corners, uvs, textured);
                if (corners.Count < 3) continue;
                RenderItem it = item(RenderItem.Kind.Face, mesh, mesh.material, corners);
                // Corners counter-clockwise on the screen (y up) face the viewer; in pixels (y
                // down) their signed area is negative.
                if (signedArea(it.x, it.y) >= 0) continue;
                if (textured) it.uvs = uvs.ToArray();
                items.Add(it);
            }
        }

        /// <summary>Cuts a polygon (and its UVs) at the near plane (Sutherland-Hodgman).</summary>
        private static void clipPolygon(List<Vector4> corners, List<UV> uvs, bool textured)
        {
            List<Vector4> outC = new List<Vector4>();
            List<UV> outU = new List<UV>();
            for (int i = 0; i < corners.Count; i++)
            {
                int j = (i + 1) % corners.Count;
                double di = nearSide(corners[i]), dj = nearSide(corners[j]);
                if (di >= 0)
                {
                    outC.Add(corners[i]);
                    if (textured) outU.Add(uvs[i]);
                }
                if ((di >= 0) != (dj >= 0))
                {
                    double t = di / (di - dj);
                    outC.Add(lerp(corners[i], corners[j], t));
                    if (textured) outU.Add(new UV(uvs[i].u + (uvs[j].u - uvs[i].u) * t, uvs[i].v + (uvs[j].v - uvs[i].v) * t));
                }
            }
            corners.Clear();
            corners.AddRange(outC);
            uvs.Clear();
            uvs.AddRange(outU);
        }

        private static double signedArea(double[] x, double[] y)
        {
            double a = 0;
            for (int i = 0; i < x.Length; i++)
            {
                int j = (i + 1) % x.Length;
                a += x[i] * y[j] - x[j] * y[i];
            }
            return a / 2;
        }

        private void addLabels(Object3D obj, Geometry g, Vector3 axis, double heightCurr)
        {
            foreach (Vector3 v in g.vertices)
            {
                Vector4 c = clip(obj, v);
                if (nearSide(c) <= 0) continue;
                RenderItem it = item(RenderItem.Kind.Label, obj, null, new List<Vector4> { c });
                if (v.vcoordinate != "") it.text = v.vcoordinate;
                else
                {
                    Vector3 s = ViewMath.worldToShown(obj.matrixWorld.multiplyVector3(v.clone()), axis, heightCurr);
                    it.text = Math.Round(s.x, 1) + "," + Math.Round(s.y, 1) + "," + Math.Round(s.z, 1);
                }
                overlays.Add(it);
            }
        }
    }
}
