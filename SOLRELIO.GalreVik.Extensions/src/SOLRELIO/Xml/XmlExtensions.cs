/*
 * Helpers that write XML onto a writer the caller owns. One writes a whole element with a datatype
 * attribute. XmlTag writes the start tag when built and the end tag on Dispose, so a using block
 * brackets its content.
 */
namespace SOLRELIO.Xml
{
  using System;

  using System.Xml;
  using System.Xml.Schema;
  using System.Xml.Serialization;

  public static class XmlWriterExtensions
  {
    public static void WriteTypedElement(this XmlWriter writer, string localName, string dataType, string value)
    {
      writer.WriteStartElement(localName);
      writer.WriteAttributeString("datatype", dataType);
      writer.WriteString(value);
      writer.WriteEndElement();
    }
  }

  public class XmlTag : IDisposable
  {
    private XmlWriter _writer;

    public XmlTag(XmlWriter writer, string tagName)
    {
      _writer = writer;
      _writer.WriteStartElement(tagName);
    }

    #region IDisposable Members

    public void Dispose()
    {
      _writer.WriteEndElement();
      // Because the writer is cleared here, a second Dispose throws, so dispose each tag exactly
      // once.
      _writer = null;
    }

    #endregion
  }
}
