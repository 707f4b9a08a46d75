using System.Collections.Generic;
using System.Runtime.Serialization;
using Xunit;

namespace Vector_Functions_3D.Tests
{
    public class RegistryTests
    {
        private static readonly Vector3 Axis = new Vector3(10, 3, 4);
        private const double HeightCurr = 2;

        // The scene point of shown coordinates, as the .3dvc open and the editors' Update place it:
        // x = axis.x - X, y = Y - height_curr, z = -(Z - axis.z).
        private static Vector3 Place(double x, double y, double z)
        {
            return new Vector3(Axis.x - x, y - HeightCurr, -(z - Axis.z));
        }

        // A mesh as the .3dvc open rebuilds it: the position at corner 1, vertex n-1 at corner n
        // relative to it.
        private static Geometry Corners(Vector3 position, params double[][] corners)
        {
            Geometry geometry = new Geometry();
            geometry.AddVertex(new Vector3());
            foreach (double[] c in corners)
            {
                Vector3 p = Place(c[0], c[1], c[2]);
                geometry.AddVertex(new Vector3(p.x - position.x, p.y - position.y, p.z - position.z));
            }
            return geometry;
        }

        private static void AssertShown(double x, double y, double z, double shownX, double shownY, double shownZ)
        {
            Assert.Equal(x, shownX, 9);
            Assert.Equal(y, shownY, 9);
            Assert.Equal(z, shownZ, 9);
        }

        // Save writes the shown corners after recomputeValues; open places them back with the
        // inverse; the new entries must show the same numbers.
        [Fact]
        public void ReopenedLinesAndPolygonsShowTheSavedCorners()
        {
            Vector3 linePos = Place(3, 5, 1);
            Line line = new Line(Corners(linePos, new[] { 7.0, -2, 6 }), new LineBasicMaterial(new Parameter())) { position = linePos };
            LineRegistry lr = new LineRegistry(linePos.y + HeightCurr, line, Axis);
            AssertShown(3, 5, 1, lr.PosX1, lr.PosY1, lr.PosZ1);
            AssertShown(7, -2, 6, lr.PosX2, lr.PosY2, lr.PosZ2);
            Assert.Equal(5, lr.Height, 9);

            Vector3 polyPos = Place(1, 1, 1);
            Geometry quad = Corners(polyPos, new[] { 4.0, 1, 1 }, new[] { 4.0, 3, 2 }, new[] { 1.0, 3, 2 });
            quad.AddFace(new Face4(3, 2, 1, 0));
            PolygonRegistry pr = new PolygonRegistry(polyPos.y + HeightCurr, new Mesh(quad, new MeshBasicMaterial(new Parameter())) { position = polyPos }, Axis);
            AssertShown(1, 1, 1, pr.PosX1, pr.PosY1, pr.PosZ1);
            AssertShown(4, 1, 1, pr.PosX2, pr.PosY2, pr.PosZ2);
            AssertShown(4, 3, 2, pr.PosX3, pr.PosY3, pr.PosZ3);
            AssertShown(1, 3, 2, pr.PosX4, pr.PosY4, pr.PosZ4);

            // After the axis and the working height move, the same scene shows other numbers.
            pr.recomputeValues(new Vector3(0, 0, 0), 0);
            AssertShown(-polyPos.x, polyPos.y, -polyPos.z, pr.PosX1, pr.PosY1, pr.PosZ1);
            Assert.Equal(0, pr.axis.x);
        }

        [Fact]
        public void TriangleShowsNoFourthCorner()
        {
            Vector3 pos = Place(1, 1, 1);
            Geometry triangle = Corners(pos, new[] { 4.0, 1, 1 }, new[] { 4.0, 3, 2 }, new[] { 9.0, 9, 9 });
            triangle.AddFace(new Face3(2, 1, 0));
            PolygonRegistry pr = new PolygonRegistry(pos.y + HeightCurr, new Mesh(triangle, new MeshBasicMaterial(new Parameter())) { position = pos }, Axis);
            AssertShown(4, 3, 2, pr.PosX3, pr.PosY3, pr.PosZ3);
            AssertShown(0, 0, 0, pr.PosX4, pr.PosY4, pr.PosZ4);
        }

