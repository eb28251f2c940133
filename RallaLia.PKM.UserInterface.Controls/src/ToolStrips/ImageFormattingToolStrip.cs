/*
 * A toolbar that applies background-image actions to a group of rich-text editors: insert an image
 * from a file, remove it, and set its alignment from a button grid inside a drop-down. The Editors
 * property supplies the target editors. Assigning a non-empty list enables the toolbar and syncs
 * the grid to the editors' common alignment, while null or an empty list disables it. Each click
 * handler applies its change to every editor in the list and then raises EditorPropertyChanged
 * once.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

#endregion

namespace RallaLia.PKM.UserInterface.Controls.ToolStrips
{
    public partial class ImageFormattingToolStrip : ToolStrip
    {
        #region Constructors/Destructors

        public ImageFormattingToolStrip()
        {
            InitializeComponent();

            // The grid and the drop-down button are both created in InitializeComponent, so this
            // attach call must come after it.
            ImageAlignmentButtonGrid.AttachToToolStripDropDownButton(
                ImageAlignmentDropDownButton);
        }

        #endregion

        #region Class Variables

        /// <summary>
        /// A backing delegate behind the custom add/remove accessors, so
        /// FireEditorPropertyChangedEvent can invoke the subscribers directly.
        /// </summary>
        private EventHandler editorPropertyChangedEvent;

        private IList<IRichTextEditor> m_Editors;

        #endregion

        #region Class Properties

        public event EventHandler EditorPropertyChanged
        {
            add { editorPropertyChangedEvent += value; }
            remove { editorPropertyChangedEvent -= value; }
        }

        public IList<IRichTextEditor> Editors
        {
            get { return m_Editors; }
            set
            {
                // Disabling the toolbar on null or empty input keeps the click handlers from
                // running without editors to act on.
                if (value == null || value.Count == 0)
                {
                    Enabled = false;

                    // The toolbar treats the assigned list as its own. Moving to a different list
                    // or to no list empties the previous list object in place.
                    RemoveOldEditors();

                    return;
                }

                // The old list is released before the new one is stored, so m_Editors never holds
                // a stale list. Reassigning the same list keeps it intact.
                if (!ReferenceEquals(value, m_Editors))
                {
                    RemoveOldEditors();
                }

                m_Editors = value;

                Enabled = true;

                UpdateCurrentUIState();
            }
        }

        #endregion

        #region Event Handlers

        private void OnImageAlignmentButtonClicked(object sender,
                                                   ImageAlignmentToolStripButtonGrid.AlignmentEventArgs
                                                       args)
        {
            // Alignment is applied to every editor, so a mixed selection ends up with one shared
            // alignment.
            Precondition.ObjectNotNull(m_Editors, "m_Editor");

            foreach (IRichTextEditor editor in m_Editors)
            {
                editor.ImageAlignment = args.Alignment;
            }

            FireEditorPropertyChangedEvent();
        }

        private void OnInsertBackgroundImageButtonClick(object sender,
                                                        System.EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = CalloutImageFileFilter;
            dialog.DefaultExt = CalloutImageDefaultExtension;
            dialog.Title = CalloutImageDialogTitle;

            // On Cancel, no editor changes and no event is raised.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                foreach (IRichTextEditor editor in m_Editors)
                {
                    // Every editor receives the same chosen file path.
                    editor.SetImageFromFile(dialog.FileName);
                }

                FireEditorPropertyChangedEvent();
            }
        }

        private void OnRemoveImageButtonClick(object sender,
                                              System.EventArgs e)
        {
            foreach (IRichTextEditor editor in m_Editors)
            {
                editor.SetImage(null, string.Empty);
            }

            FireEditorPropertyChangedEvent();
        }

        #endregion

        #region Utility Methods

        private void FireEditorPropertyChangedEvent()
        {
            // The field is null when nobody has subscribed.
            if (editorPropertyChangedEvent != null)
            {
                editorPropertyChangedEvent(this, System.EventArgs.Empty);
            }
        }

        private void UpdateCurrentUIState()
        {
            Invariant.ObjectNotNull(m_Editors, "m_Editors");

            // The Editors setter never stores an empty list, so this guard only matters for direct
            // calls.
            if (m_Editors.Count == 0)
            {
                return;
            }

            ContentAlignment alignment = m_Editors[0].ImageAlignment;
            bool multipleAlignments = false;

            // For example, alignments TopLeft, TopLeft, MiddleCenter differ at the third editor.
            // The loop stops there and the grid shows no selection, because no single alignment
            // applies to all editors.
            foreach (IRichTextEditor editor in m_Editors)
            {
                if (editor.ImageAlignment != alignment)
                {
                    multipleAlignments = true;
                    break;
                }
            }

            if (multipleAlignments)
            {
                ImageAlignmentButtonGrid.ClearSelectedAlignment();
            }
            else
            {
                ImageAlignmentButtonGrid.SetSelectedAlignment(alignment);
            }
        }

        private void RemoveOldEditors()
        {
            if (m_Editors != null)
            {
                m_Editors.Clear();
                m_Editors = null;
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// Entries come in description|pattern pairs, giving four filters. The first one combines
        /// all the accepted extensions.
        /// </summary>
        private static readonly string CalloutImageFileFilter =
            "Image Files (*.bmp; *.jpg; *.jpeg; *.png)|*.bmp; *.jpg; *.jpeg; *.png|Windows Bitmap (*.bmp)|*.bmp|Portable Network Graphics (*.png)|*.png|JPEG File Interchange Format (*.jpeg;*.jpg)|*.jpeg;*.jpg";

        /// <summary>
        /// OpenFileDialog appends this extension when the user types a file name without one.
        /// </summary>
        private static readonly string CalloutImageDefaultExtension = "png";
        private static readonly string CalloutImageDialogTitle = "Add Image";

        #endregion
    }
}
