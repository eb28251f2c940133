using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.PKM.Animation.Events;
using RallaLia.PKM.Animation.Resources.Strings;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using FrameworkEvents = RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;

namespace RallaLia.PKM.Animation
{
	/// <summary>
	/// The Producer's animation manager: follows the knowledge object context made active on its
	/// event hub, hands out that context's animation data (engine, player, animations) and carries
	/// out the animation commands the explorer, the timeline and the menus raise.
	/// </summary>
	public class AnimationManager : SimpleEventAwareBase
	{
		/// <summary>
		/// What the clipboard holds: nothing, copied key frames or cut key frames.
		/// </summary>
		public enum ClipboardState
		{
			Empty,
			Copy,
			Cut
		}

		private IKnowledgeObjectContext m_Context;
		private IKeyFrameDictionary m_ClipboardAnimation;
		private ClipboardState m_ClipboardState = ClipboardState.Empty;
		private readonly HashSet<IKeyFrameDictionary> m_Unsaved = new HashSet<IKeyFrameDictionary>();

		public AnimationManager(object eventHubKey)
		{
			Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
			RegisterForEventNotification(eventHubKey);
		}

		/// <summary>Raised when an animation was added.</summary>
		public event AnimationEventHandler AnimationCreated;

		/// <summary>Raised before a delay-loaded animation's key frames load.</summary>
		public event AnimationEventHandler AnimationLoading;

		/// <summary>Raised after a delay-loaded animation's key frames loaded.</summary>
		public event AnimationEventHandler AnimationLoaded;

		/// <summary>Raised when an animation is to be shown after loading.</summary>
		public event AnimationEventHandler LoadAnimationCommand;

		/// <summary>The active knowledge object context, or null when none is open.</summary>
		public IKnowledgeObjectContext KnowledgeObjectContext
		{
			get { return m_Context; }
			set { m_Context = value; }
		}

		private IAnimationManager Data
		{
			get
			{
				return (m_Context == null || m_Context.ActiveConfiguration == null)
					? null : m_Context.ActiveConfiguration.AnimationManager;
			}
		}

		public IEngine Engine
		{
			get { return Data == null ? null : Data.Engine; }
		}

		public IPlayer Player
		{
			get { return Data == null ? null : Data.Player; }
		}

		public IReadonlyDictionary<string, IKeyFrameDictionary> KeyFrameDictionaries
		{
			get { return Data == null ? null : Data.KeyFrameDictionaries; }
		}

		public List<TimeSpan> SelectedTimeSpans
		{
			get { return Data == null ? new List<TimeSpan>() : Data.SelectedTimeSpans; }
			set { Data.SelectedTimeSpans = value; }
		}

		public IKeyFrameDictionary CurrentKeyFrameDictionary
		{
			get { return Engine == null ? null : Engine.CurrentKeyFrameDictionary; }
		}

		/// <summary>The key frames last copied or cut, timed as in their animation.</summary>
		public IKeyFrameDictionary ClipboardDictionary
		{
			get { return m_ClipboardAnimation; }
		}

		/// <summary>Whether the current animation has frames to export.</summary>
		public bool CanExportAvi
		{
			get
			{
				IKeyFrameDictionary current = CurrentKeyFrameDictionary;
				return current != null && current.Count > 0;
			}
		}

		public bool CreateAnimationWithoutUI(IKeyFrameDictionary animation)
		{
			Invariant.ObjectNotNull(Data, "animation data");
			if (!Data.CreateAnimationWithoutUI(animation))
			{
				return false;
			}
			if (AnimationCreated != null)
			{
				AnimationCreated(this, animation);
			}
			return true;
		}

		/// <summary>Shows the current animation's frame at the given time in the viewport.</summary>
		public void InvokeUpdateViewport(TimeSpan time)
		{
			Hub.Events[typeof(FrameworkEvents.UpdateViewport)].Invoke(this,
				new FrameworkEvents.UpdateViewport.Arguments(new FrameworkEvents.UpdateViewport.Arguments.Values(time)));
		}

		/// <summary>Captures the workspace into the frame at the given time, making it when missing.</summary>
		public void InvokeCreateOrUpdateKeyFrame(TimeSpan time)
		{
			IKeyFrameDictionary current = CurrentKeyFrameDictionary;
			Precondition.ObjectNotNull(current, "CurrentKeyFrameDictionary");
			if (current.Contains(time))
			{
				Hub.Events[typeof(FrameworkEvents.UpdateKeyFrame)].Invoke(this,
					new FrameworkEvents.UpdateKeyFrame.Arguments(new FrameworkEvents.UpdateKeyFrame.Arguments.Values(time)));
			}
			else
			{
				Hub.Events[typeof(FrameworkEvents.CreateKeyFrame)].Invoke(this,
					new FrameworkEvents.CreateKeyFrame.Arguments(new FrameworkEvents.CreateKeyFrame.Arguments.Values(time)));
			}
		}

