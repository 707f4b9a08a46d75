/*
 * Handles the camera buttons and fills the texture and Object3D combo boxes. Each press handler
 * first calls CancelDraw and DeleteACLine on thisW when it exists. It then calls one of the
 * thisCntrls movement methods while holding a lock on thisCntrls. The MouseUp and MouseLeave
 * handlers call the matching Cancel method, so every press pairs with a release or leave that
 * stops the same movement. The helpers below rebuild combo box items from thisW's registries,
 * declare shared routed commands, wrap UV cloning and hold a shared Random.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Vector_Functions_3D;
using System.Windows.Threading;
using _3dVectorDrawer.Properties;
using System.Linq;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>    

    public partial class MainWindow : Window

    {
        //to determine if a window of this type is already open
        public static bool IsWindowOpen<T>(string name = "") where T : Window
        {
            // With no name, any open window of type T counts; with a name, a window of type T must
            // also have a Name exactly equal to it. For example, if only a T named "b" is open,
            // IsWindowOpen<T>() is true and IsWindowOpen<T>("a") is false.
            return string.IsNullOrEmpty(name)
               ? Application.Current.Windows.OfType<T>().Any()
               : Application.Current.Windows.OfType<T>().Any(w => w.Name.Equals(name));
        }


        #region Activation Mouse Events

        #region Activation Mouse Events:

        /// <summary>
        /// Every MouseDown handler below follows the same two-step pattern, and only the thisCntrls
        /// call and its argument differ.
        /// </summary>
        private void btnMoveRight_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any draw in progress is cancelled and the line is deleted before the camera moves; a
            // null thisW skips this step but the movement still happens.
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                // The lock makes this start call run one at a time with the cancel calls in the
                // other handlers and with any other code that locks the same thisCntrls object.
                lock (thisCntrls)
                {
                    // The sign of the argument picks the direction: 2.0 here for right, -2.0 in
                    // the left handler, with the same magnitude.
                    thisCntrls.MoveSidewaysI(2.0);
                }
            }
        }

        private void btnMoveLeft_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.MoveSidewaysI(-2.0);
                }
            }
        }

        private void btnMoveDown_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    // Down passes moveDistance with 0 as the second argument, while up passes
                    // -moveDistance with 1, so both the sign and the second argument differ
                    // between the two buttons.
                    thisCntrls.DisplaceCameraI(moveDistance, 0);
                }
            }
        }

        private void btnMoveUp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.DisplaceCameraI(moveDistance * -1, 1);
                }
            }
        }

        private void btnLookUp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    // Look up passes 1.0 and look down passes -1.0 to the same moveUpOrDownI
                    // method.
                    thisCntrls.moveUpOrDownI(1.0);
                }
            }
        }

        private void btnLookDown_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.moveUpOrDownI(-1.0);
                }
            }
        }

        private void btnYDown_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    // Y down passes -1.0 and Y up passes 1.0 to moveVerticallyI.
                    thisCntrls.moveVerticallyI(-1.0);
                }
            }
        }

        private void btnYUp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.moveVerticallyI(1.0);
                }
            }
        }

        #endregion

        #region Deactivation Mouse Events
        /// <summary>
        /// Releasing a button calls the cancel method that pairs with its MouseDown call; left and
        /// right share CancelMoveSideways, up and down share CancelDisplaceCamera.
        /// </summary>
        private void btnMoveRight_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.CancelMoveSideways();
                }
            }
        }

        private void btnMoveLeft_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.CancelMoveSideways();
                }
            }
        }

        private void btnMoveDown_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.CancelDisplaceCamera();
                }
            }
        }

        private void btnMoveUp_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.CancelDisplaceCamera();
                }
            }
        }

        private void btnLookUp_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.cancelMoveUpOrDown();
                }
            }
        }

        private void btnLookDown_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (thisW != null)
            {
                thisW.CancelDraw();
                thisW.DeleteACLine();
            }

            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.cancelMoveUpOrDown();
                }
            }
        }

        /// <summary>
        /// Unlike the other release handlers, the Y buttons leave thisW alone and only cancel the
        /// vertical movement.
        /// </summary>
        private void btnYUp_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.cancelMoveVertically();
                }
            }
        }

        private void btnYDown_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (thisCntrls != null)
            {
                lock (thisCntrls)
                {
                    thisCntrls.cancelMoveVertically();
                }
            }
        }
        #endregion

        #region Mouse Leave Events
        /// <summary>
        /// Each MouseLeave handler repeats its button's release logic, so moving the pointer off a
        /// held button ends the movement just as releasing it would.
        /// </summary>
        private void btnMoveRight_MouseLeave(object sender, MouseEventArgs e)
        {
            // Any exception from the cancel calls is caught and discarded, so the leave event
            // never passes one on.
            try
            {
                if (thisW != null)
                {
                    thisW.CancelDraw();
                    thisW.DeleteACLine();
                }

                if (thisCntrls != null)
                {
                    lock (thisCntrls)
                    {
                        thisCntrls.CancelMoveSideways();
                    }
                }
            }
            catch { }
        }

        private void btnMoveLeft_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (thisW != null)
                {
                    thisW.CancelDraw();
                    thisW.DeleteACLine();
                }

                if (thisCntrls != null)
                {
                    lock (thisCntrls)
                    {
                        thisCntrls.CancelMoveSideways();
                    }
                }
            }
            catch { }

        }

        private void btnMoveDown_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (thisW != null)
                {
                    thisW.CancelDraw();
                    thisW.DeleteACLine();
                }

                if (thisCntrls != null)
                {
                    lock (thisCntrls)
                    {
                        thisCntrls.CancelDisplaceCamera();
                    }
                }
            }
            catch { }
        }

        private void btnMoveUp_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (thisW != null)
                {
                    thisW.CancelDraw();
                    thisW.DeleteACLine();
                }

                if (thisCntrls != null)
                {
                    lock (thisCntrls)
                    {
                        thisCntrls.CancelDisplaceCamera();
                    }
                }
            }
            catch { }
        }

        private void btnLookUp_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (thisW != null)
                {
                    thisW.CancelDraw();
                    thisW.DeleteACLine();
                }

                if (thisCntrls != null)
                {
                    lock (thisCntrls)
                    {
                        thisCntrls.cancelMoveUpOrDown();
                    }
                }
            }
            catch { }
        }

        private void btnLookDown_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (thisW != null)
                {
                    thisW.CancelDraw();
                    thisW.DeleteACLine();
                }

                if (thisCntrls != null)
                {
                    lock (thisCntrls)
                    {
                        thisCntrls.cancelMoveUpOrDown();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// As on release, the Y buttons skip the thisW calls when the pointer leaves.
        /// </summary>
        private void btnYUp_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (thisCntrls != null)
                {
                    lock (thisCntrls)
                    {
                        thisCntrls.cancelMoveVertically();
                    }
                }
            }
            catch { }
        }

        private void btnYDown_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (thisCntrls != null)
                {
                    lock (thisCntrls)
                    {
                        thisCntrls.cancelMoveVertically();
                    }
                }
            }
            catch { }
        }

        #endregion        
        #endregion

        /// <summary>
        /// Passes the event on to the parameterless Activate_App overload, so that overload can be
        /// attached where an (object, EventArgs) handler is expected.
        /// </summary>
        private void Activate_App(object sender, EventArgs eventArgs)
        {
            Activate_App();
        }

        /// <summary>
        /// Adds one item whose text is the highest TextureId in thisW.TextureRegistry. For example,
        /// ids 1, 4 and 2 give an item showing "4". Unlike the Object3D items it sets no Tag, and
        /// it does not check whether that id is already listed.
        /// </summary>
        private void AddTextureToComboBox()
        {
            ComboBoxItem thisTemp = new ComboBoxItem();
            thisTemp.Content =

                thisW.TextureRegistry.OrderByDescending(u => u.TextureId).FirstOrDefault().TextureId.ToString();

            ComTextures.Items.Add(thisTemp);
        }

        #region Region Commands
        /// <summary>
        /// These commands are static, so each one is a single instance shared by every MainWindow.
        /// </summary>
        public static RoutedCommand Command1 = new RoutedCommand();
        public static RoutedCommand Command2 = new RoutedCommand();
        public static RoutedCommand Command3 = new RoutedCommand();
        public static RoutedCommand Command4 = new RoutedCommand();
        public static RoutedCommand Command5 = new RoutedCommand();
        public static RoutedCommand Command6 = new RoutedCommand();
        public static RoutedCommand Command7 = new RoutedCommand();

        #endregion

        #region Show Texture 2D Area UV
        
        /// <summary>
        /// Returns whatever the item's own clone() returns; UVClone below does the same in
        /// expression-bodied form.
        /// </summary>
        private static UV CloneUV(UV xl)
        {
            return xl.clone();
        }


        private static UV UVClone(UV item) => item.clone();
        #endregion

        #region Sub 2 Get PARSE as Integer
        //========================================
        private static int GetAsInteger(string xs) => Convert.ToInt32(xs);
        #endregion

        /// <summary>
        /// Rebuilds Obj3DSel from scratch: it clears the list, adds a selected placeholder, then
        /// adds one item for each distinct Object3DId in thisW.ObjectsRegistry, keeping registry
        /// order.
        /// </summary>
        private void AddObject3DToComboBox()
        {
            Obj3DSel.Items.Clear();

            ComboBoxItem selTemp = new ComboBoxItem();
            selTemp.Content = "Select Object3D";
            // The placeholder's Tag is the string "-1", and every other item's Tag is also a
            // string, so the duplicate check compares strings only.
            selTemp.Tag = "-1";
            selTemp.IsSelected = true;

            Obj3DSel.Items.Add(selTemp);

            // For example, registry ids 3, 5, 3 give the items placeholder, 3, 5, because the
            // second 3 finds a matching Tag.
            foreach (Vector_Functions_3D.Object3DRegistry item in thisW.ObjectsRegistry)
            {
                bool found = false;

                // Each registry entry is checked against every item already in the list, including
                // the placeholder, so an id whose string form is "-1" would be treated as already
                // present and skipped.
                foreach (ComboBoxItem comboItem in Obj3DSel.Items)
                {
                    if (comboItem.Tag.ToString() == item.Object3DId.ToString())
                    {
                        found = true;
                    }
                }

                if (!found)
                {
                    selTemp = new ComboBoxItem();
                    // Content holds the id value itself for display, while Tag holds its string
                    // form for the comparison above.
                    selTemp.Content = item.Object3DId;
                    selTemp.Tag = item.Object3DId.ToString();
                    Obj3DSel.Items.Add(selTemp);
                }
            }
        }
        #region random
        /// <summary>
        /// One Random instance is created for the class and shared by all MainWindow instances.
        /// </summary>
        static Random random = new Random();

        #endregion
    }
}
