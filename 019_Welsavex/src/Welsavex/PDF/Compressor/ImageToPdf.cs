/*
 * Converts image files into a compressed PDF. Each source is first checked by extension against
 * the compressor's supported types. Each accepted file is compressed into intermediate files in
 * the temp folder and handed to a PdfCreator as one or more pages. TIFF files are handled page by
 * page through native calls that report the page count and the bit depth. Other images go through
 * single-page compression, after a trial notice is drawn onto them and re-saved as JPEG when
 * isTrial is set. Both public entry methods set the shared _imageCompressor before any page is
 * added, and intermediates are deleted unless debug is on.
 */
using Welsavex.OCR.Definitions;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Permissions;

namespace Welsavex.PDF.Compressor
{
    internal static class ImageToPdf
    {
        /// <summary>
        /// Native call returning the number of pages in the TIFF at s; ProcessTIFFDocument uses it
        /// as its loop bound, so zero or a negative result adds no pages.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("welsaveximage.dll", EntryPoint = "TIFFPages")]
        private static extern int TIFFPages(string s);
        /// <summary>
        /// Native call returning the bits per pixel of a zero-based page; a value of 1 selects a
        /// TIFF intermediate, and any other value selects a JPEG.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("welsaveximage.dll", EntryPoint = "TIFFPageBPP")]
        private static extern int TIFFPageBPP(string f, int page);

        /// <summary>
        /// Static and shared; each public entry method replaces it before AddCompressedImageToPdf
        /// and ProcessTIFFDocument read it.
        /// </summary>
        private static ImageCompressor _imageCompressor;

        /// <summary>
        /// Writes the PDF straight to destination; a source whose extension is not supported adds
        /// no page and leaves completed true.
        /// </summary>
        internal static bool CreateCompressedPdfFromImage(string source, string destination, string tempFolder, bool isTrial, bool debug)
        {
            bool completed = true;

            PdfCreator pdfCreator = new PdfCreator(destination);
            _imageCompressor = new ImageCompressor();

            // The test is a substring search of the lowercased extension in the supported-types
            // string, so ".tif" matches a list that holds ".tiff", and a file with no extension
            // gives "", which Contains always accepts.
            if (_imageCompressor.SupportedImageToPdfTypes.ToLower().Contains(Path.GetExtension(source).ToLower()))
            {
                completed = AddCompressedImageToPdf(source, tempFolder, isTrial, debug, pdfCreator);
            }

            // CloseDocument must run before the delete below; when no page was added, it writes a
            // placeholder page itself and removes the file.
            pdfCreator.CloseDocument();

            if (!completed && File.Exists(destination))
                File.Delete(destination);

            return completed;
        }

        /// <summary>
        /// Builds one PDF from many images in the temp folder, then copies it to destination.
        /// completed stays false once any supported source has failed.
        /// </summary>
        internal static bool CreateCompressedPdfFromImages(string[] sources, string destination, string tempFolder, bool isTrial, bool debug)
        {
            bool completed = true;

            // The PDF is built in the temp folder under the destination's file name; plain
            // concatenation is used, so tempFolder must already end with a separator.
            PdfCreator pdfCreator = new PdfCreator(tempFolder + Path.GetFileName(destination));
            _imageCompressor = new ImageCompressor();

            foreach (String source in sources)
            {
                if (_imageCompressor.SupportedImageToPdfTypes.ToLower().Contains(Path.GetExtension(source).ToLower()))
                {
                    // Placing completed after && keeps every later supported source being
                    // processed after an earlier one has failed.
                    completed = AddCompressedImageToPdf(source, tempFolder, isTrial, debug, pdfCreator) && completed;
                }

            }
            pdfCreator.CloseDocument();

            if (!completed && File.Exists(tempFolder + Path.GetFileName(destination)))
                File.Delete(destination);
            else
            {
                // Overwrites any existing file at destination.
                File.Copy(tempFolder + Path.GetFileName(destination), destination, true);
                try
                {
                    // In debug mode the temp copy is kept; any failed delete is ignored because
                    // Main removes the whole temp folder when not debugging.
                    if (!debug)
                        File.Delete(tempFolder + Path.GetFileName(destination));
                }
                catch (Exception) { }
            }

            return completed;
        }

