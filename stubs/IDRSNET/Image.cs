// Stand-in for the iDRS SDK's image classes (Image, Page, ImgProcessor, AdvancedPrepro): pages are held as
// 32-bit System.Drawing bitmaps, TIFF pages are read with BitMiracle.LibTiff.NET.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using BitMiracle.LibTiff.Classic;

namespace IDRSNET
{
    /// <summary>A recognised line or word: its box in pixels, its words, its text.</summary>
    internal class Box
    {
        public int X, Y, W, H;
        public string Text = "";
        public List<Box> Words = new List<Box>();
    }

    public class Image : IDisposable
    {
        internal Bitmap Bmp;
        /// <summary>1 is bitonal, 3 colour.</summary>
        public int ImageType { get; internal set; }
        internal int Resolution = 200;

        public void Load(string file, int page)
        {
            byte[] head = new byte[2];
            using (FileStream f = File.OpenRead(file)) f.Read(head, 0, 2);
            if ((head[0] == 'I' && head[1] == 'I') || (head[0] == 'M' && head[1] == 'M'))
            {
                using (Tiff t = Tiff.Open(file, "r"))
                {
                    if (t == null || !t.SetDirectory((short)page)) throw new IDRSException(1001, "Cannot read page " + page + " of " + file);
                    int w = t.GetField(TiffTag.IMAGEWIDTH)[0].ToInt(), h = t.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                    FieldValue[] r = t.GetField(TiffTag.XRESOLUTION), b = t.GetField(TiffTag.BITSPERSAMPLE);
                    int[] px = new int[w * h];
                    if (!t.ReadRGBAImageOriented(w, h, px, Orientation.TOPLEFT)) throw new IDRSException(1001, "Cannot read page " + page + " of " + file);
                    for (int i = 0; i < px.Length; i++)
                        px[i] = (int)((uint)px[i] & 0xFF00FF00u) | ((px[i] >> 16) & 0xFF) | ((px[i] & 0xFF) << 16);
                    Set(new Bitmap(w, h, PixelFormat.Format32bppArgb), b != null && b[0].ToInt() == 1 ? 1 : 3, r != null && r[0].ToFloat() >= 1 ? (int)r[0].ToFloat() : 200);
                    SetPixels(px);
                }
            }
            else
                using (Bitmap b = new Bitmap(file))
                    Set(Redraw(b, b.Width, b.Height, InterpolationMode.NearestNeighbor), b.PixelFormat == PixelFormat.Format1bppIndexed ? 1 : 3, b.HorizontalResolution >= 1 ? (int)b.HorizontalResolution : 200);
        }

