using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.XML.Schema
{
  /// <summary>
  /// Only static members; the private constructor below prevents instances.
  /// </summary>
  public class XMLValidator
  {
    #region CTORs
    private XMLValidator() { }
    #endregion

    #region Methods

    /// <summary>
    /// Validates the Stream
    /// </summary>
    public static XmlDocument ValidateXML(
    Stream streamToXmlDocumentToValidate,
    XmlSchemaSet xmlSchemaDocumentsToValidateAgainst,
    ValidationEventHandler errorHandler)
    {
      // Both checks run before the try, so their failures propagate instead of turning into an
      // empty result.
      Precondition.Check(streamToXmlDocumentToValidate != null, "The streamToXmlDocumentToValidate cannot be null");
      Precondition.Check(xmlSchemaDocumentsToValidateAgainst != null, "The xmlSchemaDocumentToValidateAgainst cannot be null");

      // Return an empty XmlDocument if validation was unsuccessful (Errors were returned
      // from the schema validator).
      XmlDocument document = new XmlDocument();
      try
      {
        // Now configure the XmlReader to validate the next challenge XML document
        // against our XSD constraints.
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.ValidationType = ValidationType.Schema;
        // Adds every schema from the given set into the reader's own set.
        settings.Schemas.Add(xmlSchemaDocumentsToValidateAgainst);
        settings.ConformanceLevel = ConformanceLevel.Document;
        // Warnings reach errorHandler too, but neither warnings nor errors stop the load when a
        // handler is attached; only without a handler do errors throw XmlSchemaException.
        settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
        if (errorHandler != null)
        {
          settings.ValidationEventHandler += errorHandler;
        }
        // The reader is not disposed here and the stream stays open; the caller keeps ownership of
        // the stream.
        XmlReader schemaValidator = XmlReader.Create(streamToXmlDocumentToValidate, settings);

        // This will trigger the validation process.
        document.Load(schemaValidator);
      }
      catch (XmlSchemaException )
      {
        // Return an empty XmlDocument if validation was unsuccessful (Errors were returned
        // from the schema validator).
        document = new XmlDocument();
      }
      // There is a bug in .NET that causes an exception when xmlLang value is empty string.
      // The ComponentManifestList XML has empty string for all elements and it causes an
      // exception to be thrown. The problem is that the exception thrown is of type xml exception.
      catch (XmlException )
      {
        // Return an empty XmlDocument if validation was unsuccessful (Errors were returned
        // from the schema validator).
        document = new XmlDocument();
      }
 
      // An empty document (no DocumentElement) signals failure; other exception types, such as IO
      // errors, still propagate.
      return document;
    }

    /// <summary>
    /// Validates the Stream.
    /// </summary>
    public static XPathDocument GetValidatedXPathDocument(
    Stream streamToXmlDocumentToValidate,
    XmlSchema xmlSchemaDocumentToValidateAgainst,
    ValidationEventHandler errorHandler)
    {
      Precondition.Check(streamToXmlDocumentToValidate != null, "The streamToXmlDocumentToValidate cannot be null");
      Precondition.Check(xmlSchemaDocumentToValidateAgainst != null, "The xmlSchemaDocumentToValidateAgainst cannot be null");

      // Return null if validation was unsuccessful (Errors were returned
      // from the schema validator).
      XPathDocument xPathDocument = null;
      // Unlike ValidateXML this leaves ConformanceLevel and the warning flag at their defaults, so
      // schema warnings are not reported.
      try
      {

        // Now configure the XmlReader to validate the next challenge XML document
        // against our XSD constraints.
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.ValidationType = ValidationType.Schema;
        settings.Schemas.Add(xmlSchemaDocumentToValidateAgainst);
        if (errorHandler != null)
        {
          settings.ValidationEventHandler += errorHandler;
        }
        XmlReader schemaValidator = XmlReader.Create(streamToXmlDocumentToValidate, settings);
        xPathDocument = new XPathDocument(schemaValidator);
      }
      catch (XmlSchemaException )
      {
        // Return null if validation was unsuccessful (Errors were returned
        // from the schema validator).
        xPathDocument = null;
      }
      // There is a bug in .NET that causes an exception when xmlLang value is empty string.
      // The ComponentManifestList XML has empty string for all elements and it causes an
      // exception to be thrown. The problem is that the exception thrown is of type xml exception.
      catch (XmlException )
      {
        // Return null if validation was unsuccessful (Errors were returned
        // from the schema validator).
        xPathDocument = null;
      }

      // Null signals failure here, unlike the empty XmlDocument returned by ValidateXML.
      return xPathDocument;
    }
    #endregion Methods
  }
}
