/*
 * Checks the mobilizer template in two ways. In the first, a default template with two values
 * changed is saved into the open configuration of a temporary copy of the sample file, read back
 * through that configuration's file finder, and must serialize to the same XML. In the second, the
 * embedded default template resource must validate against the embedded schema, and the factory's
 * template must have toolbar buttons. The save test reaches the viewer control's context and file
 * loader by reflection, so it depends on those non-public member names. The class sits in the
 * "Mobilizer" collection, so xUnit never runs it in parallel with other tests of that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.MobilizerTemplate;
using Xunit;
using MobilizerControl = RallaLia.PKM.Mobilizer.Mobilizer;

namespace RallaLia.Tests.MobilizerTemplate
{
    [Collection("Mobilizer")]
    public class MobilizerTemplateTests
    {
        /// <summary>
        /// Serializes a template to a string with XmlSerializer so two templates can be compared by
        /// content; equal strings mean every serialized property matched.
        /// </summary>
        private static string Xml(Template template)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(Template)).Serialize(writer, template);
            return writer.ToString();
        }

        [Fact]
        public void ATemplateSavedIntoTheOpenConfigurationLoadsBackEqual()
        {
            // A unique temporary copy, so saving the template never changes the sample kept with
            // the tests and two runs never write to the same file.
            string sample = Path.Combine(Path.GetTempPath(), "tpl-" + Guid.NewGuid().ToString("N") + ".3ko");
            // The sample is found relative to the test assembly's folder, one level up in
            // Mobilizer/Data.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../Mobilizer/Data/sample.3ko"), sample);
            try
            {
                using (var mobilizer = new MobilizerControl())
                {
                    mobilizer.Filename = sample;
                    // Opening a configuration by name gives the context an active configuration,
                    // whose ID the save and the reload both need.
                    mobilizer.CurrentConfiguration = "Configuration1";
                    // The context and the file finder are non-public, so they are read by member
                    // name; renaming "KnowledgeObjectContext", "m_FileLoader" or "FileFinder"
                    // breaks the test at run time, not at build time.
                    var context = (KnowledgeObjectContext)typeof(MobilizerControl).GetProperty("KnowledgeObjectContext",
                        BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer, null);
                    object loader = typeof(MobilizerControl).GetField("m_FileLoader", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mobilizer);
                    FileFinder finder = (FileFinder)loader.GetType().GetProperty("FileFinder").GetValue(loader, null);

                    Template template = TemplateFactory.GenerateDefaultTemplate();
                    // Two values moved off their defaults, so the round trip would catch a save
                    // that drops these properties or writes the defaults back.
                    template.Panels[1].Visible = !template.Panels[1].Visible;
                    template.ViewportBackgroundColor = System.Drawing.Color.FromArgb(10, 20, 30);
                    // The configuration's ID is a string here, turned into a Guid for the save; a
                    // non-Guid ID would throw FormatException.
                    template.Save(new Guid(context.ActiveConfiguration.ID), finder);

                    // The configuration's properties are read from the finder after the save, so
                    // they carry what the save recorded.
                    ConfigurationProperties configuration = ConfigurationsListDataLoader.GetConfigurationProperties(finder, context.ActiveConfiguration.ID);
                    // The configuration now names the template file; the finder reads it when set to the configuration again.
                    finder.SetConfiguration(configuration);
                    Template loaded;
                    using (Stream stream = finder.GetStream(KOFiles.MobilizerTemplate))
                    {
                        loaded = Template.Load(configuration, stream);
                    }

                    Assert.Equal(Xml(template), Xml(loaded));
                }
            }
            finally
            {
                // Runs even when an assertion fails, so no temporary copy is left behind.
                File.Delete(sample);
            }
        }

        [Fact]
        public void TheDefaultTemplateValidatesAgainstItsSchema()
        {
            // The schema and the default template are both embedded resources of the template's
            // assembly.
            Assembly part = typeof(Template).Assembly;
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            settings.Schemas.Add(XmlSchema.Read(part.GetManifestResourceStream("RallaLia.PKM.MobilizerTemplate.Resources.Schemas.mobilizerTemplate.xsd"), null));
            var errors = new List<string>();
            // With a handler attached, XmlReader reports schema errors to it instead of throwing,
            // so every error is collected and listed by the assertion.
            settings.ValidationEventHandler += (sender, e) => errors.Add(e.Message);

            using (XmlReader reader = XmlReader.Create(part.GetManifestResourceStream(TemplateFactoryResource), settings))
            {
                // Validation happens as the reader advances, so reading every node validates the
                // whole document.
                while (reader.Read())
                {
                }
            }

            Assert.Empty(errors);
            // A default template with no buttons could still pass the schema, so the generated
            // template is checked for toolbar buttons too.
            Assert.NotEmpty(TemplateFactory.GenerateDefaultTemplate().ToolbarButtons);
        }

        private const string TemplateFactoryResource = "RallaLia.PKM.MobilizerTemplate.Resources.DefaultMobilizerTemplate.xml";
    }
}
