using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.ComponentModel;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using Messages = RallaLia.PKM.Animation.Resources.Strings.Messages;
using RallaLia.PKM.Framework.Help;

namespace RallaLia.PKM.Animation.Export.Exporters.AVI
{
	/// <summary>
	/// Represents the options dialog for exporting an animation (.n3d) file
	/// to an animation (.avi) file.
	/// </summary>
	public class AVIOptionsDialog : System.Windows.Forms.Form
	{
		private static readonly int MinimumFrameRate = 1;
		private static readonly int MaximumFrameRate = 60;

		private static readonly string TextPropertyName = "Text";
		private static readonly string ValuePropertyName = "Value";

		private static readonly string FrameRatePropertyName = "FrameRate";
		private static readonly string TargetWidthPropertyName = "TargetWidth";
		private static readonly string TargetHeightPropertyName = "TargetHeight";

		/// <summary>
		/// One or two digits with optional surrounding spaces. The range from 1 to 60 is checked
		/// separately, so "00" and "99" match this pattern but are still rejected.
		/// </summary>
		private static readonly string FrameRateRegexString = @"^\s*(?<FrameRate>[0-9]{1,2})\s*$";
		private static readonly string FrameRateRegexGroupName = "FrameRate";

		private static readonly string AviExportHelpAnchor = "exporting-an-animation-to-avi";

		[System.Runtime.InteropServices.DllImport("winmm.dll")]
		static extern int PlaySound(string pszSound, IntPtr hmod, int falgs);

		#region Constructor
		/// <summary>
		/// Creates a new instance of the <see cref="AVIOptionsDialog"/> class.
		/// </summary>
		public AVIOptionsDialog()
		{
			InitializeComponent();
		}
		#endregion

		#region Object properties
		/// <summary>
		/// Gets or sets the <see cref="AVISettings"/> object that is used to store the
		/// user's settings for exporting to AVI.
		/// </summary>
		internal AVISettings AVISettings
		{
			get { return m_OriginalSettings; }
			set
			{
				Precondition.ArgumentNotNull(value, "value");
				m_OriginalSettings = value;

				// Work on a copy of the settings
				m_Settings = m_OriginalSettings.Clone() as AVISettings;
				// Bindings are rebuilt on every assignment, so setting new settings redirects all
				// controls to the new copy.
				BindSettings(m_Settings);
			}
		}
		
		/// <summary>
		/// Gets or sets the key of the event hub responsible for triggering the dialog's
		/// component events.
		/// </summary>
		internal object EventHubKey
		{
			get { return m_EventHubKey; }
			set { m_EventHubKey = value; }
		}

		/// <summary>
		/// Gets or sets the maximum width of the exported animation.
		/// </summary>
		internal int MaxWidth
		{
			// Lowering the maximum also clamps the current value, because NumericUpDown enforces
			// its range.
			get { return (int) m_WidthUpDown.Maximum; }
			set { m_WidthUpDown.Maximum = value; }
		}
        
		/// <summary>
		/// Gets or sets the maximum height of the exported animation.
		/// </summary>
		internal int MaxHeight
		{
			get { return (int) m_HeightUpDown.Maximum; }
			set { m_HeightUpDown.Maximum = value; }
		}

		/// <summary>
		/// Gets or sets the default directory to show the files in.
		/// </summary>
		internal string InitialDirectory
		{
			get { return m_InitialDirectory; }
			set { m_InitialDirectory = value; }
		}
		#endregion

		#region Overriders
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		/// <see langword="true"/> if the component is being disposed, <see langword="false"/> if
		/// it is being garbage collected.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (m_OriginalSettings != null)
				{
					m_OriginalSettings = null;
				}
				if (m_Settings != null)
				{
					m_Settings = null;
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Handles escape key.
		/// </summary>
		/// <param name="keyData"><see cref="Keys"/> for which this method is invoked.</param>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// In the case of dialog abortation by Escape key,
			// validation of all controls has to be omitted.
			if((keyData & Keys.KeyCode) == Keys.Escape)
			{
				// Turning off validation on the combo box lets Escape close the dialog even while
				// it holds an invalid frame rate. Otherwise Validating would cancel the close and
				// show the error.
				if(this.CancelButton != null)
				{
					// Exclude frame rate control from validation.
					m_FrameRateComboBox.CausesValidation = false;
					this.CancelButton.PerformClick(); 
				}
			}
			return base.ProcessDialogKey(keyData);
		}
		#endregion
		
