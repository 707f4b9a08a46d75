using System;

namespace Vector_Functions_3D
{
    /// <summary>
    /// The arithmetic of the view that needs no WPF: normalised device coordinates to canvas
    /// pixels and back, the view depth of a point, the placement of the drawing pointer, the zoom
    /// step, the shown coordinates (relative to the centre axis), the scale of the units overlay
    /// and the image map of a textured triangle. The camera's matrices must be current
    /// (Projector.updateViewProjectionMatrix or camera.updateMatrixWorld).
    /// </summary>
    public static class ViewMath
    {
        /// <summary>One zoom step narrows (in) or widens (out) the field of view by this factor.</summary>
        public const double ZoomFactor = 1.1;
        public const double MinFov = 5, MaxFov = 120;
        /// <summary>One wheel step (currZ) moves the drawing pointer this far in depth.</summary>
        public const double DepthStep = 1;
        /// <summary>The drawing pointer stays at least this far in front of the camera.</summary>
        public const double MinPointerDepth = 1;

        /// <summary>Canvas pixel x of a device x: -1 is the left edge, 1 the right edge.</summary>
        public static double toPixelX(double ndcX, double width)
        {
            return width / 2 + ndcX * width / 2;
        }

        /// <summary>Canvas pixel y of a device y: 1 is the top edge, -1 the bottom edge.</summary>
        public static double toPixelY(double ndcY, double height)
        {
            return height / 2 - ndcY * height / 2;
        }

        /// <summary>How far a world point lies in front of the camera along its view axis (negative behind).</summary>
        public static double viewDepth(Camera camera, Vector3 point)
        {
            return -camera.matrixWorldInverse.multiplyVector3(point.clone()).z;
        }

        /// <summary>The canvas pixel {x, y} of a world point, or null when it is not in front of the camera.</summary>
        public static double[] toPixel(Camera camera, Vector3 point, double width, double height)
        {
            Vector3 p = camera.matrixWorldInverse.multiplyVector3(point.clone());
            if (-p.z <= 0) return null;
            double tanHalf = Math.Tan(camera.fov * Math.PI / 360);
            return new[] {
                toPixelX(p.x / (-p.z * tanHalf * camera.aspect), width),
                toPixelY(p.y / (-p.z * tanHalf), height) };
        }

        /// <summary>The world point seen at canvas pixel (x, y) at the given view depth.</summary>
        public static Vector3 screenToWorld(Camera camera, double x, double y, double width, double height, double depth)
        {
            double tanHalf = Math.Tan(camera.fov * Math.PI / 360);
            double ndcX = 2 * x / width - 1, ndcY = 1 - 2 * y / height;
            Vector3 p = new Vector3(ndcX * depth * tanHalf * camera.aspect, ndcY * depth * tanHalf, -depth);
            return camera.matrixWorld.multiplyVector3(p);
        }

        /// <summary>
        /// Where the drawing pointer goes when the mouse is at canvas pixel (x, y): under the
        /// mouse, at the view depth of its current place plus depthSteps wheel steps (away from
        /// the viewer for a positive step), and never nearer than MinPointerDepth.
        /// </summary>
        public static Vector3 placePointer(Camera camera, Vector3 current, double x, double y, double width, double height, double depthSteps)
        {
            double depth = Math.Max(MinPointerDepth, viewDepth(camera, current) + depthSteps * DepthStep);
            return screenToWorld(camera, x, y, width, height, depth);
        }

        /// <summary>The field of view after one zoom step: direction +1 zooms in, -1 out.</summary>
        public static double zoomFov(double fov, double direction)
        {
            double next = fov * Math.Pow(ZoomFactor, -Math.Sign(direction));
            return Math.Max(MinFov, Math.Min(MaxFov, next));
        }

        /// <summary>Pixels that one world unit covers across the view at the given depth.</summary>
        public static double pixelsPerUnit(Camera camera, double height, double depth)
        {
            return height / (2 * depth * Math.Tan(camera.fov * Math.PI / 360));
        }

        /// <summary>
        /// The number of grid steps (1, 2 or 5 times a power of ten) that the units scale spans:
        /// the fewest that reach minPixels.
        /// </summary>
        public static double scaleSteps(double unitPixels, double minPixels)
        {
            double steps = Math.Pow(10, Math.Floor(Math.Log10(minPixels / unitPixels)));
            foreach (double f in new[] { 1.0, 2.0, 5.0, 10.0 })
                if (steps * f * unitPixels >= minPixels) return steps * f;
            return steps * 10;
        }

        /// <summary>
        /// The coordinates shown to the user for a world point: relative to the centre axis, with
        /// x and z mirrored (x = axis.x - x, y = y + heightCurr, z = axis.z - z).
        /// </summary>
        public static Vector3 worldToShown(Vector3 world, Vector3 axis, double heightCurr)
        {
            return new Vector3(axis.x - world.x, world.y + heightCurr, axis.z - world.z);
        }

        /// <summary>The world point of shown coordinates (the inverse of worldToShown).</summary>
        public static Vector3 shownToWorld(Vector3 shown, Vector3 axis, double heightCurr)
        {
            return new Vector3(axis.x - shown.x, shown.y - heightCurr, axis.z - shown.z);
        }

        /// <summary>
        /// A typed reposition: the world point whose shown coordinate number coordinate (0 = x,
        /// 1 = y, 2 = z) is value, its other two shown coordinates staying those of world.
        /// </summary>
        public static Vector3 reposition(Vector3 world, Vector3 axis, double heightCurr, int coordinate, double value)
        {
            Vector3 s = worldToShown(world, axis, heightCurr);
            if (coordinate == 0) s.x = value;
            else if (coordinate == 1) s.y = value;
            else s.z = value;
            return shownToWorld(s, axis, heightCurr);
        }

        /// <summary>
        /// The affine map that takes the image points (tx[i], ty[i]) of a triangle to its canvas
        /// points (sx[i], sy[i]), as {m11, m12, m21, m22, dx, dy} with x' = x m11 + y m21 + dx and
        /// y' = x m12 + y m22 + dy; null when the image triangle has no area.
        /// </summary>
        public static double[] triangleMap(double[] sx, double[] sy, double[] tx, double[] ty)
        {
            double ax = tx[1] - tx[0], ay = ty[1] - ty[0], bx = tx[2] - tx[0], by = ty[2] - ty[0];
            double det = ax * by - ay * bx;
            if (Math.Abs(det) < 1e-12) return null;
            double s1x = sx[1] - sx[0], s1y = sy[1] - sy[0], s2x = sx[2] - sx[0], s2y = sy[2] - sy[0];
            double m11 = (s1x * by - s2x * ay) / det, m21 = (s2x * ax - s1x * bx) / det;
            double m12 = (s1y * by - s2y * ay) / det, m22 = (s2y * ax - s1y * bx) / det;
            return new[] { m11, m12, m21, m22, sx[0] - tx[0] * m11 - ty[0] * m21, sy[0] - tx[0] * m12 - ty[0] * m22 };
        }
    }
}
