using System.Linq;
using System.Windows.Forms;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.MobilizerTemplate;
using Xunit;

namespace RallaLia.Tests.Producer
{
    public partial class SessionTests
    {
        [Fact]
        public void AConfigurationMadeWithNewIsSwitchedToAwayAndBack()
        {
            Assert.Equal("Default Configuration Name 1, Configuration1, Default Configuration Name 1", Run(SwitchToANewConfigurationTwice)["switched"]);
        }

        // New and OK in the Configuration Manager as ConfigurationFormEventBinder.LaunchConfigurationManager runs it.
        private static void SwitchToANewConfigurationTwice()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            var fileFinder = new FileFinder(context.KnowledgeObject.KnowledgeObjectFilePath, string.Empty, false);
            fileFinder.Folder.StartMassAccessForWriting();
            var dialog = (Form)New("UserInterface.Components.ManageConfigurationDialog", context, ConfigurationsListDataLoader.GetConfigurationsProperties(fileFinder), Get(s_Producer, "m_EventHubKey"));
            dialog.Show();
            ((Button)Get(dialog, "m_NewButton")).PerformClick();
            fileFinder.Folder.StopMassAccess();
            Call(s_Session, "UpdateConfigurations", Get(dialog, "CurrentConfigurationTable"), context, fileFinder);
            dialog.Close();
            string switched = "";
            foreach (string name in new[] { "Default Configuration Name 1", "Configuration1", "Default Configuration Name 1" })
            {
                s_Session.SwitchConfiguration(context, context.ConfigurationsList.Values.Cast<ConfigurationProperties>().Single(c => c.Name == name).ID);
                switched += (switched.Length > 0 ? ", " : "") + context.ActiveConfiguration.Name;
            }
            Report("switched", switched);
        }

        [Fact]
        public void AViewerTemplateWithASidePanelTooNarrowForTheSettingsGivesWayToTheDefault()
        {
            Assert.Equal("230", Run(LoadTemplateWithNarrowSidePanel)["width"]);
        }

        // The viewer settings of the open file load its template again, now with a side panel width below the width box's range.
        private static void LoadTemplateWithNarrowSidePanel()
        {
            Open("sample.3ko");
            object settings = Get(Get(s_Producer, "m_ConfigurationForm"), "m_MobilizerTemplateExplorer");
            var template = (Template)Get(settings, "m_MobilizerTemplate");
            template.DisplaySettings.RightColumnWidth = 10;
            Call(settings, "LoadTemplate", template);
            Report("width", ((NumericUpDown)Get(settings, "m_SidePanelWidthUpDown")).Value.ToString());
        }
    }
}
