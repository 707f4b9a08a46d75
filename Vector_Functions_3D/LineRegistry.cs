namespace Vector_Functions_3D
{
    /// <summary>
    /// A drawn line as the LineEditor grid shows it. The property order is the grid's column
    /// order: LineEditor and LineEditorAdd hide columns 0, 1 and 4 to 11, pin the colour column at
    /// 11 and read GroupId at cell 3, Thickness at 13 and X1..Z2 at 14..19.
    /// </summary>
    public class LineRegistry : RegistryBase
    {
        private static int lastLineId;

        public Line LineObj { get; private set; }
        public Vector3 axis { get { return shownAxis; } }
        public int LineId { get; private set; }
        public int GroupId { get { return LineObj.material.groupId; } set { LineObj.material.groupId = value; } }
        public double Height { get { return height; } set { height = value; } }
        public System.Windows.Media.Color SelectedColor { get { return toColor(selectedArgb); } set { selectedArgb = toArgb(value); } }
        public string DisplayCoordinates { get { return caption(Displayed, "Display", "Displayed"); } }
        public bool Displayed { get { return LineObj.material.isDisplayed; } set { LineObj.material.isDisplayed = value; } }
        public string Selection { get { return caption(Checked, "Select", "Selected"); } }
        public bool Checked { get { return LineObj.material.isSelected; } set { LineObj.material.isSelected = value; } }
        public string Update { get { return "Update"; } }
        public string Delete { get { return "Delete"; } }
        public double Thickness { get { return ((LineBasicMaterial)LineObj.material).linewidth; } set { ((LineBasicMaterial)LineObj.material).linewidth = value; } }
        public double PosX1 { get { return corners[0]; } set { corners[0] = value; } }
        public double PosY1 { get { return corners[1]; } set { corners[1] = value; } }
        public double PosZ1 { get { return corners[2]; } set { corners[2] = value; } }
        public double PosX2 { get { return corners[3]; } set { corners[3] = value; } }
        public double PosY2 { get { return corners[4]; } set { corners[4] = value; } }
        public double PosZ2 { get { return corners[5]; } set { corners[5] = value; } }

        /// <summary>
        /// A blank row of LineEditorAdd (or a clone in the making) with the caller's id, negative
        /// for rows not in the drawing: a line of two vertices at the origin.
        /// </summary>
        public LineRegistry(bool selected, int id)
        {
            Geometry geometry = new Geometry();
            geometry.AddVertex(new Vector3());
            geometry.AddVertex(new Vector3());
            LineObj = new Line(geometry, new LineBasicMaterial(new Parameter()));
            LineObj.material.isSelected = selected;
            LineId = id;
            selectedArgb = argb(LineObj.material.color);
        }

        /// <summary>
        /// The entry of a drawn line, with the next line id. height is the line's y plus the
        /// working height, as every caller passes it.
        /// </summary>
        public LineRegistry(double height, Line lineObj, Vector3 axisPosition)
        {
            LineId = ++lastLineId;
            LineObj = lineObj;
            selectedArgb = argb(lineObj.material.color);
            recomputeValues(axisPosition, height - lineObj.position.y);
        }

        /// <summary>
        /// Brings the shown values up to date: the line starts at its position and ends at its
        /// position plus vertex 1.
        /// </summary>
        public void recomputeValues(Vector3 axisPosition, double heightCurr)
        {
            recompute(axisPosition, heightCurr, LineObj, LineObj.geometry.vertices, 2);
        }
    }
}
