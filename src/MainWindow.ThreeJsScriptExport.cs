/*
 * Exports the current drawing as a standalone JavaScript file that rebuilds it with Three.js.
 * After the user picks a target file, the handler refreshes the stored coordinates of every line,
 * polygon and light record against the current axis position and height. It then turns each kind
 * of object into a flat JavaScript array literal with a fixed number of entries per object. It
 * appends script loops that walk those arrays with matching strides and add every rebuilt object
 * to one Object3D named mainObj. The whole script is built as one string and written in a single
 * call at the end.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using Vector_Functions_3D;
using System.Diagnostics;
using System.Globalization;

namespace _3dVectorDrawer
{
	/// <summary>
	/// Interaction logic for MainWindow
	/// </summary>
	public partial class MainWindow : Window
	{
		#region COMMAND_EVENTS
		/// <summary>
		/// THREEJSJScript <para/>
		/// </summary>
		private void THREEJSJscriptBtn_Click(object sender, RoutedEventArgs e)
		{
			// With no drawing state there are no texture, line, polygon or light registries to
			// read, so the export stops before any dialog or file is opened.
			if (thisW == null)
			{
				//no info available to export at this point
				MessageBoxResult msgResult = System.Windows.MessageBox.Show("Start a new drawing before attempting to export.", "Unable to Export to Three.js JS", MessageBoxButton.OK, MessageBoxImage.Information);
				return;
			}

			// Configure save file dialog box
			Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
			dlg.FileName = "myDraw"; // Default file name
			dlg.DefaultExt = ".js"; // Default file extension
			dlg.Filter = "JS (*.js)|*.js"; // Filter files by extension

			// Show save file dialog box
			Nullable<bool> result = dlg.ShowDialog();

			// Process save file dialog box results 
			if (result == true)
			{
				// Save document 
				string filename = dlg.FileName;

				//create file output
				System.IO.StreamWriter outStream = new System.IO.StreamWriter(filename);

				// outputText collects the entire generated script; nothing reaches the file until
				// it is complete.
				string outputText = "";
				outputText = "//Vector 3D Drawer - Auto Generated\r\n";
				outputText += "//File requires previous includes to Three.js, and if using Canvas\r\n";
				outputText += "//per describer below\r\n";
				outputText += "//<script src=\"../build/three.js\"></script>\r\n";
				outputText += "//<script src=\"js/renderers/Projector.js\"></script>\r\n";
				outputText += "//<script src=\"js/renderers/CanvasRenderer.js\"></script>\r\n";
				outputText += "\r\n";
				outputText += "//Note: All Objects Exported are available on Object3D named(mainObj)\r\n";

				//Append textures info
				string textureText = "[\r\n";
				// Each texture adds exactly four entries: the type name, its numeric id, an
				// identifier string and the image source. The generated polygon loop reads
				// textures with a stride of 4 and compares the id at position t+1.
				foreach (TextureRegistry thisTexture in this.thisW.TextureRegistry)
				{
					textureText += "\"Texture\",\r\n";
					textureText += thisTexture.TextureId.ToString() + ",\r\n";
					// The identifier is four RandomString results joined by hyphens, requested
					// with lengths 5, 4, 4 and 8.
					textureText += "\"" + RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8) + "\",\r\n";
					// The image source is written as a quoted string, which the generated script
					// later assigns to Image.src.
					textureText += "\"" + thisTexture.ImageSource + "\",\r\n";
				}
				// Drops the comma after the last entry so the literal closes cleanly. With no
				// textures the text is just "[\r\n", whose last three characters are not ",\r\n",
				// so it stays as-is and becomes an empty array "[\r\n];".
				if (textureText.Substring(textureText.Length - 3) == ",\r\n")
				{
					textureText = textureText.Substring(0, textureText.Length - 3) + "\r\n";
				}
				textureText += "];\r\n";

				outputText += "\r\n";
				// The textures array is declared before any mesh code because the polygon loop
				// looks textures up by id.
				outputText += "var textures = " + textureText;
				outputText += "\r\n";
				outputText += "var mainObj = new THREE.Object3D();";
				outputText += "\r\n";
				outputText += "\r\n";

				//BASIC LINE

				//Append line materials info
				string lMatertialText = "[\r\n";
				//Append line geometries info
				string lGeometryText = "[\r\n";

				//recompute line values
				foreach (LineRegistry lRecord in this.thisW.LinesRegistry)
				{
					//recompute values
					lRecord.recomputeValues(this.thisW.Axis_master.position, this.thisW.height_curr);
				}

				// This second pass runs only after every line record has been recomputed. Each
				// line adds three entries to lineMats and three to lineGeos, so both arrays stay
				// the same length and one index can walk both.
				foreach (LineRegistry lRecord in this.thisW.LinesRegistry)
				{
					//Line Material
					THREEJSMaterial thisLMaterial = new THREEJSMaterial();
					lMatertialText += "\"LineBasicMaterial\",\r\n";
					lMatertialText += "\"" + RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8) + "\",\r\n";
					// The colour is written as a bare decimal integer from getHex; the generated
					// script turns it back with parseInt into a THREE.Color.
					lMatertialText += lRecord.LineObj.material.color.getHex().ToString() + ",\r\n";

					//Line Geometry
					lGeometryText += "\"Geometry\",\r\n";
					lGeometryText += "\"" + RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8) + "\",\r\n";
					// All six coordinates go into one quoted, comma-separated string. The script
					// splits it on commas: values 0-2 become the start vertex and values 3-5 the
					// end vertex.
					lGeometryText += "\"" + InvariantList(lRecord.PosX1, lRecord.PosY1, lRecord.PosZ1, lRecord.PosX2, lRecord.PosY2, lRecord.PosZ2)
						+ "\",\r\n";
				}
				// This is the same trailing-comma trim used for textures, applied to each array on
				// its own.
				if (lMatertialText.Substring(lMatertialText.Length - 3) == ",\r\n")
				{
					lMatertialText = lMatertialText.Substring(0, lMatertialText.Length - 3) + "\r\n";
				}

				if (lGeometryText.Substring(lGeometryText.Length - 3) == ",\r\n")
				{
					lGeometryText = lGeometryText.Substring(0, lGeometryText.Length - 3) + "\r\n";
				}

				lMatertialText += "];\r\n";
				lGeometryText += "];\r\n";

				outputText += "var lineMats = " + lMatertialText;
				outputText += "\r\n";
				outputText += "var lineGeos = " + lGeometryText;
				outputText += "\r\n";

				//Compile all lines
				outputText += "var lines = new Array();\r\n";
				outputText += "\r\n";
				// A stride of 3 matches the three entries per line. Because lineMats was filled in
				// step with lineGeos, lineMats[i] holds the material for lineGeos[i].
				outputText += "for (var i = 0; i < lineGeos.length; i += 3)\r\n";
				outputText += "{\r\n";
				outputText += "  var thisGeo = lineGeos[i];\r\n";
				outputText += "  var thisGUUID = lineGeos[i + 1];\r\n";
				outputText += "  var theseVertices = lineGeos[i + 2].split(\",\");\r\n";
				outputText += "  var thisMat = lineMats[i];\r\n";
				outputText += "  var thisMUUID = lineMats[i + 1];\r\n";
				outputText += "  var thisCol = lineMats[i + 2];\r\n";
				outputText += "  //geometry\r\n";
				// new THREE[thisGeo] builds the class named by the string in the array, so the
				// first entry of each group selects the Three.js type.
				outputText += "  var newGeo = new THREE[thisGeo];\r\n";
				outputText += "  newGeo.uuid = thisGUUID;\r\n";
				outputText += "  newGeo.vertices.push(\r\n";
				outputText += "    new THREE.Vector3(parseFloat(theseVertices[0]), parseFloat(theseVertices[1]), parseFloat(theseVertices[2])),\r\n";
				outputText += "    new THREE.Vector3(parseFloat(theseVertices[3]), parseFloat(theseVertices[4]), parseFloat(theseVertices[5]))\r\n";
				outputText += "    );\r\n";
				outputText += "  //material\r\n";
				outputText += "  var newMat = new THREE[thisMat];\r\n";
				outputText += "  newMat.uuid = thisMUUID;\r\n";
				outputText += "  newMat.color = new THREE.Color(parseInt(thisCol));\r\n";
				outputText += "  lines.push(new THREE.Line(newGeo, newMat));\r\n";
				outputText += "}\r\n";
				outputText += "\r\n";
				outputText += "for (var l = 0; l < lines.length; l++)\r\n";
				outputText += "{\r\n";
				outputText += "  mainObj.add(lines[l]);\r\n";
				outputText += "}\r\n";
				outputText += "\r\n";

				//POLYGONS

				//Append polygon materials info
				string pMatertialText = "[\r\n";
				//Append polygon geometries info
				string pGeometryText = "[\r\n";

				//recompute polygon values
				foreach (PolygonRegistry pRecord in this.thisW.PolygonsRegistry)
				{
					//recompute values
					pRecord.recomputeValues(this.thisW.Axis_master.position, this.thisW.height_curr);
				}

				// For each polygon a flat face list is built. Every face adds a type code, then
				// its vertex indices, then its uv indices. The codes are 8 for a textured
				// triangle, 9 for a textured quad, 0 for a plain triangle and 1 for a plain quad.
				// The generated loop skips the code and reads three or four vertex and uv indices,
				// depending on the polygon's side count.
				foreach (PolygonRegistry pRecord in this.thisW.PolygonsRegistry)
				{
					//Polygon Face
					List<int> thisFaces = new List<int>();

					// obj counts the faces already handled for this polygon, so the first face
					// (obj == 0) can get its own uv order.
					int obj = 0;
					// Only a face whose exact type is Face3 takes the triangle path; any other
					// face is cast to Face4.
					foreach (Vector_Functions_3D.Face thisFace in pRecord.MeshObj.geometry.faces)
					{
						//check faces per record
						if (thisFace.GetType() == typeof(Face3))
						{
							if (pRecord.MeshObj.material.map != null)
							{
								thisFaces.Add(8);
								thisFaces.Add(((Face3)thisFace).a);
								thisFaces.Add(((Face3)thisFace).b);
								thisFaces.Add(((Face3)thisFace).c);

								//test uv positions
								if (obj == 0)
								{
									//first polygon

									//logic to fix offset issue 1
									if (pRecord.MeshObj.geometry.faces.Length > 1)
									{
										// In a textured polygon with several faces, the first
										// triangle's uv indices are rotated to 2,0,1 and later
										// triangles use 0,1,2. For example, two triangles produce
										// 8,a,b,c,2,0,1 followed by 8,a,b,c,0,1,2.
										thisFaces.Add(2);
										thisFaces.Add(0);
										thisFaces.Add(1);
									}
									else
									{
										//logic to fix offset issue 2
										if (((Face3)thisFace).a.ToString() + "," + ((Face3)thisFace).b.ToString() + "," + ((Face3)thisFace).c.ToString() == "2,1,0")
										{
											// For a single textured triangle, the uv order depends
											// on the vertex order, compared as text. "2,1,0" gets
											// 0,1,2 and "0,1,2" gets 2,0,1. Any other order adds
											// no uv indices, leaving only four entries for that
											// face.
											thisFaces.Add(0);
											thisFaces.Add(1);
											thisFaces.Add(2);
										}
										else if (((Face3)thisFace).a.ToString() + "," + ((Face3)thisFace).b.ToString() + "," + ((Face3)thisFace).c.ToString() == "0,1,2")
										{
											thisFaces.Add(2);
											thisFaces.Add(0);
											thisFaces.Add(1);
										}
									}
								}
								else
								{
									//logic to fix offset issue 1 continued
									if (pRecord.MeshObj.geometry.faces.Length > 1)
									{
										// Faces after the first in a multi-face textured polygon
										// keep the plain 0,1,2 uv order.
										thisFaces.Add(0);
										thisFaces.Add(1);
										thisFaces.Add(2);
									}
								}
							}
							else
							{
								// An untextured triangle always gets code 0 and the plain 0,1,2 uv
								// order.
								thisFaces.Add(0);
								thisFaces.Add(((Face3)thisFace).a);
								thisFaces.Add(((Face3)thisFace).b);
								thisFaces.Add(((Face3)thisFace).c);
								thisFaces.Add(0);
								thisFaces.Add(1);
								thisFaces.Add(2);
							}
						}
						else
						{
							if (pRecord.MeshObj.material.map != null)
							{
								// A textured quad writes code 9 and four vertex indices, followed
								// by four uv indices chosen below.
								thisFaces.Add(9);
								thisFaces.Add(((Face4)thisFace).a);
								thisFaces.Add(((Face4)thisFace).b);
								thisFaces.Add(((Face4)thisFace).c);
								thisFaces.Add(((Face4)thisFace).d);

								//test uv positions

								if (obj == 0)
								{
									//first polygon

									//logic to fix offset issue 1
									if (pRecord.MeshObj.geometry.faces.Length > 1)
									{
										// The first quad of a multi-face textured polygon has its
										// uv indices rotated by two places, to 2,3,0,1.
										thisFaces.Add(2);
										thisFaces.Add(3);
										thisFaces.Add(0);
										thisFaces.Add(1);
									}
									else
									{
										//logic to fix offset issue 2
										if (((Face4)thisFace).a.ToString() + "," + ((Face4)thisFace).b.ToString() + "," + ((Face4)thisFace).c.ToString() + "," + ((Face4)thisFace).d.ToString() == "3,2,1,0")
										{
											// For a single textured quad, "3,2,1,0" gets 0,1,2,3
											// and "0,1,2,3" gets 2,3,0,1. Any other vertex order
											// adds no uv indices.
											thisFaces.Add(0);
											thisFaces.Add(1);
											thisFaces.Add(2);
											thisFaces.Add(3);
										}
										else if (((Face4)thisFace).a.ToString() + "," + ((Face4)thisFace).b.ToString() + "," + ((Face4)thisFace).c.ToString() + "," + ((Face4)thisFace).d.ToString() == "0,1,2,3")
										{
											thisFaces.Add(2);
											thisFaces.Add(3);
											thisFaces.Add(0);
											thisFaces.Add(1);
										}
									}
								}
								else
								{
									//logic to fix offset issue 1 continued
									if (pRecord.MeshObj.geometry.faces.Length > 1)
									{
										thisFaces.Add(0);
										thisFaces.Add(1);
										thisFaces.Add(2);
										thisFaces.Add(3);
									}
								}
							}
							else
							{
								// An untextured quad always gets code 1 and the plain 0,1,2,3 uv
								// order, nine entries in total.
								thisFaces.Add(1);
								thisFaces.Add(((Face4)thisFace).a);
								thisFaces.Add(((Face4)thisFace).b);
								thisFaces.Add(((Face4)thisFace).c);
								thisFaces.Add(((Face4)thisFace).d);
								thisFaces.Add(0);
								thisFaces.Add(1);
								thisFaces.Add(2);
								thisFaces.Add(3);
							}
						}
						// The counter advances after every face, so only the first face is treated
						// as the first polygon above.
						obj++;
					}

					//Polygon UVs
					List<string> thisUVs = new List<string>();
					// A textured polygon takes a single uv list from its map's UVApply, flattened
					// into u,v pairs in one bracketed string. An untextured polygon gets one
					// bracketed string per face instead.
					if (pRecord.MeshObj.material.map != null)
					{
						List<double> tempUVArr = new List<double>();
						foreach (UV thisUV in pRecord.MeshObj.material.map.UVApply)
						{
							tempUVArr.Add(thisUV.u);
							tempUVArr.Add(thisUV.v);
						}
						thisUVs.Add("[" + String.Join(",", tempUVArr.ConvertAll(uv => uv.ToString(CultureInfo.InvariantCulture))) + "]");
					}
					else
					{
						// faceVertexUvs is read as layer 0 of a three-level array; each inner
						// array holds the UV objects for one face.
						foreach (object[] thisArrUV1 in ((object[][][])pRecord.MeshObj.geometry.faceVertexUvs)[0])
						{
							List<double> tempUVArr = new List<double>();
							foreach (object thisUV in thisArrUV1)
							{
								tempUVArr.Add(((UV)thisUV).u);
								tempUVArr.Add(((UV)thisUV).v);
							}
							thisUVs.Add("[" + String.Join(",", tempUVArr.ConvertAll(uv => uv.ToString(CultureInfo.InvariantCulture))) + "]");
						}
					}

					//Polygon Material
					pMatertialText += "\"MeshBasicMaterial\",\r\n";
					// Each polygon material adds six entries: type, identifier, colour, opacity,
					// texture id and a trailing 0. The script reads only the first five; the sixth
					// keeps the stride at 6, matching the six geometry entries.
					pMatertialText += "\"" + RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8) + "\",\r\n";

					pMatertialText += pRecord.MeshObj.material.color.getHex().ToString() + ",\r\n";
					// Opacity uses the invariant culture so the decimal separator is a point,
					// which parseFloat expects.
					pMatertialText += pRecord.MeshObj.material.opacity.ToString(CultureInfo.InvariantCulture) + ",\r\n";

					// A texture id of 0 marks "no texture"; the generated script searches the
					// textures array only when the id is above 0.
					pMatertialText += (pRecord.MeshObj.material.map != null ? pRecord.MeshObj.material.map.TextureId.ToString() : "0") + ",0,\r\n";

					//Polygon Geometry
					pGeometryText += "\"Geometry\",\r\n";
					pGeometryText += "\"" + RandomString(5) + "-" + RandomString(4) + "-" + RandomString(4) + "-" + RandomString(8) + "\",\r\n";

					// A three-sided polygon writes nine coordinates; any other SideSelected value
					// writes twelve, for four vertices.
					pGeometryText += "\"" + (pRecord.SideSelected != 3 ? InvariantList(pRecord.PosX1, pRecord.PosY1, pRecord.PosZ1, pRecord.PosX2, pRecord.PosY2, pRecord.PosZ2, pRecord.PosX3, pRecord.PosY3, pRecord.PosZ3, pRecord.PosX4, pRecord.PosY4, pRecord.PosZ4) : InvariantList(pRecord.PosX1, pRecord.PosY1, pRecord.PosZ1, pRecord.PosX2, pRecord.PosY2, pRecord.PosZ2, pRecord.PosX3, pRecord.PosY3, pRecord.PosZ3))
						+ "\",\r\n";

					// The side count is written as the quoted text "3" or "4", because the script
					// compares theseSides against those strings.
					pGeometryText += "\"" + (pRecord.SideSelected == 3 ? 3.ToString() : 4.ToString())
						+ "\",\r\n";

					// The flattened face list is written as one comma-separated string; the script
					// splits it and walks it with a moving offset.
					pGeometryText += "\"" + String.Join(",", thisFaces.ToArray())
						+ "\",\r\n";

					// Per-face uv strings are joined with commas, giving for example
					// "[0,0,1,0,1,1],[0,0,1,1,0,1]".
					pGeometryText += "\"" + String.Join(",", thisUVs.ToArray())
						+ "\",\r\n";
				}
				// The polygon arrays are trimmed the same way as the texture and line arrays.
				if (pMatertialText.Substring(pMatertialText.Length - 3) == ",\r\n")
				{
					pMatertialText = pMatertialText.Substring(0, pMatertialText.Length - 3) + "\r\n";
				}

				if (pGeometryText.Substring(pGeometryText.Length - 3) == ",\r\n")
				{
					pGeometryText = pGeometryText.Substring(0, pGeometryText.Length - 3) + "\r\n";
				}

				pMatertialText += "];\r\n";
				pGeometryText += "];\r\n";

				outputText += "var polyMats = " + pMatertialText;
				outputText += "\r\n";
				outputText += "var polyGeos = " + pGeometryText;
				outputText += "\r\n";

				//Compile all polygons
				outputText += "var meshes = new Array();\r\n";
				outputText += "\r\n";
				// A stride of 6 covers the six geometry entries per polygon and also indexes the
				// matching six material entries.
				outputText += "for (var q = 0; q < polyGeos.length; q += 6) {\r\n";
				outputText += "  var thisGeo = polyGeos[q];\r\n";
				outputText += "  var thisGUUID = polyGeos[q + 1];\r\n";
				outputText += "  var theseVertices = polyGeos[q + 2].split(\",\");\r\n";
				outputText += "  var theseSides = polyGeos[q + 3];\r\n";
				outputText += "  var theseFaces = polyGeos[q + 4].split(\",\");\r\n";
				outputText += "  var theseUvs = polyGeos[q + 5];\r\n";
				outputText += "  var thisMat = polyMats[q];\r\n";
				outputText += "  var thisMUUID = polyMats[q + 1];\r\n";
				outputText += "  var thisCol = polyMats[q + 2];\r\n";
				outputText += "  var thisOpacity = polyMats[q + 3];\r\n";
				outputText += "  var thisTextureId = polyMats[q + 4];\r\n";
				outputText += "  var polTexture = null;\r\n";
				outputText += "  \r\n";
				// The texture search runs only for a positive id and stops at the first texture
				// whose stored id matches.
				outputText += "  if (thisTextureId > 0) {\r\n";
				outputText += "  \r\n";
				outputText += "    for (var t = 0; t < textures.length; t += 4) {\r\n";
				outputText += "      var thisTexture = textures[t];\r\n";
				outputText += "      var currTextureId = textures[t + 1];\r\n";
				outputText += "      var thisSource = textures[t + 3];\r\n";
				outputText += "  \r\n";
				outputText += "      if (currTextureId == thisTextureId) {\r\n";
				outputText += "        //texture\r\n";
				outputText += "        var textureImage = new Image();\r\n";
				outputText += "        polTexture = new THREE[thisTexture];\r\n";
				outputText += "        polTexture.image = textureImage;\r\n";
				outputText += "        polTexture.needsUpdate = true;\r\n";
				outputText += "        polTexture.image.src = thisSource;\r\n";
				outputText += "        polTexture.wrapS = THREE.RepeatWrapping;\r\n";
				outputText += "        polTexture.wrapT = THREE.RepeatWrapping;\r\n";
				outputText += "        polTexture.repeat.set(1, 1);\r\n";
				outputText += "        break;\r\n";
				outputText += "      }\r\n";
				outputText += "    }\r\n";
				outputText += "  }\r\n";
				outputText += "\r\n";
				outputText += "\r\n";
				outputText += "  var uvs = null;\r\n";
				outputText += "\r\n";
				// When "]," is present, the text is split into two layers: the first bracketed
				// group, and everything after the first ",[". For example, "[0,0,1,0],[1,1,0,1]"
				// gives ["0","0","1","0"] and ["1","1","0","1"]. Otherwise the whole text is one
				// layer.
				outputText += "  if (theseUvs.indexOf(\"],\") > -1) {\r\n";
				outputText += "    var strArr1 = theseUvs.substring(1, theseUvs.indexOf(\"],\")).split(\",\");\r\n";
				outputText += "    var strArr2 = theseUvs.substring(theseUvs.indexOf(\",[\") + 2, theseUvs.length - 1).split(\",\");\r\n";
				outputText += "    uvs = [strArr1, strArr2];\r\n";
				outputText += "  } else {\r\n";
				outputText += "    var strArr1 = theseUvs.substring(1, theseUvs.length - 1).split(\",\");\r\n";
				outputText += "    uvs = [strArr1];\r\n";
				outputText += "  }\r\n";
				outputText += "\r\n";
				outputText += "  //geometry\r\n";
				outputText += "  var newGeo = new THREE[thisGeo];\r\n";
				outputText += "  newGeo.uuid = thisGUUID;\r\n";
				// With nUvLayers fixed at 1, only uvs[0] is read by the face loops below.
				outputText += "  var nUvLayers = 1;\r\n";
				outputText += "  if (theseSides == \"3\") {\r\n";
				outputText += "    newGeo.vertices.push(\r\n";
				outputText += "      new THREE.Vector3(parseFloat(theseVertices[0]), parseFloat(theseVertices[1]), parseFloat(theseVertices[2])),\r\n";
				outputText += "      new THREE.Vector3(parseFloat(theseVertices[3]), parseFloat(theseVertices[4]), parseFloat(theseVertices[5])),\r\n";
				outputText += "      new THREE.Vector3(parseFloat(theseVertices[6]), parseFloat(theseVertices[7]), parseFloat(theseVertices[8]))\r\n";
				outputText += "      );\r\n";
				outputText += "  } else {\r\n";
				outputText += "    newGeo.vertices.push(\r\n";
				outputText += "      new THREE.Vector3(parseFloat(theseVertices[0]), parseFloat(theseVertices[1]), parseFloat(theseVertices[2])),\r\n";
				outputText += "      new THREE.Vector3(parseFloat(theseVertices[3]), parseFloat(theseVertices[4]), parseFloat(theseVertices[5])),\r\n";
				outputText += "      new THREE.Vector3(parseFloat(theseVertices[6]), parseFloat(theseVertices[7]), parseFloat(theseVertices[8])),\r\n";
				outputText += "      new THREE.Vector3(parseFloat(theseVertices[9]), parseFloat(theseVertices[10]), parseFloat(theseVertices[11]))\r\n";
				outputText += "      );\r\n";
				outputText += "  }\r\n";
				outputText += "  offset = 0;\r\n";
				outputText += "  zLength = theseFaces.length;\r\n";
				// Each pass first steps over the type code.
				outputText += "  while (offset < zLength) {\r\n";
				outputText += "    offset ++;\r\n";
				outputText += "    if (theseSides == \"4\") {\r\n";
				// A quad's vertex indices are split into triangles (a,b,d) and (b,c,d). offset +=
				// 4 then moves onto its four uv indices.
				outputText += "      faceA = new THREE.Face3();\r\n";
				outputText += "      faceA.a = parseInt(theseFaces[offset]);\r\n";
				outputText += "      faceA.b = parseInt(theseFaces[offset + 1]);\r\n";
				outputText += "      faceA.c = parseInt(theseFaces[offset + 3]);\r\n";
				outputText += "      faceB = new THREE.Face3();\r\n";
				outputText += "      faceB.a = parseInt(theseFaces[offset + 1]);\r\n";
				outputText += "      faceB.b = parseInt(theseFaces[offset + 2]);\r\n";
				outputText += "      faceB.c = parseInt(theseFaces[offset + 3]);\r\n";
				outputText += "      offset += 4;\r\n";
				outputText += "      var fi = newGeo.faces.length;\r\n";
				outputText += "      for (i = 0; i < nUvLayers; i++) {\r\n";
				outputText += "        uvLayer = uvs[i];\r\n";
				outputText += "        newGeo.faceVertexUvs[i][fi] = [];\r\n";
				outputText += "        newGeo.faceVertexUvs[i][fi + 1] = [];\r\n";
				outputText += "        for (j = 0; j < 4; j++) {\r\n";
				outputText += "          uvIndex = parseInt(theseFaces[offset++]);\r\n";
				// uvIndex picks a pair in the flattened layer. Index 2, for example, reads
				// positions 4 and 5 as u and v.
				outputText += "          u = uvLayer[uvIndex * 2];\r\n";
				outputText += "          v = uvLayer[uvIndex * 2 + 1];\r\n";
				outputText += "          uv = new THREE.Vector2(parseFloat(u), parseFloat(v));\r\n";
				// uvs 0, 1 and 3 go to the first triangle and uvs 1, 2 and 3 to the second,
				// mirroring the vertex split.
				outputText += "          if (j !== 2) newGeo.faceVertexUvs[i][fi].push(uv);\r\n";
				outputText += "          if (j !== 0) newGeo.faceVertexUvs[i][fi + 1].push(uv);\r\n";
				outputText += "        }\r\n";
				outputText += "      }\r\n";
				outputText += "      newGeo.faces.push(faceA);\r\n";
				outputText += "      newGeo.faces.push(faceB);\r\n";
				outputText += "    } else {\r\n";
				outputText += "      face = new THREE.Face3();\r\n";
				// A triangle reads three vertex indices in a row, then three uv indices.
				outputText += "      face.a = parseInt(theseFaces[offset++]);\r\n";
				outputText += "      face.b = parseInt(theseFaces[offset++]);\r\n";
				outputText += "      face.c = parseInt(theseFaces[offset++]);\r\n";
				outputText += "      fi = newGeo.faces.length;\r\n";
				outputText += "      for (i = 0; i < nUvLayers; i++) {\r\n";
				outputText += "        uvLayer = uvs[i];\r\n";
				outputText += "        newGeo.faceVertexUvs[i][fi] = [];\r\n";
				outputText += "        for (j = 0; j < 3; j++) {\r\n";
				outputText += "          uvIndex = parseInt(theseFaces[offset++]);\r\n";
				outputText += "          u = uvLayer[uvIndex * 2];\r\n";
				outputText += "          v = uvLayer[uvIndex * 2 + 1];\r\n";
				outputText += "          uv = new THREE.Vector2(parseFloat(u), parseFloat(v));\r\n";
				outputText += "          newGeo.faceVertexUvs[i][fi].push(uv);\r\n";
				outputText += "        }\r\n";
				outputText += "      }\r\n";
				outputText += "      newGeo.faces.push(face);\r\n";
				outputText += "    }\r\n";
				outputText += "  }\r\n";
				outputText += "  \r\n";
				outputText += "  //material\r\n";
				outputText += "  var newMat = new THREE[thisMat];\r\n";
				outputText += "  newMat.uuid = thisMUUID;\r\n";
				outputText += "  \r\n";
				// A textured material uses the map and does not set a colour; an untextured one
				// gets the stored colour.
				outputText += "  if (polTexture != null)\r\n";
				outputText += "  {\r\n";
				outputText += "    newMat.map = polTexture;\r\n";
				outputText += "  }\r\n";
				outputText += "  else\r\n";
				outputText += "  {\r\n";
				outputText += "    newMat.color = new THREE.Color(parseInt(thisCol));\r\n";
				outputText += "  }\r\n";
				outputText += "  newMat.opacity = parseFloat(thisOpacity)\r\n";
				outputText += "  meshes.push(new THREE.Mesh(newGeo, newMat));\r\n";
				outputText += "}\r\n";
				outputText += "\r\n";
				outputText += "for (var l = 0; l < meshes.length; l++) {\r\n";
				outputText += "  mainObj.add(meshes[l]);\r\n";
				outputText += "}\r\n";
				outputText += "\r\n";

				// POINT LIGHTS

				//recompute lights record values
				foreach (LightRegistry lRecord in this.thisW.LightsRegistry)
				{
					//recompute values
					lRecord.recomputeValues(this.thisW.Axis_master.position, this.thisW.height_curr);
				}

				//Append point light info
				string pLightText = "[\r\n";

				// Each light adds three entries: the type name, its position as one
				// comma-separated string, and its colour as a quoted string.
				foreach (LightRegistry lRecord in this.thisW.LightsRegistry)
				{
					THREEJSObject thisLight = new THREEJSObject();
					pLightText += "\"PointLight\",\r\n";
					pLightText += "\"" + InvariantList(lRecord.PosX1, lRecord.PosY1, lRecord.PosZ1)
						+ "\",\r\n";
					// Unlike the line and polygon colours, this value is quoted; parseInt in the
					// script reads it either way.
					pLightText += "\"" + lRecord.MeshObj.material.color.getHex().ToString() + "\",\r\n";
				}

				if (pLightText.Substring(pLightText.Length - 3) == ",\r\n")
				{
					pLightText = pLightText.Substring(0, pLightText.Length - 3) + "\r\n";
				}

				pLightText += "];\r\n";

				outputText += "var pointLights = " + pLightText;
				outputText += "\r\n";

				//Compile all point lights
				
				outputText += "var lightObjs = new Array();\r\n";
				outputText += "\r\n";
				// Each group of three entries becomes a PointLight with intensity 1. The type
				// entry is read but not used to choose the class.
				outputText += "for (var p = 0; p < pointLights.length; p += 3) {\r\n";
				outputText += "  var thisType = pointLights[p];\r\n";
				outputText += "  var positionArr = pointLights[p + 1].split(\",\");\r\n";
				outputText += "  var pColor = pointLights[p + 2];\r\n";
				outputText += "  var thisPLight =  new THREE.PointLight(parseInt(pColor),1);\r\n";
				outputText += "  thisPLight.position.set(parseFloat(positionArr[0]), parseFloat(positionArr[1]), parseFloat(positionArr[2]));\r\n";
				outputText += "  lightObjs.push(thisPLight);\r\n";
				outputText += "}\r\n";
				outputText += "\r\n";
				outputText += "for (var h = 0; h < lightObjs.length; h++) {\r\n";
				outputText += "  mainObj.add(lightObjs[h]);\r\n";
				outputText += "}\r\n";
				outputText += "\r\n";

				//write file
				outStream.Write(outputText);
				// Closing the writer flushes the text to disk before the confirmation is shown.
				outStream.Close();

				// The confirmation is shown only after the file has been written and closed.
				MessageBoxResult resultJS = System.Windows.MessageBox.Show("Your Three.js Javascript export file has been created.", "Export Operation", MessageBoxButton.OK, MessageBoxImage.Information);
			}
		}
		#endregion
	}
}
