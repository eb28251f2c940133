/*
 * A dialog lets the user pick a 3ko file, read as a zip archive, then choose one of the
 * configurations listed inside it and set two options. The Browse button fills the read-only name
 * box. That fires FileNameChangedHandler, which opens the archive and asks GetConfigurations for
 * the name attribute of each child of the configuration XML entry's root. It then fills the list
 * and enables OK only when at least one name was found. Dialog strings, entry names and attribute
 * names all come from the ResourceManager given to the constructor, and callers read FileName,
 * Configuration, AppendNotFoundMessage and Embed3ko after the dialog closes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace RallaLia.PKM.InsertExpress
{

	internal class KOSelector : System.Windows.Forms.Form
	{
		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			// Only managed disposal releases the components container, which owns the tooltip
			// created in InitializeComponent.
			if (disposing)
			{
				if ((components != null))
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.
		//Do not modify it using the code editor.
		private System.Windows.Forms.TextBox _m_FileNameBox;
		
		/// <summary>
		/// Assigning a new text box moves the TextChanged subscription from the old box to the new
		/// one, so the assignment in InitializeComponent is what connects FileNameChangedHandler;
		/// the browse and help buttons are wired the same way.
		/// </summary>
		private System.Windows.Forms.TextBox m_FileNameBox
		{
			get
			{
				return _m_FileNameBox;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = FileNameChangedHandler;
				if (_m_FileNameBox != null)
				{
					_m_FileNameBox.TextChanged -= eventHandler;
				}
				_m_FileNameBox = value;
				if (_m_FileNameBox != null)
				{
					_m_FileNameBox.TextChanged += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ListBox _m_ConfigurationListBox;
		
		private System.Windows.Forms.ListBox m_ConfigurationListBox
		{
			get
			{
				return _m_ConfigurationListBox;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_ConfigurationListBox = value;
			}
		}
		private System.Windows.Forms.Label _m_ConfigurationLabel;
		
		private System.Windows.Forms.Label m_ConfigurationLabel
		{
			get
			{
				return _m_ConfigurationLabel;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_ConfigurationLabel = value;
			}
		}
		private System.Windows.Forms.CheckBox _m_AddNotFoundCheckBox;
		
		private System.Windows.Forms.CheckBox m_AddNotFoundCheckBox
		{
			get
			{
				return _m_AddNotFoundCheckBox;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_AddNotFoundCheckBox = value;
			}
		}
		private System.Windows.Forms.Label _m_FileLabel;
		
		private System.Windows.Forms.Label m_FileLabel
		{
			get
			{
				return _m_FileLabel;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_FileLabel = value;
			}
		}
		private System.Windows.Forms.Button _m_OKButton;
		
		private System.Windows.Forms.Button m_OKButton
		{
			get
			{
				return _m_OKButton;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_OKButton = value;
			}
		}
		private System.Windows.Forms.Button _m_CancelButton;
		
		private System.Windows.Forms.Button m_CancelButton
		{
			get
			{
				return _m_CancelButton;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_CancelButton = value;
			}
		}
		private System.Windows.Forms.Button _m_BrowseButton;
		
		private System.Windows.Forms.Button m_BrowseButton
		{
			get
			{
				return _m_BrowseButton;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = BrowseButtonClickHandler;
				if (_m_BrowseButton != null)
				{
					_m_BrowseButton.Click -= eventHandler;
				}
				_m_BrowseButton = value;
				if (_m_BrowseButton != null)
				{
					_m_BrowseButton.Click += eventHandler;
				}
			}
		}
		private System.Windows.Forms.OpenFileDialog _m_OpenFileDialog;
		
		private System.Windows.Forms.OpenFileDialog m_OpenFileDialog
		{
			get
			{
				return _m_OpenFileDialog;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_OpenFileDialog = value;
			}
		}
		private System.Windows.Forms.RadioButton _m_LinkToFile;
		
		/// <summary>
		/// Checked by default in InitializeComponent and sharing the form with m_EmbedFile as a
		/// radio button, so Embed3ko reads false until the user picks embedding.
		/// </summary>
		internal virtual System.Windows.Forms.RadioButton m_LinkToFile
		{
			get
			{
				return _m_LinkToFile;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_LinkToFile = value;
			}
		}
		private System.Windows.Forms.RadioButton _m_EmbedFile;
		
		internal virtual System.Windows.Forms.RadioButton m_EmbedFile
		{
			get
			{
				return _m_EmbedFile;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_EmbedFile = value;
			}
		}
		private System.Windows.Forms.Panel _m_Separator;
		
		private System.Windows.Forms.Panel m_Separator
		{
			get
			{
				return _m_Separator;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_Separator = value;
			}
		}
		private System.Windows.Forms.Label _m_CopyrightLabel;
		
		private System.Windows.Forms.Label m_CopyrightLabel
		{
			get
			{
				return _m_CopyrightLabel;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_CopyrightLabel = value;
			}
		}
		private System.Windows.Forms.Button _m_HelpButton;
		
		private System.Windows.Forms.Button m_HelpButton
		{
			get
			{
				return _m_HelpButton;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = HelpButtonClickHandler;
				if (_m_HelpButton != null)
				{
					_m_HelpButton.Click -= eventHandler;
				}
				_m_HelpButton = value;
				if (_m_HelpButton != null)
				{
					_m_HelpButton.Click += eventHandler;
				}
			}
		}
		private System.Windows.Forms.ToolTip _m_ToolTip;
		
		private System.Windows.Forms.ToolTip m_ToolTip
		{
			get
			{
				return _m_ToolTip;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_m_ToolTip = value;
			}
		}
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Builds the controls and applies text, sizes and positions from the form's resource file
        /// by control name; the property assignments here also attach event handlers through the
        /// setters above. OK and Cancel carry DialogResult values and are the accept and cancel
        /// buttons, so clicking either closes the dialog with that result.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KOSelector));
            this.m_FileNameBox = new System.Windows.Forms.TextBox();
            this.m_BrowseButton = new System.Windows.Forms.Button();
            this.m_ConfigurationListBox = new System.Windows.Forms.ListBox();
            this.m_ConfigurationLabel = new System.Windows.Forms.Label();
            this.m_AddNotFoundCheckBox = new System.Windows.Forms.CheckBox();
            this.m_FileLabel = new System.Windows.Forms.Label();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_LinkToFile = new System.Windows.Forms.RadioButton();
            this.m_EmbedFile = new System.Windows.Forms.RadioButton();
            this.m_Separator = new System.Windows.Forms.Panel();
            this.m_CopyrightLabel = new System.Windows.Forms.Label();
            this.m_HelpButton = new System.Windows.Forms.Button();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_FileNameBox
            // 
            resources.ApplyResources(this.m_FileNameBox, "m_FileNameBox");
            this.m_FileNameBox.Name = "m_FileNameBox";
            this.m_FileNameBox.ReadOnly = true;
            // 
            // m_BrowseButton
            // 
            resources.ApplyResources(this.m_BrowseButton, "m_BrowseButton");
            this.m_BrowseButton.Name = "m_BrowseButton";
            // 
            // m_ConfigurationListBox
            // 
            resources.ApplyResources(this.m_ConfigurationListBox, "m_ConfigurationListBox");
            this.m_ConfigurationListBox.Name = "m_ConfigurationListBox";
            // 
            // m_ConfigurationLabel
            // 
            resources.ApplyResources(this.m_ConfigurationLabel, "m_ConfigurationLabel");
            this.m_ConfigurationLabel.Name = "m_ConfigurationLabel";
            // 
            // m_AddNotFoundCheckBox
            // 
            resources.ApplyResources(this.m_AddNotFoundCheckBox, "m_AddNotFoundCheckBox");
            this.m_AddNotFoundCheckBox.Name = "m_AddNotFoundCheckBox";
            // 
            // m_FileLabel
            // 
            this.m_FileLabel.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_FileLabel, "m_FileLabel");
            this.m_FileLabel.Name = "m_FileLabel";
            // 
            // m_OKButton
            // 
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.Name = "m_OKButton";
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_CancelButton, "m_CancelButton");
            this.m_CancelButton.Name = "m_CancelButton";
            // 
            // m_LinkToFile
            // 
            this.m_LinkToFile.Checked = true;
            resources.ApplyResources(this.m_LinkToFile, "m_LinkToFile");
            this.m_LinkToFile.Name = "m_LinkToFile";
            this.m_LinkToFile.TabStop = true;
            // 
            // m_EmbedFile
            // 
            resources.ApplyResources(this.m_EmbedFile, "m_EmbedFile");
            this.m_EmbedFile.Name = "m_EmbedFile";
            // 
            // m_Separator
            // 
            this.m_Separator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(106)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            resources.ApplyResources(this.m_Separator, "m_Separator");
            this.m_Separator.Name = "m_Separator";
            // 
            // m_CopyrightLabel
            // 
            resources.ApplyResources(this.m_CopyrightLabel, "m_CopyrightLabel");
            this.m_CopyrightLabel.Name = "m_CopyrightLabel";
            // 
            // m_HelpButton
            // 
            resources.ApplyResources(this.m_HelpButton, "m_HelpButton");
            this.m_HelpButton.Name = "m_HelpButton";
            // 
            // KOSelector
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.m_CancelButton;
            this.Controls.Add(this.m_HelpButton);
            this.Controls.Add(this.m_CopyrightLabel);
            this.Controls.Add(this.m_Separator);
            this.Controls.Add(this.m_EmbedFile);
            this.Controls.Add(this.m_LinkToFile);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_FileLabel);
            this.Controls.Add(this.m_AddNotFoundCheckBox);
            this.Controls.Add(this.m_ConfigurationLabel);
            this.Controls.Add(this.m_ConfigurationListBox);
            this.Controls.Add(this.m_BrowseButton);
            this.Controls.Add(this.m_FileNameBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "KOSelector";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		/// <summary>
		/// Source of every dialog string, filter, entry name and attribute name; only the
		/// ResourceManager constructor sets it, and the handlers and InitializeTooltips read it
		/// without a null check.
		/// </summary>
		private System.Resources.ResourceManager m_ResourceManager;

		public string FileName
		{
			get
			{
				return m_FileNameBox.Text;
			}
		}
		
		/// <summary>
		/// Returns the selected list entry as a string, or null while the list is empty or nothing
		/// is selected.
		/// </summary>
		public string Configuration
		{
			get
			{
				if (!Information.IsNothing(m_ConfigurationListBox.SelectedItem))
				{
					return Conversions.ToString(m_ConfigurationListBox.SelectedItem);
				}
				else
				{
					return null;
				}
			}
		}
		
		public bool AppendNotFoundMessage
		{
			get
			{
				return m_AddNotFoundCheckBox.Checked;
			}
		}
		
		public bool Embed3ko
		{
			get
			{
				return m_EmbedFile.Checked;
			}
		}



		/// <summary>
		/// Chaining to this() builds the controls first, so InitializeTooltips finds them already
		/// created.
		/// </summary>
		public KOSelector(System.Resources.ResourceManager resourceManager) : this()
		{
			m_ResourceManager = resourceManager;
			InitializeTooltips();
		}
		
		public KOSelector()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Preselects the current name in the file dialog when that file still exists; only an OK
		/// result writes the chosen path to the text box, and a changed path then fires
		/// FileNameChangedHandler.
		/// </summary>
		private void BrowseButtonClickHandler(object sender, EventArgs e)
		{
			m_OpenFileDialog.Title = m_ResourceManager.GetString(ResourceKeys.FILE_OPEN_TITLE);
			m_OpenFileDialog.Filter = m_ResourceManager.GetString(ResourceKeys.FILE_SELECT_FILTER);
			
			if (File.Exists(m_FileNameBox.Text))
			{
				m_OpenFileDialog.FileName = m_FileNameBox.Text;
			}
			
			if (m_OpenFileDialog.ShowDialog() == DialogResult.OK)
			{
				m_FileNameBox.Text = m_OpenFileDialog.FileName;
			}
		}
		
		private void FileNameChangedHandler(object sender, EventArgs e)
		{
			// Resetting first means every early exit leaves an empty list and a disabled OK
			// button; a path that does not exist shows no message at all.
			m_ConfigurationListBox.Items.Clear();
			m_ConfigurationListBox.SelectedIndex = -1;
			m_OKButton.Enabled = false;
			
			string filePath = m_FileNameBox.Text;
			
			if (File.Exists(filePath))
			{
				ZipFile zipFile;
				
				try
				{
					// A file that SharpZipLib cannot open as a zip archive reports the
					// invalid-file error and stops here.
					zipFile = new ZipFile(filePath);
				}
				catch (ICSharpCode.SharpZipLib.Zip.ZipException ex)
				{
					// SetProjectError and ClearProjectError keep the Visual Basic Err object in
					// step with the caught exception.
					ProjectData.SetProjectError(ex);
					DisplayError(ResourceKeys.INVALID_3KO_ERROR);
					ProjectData.ClearProjectError();
					return;
				}
				
				ArrayList configurations = GetConfigurations(zipFile);
				// The archive can be closed here because every name has already been copied into
				// the ArrayList.
				zipFile.Close();
				
				// Null means the configuration XML failed to parse, and zero means the entry was
				// missing or had no named children; both cases show the same error.
				if (Information.IsNothing(configurations) || configurations.Count <= 0)
				{
					DisplayError(ResourceKeys.INVALID_3KO_ERROR);
				}
				else
				{
					foreach (object currentConfiguration in configurations)
					{
						string configuration = Conversions.ToString(currentConfiguration);
						m_ConfigurationListBox.Items.Add(configuration);
					}
					
					// Preselecting the first name lets Configuration return a value as soon as OK
					// becomes enabled.
					m_ConfigurationListBox.SelectedIndex = 0;
					m_OKButton.Enabled = true;
				}
			}
		}
		
		/// <summary>
		/// Returns an empty list when the archive lacks the configuration entry, null when the
		/// entry is not well-formed XML, and otherwise the name attribute value of each direct
		/// child of the root. For example, a root with three child elements, two of them carrying
		/// the name attribute, yields a two-item list.
		/// </summary>
		private ArrayList GetConfigurations(ZipFile zipFile)
		{
			ArrayList configurations = new ArrayList();
			ZipEntry configSection = zipFile.GetEntry(m_ResourceManager.GetString(ResourceKeys.CONFIGURATION_FILENAME));
			bool exceptionThrown = false;
			
			if (!Information.IsNothing(configSection))
			{
				XmlDocument xmlConfigSection;
				Stream stream = zipFile.GetInputStream(configSection);
				xmlConfigSection = new XmlDocument();
				// With no resolver set, loading does not fetch external DTDs or entities
				// referenced by the entry.
				xmlConfigSection.XmlResolver = null;
				
				try
				{
					xmlConfigSection.Load(stream);
				}
				catch (XmlException ex)
				{
					ProjectData.SetProjectError(ex);
					configurations = null;
					exceptionThrown = true;
					ProjectData.ClearProjectError();
				}
				finally
				{
					// The entry stream is closed whether or not parsing succeeded.
					stream.Close();
				}
				
				if (!exceptionThrown)
				{
					foreach (XmlNode configNode in xmlConfigSection.DocumentElement.ChildNodes)
					{
						// Non-element children such as text or comments have no attribute
						// collection, so they are skipped along with elements that lack the name
						// attribute.
						XmlNode nameNode = Information.IsNothing(configNode.Attributes) ? null : configNode.Attributes.GetNamedItem(m_ResourceManager.GetString(ResourceKeys.CONFIG_ATTRIBUTE_NAME));
						
						if (!Information.IsNothing(nameNode))
						{
							configurations.Add(nameNode.Value);
						}
					}
				}
			}
			
			return configurations;
		}
		
		/// <summary>
		/// Tooltip texts come from m_ResourceManager, so this must run after the field is assigned.
		/// </summary>
		private void InitializeTooltips()
		{
			m_ToolTip.SetToolTip(m_LinkToFile, m_ResourceManager.GetString(ResourceKeys.LINK_TOOLTIP));
			m_ToolTip.SetToolTip(m_EmbedFile, m_ResourceManager.GetString(ResourceKeys.EMBED_TOOLTIP));
			m_ToolTip.SetToolTip(m_AddNotFoundCheckBox, m_ResourceManager.GetString(ResourceKeys.ADD_HELP_TOOLTIP));
		}
		
		/// <summary>
		/// Shows a warning box only when both the message key and the title key resolve; if either
		/// is missing, the error is dropped silently.
		/// </summary>
		private void DisplayError(string messageKey)
		{
			string message = m_ResourceManager.GetString(messageKey);
			string title = m_ResourceManager.GetString(ResourceKeys.MESSAGE_BOX_TITLE);
			
			if (!Information.IsNothing(message) & !Information.IsNothing(title))
			{
				MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
		
		private void HelpButtonClickHandler(object sender, EventArgs e)
		{
			// Builds the path from the executing assembly's folder, then the help subfolder, then
			// the file name from resources, so the lookup does not depend on the working
			// directory; a missing file is ignored.
			string helpFilePath = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), m_ResourceManager.GetString(ResourceKeys.HELP_DIRECTORY)), m_ResourceManager.GetString(ResourceKeys.HELP_FILENAME));
			
			if (File.Exists(helpFilePath))
			{
				Help.ShowHelp(this, helpFilePath);
			}
		}
	}
	
}
