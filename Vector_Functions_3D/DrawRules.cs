using System;
using System.Collections.Generic;
using System.Linq;

namespace Vector_Functions_3D
{
    /// <summary>
    /// The rules of the drawing modes (World3D.Draw.cs) that need no WPF: the shapes of
    /// extrusions, planes and spheres, the faces of a polygon by face type, the outline of a shape
    /// in progress and the snapping search. Shapes are built with their faces wound so that each
    /// face's normal (Geometry.computeFaceNormals) points outward, or up for a plane.
    /// </summary>
    public static class DrawRules
    {
        /// <summary>
        /// Two unit vectors across dir, turned by rotation radians about it, with (u, w, dir)
        /// right-handed. Unturned, u is horizontal (dir × y), or x when dir is vertical.
        /// </summary>
        private static void Across(Vector3 dir, double rotation, out Vector3 u, out Vector3 w)
        {
            Vector3 d = dir.clone().normalize();
            if (d.length() == 0) d.set(0, 1, 0);
            Vector3 u0 = new Vector3().crossVectors(d, new Vector3(0, 1, 0));
            if (u0.length() < 1e-9) u0.set(1, 0, 0);
            u0.normalize();
            Vector3 w0 = new Vector3().crossVectors(d, u0);
            double c = Math.Cos(rotation), s = Math.Sin(rotation);
            u = u0.clone().multiplyScalar(c).add(w0.clone().multiplyScalar(s));
            w = w0.clone().multiplyScalar(c).sub(u0.clone().multiplyScalar(s));
        }

        private static void Finish(Geometry geometry)
        {
            geometry.computeCentroids();
            geometry.computeFaceNormals();
        }

        /// <summary>
        /// An extrusion from its bottom centre (the origin) to its top centre axis: rings of
        /// segmentsWidth corners (at least 3) around the axis, segmentsHeight + 1 of them (at least
        /// 2) from radiusBottom to radiusTop, the first corner turned by rotation radians about
        /// the axis. The sides are Face4 (Face3 next to a radius of 0); unless openEnd, each end
        /// of radius above 0 is closed by a fan of Face3 around its centre.
        /// </summary>
        public static Geometry Extrusion(Vector3 axis, double radiusTop, double radiusBottom, int segmentsWidth, int segmentsHeight, bool openEnd, double rotation)
        {
            int sw = Math.Max(3, segmentsWidth), sh = Math.Max(1, segmentsHeight);
            Vector3 u, w;
            Across(axis, rotation, out u, out w);
            Geometry geometry = new Geometry();
            for (int j = 0; j <= sh; j++)
            {
                double t = (double)j / sh, r = radiusBottom + (radiusTop - radiusBottom) * t;
                for (int k = 0; k < sw; k++)
                {
                    double a = 2 * Math.PI * k / sw;
                    geometry.AddVertex(axis.clone().multiplyScalar(t)
                        .add(u.clone().multiplyScalar(r * Math.Cos(a)))
                        .add(w.clone().multiplyScalar(r * Math.Sin(a))));
                }
            }
            for (int j = 0; j < sh; j++)
            {
                for (int k = 0; k < sw; k++)
                {
                    int a = j * sw + k, b = j * sw + (k + 1) % sw, c = b + sw, d = a + sw;
                    if (j == 0 && radiusBottom == 0) geometry.AddFace(new Face3(a, c, d));
                    else if (j == sh - 1 && radiusTop == 0) geometry.AddFace(new Face3(a, b, d));
                    else geometry.AddFace(new Face4(a, b, c, d));
                }
            }
            if (!openEnd)
            {
                int centre = geometry.vertices.Length;
                geometry.AddVertex(new Vector3());
                geometry.AddVertex(axis.clone());
                for (int k = 0; k < sw; k++)
                {
                    int next = (k + 1) % sw;
                    if (radiusBottom != 0) geometry.AddFace(new Face3(centre, next, k));
                    if (radiusTop != 0) geometry.AddFace(new Face3(centre + 1, sh * sw + k, sh * sw + next));
                }
            }
            Finish(geometry);
            return geometry;
        }

        /// <summary>
        /// A plane from the origin to length along it, width wide and centred across it: a grid
        /// of segmentsWidth (at least 1) by segmentsHeight (at least 1) Face4, its width
        /// direction turned by rotation radians about length. Unturned, a level plane faces up.
        /// </summary>
        public static Geometry Plane(Vector3 length, double width, int segmentsWidth, int segmentsHeight, double rotation)
        {
            int sw = Math.Max(1, segmentsWidth), sh = Math.Max(1, segmentsHeight);
            Vector3 u, w;
            Across(length, rotation, out u, out w);
            Geometry geometry = new Geometry();
            for (int j = 0; j <= sh; j++)
                for (int i = 0; i <= sw; i++)
                    geometry.AddVertex(length.clone().multiplyScalar((double)j / sh)
                        .add(u.clone().multiplyScalar(width * ((double)i / sw - 0.5))));
            for (int j = 0; j < sh; j++)
            {
                for (int i = 0; i < sw; i++)
                {
                    int a = j * (sw + 1) + i;
                    geometry.AddFace(new Face4(a, a + 1, a + sw + 2, a + sw + 1));
                }
            }
            Finish(geometry);
            return geometry;
        }

        /// <summary>A SphereGeometry around the origin turned by rotation radians about y.</summary>
        public static Geometry Sphere(double radius, int segmentsWidth, int segmentsHeight, double rotation)
        {
            SphereGeometry sphere = new SphereGeometry(radius, segmentsWidth, segmentsHeight);
            sphere.applyMatrix(new Matrix4().setRotationFromEuler(new Vector3(0, rotation, 0)));
            return sphere;
        }