        /// <summary>saveType 0 writes the bitonal page (CCITT G4 TIFF), 1 a colour JPEG of the given quality.</summary>
        public void Save(string file, int saveType, int quality)
        {
            if (saveType == 0)
            {
                bool[] d = Dark(128);
                using (Tiff t = Tiff.Open(file, "w"))
                {
                    t.SetField(TiffTag.IMAGEWIDTH, W); t.SetField(TiffTag.IMAGELENGTH, H); t.SetField(TiffTag.ROWSPERSTRIP, H);
                    t.SetField(TiffTag.BITSPERSAMPLE, 1); t.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                    t.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE); t.SetField(TiffTag.COMPRESSION, Compression.CCITTFAX4);
                    t.SetField(TiffTag.XRESOLUTION, (float)Resolution); t.SetField(TiffTag.YRESOLUTION, (float)Resolution); t.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                    for (int y = 0; y < H; y++)
                    {
                        byte[] row = new byte[(W + 7) / 8];
                        for (int x = 0; x < W; x++) if (d[y * W + x]) row[x >> 3] |= (byte)(0x80 >> (x & 7));
                        t.WriteScanline(row, y);
                    }
                }
                return;
            }
            Bmp.SetResolution(Resolution, Resolution);
            EncoderParameters ep = new EncoderParameters(1);
            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Math.Max(1, Math.Min(100, quality)));
            foreach (ImageCodecInfo c in ImageCodecInfo.GetImageEncoders())
                if (c.FormatID == ImageFormat.Jpeg.Guid) Bmp.Save(file, c, ep);
        }

        public void Dispose()
        {
            if (Bmp != null) Bmp.Dispose();
            Bmp = null;
        }

        internal int W { get { return Bmp.Width; } }
        internal int H { get { return Bmp.Height; } }

        internal void Set(Bitmap b, int type, int res)
        {
            Dispose();
            Bmp = b; ImageType = type; Resolution = res;
        }

        internal void CopyTo(Image d)
        {
            if (d != this) d.Set(Bmp.Clone(new Rectangle(0, 0, W, H), PixelFormat.Format32bppArgb), ImageType, Resolution);
        }

        internal static Bitmap Redraw(System.Drawing.Image src, int w, int h, InterpolationMode mode)
        {
            Bitmap b = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.InterpolationMode = mode;
                g.DrawImage(src, 0, 0, w, h);
            }
            return b;
        }

        internal int[] Pixels()
        {
            BitmapData d = Bmp.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] p = new int[W * H];
            Marshal.Copy(d.Scan0, p, 0, p.Length);
            Bmp.UnlockBits(d);
            return p;
        }

        internal void SetPixels(int[] p)
        {
            BitmapData d = Bmp.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(p, 0, d.Scan0, p.Length);
            Bmp.UnlockBits(d);
        }

        internal static bool IsDark(int p, int threshold)
        {
            return (((p >> 16) & 0xFF) * 299 + ((p >> 8) & 0xFF) * 587 + (p & 0xFF) * 114) / 1000 < threshold;
        }

        internal bool[] Dark(int threshold)
        {
            int[] p = Pixels();
            bool[] d = new bool[p.Length];
            for (int i = 0; i < p.Length; i++) d[i] = IsDark(p[i], threshold);
            return d;
        }

        /// <summary>Makes the page bitonal: dark pixels black, the rest white.</summary>
        internal void SetDark(bool[] d)
        {
            int[] p = new int[d.Length];
            for (int i = 0; i < d.Length; i++) p[i] = d[i] ? unchecked((int)0xFF000000) : -1;
            SetPixels(p);
            ImageType = 1;
        }

        /// <summary>Whitens the dark connected parts that are smaller than size (or, with size 0, that touch the edge).</summary>
        internal void RemoveParts(int size)
        {
            int w = W, h = H;
            int[] px = Pixels();
            bool[] seen = new bool[px.Length];
            List<int> part = new List<int>();
            Stack<int> todo = new Stack<int>();
            for (int i = 0; i < px.Length; i++)
            {
                if (seen[i] || !IsDark(px[i], 128)) continue;
                part.Clear(); todo.Push(i); seen[i] = true;
                int x0 = w, y0 = h, x1 = 0, y1 = 0;
                while (todo.Count > 0)
                {
                    int c = todo.Pop(), x = c % w, y = c / w;
                    part.Add(c);
                    x0 = Math.Min(x0, x); x1 = Math.Max(x1, x); y0 = Math.Min(y0, y); y1 = Math.Max(y1, y);
                    for (int ny = Math.Max(0, y - 1); ny <= Math.Min(h - 1, y + 1); ny++)
                        for (int nx = Math.Max(0, x - 1); nx <= Math.Min(w - 1, x + 1); nx++)
                            if (!seen[ny * w + nx] && IsDark(px[ny * w + nx], 128)) { seen[ny * w + nx] = true; todo.Push(ny * w + nx); }
                }
                if (size > 0 ? (x1 - x0 < size && y1 - y0 < size) : (x0 == 0 || y0 == 0 || x1 == w - 1 || y1 == h - 1))
                    foreach (int c in part) px[c] = -1;
            }
            SetPixels(px);
        }

        /// <summary>Turns the page by degrees (clockwise), filling with white.</summary>
        internal void Rotate(double degrees)
        {
            Bitmap b = new Bitmap(W, H, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.Bilinear;
                g.TranslateTransform(W / 2f, H / 2f);
                g.RotateTransform((float)degrees);
                g.DrawImage(Bmp, -W / 2f, -H / 2f, W, H);
            }
            Set(b, ImageType, Resolution);
            if (ImageType == 1) SetDark(Dark(160));
        }
    }

    public class Page : IDisposable
    {
        internal Image Src = new Image();
        internal List<Box> Lines = new List<Box>();

        public int SourceImageType { get { return Src.ImageType; } }
        public int Resolution { get { return Src.Resolution; } }

        public void LoadSourceImage(string file) { LoadSourceImage(file, true, 0); }
        public void LoadSourceImage(string file, bool loadResolution) { LoadSourceImage(file, loadResolution, 0); }
        public void LoadSourceImage(string file, bool loadResolution, int page)
        {
            Lines.Clear();
            Src.Load(file, page);
        }

        public void GetImageCopy(int imageType, Image copy) { Src.CopyTo(copy); }
        public void AdoptSourceImage(Image image, bool keepZones) { image.CopyTo(Src); }
        public void SaveSourceImage(string file, int saveType, int quality) { Src.Save(file, saveType, quality); }
        public void RemoveAllZones() { Lines.Clear(); }
        public void Dispose() { Src.Dispose(); }
    }

    public class ImgProcessor
    {
        /// <summary>Blank when fewer than sensitivity in 10000 pixels are dark.</summary>
        public bool IsBlank(Page page, byte sensitivity)
        {
            bool[] d = page.Src.Dark(128);
            int n = 0;
            foreach (bool b in d) if (b) n++;
            return n * 10000L < (long)d.Length * sensitivity;
        }

        /// <summary>Finds the slope of the text lines (the angle whose row profile is sharpest) and turns it level.</summary>
        public void Deskew(Page page)
        {
            Image img = page.Src;
            bool[] d = img.Dark(128);
            List<int> pts = new List<int>();
            for (int i = 0; i < d.Length; i++) if (d[i]) pts.Add(i);
            int step = Math.Max(1, pts.Count / 40000), w = img.W;
            double best = 0, bestScore = -1;
            for (double a = -10; a <= 10.001; a += 0.2)
            {
                double t = Math.Tan(a * Math.PI / 180);
                Dictionary<int, int> rows = new Dictionary<int, int>();
                for (int i = 0; i < pts.Count; i += step)
                {
                    int r = (int)Math.Round(pts[i] / w - (pts[i] % w) * t), c;
                    rows.TryGetValue(r, out c); rows[r] = c + 1;
                }
                double score = 0;
                foreach (int c in rows.Values) score += (double)c * c;
                if (score > bestScore) { bestScore = score; best = a; }
            }
            if (Math.Abs(best) > 0.1) img.Rotate(-best);
        }

        public void Rotate(Image image, int angle) { Turn(image, angle); }
        public void Rotate(Page page, int angle) { Turn(page.Src, angle); }

        internal static void Turn(Image image, int angle)
        {
            switch (((angle % 360) + 360) % 360)
            {
                case 90: image.Bmp.RotateFlip(RotateFlipType.Rotate90FlipNone); break;
                case 180: image.Bmp.RotateFlip(RotateFlipType.Rotate180FlipNone); break;
                case 270: image.Bmp.RotateFlip(RotateFlipType.Rotate270FlipNone); break;
            }
        }

        /// <summary>Removes specks smaller than size pixels.</summary>
        public static void Despeckle(Page page, int size) { page.Src.RemoveParts(size); }
    }
}

