/*
 * Builds a task in the opened sample and gives its one selection step a play-animation start
 * action, which names the sample's only animation. It then saves under a new name, closes the
 * workspace and reopens the copy. The fact compares the reported text, the action's name and then
 * the name of the animation found by the loaded ID, with the expected string.
 */
using System.IO;
using System.Linq;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using Xunit;

namespace RallaLia.Tests.Producer
{
    public partial class SessionTests
    {
        [Fact]
        public void AStepsPlayAnimationStartActionIsSavedAndLoadedAgain()
        {
            Assert.Equal("Play animation: Hide cover", Run(SaveAndReopenAPlayAnimationStartAction)["start action"]);
        }

        // A task whose step starts by playing the sample's animation, saved as File > Save As saves and opened again.
        private static void SaveAndReopenAPlayAnimationStartAction()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            ITask task = context.ActiveConfiguration.TaskDataManager.CreateTask();
            // The task and both step states are key frames on the same context and its event hub
            // key.
            task.StartState = new KeyFrame(context, context.EventHubKey);
            var step = new SelectionStep(context) { StartState = new KeyFrame(context, context.EventHubKey), EndState = new KeyFrame(context, context.EventHubKey) };
            // Single() throws unless the sample has exactly one key frame dictionary, so the test
            // relies on that count.
            step.StartAction = new PlayAnimationAction(step) { AnimationID = context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Values.Single().ID };
            task.StepList.Add(step);
            s_Session.SaveAsFile(Path.Combine((string)System.AppDomain.CurrentDomain.GetData("folder"), "copy.3ko"), context);
            Call(Get(s_Session, "Workspace"), "Close");

            context = Open("copy.3ko");
            ITaskStep loaded = context.ActiveConfiguration.TaskDataManager.Tasks.Values.Cast<ITask>().Single().StepList[0];
            // The start action comes back wrapped in an ActionCollection, and Single() fails
            // unless it holds exactly the one action that was set.
            var action = (PlayAnimationAction)((ActionCollection)loaded.StartAction).Single();
            // The animation is looked up by the loaded AnimationID, so a correct name shows that
            // the ID survived the save and reload.
            Report("start action", action.Name + ": " + context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Values.Single(a => a.ID == action.AnimationID).Name);
        }
    }
}
