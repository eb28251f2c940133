/*
 * Builds a Windows Forms tool strip whose buttons, combo boxes and margin drop-down edit the
 * formatting of one or more rich-text editors. Assigning Editors picks one of three modes: none
 * disables the strip, one enables every item and follows that editor's selection, and several
 * leave only the margin button usable. Each formatting handler writes to the single editor in
 * m_Editors and then raises EditorContentChanged, while a margin change is written to every editor
 * and raises EditorPropertyChanged. UpdateCurrentUIState copies editor state back into the
 * controls, and m_UpdatingUI keeps the combo box handlers from writing that state straight back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.UserInterface.Controls.ToolStrips
{
    public class TextFormattingToolStrip : ToolStrip
    {
        #region Fields

        /// <summary>
        /// Used as the DisplayMember of the font combo box, so it must name a public property of
        /// FontFamily for the list to show readable family names instead of each object's ToString
        /// text.
        /// </summary>
        public static readonly string FontFamilyNameAttribute = "Name";

        #endregion

        #region Instructors and destructors

        public TextFormattingToolStrip()
        {
            // Must run first, because the font list, the margin drop-down and its button used on
            // the next lines are all created here.
            InitializeComponent();

            // Fills the list with FontFamily objects rather than strings, which the family
            // handler's type check and the Items.Contains lookup in UpdateCurrentUIState both
            // depend on.
            PopulateFontTypeComboBox();
            // The margin drop-down is attached here rather than in the designer code, and its
            // change event routes to every current editor.
            TextMarginDropDown.AttachToToolStripDropDownButton( TextMarginDropDownButton );
            TextMarginDropDown.TextMarginChanged += OnTextMarginChanged;
        }

        #endregion

        #region Events

        /// <summary>
        /// Both events are raised with this strip as sender and EventArgs.Empty, and only after an
        /// edit has already been written to the editors.
        /// </summary>
        public event EventHandler EditorContentChanged;
        public event EventHandler EditorPropertyChanged;

        #endregion

        #region Properties
        /// <summary>
        /// Returns the strip's own copy of the list, or null after a null or empty list was
        /// assigned, so callers must not expect the instance they passed in.
        /// </summary>
        public IList<IRichTextEditor> Editors
        {
            get
            {
                return m_Editors;
            }
            set
            {
                // Null or empty disables the whole strip and drops the previous editors and their
                // subscriptions.
                if( value == null || value.Count == 0 )
                {
                    Enabled = false;
                    RemoveOldEditors();
                }
                else if( value.Count == 1 )
                {
                    // The old editors must be unsubscribed before the new list replaces m_Editors,
                    // because unsubscribing walks m_Editors.
                    RemoveOldEditors();
                    // Copying means editors added to the caller's list later are neither formatted
                    // nor subscribed to, and the caller's list is never cleared by
                    // RemoveOldEditors.
                    m_Editors = new List<IRichTextEditor>( value );
                    RegisterEditorEvents();
                    // Runs before Enabled is set so the strip shows the new editor's formatting as
                    // soon as it becomes usable.
                    UpdateCurrentUIState();
                    Enabled = true;
                    // Each item is re-enabled one by one because a previous multi-editor
                    // assignment disabled them individually, and enabling the strip alone would
                    // leave them disabled.
                    foreach( ToolStripItem item in Items )
                    {
                        if( item is ToolStripItem )
                        {
                            ( item as ToolStripItem ).Enabled = true;
                        }
                    }
                }
                else
                {
                    // The strip stays enabled but every item except the margin button is disabled,
                    // because only text margins can be edited across several editors.
                    Enabled = true; // strip Remain enabled since users can edit the text margins
                    foreach( ToolStripItem item in Items )
                    {
                        if( item is ToolStripItem )
                        {
                            ( item as ToolStripItem ).Enabled = false;
                        }
                    }
                    TextMarginDropDownButton.Enabled = true;
                    // Selection events are registered only in the single-editor case, so multiple
                    // editors are read only when the margin drop-down opens.
                    RemoveOldEditors();
                    m_Editors = new List<IRichTextEditor>( value );
                }
            }
        }

        #endregion

        #region Methods

        #region Event fire methods

        /// <summary>
        /// This handler is wired to SelectedIndexChanged, so it also runs when code sets
        /// SelectedItem; the m_UpdatingUI check stops UpdateCurrentUIState's own selections from
        /// being written back to the editor, and the null check covers the list being cleared.
        /// </summary>
        void OnFontTypeComboBoxSelectionChangeCommitted( object sender, EventArgs unused )
        {
            // do nothing is selection already exists and has not been changed
            if( m_UpdatingUI || FontTypesComboBox.SelectedItem == null )
            {
                return;
            }
            // Always holds while the list contains only the FontFamily objects added by
            // PopulateFontTypeComboBox.
            Invariant.Check( FontTypesComboBox.SelectedItem is FontFamily, "Invalid selected item in font type combo box" );
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            // Formatting commands are only reachable with exactly one editor, because in
            // multi-select every item but the margin button is disabled.
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );

            // Get the selected font type and create a new editor font based on it and the current font size, style
            var newFontFamily = FontTypesComboBox.SelectedItem as FontFamily;
            // SelectionFont can be null when the selection spans mixed fonts, so the editor's base
            // font supplies the size and style to keep.
            Font refFont = m_Editors[0].SelectionFont ?? m_Editors[0].Font;
            // For example, a 12 point bold selection switched to a family without a bold face
            // keeps 12 points, but CreateNewFont drops to the regular face.
            m_Editors[0].SelectionFont = CreateNewFont( newFontFamily, refFont.Size, refFont.Style );
            FireEditorContentChangedEvent();
        }

        /// <summary>
        /// Follows the same guard pattern as the family handler, because it too runs on
        /// SelectedIndexChanged and sees programmatic changes.
        /// </summary>
        void OnFontSizeComboBoxSelectionChangeCommitted( object sender, EventArgs unused )
        {
            // do nothing is selection already exists and has not been changed
            if( m_UpdatingUI || FontSizeComboBox.SelectedItem == null )
            {
                return;
            }
            int fontSize;
            // Every entry in the size list is a whole-number string, so parsing should only fail
            // if the list is changed to hold something else.
            Invariant.Check( Int32.TryParse( FontSizeComboBox.SelectedItem.ToString(), out fontSize ), "Invalid selected item in font size combo box" );
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );

            // Get the selected font size and create a new editor font based on it and the current font type, style
            Font refFont = m_Editors[0].SelectionFont ?? m_Editors[0].Font;
            // For example, a 12 point italic selection with "18" chosen becomes the same family at
            // 18 points, still italic if the family offers italic.
            m_Editors[0].SelectionFont = CreateNewFont( refFont.FontFamily, fontSize, refFont.Style );
            FireEditorContentChangedEvent();
        }

        /// <summary>
        /// Only the style flag is passed, not the button's Checked state toggled by CheckOnClick;
        /// the editor decides the resulting style, and the button is corrected the next time
        /// UpdateCurrentUIState runs.
        /// </summary>
        void OnBoldTextToolStripButtonClick( object sender, EventArgs unused )
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );
            m_Editors[0].ChangeFontStyleOfSelectedText( FontStyle.Bold );
            FireEditorContentChangedEvent();
        }

        void OnItalicTextToolStripButtonClick( object sender, EventArgs unused )
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );
            m_Editors[0].ChangeFontStyleOfSelectedText( FontStyle.Italic );
            FireEditorContentChangedEvent();
        }

        void OnUnderlineTextToolStripButtonClick( object sender, EventArgs unused )
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );
            m_Editors[0].ChangeFontStyleOfSelectedText( FontStyle.Underline );
            FireEditorContentChangedEvent();
        }

        void OnBulletPointsToolStripButtonClick( object sender, EventArgs unused )
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );
            // CheckOnClick has already toggled the button, so its new Checked state is the bullet
            // state to apply.
            m_Editors[0].SelectionBullet = BulletPointsToolStripButton.Checked;
            FireEditorContentChangedEvent();
        }

        /// <summary>
        /// Indent changes need no UI refresh here because no control on the strip shows the indent
        /// level.
        /// </summary>
        void OnDecreaseIndentToolStripButtonClick( object sender, EventArgs unused )
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );
            m_Editors[0].DecreaseIndent();
            FireEditorContentChangedEvent();
        }

        void OnIncreaseIndentToolStripButtonClick( object sender, EventArgs unused )
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );
            m_Editors[0].IncreaseIndent();
            FireEditorContentChangedEvent();
        }

        /// <summary>
        /// The same dialog is reused, preset with the selection's current colour; cancelling leaves
        /// the editor unchanged and raises no event.
        /// </summary>
        void OnFontColorToolStripButtonClick( object sender, EventArgs e )
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );
            // set color and show dialog
            m_ColorDialog.Color = m_Editors[0].SelectionColor;
            if( m_ColorDialog.ShowDialog() == DialogResult.OK )
            {
                m_Editors[0].SelectionColor = m_ColorDialog.Color;
                FireEditorContentChangedEvent();
            }
        }

        /// <summary>
        /// The three alignment handlers differ only in the HorizontalAlignment value passed, and
        /// none of them marks a button as checked.
        /// </summary>
        void OnLeftAlignToolbarButtonClick( object sender, EventArgs e )
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );
            m_Editors[0].AlignSelection( HorizontalAlignment.Left );
            FireEditorContentChangedEvent();
        }

        void OnCenterToolbarButtonClick( object sender, EventArgs e )
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );
            m_Editors[0].AlignSelection( HorizontalAlignment.Center );
            FireEditorContentChangedEvent();
        }

        void OnRightAlignToolbarButtonClick( object sender, EventArgs e )
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            Invariant.Check( m_Editors.Count == 1, "m_Editors.Count != 1" );
            m_Editors[0].AlignSelection( HorizontalAlignment.Right );
            FireEditorContentChangedEvent();
        }

        /// <summary>
        /// Subscribed only in single-editor mode, so this refresh always takes the single-editor
        /// path.
        /// </summary>
        void OnEditorSelectionChanged( object sender, EventArgs e )
        {
            UpdateCurrentUIState();
        }

        void OnTextMarginChanged( object sender, TextMarginToolStripDropDown.TextMarginChangedEventArgs e )
        {
            // Always holds while the margin button is usable, because an empty or null assignment
            // disables the whole strip.
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            // Applies one margin to every editor, which is the single edit allowed when several
            // editors are selected.
            foreach( IRichTextEditor editor in m_Editors )
            {
                editor.TextMargin = e.TextMargin;
            }
            // Margins are reported as a property change, while font, style, bullet, indent, colour
            // and alignment edits are reported as a content change.
            FireEditorPropertyChangedEvent();
        }

        /// <summary>
        /// Refreshes the margin shown before the drop-down opens. In multi-select no selection
        /// events are subscribed, so this is the only point where the current margins are read.
        /// </summary>
        void OnTextMarginDropDownOpening( object sender, EventArgs e )
        {
            UpdateCurrentUIState();
        }

        #endregion

        /// <summary>
        /// Lists every family installed on the machine in the order FontFamily.Families returns
        /// them.
        /// </summary>
        void PopulateFontTypeComboBox()
        {
            foreach( FontFamily ff in FontFamily.Families )
            {
                FontTypesComboBox.Items.Add( ff );
            }
            // Shows each FontFamily object by its Name property in the list while the items
            // themselves stay FontFamily instances.
            FontTypesComboBox.ComboBox.DisplayMember = FontFamilyNameAttribute;
        }

        Font CreateNewFont( FontFamily fontFamily, float fontSize, FontStyle fontStyle )
        {
            // Falls back to a 10 point generic sans serif font when the family supports none of
            // the requested, regular, italic or bold styles. Otherwise the requested style wins,
            // then regular, then italic, then bold, always at the requested size.
            Font font = new Font( FontFamily.GenericSansSerif, 10 );
            // For example, a requested Bold and Italic style on a family that offers only a
            // regular face fails the first test and returns the regular face at the requested
            // size.
            if( fontFamily.IsStyleAvailable( fontStyle ) )
            {
                font = new Font( fontFamily, fontSize, fontStyle );
            }
            else if( fontFamily.IsStyleAvailable( FontStyle.Regular ) )
            {
                font = new Font( fontFamily, fontSize, FontStyle.Regular );
            }
            else if( fontFamily.IsStyleAvailable( FontStyle.Italic ) )
            {
                font = new Font( fontFamily, fontSize, FontStyle.Italic );
            }
            else if( fontFamily.IsStyleAvailable( FontStyle.Bold ) )
            {
                font = new Font( fontFamily, fontSize, FontStyle.Bold );
            }
            return font;
        }

        /// <summary>
        /// Runs after an Editors assignment with one editor, on every selection change of that
        /// editor, and whenever the margin drop-down opens.
        /// </summary>
        void UpdateCurrentUIState()
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );

            // handle multi-select case: only update text margins
            if( m_Editors.Count > 1 )
            {
                // In multi-select only the margins are mirrored: if every editor shares the first
                // editor's margin it is shown, otherwise Padding.Empty is shown to mean "mixed".
                Padding refPadding = m_Editors[0].TextMargin;
                foreach( IRichTextEditor editor in m_Editors )
                {
                    if( editor.TextMargin != refPadding )
                    {
                        TextMarginDropDown.SetCurrentMargin( Padding.Empty );
                        return;
                    }
                }
                TextMarginDropDown.SetCurrentMargin( refPadding );
                return;
            }

            // handle single-select case
            if( m_Editors.Count != 1 )
            {
                // Covers a zero-count list, which the Editors setter never stores because it turns
                // an empty list into null.
                return;
            }

            // set font type
            // set font size
            // set style (including bullet)
            // set text margins
            m_UpdatingUI = true;
            Font selectionFont = m_Editors[0].SelectionFont;
            if( selectionFont != null )
            {
                // Only families already in the list are selected, so the box keeps its previous
                // choice when a family is not listed.
                if( FontTypesComboBox.Items.Contains( selectionFont.FontFamily ) )
                {
                    FontTypesComboBox.SelectedItem = selectionFont.FontFamily;
                }
                // Rounds the float point size to the nearest whole number so it can match the
                // string entries of the size list; for example 10.5 becomes "10" (banker's
                // rounding) and 11.4 becomes "11". A size with no matching entry leaves the
                // previous selection shown.
                string sizeString = Convert.ToInt32( selectionFont.Size ).ToString();
                if( FontSizeComboBox.Items.Contains( sizeString ) )
                {
                    FontSizeComboBox.SelectedItem = sizeString;
                }

                // A style counts as on only if the selection uses it and its family supports it,
                // so the button never shows a style the family cannot render.
                BoldTextToolStripButton.Checked = selectionFont.Bold && selectionFont.FontFamily.IsStyleAvailable( FontStyle.Bold );
                ItalicTextToolStripButton.Checked = selectionFont.Italic && selectionFont.FontFamily.IsStyleAvailable( FontStyle.Italic );
                UnderlineTextToolStripButton.Checked = selectionFont.Underline && selectionFont.FontFamily.IsStyleAvailable( FontStyle.Underline );
            }
            else
            {
                // A null selection font, as with mixed fonts, clears both lists and the style
                // buttons instead of showing one editor's values.
                FontTypesComboBox.SelectedItem = null;
                FontSizeComboBox.SelectedItem = null;
                BoldTextToolStripButton.Checked = false;
                ItalicTextToolStripButton.Checked = false;
                UnderlineTextToolStripButton.Checked = false;
            }
            // Setting Checked on the bullet button does not raise its Click event, so the bullet
            // and margin updates below need no guard.
            m_UpdatingUI = false;
            // Bullets and margins are read outside the font check because they do not depend on
            // SelectionFont.
            BulletPointsToolStripButton.Checked = m_Editors[0].SelectionBullet;
            TextMarginDropDown.SetCurrentMargin( m_Editors[0].TextMargin );
        }

        /// <summary>
        /// Must pair with UnregisterEditorEvents on the same list, so m_Editors must not be
        /// replaced between the two calls.
        /// </summary>
        void RegisterEditorEvents()
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            foreach( IRichTextEditor editor in m_Editors )
            {
                editor.TextBoxSelectionChanged += OnEditorSelectionChanged;
            }
        }

        void UnregisterEditorEvents()
        {
            Invariant.ObjectNotNull( m_Editors, "m_Editors" );
            foreach( IRichTextEditor editor in m_Editors )
            {
                editor.TextBoxSelectionChanged -= OnEditorSelectionChanged;
            }
        }

        /// <summary>
        /// Clears the list after unsubscribing. The list is a copy made when Editors was set, so
        /// the caller's collection is left untouched.
        /// </summary>
        void RemoveOldEditors()
        {
            // The null test makes repeated calls harmless, for example when a null or empty list
            // is assigned twice in a row.
            if( m_Editors != null )
            {
                UnregisterEditorEvents();
                m_Editors.Clear();
                m_Editors = null;
            }
        }

        /// <summary>
        /// The null check skips raising when nothing is subscribed.
        /// </summary>
        void FireEditorContentChangedEvent()
        {
            if( EditorContentChanged != null )
            {
                EditorContentChanged( this, EventArgs.Empty );
            }
        }

        void FireEditorPropertyChangedEvent()
        {
            if( EditorPropertyChanged != null )
            {
                EditorPropertyChanged( this, EventArgs.Empty );
            }
        }

        #endregion

        #region Component Designer generated code
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Only the bold, italic, underline and bullet buttons toggle on click; the size list holds
        /// the whole-number strings that the size handler parses and UpdateCurrentUIState matches;
        /// and the order of Items.AddRange sets the left-to-right layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.BoldTextToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ItalicTextToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.UnderlineTextToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.BulletPointsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.IncreaseIndentToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.DecreaseIndentToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.FontColorToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.LeftAlignToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.CenterToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.RightAlignToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.FontTypesComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.FontSizeComboBox = new FixedSizeToolStripComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.TextMarginDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.TextMarginDropDown = new TextMarginToolStripDropDown();
            this.m_ColorDialog = new System.Windows.Forms.ColorDialog();
            this.SuspendLayout();
            // 
            // BoldTextToolStripButton
            // 
            this.BoldTextToolStripButton.CheckOnClick = true;
            this.BoldTextToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BoldTextToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.boldhs;
            this.BoldTextToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BoldTextToolStripButton.Name = "BoldTextToolStripButton";
            this.BoldTextToolStripButton.Size = new System.Drawing.Size( 23, 20 );
            this.BoldTextToolStripButton.Text = "Bold (Ctrl+B)";
            this.BoldTextToolStripButton.ToolTipText = "Bold (Ctrl+B)";
            this.BoldTextToolStripButton.Click += new System.EventHandler( this.OnBoldTextToolStripButtonClick );
            // 
            // ItalicTextToolStripButton
            // 
            this.ItalicTextToolStripButton.CheckOnClick = true;
            this.ItalicTextToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ItalicTextToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.ItalicHS;
            this.ItalicTextToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ItalicTextToolStripButton.Name = "ItalicTextToolStripButton";
            this.ItalicTextToolStripButton.Size = new System.Drawing.Size( 23, 20 );
            this.ItalicTextToolStripButton.Text = "Italic (Ctrl+I)";
            this.ItalicTextToolStripButton.Click += new System.EventHandler( this.OnItalicTextToolStripButtonClick );
            // 
            // UnderlineTextToolStripButton
            // 
            this.UnderlineTextToolStripButton.CheckOnClick = true;
            this.UnderlineTextToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.UnderlineTextToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.Underline;
            this.UnderlineTextToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.UnderlineTextToolStripButton.Name = "UnderlineTextToolStripButton";
            this.UnderlineTextToolStripButton.Size = new System.Drawing.Size( 23, 20 );
            this.UnderlineTextToolStripButton.Text = "Underline (Ctrl+U)";
            this.UnderlineTextToolStripButton.Click += new System.EventHandler( this.OnUnderlineTextToolStripButtonClick );
            // 
            // BulletPointsToolStripButton
            // 
            this.BulletPointsToolStripButton.CheckOnClick = true;
            this.BulletPointsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BulletPointsToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.List_BulletsHS;
            this.BulletPointsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BulletPointsToolStripButton.Name = "BulletPointsToolStripButton";
            this.BulletPointsToolStripButton.Size = new System.Drawing.Size( 23, 20 );
            this.BulletPointsToolStripButton.Text = "Bullets";
            this.BulletPointsToolStripButton.Click += new System.EventHandler( this.OnBulletPointsToolStripButtonClick );
            // 
            // IncreaseIndentToolStripButton
            // 
            this.IncreaseIndentToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.IncreaseIndentToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.IndentHS;
            this.IncreaseIndentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.IncreaseIndentToolStripButton.Name = "IncreaseIndentToolStripButton";
            this.IncreaseIndentToolStripButton.Size = new System.Drawing.Size( 23, 20 );
            this.IncreaseIndentToolStripButton.Text = "Increase Indent";
            this.IncreaseIndentToolStripButton.Click += new System.EventHandler( this.OnIncreaseIndentToolStripButtonClick );
            // 
            // DecreaseIndentToolStripButton
            // 
            this.DecreaseIndentToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DecreaseIndentToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.OutdentHS;
            this.DecreaseIndentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DecreaseIndentToolStripButton.Name = "DecreaseIndentToolStripButton";
            this.DecreaseIndentToolStripButton.Size = new System.Drawing.Size( 23, 20 );
            this.DecreaseIndentToolStripButton.Text = "Decrease Indent";
            this.DecreaseIndentToolStripButton.Click += new System.EventHandler( this.OnDecreaseIndentToolStripButtonClick );
            // 
            // FontColorToolStripButton
            // 
            this.FontColorToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.FontColorToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.FontColour;
            this.FontColorToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.FontColorToolStripButton.Name = "FontColorToolStripButton";
            this.FontColorToolStripButton.Size = new System.Drawing.Size( 23, 20 );
            this.FontColorToolStripButton.Text = "toolStripButton1";
            this.FontColorToolStripButton.ToolTipText = "Font Color";
            this.FontColorToolStripButton.Click += new System.EventHandler( this.OnFontColorToolStripButtonClick );
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size( 6, 6 );
            // 
            // LeftAlignToolStripButton
            // 
            this.LeftAlignToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.LeftAlignToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.TextAlignLeft;
            this.LeftAlignToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.LeftAlignToolStripButton.Name = "LeftAlignToolStripButton";
            this.LeftAlignToolStripButton.Size = new System.Drawing.Size( 23, 20 );
            this.LeftAlignToolStripButton.Text = "Left Align Text";
            this.LeftAlignToolStripButton.Click += new System.EventHandler( this.OnLeftAlignToolbarButtonClick );
            // 
            // CenterToolStripButton
            // 
            this.CenterToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CenterToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.TextAlignCenter;
            this.CenterToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CenterToolStripButton.Name = "CenterToolStripButton";
            this.CenterToolStripButton.Size = new System.Drawing.Size( 23, 20 );
            this.CenterToolStripButton.Text = "Center Text";
            this.CenterToolStripButton.Click += new System.EventHandler( this.OnCenterToolbarButtonClick );
            // 
            // RightAlignToolStripButton
            // 
            this.RightAlignToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RightAlignToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.TextAlignRight;
            this.RightAlignToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.RightAlignToolStripButton.Name = "RightAlignToolStripButton";
            this.RightAlignToolStripButton.Size = new System.Drawing.Size( 23, 20 );
            this.RightAlignToolStripButton.Text = "Right Align Text";
            this.RightAlignToolStripButton.Click += new System.EventHandler( this.OnRightAlignToolbarButtonClick );
            // 
            // FontTypesComboBox
            // 
            this.FontTypesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FontTypesComboBox.Name = "FontTypesComboBox";
            this.FontTypesComboBox.Size = new System.Drawing.Size( 121, 23 );
            this.FontTypesComboBox.SelectedIndexChanged += new System.EventHandler( this.OnFontTypeComboBoxSelectionChangeCommitted );
            // 
            // FontSizeComboBox
            // 
            this.FontSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.FontSizeComboBox.DropDownWidth = 55;
            this.FontSizeComboBox.Items.AddRange( new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"} );
            this.FontSizeComboBox.Name = "FontSizeComboBox";
            this.FontSizeComboBox.Size = new System.Drawing.Size( 55, 23 );
            this.FontSizeComboBox.SelectedIndexChanged += new System.EventHandler( this.OnFontSizeComboBoxSelectionChangeCommitted );
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size( 6, 6 );
            // 
            // TextMarginDropDownButton
            // 
            this.TextMarginDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.TextMarginDropDownButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.Margins;
            this.TextMarginDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TextMarginDropDownButton.Name = "TextMarginDropDownButton";
            this.TextMarginDropDownButton.Size = new System.Drawing.Size( 29, 20 );
            this.TextMarginDropDownButton.Text = "Text Margins";
            this.TextMarginDropDownButton.DropDownOpening += new System.EventHandler( this.OnTextMarginDropDownOpening );
            // 
            // TextMarginDropDown
            // 
            this.TextMarginDropDown.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.TextMarginDropDown.Location = new System.Drawing.Point( 0, 0 );
            this.TextMarginDropDown.Name = "TextMarginDropDown";
            this.TextMarginDropDown.Size = new System.Drawing.Size( 136, 152 );
            this.TextMarginDropDown.TabIndex = 0;
            // 
            // TextFormattingToolStrip
            // 
            this.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.FontTypesComboBox,
            this.FontSizeComboBox,
            this.BoldTextToolStripButton,
            this.ItalicTextToolStripButton,
            this.UnderlineTextToolStripButton,
            this.BulletPointsToolStripButton,
            this.IncreaseIndentToolStripButton,
            this.DecreaseIndentToolStripButton,
            this.FontColorToolStripButton,
            this.toolStripSeparator1,
            this.LeftAlignToolStripButton,
            this.CenterToolStripButton,
            this.RightAlignToolStripButton,
            this.toolStripSeparator2,
            this.TextMarginDropDownButton} );
            this.ResumeLayout( false );
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripButton BoldTextToolStripButton;
        private System.Windows.Forms.ToolStripButton ItalicTextToolStripButton;
        private System.Windows.Forms.ToolStripButton UnderlineTextToolStripButton;
        private System.Windows.Forms.ToolStripButton BulletPointsToolStripButton;
        private System.Windows.Forms.ToolStripButton IncreaseIndentToolStripButton;
        private System.Windows.Forms.ToolStripButton DecreaseIndentToolStripButton;
        private System.Windows.Forms.ToolStripButton FontColorToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton LeftAlignToolStripButton;
        private System.Windows.Forms.ToolStripButton CenterToolStripButton;
        private System.Windows.Forms.ToolStripButton RightAlignToolStripButton;
        private System.Windows.Forms.ToolStripComboBox FontTypesComboBox;
        /// <summary>
        /// Its entries are strings, so every lookup against it must use string values such as "12".
        /// </summary>
        private FixedSizeToolStripComboBox FontSizeComboBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripDropDownButton TextMarginDropDownButton;
        /// <summary>
        /// Not added to Items; the constructor attaches it to TextMarginDropDownButton, which opens
        /// it.
        /// </summary>
        private TextMarginToolStripDropDown TextMarginDropDown;
        private System.Windows.Forms.ColorDialog m_ColorDialog;
        #endregion

        #region Fields

        /// <summary>
        /// Null when the strip has no editors; otherwise a copy holding one editor for full
        /// formatting or several for margin editing only.
        /// </summary>
        private IList<IRichTextEditor> m_Editors;
        /// <summary>
        /// True only while UpdateCurrentUIState sets the combo boxes for a non-null selection font.
        /// </summary>
        private bool m_UpdatingUI;

        #endregion
    }
}
