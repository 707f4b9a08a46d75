using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Vector_Functions_3D
{
    /// <summary>
    /// A texture image with the UV area of it that polygons show: either an entry of the world's
    /// texture list, or a Prospect, the copy the polygon editors prepare before Update. Uvs are
    /// the corners on the image (u to the right, v up, 0..1), UvsNoTranslate the same corners in
    /// image pixels from the top left, as the UV configurator's canvas places them.
    /// The property order is the TextureEditor grid's column order: it shows TextureId at 3
    /// (read-only) and ImageSource at 5, which its Update reads, and hides the others.
    /// </summary>
    public class TextureRegistry
    {
        private static int lastTextureId;

        public Texture TextureObj { get; private set; }
        public List<UV> Uvs { get; set; }
        public List<UV> UvsNoTranslate { get; set; }
        /// <summary>The id in the world's texture list; 0 for a Prospect.</summary>
        public int TextureId { get; private set; }
        /// <summary>The id as the texture combo boxes show it; callers use TextureId.</summary>
        public string TextureID { get { return TextureId.ToString(); } }
        /// <summary>The absolute file path or URL of the image.</summary>
        public string ImageSource { get; set; }
        /// <summary>3 or 4, the corners of the polygons the UVs are for.</summary>
        public int UvsSides { get; set; }
        public string Update { get { return "Update"; } }
        public string Delete { get { return "Delete"; } }

        /// <summary>The pixel size of the loaded image, which UvsNoTranslate is measured in.</summary>
        public int imageWidth, imageHeight;
        private string loadedSource;

        /// <summary>A texture added in the TextureEditor: the next texture id, default UVs.</summary>
        public TextureRegistry(string imageSource, int sides) : this(imageSource, sides, false)
        {
        }

        /// <summary>
        /// Default UVs for sides corners on the image. A Prospect takes no id; any other entry
        /// takes the next texture id.
        /// </summary>
        public TextureRegistry(string imageSource, int sides, bool prospect)
        {
            if (!prospect)
            {
                TextureId = ++lastTextureId;
            }
            init(imageSource, sides, null, new Texture(null) { TextureId = TextureId });
        }

        /// <summary>A texture read from a .3dvc file, with its saved id; default UVs.</summary>
        public TextureRegistry(int textureId, string imageSource, int sides)
        {
            TextureId = textureId;
            lastTextureId = Math.Max(lastTextureId, textureId);
            init(imageSource, sides, null, new Texture(null) { TextureId = textureId });
        }

        /// <summary>A Prospect for a polygon that already shows uvs of the image.</summary>
        public TextureRegistry(string imageSource, int sides, List<UV> uvs)
        {
            init(imageSource, sides, uvs, new Texture(null));
        }

        /// <summary>
        /// Like the form above, on the caller's texture: its image is replaced by the loaded one
        /// and its cropped part set to the uvs area.
        /// </summary>
        public TextureRegistry(string imageSource, int sides, List<UV> uvs, ref Texture texture)
        {
            init(imageSource, sides, uvs, texture);
        }

        private void init(string imageSource, int sides, List<UV> uvs, Texture texture)
        {
            ImageSource = imageSource;
            UvsSides = sides;
            TextureObj = texture;
            load();
            if (uvs == null)
            {
                configureUVS();
            }
            else
            {
                Uvs = uvs;
                placeUvs();
            }
        }

        /// <summary>
        /// Puts the corners back at their default places: for 3 sides (0.4,0.4), (0.6,0.4),
        /// (0.5,0.6); for 4 sides (0.4,0.4), (0.6,0.4), (0.6,0.6), (0.4,0.6); as the UV
        /// configurator's reset places its markers. Then cuts the image to them.
        /// </summary>
        public void configureUVS()
        {
            Uvs = (UvsSides == 3)
                ? new List<UV> { new UV(0.4, 0.4), new UV(0.6, 0.4), new UV(0.5, 0.6) }
                : new List<UV> { new UV(0.4, 0.4), new UV(0.6, 0.4), new UV(0.6, 0.6), new UV(0.4, 0.6) };
            placeUvs();
        }

        /// <summary>
        /// Loads the image again when ImageSource has changed, then places the corners on it in
        /// pixels and cuts it to them.
        /// </summary>
        public void recomputeValues()
        {
            if (ImageSource != loadedSource)
            {
                load();
            }
            placeUvs();
        }

        /// <summary>
        /// Sets TextureObj.cropped to the part of the image inside the box around the corners
        /// (at least one pixel). It runs on the UV configurator's drag thread, so the bitmaps are
        /// frozen.
        /// </summary>
        public void cropToUV()
        {
            List<UV> uvs = Uvs.ToList();
            int left = Math.Min(Math.Max((int)Math.Floor(uvs.Min(uv => uv.u) * imageWidth), 0), imageWidth - 1);
            int top = Math.Min(Math.Max((int)Math.Floor((1 - uvs.Max(uv => uv.v)) * imageHeight), 0), imageHeight - 1);
            int right = Math.Min((int)Math.Ceiling(uvs.Max(uv => uv.u) * imageWidth), imageWidth);
            int bottom = Math.Min((int)Math.Ceiling((1 - uvs.Min(uv => uv.v)) * imageHeight), imageHeight);
            CroppedBitmap cropped = new CroppedBitmap(TextureObj.image, new Int32Rect(left, top, Math.Max(right - left, 1), Math.Max(bottom - top, 1)));
            cropped.Freeze();
            TextureObj.cropped = cropped;
        }

        /// <summary>UvsNoTranslate from Uvs, then the cut of the image, if there is one.</summary>
        private void placeUvs()
        {
            UvsNoTranslate = Uvs.Select(uv => new UV(uv.u * imageWidth, (1 - uv.v) * imageHeight)).ToList();
            if (TextureObj != null)
            {
                cropToUV();
            }
        }

        /// <summary>
        /// Reads the whole image now (a URL is downloaded first) and freezes it, so it has its
        /// size at once and can be cut on any thread.
        /// </summary>
        private void load()
        {
            Uri uri = new Uri(ImageSource);
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            if (uri.IsFile)
            {
                image.UriSource = uri;
            }
            else
            {
                using (WebClient client = new WebClient())
                {
                    image.StreamSource = new MemoryStream(client.DownloadData(uri));
                }
            }
            image.EndInit();
            image.Freeze();
            TextureObj.image = image;
            imageWidth = image.PixelWidth;
            imageHeight = image.PixelHeight;
            loadedSource = ImageSource;
        }
    }
}
