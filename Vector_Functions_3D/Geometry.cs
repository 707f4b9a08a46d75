using System;

namespace Vector_Functions_3D
{
    /// <summary>
    /// A face of a geometry: indices into Geometry.vertices, plus what the compute methods fill
    /// in (normal, centroid, and one tangent per corner with w = handedness).
    /// </summary>
    public abstract class Face
    {
        public Vector3 normal = new Vector3();
        public Vector3 centroid = new Vector3();
        public Vector4[] vertexTangents = new Vector4[0];

        /// <summary>The vertex indices in corner order.</summary>
        public abstract int[] indices();
    }

    public class Face3 : Face
    {
        public int a, b, c;

        public Face3(int a, int b, int c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }

        public override int[] indices()
        {
            return new[] { a, b, c };
        }
    }

    public class Face4 : Face
    {
        public int a, b, c, d;

        public Face4(int a, int b, int c, int d)
        {
            this.a = a;
            this.b = b;
            this.c = c;
            this.d = d;
        }

        public override int[] indices()
        {
            return new[] { a, b, c, d };
        }
    }

    public class BoundingBox
    {
        public Vector3 min = new Vector3(), max = new Vector3();

        public Vector3 center()
        {
            return new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, (min.z + max.z) / 2);
        }
    }

    /// <summary>
    /// Vertices and faces of a line or mesh. faceVertexUvs[layer][face] holds the UVs of a face,
    /// one per corner in the face's corner order; layer 0 is the one that is drawn and saved.
    /// faceUvs[layer][face] would hold one UV per face; callers only reset it.
    /// </summary>
    public class Geometry
    {
        public Vector3[] vertices = new Vector3[0];
        public Face[] faces = new Face[0];
        public object[][] faceUvs = { new object[0] };
        public object[][][] faceVertexUvs = { new object[0][] };
        public BoundingBox boundingBox;

        public void AddVertex(Vector3 v)
        {
            Array.Resize(ref vertices, vertices.Length + 1);
            vertices[vertices.Length - 1] = v;
        }

        /// <summary>Adds v with coordinate as its label.</summary>
        public void AddVertex(Vector3 v, string coordinate)
        {
            v.vcoordinate = coordinate;
            AddVertex(v);
        }

        public void AddFace(Face f)
        {
            Array.Resize(ref faces, faces.Length + 1);
            faces[faces.Length - 1] = f;
        }

        /// <summary>
        /// Appends uv to the corners of face faceIndex in layer 0, creating the layer and any
        /// missing face entries (empty) first. Calls for one face come in corner order.
        /// </summary>
        public void addUv(UV uv, int faceIndex)
        {
            if (faceVertexUvs.Length == 0) faceVertexUvs = new object[][][] { new object[0][] };
            object[][] layer = faceVertexUvs[0];
            int count = layer.Length;
            if (count <= faceIndex)
            {
                Array.Resize(ref layer, faceIndex + 1);
                for (int i = count; i <= faceIndex; i++) layer[i] = new object[0];
                faceVertexUvs[0] = layer;
            }
            object[] corners = layer[faceIndex];
            Array.Resize(ref corners, corners.Length + 1);
            corners[corners.Length - 1] = uv;
            layer[faceIndex] = corners;
        }

        /// <summary>The box around all vertices; with no vertices it is the point (0,0,0).</summary>
        public void computeBoundingBox()
        {
            boundingBox = new BoundingBox();
            if (vertices.Length == 0) return;
            boundingBox.min.copy(vertices[0]);
            boundingBox.max.copy(vertices[0]);
            foreach (Vector3 v in vertices)
            {
                boundingBox.min.set(Math.Min(boundingBox.min.x, v.x), Math.Min(boundingBox.min.y, v.y), Math.Min(boundingBox.min.z, v.z));
                boundingBox.max.set(Math.Max(boundingBox.max.x, v.x), Math.Max(boundingBox.max.y, v.y), Math.Max(boundingBox.max.z, v.z));
            }
        }

        /// <summary>Each face's centroid is the mean of its corners.</summary>
        public void computeCentroids()
        {
            foreach (Face f in faces)
            {
                int[] idx = f.indices();
                f.centroid.set(0, 0, 0);
                foreach (int i in idx) f.centroid.add(vertices[i]);
                f.centroid.multiplyScalar(1.0 / idx.Length);
            }
        }

        /// <summary>
        /// Each face's unit normal is (c - b) × (a - b), from its first three corners, so corners
        /// that run counter-clockwise seen from the front give a normal toward the viewer. A
        /// degenerate face gets a zero normal.
        /// </summary>
        public void computeFaceNormals()
        {
            foreach (Face f in faces)
            {
                int[] idx = f.indices();
                Vector3 cb = vertices[idx[2]].clone().sub(vertices[idx[1]]);
                Vector3 ab = vertices[idx[0]].clone().sub(vertices[idx[1]]);
                f.normal.crossVectors(cb, ab).normalize();
            }
        }

        /// <summary>
        /// Per-corner tangents (the direction of growing u) from the positions and the layer-0 UVs.
        /// The u and v directions of every triangle (a quad is split into a,b,d and b,c,d) are
        /// summed per vertex; each corner's tangent is that sum made perpendicular to the face
        /// normal, with w = -1 where the v direction is mirrored. Run computeFaceNormals first.
        /// Faces without a full set of UVs, and triangles whose UVs have no area, add nothing.
        /// </summary>
        public void computeTangents()
        {
            Vector3[] tan1 = new Vector3[vertices.Length], tan2 = new Vector3[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                tan1[i] = new Vector3();
                tan2[i] = new Vector3();
            }
            object[][] uvs = faceVertexUvs.Length > 0 ? faceVertexUvs[0] : new object[0][];
            for (int f = 0; f < faces.Length && f < uvs.Length; f++)
            {
                int[] idx = faces[f].indices();
                if (uvs[f].Length < idx.Length) continue;
                addTriangleTangents(idx, uvs[f], 0, 1, idx.Length == 4 ? 3 : 2, tan1, tan2);
                if (idx.Length == 4) addTriangleTangents(idx, uvs[f], 1, 2, 3, tan1, tan2);
            }
            foreach (Face face in faces)
            {
                int[] idx = face.indices();
                face.vertexTangents = new Vector4[idx.Length];
                for (int k = 0; k < idx.Length; k++)
                {
                    Vector3 t = tan1[idx[k]];
                    Vector3 n = face.normal;
                    Vector3 tangent = t.clone().sub(n.clone().multiplyScalar(n.dot(t))).normalize();
                    double w = new Vector3().crossVectors(n, t).dot(tan2[idx[k]]) < 0 ? -1 : 1;
                    face.vertexTangents[k] = new Vector4(tangent.x, tangent.y, tangent.z, w);
                }
            }
        }

        private void addTriangleTangents(int[] idx, object[] uv, int a, int b, int c, Vector3[] tan1, Vector3[] tan2)
        {
            Vector3 va = vertices[idx[a]], vb = vertices[idx[b]], vc = vertices[idx[c]];
            UV uva = (UV)uv[a], uvb = (UV)uv[b], uvc = (UV)uv[c];
            double x1 = vb.x - va.x, x2 = vc.x - va.x, y1 = vb.y - va.y, y2 = vc.y - va.y, z1 = vb.z - va.z, z2 = vc.z - va.z;
            double s1 = uvb.u - uva.u, s2 = uvc.u - uva.u, t1 = uvb.v - uva.v, t2 = uvc.v - uva.v;
            double det = s1 * t2 - s2 * t1;
            if (det == 0) return;
            Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) / det, (t2 * y1 - t1 * y2) / det, (t2 * z1 - t1 * z2) / det);
            Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) / det, (s1 * y2 - s2 * y1) / det, (s1 * z2 - s2 * z1) / det);
            foreach (int k in new[] { a, b, c })
            {
                tan1[idx[k]].add(sdir);
                tan2[idx[k]].add(tdir);
            }
        }

        /// <summary>
        /// Transforms the vertices and face centroids by m, and turns the face normals by its
        /// rotation part.
        /// </summary>
        public void applyMatrix(Matrix4 m)
        {
            foreach (Vector3 v in vertices) m.multiplyVector3(v);
            foreach (Face f in faces)
            {
                m.rotateAxis(f.normal);
                m.multiplyVector3(f.centroid);
            }
        }
    }

    /// <summary>
    /// A UV sphere around the origin: rings from the top pole (y = radius) down to the bottom
    /// pole, widthSegments around. The faces touching a pole are Face3, the others Face4, all
    /// facing outward, with their UVs in layer 0. Null arguments take 50, 8 and 6; there are at
    /// least 3 segments around and 2 from pole to pole.
    /// </summary>
    public class SphereGeometry : Geometry
    {
        public SphereGeometry(double? radius, double? widthSegments, double? heightSegments)
        {
            double r = radius ?? 50;
            int ws = Math.Max(3, (int)Math.Floor(widthSegments ?? 8));
            int hs = Math.Max(2, (int)Math.Floor(heightSegments ?? 6));
            for (int y = 0; y <= hs; y++)
            {
                for (int x = 0; x <= ws; x++)
                {
                    double u = (double)x / ws, v = (double)y / hs;
                    AddVertex(new Vector3(
                        -r * Math.Cos(u * 2 * Math.PI) * Math.Sin(v * Math.PI),
                        r * Math.Cos(v * Math.PI),
                        r * Math.Sin(u * 2 * Math.PI) * Math.Sin(v * Math.PI)));
                }
            }
            for (int y = 0; y < hs; y++)
            {
                for (int x = 0; x < ws; x++)
                {
                    // v1 and v2 on ring y, v3 and v4 below them on ring y + 1.
                    int v1 = y * (ws + 1) + x + 1, v2 = y * (ws + 1) + x;
                    int v3 = v2 + ws + 1, v4 = v1 + ws + 1;
                    UV uv1 = new UV((x + 1.0) / ws, 1 - (double)y / hs), uv2 = new UV((double)x / ws, 1 - (double)y / hs);
                    UV uv3 = new UV((double)x / ws, 1 - (y + 1.0) / hs), uv4 = new UV((x + 1.0) / ws, 1 - (y + 1.0) / hs);
                    int f = faces.Length;
                    if (y == 0)
                    {
                        AddFace(new Face3(v1, v3, v4));
                        addUv(uv1, f); addUv(uv3, f); addUv(uv4, f);
                    }
                    else if (y == hs - 1)
                    {
                        AddFace(new Face3(v1, v2, v3));
                        addUv(uv1, f); addUv(uv2, f); addUv(uv3, f);
                    }
                    else
                    {
                        AddFace(new Face4(v1, v2, v3, v4));
                        addUv(uv1, f); addUv(uv2, f); addUv(uv3, f); addUv(uv4, f);
                    }
                }
            }
            computeCentroids();
            computeFaceNormals();
        }
    }
}
