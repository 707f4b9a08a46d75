namespace Vector_Functions_3D
{
    /// <summary>
    /// A vertex on its way to the screen: positionWorld in world coordinates, positionScreen in
    /// normalised device coordinates (x and y in -1..1 across the view, y up) with w kept.
    /// </summary>
    public class RenderableVertex
    {
        public Vector3 positionWorld = new Vector3();
        public Vector4 positionScreen = new Vector4();
    }

    /// <summary>Takes points from an object's space to the screen of a camera.</summary>
    public class Projector
    {
        /// <summary>World to clip space: the camera's projection times its world inverse.</summary>
        public Matrix4 _viewProjectionMatrix = new Matrix4();

        /// <summary>Refreshes the camera's matrices and _viewProjectionMatrix from them.</summary>
        public void updateViewProjectionMatrix(Camera camera)
        {
            camera.updateMatrixWorld(true);
            _viewProjectionMatrix.multiplyMatrices(camera.projectionMatrix, camera.matrixWorldInverse);
        }

        /// <summary>
        /// Projects vertex, given in the space of an object whose world matrix is objectMatrixWorld,
        /// with the view of the last updateViewProjectionMatrix. positionScreen x, y and z are
        /// divided by w; w is what the divide used (at or below zero behind the camera).
        /// </summary>
        public RenderableVertex projectVertex(Vector3 vertex, Matrix4 objectMatrixWorld)
        {
            RenderableVertex rv = new RenderableVertex();
            objectMatrixWorld.multiplyVector3(rv.positionWorld.copy(vertex));
            _viewProjectionMatrix.multiplyVector4(rv.positionScreen.copy(rv.positionWorld));
            rv.positionScreen.x /= rv.positionScreen.w;
            rv.positionScreen.y /= rv.positionScreen.w;
            rv.positionScreen.z /= rv.positionScreen.w;
            return rv;
        }
    }
}
