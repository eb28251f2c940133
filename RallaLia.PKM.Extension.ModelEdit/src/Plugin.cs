using System;
using Quaranor;
using System.Collections.Generic;
using System.Configuration;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Extension.ModelEdit.GUI;
using RallaLia.PKM.Extension.ModelEdit.GUI.PartTyping;

namespace RallaLia.PKM.Extension.ModelEdit
{
	/// <summary>
	/// Entrypoint of the plugin, which runs in the context of PKM.
	/// </summary>
	public partial class Plugin : System.ComponentModel.Component, IProducerPlugin
	{
		#region Plugin ID
		private static readonly string ActivationString = "activation";
		private static readonly string ActivationCode = "00000000-0000-0000-0000-000000000000";
		private static readonly string CopyrightString = "© 2006 RALLALIA Corporation. All rights reserved. \nSuite 100 123 Example Street, Sample City, XX, A1A 1A1 \nTel: (555) 010-0100 \nFax: (555) 010-0101 \nmailto:info@vendor.example \nhttp://www.vendor.example \n\nThis release and related documentation are protected by copyright \nand distributed under licenses restricting its use, copying, \ndistribution, and decompilation. No part of this product or related \ndocumentation may be reproduced in any form by any means without \nprior written authorization of RALLALIA Corporation.";
		private static readonly string AuthorString = "RALLALIA Corporation";
		private static readonly string DescriptionString = "Model Edit Plugin";
		private static readonly string PluginID = "fd4596ce-352b-4923-b7b4-d2157e570091";
		/// <summary>
		/// The host reads this version when it registers the plugin; changing it changes how the
		/// plugin is identified.
		/// </summary>
		private static readonly Version CurrentVersion = new Version("1.0");
		private static readonly string EnableInsertGeometryKey = "enableInsertGeometry";
		#endregion

		#region IPlugin Members

		/// <summary>
		///	The name of the plugin. 
		/// </summary>
		public string Name
		{
			get { return DescriptionString; }
		}

		/// <summary>
		/// The plugin identification.
		/// </summary>
		public Guid ID
		{
			get { return new Guid(PluginID); }
		}

		/// <summary>
		/// The description of the plugin.
		/// </summary>
		public string Description
		{
			get { return DescriptionString; }
		}

		/// <summary>
		/// The author of the plugin.
		/// </summary>
		public string Author
		{
			get { return AuthorString; }
		}

		/// <summary>
		/// The version of the plugin.
		/// </summary>
		public Version Version
		{
			get { return CurrentVersion; }
		}

		/// <summary>
		/// Any optional information; mainly supporting the new extensibility framework.
		/// </summary>
		/// <remarks>
		/// Using an empty dictionary or pass null to indicate that there is no additional information.
		/// </remarks>
		public IDictionary<string, string> AdditionalAttributes
		{
			get
			{
				// A new dictionary is built on each read, so a caller that changes it does not
				// affect later reads.
				return new Dictionary<string, string> { { ActivationString, ActivationCode } };
			}
		}

		/// <summary>
		/// The copyright information of the plugin.
		/// </summary>
		public string Copyright
		{
			get { return CopyrightString; }
		}

		#endregion


