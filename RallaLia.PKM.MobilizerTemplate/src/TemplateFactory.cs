using System.IO;
using System.Reflection;
using System.Xml.XPath;

namespace RallaLia.PKM.MobilizerTemplate
{
	/// <summary>
	/// This class allows the user to generate a Template object.
	/// </summary>
	public class TemplateFactory
	{
		/// <summary>
		/// Represents the resource path to the default mobilizer template file.
		/// This file is packaged with the PKM assemblies.
		/// </summary>
		internal static string DEFAULT_TEMPLATE_PATH = "RallaLia.PKM.MobilizerTemplate.Resources.DefaultMobilizerTemplate.xml";

		/// <summary>
		/// Allows the user to create the default Template instance.
		/// This call is generally made by the framework to load its default Template 
		/// if no template is specified by the user.
		/// </summary>
		/// <returns>A Template instance containing default Template data.</returns>
		public static Template GenerateDefaultTemplate()
		{	
			// Attempt to extract default data from default xml template.
			Template template = new Template();	
			// Returns null when the resource name does not match an embedded resource, so the
			// caller then gets an empty Template rather than null.
			Stream defaultXmlTemplate = Assembly.GetExecutingAssembly().GetManifestResourceStream(DEFAULT_TEMPLATE_PATH);

			if(defaultXmlTemplate != null)
			{
				try
				{
					XPathDocument templateData = new XPathDocument(defaultXmlTemplate);
					template = Template.ExtractTemplateData(templateData);
				}
				catch(System.Exception)
				{
					// Any parse or extraction failure yields null, not the empty Template, so
					// callers must handle a null result.
					template = null;
				}
				finally
				{
					// Closed in finally so the resource stream is released whether or not
					// extraction throws.
					defaultXmlTemplate.Close();
				}
			}

			return template;
		}
	}
}
