using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.N3D;
using Mvp.Xml.Common.XPath;

namespace RallaLia.PKM.Framework.XML
{
  /// <summary>
  /// This class provides a set of OPTIONAL UTILITY methods to be used
  /// for writing and reading xml data files.  Custom xml files are
  /// allowed to use whichever classes they need to store the data within
  /// xml.
  /// </summary>
  public static class XmlDataTransportHelper
  {
    #region Class Constants

    /// <summary>
    /// Attribute name constants.
    /// </summary>
    static readonly string AttributeX = "x";
    /// <summary>
    /// Attributes are written without a namespace and read back with string.Empty as their
    /// namespace, so both sides must keep that.
    /// </summary>
    static readonly string AttributeY = "y";
    static readonly string AttributeZ = "z";
    static readonly string AttributeW = "w";

    /// <summary>
    /// Local element name constants.
    /// </summary>
    static readonly string LocalNameVector4 = "Vector4";

    /// <summary>
    /// Xpath query strings constants.
    /// </summary>
    static readonly string ChildSearchString = "child::*[local-name()='{0}']";

    #endregion

    #region Xml Creation Methods

    /// <summary>
    /// This method modifies the incoming xmlElement element to a new XmlElement
    /// </summary>
    /// <param name="xmlElement">
    /// The existing xmlElement this attribute will be added to
    /// </param>
    /// <param name="attributeName">
    /// The name of the attribute
    /// </param>
    /// <param name="valuedText">
    /// The value of the attribute
    /// </param>
    /// <param name="xmlDocument">
    /// The XmlDocument context
    /// </param>
    public static void AddAttributeToElement(ref XmlElement xmlElement, string attributeName, string valuedText, ref XmlDocument xmlDocument)
    {
      // Do some simple parameter validation.
      Precondition.ArgumentNotNull(xmlElement, "xmlElement");
      // An empty value is allowed and produces attr="" in the output; only null is rejected.
      Precondition.Check(!(string.IsNullOrEmpty(attributeName)), "attributeName cannot be null or empty.");
      Precondition.ArgumentNotNull(valuedText, "valuedText");
      Precondition.ArgumentNotNull(xmlDocument, "xmlDocument");

      // The attribute is created with no namespace, whatever the namespace of the element it is
      // added to.
      XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(attributeName );
      xmlAttribute.Value = valuedText;
      xmlElement.Attributes.Append(xmlAttribute);
    }

    /// <summary>
    /// This method appends a &lt;Point3D> element
    /// </summary>
    public static void AddPoint3DElement(
      IPoint3D data,
      ref XmlElement parentElement, 
      ref XmlDocument document, 
      string nsPrefix, 
      string nsUri,
      string localName)
    {
      Precondition.ArgumentNotNull(data, "data");
      Precondition.ArgumentNotNull(parentElement, "parentElement");
      Precondition.ArgumentNotNull(document, "document");
      Precondition.ArgumentNotNull(nsPrefix, "nsPrefix");
      Precondition.ArgumentNotNull(nsUri, "nsUri");
      Precondition.Check(!(string.IsNullOrEmpty(localName)), "localName cannot be null or empty.");

      // An empty nsPrefix passes the check and yields an unprefixed element in nsUri.
      XmlElement xmlElement = document.CreateElement(nsPrefix, localName, nsUri);
      // XmlConvert writes invariant, round-trippable doubles (for example 1.5, INF, NaN),
      // independent of the current culture.
      AddAttributeToElement(ref xmlElement, AttributeX, XmlConvert.ToString(data.X), ref document);
      AddAttributeToElement(ref xmlElement, AttributeY, XmlConvert.ToString(data.Y), ref document);
      AddAttributeToElement(ref xmlElement, AttributeZ, XmlConvert.ToString(data.Z), ref document);
      parentElement.AppendChild(xmlElement);
    }

