using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Vector_Functions_3D
{
    /// <summary>
    /// A drawn polygon (3 or 4 corners) as the PolygonEditor grid shows it. The property order is
    /// the grid's column order: PolygonEditor and PolygonEditorAdd hide columns 0, 1, 4..21 and
    /// 35..40, put their Sides, Face, Color, Texture and UV Map cells at 19, 21, 22, 25 and 26,
    /// and read GroupId at cell 3, Opacity at 27 and X1..Z4 at 28..39.
    /// The combo cells bind ItemsSource to SidesList, FacesList or TextureList, and their
    /// DisplayMemberPath and SelectedValuePath to this row's SideName/SideId, FaceName/FaceId and
    /// TextureName/TextureId, which therefore hold the member names of the list items.
    /// </summary>
    public class PolygonRegistry : RegistryBase
    {
        private static int lastPolygonId;

        public Mesh MeshObj { get; private set; }
        public Vector3 axis { get { return shownAxis; } }
        public int PolygonId { get; private set; }
        public int GroupId { get { return MeshObj.material.groupId; } set { MeshObj.material.groupId = value; } }
        public double Height { get { return height; } set { height = value; } }
        public System.Windows.Media.Color SelectedColor { get { return toColor(selectedArgb); } set { selectedArgb = toArgb(value); } }
        /// <summary>The face type (World3D.FaceType name) of the faces: SINGLE, DOUBLE or MIRROR.</summary>
        public string Face { get { return faceTypes[getFaceSelection()]; } }
        public List<SidesClass> SidesList { get; } = new List<SidesClass> { new SidesClass(3, "3"), new SidesClass(4, "4") };
        public string SideName { get { return nameof(SidesClass.SideName); } }
        public string SideId { get { return nameof(SidesClass.SideId); } }
        /// <summary>3 or 4, the Sides cell's value.</summary>
        public int SideSelected { get; set; }
        public List<FacesClass> FacesList { get; } = new List<FacesClass> { new FacesClass(0, "Front"), new FacesClass(1, "Back"), new FacesClass(2, "Double") };
        public string FaceName { get { return nameof(FacesClass.FaceName); } }
        public string FaceId { get { return nameof(FacesClass.FaceId); } }
        /// <summary>0 front, 1 back, 2 both sides: the Face cell's value.</summary>
        public int FaceSelected { get; set; }
        public ObservableCollection<TextureClass> TextureList { get; set; } = new ObservableCollection<TextureClass>();
        public string TextureName { get { return nameof(TextureClass.TextureName); } }
        public string TextureId { get { return nameof(TextureClass.TextureId); } }
        /// <summary>The id of the texture on the polygon, 0 for plain colour: the Texture cell's value.</summary>
        public int TextureSelected { get; set; }
        /// <summary>The texture and UVs being prepared in the editors, applied on Update.</summary>
        public TextureRegistry Prospect { get; set; }
        public string Configure { get { return "Configure"; } }
        public bool Wireframe { get { return MeshObj.material.wireframe; } set { MeshObj.material.wireframe = value; } }
        public double Opacity { get { return MeshObj.material.opacity; } set { MeshObj.material.opacity = value; } }
        public double PosX1 { get { return corners[0]; } set { corners[0] = value; } }
        public double PosY1 { get { return corners[1]; } set { corners[1] = value; } }
        public double PosZ1 { get { return corners[2]; } set { corners[2] = value; } }
        public double PosX2 { get { return corners[3]; } set { corners[3] = value; } }
        public double PosY2 { get { return corners[4]; } set { corners[4] = value; } }
        public double PosZ2 { get { return corners[5]; } set { corners[5] = value; } }
        public double PosX3 { get { return corners[6]; } set { corners[6] = value; } }
        public double PosY3 { get { return corners[7]; } set { corners[7] = value; } }
        public double PosZ3 { get { return corners[8]; } set { corners[8] = value; } }
        public double PosX4 { get { return corners[9]; } set { corners[9] = value; } }
        public double PosY4 { get { return corners[10]; } set { corners[10] = value; } }
        public double PosZ4 { get { return corners[11]; } set { corners[11] = value; } }
        public string DisplayCoordinates { get { return caption(Displayed, "Display", "Displayed"); } }
        public bool Displayed { get { return MeshObj.material.isDisplayed; } set { MeshObj.material.isDisplayed = value; } }
        public string Selection { get { return caption(Checked, "Select", "Selected"); } }
        public bool Checked { get { return MeshObj.material.isSelected; } set { MeshObj.material.isSelected = value; } }
        public string Update { get { return "Update"; } }
        public string Delete { get { return "Delete"; } }

        private static readonly string[] faceTypes = { "SINGLE", "DOUBLE", "MIRROR" };

        /// <summary>
        /// A blank row of PolygonEditorAdd (or a clone in the making) with the caller's id,
        /// negative for rows not in the drawing: a front-facing quad with its four vertices at
        /// the origin.
        /// </summary>
        public PolygonRegistry(bool selected, int id)
        {
            Geometry geometry = new Geometry();
            for (int i = 0; i < 4; i++)
            {
                geometry.AddVertex(new Vector3());
            }
            geometry.AddFace(new Face4(3, 2, 1, 0));
            MeshObj = new Mesh(geometry, new MeshBasicMaterial(new Parameter()));
            MeshObj.material.isSelected = selected;
            PolygonId = id;
            selectedArgb = argb(MeshObj.material.color);
            readSelections();
        }

        /// <summary>
        /// The entry of a drawn polygon, with the next polygon id. height is the mesh's y plus
        /// the working height, as every caller passes it.
        /// </summary>
        public PolygonRegistry(double height, Mesh meshObj, Vector3 axisPosition)
        {
            PolygonId = ++lastPolygonId;
            MeshObj = meshObj;
            selectedArgb = argb(meshObj.material.color);
            recomputeValues(axisPosition, height - meshObj.position.y);
        }

        /// <summary>
        /// Brings the shown values up to date from the mesh: corner 1 is its position, corner n
        /// its position plus vertex n-1; a triangle shows 0 for corner 4. The Sides, Face and
        /// Texture selections are read again from the faces and the map.
        /// </summary>
        public void recomputeValues(Vector3 axisPosition, double heightCurr)
        {
            readSelections();
            Vector3[] vertices = MeshObj.geometry.vertices;
            recompute(axisPosition, heightCurr, MeshObj, vertices, (SideSelected == 4 && vertices.Length > 3) ? 4 : 3);
        }

        private void readSelections()
        {
            SideSelected = getSideSelection();
            FaceSelected = getFaceSelection();
            TextureSelected = (MeshObj.material.map != null) ? MeshObj.material.map.TextureId : 0;
        }

        /// <summary>The corners of the polygon's faces: 4 when they are Face4, else 3.</summary>
        public int getSideSelection()
        {
            Vector_Functions_3D.Face[] faces = MeshObj.geometry.faces;
            return (faces.Length > 0 && faces[0] is Face4) ? 4 : 3;
        }

        /// <summary>
        /// Which sides the faces show, as the editors build them: one face wound 2,1,0 (3,2,1,0)
        /// is the front (0), one wound 0,1,2 (0,1,2,3) the back (1), two faces both sides (2).
        /// </summary>
        public int getFaceSelection()
        {
            Vector_Functions_3D.Face[] faces = MeshObj.geometry.faces;
            if (faces.Length > 1)
            {
                return 2;
            }
            return (faces.Length == 1 && faces[0].indices()[0] == 0) ? 1 : 0;
        }

        /// <summary>An entry of the Texture cell: a texture id, or 0 "Use Color".</summary>
        public class TextureClass
        {
            public int TextureId { get; set; }
            public string TextureName { get; set; }

            public TextureClass(int textureId) : this(textureId, textureId.ToString())
            {
            }

            public TextureClass(int textureId, string textureName)
            {
                TextureId = textureId;
                TextureName = textureName;
            }
        }

        /// <summary>An entry of the Sides cell; SideName is the side count as text.</summary>
        public class SidesClass
        {
            public int SideId { get; set; }
            public string SideName { get; set; }

            public SidesClass(int sideId, string sideName)
            {
                SideId = sideId;
                SideName = sideName;
            }
        }

        /// <summary>An entry of the Face cell.</summary>
        public class FacesClass
        {
            public int FaceId { get; set; }
            public string FaceName { get; set; }

            public FacesClass(int faceId, string faceName)
            {
                FaceId = faceId;
                FaceName = faceName;
            }
        }
    }
}
