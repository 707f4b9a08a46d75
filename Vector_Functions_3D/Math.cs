using System;

namespace Vector_Functions_3D
{
    /// <summary>
    /// A point or direction in 3D. Callers change x, y and z in place, so it is a class.
    /// vcoordinate is the text label of a vertex ("x,y,z" rounded), shown by the renderer.
    /// </summary>
    public class Vector3
    {
        public double x, y, z;
        public string vcoordinate = "";

        public Vector3(double x = 0, double y = 0, double z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3 set(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            return this;
        }

        public Vector3 copy(Vector3 v)
        {
            return set(v.x, v.y, v.z);
        }

        public Vector3 clone()
        {
            return new Vector3(x, y, z);
        }

        public Vector3 add(Vector3 v)
        {
            return set(x + v.x, y + v.y, z + v.z);
        }

        public Vector3 sub(Vector3 v)
        {
            return set(x - v.x, y - v.y, z - v.z);
        }

        public Vector3 multiplyScalar(double s)
        {
            return set(x * s, y * s, z * s);
        }

        public double dot(Vector3 v)
        {
            return x * v.x + y * v.y + z * v.z;
        }

        /// <summary>Sets this to a × b.</summary>
        public Vector3 crossVectors(Vector3 a, Vector3 b)
        {
            return set(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public double length()
        {
            return Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>Scales to length 1; a zero vector stays zero.</summary>
        public Vector3 normalize()
        {
            double l = length();
            return l == 0 ? this : multiplyScalar(1 / l);
        }

        /// <summary>Rotates this point by the unit quaternion q (q * v * q^-1).</summary>
        public Vector3 applyQuaternion(Quaternion q)
        {
            double ix = q.w * x + q.y * z - q.z * y;
            double iy = q.w * y + q.z * x - q.x * z;
            double iz = q.w * z + q.x * y - q.y * x;
            double iw = -q.x * x - q.y * y - q.z * z;
            return set(
                ix * q.w - iw * q.x - iy * q.z + iz * q.y,
                iy * q.w - iw * q.y - iz * q.x + ix * q.z,
                iz * q.w - iw * q.z - ix * q.y + iy * q.x);
        }
    }

    /// <summary>A homogeneous point: the projector's clip and screen coordinates.</summary>
    public class Vector4
    {
        public double x, y, z, w;

        public Vector4(double x = 0, double y = 0, double z = 0, double w = 1)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>Takes a 3D point, with w = 1.</summary>
        public Vector4 copy(Vector3 v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
            w = 1;
            return this;
        }
    }

    public class Quaternion
    {
        public double x, y, z, w = 1;

        /// <summary>A turn of angle radians about the unit vector axis.</summary>
        public Quaternion setFromAxisAngle(Vector3 axis, double angle)
        {
            double s = Math.Sin(angle / 2);
            x = axis.x * s;
            y = axis.y * s;
            z = axis.z * s;
            w = Math.Cos(angle / 2);
            return this;
        }
    }

    /// <summary>
    /// A 4x4 transform, row-major: elements[row * 4 + col]. Points are columns, so p' = M p, and
    /// the translation is the last column. A new matrix is the identity.
    /// </summary>
    public class Matrix4
    {
        public double[] elements = new double[16];

        public Matrix4()
        {
            identity();
        }

        public Matrix4 identity()
        {
            Array.Clear(elements, 0, 16);
            elements[0] = elements[5] = elements[10] = elements[15] = 1;
            return this;
        }

        public Matrix4 copy(Matrix4 m)
        {
            Array.Copy(m.elements, elements, 16);
            return this;
        }

        /// <summary>Sets this to a × b (b applies first). a or b may be this.</summary>
        public Matrix4 multiplyMatrices(Matrix4 a, Matrix4 b)
        {
            double[] r = new double[16];
            for (int row = 0; row < 4; row++)
                for (int col = 0; col < 4; col++)
                    for (int k = 0; k < 4; k++)
                        r[row * 4 + col] += a.elements[row * 4 + k] * b.elements[k * 4 + col];
            elements = r;
            return this;
        }

        /// <summary>Sets this to the inverse of m (Gauss-Jordan); a singular m gives the identity.</summary>
        public Matrix4 getInverse(Matrix4 m)
        {
            double[] a = (double[])m.elements.Clone();
            identity();
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                    if (Math.Abs(a[row * 4 + col]) > Math.Abs(a[pivot * 4 + col])) pivot = row;
                if (a[pivot * 4 + col] == 0) return identity();
                for (int k = 0; k < 4; k++)
                {
                    double t = a[col * 4 + k]; a[col * 4 + k] = a[pivot * 4 + k]; a[pivot * 4 + k] = t;
                    t = elements[col * 4 + k]; elements[col * 4 + k] = elements[pivot * 4 + k]; elements[pivot * 4 + k] = t;
                }
                double d = a[col * 4 + col];
                for (int k = 0; k < 4; k++)
                {
                    a[col * 4 + k] /= d;
                    elements[col * 4 + k] /= d;
                }
                for (int row = 0; row < 4; row++)
                {
                    if (row == col) continue;
                    double f = a[row * 4 + col];
                    for (int k = 0; k < 4; k++)
                    {
                        a[row * 4 + k] -= f * a[col * 4 + k];
                        elements[row * 4 + k] -= f * elements[col * 4 + k];
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// A perspective projection; fov is the vertical angle in degrees. The camera looks down -Z
        /// and points between near and far map to z in -1..1 after the divide by w (= -z).
        /// </summary>
        public Matrix4 makePerspective(double fov, double aspect, double near, double far)
        {
            double top = near * Math.Tan(fov * Math.PI / 360), right = top * aspect;
            identity();
            elements[0] = near / right;
            elements[5] = near / top;
            elements[10] = -(far + near) / (far - near);
            elements[11] = -2 * far * near / (far - near);
            elements[14] = -1;
            elements[15] = 0;
            return this;
        }

        /// <summary>
        /// Sets the rotation part so that the local -Z axis points from eye to target and local Y
        /// leans to up. The translation is left alone.
        /// </summary>
        public Matrix4 lookAt(Vector3 eye, Vector3 target, Vector3 up)
        {
            Vector3 z = eye.clone().sub(target).normalize();
            if (z.length() == 0) z.z = 1;
            Vector3 x = new Vector3().crossVectors(up, z).normalize();
            if (x.length() == 0)
            {
                // up is parallel to the view direction: nudge it aside.
                z.x += 0.0001;
                x.crossVectors(up, z.normalize()).normalize();
            }
            Vector3 y = new Vector3().crossVectors(z, x);
            elements[0] = x.x; elements[1] = y.x; elements[2] = z.x;
            elements[4] = x.y; elements[5] = y.y; elements[6] = z.y;
            elements[8] = x.z; elements[9] = y.z; elements[10] = z.z;
            return this;
        }

        public Matrix4 setPosition(Vector3 v)
        {
            elements[3] = v.x;
            elements[7] = v.y;
            elements[11] = v.z;
            return this;
        }

        /// <summary>Sets the rotation part from Euler angles in radians, order XYZ (R = Rx Ry Rz).</summary>
        public Matrix4 setRotationFromEuler(Vector3 v)
        {
            double a = Math.Cos(v.x), b = Math.Sin(v.x);
            double c = Math.Cos(v.y), d = Math.Sin(v.y);
            double e = Math.Cos(v.z), f = Math.Sin(v.z);
            elements[0] = c * e; elements[1] = -c * f; elements[2] = d;
            elements[4] = a * f + b * e * d; elements[5] = a * e - b * f * d; elements[6] = -b * c;
            elements[8] = b * f - a * e * d; elements[9] = b * e + a * f * d; elements[10] = a * c;
            return this;
        }

        /// <summary>Sets the rotation part from the unit quaternion q.</summary>
        public Matrix4 setRotationFromQuaternion(Quaternion q)
        {
            double x = q.x, y = q.y, z = q.z, w = q.w;
            elements[0] = 1 - 2 * (y * y + z * z); elements[1] = 2 * (x * y - w * z); elements[2] = 2 * (x * z + w * y);
            elements[4] = 2 * (x * y + w * z); elements[5] = 1 - 2 * (x * x + z * z); elements[6] = 2 * (y * z - w * x);
            elements[8] = 2 * (x * z - w * y); elements[9] = 2 * (y * z + w * x); elements[10] = 1 - 2 * (x * x + y * y);
            return this;
        }

        /// <summary>Scales the x, y and z axes (columns 0 to 2).</summary>
        public Matrix4 scale(Vector3 v)
        {
            for (int row = 0; row < 3; row++)
            {
                elements[row * 4] *= v.x;
                elements[row * 4 + 1] *= v.y;
                elements[row * 4 + 2] *= v.z;
            }
            return this;
        }

        /// <summary>Transforms the point v in place, dividing by the resulting w.</summary>
        public Vector3 multiplyVector3(Vector3 v)
        {
            double[] m = elements;
            double x = v.x, y = v.y, z = v.z;
            double w = m[12] * x + m[13] * y + m[14] * z + m[15];
            return v.set(
                (m[0] * x + m[1] * y + m[2] * z + m[3]) / w,
                (m[4] * x + m[5] * y + m[6] * z + m[7]) / w,
                (m[8] * x + m[9] * y + m[10] * z + m[11]) / w);
        }

        /// <summary>Transforms v in place (no divide).</summary>
        public Vector4 multiplyVector4(Vector4 v)
        {
            double[] m = elements;
            double x = v.x, y = v.y, z = v.z, w = v.w;
            v.x = m[0] * x + m[1] * y + m[2] * z + m[3] * w;
            v.y = m[4] * x + m[5] * y + m[6] * z + m[7] * w;
            v.z = m[8] * x + m[9] * y + m[10] * z + m[11] * w;
            v.w = m[12] * x + m[13] * y + m[14] * z + m[15] * w;
            return v;
        }

        /// <summary>Turns the direction v in place by the rotation part only, and normalizes it.</summary>
        public Vector3 rotateAxis(Vector3 v)
        {
            double[] m = elements;
            double x = v.x, y = v.y, z = v.z;
            return v.set(m[0] * x + m[1] * y + m[2] * z, m[4] * x + m[5] * y + m[6] * z, m[8] * x + m[9] * y + m[10] * z).normalize();
        }
    }

    /// <summary>A texture coordinate.</summary>
    public class UV
    {
        public double u, v;

        public UV(double u, double v)
        {
            this.u = u;
            this.v = v;
        }

        public UV clone()
        {
            return new UV(u, v);
        }
    }

    /// <summary>An RGBA colour with 0..1 channels; white and opaque when new.</summary>
    public class Color
    {
        public double r = 1, g = 1, b = 1, a = 1;

        public Color()
        {
        }

        /// <summary>From 0xRRGGBB, opaque.</summary>
        public Color(int hex)
        {
            r = (hex >> 16 & 255) / 255.0;
            g = (hex >> 8 & 255) / 255.0;
            b = (hex & 255) / 255.0;
        }

        /// <summary>The red channel as 0..255.</summary>
        public int R()
        {
            return (int)Math.Round(r * 255);
        }

        public int G()
        {
            return (int)Math.Round(g * 255);
        }

        public int B()
        {
            return (int)Math.Round(b * 255);
        }

        /// <summary>0xRRGGBB.</summary>
        public int getHex()
        {
            return R() << 16 | G() << 8 | B();
        }
    }
}
