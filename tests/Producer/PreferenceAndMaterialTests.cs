using System;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Extension.ModelEdit.GUI;
using RallaLia.PKM.Framework.ObjectManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using Xunit;

namespace RallaLia.Tests.Producer
{
    // Edit > Reset Warning Dialogs, and Adjust Material Settings... on a picked part, as the menus run them.
    public partial class SessionTests
    {
        [Fact]
        public void ResetWarningDialogsShowsTheHiddenDialogsAgain()
        {
            Assert.Equal("False", Run(ResetWarningDialogs)["hidden"]);
        }

        [Fact]
        public void AdjustedMaterialReachesThePartAndTheReopenedDialog()
        {
            Assert.Equal("False True; 0.3 0.3; reopened 30 30", Run(AdjustCoverMaterial)["material"]);
        }

        private static void ResetWarningDialogs()
        {
            DoNotShowAgainDialog.DialogManager.Add(new DialogViewPreference("DeleteAnimationWarning"));
            Call(Get(Get(s_Producer, "m_ConfigurationForm"), "m_EventBinder"), "ResetViewPreferences");
            Report("hidden", DoNotShowAgainDialog.DialogManager.Contains("DeleteAnimationWarning").ToString());
        }

        // Shown modally as the model editing command shows it; OK clicked once the sliders moved.
        private static void AdjustCoverMaterial()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            Call(Get(Get(s_Producer, "m_ConfigurationForm"), "m_EventBinder"), "SwitchToModelModeAtomic");
            Pick(context, "Cover", false);
            bool modifiedBefore = context.ContextModified;
            var palette = new MaterialSettingsPalette(s_Session);
            palette.Shown += (sender, args) =>
            {
                ((TrackBar)Get(palette, "m_AmbientTrackbar")).Value = 30;
                ((TrackBar)Get(palette, "m_SpecularTrackbar")).Value = 30;
                ((Button)Get(palette, "m_OKButton")).PerformClick();
            };
            palette.ShowDialog();
            var material = context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes).Values.Cast<IHierarchyPartNode>().Single(n => n.Name == "Cover").Part.Material;
            palette = new MaterialSettingsPalette(s_Session);
            Report("material", modifiedBefore + " " + context.ContextModified + "; " + material.Ambient + " " + material.Specular + "; reopened " + ((TrackBar)Get(palette, "m_AmbientTrackbar")).Value + " " + ((TrackBar)Get(palette, "m_SpecularTrackbar")).Value);
            palette.Close();
        }
    }
}
