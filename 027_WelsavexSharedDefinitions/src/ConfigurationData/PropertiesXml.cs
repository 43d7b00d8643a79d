using System;
using System.IO;
using System.Xml;

namespace Welsavex.Shared.ConfigurationData
{
    /// <summary>
    /// Optional settings from Properties.xml beside the program: the first element named after a key gives its value.
    /// </summary>
    public class PropertiesXml
    {
        private XmlDocument _document = new XmlDocument();

        public PropertiesXml()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Properties.xml");
            // Without the file every getter returns null.
            if (File.Exists(path))
            {
                _document.Load(path);
            }
        }

        private string GetValue(string key)
        {
            XmlNodeList nodes = _document.GetElementsByTagName(key);
            // Matched anywhere in the document; of repeated elements only the first counts.
            return nodes.Count > 0 ? nodes[0].InnerText.Trim() : null;
        }

        public int? GetInt(string key)
        {
            int value;
            // A missing value and one that doesn't parse both give null, so callers can't tell
            // them apart.
            return int.TryParse(GetValue(key), out value) ? value : (int?)null;
        }

        public bool? GetBoolean(string key)
        {
            bool value;
            return bool.TryParse(GetValue(key), out value) ? value : (bool?)null;
        }
    }
}
