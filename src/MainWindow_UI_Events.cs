using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.ComponentModel;
using System.Numerics;
using System.Runtime.Serialization.Formatters.Binary;

using Vector_Functions_3D;
using WinForms = System.Windows.Forms;
using Color = System.Windows.Media.Color;
using TextBox = System.Windows.Controls.TextBox;
using Point = System.Windows.Point;
using Vector3 = System.Numerics.Vector3;
using Line = Vector_Functions_3D.Line;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using RadioButton = System.Windows.Controls.RadioButton;
using ColorDialog = System.Windows.Forms.ColorDialog;
using AutoUpdaterDotNET;
using _3dVectorDrawer.UserControls;
using _3dVectorDrawer.WPFAnimatedGif;

namespace _3dVectorDrawer
{
    public partial class MainWindow : Window
    {
        #region Color/Property Events
        private void xColorCoor_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            // This handler can fire while the window is still being built, before thisW or its
            // renderer exists, so both are checked before the context is touched.
            if (thisW != null)
            {
                if (thisW.renderer != null)
                {
                    // The colour is read from the picker rather than from e, so the value stored
                    // is whatever the picker holds at this moment.
                    thisW.renderer._context.CurrentCoordinatesColor = pickCoorColor.SelectedColorPropertyValue;
                }
            }
        }

        private void xColorFaceCount_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            // canvas_draw may not exist yet when the picker raises its first change, so the new
            // colour is dropped until then.
            if (canvas_draw != null)
            {
                canvas_draw.CurrentFaceCountColor = pickFaceCountColor.SelectedColorPropertyValue;
            }
        }

        private void xColorLineCount_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            if (canvas_draw != null)
            {
                canvas_draw.CurrentLineCountColor = pickLineCountColor.SelectedColorPropertyValue;
            }
        }

        private void xColorLightCount_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<Color> e)
        {
            if (canvas_draw != null)
            {
                canvas_draw.CurrentLightCountColor = pickLightCountColor.SelectedColorPropertyValue;
            }
        }

        #endregion

        #region Texture Tab Events

        private void btnUVMapConfigure_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 of ComTextures is the colour-only entry, which has no image to map, so the
            // dialog stops here before reading SelectedItem.
            if (ComTextures.SelectedIndex == 0)
            {
                MessageBoxResult run = MessageBox.Show("UV Configurator is not necessary for color only textures.", "Unable to Use UV Configurator", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            else
            {
                string txtTextureId = ((ComboBoxItem)ComTextures.SelectedItem).Content.ToString();
                // Matches the texture by the text shown in the selected combo box item, so the
                // item content must equal the registry's TextureId as text. Find returns null when
                // nothing matches, and then no configurator opens.
                TextureRegistry t = thisW.TextureRegistry.Find( (TextureRegistry t1)=> t1.TextureId.ToString() == txtTextureId );
                if (t != null)
                {
                    UVConfigurator thisU = new UVConfigurator();
                    thisU.imgSrc = t.ImageSource;
                    thisU.thisMainWindow = this;
                    thisU.thisT = t;

                    // When thisW is null the configurator opens with its ConfiguratorType left at
                    // whatever the UVConfigurator sets by default.
                    if (thisW != null)
                    {
                        // Only a side count of exactly 3 selects the triangle layout. Every other
                        // value, including 0 or counts above 4, falls through to the quad layout.
                        if (thisW.TempPolySides == 3)
                            thisU.ConfiguratorType = UVConfigurator.UVType.Face3;
                        else
                            thisU.ConfiguratorType = UVConfigurator.UVType.Face4;
                    }
                    // Show is non-modal, so the main window stays usable and each click opens
                    // another configurator for the same registry entry.
                    thisU.Show();
                }
            }
        }
        #endregion



        #region Object Tab Events

        private void lineRegistryBtn_Click(object sender, RoutedEventArgs e)
        {
            // Every editor works on the current drawing through thisMainWindow, so it stays closed
            // until a drawing has been started.
            if(thisW == null){
                MessageBoxResult run = MessageBox.Show("Start a new drawing before using Line Editor", "Can't use Line Editor", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // A new non-modal editor is created on every click, so several Line Editors can be
            // open at once.
            LineEditor thisLR = new LineEditor();
            thisLR.thisMainWindow = this;
            thisLR.Show();
        }

        private void polygonRegistryBtn_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult run = MessageBox.Show("Start a new drawing before using Polygon Editor", "Can't use Polygon Editor", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            // Like the other editors, each click opens a separate non-modal window.
            PolygonEditor thisPE = new PolygonEditor();
            thisPE.thisMainWindow = this;
            thisPE.Show();
        }
        #region TextRegistry

        private void TextRegistryBtn_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult run = MessageBox.Show("Start a new drawing before using Text Editor", "Can't use Text Editor", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            TextEditor thisTR = new TextEditor();
            thisTR.thisMainWindow = this;
            thisTR.Show();
        }

        #endregion

        #region LightRegistry

        private void lightRegistryBtn_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult run = MessageBox.Show("Start a new drawing before using Light Editor", "Can't use Light Editor", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            LightEditor thisLightRegistry = new LightEditor();
            thisLightRegistry.thisMainWindow = this;
            thisLightRegistry.Show();
        }
        #region TextureRegistry
        private void textureRegistryBtn_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult run = MessageBox.Show("Start a new drawing before using Texture Editor", "Can't use Texture Editor", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            TextureEditor thisTextureRegistry = new TextureEditor();
            thisTextureRegistry.thisMainWindow = this;
            thisTextureRegistry.Show();
        }

        #endregion

        #endregion
        #region ObjectRegistry
        private void object3DRegistryBtn_Click(object sender, RoutedEventArgs e)
        {
            if (thisW == null)
            {
                MessageBoxResult run = MessageBox.Show("Start a new drawing before using Object 3D Editor", "Can't use Object 3D Editor", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            Object3DEditor thisO3dR = new Object3DEditor();
            thisO3dR.thisMainWindow = this;
            thisO3dR.Show();
        }
        #endregion

        #endregion
    }
}
