using System.Globalization;
using System.Xml;

namespace Welsavex.Shared.Settings
{
    /// <summary>
    /// Reads Properties.xml: each Settings element holds one set of preprocessing values, one
    /// element per value; ImageToPdfSupportedTypes is the first element of that name.
    /// </summary>
    public class Parser
    {
        private XmlDocument _document = new XmlDocument();

        public Parser(string xmlPath)
        {
            // A missing or malformed file throws here, unlike in PropertiesXml.
            _document.Load(xmlPath);
        }

        public string ImageToPdfSupportedTypes
        {
            // Throws when no element of that name exists.
            get { return _document.GetElementsByTagName("ImageToPdfSupportedTypes")[0].InnerText.Trim(); }
        }

        public PreprocessingSettings GetSettings(int index)
        {
            // index is zero-based in document order; past the last Settings the element is null
            // and every property then throws.
            return new PreprocessingSettings((XmlElement)_document.GetElementsByTagName("Settings")[index]);
        }
    }

    public class PreprocessingSettings
    {
        private XmlElement _element;

        internal PreprocessingSettings(XmlElement element)
        {
            _element = element;
        }

        /// <summary>
        /// Only direct children count, and a missing child throws; values are parsed on every
        /// access, not cached.
        /// </summary>
        private string Text(string name) { return _element[name].InnerText.Trim(); }
        /// <summary>
        /// Invariant culture, so numbers are read with a decimal point whatever the machine's
        /// locale.
        /// </summary>
        private int Int(string name) { return int.Parse(Text(name), CultureInfo.InvariantCulture); }
        private double Double(string name) { return double.Parse(Text(name), CultureInfo.InvariantCulture); }

        public int TextLayerFilterWidth { get { return Int("TextLayerFilterWidth"); } }
        public int TextLayerFilterHeight { get { return Int("TextLayerFilterHeight"); } }
        public int TextLayerFilterWidthInverted { get { return Int("TextLayerFilterWidthInverted"); } }
        public int TextLayerFilterHeightInverted { get { return Int("TextLayerFilterHeightInverted"); } }
        public double TextLayerFilterRatio { get { return Double("TextLayerFilterRatio"); } }
        public double TextLayerFilterRatioInverted { get { return Double("TextLayerFilterRatioInverted"); } }
        public double TextLayerFilterPercentage { get { return Double("TextLayerFilterPercentage"); } }
        public double TextLayerFilterPercentageInverted { get { return Double("TextLayerFilterPercentageInverted"); } }
        public int GrayscaleQuality { get { return Int("GrayscaleQuality"); } }
        public int BoxSize { get { return Int("BoxSize"); } }
        public int MrcQuality { get { return Int("MrcQuality"); } }
        public int MrcForegroundFactor { get { return Int("MrcForegroundFactor"); } }
        public int MrcBackgroundFactor { get { return Int("MrcBackgroundFactor"); } }
        public int PdfToImage { get { return Int("PdfToImage"); } }
        public int PdfToImageMinRes { get { return Int("PdfToImageMinRes"); } }
        public int PdfToImageMaxRes { get { return Int("PdfToImageMaxRes"); } }
        public string Jbig2EncFlags { get { return Text("Jbig2EncFlags"); } }
    }
}