		/// <summary>
		/// An animation was expanded in the explorer (null: collapsed): it becomes the current one
		/// shown in the timeline, and its key frames are loaded when they were left for later.
		/// </summary>
		public void HandleAnimationExpanded(IKeyFrameDictionary animation)
		{
			if (animation == null || Engine == null)
			{
				return;
			}
			if (Engine.CurrentKeyFrameDictionary != animation)
			{
				Select(animation);
			}
			if (HasNothingToLoad(animation) && LoadAnimationCommand != null)
			{
				LoadAnimationCommand(this, animation);
			}
			LoadIfNeeded(animation);
		}

		/// <summary>Runs the action once the current animation's key frames are loaded.</summary>
		public void UseCurrentDelayLoadedAnimation(Action action)
		{
			Precondition.ArgumentNotNull(action, "action");
			if (CurrentKeyFrameDictionary != null)
			{
				LoadIfNeeded(CurrentKeyFrameDictionary);
			}
			action();
		}

		/// <summary>
		/// Key frames are left in the file by every saved animation that holds none (the Producer
		/// delay-loads them all); an animation added since the last save has none in the file.
		/// </summary>
		private bool HasNothingToLoad(IKeyFrameDictionary animation)
		{
			return animation.IsLoaded || m_Unsaved.Contains(animation);
		}

		private void LoadIfNeeded(IKeyFrameDictionary animation)
		{
			if (HasNothingToLoad(animation))
			{
				return;
			}
			if (AnimationLoading != null)
			{
				AnimationLoading(this, animation);
			}
			Engine.LoadCurrentAnimationKeyFrames(animation);
			// Its voice-overs join the sound manager, as the engine's own delay load does.
			Engine.LoadCurrentAnimationSoundData();
			if (AnimationLoaded != null)
			{
				AnimationLoaded(this, animation);
			}
			if (LoadAnimationCommand != null)
			{
				LoadAnimationCommand(this, animation);
			}
		}

		private EventHub Hub
		{
			get
			{
				EventHub hub = EventHubController.Instance[EventHubKey];
				Invariant.ObjectNotNull(hub, "hub");
				return hub;
			}
		}

		#region Commands

		/// <summary>Adds a new animation (made from the current state) under a free name.</summary>
		private void OnCreateAnimation(object sender, CreateAnimation.Arguments arguments)
		{
			KeyFrameDictionary animation = new KeyFrameDictionary(EventHubKey);
			animation.Name = FreeName(arguments.ValueObject.AnimationName);
			animation.Order = KeyFrameDictionaries.Count;
			AddAndAnnounce(animation);
		}

		/// <summary>Adds a copy of an animation, key frames cloned, under a free name.</summary>
		private void OnDuplicateAnimation(object sender, DuplicateAnimation.Arguments arguments)
		{
			IKeyFrameDictionary source = LoadedAnimation(arguments.ValueObject.KeyFrameDictionaryID);
			IKeyFrameDictionary copy = (IKeyFrameDictionary)source.Clone();
			copy.ID = Guid.NewGuid().ToString();
			copy.Name = FreeName(source.Name);
			copy.Order = KeyFrameDictionaries.Count;
			AddAndAnnounce(copy);
		}

		/// <summary>Adds an animation playing the given one backwards: a frame at t goes to length - t.</summary>
		private void OnCreateReverseAnimation(object sender, CreateReverseAnimation.Arguments arguments)
		{
			IKeyFrameDictionary source = LoadedAnimation(arguments.ValueObject.KeyFrameDictionaryID);
			KeyFrameDictionary reverse = new KeyFrameDictionary(EventHubKey);
			reverse.Name = FreeName(source.Name + " Reverse");
			reverse.Description = source.Description;
			reverse.Order = KeyFrameDictionaries.Count;
			TimeSpan last = source.Count == 0 ? TimeSpan.Zero : source.GetKey(source.Count - 1);
			for (int i = 0; i < source.Count; i++)
			{
				IKeyFrame frame = source[i].Clone();
				frame.Time = last - source.GetKey(i);
				reverse.Add(frame.Time, frame);
			}
			AddAndAnnounce(reverse);
		}