    /// <summary>
    /// This method appends a &lt;Vector4> element
    /// </summary>
    public static void AddVector4Element(
      IVector4 data,
      ref XmlElement parentElement,
      ref XmlDocument document,
      string nsPrefix,
      string nsUri,
      string localName)
    {
      Precondition.ArgumentNotNull(data, "data");
      Precondition.ArgumentNotNull(parentElement, "parentElement");
      Precondition.ArgumentNotNull(document, "document");
      Precondition.ArgumentNotNull(nsPrefix, "nsPrefix");
      Precondition.ArgumentNotNull(nsUri, "nsUri");
      Precondition.Check(!(string.IsNullOrEmpty(localName)), "localName cannot be null or empty.");

      XmlElement xmlElement = document.CreateElement(nsPrefix, localName, nsUri);
      AddAttributeToElement(ref xmlElement, AttributeX, XmlConvert.ToString(data.X), ref document);
      AddAttributeToElement(ref xmlElement, AttributeY, XmlConvert.ToString(data.Y), ref document);
      AddAttributeToElement(ref xmlElement, AttributeZ, XmlConvert.ToString(data.Z), ref document);
      AddAttributeToElement(ref xmlElement, AttributeW, XmlConvert.ToString(data.W), ref document);
      parentElement.AppendChild(xmlElement);
    }

    /// <summary>
    /// This method appends a &lt;Matrix4x4> element
    /// </summary>
    public static void AddMaxtrix4x4Element(
      IMatrix4x4 data,
      ref XmlElement parentElement,
      ref XmlDocument document,
      string nsPrefix,
      string nsUri,
      string localName)
    {
      Precondition.ArgumentNotNull(data, "data");
      Precondition.ArgumentNotNull(parentElement, "parentElement");
      Precondition.ArgumentNotNull(document, "document");
      Precondition.ArgumentNotNull(nsPrefix, "nsPrefix");
      Precondition.ArgumentNotNull(nsUri, "nsUri");
      Precondition.Check(!(string.IsNullOrEmpty(localName)), "localName cannot be null or empty.");

      XmlElement xmlElement = document.CreateElement(nsPrefix, localName, nsUri);
      // Each matrix row becomes one Vector4 child in row order: row i stores x=Get(i,0) through
      // w=Get(i,3). ReadMatrix4x4 relies on this order.
      for (int i = 0; i < 4; i++)
      {
        IVector4 vector = N3DFactory.PrimitivesFactory.CreateVector4(
          data.Get(i, 0),
          data.Get(i, 1),
          data.Get(i, 2),
          data.Get(i, 3));
        // Child vectors use the same prefix and namespace as the matrix element; the reader
        // matches them by local name only.
        AddVector4Element(vector, ref xmlElement, ref document, nsPrefix, nsUri, LocalNameVector4);
      }

      parentElement.AppendChild(xmlElement);
    }

    /// <summary>
    /// This method appends a list of string values under the currently selected
    /// parent node
    /// </summary>
    public static void AddStringListElement(
      IList<string> data,
      ref XmlElement parentElement,
      ref XmlDocument document,
      string nsPrefix,
      string nsUri,
      string localName,
      string dataItemLocalName,
      string dataItemAttributeName)
    {
      Precondition.ArgumentNotNull(data, "data");
      Precondition.ArgumentNotNull(parentElement, "parentElement");
      Precondition.ArgumentNotNull(document, "document");
      Precondition.ArgumentNotNull(nsPrefix, "nsPrefix");
      Precondition.ArgumentNotNull(nsUri, "nsUri");
      Precondition.Check(!(string.IsNullOrEmpty(localName)), "localName cannot be null or empty.");
      Precondition.Check(!(string.IsNullOrEmpty(dataItemLocalName)), "dataItemLocalName cannot be null or empty.");
      Precondition.Check(!(string.IsNullOrEmpty(dataItemAttributeName)), "dataItemAttributeName cannot be null or empty.");

      XmlElement newCollectionNode = document.CreateElement(nsPrefix, localName, nsUri);
      // An empty list still writes an empty collection element.
      foreach (string stringData in data)
      {
        XmlElement newStringNode = document.CreateElement(nsPrefix, dataItemLocalName, nsUri);
        // Null strings in the list fail the valuedText precondition.
        AddAttributeToElement(ref newStringNode, dataItemAttributeName, stringData, ref document);
        newCollectionNode.AppendChild(newStringNode);
      }

      // The collection element is appended only after all items are built, so a failed item leaves
      // the parent unchanged.
      parentElement.AppendChild(newCollectionNode);
    }
    #endregion

