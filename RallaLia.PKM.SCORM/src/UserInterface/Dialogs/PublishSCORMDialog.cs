/*
 * Runs a wizard that shows an array of SCORM wizard pages one at a time inside a single form, and
 * on the last page asks for a .zip save path before closing with OK. The constructor adds every
 * page to the form's controls, shows the first and hides the rest. Next and Back move
 * m_CurrentPageIndex, retitle the form from the page's Caption and recompute which buttons are
 * visible. Next and Publish To go ahead only when the current page's IsDataValid returns true;
 * otherwise they show that page's error message. Callers then read PublishLocation and the three
 * Get methods, which read the page array and so must be called before Dispose sets it to null.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.ComponentModel;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.SCORM.Resources;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses;
using RallaLia.PKM.SCORM.DataClasses.ManifestClasses;

using RallaLia.PKM.Framework.Help;

using IO = System.IO;

#endregion

namespace RallaLia.PKM.SCORM.UserInterface.Dialogs
{
	#region PublishSCORMDialog Class

	/// <summary>
	/// Summary description for PublishSCORMDialog.
	/// </summary>
	internal class PublishSCORMDialog : Form
	{
        #region Designer Generated Variables

        private System.Windows.Forms.Button m_PublishToButton;
		private System.Windows.Forms.Button m_BackButton;
		private System.Windows.Forms.Button m_NextButton;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.Button m_HelpButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
        
        #endregion

        #region Class Variables

		/// <summary>
		/// Pages in display order; the last one also supplies the manifest data.
		/// </summary>
		private BaseSCORMWizardPage[] m_SCORMWizardPages;

		/// <summary>
		/// Index of the visible page; it starts at 0 and stays between 0 and Length - 1 because
		/// Next and Back check their bounds.
		/// </summary>
		private int m_CurrentPageIndex;

		/// <summary>
		/// Stays empty until Publish To succeeds, so a cancelled dialog reports an empty location.
		/// </summary>
		private string m_PublishLocation = String.Empty;

		private string m_Help_Anchor;

        private object m_EventHubKey;

        private bool m_PublishAsDKO;

		#endregion

        #region Class Properties

		/// <summary>
		/// Full path chosen in the save dialog, or empty if the dialog was never completed.
		/// </summary>
		public string PublishLocation
		{
			get
			{
				return m_PublishLocation;
			}
		}

        public bool PublishAsDKO
        {
            get
            {
                return m_PublishAsDKO;
            }
            set
            {
                m_PublishAsDKO = value;
            }
        }        

        #endregion

        #region Class Methods
		
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public PublishSCORMDialog(BaseSCORMWizardPage[] wizardPages, string helpAnchor, object eventHubKey)
		{
			// Null is checked before Length is read, and at least one page is required because the
			// constructor indexes page 0.
			Precondition.Check(wizardPages != null, "PublishSCORMDialog.PublishSCORMDialog: The wizardPages parameter cannot be null.");
            Precondition.Check(wizardPages.Length > 0, "PublishSCORMDialog.PublishSCORMDialog: There must be at least 1 page in the wizardPages array parameter.");
			Precondition.Check(helpAnchor != null, "PublishSCORMDialog.PublishSCORMDialog: The helpAnchor parameter cannot be null.");
            Precondition.Check(eventHubKey != null, "PublishSCORMDialog.PublishSCORMDialog: The eventHubKey parameter cannot be null.");
            
			InitializeComponent();
			
			m_Help_Anchor = helpAnchor;

            m_EventHubKey = eventHubKey;

			m_SCORMWizardPages = wizardPages;

			// All pages sit in the same form area as child controls; only Show and Hide decide
			// which one is seen.
			Controls.AddRange(m_SCORMWizardPages);

			m_SCORMWizardPages[m_CurrentPageIndex].Show();
			Text = m_SCORMWizardPages[m_CurrentPageIndex].Caption;

			// Starts at 1 so the first page, already shown above, stays visible.
			for (int i = 1; i < m_SCORMWizardPages.Length; i++)
			{
				m_SCORMWizardPages[i].Hide();
			}

			// With a single page, index 0 is both first and last, so Publish To shows while Next
			// and Back stay hidden.
			SetButtonsVisibilities();
		}             
        #endregion
        		
        #region GetResourceMetadata
		/// <summary>
		/// Returns one entry per page, in page order, from each page's ProvideResourceData; three
		/// pages give a three-element array.
		/// </summary>
		public BaseResourceMetadata[] GetResourceMetadata()
		{
			BaseResourceMetadata[] result = new BaseResourceMetadata[m_SCORMWizardPages.Length];

			for (int i = 0; i < m_SCORMWizardPages.Length; i++)
			{
				result[i] = m_SCORMWizardPages[i].ProvideResourceData();
			}

			Postcondition.Check(result.Length == m_SCORMWizardPages.Length, "PublishSCORMDialog.GetResourceMetadata: The length of the return array must be the same as the number of UI pages.");

			return result;
		}
        #endregion

        #region GetManifestData
		public ManifestData GetManifestData()
		{
			// Only the last page is asked for manifest data.
			return m_SCORMWizardPages[m_SCORMWizardPages.Length - 1].ProvideManifestData();
		}
        #endregion

        #region GetCustomContentDirectoryPath
		/// <summary>
		/// Returns the CustomContentDirectory of the first SCORM2004HTMLMetadataPage in the array,
		/// or an empty string if there is none.
		/// </summary>
		public string GetCustomContentDirectoryPath()
		{
			for (int i = 0; i < m_SCORMWizardPages.Length; i++)
			{
				if (m_SCORMWizardPages[i] is SCORM2004HTMLMetadataPage)
				{
					return (m_SCORMWizardPages[i] as SCORM2004HTMLMetadataPage).CustomContentDirectory;
				}
			}

			return String.Empty;
		}
        #endregion

        #region Dispose
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}

				// Pages are disposed with the dialog (not from the finalizer), and the array is then
				// cleared, so the dialog can't be used after disposal.
				foreach (BaseSCORMWizardPage page in m_SCORMWizardPages)
				{
					page.Dispose();
				}

				m_SCORMWizardPages = null;
			}

			base.Dispose( disposing );
		}
        #endregion
                                       
        #region ButtonClick Event Handlers
        
        #region m_NextButton_Click
		private void m_NextButton_Click(object sender, EventArgs e)
		{
			// Does nothing on the last page, where Next is hidden anyway.
			if (m_CurrentPageIndex < m_SCORMWizardPages.Length - 1)
			{
				if (m_SCORMWizardPages[m_CurrentPageIndex].IsDataValid())
				{
					m_SCORMWizardPages[m_CurrentPageIndex].Hide();
					++m_CurrentPageIndex;

					BaseSCORMWizardPage previousPage = null;
					if (m_CurrentPageIndex != 0)
					{
						previousPage = m_SCORMWizardPages[m_CurrentPageIndex - 1];
					}

					// The newly shown page is handed the page just left, unlike Back, which calls
					// Show with no argument.
					m_SCORMWizardPages[m_CurrentPageIndex].Show(previousPage);
					Text = m_SCORMWizardPages[m_CurrentPageIndex].Caption;

					SetButtonsVisibilities();
				}
				else
				{
					DisplayDataInvalidMessageBox(m_SCORMWizardPages[m_CurrentPageIndex].InvalidDataErrorMessage);
				}
			}
		}
        #endregion

        #region m_BackButton_Click
		private void m_BackButton_Click(object sender, EventArgs e)
		{
			if (m_CurrentPageIndex > 0)
			{
				// Going back skips validation, so a page can be left with invalid data and is
				// checked again on the next Next.
				m_SCORMWizardPages[m_CurrentPageIndex].Hide();
				--m_CurrentPageIndex;
				m_SCORMWizardPages[m_CurrentPageIndex].Show();
				Text = m_SCORMWizardPages[m_CurrentPageIndex].Caption;

				SetButtonsVisibilities();
			}
		}
        #endregion

        #region m_PublishToButton_Click
		private void m_PublishToButton_Click(object sender, EventArgs e)
		{
			// Only the current page is validated here; earlier pages were checked when Next left
			// them.
			if (m_SCORMWizardPages[m_CurrentPageIndex].IsDataValid())
			{
				using (SaveFileDialog fileDialog = new SaveFileDialog())
				{
					fileDialog.CheckFileExists = false;
					fileDialog.DefaultExt = "zip";
                    fileDialog.Filter = "SCORM package (*.zip)|*zip";
					fileDialog.Title = "Publish To";

					if (fileDialog.ShowDialog() == DialogResult.OK)
					{
						// Turns the chosen name into an absolute path for PublishLocation.
						m_PublishLocation = IO.Path.GetFullPath(fileDialog.FileName);

						// Setting OK before Close makes the Closing handler skip the cancel
						// confirmation.
						DialogResult = DialogResult.OK;
						Close();
					}
				}
			}
			else
			{
				DisplayDataInvalidMessageBox(m_SCORMWizardPages[m_CurrentPageIndex].InvalidDataErrorMessage);
			}
		}
        #endregion

        #region m_CancelButton_Click
		private void m_CancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
        #endregion

        #region PublishSCORMDialog_Closing
        private void PublishSCORMDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Any close without an OK result, from the Cancel button or the title bar, asks for
			// confirmation; answering No keeps the dialog open.
			if (!DialogResult.Equals(DialogResult.OK) && MessageBox.Show(this, SCORMResourceManager.GetString("CANCEL_CONFIRM_MESSAGE"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
			{
				e.Cancel = true;
			}
		}
        #endregion

        #region SetButtonsVisibilities
        private void SetButtonsVisibilities()
		{
			// Publish To shows only on the last page, Next everywhere else, and Back everywhere
			// but the first page; with three pages at index 1, Next and Back show and Publish To
			// is hidden. Each Visible is compared first, so it is assigned only when it changes.
			if (m_PublishToButton.Visible != (m_CurrentPageIndex == m_SCORMWizardPages.Length - 1))
			{
				m_PublishToButton.Visible = (m_CurrentPageIndex == m_SCORMWizardPages.Length - 1);
			}

			if (m_NextButton.Visible != !(m_CurrentPageIndex == m_SCORMWizardPages.Length - 1))
			{
				m_NextButton.Visible = !(m_CurrentPageIndex == m_SCORMWizardPages.Length - 1);
			}

			if (m_BackButton.Visible != !(m_CurrentPageIndex == 0))
			{
				m_BackButton.Visible = !(m_CurrentPageIndex == 0);
			}
		}
        #endregion

        #region DisplayDataInvalidMessageBox
		private void DisplayDataInvalidMessageBox(string message)
		{
			MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);				
		}
        #endregion

        #region m_HelpButton_Click
		private void m_HelpButton_Click(object sender, EventArgs e)
		{
			// Passes the anchor given to the constructor to the shared help manager.
			HelpManager.Instance.ProcessHelpRequest(m_Help_Anchor);
		}
        #endregion
                        
        #endregion

        #region Designer Generated Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.m_PublishToButton = new System.Windows.Forms.Button();
			this.m_BackButton = new System.Windows.Forms.Button();
			this.m_NextButton = new System.Windows.Forms.Button();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.m_HelpButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_PublishToButton
			// 
			this.m_PublishToButton.Location = new System.Drawing.Point(288, 496);
			this.m_PublishToButton.Name = "m_PublishToButton";
			this.m_PublishToButton.Size = new System.Drawing.Size(83, 23);
			this.m_PublishToButton.TabIndex = 2;
			this.m_PublishToButton.Text = "Publish To...";
			this.m_PublishToButton.Visible = false;
			this.m_PublishToButton.Click += new System.EventHandler(this.m_PublishToButton_Click);
			// 
			// m_BackButton
			// 
			this.m_BackButton.Location = new System.Drawing.Point(200, 496);
			this.m_BackButton.Name = "m_BackButton";
			this.m_BackButton.Size = new System.Drawing.Size(75, 23);
			this.m_BackButton.TabIndex = 0;
			this.m_BackButton.Text = "Back";
			this.m_BackButton.Visible = false;
			this.m_BackButton.Click += new System.EventHandler(this.m_BackButton_Click);
			// 
			// m_NextButton
			// 
			this.m_NextButton.Location = new System.Drawing.Point(296, 496);
			this.m_NextButton.Name = "m_NextButton";
			this.m_NextButton.Size = new System.Drawing.Size(75, 23);
			this.m_NextButton.TabIndex = 1;
			this.m_NextButton.Text = "Next";
			this.m_NextButton.Click += new System.EventHandler(this.m_NextButton_Click);
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.Location = new System.Drawing.Point(384, 496);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(75, 23);
			this.m_CancelButton.TabIndex = 3;
			this.m_CancelButton.Text = "Cancel";
			this.m_CancelButton.Click += new System.EventHandler(this.m_CancelButton_Click);
			// 
			// m_HelpButton
			// 
			this.m_HelpButton.Location = new System.Drawing.Point(472, 496);
			this.m_HelpButton.Name = "m_HelpButton";
			this.m_HelpButton.Size = new System.Drawing.Size(75, 23);
			this.m_HelpButton.TabIndex = 4;
			this.m_HelpButton.Text = "Help";
			this.m_HelpButton.Click += new System.EventHandler(this.m_HelpButton_Click);
			// 
			// PublishSCORMDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(554, 528);
			this.Controls.Add(this.m_PublishToButton);
			this.Controls.Add(this.m_BackButton);
			this.Controls.Add(this.m_NextButton);
			this.Controls.Add(this.m_CancelButton);
			this.Controls.Add(this.m_HelpButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PublishSCORMDialog";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "PublishSCORMDialog";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PublishSCORMDialog_Closing);
			this.ResumeLayout(false);

        }		
		#endregion
		#endregion
	}
	#endregion
}
