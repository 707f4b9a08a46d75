/*
 * Defines the drawing-kind and menu-placement enums, a layout record for one menu window, and two
 * families of data classes. The MainJSON family holds a saved drawing: one canvas and a list per
 * object kind. Each object keeps its geometry as strings and carries a groupId. The THREEJS family
 * follows the three.js JSON object layout, and in its [DataContract] types the EmitDefaultValue =
 * false members are left out when they hold their type's default. Nothing here runs any logic
 * except the equality and hashing on MenuWindowInfo.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Media3D;

using System.Collections.Concurrent;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows.Documents;

using Microsoft.Win32;

using _3dVectorDrawer.UserControls;
using _3dVectorDrawer.Properties;
using Vector_Functions_3D;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Drawing Management.

        /// <summary>
        /// Members take implicit values from 0 in declaration order (Line = 0 … Sphere = 6), so
        /// inserting or reordering a member shifts the number behind every member after it.
        /// </summary>
        public enum DrawType
        {
            Line,        
            Polygon,     
            Text,
            Light,       
            Extrude,
            Plane,
            Sphere
        }

        #endregion

        /// <summary>
        /// Placement choices for a menu window, numbered implicitly from 0 like DrawType, so the
        /// same caution about reordering applies.
        /// </summary>
        public enum MenuState
        {
            LeftDocked,
            BottomDocked,
            RightDocked,
            NewWindow,
            InsideWindow
        }
    }

    /// <summary>
    /// Layout record for one menu window: its name, offset and size, plus the MenuWindow instance
    /// once one has been assigned.
    /// </summary>
    public class MenuWindowInfo
    {
        public MenuWindow Window
        {
            get
            {
                return m_Window;
            }
            set
            {
                m_Window = value;
            }
        }
        public string WindowName
        {
            get
            {
                return m_WindowName;
            }
            set
            {
                m_WindowName = value;
            }
        }
        public int MenuWindowOffset
        {
            get
            {
                return m_MenuWindowOffset;
            }
            set
            {
                m_MenuWindowOffset = value;
            }
        }
        public int MenuWindowWidth
        {
            get
            {
                return m_MenuWindowWidth;
            }
            set
            {
                m_MenuWindowWidth = value;
            }
        }
        public int MenuWindowHeight
        {
            get
            {
                return m_MenuWindowHeight;
            }
            set
            {
                m_MenuWindowHeight = value;
            }
        }

        /// <summary>
        /// Default size of 251 by 440 until a caller sets another.
        /// </summary>
        private int m_MenuWindowWidth = 251;
        private int m_MenuWindowHeight = 440;
        private int m_MenuWindowOffset = 0;
        private string m_WindowName = "";
        /// <summary>
        /// Stays null until a window is assigned, and plays no part in Equals or GetHashCode.
        /// </summary>
        private MenuWindow m_Window = null;

        public MenuWindowInfo(string sWindowName)
        {
            WindowName = sWindowName;
        }

        /// <summary>
        /// Compares hash codes rather than fields, so two records match when name, offset, height
        /// and width fold to the same number; the Window reference is never compared.
        /// </summary>
        public bool Equals(MenuWindowInfo obj)
        {
            return (this.GetHashCode() == obj.GetHashCode());
        }

        /// <summary>
        /// Folds the fields in a fixed order: start at 13, then multiply by 7 and add each field's
        /// hash. With a name hash of 0, offset 0, height 440 and width 251 the steps are 91, 637,
        /// 4899 and 34544. Large values wrap silently under C#'s default unchecked arithmetic. All
        /// four fields are settable, so the hash changes if a stored record is edited.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 13;
            hash = (hash * 7) + WindowName.GetHashCode();
            hash = (hash * 7) + MenuWindowOffset.GetHashCode();
            hash = (hash * 7) + MenuWindowHeight.GetHashCode();
            hash = (hash * 7) + MenuWindowWidth.GetHashCode();
            return hash;
        }
    }

    #region Data structure definition

    /// <summary>
    /// Root of a saved drawing; the object lists start empty, while canvas stays null until it is
    /// set.
    /// </summary>
    [Serializable]
    public class MainJSON
    {
        public CanvasDetails canvas;
        public List<LineObj> lines = new List<LineObj>();
        public List<PolygonObj> polygons = new List<PolygonObj>();
        public List<TextObj> texts = new List<TextObj>();
        public List<LightObj> lights = new List<LightObj>();
        public List<TextureObj> textures = new List<TextureObj>();
    }

    [Serializable]
    public class CanvasDetails
    {
        public double width;
        public double height;
        public bool fullScreen;
        public string canvasColor;
    }

    [Serializable]
    public class LineObj
    {
        public int lineId;
        public string vertices;
        public string lineColor;
        public double thickness;
        public int groupId;
    }

    [Serializable]
    public class PolygonObj
    {
        public int polygonId;
        public string faceType;

        public string vertices;
        public string faces;
        public string uvs;

        public string faceColor;
        public double opacity;
        public int groupId;

        public int map;
        public string uvApply;
    }

    [Serializable]
    public class LightObj
    {
        public int lightId;

        public string position;
        public string lightColor;
        public int groupId;
    }

    [Serializable]
    public class TextObj
    {
        public int textId;

        public string position;
        public string text;
        public string textColor;
        public double textSize;
        public bool overlay;
        public int groupId;
    }

    [Serializable]
    public class TextureObj
    {
        public int textureId;

        public string sourceImage;
    }

    /// <summary>
    /// Root of a three.js export. Images and textures start null, so they are omitted when no
    /// texture is used, but the material and geometry lists start empty and non-null, so they are
    /// written as empty arrays.
    /// </summary>
    [Serializable]
    [DataContract]
    public class THREEJSObj
    {
        [DataMember(EmitDefaultValue = false)]
        public List<THREEJSImage> images = null;
        [DataMember(EmitDefaultValue = false)]
        public List<THREEJSTexture> textures = null;
        [DataMember(EmitDefaultValue = false)]
        public List<THREEJSMaterial> materials = new List<THREEJSMaterial>();
        [DataMember(EmitDefaultValue = false)]
        public List<THREEJSGeometry> geometries = new List<THREEJSGeometry>();
        /// <summary>
        /// Written under its field name, since its DataMember gives no Name.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public THREEJSObject objectLK = new THREEJSObject();

    }

    [Serializable]
    [DataContract]
    public class THREEJSObject
    {
        /// <summary>
        /// Members that apply only to some object types still default to null or 0 here. For
        /// example, a color of 0 is dropped from the output like any other default.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string type;
        [DataMember(EmitDefaultValue = false)]
        public string geometry;
        [DataMember(EmitDefaultValue = false)]
        public string material;

        //specific to camera
        [DataMember(EmitDefaultValue = false)]
        public string mode;

        //specific to ambiantlight
        [DataMember(EmitDefaultValue = false)]
        public int color;

        //specific to pointlights
        [DataMember(EmitDefaultValue = false)]
        public double[] position;

        /// <summary>
        /// Starts as an empty array rather than null, so every object, leaf or not, is written with
        /// an empty children array.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public THREEJSObject[] children = new THREEJSObject[0];
    }

    [Serializable]
    [DataContract]
    public class THREEJSImage
    {
        [DataMember(EmitDefaultValue = false)]
        public string uuid;
        [DataMember(EmitDefaultValue = false)]
        public string url;
    }

    [Serializable]
    [DataContract]
    public class THREEJSTexture
    {
        [DataMember(EmitDefaultValue = false)]
        public string uuid;
        [DataMember(EmitDefaultValue = false)]
        public string image;
        [DataMember(EmitDefaultValue = false)]
        public int[] wrap;
        [DataMember(EmitDefaultValue = false)]
        public int[] repeat;
    }

    [Serializable]
    [DataContract]
    public class THREEJSMaterial
    {
        [DataMember(EmitDefaultValue = false)]
        public string uuid;
        [DataMember(EmitDefaultValue = false)]
        public string type;
        [DataMember(EmitDefaultValue = false)]
        public string name;
        /// <summary>
        /// With EmitDefaultValue = false, a color of 0, an opacity of 0 and a wireframe of false
        /// are all left out of the output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int color;
        [DataMember(EmitDefaultValue = false)]
        public double opacity;
        [DataMember(EmitDefaultValue = false)]
        public bool wireframe;
        [DataMember(EmitDefaultValue = false)]
        public string map;
    }

    /// <summary>
    /// Carries only [Serializable] and no [DataContract], so the omit-defaults rule of the types
    /// above does not apply to it or to its data and metadata types.
    /// </summary>
    [Serializable]
    public class THREEJSGeometry
    {
        public string uuid;
        public string type;
        public string name;
        public THREEJSDATA data;
    }

    [Serializable]
    public class THREEJSDATA
    {
        public THREEJSMETADATA metadata;
        public int[] faces;
        public double[] vertices;
        public double[] normals;
        public double[][] uvs;
        public string colors;
    }

    [Serializable]
    public class THREEJSMETADATA
    {
        /// <summary>
        /// Preset values written into every metadata block; the counts below start at 0 and change
        /// only if a caller sets them.
        /// </summary>
        public int formatVersion = 4;
        public string generatedBy = "3D Vector Drawer";
        public int vertices = 0;
        public int faces = 0;
        public int normals = 0;
        public int colors = 0;
        public int uvs = 0;
        public int materials = 0;
        public int morphTargets = 0;
    }
    #endregion
}