namespace IDRSNET.AdvancedPrepro
{
    public class DarkBordersRemoval
    {
        public void RemoveDarkBorders(Image source, Image target)
        {
            source.CopyTo(target);
            target.RemoveParts(0);
        }
    }

    public class Binarization
    {
        byte brightness, contrast, threshold, smoothing;
        public void SetBrightness(byte v) { brightness = v; }
        public void SetContrast(byte v) { contrast = v; }
        public void SetThreshold(byte v) { threshold = v; }
        public void SetSmoothingLevel(byte v) { smoothing = v; }

        public void BinarizeThresh(Image source, Image target)
        {
            source.CopyTo(target);
            target.SetDark(target.Dark(threshold > 0 ? threshold : 128));
        }
    }

    public class LineRemoval
    {
        int hMin = -1, vMin = -1;
        public void SetHorizontalCleanX(int v) { }
        public void SetHorizontalCleanY(int v) { }
        public void SetVerticalCleanX(int v) { }
        public void SetVerticalCleanY(int v) { }
        public void SetHorizontalDilate(int v) { }
        public void SetVerticalDilate(int v) { }
        public void SetHorizontalMaxGap(int v) { }
        public void SetVerticalMaxGap(int v) { }
        public void SetHorizontalMaxThickness(int v) { }
        public void SetVerticalMaxThickness(int v) { }
        public void SetHorizontalMinLength(int v) { hMin = v; }
        public void SetVerticalMinLength(int v) { vMin = v; }

        /// <summary>Whitens runs of black longer than the minimum length (default one inch), across and down.</summary>
        public void RemoveLines(Page page)
        {
            Image img = page.Src;
            int w = img.W, h = img.H, hm = hMin > 0 ? hMin : img.Resolution, vm = vMin > 0 ? vMin : img.Resolution;
            bool[] d = img.Dark(128), keep = (bool[])d.Clone();
            for (int pass = 0; pass < 2; pass++)
                for (int a = 0; a < (pass == 0 ? h : w); a++)
                    for (int b = 0, run = 0; b <= (pass == 0 ? w : h); b++)
                    {
                        int i = pass == 0 ? a * w + b : b * w + a;
                        if (b < (pass == 0 ? w : h) && d[i]) { run++; continue; }
                        if (run >= (pass == 0 ? hm : vm))
                            for (int k = 1; k <= run; k++) keep[pass == 0 ? i - k : i - k * w] = false;
                        run = 0;
                    }
            img.SetDark(keep);
        }
    }

    public class Despeckle
    {
        public void DoDespeckle(Page page, int size) { page.Src.RemoveParts(size); }
    }

    public class Interpolation
    {
        int mode = 1;
        public void SetInterpolationMode(int m) { mode = m; }

        /// <summary>Resamples the image to the given resolution.</summary>
        public void Interpolate(Image source, int resolution, Image target)
        {
            int w = source.W * resolution / source.Resolution, h = source.H * resolution / source.Resolution, type = source.ImageType;
            target.Set(Image.Redraw(source.Bmp, w, h, mode == 0 ? InterpolationMode.NearestNeighbor : InterpolationMode.HighQualityBicubic), type, resolution);
            if (type == 1) target.SetDark(target.Dark(128));
        }
    }
}
