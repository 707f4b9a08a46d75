/*
 * Lets the user pick, on an image, the texture coordinates for each polygon selected in the 3D
 * view, and then writes them back into those polygons' meshes. When the window loads, each
 * selected polygon's three or four vertices are projected from world space onto the canvas. Every
 * polygon that falls wholly inside the canvas becomes a UVMap holding its corner positions, red
 * marker squares, edge lines and a pending TextureRegistry. Pressing on a marker starts a
 * background loop that follows the mouse and moves that corner, its edges and its UV values until
 * the button is released or capture is lost. "Reset UVs" projects the polygons again, and "Apply
 * Changes" rebuilds each mesh's faces and UVs from the pending texture. The owner must set
 * thisMainWindow, imgSrc, thisT and PolygonsSelected before the window loads, because the Loaded
 * handler reads all four.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Line = System.Windows.Shapes.Line;
using Vector_Functions_3D;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Threading;

namespace _3dVectorDrawer
{
    /// <summary>
    /// Interaction logic for UVConfiguratorMultipleTextures.xaml
    /// </summary>
    public partial class UVConfiguratorMultipleTextures : Window
    {
        public UVConfiguratorMultipleTextures.UVType ConfiguratorType;

        /// <summary>
        /// Owning main window; the Loaded and reset handlers reach the renderer, camera axis and
        /// current height through its thisW member without a null check, so it must be assigned
        /// before the window is shown.
        /// </summary>
        public MainWindow thisMainWindow = null;

        /// <summary>
        /// Path or URI of the texture image; the Loaded handler passes it straight to new Uri
        /// twice, so an empty or relative string makes the Uri constructor throw before anything is
        /// drawn.
        /// </summary>
        public string imgSrc = "";

        public TextBox U1 = new TextBox();
        public TextBox V1 = new TextBox();

        public TextBox U2 = new TextBox();
        public TextBox V2 = new TextBox();

        public TextBox U3 = new TextBox();
        public TextBox V3 = new TextBox();

        public TextBox U4 = new TextBox();
        public TextBox V4 = new TextBox();

        /// <summary>
        /// Drag flag shared between the UI thread and the drag task: repeat_drag sets it, the task
        /// loops while it is true, and mouse-up, lost capture and Unloaded clear it to end the
        /// loop.
        /// </summary>
        public bool isDragging = false;

        public Rectangle rec1 = new Rectangle();
        public Rectangle rec2 = new Rectangle();
        public Rectangle rec3 = new Rectangle();
        public Rectangle rec4 = new Rectangle();

        public Line line1 = new Line();
        public Line line2 = new Line();
        public Line line3 = new Line();
        public Line line4 = new Line();

        /// <summary>
        /// Working state for one selected polygon: its projected corner positions, the marker
        /// squares and edge lines drawn for it on the canvas, text boxes with its UV values, and
        /// the TextureRegistry that Apply Changes writes into the mesh.
        /// </summary>
        public class UVMap
        {
            public UVType ConfiguratorType;

            /// <summary>
            /// Polygon whose mesh vertices are projected and whose geometry is rebuilt on Apply;
            /// its getSideSelection result (3 or 4) picks every branch below.
            /// </summary>
            public PolygonRegistry thisPol;

            /// <summary>
            /// Corner positions in canvas pixels, stored in reverse vertex order: X1 is the last
            /// mesh vertex and X3 or X4 is vertex 0; for three-sided polygons X4 and Y4 stay 0.
            /// </summary>
            public double X1 = 0;
            public double Y1 = 0;

            public double X2 = 0;
            public double Y2 = 0;

            public double X3 = 0;
            public double Y3 = 0;

            public double X4 = 0;
            public double Y4 = 0;

            /// <summary>
            /// Text boxes receive the computed U and V for each corner as strings, both when the
            /// window is built and while dragging.
            /// </summary>
            public TextBox U1 = new TextBox();
            public TextBox V1 = new TextBox();

            public TextBox U2 = new TextBox();
            public TextBox V2 = new TextBox();

            public TextBox U3 = new TextBox();
            public TextBox V3 = new TextBox();

            public TextBox U4 = new TextBox();
            public TextBox V4 = new TextBox();

            /// <summary>
            /// Five-pixel markers whose Canvas.Left/Top are set to the corner point itself, so each
            /// square sits below and to the right of its vertex; the mouse-down hit test relies on
            /// that same 5 by 5 box.
            /// </summary>
            public Rectangle rec1 = new Rectangle();
            public Rectangle rec2 = new Rectangle();
            public Rectangle rec3 = new Rectangle();
            public Rectangle rec4 = new Rectangle();

            /// <summary>
            /// Edge lines between corners; for three sides line1 joins 1-2, line2 joins 1-3, line3
            /// joins 3-2, and for four sides line1 joins 1-2, line2 joins 1-4, line3 joins 4-3 and
            /// line4 joins 3-2.
            /// </summary>
            public Line line1 = new Line();
            public Line line2 = new Line();
            public Line line3 = new Line();
            public Line line4 = new Line();
            public bool AlreadyMarked = false;

            /// <summary>
            /// Pending texture for this polygon, built from the projected UVs and then edited in
            /// place by dragging; Apply Changes reads its Uvs list and its texture's crop.
            /// </summary>
            public TextureRegistry Prospect = null;

            public UVMap()
            { }

            public UVMap(PolygonRegistry thisPol)
            {
                this.thisPol = thisPol;
            }
        }

        /// <summary>
        /// Texture chosen for the selection; its ImageSource seeds every UVMap's pending texture
        /// and its TextureId is copied onto each texture made on Apply, so it must be set before
        /// the window loads.
        /// </summary>
        public TextureRegistry thisT = null;

        /// <summary>
        /// One UVMap per selected polygon that projected fully inside the canvas; polygons skipped
        /// at load never get an entry, so reset, apply, recolour and hit testing never touch them.
        /// </summary>
        public List<UVMap> thisM = new List<UVMap>();

        /// <summary>
        /// Input list filled by the caller; the Loaded handler walks it once to build thisM.
        /// </summary>
        public List<PolygonRegistry> PolygonsSelected = new List<PolygonRegistry>();

        /// <summary>
        /// Polygon kinds, three-cornered or four-cornered.
        /// </summary>
        public enum UVType
        {
            Face3,
            Face4
        }

        /// <summary>
        /// Hooks Loaded and Unloaded and makes losing mouse capture end any running drag loop.
        /// </summary>
        public UVConfiguratorMultipleTextures()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(UVConfigurator_Loaded);
            this.Unloaded += new RoutedEventHandler(UVConfigurator_Unloaded);
            // Capture can be lost without a button-up (for example when another window takes
            // focus), so clearing the flag here keeps the drag task from running on.
            UVCanvas.LostMouseCapture += (s, args) => isDragging = false;
        }

        /// <summary>
        /// Clears the drag flag when the window leaves the visual tree, so a drag task still
        /// looping stops on its next check.
        /// </summary>
        void UVConfigurator_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                isDragging = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the whole editor once the window is laid out: shows the image and sizes the
        /// window to it, fills the tip boxes, projects each selected polygon onto UVCanvas and
        /// creates its UVMap, markers and lines, and finally builds the colour and button controls.
        /// Canvas ActualWidth and ActualHeight are read here, so projected positions and UVs depend
        /// on the canvas size at this moment.
        /// </summary>
        void UVConfigurator_Loaded(object sender, RoutedEventArgs e)
        {
            MainWindow TMW = thisMainWindow;

            // The preview image is loaded through BitmapImage with no caching, so the file is read
            // from imgSrc when the image is decoded.
            BitmapImage bitmap = new BitmapImage();

            bitmap.BeginInit();
            bitmap.UriSource = new Uri(imgSrc);
            bitmap.CacheOption = BitmapCacheOption.None;
            bitmap.EndInit();

            PreviewImage.Source = bitmap;

            // A second load of the same URI, used only for the pixel size; DelayCreation avoids
            // decoding the full image to get it.
            BitmapFrame img = BitmapFrame.Create(new Uri(imgSrc), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);

            Int32 width = img.PixelWidth;
            Int32 height = img.PixelHeight;

            // The border is 4 pixels larger than the image in each direction, leaving 2 pixels on
            // each side for its outline.
            UVBorder.Width = width + 4;
            UVBorder.Height = height + 4;

            // The window gets 100 extra pixels plus 155 for the side panel, and never shrinks
            // below a height of 580; for example a 640 by 300 image gives a 895 by 580 window,
            // while a 640 by 600 image gives 895 by 720.
            this.Width = width + 100 + 155;
            this.Height = height <= 480 ? 580 : height + 100 + 20;

            // The content area mirrors the window sizing without the 100-pixel margin: at least
            // 480 high, otherwise the image height plus 20.
            MainContent.Width = width + 155;
            MainContent.Height = height <= 480 ? 480 : height + 20;

            // First tip box; the Environment.NewLine breaks are the only wrapping, so each line
            // stays short enough for the narrow side panel.
            UVInstructions.Text = "Tips for Better Results: " + Environment.NewLine +
                                                                Environment.NewLine +
                                                                "1-) Position the camera " + Environment.NewLine +
                                                                "    in front of faces" + Environment.NewLine +
                                                                "    selected for better " + Environment.NewLine +
                                                                "    projection." + Environment.NewLine +
                                                                Environment.NewLine +
                                                                "2-) Use 96 dpi for the" + Environment.NewLine +
                                                                "    image resolution.";
            // Top margins of 150, 312 and 475 stack the three tip boxes down the right side.
            UVInstructions.Margin = new Thickness(0, 150, 10, 0);
          
            // The trailing lines of spaces keep the box tall enough for the orientation picture
            // set as its background below the text.
            UVInstructions1.Text = "3-) Tips for Proper " + Environment.NewLine +
                                                         "    3 Side Image " + Environment.NewLine +
                                                         "    Rendering:" + Environment.NewLine +
                                                         Environment.NewLine +
                                                         "  3.1-) Default UV match" + Environment.NewLine +
                                                         "      for these vertices:" + Environment.NewLine +
                                                         "                " + Environment.NewLine +
                                                         "                " + Environment.NewLine +
                                                         "                " + Environment.NewLine +
                                                         "                " + Environment.NewLine +
                                                         "                ";

            UVInstructions1.Margin = new Thickness(0, 312, 10, 0);
            UVInstructions1.Height = 270;

            // Pack URI into the application's embedded resources for the three-corner orientation
            // picture.
            Uri resourceUri = new Uri("pack://application:,,,/Resources/orientation3.gif", UriKind.Absolute);

            ImageBrush myBrush = new ImageBrush();
            myBrush.ImageSource = new BitmapImage(resourceUri);
            // Stretch.None draws the picture at its own size instead of scaling it to the
            // 270-pixel box.
            myBrush.Stretch = Stretch.None;

            UVInstructions1.Background = myBrush;

            UVInstructions2.Text = "4-) Tips for Proper " + Environment.NewLine +
                                                           "    4 Side Image " + Environment.NewLine +
                                                            "    Rendering:" + Environment.NewLine +
                                                            Environment.NewLine +
                                                            "  4.1-) Default UV match" + Environment.NewLine +
                                                            "      for these vertices:" + Environment.NewLine +
                                                            "                " + Environment.NewLine +
                                                            "                " + Environment.NewLine +
                                                            "                " + Environment.NewLine +
                                                            "                " + Environment.NewLine +
                                                            "                " + Environment.NewLine;

            UVInstructions2.Margin = new Thickness(0, 475, 10, 0);
            UVInstructions2.Height = 270;

            // Same pattern for the four-corner orientation picture shown behind the second tip
            // box.
            Uri resourceUri1 = new Uri("pack://application:,,,/Resources/orientation4.gif", UriKind.Absolute);

            ImageBrush myBrush1 = new ImageBrush();
            myBrush1.ImageSource = new BitmapImage(resourceUri1);
            myBrush1.Stretch = Stretch.None;

            UVInstructions2.Background = myBrush1;

            // A fresh list, so loading a second time does not keep maps from an earlier pass.
            thisM = new List<UVMap>();

            // Each polygon is projected with the current camera; any polygon with a corner off the
            // canvas is skipped with continue and gets no map.
            foreach (PolygonRegistry thisPol in PolygonsSelected)
            {
                // The world matrix is refreshed first so the multiply below uses the mesh's
                // current transform, then the polygon's values are recomputed from the axis
                // position and current height.
                thisPol.MeshObj.updateMatrixWorld(true);
                thisPol.recomputeValues(TMW.thisW.Axis_master.position, TMW.thisW.height_curr);

                // Half the canvas size maps normalized device coordinates, which run from -1 to 1,
                // onto canvas pixels.
                double widthHalf = 0.5 * UVCanvas.ActualWidth,
                       heightHalf = 0.5 * UVCanvas.ActualHeight;

                Matrix4 objectMatrixWorld = thisPol.MeshObj.matrixWorld;

                // Vertex 0 goes local to world by the mesh's world matrix, then world to clip
                // space by the renderer's view-projection matrix.
                RenderableVertex v1 = new RenderableVertex();

                v1.positionWorld.copy(thisPol.MeshObj.geometry.vertices[0]);
                objectMatrixWorld.multiplyVector3(v1.positionWorld);

                v1.positionScreen.copy(v1.positionWorld);
                TMW.thisW.renderer._projector._viewProjectionMatrix.multiplyVector4(v1.positionScreen);

                // Perspective divide: dividing x and y by w gives normalized device coordinates; z
                // is not needed for a 2D position.
                v1.positionScreen.x /= v1.positionScreen.w;
                v1.positionScreen.y /= v1.positionScreen.w;

                // X grows right and device y grows up while canvas Y grows down, hence the -1;
                // with a 400 by 300 canvas, device (-0.5, 0.5) maps to 200 - 100 = 100 and 150 -
                // 75 = 75.
                double v1X = widthHalf + v1.positionScreen.x * widthHalf;
                double v1Y = heightHalf + v1.positionScreen.y * -1 * heightHalf;

                // Vertices 1 and 2 follow the same steps as vertex 0.
                RenderableVertex v2 = new RenderableVertex();

                v2.positionWorld.copy(thisPol.MeshObj.geometry.vertices[1]);
                objectMatrixWorld.multiplyVector3(v2.positionWorld);

                v2.positionScreen.copy(v2.positionWorld);
                TMW.thisW.renderer._projector._viewProjectionMatrix.multiplyVector4(v2.positionScreen);

                v2.positionScreen.x /= v2.positionScreen.w;
                v2.positionScreen.y /= v2.positionScreen.w;

                double v2X = widthHalf + v2.positionScreen.x * widthHalf;
                double v2Y = heightHalf + v2.positionScreen.y * -1 * heightHalf;

                RenderableVertex v3 = new RenderableVertex();

                v3.positionWorld.copy(thisPol.MeshObj.geometry.vertices[2]);
                objectMatrixWorld.multiplyVector3(v3.positionWorld);

                v3.positionScreen.copy(v3.positionWorld);
                TMW.thisW.renderer._projector._viewProjectionMatrix.multiplyVector4(v3.positionScreen);

                v3.positionScreen.x /= v3.positionScreen.w;
                v3.positionScreen.y /= v3.positionScreen.w;

                double v3X = widthHalf + v3.positionScreen.x * widthHalf;
                double v3Y = heightHalf + v3.positionScreen.y * -1 * heightHalf;

                // A three-sided polygon has no fourth vertex, so v4 stays at the canvas origin; 0
                // passes every bound test below, so it never causes a skip.
                double v4X = 0;
                double v4Y = 0;

                if (thisPol.getSideSelection() == 4)
                {
                    RenderableVertex v4 = new RenderableVertex();

                    // Only four-sided polygons read geometry.vertices[3].
                    v4.positionWorld.copy(thisPol.MeshObj.geometry.vertices[3]);
                    objectMatrixWorld.multiplyVector3(v4.positionWorld);

                    v4.positionScreen.copy(v4.positionWorld);
                    TMW.thisW.renderer._projector._viewProjectionMatrix.multiplyVector4(v4.positionScreen);

                    v4.positionScreen.x /= v4.positionScreen.w;
                    v4.positionScreen.y /= v4.positionScreen.w;

                    v4X = widthHalf + v4.positionScreen.x * widthHalf;
                    v4Y = heightHalf + v4.positionScreen.y * -1 * heightHalf;
                }

                // The four tests drop the polygon when any projected corner falls left of, right
                // of, above or below the canvas; a point exactly on an edge, such as X equal to
                // ActualWidth, still counts as inside.
                if (v1X < 0 || v2X < 0 || v3X < 0 || v4X < 0)
                {
                    continue;
                }
                else if (v1X > UVCanvas.ActualWidth || v2X > UVCanvas.ActualWidth || v3X > UVCanvas.ActualWidth || v4X > UVCanvas.ActualWidth)
                {
                    continue;
                }
                else if (v1Y < 0 || v2Y < 0 || v3Y < 0 || v4Y < 0)
                {
                    continue;
                }
                else if (v1Y > UVCanvas.ActualHeight || v2Y > UVCanvas.ActualHeight || v3Y > UVCanvas.ActualHeight || v4Y > UVCanvas.ActualHeight)
                {
                    continue;
                }

                // Only polygons that passed every bound test reach this point and get a map.
                UVMap thisMap = new UVMap(thisPol);

                // Corners are stored in reverse vertex order; with four sides X1 holds vertex 3
                // and X4 vertex 0, with three sides X1 holds vertex 2 and X3 vertex 0. Apply
                // Changes relies on this when it pairs face indices with UV slots.
                if (thisPol.getSideSelection() == 4)
                {
                    thisMap.X1 = v4X;
                    thisMap.Y1 = v4Y;

                    thisMap.X2 = v3X;
                    thisMap.Y2 = v3Y;

                    thisMap.X3 = v2X;
                    thisMap.Y3 = v2Y;

                    thisMap.X4 = v1X;
                    thisMap.Y4 = v1Y;
                }
                else
                {
                    thisMap.X1 = v3X;
                    thisMap.Y1 = v3Y;

                    thisMap.X2 = v2X;
                    thisMap.Y2 = v2Y;

                    thisMap.X3 = v1X;
                    thisMap.Y3 = v1Y;

                    thisMap.X4 = 0;
                    thisMap.Y4 = 0;
                }

                // One UV per corner, in the same order as X1..X4.
                List<UV> uvs = null;

                if (thisPol.getSideSelection() == 4)
                {
                    uvs = new List<UV>();

                    // The (1, 1) values are placeholders that the next lines overwrite with the
                    // translated corner positions.
                    uvs.Add(new UV(1, 1));
                    uvs.Add(new UV(1, 1));
                    uvs.Add(new UV(1, 1));
                    uvs.Add(new UV(1, 1));

                    uvs[0].u = translateToU(thisMap.X1);
                    uvs[0].v = translateToV(thisMap.Y1);

                    uvs[1].u = translateToU(thisMap.X2);
                    uvs[1].v = translateToV(thisMap.Y2);

                    uvs[2].u = translateToU(thisMap.X3);
                    uvs[2].v = translateToV(thisMap.Y3);

                    uvs[3].u = translateToU(thisMap.X4);
                    uvs[3].v = translateToV(thisMap.Y4);
                }
                else
                {
                    uvs = new List<UV>();

                    uvs.Add(new UV(1, 1));
                    uvs.Add(new UV(1, 1));
                    uvs.Add(new UV(1, 1));

                    uvs[0].u = translateToU(thisMap.X1);
                    uvs[0].v = translateToV(thisMap.Y1);

                    uvs[1].u = translateToU(thisMap.X2);
                    uvs[1].v = translateToV(thisMap.Y2);

                    uvs[2].u = translateToU(thisMap.X3);
                    uvs[2].v = translateToV(thisMap.Y3);
                }

                // The pending texture starts from the selected texture's image with these UVs;
                // dragging later changes its lists in place.
                thisMap.Prospect = new TextureRegistry(thisT.ImageSource, thisPol.getSideSelection(), uvs);

                // Markers and lines start red, matching the R radio button, which is checked by
                // default further down.
                thisMap.rec1.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.rec1.Fill = System.Windows.Media.Brushes.Red;
                thisMap.rec1.Width = 5;
                thisMap.rec1.Height = 5;

                // Each shape is added to the canvas only here; reset later moves and restyles the
                // same objects without adding them again.
                UVCanvas.Children.Add(thisMap.rec1);

                thisMap.rec2.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.rec2.Fill = System.Windows.Media.Brushes.Red;
                thisMap.rec2.Width = 5;
                thisMap.rec2.Height = 5;

                UVCanvas.Children.Add(thisMap.rec2);

                thisMap.rec3.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.rec3.Fill = System.Windows.Media.Brushes.Red;
                thisMap.rec3.Width = 5;
                thisMap.rec3.Height = 5;

                UVCanvas.Children.Add(thisMap.rec3);

                // The fourth marker and fourth edge exist in every map but are only styled and
                // placed on the canvas for four-sided polygons.
                if (thisPol.getSideSelection() == 4)
                {
                    thisMap.rec4.Stroke = System.Windows.Media.Brushes.Red;
                    thisMap.rec4.Fill = System.Windows.Media.Brushes.Red;
                    thisMap.rec4.Width = 5;
                    thisMap.rec4.Height = 5;

                    UVCanvas.Children.Add(thisMap.rec4);
                }

                thisMap.line1.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.line2.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.line3.Stroke = System.Windows.Media.Brushes.Red;

                UVCanvas.Children.Add(thisMap.line1);
                UVCanvas.Children.Add(thisMap.line2);
                UVCanvas.Children.Add(thisMap.line3);

                if (thisPol.getSideSelection() == 4)
                {
                    thisMap.line4.Stroke = System.Windows.Media.Brushes.Red;

                    UVCanvas.Children.Add(thisMap.line4);
                }

                // Three-corner case: fill the text boxes with UVs, put each marker's top-left on
                // its corner and draw the triangle's three edges.
                if (thisPol.getSideSelection() == 3)
                {
                    // Example: on a 400 by 300 canvas a corner at (100, 75) shows U = 0.25 and V =
                    // 0.75.
                    thisMap.U1.Text = translateToU(thisMap.X1).ToString();
                    thisMap.V1.Text = translateToV(thisMap.Y1).ToString();

                    thisMap.U2.Text = translateToU(thisMap.X2).ToString();
                    thisMap.V2.Text = translateToV(thisMap.Y2).ToString();

                    thisMap.U3.Text = translateToU(thisMap.X3).ToString();
                    thisMap.V3.Text = translateToV(thisMap.Y3).ToString();

                    Canvas.SetLeft(thisMap.rec1, thisMap.X1);
                    Canvas.SetTop(thisMap.rec1, thisMap.Y1);

                    Canvas.SetLeft(thisMap.rec2, thisMap.X2);
                    Canvas.SetTop(thisMap.rec2, thisMap.Y2);

                    Canvas.SetLeft(thisMap.rec3, thisMap.X3);
                    Canvas.SetTop(thisMap.rec3, thisMap.Y3);

                    // Edge wiring 1-2, 1-3 and 3-2; repeat_drag moves exactly these endpoints when
                    // a corner is dragged, so changing the pairing here means changing it there
                    // too.
                    thisMap.line1.X1 = thisMap.X1;
                    thisMap.line1.Y1 = thisMap.Y1;
                    thisMap.line1.X2 = thisMap.X2;
                    thisMap.line1.Y2 = thisMap.Y2;

                    thisMap.line2.X1 = thisMap.X1;
                    thisMap.line2.Y1 = thisMap.Y1;
                    thisMap.line2.X2 = thisMap.X3;
                    thisMap.line2.Y2 = thisMap.Y3;

                    thisMap.line3.X1 = thisMap.X3;
                    thisMap.line3.Y1 = thisMap.Y3;
                    thisMap.line3.X2 = thisMap.X2;
                    thisMap.line3.Y2 = thisMap.Y2;
                }

                // Four-corner case: same steps with the fourth corner added.
                if (thisPol.getSideSelection() == 4)
                {
                    thisMap.U1.Text = translateToU(thisMap.X1).ToString();
                    thisMap.V1.Text = translateToV(thisMap.Y1).ToString();

                    thisMap.U2.Text = translateToU(thisMap.X2).ToString();
                    thisMap.V2.Text = translateToV(thisMap.Y2).ToString();

                    thisMap.U3.Text = translateToU(thisMap.X3).ToString();
                    thisMap.V3.Text = translateToV(thisMap.Y3).ToString();

                    thisMap.U4.Text = translateToU(thisMap.X4).ToString();
                    thisMap.V4.Text = translateToV(thisMap.Y4).ToString();

                    Canvas.SetLeft(thisMap.rec1, thisMap.X1);
                    Canvas.SetTop(thisMap.rec1, thisMap.Y1);

                    Canvas.SetLeft(thisMap.rec2, thisMap.X2);
                    Canvas.SetTop(thisMap.rec2, thisMap.Y2);

                    Canvas.SetLeft(thisMap.rec3, thisMap.X3);
                    Canvas.SetTop(thisMap.rec3, thisMap.Y3);

                    Canvas.SetLeft(thisMap.rec4, thisMap.X4);
                    Canvas.SetTop(thisMap.rec4, thisMap.Y4);

                    // Edges go 1-2, 1-4, 4-3 and 3-2, tracing the quad around its outline;
                    // repeat_drag's four-side branches assume this layout.
                    thisMap.line1.X1 = thisMap.X1;
                    thisMap.line1.Y1 = thisMap.Y1;
                    thisMap.line1.X2 = thisMap.X2;
                    thisMap.line1.Y2 = thisMap.Y2;

                    thisMap.line2.X1 = thisMap.X1;
                    thisMap.line2.Y1 = thisMap.Y1;
                    thisMap.line2.X2 = thisMap.X4;
                    thisMap.line2.Y2 = thisMap.Y4;

                    thisMap.line3.X1 = thisMap.X4;
                    thisMap.line3.Y1 = thisMap.Y4;
                    thisMap.line3.X2 = thisMap.X3;
                    thisMap.line3.Y2 = thisMap.Y3;

                    thisMap.line4.X1 = thisMap.X3;
                    thisMap.line4.Y1 = thisMap.Y3;
                    thisMap.line4.X2 = thisMap.X2;
                    thisMap.line4.Y2 = thisMap.Y2;
                }

                // The map is stored only after all its shapes are on the canvas, so every map in
                // thisM has visible markers.
                thisM.Add(thisMap);
            }

            // Control panel built in code: a three-column grid holding the colour picker, Reset
            // and Apply, placed into UVConfiguratorBox.
            Grid COntrG = new Grid();
            COntrG.HorizontalAlignment = HorizontalAlignment.Stretch;
            COntrG.VerticalAlignment = VerticalAlignment.Top;

            ColumnDefinition COntr = new ColumnDefinition();
            ColumnDefinition COntr1 = new ColumnDefinition();
            ColumnDefinition COntr2 = new ColumnDefinition();

            // A fixed 47-pixel column and two equal star columns; every control here spans all
            // three.
            COntr.Width = new GridLength(47, GridUnitType.Pixel);
            COntr1.Width = new GridLength(38, GridUnitType.Star);
            COntr2.Width = new GridLength(38, GridUnitType.Star);

            COntrG.ColumnDefinitions.Add(COntr);
            COntrG.ColumnDefinitions.Add(COntr1);
            COntrG.ColumnDefinitions.Add(COntr2);

            COntrG.ShowGridLines = false;

            // The first two rows take the default star height and share what is left after the two
            // fixed 33-pixel button rows.
            RowDefinition COntr3 = new RowDefinition();

            COntrG.RowDefinitions.Add(COntr3);

            RowDefinition COntr4 = new RowDefinition();

            COntrG.RowDefinitions.Add(COntr4);

            RowDefinition COntr5 = new RowDefinition();

            COntr5.Height = new GridLength(33, GridUnitType.Pixel);

            COntrG.RowDefinitions.Add(COntr5);

            RowDefinition COntr6 = new RowDefinition();

            COntr6.Height = new GridLength(33, GridUnitType.Pixel);

            COntrG.RowDefinitions.Add(COntr6);

            Label CoLabel = new Label();

            CoLabel.Content = "Trace Line Color:";

            Grid.SetRow(CoLabel, 0);
            Grid.SetColumn(CoLabel, 0);
            Grid.SetColumnSpan(CoLabel, 3);

            COntrG.Children.Add(CoLabel);

            // Inner grid of six equal columns alternating label and radio button for R, G and B.
            Grid CoG = new Grid();
            CoG.HorizontalAlignment = HorizontalAlignment.Stretch;
            CoG.VerticalAlignment = VerticalAlignment.Top;

            ColumnDefinition Co = new ColumnDefinition();
            ColumnDefinition Co1 = new ColumnDefinition();
            ColumnDefinition Co2 = new ColumnDefinition();
            ColumnDefinition Co3 = new ColumnDefinition();
            ColumnDefinition Co4 = new ColumnDefinition();
            ColumnDefinition Co5 = new ColumnDefinition();

            Co.Width = new GridLength(16, GridUnitType.Star);
            Co1.Width = new GridLength(16, GridUnitType.Star);
            Co2.Width = new GridLength(16, GridUnitType.Star);
            Co3.Width = new GridLength(16, GridUnitType.Star);
            Co4.Width = new GridLength(16, GridUnitType.Star);
            Co5.Width = new GridLength(16, GridUnitType.Star);

            CoG.ColumnDefinitions.Add(Co);
            CoG.ColumnDefinitions.Add(Co1);
            CoG.ColumnDefinitions.Add(Co2);
            CoG.ColumnDefinitions.Add(Co3);
            CoG.ColumnDefinitions.Add(Co4);
            CoG.ColumnDefinitions.Add(Co5);

            CoG.ShowGridLines = false;

            Grid.SetRow(CoG, 1);
            Grid.SetColumn(CoG, 0);
            Grid.SetColumnSpan(CoG, 3);

            COntrG.Children.Add(CoG);

            Label CoRLabel = new Label();

            CoRLabel.Content = "R:";

            Grid.SetRow(CoRLabel, 0);
            Grid.SetColumn(CoRLabel, 0);

            CoG.Children.Add(CoRLabel);

            // The Checked handler is attached before IsChecked is set, so setting it true runs
            // rad1_Checked at once and paints every map red; the buttons share no group name but
            // sit in the same panel, so WPF treats them as one group.
            RadioButton CoR = new RadioButton();

            CoR.Name = "rred";

            CoR.Checked += new RoutedEventHandler(rad1_Checked);

            CoR.Height = 13;
            CoR.IsChecked = true;

            Grid.SetRow(CoR, 0);
            Grid.SetColumn(CoR, 1);

            CoG.Children.Add(CoR);

            Label CoGLabel = new Label();

            CoGLabel.Content = "G:";

            Grid.SetRow(CoGLabel, 0);
            Grid.SetColumn(CoGLabel, 2);

            CoG.Children.Add(CoGLabel);

            RadioButton CoG1 = new RadioButton();

            CoG1.Name = "rgreen";

            CoG1.Checked += new RoutedEventHandler(rad2_Checked);

            CoG1.Height = 13;

            Grid.SetRow(CoG1, 0);
            Grid.SetColumn(CoG1, 3);

            CoG.Children.Add(CoG1);

            Label CoBLabel = new Label();

            CoBLabel.Content = "B:";

            Grid.SetRow(CoBLabel, 0);
            Grid.SetColumn(CoBLabel, 4);

            CoG.Children.Add(CoBLabel);

            RadioButton CoB = new RadioButton();

            CoB.Name = "rblack";

            CoB.Checked += new RoutedEventHandler(rad3_Checked);

            CoB.Height = 13;

            Grid.SetRow(CoB, 0);
            Grid.SetColumn(CoB, 5);

            CoG.Children.Add(CoB);

            // Reset UVs goes back to the projected corners of every map, dropping any dragged
            // positions.
            Button rstb = new Button();

            rstb.Content = "Reset UVs";

            rstb.Click += new RoutedEventHandler(rstButton_Click);

            rstb.Margin = new Thickness(5, 8, 5, 5);

            Grid.SetRow(rstb, 2);
            Grid.SetColumn(rstb, 0);
            Grid.SetColumnSpan(rstb, 3);

            COntrG.Children.Add(rstb);

            // Apply Changes writes each map's pending texture and UVs into its polygon's mesh.
            Button applyButton = new Button();

            applyButton.Content = "Apply Changes";

            applyButton.Click += new RoutedEventHandler(applyButton_Click);

            applyButton.Margin = new Thickness(5, 8, 5, 5);

            Grid.SetRow(applyButton, 3);
            Grid.SetColumn(applyButton, 0);
            Grid.SetColumnSpan(applyButton, 3);

            COntrG.Children.Add(applyButton);

            // The panel replaces the box's content, and the box gets a fixed height of 140.
            UVConfiguratorBox.Content = COntrG;
            UVConfiguratorBox.Height = 140;
        }

        /// <summary>
        /// Projects every mapped polygon again with the current camera and rebuilds its corners,
        /// UVs, pending texture, text, markers and edges, repeating the Loaded computation. Maps
        /// whose polygon now falls partly outside the canvas are skipped and keep their earlier
        /// state.
        /// </summary>
        private void rstButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow TMW = thisMainWindow;

            // Only polygons that made it into thisM at load are reset; those skipped at load stay
            // out of the editor.
            foreach (UVMap thisMap in thisM)
            {
                thisMap.thisPol.MeshObj.updateMatrixWorld(true);
                thisMap.thisPol.recomputeValues(TMW.thisW.Axis_master.position, TMW.thisW.height_curr);

                double widthHalf = 0.5 * UVCanvas.ActualWidth,
                       heightHalf = 0.5 * UVCanvas.ActualHeight;

                Matrix4 objectMatrixWorld = thisMap.thisPol.MeshObj.matrixWorld;

                RenderableVertex v1 = new RenderableVertex();

                v1.positionWorld.copy(thisMap.thisPol.MeshObj.geometry.vertices[0]);
                objectMatrixWorld.multiplyVector3(v1.positionWorld);

                v1.positionScreen.copy(v1.positionWorld);
                TMW.thisW.renderer._projector._viewProjectionMatrix.multiplyVector4(v1.positionScreen);

                v1.positionScreen.x /= v1.positionScreen.w;
                v1.positionScreen.y /= v1.positionScreen.w;

                double v1X = widthHalf + v1.positionScreen.x * widthHalf;
                double v1Y = heightHalf + v1.positionScreen.y * -1 * heightHalf;

                RenderableVertex v2 = new RenderableVertex();

                v2.positionWorld.copy(thisMap.thisPol.MeshObj.geometry.vertices[1]);
                objectMatrixWorld.multiplyVector3(v2.positionWorld);

                v2.positionScreen.copy(v2.positionWorld);
                TMW.thisW.renderer._projector._viewProjectionMatrix.multiplyVector4(v2.positionScreen);

                v2.positionScreen.x /= v2.positionScreen.w;
                v2.positionScreen.y /= v2.positionScreen.w;

                double v2X = widthHalf + v2.positionScreen.x * widthHalf;
                double v2Y = heightHalf + v2.positionScreen.y * -1 * heightHalf;

                RenderableVertex v3 = new RenderableVertex();

                v3.positionWorld.copy(thisMap.thisPol.MeshObj.geometry.vertices[2]);
                objectMatrixWorld.multiplyVector3(v3.positionWorld);

                v3.positionScreen.copy(v3.positionWorld);
                TMW.thisW.renderer._projector._viewProjectionMatrix.multiplyVector4(v3.positionScreen);

                v3.positionScreen.x /= v3.positionScreen.w;
                v3.positionScreen.y /= v3.positionScreen.w;

                double v3X = widthHalf + v3.positionScreen.x * widthHalf;
                double v3Y = heightHalf + v3.positionScreen.y * -1 * heightHalf;

                double v4X = 0;
                double v4Y = 0;

                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    RenderableVertex v4 = new RenderableVertex();

                    v4.positionWorld.copy(thisMap.thisPol.MeshObj.geometry.vertices[3]);
                    objectMatrixWorld.multiplyVector3(v4.positionWorld);

                    v4.positionScreen.copy(v4.positionWorld);
                    TMW.thisW.renderer._projector._viewProjectionMatrix.multiplyVector4(v4.positionScreen);

                    v4.positionScreen.x /= v4.positionScreen.w;
                    v4.positionScreen.y /= v4.positionScreen.w;

                    v4X = widthHalf + v4.positionScreen.x * widthHalf;
                    v4Y = heightHalf + v4.positionScreen.y * -1 * heightHalf;
                }

                // A skipped map keeps its previous corners, pending texture and shape positions,
                // including any dragged changes.
                if (v1X < 0 || v2X < 0 || v3X < 0 || v4X < 0)
                {
                    continue;
                }
                else if (v1X > UVCanvas.ActualWidth || v2X > UVCanvas.ActualWidth || v3X > UVCanvas.ActualWidth || v4X > UVCanvas.ActualWidth)
                {
                    continue;
                }
                else if (v1Y < 0 || v2Y < 0 || v3Y < 0 || v4Y < 0)
                {
                    continue;
                }
                else if (v1Y > UVCanvas.ActualHeight || v2Y > UVCanvas.ActualHeight || v3Y > UVCanvas.ActualHeight || v4Y > UVCanvas.ActualHeight)
                {
                    continue;
                }

                // Same reverse corner order as at load, so UV slots line up with what Apply
                // Changes expects.
                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    thisMap.X1 = v4X;
                    thisMap.Y1 = v4Y;

                    thisMap.X2 = v3X;
                    thisMap.Y2 = v3Y;

                    thisMap.X3 = v2X;
                    thisMap.Y3 = v2Y;

                    thisMap.X4 = v1X;
                    thisMap.Y4 = v1Y;
                }
                else
                {
                    thisMap.X1 = v3X;
                    thisMap.Y1 = v3Y;

                    thisMap.X2 = v2X;
                    thisMap.Y2 = v2Y;

                    thisMap.X3 = v1X;
                    thisMap.Y3 = v1Y;

                    thisMap.X4 = 0;
                    thisMap.Y4 = 0;
                }

                List<UV> uvs = null;

                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    uvs = new List<UV>();

                    uvs.Add(new UV(1, 1));
                    uvs.Add(new UV(1, 1));
                    uvs.Add(new UV(1, 1));
                    uvs.Add(new UV(1, 1));

                    uvs[0].u = translateToU(thisMap.X1);
                    uvs[0].v = translateToV(thisMap.Y1);

                    uvs[1].u = translateToU(thisMap.X2);
                    uvs[1].v = translateToV(thisMap.Y2);

                    uvs[2].u = translateToU(thisMap.X3);
                    uvs[2].v = translateToV(thisMap.Y3);

                    uvs[3].u = translateToU(thisMap.X4);
                    uvs[3].v = translateToV(thisMap.Y4);
                }
                else
                {
                    uvs = new List<UV>();

                    uvs.Add(new UV(1, 1));
                    uvs.Add(new UV(1, 1));
                    uvs.Add(new UV(1, 1));

                    uvs[0].u = translateToU(thisMap.X1);
                    uvs[0].v = translateToV(thisMap.Y1);

                    uvs[1].u = translateToU(thisMap.X2);
                    uvs[1].v = translateToV(thisMap.Y2);

                    uvs[2].u = translateToU(thisMap.X3);
                    uvs[2].v = translateToV(thisMap.Y3);
                }

                // A new TextureRegistry replaces the old one, so edits made by dragging are
                // discarded for this map.
                thisMap.Prospect = new TextureRegistry(thisT.ImageSource, thisMap.thisPol.getSideSelection(), uvs);
            
                // Marker and line colours go back to red here whichever colour radio button is
                // currently checked.
                thisMap.rec1.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.rec1.Fill = System.Windows.Media.Brushes.Red;
                thisMap.rec1.Width = 5;
                thisMap.rec1.Height = 5;

                thisMap.rec2.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.rec2.Fill = System.Windows.Media.Brushes.Red;
                thisMap.rec2.Width = 5;
                thisMap.rec2.Height = 5;

                thisMap.rec3.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.rec3.Fill = System.Windows.Media.Brushes.Red;
                thisMap.rec3.Width = 5;
                thisMap.rec3.Height = 5;

                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    thisMap.rec4.Stroke = System.Windows.Media.Brushes.Red;
                    thisMap.rec4.Fill = System.Windows.Media.Brushes.Red;
                    thisMap.rec4.Width = 5;
                    thisMap.rec4.Height = 5;
                }

                thisMap.line1.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.line2.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.line3.Stroke = System.Windows.Media.Brushes.Red;

                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    thisMap.line4.Stroke = System.Windows.Media.Brushes.Red;
                }

                // The shapes already sit on the canvas from Loaded, so only their positions and
                // the text values are updated.
                if (thisMap.thisPol.getSideSelection() == 3)
                {
                    thisMap.U1.Text = translateToU(thisMap.X1).ToString();
                    thisMap.V1.Text = translateToV(thisMap.Y1).ToString();

                    thisMap.U2.Text = translateToU(thisMap.X2).ToString();
                    thisMap.V2.Text = translateToV(thisMap.Y2).ToString();

                    thisMap.U3.Text = translateToU(thisMap.X3).ToString();
                    thisMap.V3.Text = translateToV(thisMap.Y3).ToString();

                    Canvas.SetLeft(thisMap.rec1, thisMap.X1);
                    Canvas.SetTop(thisMap.rec1, thisMap.Y1);

                    Canvas.SetLeft(thisMap.rec2, thisMap.X2);
                    Canvas.SetTop(thisMap.rec2, thisMap.Y2);

                    Canvas.SetLeft(thisMap.rec3, thisMap.X3);
                    Canvas.SetTop(thisMap.rec3, thisMap.Y3);

                    thisMap.line1.X1 = thisMap.X1;
                    thisMap.line1.Y1 = thisMap.Y1;
                    thisMap.line1.X2 = thisMap.X2;
                    thisMap.line1.Y2 = thisMap.Y2;

                    thisMap.line2.X1 = thisMap.X1;
                    thisMap.line2.Y1 = thisMap.Y1;
                    thisMap.line2.X2 = thisMap.X3;
                    thisMap.line2.Y2 = thisMap.Y3;

                    thisMap.line3.X1 = thisMap.X3;
                    thisMap.line3.Y1 = thisMap.Y3;
                    thisMap.line3.X2 = thisMap.X2;
                    thisMap.line3.Y2 = thisMap.Y2;
                }

                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    thisMap.U1.Text = translateToU(thisMap.X1).ToString();
                    thisMap.V1.Text = translateToV(thisMap.Y1).ToString();

                    thisMap.U2.Text = translateToU(thisMap.X2).ToString();
                    thisMap.V2.Text = translateToV(thisMap.Y2).ToString();

                    thisMap.U3.Text = translateToU(thisMap.X3).ToString();
                    thisMap.V3.Text = translateToV(thisMap.Y3).ToString();

                    thisMap.U4.Text = translateToU(thisMap.X4).ToString();
                    thisMap.V4.Text = translateToV(thisMap.Y4).ToString();

                    Canvas.SetLeft(thisMap.rec1, thisMap.X1);
                    Canvas.SetTop(thisMap.rec1, thisMap.Y1);

                    Canvas.SetLeft(thisMap.rec2, thisMap.X2);
                    Canvas.SetTop(thisMap.rec2, thisMap.Y2);

                    Canvas.SetLeft(thisMap.rec3, thisMap.X3);
                    Canvas.SetTop(thisMap.rec3, thisMap.Y3);

                    Canvas.SetLeft(thisMap.rec4, thisMap.X4);
                    Canvas.SetTop(thisMap.rec4, thisMap.Y4);

                    thisMap.line1.X1 = thisMap.X1;
                    thisMap.line1.Y1 = thisMap.Y1;
                    thisMap.line1.X2 = thisMap.X2;
                    thisMap.line1.Y2 = thisMap.Y2;

                    thisMap.line2.X1 = thisMap.X1;
                    thisMap.line2.Y1 = thisMap.Y1;
                    thisMap.line2.X2 = thisMap.X4;
                    thisMap.line2.Y2 = thisMap.Y4;

                    thisMap.line3.X1 = thisMap.X4;
                    thisMap.line3.Y1 = thisMap.Y4;
                    thisMap.line3.X2 = thisMap.X3;
                    thisMap.line3.Y2 = thisMap.Y3;

                    thisMap.line4.X1 = thisMap.X3;
                    thisMap.line4.Y1 = thisMap.Y3;
                    thisMap.line4.X2 = thisMap.X2;
                    thisMap.line4.Y2 = thisMap.Y2;
                }
            }
        }


        /// <summary>
        /// Rebuilds each mapped polygon's geometry: its faces and UV arrays are emptied, a new
        /// texture carrying the pending UVs and crop is made its material map, and one face (or two
        /// for face selection 2) is added with UVs in an order chosen by side count and face
        /// selection. Derived face data is recomputed at the end.
        /// </summary>
        private void applyButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow TMW = thisMainWindow;

            foreach (UVMap thisMap in thisM)
            {
                // Side count picks Face3 or Face4; face selection picks which winding is written,
                // or both.
                int  sideused = thisMap.thisPol.getSideSelection();
                int faceused = thisMap.thisPol.getFaceSelection();
            
                // All existing faces and face UVs are thrown away, so after Apply the mesh holds
                // only the faces added below.
                thisMap.thisPol.MeshObj.geometry.faces = new Face[0];

                thisMap.thisPol.MeshObj.geometry.faceUvs = new object[0][];
                thisMap.thisPol.MeshObj.geometry.faceVertexUvs = new object[0][][];

                TextureRegistry currTexture = thisMap.Prospect;
                // The UVs here are the pending texture's, including any dragging edits.
                List<UV> currUVS = currTexture.Uvs;

                // A new Texture is loaded from the pending texture's image source, so each polygon
                // gets its own texture object instead of sharing one.
                Texture currTextureObj = new Texture(new System.Windows.Media.Imaging.BitmapImage( new System.Uri(currTexture.ImageSource) ));

                // The crop is cloned from the pending texture, which cropToUV updates during
                // dragging.
                currTextureObj.cropped = currTexture.TextureObj.cropped.Clone();
                // All textures made here carry the selected texture's id, tying them back to
                // thisT.
                currTextureObj.TextureId = thisT.TextureId;
                // Each UV is cloned, so later drags on the pending texture do not change what was
                // applied.
                currTextureObj.UVApply = currUVS.Select(item => item.clone()).ToList();

                thisMap.thisPol.MeshObj.material.map = currTextureObj;

                // Index of the face that addUv attaches UVs to; it only moves to 1 when a second
                // face is added.
                int facevUVs = 0;

                if (sideused == 3)
                {
                    switch (faceused)
                    {
                        // Face indices 2, 1, 0 take UV slots 0, 1, 2; since slot 0 came from
                        // vertex 2 and slot 2 from vertex 0, each vertex gets the UV projected
                        // from it.
                        case 0:

                            thisMap.thisPol.MeshObj.geometry.AddFace(new Face3(2, 1, 0));

                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[0].u, currUVS[0].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[1].u, currUVS[1].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[2].u, currUVS[2].v), facevUVs);

                            break;

                        // Face 0, 1, 2 gets UV slots 2, 0, 1 in that order, so vertex 0 takes slot
                        // 2 (projected from vertex 0) and vertices 1 and 2 take slots 0 and 1.
                        case 1:

                            thisMap.thisPol.MeshObj.geometry.AddFace(new Face3(0, 1, 2));

                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[2].u, currUVS[2].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[0].u, currUVS[0].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[1].u, currUVS[1].v), facevUVs);

                            break;

                        // Two faces over the same three vertices with opposite winding, so the
                        // triangle is present from both sides; each face gets its own UV set
                        // through facevUVs.
                        case 2:

                            thisMap.thisPol.MeshObj.geometry.AddFace(new Face3(0, 1, 2));
                            thisMap.thisPol.MeshObj.geometry.AddFace(new Face3(2, 1, 0));

                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[2].u, currUVS[2].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[0].u, currUVS[0].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[1].u, currUVS[1].v), facevUVs);

                            // Moves the following three UVs onto the second face.
                            facevUVs++;

                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[0].u, currUVS[0].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[1].u, currUVS[1].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[2].u, currUVS[2].v), facevUVs);

                            break;

                        // Any other face selection is handled like case 0.
                        default:

                            thisMap.thisPol.MeshObj.geometry.AddFace(new Face3(2, 1, 0));

                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[0].u, currUVS[0].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[1].u, currUVS[1].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[2].u, currUVS[2].v), facevUVs);

                            break;
                    }
                }

                if (sideused == 4)
                {
                    switch (faceused)
                    {
                        // Face 3, 2, 1, 0 takes slots 0..3, each of which was projected from that
                        // same vertex because of the reversed corner order.
                        case 0:

                            thisMap.thisPol.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));

                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[0].u, currUVS[0].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[1].u, currUVS[1].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[2].u, currUVS[2].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[3].u, currUVS[3].v), facevUVs);

                            break;

                        // Face 0, 1, 2, 3 takes UV slots 2, 3, 0, 1, a half-turn of the slot
                        // order.
                        case 1:

                            thisMap.thisPol.MeshObj.geometry.AddFace(new Face4(0, 1, 2, 3));

                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[2].u, currUVS[2].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[3].u, currUVS[3].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[0].u, currUVS[0].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[1].u, currUVS[1].v), facevUVs);

                            break;

                        // Both windings of the quad, the first with slots 2, 3, 0, 1 and the
                        // second, at index 1, with slots 0..3 in order.
                        case 2:

                            thisMap.thisPol.MeshObj.geometry.AddFace(new Face4(0, 1, 2, 3));
                            thisMap.thisPol.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));

                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[2].u, currUVS[2].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[3].u, currUVS[3].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[0].u, currUVS[0].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[1].u, currUVS[1].v), facevUVs);

                            facevUVs++;

                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[0].u, currUVS[0].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[1].u, currUVS[1].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[2].u, currUVS[2].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[3].u, currUVS[3].v), facevUVs);

                            break;

                        // Unknown face selections fall back to the case 0 quad.
                        default:

                            thisMap.thisPol.MeshObj.geometry.AddFace(new Face4(3, 2, 1, 0));

                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[0].u, currUVS[0].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[1].u, currUVS[1].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[2].u, currUVS[2].v), facevUVs);
                            thisMap.thisPol.MeshObj.geometry.addUv(new UV(currUVS[3].u, currUVS[3].v), facevUVs);

                            break;
                    }
                }

                // Records the side and face choice just applied on the polygon.
                thisMap.thisPol.SideSelected = thisMap.thisPol.getSideSelection();
                thisMap.thisPol.FaceSelected = thisMap.thisPol.getFaceSelection();

                // The faces were replaced, so centroids, face normals and tangents are recomputed
                // from the new face list.
                thisMap.thisPol.MeshObj.geometry.computeCentroids();
                thisMap.thisPol.MeshObj.geometry.computeFaceNormals();
                thisMap.thisPol.MeshObj.geometry.computeTangents();
            }
        }

        /// <summary>
        /// Blue-labelled option: paints every map's markers and edges black; the fourth marker and
        /// edge only for four-sided polygons.
        /// </summary>
        private void rad3_Checked(object sender, RoutedEventArgs e)
        {
            foreach (UVMap thisMap in thisM)
            {
                thisMap.rec1.Stroke = System.Windows.Media.Brushes.Black;
                thisMap.rec1.Fill = System.Windows.Media.Brushes.Black;

                thisMap.rec2.Stroke = System.Windows.Media.Brushes.Black;
                thisMap.rec2.Fill = System.Windows.Media.Brushes.Black;

                thisMap.rec3.Stroke = System.Windows.Media.Brushes.Black;
                thisMap.rec3.Fill = System.Windows.Media.Brushes.Black;

                // Four-sided polygons are the only ones with a fourth marker and edge on the
                // canvas.
                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    thisMap.rec4.Stroke = System.Windows.Media.Brushes.Black;
                    thisMap.rec4.Fill = System.Windows.Media.Brushes.Black;
                }

                thisMap.line1.Stroke = System.Windows.Media.Brushes.Black;
                thisMap.line2.Stroke = System.Windows.Media.Brushes.Black;
                thisMap.line3.Stroke = System.Windows.Media.Brushes.Black;

                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    thisMap.line4.Stroke = System.Windows.Media.Brushes.Black;
                }
            }
        }

        /// <summary>
        /// G option: same recolouring as the other handlers, in green.
        /// </summary>
        private void rad2_Checked(object sender, RoutedEventArgs e)
        {
            foreach (UVMap thisMap in thisM)
            {

                thisMap.rec1.Stroke = System.Windows.Media.Brushes.Green;
                thisMap.rec1.Fill = System.Windows.Media.Brushes.Green;

                thisMap.rec2.Stroke = System.Windows.Media.Brushes.Green;
                thisMap.rec2.Fill = System.Windows.Media.Brushes.Green;

                thisMap.rec3.Stroke = System.Windows.Media.Brushes.Green;
                thisMap.rec3.Fill = System.Windows.Media.Brushes.Green;

                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    thisMap.rec4.Stroke = System.Windows.Media.Brushes.Green;
                    thisMap.rec4.Fill = System.Windows.Media.Brushes.Green;
                }

                thisMap.line1.Stroke = System.Windows.Media.Brushes.Green;
                thisMap.line2.Stroke = System.Windows.Media.Brushes.Green;
                thisMap.line3.Stroke = System.Windows.Media.Brushes.Green;

                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    thisMap.line4.Stroke = System.Windows.Media.Brushes.Green;
                }
            }
        }

        /// <summary>
        /// R option: restores red; also runs at load when IsChecked is set to true.
        /// </summary>
        private void rad1_Checked(object sender, RoutedEventArgs e)
        {
            foreach (UVMap thisMap in thisM)
            {

                thisMap.rec1.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.rec1.Fill = System.Windows.Media.Brushes.Red;

                thisMap.rec2.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.rec2.Fill = System.Windows.Media.Brushes.Red;

                thisMap.rec3.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.rec3.Fill = System.Windows.Media.Brushes.Red;

                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    thisMap.rec4.Stroke = System.Windows.Media.Brushes.Red;
                    thisMap.rec4.Fill = System.Windows.Media.Brushes.Red;
                }

                thisMap.line1.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.line2.Stroke = System.Windows.Media.Brushes.Red;
                thisMap.line3.Stroke = System.Windows.Media.Brushes.Red;

                if (thisMap.thisPol.getSideSelection() == 4)
                {
                    thisMap.line4.Stroke = System.Windows.Media.Brushes.Red;
                }
            }
        }

        /// <summary>
        /// Closes the window.
        /// </summary>
        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Starts a drag of one corner (recId 1 to 4) of one map, unless a drag is already running.
        /// A background task loops until isDragging is cleared; each pass reads the mouse position
        /// on the UI thread and posts updates that move the marker, text, pending UVs and the two
        /// edges meeting at that corner. Mouse-up, lost capture or unload end the loop.
        /// </summary>
        public void repeat_drag(int recId, UVMap thisMap)
        {
            Task myTask;

            try
            {
                // Only the first call while no drag runs starts a task; the flag is set before the
                // task starts, so later calls in the same mouse-down loop do nothing.
                if (!isDragging)
                {
                    isDragging = true;
                    // Capturing the mouse keeps button-up and movement coming to the canvas even
                    // when the pointer leaves it, and losing capture clears the flag through the
                    // constructor's handler.
                    UVCanvas.CaptureMouse();

                    // The loop runs off the UI thread; every change to WPF objects is sent back
                    // through a dispatcher, since those objects may only be touched on the thread
                    // that made them.
                    myTask = Task.Factory.StartNew(() =>
                    {
                        while (isDragging)
                        {
                            // A fresh point per pass, captured by reference by every posted
                            // delegate below.
                            Point P = new Point();

                            // BeginInvoke only queues work; the dispatcher runs same-priority
                            // items in order, so this read of the mouse runs before the updates
                            // posted after it and they see its position.
                            UVCanvas.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                            new Action(
                                delegate()
                                {
                                    P = Mouse.GetPosition(UVCanvas);
                                }));

                            // Corner 1 is the start of edge 1-2 and of edge 1-3 (or 1-4), so line1
                            // and line2 move their first endpoint.
                            if (recId == 1)
                            {
                                thisMap.rec1.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            Canvas.SetLeft(thisMap.rec1, P.X);
                                            Canvas.SetTop(thisMap.rec1, P.Y);
                                        }));

                                thisMap.U1.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.U1.Text = translateToU(P.X).ToString();
                                            // Uvs keeps the normalized value Apply Changes uses;
                                            // UvsNoTranslate keeps the raw canvas pixel.
                                            thisMap.Prospect.Uvs[0].u = translateToU(P.X);
                                            thisMap.Prospect.UvsNoTranslate[0].u = P.X;
                                        }));

                                thisMap.V1.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.V1.Text = translateToV(P.Y).ToString();
                                            thisMap.Prospect.Uvs[0].v = translateToV(P.Y);
                                            thisMap.Prospect.UvsNoTranslate[0].v = P.Y;
                                        }));

                                thisMap.line1.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.line1.X1 = P.X;
                                            thisMap.line1.Y1 = P.Y;
                                        }));

                                thisMap.line2.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.line2.X1 = P.X;
                                            thisMap.line2.Y1 = P.Y;
                                        }));
                            }

                            // Corner 2 is the end of line1 in both layouts, plus the end of line3
                            // (3-2) for triangles or of line4 (3-2) for quads.
                            if (recId == 2)
                            {
                                thisMap.rec2.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            Canvas.SetLeft(thisMap.rec2, P.X);
                                            Canvas.SetTop(thisMap.rec2, P.Y);
                                        }));

                                thisMap.U2.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.U2.Text = translateToU(P.X).ToString();
                                            thisMap.Prospect.Uvs[1].u = translateToU(P.X);
                                            thisMap.Prospect.UvsNoTranslate[1].u = P.X;
                                        }));

                                thisMap.V2.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.V2.Text = translateToV(P.Y).ToString();
                                            thisMap.Prospect.Uvs[1].v = translateToV(P.Y);
                                            thisMap.Prospect.UvsNoTranslate[1].v = P.Y;
                                        }));

                                thisMap.line1.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.line1.X2 = P.X;
                                            thisMap.line1.Y2 = P.Y;
                                        }));

                                if (thisMap.thisPol.getSideSelection() == 3)
                                {
                                    thisMap.line3.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        new Action(
                                            delegate()
                                            {
                                                thisMap.line3.X2 = P.X;
                                                thisMap.line3.Y2 = P.Y;
                                            }));
                                }
                                else
                                {
                                    thisMap.line4.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        new Action(
                                            delegate()
                                            {
                                                thisMap.line4.X2 = P.X;
                                                thisMap.line4.Y2 = P.Y;
                                            }));
                                }
                            }

                            // Corner 3 starts line3 and ends line2 for triangles; for quads it
                            // starts line4 and ends line3 (4-3).
                            if (recId == 3)
                            {
                                thisMap.rec3.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            Canvas.SetLeft(thisMap.rec3, P.X);
                                            Canvas.SetTop(thisMap.rec3, P.Y);
                                        }));

                                thisMap.U3.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.U3.Text = translateToU(P.X).ToString();
                                            thisMap.Prospect.Uvs[2].u = translateToU(P.X);
                                            thisMap.Prospect.UvsNoTranslate[2].u = P.X;
                                        }));

                                thisMap.V3.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.V3.Text = translateToV(P.Y).ToString();
                                            thisMap.Prospect.Uvs[2].v = translateToV(P.Y);
                                            thisMap.Prospect.UvsNoTranslate[2].v = P.Y;
                                        }));

                                if (thisMap.thisPol.getSideSelection() == 3)
                                {
                                    thisMap.line2.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.line2.X2 = P.X;
                                            thisMap.line2.Y2 = P.Y;
                                        }));
                                }
                                else
                                {
                                    thisMap.line4.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                        new Action(
                                        delegate()
                                        {
                                            thisMap.line4.X1 = P.X;
                                            thisMap.line4.Y1 = P.Y;
                                        }));
                                }

                                if (thisMap.thisPol.getSideSelection() == 3)
                                {
                                    thisMap.line3.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.line3.X1 = P.X;
                                            thisMap.line3.Y1 = P.Y;
                                        }));
                                }
                                else
                                {
                                    thisMap.line3.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.line3.X2 = P.X;
                                            thisMap.line3.Y2 = P.Y;
                                        }));
                                }
                            }

                            // Corner 4 exists only on quads: it ends line2 (1-4) and starts line3
                            // (4-3).
                            if (recId == 4)
                            {
                                thisMap.rec4.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            Canvas.SetLeft(thisMap.rec4, P.X);
                                            Canvas.SetTop(thisMap.rec4, P.Y);
                                        }));

                                thisMap.U4.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.U4.Text = translateToU(P.X).ToString();
                                            thisMap.Prospect.Uvs[3].u = translateToU(P.X);
                                            thisMap.Prospect.UvsNoTranslate[3].u = P.X;
                                        }));

                                thisMap.V4.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.V4.Text = translateToV(P.Y).ToString();
                                            thisMap.Prospect.Uvs[3].v = translateToV(P.Y);
                                            thisMap.Prospect.UvsNoTranslate[3].v = P.Y;
                                        }));

                                thisMap.line2.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.line2.X2 = P.X;
                                            thisMap.line2.Y2 = P.Y;
                                        }));

                                // This delegate is queued through line4's dispatcher but moves
                                // line3's start; all shapes were created on the UI thread, so
                                // either dispatcher runs it there.
                                thisMap.line4.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                    new Action(
                                        delegate()
                                        {
                                            thisMap.line3.X1 = P.X;
                                            thisMap.line3.Y1 = P.Y;
                                        }));
                            }

                            // About a 10 ms pause per pass, so positions refresh roughly a hundred
                            // times a second.
                            Thread.Sleep(10);
                            
                            // Re-crops the pending texture to its current UVs on every pass; this
                            // runs on the background thread, while the UV values it reads are
                            // written by the queued UI-thread updates.
                            thisMap.Prospect.cropToUV();
                        }
                    });
                }
            }
            catch
            {
                // Only exceptions thrown while capturing the mouse or starting the task reach
                // here, and they close the window; exceptions inside the task body stay with the
                // task.
                Close();
            }
        }

        /// <summary>
        /// Ends any drag loop and gives mouse capture back.
        /// </summary>
        private void UVCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isDragging = false;
            UVCanvas.ReleaseMouseCapture();
        }

        /// <summary>
        /// Finds which marker, if any, the press landed on and starts dragging it. Maps are checked
        /// in list order and corners 1 to 4 within each map; once a drag has started, later matches
        /// do nothing because repeat_drag checks the flag.
        /// </summary>
        private void UVCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Position in canvas coordinates, the same space the markers were placed in.
            Point P = Mouse.GetPosition(UVCanvas);

            foreach (UVMap thisMap in thisM)
            {
                double T1 = Canvas.GetTop(thisMap.rec1);
                double l1 = Canvas.GetLeft(thisMap.rec1);

                double T2 = Canvas.GetTop(thisMap.rec2);
                double l2 = Canvas.GetLeft(thisMap.rec2);

                double T3 = Canvas.GetTop(thisMap.rec3);
                double l3 = Canvas.GetLeft(thisMap.rec3);

                // For three-sided polygons rec4 never gets a Canvas.Left or Top, so these read
                // WPF's default NaN and every comparison below is false; the fourth marker can
                // only be hit on quads.
                double T4 = Canvas.GetTop(thisMap.rec4);
                double l4 = Canvas.GetLeft(thisMap.rec4);

                // Each marker covers 5 pixels right and down from its corner; a marker at (100,
                // 75) is hit for presses from (100, 75) to (105, 80) inclusive.
                if (P.X >= l1 && P.X <= l1 + 5 && P.Y >= T1 && P.Y <= T1 + 5)
                {
                    repeat_drag(1, thisMap);
                }
                else if (P.X >= l2 && P.X <= l2 + 5 && P.Y >= T2 && P.Y <= T2 + 5)
                {
                    repeat_drag(2, thisMap);
                }
                else if (P.X >= l3 && P.X <= l3 + 5 && P.Y >= T3 && P.Y <= T3 + 5)
                {
                    repeat_drag(3, thisMap);
                }
                else if (P.X >= l4 && P.X <= l4 + 5 && P.Y >= T4 && P.Y <= T4 + 5)
                {
                    repeat_drag(4, thisMap);
                }
            }
        }

        /// <summary>
        /// Turns a canvas X into U by dividing by the canvas width: 0 at the left edge, 1 at the
        /// right.
        /// </summary>
        private double translateToU(double thisvalue)
        {
            // Example: X 100 on a 400-wide canvas gives 0.25; a zero width at load would give
            // infinity or NaN.
            return (thisvalue * 1) / UVCanvas.ActualWidth;
        }

        /// <summary>
        /// Turns a canvas Y into V, flipped so the bottom of the image is 0 and the top is 1.
        /// </summary>
        private double translateToV(double thisvalue)
        {
            // Example: Y 75 on a 300-high canvas gives 1 - 0.25 = 0.75.
            return 1 - ((thisvalue * 1) / UVCanvas.ActualHeight);
        }
    }
}
