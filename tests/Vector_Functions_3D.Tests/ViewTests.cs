/*
 * Checks the renderer's painter's list and the camera and view arithmetic. RenderListTests builds
 * a scene and runs RenderList.build with a fixed 200 x 100 canvas, axis and height. It then
 * inspects the resulting items, overlays and counters. ViewMathTests and CameraMovesTests call
 * static helpers on a fresh camera and compare the outcome with hand-worked numbers. Each test
 * builds its own camera, so no state carries over between tests; the only shared piece is
 * AssertPixels, which ViewMathTests also uses.
 */
using System;
using System.Linq;
using Xunit;

namespace Vector_Functions_3D.Tests
{
    /// <summary>The renderer's painter's list and the view arithmetic (pixels, zoom, pointer).</summary>
    public class RenderListTests
    {
        /// <summary>
        /// Compares pixel arrays element by element to 9 decimal places, after first checking that
        /// the lengths match.
        /// </summary>
        internal static void AssertPixels(double[] expected, double[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 9);
        }

        // Camera at the origin looking down -z, 90 degrees high, on a 200 x 100 canvas.
        private static Camera MakeCamera()
        {
            // The aspect ratio of 2 matches the 200 x 100 canvas used in Build. The near plane of
            // 0.1 is where crossing segments are cut.
            Camera camera = new Camera(90, 2, 0.1, 1000);
            camera.target.set(0, 0, -1);
            camera.updateMatrixWorld(true);
            return camera;
        }

        private static RenderList Build(Scene scene, bool coordinates = false)
        {
            RenderList list = new RenderList();
            // The axis (10,-5,20) and height 5 only matter for coordinate labels. A shown point is
            // X = 10 - x, Y = y + 5, Z = 20 - z.
            list.build(scene, MakeCamera(), new Projector(), 200, 100, coordinates, new Vector3(10, -5, 20), 5);
            return list;
        }

        private static Line MakeLine(params Vector3[] points)
        {
            Geometry g = new Geometry();
            foreach (Vector3 p in points) g.AddVertex(p);
            return new Line(g, new LineBasicMaterial(new Parameter()));
        }

        // A square at depth z, wound counter-clockwise as the camera sees it (or clockwise).
        private static Mesh MakeSquare(double z, bool facing = true)
        {
            Geometry g = new Geometry();
            g.AddVertex(new Vector3(-1, -1, z));
            g.AddVertex(new Vector3(1, -1, z));
            g.AddVertex(new Vector3(1, 1, z));
            g.AddVertex(new Vector3(-1, 1, z));
            g.AddFace(facing ? new Face4(0, 1, 2, 3) : new Face4(3, 2, 1, 0));
            return new Mesh(g, new MeshBasicMaterial(new Parameter()));
        }

        [Fact]
        public void VerticesProjectToCanvasPixels()
        {
            Scene scene = new Scene();
            Line line = MakeLine(new Vector3(0, 0, -2), new Vector3(1, 0.5, -2));
            line.position.set(0, 0, -1);
            scene.add(line);
            // With the line placed at z -1, both ends sit 3 units ahead. Since tan(45°) = 1, x
            // maps to 100 + x/(3·2)·100 and y maps to 50 - y/3·50.
            RenderItem segment = Build(scene).items.Single();
            AssertPixels(new[] { 100, 100 + 1.0 / 3 / 2 * 100 }, segment.x);
            AssertPixels(new[] { 50, 50 - 0.5 / 3 * 50 }, segment.y);
            Assert.Equal(3, segment.depth, 9);
        }

        [Fact]
        public void SegmentCrossingTheNearPlaneIsCutThere()
        {
            Scene scene = new Scene();
            scene.add(MakeLine(new Vector3(0, 0, -2), new Vector3(0, 0, 2)));
            scene.add(MakeLine(new Vector3(0, 0, 1), new Vector3(0, 0, 2)));
            // The second line lies wholly behind the camera and leaves no item, so Single holds
            // only the cut one.
            RenderItem segment = Build(scene).items.Single();
            // The depth is the mean of the end depths after the cut: the far end is at 2 and the
            // cut end at the near plane, 0.1.
            Assert.Equal((2 + 0.1) / 2, segment.depth, 9);
        }

