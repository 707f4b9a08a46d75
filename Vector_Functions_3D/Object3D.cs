using System.Collections.Generic;

namespace Vector_Functions_3D
{
    /// <summary>
    /// A node of the scene graph. position, rotation (Euler XYZ, radians) and scale give matrix;
    /// matrixWorld is the parent's matrixWorld times matrix, refreshed by updateMatrixWorld.
    /// </summary>
    public class Object3D
    {
        public string name = "";
        public Object3D parent;
        public List<Object3D> children = new List<Object3D>();
        public Vector3 position = new Vector3();
        public Vector3 rotation = new Vector3();
        public Vector3 scale = new Vector3(1, 1, 1);
        public Matrix4 matrix = new Matrix4();
        public Matrix4 matrixWorld = new Matrix4();
        public bool visible = true;

        /// <summary>Makes obj a child of this, taking it from its former parent.</summary>
        public void add(Object3D obj)
        {
            if (obj == this) return;
            if (obj.parent != null) obj.parent.remove(obj);
            obj.parent = this;
            children.Add(obj);
        }

        public void remove(Object3D obj)
        {
            if (children.Remove(obj)) obj.parent = null;
        }

        /// <summary>Rebuilds matrix from position, rotation and scale.</summary>
        public virtual void updateMatrix()
        {
            matrix.identity();
            matrix.setRotationFromEuler(rotation);
            matrix.scale(scale);
            matrix.setPosition(position);
        }

        /// <summary>
        /// Rebuilds matrix and matrixWorld of this object and all its descendants. Matrices are not
        /// cached between calls, so every call recomputes them whatever force says; force is kept
        /// for the callers' shape and is passed on to the children.
        /// </summary>
        public virtual void updateMatrixWorld(bool force = false)
        {
            updateMatrix();
            if (parent == null) matrixWorld.copy(matrix);
            else matrixWorld.multiplyMatrices(parent.matrixWorld, matrix);
            foreach (Object3D child in children) child.updateMatrixWorld(force);
        }
    }

    /// <summary>The root of a drawing.</summary>
    public class Scene : Object3D
    {
    }

    /// <summary>A polygon, text or light: faces of a geometry filled with a material.</summary>
    public class Mesh : Object3D
    {
        public Geometry geometry;
        public Material material;

        public Mesh(Geometry geometry, Material material)
        {
            this.geometry = geometry;
            this.material = material;
        }
    }

    /// <summary>A polyline through the vertices of a geometry.</summary>
    public class Line : Object3D
    {
        public Geometry geometry;
        public Material material;

        public Line(Geometry geometry, Material material)
        {
            this.geometry = geometry;
            this.material = material;
        }
    }
}
