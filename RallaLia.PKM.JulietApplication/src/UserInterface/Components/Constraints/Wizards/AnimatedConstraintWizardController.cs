/*
 * Runs a three-page modal wizard that adds or edits an animated constraint: pick a configuration
 * and animation, name the constraint, then choose whether its first and last boundaries are fixed.
 * The constructor subscribes to the wizard's events and fills the animation and boundary pages.
 * The page-finished and back handlers then move m_State through AnimatedParts, Name and
 * KeyFrameBoundary in that order. ShowWizard runs the dialog and, unless it is cancelled, either
 * builds a new constraint or hands the constraint manager a clone carrying the edits. From the
 * name page on, the hide-other-parts checkbox changes the visibility of parts outside the selected
 * animation's moving and constrained parts, with display lock and unlock events raised on the
 * context's event hub around each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards
{
    /// <summary>
    /// This class controls the state of the Add/Edit Animated Constraint 
    /// Wizard.
    /// </summary>
    internal class AnimatedConstraintWizardController
    {
        #region Public Methods and Constructors 
        /// <summary>
        /// Defines the MVC controller for the Animated Constraint wizard.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="wizard">The wizard form.</param>
        /// <param name="constraint">The constraint to edit. If this parameter is null we are adding a new constraint.</param>
        public AnimatedConstraintWizardController(IKnowledgeObjectContext context, AnimatedConstraintWizard wizard, IAnimatedConstraint constraint)
        {
            // context and wizard must be non-null; constraint may be null, and null selects add
            // mode instead of edit mode.
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(wizard, "wizard");

            m_Context = context;
            m_Wizard = wizard;
            // These handlers are removed again in OnWizardFormClosing, and the page and back
            // handlers also in FinishWizard. Removing through a new delegate works because
            // delegate equality compares the target and the method.
            m_Wizard.PageFinished += new EventHandler(OnWizardPageFinished);
            m_Wizard.BackRequested += new EventHandler(OnWizardBackRequested);
            m_Wizard.HideOtherPartsCheckedChanged += new EventHandler<EventArgs<bool>>(OnHideOtherPartsCheckedChanged);
            m_Wizard.FormClosing += new FormClosingEventHandler(OnWizardFormClosing);

            m_Constraint = constraint;
            // m_IsEditing drives most branches below: the page defaults, the name and duplicate
            // checks, and whether ShowWizard edits or creates.
            m_IsEditing = (m_Constraint != null);

            // The file finder is rooted at the knowledge object's file path and is reused for
            // every configuration and animation lookup in this controller.
            m_FileFinder = new FileFinder(m_Context.KnowledgeObject.KnowledgeObjectFilePath, string.Empty, false);

            // Both pages are filled before the dialog is shown. The name page is filled later, on
            // first entry, because its default name depends on the chosen animation.
            PopulateAnimationPage();
            PopulateBoundaryPage();
        }

        /// <summary>
        /// Returns false on Cancel without touching the constraint manager. Otherwise it applies
        /// the wizard's values and returns true.
        /// </summary>
        public bool ShowWizard()
        {
            if (m_Wizard.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }

            if (m_IsEditing)
            {
                EditConstraint();
            }
            else
            {
                CreateConstraint();
            }
            return true;
        }

        #endregion

        #region Private Methods

        private void OnWizardPageFinished(object sender, EventArgs unused)
        {
            // Leaving the animation page always advances to the name page. Leaving the name page
            // advances only if the name is valid, because TransitionIntoBoundaryPage sets the
            // state itself. Finishing the boundary page completes the wizard.
            switch (m_State)
            {
            case WizardPageState.AnimatedParts:
                m_State = WizardPageState.Name;
                TransitionIntoNamePage();
                break;
            case WizardPageState.Name:
                TransitionIntoBoundaryPage();
                break;
            case WizardPageState.KeyFrameBoundary:
                FinishWizard();
                break;
            }
        }

        /// <summary>
        /// Workaround. cleanup wizard data. Currently the wizard is shared across dialogs
        /// and holds onto state, so we clear it.
        /// </summary>
        private void FinishWizard()
        {
            // Resetting to the first page and detaching the navigation handlers means that if the
            // same form is shown again, it starts from the animation page and its navigation
            // events no longer reach this controller.
            m_State = WizardPageState.AnimatedParts;
            m_Wizard.PageFinished -= new EventHandler(OnWizardPageFinished);
            m_Wizard.BackRequested -= new EventHandler(OnWizardBackRequested);

            m_Wizard.CompleteWizard();
        }

        private void TransitionIntoBoundaryPage()
        {
            // On either failure m_State stays at Name, so the user remains on the name page after
            // the message box closes.
            if (string.IsNullOrEmpty(m_Wizard.NamePage.ConstraintName))
            {
                DisplayError(ConstraintsStrings.ErrorNameCannotBeEmpty);
                return;
            }

            else if (CheckIfNameAlreadyUsed())
            {
                DisplayError(ConstraintsStrings.ErrorNameAlreadyExist);
                return;
            }

            m_State = WizardPageState.KeyFrameBoundary;
            m_Wizard.ShowBoundaryPage();
        }

        private void TransitionIntoNamePage()
        {
            // PopulateNamePage keeps a name that is already filled in, so going back and forward
            // does not overwrite a name the user typed.
            PopulateNamePage();

            // This runs when the checkbox has not been toggled since the last entry into this
            // page. The relevant parts are made visible and the currently hidden parts are
            // recorded, so that later toggles leave those parts hidden. The checkbox is then
            // restored to its remembered value, which starts as true.
            if (!m_HasModifiedHidePartsCheckedState)
            {
                ShowRelevantParts();
                // The snapshot must be taken before the checkbox is assigned, because
                // SetNonMovingPartsVisibility requires m_AlreadyHiddenParts to be non-null.
                CollectAlreadyHiddenParts();        
                m_Wizard.HideOtherPartsChecked = m_WasHidePartsChecked;
                // Clears the flag in case assigning the checkbox above raised
                // HideOtherPartsCheckedChanged, whose handler sets it to true.
                m_HasModifiedHidePartsCheckedState = false;
            }

            // The checkbox is shown only from the name page onward; going back to the animation
            // page hides and unchecks it.
            m_Wizard.SetHideOtherPartsVisible(true);
            m_Wizard.ShowNamePage();
        }

        private void OnWizardBackRequested(object sender, EventArgs unused)
        {
            switch (m_State)
            {
                case WizardPageState.AnimatedParts:
                    // The animation page is the first page, so a back request in this state breaks
                    // the page-state invariant.
                    Invariant.Check(false, "Back button should be disabled on Animated Parts page.");
                    break;

                case WizardPageState.Name:
                    // The checkbox value is remembered before it is cleared, so a later return to
                    // the name page can restore it.
                    m_WasHidePartsChecked = m_Wizard.HideOtherPartsChecked;
                    m_State = WizardPageState.AnimatedParts;
                    m_Wizard.SetHideOtherPartsVisible(false);
                    m_Wizard.HideOtherPartsChecked = false;
                    m_Wizard.ShowAnimationPage();
                    // Clearing the flag makes the next forward transition re-run ShowRelevantParts
                    // and CollectAlreadyHiddenParts for what may now be a different animation.
                    m_HasModifiedHidePartsCheckedState = false;
                    break;

                case WizardPageState.KeyFrameBoundary:
                    m_State = WizardPageState.Name;
                    m_Wizard.ShowNamePage();
                    break;
            }
        }

        private void CreateConstraint()
        {
            // The new constraint gets a key frame dictionary loaded from the page's current
            // selection, and a fresh GUID string is passed as the first constructor argument.
            var animation = LoadAnimationKeyFrames(m_Wizard.AnimationPage.SelectedConfigurationId, m_Wizard.AnimationPage.SelectedAnimationId);
            var constraint = new Framework.ObjectManagement.ConstraintManagement.AnimatedConstraint(
                Guid.NewGuid().ToString(),
                m_Wizard.NamePage.ConstraintName,
                m_Wizard.AnimationPage.SelectedConfigurationId,
                animation,
                MapBoundaryBehavior(m_Wizard.BoundaryPage.FirstBoundaryFixed),
                MapBoundaryBehavior(m_Wizard.BoundaryPage.LastBoundaryFixed));

            // In add mode no removal runs, so the new constraint is only added to the associated
            // constraints of each of its own parts.
            UpdateConstraintAssociatedParts(null, constraint);

            m_Context.ConstraintManager.AddConstraint(constraint);
            constraint.Enabled = true;
        }

        /// <summary>
        /// Both ids must be non-null and non-empty. For the active configuration, the in-memory
        /// dictionary is cloned; other configurations are loaded through
        /// IndependentAnimationLoader. Either way, the result is switched to lazy loading before it
        /// is returned.
        /// </summary>
        private IKeyFrameDictionary LoadAnimationKeyFrames(string configurationId, string animationId)
        {
            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");
            Precondition.ArgumentNotNull(animationId, "animationId");
            Precondition.ArgumentNotEmpty(animationId, "animationId");

            IKeyFrameDictionary animation;

            if (m_Context.ActiveConfiguration.ID == configurationId)
            {
                // From the currently loaded configuration.
                animation = (IKeyFrameDictionary)m_Context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries[animationId].Clone();

                // A clean, empty clone is treated as not yet loaded. For example, an animation
                // with 5 key frames that was never opened clones with Count 0 and IsDirty false,
                // so its frames are read from the configuration's file into the clone. An
                // animation that really has no frames takes this path too.
                if (animation.IsDirty == false && animation.Count == 0)
                {
                    // Animation might still be lazily loaded, so let's load it from disk
                    // so that we have correct key frames to copy.

                    // Note: This is the same problem as in AnimationDataLoader (second chunk of code where 
                    // HierarchyDataManager.SetPartsVisibility returns false).
                    var properties = ConfigurationsListDataLoader.GetConfigurationProperties(m_FileFinder, configurationId);
                    var loader = new AnimationDataLoader(m_Context.EventHubKey, m_Context);
                    loader.LoadKeyFramesFromConfiguration(m_Context, properties, m_FileFinder, animation as Framework.ObjectManagement.AnimationManagement.Engine.KeyFrameDictionary);
                }
            }
            else
            {
                // For a configuration other than the active one, the animation comes straight from
                // that configuration, and it must not be null.
                animation = Framework.ObjectManagement.AnimationManagement.DataTransport.IndependentAnimationLoader.LoadAnimationFromConfiguration(m_Context, 
                    configurationId, animationId, false);
                
                Invariant.ObjectNotNull(animation, "animationToUse");
            }

            animation.LoadingPreference = AnimationLoadingOption.Lazy;

            return animation;
        }

        /// <summary>
        /// In edit mode, the constraint is first removed from the associated constraints of every
        /// available part, not only its own parts. newConstraint is then added to each part in
        /// newConstraint.Parts. In add mode the first argument is not read.
        /// </summary>
        private void UpdateConstraintAssociatedParts(IAnimatedConstraint constraint, IAnimatedConstraint newConstraint)
        {
            Precondition.ArgumentNotNull(newConstraint, "newConstraint");

            var availableParts = m_Context.KnowledgeObject.AvailableParts;

            if (m_IsEditing)
            {
                foreach (IHierarchyPartNode node in availableParts.Values)
                {
                    node.Part.AssociatedConstraints.Remove(constraint);
                }
            }

            foreach (IHierarchyPartNode node in newConstraint.Parts.Values)
            {
                // Just calling the Add method to invoke additional useful logic in related to 
                // associated constraints (such as adding dependencies to DOF constraints)
                node.Part.AssociatedConstraints.Add(newConstraint);
            }
        }

        private void EditConstraint()
        {
            // Save state
            bool isActive = m_Constraint.Active;

            // Create duplicate 'edited' constraint
            var editedConstraint = (IAnimatedConstraint)m_Constraint.Clone();
            // The configuration id is taken from the page, so an edited constraint can move to
            // another configuration together with its newly loaded animation.
            editedConstraint.ConfigurationId = m_Wizard.AnimationPage.SelectedConfigurationId;
            editedConstraint.Animation = LoadAnimationKeyFrames(m_Wizard.AnimationPage.SelectedConfigurationId, m_Wizard.AnimationPage.SelectedAnimationId);
            // Active is reassigned from the value captured before the clone was made.
            editedConstraint.Active = isActive;
            editedConstraint.Name = m_Wizard.NamePage.ConstraintName;
            editedConstraint.StartBehavior = MapBoundaryBehavior(m_Wizard.BoundaryPage.FirstBoundaryFixed);
            editedConstraint.EndBehavior = MapBoundaryBehavior(m_Wizard.BoundaryPage.LastBoundaryFixed);
            
            // Update real constraint with edited (ie. duplicate constraint)
            m_Context.ConstraintManager.EditConstraint(m_Constraint, editedConstraint);

            UpdateConstraintAssociatedParts(editedConstraint, m_Constraint);

            // Deselect constraints in selection controller
            m_Context.SelectionController.DeselectAll();
        }

        /// <summary>
        /// true maps to Fixed and false to Free, for both the start and end boundaries.
        /// </summary>
        private static ConstraintPointBehavior MapBoundaryBehavior(bool isFixed)
        {
            return isFixed ? ConstraintPointBehavior.Fixed : ConstraintPointBehavior.Free;
        }

        /// <summary>
        /// In edit mode, the constraint's configuration, animation and part names are preselected.
        /// In add mode, the active configuration is selected with no animation and an empty parts
        /// list. The selection handlers are attached only after this, so any events raised while
        /// the initial values are set are not handled here.
        /// </summary>
        private void PopulateAnimationPage()
        {
            string activeConfigurationId = m_Context.ActiveConfiguration.ID;
            string selectedConfigurationId = m_IsEditing ? m_Constraint.ConfigurationId : activeConfigurationId;

            m_Wizard.AnimationPage.SetConfigurations(GetConfigurations(), selectedConfigurationId, m_IsEditing);

            string selectedAnimationId = m_IsEditing ? m_Constraint.Animation.ID : string.Empty;
            m_Wizard.AnimationPage.SetAnimations(GetAnimations(selectedConfigurationId), selectedAnimationId, m_IsEditing);

            // In add mode m_SelectedAnimation stays null until OnAnimationChosen loads one.
            m_SelectedAnimation = m_IsEditing ? m_Constraint.Animation : null;
            var animatedMovingParts = new List<string>();
            if (m_IsEditing)
            {
                foreach (IHierarchyPartNode node in m_Constraint.Parts.Values)
                {
                    animatedMovingParts.Add(node.Name);
                }
            }
            m_Wizard.AnimationPage.SetAnimatedMovingParts(animatedMovingParts);
            m_Wizard.AnimationPage.SetNextButtonState(true, m_IsEditing, false);

            m_Wizard.AnimationPage.ConfigurationChosen += OnConfigurationChosen;
            m_Wizard.AnimationPage.AnimationChosen += OnAnimationChosen;
        }

        private void PopulateNamePage()
        {
            // A name already on the page is kept. Otherwise edit mode uses the constraint's
            // current name, and add mode uses the generated one.
            if (!string.IsNullOrEmpty(m_Wizard.NamePage.ConstraintName))
            {
                return;
            }

            string generatedNamed = GenerateConstraintName();
            string constraintName = m_IsEditing ? m_Constraint.Name : generatedNamed;
            
            m_Wizard.NamePage.ConstraintName = constraintName;
        }

        /// <summary>
        /// The default name is the animation's display name. For the active configuration it is
        /// read from m_SelectedAnimation. Otherwise it is looked up in the cache by configuration
        /// id and then animation id; that entry was stored by GetAnimations when the
        /// configuration's animations were listed.
        /// </summary>
        private string GenerateConstraintName()
        {
            string configurationId = m_Wizard.AnimationPage.SelectedConfigurationId;

            if (m_Context.ActiveConfiguration.ID == configurationId)
            {
                // Avoid disk load. This is by far the typical case.
                return m_SelectedAnimation.Name;
            }

            string animationId = m_Wizard.AnimationPage.SelectedAnimationId;
            return m_ConfigurationsToAnimationsMap[configurationId][animationId];
        }

        /// <summary>
        /// New constraints default to a fixed start and a free end; edits mirror the constraint's
        /// current behaviors.
        /// </summary>
        private void PopulateBoundaryPage()
        {
            if (!m_IsEditing)
            {
                m_Wizard.BoundaryPage.FirstBoundaryFixed = true;
                m_Wizard.BoundaryPage.LastBoundaryFixed = false;
            }
            else
            {
                m_Wizard.BoundaryPage.FirstBoundaryFixed = m_Constraint.StartBehavior == ConstraintPointBehavior.Fixed;
                m_Wizard.BoundaryPage.LastBoundaryFixed = m_Constraint.EndBehavior == ConstraintPointBehavior.Fixed;
            }
        }

        /// <summary>
        /// Maps each configuration id string to its display name. Dictionary.Add throws if two
        /// configurations share an id.
        /// </summary>
        private IDictionary<string, string> GetConfigurations()
        {
            var configurations = new Dictionary<string, string>();

            foreach (ConfigurationProperties properties in ConfigurationsListDataLoader.GetConfigurationsProperties(m_FileFinder).Values)
            {
                configurations.Add(properties.ID.ToString(), properties.Name);
            }

            return configurations;
        }

        private IDictionary<string, string> GetAnimations(string configurationId)
        {
            Precondition.ArgumentNotNull(configurationId, "configuarationId");
            Precondition.ArgumentNotEmpty(configurationId, "configuarationId");

            // Each configuration's animation list is fetched once and then served from
            // m_ConfigurationsToAnimationsMap for the rest of this controller's life.
            if (m_ConfigurationsToAnimationsMap.ContainsKey(configurationId))
            {
                return m_ConfigurationsToAnimationsMap[configurationId];
            }

            IDictionary<string, string> animations =
                ConstraintUtility.GetAnimations(m_Context, m_FileFinder, configurationId);

            m_ConfigurationsToAnimationsMap.Add(configurationId, animations);
            return animations;
        }

        private void OnConfigurationChosen(object sender, EventArgs<string> newConfiguration)
        {
            // Switching configuration clears the animation selection and the moving parts list.
            // The animations for the new configuration come from the cache if they were fetched
            // before.
            m_Wizard.AnimationPage.SetAnimations(GetAnimations(newConfiguration.Value), string.Empty, m_IsEditing);
            m_Wizard.AnimationPage.SetAnimatedMovingParts(new List<string>());
            m_Wizard.AnimationPage.SetNextButtonState(true, false, false);
        }

        private void OnAnimationChosen(object sender, EventArgs<string> newAnimation)
        {
            AnimatedPartsPage animationPage = m_Wizard.AnimationPage; 

            // The check reads the page's SelectedAnimationId rather than newAnimation.Value, so it
            // depends on the page updating its selection before raising this event.
            if (CheckIfAnimationIsUsed())
            {
                DisplayError(ConstraintsStrings.ErrorCannotUseDuplicateAnimation);
                animationPage.ResetSelectedAnimation();
                // After the reset, the second argument reflects whether any animation is still
                // selected.
                animationPage.SetNextButtonState(true, !string.IsNullOrEmpty(animationPage.SelectedAnimationId), false);
                return;
            }

            m_SelectedAnimation = LoadAnimationKeyFrames(animationPage.SelectedConfigurationId, newAnimation.Value);

            // This check shows its own error dialog, listing the offending key frames, so no
            // DisplayError is needed here.
            if (CheckIfAnimationHasEnabledAnimatedConstraints())
            {
                animationPage.ResetSelectedAnimation();
                animationPage.SetNextButtonState(true, !string.IsNullOrEmpty(animationPage.SelectedAnimationId), false);
                return;
            }

            var parts = new List<string>();
            // On success, the page lists the names of the moving and constrained parts, and Next
            // is enabled.
            foreach (IHierarchyPartNode part in m_SelectedAnimation.GetMovingAndConstrainedParts())
            {
                parts.Add(part.Name);
            }

            m_Wizard.AnimationPage.SetAnimatedMovingParts(parts);
            m_Wizard.AnimationPage.SetNextButtonState(true, true, false);
        }

        /// <summary>
        /// Checked hides the other parts and unchecked shows them. The flag stops the next entry
        /// into the name page from resetting visibility and the checkbox.
        /// </summary>
        private void OnHideOtherPartsCheckedChanged(object sender, EventArgs<bool> newCheckedState)
        {
            SetNonMovingPartsVisibility(!newCheckedState.Value);
            m_HasModifiedHidePartsCheckedState = true;
        }

        /// <summary>
        /// Only the remainder is changed: all available parts, minus those hidden before the name
        /// page was entered, minus the moving and constrained parts. For example, with 10 available
        /// parts, 2 already hidden and 3 moving, 5 parts are toggled, and the 2 hidden parts never
        /// become visible through this path.
        /// </summary>
        private void SetNonMovingPartsVisibility(bool visible)
        {
            Invariant.ObjectNotNull(m_SelectedAnimation, "m_SelectedAnimation");
            Invariant.ObjectNotNull(m_AlreadyHiddenParts, "m_AlreadyHiddenParts");

            // Not-moving parts is a subsumed set of all bodies or subunits parts.
            var subsumer = new HierarchyNodeCollection { m_Context.KnowledgeObject.AvailableParts.Values };
            subsumer.Remove(m_AlreadyHiddenParts);
            foreach (IHierarchyPartNode part in m_SelectedAnimation.GetMovingAndConstrainedParts())
            {
                subsumer.Remove(part);
            }

            // Set visibility of the parts that were not already hidden, as dicated by caller. 
            SetPartsVisibility(subsumer.Values, visible); 
        }

        /// <summary>
        /// Makes the moving and constrained parts visible even if they were hidden before the
        /// wizard reached the name page.
        /// </summary>
        private void ShowRelevantParts()
        {
            Invariant.ObjectNotNull(m_SelectedAnimation, "m_SelectedAnimation");
            var parts = new HierarchyNodeCollection();

            foreach (IHierarchyPartNode part in m_SelectedAnimation.GetMovingAndConstrainedParts())
            {
                parts.Add(part);
            }

            SetPartsVisibility(parts.Values, true);
        }

        /// <summary>
        /// The display is locked around the visibility change. The finally block updates the icons
        /// and unlocks the display even if SetNodesVisibility throws.
        /// </summary>
        private void SetPartsVisibility(ICollection parts, bool visible)
        {
            Precondition.ArgumentNotNull(parts, "parts");

            try
            {
                LockDisplay();
                m_Context.ActiveConfiguration.HierarchyDataManager.SetNodesVisibility(parts, visible, true);
            }
            finally
            {
                UpdateLeftIcons();
                UnlockDisplay();
            }
        }

        /// <summary>
        /// Takes a snapshot of the part nodes that are not visible at this moment: part nodes AND
        /// NOT visible nodes, collected from the hierarchy root.
        /// </summary>
        private void CollectAlreadyHiddenParts()
        {
            m_AlreadyHiddenParts = m_Context.HierarchyRoot.Collect(
                NodeCollector.Selector.PartNodes & !NodeCollector.Selector.VisibleNodes);
        }

        private void DisplayError(string message)
        {
            // The application's product name is used as the caption.
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private bool CheckIfNameAlreadyUsed()
        {
            // In edit mode, keeping the constraint's own name is not a conflict; any other name
            // already known to the manager is rejected. The == comparison is ordinal and
            // case-sensitive.
            if (m_IsEditing && m_Constraint.Name == m_Wizard.NamePage.ConstraintName)
            {
                return false;
            }

            return m_Context.ConstraintManager.ConstraintNameExists(m_Wizard.NamePage.ConstraintName);
        }

        private bool CheckIfAnimationIsUsed()
        {
            string selectedAnimation = m_Wizard.AnimationPage.SelectedAnimationId;
            string configurationId = m_Wizard.AnimationPage.SelectedConfigurationId;

            // A match is any other animated constraint with the same animation id and
            // configuration id. In add mode m_Constraint is null, so every constraint is compared.
            foreach (IConstraint constraint in m_Context.ConstraintManager.AvailableConstraints)
            {
                if ((constraint is IAnimatedConstraint) && (constraint != m_Constraint) &&
                    ((IAnimatedConstraint)constraint).Animation.ID.Equals(selectedAnimation) &&
                    ((IAnimatedConstraint)constraint).ConfigurationId.Equals(configurationId))
                {
                     return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A key frame counts once it references at least one constraint id the manager still
        /// resolves; the inner break adds each frame only once.
        /// </summary>
        private bool CheckIfAnimationHasEnabledAnimatedConstraints()
        {
            Precondition.ObjectNotNull(m_SelectedAnimation, "m_SelectedAnimation");

            var framesUsingConstraints = new List<IKeyFrame>();
            foreach (IKeyFrame keyFrame in m_SelectedAnimation.Values)
            {
                if (keyFrame.AnimatedConstraints.Count > 0)
                {
                    foreach (string id in keyFrame.AnimatedConstraints.Keys)
                    {
                        if (m_Context.ConstraintManager.GetConstraintByID(id) != null)
                        {
                            framesUsingConstraints.Add(keyFrame);
                            break;
                        }
                    }
                }
            }

            // With 14 such frames, the message receives 10 (the capped count), 14 and a list of
            // the first 10 frames followed by the ending marker.
            if (framesUsingConstraints.Count > 0)
            {
                string message = string.Format(ConstraintsStrings.WizardNestedAnimatedConstraintsErrorMessage,
                    Math.Min(framesUsingConstraints.Count, WizardNestedAnimatedConstraintsMaxFramesToShow),
                    framesUsingConstraints.Count, BuildKeyFrameTimeString(framesUsingConstraints,
                        WizardNestedAnimatedConstraintsMaxFramesToShow));

                MessageBox.Show(message, ConstraintsStrings.WizardNestedAnimatedConstraintsErrorMessageTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Appends the time and name of each frame. After the maxNumberToShow-th frame it appends
        /// the ending marker, using the same format, and stops. With 3 frames and a maximum of 10
        /// there is no ending; with exactly 10 frames the ending is appended as well.
        /// </summary>
        private static string BuildKeyFrameTimeString(IEnumerable<IKeyFrame> frames, int maxNumberToShow)
        {
            var time = new System.Text.StringBuilder();

            int number = 0;
            foreach (IKeyFrame frame in frames)
            {
                time.AppendFormat(ConstraintsStrings.WizardNestedAnimatedConstraintsKeyFrameListFormat,
                                  frame.FormattedTime, frame.Name);

                if (++number < maxNumberToShow)
                {
                    continue;
                }

                time.AppendFormat(ConstraintsStrings.WizardNestedAnimatedConstraintsKeyFrameListFormat,
                                  ConstraintsStrings.WizardNestedAnimatedConstraintsKeyFrameListEnding,
                                  string.Empty);
                break;
            }

            return time.ToString();
        }

        private void LockDisplay()
        {
            // The event hub is looked up by the context's key and must exist; raising its
            // LockDisplay event has no sender-specific arguments.
            EventHub hub = EventHubController.Instance[m_Context.EventHubKey]; 
            Invariant.ObjectNotNull(hub, "hub");
            hub.Events[typeof(LockDisplay)].Invoke(this, null);
        }

        private void UnlockDisplay()
        {
            // Paired with LockDisplay through SetPartsVisibility's finally block, so every lock is
            // followed by an unlock.
            EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
            Invariant.ObjectNotNull(hub, "hub");
            hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
        }

        private void UpdateLeftIcons()
        {
           // Raised after every visibility change so the icons reflect the new part visibility.
           EventHub hub = RallaLia.PKM.Events.EventHubController.Instance[m_Context.EventHubKey];
           Invariant.ObjectNotNull(hub, "hub");
           hub.Events[typeof (UpdateLeftIcons)].Invoke(this, null);
        }

        void OnWizardFormClosing(object sender, FormClosingEventArgs e)
        {
            // Need to handle this eventhandler here (instead of in the
            // EditBehaviorModeTaskController) because this is where the Cancel button event is handled
            // - that is where the wizard is cancelled and events are removed. 
            m_Wizard.HideOtherPartsChecked = false;
            m_Wizard.HideOtherPartsCheckedChanged -= OnHideOtherPartsCheckedChanged;
            m_Wizard.PageFinished -= new EventHandler(OnWizardPageFinished);
            m_Wizard.BackRequested -= new EventHandler(OnWizardBackRequested);
            m_Wizard.AnimationPage.ConfigurationChosen -= OnConfigurationChosen;
            m_Wizard.AnimationPage.AnimationChosen -= OnAnimationChosen;
        }

        #endregion

        #region Private Types

        /// <summary>
        /// The members are declared in page order. The default value, AnimatedParts, is the first
        /// page.
        /// </summary>
        private enum WizardPageState
        {
            AnimatedParts,
            Name,
            KeyFrameBoundary,
        }

        #endregion
 
        #region Constants

        // From what we've seen, this value would cover 99% of nested constraints cases,
        // excpect for crazy but totally valid cases, like if a part is defined to move
        // in a coherent way with all parts in a subunit.
        private const int WizardNestedAnimatedConstraintsMaxFramesToShow = 10;

        #endregion

        #region Non-Public Data

        private readonly bool m_IsEditing;

        private readonly IKnowledgeObjectContext m_Context;
        private readonly FileFinder m_FileFinder;
        private readonly IAnimatedConstraint m_Constraint;

        /// <summary>
        /// Cache from configuration id to its map of animation id to display name, filled by
        /// GetAnimations.
        /// </summary>
        private readonly Dictionary<string, IDictionary<string, string>> m_ConfigurationsToAnimationsMap =
            new Dictionary<string, IDictionary<string, string>>();

        private WizardPageState m_State;
        private readonly AnimatedConstraintWizard m_Wizard;
        /// <summary>
        /// The animation whose parts drive visibility and the default name; it is replaced each
        /// time an animation is chosen.
        /// </summary>
        private IKeyFrameDictionary m_SelectedAnimation;
        /// <summary>
        /// Parts already hidden on entry to the name page, which the checkbox never reveals.
        /// </summary>
        private IHierarchyNodeCollection m_AlreadyHiddenParts;

        /// <summary>
        /// Starts as true, so the first entry into the name page checks hide-other-parts.
        /// </summary>
        private bool m_WasHidePartsChecked = true;
        /// <summary>
        /// Set by a checkbox toggle and cleared when going back, so ShowRelevantParts and the
        /// snapshot run only while it is false.
        /// </summary>
        private bool m_HasModifiedHidePartsCheckedState;

        #endregion
    }
}
