/*
 * Hosts a Mobilizer control in a main window with File and Help menus, and opens a file chosen
 * from the menu or named on the command line. The constructor builds the controls and applies an
 * optional thread count from the application settings. It also subscribes to the Mobilizer's file
 * and configuration events so the title bar follows them. Command-line arguments are handled on
 * the first activation, not in the constructor. Both ways of opening a file reset the
 * configuration, set the file name, then take a configuration from an argument or from
 * SelectConfiguration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime;
using System.Windows.Forms;
using System.Threading;
using System.Configuration;

using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Mobilizer;

namespace ViewerForm
{
	public class ViewerForm : Form
	{
        #region Constants

        /// <summary>
        /// Key that TryParseThreadCountSetting looks up in appSettings.
        /// </summary>
        private static readonly string NumThreadCountSetting = "numThreadCount";

        /// <summary>
        /// Product name, file name and configuration, for example "Name - [a.3ko] - [Default]".
        /// </summary>
        private const string TITLEBAR_FORMAT = "{0} - [{1}] - [{2}]";

        #endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private MenuItem m_HelpMenu;
		private MenuItem m_HelpHelp;
		private MenuItem m_HelpSeperator;
		private MenuItem m_HelpAbout;
		private string[] m_CommandLineArguments;

		private MenuItem m_FileSeparator;
		private MenuItem m_FileMenu;
		private MenuItem m_FileOpen;
		private MenuItem m_FileExit;
		private MainMenu m_MainMenu;
		private Mobilizer m_Mobilizer;
		private OpenFileDialog m_OpenFileDialog;
        
		[STAThread]
		private static void Main(string[] args)
		{
			Application.ThreadException += new ThreadExceptionEventHandler(OnApplicationThreadException);
			Application.Run(new ViewerForm(args));
		}

		/// <summary>
		/// Reports the exception through ErrorManager, then rethrows it so the failure is not
		/// treated as handled.
		/// </summary>
		private static void OnApplicationThreadException(object sender, ThreadExceptionEventArgs e)
		{
			ErrorManager.HandleError(string.Empty, e.Exception);
			throw e.Exception;
		}

		private void OnViewerFormClosing(object sender, System.ComponentModel.CancelEventArgs args)
		{
			m_Mobilizer.Dispose();
		}

		private void OnMenuFileOpenClicked(object sender, EventArgs e)
		{
			if (DialogResult.OK == m_OpenFileDialog.ShowDialog())
			{
				// Cleared before the new file name is set so the previous configuration is not
				// kept for the new file.
				m_Mobilizer.CurrentConfiguration = string.Empty;
				m_Mobilizer.Filename = m_OpenFileDialog.FileName;

				if (m_Mobilizer.Filename != string.Empty)
				{
					SelectConfiguration configurationDialog = new SelectConfiguration(m_Mobilizer);

					if (DialogResult.OK == configurationDialog.ShowDialog())
					{
						m_Mobilizer.CurrentConfiguration = configurationDialog.SelectedConfiguration;
					}
					configurationDialog.Dispose();
				}
			}
		}

		private void OnMenuFileExitClicked(object sender, EventArgs e)
		{
			Close();
		}

		private void ActivationHandler(object sender, EventArgs e)
		{
			// Unsubscribes itself so the command line is processed only on the first activation.
			Activated -= new EventHandler(ActivationHandler);
			ProcessCommandLine();
		}

		private void MobilizerConfigurationChanged(object sender, string configuration)
		{
			SetApplicationTitle();
		}

		private void MobilizerFileChanged(object sender, string file)
		{
			SetApplicationTitle();
		}

		private void HelpRequestedHandler(object sender, EventArgs e)
		{
			if (m_Mobilizer != null)
			{
                m_Mobilizer.ShowHelpFile();
			}
		}

		private void AboutRequestedHandler(object sender, EventArgs e)
		{
			if (m_Mobilizer != null)
			{
                m_Mobilizer.ShowAboutFile();
			}
		}

		public ViewerForm(string[] commandLineArguments)
		{
			InitializeComponent();
			SetApplicationTitle();
            
            int threadCount;
            // A missing, non-numeric or non-positive setting leaves the Mobilizer's own thread
            // count untouched. For example, "4" sets 4, while "0" or "-2" parse but are ignored.
            if (TryParseThreadCountSetting(out threadCount) && threadCount > 0)
            {
                m_Mobilizer.ThreadCount = threadCount;
            }
            
			m_CommandLineArguments = commandLineArguments;

			m_Mobilizer.UserInterfaceVisibility = false;

			m_Mobilizer.ConfigurationChanged += new ConfigurationChangedHandler(MobilizerConfigurationChanged);
			m_Mobilizer.FileChanged += new FileChangedHandler(MobilizerFileChanged);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewerForm));
			this.m_MainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.m_FileMenu = new System.Windows.Forms.MenuItem();
			this.m_FileOpen = new System.Windows.Forms.MenuItem();
			this.m_FileSeparator = new System.Windows.Forms.MenuItem();
			this.m_FileExit = new System.Windows.Forms.MenuItem();
			this.m_HelpMenu = new System.Windows.Forms.MenuItem();
			this.m_HelpHelp = new System.Windows.Forms.MenuItem();
			this.m_HelpSeperator = new System.Windows.Forms.MenuItem();
			this.m_HelpAbout = new System.Windows.Forms.MenuItem();
			this.m_OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.m_Mobilizer = new Mobilizer();
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.m_MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.m_FileMenu,
																					   this.m_HelpMenu});
			// 
			// m_FileMenu
			// 
			this.m_FileMenu.Index = 0;
			this.m_FileMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.m_FileOpen,
																					   this.m_FileSeparator,
																					   this.m_FileExit});
			this.m_FileMenu.Text = "&File";
			// 
			// m_FileOpen
			// 
			this.m_FileOpen.Index = 0;
			this.m_FileOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.m_FileOpen.Text = "&Open";
			this.m_FileOpen.Click += new System.EventHandler(this.OnMenuFileOpenClicked);
			// 
			// m_FileSeparator
			// 
			this.m_FileSeparator.Index = 1;
			this.m_FileSeparator.Text = "-";
			// 
			// m_FileExit
			// 
			this.m_FileExit.Index = 2;
			this.m_FileExit.Text = "E&xit";
			this.m_FileExit.Click += new System.EventHandler(this.OnMenuFileExitClicked);
			// 
			// m_HelpMenu
			// 
			this.m_HelpMenu.Index = 1;
			this.m_HelpMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.m_HelpHelp,
																					   this.m_HelpSeperator,
																					   this.m_HelpAbout});
			this.m_HelpMenu.Text = "&Help";
			// 
			// m_HelpHelp
			// 
			this.m_HelpHelp.Index = 0;
			this.m_HelpHelp.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.m_HelpHelp.Text = "&RALLALIA Viewer Help";
			this.m_HelpHelp.Click += new System.EventHandler(this.HelpRequestedHandler);
			// 
			// m_HelpSeparator
			// 
			this.m_HelpSeperator.Index = 1;
			this.m_HelpSeperator.Text = "-";
			// 
			// m_HelpAbout
			// 
			this.m_HelpAbout.Index = 2;
			this.m_HelpAbout.Text = "&About RALLALIA Viewer...";
			this.m_HelpAbout.Click += new System.EventHandler(this.AboutRequestedHandler);
			// 
			// OpenFileDialog
			// 
			this.m_OpenFileDialog.DefaultExt = "3ko";
			this.m_OpenFileDialog.Filter = "3ko files (*.3ko)|*.3ko|All files (*.*)|*.*";
			// 
			// m_Mobilizer
			// 
			this.m_Mobilizer.AccessibleName = "RALLALIA Viewer";
			this.m_Mobilizer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_Mobilizer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_Mobilizer.Location = new System.Drawing.Point(0, 0);
			this.m_Mobilizer.Name = "m_Mobilizer";
			this.m_Mobilizer.Size = new System.Drawing.Size(792, 545);
			this.m_Mobilizer.TabIndex = 0;
			// 
			// ViewerForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 545);
			this.Controls.Add(this.m_Mobilizer);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.m_MainMenu;
			this.Name = "ViewerForm";
            this.Text = "(Viewer Product Name)";
			this.Activated += new System.EventHandler(this.ActivationHandler);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnViewerFormClosing);
			this.ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void ProcessCommandLine()
		{
			// The first argument is the file name and an optional second one names the
			// configuration. Without a second argument the user is asked, and any further
			// arguments are ignored.
			if (m_CommandLineArguments.Length > 0)
			{
				m_Mobilizer.CurrentConfiguration = @"";
				m_Mobilizer.Filename = m_CommandLineArguments[0];

				if (!m_Mobilizer.Filename.Equals(string.Empty))
				{
					if (m_CommandLineArguments.Length > 1)
					{
						m_Mobilizer.CurrentConfiguration = m_CommandLineArguments[1];
					}
					else
					{
						SelectConfiguration configurationDialog = new SelectConfiguration(m_Mobilizer);

                        if (DialogResult.OK == configurationDialog.ShowDialog())
						{
							m_Mobilizer.CurrentConfiguration = configurationDialog.SelectedConfiguration;
						}
						configurationDialog.Dispose();
					}
				}
			}
		}

		private void SetApplicationTitle()
		{
            // The plain product name is set first and stays unless both a file and a configuration
            // are present. A file without a configuration also shows only the product name.
            this.Text = Mobilizer.ProductNameVersion;
            
			string fileName = string.Empty;
			string configuration = string.Empty;

			if (m_Mobilizer.Filename != null &&
				m_Mobilizer.Filename.Length > 0)
			{
				fileName = m_Mobilizer.Filename;
				if (m_Mobilizer.CurrentConfiguration != null &&
					m_Mobilizer.CurrentConfiguration.Length > 0)
				{
					configuration = m_Mobilizer.CurrentConfiguration;
				
					//	Build new title bar title.
					Text = string.Format(TITLEBAR_FORMAT, Mobilizer.ProductNameVersion, fileName, configuration);
				}
			}
		}

        private static bool TryParseThreadCountSetting(out int threadCount)
        {
            string setting = ConfigurationManager.AppSettings[NumThreadCountSetting];
            // A missing key makes AppSettings return null, which is treated like an unparsable
            // value: threadCount becomes 0 and the result is false.
            if (setting != null && int.TryParse(setting.ToLower(), out threadCount))
            {
                return true;
            }
            threadCount = 0;
            return false;
        }
	}
}
