/*
 * Drives the Producer's session through its private forms and members to author an animation, save
 * the file and reopen it, then checks what survived. Each test hands a body to Run and asserts on
 * the strings that body passed to Report under each key. The first body captures frames at 0 and 9
 * seconds with Cover hidden between them and sets a two-second voice-over; the second saves a new
 * animation with no frames. After reopening, every animation is passed to HandleAnimationExpanded
 * before its frames are read.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Animation;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.Tests.Sound;
using Xunit;
using KeyFrameProperties = RallaLia.PKM.Animation.UserInterface.PropertiesObject.KeyFrame;

namespace RallaLia.Tests.Producer
{
    // Animation authoring in the Producer's session (started as the other session tests start it).
    public partial class SessionTests
    {
        [Fact]
        public void ANewAnimationsCapturedKeyFramesAndVoiceOverAreKeptWhenSavedAndReopened()
        {
            var results = Run(AuthorSaveAndReopen);
            Assert.Equal("Animation: 0 9", results["created"]);
            Assert.Equal("True", results["saved"]);
            Assert.Equal("Animation: 0 9", results["reopened"]);
            // The first frame was captured while Cover was visible and the second after
            // MakeInvisible, so the saved states read "shown, hidden".
            Assert.Equal("shown, hidden", results["cover"]);
            // The wave is written with WriteWave(2), which gives the two-second duration read back
            // after reopening.
            Assert.Equal("voice.wav 00:00:02", results["voice-over"]);
        }

        // Creates as Animation > Create Animation does and captures as the timeline's Add Key Frame does, Cover hidden
        // between the two; the voice-over is set as the key frame's Audio property sets it. Reopened, the animation is
        // expanded as the explorer expands it.
        private static void AuthorSaveAndReopen()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            object form = Get(s_Producer, "m_ConfigurationForm");
            // This manager is read once and used again after the reopen, so the test relies on the
            // form keeping the same manager across Close and Open.
            var manager = (AnimationManager)Get(form, "m_AnimationManager");
            Call(form, "OnAnimationCreateClick", null, EventArgs.Empty);
            // The explorer fills the expanded node from the message loop, as after the user's click.
            Application.DoEvents();
            object timeline = Get(form, "m_AnimationTimeline");
            // The order is needed: capture, hide Cover, capture again, so the two frames record
            // different visibility for Cover.
            Call(timeline, "CreateNewKeyFrame", TimeSpan.Zero);
            context.MakeInvisible((IHierarchyPartNode)Cover(context));
            Call(timeline, "CreateNewKeyFrame", TimeSpan.FromSeconds(9));
            IKeyFrameDictionary animation = manager.CurrentKeyFrameDictionary;
            Report("created", Frames(animation));
            // The fixed name keeps the reopened AudioPath ending in voice.wav whatever folder the
            // harness supplies.
            string voice = Path.Combine((string)AppDomain.CurrentDomain.GetData("folder"), "voice.wav");
            File.Move(SoundManagerTests.WriteWave(2), voice);
            new KeyFrameProperties(0, animation[0], null).Audio = voice;
            Report("saved", s_Session.SaveFile(context).ToString());
            Call(Get(s_Session, "Workspace"), "Close");

            context = Open("sample.3ko");
            // Single throws if the reopened file holds no animation named "Animation" or more than
            // one.
            animation = manager.KeyFrameDictionaries.Values.Single(a => a.Name == "Animation");
            manager.HandleAnimationExpanded(animation);
            Report("reopened", Frames(animation));
            string cover = Cover(context).ID;
            // Cover's ID comes from the reopened context; each frame's NodeStates is looked up by
            // that ID.
            Report("cover", string.Join(", ", Enumerable.Range(0, animation.Count).Select(i => animation[i].NodeStates[cover].Visible ? "shown" : "hidden")));
            Report("voice-over", Path.GetFileName(animation[0].AudioPath) + " " + manager.Engine.GetAudioDuration(animation[0]));
        }

        [Fact]
        public void ANewAnimationWithoutKeyFramesIsSavedBesideTheFilesOwn()
        {
            var results = Run(CreateEmptySaveAndReopen);
            Assert.Equal("True", results["saved"]);
            // The new animation reports no times, and the sample's own "Hide cover" animation,
            // with frames at 0 and 1 seconds, sorts after it by name.
            Assert.Equal("Animation: , Hide cover: 0 1", results["reopened"]);
        }

        // Saving loads the animations whose key frames were left in the file, and only those.
        private static void CreateEmptySaveAndReopen()
        {
            KnowledgeObjectContext context = Open("sample.3ko");
            Call(Get(s_Producer, "m_ConfigurationForm"), "OnAnimationCreateClick", null, EventArgs.Empty);
            Application.DoEvents();
            Report("saved", s_Session.SaveFile(context).ToString());
            Call(Get(s_Session, "Workspace"), "Close");
            Open("sample.3ko");
            var manager = (AnimationManager)Get(Get(s_Producer, "m_ConfigurationForm"), "m_AnimationManager");
            Report("reopened", string.Join(", ", manager.KeyFrameDictionaries.Values.OrderBy(a => a.Name).Select(a =>
            {
                manager.HandleAnimationExpanded(a);
                return Frames(a);
            })));
        }

        private static IHierarchyNode Cover(KnowledgeObjectContext context)
        {
            // Only the root's direct children are searched; Single throws unless exactly one is
            // named Cover.
            return context.HierarchyRoot.Children.Values.Cast<IHierarchyNode>().Single(n => n.Name == "Cover");
        }

        private static string Frames(IKeyFrameDictionary animation)
        {
            // Frames at 0 and 9 seconds give "Animation: 0 9"; an animation without frames gives
            // "Animation: ".
            return animation.Name + ": " + string.Join(" ", Enumerable.Range(0, animation.Count).Select(i => animation[i].Time.TotalSeconds));
        }
    }
}
