using System;

namespace Vector_Functions_3D
{
    /// <summary>
    /// One step of each camera movement of the Controls panel. The camera looks from position at
    /// target; target is the centre that radial movement turns about. Forward, sideways and
    /// vertical steps carry position and target together, so the view direction stays.
    /// </summary>
    public static class CameraMoves
    {
        /// <summary>Looking up or down stops this many degrees short of the vertical.</summary>
        public const double MaxPitchDegrees = 85;

        /// <summary>The unit view direction on the ground (y = 0).</summary>
        private static Vector3 groundForward(Camera camera)
        {
            Vector3 f = camera.target.clone().sub(camera.position);
            f.y = 0;
            return f.normalize();
        }

        /// <summary>Moves the camera distance forward along its view direction on the ground (back when negative).</summary>
        public static void moveForward(Camera camera, double distance)
        {
            Vector3 step = groundForward(camera).multiplyScalar(distance);
            camera.position.add(step);
            camera.target.add(step);
        }

        /// <summary>Moves the camera distance to its right (left when negative).</summary>
        public static void moveSideways(Camera camera, double distance)
        {
            Vector3 f = groundForward(camera);
            Vector3 step = new Vector3(-f.z, 0, f.x).multiplyScalar(distance);
            camera.position.add(step);
            camera.target.add(step);
        }

        /// <summary>
        /// Radial movement: puts the target radius ahead along the view direction (lockRadial),
        /// then moves the camera distance to its right (left when negative) round the level
        /// circle about the target, so its distance to the target, its height and its aim at the
        /// target stay.
        /// </summary>
        public static void orbit(Camera camera, double distance, double radius)
        {
            lockRadial(camera, radius);
            Vector3 o = camera.position.clone().sub(camera.target);
            double r = Math.Sqrt(o.x * o.x + o.z * o.z);
            if (r == 0) return;
            double angle = distance / r, c = Math.Cos(angle), s = Math.Sin(angle);
            camera.position.set(camera.target.x + o.x * c + o.z * s, camera.position.y, camera.target.z - o.x * s + o.z * c);
        }

        /// <summary>
        /// Turns the view up (positive degrees) or down about the camera, keeping the distance to
        /// the target and stopping MaxPitchDegrees from the vertical.
        /// </summary>
        public static void look(Camera camera, double degrees)
        {
            Vector3 d = camera.target.clone().sub(camera.position);
            double r = d.length(), h = Math.Sqrt(d.x * d.x + d.z * d.z);
            if (h == 0) return;
            double max = MaxPitchDegrees * Math.PI / 180;
            double pitch = Math.Max(-max, Math.Min(max, Math.Atan2(d.y, h) + degrees * Math.PI / 180));
            double g = r * Math.Cos(pitch) / h;
            camera.target.set(camera.position.x + d.x * g, camera.position.y + r * Math.Sin(pitch), camera.position.z + d.z * g);
        }

        /// <summary>Raises (positive) or lowers the camera and its target.</summary>
        public static void moveVertically(Camera camera, double distance)
        {
            camera.position.y += distance;
            camera.target.y += distance;
        }

        /// <summary>Puts the target, the centre of radial movement, factor ahead along the view direction.</summary>
        public static void lockRadial(Camera camera, double factor)
        {
            Vector3 d = camera.target.clone().sub(camera.position).normalize();
            camera.target.copy(camera.position).add(d.multiplyScalar(factor));
        }
    }
}
