using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Vector_Functions_3D
{
    /// <summary>Start values handed to a material's constructor.</summary>
    public class Parameter
    {
        public double opacity = 1;
    }

    /// <summary>
    /// How a line or mesh is drawn. groupId ties the item to its 3D object group; isSelected,
    /// isDisplayed and overlay are the editors' highlight, show/hide and draw-on-top flags.
    /// </summary>
    public class Material
    {
        public enum Side
        {
            FRONT
        }

        public string name = "";
        public Color color = new Color();
        public double opacity = 1;
        public int groupId;
        public bool overlay;
        public bool isSelected;
        public bool isDisplayed = true;
        public Side side = Side.FRONT;
        public Texture map;
        public bool wireframe;

        public Material(Parameter parameter)
        {
            opacity = parameter.opacity;
        }
    }

    /// <summary>The material of polygons, texts (label, textSize) and light markers.</summary>
    public class MeshBasicMaterial : Material
    {
        public string label = "";
        public double textSize;

        public MeshBasicMaterial(Parameter parameter) : base(parameter)
        {
        }
    }

    public class LineBasicMaterial : Material
    {
        public double linewidth = 1;

        public LineBasicMaterial(Parameter parameter) : base(parameter)
        {
        }
    }

    /// <summary>
    /// An image mapped onto a polygon. UVApply are the polygon's corner UVs on the image;
    /// cropped is the part of the image they cover, set by the texture registry.
    /// </summary>
    public class Texture
    {
        // The bitmaps are held untyped, so that materials with a map load where WPF does not.
        private object imageObj, croppedObj;

        public BitmapImage image { get { return (BitmapImage)imageObj; } set { imageObj = value; } }
        public int TextureId;
        public List<UV> UVApply = new List<UV>();
        public CroppedBitmap cropped { get { return (CroppedBitmap)croppedObj; } set { croppedObj = value; } }

        public Texture(BitmapImage image)
        {
            this.image = image;
        }
    }
}
