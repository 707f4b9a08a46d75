namespace Vector_Functions_3D
{
    /// <summary>
    /// What the line, polygon, text and light registries share. Their rows are bound to the
    /// editors' DataGrids, which generate one column per public property in declaration order
    /// (a base class's properties would come last) and read cells by position; so each registry
    /// declares its own properties in the order its editor counts, and this class only holds
    /// the shared rules.
    /// </summary>
    public abstract class RegistryBase
    {
        /// <summary>
        /// SelectedColor as ARGB, kept out of WPF types so that the registries load where WPF
        /// does not run.
        /// </summary>
        protected int selectedArgb;

        /// <summary>The backing of axis, Height and the shown corners PosX1, PosY1, PosZ1 .. PosZ4.</summary>
        protected Vector3 shownAxis = new Vector3();
        protected double height;
        protected readonly double[] corners = new double[12];

        /// <summary>
        /// Brings the shown values up to date with the object: axis is the centre axis position,
        /// Height the object's y lifted by the working height; corner 1 is the object's position
        /// and corner n its position plus vertices[n-1], for the first count corners, the others
        /// are 0. A corner is shown with x and z mirrored about the axis and y lifted by the
        /// working height; the editors and the .3dvc open invert it: x = axis.x - X,
        /// y = Y - height, z = axis.z - Z.
        /// </summary>
        protected void recompute(Vector3 axisPosition, double heightCurr, Object3D obj, Vector3[] vertices, int count)
        {
            shownAxis = new Vector3(axisPosition.x, axisPosition.y, axisPosition.z);
            height = obj.position.y + heightCurr;
            for (int n = 0; n < 4; n++)
            {
                if (n < count)
                {
                    Vector3 shown = ViewMath.worldToShown(n == 0 ? obj.position : obj.position.clone().add(vertices[n]), axisPosition, heightCurr);
                    corners[3 * n] = shown.x;
                    corners[3 * n + 1] = shown.y;
                    corners[3 * n + 2] = shown.z;
                }
                else
                {
                    corners[3 * n] = corners[3 * n + 1] = corners[3 * n + 2] = 0;
                }
            }
        }

        /// <summary>The swatch colour of a material colour, always opaque as the editors set it.</summary>
        protected static int argb(Color color)
        {
            return 255 << 24 | color.R() << 16 | color.G() << 8 | color.B();
        }

        protected static System.Windows.Media.Color toColor(int argb)
        {
            return System.Windows.Media.Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }

        protected static int toArgb(System.Windows.Media.Color color)
        {
            return color.A << 24 | color.R << 16 | color.G << 8 | color.B;
        }

        /// <summary>The caption of a toggle cell; the editors' click handlers switch on these texts.</summary>
        protected static string caption(bool on, string offText, string onText)
        {
            return on ? onText : offText;
        }
    }
}
