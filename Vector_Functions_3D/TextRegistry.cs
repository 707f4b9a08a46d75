using System.Collections.Generic;

namespace Vector_Functions_3D
{
    /// <summary>
    /// A text label as the TextEditor grid shows it. The property order is the grid's column
    /// order: TextEditor and TextEditorAdd hide columns 0 and 4..25, widen 26, place Color at 22
    /// and Overlay at 27, and read GroupId at cell 2, TextSize at 3, Text at 28 and X1..Z1 at
    /// 29..31. A text has one corner, at its position: the row keeps corners 2..4 of the shared
    /// corner columns at 0, and the toggle captions the other editors bind.
    /// </summary>
    public class TextRegistry : RegistryBase
    {
        private static int lastTextId;

        public Mesh MeshObj { get; private set; }
        public int TextId { get; private set; }
        public int GroupId { get { return MeshObj.material.groupId; } set { MeshObj.material.groupId = value; } }
        public double TextSize { get { return ((MeshBasicMaterial)MeshObj.material).textSize; } set { ((MeshBasicMaterial)MeshObj.material).textSize = value; } }
        public Vector3 axis { get { return shownAxis; } }
        public double Height { get { return height; } set { height = value; } }
        public System.Windows.Media.Color SelectedColor { get { return toColor(selectedArgb); } set { selectedArgb = toArgb(value); } }
        public List<OverlayTextClass> OverlayTextList { get; } = new List<OverlayTextClass> { new OverlayTextClass(0, "No"), new OverlayTextClass(1, "Yes") };
        public string OverlayName { get { return nameof(OverlayTextClass.OverlayName); } }
        public string OverlayId { get { return nameof(OverlayTextClass.OverlayId); } }
        /// <summary>1 when the text is drawn over everything else, else 0: the Overlay cell's value.</summary>
        public int OverlaySelected { get; set; }
        public string DisplayCoordinates { get { return caption(Displayed, "Display", "Displayed"); } }
        public bool Displayed { get { return MeshObj.material.isDisplayed; } set { MeshObj.material.isDisplayed = value; } }
        public string Selection { get { return caption(Checked, "Select", "Selected"); } }
        public bool Checked { get { return MeshObj.material.isSelected; } set { MeshObj.material.isSelected = value; } }
        public string Update { get { return "Update"; } }
        public string Delete { get { return "Delete"; } }
        public double PosX2 { get { return corners[3]; } set { corners[3] = value; } }
        public double PosY2 { get { return corners[4]; } set { corners[4] = value; } }
        public double PosZ2 { get { return corners[5]; } set { corners[5] = value; } }
        public double PosX3 { get { return corners[6]; } set { corners[6] = value; } }
        public double PosY3 { get { return corners[7]; } set { corners[7] = value; } }
        public double PosZ3 { get { return corners[8]; } set { corners[8] = value; } }
        public double PosX4 { get { return corners[9]; } set { corners[9] = value; } }
        public double PosY4 { get { return corners[10]; } set { corners[10] = value; } }
        public double PosZ4 { get { return corners[11]; } set { corners[11] = value; } }
        public string Text { get { return ((MeshBasicMaterial)MeshObj.material).label; } set { ((MeshBasicMaterial)MeshObj.material).label = value; } }
        public double PosX1 { get { return corners[0]; } set { corners[0] = value; } }
        public double PosY1 { get { return corners[1]; } set { corners[1] = value; } }
        public double PosZ1 { get { return corners[2]; } set { corners[2] = value; } }

        /// <summary>
        /// A blank row of TextEditorAdd (or a clone in the making) with the caller's id, negative
        /// for rows not in the drawing: an empty label at the origin, built as the .3dvc open
        /// builds a text.
        /// </summary>
        public TextRegistry(bool selected, int id)
        {
            Geometry geometry = new Geometry();
            for (int i = 0; i < 3; i++)
            {
                geometry.AddVertex(new Vector3(), "");
            }
            geometry.AddFace(new Face3(0, 0, 0));
            for (int i = 0; i < 3; i++)
            {
                geometry.addUv(new UV(0.0, 1.0), 0);
            }
            MeshBasicMaterial material = new MeshBasicMaterial(new Parameter());
            material.name = "text";
            material.isSelected = selected;
            MeshObj = new Mesh(geometry, material);
            MeshObj.name = "text";
            TextId = id;
            selectedArgb = argb(material.color);
        }

        /// <summary>
        /// The entry of a drawn text, with the next text id. height is the mesh's y plus the
        /// working height, as every caller passes it; text is the label.
        /// </summary>
        public TextRegistry(double height, string text, Mesh meshObj, Vector3 axisPosition)
        {
            TextId = ++lastTextId;
            MeshObj = meshObj;
            Text = text;
            selectedArgb = argb(meshObj.material.color);
            recomputeValues(axisPosition, height - meshObj.position.y);
        }

        /// <summary>Brings the shown values up to date: the text stands at its position.</summary>
        public void recomputeValues(Vector3 axisPosition, double heightCurr)
        {
            OverlaySelected = MeshObj.material.overlay ? 1 : 0;
            recompute(axisPosition, heightCurr, MeshObj, null, 1);
        }

        /// <summary>An entry of the Overlay cell: 1 draws the text over everything else.</summary>
        public class OverlayTextClass
        {
            public int OverlayId { get; set; }
            public string OverlayName { get; set; }

            public OverlayTextClass(int overlayId, string overlayName)
            {
                OverlayId = overlayId;
                OverlayName = overlayName;
            }
        }
    }
}