		/// <summary>After confirmation, deletes the current animation and tells the views.</summary>
		private void OnInitializeDeleteAnimation(object sender, InitializeDeleteAnimation.Arguments arguments)
		{
			IKeyFrameDictionary current = CurrentKeyFrameDictionary;
			Precondition.ObjectNotNull(current, "CurrentKeyFrameDictionary");
			if (DoNotShowAgainDialog.Show(Messages.DeleteAnimationWarningMessage, current.Name, MessageBoxButtons.YesNo,
				MessageBoxIcon.Exclamation, DialogResult.Yes, "DeleteAnimationWarning") != DialogResult.Yes)
			{
				return;
			}
			string id = current.ID;
			Data.DeleteAnimation(id);
			Hub.Events[typeof(AnimationDeleted)].Invoke(this,
				new AnimationDeleted.Arguments(new AnimationDeleted.Arguments.Values(id)));
			ContextModified();
		}

		/// <summary>After confirmation, deletes the selected key frames (never the first) of the current animation.</summary>
		private void OnInitializeDeleteKeyFrame(object sender, FrameworkEvents.InitializeDeleteKeyFrame.Arguments arguments)
		{
			Precondition.ObjectNotNull(CurrentKeyFrameDictionary, "CurrentKeyFrameDictionary");
			List<TimeSpan> times = new List<TimeSpan>(SelectedTimeSpans);
			if (times.Contains(TimeSpan.Zero))
			{
				MessageBox.Show(Messages.CannotDeleteFirstKeyFrameMessage);
				return;
			}
			if (times.Count == 0 || DoNotShowAgainDialog.Show(Messages.ConfirmDeleteKeyFrameMessage, CurrentKeyFrameDictionary.Name,
				MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, DialogResult.Yes, "ConfirmDeleteKeyFrame") != DialogResult.Yes)
			{
				return;
			}
			Hub.Events[typeof(FrameworkEvents.DeleteKeyFrame)].Invoke(this,
				new FrameworkEvents.DeleteKeyFrame.Arguments(new FrameworkEvents.DeleteKeyFrame.Arguments.Values(times)));
			SelectedTimeSpans = new List<TimeSpan>();
		}

		/// <summary>Copies the selected key frames of the current animation to the clipboard.</summary>
		private void OnInitializeCopyKeyFrame(object sender, InitializeCopyKeyFrame.Arguments arguments)
		{
			FillClipboard(ClipboardState.Copy);
			Hub.Events[typeof(CopyKeyFrame)].Invoke(this,
				new CopyKeyFrame.Arguments(new CopyKeyFrame.Arguments.Values()));
		}

		/// <summary>Moves the selected key frames (never the first) of the current animation to the clipboard.</summary>
		private void OnInitializeCutKeyFrame(object sender, InitializeCutKeyFrame.Arguments arguments)
		{
			IKeyFrameDictionary current = CurrentKeyFrameDictionary;
			Precondition.ObjectNotNull(current, "CurrentKeyFrameDictionary");
			if (SelectedTimeSpans.Contains(TimeSpan.Zero))
			{
				MessageBox.Show(Messages.CannotCutFirstKeyFrameMessage);
				return;
			}
			FillClipboard(ClipboardState.Cut);
			foreach (TimeSpan time in m_ClipboardAnimation.Keys)
			{
				current.Remove(time);
			}
			SelectedTimeSpans = new List<TimeSpan>();
			Hub.Events[typeof(CutKeyFrame)].Invoke(this,
				new CutKeyFrame.Arguments(new CutKeyFrame.Arguments.Values()));
			current.InformUpdate();
			ContextModified();
		}