        /// <summary>
        /// Routes by extension: .tif and .tiff, matched case-insensitively, go to per-page TIFF
        /// processing, whose result depends on every page. Other files report true once
        /// CompressSinglePageImage returns, and a page type outside the three handled cases adds no
        /// page but still counts as completed.
        /// </summary>
        private static bool AddCompressedImageToPdf(string source, string tempFolder, bool isTrial, bool debug, PdfCreator pdfCreator)
        {
            bool completed = false;

            if (source.ToLower().EndsWith(".tif") || source.ToLower().EndsWith(".tiff"))
            {
                completed = ProcessTIFFDocument(source, _imageCompressor, tempFolder, isTrial, debug, pdfCreator);
            }
            else
            {
                if (isTrial)
                {
                    // The notice is drawn at the top-left corner in 12-point Tahoma, and the
                    // stamped bitmap is saved as a quality-75 JPEG in tempFolder. source is then
                    // repointed to that copy, so both compression and page sizing read the stamped
                    // file.
                    using (Bitmap bitmap = new Bitmap(source))
                    {
                        using (Graphics g = Graphics.FromImage(bitmap))
                        {
                            g.DrawString("Created with a Trial Copy of Welsavex Software.\nThis text cannot be removed.",
                                         new Font("Tahoma", 12), Brushes.Black, new PointF(0f, 0f));

                            source = tempFolder + Path.GetFileNameWithoutExtension(source) + ".jpg";
                            SaveJpeg(source, bitmap, 75);
                        }
                    }

                }
                // The returned constant tells which intermediates the compressor wrote, named
                // after the source's base name; for example, "scan.png" compressed as JBIG2 yields
                // a "scan.jb2" in tempFolder.
                int pageType = _imageCompressor.CompressSinglePageImage(source, tempFolder, debug);
                switch (pageType)
                {
                    case ImageCompressor.Compression_JBIG2:
                        // The first argument supplies the page size and resolution; the second is
                        // the image actually drawn on the page.
                        pdfCreator.AddPage(source,
                                 tempFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(source) + ".jb2");
                        break;

                    case ImageCompressor.Compression_MRC:
                        // MRC layers: a TIFF text mask plus foreground and background JPEGs, which
                        // PdfCreator stacks on one page.
                        pdfCreator.AddPage(source,
                            tempFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(source) + "_text.tif",
                            tempFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(source) + "_fg.jpg",
                            tempFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(source) + "_bg.jpg");
                        break;

                    case ImageCompressor.Compression_MRC_Plus_JBIG2:
                        // Same three layers, but the text mask is a JBIG2 file.
                        pdfCreator.AddPage(source,
                               tempFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(source) + "_text.jb2",
                               tempFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(source) + "_fg.jpg",
                               tempFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(source) + "_bg.jpg");
                        break;
                }
                completed = true;
            }

            // Cleanup uses the final source name, so a trial run also removes its stamped JPEG
            // copy; TIFF page intermediates use page-number names instead and are left for Main's
            // temp-folder removal.
            if (!debug)
                DeleteIntermediateImages(tempFolder + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(source));

            return completed;
        }

        /// <summary>
        /// Encodes with the JPEG codec at the given quality, which GDI+ reads on a 0 to 100 scale;
        /// if no JPEG encoder is installed, the method returns without writing and without an
        /// error.
        /// </summary>
        private static void SaveJpeg(string path, Bitmap img, long quality)
        {
            // Encoder parameter for image quality 
            EncoderParameter qualityParam = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            // JPEG image codec 
            ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");

            if (jpegCodec == null)
                return;

            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = qualityParam;
            img.Save(path, jpegCodec, encoderParams);
        }

