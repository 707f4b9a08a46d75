/*
 * Serializes the drawing held in thisW into an XML document and writes it to CurrentFile when the
 * user saves a session. One handler builds a root main element that carries the canvas size, the
 * background and axis colours and the full-screen flag. It then appends lines, polygons, texts,
 * lights, textures and objects sections, in that order. In each of the four drawable registries,
 * every entry is first passed through recomputeValues with the master axis position and current
 * height, and only then serialized. With no drawing open it shows a message and writes nothing,
 * and with no current file name it hands over to the save-as handler.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using Vector_Functions_3D;

namespace _3dVectorDrawer
{
    public partial class MainWindow : Window
    {
        #region -- SESSION EVENT HANDLERS ---

        /// <summary>
        /// Click handler for saving. It either warns, saves to the known file, or defers to
        /// save-as. All state it reads comes from thisW, canvas_draw and CurrentFile, and the only
        /// state it changes is the file on disk and ChangesCount.
        /// </summary>
        private void handle_save_session_click(object sender, RoutedEventArgs e)
        {
            // A null thisW means no drawing has been started. The user only gets an informational
            // box, and nothing is built or written.
            if (thisW == null)
            {
                MessageBoxResult r = MessageBox.Show("Start a new drawing before attempting to save.", "Unable to Save", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                // Only the exact empty string counts as "no file yet" and routes to save-as at the
                // end of the method. Any other value is used as the path for the StreamWriter
                // below.
                if (CurrentFile != "")
                {
                    // Create a new xml document.
                    XmlDocument doc = new XmlDocument();
                    // Everything below is attached under this single root element. The document
                    // therefore has exactly one top-level node, whatever the registries contain.
                    XmlNode nodeMain = doc.CreateElement("main");
                    doc.AppendChild(nodeMain);

                    // Append 2d screen attributes
                    XmlAttribute idw = doc.CreateAttribute("width");
                    // Width and height are written with the default ToString of the canvas values,
                    // unlike the colour and coordinate fields, which go through InvariantList.
                    idw.Value = canvas_draw.Width.ToString();
                    nodeMain.Attributes.Append(idw);
                    XmlAttribute idh = doc.CreateAttribute("height");
                    idh.Value = canvas_draw.Height.ToString();
                    nodeMain.Attributes.Append(idh);
                    XmlAttribute img = doc.CreateAttribute("backgroundColor");
                    // The background must be a SolidColorBrush, or the cast throws before anything
                    // is saved. Each byte channel is divided by 255d into the 0 to 1 range, so
                    // R=255 becomes 1 and R=51 becomes 0.2, written in R, G, B, A order.
                    double[] rc = { ((SolidColorBrush)canvas_draw.Background).Color.R / 255d, ((SolidColorBrush)canvas_draw.Background).Color.G / 255d, ((SolidColorBrush)canvas_draw.Background).Color.B / 255d, ((SolidColorBrush)canvas_draw.Background).Color.A / 255d };
                    img.Value = InvariantList(rc[0], rc[1], rc[2], rc[3]);
                    nodeMain.Attributes.Append(img);
                    XmlAttribute iac = doc.CreateAttribute("axisColor");
                    double[] rA = { thisW.m_axis_color.R / 255d, thisW.m_axis_color.G / 255d, thisW.m_axis_color.B / 255d, thisW.m_axis_color.A / 255d };
                    iac.Value = InvariantList(rA[0], rA[1], rA[2], rA[3]);
                    nodeMain.Attributes.Append(iac);
                    XmlAttribute ifs = doc.CreateAttribute("fullscreen");
                    // The boolean full-screen setting is stored as the text "1" when true and "0"
                    // when false.
                    ifs.Value = thisW.useFullSizeWindow ? 1.ToString() : 0.ToString();
                    nodeMain.Attributes.Append(ifs);

                    //Append lines information
                    XmlNode linesInfo = doc.CreateElement("lines");
                    // This first pass calls recomputeValues on every line entry with the master
                    // axis position and current height. It finishes for all lines before the
                    // writing loop below reads any of their fields.
                    foreach (LineRegistry LnReg in thisW.LinesRegistry)
                    {
                        LnReg.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }
                    // Writes one line element per registry entry. Each element holds the
                    // identifiers and positions first, then a geometry child and a material child.
                    foreach (LineRegistry LnReg in thisW.LinesRegistry)
                    {
                        XmlNode node = doc.CreateElement("line");
                        XmlAttribute iln = doc.CreateAttribute("lineId");
                        iln.Value = LnReg.LineId.ToString();
                        node.Attributes.Append(iln);
                        XmlAttribute ilax = doc.CreateAttribute("axis");
                        // The axis vector is stored as its x, y and z components joined by
                        // InvariantList. The same pattern is used for every vector-like attribute
                        // in this method.
                        ilax.Value = InvariantList(LnReg.axis.x, LnReg.axis.y, LnReg.axis.z);
                        node.Attributes.Append(ilax);
                        XmlAttribute ilhet = doc.CreateAttribute("height");
                        ilhet.Value = LnReg.Height.ToString();
                        node.Attributes.Append(ilhet);
                        XmlAttribute ilposxyz = doc.CreateAttribute("x1y1z1x2y2z2");
                        // The attribute name spells out the order of the six values: both
                        // endpoints, first point then second point, each as x, y, z.
                        ilposxyz.Value = InvariantList(LnReg.PosX1, LnReg.PosY1, LnReg.PosZ1, LnReg.PosX2, LnReg.PosY2, LnReg.PosZ2);
                        node.Attributes.Append(ilposxyz);

                        //Geometry of line
                        XmlNode geo = doc.CreateElement("geometry");
                        XmlAttribute iposxyz = doc.CreateAttribute("position");
                        // The position written here is the line object's own position, kept apart
                        // from the registry coordinates written above.
                        iposxyz.Value = InvariantList(LnReg.LineObj.position.x, LnReg.LineObj.position.y, LnReg.LineObj.position.z);
                        geo.Attributes.Append(iposxyz);

                        //Vertices of line
                        XmlNode vetx = doc.CreateElement("vertices");
                        // Each vertex of the line geometry becomes its own vertex element, in the
                        // enumeration order of the vertices collection. Face indices written below
                        // refer to that order.
                        foreach (Vector3 vet in LnReg.LineObj.geometry.vertices)
                        {
                            XmlNode geovet = doc.CreateElement("vertex");
                            XmlAttribute ivet = doc.CreateAttribute("coordinates");
                            ivet.Value = InvariantList(vet.x, vet.y, vet.z);
                            geovet.Attributes.Append(ivet);
                            vetx.AppendChild(geovet);
                        }
                        geo.AppendChild(vetx);

                        //Faces of line
                        XmlNode fcax = doc.CreateElement("faces");
                        // Faces are written in the order of the faces collection, one face element
                        // each.
                        foreach (Face fac in LnReg.LineObj.geometry.faces)
                        {
                            XmlNode facnod = doc.CreateElement("face");
                            XmlAttribute ifac = doc.CreateAttribute("points");
                            // Only an exact Face3 type writes three indices, and any other face is
                            // cast to Face4 and writes four. For example, a Face3 with a=0, b=1,
                            // c=2 gives "0,1,2", and a Face4 with 0, 1, 2, 3 gives "0,1,2,3".
                            ifac.Value = (fac.GetType() != typeof(Face3)) ? ((Face4)fac).a + "," + ((Face4)fac).b + "," + ((Face4)fac).c + "," + ((Face4)fac).d : ((Face3)fac).a + "," + ((Face3)fac).b + "," + ((Face3)fac).c;
                            facnod.Attributes.Append(ifac);
                            fcax.AppendChild(facnod);
                        }
                        geo.AppendChild(fcax);

                        //UV of line
                        XmlNode uvsx = doc.CreateElement("uvs");
                        // The UV data must be an object[][][] or this cast throws. For lines, one
                        // uv element is written per top-level entry of that array.
                        foreach (object[][] uv in ((object[][][])LnReg.LineObj.geometry.faceVertexUvs))
                        {
                            XmlNode uvnd = doc.CreateElement("uv");
                            XmlAttribute iuvs = doc.CreateAttribute("points");
                            // Line UVs carry no real values. Every uv element gets the fixed text
                            // "0,0,0" regardless of the array contents.
                            iuvs.Value = "0,0,0";
                            uvnd.Attributes.Append(iuvs);
                            uvsx.AppendChild(uvnd);
                        }
                        geo.AppendChild(uvsx);

                        //Append geometry to node
                        node.AppendChild(geo);

                        //Material of line
                        XmlNode mat = doc.CreateElement("material");
                        XmlAttribute icolor = doc.CreateAttribute("color");
                        // Colour is written as r, g, b, a from the material colour as stored, with
                        // no scaling, unlike the canvas colours at the top.
                        icolor.Value = InvariantList(LnReg.LineObj.material.color.r, LnReg.LineObj.material.color.g, LnReg.LineObj.material.color.b, LnReg.LineObj.material.color.a);
                        mat.Attributes.Append(icolor);
                        XmlAttribute ithickness = doc.CreateAttribute("thickness");
                        // The material must be a LineBasicMaterial for this cast to succeed. Its
                        // linewidth is saved under the name thickness.
                        ithickness.Value = ((LineBasicMaterial)LnReg.LineObj.material).linewidth.ToString();
                        mat.Attributes.Append(ithickness);
                        XmlAttribute igrp = doc.CreateAttribute("groupId");
                        igrp.Value = LnReg.GroupId.ToString();
                        mat.Attributes.Append(igrp);

                        //Append material to node
                        node.AppendChild(mat);

                        linesInfo.AppendChild(node);
                    }
                    nodeMain.AppendChild(linesInfo);

                    // Append polygons information
                    XmlNode polygsInfo = doc.CreateElement("polygons");
                    // Polygons follow the same two-pass order as lines: every entry is recomputed
                    // before any is serialized.
                    foreach (PolygonRegistry PlReg in thisW.PolygonsRegistry)
                    {
                        PlReg.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }
                    // Writes one polygon element per entry, with the same layout as lines plus a
                    // faceType on the geometry and texture fields on the material.
                    foreach (PolygonRegistry PlReg in thisW.PolygonsRegistry)
                    {
                        XmlNode node = doc.CreateElement("polygon");
                        XmlAttribute ipln = doc.CreateAttribute("polygonId");
                        ipln.Value = PlReg.PolygonId.ToString();
                        node.Attributes.Append(ipln);
                        XmlAttribute iplax = doc.CreateAttribute("axis");
                        iplax.Value = InvariantList(PlReg.axis.x, PlReg.axis.y, PlReg.axis.z);
                        node.Attributes.Append(iplax);
                        XmlAttribute iplhet = doc.CreateAttribute("height");
                        iplhet.Value = PlReg.Height.ToString();
                        node.Attributes.Append(iplhet);
                        // Polygons store four corner points, twelve values in the order given by
                        // the attribute name: corner 1 to corner 4, each as x, y, z.
                        XmlAttribute iplposxyz = doc.CreateAttribute("x1y1z1x2y2z2x3y3z3x4y4z4");
                        iplposxyz.Value = InvariantList(PlReg.PosX1, PlReg.PosY1, PlReg.PosZ1, PlReg.PosX2, PlReg.PosY2, PlReg.PosZ2, PlReg.PosX3, PlReg.PosY3, PlReg.PosZ3, PlReg.PosX4, PlReg.PosY4, PlReg.PosZ4);
                        node.Attributes.Append(iplposxyz);

                        //Geometry of polygon
                        XmlNode geo = doc.CreateElement("geometry");
                        XmlAttribute iposxyz = doc.CreateAttribute("position");
                        iposxyz.Value = InvariantList(PlReg.MeshObj.position.x, PlReg.MeshObj.position.y, PlReg.MeshObj.position.z);
                        geo.Attributes.Append(iposxyz);
                        XmlAttribute ifaceType = doc.CreateAttribute("faceType");
                        // The registry's Face value is written directly as text, with no
                        // conversion.
                        ifaceType.Value = PlReg.Face;
                        geo.Attributes.Append(ifaceType);

                        //Vertices of polygon
                        XmlNode vetx = doc.CreateElement("vertices");
                        foreach (Vector3 vet in PlReg.MeshObj.geometry.vertices)
                        {
                            XmlNode geovet = doc.CreateElement("vertex");
                            XmlAttribute ivet = doc.CreateAttribute("coordinates");
                            ivet.Value = InvariantList(vet.x, vet.y, vet.z);
                            geovet.Attributes.Append(ivet);
                            vetx.AppendChild(geovet);
                        }
                        geo.AppendChild(vetx);

                        //Faces of polygon
                        XmlNode fcax = doc.CreateElement("faces");
                        // Uses the same Face3-or-Face4 rule as the line faces above.
                        foreach (Face fac in PlReg.MeshObj.geometry.faces)
                        {
                            XmlNode facnod = doc.CreateElement("face");
                            XmlAttribute ifac = doc.CreateAttribute("points");
                            ifac.Value = (fac.GetType() != typeof(Face3)) ? ((Face4)fac).a + "," + ((Face4)fac).b + "," + ((Face4)fac).c + "," + ((Face4)fac).d : ((Face3)fac).a + "," + ((Face3)fac).b + "," + ((Face3)fac).c;
                            facnod.Attributes.Append(ifac);
                            fcax.AppendChild(facnod);
                        }
                        geo.AppendChild(fcax);

                        //UVs of polygon
                        XmlNode uvsx = doc.CreateElement("uvs");
                        // i counts entries of the first UV layer. Each uv element is tagged with
                        // it so a reader can tell which entry its coordinates belong to.
                        int i = 0;
                        // Only layer [0] of faceVertexUvs is saved. Any further layers in the
                        // array are not written.
                        foreach (var UVArray in ((object[][][])PlReg.MeshObj.geometry.faceVertexUvs)[0])
                        {
                            foreach (var uvItem in UVArray)
                            {
                                XmlNode uvnd = doc.CreateElement("uv");
                                XmlAttribute iuvs = doc.CreateAttribute("points");
                                // Each UV item must be a UV or the cast throws. The value is the
                                // entry index, a tilde, then the u and v values. For example,
                                // three UVs in entry 0 produce three elements starting "0~", and
                                // the next entry's start "1~".
                                iuvs.Value = i + "~" + InvariantList(((UV)uvItem).u, ((UV)uvItem).v);
                                uvnd.Attributes.Append(iuvs);
                                uvsx.AppendChild(uvnd);
                            }
                            // i advances once per entry, not once per UV item, so all UVs of one
                            // entry share the same index.
                            i++;
                        }
                        geo.AppendChild(uvsx);

                        //Append geometry to node
                        node.AppendChild(geo);

                        //Material of polygon
                        XmlNode mat = doc.CreateElement("material");
                        XmlAttribute icolor = doc.CreateAttribute("color");
                        icolor.Value = InvariantList(PlReg.MeshObj.material.color.r, PlReg.MeshObj.material.color.g, PlReg.MeshObj.material.color.b, PlReg.MeshObj.material.color.a);
                        mat.Attributes.Append(icolor);
                        XmlAttribute iopacity = doc.CreateAttribute("opacity");
                        // Opacity uses the default ToString of the material value, like height and
                        // width.
                        iopacity.Value = PlReg.MeshObj.material.opacity.ToString();
                        mat.Attributes.Append(iopacity);
                        XmlAttribute igrp = doc.CreateAttribute("groupId");
                        igrp.Value = PlReg.GroupId.ToString();
                        mat.Attributes.Append(igrp);
                        XmlAttribute itxt = doc.CreateAttribute("textureId");
                        // When no texture map is set, textureId is written as 0 instead of being
                        // left out.
                        itxt.Value = (PlReg.MeshObj.material.map != null) ? PlReg.MeshObj.material.map.TextureId.ToString() : 0.ToString();
                        mat.Attributes.Append(itxt);
                        XmlAttribute iuvaply = doc.CreateAttribute("uvApply");
                        // For a mapped material, each UVApply pair is turned into a u, v list and
                        // the pairs are joined with "~". With no map the attribute is still
                        // present but empty.
                        iuvaply.Value = (PlReg.MeshObj.material.map != null) ? (String.Join("~", PlReg.MeshObj.material.map.UVApply.Select(lin => InvariantList(lin.u, lin.v)))) : "";
                        mat.Attributes.Append(iuvaply);

                        //Append material to node
                        node.AppendChild(mat);

                        polygsInfo.AppendChild(node);
                    }
                    nodeMain.AppendChild(polygsInfo);

                    // Append texts information
                    XmlNode txtsInfo = doc.CreateElement("texts");
                    // Texts are recomputed in a full pass before serialization, like lines and
                    // polygons.
                    foreach (TextRegistry TxtReg in thisW.TextsRegistry)
                    {
                        TxtReg.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }
                    foreach (TextRegistry TxtReg in thisW.TextsRegistry)
                    {
                        XmlNode node = doc.CreateElement("text");
                        XmlAttribute itxtid = doc.CreateAttribute("textId");
                        itxtid.Value = TxtReg.TextId.ToString();
                        node.Attributes.Append(itxtid);
                        XmlAttribute itxtax = doc.CreateAttribute("axis");
                        itxtax.Value = InvariantList(TxtReg.axis.x, TxtReg.axis.y, TxtReg.axis.z);
                        node.Attributes.Append(itxtax);
                        XmlAttribute ilhet = doc.CreateAttribute("height");
                        ilhet.Value = TxtReg.Height.ToString();
                        node.Attributes.Append(ilhet);
                        // A text has a single anchor point, so only x1, y1, z1 are stored. Its
                        // geometry child carries only a position, with no vertices, faces or UVs.
                        XmlAttribute itxtposxyz = doc.CreateAttribute("x1y1z1");
                        itxtposxyz.Value = InvariantList(TxtReg.PosX1, TxtReg.PosY1, TxtReg.PosZ1);
                        node.Attributes.Append(itxtposxyz);

                        //Geometry of text
                        XmlNode geo = doc.CreateElement("geometry");
                        XmlAttribute iposxyz = doc.CreateAttribute("position");
                        iposxyz.Value = InvariantList(TxtReg.MeshObj.position.x, TxtReg.MeshObj.position.y, TxtReg.MeshObj.position.z);
                        geo.Attributes.Append(iposxyz);

                        //Append geometry to node
                        node.AppendChild(geo);

                        //Material of text
                        XmlNode mat = doc.CreateElement("material");
                        XmlAttribute icolor = doc.CreateAttribute("color");
                        icolor.Value = InvariantList(TxtReg.MeshObj.material.color.r, TxtReg.MeshObj.material.color.g, TxtReg.MeshObj.material.color.b, TxtReg.MeshObj.material.color.a);
                        mat.Attributes.Append(icolor);
                        XmlAttribute ithickness = doc.CreateAttribute("textSize");
                        // The material must be a MeshBasicMaterial for textSize and label to be
                        // read. The variable name aside, this value is stored as textSize.
                        ithickness.Value = ((MeshBasicMaterial)TxtReg.MeshObj.material).textSize.ToString();
                        mat.Attributes.Append(ithickness);
                        XmlAttribute igrp = doc.CreateAttribute("groupId");
                        igrp.Value = TxtReg.GroupId.ToString();
                        mat.Attributes.Append(igrp);
                        XmlAttribute itext = doc.CreateAttribute("text");
                        // The label is stored as an attribute value. XmlDocument escapes any
                        // markup characters in it when the XML is written out.
                        itext.Value = ((MeshBasicMaterial)TxtReg.MeshObj.material).label.ToString();
                        mat.Attributes.Append(itext);
                        XmlAttribute ioverlay = doc.CreateAttribute("overlay");
                        // overlay is read through the Material base type after the
                        // MeshBasicMaterial cast. Its ToString result is what is stored.
                        ioverlay.Value = ((Material)(MeshBasicMaterial)TxtReg.MeshObj.material).overlay.ToString();
                        mat.Attributes.Append(ioverlay);

                        //Append material to node
                        node.AppendChild(mat);

                        txtsInfo.AppendChild(node);
                    }
                    nodeMain.AppendChild(txtsInfo);

                    // Append light information
                    XmlNode lightsInfo = doc.CreateElement("lights");
                    // Lights get the same recompute pass. Each then writes its id, axis, height, a
                    // single anchor point, a geometry position and a colour, opacity and group
                    // material.
                    foreach (LightRegistry lgtReg in thisW.LightsRegistry)
                    {
                        lgtReg.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }
                    foreach (LightRegistry lgtReg in thisW.LightsRegistry)
                    {
                        XmlNode node = doc.CreateElement("light");
                        XmlAttribute ilgtid = doc.CreateAttribute("lightId");
                        ilgtid.Value = lgtReg.LightId.ToString();
                        node.Attributes.Append(ilgtid);
                        XmlAttribute ilgtax = doc.CreateAttribute("axis");
                        ilgtax.Value = InvariantList(lgtReg.axis.x, lgtReg.axis.y, lgtReg.axis.z);
                        node.Attributes.Append(ilgtax);
                        XmlAttribute ilhet = doc.CreateAttribute("height");
                        ilhet.Value = lgtReg.Height.ToString();
                        node.Attributes.Append(ilhet);
                        XmlAttribute iposxyz = doc.CreateAttribute("x1y1z1");
                        iposxyz.Value = InvariantList(lgtReg.PosX1, lgtReg.PosY1, lgtReg.PosZ1);
                        node.Attributes.Append(iposxyz);

                        //Geometry of light
                        XmlNode geo = doc.CreateElement("geometry");
                        XmlAttribute iposition = doc.CreateAttribute("position");
                        iposition.Value = InvariantList(lgtReg.MeshObj.position.x, lgtReg.MeshObj.position.y, lgtReg.MeshObj.position.z);
                        geo.Attributes.Append(iposition);

                        //Append geometry to node
                        node.AppendChild(geo);

                        //Material of light
                        XmlNode mat = doc.CreateElement("material");
                        XmlAttribute icolor = doc.CreateAttribute("color");
                        icolor.Value = InvariantList(lgtReg.MeshObj.material.color.r, lgtReg.MeshObj.material.color.g, lgtReg.MeshObj.material.color.b, lgtReg.MeshObj.material.color.a);
                        mat.Attributes.Append(icolor);
                        XmlAttribute iopacity = doc.CreateAttribute("opacity");
                        iopacity.Value = lgtReg.MeshObj.material.opacity.ToString();
                        mat.Attributes.Append(iopacity);
                        XmlAttribute igrp = doc.CreateAttribute("groupId");
                        igrp.Value = lgtReg.GroupId.ToString();
                        mat.Attributes.Append(igrp);

                        //Append material to node
                        node.AppendChild(mat);

                        lightsInfo.AppendChild(node);
                    }
                    nodeMain.AppendChild(lightsInfo);

                    // Append texture information
                    XmlNode txtuInfo = doc.CreateElement("textures");
                    // Textures are written as they are, with no recompute pass. Polygon materials
                    // refer to them through the textureId written above.
                    foreach (TextureRegistry txtReg in thisW.TextureRegistry)
                    {
                        XmlNode node = doc.CreateElement("texture");
                        XmlAttribute itextureid = doc.CreateAttribute("textureId");
                        itextureid.Value = txtReg.TextureId.ToString();
                        node.Attributes.Append(itextureid);
                        XmlAttribute iimgsrc = doc.CreateAttribute("textureSource");
                        // The image source string is stored unchanged, whatever form the registry
                        // holds it in.
                        iimgsrc.Value = txtReg.ImageSource;
                        node.Attributes.Append(iimgsrc);

                        txtuInfo.AppendChild(node);
                    }
                    nodeMain.AppendChild(txtuInfo);

                    // Append objects information.
                    XmlNode objsInfo = doc.CreateElement("objects");
                    // Objects have no geometry or material of their own here. Each one records
                    // only its id and the group ids it contains.
                    foreach (Object3DRegistry objReg in thisW.ObjectsRegistry)
                    {
                        XmlNode node = doc.CreateElement("object");
                        XmlAttribute iobjid = doc.CreateAttribute("object3DId");
                        iobjid.Value = objReg.Object3DId.ToString();
                        node.Attributes.Append(iobjid);
                        XmlAttribute igrpids = doc.CreateAttribute("GroupsIds");
                        // Group ids are joined with commas, so an object holding groups 2 and 5
                        // writes "2,5". An object with no groups writes an empty attribute.
                        igrpids.Value = String.Join(",", objReg.GroupsIds.ToArray());
                        node.Attributes.Append(igrpids);
                        objsInfo.AppendChild(node);
                    }
                    nodeMain.AppendChild(objsInfo);

                    // Save it to file. Opening the writer once the document is built replaces the
                    // previous contents of CurrentFile for this save.
                    using (StreamWriter file = new StreamWriter(CurrentFile))
                    {
                        // The whole document is written as one markup string. No XML declaration
                        // node was created, so none appears at the top of the file.
                        file.Write(doc.InnerXml);
                        file.Close();
                    }
                    // Records the total number of lines, polygons, texts and lights at save time.
                    // Textures and objects are not counted. For example, 3 lines, 2 polygons, no
                    // texts and 1 light store 6.
                    ChangesCount = (thisW.LinesRegistry.Count + thisW.PolygonsRegistry.Count + thisW.TextsRegistry.Count + thisW.LightsRegistry.Count);
                }
                else
                {
                    // With no current file name the same sender and event arguments are passed on.
                    // The save-as handler then decides where and whether to write.
                    handle_save_as_session_click(sender, e);
                }
            }
        }

        #endregion
    }
}
