/*
 * A wizard page that lets the user pick a configuration and an animation from two sorted
 * drop-downs, and lists the names of the animated moving parts in a box where nothing can be
 * selected. The owner fills the drop-downs through SetConfigurations and SetAnimations, passing
 * dictionaries from id to display text, and fills the list through SetAnimatedMovingParts. When
 * the user commits a choice, the page raises ConfigurationChosen or AnimationChosen with the
 * chosen id. The last committed animation is remembered, so ResetSelectedAnimation can put it back
 * without raising AnimationChosen again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Help;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
    internal class AnimatedPartsPage : WizardPageBase
    {
        #region Private Members

        /// <summary>
        /// Anchor handed to the help manager when the Learn more link is clicked.
        /// </summary>
        private static readonly string HelpAnchor = "creating-an-animated-constraint";

        /// <summary>
        /// Pairs display text with an id tag. The combo box shows and sorts items by ToString,
        /// which is the text, while the SelectedAnimationId and SelectedConfigurationId properties
        /// read the id back from the tag.
        /// </summary>
        private class DropdownTagItem
        {
            private readonly string m_Text;
            private readonly object m_Tag;

            public object Tag
            {
                get
                {
                    return m_Tag;
                }
            }

            /// <summary>
            /// Text must be non-null and non-empty and tag non-null, so every dictionary value
            /// passed to the Set methods must be a non-empty string.
            /// </summary>
            public DropdownTagItem(string text, object tag)
            {
                Precondition.ArgumentNotNull(text, "text");
                Precondition.ArgumentNotEmpty(text, "text");
                Precondition.ArgumentNotNull(tag, "tag");
                m_Tag = tag;
                m_Text = text;
            }

            public override string ToString()
            {
                return m_Text;
            }
        }

        /// <summary>
        /// The animation item last chosen, either by SetAnimations or by a committed user choice;
        /// null when the selected id matched no key.
        /// </summary>
        private DropdownTagItem m_LastSelectedItem;

        #endregion

        #region Construction and Cleanup

        /// <summary>
        /// Visual designer constructor.
        /// </summary>
        internal AnimatedPartsPage()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds the configuration drop-down from keys (ids) to values (display text). If
        /// several keys match the id ignoring case, the last one wins; if none match, nothing is
        /// selected. While editing, the drop-down is disabled so the configuration stays fixed.
        /// </summary>
        public void SetConfigurations(IDictionary<string, string> configurations, string selectedConfigurationId, bool isEditing)
        {
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(selectedConfigurationId, "selectedConfigurationId");

            m_ConfigurationsDropdown.Items.Clear();

            DropdownTagItem selectedConfigurationItem = null;
            foreach (KeyValuePair<string, string> configuration in configurations)
            {
                var configurationItem = new DropdownTagItem(configuration.Value, configuration.Key);
                m_ConfigurationsDropdown.Items.Add(configurationItem);

                // For example, a key "Cfg1" matches a selected id "cfg1".
                if (configuration.Key.Equals(selectedConfigurationId, StringComparison.OrdinalIgnoreCase))
                {
                    selectedConfigurationItem = configurationItem;
                }
            }

            // Setting SelectedItem from code does not raise SelectionChangeCommitted, so no
            // ConfigurationChosen is fired here.
            m_ConfigurationsDropdown.SelectedItem = selectedConfigurationItem;
            m_ConfigurationsDropdown.Enabled = !isEditing;
        }

        /// <summary>
        /// Works like SetConfigurations for animations, and also records the selection as the one
        /// ResetSelectedAnimation returns to.
        /// </summary>
        public void SetAnimations(IDictionary<string, string> animations, string selectedAnimationId, bool isEditing)
        {
            Precondition.ArgumentNotNull(animations, "animations");
            Precondition.ArgumentNotNull(selectedAnimationId, "selectedAnimationId");

            m_AnimationsDropdown.Items.Clear();

            DropdownTagItem selectedAnimationItem = null;
            foreach (KeyValuePair<string, string> animation in animations)
            {
                var animationItem = new DropdownTagItem(animation.Value, animation.Key);
                m_AnimationsDropdown.Items.Add(animationItem);

                if (animation.Key.Equals(selectedAnimationId, StringComparison.OrdinalIgnoreCase))
                {
                    selectedAnimationItem = animationItem;
                }
            }

            m_AnimationsDropdown.SelectedItem = m_LastSelectedItem = selectedAnimationItem;
            m_AnimationsDropdown.Enabled = !isEditing;
        }

        /// <summary>
        /// The list box is sorted, so the parts appear alphabetically whatever the input order.
        /// </summary>
        public void SetAnimatedMovingParts(IEnumerable<string> partNames)
        {
            Precondition.ArgumentNotNull(partNames, "partNames");

            m_AnimatedPartsListbox.Items.Clear();

            foreach (string partName in partNames)
            {
                m_AnimatedPartsListbox.Items.Add(partName);
            }
        }

        /// <summary>
        /// Restores the last committed animation; the flag makes OnAnimationSelectionCommitted
        /// return at once if it runs during the assignment.
        /// </summary>
        public void ResetSelectedAnimation()
        {
            m_SuspendEvent = true;
            m_AnimationsDropdown.SelectedItem = m_LastSelectedItem;
            m_SuspendEvent = false;
        }

        /// <summary>
        /// Id of the selected animation, or an empty string when nothing is selected.
        /// </summary>
        public string SelectedAnimationId
        {
            get
            {
                return m_AnimationsDropdown.SelectedItem != null ? (m_AnimationsDropdown.SelectedItem as DropdownTagItem).Tag.ToString() : string.Empty;
            }
        }

        public string SelectedConfigurationId
        {
            get
            {
                return m_ConfigurationsDropdown.SelectedItem != null ? (m_ConfigurationsDropdown.SelectedItem as DropdownTagItem).Tag.ToString() : string.Empty;
            }
        }

        #endregion

        #region Events

        public event EventHandler<EventArgs<string>> ConfigurationChosen;
        public event EventHandler<EventArgs<string>> AnimationChosen;

        #endregion

        #region Private Event Wiring

        /// <summary>
        /// Fires only on user commits, not when code sets the selection.
        /// </summary>
        private void OnConfigurationSelectionChangeCommitted(object sender, EventArgs unused)
        {
            if (ConfigurationChosen != null)
                ConfigurationChosen(this, new EventArgs<string>(SelectedConfigurationId));
        }

        /// <summary>
        /// AnimationChosen is raised before m_LastSelectedItem is updated. If a handler rejects the
        /// choice by calling ResetSelectedAnimation, the selection is back to the last item, the
        /// comparison below finds them equal, and the previous choice stays recorded; otherwise the
        /// new item becomes the last selected.
        /// </summary>
        private void OnAnimationSelectionCommitted(object sender, EventArgs unused)
        {
            if(m_SuspendEvent)
                return;
            if (AnimationChosen != null)
                AnimationChosen(this, new EventArgs<string>(SelectedAnimationId));
           if (m_AnimationsDropdown.SelectedItem != m_LastSelectedItem)
           {
               m_LastSelectedItem = (DropdownTagItem) m_AnimationsDropdown.SelectedItem;
           }
        }

        private void OnLearnMoreLinkLabelClicked(object sender, EventArgs e)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Disposes designer components before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose (disposing);
        }

        #endregion

        #region Designer Methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            m_ConfigurationLabel = new Label();
            m_AnimationLabel = new Label();
            m_PartsLabel = new Label();
            m_ConfigurationsDropdown = new ComboBox();
            m_AnimationsDropdown = new ComboBox();
            m_AnimatedPartsListbox = new ListBox();
            m_LearnMoreLinkLabel = new LinkLabel();
            SuspendLayout();
            // 
            // PageDescriptionLabel
            // 
            PageDescriptionLabel.Text = "An animated constraint is defined by the path of the moving parts in a selected animation.";
            PageDescriptionLabel.UseCompatibleTextRendering = true;
            // 
            // PageTitleLabel
            // 
            PageTitleLabel.Text = "Animated Parts";
            // 
            // m_ConfigurationLabel
            // 
            m_ConfigurationLabel.AutoSize = true;
            m_ConfigurationLabel.Location = new System.Drawing.Point(24, 91);
            m_ConfigurationLabel.Name = "m_ConfigurationLabel";
            m_ConfigurationLabel.Size = new System.Drawing.Size(72, 13);
            m_ConfigurationLabel.TabIndex = 5;
            m_ConfigurationLabel.Text = "Configuration:";
            // 
            // m_AnimationLabel
            // 
            m_AnimationLabel.AutoSize = true;
            m_AnimationLabel.Location = new System.Drawing.Point(40, 125);
            m_AnimationLabel.Name = "m_AnimationLabel";
            m_AnimationLabel.Size = new System.Drawing.Size(56, 13);
            m_AnimationLabel.TabIndex = 6;
            m_AnimationLabel.Text = "Animation:";
            // 
            // m_PartsLabel
            // 
            m_PartsLabel.Location = new System.Drawing.Point(27, 154);
            m_PartsLabel.Name = "m_PartsLabel";
            m_PartsLabel.Size = new System.Drawing.Size(69, 48);
            m_PartsLabel.TabIndex = 7;
            m_PartsLabel.Text = "Animated \r\n    moving \r\n         parts:";
            m_PartsLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_ConfigurationsDropdown
            // 
            m_ConfigurationsDropdown.DropDownStyle = ComboBoxStyle.DropDownList;
            m_ConfigurationsDropdown.FormattingEnabled = true;
            m_ConfigurationsDropdown.Location = new System.Drawing.Point(100, 88);
            m_ConfigurationsDropdown.MaxDropDownItems = 100;
            m_ConfigurationsDropdown.Name = "m_ConfigurationsDropdown";
            m_ConfigurationsDropdown.Size = new System.Drawing.Size(281, 21);
            m_ConfigurationsDropdown.Sorted = true;
            m_ConfigurationsDropdown.TabIndex = 8;
            m_ConfigurationsDropdown.SelectionChangeCommitted += OnConfigurationSelectionChangeCommitted;
            // 
            // m_AnimationsDropdown
            // 
            m_AnimationsDropdown.DropDownStyle = ComboBoxStyle.DropDownList;
            m_AnimationsDropdown.FormattingEnabled = true;
            m_AnimationsDropdown.Location = new System.Drawing.Point(100, 122);
            m_AnimationsDropdown.Name = "m_AnimationsDropdown";
            m_AnimationsDropdown.Size = new System.Drawing.Size(281, 21);
            m_AnimationsDropdown.Sorted = true;
            m_AnimationsDropdown.TabIndex = 9;
            m_AnimationsDropdown.SelectionChangeCommitted += OnAnimationSelectionCommitted;
            // 
            // m_AnimatedPartsListbox
            // 
            m_AnimatedPartsListbox.FormattingEnabled = true;
            m_AnimatedPartsListbox.Location = new System.Drawing.Point(100, 154);
            m_AnimatedPartsListbox.Name = "m_AnimatedPartsListbox";
            m_AnimatedPartsListbox.SelectionMode = SelectionMode.None;
            m_AnimatedPartsListbox.Size = new System.Drawing.Size(281, 147);
            m_AnimatedPartsListbox.Sorted = true;
            m_AnimatedPartsListbox.TabIndex = 10;
            // 
            // m_LearnMoreLinkLabel
            // 
            m_LearnMoreLinkLabel.AutoSize = true;
            m_LearnMoreLinkLabel.BackColor = System.Drawing.Color.White;
            m_LearnMoreLinkLabel.Location = new System.Drawing.Point(111, 39);
            m_LearnMoreLinkLabel.Name = "m_LearnMoreLinkLabel";
            m_LearnMoreLinkLabel.Size = new System.Drawing.Size(69, 13);
            m_LearnMoreLinkLabel.TabIndex = 11;
            m_LearnMoreLinkLabel.TabStop = true;
            m_LearnMoreLinkLabel.Text = "Learn more...";
            m_LearnMoreLinkLabel.Click += OnLearnMoreLinkLabelClicked;
            // 
            // AnimatedPartsPage
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_LearnMoreLinkLabel);
            Controls.Add(m_AnimatedPartsListbox);
            Controls.Add(m_AnimationsDropdown);
            Controls.Add(m_ConfigurationLabel);
            Controls.Add(m_PartsLabel);
            Controls.Add(m_ConfigurationsDropdown);
            Controls.Add(m_AnimationLabel);
            Name = "AnimatedPartsPage";
            Controls.SetChildIndex(m_AnimationLabel, 0);
            Controls.SetChildIndex(m_ConfigurationsDropdown, 0);
            Controls.SetChildIndex(m_PartsLabel, 0);
            Controls.SetChildIndex(m_ConfigurationLabel, 0);
            Controls.SetChildIndex(m_AnimationsDropdown, 0);
            Controls.SetChildIndex(m_AnimatedPartsListbox, 0);
            Controls.SetChildIndex(m_LearnMoreLinkLabel, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Component Declarations

        private IContainer components;
        private Label m_ConfigurationLabel;
        private Label m_AnimationLabel;
        private Label m_PartsLabel;
        private ComboBox m_ConfigurationsDropdown;
        private ComboBox m_AnimationsDropdown;
        private ListBox m_AnimatedPartsListbox;
        private LinkLabel m_LearnMoreLinkLabel;
        /// <summary>
        /// True only while ResetSelectedAnimation is setting the animation selection.
        /// </summary>
        private bool m_SuspendEvent;
        #endregion
    }
}
