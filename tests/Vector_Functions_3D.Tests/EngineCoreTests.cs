/*
 * Checks pieces of the engine that need no WPF: turning geometry and a position about a pivot,
 * bounding box centres, face centroids and normals from winding, per-face UV grouping, sphere
 * geometry, colour channels and projection of a vertex to the screen. Each test builds its own
 * objects, so no state is shared and the tests can run in any order.
 */
using System;
using System.Linq;
using Xunit;

namespace Vector_Functions_3D.Tests
{
    public class EngineCoreTests
    {
        /// <summary>
        /// Compares each component to 9 decimal places, so rounding left by sines and cosines, such
        /// as cos(π/2) ≈ 6e-17, still passes.
        /// </summary>
        private static void AssertVector(double x, double y, double z, Vector3 v)
        {
            Assert.Equal(x, v.x, 9);
            Assert.Equal(y, v.y, 9);
            Assert.Equal(z, v.z, 9);
        }

        // The Object 3D rotate job (MainWindow.Object3DRotateAndInputs.cs): the geometry turns about its own origin,
        // the position swings about the pivot by the same quaternion.
        [Fact]
        public void RotationTurnsGeometryInPlaceAndPositionAboutThePivot()
        {
            Geometry geometry = new Geometry();
            geometry.AddVertex(new Vector3(1, 0, 0));
            geometry.AddVertex(new Vector3(0, 0, 2));
            Vector3 position = new Vector3(2, 0, 0), pivot = new Vector3(1, 0, 0);

            Quaternion quat = new Quaternion();
            quat.setFromAxisAngle(new Vector3(0, 0, 1), Math.PI / 2);
            geometry.applyMatrix(new Matrix4().setRotationFromQuaternion(quat));
            // Trace: (2,0,0) minus pivot (1,0,0) is (1,0,0), a quarter turn about z gives (0,1,0),
            // and adding the pivot back gives (1,1,0).
            position.sub(pivot);
            position.applyQuaternion(quat);
            position.add(pivot);

            AssertVector(0, 1, 0, geometry.vertices[0]);
            // The vertex (0,0,2) lies on the z axis of the turn, so it does not move.
            AssertVector(0, 0, 2, geometry.vertices[1]);
            AssertVector(1, 1, 0, position);
        }

        [Fact]
        public void BoundingBoxCentreIsMidpointOfExtremes()
        {
            Geometry geometry = new Geometry();
            // With no vertices at all, the centre is asserted to be the origin.
            geometry.computeBoundingBox();
            AssertVector(0, 0, 0, geometry.boundingBox.center());

            geometry.AddVertex(new Vector3(1, 1, 1));
            geometry.AddVertex(new Vector3(2, 4, -6));
            geometry.AddVertex(new Vector3(0, 0, 0));
            geometry.computeBoundingBox();
            // The extremes are min (0,0,-6) and max (2,4,1), whose midpoints are (1, 2, -2.5).
            AssertVector(1, 2, -2.5, geometry.boundingBox.center());
        }

        // Front faces are wound 2,1,0 (3,2,1,0 for quads) and back faces 0,1,2: the normals must
        // point opposite ways.
        [Fact]
        public void CentroidsAndNormalsFollowCornersAndWinding()
        {
            Geometry geometry = new Geometry();
            geometry.AddVertex(new Vector3(0, 0, 0));
            geometry.AddVertex(new Vector3(2, 0, 0));
            geometry.AddVertex(new Vector3(2, 2, 0));
            geometry.AddVertex(new Vector3(0, 2, 0));
            // Corners 0,1,2,3 run anticlockwise when seen from +z, so the quad's normal is +z; the
            // triangle 2,1,0 runs the other way and gets -z.
            geometry.AddFace(new Face4(0, 1, 2, 3));
            geometry.AddFace(new Face3(2, 1, 0));
            geometry.computeCentroids();
            geometry.computeFaceNormals();

            AssertVector(1, 1, 0, geometry.faces[0].centroid);
            AssertVector(0, 0, 1, geometry.faces[0].normal);
            // The centroid is the mean of (2,2,0), (2,0,0) and (0,0,0), which is (4/3, 2/3, 0).
            AssertVector(4 / 3.0, 2 / 3.0, 0, geometry.faces[1].centroid);
            AssertVector(0, 0, -1, geometry.faces[1].normal);
        }

