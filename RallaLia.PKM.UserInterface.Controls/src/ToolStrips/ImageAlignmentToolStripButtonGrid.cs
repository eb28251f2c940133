/*
 * A user control that shows nine image buttons, one per ContentAlignment value, in a flow-laid
 * ToolStrip and works as the drop-down panel of a ToolStripDropDownButton. Each button's Tag holds
 * the matching ContentAlignment member name as a string. A click parses that Tag back into the
 * enum, raises AlignmentButtonClicked and closes the drop-down. SetSelectedAlignment goes the
 * other way, comparing Tags with the enum's string form to check one button.
 * AttachToToolStripDropDownButton must run before any button is clicked, because OnButtonClick
 * requires m_DropDown to be set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.UserInterface.Controls.ToolStrips
{
    /// <summary>
    /// Displays a Grid of ToolStripButtons in handy for image alignment.
    /// </summary>
    public class ImageAlignmentToolStripButtonGrid : UserControl
    {
        
        #region Constructors and Destructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageAlignmentToolStripButtonGrid" /> class.
        /// </summary>
        public ImageAlignmentToolStripButtonGrid()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Connects this chooser to a ToolStripDropDownButton.
        /// </summary>
        /// <param name="button">The button to connect to.</param>
        public void AttachToToolStripDropDownButton(ToolStripDropDownButton button)
        {
            // Nothing is created if the button is null, so the control stays unattached.
            Precondition.ObjectNotNull(button, "button");

            // Each call builds a fresh drop-down and stores it in m_DropDown, which OnButtonClick
            // closes after a click.
            m_DropDown = new ToolStripDropDown();
            m_DropDown.Opened += OnOpened;
            // The control is wrapped in a host with AutoSize turned off, so the host keeps a fixed
            // size rather than sizing itself to its content.
            var toolStripControlHost = new ToolStripControlHost(this) { AutoSize = false };
            _ = m_DropDown.Items.Add(toolStripControlHost);
            button.DropDown = m_DropDown;
        }

        /// <summary>
        /// Marks the button corresponding to the alignment as Checked and clears the other buttons.
        /// </summary>
        /// <param name="alignment">The new alignment</param>
        public void SetSelectedAlignment(ContentAlignment alignment)
        {
            // Clearing first means at most one button ends up checked; an alignment that matches
            // no Tag leaves every button unchecked.
            ClearCheckedButtons();

            foreach (ToolStripButton button in this.ButtonGridToolStrip.Items)
            {
                // The comparison works because each Tag equals an enum member name, e.g.
                // ContentAlignment.MiddleCenter.ToString() gives "MiddleCenter", which is the Tag
                // of MiddleCenterToolStripButton.
                if (button.Tag.ToString().Equals(alignment.ToString()))
                {
                    button.Checked = true;
                }
            }
        }

        /// <summary>
        ///   Clears any Checked button.
        /// </summary>
        public void ClearSelectedAlignment()
        {
            ClearCheckedButtons();
        }

        /// <summary>
        ///   Hack to give the ToolStrip focus when the user first clicks on the drop-down arrow - otherwise they'd have to click twice first
        ///   time to get picker to focus, second time to make a selection.
        /// </summary>
        /// <param name = "sender">The sender.</param>
        /// <param name = "e">The <see cref = "EventArgs" /> instance containing the event data.</param>
        public void OnOpened(object sender, EventArgs e)
        {
            // Focusing when the drop-down opens lets the first click on a grid button act as a
            // selection.
            Focus();
        }
        
        #endregion

        #region Events
        
        /// <summary>
        /// Triggers when an Alignment Button gets clicked. 
        /// Gives in turn the clicked on <see cref="ContentAlignment"/>.
        /// </summary>
        public event EventHandler<AlignmentEventArgs> AlignmentButtonClicked;

        #endregion

        #region Private Methods

        private void OnButtonClick(object sender, EventArgs e)
        {
            // The drop-down must exist, since every path below closes it.
            Precondition.ArgumentNotNull(m_DropDown, "m_DropDown");

            // Clicking the button that is already checked, or a sender that is not a
            // ToolStripButton, only closes the drop-down, so re-picking the current alignment
            // raises no event.
            if (!(sender is ToolStripButton) || ((ToolStripButton) sender).Checked)
            {
                m_DropDown.Close(ToolStripDropDownCloseReason.ItemClicked);
                return;
            }

            var button = (ToolStripButton) sender;

            // Unchecking all nine before checking the clicked one keeps the single-selection rule
            // that SetSelectedAlignment also follows.
            ClearCheckedButtons();
            
            button.Checked = true;

            // The Tag is parsed only when there are subscribers, but the checked state changes
            // either way.
            if(AlignmentButtonClicked != null)
            {
                // Enum.Parse turns the Tag string back into the enum, e.g. "BottomRight" becomes
                // ContentAlignment.BottomRight; a Tag that is not a member name would throw here.
                var alignment =
                    (ContentAlignment)
                    Enum.Parse(typeof (ContentAlignment), button.Tag.ToString());
                var alignmentArgs = new AlignmentEventArgs(alignment);

                // The sender passed on is the clicked ToolStripButton, not this control.
                AlignmentButtonClicked(sender, alignmentArgs);
            }

            m_DropDown.Close(ToolStripDropDownCloseReason.ItemClicked);
        }

        private void ClearCheckedButtons()
        {
            // The chained assignment sets all nine buttons' Checked to false in one statement.
            TopLeftToolStripButton.Checked = TopCenterToolStripButton.Checked = TopRighttoolStripButton.Checked =
                                             MiddleLeftToolStripButton.Checked = MiddleCenterToolStripButton.Checked =
                                             MiddleRightToolStripButton.Checked = BottomLeftToolStripButton.Checked =
                                                                                  BottomCenterToolStripButton.Checked =
                                                                                  BottomRightToolStripButton.Checked =
                                                                                  false;
        }

        #endregion

        #region Disposing

        /// <summary>
        ///   Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name = "disposing"><c>true</c> to release both managed and unmanaged resources; Otherwise, to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class handles the child
            // ToolStrip.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated

        private IContainer components;

        private ToolStrip ButtonGridToolStrip;
        private ToolStripButton TopLeftToolStripButton;
        private ToolStripButton TopCenterToolStripButton;
        private ToolStripButton TopRighttoolStripButton;
        private ToolStripButton MiddleLeftToolStripButton;
        private ToolStripButton MiddleCenterToolStripButton;
        private ToolStripButton MiddleRightToolStripButton;
        private ToolStripButton BottomLeftToolStripButton;
        private ToolStripButton BottomCenterToolStripButton;
        private ToolStripButton BottomRightToolStripButton;
        
        /// <summary>
        /// Stays null until AttachToToolStripDropDownButton runs.
        /// </summary>
        private ToolStripDropDown m_DropDown;

        /// <summary>
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ButtonGridToolStrip = new ToolStrip();
            TopLeftToolStripButton = new ToolStripButton();
            TopCenterToolStripButton = new ToolStripButton();
            TopRighttoolStripButton = new ToolStripButton();
            MiddleLeftToolStripButton = new ToolStripButton();
            MiddleCenterToolStripButton = new ToolStripButton();
            MiddleRightToolStripButton = new ToolStripButton();
            BottomLeftToolStripButton = new ToolStripButton();
            BottomCenterToolStripButton = new ToolStripButton();
            BottomRightToolStripButton = new ToolStripButton();
            ButtonGridToolStrip.SuspendLayout();
            SuspendLayout();

            ButtonGridToolStrip.Dock = DockStyle.Fill;
            ButtonGridToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            ButtonGridToolStrip.Items.AddRange(new ToolStripItem[] {
                                                   TopLeftToolStripButton, 
                                                   TopCenterToolStripButton, 
                                                   TopRighttoolStripButton, 
                                                   MiddleLeftToolStripButton, 
                                                   MiddleCenterToolStripButton,
                                                   MiddleRightToolStripButton, 
                                                   BottomLeftToolStripButton, 
                                                   BottomCenterToolStripButton, 
                                                   BottomRightToolStripButton});
            ButtonGridToolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
            ButtonGridToolStrip.Location = new Point(0, 0);
            ButtonGridToolStrip.Name = "ButtonGridToolStrip";
            ButtonGridToolStrip.Size = new Size(70, 68);
            ButtonGridToolStrip.Stretch = true;
            ButtonGridToolStrip.TabIndex = 0;
            ButtonGridToolStrip.Text = "ButtonGridToolStrip";

            TopLeftToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            TopLeftToolStripButton.Image = Properties.Resources.align_background_image_top_left;
            TopLeftToolStripButton.ImageTransparentColor = Color.Magenta;
            TopLeftToolStripButton.Name = "TopLeftToolStripButton";
            TopLeftToolStripButton.Size = new Size(23, 20);
            TopLeftToolStripButton.Tag = "TopLeft";
            TopLeftToolStripButton.Text = "Align Top Left";
            TopLeftToolStripButton.ToolTipText = "Align Top Left";
            TopLeftToolStripButton.Click += OnButtonClick;

            TopCenterToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            TopCenterToolStripButton.Image = Properties.Resources.align_background_image_top_center;
            TopCenterToolStripButton.ImageTransparentColor = Color.Magenta;
            TopCenterToolStripButton.Name = "TopCenterToolStripButton";
            TopCenterToolStripButton.Size = new Size(23, 20);
            TopCenterToolStripButton.Tag = "TopCenter";
            TopCenterToolStripButton.Text = "Align Top Center";
            TopCenterToolStripButton.ToolTipText = "Align Top Center";
            TopCenterToolStripButton.Click += OnButtonClick;

            TopRighttoolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            TopRighttoolStripButton.Image = Properties.Resources.align_background_image_top_right;
            TopRighttoolStripButton.ImageTransparentColor = Color.Magenta;
            TopRighttoolStripButton.Name = "TopRighttoolStripButton";
            TopRighttoolStripButton.Size = new Size(23, 20);
            TopRighttoolStripButton.Tag = "TopRight";
            TopRighttoolStripButton.Text = "Align Top Right";
            TopRighttoolStripButton.ToolTipText = "Align Top Right";
            TopRighttoolStripButton.Click += OnButtonClick;

            MiddleLeftToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            MiddleLeftToolStripButton.Image = Properties.Resources.align_background_image_middle_left;
            MiddleLeftToolStripButton.ImageTransparentColor = Color.Magenta;
            MiddleLeftToolStripButton.Name = "MiddleLeftToolStripButton";
            MiddleLeftToolStripButton.Size = new Size(23, 20);
            MiddleLeftToolStripButton.Tag = "MiddleLeft";
            MiddleLeftToolStripButton.Text = "Align Middle Left";
            MiddleLeftToolStripButton.ToolTipText = "Align Middle Left";
            MiddleLeftToolStripButton.Click += OnButtonClick;

            MiddleCenterToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            MiddleCenterToolStripButton.Image = Properties.Resources.align_background_image_middle_center;
            MiddleCenterToolStripButton.ImageTransparentColor = Color.Magenta;
            MiddleCenterToolStripButton.Name = "MiddleCenterToolStripButton";
            MiddleCenterToolStripButton.Size = new Size(23, 20);
            MiddleCenterToolStripButton.Tag = "MiddleCenter";
            MiddleCenterToolStripButton.Text = "Align Middle Center";
            MiddleCenterToolStripButton.ToolTipText = "Align Middle Center";
            MiddleCenterToolStripButton.Click += OnButtonClick;

            MiddleRightToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            MiddleRightToolStripButton.Image = Properties.Resources.align_background_image_middle_right;
            MiddleRightToolStripButton.ImageTransparentColor = Color.Magenta;
            MiddleRightToolStripButton.Name = "MiddleRightToolStripButton";
            MiddleRightToolStripButton.Size = new Size(23, 20);
            MiddleRightToolStripButton.Tag = "MiddleRight";
            MiddleRightToolStripButton.Text = "Align Middle Right";
            MiddleRightToolStripButton.ToolTipText = "Align Middle Right";
            MiddleRightToolStripButton.Click += OnButtonClick;

            BottomLeftToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            BottomLeftToolStripButton.Image = Properties.Resources.align_background_image_bottom_left;
            BottomLeftToolStripButton.ImageTransparentColor = Color.Magenta;
            BottomLeftToolStripButton.Name = "BottomLeftToolStripButton";
            BottomLeftToolStripButton.Size = new Size(23, 20);
            BottomLeftToolStripButton.Tag = "BottomLeft";
            BottomLeftToolStripButton.Text = "Align Bottom Left";
            BottomLeftToolStripButton.ToolTipText = "Align Bottom Left";
            BottomLeftToolStripButton.Click += OnButtonClick;

            BottomCenterToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            BottomCenterToolStripButton.Image = Properties.Resources.align_background_image_bottom_center;
            BottomCenterToolStripButton.ImageTransparentColor = Color.Magenta;
            BottomCenterToolStripButton.Name = "BottomCenterToolStripButton";
            BottomCenterToolStripButton.Size = new Size(23, 20);
            BottomCenterToolStripButton.Tag = "BottomCenter";
            BottomCenterToolStripButton.Text = "Align Bottom Center";
            BottomCenterToolStripButton.ToolTipText = "Align Bottom Center";
            BottomCenterToolStripButton.Click += OnButtonClick;

            BottomRightToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            BottomRightToolStripButton.Image = Properties.Resources.align_background_image_bottom_right;
            BottomRightToolStripButton.ImageTransparentColor = Color.Magenta;
            BottomRightToolStripButton.Name = "BottomRightToolStripButton";
            BottomRightToolStripButton.Size = new Size(23, 20);
            BottomRightToolStripButton.Tag = "BottomRight";
            BottomRightToolStripButton.Text = "Align Bottom Right";
            BottomRightToolStripButton.ToolTipText = "Align Bottom Right";
            BottomRightToolStripButton.Click += OnButtonClick;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ButtonGridToolStrip);
            Name = "ImageAlignmentToolStripButtonGrid";
            Size = new Size(70, 68);
            ButtonGridToolStrip.ResumeLayout(false);
            ButtonGridToolStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        /// <summary>
        /// Simple <see cref="EventArgs"/> holding <see cref="ContentAlignment"/>.
        /// </summary>
        public class AlignmentEventArgs : EventArgs
        {
            
            /// <summary>
            /// Creater for <see cref="AlignmentEventArgs"/>.
            /// </summary>
            /// <param name="alignment">
            /// The <see cref="ContentAlignment"/> instance.
            /// </param>
            public AlignmentEventArgs(ContentAlignment alignment)
            {
                // The value is stored as given and can be replaced later through the public
                // setter.
                Alignment = alignment;
            }

            /// <summary>
            /// Simple property to the stored <see cref="ContentAlignment"/>.
            /// </summary>
            public ContentAlignment Alignment { get; set; }
        }
    }
}
