namespace Vector_Functions_3D
{
    /// <summary>
    /// A perspective camera. It stands at position and looks at target (world coordinates) down
    /// its local -Z axis, with up giving the top of the view; fov is the vertical angle in degrees.
    /// After a change of fov, aspect, near or far, call updateProjectionMatrix.
    /// </summary>
    public class Camera : Object3D
    {
        public double fov, aspect, near, far;
        public Vector3 target = new Vector3();
        public Vector3 up = new Vector3(0, 1, 0);
        public Matrix4 projectionMatrix = new Matrix4();
        public Matrix4 matrixWorldInverse = new Matrix4();

        public Camera(double fov, double aspect, double near, double far)
        {
            this.fov = fov;
            this.aspect = aspect;
            this.near = near;
            this.far = far;
            updateProjectionMatrix();
        }

        public void updateProjectionMatrix()
        {
            projectionMatrix.makePerspective(fov, aspect, near, far);
        }

        /// <summary>Points the camera from position at target; rotation and scale are not used.</summary>
        public override void updateMatrix()
        {
            matrix.identity();
            matrix.lookAt(position, target, up);
            matrix.setPosition(position);
        }

        /// <summary>Also refreshes matrixWorldInverse, the world-to-camera transform.</summary>
        public override void updateMatrixWorld(bool force = false)
        {
            base.updateMatrixWorld(force);
            matrixWorldInverse.getInverse(matrixWorld);
        }
    }
}