		#region Private methods
		/// <summary>
		/// Occures when the dialog is loaded.
		/// </summary>
		/// <param name="sender">The control that generated the event (i.e., this dialog)</param>
		/// <param name="e">The event arguments of the event</param>
		private void OnLoadEvent(object sender, EventArgs e)
		{
			// AVISettings and EventHubKey must both be assigned before the dialog is shown.
			Precondition.ObjectNotNull(m_Settings, "m_Settings");
			Precondition.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
		}

		/// <summary>
		/// Occures when user wants to export convert the value of <see cref="AVIOptionsDialog.m_FrameRateComboBox"/>
		/// to a binding handled by <see cref="AVIOptionsDialog.m_FrameRateBinding"/>.
		/// </summary>
		/// <param name="sender">The object that generated the event (i.e., <see cref="AVIOptionsDialog.m_FrameRateBinding"/>)</param>
		/// <param name="e">The event arguments of the event</param>
		private void OnFrameRateBindingParse(object sender, ConvertEventArgs e)
		{
			Precondition.Argument(e.DesiredType == typeof(int), "The desired binding type is incorrect");
			// Parse runs only after the Validating handler has passed, so an invalid text here
			// breaks that order.
			Precondition.Check(ValidateFrameRate(m_FrameRateComboBox.Text), "The frame rate value is invalid");

			e.Value = this.GetValidatedFrameRate(m_FrameRateComboBox.Text);
		}

		/// <summary>
		/// Occures when user wants to validate the contents of <see cref="AVIOptionsDialog.m_FrameRateComboBox"/>.
		/// </summary>
		/// <param name="sender">The control that generated the event (i.e., <see cref="AVIOptionsDialog.m_FrameRateComboBox"/>)</param>
		/// <param name="e">The event arguments of the event</param>
		private void OnFrameRateComboBoxValidating(object sender, CancelEventArgs e)
		{
			if(!ValidateFrameRate(m_FrameRateComboBox.Text))
			{
				// Cancelling keeps focus on the combo box until the rate is valid.
				e.Cancel = true;
				ShowMessageBox(Messages.AVIExportInvalidFrameRateMessage);
				// Reset the old value
				m_FrameRateComboBox.Text = m_Settings.FrameRate.ToString();
				m_FrameRateComboBox.Select(0, m_FrameRateComboBox.Text.Length);
			}
		}

		/// <summary>
		/// Occures when the user wants to get some help information.
		/// </summary>
		/// <param name="sender">The control that generated the event (i.e., <see cref="AVIOptionsDialog.m_HelpButton"/>)</param>
		/// <param name="e">The event arguments of the event</param>
		private void OnHelpButtonClick(object sender, EventArgs e)
		{
			HelpManager.Instance.ProcessHelpRequest(AviExportHelpAnchor);
		}