		/// <summary>Puts clones of the clipboard's key frames into the current animation, the first at the given time.</summary>
		private void OnInitializePasteKeyFrame(object sender, InitializePasteKeyFrame.Arguments arguments)
		{
			IKeyFrameDictionary current = CurrentKeyFrameDictionary;
			Precondition.ObjectNotNull(current, "CurrentKeyFrameDictionary");
			Precondition.Check(m_ClipboardAnimation != null && m_ClipboardAnimation.Count > 0, "Empty clipboard.");
			TimeSpan offset = arguments.ValueObject.StartTime - m_ClipboardAnimation.GetKey(0);
			KeyFrameDictionary pasted = new KeyFrameDictionary(EventHubKey);
			List<TimeSpan> times = new List<TimeSpan>();
			for (int i = 0; i < m_ClipboardAnimation.Count; i++)
			{
				IKeyFrame frame = m_ClipboardAnimation[i].Clone();
				frame.Time = m_ClipboardAnimation.GetKey(i) + offset;
				if (current.Contains(frame.Time))
				{
					current.Remove(frame.Time);
				}
				current.Add(frame.Time, frame);
				pasted.Add(frame.Time, frame);
				times.Add(frame.Time);
			}
			Hub.Events[typeof(PasteKeyFrame)].Invoke(this,
				new PasteKeyFrame.Arguments(new PasteKeyFrame.Arguments.Values(m_ClipboardState, arguments.ValueObject.StartTime)));
			Hub.Events[typeof(KeyFramesPasted)].Invoke(this,
				new KeyFramesPasted.Arguments(new KeyFramesPasted.Arguments.Values(pasted)));
			SelectedTimeSpans = times;
			current.InformUpdate();
			ContextModified();
		}

		/// <summary>Runs the requested exporter on the current animation.</summary>
		private void OnAnimationExportRequested(object sender, AnimationExportRequested.Arguments arguments)
		{
			Precondition.ObjectNotNull(CurrentKeyFrameDictionary, "CurrentKeyFrameDictionary");
			using (Export.ExporterBase exporter =
				(Export.ExporterBase)Activator.CreateInstance(arguments.ValueObject.ExporterType, this, ProducerHost))
			{
				exporter.Export();
			}
		}

		/// <summary>The Producer host handed to exporters (set by the host that owns this manager).</summary>
		public RallaLia.Extensibility.Producer.IProducerHost ProducerHost { get; set; }

		private void FillClipboard(ClipboardState state)
		{
			IKeyFrameDictionary current = CurrentKeyFrameDictionary;
			Precondition.ObjectNotNull(current, "CurrentKeyFrameDictionary");
			Precondition.Check(SelectedTimeSpans.Count > 0, "No key frame selected.");
			KeyFrameDictionary clipboard = new KeyFrameDictionary(EventHubKey);
			foreach (TimeSpan time in SelectedTimeSpans)
			{
				clipboard.Add(time, current[time].Clone());
			}
			m_ClipboardAnimation = clipboard;
			m_ClipboardState = state;
		}

		private IKeyFrameDictionary LoadedAnimation(string id)
		{
			IKeyFrameDictionary animation = KeyFrameDictionaries[id];
			if (!animation.IsLoaded)
			{
				Engine.LoadCurrentAnimationKeyFrames(animation);
			}
			return animation;
		}

		private string FreeName(string name)
		{
			List<string> names = new List<string>();
			foreach (IKeyFrameDictionary animation in KeyFrameDictionaries.Values)
			{
				names.Add(animation.Name);
			}
			string result = name;
			for (int i = 2; names.Contains(result); i++)
			{
				result = name + " " + i;
			}
			return result;
		}

		private void AddAndAnnounce(IKeyFrameDictionary animation)
		{
			animation.LoadingPreference = AnimationLoadingOption.Immediate;
			Invariant.ObjectNotNull(Data, "animation data");
			Data.CreateAnimationWithoutUI(animation);
			m_Unsaved.Add(animation);
			Select(animation);
			Hub.Events[typeof(Events.AnimationCreated)].Invoke(this,
				new Events.AnimationCreated.Arguments(new Events.AnimationCreated.Arguments.Values(animation)));
			ContextModified();
		}

		/// <summary>Makes the animation the current one (with its sound manager).</summary>
		private void Select(IKeyFrameDictionary animation)
		{
			Hub.Events[typeof(FrameworkEvents.SelectAnimation)].Invoke(this, new FrameworkEvents.SelectAnimation.Arguments(
				new FrameworkEvents.SelectAnimation.Arguments.Values((KeyFrameDictionary)animation)));
		}

		private void ContextModified()
		{
			Hub.Events[typeof(ContextModified)].Invoke(this,
				new ContextModified.Arguments(new ContextModified.Arguments.Values(m_Context, true)));
		}

		#endregion

		#region Context tracking

		private void OnContextActivated(object sender, ContextActivated.Arguments arguments)
		{
			m_Context = arguments.ValueObject.NewContext;
		}

		private void OnContextChanged(object sender, ContextChanged.Arguments arguments)
		{
			m_Context = arguments.ValueObject.KnowledgeObjectContext;
		}

