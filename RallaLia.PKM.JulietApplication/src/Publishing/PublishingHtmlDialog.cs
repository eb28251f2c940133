/*
 * Collects where to publish a configuration as an HTML page, which content goes with it and the
 * size of the embedded view, then checks those choices and raises a publish event that carries
 * them. The constructor sets default sizes and turns off the DKO option when the feature flag
 * IsFree is set. Load fills the path and size boxes. Width and height are checked when their boxes
 * lose focus and stored in two fields, which the boxes only mirror. The OK click checks the path,
 * extension and write access, then DoPublish asks about overwrites, checks read-only files and DKO
 * availability, invokes the handler, sets DialogResult and closes.
 */
using System;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Configuration.Install;

using RallaLia.Extensibility.Producer;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.Properties;
using RallaLia.PKM.Framework.FileManagement;
using System.Text.RegularExpressions;

namespace RallaLia.PKM.JulietApplication.Publishing
{
    /// <summary>
    /// Dialog for publishing a configuration as an HTML page.
    /// </summary>
    public class PublishingHtmlDialog : PublishingDialogBase
    {
        #region Variable Declaration

        /// <summary>
        /// Accepted extensions. Path.GetExtension keeps the leading dot and the result is
        /// lower-cased before comparing, so "Page1.HTM" yields ".htm" and is accepted.
        /// </summary>
        private static readonly string HtmlExtension = ".html";
        private static readonly string Html = "html";
        private static readonly string HtmExtension = ".htm";
        private static readonly string Htm = "htm";
        /// <summary>
        /// SaveFileDialog filter made of description and pattern pairs separated by '|'.
        /// </summary>
        private static readonly string HtmlType = "Html Files (*.html;*htm)|*.html;*htm|All Files (*.*)|*.*";
        private static readonly string HelpAnchor = "publishing-a-configuration";
        /// <summary>
        /// Starting width and height of the embedded view, used until the user enters valid values
        /// or PreferredMobilizerSize is set.
        /// </summary>
        private static readonly int DefaultMobilizerWidth = 700;
        private static readonly int DefaultMobilizerHeight = 600;
        /// <summary>
        /// Inclusive bounds for typed width and height; IsNumericValueValid rejects anything
        /// outside 100 to 2000.
        /// </summary>
        private static readonly int MobilizerMinimumValue = 100;
        private static readonly int MobilizerMaximumValue = 2000;

		private static readonly string Browse = "Browse";
		/// <summary>
		/// Starts with a backslash because Load appends it straight onto the Personal folder path
		/// instead of using Path.Combine.
		/// </summary>
		private static readonly string Page1 = @"\Page1.html";
		/// <summary>
		/// Entry beside the output HTML whose presence, as file or directory, triggers the DKO
		/// overwrite prompt.
		/// </summary>
		private static readonly string ContentDirectory = "model";
		/// <summary>
		/// Written next to the output HTML, so write access to it is checked along with the HTML
		/// file before publishing.
		/// </summary>
		private static readonly string InitializationScriptFileName = "MobilizerInitialization.js";

        /// <summary>
        /// Backing delegate for OnPublishHTMLHandler; DoPublish calls it directly.
        /// </summary>
        private PublishHTMLHandler m_onPublishHTMLHandler;
        private System.Windows.Forms.CheckBox UseAbsolutePathCheckBox;
        private System.Windows.Forms.CheckBox ViewAfterPublishingCheckBox;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox SizingGroupBox;
        private Label WidthLabel;
        private TextBox MobilizerWidthTextbox;
        private Label HeightLabel;
        private TextBox MobilizerHeightTextbox;
        private CheckBox AutofitCheckbox;
        /// <summary>
        /// Width and height that are actually published; the textboxes only show them and change
        /// them through valid LostFocus input.
        /// </summary>
        private int m_MobilizerHeight;
        private int m_MobilizerWidth;
        private GroupBox IncludeContentGroupBox;
        private RadioButton ContentNoneRadioButton;
        private RadioButton ContentDKORadioButton;
        private RadioButton Content3KORadioButton;

        #endregion

