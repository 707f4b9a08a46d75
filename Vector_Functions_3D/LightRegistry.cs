namespace Vector_Functions_3D
{
    /// <summary>
    /// A light (drawn as a faint sphere marker) as the LightEditor grid shows it. The property
    /// order is the grid's column order: LightEditor places Color at 20 and reads GroupId at cell
    /// 2, Opacity at 21 and X1..Z1 at 22..24. A light has one corner, at its position: the row
    /// keeps corners 2..4 of the shared corner columns at 0, and the toggle captions the other
    /// editors bind.
    /// </summary>
    public class LightRegistry : RegistryBase
    {
        private static int lastLightId;

        public Mesh MeshObj { get; private set; }
        public int LightId { get; private set; }
        public int GroupId { get { return MeshObj.material.groupId; } set { MeshObj.material.groupId = value; } }
        public double Height { get { return height; } set { height = value; } }
        public Vector3 axis { get { return shownAxis; } }
        public System.Windows.Media.Color SelectedColor { get { return toColor(selectedArgb); } set { selectedArgb = toArgb(value); } }
        public string DisplayCoordinates { get { return caption(Displayed, "Display", "Displayed"); } }
        public bool Displayed { get { return MeshObj.material.isDisplayed; } set { MeshObj.material.isDisplayed = value; } }
        public string Selection { get { return caption(Checked, "Select", "Selected"); } }
        public bool Checked { get { return MeshObj.material.isSelected; } set { MeshObj.material.isSelected = value; } }
        public string Update { get { return "Update"; } }
        public double PosX2 { get { return corners[3]; } set { corners[3] = value; } }
        public double PosY2 { get { return corners[4]; } set { corners[4] = value; } }
        public double PosZ2 { get { return corners[5]; } set { corners[5] = value; } }
        public double PosX3 { get { return corners[6]; } set { corners[6] = value; } }
        public double PosY3 { get { return corners[7]; } set { corners[7] = value; } }
        public double PosZ3 { get { return corners[8]; } set { corners[8] = value; } }
        public double PosX4 { get { return corners[9]; } set { corners[9] = value; } }
        public double PosY4 { get { return corners[10]; } set { corners[10] = value; } }
        public double PosZ4 { get { return corners[11]; } set { corners[11] = value; } }
        public double Opacity { get { return MeshObj.material.opacity; } set { MeshObj.material.opacity = value; } }
        public double PosX1 { get { return corners[0]; } set { corners[0] = value; } }
        public double PosY1 { get { return corners[1]; } set { corners[1] = value; } }
        public double PosZ1 { get { return corners[2]; } set { corners[2] = value; } }
        public string Delete { get { return "Delete"; } }

        /// <summary>
        /// The entry of a drawn light, with the next light id. height is the mesh's y plus the
        /// working height, as every caller passes it.
        /// </summary>
        public LightRegistry(double height, Mesh meshObj, Vector3 axisPosition)
        {
            LightId = ++lastLightId;
            MeshObj = meshObj;
            selectedArgb = argb(meshObj.material.color);
            recomputeValues(axisPosition, height - meshObj.position.y);
        }

        /// <summary>Brings the shown values up to date: the light stands at its position.</summary>
        public void recomputeValues(Vector3 axisPosition, double heightCurr)
        {
            recompute(axisPosition, heightCurr, MeshObj, null, 1);
        }
    }
}
