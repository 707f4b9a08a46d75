/*
 * Shows a WPF window where the user places the texture coordinates of a three- or four-cornered
 * face by dragging small square handles over a preview of the texture image. On Loaded, the window
 * sizes itself to the image and builds the U/V text boxes, trace-colour radio buttons and reset
 * button in code. It then draws one handle per corner, joined by lines into a closed outline, all
 * placed from thisT.UvsNoTranslate. Pressing on a handle starts repeat_drag, a background loop
 * that reads the pointer through the dispatcher and writes it to the handle, its two lines, the
 * text boxes and both of thisT's coordinate lists until isDragging is cleared. ConfiguratorType,
 * imgSrc and thisT are read on Loaded, so they must be assigned before the window is shown.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Threading;

namespace _3dVectorDrawer
{
    public partial class UVConfigurator : Window
    {
        /// <summary>
        /// Face3 gives three handles and three outline lines. Face4 adds a fourth handle, a fourth
        /// U/V row and a fourth line. The value is tested on load, on reset, in every colour
        /// handler and inside the drag loop, so changing it after the window opens would leave
        /// those parts out of step.
        /// </summary>
        public enum UVType { Face3 = 0, Face4 = 1 }
        /// <summary>
        /// Left unset, this is Face3, the enum's zero value.
        /// </summary>
        public UVType ConfiguratorType;

        public MainWindow thisMainWindow = null;
        /// <summary>
        /// Read by the Loaded handler as an absolute URI; a relative path or an empty string makes
        /// the Uri constructor throw there.
        /// </summary>
        public string imgSrc = "";
        /// <summary>
        /// Created with the window but only placed into the layout on Loaded. U1 to V3 are always
        /// shown; U4 and V4 join the grid only for Face4. Their text is written on load, on reset
        /// and during every drag pass.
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
        /// Shared between the UI thread and the drag task. It is set by repeat_drag and cleared on
        /// button up, on lost capture and on unload. The task tests it at the top of every pass,
        /// and repeat_drag refuses to start while it is true.
        /// </summary>
        public bool isDragging = false;
        /// <summary>
        /// Five-unit square handles, one per corner. Each handle's Canvas.Left/Top is the corner's
        /// point itself, so the point sits at the square's top-left corner rather than its centre.
        /// The hit test in the button-down handler uses the same 5-unit box measured from that
        /// corner.
        /// </summary>
        public Rectangle rec1 = new Rectangle();
        public Rectangle rec2 = new Rectangle();
        public Rectangle rec3 = new Rectangle();
        public Rectangle rec4 = new Rectangle();
        /// <summary>
        /// Outline edges. For Face3, line1 joins corners 1-2, line2 joins 1-3 and line3 joins 3-2.
        /// For Face4, line1 joins 1-2, line2 joins 1-4, line3 joins 4-3 and line4 joins 3-2, giving
        /// the loop 1-2-3-4. Load, reset and the drag loop all follow this layout, so any code that
        /// moves a corner must move exactly these ends.
        /// </summary>
        public Line line1 = new Line();
        public Line line2 = new Line();
        public Line line3 = new Line();
        public Line line4 = new Line();
        /// <summary>
        /// Texture record that is read on load and rewritten while dragging: Uvs holds the 0-to-1
        /// texture coordinates and UvsNoTranslate the raw canvas positions. It must be assigned
        /// before the window loads and hold one entry per corner.
        /// </summary>
        public Vector_Functions_3D.TextureRegistry thisT = null;

        /// <summary>
        /// Only event wiring happens here; everything that depends on the image or the face type
        /// waits for Loaded, because the public fields are assigned after construction.
        /// </summary>
        public UVConfigurator()
        {
            InitializeComponent();
            this.Loaded += UVConfigurator_Loaded;
            this.Unloaded += UVConfigurator_Unloaded;
            // Losing capture by any route, including the ReleaseMouseCapture call in the button-up
            // handler, clears the flag so the drag task ends on its next pass.
            this.UVCanvas.LostMouseCapture += (s, args) => { this.isDragging = false; };
        }

        /// <summary>
        /// Clears the drag flag so a running drag task stops polling once the window is gone.
        /// </summary>
        private void UVConfigurator_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.isDragging = false;
                
                
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Runs once per load. It sizes everything to the image, fills the instruction panel, and
        /// builds the coordinate editor in code. It then adds the handles and lines to the canvas
        /// and places them at the stored canvas positions.
        /// </summary>
        private void UVConfigurator_Loaded(object sender, RoutedEventArgs e)
        {

            // The preview image is loaded from imgSrc with no bitmap caching.
            BitmapImage bi3 = new BitmapImage();
            bi3.BeginInit();
            bi3.UriSource = new Uri(imgSrc, UriKind.Absolute);
            bi3.CacheOption = BitmapCacheOption.None;
            bi3.EndInit();
            PreviewImage.Source = bi3;

            // A second decode with DelayCreation is used only to read the pixel size. These are
            // pixel counts. They equal the displayed size in device-independent units only at 96
            // dpi, which is what the tip text asks for.
            BitmapFrame bf = BitmapFrame.Create(new Uri(imgSrc, UriKind.Absolute), BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
            int bitmapWidth = bf.PixelWidth;
            int bitmapHeight = bf.PixelHeight;


            // The border is 4 units larger than the image in each direction, two per side.
            // Example: a 300x200 image gives a 304x204 border.
            UVBorder.Width = bitmapWidth + 4;
            UVBorder.Height = bitmapHeight + 4;


            // Width grows with the image, while the content height has a 480-unit floor. Example:
            // a 300x400 image gives a 555x580 window with 455x480 content; a 300x600 image gives
            // 555x720 and 455x620.
            this.Width = bitmapWidth + 100 + 155;
            this.Height = (bitmapHeight <= 480) ? 580 : bitmapHeight + 100 + 20;
            MainContent.Width = bitmapWidth + 155;
            MainContent.Height = (bitmapHeight <= 480) ? 480 : bitmapHeight + 20;
            // The tips text, its position and the orientation picture all depend on the face type.
            if (ConfiguratorType == UVType.Face3)
            {
                // The blank lines leave space inside the text for the orientation diagram, which
                // is painted as the block's background.
                UVInstructions.Text = @"Tips for Proper 3 Side" + Environment.NewLine +
                @"Image Rendering:" + Environment.NewLine  + Environment.NewLine +
                 @"1-) Default UV matches"  + Environment.NewLine +
                    @"    the following vertices"  + Environment.NewLine +
                    @"    orientation:"  + Environment.NewLine +
                    @"                "  + Environment.NewLine +
                    @"                "  + Environment.NewLine +
                    @"                "  + Environment.NewLine +
                    @"                "  + Environment.NewLine     +
                @"2-) Use 3 sides for "  + Environment.NewLine +
                    @"    triangular or diamond"  + Environment.NewLine +
                    @"    type shapes."  + Environment.NewLine +
                    Environment.NewLine +
                @"3-) Use 96 dpi for the" + Environment.NewLine +
                    @"    image resolution.";
                

                UVInstructions.Margin = new Thickness(0, 159, 10, 0);
                UVInstructions.Height = 270;



                // The pack URI loads the diagram from the application's resources. Stretch.None
                // keeps it at its native size so it sits behind the blank lines instead of filling
                // the whole block.
                Uri fileUri = new Uri("pack://application:,,,/Resources/orientation3.gif");
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(fileUri);
                brush.Stretch = Stretch.None;
                UVInstructions.Background = brush;
            }
            else
            {
                // Same layout as the Face3 branch, with the four-corner wording.
                UVInstructions.Text = @"Tips for Proper 4 Side" + Environment.NewLine +
                    @"Image Rendering:" + Environment.NewLine +
                    Environment.NewLine +
                    @"1-) Default UV matches" + Environment.NewLine +
                    @"    the following vertices" + Environment.NewLine +
                    @"    orientation:" + Environment.NewLine +
                    @"                " + Environment.NewLine +
                    @"                " + Environment.NewLine +
                    @"                " + Environment.NewLine +
                    @"                " + Environment.NewLine +
                    @"2-) Use 4 sides for   " + Environment.NewLine +
                    @"    square or rect type " + Environment.NewLine +
                    @"    shapes. " + Environment.NewLine +
                    Environment.NewLine +
                    @"3-) Use 96 dpi for the" + Environment.NewLine +
                    @"    image resolution.";
                // Uses a lower top margin than Face3 and shows the four-corner diagram.
                UVInstructions.Margin = new Thickness(0, 205, 10, 0);
                UVInstructions.Height = 270;
                Uri fileUri = new Uri("pack://application:,,,/Resources/orientation4.gif");
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(fileUri);
                brush.Stretch = Stretch.None;
                UVInstructions.Background = brush;
            }


            // Editor grid with a fixed 47-unit label column and two equal star columns for the U
            // and V boxes. Rows 0 to 2 hold corners 1 to 3; the face-type branch below appends the
            // remaining rows.
            Grid g = new Grid();
            g.HorizontalAlignment = HorizontalAlignment.Stretch;
            g.VerticalAlignment = VerticalAlignment.Top;
           
            ColumnDefinition c1 = new ColumnDefinition();
            ColumnDefinition c2 = new ColumnDefinition();
            ColumnDefinition c3 = new ColumnDefinition();
            c1.Width = new GridLength(47, GridUnitType.Pixel);
            c2.Width = new GridLength(38, GridUnitType.Star);
            c3.Width = new GridLength(38, GridUnitType.Star);
            g.ColumnDefinitions.Add(c1);
            g.ColumnDefinitions.Add(c2);
            g.ColumnDefinitions.Add(c3);
            g.ShowGridLines = false;

            
            RowDefinition r1 = new RowDefinition();
            RowDefinition r2 = new RowDefinition();
            RowDefinition r3 = new RowDefinition(); 
            g.RowDefinitions.Add(r1);
            g.RowDefinitions.Add(r2);
            g.RowDefinitions.Add(r3);

            // Each corner row puts a label in column 0, its U box in column 1 and its V box in
            // column 2, all boxes at a fixed 28x22 size.
            Label l1 = new Label();
            l1.Content="1 (U,V):";
            Grid.SetRow(l1, 0);
            Grid.SetColumn(l1, 0);
            g.Children.Add(l1);

            U1.Height = 22;
            U1.Width = 28;
            Grid.SetRow(U1, 0);
            Grid.SetColumn(U1, 1);
            g.Children.Add(U1);

            V1.Height = 22;
            V1.Width = 28;
            Grid.SetRow(V1, 0);
            Grid.SetColumn(V1, 2);
            g.Children.Add(V1);


            Label l2 = new Label();
            l2.Content = "2 (U,V):";
            Grid.SetRow(l2, 1);
            Grid.SetColumn(l2, 0);
            g.Children.Add(l2);

            U2.Height = 22;
            U2.Width = 28;
            Grid.SetRow(U2, 1);
            Grid.SetColumn(U2, 1);
            g.Children.Add(U2);

            V2.Height = 22;
            V2.Width = 28;
            Grid.SetRow(V2, 1);
            Grid.SetColumn(V2, 2);
            g.Children.Add(V2);


            Label l3 = new Label();
            l3.Content = "3 (U,V):";
            Grid.SetRow(l3, 2);
            Grid.SetColumn(l3, 0);
            g.Children.Add(l3);

            U3.Height = 22;
            U3.Width = 28;
            Grid.SetRow(U3, 2);
            Grid.SetColumn(U3, 1);
            g.Children.Add(U3);

            V3.Height = 22;
            V3.Width = 28;
            Grid.SetRow(V3, 2);
            Grid.SetColumn(V3, 2);
            g.Children.Add(V3);





            // Face3 rows: 3 is the colour label, 4 the colour choices and 5 the reset button.
            if (ConfiguratorType == UVType.Face3)
            {
                this.UVConfiguratorBox.Header = "Face 3 UVs";
                this.UVConfiguratorBox.Height = 180;

                RowDefinition r5 = new RowDefinition();
                RowDefinition r6 = new RowDefinition();
                RowDefinition r7 = new RowDefinition();

                g.RowDefinitions.Add(r5);
                g.RowDefinitions.Add(r6);
                g.RowDefinitions.Add(r7);

                Label l7 = new Label();
                l7.Content = "Trace Line Color:";
                Grid.SetRow(l7, 3);
                Grid.SetColumn(l7, 0);
                Grid.SetColumnSpan(l7, 3);
                g.Children.Add(l7);


                // Inner grid of six equal columns laid out as label, radio, label, radio, label,
                // radio for the three trace colours.
                Grid gt = new Grid();
                gt.HorizontalAlignment = HorizontalAlignment.Stretch;
                gt.VerticalAlignment = VerticalAlignment.Top;
                ColumnDefinition cc1 = new ColumnDefinition();
                ColumnDefinition cc2 = new ColumnDefinition();
                ColumnDefinition cc3 = new ColumnDefinition();
                ColumnDefinition cc4 = new ColumnDefinition();
                ColumnDefinition cc5 = new ColumnDefinition();
                ColumnDefinition cc6 = new ColumnDefinition();
                cc1.Width = new GridLength(16, GridUnitType.Star);
                cc2.Width = new GridLength(16, GridUnitType.Star);
                cc3.Width = new GridLength(16, GridUnitType.Star);
                cc4.Width = new GridLength(16, GridUnitType.Star);
                cc5.Width = new GridLength(16, GridUnitType.Star);
                cc6.Width = new GridLength(16, GridUnitType.Star);
                gt.ColumnDefinitions.Add(cc1);
                gt.ColumnDefinitions.Add(cc2);
                gt.ColumnDefinitions.Add(cc3);
                gt.ColumnDefinitions.Add(cc4);
                gt.ColumnDefinitions.Add(cc5);
                gt.ColumnDefinitions.Add(cc6);
                gt.ShowGridLines = false;

                Grid.SetRow(gt, 4);
                Grid.SetColumn(gt, 0);
                Grid.SetColumnSpan(gt, 3);
                g.Children.Add(gt);

                Label r7i = new Label();
                r7i.Content = "R:";
                Grid.SetRow(r7i, 0);
                Grid.SetColumn(r7i, 0);
                gt.Children.Add(r7i);


                // The three radio buttons share one parent grid and have no GroupName, so WPF
                // groups them by parent and checking one unchecks the others. Setting IsChecked
                // after the Checked subscription raises the event straight away, so rad1_Checked
                // runs during load.
                RadioButton ra = new RadioButton();
                ra.Name = "rred";
                ra.Checked += this.rad1_Checked;
                ra.Height = 13;
                ra.IsChecked = true;
                Grid.SetRow(ra, 0);
                Grid.SetColumn(ra, 1);
                gt.Children.Add(ra);


                Label g1i = new Label();
                g1i.Content = "G:";
                Grid.SetRow(g1i, 0);
                Grid.SetColumn(g1i, 2);
                gt.Children.Add(g1i);



                RadioButton rb = new RadioButton();
                rb.Name = "rgreen";
                rb.Checked += this.rad2_Checked;
                rb.Height = 13;
                Grid.SetRow(rb, 0);
                Grid.SetColumn(rb, 3);
                gt.Children.Add(rb);



                Label b1i = new Label();
                b1i.Content = "B:";
                Grid.SetRow(b1i, 0);
                Grid.SetColumn(b1i, 4);
                gt.Children.Add(b1i);


                RadioButton rc = new RadioButton();
                // This button sits under the B label and runs rad3_Checked, which paints
                // everything black.
                rc.Name = "rblack";
                rc.Checked += this.rad3_Checked;
                rc.Height = 13;
                Grid.SetRow(rc, 0);
                Grid.SetColumn(rc, 5);
                gt.Children.Add(rc);

                // Reset moves the corners back to fixed fractions of the canvas; see
                // rstButton_Click.
                Button rs = new Button();
                rs.Content = "Reset UVs";
                rs.Click += this.rstButton_Click;
                Grid.SetRow(rs, 5);
                Grid.SetColumn(rs, 0);
                Grid.SetColumnSpan(rs, 3);
                g.Children.Add(rs);
            }
            else if (ConfiguratorType == UVType.Face4)
            {
                    // Face4 rows: 3 is corner 4, 4 the colour label, 5 the colour choices and 6
                    // the reset button, each one row lower than in Face3.
                    this.UVConfiguratorBox.Header = "Face 4 UVs";
                    this.UVConfiguratorBox.Height = 202;

                    RowDefinition r4 = new RowDefinition();
                    g.RowDefinitions.Add(r4);

                    Label l4 = new Label();
                    l4.Content = "4 (U,V):";
                    Grid.SetRow(l4, 3);
                    Grid.SetColumn(l4, 0);
                    g.Children.Add(l4);

                    U4.Height = 22;
                    U4.Width = 28;
                    Grid.SetRow(U4, 3);
                    Grid.SetColumn(U4, 1);
                    g.Children.Add(U4);

                    V4.Height = 22;
                    V4.Width = 28;
                    Grid.SetRow(V4, 3);
                    Grid.SetColumn(V4, 2);
                    g.Children.Add(V4);


                    RowDefinition r5 = new RowDefinition();
                    RowDefinition r6 = new RowDefinition();
                    RowDefinition r7 = new RowDefinition();

                    g.RowDefinitions.Add(r5);
                    g.RowDefinitions.Add(r6);
                    g.RowDefinitions.Add(r7);

                    Label l7 = new Label();
                    l7.Content = "Trace Line Color:";
                    Grid.SetRow(l7, 4);
                    Grid.SetColumn(l7, 0);
                    Grid.SetColumnSpan(l7, 3);
                    g.Children.Add(l7);


                    // Same six-column colour picker as in the Face3 branch, placed one row lower.
                    Grid gt = new Grid();
                    gt.HorizontalAlignment = HorizontalAlignment.Stretch;
                    gt.VerticalAlignment = VerticalAlignment.Top;
                    ColumnDefinition cc1 = new ColumnDefinition();
                    ColumnDefinition cc2 = new ColumnDefinition();
                    ColumnDefinition cc3 = new ColumnDefinition();
                    ColumnDefinition cc4 = new ColumnDefinition();
                    ColumnDefinition cc5 = new ColumnDefinition();
                    ColumnDefinition cc6 = new ColumnDefinition();
                    cc1.Width = new GridLength(16, GridUnitType.Star);
                    cc2.Width = new GridLength(16, GridUnitType.Star);
                    cc3.Width = new GridLength(16, GridUnitType.Star);
                    cc4.Width = new GridLength(16, GridUnitType.Star);
                    cc5.Width = new GridLength(16, GridUnitType.Star);
                    cc6.Width = new GridLength(16, GridUnitType.Star);
                    gt.ColumnDefinitions.Add(cc1);
                    gt.ColumnDefinitions.Add(cc2);
                    gt.ColumnDefinitions.Add(cc3);
                    gt.ColumnDefinitions.Add(cc4);
                    gt.ColumnDefinitions.Add(cc5);
                    gt.ColumnDefinitions.Add(cc6);
                    gt.ShowGridLines = false;

                    Grid.SetRow(gt, 5);
                    Grid.SetColumn(gt, 0);
                    Grid.SetColumnSpan(gt, 3);
                    g.Children.Add(gt);

                    Label r7i = new Label();
                    r7i.Content = "R:";
                    Grid.SetRow(r7i, 0);
                    Grid.SetColumn(r7i, 0);
                    gt.Children.Add(r7i);


                    RadioButton ra = new RadioButton();
                    ra.Name = "rred";
                    ra.Checked += this.rad1_Checked;
                    ra.Height = 13;
                    ra.IsChecked = true;
                    Grid.SetRow(ra, 0);
                    Grid.SetColumn(ra, 1);
                    gt.Children.Add(ra);


                    Label g1i = new Label();
                    g1i.Content = "G:";
                    Grid.SetRow(g1i, 0);
                    Grid.SetColumn(g1i, 2);
                    gt.Children.Add(g1i);



                    RadioButton rb = new RadioButton();
                    rb.Name = "rgreen";
                    rb.Checked += this.rad2_Checked;
                    rb.Height = 13;
                    Grid.SetRow(rb, 0);
                    Grid.SetColumn(rb, 3);
                    gt.Children.Add(rb);



                    Label b1i = new Label();
                    b1i.Content = "B:";
                    Grid.SetRow(b1i, 0);
                    Grid.SetColumn(b1i, 4);
                    gt.Children.Add(b1i);


                    RadioButton rc = new RadioButton();
                    rc.Name = "rblack";
                    rc.Checked += this.rad3_Checked;
                    rc.Height = 13;
                    Grid.SetRow(rc, 0);
                    Grid.SetColumn(rc, 5);
                    gt.Children.Add(rc);

                    Button rs = new Button();
                    rs.Click += this.rstButton_Click;
                    rs.Content = "Reset UVs";
                    Grid.SetRow(rs, 6);
                    Grid.SetColumn(rs, 0);
                    Grid.SetColumnSpan(rs, 3);
                    g.Children.Add(rs);



            }
            // The finished grid becomes the group box content; everything above only builds it.
            this.UVConfiguratorBox.Content = g;


            // Handles start red to match the red radio button, which is checked by default.
            rec1.Stroke = Brushes.Red;
            rec1.Fill = Brushes.Red;
            rec1.Width = 5;
            rec1.Height = 5;
            this.UVCanvas.Children.Add(rec1);


            rec2.Stroke = Brushes.Red;
            rec2.Fill = Brushes.Red;
            rec2.Width = 5;
            rec2.Height = 5;
            this.UVCanvas.Children.Add(rec2);

            rec3.Stroke = Brushes.Red;
            rec3.Fill = Brushes.Red;
            rec3.Width = 5;
            rec3.Height = 5;
            this.UVCanvas.Children.Add(rec3);

            // rec4 joins the canvas only for Face4. For Face3 it is never placed, so its
            // Canvas.Left/Top stay NaN and the hit test never matches it.
            if (ConfiguratorType == UVType.Face4)
            {
                rec4.Stroke = Brushes.Red;
                rec4.Fill = Brushes.Red;
                rec4.Width = 5;
                rec4.Height = 5;
                this.UVCanvas.Children.Add(rec4);
            }

            // The lines are added after the handles, so with equal z-index they are drawn on top
            // of them.
            line1.Stroke = Brushes.Red;
            line2.Stroke = Brushes.Red;
            line3.Stroke = Brushes.Red;

            this.UVCanvas.Children.Add(line1);
            this.UVCanvas.Children.Add(line2);
            this.UVCanvas.Children.Add(line3);
            if (ConfiguratorType == UVType.Face4)
            {
                line4.Stroke = Brushes.Red;
                this.UVCanvas.Children.Add(line4);
            }


            // The text boxes show normalized U/V, while the handles and line ends use the stored
            // canvas coordinates directly. Example on a 200x100 canvas: a stored (80, 60) shows U
            // 0.4 and V 0.4, with the handle's top-left corner at (80, 60).
            if (ConfiguratorType == UVType.Face3)
            {
                U1.Text = translateToU(thisT.UvsNoTranslate[0].u).ToString();
                V1.Text = translateToV(thisT.UvsNoTranslate[0].v).ToString();
                U2.Text = translateToU(thisT.UvsNoTranslate[1].u).ToString();
                V2.Text = translateToV(thisT.UvsNoTranslate[1].v).ToString();
                U3.Text = translateToU(thisT.UvsNoTranslate[2].u).ToString();
                V3.Text  = translateToV(thisT.UvsNoTranslate[2].v).ToString();

                Canvas.SetLeft(rec1, thisT.UvsNoTranslate[0].u);
                Canvas.SetTop(rec1, thisT.UvsNoTranslate[0].v);

                Canvas.SetLeft(rec2, thisT.UvsNoTranslate[1].u);
                Canvas.SetTop(rec2, thisT.UvsNoTranslate[1].v);

                Canvas.SetLeft(rec3, thisT.UvsNoTranslate[2].u);
                Canvas.SetTop(rec3, thisT.UvsNoTranslate[2].v);


                line1.X1 = thisT.UvsNoTranslate[0].u;
                line1.Y1 = thisT.UvsNoTranslate[0].v;
                line1.X2 = thisT.UvsNoTranslate[1].u;
                line1.Y2 = thisT.UvsNoTranslate[1].v;


                line2.X1 = thisT.UvsNoTranslate[0].u;
                line2.Y1 = thisT.UvsNoTranslate[0].v;
                line2.X2 = thisT.UvsNoTranslate[2].u;
                line2.Y2 = thisT.UvsNoTranslate[2].v;

                line3.X1 = thisT.UvsNoTranslate[2].u;
                line3.Y1 = thisT.UvsNoTranslate[2].v;
                line3.X2 = thisT.UvsNoTranslate[1].u;
                line3.Y2 = thisT.UvsNoTranslate[1].v;
            }

            // Same as the Face3 block plus corner 4, wired into the 1-2-3-4 loop described at the
            // line fields.
            if (ConfiguratorType == UVType.Face4)
            {
                U1.Text = translateToU(thisT.UvsNoTranslate[0].u).ToString();
                V1.Text = translateToV(thisT.UvsNoTranslate[0].v).ToString();
                U2.Text = translateToU(thisT.UvsNoTranslate[1].u).ToString();
                V2.Text = translateToV(thisT.UvsNoTranslate[1].v).ToString();
                U3.Text = translateToU(thisT.UvsNoTranslate[2].u).ToString();
                V3.Text = translateToV(thisT.UvsNoTranslate[2].v).ToString();
                U4.Text = translateToU(thisT.UvsNoTranslate[3].u).ToString();
                V4.Text = translateToV(thisT.UvsNoTranslate[3].v).ToString();

                Canvas.SetLeft(rec1, thisT.UvsNoTranslate[0].u);
                Canvas.SetTop(rec1, thisT.UvsNoTranslate[0].v);

                Canvas.SetLeft(rec2, thisT.UvsNoTranslate[1].u);
                Canvas.SetTop(rec2, thisT.UvsNoTranslate[1].v);

                Canvas.SetLeft(rec3, thisT.UvsNoTranslate[2].u);
                Canvas.SetTop(rec3, thisT.UvsNoTranslate[2].v);

                Canvas.SetLeft(rec4, thisT.UvsNoTranslate[3].u);
                Canvas.SetTop(rec4, thisT.UvsNoTranslate[3].v);

                line1.X1 = thisT.UvsNoTranslate[0].u;
                line1.Y1 = thisT.UvsNoTranslate[0].v;
                line1.X2 = thisT.UvsNoTranslate[1].u;
                line1.Y2 = thisT.UvsNoTranslate[1].v;


                line2.X1 = thisT.UvsNoTranslate[0].u;
                line2.Y1 = thisT.UvsNoTranslate[0].v;
                line2.X2 = thisT.UvsNoTranslate[3].u;
                line2.Y2 = thisT.UvsNoTranslate[3].v;

                line3.X1 = thisT.UvsNoTranslate[3].u;
                line3.Y1 = thisT.UvsNoTranslate[3].v;
                line3.X2 = thisT.UvsNoTranslate[2].u;
                line3.Y2 = thisT.UvsNoTranslate[2].v;


                line4.X1 = thisT.UvsNoTranslate[2].u;
                line4.Y1 = thisT.UvsNoTranslate[2].v;
                line4.X2 = thisT.UvsNoTranslate[1].u;
                line4.Y2 = thisT.UvsNoTranslate[1].v;
            }
        }



        /// <summary>
        /// Moves every corner to a preset spot given as a share of the canvas size, calls
        /// thisT.configureUVS, then refreshes the text boxes, handles and lines. Y is measured from
        /// the top, so "height minus 40% of height" is 60% of the way down, which translateToV
        /// turns into V 0.4.
        /// </summary>
        private void rstButton_Click(object sender, RoutedEventArgs e)
        {

            // Example on a 200x100 canvas: corner 1 goes to (80, 60) and corner 2 to (120, 60).
            // Both show V 0.4, with U 0.4 and 0.6.
            double firstXpos = (40 * this.UVCanvas.ActualWidth) / 100;
            double firstYPos = (this.UVCanvas.ActualHeight - (40 * this.UVCanvas.ActualHeight) / 100);
            double secondXpos = (60 * this.UVCanvas.ActualWidth) / 100;
            double secondYPos =  (this.UVCanvas.ActualHeight - (40 * this.UVCanvas.ActualHeight) / 100);
            // Corners 3 and 4 stay at 0 unless the face type sets them; corner 4's values are used
            // only for Face4.
            double thirdXPos = 0;
            double thirdYPos = 0;
            double fourthXPos = 0;
            double fourthYPos = 0;
            if (ConfiguratorType == UVType.Face3)
            {
                // Face3 apex: (100, 40) on a 200x100 canvas, which is U 0.5 and V 0.6, centred
                // above the base made by corners 1 and 2.
                thirdXPos = (50 * this.UVCanvas.ActualWidth) / 100;
                thirdYPos = (this.UVCanvas.ActualHeight - (60 * this.UVCanvas.ActualHeight) / 100);
                thisT.configureUVS();
            }
            if (ConfiguratorType == UVType.Face4)
            {
                // Face4 top edge: corner 3 at (120, 40) and corner 4 at (80, 40), both V 0.6.
                // Together with corners 1 and 2 this forms the rectangle spanning U 0.4 to 0.6 and
                // V 0.4 to 0.6.
                thirdXPos = (60 * this.UVCanvas.ActualWidth) / 100;
                thirdYPos = (this.UVCanvas.ActualHeight - (60 * this.UVCanvas.ActualHeight) / 100);
                fourthXPos = (40 * this.UVCanvas.ActualWidth) / 100;
                fourthYPos = (this.UVCanvas.ActualHeight - (60 * this.UVCanvas.ActualHeight) / 100);
                thisT.configureUVS();
            }



            // The rest of the method writes only to the text boxes, handles and lines; the only
            // call that touches thisT is the configureUVS call above.
            if (ConfiguratorType == UVType.Face3)
            {
                U1.Text = translateToU(firstXpos).ToString();
                V1.Text = translateToV(firstYPos).ToString();
                U2.Text = translateToU(secondXpos).ToString();
                V2.Text = translateToV(secondYPos).ToString();
                U3.Text = translateToU(thirdXPos).ToString();
                V3.Text  = translateToV(thirdYPos).ToString();

                Canvas.SetLeft(rec1, firstXpos);
                Canvas.SetTop(rec1, firstYPos);

                Canvas.SetLeft(rec2, secondXpos);
                Canvas.SetTop(rec2, secondYPos);

                Canvas.SetLeft(rec3, thirdXPos);
                Canvas.SetTop(rec3, thirdYPos);


                line1.X1 = firstXpos;
                line1.Y1 = firstYPos;
                line1.X2 = secondXpos;
                line1.Y2 = secondYPos;

                line2.X1 = firstXpos;
                line2.Y1 = firstYPos;
                line2.X2 = thirdXPos;
                line2.Y2 = thirdYPos;

                line3.X1 = thirdXPos;
                line3.Y1 = thirdYPos;
                line3.X2 = secondXpos;
                line3.Y2 = secondYPos;
            }


            // Same as the Face3 block, with corner 4 closing the loop through line2 and line3.
            if (ConfiguratorType == UVType.Face4)
            {
                U1.Text = translateToU(firstXpos).ToString();
                V1.Text = translateToV(firstYPos).ToString();
                U2.Text = translateToU(secondXpos).ToString();
                V2.Text = translateToV(secondYPos).ToString();
                U3.Text = translateToU(thirdXPos).ToString();
                V3.Text = translateToV(thirdYPos).ToString();
                U4.Text = translateToU(fourthXPos).ToString();
                V4.Text = translateToV(fourthYPos).ToString();


                Canvas.SetLeft(rec1, firstXpos);
                Canvas.SetTop(rec1, firstYPos);

                Canvas.SetLeft(rec2, secondXpos);
                Canvas.SetTop(rec2, secondYPos);

                Canvas.SetLeft(rec3, thirdXPos);
                Canvas.SetTop(rec3, thirdYPos);

                Canvas.SetLeft(rec4, fourthXPos);
                Canvas.SetTop(rec4, fourthYPos);


                line1.X1 = firstXpos;
                line1.Y1 = firstYPos;
                line1.X2 = secondXpos;
                line1.Y2 = secondYPos;


                line2.X1 = firstXpos;
                line2.Y1 = firstYPos;
                line2.X2 = fourthXPos;
                line2.Y2 = fourthYPos;

                line3.X1 = fourthXPos;
                line3.Y1 = fourthYPos;
                line3.X2 = thirdXPos;
                line3.Y2 = thirdYPos;


                line4.X1 = thirdXPos;
                line4.Y1 = thirdYPos;
                line4.X2 = secondXpos;
                line4.Y2 = secondYPos;
            }

        }

        private void rad3_Checked(object sender, RoutedEventArgs e)
        {
            rec1.Stroke = Brushes.Black;
            rec1.Fill = Brushes.Black;
            rec2.Stroke = Brushes.Black;
            rec2.Fill = Brushes.Black;
            rec3.Stroke = Brushes.Black;
            rec3.Fill = Brushes.Black;
            if (ConfiguratorType == UVType.Face4)
            {
                rec4.Stroke = Brushes.Black;
                rec4.Fill = Brushes.Black;
            }

            line1.Stroke = Brushes.Black;
            line2.Stroke = Brushes.Black;
            line3.Stroke = Brushes.Black;
            if (ConfiguratorType == UVType.Face4)
            {
                line4.Stroke = Brushes.Black;
            }

        }

        /// <summary>
        /// Green trace colour, painted the same way as the other two.
        /// </summary>
        private void rad2_Checked(object sender, RoutedEventArgs e)
        {
            rec1.Stroke = Brushes.Green;
            rec1.Fill = Brushes.Green;
            rec2.Stroke = Brushes.Green;
            rec2.Fill = Brushes.Green;
            rec3.Stroke = Brushes.Green;
            rec3.Fill = Brushes.Green;
            if (ConfiguratorType == UVType.Face4)
            {
                rec4.Stroke = Brushes.Green;
                rec4.Fill = Brushes.Green;
            }

            line1.Stroke = Brushes.Green;
            line2.Stroke = Brushes.Green;
            line3.Stroke = Brushes.Green;
            if (ConfiguratorType == UVType.Face4)
            {
                line4.Stroke = Brushes.Green;
            }
        }

        /// <summary>
        /// Red trace colour, the default; it also runs during load when the red button is checked.
        /// </summary>
        private void rad1_Checked(object sender, RoutedEventArgs e)
        {
            rec1.Stroke = Brushes.Red;
            rec1.Fill = Brushes.Red;
            rec2.Stroke = Brushes.Red;
            rec2.Fill = Brushes.Red;
            rec3.Stroke = Brushes.Red;
            rec3.Fill = Brushes.Red;
            if (ConfiguratorType == UVType.Face4)
            {
                rec4.Stroke = Brushes.Red;
                 rec4.Fill = Brushes.Red;
            }


            line1.Stroke = Brushes.Red;
            line2.Stroke = Brushes.Red;
            line3.Stroke = Brushes.Red;
            if (ConfiguratorType == UVType.Face4)
            {
                line4.Stroke = Brushes.Red;
            }
        }






        private void opt_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Starts dragging handle recId, which is 1 to 4; a call made while a drag is running is
        /// ignored. The canvas captures the mouse so that movement and the button-up keep arriving
        /// when the pointer leaves it. The loop runs on a thread-pool task, and every touch of a
        /// WPF element is queued through BeginInvoke because those elements may only be used on the
        /// thread that owns them.
        /// </summary>
        public void repeat_drag(int recId)
        {
            try
            {
                if (!isDragging)
                {

                    isDragging = true;
                    UVCanvas.CaptureMouse();
                    var task = Task.Factory.StartNew(() =>
                    {
                        // Polls about every 10 ms until isDragging is cleared by button up, lost
                        // capture or unload.
                        while (isDragging==true)
                        {

                            // p is declared inside the loop, so each pass has its own captured
                            // variable. All the actions queued below go to the same UI dispatcher
                            // at the same priority and run in queue order, so the pointer read
                            // runs before the updates that use p.
                            Point p = new Point();
                            UVCanvas.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                p = Mouse.GetPosition(this.UVCanvas);
                            }));



                            // Corner 1 owns the start of line1 and line2 in both face types.
                            if (recId == 1)
                            {
                                rec1.Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    Canvas.SetLeft(rec1, p.X);
                                    Canvas.SetTop(rec1, p.Y);
                                }));
                                // Each axis updates three things: the text box, thisT.Uvs with the
                                // normalized value, and thisT.UvsNoTranslate with the raw canvas
                                // value. UvsNoTranslate is what the Loaded handler reads to place
                                // the handle.
                                U1.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    U1.Text = translateToU(p.X).ToString();
                                    thisT.Uvs[0].u = translateToU(p.X);
                                    thisT.UvsNoTranslate[0].u = p.X;
                                }));
                                V1.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    V1.Text = translateToV(p.Y).ToString();
                                    thisT.Uvs[0].v = translateToV(p.Y);
                                    thisT.UvsNoTranslate[0].v = p.Y;
                                }));
                                line1.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    line1.X1 = p.X;
                                    line1.Y1 = p.Y;
                                }));

                                line2.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    line2.X1 = p.X;
                                    line2.Y1 = p.Y;
                                }));
                            }
                            // Corner 2 ends line1, and also ends line3 for Face3 or line4 for
                            // Face4, following the edge layout at the line fields.
                            if (recId == 2)
                            {
                                rec2.Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    Canvas.SetLeft(rec2, p.X);
                                    Canvas.SetTop(rec2, p.Y);
                                }));
                                U2.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    U2.Text = translateToU(p.X).ToString();
                                    thisT.Uvs[1].u = translateToU(p.X);
                                    thisT.UvsNoTranslate[1].u = p.X;
                                }));
                                V2.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    V2.Text = translateToV(p.Y).ToString();
                                    thisT.Uvs[1].v = translateToV(p.Y);
                                    thisT.UvsNoTranslate[1].v = p.Y;
                                }));
                                line1.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    line1.X2 = p.X;
                                    line1.Y2 = p.Y;
                                }));

                                if (ConfiguratorType == UVType.Face3)
                                {
                                    line3.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        line3.X2 = p.X;
                                        line3.Y2 = p.Y;
                                    }));
                                }
                                else
                                {
                                    line4.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        line4.X2 = p.X;
                                        line4.Y2 = p.Y;
                                    }));
                                }

                            }
                            // Corner 3 ends line2 and starts line3 for Face3; for Face4 it starts
                            // line4 and ends line3.
                            if (recId == 3)
                            {
                                rec3.Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    Canvas.SetLeft(rec3, p.X);
                                    Canvas.SetTop(rec3, p.Y);
                                }));
                                U3.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    U3.Text = translateToU(p.X).ToString();
                                    thisT.Uvs[2].u = translateToU(p.X);
                                    thisT.UvsNoTranslate[2].u = p.X;
                                }));
                                V3.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    V3.Text = translateToV(p.Y).ToString();
                                     thisT.Uvs[2].v = translateToV(p.Y);
                                     thisT.UvsNoTranslate[2].v = p.Y;
                                }));
                                if (ConfiguratorType == UVType.Face3)
                                {
                                    line2.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        line2.X2 = p.X;
                                        line2.Y2 = p.Y;
                                    }));
                                }
                                else
                                {
                                    line4.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        line4.X1 = p.X;
                                        line4.Y1 = p.Y;
                                    }));
                                }

                                if (ConfiguratorType == UVType.Face3)
                                {
                                    line3.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        line3.X1 = p.X;
                                        line3.Y1 = p.Y;
                                    }));
                                }
                                else
                                {
                                    line3.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        line3.X2 = p.X;
                                        line3.Y2 = p.Y;
                                    }));
                                }
                            }
                            // Corner 4 exists only for Face4; it ends line2 and starts line3.
                            if (recId == 4)
                            {
                                rec4.Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    Canvas.SetLeft(rec4, p.X);
                                    Canvas.SetTop(rec4, p.Y);
                                }));
                                U4.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    U4.Text = translateToU(p.X).ToString();
                                    thisT.Uvs[3].u = translateToU(p.X);
                                    thisT.UvsNoTranslate[3].u = p.X;
                                }));
                                V4.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    V4.Text = translateToV(p.Y).ToString();
                                    thisT.Uvs[3].v = translateToV(p.Y);
                                    thisT.UvsNoTranslate[3].v = p.Y;
                                }));

                                line2.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    line2.X2 = p.X;
                                    line2.Y2 = p.Y;
                                }));
                                line4.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    line3.X1 = p.X;
                                    line3.Y1 = p.Y;
                                }));
                            }

                            // After a 10 ms pause, thisT.cropToUV is called on the task's thread
                            // rather than through the dispatcher, using whatever coordinates the
                            // queued actions have applied by then.
                            Thread.Sleep(10);
                            thisT.cropToUV();
                        }
                    });    
                }
            }
            catch
            {
                // Only failures while starting the drag on the calling thread reach this block;
                // exceptions inside the task body are not caught here.
                this.Close();
            }
        }




        /// <summary>
        /// Ending the drag clears the flag and releases the mouse capture. The loop checks the flag
        /// at the top of each pass and stops.
        /// </summary>
        private void UVCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.isDragging = false;
            this.UVCanvas.ReleaseMouseCapture();
        }

        /// <summary>
        /// Hit-tests the press against each handle's 5x5 box and starts a drag on the first one
        /// that contains it; a press anywhere else does nothing. Example: a handle at (80, 60)
        /// accepts any point from (80, 60) to (85, 65) inclusive.
        /// </summary>
        private void UVCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point p = Mouse.GetPosition(this.UVCanvas);

            double recV = Canvas.GetTop(rec1);
            double recH = Canvas.GetLeft(rec1);
            double rec2V = Canvas.GetTop(rec2);
            double rec2H = Canvas.GetLeft(rec2);
            double rec3V = Canvas.GetTop(rec3);
            double rec3H = Canvas.GetLeft(rec3);
            // For Face3, rec4 is never placed, so these values are NaN and every comparison with
            // them is false.
            double rec4V = Canvas.GetTop(rec4);
            double rec4H = Canvas.GetLeft(rec4);




            // The handles are checked in order 1 to 4, so where two handles overlap the
            // lower-numbered one wins.
            if (p.X >= recH && p.X <= recH + 5 && p.Y >= recV && p.Y <= recV + 5)
            {
                repeat_drag(1);
            }
            else if (p.X >= rec2H && p.X <= rec2H + 5 && p.Y >= rec2V && p.Y <= rec2V + 5)
            {
                repeat_drag(2);
            }
            else if (p.X >= rec3H && p.X <= rec3H + 5 && p.Y >= rec3V && p.Y <= rec3V + 5)
            {
                repeat_drag(3);
            }
            else if (p.X >= rec4H && p.X <= rec4H + 5 && p.Y >= rec4V && p.Y <= rec4V + 5)
            {
                repeat_drag(4);
            }
        }

        /// <summary>
        /// Converts canvas X to U by dividing by the canvas width, so 0 maps to 0 and the right
        /// edge to 1. Example: x 80 on a 200-wide canvas gives 0.4. With an ActualWidth of zero,
        /// before layout, the result is infinity or NaN.
        /// </summary>
        private double translateToU(double thisvalue)
        {
            return (thisvalue * 1) / (this.UVCanvas.ActualWidth);
        }

        /// <summary>
        /// Converts canvas Y to V by flipping the axis, so the bottom edge is 0 and the top is 1.
        /// Example: y 60 on a 100-high canvas gives 1 - 0.6 = 0.4.
        /// </summary>
        private double translateToV(double thisvalue)
        {
            return 1 - ((thisvalue * 1) / (this.UVCanvas.ActualHeight));
        }
    }
    
}