        /// <summary>
        /// Linear search over the installed encoders; returns the first one whose MIME type matches
        /// exactly, or null.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            ImageCodecInfo foundCodec = null;
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < codecs.Length; i++)
            {
                if (codecs[i].MimeType == mimeType)
                {
                    foundCodec = codecs[i];
                    break;
                }
            }
            return foundCodec;
        }

        /// <summary>
        /// Pages are compressed in order into files named by their zero-based index in tempFolder,
        /// so a second TIFF in the same run reuses the same names. Page type 0 uses the compressed
        /// output both for sizing and for drawing, 1 draws a JBIG2, and 2 and 3 draw MRC layers
        /// with a TIFF or JBIG2 text mask. A negative type stops the loop: pages already added stay
        /// in the PDF, and false is returned.
        /// </summary>
        private static bool ProcessTIFFDocument(string source, ImageCompressor imageCompressor,
                                         string tempFolder, bool isTrial, bool debug, PdfCreator pdfCreator)
        {
            bool completed = true;
            int pages = TIFFPages(source);
            for (int i = 0; i < pages; i++)
            {
                int bpp = TIFFPageBPP(source, i);
                string outputFileType = string.Empty;

                // For example, page 0 at 1 bpp writes tempFolder + "0.tif", while 8 or 24 bpp
                // writes "0.jpg".
                if (bpp == 1)
                    outputFileType = ".tif";
                else
                    outputFileType = ".jpg";

                int pageType = imageCompressor.CompressTIFFPageImage(source, i,
                    tempFolder + i + ".bmp",
                    tempFolder + i + outputFileType,
                    isTrial, debug);

                if (pageType > -1)
                {
                    switch (pageType)
                    {
                        case 0:
                            pdfCreator.AddPage(
                                    tempFolder + i + outputFileType,
                                    tempFolder + i + outputFileType);
                            break;

                        case 1:
                            pdfCreator.AddPage(
                                    tempFolder + i + outputFileType,
                                    tempFolder + i + ".jb2");
                            break;

                        case 2:
                            pdfCreator.AddPage(
                                    tempFolder + i + "_text.tif",
                                    tempFolder + i + "_text.tif",
                                    tempFolder + i + "_fg.jpg",
                                    tempFolder + i + "_bg.jpg");
                            break;

                        case 3:
                            pdfCreator.AddPage(
                                    tempFolder + i + "_text.tif",
                                    tempFolder + i + "_text.jb2",
                                    tempFolder + i + "_fg.jpg",
                                    tempFolder + i + "_bg.jpg");
                            break;
                    }
                }
                else
                {
                    // The message uses a one-based page number, so index 0 is reported as page 1.
                    System.Console.WriteLine("Failed to process image for page " + (i + 1));
                    completed = false;
                    break;
                }
            }
            return completed;
        }

        internal static void CreateCompressedPdfFromFolder(string outputPdf, string sourceFolder)
        {
            ImageCompressor imageCompressor = new ImageCompressor();
        }

        /// <summary>
        /// Deletes every known intermediate suffix for one base path; missing files are skipped.
        /// </summary>
        private static void DeleteIntermediateImages(string source)
        {
            DeleteFile(source + ".bmp");
            DeleteFile(source + ".jpg");
            DeleteFile(source + "_text.tif");
            DeleteFile(source + "_text.jb2");
            DeleteFile(source + "_bg.jpg");
            DeleteFile(source + "_fg.jpg");
        }

        /// <summary>
        /// Swallows any error, so a locked file stays behind without failing the conversion.
        /// </summary>
        private static void DeleteFile(string source)
        {
            try
            {
                if (File.Exists(source))
                    File.Delete(source);
            }
            catch (Exception) { }
        }
    }
}
