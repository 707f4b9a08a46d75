/*
 * Exports the current drawing held in thisW to a JSON file in one of two forms, each started by a
 * button click handler. The Three.js handler builds a THREEJSObj scene. It holds lists of
 * materials and geometries, plus images and textures when needed, and a root object whose children
 * point to those entries by generated uuid strings. The plain JSON handler builds a MainJSON with
 * lines, polygons, texts, lights and textures, with most coordinates and colors flattened into
 * strings. Both handlers ask for a file name first and then call recomputeValues on every registry
 * item, using the master axis position and current height, before reading any positions. Each then
 * serializes with DataContractJsonSerializer and writes the text to the chosen file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using Vector_Functions_3D;
using System.IO;

using Microsoft.Win32;
using System.Runtime.Serialization.Json;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds a Three.js object-format scene from the line, polygon and light registries. Text
        /// items are not exported here. Materials, geometries, images and textures go into flat
        /// lists on THREEJSObj. Each child object refers to its material and geometry only by uuid,
        /// so a uuid must be stored on both sides before serialization.
        /// </summary>
        private void THREEJSBtn_Click(object sender, RoutedEventArgs e)
        {
            // With no drawing there is nothing to export, so only a message is shown and no dialog
            // or file is opened.
            if (thisW == null)
            {
                MessageBoxResult isWritten_msgbox = MessageBox.Show("Start a new drawing before attempting to export.", "Unable to Export to ObjectLoader JSON", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                Microsoft.Win32.SaveFileDialog saveJSON = new Microsoft.Win32.SaveFileDialog
                {
                    FileName = "myDraw", // Default file name
                    DefaultExt = ".json", // Default file extension
                    Filter = "JSON (*.json)|*.json" // Filter files by extension
                };

                // Show save file dialog box
                Nullable<bool> result = saveJSON.ShowDialog();

                // Process save file dialog box results 
                if (result == true)
                {
                    // Save document 
                    string filename = saveJSON.FileName;

                    // Constructing the StreamWriter creates or truncates the chosen file at once,
                    // before any of the scene is built. It is closed only after the JSON text has
                    // been written.
                    StreamWriter r = new StreamWriter(filename);

                    THREEJSObj threeObj = new THREEJSObj();

                    // The serialized root node is written under the key objectLK and renamed to
                    // object in the final text. Its type is Default and its position is a zero
                    // vector, because new double[3] starts as all zeros.
                    threeObj.objectLK = new THREEJSObject();
                    threeObj.objectLK.type = "Default";
                    threeObj.objectLK.position = new double[3];

                    List<THREEJSObject> childrenList = new List<THREEJSObject>();

                    // All lines are recomputed in a separate pass before the export pass reads
                    // their Pos values, so every exported line uses the same current axis position
                    // and height.
                    foreach (LineRegistry lineItem in thisW.LinesRegistry)
                    {
                        lineItem.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }

                    foreach (LineRegistry lineItem in thisW.LinesRegistry)
                    {
                        THREEJSMaterial objMat_line = new THREEJSMaterial();
                        objMat_line.type = "LineBasicMaterial";
                        // Names are Mat or Geo followed by five RandomString characters. A uuid is
                        // four RandomString pieces of lengths 5, 4, 4 and 8 joined by hyphens, and
                        // these uuids are the only link between a child and its material or
                        // geometry.
                        objMat_line.name = "Mat" + RandomString(5);
                        objMat_line.uuid = RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8);
                        // A color whose hex value is 0 is written as 1 instead. For example, a
                        // pure black line gets color 1, while any other color keeps its own hex
                        // value.
                        objMat_line.color = lineItem.LineObj.material.color.getHex() == 0 ? 1 : lineItem.LineObj.material.color.getHex();
                        objMat_line.opacity = 1;
                        objMat_line.wireframe = lineItem.LineObj.material.wireframe;
                        threeObj.materials.Add(objMat_line);

                        THREEJSGeometry objGeom_line = new THREEJSGeometry();
                        objGeom_line.type = "Geometry";
                        objGeom_line.name = "Geo" + RandomString(5);
                        objGeom_line.uuid = RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8);

                        THREEJSDATA objGeomData_line = new THREEJSDATA();
                        // A line geometry is just its two endpoints flattened into six numbers
                        // (x1,y1,z1,x2,y2,z2), with empty uvs and faces and a vertex count of 2.
                        objGeomData_line.vertices = new double[] { lineItem.PosX1, lineItem.PosY1, lineItem.PosZ1, lineItem.PosX2, lineItem.PosY2, lineItem.PosZ2 };
                        objGeomData_line.uvs = new double[][] { };
                        objGeomData_line.faces = new int[] { };
                        objGeomData_line.metadata = new THREEJSMETADATA();
                        objGeomData_line.metadata.vertices = 2;
                        objGeom_line.data = objGeomData_line;

                        threeObj.geometries.Add(objGeom_line);

                        THREEJSObject objChild_line = new THREEJSObject();
                        objChild_line.material = objMat_line.uuid;
                        objChild_line.geometry = objGeom_line.uuid;
                        // The child position stays at zero because the vertices already hold the
                        // recomputed coordinates.
                        objChild_line.position = new double[3];
                        objChild_line.type = "Line";
                        childrenList.Add(objChild_line);
                    }

                    foreach (PolygonRegistry polygonItem in thisW.PolygonsRegistry)
                    {
                        // Polygons are recomputed in their own pass, with the same axis position
                        // and height, before the polygon export loop reads PosX1 through PosZ4.
                        polygonItem.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }

                    foreach (PolygonRegistry polygonItem in thisW.PolygonsRegistry)
                    {
                        // facesList is the flat face array for this polygon. Each face adds a
                        // leading type number, then its vertex indices, and for textured faces UV
                        // indices after those. fCounter counts faces so that the first face can be
                        // handled apart from the rest.
                        List<int> facesList = new List<int>();
                        int fCounter = 0;
                        foreach (Face polygonFace in polygonItem.MeshObj.geometry.faces)
                        {
                            // Faces that are not exactly Face3 are treated as Face4 and cast so.
                            if (polygonFace.GetType() == typeof(Face3))
                            {
                                // A polygon counts as textured only when its material has a map
                                // and is not drawn as wireframe. The same test at 223, 248 and 275
                                // must stay in step, because the UVs, texture entries and material
                                // map depend on one another.
                                if (polygonItem.MeshObj.material.map != null && !polygonItem.MeshObj.material.wireframe)
                                {
                                    // A textured triangle starts with 8, and the three vertex
                                    // indices follow. UV indices are then appended depending on
                                    // the face's position and count.
                                    facesList.Add(8);
                                    facesList.Add(((Face3)polygonFace).a);
                                    facesList.Add(((Face3)polygonFace).b);
                                    facesList.Add(((Face3)polygonFace).c);
                                    // With several faces, the first face gets UV indices 2,0,1 and
                                    // every later face gets 0,1,2. These index into the single UV
                                    // array built from UVApply at 225.
                                    if (fCounter == 0)
                                    {
                                        if (polygonItem.MeshObj.geometry.faces.Length > 1)
                                        {
                                            facesList.Add(2);
                                            facesList.Add(0);
                                            facesList.Add(1);
                                        }
                                        else
                                        {
                                            // With a single face, the UV indices depend on the
                                            // vertex order. Order 2,1,0 gets 0,1,2, and order
                                            // 0,1,2 gets 2,0,1. Any other order gets no UV indices
                                            // at all, so the face entry holds only the type and
                                            // three vertex indices.
                                            if ((((Face3)polygonFace).a.ToString() + "," + ((Face3)polygonFace).b.ToString() + "," + ((Face3)polygonFace).c.ToString()) == "2,1,0")
                                            {
                                                facesList.Add(0);
                                                facesList.Add(1);
                                                facesList.Add(2);
                                            }
                                            else if ((((Face3)polygonFace).a.ToString() + "," + ((Face3)polygonFace).b.ToString() + "," + ((Face3)polygonFace).c.ToString()) == "0,1,2")
                                            {
                                                facesList.Add(2);
                                                facesList.Add(0);
                                                facesList.Add(1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (polygonItem.MeshObj.geometry.faces.Length > 1)
                                        {
                                            facesList.Add(0);
                                            facesList.Add(1);
                                            facesList.Add(2);
                                        }
                                    }
                                }
                                else
                                {
                                    // An untextured triangle is written as 0 followed by its three
                                    // vertex indices, with no UV indices.
                                    facesList.Add(0);
                                    facesList.Add(((Face3)polygonFace).a);
                                    facesList.Add(((Face3)polygonFace).b);
                                    facesList.Add(((Face3)polygonFace).c);
                                }
                            }
                            else
                            {
                                //this is a quadrilateral
                                if (polygonItem.MeshObj.material.map != null && !polygonItem.MeshObj.material.wireframe)
                                {
                                    // A textured quadrilateral starts with 9 and its four vertex
                                    // indices. As for triangles, the first of several faces gets
                                    // UV indices 2,3,0,1 and later faces get 0,1,2,3.
                                    facesList.Add(9);
                                    facesList.Add(((Face4)polygonFace).a);
                                    facesList.Add(((Face4)polygonFace).b);
                                    facesList.Add(((Face4)polygonFace).c);
                                    facesList.Add(((Face4)polygonFace).d);
                                    if (fCounter == 0)
                                    {
                                        if (polygonItem.MeshObj.geometry.faces.Length > 1)
                                        {
                                            facesList.Add(2);
                                            facesList.Add(3);
                                            facesList.Add(0);
                                            facesList.Add(1);
                                        }
                                        else
                                        {
                                            // For a single quadrilateral, order 3,2,1,0 gets UV
                                            // indices 0,1,2,3, and order 0,1,2,3 gets 2,3,0,1. Any
                                            // other order adds nothing after the vertex indices.
                                            if ((((Face4)polygonFace).a.ToString() + "," + ((Face4)polygonFace).b.ToString() + "," + ((Face4)polygonFace).c.ToString() + "," + ((Face4)polygonFace).d.ToString()) == "3,2,1,0")
                                            {
                                                facesList.Add(0);
                                                facesList.Add(1);
                                                facesList.Add(2);
                                                facesList.Add(3);
                                            }
                                            else if ((((Face4)polygonFace).a.ToString() + "," + ((Face4)polygonFace).b.ToString() + "," + ((Face4)polygonFace).c.ToString() + "," + ((Face4)polygonFace).d.ToString()) == "0,1,2,3")
                                            {
                                                facesList.Add(2);
                                                facesList.Add(3);
                                                facesList.Add(0);
                                                facesList.Add(1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (polygonItem.MeshObj.geometry.faces.Length > 1)
                                        {
                                            facesList.Add(0);
                                            facesList.Add(1);
                                            facesList.Add(2);
                                            facesList.Add(3);
                                        }
                                    }
                                }
                                else
                                {
                                    // An untextured quadrilateral is written as 1 followed by its
                                    // four vertex indices.
                                    facesList.Add(1);
                                    facesList.Add(((Face4)polygonFace).a);
                                    facesList.Add(((Face4)polygonFace).b);
                                    facesList.Add(((Face4)polygonFace).c);
                                    facesList.Add(((Face4)polygonFace).d);
                                }
                            }
                            // The counter rises after every face, so only the first face in faces
                            // ever takes the fCounter == 0 branches.
                            fCounter = fCounter + 1;

                        }

                        // uvsList becomes a jagged array. A textured polygon gets one inner array,
                        // while an untextured one gets one inner array per face.
                        List<double[]> uvsList = new List<double[]>();
                        List<double> uList = new List<double>();
                        if (polygonItem.MeshObj.material.map != null && !polygonItem.MeshObj.material.wireframe)
                        {
                            // For a textured polygon, the UVApply pairs are flattened into one
                            // array of u,v values. For example, four UVs give a single array of
                            // eight numbers, and the face UV indices above point into it.
                            foreach (UV uvItem in polygonItem.MeshObj.material.map.UVApply)
                            {
                                uList.Add(uvItem.u);
                                uList.Add(uvItem.v);
                            }
                            uvsList.Add(uList.ToArray());
                        }
                        else
                        {
                            // Untextured polygons take their UVs from the first faceVertexUvs
                            // layer. Each face's UV objects are flattened into their own array of
                            // u,v pairs, so a triangle gives six numbers.
                            foreach (object[] faceUV in polygonItem.MeshObj.geometry.faceVertexUvs[0])
                            {
                                uList = new List<double>();
                                foreach (object uv in faceUV)
                                {
                                    uList.Add(((UV)uv).u);
                                    uList.Add(((UV)uv).v);
                                }
                                uvsList.Add(uList.ToArray());
                            }
                        }

                        // These stay null unless the polygon is textured. objTex_single is read at
                        // 277 only under the same condition that assigns it here.
                        THREEJSImage objImg_single = null;
                        THREEJSTexture objTex_single = null;
                        if (polygonItem.MeshObj.material.map != null && !polygonItem.MeshObj.material.wireframe)
                        {
                            // The images and textures lists are created only when the first
                            // textured polygon is met. With no textured polygons, they stay as
                            // THREEJSObj left them.
                            if (threeObj.images == null)
                                threeObj.images = new List<THREEJSImage>();
                            if (threeObj.textures == null)
                                threeObj.textures = new List<THREEJSTexture>();
                            objImg_single = new THREEJSImage();
                            objImg_single.uuid = RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8);
                            // The image url is the ImageSource of the registry texture whose
                            // TextureId matches the material map's TextureId. A texture used by
                            // several polygons still gets a new image and texture entry for each
                            // one.
                            var query = thisW.TextureRegistry.Find(texItem => texItem.TextureId == polygonItem.MeshObj.material.map.TextureId);
                            objImg_single.url = query.ImageSource;
                            threeObj.images.Add(objImg_single);

                            objTex_single = new THREEJSTexture();
                            objTex_single.uuid = RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8);
                            objTex_single.image = objImg_single.uuid;
                            // Repeat is 1 by 1 and both wrap values are 1000. The texture refers
                            // to its image by uuid, just as the material refers to the texture by
                            // uuid at 277.
                            objTex_single.repeat = new int[] { 1, 1 };
                            objTex_single.wrap = new int[] { 1000, 1000 };
                            threeObj.textures.Add(objTex_single);
                        }

                        THREEJSMaterial objMat_single = new THREEJSMaterial();
                        objMat_single.type = "MeshBasicMaterial";
                        objMat_single.name = "Mat" + RandomString(5);
                        objMat_single.uuid = RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8);
                        // As for lines, a zero hex color is written as 1. Opacity and wireframe
                        // are copied from the mesh material.
                        objMat_single.color = polygonItem.MeshObj.material.color.getHex() == 0 ? 1 : polygonItem.MeshObj.material.color.getHex();
                        objMat_single.opacity = polygonItem.MeshObj.material.opacity;
                        objMat_single.wireframe = polygonItem.MeshObj.material.wireframe;
                        if (polygonItem.MeshObj.material.map != null && !polygonItem.MeshObj.material.wireframe)
                        {
                            objMat_single.map = objTex_single.uuid;
                        }
                        threeObj.materials.Add(objMat_single);

                        THREEJSGeometry objGeom_single = new THREEJSGeometry();
                        objGeom_single.type = "Geometry";
                        objGeom_single.name = "Geo" + RandomString(5);
                        objGeom_single.uuid = RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8);

                        THREEJSDATA objGeomData_single = new THREEJSDATA();
                        // When SideSelected is 3, only three corners (nine numbers) are written.
                        // Otherwise four corners give twelve numbers, and the face indices must
                        // stay within the number of corners written.
                        if (polygonItem.SideSelected != 3)
                        {
                            objGeomData_single.vertices = new double[] { polygonItem.PosX1, polygonItem.PosY1, polygonItem.PosZ1, polygonItem.PosX2, polygonItem.PosY2, polygonItem.PosZ2, polygonItem.PosX3, polygonItem.PosY3, polygonItem.PosZ3, polygonItem.PosX4, polygonItem.PosY4, polygonItem.PosZ4 };
                        }
                        else
                        {
                            objGeomData_single.vertices = new double[] { polygonItem.PosX1, polygonItem.PosY1, polygonItem.PosZ1, polygonItem.PosX2, polygonItem.PosY2, polygonItem.PosZ2, polygonItem.PosX3, polygonItem.PosY3, polygonItem.PosZ3 };

                        }
                        objGeomData_single.faces = facesList.ToArray();
                        objGeomData_single.uvs = uvsList.ToArray();
                        objGeomData_single.metadata = new THREEJSMETADATA();
                        // The metadata vertex count comes from the mesh geometry's vertex array,
                        // not from the number of corners placed in vertices above.
                        objGeomData_single.metadata.vertices = polygonItem.MeshObj.geometry.vertices.Length;
                        objGeom_single.data = objGeomData_single;

                        threeObj.geometries.Add(objGeom_single);

                        THREEJSObject objChild_single = new THREEJSObject();
                        objChild_single.material = objMat_single.uuid;
                        objChild_single.geometry = objGeom_single.uuid;
                        objChild_single.position = new double[3];
                        objChild_single.type = "Mesh";
                        childrenList.Add(objChild_single);
                    }

                    foreach (LightRegistry lightRegsItem in thisW.LightsRegistry)
                    {
                        // Lights are recomputed in their own pass before their positions are read.
                        lightRegsItem.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }

                    foreach (LightRegistry lightItem in thisW.LightsRegistry)
                    {
                        // Lights have no material or geometry entries. Each one becomes a
                        // PointLight child with a position and a raw hex color, with no 0-to-1
                        // mapping.
                        THREEJSObject objChild_light = new THREEJSObject();
                        objChild_light.type = "PointLight";
                        objChild_light.position = new double[] { lightItem.PosX1, lightItem.PosY1, lightItem.PosZ1 };
                        objChild_light.color = lightItem.MeshObj.material.color.getHex();
                        childrenList.Add(objChild_light);
                    }

                    // Children are set only once all loops are done, so they appear in this order:
                    // lines, then meshes, then lights.
                    threeObj.objectLK.children = childrenList.ToArray();

                    DataContractJsonSerializer jsonThree = new DataContractJsonSerializer(typeof(THREEJSObj));
                    MemoryStream mWThree = new MemoryStream();
                    jsonThree.WriteObject(mWThree, threeObj);
                    // The serializer writes into a memory stream, and its bytes are decoded as
                    // UTF-8 to get the JSON text.
                    String jsonThreeString = Encoding.UTF8.GetString(mWThree.ToArray(), 0, (int)mWThree.Length);
                    // This renames every occurrence of objectLK anywhere in the text, not just the
                    // root key, so the root node comes out under the key object.
                    jsonThreeString = jsonThreeString.Replace("objectLK", "object");
                    r.Write(jsonThreeString);
                    r.Close();

                    MessageBoxResult isWritten_msgbox = MessageBox.Show("Your Three.js Object Model export file has been created.", "Export Operation", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                }
            }
        }

        /// <summary>
        /// Writes the drawing's own JSON form. Besides the canvas settings, it covers lines,
        /// polygons, texts, lights and the texture registry. Most multi-value fields are flattened
        /// into delimited strings instead of JSON arrays, so a reader must split them with the same
        /// delimiters.
        /// </summary>
        private void JSONBtn_Click(object sender, RoutedEventArgs e)
        {
            // As with the Three.js export, a missing drawing only shows a message.
            if (thisW == null)
            {
                MessageBoxResult isWritten_msgbox = MessageBox.Show("Start a new drawing before attempting to export.", "Unable to Export to JSON", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                Microsoft.Win32.SaveFileDialog saveJSON = new Microsoft.Win32.SaveFileDialog
                {
                    FileName = "myDraw", // Default file name
                    DefaultExt = ".json", // Default file extension
                    Filter = "JSON (*.json)|*.json" // Filter files by extension
                };

                // Show save file dialog box
                Nullable<bool> result = saveJSON.ShowDialog();

                // Process save file dialog box results 
                if (result == true)
                {
                    // Save document 
                    string filename = saveJSON.FileName;

                    // The file is created or truncated here, before the data is gathered.
                    StreamWriter s = new StreamWriter(filename);


                    MainJSON masterJSON = new MainJSON();

                    masterJSON.canvas = new CanvasDetails();
                    masterJSON.canvas.width = canvas_draw.Width;
                    masterJSON.canvas.height = canvas_draw.Height;
                    masterJSON.canvas.fullScreen = thisW.useFullSizeWindow ? true : false;
                    // The canvas background must be a SolidColorBrush for these casts. Its byte
                    // channels become a string such as R255,G255,B255,A255 for opaque white.
                    double[] bgColor = new double[] { ((SolidColorBrush)canvas_draw.Background).Color.R, ((SolidColorBrush)canvas_draw.Background).Color.G, ((SolidColorBrush)canvas_draw.Background).Color.B, ((SolidColorBrush)canvas_draw.Background).Color.A };
                    masterJSON.canvas.canvasColor = "R" + bgColor[0] + ",G" + bgColor[1] + ",B" + bgColor[2] + ",A" + bgColor[3];

                    // Lines are recomputed with the current axis position and height in a full
                    // pass before their positions are read below.
                    foreach (LineRegistry lineItem in thisW.LinesRegistry)
                    {
                        lineItem.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }

                    foreach (LineRegistry lineItem in thisW.LinesRegistry)
                    {
                        LineObj l1 = new LineObj();
                        l1.lineId = lineItem.LineId;
                        // Coordinates are joined with commas using invariant number formatting, so
                        // a culture that uses commas as decimal separators cannot make this list
                        // ambiguous.
                        l1.vertices = InvariantList(lineItem.PosX1, lineItem.PosY1, lineItem.PosZ1, lineItem.PosX2, lineItem.PosY2, lineItem.PosZ2);
                        // The alpha channel is the material's a value times 255, written with
                        // invariant formatting. For example, a of 0.5 gives A127.5, while R, G and
                        // B come from the color's R(), G() and B() methods.
                        l1.lineColor = "R" + lineItem.LineObj.material.color.R() + ",G" + lineItem.LineObj.material.color.G() + ",B" + lineItem.LineObj.material.color.B() + ",A" + (lineItem.LineObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture);
                        // This cast requires every line's material to be a LineBasicMaterial,
                        // because linewidth is read from it.
                        l1.thickness = ((LineBasicMaterial)lineItem.LineObj.material).linewidth;
                        l1.groupId = lineItem.GroupId;

                        masterJSON.lines.Add(l1);
                    }

                    foreach (PolygonRegistry polygonItem in thisW.PolygonsRegistry)
                    {
                        polygonItem.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }

                    foreach (PolygonRegistry polygonItem in thisW.PolygonsRegistry)
                    {
                        List<string> facesList = new List<string>();
                        foreach (Face polygonFace in polygonItem.MeshObj.geometry.faces)
                        {
                            // Each face becomes a bracketed list of its vertex indices, such as
                            // [0,1,2] for a triangle or [0,1,2,3] for a quadrilateral. The faces
                            // are later joined with commas, as in [0,1,2],[0,2,3].
                            facesList.Add("[" + (polygonFace.GetType() == typeof(Face3) ? (((Face3)polygonFace).a.ToString() + "," + ((Face3)polygonFace).b.ToString() + "," + ((Face3)polygonFace).c.ToString()) : (((Face4)polygonFace).a.ToString() + "," + ((Face4)polygonFace).b.ToString() + "," + ((Face4)polygonFace).c.ToString() + "," + ((Face4)polygonFace).d.ToString())) + "]");
                        }

                        List<string> uvsList = new List<string>();
                        int faceCtr = 0;
                        // Each UV becomes [faceIndex~u,v], with faceCtr taken from its position in
                        // the first faceVertexUvs layer. For example, the second face's first UV
                        // of (0.5, 1) gives [1~0.5,1], so a reader can group UVs back by face.
                        foreach (object[] faceUV in polygonItem.MeshObj.geometry.faceVertexUvs[0])
                        {
                            foreach (object uv in faceUV)
                            {
                                uvsList.Add("[" + faceCtr + "~" + InvariantList(((UV)uv).u, ((UV)uv).v) + "]");
                            }
                            faceCtr++;
                        }

                        PolygonObj po1 = new PolygonObj();
                        po1.polygonId = polygonItem.PolygonId;
                        // As in the Three.js export, SideSelected of 3 writes three corners and
                        // any other value writes four.
                        po1.vertices = polygonItem.SideSelected != 3 ? InvariantList(polygonItem.PosX1, polygonItem.PosY1, polygonItem.PosZ1, polygonItem.PosX2, polygonItem.PosY2, polygonItem.PosZ2, polygonItem.PosX3, polygonItem.PosY3, polygonItem.PosZ3, polygonItem.PosX4, polygonItem.PosY4, polygonItem.PosZ4) : InvariantList(polygonItem.PosX1, polygonItem.PosY1, polygonItem.PosZ1, polygonItem.PosX2, polygonItem.PosY2, polygonItem.PosZ2, polygonItem.PosX3, polygonItem.PosY3, polygonItem.PosZ3);
                        po1.faces = string.Join(",", facesList);
                        po1.uvs = string.Join(",", uvsList);
                        po1.faceType = polygonItem.Face;
                        po1.faceColor = "R" + polygonItem.MeshObj.material.color.R() + ",G" + polygonItem.MeshObj.material.color.G() + ",B" + polygonItem.MeshObj.material.color.B() + ",A" + (polygonItem.MeshObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture);
                        po1.opacity = polygonItem.MeshObj.material.opacity;
                        po1.groupId = polygonItem.GroupId;
                        // A polygon without a texture gets map 0. A textured one stores its
                        // TextureId, which matches an entry in the textures list written at 477.
                        po1.map = polygonItem.MeshObj.material.map != null ? polygonItem.MeshObj.material.map.TextureId : 0;
                        List<string> uvPosList = new List<string>();
                        if (polygonItem.MeshObj.material.map != null)
                        {
                            // UVApply pairs are each flattened with InvariantList and joined with
                            // ~. For a polygon with no map, uvApply is an empty string.
                            uvPosList = polygonItem.MeshObj.material.map.UVApply.Select(xl => InvariantList(xl.u, xl.v)).ToList();
                        }
                        po1.uvApply = string.Join("~", uvPosList);

                        masterJSON.polygons.Add(po1);
                    }

                    foreach (TextRegistry textItem in thisW.TextsRegistry)
                    {
                        // Texts are recomputed before export, like the other registries, so their
                        // positions match the current axis and height.
                        textItem.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }

                    foreach (TextRegistry textItem in thisW.TextsRegistry)
                    {
                        TextObj to1 = new TextObj();
                        to1.textId = textItem.TextId;
                        to1.position = InvariantList(textItem.PosX1, textItem.PosY1, textItem.PosZ1);
                        to1.textColor = "R" + textItem.MeshObj.material.color.R() + ",G" + textItem.MeshObj.material.color.G() + ",B" + textItem.MeshObj.material.color.B() + ",A" + (textItem.MeshObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture);
                        to1.text = textItem.Text;
                        to1.textSize = textItem.TextSize;
                        // The overlay flag and text size are copied straight from the registry
                        // item and its material.
                        to1.overlay = textItem.MeshObj.material.overlay;
                        to1.groupId = textItem.GroupId;

                        masterJSON.texts.Add(to1);
                    }

                    foreach (LightRegistry lightRegsItem in thisW.LightsRegistry)
                    {
                        // Lights are recomputed in their own pass before the light export reads
                        // them.
                        lightRegsItem.recomputeValues(thisW.Axis_master.position, thisW.height_curr);
                    }

                    foreach (LightRegistry lightItem in thisW.LightsRegistry)
                    {
                        LightObj lo1 = new LightObj();
                        lo1.lightId = lightItem.LightId;
                        // A light exports only its single position and its color string, in the
                        // same R,G,B,A form used for lines and texts.
                        lo1.position = InvariantList(lightItem.PosX1, lightItem.PosY1, lightItem.PosZ1);
                        lo1.lightColor = "R" + lightItem.MeshObj.material.color.R() + ",G" + lightItem.MeshObj.material.color.G() + ",B" + lightItem.MeshObj.material.color.B() + ",A" + (lightItem.MeshObj.material.color.a * 255).ToString(CultureInfo.InvariantCulture);
                        lo1.groupId = lightItem.GroupId;

                        masterJSON.lights.Add(lo1);
                    }

                    // Every registry texture is exported with its id and image source, whether or
                    // not any polygon uses it.
                    foreach (TextureRegistry textItem in thisW.TextureRegistry)
                    {
                        TextureObj to1 = new TextureObj();
                        to1.textureId = textItem.TextureId;
                        to1.sourceImage = textItem.ImageSource;
                        masterJSON.textures.Add(to1);
                    }

                    DataContractJsonSerializer json1 = new DataContractJsonSerializer(typeof(MainJSON));
                    MemoryStream mW = new MemoryStream();
                    json1.WriteObject(mW, masterJSON);
                    // The serialized bytes are decoded as UTF-8 and written unchanged. Unlike the
                    // Three.js export, no key renaming takes place.
                    String jsonString = Encoding.UTF8.GetString(mW.ToArray(), 0, (int)mW.Length);
                    s.Write(jsonString);
                    s.Close();

                    MessageBoxResult isWritten_msgbox = MessageBox.Show("Your JSON export file has been created.", "Export Operation", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }
    }
}