        /// <summary>
        /// The polygon face selection of the face type combos of extrusions, planes and spheres
        /// (0 "Double Faced", 1 "Front Faced", 2 "Back Faced"): 2 (both faces), 0 (the shape's
        /// face) and 1 (its back).
        /// </summary>
        public static int ShapeFaceSelection(int faceType)
        {
            return faceType == 1 ? 0 : faceType == 2 ? 1 : 2;
        }

        /// <summary>
        /// The corners of each face of geometry, moved by offset, in reverse order: the polygon
        /// that Polygon builds from them with face selection 0 faces the same way as the face.
        /// </summary>
        public static List<Vector3[]> FaceCorners(Geometry geometry, Vector3 offset)
        {
            return geometry.faces.Select(f => f.indices().Reverse()
                .Select(i => geometry.vertices[i].clone().add(offset)).ToArray()).ToList();
        }

        /// <summary>
        /// Adds the faces of a polygon of sides (3 or 4) corners, vertices 0 to sides - 1, and
        /// their UVs (one per corner, in corner order), by the polygon editor's rule: face
        /// selection 0 (FaceType.SINGLE, and any unknown value) gives one face wound backwards
        /// (2,1,0 or 3,2,1,0); 1 (DOUBLE) one face wound forwards (0,1,2 or 0,1,2,3) with its UVs
        /// turned; 2 (MIRROR) the forward face and then the backward one, each with its UVs.
        /// </summary>
        public static void AddPolygonFaces(Geometry geometry, int sides, int faceSelection, List<UV> uvs)
        {
            int[] forward = sides == 3 ? new[] { 0, 1, 2 } : new[] { 0, 1, 2, 3 };
            int[] backward = forward.Reverse().ToArray();
            int[] turned = sides == 3 ? new[] { 2, 0, 1 } : new[] { 2, 3, 0, 1 };
            List<int[]> faces = new List<int[]>(), uvOrders = new List<int[]>();
            if (faceSelection == 1 || faceSelection == 2)
            {
                faces.Add(forward);
                uvOrders.Add(turned);
            }
            if (faceSelection != 1)
            {
                faces.Add(backward);
                uvOrders.Add(forward);
            }
            for (int f = 0; f < faces.Count; f++)
            {
                int[] i = faces[f];
                geometry.AddFace(sides == 3 ? (Face)new Face3(i[0], i[1], i[2]) : new Face4(i[0], i[1], i[2], i[3]));
                foreach (int corner in uvOrders[f]) geometry.addUv(uvs[corner].clone(), geometry.faces.Length - 1);
            }
        }

        /// <summary>
        /// A polygon mesh as the editors and the .3dvc reader hold it: its position at the first of
        /// its 3 or 4 corners, four vertices relative to it (the fourth at the position for a
        /// triangle), the faces of faceSelection with uvs, or the editor's (1,1) placeholders when
        /// uvs is null, and centroids, normals and tangents.
        /// </summary>
        public static Mesh Polygon(Vector3[] corners, int faceSelection, List<UV> uvs, Material material)
        {
            Geometry geometry = new Geometry();
            for (int i = 0; i < 4; i++)
                geometry.AddVertex(i < corners.Length ? corners[i].clone().sub(corners[0]) : new Vector3());
            AddPolygonFaces(geometry, corners.Length, faceSelection, uvs ?? corners.Select(c => new UV(1, 1)).ToList());
            Finish(geometry);
            geometry.computeTangents();
            Mesh mesh = new Mesh(geometry, material);
            mesh.position = corners[0].clone();
            return mesh;
        }

        /// <summary>
        /// The outline of a line or polygon in progress, relative to its first point: the points
        /// clicked so far, then pointer, then the first point again when closed and there are two
        /// points or more.
        /// </summary>
        public static Geometry Outline(List<Vector3> points, Vector3 pointer, bool closed)
        {
            Geometry geometry = new Geometry();
            foreach (Vector3 p in points) geometry.AddVertex(p.clone().sub(points[0]));
            geometry.AddVertex(pointer.clone().sub(points[0]));
            if (closed && points.Count > 1) geometry.AddVertex(new Vector3());
            return geometry;
        }

        /// <summary>The corner nearest to point at a distance of threshold or less, or null.</summary>
        public static Vector3 Snap(Vector3 point, IEnumerable<Vector3> corners, double threshold)
        {
            Vector3 best = null;
            double bestDistance = threshold;
            foreach (Vector3 corner in corners)
            {
                double distance = corner.clone().sub(point).length();
                if (distance <= bestDistance)
                {
                    best = corner;
                    bestDistance = distance;
                }
            }
            return best;
        }
    }

    /// <summary>
    /// The shape a drawing mode is building: its kind, the points clicked so far (world
    /// coordinates) and the temporary object that shows it in the scene.
    /// </summary>
    public class ShapeInProgress
    {
        public enum Kind { NONE, LINE, POLYGON, EXTRUDER, PLANE, SPHERE }

        public Kind kind = Kind.NONE;
        public List<Vector3> points = new List<Vector3>();
        public Object3D temp;

        /// <summary>
        /// Drops any shape, then starts one of kind at point, shown in scene by temp, named
        /// "helper" so that the line count skips it.
        /// </summary>
        public void Start(Scene scene, Kind kind, Vector3 point, Object3D temp)
        {
            Clear(scene);
            this.kind = kind;
            points.Add(point.clone());
            temp.position = point.clone();
            temp.name = "helper";
            this.temp = temp;
            scene.add(temp);
        }

        /// <summary>Drops the shape: its points go, and its temporary object leaves the scene.</summary>
        public void Clear(Scene scene)
        {
            if (temp != null) scene.remove(temp);
            temp = null;
            points.Clear();
            kind = Kind.NONE;
        }
    }
}
