/*
 * Edits the equipment name and thumbnail on the general settings tab and reports each edit through
 * DataModified. Initialize fills the text box and picture from existing data. After that, typing
 * in the name box or picking a file with the browse dialog raises the event. The name is read live
 * from the text box, while the thumbnail path is kept only when a file is chosen through the
 * dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
    public class GeneralTab: UserControl, IModifcationAlert
    {
        /// <summary>
        /// Null until a file is picked through the browse dialog; Initialize shows a thumbnail
        /// image but never sets this path.
        /// </summary>
        private string m_IconPath;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private Label label1;
        private TextBox m_EquipmentNameBox;
        private Label label2;
        private Button m_BrowseButton;
        private PictureBox m_EquipmentIconImage;
        private OpenFileDialog m_IconPicker;
        private Label m_ImageIconName;
        private ToolTip m_ToolTip;

        public event EventHandler DataModified;

        public string EquipmentName
        {
            get
            {
                return m_EquipmentNameBox.Text;
            }
        }

        public string EquipmentThumbnailPath
        {
            get
            {
                return m_IconPath;
            }
        }

        public GeneralTab()
        {
            InitializeComponent();
        }

        public void Initialize(string equipmentName, Image thumbnail)
        {
            // Setting Text raises TextChanged, so this also fires DataModified for any listener
            // already subscribed.
            m_EquipmentNameBox.Text = equipmentName;
            m_EquipmentIconImage.Image = thumbnail;
        }

        private void BrowseClickedHandler(object sender, EventArgs e)
        {
            if (m_IconPicker.ShowDialog() == DialogResult.OK)
            {
                // A path is kept only if the file exists and loads as a Bitmap; a failed load
                // empties the path but leaves the previous picture on screen.
                if (File.Exists(m_IconPicker.FileName))
                {
                    m_IconPath = m_IconPicker.FileName;
                    try
                    {
                        m_EquipmentIconImage.Image = new Bitmap(m_IconPicker.FileName);
                    }
                    catch
                    {
                        m_IconPath = "";
                    }
                }
                // Raised for any OK result from the dialog, even when the chosen file was missing
                // or could not be loaded.
                OnDataModified();
            }
        }

        private void EquipmentNameChangedHandler(object sender, EventArgs e)
        {
            OnDataModified();
        }

        private void OnDataModified()
        {
            if (DataModified != null)
            {
                DataModified(this, EventArgs.Empty);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralTab));
            this.label1 = new System.Windows.Forms.Label();
            this.m_EquipmentNameBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_BrowseButton = new System.Windows.Forms.Button();
            this.m_EquipmentIconImage = new System.Windows.Forms.PictureBox();
            this.m_IconPicker = new System.Windows.Forms.OpenFileDialog();
            this.m_ImageIconName = new System.Windows.Forms.Label();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_EquipmentIconImage)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_EquipmentNameBox
            // 
            resources.ApplyResources(this.m_EquipmentNameBox, "m_EquipmentNameBox");
            this.m_EquipmentNameBox.Name = "m_EquipmentNameBox";
            this.m_EquipmentNameBox.TextChanged += new System.EventHandler(this.EquipmentNameChangedHandler);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_BrowseButton
            // 
            resources.ApplyResources(this.m_BrowseButton, "m_BrowseButton");
            this.m_BrowseButton.Name = "m_BrowseButton";
            this.m_BrowseButton.UseVisualStyleBackColor = true;
            this.m_BrowseButton.Click += new System.EventHandler(this.BrowseClickedHandler);
            // 
            // m_EquipmentIconImage
            // 
            this.m_EquipmentIconImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.m_EquipmentIconImage, "m_EquipmentIconImage");
            this.m_EquipmentIconImage.Name = "m_EquipmentIconImage";
            this.m_EquipmentIconImage.TabStop = false;
            // 
            // m_IconPicker
            // 
            resources.ApplyResources(this.m_IconPicker, "m_IconPicker");
            // 
            // m_ImageIconName
            // 
            resources.ApplyResources(this.m_ImageIconName, "m_ImageIconName");
            this.m_ImageIconName.Name = "m_ImageIconName";
            // 
            // GeneralTab
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_ImageIconName);
            this.Controls.Add(this.m_EquipmentIconImage);
            this.Controls.Add(this.m_BrowseButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_EquipmentNameBox);
            this.Controls.Add(this.label1);
            this.Name = "GeneralTab";
            ((System.ComponentModel.ISupportInitialize)(this.m_EquipmentIconImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