        // The editors empty faceVertexUvs, then add each face's UVs under its index
        // (PolygonEditor.xaml.cs "Both Sides"); the .3dvc writer reads them back by face.
        [Fact]
        public void AddUvGroupsUvsPerFaceInOrder()
        {
            Geometry geometry = new Geometry();
            geometry.faceVertexUvs = new object[][][] { };
            // Face 1 gets its UVs before face 0 gets any, so the layer must grow to two entries,
            // and face 0's UV is placed afterwards at index 0.
            geometry.addUv(new UV(0, 1), 1);
            geometry.addUv(new UV(0.5, 1), 1);
            geometry.addUv(new UV(0.5, 0), 1);
            geometry.addUv(new UV(0, 0), 0);

            object[][] layer = geometry.faceVertexUvs[0];
            Assert.Equal(2, layer.Length);
            Assert.Single(layer[0]);
            Assert.Equal(new[] { 0.0, 0.5, 0.5 }, layer[1].Select(uv => ((UV)uv).u));
            Assert.Equal(new[] { 1.0, 1.0, 0.0 }, layer[1].Select(uv => ((UV)uv).v));
        }

        // The light marker of the .3dvc reader: radius 1, 6 by 3 segments.
        [Fact]
        public void SphereHasRingsOfVerticesOnItsRadiusAndOutwardFaces()
        {
            SphereGeometry sphere = new SphereGeometry(1.0, 6.0, 3.0);

            // 6 segments around and 3 down give (6+1)·(3+1) = 28 vertices; the triangles are the
            // 12 faces at the two poles and the 6 quads form the middle band.
            Assert.Equal(7 * 4, sphere.vertices.Length);
            Assert.All(sphere.vertices, v => Assert.Equal(1, v.length(), 9));
            Assert.Equal(12, sphere.faces.Count(f => f is Face3));
            Assert.Equal(6, sphere.faces.Count(f => f is Face4));
            Assert.All(sphere.faces, f => Assert.True(f.normal.dot(f.centroid) > 0));
            for (int f = 0; f < sphere.faces.Length; f++)
                Assert.Equal(sphere.faces[f].indices().Length, sphere.faceVertexUvs[0][f].Length);
        }

        [Fact]
        public void ColorConvertsBetweenHexUnitAndByteChannels()
        {
            // 0x33 is 51, and 51 / 255 = 0.2 on the unit scale.
            Color color = new Color(0x3366CC);
            Assert.Equal(0.2, color.r, 9);
            Assert.Equal(new[] { 0x33, 0x66, 0xCC }, new[] { color.R(), color.G(), color.B() });
            Assert.Equal(0x3366CC, color.getHex());

            // Setting the unit channel to 0.6 reads back as byte 153.
            color.g = 153 / 255.0;
            Assert.Equal(153, color.G());
        }

        // A camera at (10,0,0) looking at the origin sees world -Z to its right. fov 90 and
        // aspect 2 put a point 1 right and 1 up at depth 10 at (0.05, 0.1).
        [Fact]
        public void ProjectorMapsAPointOfAnObjectToScreenCoordinates()
        {
            Camera camera = new Camera(90, 1, 1, 100);
            camera.position = new Vector3(10, 0, 0);
            camera.aspect = 2;
            // The aspect is changed after construction, so the projection matrix is rebuilt to use
            // it.
            camera.updateProjectionMatrix();
            Mesh mesh = new Mesh(new Geometry(), new MeshBasicMaterial(new Parameter()));
            mesh.position = new Vector3(0, 0, -1);
            // This makes matrixWorld carry the mesh's position (0,0,-1), so the vertex (0,1,0)
            // lands at world (0,1,-1).
            mesh.updateMatrixWorld(true);

            Projector projector = new Projector();
            projector.updateViewProjectionMatrix(camera);
            RenderableVertex v = projector.projectVertex(new Vector3(0, 1, 0), mesh.matrixWorld);

            AssertVector(0, 1, -1, v.positionWorld);
            // With fov 90, tan 45° = 1: y = 1 / 10 = 0.1, and x = 1 / (10 · 2) = 0.05 because the
            // aspect is 2; w keeps the depth of 10.
            Assert.Equal(0.05, v.positionScreen.x, 9);
            Assert.Equal(0.1, v.positionScreen.y, 9);
            Assert.Equal(10, v.positionScreen.w, 9);
            Assert.InRange(v.positionScreen.z, -1, 1);
        }
    }
}
