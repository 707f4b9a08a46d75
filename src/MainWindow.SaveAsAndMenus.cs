/*
 * Saves the current drawing to a .3dvc XML file and handles several commands from the main
 * window's menus. The save handler asks for a file name and builds an XmlDocument with a root
 * "main" element that holds the canvas size and colors. Under that root it adds sections for
 * lines, polygons, texts, lights, textures and objects, read from the registries of thisW. It then
 * writes the XML to the file and records that file as the current one. The menu handlers open the
 * About and quick start windows and show the drawing options panel. They also copy the checked
 * state of each Tools item into a window field, and onto the canvas or thisW's renderer when one
 * exists. InvariantList is the shared helper that formats every comma-separated number list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using System.Xml;
using Color = System.Windows.Media.Color;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;
using ComboBox = System.Windows.Controls.ComboBox;
using ListBox = System.Windows.Controls.ListBox;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using Rectangle = System.Windows.Shapes.Rectangle;
using Clipboard = System.Windows.Clipboard;
using Vector_Functions_3D;
using Material = Vector_Functions_3D.Material;

namespace _3dVectorDrawer
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
        /// <summary>
        /// Builds the whole drawing as one XML document in memory and writes it to disk in a single
        /// call at the end. Every section below reads from thisW, so the handler needs a drawing to
        /// exist.
        /// </summary>
        private void handle_save_as_session_click(object sender, RoutedEventArgs e)
        {
            // With no drawing there is nothing to save, so the user is told and the handler
            // returns before any dialog opens.
            if (thisW == null)
            {
                MessageBoxResult result = MessageBox.Show("Start a new drawing before attempting to save.", "Unable to Save", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Configure save file dialog box
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.FileName = "MyDraw"; // Default file name
            dlg.DefaultExt = ".3dvc"; // Default file extension
            dlg.Filter = "3D Vector Drawer (*.3dvc)|*.3dvc"; // Filter files by extension

            // Show save file dialog box
            Nullable<bool> result2 = dlg.ShowDialog();
            
            // Process save file dialog box results
            if (result2 == true)
            {
                // Only a confirmed dialog reaches this point. A false or null result (cancelled or
                // closed) leaves the file, CurrentFile, the title and ChangesCount as they were.
                string filename = dlg.FileName;
                // The StreamWriter creates or overwrites the chosen file before any XML is built.
                // CurrentFile and the title change at the same moment, although the content is
                // written only at the end.
                StreamWriter sw = new StreamWriter(filename);
                CurrentFile = filename;
                // Only the file name part of the path goes into the title, so a path ending in
                // MyDraw.3dvc gives "3D Vector Drawer - MyDraw.3dvc".
                this.Title = "3D Vector Drawer - " + System.IO.Path.GetFileName(filename);

                // "main" is the document root. Its attributes hold settings for the whole canvas,
                // and its children are added in this order: lines, polygons, texts, lights,
                // textures, objects.
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode mainNode = xmlDoc.CreateElement("main");
                xmlDoc.AppendChild(mainNode);

                XmlAttribute mainWidth = xmlDoc.CreateAttribute("width");
                // Width and height are the canvas's double values written with plain ToString.
                mainWidth.Value = this.canvas_draw.Width.ToString();
                mainNode.Attributes.Append(mainWidth);

                XmlAttribute mainHeight = xmlDoc.CreateAttribute("height");
                mainHeight.Value = (this.canvas_draw.Height).ToString();
                mainNode.Attributes.Append(mainHeight);

                XmlAttribute backgroundColor = xmlDoc.CreateAttribute("backgroundColor");
                // The canvas background must be a SolidColorBrush, or the cast throws. Each byte
                // channel is divided by 255.0 to give a value from 0 to 1, stored in R, G, B, A
                // order. For example, a byte of 51 becomes 0.2 and 255 becomes 1.
                double[] bkgclrs = new double[] { ((SolidColorBrush) this.canvas_draw.Background).Color.R / 255.0, ((SolidColorBrush)this.canvas_draw.Background).Color.G / 255.0, ((SolidColorBrush)this.canvas_draw.Background).Color.B / 255.0, ((SolidColorBrush)this.canvas_draw.Background).Color.A / 255.0 };
                // The numbers are joined with invariant formatting, so a value such as 0.2 is
                // always written as "0.2" and the comma-separated list stays intact. The same
                // applies to every numeric list in this file.
                backgroundColor.Value = InvariantList(bkgclrs[0], bkgclrs[1], bkgclrs[2], bkgclrs[3]);
                mainNode.Attributes.Append(backgroundColor);

                XmlAttribute axisColor = xmlDoc.CreateAttribute("axisColor");
                // The axis color uses the same conversion as the background, with channels from
                // thisW.m_axis_color and the same R, G, B, A order.
                double[] axclrs = new double[] { thisW.m_axis_color.R / 255.0, thisW.m_axis_color.G / 255.0, thisW.m_axis_color.B / 255.0, thisW.m_axis_color.A / 255.0 };
                axisColor.Value = InvariantList(axclrs[0], axclrs[1], axclrs[2], axclrs[3]);
                mainNode.Attributes.Append(axisColor);

                XmlAttribute isFullscreen = xmlDoc.CreateAttribute("fullscreen");
                // The boolean is stored as the text "1" for true or "0" for false.
                isFullscreen.Value = thisW.useFullSizeWindow ? 1.ToString() : 0.ToString();
                mainNode.Attributes.Append(isFullscreen);

                XmlNode linesNode = xmlDoc.CreateElement("lines");

                // A separate pass calls recomputeValues on every line, with the master axis
                // position and the current height, before any line is written. The axis, height
                // and position values read in the next loop are therefore the ones left by that
                // call.
                foreach (LineRegistry lR in thisW.LinesRegistry)
                {
                    lR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                }
                
                foreach (LineRegistry lR in thisW.LinesRegistry)
                {
                    // Each line element carries its id, axis, height and two endpoints as
                    // attributes, followed by a geometry child and a material child.
                    XmlNode lineNode = xmlDoc.CreateElement("line");

                    XmlAttribute lineId = xmlDoc.CreateAttribute("lineId");
                    lineId.Value = lR.LineId.ToString();
                    lineNode.Attributes.Append(lineId);

                    XmlAttribute lineAxis = xmlDoc.CreateAttribute("axis");
                    lineAxis.Value = InvariantList(lR.axis.x, lR.axis.y, lR.axis.z);
                    lineNode.Attributes.Append(lineAxis);

                    XmlAttribute lineHeight = xmlDoc.CreateAttribute("height");
                    lineHeight.Value = lR.Height.ToString();
                    lineNode.Attributes.Append(lineHeight);

                    XmlAttribute linex1y1z1 = xmlDoc.CreateAttribute("x1y1z1x2y2z2");
                    // The six values follow the attribute name: first endpoint x, y, z, then
                    // second endpoint x, y, z.
                    linex1y1z1.Value = InvariantList(lR.PosX1, lR.PosY1, lR.PosZ1, lR.PosX2, lR.PosY2, lR.PosZ2);
                    lineNode.Attributes.Append(linex1y1z1);

                    XmlNode geometryNode = xmlDoc.CreateElement("geometry");

                    XmlAttribute geometryPosition = xmlDoc.CreateAttribute("position");
                    // The geometry position is the rendered object's own position. It is stored
                    // apart from the registry endpoints above.
                    geometryPosition.Value = InvariantList(lR.LineObj.position.x, lR.LineObj.position.y, lR.LineObj.position.z);
                    geometryNode.Attributes.Append(geometryPosition);

                    XmlNode VerticesNode = xmlDoc.CreateElement("vertices");

                    foreach (Vector3 vert in lR.LineObj.geometry.vertices)
                    {
                        XmlNode vertexNode = xmlDoc.CreateElement("vertex");

                        XmlAttribute vertexCoordinates = xmlDoc.CreateAttribute("coordinates");
                        vertexCoordinates.Value = InvariantList(vert.x, vert.y, vert.z);
                        vertexNode.Attributes.Append(vertexCoordinates);

                        VerticesNode.AppendChild(vertexNode);
                    }

                    geometryNode.AppendChild(VerticesNode);

                    XmlNode facesNode = xmlDoc.CreateElement("faces");

                    foreach (Face face in lR.LineObj.geometry.faces)
                    {
                        XmlNode faceNode = xmlDoc.CreateElement("face");
                        
                        XmlAttribute facePoints = xmlDoc.CreateAttribute("points");
                        // The type check is exact. A Face3 is written as "a,b,c", and any other
                        // face is cast to Face4 and written as "a,b,c,d". For example, a Face3
                        // with indices 0, 1, 2 gives "0,1,2".
                        facePoints.Value = (face.GetType() == typeof (Face3) ? ((Face3)face).a + "," + ((Face3)face).b + "," + ((Face3)face).c : ((Face4)face).a + "," + ((Face4)face).b + "," + ((Face4)face).c + "," + ((Face4)face).d).ToString();
                        faceNode.Attributes.Append(facePoints);

                        facesNode.AppendChild(faceNode);
                    }

                    geometryNode.AppendChild(facesNode);

                    XmlNode uvsNode = xmlDoc.CreateElement("uvs");

                    // For lines, faceVertexUvs is cast to an array of layers. Each layer gets one
                    // uv element with the fixed text "0,0,0", so only the number of layers is
                    // recorded, not the UV values themselves.
                    foreach (object[][] faceVUVs in (object[][][])lR.LineObj.geometry.faceVertexUvs)
                    {
                        XmlNode uvNode = xmlDoc.CreateElement("uv");

                        XmlAttribute uvPoints = xmlDoc.CreateAttribute("points");
                        uvPoints.Value = "0,0,0";
                        uvNode.Attributes.Append(uvPoints);

                        uvsNode.AppendChild(uvNode);
                    }

                    geometryNode.AppendChild(uvsNode);

                    lineNode.AppendChild(geometryNode);

                    XmlNode materialNode = xmlDoc.CreateElement("material");

                    XmlAttribute materialColor = xmlDoc.CreateAttribute("color");
                    // The material color is written from the material's r, g, b, a fields as
                    // stored, without the division by 255 used for the main colors.
                    materialColor.Value = InvariantList(lR.LineObj.material.color.r, lR.LineObj.material.color.g, lR.LineObj.material.color.b, lR.LineObj.material.color.a);
                    materialNode.Attributes.Append(materialColor);

                    XmlAttribute materialThickness = xmlDoc.CreateAttribute("thickness");
                    // A line's material is expected to be a LineBasicMaterial, and its linewidth
                    // is saved as the thickness.
                    materialThickness.Value = ((LineBasicMaterial)lR.LineObj.material).linewidth.ToString();
                    materialNode.Attributes.Append(materialThickness);

                    XmlAttribute materialGroupId = xmlDoc.CreateAttribute("groupId");
                    // The group id belongs to the registry entry but is stored inside the material
                    // element.
                    materialGroupId.Value = lR.GroupId.ToString();
                    materialNode.Attributes.Append(materialGroupId);


                    lineNode.AppendChild(materialNode);

                    linesNode.AppendChild(lineNode);
                }

                mainNode.AppendChild(linesNode);

                XmlNode polygonsNode = xmlDoc.CreateElement("polygons");

                foreach (PolygonRegistry pR in thisW.PolygonsRegistry)
                {
                    // Polygons get the same recompute pass as lines, finished for all entries
                    // before any polygon is written.
                    pR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                }

                foreach (PolygonRegistry pR in thisW.PolygonsRegistry)
                {
                    XmlNode polygonNode = xmlDoc.CreateElement("polygon");
                    
                    XmlAttribute polygonId = xmlDoc.CreateAttribute("polygonId");
                    polygonId.Value = pR.PolygonId.ToString();
                    polygonNode.Attributes.Append(polygonId);

                    XmlAttribute polygonAxis = xmlDoc.CreateAttribute("axis");
                    polygonAxis.Value = InvariantList(pR.axis.x, pR.axis.y, pR.axis.z);
                    polygonNode.Attributes.Append(polygonAxis);

                    XmlAttribute polygonHeight = xmlDoc.CreateAttribute("height");
                    polygonHeight.Value = pR.Height.ToString();
                    polygonNode.Attributes.Append(polygonHeight);

                    // Twelve values give four corners in order, x, y, z for each of corners 1
                    // through 4.
                    XmlAttribute polygonx1y1z1 = xmlDoc.CreateAttribute("x1y1z1x2y2z2x3y3z3x4y4z4");
                    polygonx1y1z1.Value = InvariantList(pR.PosX1, pR.PosY1, pR.PosZ1, pR.PosX2, pR.PosY2, pR.PosZ2, pR.PosX3, pR.PosY3, pR.PosZ3, pR.PosX4, pR.PosY4, pR.PosZ4);
                    polygonNode.Attributes.Append(polygonx1y1z1);
                    
                    XmlNode geometryNode = xmlDoc.CreateElement("geometry");

                    XmlAttribute geometryPosition = xmlDoc.CreateAttribute("position");
                    geometryPosition.Value = InvariantList(pR.MeshObj.position.x, pR.MeshObj.position.y, pR.MeshObj.position.z);
                    geometryNode.Attributes.Append(geometryPosition);

                    XmlAttribute geometryFace = xmlDoc.CreateAttribute("faceType");
                    // The face type text is copied unchanged from the registry's Face field.
                    geometryFace.Value = pR.Face;
                    geometryNode.Attributes.Append(geometryFace);

                    XmlNode VerticesNode = xmlDoc.CreateElement("vertices");
                    
                    foreach (Vector3 vert in pR.MeshObj.geometry.vertices)
                    {
                        XmlNode vertexNode = xmlDoc.CreateElement("vertex");

                        XmlAttribute vertexCoordinates = xmlDoc.CreateAttribute("coordinates");
                        vertexCoordinates.Value = InvariantList(vert.x, vert.y, vert.z);
                        vertexNode.Attributes.Append(vertexCoordinates);

                        VerticesNode.AppendChild(vertexNode);
                    }

                    geometryNode.AppendChild(VerticesNode);

                    XmlNode facesNode = xmlDoc.CreateElement("faces");

                    foreach (Face face in pR.MeshObj.geometry.faces)
                    {
                        XmlNode faceNode = xmlDoc.CreateElement("face");

                        XmlAttribute facePoints = xmlDoc.CreateAttribute("points");
                        facePoints.Value = (face.GetType() == typeof(Face3) ? ((Face3) face).a + "," + ((Face3) face).b + "," + ((Face3) face).c : ((Face4) face).a+ "," + ((Face4) face).b + "," + ((Face4) face).c + "," + ((Face4) face).d).ToString();
                        faceNode.Attributes.Append(facePoints);

                        facesNode.AppendChild(faceNode);
                    }

                    geometryNode.AppendChild(facesNode);

                    XmlNode uvsGNode = xmlDoc.CreateElement("uvs");

                    // ix counts the faces of UV layer 0 and tags every UV with the index of the
                    // face it belongs to. A face with three UVs at index 0 gives "0~0,0", "0~1,0"
                    // and "0~1,1", and the next face's UVs start with "1~".
                    int ix = 0;
                    // Only the first UV layer is read, so any later layers are not written to the
                    // file.
                    foreach (object[] faceVUVs in ((object[][][])pR.MeshObj.geometry.faceVertexUvs)[0])
                    {
                        foreach (object _uv in faceVUVs)
                        {
                            XmlNode uvNode = xmlDoc.CreateElement("uv");

                            XmlAttribute uvPoints = xmlDoc.CreateAttribute("points");
                            // The face index and the u,v pair are separated by "~", because the
                            // pair itself uses a comma.
                            uvPoints.Value = ix + "~" + InvariantList(((UV)_uv).u, ((UV)_uv).v);
                            uvNode.Attributes.Append(uvPoints);

                            uvsGNode.AppendChild(uvNode);
                        }
                        ix++;
                    }

                    geometryNode.AppendChild(uvsGNode);


                    polygonNode.AppendChild(geometryNode);

                    XmlNode materialNode = xmlDoc.CreateElement("material");

                    XmlAttribute materialColor = xmlDoc.CreateAttribute("color");
                    materialColor.Value = InvariantList(pR.MeshObj.material.color.r, pR.MeshObj.material.color.g, pR.MeshObj.material.color.b, pR.MeshObj.material.color.a);
                    materialNode.Attributes.Append(materialColor);

                    XmlAttribute materialOpacity = xmlDoc.CreateAttribute("opacity");
                    materialOpacity.Value = pR.MeshObj.material.opacity.ToString();
                    materialNode.Attributes.Append(materialOpacity);
                    
                    XmlAttribute materialGroupId = xmlDoc.CreateAttribute("groupId");
                    materialGroupId.Value = pR.GroupId.ToString();
                    materialNode.Attributes.Append(materialGroupId);

                    XmlAttribute materialTextureId = xmlDoc.CreateAttribute("textureId");
                    // A material without a map gets texture id 0. Otherwise the map's TextureId
                    // links the polygon to an entry in the textures section written further down.
                    materialTextureId.Value =
                        pR.MeshObj.material.map != null ?
                        pR.MeshObj.material.map.TextureId.ToString() :
                        0.ToString();
                    materialNode.Attributes.Append(materialTextureId);

                    XmlAttribute materialUVApply = xmlDoc.CreateAttribute("uvApply");
                    // Each UVApply pair is written as "u,v", and the pairs are joined with "~".
                    // For example, (0,0) and (1,0.5) give "0,0~1,0.5". A material without a map
                    // gets an empty string.
                    materialUVApply.Value =
                        pR.MeshObj.material.map != null ?
                        String.Join("~", pR.MeshObj.material.map.UVApply.Select(l => InvariantList(l.u, l.v))) :
                        "";
                    materialNode.Attributes.Append(materialUVApply);

                    polygonNode.AppendChild(materialNode);

                    polygonsNode.AppendChild(polygonNode);
                }

                mainNode.AppendChild(polygonsNode);

                XmlNode textsNode = xmlDoc.CreateElement("texts");

                foreach (TextRegistry tR in thisW.TextsRegistry)
                {
                    // Texts get the same recompute pass before they are written.
                    tR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                }

                foreach (TextRegistry tR in thisW.TextsRegistry)
                {
                    XmlNode textNode = xmlDoc.CreateElement("text");

                    XmlAttribute textId = xmlDoc.CreateAttribute("textId");
                    textId.Value = tR.TextId.ToString();
                    textNode.Attributes.Append(textId);

                    XmlAttribute textAxis = xmlDoc.CreateAttribute("axis");
                    textAxis.Value = InvariantList(tR.axis.x, tR.axis.y, tR.axis.z);
                    textNode.Attributes.Append(textAxis);

                    XmlAttribute textHeight = xmlDoc.CreateAttribute("height");
                    textHeight.Value = tR.Height.ToString();
                    textNode.Attributes.Append(textHeight);

                    XmlAttribute textx1y1z1 = xmlDoc.CreateAttribute("x1y1z1");
                    // Texts and lights store a single point rather than endpoints or corners.
                    textx1y1z1.Value = InvariantList(tR.PosX1, tR.PosY1, tR.PosZ1);
                    textNode.Attributes.Append(textx1y1z1);

                    XmlNode geometryNode = xmlDoc.CreateElement("geometry");

                    XmlAttribute geometryPosition = xmlDoc.CreateAttribute("position");
                    geometryPosition.Value = InvariantList(tR.MeshObj.position.x, tR.MeshObj.position.y, tR.MeshObj.position.z);
                    geometryNode.Attributes.Append(geometryPosition);

                    textNode.AppendChild(geometryNode);

                    XmlNode materialNode = xmlDoc.CreateElement("material");

                    XmlAttribute materialColor = xmlDoc.CreateAttribute("color");
                    materialColor.Value = InvariantList(tR.MeshObj.material.color.r, tR.MeshObj.material.color.g, tR.MeshObj.material.color.b, tR.MeshObj.material.color.a);
                    materialNode.Attributes.Append(materialColor);

                    XmlAttribute materialFontsize = xmlDoc.CreateAttribute("textSize");
                    // A text's material is expected to be a MeshBasicMaterial, which supplies the
                    // font size and, below, the label.
                    materialFontsize.Value = ((MeshBasicMaterial)tR.MeshObj.material).textSize.ToString();
                    materialNode.Attributes.Append(materialFontsize);

                    XmlAttribute materialGroupId = xmlDoc.CreateAttribute("groupId");
                    materialGroupId.Value = tR.GroupId.ToString();
                    materialNode.Attributes.Append(materialGroupId);

                    XmlAttribute materialText = xmlDoc.CreateAttribute("text");
                    materialText.Value = ((MeshBasicMaterial)tR.MeshObj.material).label.ToString();
                    materialNode.Attributes.Append(materialText);

                    XmlAttribute materialOverlay = xmlDoc.CreateAttribute("overlay");
                    // The overlay flag is read through the Material base type after the
                    // MeshBasicMaterial cast, and written with ToString.
                    materialOverlay.Value = ((Material)((MeshBasicMaterial)tR.MeshObj.material)).overlay.ToString();
                    materialNode.Attributes.Append(materialOverlay);

                    textNode.AppendChild(materialNode);

                    textsNode.AppendChild(textNode);
                }

                mainNode.AppendChild(textsNode);

                XmlNode lightsNode = xmlDoc.CreateElement("lights");

                foreach (LightRegistry lR in thisW.LightsRegistry)
                {
                    // Lights get the same recompute pass before they are written.
                    lR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                }

                foreach (LightRegistry lR in thisW.LightsRegistry)
                {
                    XmlNode lightNode = xmlDoc.CreateElement("light");

                    XmlAttribute lightId = xmlDoc.CreateAttribute("lightId");
                    lightId.Value = lR.LightId.ToString();
                    lightNode.Attributes.Append(lightId);

                    XmlAttribute lightAxis = xmlDoc.CreateAttribute("axis");
                    lightAxis.Value = InvariantList(lR.axis.x, lR.axis.y, lR.axis.z);
                    lightNode.Attributes.Append(lightAxis);

                    XmlAttribute lightHeight = xmlDoc.CreateAttribute("height");
                    lightHeight.Value = lR.Height.ToString();
                    lightNode.Attributes.Append(lightHeight);

                    XmlAttribute lightx1y1z1 = xmlDoc.CreateAttribute("x1y1z1");
                    lightx1y1z1.Value = InvariantList(lR.PosX1, lR.PosY1, lR.PosZ1);
                    lightNode.Attributes.Append(lightx1y1z1);

                    XmlNode geometryNode = xmlDoc.CreateElement("geometry");

                    XmlAttribute geometryPosition = xmlDoc.CreateAttribute("position");
                    geometryPosition.Value = InvariantList(lR.MeshObj.position.x, lR.MeshObj.position.y, lR.MeshObj.position.z);
                    geometryNode.Attributes.Append(geometryPosition);

                    lightNode.AppendChild(geometryNode);

                    XmlNode materialNode = xmlDoc.CreateElement("material");

                    XmlAttribute materialColor = xmlDoc.CreateAttribute("color");
                    materialColor.Value = InvariantList(lR.MeshObj.material.color.r, lR.MeshObj.material.color.g, lR.MeshObj.material.color.b, lR.MeshObj.material.color.a);
                    materialNode.Attributes.Append(materialColor);

                    XmlAttribute materialOpacity = xmlDoc.CreateAttribute("opacity");
                    // Opacity is saved separately from the color's a component; both are written.
                    materialOpacity.Value = lR.MeshObj.material.opacity.ToString();
                    materialNode.Attributes.Append(materialOpacity);

                    XmlAttribute materialGroupId = xmlDoc.CreateAttribute("groupId");
                    materialGroupId.Value = lR.GroupId.ToString();
                    materialNode.Attributes.Append(materialGroupId);

                    lightNode.AppendChild(materialNode);

                    lightsNode.AppendChild(lightNode);
                }

                mainNode.AppendChild(lightsNode);

                XmlNode texturesNode = xmlDoc.CreateElement("textures");

                // Textures have no recompute step. Each one writes its id and its ImageSource text
                // unchanged; that id is the textureId that polygon materials refer to.
                foreach (TextureRegistry tR in thisW.TextureRegistry)
                {
                    XmlNode textureNode = xmlDoc.CreateElement("texture");

                    XmlAttribute textureId = xmlDoc.CreateAttribute("textureId");
                    textureId.Value = tR.TextureId.ToString();
                    textureNode.Attributes.Append(textureId);

                    XmlAttribute textureSource = xmlDoc.CreateAttribute("textureSource");
                    textureSource.Value = tR.ImageSource;
                    textureNode.Attributes.Append(textureSource);

                    texturesNode.AppendChild(textureNode);
                }

                mainNode.AppendChild(texturesNode);

                XmlNode objectsNode = xmlDoc.CreateElement("objects");

                // Each object writes its id and its group ids joined by commas. For example, group
                // ids 3 and 7 give "3,7", and an empty list gives an empty string.
                foreach (Object3DRegistry tR in thisW.ObjectsRegistry)
                {
                    XmlNode objectNode = xmlDoc.CreateElement("object");

                    XmlAttribute objectId = xmlDoc.CreateAttribute("object3DId");
                    objectId.Value = tR.Object3DId.ToString();
                    objectNode.Attributes.Append(objectId);

                    XmlAttribute groupsIds = xmlDoc.CreateAttribute("GroupsIds");
                    groupsIds.Value = String.Join(",",tR.GroupsIds.ToArray());
                    objectNode.Attributes.Append(groupsIds);
                    
                    objectsNode.AppendChild(objectNode);
                }

                mainNode.AppendChild(objectsNode);

                // InnerXml holds only the element markup, since no XML declaration node was added.
                // The file therefore gets the whole tree on one line with no declaration.
                sw.Write(xmlDoc.InnerXml);
                // Closing the writer flushes the text to disk and releases the file.
                sw.Close();

                // ChangesCount becomes the number of lines, polygons, texts and lights; textures
                // and objects are not counted. For example, 3 lines, 2 polygons, 0 texts and 1
                // light give 6.
                this.ChangesCount = thisW.LinesRegistry.Count + thisW.PolygonsRegistry.Count + thisW.TextsRegistry.Count + thisW.LightsRegistry.Count;
            }
        }

        /// <summary>
        /// Turns each value into text with the invariant culture and joins the results with commas.
        /// For example, 1.5, -2 and 0.25 give "1.5,-2,0.25". Because the parameter is object[], the
        /// doubles passed in are boxed.
        /// </summary>
        private static string InvariantList(params object[] values)
        {
            return String.Join(",", values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
        }

        private void handle_about_option_click(object sender, RoutedEventArgs e)
        {
            // The About window is owned by this window and opened with Show, so the call returns
            // at once and the main window stays usable.
            AboutWindow ab = new AboutWindow();
            ab.Owner = this;
            ab.Show();
        }

        private void handle_qsg1_option_click(object sender, RoutedEventArgs e)
        {
            // The quick start guide opens the same way: owned by this window and shown without
            // blocking.
            QuickStartGuideSOLRIFEN qs = new QuickStartGuideSOLRIFEN();
            qs.Owner = this;
            qs.Show();
        }

        private void menu_drawing_options_click(object sender, RoutedEventArgs e)
        {
            // isForm becomes true when a form item is open here (thisItem or thisItem3) or in any
            // loaded menu window. In that case the drawing options are neither shown nor inserted.
            bool isForm = false;
            if (this.thisItem != null || this.thisItem3 != null)
            {
                isForm = true;
            }
            List<MenuWindowInfo> checkMwis = new List<MenuWindowInfo>() {
                thisInfo1, thisInfo2, thisInfo3
            };
            // A menu window counts only if its info and Window are non-null, the window is loaded,
            // and its own thisItem is set.
            foreach (MenuWindowInfo mwi in checkMwis)
            {
                if (mwi != null && mwi.Window != null && mwi.Window.IsLoaded && mwi.Window.thisItem != null)
                {
                    isForm = true;
                }
            }

            // Opening the hidden right panel sets its column to 240 pixels.
            // MainWindow_SizeChangeCurrentWidth is then called with -240 to match that width.
            if (thisSplitRight.Visibility == Visibility.Hidden && !isForm)
            {
                thisSplitRight.Visibility = Visibility.Visible;
                colDef2Main.Width = new GridLength(240, GridUnitType.Pixel);
                MainWindow_SizeChangeCurrentWidth(-240);
            }
            // isForm is already true when either thisItem or thisItem3 is set, so this branch runs
            // exactly when isForm is false. That is the only case where the options panel content
            // is inserted.
            if ((this.thisItem == null || this.thisItem3 == null) && !isForm)
            {
                Insert_DrawingOptionsRight();
                menu_drawing_options.IsChecked = true;
            }
            else
            {
                // In both cases the menu item ends up checked.
                menu_drawing_options.IsChecked = true;
            }
        }

        private void menu_tools_center_axis_click(object sender, RoutedEventArgs e)
        {
            // ShowAxis is set before the toggle call in both branches. The call receives no
            // argument and is skipped when no drawing exists.
            if (menu_tools_center_axis.IsChecked)
            {
                ShowAxis = true;
                if (thisW != null)
                {
                    thisW.ToggleAxisVisibility();
                }
            }
            else
            {
                ShowAxis = false;
                if (thisW != null)
                {
                    thisW.ToggleAxisVisibility();
                }
            }
        }

        /// <summary>
        /// The checked state is stored in the window field even when there is no canvas. When the
        /// canvas exists, the same value is also set on it.
        /// </summary>
        private void menu_tools_units_of_measurement_click(object sender, RoutedEventArgs e)
        {
            if (menu_tools_units_of_measurement.IsChecked)
            {
                ShowUnitsOfMeasurement = true;
                if (canvas_draw != null)
                {
                    canvas_draw.ShowUnitsOfMeasurement = true;
                }
            }
            else
            {
                ShowUnitsOfMeasurement = false;
                if (canvas_draw != null)
                {
                    canvas_draw.ShowUnitsOfMeasurement = false;
                }
            }
        }

        /// <summary>
        /// Follows the same pattern for face counts: set the window field, then the canvas if one
        /// exists.
        /// </summary>
        private void menu_tools_face_count_click(object sender, RoutedEventArgs e)
        {
            if (menu_tools_face_count.IsChecked)
            {
                ShowFaceCount = true;
                if (canvas_draw != null)
                {
                    canvas_draw.ShowFaceCount = true;
                }
            }
            else
            {
                ShowFaceCount = false;
                if (canvas_draw != null)
                {
                    canvas_draw.ShowFaceCount = false;
                }
            }
        }

        /// <summary>
        /// Follows the same pattern for line counts.
        /// </summary>
        private void menu_tools_line_count_click(object sender, RoutedEventArgs e)
        {
            if (menu_tools_line_count.IsChecked)
            {
                ShowLineCount = true;
                if (canvas_draw != null)
                {
                    canvas_draw.ShowLineCount = true;
                }
            }
            else
            {
                ShowLineCount = false;
                if (canvas_draw != null)
                {
                    canvas_draw.ShowLineCount = false;
                }
            }
        }

        /// <summary>
        /// Follows the same pattern for light counts.
        /// </summary>
        private void menu_tools_light_count_click(object sender, RoutedEventArgs e)
        {
            if (menu_tools_light_count.IsChecked)
            {
                ShowLightCount = true;
                if (canvas_draw != null)
                {
                    canvas_draw.ShowLightCount = true;
                }
            }
            else
            {
                ShowLightCount = false;
                if (canvas_draw != null)
                {
                    canvas_draw.ShowLightCount = false;
                }
            }
        }

        private void menu_tools_AC_start_point_click(object sender, RoutedEventArgs e)
        {
            // This setting goes to thisW's renderer rather than to the canvas. It is pushed only
            // when a drawing exists, while the window field is always set.
            if (menu_tools_AC_start_point.IsChecked)
            {
                ShowACStartPoint = true;
                if (thisW != null)
                {
                    thisW.renderer.ShowACStartPoint = true;
                }
            }
            else
            {
                ShowACStartPoint = false;
                if (thisW != null)
                {
                    thisW.renderer.ShowACStartPoint = false;
                }
            }
        }

        private void menu_tools_lines_polygons_click(object sender, RoutedEventArgs e)
        {
            // Follows the same pattern for the lines and polygons coordinates display: the window
            // field is always set, and the renderer only when thisW exists.
            if (menu_tools_Lines_Polygons_Coordinates.IsChecked)
            {
                ShowLinesPolygonsCoordinates = true;
                if (thisW != null)
                {
                    thisW.renderer.ShowLinesPolygonsCoordinates = true;
                }
            }
            else
            {
                ShowLinesPolygonsCoordinates = false;
                if (thisW != null)
                {
                    thisW.renderer.ShowLinesPolygonsCoordinates = false;
                }
            }
        }
	}
}