		/// <summary>
		/// Constructor
		/// </summary>
		public Plugin()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="container"></param>
		public Plugin(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		#region IPlugin Members

		/// <summary>
		/// Initializes this plugin with the specified host.
		/// </summary>
		/// <param name="host">Host object which implements the IHost interface.</param>
		/// <exception cref="System.ArgumentNullException">host is null</exception>
		/// <exception cref="System.ArgumentException">The host specified does not implement the IProducerHost interface.</exception>
		public void Initialize(IHost host)
		{
			Precondition.ArgumentNotNull(host, "host");
			// The call below relies on this check; without it the cast would pass null to the
			// other overload.
			Precondition.Check(host is IProducerHost, "Host is not Producer");
			Initialize(host as IProducerHost);
		}

		#endregion

		#region IProducerPlugin Members

		/// <summary>
		/// The host program calls this method to initialize the plugin.
		/// </summary>
		/// <param name="host">The object that interfaces with Pixelator Producer.</param>
		public void Initialize(IProducerHost host)
		{
			Precondition.ArgumentNotNull(host, "host");

			m_Host = host;
			// The panel must exist before InsertGuiControl and before CommandsList, which takes
			// its control.
			m_PartTypingPanel = new PartTypingPanel();

			InsertGuiControl();

			m_CommandsList = new CommandsList(host, m_PartTypingPanel.GuiControl);
			m_MainMenu = new MainMenu(m_CommandsList);
			m_ToolStrip = new ModelEditToolStrip(m_CommandsList);
			m_WorkSpaceContextMenu = new WorkspaceContextMenu(m_CommandsList);
			m_PartsTreeContextMenu = new PartsTreeContextMenu(m_CommandsList);
			// Runs after the commands exist; with the key missing or not a boolean, the visibility
			// of the insert command stays as it was set.
			CheckToEnableInsertGeometry();

			foreach (IMenuItem menu in m_MainMenu.GetExtensibleMenus())
			{
				m_Host.ModelWindow.MainMenu.InsertMenu(menu);
			}

			foreach (IToolItem menu in m_ToolStrip.GetExtensibleMenus())
			{
				m_Host.ModelWindow.InsertToolItem(menu);
			}

			// The host must already have these context-menu bars; the check fails before any item
			// is added.
			Invariant.ObjectNotNull(m_Host.ModelWindow.GetMenuBar(WorkspaceContextMenu.ParentControl), "Workspace Context Menu");
			foreach (IMenuItem menu in m_WorkSpaceContextMenu.GetExtensibleMenus())
			{
				m_Host.ModelWindow.GetMenuBar(WorkspaceContextMenu.ParentControl).InsertMenu(menu);
			}

			Invariant.ObjectNotNull(m_Host.ModelWindow.GetMenuBar(PartsTreeContextMenu.ParentControl), "Parts Tree Context Menu");
			foreach (IMenuItem menu in m_PartsTreeContextMenu.GetExtensibleMenus())
			{
				m_Host.ModelWindow.GetMenuBar(PartsTreeContextMenu.ParentControl).InsertMenu(menu);
			}

			m_Host.CurrentSession.ContextActivated += new EventHandler(OnContextActivated);
			m_Host.CurrentSession.ContextDisposed += new EventHandler(OnContextDisposed);

			// A docking reset puts the panel back into the window, so it is not lost when the
			// layout is reset.
			m_Host.ModelWindow.PanelDockingReset += new EventHandler(OnModelWindowPanelDockingReset);

		}

		private void OnModelWindowPanelDockingReset(object sender, EventArgs e)
		{
			InsertGuiControl();
		}

		private void OnContextDisposed(object sender, EventArgs e)
		{
			System.Console.WriteLine("Context Disposed!");
			m_CommandsList.SetPartsManager(null);
			m_PartTypingPanel.SetSession(null);
		}

		private void OnConfigurationInitialized(object sender, EventArgs e)
		{
			System.Console.WriteLine("Configuration Initialized!");
			// The parts manager and session are set only once a configuration is initialized, not
			// when the context is activated.
			m_CommandsList.SetPartsManager(new PartsManager(m_Host.CurrentSession));
			m_PartTypingPanel.SetSession(m_Host.CurrentSession);
		}

		private void OnContextActivated(object sender, EventArgs e)
		{
			System.Console.WriteLine("Context Activated!");
			// The handler is added on every activation and never removed, so an old context keeps
			// its subscription.
			m_Host.CurrentSession.Context.ConfigurationInitialized += new EventHandler(OnConfigurationInitialized);
		}

		private void InsertGuiControl()
		{
			Invariant.ObjectNotNull(m_PartTypingPanel, "m_PartTypingPanel");
			m_Host.ModelWindow.InsertControl(m_PartTypingPanel.GuiControl);
		}

		private void CheckToEnableInsertGeometry()
		{
			string value = ConfigurationManager.AppSettings[EnableInsertGeometryKey];
			bool result = false;
			if (value != null && Boolean.TryParse(value.ToLower(), out result))
			{
				// One parsed value sets both the command and its separator, so they are always
				// shown or hidden together.
				m_CommandsList.InsertPartsCommand.Visible = m_CommandsList.InsertPartSeperator.Visible = result;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Disposes any resources associated with this plugin.
		/// </summary>
		/// <param name="disposing">Indicates whether or not the Dispose method was called.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region GUI
		private MainMenu m_MainMenu;
		private ModelEditToolStrip m_ToolStrip;
		private WorkspaceContextMenu m_WorkSpaceContextMenu;
		private PartsTreeContextMenu m_PartsTreeContextMenu;
		private CommandsList m_CommandsList;
		private PartTypingPanel m_PartTypingPanel;
		#endregion

		private IProducerHost m_Host;
	}
}