		/// <summary>
		/// Occures when the user wants to export the animation
		/// (i.e. wants to confirm the choice)
		/// </summary>
		/// <param name="sender">The control that generated the event (i.e., <see cref="AVIOptionsDialog.m_ExportButton"/>)</param>
		/// <param name="e">The event arguments of the event</param>
		private void OnExportButtonClick(object sender, EventArgs e)
		{
			// Odd sizes are allowed only after the user confirms the warning. Cancelling leaves
			// the dialog open to change the size.
			if(m_Settings.TargetWidth % 2 != 0 || m_Settings.TargetHeight % 2 != 0)
			{
				DialogResult = MessageBox.Show(
					this,
					Messages.AVIExportOddDimensionWarningMessage,
					Application.ProductName,
					MessageBoxButtons.OKCancel,
					MessageBoxIcon.Exclamation);

				if(DialogResult == DialogResult.Cancel)
				{
					DialogResult = DialogResult.None;
					return;
				}
			}

			// Choose the right directory
			m_SaveFileDialog.Filter = Messages.AVIExportTargetFileExtensionFilter;

			if(!string.IsNullOrEmpty(m_InitialDirectory) && Directory.Exists(m_InitialDirectory))
			{
				m_SaveFileDialog.InitialDirectory = m_InitialDirectory;
			}

			// A stored output location takes priority over InitialDirectory because it is applied
			// last.
			if(Directory.Exists(m_Settings.OutputLocation))
			{
				m_SaveFileDialog.InitialDirectory = m_Settings.OutputLocation;
			}

			m_SaveFileDialog.FileName = m_Settings.OutputFilename;

			// Reopens the save dialog until the user cancels or picks a file that passes the
			// access check, so an OK result always names a writable target.
			do 
			{
				DialogResult = m_SaveFileDialog.ShowDialog();

			} while(DialogResult == DialogResult.OK && !ValidateFileAccess(m_SaveFileDialog.FileName));

			if(DialogResult == DialogResult.OK)
			{
				// Update output path
				m_Settings.OutputFilename = m_SaveFileDialog.FileName;
				// Both the file name and its directory are kept, so the next export opens in the
				// same folder.
				m_Settings.OutputLocation = Path.GetDirectoryName(m_SaveFileDialog.FileName);
				// Update original settings
				m_OriginalSettings = m_Settings;
				// Return OK
                DialogResult = DialogResult.OK;
			}
			else
			{
				// None keeps the form open when the file dialog is cancelled, because DialogResult
				// was set to Cancel by the file dialog.
				DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// Validates the file to see if the user has access to it.
		/// </summary>
		/// <param name="fileName">The filename to validate.</param>
		/// <returns><see langword="bool"/> True when the user has the required rights, otherwise false.</returns>
		private bool ValidateFileAccess(string fileName)
		{
			Precondition.ArgumentNotNull(fileName, "fileName");
			Precondition.ArgumentNotEmpty(fileName, "fileName");

			// Doesn't exist, user is allowed
			if(!File.Exists(fileName))
			{
				// A missing file counts as writable. Whether its directory can be written is not
				// checked here.
				return true;
			}

			// Check if the file is read-only
			FileAttributes fileAttributes = File.GetAttributes(fileName);
			// A read-only file is rejected before any attempt to open it, and the user gets a
			// message naming the file.
			if((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				ShowMessageBox(
					this, 
					string.Format(Messages.AVIExportTargetFileReadonlyMessage, fileName));
				return false;
			}

			// Open the file to see if we can write to it
			FileStream fileStream = null;

			try
			{
				// Opening the existing file for read and write proves write access without
				// changing it. The stream is closed in the finally block, so the file is not left
				// locked.
				fileStream = File.Open(fileName, FileMode.Open, FileAccess.ReadWrite);
				return true;
			}
			catch(UnauthorizedAccessException)
			{
				ShowMessageBox(this, Messages.AVIExportTargetFileAccessDeniedMessaged);
				return false;
			}
			catch(IOException)
			{
				ShowMessageBox(this, Messages.AVIExportTargetFileAccessDeniedMessaged);
				return false;
			}
			finally
			{
				if(fileStream != null)
				{
					fileStream.Close();
				}
			}
		}

		/// <summary>
		/// Occures when a key gets pressed.
		/// </summary>
		/// <param name="sender">The control that generated the event (i.e., <see cref="AVIOptionsDialog.m_FrameRateComboBox"/>)</param>
		/// <param name="e">The event arguments of the event</param>
		private void OnFrameRateComboBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			switch(char.GetUnicodeCategory(e.KeyChar))
			{
				case System.Globalization.UnicodeCategory.DecimalDigitNumber:
				case System.Globalization.UnicodeCategory.Control:
					break;				
				default:
					// Only digits and control keys such as Backspace reach the combo box. Other
					// characters are dropped with a beep. Pasted text bypasses this check and is
					// caught by validation.
					e.Handled = true;
					this.SystemBeep();
					break;
			}
		}

		/// <summary>
		/// Occures when one of the <see cref="NumericUpDown"/> controls has to get validated.
		/// </summary>
		/// <param name="sender">The control that generated the event (i.e., <see cref="AVIOptionsDialog.m_HeightUpDown"/> or <see cref="AVIOptionsDialog.m_WidthUpDown"/>)</param>
		/// <param name="e">The event arguments of the event</param>
		private void OnSizeUpDownValidating(object sender, CancelEventArgs e)
		{
			NumericUpDown numericUpDown = (NumericUpDown) sender;
			// Snaps the typed size to the control's step, 8 for width and 2 for height, so
			// hand-typed values follow the same grid as the arrow buttons. The rounded value never
			// exceeds Maximum.
			numericUpDown.Value = this.RoundByIncrement(
				(int) numericUpDown.Value,
				(int) Math.Round(numericUpDown.Increment),
				(int) numericUpDown.Maximum);
		}
		
		/// <summary>
		/// Invokes an event, specified by type.
		/// </summary>
		/// <param name="eventType">The type of event to invoke.</param>
		/// <param name="eventArguments">The <see cref="IEventArgument"/> passed to the event.</param>
		private void InvokeEvent(Type eventType, IEventArgument eventArguments)
		{
			// The hub is looked up on each call, so the key can change between invocations.
			Precondition.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
			EventHub eventHub = EventHubController.Instance[m_EventHubKey];
			Precondition.ObjectNotNull(eventHub, "eventHub");
			// Invoke event
			eventHub.Events[eventType].Invoke(this, eventArguments);
		}

		/// <summary>
		/// Binds this <see cref="AVIOptionsDialog"/> to the specified settings object.
		/// </summary>
		/// <param name="settings">The settings to bind this <see cref="AVIOptionsDialog"/> to.</param>
		private void BindSettings(AVISettings settings)
		{
			// Frame Rate
			m_FrameRateBinding = new Binding(
				TextPropertyName,
				settings,
				FrameRatePropertyName);
			m_FrameRateBinding.Parse +=
				new ConvertEventHandler(OnFrameRateBindingParse);

			// Target Width
			m_WidthUpDown.DataBindings.Clear();
			m_WidthUpDown.DataBindings.Add(
				ValuePropertyName,
				settings,
				TargetWidthPropertyName,
				true,
				DataSourceUpdateMode.OnValidation);
			// Target Height
			m_HeightUpDown.DataBindings.Clear();
			m_HeightUpDown.DataBindings.Add(
				ValuePropertyName,
				settings,
				TargetHeightPropertyName,
				true,
				DataSourceUpdateMode.OnValidation);

			// Frame Rate (custom binding)
			m_FrameRateComboBox.DataBindings.Clear();
			m_FrameRateComboBox.DataBindings.Add(m_FrameRateBinding);
			// Sets the text directly so the combo box shows the bound rate at once, not its
			// design-time value.
			m_FrameRateComboBox.Text = settings.FrameRate.ToString();
		}

		/// <summary>
		/// Validates a frame rate.
		/// </summary>
		/// <param name="frameRateToValidate">The frame rate to validate.</param>
		/// <returns>
		/// True if the frame rate has a valid format. False otherwise.
		/// </returns>
		private bool ValidateFrameRate(string frameRateToValidate)
		{
			Precondition.ArgumentNotNull(frameRateToValidate, "frameRateToValidate");
			Regex frameRateRegex = new Regex(FrameRateRegexString, RegexOptions.Compiled);
			if(!frameRateRegex.IsMatch(frameRateToValidate))
			{
				return false;
			}
			Match frameRateMatch = frameRateRegex.Match(frameRateToValidate);
			int frameRateValue = int.Parse(frameRateMatch.Groups[FrameRateRegexGroupName].Value);
			// Both limits are inclusive: 1 and 60 pass, 0 and 61 do not.
			if(frameRateValue>=MinimumFrameRate && frameRateValue <= MaximumFrameRate)
			{
				return true;
			}
			return false;
		}
        
		/// <summary>
		/// Gets the frame rate in a validated form (i.e. prepares it for saving to settings)
		/// </summary>
		/// <param name="frameRateString">The frame rate in string presentation</param>
		/// <returns>Validated frame rate value</returns>
		private int GetValidatedFrameRate(string frameRateString)
		{
			Precondition.ArgumentNotNull(frameRateString, "frameRateString");
			Precondition.Check(ValidateFrameRate(frameRateString), "The frame rate has to be validated first");

			Regex frameRateRegex = new Regex(FrameRateRegexString, RegexOptions.Compiled);
			Match frameRateMatch = frameRateRegex.Match(frameRateString);
			return (int.Parse(frameRateMatch.Groups[FrameRateRegexGroupName].Value));
		}
        
		/// <summary>
		/// Returns the rounded number which is multiple by the specific increment.
		/// </summary>
		/// <param name="number">Number which should be rounded.</param>
		/// <param name="increment">Increment to which number should be rounded.</param>
		/// <param name="maximum">Maximal limit which should not be exceeded.</param>
		/// <returns>Updated (rounded) number.</returns>
		private int RoundByIncrement(int number, int increment, int maximum)
		{
			// Values already on a multiple of the increment, the maximum included, are returned
			// unchanged. An increment of zero would throw a division error here.
			if(number % increment != 0)
			{
				// Rounds up to the next multiple of the increment; for example 101 with increment
				// 8 becomes 104. If that passes the maximum, it steps back one multiple, so 3999
				// with increment 8 and maximum 4000 first gives 4000 and is kept. With increment 8
				// and maximum 3998, 3997 gives 4000, which is then cut back to 3992.
				number = increment * (number/increment + 1);
				// In case of when maximal limit exceeded 
				if(number > maximum)
				{
					// In this case simple recount (round) number once more. 
					// This time via the rounding down mechanism
					number = increment * (number/increment - 1);
				}
			}
			return number;
		}
		
		/// <summary>
		/// Displays a message box with one OK button.
		/// </summary>
		/// <param name="text">Message text.</param>
		private void ShowMessageBox(string text)
		{
			ShowMessageBox(this, text);
		}
        
		/// <summary>
		/// Display a message box with one OK button.
		/// </summary>
		/// <param name="owner">A <see cref="IWin32Window"/> that represents the owner of the message box.</param>
		/// <param name="text">Message text.</param>
		private void ShowMessageBox(IWin32Window owner, string text)
		{
			MessageBox.Show(
				owner,
				text,
				Application.ProductName,
				MessageBoxButtons.OK,
				MessageBoxIcon.Information);
		}
		
		/// <summary>
		/// Plays the system beep sound (i.e. Default beep).
		/// </summary>
		private void SystemBeep()
		{
			// The flags are passed to PlaySound as a single combined value.
			PlaySound(".Default", System.IntPtr.Zero, 0x00012001);
		}
		#endregion		
	
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_OutputGroup = new System.Windows.Forms.GroupBox();
			this.m_HeightUpDown = new System.Windows.Forms.NumericUpDown();
			this.m_WidthUpDown = new System.Windows.Forms.NumericUpDown();
			this.m_WidthHeightXLabel = new System.Windows.Forms.Label();
			this.m_InputSizeInfoLabel = new System.Windows.Forms.Label();
			this.m_FrameRateInfoLabel = new System.Windows.Forms.Label();
			this.m_FrameRateComboBox = new System.Windows.Forms.ComboBox();
			this.m_ExportButton = new System.Windows.Forms.Button();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.m_HelpButton = new System.Windows.Forms.Button();
			this.m_SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.m_OutputGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_HeightUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_WidthUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// m_OutputGroup
			// 
			this.m_OutputGroup.Controls.Add(this.m_HeightUpDown);
			this.m_OutputGroup.Controls.Add(this.m_WidthUpDown);
			this.m_OutputGroup.Controls.Add(this.m_WidthHeightXLabel);
			this.m_OutputGroup.Controls.Add(this.m_InputSizeInfoLabel);
			this.m_OutputGroup.Controls.Add(this.m_FrameRateInfoLabel);
			this.m_OutputGroup.Controls.Add(this.m_FrameRateComboBox);
			this.m_OutputGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_OutputGroup.Location = new System.Drawing.Point(16, 16);
			this.m_OutputGroup.Name = "m_OutputGroup";
			this.m_OutputGroup.Size = new System.Drawing.Size(280, 88);
			this.m_OutputGroup.TabIndex = 0;
			this.m_OutputGroup.TabStop = false;
			this.m_OutputGroup.Text = "Output";
			// 
			// m_HeightUpDown
			// 
			this.m_HeightUpDown.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.m_HeightUpDown.Increment = new System.Decimal(new int[] {2, 0, 0, 0});
			this.m_HeightUpDown.Location = new System.Drawing.Point(208, 19);
			this.m_HeightUpDown.Maximum = new System.Decimal(new int[] {4000, 0, 0, 0});
			this.m_HeightUpDown.Minimum = new System.Decimal(new int[] {100, 0, 0, 0});
			this.m_HeightUpDown.Name = "m_HeightUpDown";
			this.m_HeightUpDown.Size = new System.Drawing.Size(56, 20);
			this.m_HeightUpDown.TabIndex = 2;
			this.m_HeightUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.m_HeightUpDown.Value = new System.Decimal(new int[] {100, 0, 0, 0});
			this.m_HeightUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnSizeUpDownValidating);
			// 
			// m_WidthUpDown
			// 
			this.m_WidthUpDown.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.m_WidthUpDown.Increment = new System.Decimal(new int[] {8, 0, 0, 0});
			this.m_WidthUpDown.Location = new System.Drawing.Point(128, 19);
			this.m_WidthUpDown.Maximum = new System.Decimal(new int[] {4000, 0, 0, 0});
			this.m_WidthUpDown.Minimum = new System.Decimal(new int[] {100, 0, 0, 0});
			this.m_WidthUpDown.Name = "m_WidthUpDown";
			this.m_WidthUpDown.Size = new System.Drawing.Size(56, 20);
			this.m_WidthUpDown.TabIndex = 1;
			this.m_WidthUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.m_WidthUpDown.Value = new System.Decimal(new int[] {100, 0, 0, 0});
			this.m_WidthUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnSizeUpDownValidating);
			// 
			// m_WidthHeightXLabel
			// 
			this.m_WidthHeightXLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_WidthHeightXLabel.Location = new System.Drawing.Point(190, 19);
			this.m_WidthHeightXLabel.Name = "m_WidthHeightXLabel";
			this.m_WidthHeightXLabel.Size = new System.Drawing.Size(13, 16);
			this.m_WidthHeightXLabel.TabIndex = 1;
			this.m_WidthHeightXLabel.Text = "x";
			this.m_WidthHeightXLabel.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// m_InputSizeInfoLabel
			// 
			this.m_InputSizeInfoLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_InputSizeInfoLabel.Location = new System.Drawing.Point(16, 24);
			this.m_InputSizeInfoLabel.Name = "m_InputSizeInfoLabel";
			this.m_InputSizeInfoLabel.Size = new System.Drawing.Size(72, 15);
			this.m_InputSizeInfoLabel.TabIndex = 0;
			this.m_InputSizeInfoLabel.Text = "Video size:";
			// 
			// m_FrameRateInfoLabel
			// 
			this.m_FrameRateInfoLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_FrameRateInfoLabel.Location = new System.Drawing.Point(16, 56);
			this.m_FrameRateInfoLabel.Name = "m_FrameRateInfoLabel";
			this.m_FrameRateInfoLabel.Size = new System.Drawing.Size(160, 16);
			this.m_FrameRateInfoLabel.TabIndex = 0;
			this.m_FrameRateInfoLabel.Text = "Frame rate (fps):";
			// 
			// m_FrameRateComboBox
			// 
			this.m_FrameRateComboBox.Items.AddRange(new object[] {
			 												   "5",
			 												   "10",
			 												   "15",
			 												   "20",
			 												   "25",
			 												   "30"});
			this.m_FrameRateComboBox.Location = new System.Drawing.Point(208, 54);
			this.m_FrameRateComboBox.Name = "m_FrameRateComboBox";
			this.m_FrameRateComboBox.Size = new System.Drawing.Size(56, 21);
			this.m_FrameRateComboBox.TabIndex = 3;
			this.m_FrameRateComboBox.Text = "20";
			this.m_FrameRateComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnFrameRateComboBoxValidating);
			this.m_FrameRateComboBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnFrameRateComboBoxKeyPress);
			// 
			// m_ExportButton
			// 
			this.m_ExportButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_ExportButton.Location = new System.Drawing.Point(16, 112);
			this.m_ExportButton.Name = "m_ExportButton";
			this.m_ExportButton.Size = new System.Drawing.Size(88, 23);
			this.m_ExportButton.TabIndex = 4;
			this.m_ExportButton.Text = "&Export...";
			this.m_ExportButton.Click += new System.EventHandler(this.OnExportButtonClick);
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.CausesValidation = false;
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_CancelButton.Location = new System.Drawing.Point(112, 112);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.Size = new System.Drawing.Size(88, 23);
			this.m_CancelButton.TabIndex = 5;
			this.m_CancelButton.Text = "Cancel";
			// 
			// m_HelpButton
			// 
			this.m_HelpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.m_HelpButton.Location = new System.Drawing.Point(208, 112);
			this.m_HelpButton.Name = "m_HelpButton";
			this.m_HelpButton.Size = new System.Drawing.Size(88, 23);
			this.m_HelpButton.TabIndex = 6;
			this.m_HelpButton.Text = "&Help";
			this.m_HelpButton.Click += new System.EventHandler(this.OnHelpButtonClick);
			// 
			// m_SaveFileDialog
			// 
			this.m_SaveFileDialog.DefaultExt = "avi";
			this.m_SaveFileDialog.Title = "Export";
			// 
			// AVIOptionsDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_CancelButton;
			this.ClientSize = new System.Drawing.Size(306, 144);
			this.Controls.Add(this.m_ExportButton);
			this.Controls.Add(this.m_OutputGroup);
			this.Controls.Add(this.m_CancelButton);
			this.Controls.Add(this.m_HelpButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AVIOptionsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export to AVI";
			this.Load += new System.EventHandler(this.OnLoadEvent);
			this.m_OutputGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_HeightUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_WidthUpDown)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Data Members
		private System.Windows.Forms.Button m_ExportButton;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.Button m_HelpButton;
		private System.Windows.Forms.Label m_InputSizeInfoLabel;
		private System.Windows.Forms.Label m_WidthHeightXLabel;
		private System.Windows.Forms.Label m_FrameRateInfoLabel;
		private System.Windows.Forms.ComboBox m_FrameRateComboBox;
		private System.Windows.Forms.SaveFileDialog m_SaveFileDialog;
		private System.Windows.Forms.GroupBox m_OutputGroup;
		private System.Windows.Forms.NumericUpDown m_HeightUpDown;
		private System.Windows.Forms.NumericUpDown m_WidthUpDown;
		private System.ComponentModel.Container components;

		private object m_EventHubKey;
		private AVISettings m_OriginalSettings;
		private AVISettings m_Settings;
		private string m_InitialDirectory;
		private Binding m_FrameRateBinding;
		#endregion
	}
}
