/*
 * Parse loads the text into an XmlDocument, throwing on malformed XML, and XMLNode wraps its nodes
 * for XPath lookup.
 */
using System.Xml;

public class XMLParser
{
    public XMLNode Parse(string text)
    {
        var doc = new XmlDocument();
        doc.LoadXml(text);
        return new XMLNode(doc);
    }
}

public class XMLNode
{
    readonly XmlNode m_node;

    public XMLNode(XmlNode node)
    {
        m_node = node;
    }

    // An XPath relative to this node; null when nothing matches.
    public XMLNode SelectSingleNode(string path)
    {
        var node = m_node.SelectSingleNode(path);
        return node == null ? null : new XMLNode(node);
    }

    public string GetAttribute(string name)
    {
        // The cast throws for a non-element node, such as the document node that Parse returns.
        return ((XmlElement)m_node).GetAttribute(name);
    }
}