        [Fact]
        public void FacesComeFarToNearAndBackFacesAreLeftOut()
        {
            Scene scene = new Scene();
            Mesh near = MakeSquare(-3), far = MakeSquare(-8), back = MakeSquare(-5, false);
            scene.add(near);
            scene.add(back);
            scene.add(far);
            RenderList list = Build(scene);
            // The clockwise square at -5 is culled, and the other two come back ordered farthest
            // first.
            Assert.Equal(new Object3D[] { far, near }, list.items.Select(i => i.source));
            // faceCount still counts the culled square, giving 3 faces.
            Assert.Equal(3, list.faceCount);
        }

        [Fact]
        public void OverlayTextsGoOnTopAndCountsSkipTextsAndHelpers()
        {
            Scene scene = new Scene();
            Mesh text = MakeSquare(-10), overlay = MakeSquare(-2), light = new Mesh(new SphereGeometry(1, 6, 3), new MeshBasicMaterial(new Parameter()));
            text.material.name = overlay.material.name = "text";
            text.position.set(0, 0, -10);
            overlay.position.set(0, 0, -2);
            overlay.material.overlay = true;
            light.material.name = "light";
            light.position.set(0, 0, -20);
            Object3D helper = new Object3D();
            helper.add(MakeLine(new Vector3(0, 0, -1), new Vector3(0, 1, -1)));
            foreach (Object3D o in new Object3D[] { overlay, text, light, helper, MakeLine(new Vector3(0, 0, -1), new Vector3(1, 0, -1)) }) scene.add(o);
            // Neither the helper's child line nor the line given to the shape in progress adds to
            // lineCount.
            new ShapeInProgress().Start(scene, ShapeInProgress.Kind.POLYGON, new Vector3(0, 0, -1), MakeLine(new Vector3(), new Vector3(1, 1, 0)));
            RenderList list = Build(scene);
            Assert.Equal(new[] { overlay }, list.overlays.Select(i => i.source));
            Assert.Contains(list.items, i => i.source == text && i.kind == RenderItem.Kind.Text);
            // Only the one plain line counts as a line. The text squares add no faces, and the
            // sphere named "light" counts as a light.
            Assert.Equal(new[] { 1, 1, 0 }, new[] { list.lineCount, list.lightCount, list.faceCount });
        }

        [Fact]
        public void CoordinateLabelsShowVcoordinateOrShownCoordinates()
        {
            Scene scene = new Scene();
            Line line = MakeLine(new Vector3(2, 1, -4), new Vector3(1, 0, -4));
            line.geometry.vertices[0].vcoordinate = "8,6,24";
            scene.add(line);
            // The second vertex has no vcoordinate, so its label is derived: 10 - 1 = 9, 0 + 5 =
            // 5, 20 - (-4) = 24.
            Assert.Equal(new[] { "8,6,24", "9,5,24" }, Build(scene, true).overlays.Select(i => i.text));
        }
    }

    public class ViewMathTests
    {
        private static Camera MakeCamera()
        {
            // The off-axis position and target make these checks run on a general camera
            // orientation. The 1.5 aspect matches the 300 x 200 canvas.
            Camera camera = new Camera(60, 1.5, 0.1, 1000);
            camera.position.set(3, 4, 5);
            camera.target.set(-2, 1, -7);
            camera.updateMatrixWorld(true);
            return camera;
        }

