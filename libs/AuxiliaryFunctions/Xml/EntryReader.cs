using System.Collections.Generic;
using System.Xml;

namespace AuxiliaryFunctions.Xml
{
    /// <summary>
    /// Reads single entries of an XML file without loading it into objects.
    /// </summary>
    public class EntryReader
    {
        private readonly string m_FileName;

        public EntryReader(string fileName)
        {
            m_FileName = fileName;
        }

        /// <summary>
        /// The text of every node the XPath selects: an attribute's value, an element's inner text.
        /// </summary>
        public IEnumerable<string> Read(string xpath)
        {
            var document = new XmlDocument();
            document.Load(m_FileName);
            foreach (XmlNode node in document.SelectNodes(xpath))
            {
                yield return node is XmlAttribute ? node.Value : node.InnerText;
            }
        }
    }
}
