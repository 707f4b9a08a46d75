/*
 * Rotates each line, polygon and text whose GroupId is listed by a chosen 3D object about the X,
 * then Y, then Z axis. It also handles the toolbar text boxes that set drawing parameters when
 * Enter is pressed. The rotation handler reads the object and the pivot mode from two combo boxes
 * and one angle from each of three text boxes. For every non-zero angle it picks a pivot, turns
 * each matching item's geometry, orbits the item's position around the pivot, refreshes Height and
 * derived values, and raises the dirty flag for that kind of item. The key handlers parse the box
 * text, store it on this window, on thisW or on canvas_draw, and flash the box orange for 1.5
 * seconds using a worker thread that hands the reset back to the UI thread; most of them also move
 * focus to canvas_draw on Escape.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using Vector_Functions_3D;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Windows.Automation.Peers;
using System.Linq;
using Geometry = Vector_Functions_3D.Geometry;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 3D Objects Functions

        #region Transform Functions

        /// <summary>
        /// Applies up to three rotations in the order X, Y, Z, one for each axis text box. Each
        /// axis pass looks up the group again and rebuilds the pivot from positions as the previous
        /// pass left them, so in bounding-box mode the Y turn pivots on the center of the items
        /// already turned about X. Early returns keep what was done before them: X "30", Y "abc", Z
        /// "10" applies only the X rotation.
        /// </summary>
        private void Object3DCommitRotationBtn_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                var messageBoxResult = MessageBox.Show("Start a new drawing before using Object 3D Rotation Tool", "Can't use Object 3D Rotation Tool", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            double xVal = 0;
            // The selected combo item's Tag carries the 3D object id; -1 marks the entry that
            // names no object and is rejected just below.
            System.Windows.Controls.ComboBoxItem objectItem = (System.Windows.Controls.ComboBoxItem)Obj3DSel.SelectedItem;
            int objIdRot = Convert.ToInt16(objectItem.Tag);

            if (objIdRot == -1)
            {
                var messageBoxResult = MessageBox.Show("Select a valid object 3D Id before attempting to use the rotation function", "Can't use Object 3D Rotation Tool", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            xVal = 0;
            // An X box that does not parse as a double ends the whole handler, so the Y and Z
            // boxes are never read; an entry of 0 instead skips only the X pass.
            if (!double.TryParse(txtRotateXBy.Text, out xVal))
            {
                return;
            }

            // now rotate based on axis of choice (x values)
            bool isGroupBoundingBox = true;
            System.Windows.Controls.ComboBoxItem typeItem = (System.Windows.Controls.ComboBoxItem)Obj3DRotSel.SelectedItem;
            // Tag 1 makes the pivot the center of the group's bounding box; any other tag pivots
            // about thisW.Axis_master.position.
            int rotationType = Convert.ToInt16(typeItem.Tag);

            if (rotationType == 1)
            {
                isGroupBoundingBox = true;
            }
            else
            {
                isGroupBoundingBox = false;
            }

            // This stays null outside bounding-box mode, where the loops below take Axis_master
            // instead, so it is read only when it was set.
            Vector3 boundingBoxCenter = null;
            // A zero angle skips the pass entirely, so geometry, positions, Height and the dirty
            // flags stay as they were for this axis.
            if (xVal != 0)
            {
                // we need to find out the bounding box of the object3d group before we start using it here
                Object3DRegistry groupToProcess = null;

                if (isGroupBoundingBox)
                {
                    // Only the items' position points are added, not their geometry vertices, so
                    // the box spans the items' origins; a large mesh whose origin sits at one
                    // corner does not pull the pivot toward its bulk.
                    Geometry geomObj3D = new Geometry();

                    // The Object3DRegistry with the selected id supplies GroupsIds, the one
                    // membership test used for lines, polygons and texts alike.
                    groupToProcess = thisW.ObjectsRegistry.Find(q => q.Object3DId == objIdRot);

                    // Any of the three registries may be null when no item of that kind exists; a
                    // null registry just adds no points to the box.
                    if (thisW.LinesRegistry != null)
                    {
                        foreach (LineRegistry pR in thisW.LinesRegistry)
                        {
                            if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                            {
                                // this object might need processing
                                geomObj3D.AddVertex(pR.LineObj.position);
                            }
                        }
                    }

                    if (thisW.PolygonsRegistry != null)
                    {
                        foreach (PolygonRegistry pR in thisW.PolygonsRegistry)
                        {
                            if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                            {
                                // this object might need processing
                                geomObj3D.AddVertex(pR.MeshObj.position);
                            }
                        }
                    }

                    if (thisW.TextsRegistry != null)
                    {
                        foreach (TextRegistry pR in thisW.TextsRegistry)
                        {
                            if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                            {
                                // this object might need processing
                                geomObj3D.AddVertex(pR.MeshObj.position);
                            }
                        }
                    }
                    // The box is computed only after all points are in, and its center becomes the
                    // pivot; origins (0,0,0) and (4,2,0) span a box from min (0,0,0) to max
                    // (4,2,0) whose center is (2,1,0).
                    geomObj3D.computeBoundingBox();
                    boundingBoxCenter = geomObj3D.boundingBox.center();
                }



                // now we iterate through other objects and rotate them
                groupToProcess = thisW.ObjectsRegistry.Find(q => q.Object3DId == objIdRot);

                if (thisW.LinesRegistry != null)
                {
                    foreach (LineRegistry pR in thisW.LinesRegistry)
                    {
                        if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                        {
                            // this object needs processing
                            Quaternion quat = new Quaternion();
                            Vector3 posObj3d = isGroupBoundingBox ? boundingBoxCenter : thisW.Axis_master.position;
                            Vector3 vectorX, vectorY, vectorZ;
                            vectorX = new Vector3(1, 0, 0);
                            vectorY = new Vector3(0, 1, 0);
                            vectorZ = new Vector3(0, 0, 1);
                            quat.setFromAxisAngle(vectorX, xVal);
                            // Rotates the line's geometry about its own local origin; without this
                            // step the line would only be carried around the pivot without turning
                            // to face the new direction.
                            pR.LineObj.geometry.applyMatrix(new Matrix4().setRotationFromQuaternion(quat));
                            // Subtract, rotate, add back: shifting so the pivot sits at zero makes
                            // the quaternion orbit the position around the pivot instead of around
                            // the world origin. Geometry and position turning by the same
                            // quaternion is what keeps the whole group rigid.
                            pR.LineObj.position.sub(posObj3d);
                            pR.LineObj.position.applyQuaternion(quat);
                            pR.LineObj.position.add(posObj3d);
                            // Height is rebuilt from the rotated y plus the current drawing
                            // height, e.g. y 1.5 with height_curr 2 gives 3.5. It is set before
                            // recomputeValues runs, which receives the master axis position and
                            // the same height_curr.
                            pR.Height = pR.LineObj.position.y + thisW.height_curr;
                            pR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            // Raised only when at least one line belongs to the group; with no
                            // matching line the flag keeps its earlier value.
                            IsDirtyL = true;
                        }
                    }
                }

                // Polygons get the same rotation through MeshObj rather than LineObj and raise
                // IsDirtyP instead.
                if (thisW.PolygonsRegistry != null)
                {
                    foreach (PolygonRegistry pR in thisW.PolygonsRegistry)
                    {
                        if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                        {
                            // this object needs processing
                            Quaternion quat = new Quaternion();
                            Vector3 posObj3d = isGroupBoundingBox ? boundingBoxCenter : thisW.Axis_master.position;
                            Vector3 vectorX, vectorY, vectorZ;
                            vectorX = new Vector3(1, 0, 0);
                            vectorY = new Vector3(0, 1, 0);
                            vectorZ = new Vector3(0, 0, 1);
                            quat.setFromAxisAngle(vectorX, xVal);
                            pR.MeshObj.geometry.applyMatrix(new Matrix4().setRotationFromQuaternion(quat));
                            pR.MeshObj.position.sub(posObj3d);
                            pR.MeshObj.position.applyQuaternion(quat);
                            pR.MeshObj.position.add(posObj3d);
                            pR.Height = pR.MeshObj.position.y + thisW.height_curr;
                            pR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            IsDirtyP = true;
                        }
                    }
                }

                // Texts are handled through MeshObj exactly as polygons are, raising IsDirtyT.
                if (thisW.TextsRegistry != null)
                {
                    foreach (TextRegistry pR in thisW.TextsRegistry)
                    {
                        if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                        {
                            // this object needs processing
                            Quaternion quat = new Quaternion();
                            Vector3 posObj3d = isGroupBoundingBox ? boundingBoxCenter : thisW.Axis_master.position;
                            Vector3 vectorX, vectorY, vectorZ;
                            vectorX = new Vector3(1, 0, 0);
                            vectorY = new Vector3(0, 1, 0);
                            vectorZ = new Vector3(0, 0, 1);
                            quat.setFromAxisAngle(vectorX, xVal);
                            pR.MeshObj.geometry.applyMatrix(new Matrix4().setRotationFromQuaternion(quat));
                            pR.MeshObj.position.sub(posObj3d);
                            pR.MeshObj.position.applyQuaternion(quat);
                            pR.MeshObj.position.add(posObj3d);
                            pR.Height = pR.MeshObj.position.y + thisW.height_curr;
                            pR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            IsDirtyT = true;
                        }
                    }
                }
            }

            // The same angle variable is reused for Y. A Y box that fails to parse returns here
            // after the X pass has already moved the items, and the Z box is never read.
            xVal = 0;
            if (!double.TryParse(txtRotateYBy.Text, out xVal))
            {
                return;
            }

            // now rotate based on axis of choice (y values)
            if (rotationType == 1)
            {
                isGroupBoundingBox = true;
            }
            else
            {
                isGroupBoundingBox = false;
            }

            // Cleared so the X pass's pivot is not carried over; in bounding-box mode it is
            // rebuilt below from the positions the X pass produced.
            boundingBoxCenter = null;
            if (xVal != 0)
            {
                // we need to find out the bounding box of the object3d group before we start using it here
                Object3DRegistry groupToProcess = null;

                if (isGroupBoundingBox)
                {
                    Geometry geomObj3D = new Geometry();

                    groupToProcess = thisW.ObjectsRegistry.Find(q => q.Object3DId == objIdRot);

                    if (thisW.LinesRegistry != null)
                    {
                        foreach (LineRegistry pR in thisW.LinesRegistry)
                        {
                            if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                            {
                                // this object might need processing
                                geomObj3D.AddVertex(pR.LineObj.position);
                            }
                        }
                    }

                    if (thisW.PolygonsRegistry != null)
                    {
                        foreach (PolygonRegistry pR in thisW.PolygonsRegistry)
                        {
                            if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                            {
                                // this object might need processing
                                geomObj3D.AddVertex(pR.MeshObj.position);
                            }
                        }
                    }

                    if (thisW.TextsRegistry != null)
                    {
                        foreach (TextRegistry pR in thisW.TextsRegistry)
                        {
                            if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                            {
                                // this object might need processing
                                geomObj3D.AddVertex(pR.MeshObj.position);
                            }
                        }
                    }
                    // Because the X pass may have moved the origins, this Y pivot can differ from
                    // the X pivot even for the same group.
                    geomObj3D.computeBoundingBox();
                    boundingBoxCenter = geomObj3D.boundingBox.center();
                }



                // now we iterate through other objects and rotate them
                groupToProcess = thisW.ObjectsRegistry.Find(q => q.Object3DId == objIdRot);

                if (thisW.LinesRegistry != null)
                {
                    foreach (LineRegistry pR in thisW.LinesRegistry)
                    {
                        if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                        {
                            // this object needs processing
                            Quaternion quat = new Quaternion();
                            Vector3 posObj3d = isGroupBoundingBox ? boundingBoxCenter : thisW.Axis_master.position;
                            Vector3 vectorX, vectorY, vectorZ;
                            vectorX = new Vector3(1, 0, 0);
                            vectorY = new Vector3(0, 1, 0);
                            vectorZ = new Vector3(0, 0, 1);
                            // Same sequence as the X pass, with the Y unit axis.
                            quat.setFromAxisAngle(vectorY, xVal);
                            pR.LineObj.geometry.applyMatrix(new Matrix4().setRotationFromQuaternion(quat));
                            // Worked case with pivot (2,0,0) and position (3,0,0): subtracting
                            // gives (1,0,0), a half turn about Y gives (-1,0,0), and adding the
                            // pivot back gives (1,0,0), the mirror point across the pivot.
                            pR.LineObj.position.sub(posObj3d);
                            pR.LineObj.position.applyQuaternion(quat);
                            pR.LineObj.position.add(posObj3d);
                            pR.Height = pR.LineObj.position.y + thisW.height_curr;
                            pR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            IsDirtyL = true;
                        }
                    }
                }

                if (thisW.PolygonsRegistry != null)
                {
                    foreach (PolygonRegistry pR in thisW.PolygonsRegistry)
                    {
                        if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                        {
                            // this object needs processing
                            Quaternion quat = new Quaternion();
                            Vector3 posObj3d = isGroupBoundingBox ? boundingBoxCenter : thisW.Axis_master.position;
                            Vector3 vectorX, vectorY, vectorZ;
                            vectorX = new Vector3(1, 0, 0);
                            vectorY = new Vector3(0, 1, 0);
                            vectorZ = new Vector3(0, 0, 1);
                            quat.setFromAxisAngle(vectorY, xVal);
                            pR.MeshObj.geometry.applyMatrix(new Matrix4().setRotationFromQuaternion(quat));
                            pR.MeshObj.position.sub(posObj3d);
                            pR.MeshObj.position.applyQuaternion(quat);
                            pR.MeshObj.position.add(posObj3d);
                            pR.Height = pR.MeshObj.position.y + thisW.height_curr;
                            pR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            IsDirtyP = true;
                        }
                    }
                }

                if (thisW.TextsRegistry != null)
                {
                    foreach (TextRegistry pR in thisW.TextsRegistry)
                    {
                        if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                        {
                            // this object needs processing
                            Quaternion quat = new Quaternion();
                            Vector3 posObj3d = isGroupBoundingBox ? boundingBoxCenter : thisW.Axis_master.position;
                            Vector3 vectorX, vectorY, vectorZ;
                            vectorX = new Vector3(1, 0, 0);
                            vectorY = new Vector3(0, 1, 0);
                            vectorZ = new Vector3(0, 0, 1);
                            quat.setFromAxisAngle(vectorY, xVal);
                            pR.MeshObj.geometry.applyMatrix(new Matrix4().setRotationFromQuaternion(quat));
                            pR.MeshObj.position.sub(posObj3d);
                            pR.MeshObj.position.applyQuaternion(quat);
                            pR.MeshObj.position.add(posObj3d);
                            pR.Height = pR.MeshObj.position.y + thisW.height_curr;
                            pR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            IsDirtyT = true;
                        }
                    }
                }
            }

            // A Z box that fails to parse returns here with the X and Y turns already applied.
            xVal = 0;
            if (!double.TryParse(txtRotateZBy.Text, out xVal))
            {
                return;
            }

            // now rotate based on axis of choice (z values)
            if (rotationType == 1)
            {
                isGroupBoundingBox = true;
            }
            else
            {
                isGroupBoundingBox = false;
            }

            // Cleared again so that in bounding-box mode the Z pivot comes from positions after
            // both the X and Y passes.
            boundingBoxCenter = null;
            if (xVal != 0)
            {
                // we need to find out the bounding box of the object3d group before we start using it here
                Object3DRegistry groupToProcess = null;

                if (isGroupBoundingBox)
                {
                    Geometry geomObj3D = new Geometry();

                    groupToProcess = thisW.ObjectsRegistry.Find(q => q.Object3DId == objIdRot);

                    if (thisW.LinesRegistry != null)
                    {
                        foreach (LineRegistry pR in thisW.LinesRegistry)
                        {
                            if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                            {
                                // this object might need processing
                                geomObj3D.AddVertex(pR.LineObj.position);
                            }
                        }
                    }

                    if (thisW.PolygonsRegistry != null)
                    {
                        foreach (PolygonRegistry pR in thisW.PolygonsRegistry)
                        {
                            if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                            {
                                // this object might need processing
                                geomObj3D.AddVertex(pR.MeshObj.position);
                            }
                        }
                    }

                    if (thisW.TextsRegistry != null)
                    {
                        foreach (TextRegistry pR in thisW.TextsRegistry)
                        {
                            if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                            {
                                // this object might need processing
                                geomObj3D.AddVertex(pR.MeshObj.position);
                            }
                        }
                    }
                    geomObj3D.computeBoundingBox();
                    boundingBoxCenter = geomObj3D.boundingBox.center();
                }



                // now we iterate through other objects and rotate them
                groupToProcess = thisW.ObjectsRegistry.Find(q => q.Object3DId == objIdRot);

                if (thisW.LinesRegistry != null)
                {
                    foreach (LineRegistry pR in thisW.LinesRegistry)
                    {
                        if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                        {
                            // this object needs processing
                            Quaternion quat = new Quaternion();
                            Vector3 posObj3d = isGroupBoundingBox ? boundingBoxCenter : thisW.Axis_master.position;
                            Vector3 vectorX, vectorY, vectorZ;
                            vectorX = new Vector3(1, 0, 0);
                            vectorY = new Vector3(0, 1, 0);
                            vectorZ = new Vector3(0, 0, 1);
                            // Same sequence with the Z unit axis; for example a quarter turn about
                            // Z around pivot (0,0,0) carries a position at (1,0,0) to (0,1,0),
                            // keeping its y-independent distance from the axis.
                            quat.setFromAxisAngle(vectorZ, xVal);
                            pR.LineObj.geometry.applyMatrix(new Matrix4().setRotationFromQuaternion(quat));
                            pR.LineObj.position.sub(posObj3d);
                            pR.LineObj.position.applyQuaternion(quat);
                            pR.LineObj.position.add(posObj3d);
                            pR.Height = pR.LineObj.position.y + thisW.height_curr;
                            pR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            IsDirtyL = true;
                        }
                    }
                }

                if (thisW.PolygonsRegistry != null)
                {
                    foreach (PolygonRegistry pR in thisW.PolygonsRegistry)
                    {
                        if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                        {
                            // this object needs processing
                            Quaternion quat = new Quaternion();
                            Vector3 posObj3d = isGroupBoundingBox ? boundingBoxCenter : thisW.Axis_master.position;
                            Vector3 vectorX, vectorY, vectorZ;
                            vectorX = new Vector3(1, 0, 0);
                            vectorY = new Vector3(0, 1, 0);
                            vectorZ = new Vector3(0, 0, 1);
                            quat.setFromAxisAngle(vectorZ, xVal);
                            pR.MeshObj.geometry.applyMatrix(new Matrix4().setRotationFromQuaternion(quat));
                            pR.MeshObj.position.sub(posObj3d);
                            pR.MeshObj.position.applyQuaternion(quat);
                            pR.MeshObj.position.add(posObj3d);
                            pR.Height = pR.MeshObj.position.y + thisW.height_curr;
                            pR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            IsDirtyP = true;
                        }
                    }
                }

                if (thisW.TextsRegistry != null)
                {
                    foreach (TextRegistry pR in thisW.TextsRegistry)
                    {
                        if (groupToProcess.GroupsIds.Contains(pR.GroupId))
                        {
                            // this object needs processing
                            Quaternion quat = new Quaternion();
                            Vector3 posObj3d = isGroupBoundingBox ? boundingBoxCenter : thisW.Axis_master.position;
                            Vector3 vectorX, vectorY, vectorZ;
                            vectorX = new Vector3(1, 0, 0);
                            vectorY = new Vector3(0, 1, 0);
                            vectorZ = new Vector3(0, 0, 1);
                            quat.setFromAxisAngle(vectorZ, xVal);
                            pR.MeshObj.geometry.applyMatrix(new Matrix4().setRotationFromQuaternion(quat));
                            pR.MeshObj.position.sub(posObj3d);
                            pR.MeshObj.position.applyQuaternion(quat);
                            pR.MeshObj.position.add(posObj3d);
                            pR.Height = pR.MeshObj.position.y + thisW.height_curr;
                            pR.recomputeValues(thisW.Axis_master.position, thisW.height_curr);

                            IsDirtyT = true;
                        }
                    }
                }
            }
        }

        #endregion Transform Functions

        /// <summary>
        /// On Enter, sets the measure unit number from integer text, e.g. "12"; text such as "1.5"
        /// or an empty box is ignored with no feedback. Unlike most handlers here it does not need
        /// thisW, and it also copies the value to canvas_draw when that exists, so both hold the
        /// same number.
        /// </summary>
        private void txtMeasNum_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // only proceed if you can parse an int value
                int intValue = 0;

                // TryParse runs first so the Convert call below cannot throw for this text; both
                // read it with the current culture's number format.
                if (!int.TryParse(((TextBox)sender).Text, out intValue))
                {
                    return;
                }

                int TestValue = Convert.ToInt32(((TextBox)sender).Text);
                this.CurrentMeasureUnitNumber = TestValue;

                if (this.canvas_draw != null)
                {
                    this.canvas_draw.CurrentMeasureUnitNumber = TestValue;
                }

                // Variables to pass in thread functions
                TextBox thisTxt = null;
                thisTxt = (TextBox)sender;
                // The orange background confirms that the value was accepted and stored.
                thisTxt.Background = Brushes.DarkOrange;
                // A worker thread waits 1500 ms so the UI thread stays responsive, then
                // Dispatcher.Invoke runs the reset on the UI thread that owns the TextBox; setting
                // Background straight from the worker would throw.
                Thread myThread = new Thread(new ThreadStart(delegate ()
                {
                    Thread.Sleep(1500);
                    thisTxt.Dispatcher.Invoke((Action)(() =>
                    {
                        thisTxt.Background = Brushes.White;
                    }));
                }));
                myThread.Start();
            }
            else if (e.Key == Key.Escape)
            {
                // Escape takes keyboard focus off the box and gives it to canvas_draw; Focusable
                // is set first because Focus() does nothing on an element that cannot take focus.
                // Marking the event handled stops the key from reaching later handlers.
                Keyboard.ClearFocus();
                this.canvas_draw.Focusable = true;
                this.canvas_draw.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// On Enter, sets thisW.ACThreshold from double text, e.g. "0.25"; without a started
        /// drawing the Enter branch does nothing. After a successful entry focus returns to
        /// canvas_draw at once, and Escape or either Ctrl key also moves focus out of the box to
        /// canvas_draw.
        /// </summary>
        private void txtACDis_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (thisW != null && e.Key == Key.Return)
            {
                // only proceed if you can parse a double value
                double intValue = 0;

                if (!double.TryParse(((TextBox)sender).Text, out intValue))
                {
                    return;
                }

                // Parsed a second time with Convert; the TryParse above already proved the text
                // valid in the current culture.
                double TestValue = Convert.ToDouble(((TextBox)sender).Text);
                thisW.ACThreshold = TestValue;
                
                // Variables to pass in thread functions
                TextBox thisTxt = null;
                thisTxt = (TextBox)sender;
                thisTxt.Background = Brushes.DarkOrange;
                Thread myThread = new Thread(new ThreadStart(delegate ()
                {
                    Thread.Sleep(1500);
                    thisTxt.Dispatcher.Invoke((Action)(() =>
                    {
                        thisTxt.Background = Brushes.White;
                    }));
                }));
                myThread.Start();
                // Unlike the integer handlers, a successful Enter here also leaves the box, while
                // the orange flash still finishes on it.
                Keyboard.ClearFocus();
                this.canvas_draw.Focusable = true;
                this.canvas_draw.Focus();
            }
            else if (e.Key == Key.Escape || e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                Keyboard.ClearFocus();
                this.canvas_draw.Focusable = true;
                this.canvas_draw.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Behaves exactly like txtACDis_PreviewKeyDown and writes the same thisW.ACThreshold, so
        /// whichever box commits last decides the value.
        /// </summary>
        private void txtACDis_PreviewKeyDown2(object sender, KeyEventArgs e)
        {
            if (thisW != null && e.Key == Key.Return)
            {
                // only proceed if you can parse a double value
                double intValue = 0;

                if (!double.TryParse(((TextBox)sender).Text, out intValue))
                {
                    return;
                }

                double TestValue = Convert.ToDouble(((TextBox)sender).Text);
                thisW.ACThreshold = TestValue;

                // Variables to pass in thread functions
                TextBox thisTxt = null;
                thisTxt = (TextBox)sender;
                thisTxt.Background = Brushes.DarkOrange;
                Thread myThread = new Thread(new ThreadStart(delegate ()
                {
                    Thread.Sleep(1500);
                    thisTxt.Dispatcher.Invoke((Action)(() =>
                    {
                        thisTxt.Background = Brushes.White;
                    }));
                }));
                myThread.Start();
                Keyboard.ClearFocus();
                this.canvas_draw.Focusable = true;
                this.canvas_draw.Focus();
            }
            else if (e.Key == Key.Escape || e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                Keyboard.ClearFocus();
                this.canvas_draw.Focusable = true;
                this.canvas_draw.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// A third handler with the same behavior and the same target field as the two above.
        /// </summary>
        private void txtACDis_PreviewKeyDown3(object sender, KeyEventArgs e)
        {
            if (thisW != null && e.Key == Key.Return)
            {
                // only proceed if you can parse a double value
                double intValue = 0;

                if (!double.TryParse(((TextBox)sender).Text, out intValue))
                {
                    return;
                }

                double TestValue = Convert.ToDouble(((TextBox)sender).Text);
                thisW.ACThreshold = TestValue;

                // Variables to pass in thread functions
                TextBox thisTxt = null;
                thisTxt = (TextBox)sender;
                thisTxt.Background = Brushes.DarkOrange;
                Thread myThread = new Thread(new ThreadStart(delegate ()
                {
                    Thread.Sleep(1500);
                    thisTxt.Dispatcher.Invoke((Action)(() =>
                    {
                        thisTxt.Background = Brushes.White;
                    }));
                }));
                myThread.Start();
                Keyboard.ClearFocus();
                this.canvas_draw.Focusable = true;
                this.canvas_draw.Focus();
            }
            else if (e.Key == Key.Escape || e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                Keyboard.ClearFocus();
                this.canvas_draw.Focusable = true;
                this.canvas_draw.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// On Enter, sets moveDistance on this window; it does not depend on thisW, so it works
        /// before a drawing is started. It is the only handler here that reports bad input with a
        /// message box, and it has no Escape branch, so Escape leaves focus in the box.
        /// </summary>
        private void txtMoveDistance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // only proceed if you can parse a double value
                double intValue = 0;

                if (!double.TryParse(((TextBox)sender).Text, out intValue))
                {
                    var messageBoxResult = MessageBox.Show("Please enter a valid value for distance", "Incorrect Distance Value", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }

                double TestValue = Convert.ToDouble(((TextBox)sender).Text);
                this.moveDistance = TestValue; ;

                // Variables to pass in thread functions
                TextBox thisTxt = null;
                thisTxt = (TextBox)sender;
                thisTxt.Background = Brushes.DarkOrange;
                Thread myThread = new Thread(new ThreadStart(delegate ()
                {
                    Thread.Sleep(1500);
                    thisTxt.Dispatcher.Invoke((Action)(() =>
                    {
                        thisTxt.Background = Brushes.White;
                    }));
                }));
                myThread.Start();
            }
        }

        /// <summary>
        /// On Enter, sets thisW.CurrentGroup from integer text; "3" is accepted, while "3a" or
        /// "3.0" is ignored, as is any entry made before a drawing exists.
        /// </summary>
        private void txtGroup_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (thisW != null && e.Key == Key.Return)
            {
                // only proceed if you can parse an int value
                int intValue = 0;

                if (!int.TryParse(((TextBox)sender).Text, out intValue))
                {
                    return;
                }

                int TestValue = Convert.ToInt32(((TextBox)sender).Text);
                thisW.CurrentGroup = TestValue;

                // Variables to pass in thread functions
                TextBox thisTxt = null;
                thisTxt = (TextBox)sender;
                thisTxt.Background = Brushes.DarkOrange;
                Thread myThread = new Thread(new ThreadStart(delegate ()
                {
                    Thread.Sleep(1500);
                    thisTxt.Dispatcher.Invoke((Action)(() =>
                    {
                        thisTxt.Background = Brushes.White;
                    }));
                }));
                myThread.Start();
            }
            else if (e.Key == Key.Escape)
            {
                Keyboard.ClearFocus();
                this.canvas_draw.Focusable = true;
                this.canvas_draw.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selecting all text on mouse capture and again on keyboard focus means typing replaces
        /// the whole value whether the box is reached by a click or by Tab.
        /// </summary>
        private void txtZAxis_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var txt = (TextBox)sender;
            txt.SelectAll();
        }

        private void txtZAxis_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var txt = (TextBox)sender;
            txt.SelectAll();
        }

        /// <summary>
        /// The same select-all pair of handlers for the Y box.
        /// </summary>
        private void txtYAxis_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var txt = (TextBox)sender;
            txt.SelectAll();
        }

        private void txtYAxis_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var txt = (TextBox)sender;
            txt.SelectAll();
        }

        /// <summary>
        /// The same select-all pair of handlers for the X box.
        /// </summary>
        private void txtXAxis_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var txt = (TextBox)sender;
            txt.SelectAll();
        }

        private void txtXAxis_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var txt = (TextBox)sender;
            txt.SelectAll();
        }

        /// <summary>
        /// On Enter, stores the box text as thisW.CurrentText; an empty box is ignored. The orange
        /// flash runs even when no drawing exists and so nothing was stored.
        /// </summary>
        private void txtTextValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // only proceed if there is some text
                if(string.IsNullOrEmpty(((TextBox)sender).Text))
                {
                    return;
                }

               
                // The text is kept exactly as typed, surrounding spaces included; IsNullOrEmpty
                // does not reject a box holding only spaces, so " " is stored as the current text.
                string value = ((TextBox)sender).Text;

                if(thisW != null)
                {
                    thisW.CurrentText = value;
                }

                // Variables to pass in thread functions
                TextBox thisTxt = null;
                thisTxt = (TextBox)sender;
                thisTxt.Background = Brushes.DarkOrange;
                Thread myThread = new Thread(new ThreadStart(delegate ()
                {
                    Thread.Sleep(1500);
                    thisTxt.Dispatcher.Invoke((Action)(() =>
                    {
                        thisTxt.Background = Brushes.White;
                    }));
                }));
                myThread.Start();
            }
            else if (e.Key == Key.Escape)
            {
                Keyboard.ClearFocus();
                this.canvas_draw.Focusable = true;
                this.canvas_draw.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// On Enter, sets thisW.CurrentLineWidth from double text, e.g. "2.5" gives a width of 2.5;
        /// the text is read with the current culture's number format, and no range is checked, so 0
        /// or a negative value is stored as entered.
        /// </summary>
        private void txtThickness_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (thisW != null && e.Key == Key.Return)
            {
                // only proceed if you can parse a double value
                double intValue = 0;

                if (!double.TryParse(((TextBox)sender).Text, out intValue))
                {
                    return;
                }

                double TestValue = Convert.ToDouble(((TextBox)sender).Text);
                thisW.CurrentLineWidth = TestValue;

                // Variables to pass in thread functions
                TextBox thisTxt = null;
                thisTxt = (TextBox)sender;
                thisTxt.Background = Brushes.DarkOrange;
                Thread myThread = new Thread(new ThreadStart(delegate ()
                {
                    Thread.Sleep(1500);
                    thisTxt.Dispatcher.Invoke((Action)(() =>
                    {
                        thisTxt.Background = Brushes.White;
                    }));
                }));
                myThread.Start();
            }
            else if (e.Key == Key.Escape)
            {
                Keyboard.ClearFocus();
                this.canvas_draw.Focusable = true;
                this.canvas_draw.Focus();
                e.Handled = true;
            }
        }

        #endregion 3D Objects Functions
    }
}