        // Texts and lights stand at their position: the open and their editors set it straight
        // from X1, Y1, Z1.
        [Fact]
        public void TextsAndLightsShowTheirPosition()
        {
            Vector3 pos = Place(6, 8, -3);
            TextRegistry tr = new TextRegistry(pos.y + HeightCurr, "label", new Mesh(new Geometry(), new MeshBasicMaterial(new Parameter())) { position = pos }, Axis);
            LightRegistry lgr = new LightRegistry(pos.y + HeightCurr, new Mesh(new SphereGeometry(1.0, 6.0, 3.0), new MeshBasicMaterial(new Parameter())) { position = pos }, Axis);
            AssertShown(6, 8, -3, tr.PosX1, tr.PosY1, tr.PosZ1);
            AssertShown(6, 8, -3, lgr.PosX1, lgr.PosY1, lgr.PosZ1);
            Assert.Equal("label", tr.Text);
            Assert.Equal(8, lgr.Height, 9);
        }

        // Drawn entries take the next id of their kind; blank editor rows keep the caller's
        // (negative) id; a saved id read back moves the sequence past it.
        [Fact]
        public void IdsAreUniqueWithinEachKind()
        {
            LineRegistry first = new LineRegistry(0, new LineRegistry(false, -1).LineObj, Axis);
            LineRegistry second = new LineRegistry(0, new LineRegistry(false, -2).LineObj, Axis);
            Assert.True(second.LineId > first.LineId && first.LineId > 0);
            Assert.Equal(-7, new PolygonRegistry(false, -7).PolygonId);

            Object3DRegistry saved = new Object3DRegistry(first.LineId + 1000, new List<int> { 1 });
            Object3DRegistry added = new Object3DRegistry(new List<int> { 2 });
            Assert.True(added.Object3DId > saved.Object3DId);
        }

        // configureUVS places the corners where the UV configurator's reset puts its markers:
        // on a 200x100 image vertex 1 at (80,60) and 2 at (120,60); 3 at (100,40) for three
        // sides; 3 at (120,40) and 4 at (80,40) for four.
        [Fact]
        public void DefaultUvsForThreeAndFourSides()
        {
            TextureRegistry texture = (TextureRegistry)FormatterServices.GetUninitializedObject(typeof(TextureRegistry));
            texture.imageWidth = 200;
            texture.imageHeight = 100;

            texture.UvsSides = 3;
            texture.configureUVS();
            Assert.Equal(new[] { 0.4, 0.4, 0.6, 0.4, 0.5, 0.6 }, Flat(texture.Uvs));
            Assert.Equal(new[] { 80.0, 60, 120, 60, 100, 40 }, Flat(texture.UvsNoTranslate));

            texture.UvsSides = 4;
            texture.configureUVS();
            Assert.Equal(new[] { 0.4, 0.4, 0.6, 0.4, 0.6, 0.6, 0.4, 0.6 }, Flat(texture.Uvs));
            Assert.Equal(new[] { 80.0, 60, 120, 60, 120, 40, 80, 40 }, Flat(texture.UvsNoTranslate));
        }

        private static double[] Flat(List<UV> uvs)
        {
            List<double> values = new List<double>();
            foreach (UV uv in uvs)
            {
                values.Add(System.Math.Round(uv.u, 9));
                values.Add(System.Math.Round(uv.v, 9));
            }
            return values.ToArray();
        }

        // The faces as the editors build them: front 2,1,0 (3,2,1,0), back 0,1,2 (0,1,2,3), both.
        [Fact]
        public void SidesAndFaceAreReadFromTheFaces()
        {
            PolygonRegistry pr = new PolygonRegistry(false, -1);
            Assert.Equal(new[] { 4, 0 }, new[] { pr.getSideSelection(), pr.getFaceSelection() });

            pr.MeshObj.geometry.faces = new Face[] { new Face3(0, 1, 2) };
            Assert.Equal(new[] { 3, 1 }, new[] { pr.getSideSelection(), pr.getFaceSelection() });
            Assert.Equal("DOUBLE", pr.Face);

            pr.MeshObj.geometry.faces = new Face[] { new Face4(0, 1, 2, 3), new Face4(3, 2, 1, 0) };
            pr.recomputeValues(Axis, HeightCurr);
            Assert.Equal(new[] { 4, 2 }, new[] { pr.SideSelected, pr.FaceSelected });
            Assert.Equal("MIRROR", pr.Face);
        }
    }
}
