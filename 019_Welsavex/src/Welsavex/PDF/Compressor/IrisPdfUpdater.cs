using System;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.IO;
using IsLicense40;

namespace Welsavex.PDF.Compressor
{
    /// <summary>
    /// Compresses a PDF whose pages have already been rendered to BMP files named template +
    /// zero-based index.
    /// </summary>
    static class IrisPdfUpdater
    {
        /// <summary>
        /// companion method to GenericPdfUpdater.Compress, designed to work with both standalone and Server library Iris libraries.
        /// IT ASSUMES THAT THE IRIS FILE HAS ALREADY BEEN CONVERTED TO BITMAPS, AND SAVED AS BMP FILES ON DISK
        /// The print method for image format that Iris supports is 'bmp'.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <param name="bitmapSourceTemplate"></param>
        /// <param name="debug"></param>
        /// <returns></returns>
        internal static bool Compress(string source, string destination, string bitmapSourceTemplate, bool debug)
        {
            bool ret = false;

            try
            {

                if (debug)
                    System.Console.WriteLine("Compress(" + source + ", " + destination + ", " + bitmapSourceTemplate + ", " + debug + ")");

                PdfUpdater pdfUpdater = new PdfUpdater(source, destination);
                ImageCompressor imageCompressor = new ImageCompressor();

                //then we loop through each page, one at a time.
                for (int page = 1; page <= pdfUpdater.NumberPages; page++)
                {
                    //each page has been written out as a .bmp, so we can point libjbig at it.  .bmp in/out is fastest without compression,
                    //and extra diskspace and file I/O is not a problem.

                    System.Console.WriteLine("Compressing Page " + page);
                    // Page numbers start at 1 but the BMP files start at 0, so page 1 reads
                    // template + "0.bmp".
                    int mycompression = imageCompressor.CompressSinglePageImage(bitmapSourceTemplate + (page - 1) + ".bmp", Path.GetDirectoryName(bitmapSourceTemplate + (page - 1) + ".bmp") + Path.DirectorySeparatorChar, debug);
                    if (debug)
                        System.Console.WriteLine("imageCompressor.Compress(" + bitmapSourceTemplate + ", " + (page - 1) + ", " + debug + ") returned " + mycompression);

                    //place new image in PDF - we need to handle the sep fg/bg combination and send it down to a MRC
                    //or plain jbig w/o background if thats the byte from the C++ dll that was returned
                    //before we do this insertion, we need to kill the existing one.
                    if (mycompression > 0)
                    {
                        pdfUpdater.KillExistingImages(page);
                    }
                    switch (mycompression)
                    {
                        case ImageCompressor.Compression_JBIG2:
                            pdfUpdater.PlaceSingleImageInPdf(bitmapSourceTemplate + (page - 1) + ".jb2", page);
                            break;
                        case ImageCompressor.Compression_MRC:
                            pdfUpdater.PlaceMrcImagesInPdf(bitmapSourceTemplate + (page - 1), "_text.tif", "_fg.jpg", "_bg.jpg", page);
                            break;
                        case ImageCompressor.Compression_MRC_Plus_JBIG2:
                            pdfUpdater.PlaceMrcImagesInPdf(bitmapSourceTemplate + (page - 1), "_text.jb2", "_fg.jpg", "_bg.jpg", page);
                            break;
                    }

                    //if debug is on we want to keep our intermediate images, if debug is off we delete them.
                    if (!debug)
                        DeleteIntermediateImages(bitmapSourceTemplate + (page - 1));
                }

                pdfUpdater.Close();

                ret = true;
            }
            catch (Exception e)
            {
                if (debug)
                    System.Console.WriteLine(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// after an image is added to a PDF, we should kill the intermediate source images unless debug mode is set
        /// </summary>
        /// <param name="source">filename root of all intermediate images</param>
        private static void DeleteIntermediateImages(string source)
        {
            DeleteFile(source + ".bmp");
            DeleteFile(source + "_text.tif");
            DeleteFile(source + "_text.jb2");
            DeleteFile(source + "_bg.jpg");
            DeleteFile(source + "_fg.jpg");
        }

        //wrapper method that deletes the file if it exists.
        private static void DeleteFile(string source)
        {
            try
            {
                if (File.Exists(source))
                    File.Delete(source);
            }
            catch (Exception)
            {
            }
        }
    }
}
