/*
 * Builds SCORM 1.2 and SCORM 2004 packages with the PKM SCORM modules and opens the resulting zip.
 * It checks that the model is copied under Model/, that other expected files are present, and that
 * imsmanifest.xml validates against the schema files shipped in the same package. A few manifest
 * values are then read by XPath. Each test works in its own GUID-named temp folder, deleted at its
 * end.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using RallaLia.PKM.SCORM.DataClasses;
using RallaLia.PKM.SCORM.DataClasses.ManifestClasses;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses;
using Xunit;
using Scorm12 = RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12;
using Scorm2004 = RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004;

namespace RallaLia.Tests.SCORM
{
    public class ScormPackageTests
    {
        [Fact]
        public void Scorm12PackageHoldsTheModelAndAManifestValidAgainstItsSchemas()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string model = Path.Combine(folder, "pump.3ko");
            // Three arbitrary bytes serve as the model, so the packaged copy can be compared byte
            // for byte.
            File.WriteAllBytes(model, new byte[] { 1, 2, 3 });
            string package = Path.Combine(folder, "sco.zip");

            ManifestData manifest = new ManifestData { Organization = "Maintenance", OrganizationItem = "Pump" };
            PackageData data = new PackageData(new BaseResourceMetadata[] { new Scorm12.SCOResourceMetadata(), new Scorm12.SCOResourceMetadata() }, manifest, null);
            new SCORM12Module("Assembly", model).CreatePackage(package, false, data);

            using (ZipArchive zip = ZipFile.OpenRead(package))
            {
                Assert.Equal(new byte[] { 1, 2, 3 }, Read(zip, "Model/pump.3ko"));
                // index.html must mention the model's path inside the package.
                Assert.Contains("Model/pump.3ko", System.Text.Encoding.UTF8.GetString(Read(zip, "index.html")));
                Assert.NotNull(Entry(zip, "pump.model.metadata.xml"));
                Assert.NotNull(Entry(zip, "Scripts/APIWrapper.js"));

                // These are the four schema files the SCORM 1.2 package carries, and all of them
                // must exist in the zip.
                XmlDocument document = Validated(zip, "ims_xml.xsd", "imsmd_rootv1p2p1.xsd", "imscp_rootv1p1p2.xsd", "adlcp_rootv1p2.xsd");

                XmlNamespaceManager names = new XmlNamespaceManager(document.NameTable);
                names.AddNamespace("cp", "http://www.imsproject.org/xsd/imscp_rootv1p1p2");
                // The manifest's elements live in a namespace, so XPath can match them only
                // through a prefix, here cp, bound to that namespace.
                Assert.Equal("Model/pump.3ko", document.SelectSingleNode("//cp:resource[@identifier='RESOURCE-MODEL']/@href", names).Value);
                Assert.Equal("Maintenance", document.SelectSingleNode("//cp:organization/cp:title", names).InnerText);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void Scorm2004PackageOfALoadedKnowledgeObjectHoldsTheModelAndAValidManifest()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string model = Path.Combine(folder, "sample.3ko");
            // The sample knowledge object is written by the Mobilizer test helper. A Mobilizer
            // viewer then loads it so its context can be read from a non-public property.
            RallaLia.Tests.Mobilizer.SampleKnowledgeObject.Create(model);
            string package = Path.Combine(folder, "sco.zip");

            using (var viewer = new RallaLia.PKM.Mobilizer.Mobilizer())
            {
                viewer.Filename = model;
                viewer.CurrentConfiguration = RallaLia.Tests.Mobilizer.SampleKnowledgeObject.FirstConfiguration;
                var context = (RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext)typeof(RallaLia.PKM.Mobilizer.Mobilizer)
                    .GetProperty("KnowledgeObjectContext", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(viewer, null);

                ManifestData manifest = new ManifestData { Organization = "Maintenance", OrganizationItem = "Sample" };
                PackageData data = new PackageData(new BaseResourceMetadata[] { new Scorm2004.SCOResourceMetadata(), new Scorm2004.SCOResourceMetadata() }, manifest, null);
                // The viewer is disposed before the zip is opened.
                new SCORM2004Module(RallaLia.Tests.Mobilizer.SampleKnowledgeObject.FirstConfiguration, model, context).CreatePackage(package, false, data);
            }

            using (ZipArchive zip = ZipFile.OpenRead(package))
            {
                // The packaged model must equal the file on disk byte for byte.
                Assert.Equal(File.ReadAllBytes(model), Read(zip, "Model/sample.3ko"));
                XmlDocument document = Validated(zip, "imscp_v1p1.xsd", "adlcp_v1p3.xsd", "lom.xsd", "xml.xsd");
                XmlNamespaceManager names = new XmlNamespaceManager(document.NameTable);
                names.AddNamespace("cp", "http://www.imsglobal.org/xsd/imscp_v1p1");
                Assert.Equal("Model/sample.3ko", document.SelectSingleNode("//cp:resource[@identifier='RESOURCE-MODEL']/@href", names).Value);
                Assert.Equal("index.html", document.SelectSingleNode("//cp:resource[@identifier='RESOURCE-SCO']/@href", names).Value);
            }
            Directory.Delete(folder, true);
        }

        // The package's manifest, read through the package's own schemas: any error or unknown element throws.
        private static XmlDocument Validated(ZipArchive zip, params string[] schemas)
        {
            XmlReaderSettings settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            foreach (string schema in schemas)
            {
                settings.Schemas.Add(null, XmlReader.Create(new MemoryStream(Read(zip, schema)), new XmlReaderSettings(), "file:///" + schema));
            }
            // With this flag, warnings reach the handler too, not only errors.
            settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
            // Rethrowing the event's exception makes the first problem abort document.Load and
            // fail the test.
            settings.ValidationEventHandler += (sender, e) => { throw e.Exception; };
            XmlDocument document = new XmlDocument();
            document.Load(XmlReader.Create(new MemoryStream(Read(zip, "imsmanifest.xml")), settings));
            return document;
        }

        private static ZipArchiveEntry Entry(ZipArchive zip, string name)
        {
            // Backslashes are normalised and any leading "." or "/" is trimmed, so names can be
            // matched as forward-slash relative paths. A missing entry gives null.
            return zip.Entries.FirstOrDefault(e => e.FullName.Replace('\\', '/').TrimStart('.', '/') == name);
        }

        private static byte[] Read(ZipArchive zip, string name)
        {
            ZipArchiveEntry entry = Entry(zip, name);
            // The message names the missing entry, and this fails before Open would be called on
            // null.
            Assert.True(entry != null, name + " is missing from the package");
            using (Stream stream = entry.Open())
            using (MemoryStream copy = new MemoryStream())
            {
                // The data is copied into memory so the returned array outlives the entry stream.
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }
    }
}
