// Stand-in for SetPDFProperties.exe, the outside program autobahndx starts from <root>/bin for "pdfprops": reads the
// switches autobahndx builds and sets the Info, passwords and permissions, page layout, page mode and viewer
// preferences of a copy of the source with iTextSharp. Exit code 0 on success, 1 on failure.
using System;
using System.IO;
using System.Text;
using CommandLine.Utility;
using iTextSharp.text.pdf;

namespace SetPDFProperties
{
    class Program
    {
        static readonly string[] Prefs = { "PageLayoutSinglePage", "PageLayoutContinuous", "PageLayoutContinuousFacingLeft", "PageLayoutContinuousFacingRight", "PageModeUseNone", "PageModeUseOutlines", "PageModeUseThumbs", "PageModeFullScreen", "HideToolBar", "HideMenuBar", "HideWindowUI", "FitWindow", "CenterWindow", "NonFullScreenPageModeUseNone", "NonFullScreenPageModeUseOutline", "NonFullScreenPageModeUseThumbs" };
        static readonly int[] PrefValues = { PdfWriter.PageLayoutSinglePage, PdfWriter.PageLayoutOneColumn, PdfWriter.PageLayoutTwoColumnLeft, PdfWriter.PageLayoutTwoColumnRight, PdfWriter.PageModeUseNone, PdfWriter.PageModeUseOutlines, PdfWriter.PageModeUseThumbs, PdfWriter.PageModeFullScreen, PdfWriter.HideToolbar, PdfWriter.HideMenubar, PdfWriter.HideWindowUI, PdfWriter.FitWindow, PdfWriter.CenterWindow, PdfWriter.NonFullScreenPageModeUseNone, PdfWriter.NonFullScreenPageModeUseOutlines, PdfWriter.NonFullScreenPageModeUseThumbs };
        static readonly string[] Perms = { "allowprinting", "allowmodifycontents", "allowcopy", "allowmodifyannotations", "allowfillin", "allowscreenreaders", "allowassembly", "allowdegradedprinting" };
        static readonly int[] PermValues = { PdfWriter.AllowPrinting, PdfWriter.AllowModifyContents, PdfWriter.AllowCopy, PdfWriter.AllowModifyAnnotations, PdfWriter.AllowFillIn, PdfWriter.AllowScreenReaders, PdfWriter.AllowAssembly, PdfWriter.AllowDegradedPrinting };

        static int Main(string[] args)
        {
            Arguments a = new Arguments(args);
            try
            {
                string pw = a["sourcepassword"], output = Path.GetFullPath(a["output"]);
                PdfReader reader = string.IsNullOrEmpty(pw) ? new PdfReader(a["source"]) : new PdfReader(a["source"], Encoding.ASCII.GetBytes(pw));
                Directory.CreateDirectory(Path.GetDirectoryName(output));
                using (FileStream fs = new FileStream(output, FileMode.Create))
                {
                    PdfStamper stamper = new PdfStamper(reader, fs);
                    var info = reader.Info;
                    foreach (string k in new[] { "Author", "Title", "Subject", "Keywords", "Creator" })
                        if (!string.IsNullOrEmpty(a[k])) info[k] = a[k];
                    stamper.MoreInfo = info;
                    int prefs = 0, perms = 0;
                    for (int i = 0; i < Prefs.Length; i++)
                        if (a[Prefs[i]] != null) prefs |= PrefValues[i];
                    if (prefs != 0) stamper.ViewerPreferences = prefs;
                    string p = (a["permissions"] ?? "").ToLower(), user = a["userpassword"] ?? "", owner = a["ownerpassword"] ?? "", strength = a["strength"] ?? "";
                    for (int i = 0; i < Perms.Length; i++)
                        if (p.Contains("allowall") || p.Contains(Perms[i])) perms |= PermValues[i];
                    if (user != "" || owner != "" || p != "" || (strength != "" && strength != "None"))
                        stamper.SetEncryption(!strength.StartsWith("40"), user, owner, perms);
                    stamper.Close();
                }
                Console.WriteLine("Wrote " + output);
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR: " + e.Message);
                return 1;
            }
        }
    }
}