		private void OnContextClosed(object sender, ContextClosed.Arguments arguments)
		{
			m_Context = null;
			m_ClipboardAnimation = null;
			m_ClipboardState = ClipboardState.Empty;
			m_Unsaved.Clear();
		}

		private void OnConfigurationSaved(object sender, ConfigurationSaved.Arguments arguments)
		{
			m_Unsaved.Clear();
		}

		protected override void OnRegisterEvents(EventHub eventHub)
		{
			base.OnRegisterEvents(eventHub);
			eventHub.RegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
			eventHub.RegisterAsListenerForEvent(typeof(ContextChanged), new ContextChanged.Delegate(OnContextChanged));
			eventHub.RegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
			eventHub.RegisterAsListenerForEvent(typeof(ConfigurationSaved), new ConfigurationSaved.Delegate(OnConfigurationSaved));
			eventHub.RegisterAsListenerForEvent(typeof(CreateAnimation), new CreateAnimation.Delegate(OnCreateAnimation));
			eventHub.RegisterAsListenerForEvent(typeof(DuplicateAnimation), new DuplicateAnimation.Delegate(OnDuplicateAnimation));
			eventHub.RegisterAsListenerForEvent(typeof(CreateReverseAnimation), new CreateReverseAnimation.Delegate(OnCreateReverseAnimation));
			eventHub.RegisterAsListenerForEvent(typeof(InitializeDeleteAnimation), new InitializeDeleteAnimation.Delegate(OnInitializeDeleteAnimation));
			eventHub.RegisterAsListenerForEvent(typeof(FrameworkEvents.InitializeDeleteKeyFrame), new FrameworkEvents.InitializeDeleteKeyFrame.Delegate(OnInitializeDeleteKeyFrame));
			eventHub.RegisterAsListenerForEvent(typeof(InitializeCopyKeyFrame), new InitializeCopyKeyFrame.Delegate(OnInitializeCopyKeyFrame));
			eventHub.RegisterAsListenerForEvent(typeof(InitializeCutKeyFrame), new InitializeCutKeyFrame.Delegate(OnInitializeCutKeyFrame));
			eventHub.RegisterAsListenerForEvent(typeof(InitializePasteKeyFrame), new InitializePasteKeyFrame.Delegate(OnInitializePasteKeyFrame));
			eventHub.RegisterAsListenerForEvent(typeof(AnimationExportRequested), new AnimationExportRequested.Delegate(OnAnimationExportRequested));
		}

		protected override void OnUnregisterEvents(EventHub eventHub)
		{
			base.OnUnregisterEvents(eventHub);
			eventHub.UnRegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
			eventHub.UnRegisterAsListenerForEvent(typeof(ContextChanged), new ContextChanged.Delegate(OnContextChanged));
			eventHub.UnRegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
			eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationSaved), new ConfigurationSaved.Delegate(OnConfigurationSaved));
			eventHub.UnRegisterAsListenerForEvent(typeof(CreateAnimation), new CreateAnimation.Delegate(OnCreateAnimation));
			eventHub.UnRegisterAsListenerForEvent(typeof(DuplicateAnimation), new DuplicateAnimation.Delegate(OnDuplicateAnimation));
			eventHub.UnRegisterAsListenerForEvent(typeof(CreateReverseAnimation), new CreateReverseAnimation.Delegate(OnCreateReverseAnimation));
			eventHub.UnRegisterAsListenerForEvent(typeof(InitializeDeleteAnimation), new InitializeDeleteAnimation.Delegate(OnInitializeDeleteAnimation));
			eventHub.UnRegisterAsListenerForEvent(typeof(FrameworkEvents.InitializeDeleteKeyFrame), new FrameworkEvents.InitializeDeleteKeyFrame.Delegate(OnInitializeDeleteKeyFrame));
			eventHub.UnRegisterAsListenerForEvent(typeof(InitializeCopyKeyFrame), new InitializeCopyKeyFrame.Delegate(OnInitializeCopyKeyFrame));
			eventHub.UnRegisterAsListenerForEvent(typeof(InitializeCutKeyFrame), new InitializeCutKeyFrame.Delegate(OnInitializeCutKeyFrame));
			eventHub.UnRegisterAsListenerForEvent(typeof(InitializePasteKeyFrame), new InitializePasteKeyFrame.Delegate(OnInitializePasteKeyFrame));
			eventHub.UnRegisterAsListenerForEvent(typeof(AnimationExportRequested), new AnimationExportRequested.Delegate(OnAnimationExportRequested));
		}

		#endregion
	}
}
