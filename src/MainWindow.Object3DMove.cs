/*
 * Moves every line, polygon and text that belongs to the selected 3D object by the offsets typed
 * into three boxes, and updates both the stored drawing coordinates and the scene objects that
 * display them. The click handler first checks that a drawing exists, that all three offsets parse
 * and that a real object is selected. It then runs up to three passes in a fixed order: Z, then X,
 * then Y. Each pass looks up the object's record, walks the line, polygon and text registries of
 * thisW, and changes only records whose group id is in the object's group list. Because each pass
 * starts from the stored values the previous pass wrote, the three moves add up.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Vector_Functions_3D;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Threading;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        //Object3DMoveBtns

        private void Object3DCommitMoveBtn_Click(object sender, RoutedEventArgs e)
        {

            // Every registry, the axis origin and the current height used below come from thisW,
            // so nothing can be moved until a drawing exists; without one the handler shows a
            // notice and returns with nothing changed.
            if (thisW == null)
            {
                System.Windows.MessageBox.Show("Start a new drawing before using Object 3D Move Tool", "Can't use Object 3D Move Tool", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Each axis offset is parsed again just before its own pass, but all three are
            // checked here first, so a bad X or Y value leaves no Z move behind.
            double movezBy = 0;

            // TryParse follows the current culture's number format. Text that does not parse in
            // any of the three boxes, including an empty box, ends the whole handler here before
            // any object is touched.
            bool okz = double.TryParse(txtMoveZBy.Text, out movezBy);
            // The discarded out values only prove that the X and Y boxes parse; their numbers are
            // read again just before their own passes.
            if (!okz || !double.TryParse(txtMoveXBy.Text, out _) || !double.TryParse(txtMoveYBy.Text, out _)) { return; }

            // The object id comes from the Tag of the ComboBoxItem chosen in Obj3DSel, so the
            // combo box items must carry the object ids as tags.
            ComboBoxItem thisSelObject3D = (ComboBoxItem)Obj3DSel.SelectedItem;
            // Convert.ToInt16 turns the tag into a 16-bit integer, which then widens to int for
            // the comparisons below; a tag outside the Int16 range makes Convert throw
            // OverflowException instead of producing an id.
            int thisObjectId = System.Convert.ToInt16(thisSelObject3D.Tag);

            // An id of -1 is treated as no valid object chosen; the handler explains this and
            // stops, still before any record has been changed.
            if (thisObjectId == -1)
            {
                System.Windows.MessageBox.Show("Select a valid object 3D Id before attempting to use the move function", "Can't use Object 3D Move Tool", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }



            // An offset of exactly 0 skips the whole Z pass, so no record, label or dirty flag is
            // touched for Z.
            if (movezBy != 0)
            {

                // The object's record supplies GroupsIds; a line, polygon or text is moved only
                // when its own GroupId is in that list. The same lookup by id is repeated at the
                // start of each pass.
                Object3DRegistry thisObj3DReg = thisW.ObjectsRegistry.Find(x => x.Object3DId == thisObjectId);

                // A null registry means there is nothing of that kind to move, and the loop is
                // skipped. The polygon and text registries are checked the same way below.
                if (thisW.LinesRegistry != null)
                {


                    foreach (LineRegistry item in thisW.LinesRegistry)
                    {

                        LineRegistry thisRecord = item;

                        if (thisObj3DReg.GroupsIds.Contains(thisRecord.GroupId))
                        {


                            double posX1, posY1, posZ1, obx, oby, obz;
                            double newPosX1, newPosY1, newPosZ1;
                            double newVert1X;
                            double newVert1Y;
                            double newVert1Z;

                            // Only Z receives the offset here. X and Y are read back unchanged so
                            // that the mesh can be rebuilt from a complete point. Example: PosZ1 =
                            // 1 and movezBy = 2 give posZ1 = 3.
                            posX1 = System.Convert.ToDouble(thisRecord.PosX1);
                            posY1 = System.Convert.ToDouble(thisRecord.PosY1);
                            posZ1 = System.Convert.ToDouble((thisRecord.PosZ1 + movezBy));

                            obx = posX1;
                            oby = posY1;
                            obz = posZ1;
                            // Stored coordinates become scene coordinates: scene x is the axis
                            // origin x minus the stored x, scene y is the stored y minus
                            // height_curr, and newPosZ1 is the stored z minus the origin z, which
                            // is negated when it is written. Example: origin x = 10, origin z = 5,
                            // height_curr = 2 and the point (3, 4, 3) give the scene point (7, 2,
                            // 2).
                            newPosX1 = (thisW.Axis_master.position.x - obx);
                            newPosY1 = oby - (thisW.height_curr);
                            newPosZ1 = obz - thisW.Axis_master.position.z;
                            // Each newVert1 value is how far the mesh position is about to move on
                            // that axis. Z is compared in its negated scene form, so it matches
                            // the value that will be written to position.z.
                            newVert1X = newPosX1 - thisRecord.LineObj.position.x;
                            newVert1Z = -newPosZ1 - thisRecord.LineObj.position.z;
                            newVert1Y = newPosY1 - thisRecord.LineObj.position.y;


                            // Vertex 1 is shifted back by the move before the position changes, so
                            // the scene point it marks would stay where it was. In this line block
                            // it is then overwritten from point 2 anyway.
                            thisRecord.LineObj.geometry.vertices[1].x -= (newVert1X);
                            thisRecord.LineObj.geometry.vertices[1].z -= (newVert1Z);
                            thisRecord.LineObj.geometry.vertices[1].y -= (newVert1Y);

                            // The mesh position becomes point 1 in scene coordinates, so point 1
                            // is the reference from which every other vertex offset below is
                            // measured.
                            thisRecord.LineObj.position.x = (newPosX1);
                            thisRecord.LineObj.position.y = (newPosY1);
                            thisRecord.LineObj.position.z = -(newPosZ1);

                            // The moved point is written back to the record; the X and Y passes
                            // and recomputeValues read these fields.
                            thisRecord.PosX1 = posX1;
                            thisRecord.PosY1 = posY1;
                            thisRecord.PosZ1 = posZ1;

                            // Height is position.y + height_curr, which works out to posY1 again.
                            // It is recomputed after each point, but only point 1 affects it
                            // because the position does not change after that.
                            thisRecord.Height = thisRecord.LineObj.position.y + thisW.height_curr;

                            double posX2, posY2, posZ2, obx2, oby2, obz2;
                            double newPosX2, newPosY2;
                            double newVert2X;
                            double newVert2Y;
                            double newVert2Z;

                            // Point 2 takes the same Z offset, so both ends move together and the
                            // line keeps its length and direction.
                            posX2 = System.Convert.ToDouble(thisRecord.PosX2);
                            posY2 = System.Convert.ToDouble(thisRecord.PosY2);
                            posZ2 = System.Convert.ToDouble((thisRecord.PosZ2 + movezBy));

                            obx2 = posX2;
                            oby2 = posY2;
                            obz2 = posZ2;
                            // Point 2 is converted like point 1, but only its scene x and y are
                            // kept as named positions; newVert2Z holds the stored z minus the
                            // origin z and is negated where it is used.
                            newPosX2 = (thisW.Axis_master.position.x - obx2);
                            newPosY2 = oby2 - thisW.height_curr;
                            newVert2Z = obz2 - thisW.Axis_master.position.z;


                            // Vertex 1 is stored as an offset from the mesh position, that is
                            // point 2 minus point 1 in scene space. Example: origin x = 10, PosX1
                            // = 3 and PosX2 = 6 give scene x 7 and 4, so vertices[1].x = 4 - 7 =
                            // -3.
                            thisRecord.LineObj.geometry.vertices[1].x = newPosX2 - thisRecord.LineObj.position.x;
                            thisRecord.LineObj.geometry.vertices[1].y = newPosY2 - thisRecord.LineObj.position.y;
                            thisRecord.LineObj.geometry.vertices[1].z = -newVert2Z - thisRecord.LineObj.position.z;

                            thisRecord.PosX2 = posX2;
                            thisRecord.PosY2 = posY2;
                            thisRecord.PosZ2 = posZ2;

                            // Same value as the first Height assignment, since the mesh position
                            // has not moved since point 1 was placed.
                            thisRecord.Height = thisRecord.LineObj.position.y + thisW.height_curr;

                            // The vcoordinate labels hold each stored point as x,y,z rounded to
                            // one decimal. ToString uses the current culture, so the decimal
                            // separator follows the system settings. Example: (3.14, 4, 2.96)
                            // becomes 3.1,4,3.
                            thisRecord.LineObj.geometry.vertices[0].vcoordinate = Math.Round(thisRecord.PosX1, 1).ToString() + "," + Math.Round(thisRecord.PosY1, 1).ToString() + "," + Math.Round(thisRecord.PosZ1, 1).ToString();
                            thisRecord.LineObj.geometry.vertices[1].vcoordinate = Math.Round(thisRecord.PosX2, 1).ToString() + "," + Math.Round(thisRecord.PosY2, 1).ToString() + "," + Math.Round(thisRecord.PosZ2, 1).ToString();

                            // recomputeValues runs only after the record's stored points, mesh
                            // position and vertex offsets have all been updated, and it receives
                            // the same axis position and height used above.
                            thisRecord.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            // Marks the lines as changed. It is set for each moved record and is
                            // not cleared anywhere in this handler.
                            IsDirtyL = true;

                        }
                    }
                }


                // Polygons repeat the line steps for three or four points. Point 1 still fixes the
                // mesh position, and points 2 to 4 go into vertices[1] to vertices[3] as offsets
                // from it.
                if (thisW.PolygonsRegistry != null)
                {


                    foreach (PolygonRegistry item in thisW.PolygonsRegistry)
                    {

                        PolygonRegistry thisRecord = item;

                        if (thisObj3DReg.GroupsIds.Contains(thisRecord.GroupId))
                        {


                            double posX1, posY1, posZ1, obx, oby, obz;
                            double newPosX1, newPosY1, newPosZ1;
                            double newVert1X;
                            double newVert1Y;
                            double newVert1Z;

                            posX1 = System.Convert.ToDouble(thisRecord.PosX1);
                            posY1 = System.Convert.ToDouble(thisRecord.PosY1);
                            posZ1 = System.Convert.ToDouble((thisRecord.PosZ1 + movezBy));

                            obx = posX1;
                            oby = posY1;
                            obz = posZ1;
                            newPosX1 = (thisW.Axis_master.position.x - obx);
                            newPosY1 = oby - (thisW.height_curr);
                            newPosZ1 = obz - thisW.Axis_master.position.z;
                            newVert1X = newPosX1 - thisRecord.MeshObj.position.x;
                            newVert1Z = -newPosZ1 - thisRecord.MeshObj.position.z;
                            newVert1Y = newPosY1 - thisRecord.MeshObj.position.y;


                            // As with lines, vertex 1 is moved back before the position changes
                            // and is then replaced by the offset of point 2.
                            thisRecord.MeshObj.geometry.vertices[1].x -= (newVert1X);
                            thisRecord.MeshObj.geometry.vertices[1].z -= (newVert1Z);
                            thisRecord.MeshObj.geometry.vertices[1].y -= (newVert1Y);

                            thisRecord.MeshObj.position.x = (newPosX1);
                            thisRecord.MeshObj.position.y = (newPosY1);
                            thisRecord.MeshObj.position.z = -(newPosZ1);

                            thisRecord.PosX1 = posX1;
                            thisRecord.PosY1 = posY1;
                            thisRecord.PosZ1 = posZ1;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;

                            double posX2, posY2, posZ2, obx2, oby2, obz2;
                            double newPosX2, newPosY2;
                            double newVert2X;
                            double newVert2Y;
                            double newVert2Z;

                            posX2 = System.Convert.ToDouble(thisRecord.PosX2);
                            posY2 = System.Convert.ToDouble(thisRecord.PosY2);
                            posZ2 = System.Convert.ToDouble((thisRecord.PosZ2 + movezBy));

                            obx2 = posX2;
                            oby2 = posY2;
                            obz2 = posZ2;
                            newPosX2 = (thisW.Axis_master.position.x - obx2);
                            newPosY2 = oby2 - thisW.height_curr;
                            newVert2Z = obz2 - thisW.Axis_master.position.z;


                            // Point 2 minus point 1 in scene space; both points took the same Z
                            // offset, so this offset keeps its value.
                            thisRecord.MeshObj.geometry.vertices[1].x = newPosX2 - thisRecord.MeshObj.position.x;
                            thisRecord.MeshObj.geometry.vertices[1].y = newPosY2 - thisRecord.MeshObj.position.y;
                            thisRecord.MeshObj.geometry.vertices[1].z = -newVert2Z - thisRecord.MeshObj.position.z;

                            thisRecord.PosX2 = posX2;
                            thisRecord.PosY2 = posY2;
                            thisRecord.PosZ2 = posZ2;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;

                            double posX3, posY3, posZ3, obx3, oby3, obz3;
                            double newPosX3, newPosY3;
                            double newVert3X;
                            double newVert3Y;
                            double newVert3Z;

                            posX3 = System.Convert.ToDouble(thisRecord.PosX3);
                            posY3 = System.Convert.ToDouble(thisRecord.PosY3);
                            posZ3 = System.Convert.ToDouble((thisRecord.PosZ3 + movezBy));

                            obx3 = posX3;
                            oby3 = posY3;
                            obz3 = posZ3;
                            newPosX3 = (thisW.Axis_master.position.x - obx3);
                            newPosY3 = oby3 - thisW.height_curr;
                            newVert3Z = obz3 - thisW.Axis_master.position.z;


                            // Point 3 goes into vertices[2] as an offset from the mesh position,
                            // computed exactly like point 2.
                            thisRecord.MeshObj.geometry.vertices[2].x = newPosX3 - thisRecord.MeshObj.position.x;
                            thisRecord.MeshObj.geometry.vertices[2].y = newPosY3 - thisRecord.MeshObj.position.y;
                            thisRecord.MeshObj.geometry.vertices[2].z = -newVert3Z - thisRecord.MeshObj.position.z;

                            thisRecord.PosX3 = posX3;
                            thisRecord.PosY3 = posY3;
                            thisRecord.PosZ3 = posZ3;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;

                            // When SideSelected is 4, a fourth point is moved into vertices[3].
                            // For any other value only three points move, and PosX4 to PosZ4 and
                            // the coordinates of vertices[3] are left as they were.
                            if (thisRecord.SideSelected == 4)
                            {

                                double posX4, posY4, posZ4, obx4, oby4, obz4;
                                double newPosX4, newPosY4;
                                double newVert4X;
                                double newVert4Y;
                                double newVert4Z;

                                posX4 = System.Convert.ToDouble(thisRecord.PosX4);
                                posY4 = System.Convert.ToDouble(thisRecord.PosY4);
                                posZ4 = System.Convert.ToDouble((thisRecord.PosZ4 + movezBy));

                                obx4 = posX4;
                                oby4 = posY4;
                                obz4 = posZ4;
                                newPosX4 = (thisW.Axis_master.position.x - obx4);
                                newPosY4 = oby4 - thisW.height_curr;
                                newVert4Z = obz4 - thisW.Axis_master.position.z;


                                thisRecord.MeshObj.geometry.vertices[3].x = newPosX4 - thisRecord.MeshObj.position.x;
                                thisRecord.MeshObj.geometry.vertices[3].y = newPosY4 - thisRecord.MeshObj.position.y;
                                thisRecord.MeshObj.geometry.vertices[3].z = -newVert4Z - thisRecord.MeshObj.position.z;

                                thisRecord.PosX4 = posX4;
                                thisRecord.PosY4 = posY4;
                                thisRecord.PosZ4 = posZ4;

                                thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;


                                // All four labels are rebuilt from the stored points, rounded to
                                // one decimal.
                                thisRecord.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisRecord.PosX1, 1).ToString() + "," + Math.Round(thisRecord.PosY1, 1).ToString() + "," + Math.Round(thisRecord.PosZ1, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisRecord.PosX2, 1).ToString() + "," + Math.Round(thisRecord.PosY2, 1).ToString() + "," + Math.Round(thisRecord.PosZ2, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisRecord.PosX3, 1).ToString() + "," + Math.Round(thisRecord.PosY3, 1).ToString() + "," + Math.Round(thisRecord.PosZ3, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[3].vcoordinate = Math.Round(thisRecord.PosX4, 1).ToString() + "," + Math.Round(thisRecord.PosY4, 1).ToString() + "," + Math.Round(thisRecord.PosZ4, 1).ToString();
                            }
                            else
                            {


                                // Without a fourth point, only three labels are rebuilt and the
                                // fourth is set to an empty string, so no coordinate text is left
                                // on vertices[3].
                                thisRecord.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisRecord.PosX1, 1).ToString() + "," + Math.Round(thisRecord.PosY1, 1).ToString() + "," + Math.Round(thisRecord.PosZ1, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisRecord.PosX2, 1).ToString() + "," + Math.Round(thisRecord.PosY2, 1).ToString() + "," + Math.Round(thisRecord.PosZ2, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisRecord.PosX3, 1).ToString() + "," + Math.Round(thisRecord.PosY3, 1).ToString() + "," + Math.Round(thisRecord.PosZ3, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[3].vcoordinate = "";

                            }
                            // Called once per polygon, after every point the record uses has been
                            // moved.
                            thisRecord.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            // Marks the polygons as changed; it is raised once for each polygon
                            // that moved.
                            IsDirtyP = true;

                        }
                    }
                }

                // Texts carry one stored point. The mesh position moves to it and vertex 1 is
                // moved back by the same amount. Unlike lines and polygons, no second point
                // overwrites that vertex and no labels are rebuilt.
                if (thisW.TextsRegistry != null)
                {

                    foreach (TextRegistry item in thisW.TextsRegistry)
                    {

                        TextRegistry thisRecord = item;
                        if (thisObj3DReg.GroupsIds.Contains(thisRecord.GroupId))
                        {


                            double posX1, posY1, posZ1, obx, oby, obz;
                            double newPosX1, newPosY1, newPosZ1;
                            double newVert1X;
                            double newVert1Y;
                            double newVert1Z;

                            posX1 = System.Convert.ToDouble(thisRecord.PosX1);
                            posY1 = System.Convert.ToDouble(thisRecord.PosY1);
                            posZ1 = System.Convert.ToDouble((thisRecord.PosZ1 + movezBy));

                            obx = posX1;
                            oby = posY1;
                            obz = posZ1;
                            newPosX1 = (thisW.Axis_master.position.x - obx);
                            newPosY1 = oby - (thisW.height_curr);
                            newPosZ1 = obz - thisW.Axis_master.position.z;
                            newVert1X = newPosX1 - thisRecord.MeshObj.position.x;
                            newVert1Z = -newPosZ1 - thisRecord.MeshObj.position.z;
                            newVert1Y = newPosY1 - thisRecord.MeshObj.position.y;


                            // Here the move-back is kept: vertex 1's local offset changes by minus
                            // the position move, so its scene point stays where it was while the
                            // text's position moves.
                            thisRecord.MeshObj.geometry.vertices[1].x -= (newVert1X);
                            thisRecord.MeshObj.geometry.vertices[1].z -= (newVert1Z);
                            thisRecord.MeshObj.geometry.vertices[1].y -= (newVert1Y);

                            thisRecord.MeshObj.position.x = (newPosX1);
                            thisRecord.MeshObj.position.y = (newPosY1);
                            thisRecord.MeshObj.position.z = -(newPosZ1);

                            thisRecord.PosX1 = posX1;
                            thisRecord.PosY1 = posY1;
                            thisRecord.PosZ1 = posZ1;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;


                            // Runs with the moved point and the same axis position and height used
                            // to place it.
                            thisRecord.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            // Marks the texts as changed.
                            IsDirtyT = true;

                        }
                    }
                }
            }



            // X is parsed after the Z pass has run; it was checked before that pass.
            double movexBy = 0;
            bool okx = double.TryParse(txtMoveXBy.Text, out movexBy);
            if (!okx) { return; }


            // The X pass works on records the Z pass already moved, because it reads the PosZ
            // values written there. Example: PosX1 = 3 and PosZ1 = 1, with Z = 2 and X = 1, end as
            // PosX1 = 4 and PosZ1 = 3.
            if (movexBy != 0)
            {

                // The same lookup by id as in the Z pass, giving the same group list.
                Object3DRegistry thisObj3DReg = thisW.ObjectsRegistry.Find(x => x.Object3DId == thisObjectId);

                if (thisW.LinesRegistry != null)
                {


                    foreach (LineRegistry item in thisW.LinesRegistry)
                    {

                        LineRegistry thisRecord = item;

                        if (thisObj3DReg.GroupsIds.Contains(thisRecord.GroupId))
                        {


                            double posX1, posY1, posZ1, obx, oby, obz;
                            double newPosX1, newPosY1, newPosZ1;
                            double newVert1X;
                            double newVert1Y;
                            double newVert1Z;

                            // Only X receives the offset. Because scene x is the origin x minus
                            // the stored x, a positive offset lowers scene x. Example: origin x =
                            // 10 and PosX1 going from 3 to 4 move scene x from 7 to 6.
                            posX1 = System.Convert.ToDouble(thisRecord.PosX1 + movexBy);
                            posY1 = System.Convert.ToDouble(thisRecord.PosY1);
                            posZ1 = System.Convert.ToDouble(thisRecord.PosZ1);

                            obx = posX1;
                            oby = posY1;
                            obz = posZ1;
                            // Y and Z are unchanged here, so newPosY1 and newPosZ1 reproduce the
                            // current scene values and only newVert1X is nonzero.
                            newPosX1 = (thisW.Axis_master.position.x - obx);
                            newPosY1 = oby - (thisW.height_curr);
                            newPosZ1 = obz - thisW.Axis_master.position.z;
                            newVert1X = newPosX1 - thisRecord.LineObj.position.x;
                            newVert1Z = -newPosZ1 - thisRecord.LineObj.position.z;
                            newVert1Y = newPosY1 - thisRecord.LineObj.position.y;


                            // Same order as in the Z pass: vertex 1 is moved back before the
                            // position changes, then replaced from point 2.
                            thisRecord.LineObj.geometry.vertices[1].x -= (newVert1X);
                            thisRecord.LineObj.geometry.vertices[1].z -= (newVert1Z);
                            thisRecord.LineObj.geometry.vertices[1].y -= (newVert1Y);

                            thisRecord.LineObj.position.x = (newPosX1);
                            thisRecord.LineObj.position.y = (newPosY1);
                            thisRecord.LineObj.position.z = -(newPosZ1);

                            thisRecord.PosX1 = posX1;
                            thisRecord.PosY1 = posY1;
                            thisRecord.PosZ1 = posZ1;

                            thisRecord.Height = thisRecord.LineObj.position.y + thisW.height_curr;

                            double posX2, posY2, posZ2, obx2, oby2, obz2;
                            double newPosX2, newPosY2;
                            double newVert2X;
                            double newVert2Y;
                            double newVert2Z;

                            // Point 2 gets the same X offset, so vertices[1].x = (origin - PosX2 -
                            // dx) - (origin - PosX1 - dx) = PosX1 - PosX2 keeps its value; only
                            // the position and labels really change.
                            posX2 = System.Convert.ToDouble(thisRecord.PosX2 + movexBy);
                            posY2 = System.Convert.ToDouble(thisRecord.PosY2);
                            posZ2 = System.Convert.ToDouble(thisRecord.PosZ2);

                            obx2 = posX2;
                            oby2 = posY2;
                            obz2 = posZ2;

                            newPosX2 = (thisW.Axis_master.position.x - obx2);
                            newPosY2 = oby2 - thisW.height_curr;
                            newVert2Z = obz2 - thisW.Axis_master.position.z;


                            thisRecord.LineObj.geometry.vertices[1].x = newPosX2 - thisRecord.LineObj.position.x;
                            thisRecord.LineObj.geometry.vertices[1].y = newPosY2 - thisRecord.LineObj.position.y;
                            thisRecord.LineObj.geometry.vertices[1].z = -newVert2Z - thisRecord.LineObj.position.z;

                            thisRecord.PosX2 = posX2;
                            thisRecord.PosY2 = posY2;
                            thisRecord.PosZ2 = posZ2;

                            thisRecord.Height = thisRecord.LineObj.position.y + thisW.height_curr;

                            // Labels are rebuilt from the moved points with the same one-decimal
                            // rounding as in the Z pass.
                            thisRecord.LineObj.geometry.vertices[0].vcoordinate = Math.Round(thisRecord.PosX1, 1).ToString() + "," + Math.Round(thisRecord.PosY1, 1).ToString() + "," + Math.Round(thisRecord.PosZ1, 1).ToString();
                            thisRecord.LineObj.geometry.vertices[1].vcoordinate = Math.Round(thisRecord.PosX2, 1).ToString() + "," + Math.Round(thisRecord.PosY2, 1).ToString() + "," + Math.Round(thisRecord.PosZ2, 1).ToString();

                            // Called once per moved line, after both points have been updated.
                            thisRecord.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            // Raised for each moved line, as in the Z pass.
                            IsDirtyL = true;

                        }
                    }
                }


                // Polygons in the X pass follow the same steps as in the Z pass, with the offset
                // added to each stored X instead.
                if (thisW.PolygonsRegistry != null)
                {

                    foreach (PolygonRegistry item in thisW.PolygonsRegistry)
                    {

                        PolygonRegistry thisRecord = item;
                        if (thisObj3DReg.GroupsIds.Contains(thisRecord.GroupId))
                        {


                            double posX1, posY1, posZ1, obx, oby, obz;
                            double newPosX1, newPosY1, newPosZ1;
                            double newVert1X;
                            double newVert1Y;
                            double newVert1Z;

                            // Every polygon point takes the same X offset, so the offsets from
                            // point 1 come out unchanged and the shape slides without changing its
                            // form.
                            posX1 = System.Convert.ToDouble(thisRecord.PosX1 + movexBy);
                            posY1 = System.Convert.ToDouble(thisRecord.PosY1);
                            posZ1 = System.Convert.ToDouble(thisRecord.PosZ1);

                            obx = posX1;
                            oby = posY1;
                            obz = posZ1;
                            newPosX1 = (thisW.Axis_master.position.x - obx);
                            newPosY1 = oby - (thisW.height_curr);
                            newPosZ1 = obz - thisW.Axis_master.position.z;
                            newVert1X = newPosX1 - thisRecord.MeshObj.position.x;
                            newVert1Z = -newPosZ1 - thisRecord.MeshObj.position.z;
                            newVert1Y = newPosY1 - thisRecord.MeshObj.position.y;


                            thisRecord.MeshObj.geometry.vertices[1].x -= (newVert1X);
                            thisRecord.MeshObj.geometry.vertices[1].z -= (newVert1Z);
                            thisRecord.MeshObj.geometry.vertices[1].y -= (newVert1Y);

                            thisRecord.MeshObj.position.x = (newPosX1);
                            thisRecord.MeshObj.position.y = (newPosY1);
                            thisRecord.MeshObj.position.z = -(newPosZ1);

                            thisRecord.PosX1 = posX1;
                            thisRecord.PosY1 = posY1;
                            thisRecord.PosZ1 = posZ1;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;

                            double posX2, posY2, posZ2, obx2, oby2, obz2;
                            double newPosX2, newPosY2;
                            double newVert2X;
                            double newVert2Y;
                            double newVert2Z;

                            posX2 = System.Convert.ToDouble(thisRecord.PosX2 + movexBy);
                            posY2 = System.Convert.ToDouble(thisRecord.PosY2);
                            posZ2 = System.Convert.ToDouble(thisRecord.PosZ2);

                            obx2 = posX2;
                            oby2 = posY2;
                            obz2 = posZ2;
                            newPosX2 = (thisW.Axis_master.position.x - obx2);
                            newPosY2 = oby2 - thisW.height_curr;
                            newVert2Z = obz2 - thisW.Axis_master.position.z;


                            thisRecord.MeshObj.geometry.vertices[1].x = newPosX2 - thisRecord.MeshObj.position.x;
                            thisRecord.MeshObj.geometry.vertices[1].y = newPosY2 - thisRecord.MeshObj.position.y;
                            thisRecord.MeshObj.geometry.vertices[1].z = -newVert2Z - thisRecord.MeshObj.position.z;

                            thisRecord.PosX2 = posX2;
                            thisRecord.PosY2 = posY2;
                            thisRecord.PosZ2 = posZ2;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;

                            double posX3, posY3, posZ3, obx3, oby3, obz3;
                            double newPosX3, newPosY3;
                            double newVert3X;
                            double newVert3Y;
                            double newVert3Z;

                            // Point 3 is shifted by the same X amount as points 1 and 2.
                            posX3 = System.Convert.ToDouble(thisRecord.PosX3 + movexBy);
                            posY3 = System.Convert.ToDouble(thisRecord.PosY3);
                            posZ3 = System.Convert.ToDouble(thisRecord.PosZ3);

                            obx3 = posX3;
                            oby3 = posY3;
                            obz3 = posZ3;
                            newPosX3 = (thisW.Axis_master.position.x - obx3);
                            newPosY3 = oby3 - thisW.height_curr;
                            newVert3Z = obz3 - thisW.Axis_master.position.z;


                            thisRecord.MeshObj.geometry.vertices[2].x = newPosX3 - thisRecord.MeshObj.position.x;
                            thisRecord.MeshObj.geometry.vertices[2].y = newPosY3 - thisRecord.MeshObj.position.y;
                            thisRecord.MeshObj.geometry.vertices[2].z = -newVert3Z - thisRecord.MeshObj.position.z;

                            thisRecord.PosX3 = posX3;
                            thisRecord.PosY3 = posY3;
                            thisRecord.PosZ3 = posZ3;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;

                            // The fourth point is moved only when SideSelected is 4; otherwise its
                            // stored values and vertex coordinates stay as they were.
                            if (thisRecord.SideSelected == 4)
                            {

                                double posX4, posY4, posZ4, obx4, oby4, obz4;
                                double newPosX4, newPosY4;
                                double newVert4X;
                                double newVert4Y;
                                double newVert4Z;

                                // The fourth point takes the same X offset, keeping vertices[3]
                                // equal to its offset from point 1.
                                posX4 = System.Convert.ToDouble(thisRecord.PosX4 + movexBy);
                                posY4 = System.Convert.ToDouble(thisRecord.PosY4);
                                posZ4 = System.Convert.ToDouble(thisRecord.PosZ4);

                                obx4 = posX4;
                                oby4 = posY4;
                                obz4 = posZ4;
                                newPosX4 = (thisW.Axis_master.position.x - obx4);
                                newPosY4 = oby4 - thisW.height_curr;
                                newVert4Z = obz4 - thisW.Axis_master.position.z;


                                thisRecord.MeshObj.geometry.vertices[3].x = newPosX4 - thisRecord.MeshObj.position.x;
                                thisRecord.MeshObj.geometry.vertices[3].y = newPosY4 - thisRecord.MeshObj.position.y;
                                thisRecord.MeshObj.geometry.vertices[3].z = -newVert4Z - thisRecord.MeshObj.position.z;

                                thisRecord.PosX4 = posX4;
                                thisRecord.PosY4 = posY4;
                                thisRecord.PosZ4 = posZ4;

                                thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;


                                thisRecord.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisRecord.PosX1, 1).ToString() + "," + Math.Round(thisRecord.PosY1, 1).ToString() + "," + Math.Round(thisRecord.PosZ1, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisRecord.PosX2, 1).ToString() + "," + Math.Round(thisRecord.PosY2, 1).ToString() + "," + Math.Round(thisRecord.PosZ2, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisRecord.PosX3, 1).ToString() + "," + Math.Round(thisRecord.PosY3, 1).ToString() + "," + Math.Round(thisRecord.PosZ3, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[3].vcoordinate = Math.Round(thisRecord.PosX4, 1).ToString() + "," + Math.Round(thisRecord.PosY4, 1).ToString() + "," + Math.Round(thisRecord.PosZ4, 1).ToString();
                            }
                            else
                            {


                                // Three-point case: only three labels are rebuilt, and the fourth
                                // label is cleared again.
                                thisRecord.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisRecord.PosX1, 1).ToString() + "," + Math.Round(thisRecord.PosY1, 1).ToString() + "," + Math.Round(thisRecord.PosZ1, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisRecord.PosX2, 1).ToString() + "," + Math.Round(thisRecord.PosY2, 1).ToString() + "," + Math.Round(thisRecord.PosZ2, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisRecord.PosX3, 1).ToString() + "," + Math.Round(thisRecord.PosY3, 1).ToString() + "," + Math.Round(thisRecord.PosZ3, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[3].vcoordinate = "";

                            }
                            // Called once per polygon, after all its points have been moved along
                            // X.
                            thisRecord.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            IsDirtyP = true;

                        }
                    }
                }

                // Texts in the X pass: one point moves, vertex 1 is moved back by the same amount,
                // and no labels are touched.
                if (thisW.TextsRegistry != null)
                {

                    foreach (TextRegistry item in thisW.TextsRegistry)
                    {

                        TextRegistry thisRecord = item;
                        if (thisObj3DReg.GroupsIds.Contains(thisRecord.GroupId))
                        {


                            double posX1, posY1, posZ1, obx, oby, obz;
                            double newPosX1, newPosY1, newPosZ1;
                            double newVert1X;
                            double newVert1Y;
                            double newVert1Z;

                            // Only the text's X moves. Its Y and Z keep the values left by the Z
                            // pass.
                            posX1 = System.Convert.ToDouble(thisRecord.PosX1 + movexBy);
                            posY1 = System.Convert.ToDouble(thisRecord.PosY1);
                            posZ1 = System.Convert.ToDouble(thisRecord.PosZ1);

                            obx = posX1;
                            oby = posY1;
                            obz = posZ1;
                            newPosX1 = (thisW.Axis_master.position.x - obx);
                            newPosY1 = oby - (thisW.height_curr);
                            newPosZ1 = obz - thisW.Axis_master.position.z;
                            newVert1X = newPosX1 - thisRecord.MeshObj.position.x;
                            newVert1Z = -newPosZ1 - thisRecord.MeshObj.position.z;
                            newVert1Y = newPosY1 - thisRecord.MeshObj.position.y;


                            // The move-back on vertex 1 stays in effect here, as in the Z pass for
                            // texts.
                            thisRecord.MeshObj.geometry.vertices[1].x -= (newVert1X);
                            thisRecord.MeshObj.geometry.vertices[1].z -= (newVert1Z);
                            thisRecord.MeshObj.geometry.vertices[1].y -= (newVert1Y);

                            thisRecord.MeshObj.position.x = (newPosX1);
                            thisRecord.MeshObj.position.y = (newPosY1);
                            thisRecord.MeshObj.position.z = -(newPosZ1);

                            thisRecord.PosX1 = posX1;
                            thisRecord.PosY1 = posY1;
                            thisRecord.PosZ1 = posZ1;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;


                            // Runs after the text's stored point and mesh position have been
                            // updated.
                            thisRecord.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            IsDirtyT = true;

                        }
                    }
                }
            }



            // Y is parsed last; it was checked before the Z pass.
            double moveyBy = 0;
            bool oky = double.TryParse(txtMoveYBy.Text, out moveyBy);
            if (!oky) { return; }



            // Y is applied last, to coordinates already moved along Z and X; a zero offset skips
            // this pass entirely.
            if (moveyBy != 0)
            {

                // Looked up again by the same id, so all three passes move the same set of groups.
                Object3DRegistry thisObj3DReg = thisW.ObjectsRegistry.Find(x => x.Object3DId == thisObjectId);
                if (thisW.LinesRegistry != null)
                {

                    foreach (LineRegistry item in thisW.LinesRegistry)
                    {

                        LineRegistry thisRecord = item;
                        if (thisObj3DReg.GroupsIds.Contains(thisRecord.GroupId))
                        {


                            double posX1, posY1, posZ1, obx, oby, obz;
                            double newPosX1, newPosY1, newPosZ1;
                            double newVert1X;
                            double newVert1Y;
                            double newVert1Z;

                            posX1 = System.Convert.ToDouble(thisRecord.PosX1);
                            // Only Y receives the offset. Scene y is the stored y minus
                            // height_curr, so scene y rises by exactly moveyBy, unlike X, which
                            // runs reversed. Example: height_curr = 2, PosY1 = 4 and moveyBy = 1
                            // give scene y 3.
                            posY1 = System.Convert.ToDouble(thisRecord.PosY1 + moveyBy);
                            posZ1 = System.Convert.ToDouble(thisRecord.PosZ1);

                            obx = posX1;
                            oby = posY1;
                            obz = posZ1;
                            newPosX1 = (thisW.Axis_master.position.x - obx);
                            newPosY1 = oby - (thisW.height_curr);
                            newPosZ1 = obz - thisW.Axis_master.position.z;
                            newVert1X = newPosX1 - thisRecord.LineObj.position.x;
                            newVert1Z = -newPosZ1 - thisRecord.LineObj.position.z;
                            newVert1Y = newPosY1 - thisRecord.LineObj.position.y;


                            // Vertex 1 is moved back by the Y change before the position moves,
                            // and is then replaced from point 2.
                            thisRecord.LineObj.geometry.vertices[1].x -= (newVert1X);
                            thisRecord.LineObj.geometry.vertices[1].z -= (newVert1Z);
                            thisRecord.LineObj.geometry.vertices[1].y -= (newVert1Y);

                            thisRecord.LineObj.position.x = (newPosX1);
                            thisRecord.LineObj.position.y = (newPosY1);
                            thisRecord.LineObj.position.z = -(newPosZ1);

                            thisRecord.PosX1 = posX1;
                            thisRecord.PosY1 = posY1;
                            thisRecord.PosZ1 = posZ1;

                            // In this pass Height does change: with height_curr = 2, PosY1 = 4 and
                            // moveyBy = 1 the position y is 3, so Height becomes 5.
                            thisRecord.Height = thisRecord.LineObj.position.y + thisW.height_curr;

                            double posX2, posY2, posZ2, obx2, oby2, obz2;
                            double newPosX2, newPosY2;
                            double newVert2X;
                            double newVert2Y;
                            double newVert2Z;

                            posX2 = System.Convert.ToDouble(thisRecord.PosX2);
                            // Point 2 rises by the same amount, so the line's offset vertices[1].y
                            // keeps its value.
                            posY2 = System.Convert.ToDouble(thisRecord.PosY2 + moveyBy);
                            posZ2 = System.Convert.ToDouble(thisRecord.PosZ2);

                            obx2 = posX2;
                            oby2 = posY2;
                            obz2 = posZ2;
                            newPosX2 = (thisW.Axis_master.position.x - obx2);
                            newPosY2 = oby2 - thisW.height_curr;
                            newVert2Z = obz2 - thisW.Axis_master.position.z;

                            // Point 2 minus point 1 in scene space, rebuilt from the stored values
                            // after the Y move.
                            thisRecord.LineObj.geometry.vertices[1].x = newPosX2 - thisRecord.LineObj.position.x;
                            thisRecord.LineObj.geometry.vertices[1].y = newPosY2 - thisRecord.LineObj.position.y;
                            thisRecord.LineObj.geometry.vertices[1].z = -newVert2Z - thisRecord.LineObj.position.z;

                            thisRecord.PosX2 = posX2;
                            thisRecord.PosY2 = posY2;
                            thisRecord.PosZ2 = posZ2;

                            thisRecord.Height = thisRecord.LineObj.position.y + thisW.height_curr;

                            //IMPORTANT TO USE ALWAYS REQUIRED PRECISION FOR ROUNDING THE COORDINATES!

                            thisRecord.LineObj.geometry.vertices[0].vcoordinate = Math.Round(thisRecord.PosX1, 1).ToString() + "," + Math.Round(thisRecord.PosY1, 1).ToString() + "," + Math.Round(thisRecord.PosZ1, 1).ToString();
                            thisRecord.LineObj.geometry.vertices[1].vcoordinate = Math.Round(thisRecord.PosX2, 1).ToString() + "," + Math.Round(thisRecord.PosY2, 1).ToString() + "," + Math.Round(thisRecord.PosZ2, 1).ToString();

                            // Called once per line, after both points reflect the Y move.
                            thisRecord.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            // Raised for each line moved along Y.
                            IsDirtyL = true;

                        }
                    }
                }

                // Polygons in the Y pass repeat the earlier steps, with the offset added to each
                // stored Y.
                if (thisW.PolygonsRegistry != null)
                {

                    foreach (PolygonRegistry item in thisW.PolygonsRegistry)
                    {

                        PolygonRegistry thisRecord = item;
                        if (thisObj3DReg.GroupsIds.Contains(thisRecord.GroupId))
                        {


                            double posX1, posY1, posZ1, obx, oby, obz;
                            double newPosX1, newPosY1, newPosZ1;
                            double newVert1X;
                            double newVert1Y;
                            double newVert1Z;

                            posX1 = System.Convert.ToDouble(thisRecord.PosX1);
                            // Every polygon point takes the same Y offset, so the shape rises or
                            // falls as a whole.
                            posY1 = System.Convert.ToDouble(thisRecord.PosY1 + moveyBy);
                            posZ1 = System.Convert.ToDouble(thisRecord.PosZ1);

                            obx = posX1;
                            oby = posY1;
                            obz = posZ1;
                            newPosX1 = (thisW.Axis_master.position.x - obx);
                            newPosY1 = oby - (thisW.height_curr);
                            newPosZ1 = obz - thisW.Axis_master.position.z;
                            newVert1X = newPosX1 - thisRecord.MeshObj.position.x;
                            newVert1Z = -newPosZ1 - thisRecord.MeshObj.position.z;
                            newVert1Y = newPosY1 - thisRecord.MeshObj.position.y;


                            thisRecord.MeshObj.geometry.vertices[1].x -= (newVert1X);
                            thisRecord.MeshObj.geometry.vertices[1].z -= (newVert1Z);
                            thisRecord.MeshObj.geometry.vertices[1].y -= (newVert1Y);

                            thisRecord.MeshObj.position.x = (newPosX1);
                            thisRecord.MeshObj.position.y = (newPosY1);
                            thisRecord.MeshObj.position.z = -(newPosZ1);

                            thisRecord.PosX1 = posX1;
                            thisRecord.PosY1 = posY1;
                            thisRecord.PosZ1 = posZ1;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;

                            double posX2, posY2, posZ2, obx2, oby2, obz2;
                            double newPosX2, newPosY2;
                            double newVert2X;
                            double newVert2Y;
                            double newVert2Z;

                            posX2 = System.Convert.ToDouble(thisRecord.PosX2);
                            posY2 = System.Convert.ToDouble(thisRecord.PosY2 + moveyBy);
                            posZ2 = System.Convert.ToDouble(thisRecord.PosZ2);

                            obx2 = posX2;
                            oby2 = posY2;
                            obz2 = posZ2;
                            newPosX2 = (thisW.Axis_master.position.x - obx2);
                            newPosY2 = oby2 - thisW.height_curr;
                            newVert2Z = obz2 - thisW.Axis_master.position.z;

                            // As in the other passes, vertices[1] is recomputed from point 2,
                            // replacing the moved-back value set just above.
                            thisRecord.MeshObj.geometry.vertices[1].x = newPosX2 - thisRecord.MeshObj.position.x;
                            thisRecord.MeshObj.geometry.vertices[1].y = newPosY2 - thisRecord.MeshObj.position.y;
                            thisRecord.MeshObj.geometry.vertices[1].z = -newVert2Z - thisRecord.MeshObj.position.z;

                            thisRecord.PosX2 = posX2;
                            thisRecord.PosY2 = posY2;
                            thisRecord.PosZ2 = posZ2;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;

                            double posX3, posY3, posZ3, obx3, oby3, obz3;
                            double newPosX3, newPosY3;
                            double newVert3X;
                            double newVert3Y;
                            double newVert3Z;

                            posX3 = System.Convert.ToDouble(thisRecord.PosX3);
                            // Point 3 moves by the same Y amount, so its offset in vertices[2]
                            // keeps its value.
                            posY3 = System.Convert.ToDouble(thisRecord.PosY3 + moveyBy);
                            posZ3 = System.Convert.ToDouble(thisRecord.PosZ3);

                            obx3 = posX3;
                            oby3 = posY3;
                            obz3 = posZ3;
                            newPosX3 = (thisW.Axis_master.position.x - obx3);
                            newPosY3 = oby3 - thisW.height_curr;
                            newVert3Z = obz3 - thisW.Axis_master.position.z;

                            thisRecord.MeshObj.geometry.vertices[2].x = newPosX3 - thisRecord.MeshObj.position.x;
                            thisRecord.MeshObj.geometry.vertices[2].y = newPosY3 - thisRecord.MeshObj.position.y;
                            thisRecord.MeshObj.geometry.vertices[2].z = -newVert3Z - thisRecord.MeshObj.position.z;

                            thisRecord.PosX3 = posX3;
                            thisRecord.PosY3 = posY3;
                            thisRecord.PosZ3 = posZ3;

                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;

                            // A fourth point moves only when SideSelected is 4; for any other
                            // value the fourth stored point and vertex coordinates keep their
                            // values.
                            if (thisRecord.SideSelected == 4)
                            {

                                double posX4, posY4, posZ4, obx4, oby4, obz4;
                                double newPosX4, newPosY4;
                                double newVert4X;
                                double newVert4Y;
                                double newVert4Z;

                                posX4 = System.Convert.ToDouble(thisRecord.PosX4);
                                // The fourth point takes the same Y offset as the other three.
                                posY4 = System.Convert.ToDouble(thisRecord.PosY4 + moveyBy);
                                posZ4 = System.Convert.ToDouble(thisRecord.PosZ4);

                                obx4 = posX4;
                                oby4 = posY4;
                                obz4 = posZ4;
                                newPosX4 = (thisW.Axis_master.position.x - obx4);
                                newPosY4 = oby4 - thisW.height_curr;
                                newVert4Z = obz4 - thisW.Axis_master.position.z;

                                thisRecord.MeshObj.geometry.vertices[3].x = newPosX4 - thisRecord.MeshObj.position.x;
                                thisRecord.MeshObj.geometry.vertices[3].y = newPosY4 - thisRecord.MeshObj.position.y;
                                thisRecord.MeshObj.geometry.vertices[3].z = -newVert4Z - thisRecord.MeshObj.position.z;

                                thisRecord.PosX4 = posX4;
                                thisRecord.PosY4 = posY4;
                                thisRecord.PosZ4 = posZ4;

                                thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;


                                // Four labels, one per stored point, rounded to one decimal.
                                thisRecord.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisRecord.PosX1, 1).ToString() + "," + Math.Round(thisRecord.PosY1, 1).ToString() + "," + Math.Round(thisRecord.PosZ1, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisRecord.PosX2, 1).ToString() + "," + Math.Round(thisRecord.PosY2, 1).ToString() + "," + Math.Round(thisRecord.PosZ2, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisRecord.PosX3, 1).ToString() + "," + Math.Round(thisRecord.PosY3, 1).ToString() + "," + Math.Round(thisRecord.PosZ3, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[3].vcoordinate = Math.Round(thisRecord.PosX4, 1).ToString() + "," + Math.Round(thisRecord.PosY4, 1).ToString() + "," + Math.Round(thisRecord.PosZ4, 1).ToString();
                            }
                            else
                            {


                                // Three-point case: labels for three points, and the fourth is
                                // cleared again.
                                thisRecord.MeshObj.geometry.vertices[0].vcoordinate = Math.Round(thisRecord.PosX1, 1).ToString() + "," + Math.Round(thisRecord.PosY1, 1).ToString() + "," + Math.Round(thisRecord.PosZ1, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[1].vcoordinate = Math.Round(thisRecord.PosX2, 1).ToString() + "," + Math.Round(thisRecord.PosY2, 1).ToString() + "," + Math.Round(thisRecord.PosZ2, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[2].vcoordinate = Math.Round(thisRecord.PosX3, 1).ToString() + "," + Math.Round(thisRecord.PosY3, 1).ToString() + "," + Math.Round(thisRecord.PosZ3, 1).ToString();
                                thisRecord.MeshObj.geometry.vertices[3].vcoordinate = "";

                            }
                            // Called once per polygon, after every point it uses has moved along
                            // Y.
                            thisRecord.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            // Raised for each polygon moved along Y.
                            IsDirtyP = true;

                        }
                    }
                }

                // Texts in the Y pass: one stored point moves, vertex 1 is moved back by the same
                // amount, and no labels are rebuilt.
                if (thisW.TextsRegistry != null)
                {

                    foreach (TextRegistry item in thisW.TextsRegistry)
                    {

                        TextRegistry thisRecord = item;
                        if (thisObj3DReg.GroupsIds.Contains(thisRecord.GroupId))
                        {


                            double posX1, posY1, posZ1, obx, oby, obz;
                            double newPosX1, newPosY1, newPosZ1;
                            double newVert1X;
                            double newVert1Y;
                            double newVert1Z;

                            posX1 = System.Convert.ToDouble(thisRecord.PosX1);
                            // Only the text's Y moves, on top of any X and Z moves already
                            // applied.
                            posY1 = System.Convert.ToDouble(thisRecord.PosY1 + moveyBy);
                            posZ1 = System.Convert.ToDouble(thisRecord.PosZ1);

                            obx = posX1;
                            oby = posY1;
                            obz = posZ1;
                            newPosX1 = (thisW.Axis_master.position.x - obx);
                            newPosY1 = oby - (thisW.height_curr);
                            newPosZ1 = obz - thisW.Axis_master.position.z;
                            newVert1X = newPosX1 - thisRecord.MeshObj.position.x;
                            newVert1Z = -newPosZ1 - thisRecord.MeshObj.position.z;
                            newVert1Y = newPosY1 - thisRecord.MeshObj.position.y;


                            // The move-back on vertex 1 stays here as in the earlier text passes,
                            // so its scene point does not follow the Y move.
                            thisRecord.MeshObj.geometry.vertices[1].x -= (newVert1X);
                            thisRecord.MeshObj.geometry.vertices[1].z -= (newVert1Z);
                            thisRecord.MeshObj.geometry.vertices[1].y -= (newVert1Y);

                            thisRecord.MeshObj.position.x = (newPosX1);
                            thisRecord.MeshObj.position.y = (newPosY1);
                            thisRecord.MeshObj.position.z = -(newPosZ1);

                            thisRecord.PosX1 = posX1;
                            thisRecord.PosY1 = posY1;
                            thisRecord.PosZ1 = posZ1;

                            // Height becomes the moved stored Y, since position.y + height_curr
                            // equals posY1.
                            thisRecord.Height = thisRecord.MeshObj.position.y + thisW.height_curr;


                            // Runs after the text's stored point and mesh position reflect the Y
                            // move.
                            thisRecord.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            // Raised for each text moved along Y.
                            IsDirtyT = true;

                        }
                    }
                }
            }
        }
    }
}
