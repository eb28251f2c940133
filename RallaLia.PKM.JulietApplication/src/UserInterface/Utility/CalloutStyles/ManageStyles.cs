/*
 * Builds a style list and four buttons in code, and each button acts on the selected style through
 * CalloutStyleManager. GetInstance keeps one window per style manager. After each action, FillList
 * reloads the list from AvailableStyles and UpdateButtons resets the buttons. A button is enabled
 * only for a selection its action allows, which keeps the click handlers from reaching a null
 * Selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles
{
    /// <summary>
    /// The one modeless window that lists the callout styles and renames, copies, deletes them
    /// or makes one the default. The built-in style can only be copied or made the default.
    /// </summary>
    internal class ManageStyles : Form
    {
        /// <summary>
        /// Shared by all callers; GetInstance replaces it when it has been disposed or belongs to
        /// another manager.
        /// </summary>
        private static ManageStyles s_Instance;

        private readonly CalloutStyleManager m_StyleManager;
        private readonly ListBox m_StyleList = new ListBox();
        private readonly Button m_RenameButton = new Button();
        private readonly Button m_CopyButton = new Button();
        private readonly Button m_DeleteButton = new Button();
        private readonly Button m_DefaultButton = new Button();

        /// <summary>The shared window for the style manager; a new one after the last closed.</summary>
        public static ManageStyles GetInstance(CalloutStyleManager styleManager)
        {
            // A closed modeless form is disposed, so the next call after the user closes the
            // window creates a fresh one. A call with a different manager closes the open window
            // first.
            if (s_Instance == null || s_Instance.IsDisposed || s_Instance.m_StyleManager != styleManager)
            {
                if (s_Instance != null && !s_Instance.IsDisposed)
                {
                    s_Instance.Close();
                }
                s_Instance = new ManageStyles(styleManager);
            }
            return s_Instance;
        }

        private ManageStyles(CalloutStyleManager styleManager)
        {
            Precondition.ArgumentNotNull(styleManager, "styleManager");
            m_StyleManager = styleManager;

            Text = "Manage Callout Styles";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 240);

            m_StyleList.SetBounds(12, 12, 240, 216);
            // The list holds CalloutStyle objects and displays their Name property.
            m_StyleList.DisplayMember = "Name";
            m_StyleList.SelectedIndexChanged += (s, e) => UpdateButtons();

            int top = 12;
            // The buttons stack in a column 31 pixels apart, with tops at 12, 43, 74 and 105.
            foreach (Button button in new[] { m_RenameButton, m_CopyButton, m_DeleteButton, m_DefaultButton })
            {
                button.SetBounds(262, top, 86, 25);
                top += 31;
            }
            m_RenameButton.Text = "Rename...";
            m_CopyButton.Text = "Copy";
            m_DeleteButton.Text = "Delete";
            m_DefaultButton.Text = "Set Default";
            m_RenameButton.Click += OnRenameClick;
            // These handlers read Selected.ID directly; they can run only while a style is
            // selected, because UpdateButtons disables them otherwise.
            m_CopyButton.Click += (s, e) => { m_StyleManager.CopyStyle(Selected.ID); FillList(); };
            m_DeleteButton.Click += (s, e) => { m_StyleManager.DeleteStyle(Selected.ID); FillList(); };
            m_DefaultButton.Click += (s, e) => { m_StyleManager.DefaultStyleID = Selected.ID; FillList(); };

            Controls.AddRange(new Control[] { m_StyleList, m_RenameButton, m_CopyButton, m_DeleteButton, m_DefaultButton });
            FillList();
        }

        private CalloutStyle Selected
        {
            get { return m_StyleList.SelectedItem as CalloutStyle; }
        }

        private void FillList()
        {
            // Clearing the items drops the selection, so after any action every button is disabled
            // until the user picks a style again.
            m_StyleList.Items.Clear();
            foreach (CalloutStyle style in m_StyleManager.AvailableStyles.Values)
            {
                m_StyleList.Items.Add(style);
            }
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            CalloutStyle style = Selected;
            // The built-in style, identified by FactorySettingID, can never be renamed or deleted.
            bool editable = style != null && style.ID != CalloutStyle.FactorySettingID;
            m_RenameButton.Enabled = m_DeleteButton.Enabled = editable;
            m_CopyButton.Enabled = style != null;
            // The current default cannot be made the default again.
            m_DefaultButton.Enabled = style != null && style.ID != m_StyleManager.DefaultStyleID;
        }

        private void OnRenameClick(object sender, EventArgs e)
        {
            CalloutStyle style = Selected;
            // A modal prompt owned by this window. The using block disposes it, because a form
            // shown with ShowDialog is not disposed when it closes.
            using (Form prompt = new Form { Text = "Rename Style", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(260, 80), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false })
            {
                TextBox nameBox = new TextBox { Text = style.Name };
                nameBox.SetBounds(12, 12, 236, 21);
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                ok.SetBounds(92, 45, 75, 25);
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                cancel.SetBounds(173, 45, 75, 25);
                prompt.Controls.AddRange(new Control[] { nameBox, ok, cancel });
                prompt.AcceptButton = ok;
                prompt.CancelButton = cancel;
                // Cancel, or a name that is blank after trimming, leaves the style unchanged;
                // otherwise the trimmed name is passed to RenameStyle.
                if (prompt.ShowDialog(this) == DialogResult.OK && nameBox.Text.Trim().Length > 0)
                {
                    m_StyleManager.RenameStyle(style.ID, nameBox.Text.Trim());
                    FillList();
                }
            }
        }
    }
}