        [Fact]
        public void ZoomNarrowsOrWidensTheViewByOneStepWithinBounds()
        {
            // One wheel step divides or multiplies the field of view by ZoomFactor. At MinFov or
            // MaxFov it does not pass the bound.
            Assert.Equal(45 / ViewMath.ZoomFactor, ViewMath.zoomFov(45, 1), 9);
            Assert.Equal(45 * ViewMath.ZoomFactor, ViewMath.zoomFov(45, -1), 9);
            Assert.Equal(ViewMath.MinFov, ViewMath.zoomFov(ViewMath.MinFov, 1));
            Assert.Equal(ViewMath.MaxFov, ViewMath.zoomFov(ViewMath.MaxFov, -1));
        }

        [Fact]
        public void PointerGoesUnderTheMouseAtItsDepthPlusWheelSteps()
        {
            Camera camera = MakeCamera();
            Vector3 current = new Vector3(0, 0, -2);
            double depth = ViewMath.viewDepth(camera, current);

            // With zero wheel steps the pointer keeps the current point's view depth and projects
            // back onto pixel (40,70).
            Vector3 placed = ViewMath.placePointer(camera, current, 40, 70, 300, 200, 0);
            Assert.Equal(depth, ViewMath.viewDepth(camera, placed), 9);
            RenderListTests.AssertPixels(new[] { 40.0, 70.0 }, ViewMath.toPixel(camera, placed, 300, 200));

            Vector3 deeper = ViewMath.placePointer(camera, current, 40, 70, 300, 200, 2);
            Assert.Equal(depth + 2 * ViewMath.DepthStep, ViewMath.viewDepth(camera, deeper), 9);
            // Each step adds DepthStep along the view. A large negative count stops at
            // MinPointerDepth rather than going behind the camera.
            Vector3 nearest = ViewMath.placePointer(camera, current, 40, 70, 300, 200, -1000);
            Assert.Equal(ViewMath.MinPointerDepth, ViewMath.viewDepth(camera, nearest), 9);
        }

        [Fact]
        public void TypedCoordinateRepositionsOnlyThatShownCoordinate()
        {
            Vector3 axis = new Vector3(10, -5, 20), world = new Vector3(4, 1, 7);
            // The index picks the shown coordinate that gets the typed value 2; the other two
            // world coordinates are kept.
            Vector3 x = ViewMath.reposition(world, axis, 5, 0, 2);
            Vector3 y = ViewMath.reposition(world, axis, 5, 1, 2);
            Vector3 z = ViewMath.reposition(world, axis, 5, 2, 2);
            // The worked values are x = 10 - 2 = 8, y = 2 - 5 = -3, and z = -(2 - 20) = 18.
            Assert.Equal(new[] { 8.0, 1, 7 }, new[] { x.x, x.y, x.z });
            Assert.Equal(new[] { 4.0, -3, 7 }, new[] { y.x, y.y, y.z });
            Assert.Equal(new[] { 4.0, 1, 18 }, new[] { z.x, z.y, z.z });
        }

        [Fact]
        public void TriangleMapTakesImagePointsToCanvasPoints()
        {
            double[] sx = { 10, 50, 20 }, sy = { 5, 15, 40 }, tx = { 0, 1, 0 }, ty = { 0, 0, 1 };
            // The six numbers form an affine map: canvas x = u·m0 + v·m2 + m4 and canvas y = u·m1
            // + v·m3 + m5.
            double[] m = ViewMath.triangleMap(sx, sy, tx, ty);
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(sx[i], tx[i] * m[0] + ty[i] * m[2] + m[4], 9);
                Assert.Equal(sy[i], tx[i] * m[1] + ty[i] * m[3] + m[5], 9);
            }
            // Collinear image points give no unique map, so null comes back.
            Assert.Null(ViewMath.triangleMap(sx, sy, new double[] { 0, 1, 2 }, new double[] { 0, 1, 2 }));
        }

