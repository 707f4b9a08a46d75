/*
 * Exports the current drawing to an XML or a CSV file, and passes a measurement colour choice to
 * the drawing canvas. Both export handlers stop when thisW is null. Otherwise they ask for a path
 * through a SaveFileDialog. They then write the canvas settings, followed by the lines, polygons,
 * texts, lights and textures held in thisW's registries, in that order. Before each geometric
 * registry is written, every entry in it goes through recomputeValues, with the axis position and
 * height_curr, in a loop of its own. The XML path builds an XmlDocument in memory, and the CSV
 * path builds one string with a line per object. Each writes its file in a single call and then
 * shows a confirmation.
 */
using System.IO;
using System.Linq;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Vector_Functions_3D;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Xml;
using _3dVectorDrawer.UserControls;
using System.Windows.Threading;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds an XML snapshot of the whole drawing and writes it to a file the user chooses.
        /// The root element is canvas, which carries the size, background colour and fullscreen
        /// flag. Under it come lines, polygons, texts, lights and textures elements, each holding
        /// one child per registry entry, with every value stored as an attribute rather than as
        /// element text.
        /// </summary>
        private void XMLBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result;
            // thisW holds every registry read below. Without it there is nothing to export, so the
            // user is told to start a drawing and the handler returns without opening a dialog.
            if (thisW == null)
            {
                result = MessageBox.Show("Start a new drawing before attempting to export.", "Unable to Export to XML", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                // The dialog suggests myDraw and filters to .xml files. DefaultExt adds .xml when
                // the user types a name without an extension.
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "myDraw";
                dlg.DefaultExt = ".xml";
                dlg.Filter = "XML (*.xml)|*.xml";
                var res1 = dlg.ShowDialog();
                // ShowDialog returns a nullable bool, and only an explicit true continues.
                // Cancelling or closing the dialog yields false or null, so no file is created.
                if (res1 == true)
                {
                    string filename = dlg.FileName;
                    // Creating the StreamWriter opens the file at once, creating or overwriting
                    // it, before any XML is built. It is closed only after the whole document has
                    // been written at the end.
                    StreamWriter outfile = new StreamWriter(filename);
                    // The whole document is assembled in memory and turned into text only once,
                    // when InnerXml is read at the end.
                    XmlDocument requirements = new XmlDocument();

                    // canvas
                    XmlNode canvas = requirements.CreateElement("canvas");
                    // canvas is appended straight to the document, which makes it the single root
                    // element. Every later section is appended under canvas, because an
                    // XmlDocument accepts only one root.
                    requirements.AppendChild(canvas);
                    XmlAttribute width = requirements.CreateAttribute("width");
                    // Width and Height use plain ToString(), so they follow the current culture's
                    // number format, while the alpha values further down use the invariant
                    // culture.
                    width.Value = canvas_draw.Width.ToString();
                    canvas.Attributes.Append(width);
                    XmlAttribute height = requirements.CreateAttribute("height");
                    height.Value = canvas_draw.Height.ToString();
                    canvas.Attributes.Append(height);
                    XmlAttribute color = requirements.CreateAttribute("canvasColor");
                    // The background must be a SolidColorBrush, or this cast throws. The four
                    // Color channels are bytes from 0 to 255 widened to double, so they format as
                    // whole numbers. An opaque white background gives R255,G255,B255,A255.
                    double[] cc = new double[4] { ((SolidColorBrush)canvas_draw.Background).Color.R, ((SolidColorBrush)canvas_draw.Background).Color.G, ((SolidColorBrush)canvas_draw.Background).Color.B, ((SolidColorBrush)canvas_draw.Background).Color.A };
                    color.Value = "R" +  cc[0].ToString() + ",G" + cc[1].ToString() + ",B" + cc[2].ToString() + ",A" + cc[3].ToString();
                    canvas.Attributes.Append(color);
                    XmlAttribute fs = requirements.CreateAttribute("fullscreen");
                    // The boolean is stored as 1 or 0 rather than as True or False.
                    fs.Value = (thisW.useFullSizeWindow ? 1 : 0).ToString();
                    canvas.Attributes.Append(fs);

                    // add line data
                    XmlNode lines = requirements.CreateElement("lines");
                    // All lines are recomputed in their own loop before the output loop starts.
                    // Every line written below therefore has its Pos fields read after
                    // recomputeValues has run with the current axis position and height_curr.
                    foreach (LineRegistry item in thisW.LinesRegistry)
                    {
                        item.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    } // recompute...
                    foreach (LineRegistry item in thisW.LinesRegistry)
                    {
                        XmlNode line = requirements.CreateElement("line");
                        XmlAttribute lineId = requirements.CreateAttribute("lineId");
                        lineId.Value = item.LineId.ToString();
                        line.Attributes.Append(lineId);
                        XmlAttribute vertices = requirements.CreateAttribute("vertices");
                        // Six values for the two end points, in the order X1, Y1, Z1, X2, Y2, Z2.
                        vertices.Value = InvariantList(item.PosX1, item.PosY1, item.PosZ1, item.PosX2, item.PosY2, item.PosZ2);
                        line.Attributes.Append(vertices);
                        XmlAttribute lineColor = requirements.CreateAttribute("lineColor");
                        // The first three parts come from R(), G() and B() as returned. The fourth
                        // is the field a multiplied by 255 and formatted with the invariant
                        // culture. For example, a of 0.5 is written as A127.5 and a of 1 as A255.
                        lineColor.Value = "R" + item.LineObj.material.color.R().ToString() + ",G" + item.LineObj.material.color.G().ToString() + ",B" + item.LineObj.material.color.B().ToString() + ",A" + (item.LineObj.material.color.a*255).ToString(CultureInfo.InvariantCulture);
                        line.Attributes.Append(lineColor);
                        XmlAttribute thickness = requirements.CreateAttribute("thickness");
                        // The material is cast to LineBasicMaterial to reach linewidth. A line
                        // whose material is of any other type makes this cast throw and ends the
                        // export at this point.
                        thickness.Value = ((LineBasicMaterial)item.LineObj.material).linewidth.ToString();
                        line.Attributes.Append(thickness);
                        XmlAttribute gpdId = requirements.CreateAttribute("groupId");
                        gpdId.Value = item.GroupId.ToString();
                        line.Attributes.Append(gpdId);
                        lines.AppendChild(line);
                    }
                    canvas.AppendChild(lines);

                    // add polygon data
                    XmlNode polys = requirements.CreateElement("polygons");
                    // Same two-pass pattern as for lines: every polygon is recomputed before any
                    // polygon element is built.
                    foreach (PolygonRegistry item in thisW.PolygonsRegistry)
                    {
                        item.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    } // recompute...
                    foreach (PolygonRegistry item in thisW.PolygonsRegistry)
                    {
                        List<string> faces = new List<string>();
                        // Each face becomes one bracketed group. A face whose runtime type is not
                        // exactly Face3 is cast to Face4 and written with its four fields a, b, c
                        // and d. A Face3 is written with a, b and c. For example, a Face4 holding
                        // 0, 1, 2 and 3 gives [0,1,2,3].
                        for (int idx = 0; idx < item.MeshObj.geometry.faces.Length; idx++)
                        {
                            faces.Add("[" + (item.MeshObj.geometry.faces[idx].GetType() != typeof(Face3) ? 
                                ((Face4)item.MeshObj.geometry.faces[idx]).a.ToString() + "," + ((Face4)item.MeshObj.geometry.faces[idx]).b.ToString() + "," + ((Face4)item.MeshObj.geometry.faces[idx]).c.ToString() + "," + ((Face4)item.MeshObj.geometry.faces[idx]).d.ToString() :
                                ((Face3)item.MeshObj.geometry.faces[idx]).a.ToString() + "," + ((Face3)item.MeshObj.geometry.faces[idx]).b.ToString() + "," + ((Face3)item.MeshObj.geometry.faces[idx]).c.ToString()) +
                                "]");
                        }
                        // Only the first layer, faceVertexUvs[0], is exported. cvi1 counts the
                        // outer arrays, and every UV inside an array becomes its own [index~...]
                        // entry tagged with that count. Two arrays of three UVs each give three
                        // entries starting [0~, then three starting [1~.
                        List<string> uvmapping = new List<string>();
                        var cvi1 = 0;
                        // Every element of this layer must be an object[] and every inner item a
                        // UV, or the casts throw.
                        foreach (object[] th in item.MeshObj.geometry.faceVertexUvs[0])
                        {
                            foreach (var th2 in th)
                            {
                                uvmapping.Add("[" + cvi1.ToString() + "~" + InvariantList(((UV)th2).u, ((UV)th2).v) + "]");
                            }
                            cvi1++;
                        }
                        XmlNode polygon = requirements.CreateElement("polygon");
                        XmlAttribute polygonId = requirements.CreateAttribute("polygonId");
                        polygonId.Value = item.PolygonId.ToString();
                        polygon.Attributes.Append(polygonId);
                        XmlAttribute faceType = requirements.CreateAttribute("faceType");
                        faceType.Value = item.Face;
                        polygon.Attributes.Append(faceType);
                        XmlAttribute vertices = requirements.CreateAttribute("vertices");
                        // A SideSelected of 3 writes nine values, three points from X1 to Z3. Any
                        // other value writes twelve values, four points up to Z4.
                        vertices.Value = (item.SideSelected != 3 ? 
                            InvariantList(item.PosX1, item.PosY1, item.PosZ1, item.PosX2, item.PosY2, item.PosZ2, item.PosX3, item.PosY3, item.PosZ3, item.PosX4, item.PosY4, item.PosZ4) : 
                            InvariantList(item.PosX1, item.PosY1, item.PosZ1, item.PosX2, item.PosY2, item.PosZ2, item.PosX3, item.PosY3, item.PosZ3));
                        polygon.Attributes.Append(vertices);
                        XmlAttribute facesAttribute = requirements.CreateAttribute("faces");
                        // Face groups and UV entries are joined with commas, so commas appear both
                        // inside and between the bracketed groups. A reader must split on the
                        // brackets, not on commas alone.
                        facesAttribute.Value = string.Join(",", faces);
                        polygon.Attributes.Append(facesAttribute);
                        XmlAttribute uvs = requirements.CreateAttribute("uvs");
                        uvs.Value = string.Join(",", uvmapping);
                        polygon.Attributes.Append(uvs);
                        XmlAttribute faceColor = requirements.CreateAttribute("faceColor");
                        faceColor.Value = "R" + item.MeshObj.material.color.R().ToString() + ",G" + item.MeshObj.material.color.G().ToString() + ",B" + item.MeshObj.material.color.B().ToString() + ",A" + (item.MeshObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture);
                        polygon.Attributes.Append(faceColor);
                        XmlAttribute faceOpacity = requirements.CreateAttribute("opacity");
                        // Opacity uses plain ToString(), so its decimal separator follows the
                        // current culture.
                        faceOpacity.Value = item.MeshObj.material.opacity.ToString();
                        polygon.Attributes.Append(faceOpacity);
                        XmlAttribute faceGroupId = requirements.CreateAttribute("groupId");
                        faceGroupId.Value = item.GroupId.ToString();
                        polygon.Attributes.Append(faceGroupId);
                        XmlAttribute faceTextureId = requirements.CreateAttribute("textureId");
                        // A polygon with no texture map gets textureId 0. Otherwise it carries the
                        // TextureId of its map, which can be matched against the texture elements
                        // written in the textures section.
                        faceTextureId.Value = item.MeshObj.material.map != null ? item.MeshObj.material.map.TextureId.ToString() : 0.ToString();
                        polygon.Attributes.Append(faceTextureId);
                        XmlAttribute uvApply = requirements.CreateAttribute("uvApply");
                        // Each UVApply entry becomes one InvariantList of its u and v, and the
                        // entries are separated by ~. With no map, the attribute is still written
                        // but left empty.
                        uvApply.Value = item.MeshObj.material.map != null ? string.Join("~", item.MeshObj.material.map.UVApply.Select(lx => InvariantList(lx.u, lx.v))) : "";
                        polygon.Attributes.Append(uvApply);
                        polys.AppendChild(polygon);
                    }
                    canvas.AppendChild(polys);

                    // add text data
                    XmlNode texts = requirements.CreateElement("texts");
                    // Texts are recomputed in a separate pass before any text element is built,
                    // like lines and polygons.
                    foreach (TextRegistry item in thisW.TextsRegistry)
                    {
                        item.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    } // recompute...
                    foreach (TextRegistry item in thisW.TextsRegistry)
                    {
                        XmlNode text = requirements.CreateElement("text");
                        XmlAttribute polygonId = requirements.CreateAttribute("textId");
                        polygonId.Value = item.TextId.ToString();
                        text.Attributes.Append(polygonId);
                        XmlAttribute vertices = requirements.CreateAttribute("position");
                        // Texts and lights store only one point, X1, Y1 and Z1.
                        vertices.Value = InvariantList(item.PosX1, item.PosY1, item.PosZ1);
                        text.Attributes.Append(vertices);
                        XmlAttribute textColor = requirements.CreateAttribute("textColor");
                        textColor.Value = "R" + item.MeshObj.material.color.R().ToString() + ",G" + item.MeshObj.material.color.G().ToString() + ",B" + item.MeshObj.material.color.B().ToString() + ",A" + (item.MeshObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture);
                        text.Attributes.Append(textColor);
                        XmlAttribute groupId = requirements.CreateAttribute("groupId");
                        groupId.Value = item.GroupId.ToString();
                        text.Attributes.Append(groupId);
                        XmlAttribute textSize = requirements.CreateAttribute("textSize");
                        textSize.Value = item.TextSize.ToString();
                        text.Attributes.Append(textSize);
                        XmlAttribute newText = requirements.CreateAttribute("text");
                        // The text goes into an attribute value. XmlDocument escapes quotes,
                        // ampersands and angle brackets when it serializes attributes, so no
                        // manual escaping is needed here, unlike the CSV export.
                        newText.Value = item.Text.ToString();
                        text.Attributes.Append(newText);
                        XmlAttribute overlay = requirements.CreateAttribute("overlay");
                        overlay.Value = item.MeshObj.material.overlay.ToString();
                        text.Attributes.Append(overlay);
                        texts.AppendChild(text);
                    }
                    canvas.AppendChild(texts);

                    // add light data
                    XmlNode lights = requirements.CreateElement("lights");
                    // Lights are recomputed in a separate pass before their elements are built.
                    foreach (LightRegistry item in thisW.LightsRegistry)
                    {
                        item.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    } // recompute...
                    foreach (LightRegistry item in thisW.LightsRegistry)
                    {
                        XmlNode light = requirements.CreateElement("light");
                        XmlAttribute lightId = requirements.CreateAttribute("lightId");
                        lightId.Value = item.LightId.ToString();
                        light.Attributes.Append(lightId);
                        XmlAttribute position = requirements.CreateAttribute("position");
                        position.Value = InvariantList(item.PosX1, item.PosY1, item.PosZ1);
                        light.Attributes.Append(position);
                        XmlAttribute lightColor = requirements.CreateAttribute("lightColor");
                        lightColor.Value = "R" + item.MeshObj.material.color.R().ToString() + ",G" + item.MeshObj.material.color.G().ToString() + ",B" + item.MeshObj.material.color.B().ToString() + ",A" + (item.MeshObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture);
                        light.Attributes.Append(lightColor);
                        XmlAttribute groupId = requirements.CreateAttribute("groupId");
                        groupId.Value = item.GroupId.ToString();
                        light.Attributes.Append(groupId);
                        lights.AppendChild(light);
                    }
                    canvas.AppendChild(lights);

                    // add texture data
                    XmlNode textures = requirements.CreateElement("textures");
                    // Textures have no recompute pass. Each entry is written with its TextureId
                    // and ImageSource as stored, and polygons refer to these ids through their
                    // textureId attribute.
                    foreach (TextureRegistry item in thisW.TextureRegistry)
                    {
                        XmlNode texture = requirements.CreateElement("texture");
                        XmlAttribute textureId = requirements.CreateAttribute("textureId");
                        textureId.Value = item.TextureId.ToString();
                        texture.Attributes.Append(textureId);
                        XmlAttribute textureSource = requirements.CreateAttribute("textureSource");
                        textureSource.Value = item.ImageSource;
                        texture.Attributes.Append(textureSource);
                        textures.AppendChild(texture);
                    }
                    canvas.AppendChild(textures);

                    // ...end xml

                    outfile.Write("<?xml version=\"1.0\"?>" + requirements.InnerXml);
                    // Closing the writer flushes the buffered text to disk, so the confirmation
                    // appears only after the file has been written.
                    outfile.Close();
                    result = MessageBox.Show("Your XML export file has been created.", "Export Operation", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// Writes the same drawing as comma-separated text. Each object is one line ending in CR
        /// LF, and every field is double-quoted and shaped as key:value. The first field names the
        /// record type: canvas, line, polygon, text, light or texture. Records follow the same
        /// order as in the XML export. Several keys differ from the XML attribute names, for
        /// example fullScreen, lineThickness, faceOpacity, map and groupdId, so a reader has to
        /// match these exact spellings.
        /// </summary>
        private void CSVBtn_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result;
            // Without thisW there are no registries to read, so the handler only informs the user
            // and returns.
            if (thisW == null)
            {
                result = MessageBox.Show("Start a new drawing before attempting to export.", "Unable to Export to CSV", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                // The dialog suggests myDraw and adds .csv when the user types a name without an
                // extension.
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.FileName = "myDraw";
                dlg.DefaultExt = ".csv";
                dlg.Filter = "CSV (*.csv)|*.csv";
                var res1 = dlg.ShowDialog();
                // Only a confirmed dialog (true) continues; cancelling writes nothing.
                if (res1 == true)
                {
                    string filename = dlg.FileName;
                    // The file is created or overwritten as soon as the writer is constructed,
                    // before any record text exists.
                    StreamWriter outfile = new StreamWriter(filename);
                    // All records build up in this one string, which is written in a single call
                    // at the end.
                    var results = "";
                    // write canvas data
                    double[] cc = new double[4] { ((SolidColorBrush)canvas_draw.Background).Color.R, ((SolidColorBrush)canvas_draw.Background).Color.G, ((SolidColorBrush)canvas_draw.Background).Color.B, ((SolidColorBrush)canvas_draw.Background).Color.A };
                    // The canvas record mirrors the XML canvas element. Its colour value keeps its
                    // inner commas, as in canvasColor:R255,G255,B255,A255, but the value sits
                    // inside quotes, so a parser that honours quotes reads it as one field.
                    results += "\"type:canvas\"," +
                        "\"width:" + canvas_draw.Width.ToString() + "\"," +
                        "\"height:" + canvas_draw.Height.ToString() + "\"," +
                        "\"canvasColor:R" + cc[0].ToString() + ",G" + cc[1].ToString() + ",B" + cc[2].ToString() + ",A" + cc[3].ToString() + "\"," +
                        "\"fullScreen:" + (thisW.useFullSizeWindow ? 1 : 0).ToString() + "\"" + "\r\n";

                    // Add line data
                    foreach (LineRegistry item in thisW.LinesRegistry)
                    {
                        // Every line is recomputed before any line record is written.
                        item.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    } // recompute...
                      // Just add each line's data...
                    foreach (LineRegistry item in thisW.LinesRegistry)
                    {
                        List<string> faces = new List<string>();
                        for (int idx = 0; idx < item.LineObj.geometry.faces.Length; idx++)
                        {
                            faces.Add("[" + (item.LineObj.geometry.faces[idx].GetType() != typeof(Face3) ?
                                ((Face4)item.LineObj.geometry.faces[idx]).a.ToString() + "," + ((Face4)item.LineObj.geometry.faces[idx]).b.ToString() + "," + ((Face4)item.LineObj.geometry.faces[idx]).c.ToString() + "," + ((Face4)item.LineObj.geometry.faces[idx]).d.ToString() :
                                ((Face3)item.LineObj.geometry.faces[idx]).a.ToString() + "," + ((Face3)item.LineObj.geometry.faces[idx]).b.ToString() + "," + ((Face3)item.LineObj.geometry.faces[idx]).c.ToString()) +
                                "]");
                        }
                        // A line record holds lineId, the six vertex values, the colour (with A as
                        // a times 255 in the invariant culture), lineThickness taken through the
                        // LineBasicMaterial cast, and groupId. The comma-separated vertex list
                        // stays inside one quoted field.
                        results += "\"type:line\",\"lineId:" + item.LineId.ToString() + "\"," +
                            "\"vertices:" + InvariantList(item.PosX1, item.PosY1, item.PosZ1, item.PosX2, item.PosY2, item.PosZ2) + "\"," +
                            "\"lineColor:R" + item.LineObj.material.color.R().ToString() +
                            ",G" + item.LineObj.material.color.G().ToString() +
                            ",B" + item.LineObj.material.color.B().ToString() +
                            ",A" + (item.LineObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture) + "\"," +
                            "\"lineThickness:" + ((LineBasicMaterial)item.LineObj.material).linewidth.ToString() + "\"," +
                            "\"groupId:" + item.GroupId.ToString() + "\"" + "\r\n";
                    }

                    // Add polygon data
                    foreach (PolygonRegistry item in thisW.PolygonsRegistry)
                    {
                        // Every polygon is recomputed before any polygon record is written.
                        item.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    } // recompute...
                      // Just add each polygon's data...
                    foreach (PolygonRegistry item in thisW.PolygonsRegistry)
                    {
                        // Faces use the same bracket format as the XML export: four fields for
                        // anything not exactly Face3, three for Face3.
                        List<string> faces = new List<string>();
                        for (int idx = 0; idx < item.MeshObj.geometry.faces.Length; idx++)
                        {
                            faces.Add("[" + (item.MeshObj.geometry.faces[idx].GetType() != typeof(Face3) ?
                                ((Face4)item.MeshObj.geometry.faces[idx]).a.ToString() + "," + ((Face4)item.MeshObj.geometry.faces[idx]).b.ToString() + "," + ((Face4)item.MeshObj.geometry.faces[idx]).c.ToString() + "," + ((Face4)item.MeshObj.geometry.faces[idx]).d.ToString() :
                                ((Face3)item.MeshObj.geometry.faces[idx]).a.ToString() + "," + ((Face3)item.MeshObj.geometry.faces[idx]).b.ToString() + "," + ((Face3)item.MeshObj.geometry.faces[idx]).c.ToString()) +
                                "]");
                        }
                        List<string> uvmapping = new List<string>();
                        var cvi1 = 0;
                        // Same UV tagging as in the XML export: each UV in the first layer becomes
                        // [n~...], where n counts the outer arrays.
                        foreach (object[] th in item.MeshObj.geometry.faceVertexUvs[0])
                        {
                            foreach (var th2 in th)
                            {
                                uvmapping.Add("[" + cvi1.ToString() + "~" + InvariantList(((UV)th2).u, ((UV)th2).v) + "]");
                            }
                            cvi1++;
                        }

                        var cv1 = new List<string>();
                        // cv1 stays empty when there is no texture map. Otherwise each UVApply
                        // entry becomes u and v joined by a comma through plain string
                        // concatenation. Those numbers therefore follow the current culture's
                        // format, whereas the XML uvApply is built with InvariantList.
                        if (item.MeshObj.material.map != null)
                        {
                            cv1 = item.MeshObj.material.map.UVApply.Select(xl => xl.u + "," + xl.v).ToList();
                        }

                        // A polygon record holds the vertices, chosen by SideSelected as in the
                        // XML (nine values when it is 3, twelve otherwise), then faces, uvs,
                        // colour, opacity, group, map and uvApply. With no map, both map and
                        // uvApply are written as empty strings, while the XML writes textureId 0.
                        results += "\"type:polygon\",\"polygonId:" + item.PolygonId.ToString() + "\",\"faceType:" + item.Face + "\",\"vertices:" +
                            (item.SideSelected != 3 ? InvariantList(item.PosX1, item.PosY1, item.PosZ1, item.PosX2, item.PosY2, item.PosZ2, item.PosX3, item.PosY3, item.PosZ3, item.PosX4, item.PosY4, item.PosZ4) :
                            InvariantList(item.PosX1, item.PosY1, item.PosZ1, item.PosX2, item.PosY2, item.PosZ2, item.PosX3, item.PosY3, item.PosZ3)) +
                        "\",\"faces:" + string.Join(",", faces) +
                        "\",\"uvs:" + string.Join(",", uvmapping) +
                        "\",\"faceColor:R" + item.MeshObj.material.color.R().ToString() +
                        ",G" + item.MeshObj.material.color.G().ToString() +
                        ",B" + item.MeshObj.material.color.B().ToString() +
                        ",A" + (item.MeshObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture) +
                        "\",\"faceOpacity:" + item.MeshObj.material.opacity.ToString() +
                        "\",\"groupdId:" + item.GroupId.ToString() +
                        "\",\"map:" + (item.MeshObj.material.map != null ? item.MeshObj.material.map.TextureId.ToString() : "") +
                        "\",\"uvApply:" + (item.MeshObj.material.map != null ? string.Join("~", cv1) : "") +
                        "\"" + "\r\n";
                    }

                    // Add text data
                    foreach (TextRegistry item in thisW.TextsRegistry)
                    {
                        // Every text entry is recomputed before any text record is written.
                        item.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    } // recompute...
                      // Just add each text's data...
                    foreach (TextRegistry item in thisW.TextsRegistry)
                    {
                        // Every double quote in the text is doubled, the usual CSV escape, so a
                        // quote inside the text does not end the quoted field. No other field is
                        // escaped this way. For example, She said "hi" is stored as text:She said
                        // ""hi"".
                        results += "\"type:text\",\"textId:" + item.TextId.ToString() + "\"," +
                            "\"position:" + InvariantList(item.PosX1, item.PosY1, item.PosZ1) + "\"," +
                            "\"textColor:R" + item.MeshObj.material.color.R().ToString() +
                            ",G" + item.MeshObj.material.color.G().ToString() +
                            ",B" + item.MeshObj.material.color.B().ToString() +
                            ",A" + (item.MeshObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture) + "\"," +
                            "\"groupdId:" + item.GroupId.ToString() +
                            "\",\"textSize:" + item.TextSize.ToString() +
                            "\",\"text:" + item.Text.Replace("\"", "\"\"") +
                            "\",\"overlay:" + item.MeshObj.material.overlay.ToString() +
                            "\"" + "\r\n";
                    }

                    // Add light data
                    foreach (LightRegistry item in thisW.LightsRegistry)
                    {
                        // Every light is recomputed before any light record is written.
                        item.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    } // recompute...
                      // Just add each light's data...
                    foreach (LightRegistry item in thisW.LightsRegistry)
                    {
                        // A light record holds only an id, one position, a colour and the group id
                        // under the key groupdId.
                        results += "\"type:light\",\"lightId:" + item.LightId.ToString() + "\"," +
                            "\"position:" + InvariantList(item.PosX1, item.PosY1, item.PosZ1) + "\"," +
                            "\"lightColor:R" + item.MeshObj.material.color.R().ToString() +
                            ",G" + item.MeshObj.material.color.G().ToString() +
                            ",B" + item.MeshObj.material.color.B().ToString() +
                            ",A" + (item.MeshObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture) + "\"," +
                            "\"groupdId:" + item.GroupId.ToString() + "\"" + "\r\n";
                    }

                    // Add texture data
                    foreach (TextureRegistry item in thisW.TextureRegistry)
                    {
                        // Texture records carry no geometry, only the id that polygons refer to
                        // through map, and the image source written as stored.
                        results += "\"type:texture\",\"textureId:" + item.TextureId.ToString() + "\"," +
                            "\"imageSource:" + item.ImageSource + "\"" + "\r\n";
                    }

                    // The whole accumulated text goes to disk in this single write, and closing
                    // the writer flushes it before the confirmation appears.
                    outfile.Write(results);
                    outfile.Close();
                    result = MessageBox.Show("Your CSV export file has been created.", "Export Operation", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        /// <summary>
        /// Keeps the canvas measurement colour in step with the pickMeasColor picker. The value is
        /// read from the picker's SelectedColorPropertyValue rather than from the event arguments.
        /// </summary>
        private void xColorMeas_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            // While canvas_draw is null the change is ignored, so the handler can run before the
            // canvas exists without throwing.
            if (canvas_draw != null)
            {
                canvas_draw.CurrentMeasureColor = pickMeasColor.SelectedColorPropertyValue;
            }
        }
    }
}
