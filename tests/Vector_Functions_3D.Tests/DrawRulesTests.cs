using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Vector_Functions_3D.Tests
{
    // The rules of the drawing modes (World3D.Draw.cs) that need no WPF.
    public class DrawRulesTests
    {
        private static void AssertVector(double x, double y, double z, Vector3 v)
        {
            Assert.Equal(x, v.x, 9);
            Assert.Equal(y, v.y, 9);
            Assert.Equal(z, v.z, 9);
        }

        // Distance of p from the y axis.
        private static double Radial(Vector3 p)
        {
            return Math.Sqrt(p.x * p.x + p.z * p.z);
        }

        // Extruder mode: bottom radius at the first click, top radius at the pointer, rings of
        // segments around and along, sides facing out; closed ends are fans facing down and up.
        [Fact]
        public void ExtrusionHasRingsOfItsRadiiAndOutwardSidesAndClosedEnds()
        {
            Geometry open = DrawRules.Extrusion(new Vector3(0, 10, 0), 2, 5, 4, 2, true, 0);
            Assert.Equal(4 * 3, open.vertices.Length);
            Assert.Equal(8, open.faces.Count(f => f is Face4));
            Assert.All(open.vertices.Take(4), v => { Assert.Equal(0, v.y, 9); Assert.Equal(5, Radial(v), 9); });
            Assert.All(open.vertices.Skip(4).Take(4), v => { Assert.Equal(5, v.y, 9); Assert.Equal(3.5, Radial(v), 9); });
            Assert.All(open.vertices.Skip(8), v => { Assert.Equal(10, v.y, 9); Assert.Equal(2, Radial(v), 9); });
            Assert.All(open.faces, f => Assert.True(f.normal.x * f.centroid.x + f.normal.z * f.centroid.z > 0));

            Geometry closed = DrawRules.Extrusion(new Vector3(0, 10, 0), 2, 5, 4, 2, false, 0);
            Assert.Equal(4 * 3 + 2, closed.vertices.Length);
            Face[] caps = closed.faces.Where(f => f is Face3).ToArray();
            Assert.Equal(8, caps.Length);
            Assert.Equal(4, caps.Count(f => f.normal.y < -0.999 && Math.Abs(f.centroid.y) < 1e-9));
            Assert.Equal(4, caps.Count(f => f.normal.y > 0.999 && Math.Abs(f.centroid.y - 10) < 1e-9));
        }

        // A radius of 0 makes a cone: triangles meet at the tip, and that end gets no cap. The
        // rotation turns the rings about the axis.
        [Fact]
        public void ExtrusionTurnsByItsRotationAndEndsInATipAtRadiusZero()
        {
            Geometry cone = DrawRules.Extrusion(new Vector3(0, 10, 0), 0, 5, 4, 1, false, 0);
            Assert.Equal(4, cone.faces.Count(f => f is Face3 && f.normal.y > 0));
            Assert.Equal(4, cone.faces.Count(f => f.normal.y < -0.999));
            Assert.Equal(8, cone.faces.Length);
            Assert.All(cone.faces, f => Assert.Equal(1, f.normal.length(), 9));

            Geometry plain = DrawRules.Extrusion(new Vector3(0, 10, 0), 5, 5, 4, 1, true, 0);
            Geometry turned = DrawRules.Extrusion(new Vector3(0, 10, 0), 5, 5, 4, 1, true, Math.PI / 4);
            Vector3 a = plain.vertices[0], b = turned.vertices[0];
            Assert.Equal(5, Radial(b), 9);
            Assert.Equal(Math.Cos(Math.PI / 4), (a.x * b.x + a.z * b.z) / 25, 9);
        }

        // Plane mode: as long as from the first click to the pointer, the width across, a grid of
        // segments; level it faces up, a quarter turn stands it on its side.
        [Fact]
        public void PlaneSpansLengthAndWidthInSegmentsAndTurnsAboutItsLength()
        {
            Geometry plane = DrawRules.Plane(new Vector3(10, 0, 0), 4, 4, 2, 0);
            Assert.Equal(5 * 3, plane.vertices.Length);
            Assert.Equal(8, plane.faces.Length);
            Assert.Equal(new[] { 0.0, 5, 10 }, plane.vertices.Select(v => v.x).Distinct().OrderBy(x => x));
            Assert.Equal(new[] { -2.0, -1, 0, 1, 2 }, plane.vertices.Select(v => Math.Round(v.z, 9)).Distinct().OrderBy(z => z));
            Assert.All(plane.faces, f => AssertVector(0, 1, 0, f.normal));

            Geometry turned = DrawRules.Plane(new Vector3(10, 0, 0), 4, 4, 2, Math.PI / 2);
            Assert.All(turned.vertices, v => Assert.Equal(0, v.z, 9));
            Assert.All(turned.faces, f => AssertVector(0, 0, 1, f.normal));
        }

        // Sphere mode: the pointer's distance is the radius; the rotation turns it about y.
        [Fact]
        public void SphereHasItsRadiusAndTurnsAboutY()
        {
            Geometry plain = DrawRules.Sphere(2, 8, 5, 0);
            Geometry turned = DrawRules.Sphere(2, 8, 5, Math.PI / 2);
            Assert.Equal(9 * 6, turned.vertices.Length);
            Assert.All(turned.vertices, v => Assert.Equal(2, v.length(), 9));
            Vector3 p = plain.vertices[10], q = turned.vertices[10];
            AssertVector(p.z, p.y, -p.x, q);
            Assert.All(turned.faces, f => Assert.True(f.normal.dot(f.centroid) > 0));
        }

        // Polygon mode and the polygon editor: SINGLE winds backwards, DOUBLE forwards with the
        // UVs turned, MIRROR both; a triangle keeps a fourth vertex at its position.
        [Fact]
        public void PolygonFacesAndUvsFollowSidesAndFaceType()
        {
            List<UV> uvs = new List<UV> { new UV(0, 0), new UV(1, 0), new UV(1, 1), new UV(0, 1) };
            Vector3[] square = { new Vector3(1, 1, 1), new Vector3(3, 1, 1), new Vector3(3, 3, 1), new Vector3(1, 3, 1) };

            Mesh single = DrawRules.Polygon(square, (int)World3D.FaceType.SINGLE, uvs, new MeshBasicMaterial(new Parameter()));
            AssertVector(1, 1, 1, single.position);
            AssertVector(2, 2, 0, single.geometry.vertices[2]);
            Assert.Equal(new[] { 3, 2, 1, 0 }, single.geometry.faces.Single().indices());
            Assert.Equal(new[] { 0.0, 1, 1, 0 }, single.geometry.faceVertexUvs[0][0].Select(uv => ((UV)uv).u));
            AssertVector(0, 0, -1, single.geometry.faces[0].normal);

            Mesh mirror = DrawRules.Polygon(square, (int)World3D.FaceType.MIRROR, uvs, new MeshBasicMaterial(new Parameter()));
            Assert.Equal(new[] { 0, 1, 2, 3 }, mirror.geometry.faces[0].indices());
            Assert.Equal(new[] { 3, 2, 1, 0 }, mirror.geometry.faces[1].indices());
            Assert.Equal(new[] { 1.0, 0, 0, 1 }, mirror.geometry.faceVertexUvs[0][0].Select(uv => ((UV)uv).u));
            Assert.Equal(new[] { 1.0, 1, 0, 0 }, mirror.geometry.faceVertexUvs[0][0].Select(uv => ((UV)uv).v));
            AssertVector(0, 0, 1, mirror.geometry.faces[0].normal);

            Mesh triangle = DrawRules.Polygon(square.Take(3).ToArray(), (int)World3D.FaceType.DOUBLE, null, new MeshBasicMaterial(new Parameter()));
            Assert.Equal(4, triangle.geometry.vertices.Length);
            AssertVector(0, 0, 0, triangle.geometry.vertices[3]);
            Face3 face = Assert.IsType<Face3>(triangle.geometry.faces.Single());
            Assert.Equal(new[] { 0, 1, 2 }, face.indices());
            Assert.All(triangle.geometry.faceVertexUvs[0][0], uv => Assert.Equal(1, ((UV)uv).u));

            Mesh unknown = DrawRules.Polygon(square.Take(3).ToArray(), 7, null, new MeshBasicMaterial(new Parameter()));
            Assert.Equal(new[] { 2, 1, 0 }, unknown.geometry.faces.Single().indices());
        }

        // A fixed shape becomes one polygon per face: "Front Faced" polygons face as the shape's
        // faces, "Back Faced" the other way, "Double Faced" both.
        [Fact]
        public void FixedShapeFacesBecomePolygonsFacingByFaceType()
        {
            Geometry shape = DrawRules.Extrusion(new Vector3(0, 4, 0), 1, 1, 3, 1, false, 0);
            Vector3 start = new Vector3(5, 0, 0);
            List<Vector3[]> corners = DrawRules.FaceCorners(shape, start);
            Assert.Equal(shape.faces.Length, corners.Count);

            for (int f = 0; f < shape.faces.Length; f++)
            {
                Mesh front = DrawRules.Polygon(corners[f], DrawRules.ShapeFaceSelection(1), null, new MeshBasicMaterial(new Parameter()));
                Mesh back = DrawRules.Polygon(corners[f], DrawRules.ShapeFaceSelection(2), null, new MeshBasicMaterial(new Parameter()));
                Mesh both = DrawRules.Polygon(corners[f], DrawRules.ShapeFaceSelection(0), null, new MeshBasicMaterial(new Parameter()));
                Vector3 n = shape.faces[f].normal;
                Assert.Equal(1, front.geometry.faces.Single().normal.dot(n), 9);
                Assert.Equal(-1, back.geometry.faces.Single().normal.dot(n), 9);
                Assert.Equal(2, both.geometry.faces.Length);
                Vector3 first = shape.vertices[shape.faces[f].indices().Last()].clone().add(start);
                AssertVector(first.x, first.y, first.z, front.position);
            }
        }

        // Snapping: the nearest corner within the threshold, the threshold itself included.
        [Fact]
        public void SnapTakesTheNearestCornerWithinTheThreshold()
        {
            Vector3[] corners = { new Vector3(10, 0, 0), new Vector3(2, 0, 0), new Vector3(0, 3, 0) };
            Assert.Same(corners[1], DrawRules.Snap(new Vector3(0, 0, 0), corners, 3));
            Assert.Same(corners[2], DrawRules.Snap(new Vector3(0, 1, 0), corners, 3));
            Assert.Same(corners[1], DrawRules.Snap(new Vector3(-1, 0, 0), corners, 3));
            Assert.Null(DrawRules.Snap(new Vector3(-1.01, 0, 0), corners.Take(2), 3));
            Assert.Null(DrawRules.Snap(new Vector3(6, 0, 0), corners, 3));
        }

        // A polygon in progress shows its points and the pointer, closed once two points are set;
        // cancelling takes its outline out of the scene and forgets its points.
        [Fact]
        public void ShapeInProgressShowsItsOutlineAndCancelLeavesNothing()
        {
            Scene scene = new Scene();
            ShapeInProgress shape = new ShapeInProgress();
            shape.Start(scene, ShapeInProgress.Kind.POLYGON, new Vector3(1, 0, 0), new Line(new Geometry(), new LineBasicMaterial(new Parameter())));
            shape.points.Add(new Vector3(1, 2, 0));
            Geometry outline = DrawRules.Outline(shape.points, new Vector3(3, 2, 0), true);
            Assert.Equal(new[] { 0.0, 2, 2, 0 }, outline.vertices.Select(v => v.y));
            AssertVector(2, 2, 0, outline.vertices[2]);
            Assert.Equal(2, DrawRules.Outline(shape.points.Take(1).ToList(), new Vector3(3, 2, 0), true).vertices.Length);

            Object3D temp = shape.temp;
            shape.Start(scene, ShapeInProgress.Kind.SPHERE, new Vector3(), new Mesh(new Geometry(), new MeshBasicMaterial(new Parameter())));
            Assert.DoesNotContain(temp, scene.children);
            Assert.Single(shape.points);

            shape.Clear(scene);
            Assert.Empty(scene.children);
            Assert.Empty(shape.points);
            Assert.Null(shape.temp);
            Assert.Equal(ShapeInProgress.Kind.NONE, shape.kind);
        }
    }
}
