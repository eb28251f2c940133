/*
 * XML names and package path for the properties file; PropertiesXPath selects each Property
 * element directly under the root Properties element.
 */
namespace RallaLia.PKM.Extension.ARExporter.General
{
    public class PropertiesPersistenceBase
    {
        protected const string PropertiesElementName = "Properties";
        protected const string PropertyElementName = "Property";
        protected const string NameAttributeName = "name";
        protected const string PropertiesFilePath = "AR/properties.xml";
        protected const string PropertiesXPath = PropertiesElementName + "/" + PropertyElementName;
    }
}
