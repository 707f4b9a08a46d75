/*
 * Loads a saved drawing session from an XML file the user picks and rebuilds the whole 3D scene
 * from it. The click handler dismantles any existing canvas and World3D, creates a new canvas
 * sized and coloured from the root element's attributes, and starts a fresh world. It then reads
 * textures, lines, polygons, texts, lights and object groupings in that order, adding each one to
 * the world's registries and scene. Textures come first because polygon materials look up their
 * images by texture id in the world's TextureRegistry. Display options such as wireframe, radial
 * locking and overlay toggles are copied from the window's current state, not read from the file,
 * and any exception stops the rebuild and is shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Vector_Functions_3D;
using System.Windows.Input;
using Microsoft.Win32;
using System.IO;
using System.Xml;
using Color = Vector_Functions_3D.Color;
using Geometry = Vector_Functions_3D.Geometry;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Runs on the UI thread as a click handler. The dialog is modal, and nothing changes
        /// unless the user confirms a file.
        /// </summary>
        private void handle_open_session_click(object sender, RoutedEventArgs e)
        {
            // The filter only limits which files the dialog lists. Any file the user names is
            // still read and parsed as XML.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".3dvc";
            openFileDialog.Filter = "3D Vector Drawer (*.3dvc)|*.3dvc";

            // ShowDialog returns a nullable bool, and only an explicit true (OK) goes on. Cancel
            // or a null result leaves the current drawing as it is.
            Nullable<bool> result = openFileDialog.ShowDialog();

            // A malformed or incomplete file throws while it is read or rebuilt; the catch below
            // reports it instead of letting it end the program.
            if (result == true) try
            {
                string filename = openFileDialog.FileName;
                // The file name and window title are set before anything is parsed, which is why
                // the catch block has to clear them again when the rebuild fails.
                CurrentFile = filename;
                Title = "3D Vector Drawer - " + Path.GetFileName( filename );

                // The whole file is read into memory and parsed in one go. Any missing attribute
                // or malformed number below throws to the catch part-way through the rebuild.
                string fileContents = File.ReadAllText(filename);

                XmlDocument doc = new XmlDocument();
                // With no resolver, the XmlDocument does not fetch external DTDs or entities that
                // the text refers to while it loads.
                doc.XmlResolver = null;
                // LoadXml throws an XmlException for text that is not well-formed XML. At this
                // point the old drawing has not been dismantled yet.
                doc.LoadXml(fileContents);

                // The root element must be named main. Otherwise this returns null and the next
                // attribute read throws, still before the old drawing is touched.
                XmlNode mainNode = doc.SelectSingleNode("main");

                // width, height, both colours and fullscreen must all be present on the root
                // element. Only fullscreen may be empty, as the parse below allows for that.
                string sWidth = mainNode.Attributes.GetNamedItem("width", mainNode.OwnerDocument.BaseURI).Value;
                string sHeight = mainNode.Attributes.GetNamedItem("height", mainNode.OwnerDocument.BaseURI).Value;
                string sBackgroundColor = mainNode.Attributes.GetNamedItem("backgroundColor", mainNode.OwnerDocument.BaseURI).Value;
                string sAxisColor = mainNode.Attributes.GetNamedItem("axisColor", mainNode.OwnerDocument.BaseURI).Value;
                string sFullscreen = mainNode.Attributes.GetNamedItem("fullscreen", mainNode.OwnerDocument.BaseURI).Value;

                // Colour attributes hold four comma-separated components in r,g,b,a order. They
                // are parsed with the invariant culture, so a dot is the decimal separator in any
                // locale, and fewer than four parts throws IndexOutOfRangeException.
                String[] szarrBColor = sBackgroundColor.Split(',');
                Color bgShade = new Color();
                bgShade.r = Convert.ToDouble(szarrBColor[0], CultureInfo.InvariantCulture);
                bgShade.g = Convert.ToDouble(szarrBColor[1], CultureInfo.InvariantCulture);
                bgShade.b = Convert.ToDouble(szarrBColor[2], CultureInfo.InvariantCulture);
                bgShade.a = Convert.ToDouble(szarrBColor[3], CultureInfo.InvariantCulture);

                // The axis colour uses the same four-part r,g,b,a layout as the background.
                String[] szarrACColor = sAxisColor.Split(',');
                Color xAxisShade = new Color();
                xAxisShade.r = Convert.ToDouble(szarrACColor[0], CultureInfo.InvariantCulture);
                xAxisShade.g = Convert.ToDouble(szarrACColor[1], CultureInfo.InvariantCulture);
                xAxisShade.b = Convert.ToDouble(szarrACColor[2], CultureInfo.InvariantCulture);
                xAxisShade.a = Convert.ToDouble(szarrACColor[3], CultureInfo.InvariantCulture);

                // An existing scene is dismantled before the new one is built: its click handler
                // is detached, the canvas leaves the grid, and the old world is told to stop
                // rendering before the window drops its references to it.
                if (canvas_draw != null)
                {
                    // The handler is detached from the old canvas here, and a fresh subscription
                    // is added to the new canvas after the world is started.
                    canvas_draw.MouseLeftButtonDown -= canvas_draw_MouseLeftButtonDown;

                    grid_main.Children.Remove(canvas_draw);

                    canvas_draw = null;

                    // The stop flag is set while the old world is still reachable. Once thisW is
                    // nulled there is no reference left to set it through.
                    thisW.terminateRenderCalls = true;
                    thisW = null;
                    thisCntrls = null;

                    // The texture list is reset to its single selected "Use Color" entry, so after
                    // loading it lists only textures from the newly opened file.
                    ComTextures.Items.Clear();
                    ComboBoxItem item_notexture = new ComboBoxItem();
                    item_notexture.Content = "Use Color";
                    item_notexture.IsSelected = true;
                    ComTextures.Items.Add(item_notexture);
                }

                // A new canvas is created on every open, whether or not one existed before.
                canvas_draw = new CanvasDrawer();

                // Measurement and count overlay settings come from the window's current fields and
                // colour pickers, not from the file.
                canvas_draw.CurrentMeasureUnit = CurrentMeasureUnit;
                canvas_draw.CurrentMeasureUnitNumber = CurrentMeasureUnitNumber;
                canvas_draw.CurrentMeasureColor = pickMeasColor.SelectedColorPropertyValue;
                canvas_draw.CurrentFaceCountColor = pickFaceCountColor.SelectedColorPropertyValue;
                canvas_draw.CurrentLineCountColor = pickLineCountColor.SelectedColorPropertyValue;
                canvas_draw.CurrentLightCountColor = pickLightCountColor.SelectedColorPropertyValue;

                canvas_draw.HorizontalAlignment = HorizontalAlignment.Center;
                canvas_draw.VerticalAlignment = VerticalAlignment.Center;
                // Width and height are parsed with the current culture, unlike the colour
                // components, so any decimal separator in these values is read by the user's
                // locale.
                canvas_draw.Width = Convert.ToDouble(sWidth);
                canvas_draw.Height = Convert.ToDouble(sHeight);
                // Putting "0" in front lets an empty fullscreen attribute parse as 0 instead of
                // throwing: "" becomes "0", and "1" becomes "01", which is 1. Only the value 1
                // switches to full-size mode.
                if (Convert.ToInt16("0" + sFullscreen) == 1)
                {
                    // In full-size mode the stored width and height are replaced by the current
                    // width of the grid's second column and the grid's height, so the canvas fills
                    // its cell.
                    canvas_draw.Width = grid_main.ColumnDefinitions[1].ActualWidth;
                    canvas_draw.Height = grid_main.ActualHeight;

                }
                canvas_draw.Name = "canvas_draw";
                // ClipToBounds keeps drawing outside the canvas size from showing over
                // neighbouring controls.
                canvas_draw.ClipToBounds = true;

                // The Show* overlay toggles are copied from the window, so opening a file keeps
                // the user's current choices.
                canvas_draw.ShowUnitsOfMeasurement = ShowUnitsOfMeasurement;
                canvas_draw.ShowFaceCount = ShowFaceCount;
                canvas_draw.ShowLineCount = ShowLineCount;
                canvas_draw.ShowLightCount = ShowLightCount;

                // Only the r, g and b results feed the brush, and alpha is fixed at 255. The
                // fourth background component in the file therefore never makes the canvas
                // translucent.
                canvas_draw.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255,
                    (byte)bgShade.R(), (byte)bgShade.G(), (byte)bgShade.B()));
                // Row 0, column 1 of grid_main is the cell whose width the full-size branch above
                // measured.
                Grid.SetRow(canvas_draw, 0);
                Grid.SetColumn(canvas_draw, 1);
                grid_main.Children.Add(canvas_draw);
                thisW = new World3D();
                thisW.Container = canvas_draw;
                // The world's scene size is copied from the canvas Width and Height as they stand
                // now, after the full-size override.
                thisW.scene_width = canvas_draw.Width;
                thisW.scene_height = canvas_draw.Height;
                // The axis colour also drops its alpha and is drawn fully opaque.
                thisW.m_axis_color = System.Windows.Media.Color.FromArgb(255, 
                                (byte)xAxisShade.R(), (byte)xAxisShade.G(),
                                (byte)xAxisShade.B());
                // Uses the same "0"-prefixed parse as the canvas sizing above, so the world and
                // the canvas agree on full-size mode.
                thisW.useFullSizeWindow = (Convert.ToInt16("0" + sFullscreen) == 1);
                thisW.ShowAxis = ShowAxis;
                // The world receives all 24 of the window's axis label controls, in eight sets of
                // X, Y and Z.
                thisW.txtXAxis = txtXAxis;
                thisW.txtYAxis = txtYAxis;
                thisW.txtZAxis = txtZAxis;
                thisW.txtXAxis2 = txtXAxis2;
                thisW.txtYAxis2 = txtYAxis2;
                thisW.txtZAxis2 = txtZAxis2;
                thisW.txtXAxis3 = txtXAxis3;
                thisW.txtYAxis3 = txtYAxis3;
                thisW.txtZAxis3 = txtZAxis3;
                thisW.txtXAxis4 = txtXAxis4;
                thisW.txtYAxis4 = txtYAxis4;
                thisW.txtZAxis4 = txtZAxis4;
                thisW.txtXAxis5 = txtXAxis5;
                thisW.txtYAxis5 = txtYAxis5;
                thisW.txtZAxis5 = txtZAxis5;
                thisW.txtXAxis6 = txtXAxis6;
                thisW.txtYAxis6 = txtYAxis6;
                thisW.txtZAxis6 = txtZAxis6;
                thisW.txtXAxis7 = txtXAxis7;
                thisW.txtYAxis7 = txtYAxis7;
                thisW.txtZAxis7 = txtZAxis7;
                thisW.txtXAxis8 = txtXAxis8;
                thisW.txtYAxis8 = txtYAxis8;
                thisW.txtZAxis8 = txtZAxis8;
                // Controls3D is built around the world only after Start3DWorld, and the renderer
                // options below are assigned after it as well.
                thisW.Start3DWorld();
                thisCntrls = new Controls3D(thisW);
                // useAC, the renderer's start-point and coordinate display switches and the
                // coordinate colour also come from the window.
                thisW.useAC = useAC;
                thisW.renderer.ShowACStartPoint = ShowACStartPoint;
                thisW.renderer.ShowLinesPolygonsCoordinates = ShowLinesPolygonsCoordinates;
                thisW.renderer._context.CurrentCoordinatesColor = pickCoorColor.SelectedColorPropertyValue;
                // The click handler is attached only to the new canvas.
                canvas_draw.MouseLeftButtonDown += new MouseButtonEventHandler(this.canvas_draw_MouseLeftButtonDown);

                //reading the textures
                var textures = doc.SelectNodes("main//textures//texture");
                // Each texture node needs textureId and textureSource. The id is parsed as Int16,
                // so a value outside that range throws OverflowException.
                foreach (XmlNode t in textures)
                {
                    string sTextureId = t.Attributes.GetNamedItem("textureId", t.OwnerDocument.BaseURI).Value;
                    string sImageSource = t.Attributes.GetNamedItem("textureSource", t.OwnerDocument.BaseURI).Value;
                    // Each texture is registered with its id, its source string and a fixed 3.
                    // This happens before any polygon is read, so polygon materials later in the
                    // file can find it by id.
                    thisW.TextureRegistry.Add(new TextureRegistry(
                        Convert.ToInt16(sTextureId),
                        sImageSource,
                        3)
                    );

                    // Dispatcher.Invoke called from the UI thread runs the delegate at once, so
                    // the combo entry is added in the same pass as the registry entry.
                    ComTextures.Dispatcher.Invoke(
                            System.Windows.Threading.DispatcherPriority.Normal,
                           new Action(
                             delegate()
                             {
                            	 ComboBoxItem item = new ComboBoxItem();
                                 // The entry shows the highest TextureId registered so far, which
                                 // is not always the one just read. Ids read as 2, 5, 3 give
                                 // entries "2", "5", "5", while ascending ids give each texture
                                 // its own entry.
                                 item.Content = thisW.TextureRegistry.OrderByDescending(u => u.TextureId).FirstOrDefault().TextureId.ToString();
                                 ComTextures.Items.Add(item);
                             }));
                }

                //reading the lines
                var lines = doc.SelectNodes("main//lines//line");
                // Each line node holds both endpoints in x1y1z1x2y2z2, six comma-separated numbers
                // (fewer throws), plus a geometry child with position and vertices and a material
                // child.
                foreach (XmlNode l in lines)
                {
                    string sLineId = l.Attributes.GetNamedItem("lineId", l.OwnerDocument.BaseURI).Value;
                    string sLineHeight = l.Attributes.GetNamedItem("height", l.OwnerDocument.BaseURI).Value;
                    string sX1Y1Z1X2Y2Z2 = l.Attributes.GetNamedItem("x1y1z1x2y2z2", l.OwnerDocument.BaseURI).Value;

                    String[] szarrX1Y1Z1X2Y2Z2 = sX1Y1Z1X2Y2Z2.Split(',');

                    string pos_x1 = szarrX1Y1Z1X2Y2Z2[0];
                    string pos_y1 = szarrX1Y1Z1X2Y2Z2[1];
                    string pos_z1 = szarrX1Y1Z1X2Y2Z2[2];
                    string pos_x2 = szarrX1Y1Z1X2Y2Z2[3];
                    string pos_y2 = szarrX1Y1Z1X2Y2Z2[4];
                    string pos_z2 = szarrX1Y1Z1X2Y2Z2[5];

                    // A line with no geometry child makes SelectSingleNode return null, and the
                    // attribute read on it throws.
                    XmlNode geometry = l.SelectSingleNode("geometry");
                    string sGeometryPos = geometry.Attributes.GetNamedItem("position", geometry.OwnerDocument.BaseURI).Value;
                    String[] szarrGeometryPos = sGeometryPos.Split(',');

                    string line_geometry = szarrGeometryPos[0];
                    string line_geometry1 = szarrGeometryPos[1];
                    string line_geometry2 = szarrGeometryPos[2];

                    // Vertex coordinate strings are collected here and parsed into the geometry
                    // only after the material attributes are read.
                    var vertices = geometry.SelectNodes("vertices//vertex");
                    List<String> vertexFlagField = new List<String>();
                    foreach (XmlNode v in vertices)
                    {
                        string sVertexCoords = v.Attributes.GetNamedItem("coordinates", v.OwnerDocument.BaseURI).Value;

                        vertexFlagField.Add(sVertexCoords);
                    }

                    // The line material needs color (four r,g,b,a parts), thickness and groupId. A
                    // missing material child throws like a missing geometry.
                    XmlNode material = l.SelectSingleNode("material");
                    string sMatColor = material.Attributes.GetNamedItem("color", material.OwnerDocument.BaseURI).Value;
                    String[] szarrMatColor = sMatColor.Split(',');

                    string mat_shading = material.Attributes.GetNamedItem("thickness", material.OwnerDocument.BaseURI).Value;
                    string mat_groupId = material.Attributes.GetNamedItem("groupId", material.OwnerDocument.BaseURI).Value;

                    // Create the geometry
                    Geometry geometry2 = new Geometry();
                    // Each vertex is "x,y,z" in invariant culture, kept in file order. At least
                    // two vertices are needed, because vertices[1] is rewritten below.
                    foreach (string item in vertexFlagField)
                    {
                        string sVertex = item;
                        String[] szarrVertex = sVertex.Split(',');
                        geometry2.AddVertex(new Vector3(Convert.ToDouble(szarrVertex[0], CultureInfo.InvariantCulture), Convert.ToDouble(szarrVertex[1], CultureInfo.InvariantCulture), Convert.ToDouble(szarrVertex[2], CultureInfo.InvariantCulture)));
                    }

                    // Line basic material
                    Parameter parameter = new Parameter();
                    LineBasicMaterial material2 = new LineBasicMaterial(parameter);
                    material2.color = new Color();
                    material2.color.r = Convert.ToDouble(szarrMatColor[0], CultureInfo.InvariantCulture);
                    material2.color.g = Convert.ToDouble(szarrMatColor[1], CultureInfo.InvariantCulture);
                    material2.color.b = Convert.ToDouble(szarrMatColor[2], CultureInfo.InvariantCulture);
                    material2.color.a = Convert.ToDouble(szarrMatColor[3], CultureInfo.InvariantCulture);

                    // A thickness of 0 becomes a width of 1, so a line never gets width zero.
                    // Thickness is parsed with the current culture.
                    material2.linewidth = (Convert.ToDouble(mat_shading) == 0) ? 1 : Convert.ToDouble(mat_shading);

                    // Create the Line
                    Line line = new Line(geometry2, material2);
                    line.material.groupId = Convert.ToInt32(mat_groupId);
                    // This position is only provisional. It sets the registry's starting height
                    // and is then replaced by the first endpoint mapped into scene space.
                    line.position = new Vector3(
                        Convert.ToDouble(line_geometry, CultureInfo.InvariantCulture),
                        Convert.ToDouble(line_geometry1, CultureInfo.InvariantCulture),
                        Convert.ToDouble(line_geometry2, CultureInfo.InvariantCulture));

                    // The registry is created with the provisional height position.y + height_curr
                    // and the axis origin. Its Height is reassigned once the mapped position is
                    // known.
                    LineRegistry lr = new LineRegistry(line.position.y + thisW.height_curr, line, thisW.Axis_master.position);

                    double r_pos_x1 = Convert.ToDouble(pos_x1, CultureInfo.InvariantCulture);
                    double r_pos_y1 = Convert.ToDouble(pos_y1, CultureInfo.InvariantCulture);
                    double r_pos_z1 = Convert.ToDouble(pos_z1, CultureInfo.InvariantCulture);

                    // File points are mapped relative to Axis_master: scene x = axis.x − x1, scene
                    // y = y1 − height_curr, scene z = axis.z − z1 (stored as −dZ). With axis (10,
                    // 0, 5), height_curr 2 and point (3, 4, 1), dX = 7, dY = 2, dZ = −4, so the
                    // position becomes (7, 2, 4).
                    double x = r_pos_x1, y = thisW.height_curr, _y= r_pos_y1, z = r_pos_z1;
                    double dX = thisW.Axis_master.position.x - x, dY = _y - y, dZ = z - thisW.Axis_master.position.z;
                    // sX, sY and sZ are how far the position is about to move. vertices[1] is
                    // shifted back by the same amounts first, so position + vertices[1] stays put
                    // while the origin moves to the first endpoint.
                    double sX = dX - lr.LineObj.position.x, sZ = -dZ - lr.LineObj.position.z, sY = dY - lr.LineObj.position.y;

                    lr.LineObj.geometry.vertices[1].x -= sX;
                    lr.LineObj.geometry.vertices[1].z -= sZ;
                    lr.LineObj.geometry.vertices[1].y -= sY;

                    lr.LineObj.position.x = dX;
                    lr.LineObj.position.y = dY;
                    lr.LineObj.position.z = -dZ;

                    // PosX1..PosZ1 keep the raw file values, not the mapped scene values.
                    lr.PosX1 = r_pos_x1;
                    lr.PosY1 = r_pos_y1;
                    lr.PosZ1 = r_pos_z1;
                    // Height = position.y + height_curr, which works out to y1 after the mapping:
                    // 2 + 2 = 4 in the example above.
                    lr.Height = (lr.LineObj.position.y + thisW.height_curr);

                    double r_pos_x2 = Convert.ToDouble(pos_x2, CultureInfo.InvariantCulture);
                    double r_pos_y2 = Convert.ToDouble(pos_y2, CultureInfo.InvariantCulture);
                    double r_pos_z2 = Convert.ToDouble(pos_z2, CultureInfo.InvariantCulture);

                    // The second endpoint is mapped the same way and stored in vertices[1]
                    // relative to the new position. With point (6, 4, 9): _dX = 4, _dY = 2, _dZ =
                    // 4, so vertices[1] = (4 − 7, 2 − 2, −4 − 4) = (−3, 0, −8). Then position +
                    // vertices[1] = (4, 2, −4) = (10 − 6, 4 − 2, 5 − 9).
                    double _x = r_pos_x2, _y2 = thisW.height_curr ,_y1 = r_pos_y2, _z = r_pos_z2;
                    double _dX = thisW.Axis_master.position.x - _x, _dY = _y1 - _y2, _dZ = _z - thisW.Axis_master.position.z;
                    lr.LineObj.geometry.vertices[1].x = _dX - lr.LineObj.position.x;
                    lr.LineObj.geometry.vertices[1].y = _dY - lr.LineObj.position.y;
                    lr.LineObj.geometry.vertices[1].z = -_dZ - lr.LineObj.position.z;

                    lr.PosX2 = r_pos_x2;
                    lr.PosY2 = r_pos_y2;
                    lr.PosZ2 = r_pos_z2;
                    lr.Height = (lr.LineObj.position.y + thisW.height_curr);

                    // The line goes into LinesRegistry and into the scene. The registry count
                    // feeds ChangesCount at the end.
                    thisW.LinesRegistry.Add(lr);
                    thisW.scene.add(line);

                }

                //reading the polygons
                var polygons = doc.SelectNodes("main//polygons//polygon");
                // Polygon nodes hold four corners in a twelve-number attribute. All twelve parts
                // must be present even for triangles, since every index up to 11 is read. The
                // geometry child carries position, faceType, vertices, faces and uvs.
                foreach (XmlNode pl in polygons)
                {
                    string sPolyId = pl.Attributes.GetNamedItem("polygonId", pl.OwnerDocument.BaseURI).Value;
                    string sPolyHeight = pl.Attributes.GetNamedItem("height", pl.OwnerDocument.BaseURI).Value;
                    string squareXYZ = pl.Attributes.GetNamedItem("x1y1z1x2y2z2x3y3z3x4y4z4", pl.OwnerDocument.BaseURI).Value;

                    String[] szarrSquareXYZ = squareXYZ.Split(',');

                    string pos_x1 = szarrSquareXYZ[0];
                    string pos_y1 = szarrSquareXYZ[1];
                    string pos_z1 = szarrSquareXYZ[2];
                    string pos_x2 = szarrSquareXYZ[3];
                    string pos_y2 = szarrSquareXYZ[4];
                    string pos_z2 = szarrSquareXYZ[5];
                    string pos_x3 = szarrSquareXYZ[6];
                    string pos_y3 = szarrSquareXYZ[7];
                    string pos_z3 = szarrSquareXYZ[8];
                    string pos_x4 = szarrSquareXYZ[9];
                    string pos_y4 = szarrSquareXYZ[10];
                    string pos_z4 = szarrSquareXYZ[11];

                    XmlNode geometry = pl.SelectSingleNode("geometry");
                    string sGeometryPos = geometry.Attributes.GetNamedItem("position", geometry.OwnerDocument.BaseURI).Value;
                    String[] szarrGeometryPos = sGeometryPos.Split(',');
                    string poly_geometry = szarrGeometryPos[0];
                    string poly_geometry1 = szarrGeometryPos[1];
                    string poly_geometry2 = szarrGeometryPos[2];
                    string poly_geometry_type = geometry.Attributes.GetNamedItem("faceType", geometry.OwnerDocument.BaseURI).Value;

                    var vertices = geometry.SelectNodes("vertices//vertex");
                    List<String> vertexFlagField = new List<String>();
                    foreach (XmlNode v in vertices)
                    {
                        string sVertexCoords = v.Attributes.GetNamedItem("coordinates", v.OwnerDocument.BaseURI).Value;

                        vertexFlagField.Add(sVertexCoords);
                    }
                    var faces = geometry.SelectNodes("faces//face");
                    List<String> faceFlagField = new List<String>();
                    foreach (XmlNode f in faces)
                    {
                        string sFacePoints = f.Attributes.GetNamedItem("points", f.OwnerDocument.BaseURI).Value;

                        faceFlagField.Add(sFacePoints);
                    }
                    var uvs = geometry.SelectNodes("uvs//uv");
                    List<String> uvFlagField = new List<String>();
                    foreach (XmlNode uv in uvs)
                    {
                        string sUVPoints = uv.Attributes.GetNamedItem("points", uv.OwnerDocument.BaseURI).Value;

                        uvFlagField.Add(sUVPoints);
                    }

                    // The polygon material needs color, opacity and groupId. textureId and uvApply
                    // are read separately below because they may be absent.
                    XmlNode material = pl.SelectSingleNode("material");
                    string sMatColor = material.Attributes.GetNamedItem("color", material.OwnerDocument.BaseURI).Value;
                    String[] szarrMatColor = sMatColor.Split(',');

                    string mat_opacity = material.Attributes.GetNamedItem("opacity", material.OwnerDocument.BaseURI).Value;
                    string mat_groupId = material.Attributes.GetNamedItem("groupId", material.OwnerDocument.BaseURI).Value;

                    // A missing textureId or uvApply makes GetNamedItem return null and .Value
                    // throw. The catch then resets both to the untextured defaults, so a textureId
                    // without uvApply also counts as no texture.
                    string mat_textureId = "0";
                    string mat_uv = "";
                    try
                    {
                        mat_textureId = material.Attributes.GetNamedItem("textureId", material.OwnerDocument.BaseURI).Value;
                        mat_uv = material.Attributes.GetNamedItem("uvApply", material.OwnerDocument.BaseURI).Value;
                    }
                    catch
                    {
                        mat_textureId = "0";
                        mat_uv = "";
                    }
                    // Create the geometry
                    Geometry geometry2 = new Geometry();
                    foreach (string item in vertexFlagField)
                    {
                        string sVertex = item;
                        String[] szarrVertex = sVertex.Split(',');
                        geometry2.AddVertex(new Vector3(Convert.ToDouble(szarrVertex[0], CultureInfo.InvariantCulture), Convert.ToDouble(szarrVertex[1], CultureInfo.InvariantCulture), Convert.ToDouble(szarrVertex[2], CultureInfo.InvariantCulture)));
                    }
                    int poly_side = 0;
                    // Faces with three indices become Face3 and faces with four become Face4, and
                    // any other count is skipped. poly_side ends as the side count of the last 3-
                    // or 4-point face, or 0 if there was none. Indices are parsed as Int16.
                    foreach (string item in faceFlagField)
                    {
                        String[] szarrFacePoints = item.Split(',');
                        if (szarrFacePoints.Length == 3)
                        {
                            geometry2.AddFace(new Face3(
                                    Convert.ToInt16(szarrFacePoints[0]),
                                    Convert.ToInt16(szarrFacePoints[1]),
                                    Convert.ToInt16(szarrFacePoints[2])))
                                ;
                            poly_side = 3;
                        }
                        if (szarrFacePoints.Length == 4)
                        {
                            geometry2.AddFace(new Face4(
                                    Convert.ToInt16(szarrFacePoints[0]),
                                    Convert.ToInt16(szarrFacePoints[1]),
                                    Convert.ToInt16(szarrFacePoints[2]),
                                    Convert.ToInt16(szarrFacePoints[3])))
                                ;
                            poly_side = 4;
                        }
                    }

                    // uvApply lists "u,v" pairs separated by '~', so "0,1~1,1~1,0" gives three
                    // UVs. Blank segments, such as the empty default or one after a trailing '~',
                    // are skipped.
                    String[] szarruvFlagField = mat_uv.Split('~');
                    List<UV> uv_local = new List<UV>();
                    foreach (string f in szarruvFlagField)
                    {
                        if (f.Trim() != "")
                        {
                            string sUVPointsF = f;
                            String[] szarrUVPointsF = sUVPointsF.Split(',');
                            uv_local.Add(new UV(
                                Convert.ToDouble(szarrUVPointsF[0], CultureInfo.InvariantCulture),
                                Convert.ToDouble(szarrUVPointsF[1], CultureInfo.InvariantCulture)
                            ));
                        }
                    }

                    // Each uv node's points read "index~u,v": "2~0.5,1" adds UV(0.5, 1) with 2 as
                    // addUv's second argument. A string without '~' throws
                    // IndexOutOfRangeException.
                    foreach (string item in uvFlagField)
                    {
                        String[] szarrUVPoints = item.Split('~');
                        string sUVPointsA = szarrUVPoints[1];
                        String[] szarrUVPointsA = sUVPointsA.Split(',');
                        geometry2.addUv(new UV(Convert.ToDouble(szarrUVPointsA[0], CultureInfo.InvariantCulture), Convert.ToDouble(szarrUVPointsA[1], CultureInfo.InvariantCulture)), Convert.ToInt16(szarrUVPoints[0]));
                    }

                    // Centroids, face normals and tangents are computed only once all vertices,
                    // faces and UVs are in place.
                    geometry2.computeCentroids();
                    geometry2.computeFaceNormals();
                    geometry2.computeTangents();

                    // Mesh basic material
                    Parameter parameter = new Parameter();
                    MeshBasicMaterial material2 = new MeshBasicMaterial(parameter);
                    material2.color = new Color();
                    material2.color.r = Convert.ToDouble(szarrMatColor[0], CultureInfo.InvariantCulture);
                    material2.color.g = Convert.ToDouble(szarrMatColor[1], CultureInfo.InvariantCulture);
                    material2.color.b = Convert.ToDouble(szarrMatColor[2], CultureInfo.InvariantCulture);
                    material2.color.a = Convert.ToDouble(szarrMatColor[3], CultureInfo.InvariantCulture);

                    // Opacity is parsed with the current culture, unlike the colour parts.
                    material2.opacity = Convert.ToDouble(mat_opacity);

                    if (mat_textureId != null)
                    {
                        Int16 mat_textureIdInt = Convert.ToInt16(mat_textureId);
                        // Only a positive id applies a texture. 0, the default for an untextured
                        // polygon, or a negative id leaves material2.map unset.
                        if (mat_textureIdInt > 0)
                        {
                            // Find returns null when no texture with this id was read from the
                            // textures section. The ImageSource access below then throws and ends
                            // the whole open.
                            TextureRegistry texReg = thisW.TextureRegistry.Find(u => u.TextureId == mat_textureIdInt);
                            // The UVs are cloned once for the registry and again for UVApply, so
                            // neither list shares UV objects with the other or with uv_local.
                            List<UV> uvInp = uv_local.Select(xhu => xhu.clone()).ToList();
                            // ImageSource must be a string that new Uri accepts as absolute, such
                            // as a full file path. A relative path throws UriFormatException.
                            Texture imgInput = new Texture(new BitmapImage(new Uri(texReg.ImageSource)));
                            // imgInput is passed by ref, so material2.map below gets whatever
                            // Texture the TextureRegistry constructor leaves in that variable.
                            TextureRegistry treg = new TextureRegistry(
                                texReg.ImageSource,
                                poly_side,
                                uvInp,
                                ref imgInput
                                );

                            material2.map = imgInput;
                            imgInput.TextureId = mat_textureIdInt;
                            imgInput.UVApply = uv_local.Select(item => item.clone()).ToList();
                        }
                    }

                    // Create the polygon
                    Mesh mesh = new Mesh(geometry2, material2);
                    // groupId must parse as Int32. The position set next from geometry is
                    // provisional and is replaced by the mapped first corner.
                    mesh.material.groupId = Convert.ToInt32(mat_groupId);
                    mesh.position = new Vector3(
                        Convert.ToDouble(poly_geometry, CultureInfo.InvariantCulture),
                        Convert.ToDouble(poly_geometry1, CultureInfo.InvariantCulture),
                        Convert.ToDouble(poly_geometry2, CultureInfo.InvariantCulture));

                    //load return data into polygon registry instance
                    PolygonRegistry sr = new PolygonRegistry(mesh.position.y + thisW.height_curr, mesh, thisW.Axis_master.position);

                    // Corners are mapped like line endpoints. The position becomes the first
                    // corner in scene space, and vertices[1], [2] and, for quads, [3] hold the
                    // other corners relative to it, so the geometry needs enough vertices or
                    // indexing throws.
                    double r_pos_x1 = Convert.ToDouble(pos_x1, CultureInfo.InvariantCulture);
                    double r_pos_y1 = Convert.ToDouble(pos_y1, CultureInfo.InvariantCulture);
                    double r_pos_z1 = Convert.ToDouble(pos_z1, CultureInfo.InvariantCulture);

                    double x = r_pos_x1, y = thisW.height_curr, _y = r_pos_y1, z = r_pos_z1;
                    double dX = thisW.Axis_master.position.x - x, dY = _y - y, dZ = z - thisW.Axis_master.position.z;
                    double sX = dX - sr.MeshObj.position.x, sZ = -dZ - sr.MeshObj.position.z, sY = dY - sr.MeshObj.position.y;

                    // Shifting vertices[1] back by the move keeps it in place while the origin
                    // moves. It is then assigned outright from the second corner below.
                    sr.MeshObj.geometry.vertices[1].x -= sX;
                    sr.MeshObj.geometry.vertices[1].z -= sZ;
                    sr.MeshObj.geometry.vertices[1].y -= sY;

                    sr.MeshObj.position.x = dX;
                    sr.MeshObj.position.y = dY;
                    sr.MeshObj.position.z = -dZ;

                    sr.PosX1 = r_pos_x1;
                    sr.PosY1 = r_pos_y1;
                    sr.PosZ1 = r_pos_z1;
                    sr.Height = (sr.MeshObj.position.y + thisW.height_curr);

                    double r_pos_x2 = Convert.ToDouble(pos_x2, CultureInfo.InvariantCulture);
                    double r_pos_y2 = Convert.ToDouble(pos_y2, CultureInfo.InvariantCulture);
                    double r_pos_z2 = Convert.ToDouble(pos_z2, CultureInfo.InvariantCulture);

                    double _x = r_pos_x2, _y2 = thisW.height_curr, _y1 = r_pos_y2, _z = r_pos_z2;
                    double _dX = thisW.Axis_master.position.x - _x, _dY = _y1 - _y2, _dZ = _z - thisW.Axis_master.position.z;
                    sr.MeshObj.geometry.vertices[1].x = _dX - sr.MeshObj.position.x;
                    sr.MeshObj.geometry.vertices[1].y = _dY - sr.MeshObj.position.y;
                    sr.MeshObj.geometry.vertices[1].z = -_dZ - sr.MeshObj.position.z;

                    sr.PosX2 = r_pos_x2;
                    sr.PosY2 = r_pos_y2;
                    sr.PosZ2 = r_pos_z2;
                    sr.Height = (sr.MeshObj.position.y + thisW.height_curr);

                    double r_pos_x3 = Convert.ToDouble(pos_x3, CultureInfo.InvariantCulture);
                    double r_pos_y3 = Convert.ToDouble(pos_y3, CultureInfo.InvariantCulture);
                    double r_pos_z3 = Convert.ToDouble(pos_z3, CultureInfo.InvariantCulture);

                    // Third corner: vertices[2] = (axis.x − x3, y3 − height_curr, axis.z − z3)
                    // minus the position.
                    double __x = r_pos_x3, __y2 = thisW.height_curr, __y1 = r_pos_y3, __z = r_pos_z3;
                    double __dX = thisW.Axis_master.position.x - __x, __dY = __y1 - __y2, __dZ = __z - thisW.Axis_master.position.z;
                    sr.MeshObj.geometry.vertices[2].x = __dX - sr.MeshObj.position.x;
                    sr.MeshObj.geometry.vertices[2].y = __dY - sr.MeshObj.position.y;
                    sr.MeshObj.geometry.vertices[2].z = -__dZ - sr.MeshObj.position.z;

                    sr.PosX3 = r_pos_x3;
                    sr.PosY3 = r_pos_y3;
                    sr.PosZ3 = r_pos_z3;
                    // Height is reassigned after each corner but stays equal to y1, since
                    // position.y does not change after the first corner.
                    sr.Height = (sr.MeshObj.position.y + thisW.height_curr);

                    // The fourth corner is parsed and applied only when the registry's
                    // SideSelected is 4. Otherwise pos_x4..pos_z4 are never converted, so their
                    // content is not checked.
                    if (sr.SideSelected == 4)
                    {
                        double r_pos_x4 = Convert.ToDouble(pos_x4, CultureInfo.InvariantCulture);
                        double r_pos_y4 = Convert.ToDouble(pos_y4, CultureInfo.InvariantCulture);
                        double r_pos_z4 = Convert.ToDouble(pos_z4, CultureInfo.InvariantCulture);

                        double ___x = r_pos_x4, ___y2 = thisW.height_curr, ___y1 = r_pos_y4, ___z = r_pos_z4;
                        double ___dX = thisW.Axis_master.position.x - ___x, ___dY = ___y1 - ___y2, ___dZ = ___z - thisW.Axis_master.position.z;
                        sr.MeshObj.geometry.vertices[3].x = ___dX - sr.MeshObj.position.x;
                        sr.MeshObj.geometry.vertices[3].y = ___dY - sr.MeshObj.position.y;
                        sr.MeshObj.geometry.vertices[3].z = -___dZ - sr.MeshObj.position.z;

                        sr.PosX4 = r_pos_x4;
                        sr.PosY4 = r_pos_y4;
                        sr.PosZ4 = r_pos_z4;
                        sr.Height = (sr.MeshObj.position.y + thisW.height_curr);
                    }

                    // Polygons are added to PolygonsRegistry and to the scene, the same way lines
                    // are.
                    thisW.PolygonsRegistry.Add(sr);
                    thisW.scene.add(mesh);

                }

                //reading the texts
                var texts = doc.SelectNodes("main//texts//text");
                // Text nodes hold a single anchor point in x1y1z1, and a material holding color,
                // textSize, groupId, the text itself and the overlay flag.
                foreach (XmlNode txt in texts)
                {
                    string sTextId = txt.Attributes.GetNamedItem("textId", txt.OwnerDocument.BaseURI).Value;
                    string sTextHeight = txt.Attributes.GetNamedItem("height", txt.OwnerDocument.BaseURI).Value;
                    string squareXYZ = txt.Attributes.GetNamedItem("x1y1z1", txt.OwnerDocument.BaseURI).Value;

                    String[] szarrSquareXYZ = squareXYZ.Split(',');

                    string pos_x1 = szarrSquareXYZ[0];
                    string pos_y1 = szarrSquareXYZ[1];
                    string pos_z1 = szarrSquareXYZ[2];

                    XmlNode geometry = txt.SelectSingleNode("geometry");
                    string sGeometryPos = geometry.Attributes.GetNamedItem("position", geometry.OwnerDocument.BaseURI).Value;
                    String[] szarrGeometryPos = sGeometryPos.Split(',');
                    string poly_geometry = szarrGeometryPos[0];
                    string poly_geometry1 = szarrGeometryPos[1];
                    string poly_geometry2 = szarrGeometryPos[2];

                    XmlNode material = txt.SelectSingleNode("material");
                    string sMatColor = material.Attributes.GetNamedItem("color", material.OwnerDocument.BaseURI).Value;
                    String[] szarrMatColor = sMatColor.Split(',');

                    string mat_textSize = material.Attributes.GetNamedItem("textSize", material.OwnerDocument.BaseURI).Value;
                    string mat_groupId = material.Attributes.GetNamedItem("groupId", material.OwnerDocument.BaseURI).Value;
                    string mat_text = material.Attributes.GetNamedItem("text", material.OwnerDocument.BaseURI).Value;
                    string mat_overlay = material.Attributes.GetNamedItem("overlay", material.OwnerDocument.BaseURI).Value;
                    // Create the geometry
                    Geometry geometry2 = new Geometry();
                    // A text has no real shape. Its geometry is one Face3 over three vertices at
                    // the origin, with three identical (0, 1) UVs added at index 0, and the label
                    // travels in the material.
                    Face3 face = new Face3(0, 0, 0);
                    List<UV> UVs = new List<UV>(){
                        new UV(0.0, 1.0),
                        new UV(0.0, 1.0),
                        new UV(0.0, 1.0)
                    };
                    geometry2.AddVertex(new Vector3(0, 0, 0), "");
                    geometry2.AddVertex(new Vector3(0, 0, 0), "");
                    geometry2.AddVertex(new Vector3(0, 0, 0), "");
                    geometry2.AddFace(face);
                    geometry2.addUv(new UV(UVs[0].u, UVs[0].v), 0);
                    geometry2.addUv(new UV(UVs[1].u, UVs[1].v), 0);
                    geometry2.addUv(new UV(UVs[2].u, UVs[2].v), 0);

                    // Mesh basic material
                    Parameter parameter = new Parameter();
                    MeshBasicMaterial material2 = new MeshBasicMaterial(parameter);
                    material2.color = new Color();
                    material2.color.r = Convert.ToDouble(szarrMatColor[0], CultureInfo.InvariantCulture);
                    material2.color.g = Convert.ToDouble(szarrMatColor[1], CultureInfo.InvariantCulture);
                    material2.color.b = Convert.ToDouble(szarrMatColor[2], CultureInfo.InvariantCulture);
                    material2.color.a = Convert.ToDouble(szarrMatColor[3], CultureInfo.InvariantCulture);
                    // textSize is parsed with the current culture.
                    material2.textSize = Convert.ToDouble(mat_textSize);
                    material2.name = "text";
                    material2.label = mat_text;
                    material2.side = Material.Side.FRONT;
                    // overlay is on only for "True" or "true", which is how bool.ToString writes
                    // true. Any other value, including "1", means off.
                    material2.overlay = (mat_overlay == "True" || mat_overlay == "true");

                    // Create the tex
                    Mesh mesh = new Mesh(geometry2, material2);
                    // groupId must parse as Int32. The position set next is replaced by the anchor
                    // mapping below.
                    mesh.material.groupId = Convert.ToInt32(mat_groupId);
                    mesh.position = new Vector3(
                        Convert.ToDouble(poly_geometry, CultureInfo.InvariantCulture),
                        Convert.ToDouble(poly_geometry1, CultureInfo.InvariantCulture),
                        Convert.ToDouble(poly_geometry2, CultureInfo.InvariantCulture));

                    //load return data into text registry instance
                    TextRegistry tr = new TextRegistry(mesh.position.y + thisW.height_curr, mat_text, mesh, thisW.Axis_master.position);

                    double r_pos_x1 = Convert.ToDouble(pos_x1, CultureInfo.InvariantCulture);
                    double r_pos_y1 = Convert.ToDouble(pos_y1, CultureInfo.InvariantCulture);
                    double r_pos_z1 = Convert.ToDouble(pos_z1, CultureInfo.InvariantCulture);

                    double x = r_pos_x1, y = thisW.height_curr, _y = r_pos_y1, z = r_pos_z1;

                    tr.PosX1 = r_pos_x1;
                    tr.PosY1 = r_pos_y1;
                    tr.PosZ1 = r_pos_z1;

                    // The anchor uses the line-endpoint mapping, written straight into the
                    // position. With axis (10, 0, 5), height_curr 2 and anchor (3, 4, 1), the text
                    // sits at (7, 2, 4). No vertex is adjusted.
                    tr.MeshObj.position.x = thisW.Axis_master.position.x - x;
                    tr.MeshObj.position.y = r_pos_y1 - thisW.height_curr;
                    tr.MeshObj.position.z = thisW.Axis_master.position.z - z;

                    // Height again works out to the file's y1.
                    tr.Height = (tr.MeshObj.position.y + thisW.height_curr);

                    thisW.TextsRegistry.Add(tr);
                    thisW.scene.add(mesh);

                }

                //reading the lights
                var lights = doc.SelectNodes("main//lights//light");
                // Each light is stored as one point x1y1z1, a geometry position and a material
                // with color and groupId, and is drawn as a small sphere mesh.
                foreach (XmlNode li in lights)
                {
                    string sLightId = li.Attributes.GetNamedItem("lightId", li.OwnerDocument.BaseURI).Value;
                    string sLightHeight = li.Attributes.GetNamedItem("height", li.OwnerDocument.BaseURI).Value;
                    string sXYZ = li.Attributes.GetNamedItem("x1y1z1", li.OwnerDocument.BaseURI).Value;

                    String[] szarrXYZ = sXYZ.Split(',');

                    string pos_x1 = szarrXYZ[0];
                    string pos_y1 = szarrXYZ[1];
                    string pos_z1 = szarrXYZ[2];

                    XmlNode geometry = li.SelectSingleNode("geometry");
                    string sGeometryPos = geometry.Attributes.GetNamedItem("position", geometry.OwnerDocument.BaseURI).Value;
                    String[] szarrGeometryPos = sGeometryPos.Split(',');
                    string poly_geometry = szarrGeometryPos[0];
                    string poly_geometry1 = szarrGeometryPos[1];
                    string poly_geometry2 = szarrGeometryPos[2];

                    XmlNode material = li.SelectSingleNode("material");
                    string sMatColor = material.Attributes.GetNamedItem("color", material.OwnerDocument.BaseURI).Value;
                    String[] szarrMatColor = sMatColor.Split(',');

                    string mat_groupId = material.Attributes.GetNamedItem("groupId", material.OwnerDocument.BaseURI).Value;

                    // Mesh basic material
                    Parameter parameter = new Parameter()
                    {
                        opacity = 1.0
                    };
                    MeshBasicMaterial material2 = new MeshBasicMaterial(parameter);
                    material2.color = new Color();
                    material2.color.r = Convert.ToDouble(szarrMatColor[0], CultureInfo.InvariantCulture);
                    material2.color.g = Convert.ToDouble(szarrMatColor[1], CultureInfo.InvariantCulture);
                    material2.color.b = Convert.ToDouble(szarrMatColor[2], CultureInfo.InvariantCulture);
                    material2.color.a = Convert.ToDouble(szarrMatColor[3], CultureInfo.InvariantCulture);
                    material2.name = "light";
                    // This overrides the opacity of 1.0 passed through Parameter, so every light
                    // mesh gets opacity 0.1.
                    material2.opacity = 0.1;
                    material2.side = Material.Side.FRONT;
                    // Radius 1 with 6 by 3 segments gives a low-segment sphere as the light's
                    // mesh.
                    double? radius = 1.0, widthSegments = 6.0, heightSegments = 3.0;
                    SphereGeometry sphere = new SphereGeometry(radius, widthSegments, heightSegments);

                    // Create the light
                    Mesh mesh = new Mesh(sphere, material2);
                    // groupId must parse as Int32. The position set next is replaced by the point
                    // mapping below.
                    mesh.material.groupId = Convert.ToInt32(mat_groupId);
                    mesh.position = new Vector3(
                        Convert.ToDouble(poly_geometry, CultureInfo.InvariantCulture),
                        Convert.ToDouble(poly_geometry1, CultureInfo.InvariantCulture),
                        Convert.ToDouble(poly_geometry2, CultureInfo.InvariantCulture));

                    //load return data into light registry instance
                    LightRegistry lgr = new LightRegistry(mesh.position.y + thisW.height_curr, mesh, thisW.Axis_master.position);

                    double r_pos_x1 = Convert.ToDouble(pos_x1, CultureInfo.InvariantCulture);
                    double r_pos_y1 = Convert.ToDouble(pos_y1, CultureInfo.InvariantCulture);
                    double r_pos_z1 = Convert.ToDouble(pos_z1, CultureInfo.InvariantCulture);

                    double x = r_pos_x1, y = thisW.height_curr, _y = r_pos_y1, z = r_pos_z1;

                    lgr.PosX1 = r_pos_x1;
                    lgr.PosY1 = r_pos_y1;
                    lgr.PosZ1 = r_pos_z1;

                    // Placed with the same axis-relative mapping as texts. The sphere's own
                    // vertices stay as built.
                    lgr.MeshObj.position.x = thisW.Axis_master.position.x - x;
                    lgr.MeshObj.position.y = r_pos_y1 - thisW.height_curr;
                    lgr.MeshObj.position.z = thisW.Axis_master.position.z - z;

                    lgr.Height = (lgr.MeshObj.position.y + thisW.height_curr);

                    thisW.LightsRegistry.Add(lgr);
                    thisW.scene.add(mesh);

                }

                //reading the categories
                var categories = doc.SelectNodes("main//objects//object");
                // Each object node has an Int32 object3DId and a comma-separated GroupsIds
                // attribute.
                foreach (XmlNode obj in categories)
                {
                    string sObjId = obj.Attributes.GetNamedItem("object3DId", obj.OwnerDocument.BaseURI).Value;
                    string sGroupIds = obj.Attributes.GetNamedItem("GroupsIds", obj.OwnerDocument.BaseURI).Value;

                    //convert the list of strings into list of ints
                    List<int> group_index = sGroupIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList().Select(xs => Convert.ToInt32(xs)).ToList();

                    // Empty entries are dropped before parsing, so "3,,5," becomes [3, 5] and an
                    // empty GroupsIds gives an empty list. A non-numeric entry throws
                    // FormatException.
                    thisW.ObjectsRegistry.Add(new Object3DRegistry(
                        Convert.ToInt32(sObjId),
                        group_index
                    ));

                    // The selector is rebuilt from scratch for every object read: it is cleared,
                    // given the "Select Object3D" placeholder with Tag "-1", then gets one entry
                    // per distinct Object3DId. Only the last pass decides the final list, and a
                    // file with no objects leaves the selector as it was.
                    Obj3DSel.Dispatcher.Invoke(
                      System.Windows.Threading.DispatcherPriority.Normal,
                      new Action(
                        delegate()
                        {
                        	Obj3DSel.Items.Clear();
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = "Select Object3D";
                            item.Tag = "-1";
                            item.IsSelected = true;
                            Obj3DSel.Items.Add(item);
                            
                            bool exists;
                            foreach (Object3DRegistry tReg in thisW.ObjectsRegistry)
                            {
                                exists = false;
                                // Duplicates are found by comparing Tag strings. Two objects with
                                // the same id share one entry, and an object with id -1 matches
                                // the placeholder and gets no entry.
                                foreach (ComboBoxItem cmbItem in Obj3DSel.Items)
                                {
                                    if (cmbItem.Tag.ToString() == tReg.Object3DId.ToString())
                                    {
                                        exists = true;
                                    }
                                }
                                if (!exists)
                                {
                                    item = new ComboBoxItem();
                                    item.Content = tReg.Object3DId;
                                    item.Tag = tReg.Object3DId.ToString();
                                    Obj3DSel.Items.Add(item);
                                }
                            }

                        }));
                }

                // Wireframe mode comes from the window. When it is on, it is pushed onto every
                // loaded line and polygon material, while texts and lights keep their own
                // settings.
                thisW.useWireframe = useWireframe;
                if (useWireframe)
                {
                    foreach (LineRegistry lr in thisW.LinesRegistry)
                    {
                        lr.LineObj.material.wireframe = true;
                    }
                    foreach (PolygonRegistry pr in thisW.PolygonsRegistry)
                    {
                        pr.MeshObj.material.wireframe = true;
                    }
                }

                // Radial locking is applied only after every element has been loaded into the
                // world.
                if (moveRadial)
                {
                    thisW.LockRadial();
                }

                // radialFactor is copied from the window after LockRadial has run.
                thisW.radialFactor = radialFactor;
                // The change counter starts from the number of loaded lines, polygons, texts and
                // lights, as Save counts them. Objects are not counted.
                ChangesCount = thisW.LinesRegistry.Count + thisW.PolygonsRegistry.Count + thisW.TextsRegistry.Count + thisW.LightsRegistry.Count;
            }
            catch (Exception ex)
            {
                // What was read so far stays on screen without a file name, so a Save can't write
                // it over a file. A failure before the new world exists leaves no drawing open.
                if (thisW == null) canvas_draw = null;
                CurrentFile = "";
                Title = "3D Vector Drawer";
                // Only the exception's message is shown, and the exception is not rethrown, so the
                // program keeps running.
                System.Windows.MessageBox.Show("The file could not be opened: " + ex.Message, "Can't open file", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

        }
    }
}
