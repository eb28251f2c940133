/*
 * A row control that wraps one content control beside info, delete, up and down buttons and turns
 * clicks on them into events for the owning list. SetContentControl swaps in the content,
 * subscribes to its Clicked and DataModified events and docks it into the data area. A click on
 * the row background and a click on the content both surface as the same Clicked event. Selection
 * only changes the background colour. Moving and deleting are left to whoever handles UpClicked,
 * DownClicked and DeleteClicked, and the enable and visibility properties let that owner grey out
 * or hide individual buttons.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using RallaLia.PKM.Diagnostics;
using System.ComponentModel;
using RallaLia.PKM.Extension.ARExporter.Properties;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface.General
{
    /// <summary>
    /// Selectable row that hosts a content control and has info, delete, up and down buttons
    /// </summary>
    public class SelectableRow: UserControl, IClickableControl, IModifcationAlert
    {
        /// <summary>
        /// Positions in the m_UpDownButtons image list, matching the key names set in
        /// InitializeComponent: 0 Down.png, 1 Down_sm_greyed.png, 2 Up.png, 3 Up_sm_greyed.png.
        /// Reordering that list would break these.
        /// </summary>
        private const int DownEnabledImageIndex = 0;
        private const int DownDisabledImageIndex = 1;
        private const int UpEnabledImageIndex = 2;
        private const int UpDisabledImageIndex = 3;
        private bool m_IsSelected = false;
        private Control m_ContentControl;

        /// <summary>
        /// Background while selected; unselected rows fall back to Control.DefaultBackColor, not to
        /// any colour set on the row elsewhere.
        /// </summary>
        private static readonly Color SelectedColor = Color.LightGray;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private Button m_UpButton;
        private Button m_DownButton;
        private PictureBox m_InfoPicture;
        private PictureBox m_DeleteImage;
        private Panel m_RowDataArea;
        private ToolTip m_InfoTooltip;
        private ImageList m_UpDownButtons;

        public event EventHandler Clicked;
        public event EventHandler DeleteClicked;
        public event EventHandler UpClicked;
        public event EventHandler DownClicked;
        public event EventHandler DataModified;

        /// <summary>
        /// The flag and the background colour are set together; there is no other visual mark of
        /// selection and no event is raised.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return m_IsSelected;
            }
            set
            {
                m_IsSelected = value;
                BackColor = m_IsSelected ? SelectedColor : Control.DefaultBackColor;
            }
        }

        public Control ContentControl
        {
            get
            {
                return m_ContentControl;
            }
        }

        public bool IsDeleteButtonVisible
        {
            get
            {
                return m_DeleteImage.Visible;
            }
            set
            {
                // The requested value passes through only while CanRowBeDeleted is true; with it
                // false the delete image is hidden whatever is asked. CanRowBeDeleted is read only
                // here, so changing it later leaves the current visibility unchanged until this
                // setter runs again.
                m_DeleteImage.Visible = CanRowBeDeleted ? value : false;
            }
        }

        /// <summary>
        /// Set to true in the constructor and read only by the IsDeleteButtonVisible setter.
        /// </summary>
        public bool CanRowBeDeleted
        {
            get;
            set;
        }

        public bool IsInfoButtonVisible
        {
            get
            {
                return m_InfoPicture.Visible;
            }
            set
            {
                m_InfoPicture.Visible = value;
            }
        }

        public bool IsDownButtonEnabled
        {
            get
            {
                return m_DownButton.Enabled;
            }
            set
            {
                // Enabled state and image are switched together so a disabled button shows the
                // greyed arrow; enabling the button directly would leave the old image.
                m_DownButton.Enabled = value;
                m_DownButton.ImageIndex = value ? DownEnabledImageIndex : DownDisabledImageIndex;
            }
        }

        public bool IsDownButtonVisible
        {
            get
            {
                return m_DownButton.Visible;
            }
            set
            {
                m_DownButton.Visible = value;
            }
        }

        public bool IsUpButtonEnabled
        {
            get
            {
                return m_UpButton.Enabled;
            }
            set
            {
                m_UpButton.Enabled = value;
                m_UpButton.ImageIndex = value ? UpEnabledImageIndex : UpDisabledImageIndex;
            }
        }

        public bool IsUpButtonVisible
        {
            get
            {
                return m_UpButton.Visible;
            }
            set
            {
                m_UpButton.Visible = value;
            }
        }

        public SelectableRow()
        {
            InitializeComponent();

            // Deletable by default, so IsDeleteButtonVisible honours requests until this is
            // cleared.
            CanRowBeDeleted = true;

            // Default tooltip text; SetInformationString replaces it on the same picture.
            m_InfoTooltip.SetToolTip(m_InfoPicture, Resources.RowInfoTooltip);
        }

        /// <summary>
        /// Replaces the content control of this row and fills
        /// the row's data area with it
        /// </summary>
        /// <param name="content">content to add to the row</param>
        public void SetContentControl(Control content)
        {
            // The content is cast to IClickableControl below for its Clicked and DataModified
            // events, so anything else is rejected by Precondition.Argument before the row
            // changes.
            Precondition.Argument(content is IClickableControl, "Content added to SelectableRow must implement IClickableControl");

            // Unsubscribing and removing the previous content first means only the current
            // content's clicks and edits reach this row, and the old control does not stay in the
            // data area.
            if (m_ContentControl != null)
            {
                var currentContent = (IClickableControl)m_ContentControl;
                currentContent.Clicked -= CustomContentClickedHandler;
                currentContent.DataModified -= CustomContentDataModifiedHandler;
                m_RowDataArea.Controls.Remove(m_ContentControl);
            }

            // New content always starts unselected, which clears any highlight left from the
            // previous content.
            IsSelected = false;
            m_ContentControl = content;
            var newContent = (IClickableControl)m_ContentControl;
            newContent.Clicked += CustomContentClickedHandler;
            newContent.DataModified += CustomContentDataModifiedHandler;
            // Fill docking makes the content take the whole data area beside the buttons.
            m_ContentControl.Dock = DockStyle.Fill;
            m_RowDataArea.Controls.Add(m_ContentControl);
        }

        public void SetInformationString(string infoText)
        {
            m_InfoTooltip.SetToolTip(m_InfoPicture, infoText);
        }

        /// <summary>
        /// Content clicks and row-background clicks (RowClickedHandler) both end in OnClicked, so
        /// listeners see the row as sender either way.
        /// </summary>
        private void CustomContentClickedHandler(object sender, EventArgs eventArgs)
        {
            OnClicked();
        }

        /// <summary>
        /// Re-raises the content's change with the row as sender, dropping the content's own
        /// sender.
        /// </summary>
        private void CustomContentDataModifiedHandler(object sender, EventArgs eventArgs)
        {
            OnDataModified();
        }

        private void OnClicked()
        {
            if (Clicked != null)
            {
                Clicked(this, EventArgs.Empty);
            }
        }

        private void OnDataModified()
        {
            if (DataModified != null)
            {
                DataModified(this, EventArgs.Empty);
            }
        }

        private void RowClickedHandler(object sender, EventArgs e)
        {
            OnClicked();
        }

        /// <summary>
        /// Only reports the request; the row does not remove itself from its parent.
        /// </summary>
        private void DeleteButtonClickedHandler(object sender, EventArgs e)
        {
            if (DeleteClicked != null)
            {
                DeleteClicked(this, EventArgs.Empty);
            }
        }

        private void UpButtonClickedHandler(object sender, EventArgs e)
        {
            if (UpClicked != null)
            {
                UpClicked(this, EventArgs.Empty);
            }
        }

        private void DownButtonClickedHandler(object sender, EventArgs e)
        {
            if (DownClicked != null)
            {
                DownClicked(this, EventArgs.Empty);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectableRow));
            this.m_InfoPicture = new System.Windows.Forms.PictureBox();
            this.m_DownButton = new System.Windows.Forms.Button();
            this.m_UpButton = new System.Windows.Forms.Button();
            this.m_DeleteImage = new System.Windows.Forms.PictureBox();
            this.m_RowDataArea = new System.Windows.Forms.Panel();
            this.m_InfoTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.m_UpDownButtons = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_InfoPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DeleteImage)).BeginInit();
            this.SuspendLayout();
            // 
            // m_InfoPicture
            // 
            resources.ApplyResources(this.m_InfoPicture, "m_InfoPicture");
            this.m_InfoPicture.Image = global::RallaLia.PKM.Extension.ARExporter.Properties.Resources.Info;
            this.m_InfoPicture.InitialImage = global::RallaLia.PKM.Extension.ARExporter.Properties.Resources.Info;
            this.m_InfoPicture.Name = "m_InfoPicture";
            this.m_InfoPicture.TabStop = false;
            // 
            // m_DownButton
            // 
            resources.ApplyResources(this.m_DownButton, "m_DownButton");
            this.m_DownButton.ImageList = this.m_UpDownButtons;
            this.m_DownButton.Name = "m_DownButton";
            this.m_DownButton.UseVisualStyleBackColor = true;
            this.m_DownButton.Click += new System.EventHandler(this.DownButtonClickedHandler);
            // 
            // m_UpButton
            // 
            resources.ApplyResources(this.m_UpButton, "m_UpButton");
            this.m_UpButton.ImageList = this.m_UpDownButtons;
            this.m_UpButton.Name = "m_UpButton";
            this.m_UpButton.UseVisualStyleBackColor = true;
            this.m_UpButton.Click += new System.EventHandler(this.UpButtonClickedHandler);
            // 
            // m_DeleteImage
            // 
            this.m_DeleteImage.Image = global::RallaLia.PKM.Extension.ARExporter.Properties.Resources.Remove;
            resources.ApplyResources(this.m_DeleteImage, "m_DeleteImage");
            this.m_DeleteImage.Name = "m_DeleteImage";
            this.m_DeleteImage.TabStop = false;
            this.m_DeleteImage.Click += new System.EventHandler(this.DeleteButtonClickedHandler);
            // 
            // m_RowDataArea
            // 
            resources.ApplyResources(this.m_RowDataArea, "m_RowDataArea");
            this.m_RowDataArea.Name = "m_RowDataArea";
            // 
            // m_InfoTooltip
            // 
            this.m_InfoTooltip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // m_UpDownButtons
            // 
            this.m_UpDownButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_UpDownButtons.ImageStream")));
            this.m_UpDownButtons.TransparentColor = System.Drawing.Color.Transparent;
            this.m_UpDownButtons.Images.SetKeyName(0, "Down.png");
            this.m_UpDownButtons.Images.SetKeyName(1, "Down_sm_greyed.png");
            this.m_UpDownButtons.Images.SetKeyName(2, "Up.png");
            this.m_UpDownButtons.Images.SetKeyName(3, "Up_sm_greyed.png");
            // 
            // SelectableRow
            // 
            this.Controls.Add(this.m_RowDataArea);
            this.Controls.Add(this.m_DeleteImage);
            this.Controls.Add(this.m_InfoPicture);
            this.Controls.Add(this.m_DownButton);
            this.Controls.Add(this.m_UpButton);
            this.Name = "SelectableRow";
            resources.ApplyResources(this, "$this");
            this.Click += new System.EventHandler(this.RowClickedHandler);
            ((System.ComponentModel.ISupportInitialize)(this.m_InfoPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DeleteImage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