        /// <summary>
        /// Explicit accessors lock on the dialog so that concurrent subscribe and unsubscribe calls
        /// do not overwrite each other's change to the multicast delegate.
        /// </summary>
        public event PublishHTMLHandler OnPublishHTMLHandler
        {
            add
            {
                lock(this)
                {
                    this.m_onPublishHTMLHandler +=value;
                }
            }
            remove
            {
                lock(this)
                {
                    this.m_onPublishHTMLHandler -= value;
                }
            }
        }

		public PublishingHtmlDialog(string configurationName,string knowledgeObjectFilename) : base(configurationName,knowledgeObjectFilename)
		{
			// Must run first, because the tooltip and the DKO radio button used below are created
			// here.
			InitializeComponent();

			this.PublishDestinationLabel = Juliet.GetString( "PUBLISH_LABEL_TEXT" );

            //this method displays the tooltip on the Browse button.
            ToolTip toolTip1 = new ToolTip();
			toolTip1.Active = true;
			toolTip1.ShowAlways = true;
			toolTip1.SetToolTip(this.BrowseButton, @PublishingHtmlDialog.Browse);

            // Load later copies these into the textboxes, so a PreferredMobilizerSize set after
            // construction but before showing replaces them.
            this.m_MobilizerHeight = DefaultMobilizerHeight;
            this.m_MobilizerWidth = DefaultMobilizerWidth;

            // With IsFree set, the DKO option cannot be chosen, leaving None (checked by default)
            // or 3KO.
            this.ContentDKORadioButton.Enabled = !RallaLia.Extensibility.Producer.FeatureFlags.Instance.IsFree;
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// The setter stores the values as given and does not touch the textboxes; they pick the
        /// values up on Load or when Autofit is toggled. The 100 to 2000 range is enforced only for
        /// typed input.
        /// </summary>
        public Size PreferredMobilizerSize
        {
            get
            {
                return new Size(this.m_MobilizerWidth, this.m_MobilizerHeight);
            }
            set
            {
                this.m_MobilizerWidth = value.Width;
                this.m_MobilizerHeight = value.Height;
            }
        }

        #region Event Handlers
        /// <summary>
        /// This method is called when the OK button is clicked,
        /// validates the output file and publishes the configuration.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="unused">args associated with the event</param>
        protected override void OnOKCommandButtonClicked(object sender, EventArgs unused)
        {
            // get the path from the text box
            string filenameInput = this.FolderNameTextBox.Text;
            // Only null or empty is rejected here; a whitespace-only name goes on to IsPathValid
            // and the Path calls.
            if(filenameInput != null && filenameInput != string.Empty)
            {
                try
                {
                    //on User specified absolute path
                    if(this.IsPathValid(filenameInput))
                    {
                        // A relative entry is resolved against the current directory; bad input
                        // makes Path methods throw ArgumentException, which is caught below.
                        if(!Path.IsPathRooted(filenameInput))
                        {
                            filenameInput = Path.GetFullPath(filenameInput);
                        }
                        // Empty when the path ends in a separator, for example "C:\out\" gives "",
                        // which leads to the invalid-name error.
                        string filePart = Path.GetFileName(filenameInput);

                        if(filePart != null && filePart != string.Empty)
                        {
                            //check for file name has no extension
                            if(Path.HasExtension(filePart))
                            {
                                if((PublishingHtmlDialog.HtmlExtension == Path.GetExtension(filePart).ToLower()) ||
                                    (PublishingHtmlDialog.Html == Path.GetExtension(filePart).ToLower()) ||
                                    (PublishingHtmlDialog.HtmExtension == Path.GetExtension(filePart).ToLower()) ||
                                    (PublishingHtmlDialog.Htm == Path.GetExtension(filePart).ToLower()))
                                {
                                    string filenameInitializationScript = Path.Combine(Path.GetDirectoryName(filenameInput), @PublishingHtmlDialog.InitializationScriptFileName);

                                    // Both files must be writable; otherwise the error is shown
                                    // and the dialog stays open for correction.
                                    if(!OperatingSystemInfo.CheckFileWriteAccess(filenameInput) || !OperatingSystemInfo.CheckFileWriteAccess(filenameInitializationScript))
                                    {
                                        this.DisplayError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.PublishFileNoPermissions);
                                        return;
                                    }
                                    this.DoPublish(filenameInput,filePart);
                                }
                                else
                                {
                                    //invalid file extensions
                                    this.DisplayError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.PublishFileHasWrongExtension);
                                }
                            }
                            else
                            {
                                //missing file extension
                                this.DisplayError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.PublishFileHasWrongExtension);
                            }
                        }
                        else
                        {
                            this.DisplayError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.PublishFileInvalidName);
                        }
                    }
                    else
                    {
                        //invalid path
                        this.DisplayError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.PublishFileInvalidPath);
                    }
                }
                catch (ArgumentException ae)
                {
                    // Exceptions from path parsing or file access are reported through
                    // ErrorManager, and the dialog stays open.
                    ErrorManager.HandleError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.FilePathIsInvalid,ae);
                }
                catch (IOException e)
                {
                    ErrorManager.HandleError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.PublishFileNoPermissions,e);
                }
                catch (UnauthorizedAccessException ex)
                {
                    ErrorManager.HandleError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.PublishFileNoPermissions,ex);
                }
            }
            else
            {
                this.DisplayError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.PublishFileNameBlank);
            }
        }
        /// <summary>
        /// browse dialog displays the window for users to choose the output HTML file.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="arguments">args associated with the event</param>
        protected override void BrowseCommandButton_Click(object sender,EventArgs arguments)
        {
            // OverwritePrompt is off because DoPublish asks its own overwrite question for the
            // HTML file and any content.
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = PublishingHtmlDialog.HtmlType;
            saveFileDialog.DefaultExt = PublishingHtmlDialog.Html;
            saveFileDialog.OverwritePrompt = false;
            saveFileDialog.RestoreDirectory = true;

            if (DialogResult.OK == saveFileDialog.ShowDialog())
            {
                this.FolderNameTextBox.Text = saveFileDialog.FileName;
                // Clears any error marker left on the path box now that a file has been picked.
                this.ErrorProvider.SetError(this.FolderNameTextBox, string.Empty);
            }
        }
        protected override void HelpCommandButton_Click(object sender, EventArgs unused)
        {
            // Opens help at the anchor for this dialog's topic.
            HelpManager.Instance.ProcessHelpRequest(PublishingHtmlDialog.HelpAnchor);
        }

		/// <summary>
		/// Lays out the controls and wires the Autofit and size-box handlers. None is checked by
		/// default. NextButton sits at the same spot as OK with TabStop off, so Load brings OK to
		/// the front.
		/// </summary>
		private void InitializeComponent()
		{
            this.UseAbsolutePathCheckBox = new System.Windows.Forms.CheckBox();
            this.ViewAfterPublishingCheckBox = new System.Windows.Forms.CheckBox();
            this.SizingGroupBox = new System.Windows.Forms.GroupBox();
            this.AutofitCheckbox = new System.Windows.Forms.CheckBox();
            this.MobilizerHeightTextbox = new System.Windows.Forms.TextBox();
            this.HeightLabel = new System.Windows.Forms.Label();
            this.MobilizerWidthTextbox = new System.Windows.Forms.TextBox();
            this.WidthLabel = new System.Windows.Forms.Label();
            this.IncludeContentGroupBox = new System.Windows.Forms.GroupBox();
            this.ContentDKORadioButton = new System.Windows.Forms.RadioButton();
            this.Content3KORadioButton = new System.Windows.Forms.RadioButton();
            this.ContentNoneRadioButton = new System.Windows.Forms.RadioButton();
            this.SizingGroupBox.SuspendLayout();
            this.IncludeContentGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OKCommandButton
            // 
            this.m_OKCommandButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKCommandButton.Location = new System.Drawing.Point(120, 233);
            this.m_OKCommandButton.TabIndex = 7;
            // 
            // m_CancelCommandButton
            // 
            this.m_CancelCommandButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelCommandButton.Location = new System.Drawing.Point(203, 233);
            this.m_CancelCommandButton.TabIndex = 8;
            // 
            // m_HelpCommandButton
            // 
            this.m_HelpCommandButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HelpCommandButton.Location = new System.Drawing.Point(286, 233);
            this.m_HelpCommandButton.TabIndex = 9;
            // 
            // BrowseCommandButton
            // 
            this.m_BrowseCommandButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Folder_Open;
            this.m_BrowseCommandButton.Location = new System.Drawing.Point(334, 21);
            // 
            // NextButton
            // 
            this.NextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.NextButton.Location = new System.Drawing.Point(120, 233);
            this.NextButton.TabStop = false;
            // 
            // UseAbsolutePathCheckBox
            // 
            this.UseAbsolutePathCheckBox.Location = new System.Drawing.Point(170, 67);
            this.UseAbsolutePathCheckBox.Name = "UseAbsolutePathCheckBox";
            this.UseAbsolutePathCheckBox.Size = new System.Drawing.Size(176, 24);
            this.UseAbsolutePathCheckBox.TabIndex = 4;
            this.UseAbsolutePathCheckBox.Text = "Use absolute path to content";
            // 
            // ViewAfterPublishingCheckBox
            // 
            this.ViewAfterPublishingCheckBox.Location = new System.Drawing.Point(170, 93);
            this.ViewAfterPublishingCheckBox.Name = "ViewAfterPublishingCheckBox";
            this.ViewAfterPublishingCheckBox.Size = new System.Drawing.Size(144, 24);
            this.ViewAfterPublishingCheckBox.TabIndex = 5;
            this.ViewAfterPublishingCheckBox.Text = "View after publishing";
            // 
            // SizingGroupBox
            // 
            this.SizingGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.SizingGroupBox.Controls.Add(this.AutofitCheckbox);
            this.SizingGroupBox.Controls.Add(this.MobilizerHeightTextbox);
            this.SizingGroupBox.Controls.Add(this.HeightLabel);
            this.SizingGroupBox.Controls.Add(this.MobilizerWidthTextbox);
            this.SizingGroupBox.Controls.Add(this.WidthLabel);
            this.SizingGroupBox.Location = new System.Drawing.Point(16, 147);
            this.SizingGroupBox.Name = "SizingGroupBox";
            this.SizingGroupBox.Size = new System.Drawing.Size(346, 80);
            this.SizingGroupBox.TabIndex = 6;
            this.SizingGroupBox.TabStop = false;
            this.SizingGroupBox.Text = "Size";
            // 
            // AutofitCheckbox
            // 
            this.AutofitCheckbox.Location = new System.Drawing.Point(27, 48);
            this.AutofitCheckbox.Name = "AutofitCheckbox";
            this.AutofitCheckbox.Size = new System.Drawing.Size(296, 24);
            this.AutofitCheckbox.TabIndex = 4;
            this.AutofitCheckbox.Text = "Autofit to Internet Explorer window";
            this.AutofitCheckbox.CheckedChanged += new System.EventHandler(this.AutofitCheckbox_CheckedChanged);
            // 
            // MobilizerHeightTextbox
            // 
            this.MobilizerHeightTextbox.Location = new System.Drawing.Point(225, 16);
            this.MobilizerHeightTextbox.Name = "MobilizerHeightTextbox";
            this.MobilizerHeightTextbox.Size = new System.Drawing.Size(100, 20);
            this.MobilizerHeightTextbox.TabIndex = 3;
            this.MobilizerHeightTextbox.LostFocus += new System.EventHandler(this.MobilizerHeightTextbox_LostFocus);
            // 
            // HeightLabel
            // 
            this.HeightLabel.Location = new System.Drawing.Point(179, 18);
            this.HeightLabel.Name = "HeightLabel";
            this.HeightLabel.Size = new System.Drawing.Size(40, 16);
            this.HeightLabel.TabIndex = 2;
            this.HeightLabel.Text = "Height";
            // 
            // MobilizerWidthTextbox
            // 
            this.MobilizerWidthTextbox.Location = new System.Drawing.Point(67, 16);
            this.MobilizerWidthTextbox.Name = "MobilizerWidthTextbox";
            this.MobilizerWidthTextbox.Size = new System.Drawing.Size(100, 20);
            this.MobilizerWidthTextbox.TabIndex = 1;
            this.MobilizerWidthTextbox.LostFocus += new System.EventHandler(this.MobilizerWidthTextbox_LostFocus);
            // 
            // WidthLabel
            // 
            this.WidthLabel.Location = new System.Drawing.Point(27, 18);
            this.WidthLabel.Name = "WidthLabel";
            this.WidthLabel.Size = new System.Drawing.Size(40, 16);
            this.WidthLabel.TabIndex = 0;
            this.WidthLabel.Text = "Width";
            // 
            // IncludeContentGroupBox
            // 
            this.IncludeContentGroupBox.Controls.Add(this.ContentDKORadioButton);
            this.IncludeContentGroupBox.Controls.Add(this.Content3KORadioButton);
            this.IncludeContentGroupBox.Controls.Add(this.ContentNoneRadioButton);
            this.IncludeContentGroupBox.Location = new System.Drawing.Point(16, 51);
            this.IncludeContentGroupBox.Name = "IncludeContentGroupBox";
            this.IncludeContentGroupBox.Size = new System.Drawing.Size(148, 90);
            this.IncludeContentGroupBox.TabIndex = 10;
            this.IncludeContentGroupBox.TabStop = false;
            this.IncludeContentGroupBox.Text = "Included Content";
            // 
            // ContentDKORadioButton
            // 
            this.ContentDKORadioButton.AutoSize = true;
            this.ContentDKORadioButton.Location = new System.Drawing.Point(6, 65);
            this.ContentDKORadioButton.Name = "ContentDKORadioButton";
            this.ContentDKORadioButton.Size = new System.Drawing.Size(86, 17);
            this.ContentDKORadioButton.TabIndex = 2;
            this.ContentDKORadioButton.TabStop = true;
            this.ContentDKORadioButton.Text = "Include DKO";
            this.ContentDKORadioButton.UseVisualStyleBackColor = true;
            // 
            // Content3KORadioButton
            // 
            this.Content3KORadioButton.AutoSize = true;
            this.Content3KORadioButton.Location = new System.Drawing.Point(6, 42);
            this.Content3KORadioButton.Name = "Content3KORadioButton";
            this.Content3KORadioButton.Size = new System.Drawing.Size(84, 17);
            this.Content3KORadioButton.TabIndex = 1;
            this.Content3KORadioButton.Text = "Include 3KO";
            this.Content3KORadioButton.UseVisualStyleBackColor = true;
            // 
            // ContentNoneRadioButton
            // 
            this.ContentNoneRadioButton.AutoSize = true;
            this.ContentNoneRadioButton.Checked = true;
            this.ContentNoneRadioButton.Location = new System.Drawing.Point(6, 19);
            this.ContentNoneRadioButton.Name = "ContentNoneRadioButton";
            this.ContentNoneRadioButton.Size = new System.Drawing.Size(51, 17);
            this.ContentNoneRadioButton.TabIndex = 0;
            this.ContentNoneRadioButton.TabStop = true;
            this.ContentNoneRadioButton.Text = "None";
            this.ContentNoneRadioButton.UseVisualStyleBackColor = true;
            // 
            // PublishingHtmlDialog
            // 
            this.AcceptButton = null;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(378, 270);
            this.Controls.Add(this.IncludeContentGroupBox);
            this.Controls.Add(this.SizingGroupBox);
            this.Controls.Add(this.ViewAfterPublishingCheckBox);
            this.Controls.Add(this.UseAbsolutePathCheckBox);
            this.Name = "PublishingHtmlDialog";
            this.Text = "Publish";
            this.Load += new System.EventHandler(this.PublishingHtmlDialog_Load);
            this.Controls.SetChildIndex(this.NextButton, 0);
            this.Controls.SetChildIndex(this.m_OKCommandButton, 0);
            this.Controls.SetChildIndex(this.m_FolderNameTextBox, 0);
            this.Controls.SetChildIndex(this.m_BrowseCommandButton, 0);
            this.Controls.SetChildIndex(this.UseAbsolutePathCheckBox, 0);
            this.Controls.SetChildIndex(this.ViewAfterPublishingCheckBox, 0);
            this.Controls.SetChildIndex(this.m_CancelCommandButton, 0);
            this.Controls.SetChildIndex(this.m_HelpCommandButton, 0);
            this.Controls.SetChildIndex(this.SizingGroupBox, 0);
            this.Controls.SetChildIndex(this.IncludeContentGroupBox, 0);
            this.SizingGroupBox.ResumeLayout(false);
            this.SizingGroupBox.PerformLayout();
            this.IncludeContentGroupBox.ResumeLayout(false);
            this.IncludeContentGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion


        private void PublishingHtmlDialog_Load(object sender, EventArgs arguments)
        {
            // OK and NextButton share a location, so OK is brought to the front to be the visible,
            // clickable one.
            this.OKCommandButton.BringToFront();
            // Default output is Page1.html in the user's Personal (documents) folder.
            this.FolderNameTextBox.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @PublishingHtmlDialog.Page1;

            this.MobilizerHeightTextbox.Text = this.m_MobilizerHeight.ToString();
            this.MobilizerWidthTextbox.Text = this.m_MobilizerWidth.ToString();
        }

        /// <summary>
        /// Returns false if the name holds any character from Path.GetInvalidPathChars or two or
        /// more colons. For example "C:\out\Page1.html" has one colon and passes, while
        /// "C:\a:b.html" has two and fails.
        /// </summary>
        private bool IsPathValid(string name)
        {
            bool valid = true;

            foreach (char chr in Path.GetInvalidPathChars())
            {
                if (name.IndexOf(chr) >= 0)
                {
                    valid = false;
                    break;
                }
            }

            // Matches each colon separately, so Count is the number of colons in the name.
            Regex reg = new Regex("[:]");
            if (reg.Matches(name, 0).Count >= 2)
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// When Autofit is checked the size boxes are disabled. Either way they are reset to the
        /// stored values, which throws away edits not yet accepted on LostFocus; the stored size is
        /// still sent with the event.
        /// </summary>
        private void AutofitCheckbox_CheckedChanged(object sender, EventArgs unused)
        {
            this.MobilizerHeightTextbox.Enabled = !this.AutofitCheckbox.Checked;
            this.MobilizerWidthTextbox.Enabled = !this.AutofitCheckbox.Checked;
            this.MobilizerHeightTextbox.Text = this.m_MobilizerHeight.ToString();
            this.MobilizerWidthTextbox.Text = this.m_MobilizerWidth.ToString();
        }

        /// <summary>
        /// Valid text updates the stored width. Invalid text shows an error and puts back the last
        /// good value, for example "50" is below 100, so the box returns to "700" by default.
        /// </summary>
        private void MobilizerWidthTextbox_LostFocus(object sender, EventArgs unused)
        {
            if (this.IsNumericValueValid(this.MobilizerWidthTextbox.Text))
            {
                // Cannot throw here, because IsNumericValueValid has just parsed the same text as
                // an int.
                this.m_MobilizerWidth = Convert.ToInt32(this.MobilizerWidthTextbox.Text);
            }
            else
            {
                this.DisplayError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.PublishInvalidMobilizerWidth);
                this.MobilizerWidthTextbox.Text = this.m_MobilizerWidth.ToString();
            }
        }

        /// <summary>
        /// Same accept-or-restore rule as the width box, applied to the stored height.
        /// </summary>
        private void MobilizerHeightTextbox_LostFocus(object sender, EventArgs unused)
        {
            if (this.IsNumericValueValid(this.MobilizerHeightTextbox.Text))
            {
                this.m_MobilizerHeight = Convert.ToInt32(this.MobilizerHeightTextbox.Text);
            }
            else
            {
                this.DisplayError(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.PublishInvalidMobilizerHeight);
                this.MobilizerHeightTextbox.Text = this.m_MobilizerHeight.ToString();
            }
        }

        /// <summary>
        /// Returns false for null, empty, non-integer or out-of-range text. For example "2500" is
        /// above the maximum, "abc" throws FormatException, and "99999999999" throws
        /// OverflowException, and each gives false.
        /// </summary>
        private bool IsNumericValueValid(string numbericValue)
        {
            bool valid = true;
            try
            {
                // Short-circuit order keeps null and empty text away from int.Parse, so only
                // format and overflow errors need catching.
                if (numbericValue == null ||
                    numbericValue == string.Empty ||
                    int.Parse(numbericValue) < PublishingHtmlDialog.MobilizerMinimumValue ||
                    int.Parse(numbericValue) > PublishingHtmlDialog.MobilizerMaximumValue)
                {
                    valid = false;
                }
            }
            catch (FormatException)
            {
                valid = false;
            }
            catch (OverflowException)
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Both answers start as Yes, so a missing file needs no prompt. If the directory does not
        /// exist it is created and no overwrite questions are asked. Publishing goes ahead only if
        /// both answers stay Yes and the output file is not read-only.
        /// </summary>
        private void DoPublish(string filePath,string fileName)
        {
            DialogResult overwriteHTMLResult = DialogResult.Yes;
            DialogResult overwriteFilesResult = DialogResult.Yes;

            //If the directory exists
            if (Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                //check to see if there is a previous HTML file
                if (File.Exists(filePath))
                {
                    overwriteHTMLResult = MessageBox.Show(string.Format(RallaLia.PKM.JulietApplication.Resources.Strings.WarningMessages.PublishOverwriteHtml, filePath), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                }

                if (overwriteHTMLResult == DialogResult.Yes)
                {
                    if (this.Content3KORadioButton.Checked)
                    {
                        // The knowledge object keeps its file name but is placed beside the
                        // output, for example D:\m\car.3ko with C:\out\Page1.html gives
                        // C:\out\car.3ko.
                        string KoPath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileName(this.KnowledgeObjectFilename));
                        //Check to see if there is a previous KO at the location
                        if (File.Exists(KoPath) && (File.GetAttributes(KoPath) & FileAttributes.ReadOnly) != 0)
                        {
                            DisplayError(string.Format(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.FileIsReadOnly, KoPath));
                            // A No here stops publishing without closing, so the user can pick
                            // another destination.
                            overwriteFilesResult = DialogResult.No;
                        }
                        else if (File.Exists(KoPath))
                        {
                            overwriteFilesResult = MessageBox.Show(RallaLia.PKM.JulietApplication.Resources.Strings.WarningMessages.PublishOverwriteThreeKO, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        }
                    }
                    else if (this.ContentDKORadioButton.Checked)
                    {
                        //check to see if there is previous content at the location
                        string parentDestination = Path.Combine(Path.GetDirectoryName(filePath), @PublishingHtmlDialog.ContentDirectory);

                        if (File.Exists(parentDestination) || Directory.Exists(parentDestination))
                        {
                             overwriteFilesResult = MessageBox.Show(RallaLia.PKM.JulietApplication.Resources.Strings.WarningMessages.PublishOverwriteDKO, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        }
                    }
                }
            }
            else
            {
                // Created before the final checks, so it remains even if publishing is then
                // refused.
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }


            // Any No answer leaves the dialog open and publishes nothing.
            if (overwriteHTMLResult == DialogResult.Yes && overwriteFilesResult == DialogResult.Yes)
            {
                //check to see if the file is read-only only if the file exists
                if (!File.Exists(filePath) || (File.GetAttributes(filePath) & FileAttributes.ReadOnly) == 0)
                {
                    bool isValidToPublish = true;

                    // must enforce DKOs for publishing
                    string dkoFilename = null;
                    if (this.ContentDKORadioButton.Checked) 
                    {
                        // A null result means no usable DKO exists. The user is warned, and the
                        // dialog closes with DialogResult.Abort.
                        dkoFilename = KOExpander.FindValidDKO(this.KnowledgeObjectFilename);
                        if (dkoFilename != null) 
                        {
                            isValidToPublish = true;
                        }
                        else
                        {
                            isValidToPublish = false;
                            MessageBox.Show(RallaLia.PKM.JulietApplication.Resources.Strings.WarningMessages.MustSaveToCreateDKO, 
                                Application.ProductName, 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Warning);
                        }
                    }

                    if (isValidToPublish)
                    {
                        PublishHTMLEventArguments.PublishHTMLArgumentValues values = new PublishHTMLEventArguments.PublishHTMLArgumentValues();
                        values.ConfigurationName = this.ConfigurationName;
                        values.KnowledgeObjectFilePath = this.KnowledgeObjectFilename;
                        values.UseAbsolutPath = this.UseAbsolutePathCheckBox.Checked;
                        values.PreviewAfterPublish = this.ViewAfterPublishingCheckBox.Checked;
                        values.OutputFilepath = filePath;
                        values.DKOFilename = dkoFilename;

                        if (this.ContentNoneRadioButton.Checked)
                        {
                            values.IncludedContent = PublishHTMLEventArguments.IncludedContentType.None;
                        }
                        else if (this.Content3KORadioButton.Checked)
                        {
                            values.IncludedContent = PublishHTMLEventArguments.IncludedContentType.ThreeKO;
                        }
                        else if (this.ContentDKORadioButton.Checked)
                        {
                            values.IncludedContent = PublishHTMLEventArguments.IncludedContentType.DKO;
                        }

                        // The stored fields are sent even when Autofit is checked, and the
                        // IsAutoFitRequired flag travels with them.
                        values.MobilizerSize = new Size(this.m_MobilizerWidth, this.m_MobilizerHeight);
                        values.IsAutoFitRequired = this.AutofitCheckbox.Checked;

                        PublishHTMLEventArguments e = new PublishHTMLEventArguments(values);

                        // Subscribers must be attached before OK is clicked, because the delegate
                        // field is invoked directly.
                        this.m_onPublishHTMLHandler(this, e);
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        DialogResult = DialogResult.Abort;
                    }

                    // Reached both after a successful publish (OK) and after a missing DKO
                    // (Abort).
                    Close();
                }
                else
                {
                    DisplayError(string.Format(RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.FileIsReadOnly, filePath));
                }
            }
        }

        private void DisplayError(string message)
        {
            // Owned by this dialog, so the message box is modal to it.
            MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        #region Inner Classes

        /// <summary>
        /// This class holds the event argumnets values for the HTML publish event.
        /// </summary>
        public class PublishHTMLEventArguments
        {
            /// <summary>
            /// Holds the struct handed to the constructor; because it is a value type, the Values
            /// getter returns a copy and changes to that copy do not change the arguments.
            /// </summary>
            private PublishHTMLArgumentValues m_Values;

            /// <summary>
            /// One value per content radio button: None, 3KO or DKO.
            /// </summary>
            public enum IncludedContentType
            {
                None = 0,
                ThreeKO = 1,
                DKO = 2
            }

            /// <summary>
            /// Filled in by DoPublish. DKOFilename stays null unless the DKO option was chosen.
            /// </summary>
            public struct PublishHTMLArgumentValues 
            {
                public string ConfigurationName;
                public string KnowledgeObjectFilePath;
                public string DKOFilename;
                public IncludedContentType IncludedContent;
                public bool UseAbsolutPath;
                public bool PreviewAfterPublish;
                public string OutputFilepath;
                public Size MobilizerSize;
                public bool IsAutoFitRequired;
            }

            public PublishHTMLEventArguments(PublishHTMLArgumentValues values)
            {
                m_Values = values;
            }

            public PublishHTMLArgumentValues Values
            {
                get { return m_Values; }
            }
        }
		#endregion Inner Classes

        #region Delegates

        /// <summary>
        /// Signature for subscribers of OnPublishHTMLHandler; the source is the dialog itself.
        /// </summary>
        public delegate void PublishHTMLHandler(object source,PublishHTMLEventArguments eventArguments);

        #endregion Delegates
	}
}