        [Fact]
        public void UnitsScaleSpansTheFewestOneTwoFiveStepsThatReachItsLength()
        {
            // The results follow the ratios 60/14 ≈ 4.29 → 5, 60/7 ≈ 8.57 → 10 and 60/400 = 0.15 →
            // 0.2. Each is the next value of the 1, 2, 5 × 10^k series at or above the ratio.
            Assert.Equal(5, ViewMath.scaleSteps(14, 60));
            Assert.Equal(10, ViewMath.scaleSteps(7, 60));
            Assert.Equal(0.2, ViewMath.scaleSteps(400, 60), 9);
        }
    }

    public class CameraMovesTests
    {
        private static Camera MakeCamera()
        {
            // The view direction is (3,0,4), length 5, unit (0.6,0,0.8). The moves read position
            // and target only, so no matrix update is made here.
            Camera camera = new Camera(45, 1, 0.1, 1000);
            camera.position.set(1, 2, 3);
            camera.target.set(4, 2, 7);
            return camera;
        }

        private static void AssertVector(double x, double y, double z, Vector3 v)
        {
            Assert.Equal(new[] { x, y, z }, new[] { v.x, v.y, v.z }.Select(c => Math.Round(c, 9)));
        }

        [Fact]
        public void ForwardSidewaysAndVerticalStepsCarryTheTargetAlong()
        {
            Camera camera = MakeCamera();
            // A forward step of 10 adds (6,0,8) to both position and target.
            CameraMoves.moveForward(camera, 10);
            AssertVector(7, 2, 11, camera.position);
            AssertVector(10, 2, 15, camera.target);
            // A positive sideways step moves along (-0.8,0,0.6): 5 of it is (-4,0,3), and the
            // target moves by the same amount.
            CameraMoves.moveSideways(camera, 5);
            AssertVector(3, 2, 14, camera.position);
            CameraMoves.moveVertically(camera, -1);
            AssertVector(3, 1, 14, camera.position);
            AssertVector(6, 1, 18, camera.target);
        }

        [Fact]
        public void ForwardStepStaysOnTheGroundWhenLookingDown()
        {
            Camera camera = MakeCamera();
            camera.target.set(4, -10, 7);
            // Only the level part of the view direction is used, so -5 moves by (-3,0,-4) and y
            // stays at 2.
            CameraMoves.moveForward(camera, -5);
            AssertVector(-2, 2, -1, camera.position);
        }

        [Fact]
        public void RadialMoveKeepsDistanceToTheCentreRadialFactorAhead()
        {
            Camera camera = MakeCamera();
            // The centre is set 20 units ahead along the view, at (13,2,19). The camera then moves
            // 3 units of arc around it.
            CameraMoves.orbit(camera, 3, 20);
            AssertVector(1 + 3 * 4, 2, 3 + 4 * 4, camera.target);
            Vector3 offset = camera.position.clone().sub(camera.target);
            Assert.Equal(20, offset.length(), 9);
            // An arc of 3 on radius 20 turns the offset by 0.15 radians away from straight behind
            // the centre.
            Assert.Equal(3 / 20.0, Math.Acos(offset.dot(new Vector3(-0.6, 0, -0.8)) / 20), 9);
            Assert.True(camera.position.clone().sub(new Vector3(1, 2, 3)).dot(new Vector3(-0.8, 0, 0.6)) > 0);
        }

        [Fact]
        public void LookTurnsTheViewAboutTheCameraUpToTheLimit()
        {
            Camera camera = MakeCamera();
            // Looking up 30° keeps the length at 5 and raises d.y to 5·sin 30° = 2.5.
            CameraMoves.look(camera, 30);
            Vector3 d = camera.target.clone().sub(camera.position);
            Assert.Equal(5, d.length(), 9);
            Assert.Equal(2.5, d.y, 9);
            CameraMoves.look(camera, 100);
            d = camera.target.clone().sub(camera.position);
            // The extra 100° is cut at MaxPitchDegrees. The level heading stays (0.6,0,0.8), as
            // the z share of 0.8 shows.
            Assert.Equal(5 * Math.Sin(CameraMoves.MaxPitchDegrees * Math.PI / 180), d.y, 9);
            Assert.Equal(0.8, d.z / Math.Sqrt(d.x * d.x + d.z * d.z), 9);
        }
    }
}
