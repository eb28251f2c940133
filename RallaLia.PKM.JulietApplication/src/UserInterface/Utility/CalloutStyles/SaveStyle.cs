/*
 * Builds a modal dialog in code; the caller reads CalloutStyle and UseDefaultText after ShowDialog
 * returns OK. The name box offers the names of the user's own styles and also accepts free text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles
{
    /// <summary>
    /// Asks for the name to save a callout's format under (an existing style's name to replace
    /// it) and whether the callout's text becomes the style's default text.
    /// </summary>
    internal class SaveStyle : Form
    {
        private readonly ComboBox m_NameBox = new ComboBox();
        private readonly CheckBox m_UseTextBox = new CheckBox();
        private readonly Button m_OkButton = new Button();

        public SaveStyle(CalloutStyleManager styleManager)
        {
            Precondition.ArgumentNotNull(styleManager, "styleManager");

            Text = "Save Callout Style";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 120);

            Label nameLabel = new Label { Text = "Style name:", Location = new Point(12, 15), AutoSize = true };
            m_NameBox.SetBounds(100, 12, 208, 21);
            // The built-in style is not offered, so its name cannot be picked from the list.
            foreach (CalloutStyle style in styleManager.AvailableStyles.Values)
            {
                // Inside this class, the string property CalloutStyle hides the type of the same
                // name in expressions, so the type's constant is reached through its namespace.
                if (style.ID != CalloutStyles.CalloutStyle.FactorySettingID)
                {
                    m_NameBox.Items.Add(style.Name);
                }
            }
            // OK is enabled only while the entered name contains something other than whitespace,
            // read through the CalloutStyle property.
            m_NameBox.TextChanged += (s, e) => m_OkButton.Enabled = CalloutStyle.Trim().Length > 0;

            m_UseTextBox.Text = "Use the callout's text as the default text";
            m_UseTextBox.SetBounds(12, 45, 296, 21);

            m_OkButton.Text = "OK";
            // Clicking OK closes the dialog with DialogResult.OK without any handler.
            m_OkButton.DialogResult = DialogResult.OK;
            // Starts disabled because the name box is empty when the dialog opens.
            m_OkButton.Enabled = false;
            m_OkButton.SetBounds(152, 82, 75, 25);
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancelButton.SetBounds(233, 82, 75, 25);

            Controls.AddRange(new Control[] { nameLabel, m_NameBox, m_UseTextBox, m_OkButton, cancelButton });
            AcceptButton = m_OkButton;
            CancelButton = cancelButton;
        }

        /// <summary>The style name entered.</summary>
        public string CalloutStyle
        {
            // The raw text, not trimmed, so callers receive any leading or trailing spaces as
            // typed.
            get { return m_NameBox.Text; }
        }

        public bool UseDefaultText
        {
            get { return m_UseTextBox.Checked; }
        }
    }
}
