/*
 * Shows a bordered, info-colored strip of grayscale icon, text and link; clicking the link opens
 * the feature-matrix address from the string resources.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    public class ProUpsellLink : UserControl
    {
        private System.ComponentModel.IContainer components;
        private PictureBox m_IconPictureBox;
        private Label m_TextLabel;
        private LinkLabel m_LinkLabel;

        public ProUpsellLink()
        {
            InitializeComponent();
        }

        void OnLinkClicked(System.Object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(JulietApplicationStrings.FeatureMatrixUrl);
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned, so it may be null; child controls are disposed by
            // base.Dispose.
            if(disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Children sit left to right at x 5, 21 and 90 inside a 220 by 20 control.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_IconPictureBox = new System.Windows.Forms.PictureBox();
            this.m_TextLabel = new System.Windows.Forms.Label();
            this.m_LinkLabel = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_IconPictureBox)).BeginInit();
            this.SuspendLayout();
            // pictureBox1
            this.m_IconPictureBox.BackgroundImage = global::RallaLia.PKM.JulietApplication.Properties.Resources.P_menu_grayscale;
            this.m_IconPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_IconPictureBox.Location = new System.Drawing.Point(5, 1);
            this.m_IconPictureBox.Margin = new System.Windows.Forms.Padding(3,0,3,3);
            this.m_IconPictureBox.Name = "pictureBox1";
            this.m_IconPictureBox.Size = new System.Drawing.Size(16, 16);
            this.m_IconPictureBox.TabIndex = 0;
            this.m_IconPictureBox.TabStop = false;
            // label1
            this.m_TextLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TextLabel.Location = new System.Drawing.Point(21, 2);
            this.m_TextLabel.Margin = new System.Windows.Forms.Padding(0);
            this.m_TextLabel.Name = "label1";
            this.m_TextLabel.Size = new System.Drawing.Size(73, 16);
            this.m_TextLabel.TabIndex = 1;
            this.m_TextLabel.Text = "= available in ";
            // linkLabel1
            this.m_LinkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_LinkLabel.Location = new System.Drawing.Point(90, 2);
            this.m_LinkLabel.Margin = new System.Windows.Forms.Padding(0);
            this.m_LinkLabel.Name = "linkLabel1";
            this.m_LinkLabel.Size = new System.Drawing.Size(121, 15);
            this.m_LinkLabel.TabIndex = 2;
            this.m_LinkLabel.TabStop = true;
            this.m_LinkLabel.Text = "RALLALIA Producer Pro";
            this.m_LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
            // ProUpsellLink
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Info;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.m_LinkLabel);
            this.Controls.Add(this.m_IconPictureBox);
            this.Controls.Add(this.m_TextLabel);
            this.Margin = new System.Windows.Forms.Padding(3,0,3,0);
            this.Name = "ProUpsellLink";
            this.Size = new System.Drawing.Size(220, 20);
            ((System.ComponentModel.ISupportInitialize)(this.m_IconPictureBox)).EndInit();
            this.ResumeLayout(false);

        }   
    }
}