    #region Xml Read Methods

    /// <summary>
    /// ARGH!!! This sucks because I should really be taking a
    /// XPathNavigator selected node here otherwise each time
    /// both of these methods is called it will require an
    /// extra compilation of its XPath query with the cached
    /// navigator.
    /// </summary>
    public static IPoint3D ReadPoint3D(XPathNavigator dataNavigator)
    {
      Precondition.ArgumentNotNull(dataNavigator, "dataNavigator");

      return N3DFactory.PrimitivesFactory.CreatePoint3D(
        XmlConvert.ToDouble(dataNavigator.GetAttribute(AttributeX, string.Empty)),
        XmlConvert.ToDouble(dataNavigator.GetAttribute(AttributeY, string.Empty)),
        XmlConvert.ToDouble(dataNavigator.GetAttribute(AttributeZ, string.Empty)));
    }

    /// <summary>
    /// ARGH!!! This also sucks because I should really be taking a
    /// XPathNavigator selected node here otherwise each time
    /// both of these methods is called it will require an
    /// extra compilation of its XPath query with the cached
    /// navigator.
    /// </summary>
    public static IVector4 ReadVector4(XPathNavigator dataNavigator)
    {
      Precondition.ArgumentNotNull(dataNavigator, "dataNavigator");

      return N3DFactory.PrimitivesFactory.CreateVector4(
        XmlConvert.ToDouble(dataNavigator.GetAttribute(AttributeX, string.Empty)),
        XmlConvert.ToDouble(dataNavigator.GetAttribute(AttributeY, string.Empty)),
        XmlConvert.ToDouble(dataNavigator.GetAttribute(AttributeZ, string.Empty)),
        XmlConvert.ToDouble(dataNavigator.GetAttribute(AttributeW, string.Empty)));
    }

    /// <summary>
    /// Read transport xml element and generate a KOBB4x4Matrix instance
    /// </summary>
    public static IMatrix4x4 ReadMatrix4x4(XPathNavigator dataNavigator)
    {
      Precondition.ArgumentNotNull(dataNavigator, "dataNavigator");

      // Select the row vectors through the XPath query cache.
      XPathNodeIterator nodeIterator = XPathCache.Select(string.Format(ChildSearchString, LocalNameVector4), dataNavigator);
      // The local-name() match ignores namespaces; any extra Vector4 children beyond the first
      // four are ignored.
      IMatrix4x4 data = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
      for (int rowIndex = 0; rowIndex < 4; rowIndex++)
      {
        // Fewer than four Vector4 rows is rejected with an XmlException.
        if (!(nodeIterator.MoveNext()))
        {
          throw new XmlException("Invalid matrix data in XML.");
        }
        IVector4 vectorData = ReadVector4(nodeIterator.Current);
        for (int colIndex = 0; colIndex < 4; colIndex++)
        {
          // The Vector4 components fill the row, so x lands in column 0 and w in column 3.
          data.Set(rowIndex, colIndex, vectorData.Get(colIndex));
        }
      }

      return data;
    }

    /// <summary>
    /// Read a list of string data from a data navigator
    /// </summary>
    public static IList<string> ReadStringList(
      XPathNavigator dataNavigator,
      string dataItemLocalName, 
      string dataItemAttributeName)
    {
      Precondition.ArgumentNotNull(dataNavigator, "dataNavigator");

      List<string> data = new List<string>();
      // Unlike ReadMatrix4x4 this compiles the query on each call instead of using XPathCache; a
      // missing attribute yields "" in the list, not an error.
      XPathNodeIterator nodeIterator = dataNavigator.Select(string.Format(ChildSearchString, dataItemLocalName));
      while (nodeIterator.MoveNext())
      {
        data.Add(nodeIterator.Current.GetAttribute(dataItemAttributeName, string.Empty));
      }

      return data;
    }

    #endregion
  }
}
