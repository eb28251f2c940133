/*
 * Holds the fixed layout points and display strings that the task-assembly form's partial class
 * uses for its tool strips, storyboard tab, animation names and timeline title.
 */
#region Using directives

using System.Windows.Forms;
using System.Drawing;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Camera;

using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Utility;

using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards;

using RallaLia.PKM.JulietApplication.Resources;
using RallaLia.PKM.JulietApplication.Resources.Images;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.Framework.Events;

using RallaLia.PKM.JulietApplication.Events;
using RallaLia.PKM.DialogManagement;

using Frameworks = RallaLia.PKM.Flows.Core;

#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    /// <summary>
    /// Main form for assembling tasks
    /// </summary>
    internal partial class ConfigurationModeForm : MainFormBase
    {
        /// <summary>
        /// Both formatting tool strips start at the same point, 50 pixels across and 75 down from
        /// the origin.
        /// </summary>
        private static readonly Point
            ShapeFormattingToolStripLocation = new Point(50, 75),
            CalloutFormattingToolStripLocation = new Point(50, 75);

        /// <summary>
        /// TimeFormat zero-pads its first two arguments to two digits and its third to one, so the
        /// arguments 1, 5 and 3 give "01:05.3". AnimationTimelineTitleFormat takes four arguments.
        /// NotLoadedText starts with a space so that it can be appended straight after other text.
        /// </summary>
        private static readonly string
            StoryBoardTabText = "Task Storyboard",
            DefaultAnimationName = "Animation",
            TimeFormat = "{0,2:00}:{1,2:00}.{2,1:0}",
            AnimationTimelineTitleFormat = "Animation Timeline: {0}, {1} | {2}{3}",
            DefaultAnimationTimelineTitle = "Animation Timeline",
            NotLoadedText = " (not loaded)";
    }
}
