/*
 * Builds a link dialog in code: a name box, a type combo and two target panels that sit on top of
 * each other, with only one shown for the chosen type. SetUpLink fills the controls from an
 * existing link. OnOk builds a new link of the class that matches the chosen type and reads the
 * target from the panel that applies. The form closes with OK only when that target is not empty.
 * Animations and snapshots are shown by display name but stored by ID, converted through the two
 * dictionaries given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;

namespace RallaLia.PKM.Framework.UserInterface.Links
{
    /// <summary>
    /// Dialog that creates or edits a link: its name, its kind and its target (a file, a web
    /// address, an e-mail address, another knowledge object, one of the document's animations or
    /// snapshots). On OK, CurrentLink holds the new link; on Cancel it stays as it was.
    /// </summary>
    public class LinkEditor : Form
    {
        /// <summary>
        /// Runs parallel to s_TypeNames: combo index i maps to s_Types[i], so both arrays must keep
        /// the same order and length.
        /// </summary>
        private static readonly LinkType[] s_Types =
            { LinkType.Html, LinkType.Email, LinkType.RALLALIA, LinkType.Other, LinkType.Animation, LinkType.Snapshot };
        private static readonly string[] s_TypeNames =
            { "Web page", "E-mail", "Knowledge object", "Other file", "Animation", "Snapshot" };

        private readonly string m_BaseFolder;
        /// <summary>
        /// Maps ID to display name. The combos list the names, and IdOf and NameOf convert in each
        /// direction.
        /// </summary>
        private readonly IDictionary<string, string> m_Animations;
        private readonly IDictionary<string, string> m_Snapshots;
        private readonly TextBox m_NameTextBox = new TextBox();
        private readonly ComboBox m_TypeComboBox = new ComboBox();
        private readonly LinkControl m_LinkControl = new LinkControl();
        private readonly DisplaySnapshotControl m_SnapshotControl = new DisplaySnapshotControl();
        /// <summary>
        /// Null until SetUpLink is called or OK succeeds.
        /// </summary>
        private ILink m_CurrentLink;

        public LinkEditor(string baseFolder, IDictionary<string, string> animationIdsToNames, IDictionary<string, string> snapshotIdsToNames)
        {
            // Null becomes empty, so OnBrowse's Directory.Exists check fails and the file dialog
            // keeps its default folder.
            m_BaseFolder = baseFolder ?? string.Empty;
            // Missing dictionaries become empty ones, so the list filling and lookups below need
            // no null checks.
            m_Animations = animationIdsToNames ?? new Dictionary<string, string>();
            m_Snapshots = snapshotIdsToNames ?? new Dictionary<string, string>();

            Text = "Link";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 260);

            Label nameLabel = new Label { Text = "Name:", Location = new Point(10, 14), AutoSize = true };
            m_NameTextBox.SetBounds(90, 10, 320, 20);
            Label typeLabel = new Label { Text = "Link to:", Location = new Point(10, 44), AutoSize = true };
            m_TypeComboBox.SetBounds(90, 40, 320, 20);
            m_TypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_TypeComboBox.Items.AddRange(s_TypeNames);
            m_TypeComboBox.SelectedIndexChanged += delegate { UpdateTargetControls(); };

            // Both panels share the same bounds; UpdateTargetControls makes only one of them
            // visible.
            m_LinkControl.SetBounds(10, 70, 400, 110);
            m_LinkControl.Browse.Click += OnBrowse;
            m_SnapshotControl.SetBounds(10, 70, 400, 110);
            // The snapshot list is filled once, in dictionary enumeration order. The animation
            // list is refilled on each switch to Animation.
            foreach (KeyValuePair<string, string> snapshot in m_Snapshots)
                m_SnapshotControl.SnapshotComboBox.Items.Add(snapshot.Value);

            Button ok = new Button { Text = "OK" };
            ok.SetBounds(250, 225, 75, 25);
            ok.Click += OnOk;
            // Cancel closes through its DialogResult and leaves m_CurrentLink alone. OK has no
            // DialogResult, so OnOk decides whether the form closes.
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(335, 225, 75, 25);
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.AddRange(new Control[] { nameLabel, m_NameTextBox, typeLabel, m_TypeComboBox, m_LinkControl, m_SnapshotControl, ok, cancel });
            // Set last, once every control exists, so the SelectedIndexChanged handler runs and
            // lays out the Web page panel.
            m_TypeComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// The link made by the last OK, or the link given to SetUpLink.
        /// </summary>
        public ILink CurrentLink
        {
            get { return m_CurrentLink; }
        }

        /// <summary>
        /// Fills the dialog from an existing link.
        /// </summary>
        public void SetUpLink(ILink link)
        {
            Precondition.ArgumentNotNull(link, "link");
            m_CurrentLink = link;
            m_NameTextBox.Text = link.Name;
            // A type not in s_Types gives -1, which is clamped to 0 (Web page). Changing the index
            // re-lays the panels and refills the animation list.
            m_TypeComboBox.SelectedIndex = Math.Max(0, Array.IndexOf(s_Types, link.Type));
            switch (link.Type)
            {
                case LinkType.Animation:
                    // Must come after the index change above, because switching to Animation
                    // clears and refills DetailsComboBox. An ID not in the dictionary gives null.
                    m_LinkControl.DetailsComboBox.SelectedItem = NameOf(m_Animations, link.FileName);
                    break;
                case LinkType.Snapshot:
                    m_SnapshotControl.SnapshotComboBox.SelectedItem = NameOf(m_Snapshots, link.FileName);
                    SnapshotLink snapshotLink = link as SnapshotLink;
                    // Only a positive length turns the transitional animation on. Otherwise the
                    // check box keeps its current state.
                    if (snapshotLink != null && snapshotLink.AnimationLength > 0)
                    {
                        m_SnapshotControl.TransitionalAnimationCheckBox.Checked = true;
                        // The value must lie within the control's Minimum..Maximum, or the setter
                        // throws.
                        m_SnapshotControl.TransitionalAnimationLengthNumbericUpDown.Value = (decimal)snapshotLink.AnimationLength;
                    }
                    break;
                default:
                    // For every other type the target text is the link's FileName itself.
                    m_LinkControl.LinkTarget.Text = link.FileName;
                    break;
            }
        }

        private LinkType SelectedType
        {
            // Maps the combo index to the enum through s_Types; for example, index 4 gives
            // Animation.
            get { return s_Types[m_TypeComboBox.SelectedIndex]; }
        }

        private void UpdateTargetControls()
        {
            bool snapshot = SelectedType == LinkType.Snapshot;
            bool animation = SelectedType == LinkType.Animation;
            m_SnapshotControl.Visible = snapshot;
            m_LinkControl.Visible = !snapshot;
            // Animation targets come from DetailsComboBox, so the text box is disabled. Browsing
            // is enabled only for the file-based types.
            m_LinkControl.LinkTarget.Enabled = !animation;
            m_LinkControl.Browse.Enabled = SelectedType == LinkType.Other || SelectedType == LinkType.RALLALIA;
            m_LinkControl.DetailsComboBox.Visible = m_LinkControl.DetailsLabel.Visible = animation;
            if (animation)
            {
                // Cleared before refilling so repeated switches don't duplicate entries; this also
                // drops any selection.
                m_LinkControl.DetailsComboBox.Items.Clear();
                foreach (KeyValuePair<string, string> entry in m_Animations)
                    m_LinkControl.DetailsComboBox.Items.Add(entry.Value);
            }
        }

        private void OnBrowse(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (Directory.Exists(m_BaseFolder))
                    dialog.InitialDirectory = m_BaseFolder;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    m_LinkControl.LinkTarget.Text = dialog.FileName;
            }
        }

        private void OnOk(object sender, EventArgs e)
        {
            // Each type gets its own Link subclass, and any type not listed becomes OtherLink.
            Link link;
            switch (SelectedType)
            {
                case LinkType.Html: link = new HtmlLink(); break;
                case LinkType.Email: link = new EmailLink(); break;
                case LinkType.RALLALIA: link = new ModelLink(); break;
                case LinkType.Animation: link = new AnimationLink(); break;
                case LinkType.Snapshot:
                    SnapshotLink snapshotLink = new SnapshotLink();
                    // If the box is unchecked, AnimationLength keeps the SnapshotLink default.
                    if (m_SnapshotControl.TransitionalAnimationCheckBox.Checked)
                        snapshotLink.AnimationLength = (double)m_SnapshotControl.TransitionalAnimationLengthNumbericUpDown.Value;
                    link = snapshotLink;
                    break;
                default: link = new OtherLink(); break;
            }

            link.Type = SelectedType;
            link.Name = m_NameTextBox.Text;
            // For animations and snapshots the stored FileName is the ID of the chosen name. For
            // example, choosing "Intro" with entry {"a1","Intro"} stores a1.
            if (SelectedType == LinkType.Animation)
                link.FileName = IdOf(m_Animations, m_LinkControl.DetailsComboBox.SelectedItem as string);
            else if (SelectedType == LinkType.Snapshot)
                link.FileName = IdOf(m_Snapshots, m_SnapshotControl.SnapshotComboBox.SelectedItem as string);
            else
                link.FileName = m_LinkControl.LinkTarget.Text;
            // IdOf returns empty when nothing matches, so an unselected animation or snapshot also
            // stops here. The dialog stays open and the link built so far is dropped.
            if (link.FileName.Length == 0)
            {
                MessageBox.Show(this, "The link needs a target.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // An empty name falls back to the target; for example, a blank name with target
            // notes.txt gives the name notes.txt.
            if (string.IsNullOrEmpty(link.Name))
                link.Name = link.FileName;
            m_CurrentLink = link;
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Linear search by display name. With duplicate names, the first entry in enumeration
        /// order wins.
        /// </summary>
        private static string IdOf(IDictionary<string, string> idsToNames, string name)
        {
            foreach (KeyValuePair<string, string> entry in idsToNames)
            {
                if (entry.Value == name)
                    return entry.Key;
            }
            return string.Empty;
        }

        private static string NameOf(IDictionary<string, string> idsToNames, string id)
        {
            string name;
            // The null check keeps TryGetValue from getting a null key, which a Dictionary would
            // reject with ArgumentNullException.
            return id != null && idsToNames.TryGetValue(id, out name) ? name : null;
        }
    }
}
