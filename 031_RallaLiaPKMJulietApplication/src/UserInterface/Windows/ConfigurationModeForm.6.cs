#region Using directives

using System.Windows.Forms;
using System.Drawing;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Part;
using RallaLia.Extensibility.KnowledgeObject.Assembly;
using RallaLia.Extensibility.KnowledgeObject.Animation;
using RallaLia.Extensibility.KnowledgeObject.Appearance;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Callout;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Viewport;
using RallaLia.Extensibility.KnowledgeObject.Animate;

using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Utility;

using RallaLia.PKM.JulietApplication.FileTypes;
using RallaLia.PKM.JulietApplication.UserInterface.Dialogs;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.HoroscopeUndoActions;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Hierarchy;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Models;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Viewport;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards;
using RallaLia.PKM.JulietApplication.UILayer.TaskUI;

using RallaLia.PKM.JulietApplication.Management;
using RallaLia.PKM.JulietApplication.Resources;
using RallaLia.PKM.JulietApplication.Resources.Images;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.DataProvider;
using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.JulietApplication.Diagnostics;
using RallaLia.PKM.Framework.Events;

using RallaLia.PKM.SCORM.ScormModel.ValueItems;
using RallaLia.PKM.UserInterface.Docking.Layout;
using RallaLia.PKM.JulietApplication.Events;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.FileSystemManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Hotspots;
using RallaLia.PKM.JulietApplication.UserInterface.Components.PartList;
using RallaLia.PKM.JulietApplication.DataProvider.Components;

using Frameworks = RallaLia.PKM.Flows.Core;

#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    /// <summary>
    /// Main form for assembling tasks
    /// </summary>
    internal partial class ConfigurationModeForm : MainFormBase
    {
        private static readonly Point
            ShapeFormattingToolStripLocation = new Point(50, 75),
            CalloutFormattingToolStripLocation = new Point(50, 75);

        private static readonly string
            StoryBoardTabText = "Task Storyboard",
            DefaultAnimationName = "Animation",
            TimeFormat = "{0,2:00}:{1,2:00}.{2,1:0}",
            AnimationTimelineTitleFormat = "Animation Timeline: {0}, {1} | {2}{3}",
            DefaultAnimationTimelineTitle = "Animation Timeline",
            NotLoadedText = " (not loaded)";
    }
}
