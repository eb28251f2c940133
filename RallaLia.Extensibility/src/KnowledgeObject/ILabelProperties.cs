using System.Xml;
using System.Xml.XPath;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Represents a label properties.</summary>
	public interface ILabelProperties
	{
		/// <summary>Gets or sets whether the label is visible or not.</summary>
		bool Visible {get;set;}

		/// <summary>Gets or sets the order of the label.</summary>
		int Order {get;set;}

		/// <summary>Saves the properties to a node.</summary>
		/// <param name="targetNode">XmlElement node where the properties
		/// will be saved.</param>
		void SaveToNode(XmlElement targetNode);

		/// <summary>Parses the attributes in a node.</summary>
		/// <param name="sourceNode">Node from where the attributes
		/// will be read.</param>
		void ParseFromNode(XmlElement sourceNode);

		/// <summary>Parses the attributes in a node.</summary>
		/// <param name="sourceNode">Node from where the attributes
		/// will be read.</param>
		void ParseFromNode(XPathNavigator sourceNode);
	}//ILabelProperties
}//namespace RallaLia.Extensibility.KnowledgeObject
