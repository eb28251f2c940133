using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.JulietApplication;
using RallaLia.PKM.JulietApplication.Extensions;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
	internal class DrawingUIController : Component
	{
		#region Drawing type
		/// <summary>
		/// Drawing Type
		/// </summary>
		public enum DrawingType
		{
			/// <summary>
			/// Rectangle type
			/// </summary>
			Rectangle = 0,

			/// <summary>
			/// Ellipse type
			/// </summary>
			Ellipse = 1,

			/// <summary>
			/// Block arrow type
			/// </summary>
			BlockArrow = 2,

			/// <summary>
			/// Callout type
			/// </summary>
			Callout = 3,

			/// <summary>
			/// Line type
			/// </summary>
			Line = 4,

			/// <summary>
			/// Arrow line type
			/// </summary>
			ArrowLine = 5,

			/// <summary>
			/// Bordered line type
			/// </summary>
			BorderedLine = 6
		}
		#endregion Drawing type

		#region Interaction mode
		/// <summary>
		/// Interaction mode
		/// </summary>
		public enum InteractionModes
		{
			/// <summary>
			/// Selection mode
			/// </summary>
			Selection = 0,

			/// <summary>
			/// Creation mode
			/// </summary>
			Creation = 1
		}
		#endregion Interaction mode

		#region Outline Line Width Constants
		/// <summary>
		/// Constants to represents the different line width for the callouts and drawings
		/// </summary>
		public static class OutlineLineWidth
		{
			/// <summary>
			/// Represents no border
			/// </summary>
			public const int Zero = 0;

			/// <summary>
			/// Represents one pixel border
			/// </summary>
			public const int One = 1;

			/// <summary>
			/// Represents two pixel border
			/// </summary>
			public const int Two = 2;

			/// <summary>
			/// Represents three pixel border
			/// </summary>
			public const int Three = 3;

			/// <summary>
			/// Represents four pixel border
			/// </summary>
			public const int Four = 4;

			/// <summary>
			/// Represents six pixel border
			/// </summary>
			public const int Six = 6;

			/// <summary>
			/// Represents eight pixel border
			/// </summary>
			public const int Eight = 8;
		}
		#endregion Outline Line Width Constants

		#region Component Designer generated code

		private IContainer components;
		private ContextMenuStrip m_ShapeContextMenu;
		private ContextMenuStrip m_CalloutContextMenu;
		private ToolStripMenuItem m_HideCalloutMenuItem;
		private ToolStripMenuItem m_ShapeCopyMenuItem;
		private ToolStripMenuItem m_DeleteCalloutMenuItem;
		private ToolStripMenuItem m_ShapeCutMenuItem;
		private ToolStripMenuItem m_ShapeDeleteMenuItem;
		private ToolStripMenuItem m_ShapePasteMenuItem;
		private ToolStripMenuItem m_CalloutOrderMenuItem;
		private ToolStripMenuItem m_CalloutBringToFrontMenuItem;
		private ToolStripMenuItem m_CalloutSendToBackMenuItem;
		private ToolStripMenuItem m_ShapeOrderMenuItem;
		private ToolStripMenuItem m_ShapeBringToFrontMenuItem;
		private ToolStripMenuItem m_ShapeSendToBackMenuItem;
		private OpenFileDialog m_CalloutImageOpenDialog;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripMenuItem ConnectorMainMenu;
		private ToolStripMenuItem ConnectorColorMenuItem;
		private ToolStripMenuItem ConnectorLineWidthMenuItem;
		private ToolStripMenuItem ConnectorLineStyleMenuItem;
		private ImageOnlyMenuItem OnePxMenuItem;
		private ImageOnlyMenuItem TwoPxMenuItem;
		private ImageOnlyMenuItem ThreePxMenuItem;
		private ImageOnlyMenuItem FourPxMenuItem;
		private ImageOnlyMenuItem SixPxMenuItem;
		private ImageOnlyMenuItem EightPxMenuItem;
		private ImageOnlyMenuItem SolidLineStyleMenuItem;
		private ImageOnlyMenuItem DotLineStyleMenuItem;
		private ImageOnlyMenuItem DashLineStyleMenuItem;
		private ImageOnlyMenuItem DashDotLineStyleMenuItem;
		private ImageOnlyMenuItem LongDashLineStyleMenuItem;
		private ToolStripMenuItem CalloutBoxFormatMenu;
		private ToolStripMenuItem FillColorMenuItem;
		private ToolStripMenuItem LineColorMenuItem;
		private ToolStripMenuItem LineWidthMenu;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem m_ShapeFormatMenu;
		private ToolStripMenuItem ShapeFillColorMenuItem;
		private ToolStripMenuItem ShapeNoFillMenuItem;
		private ToolStripMenuItem ShapeLineColorMenuItem;
		private ToolStripMenuItem ShapeLineWidthMenuItem;
		private ImageOnlyMenuItem CalloutZeroPxMenuItem;
		private ImageOnlyMenuItem CalloutOnePxMenuItem;
		private ImageOnlyMenuItem CalloutTwoPxMenuItem;
		private ImageOnlyMenuItem CalloutThreePxMenuItem;
		private ImageOnlyMenuItem CalloutFourPxMenuItem;
		private ImageOnlyMenuItem CalloutSixPxMenuItem;
		private ImageOnlyMenuItem CalloutEightPxMenuItem;
		private ImageOnlyMenuItem ShapeOnePxMenuItem;
		private ImageOnlyMenuItem ShapeTwoPxMenuItem;
		private ImageOnlyMenuItem ShapeThreePxMenuItem;
		private ImageOnlyMenuItem ShapeFourPxMenuItem;
		private ImageOnlyMenuItem ShapeSixPxMenuItem;
		private ImageOnlyMenuItem ShapeEightPxMenuItem;
		private ToolStripMenuItem ShapeDashStyleMenuItem;
		private ImageOnlyMenuItem ShapeSolidMenuItem;
		private ImageOnlyMenuItem ShapeDotMenuItem;
		private ImageOnlyMenuItem ShapeDashMenuItem;
		private ImageOnlyMenuItem ShapeDashDotMenuItem;
		private ImageOnlyMenuItem ShapeLongDashMenuItem;
		private ToolStripSeparator toolStripSeparator4;
		private ToolStripMenuItem m_SaveCalloutStyleMenuItem;
		private ToolStripMenuItem m_ManageStylesMenuItem;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Handlers on the canvas and drawing collection are detached only when a render canvas
			// exists, because ClearCanvasEvents requires a primary canvas.
			if (disposing)
			{
				if (Context != null && Context.RenderCanvas != null)
				{
					ClearCanvasEvents();
					ClearGraphicsCollectionEvents();
				}

				// After this, Context can no longer be read, because its getter requires the
				// session manager.
				m_SessionManager = null;

				if (m_SelectedGraphicDrawings != null)
				{
					m_SelectedGraphicDrawings.Clear();
					m_SelectedGraphicDrawings = null;
				}

				if (m_EventRegistrationManager != null)
				{
					m_EventRegistrationManager.ClearAllEvents();
					m_EventRegistrationManager = null;
				}
			}

			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DrawingUIController));
			m_ShapeContextMenu = new ContextMenuStrip(components);
			m_ShapeCutMenuItem = new ToolStripMenuItem();
			m_ShapeCopyMenuItem = new ToolStripMenuItem();
			m_ShapePasteMenuItem = new ToolStripMenuItem();
			m_ShapeDeleteMenuItem = new ToolStripMenuItem();
			toolStripSeparator2 = new ToolStripSeparator();
			m_ShapeOrderMenuItem = new ToolStripMenuItem();
			m_ShapeBringToFrontMenuItem = new ToolStripMenuItem();
			m_ShapeSendToBackMenuItem = new ToolStripMenuItem();
			m_ShapeFormatMenu = new ToolStripMenuItem();
			ShapeFillColorMenuItem = new ToolStripMenuItem();
			ShapeNoFillMenuItem = new ToolStripMenuItem();
			ShapeLineColorMenuItem = new ToolStripMenuItem();
			ShapeLineWidthMenuItem = new ToolStripMenuItem();
			ShapeDashStyleMenuItem = new ToolStripMenuItem();
			m_CalloutContextMenu = new ContextMenuStrip(components);
			m_HideCalloutMenuItem = new ToolStripMenuItem();
			m_CalloutOrderMenuItem = new ToolStripMenuItem();
			m_CalloutBringToFrontMenuItem = new ToolStripMenuItem();
			m_CalloutSendToBackMenuItem = new ToolStripMenuItem();
			toolStripSeparator1 = new ToolStripSeparator();
			CalloutBoxFormatMenu = new ToolStripMenuItem();
			FillColorMenuItem = new ToolStripMenuItem();
			LineColorMenuItem = new ToolStripMenuItem();
			LineWidthMenu = new ToolStripMenuItem();
			ConnectorMainMenu = new ToolStripMenuItem();
			ConnectorColorMenuItem = new ToolStripMenuItem();
			ConnectorLineWidthMenuItem = new ToolStripMenuItem();
			ConnectorLineStyleMenuItem = new ToolStripMenuItem();
			toolStripSeparator3 = new ToolStripSeparator();
			m_DeleteCalloutMenuItem = new ToolStripMenuItem();
			toolStripSeparator4 = new ToolStripSeparator();
			m_SaveCalloutStyleMenuItem = new ToolStripMenuItem();
			m_ManageStylesMenuItem = new ToolStripMenuItem();
			m_CalloutImageOpenDialog = new OpenFileDialog();
			ShapeOnePxMenuItem = new ImageOnlyMenuItem();
			ShapeTwoPxMenuItem = new ImageOnlyMenuItem();
			ShapeThreePxMenuItem = new ImageOnlyMenuItem();
			ShapeFourPxMenuItem = new ImageOnlyMenuItem();
			ShapeSixPxMenuItem = new ImageOnlyMenuItem();
			ShapeEightPxMenuItem = new ImageOnlyMenuItem();
			ShapeSolidMenuItem = new ImageOnlyMenuItem();
			ShapeDotMenuItem = new ImageOnlyMenuItem();
			ShapeDashMenuItem = new ImageOnlyMenuItem();
			ShapeDashDotMenuItem = new ImageOnlyMenuItem();
			ShapeLongDashMenuItem = new ImageOnlyMenuItem();
			CalloutZeroPxMenuItem = new ImageOnlyMenuItem();
			CalloutOnePxMenuItem = new ImageOnlyMenuItem();
			CalloutTwoPxMenuItem = new ImageOnlyMenuItem();
			CalloutThreePxMenuItem = new ImageOnlyMenuItem();
			CalloutFourPxMenuItem = new ImageOnlyMenuItem();
			CalloutSixPxMenuItem = new ImageOnlyMenuItem();
			CalloutEightPxMenuItem = new ImageOnlyMenuItem();
			OnePxMenuItem = new ImageOnlyMenuItem();
			TwoPxMenuItem = new ImageOnlyMenuItem();
			ThreePxMenuItem = new ImageOnlyMenuItem();
			FourPxMenuItem = new ImageOnlyMenuItem();
			SixPxMenuItem = new ImageOnlyMenuItem();
			EightPxMenuItem = new ImageOnlyMenuItem();
			SolidLineStyleMenuItem = new ImageOnlyMenuItem();
			DotLineStyleMenuItem = new ImageOnlyMenuItem();
			DashLineStyleMenuItem = new ImageOnlyMenuItem();
			DashDotLineStyleMenuItem = new ImageOnlyMenuItem();
			LongDashLineStyleMenuItem = new ImageOnlyMenuItem();
			m_ShapeContextMenu.SuspendLayout();
			m_CalloutContextMenu.SuspendLayout();
			// 
			// m_ShapeContextMenu
			// 
			m_ShapeContextMenu.Items.AddRange(new ToolStripItem[] {
				m_ShapeCutMenuItem,
				m_ShapeCopyMenuItem,
				m_ShapePasteMenuItem,
				m_ShapeDeleteMenuItem,
				toolStripSeparator2,
				m_ShapeOrderMenuItem,
				m_ShapeFormatMenu});
			m_ShapeContextMenu.Name = "m_ShapeContextMenu";
			m_ShapeContextMenu.Size = new Size(176, 142);
			m_ShapeContextMenu.Opened += new EventHandler(OnShapeContextMenuOpened);
			// 
			// m_ShapeCutMenuItem
			// 
			m_ShapeCutMenuItem.Name = "m_ShapeCutMenuItem";
			m_ShapeCutMenuItem.Size = new Size(175, 22);
			m_ShapeCutMenuItem.Text = "Cu&t";
			m_ShapeCutMenuItem.Click += new EventHandler(OnShapeCutMenuItemClick);
			// 
			// m_ShapeCopyMenuItem
			// 
			m_ShapeCopyMenuItem.Name = "m_ShapeCopyMenuItem";
			m_ShapeCopyMenuItem.Size = new Size(175, 22);
			m_ShapeCopyMenuItem.Text = "&Copy";
			m_ShapeCopyMenuItem.Click += new EventHandler(OnShapeCopyMenuItemClick);
			// 
			// m_ShapePasteMenuItem
			// 
			m_ShapePasteMenuItem.Name = "m_ShapePasteMenuItem";
			m_ShapePasteMenuItem.Size = new Size(175, 22);
			m_ShapePasteMenuItem.Text = "&Paste";
			m_ShapePasteMenuItem.Click += new EventHandler(OnShapePasteMenuItemClick);
			// 
			// m_ShapeDeleteMenuItem
			// 
			m_ShapeDeleteMenuItem.Name = "m_ShapeDeleteMenuItem";
			m_ShapeDeleteMenuItem.Size = new Size(175, 22);
			m_ShapeDeleteMenuItem.Text = "&Delete";
			m_ShapeDeleteMenuItem.Click += new EventHandler(OnDeleteMenuItemClick);
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new Size(172, 6);
			// 
			// m_ShapeOrderMenuItem
			// 
			m_ShapeOrderMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				m_ShapeBringToFrontMenuItem,
				m_ShapeSendToBackMenuItem});
			m_ShapeOrderMenuItem.Name = "m_ShapeOrderMenuItem";
			m_ShapeOrderMenuItem.Size = new Size(175, 22);
			m_ShapeOrderMenuItem.Text = "&Order";
			// 
			// m_ShapeBringToFrontMenuItem
			// 
			m_ShapeBringToFrontMenuItem.Name = "m_ShapeBringToFrontMenuItem";
			m_ShapeBringToFrontMenuItem.Size = new Size(150, 22);
			m_ShapeBringToFrontMenuItem.Text = "Bring To &Front";
			m_ShapeBringToFrontMenuItem.Click += new EventHandler(OnBringToFrontMenuItemClick);
			// 
			// m_ShapeSendToBackMenuItem
			// 
			m_ShapeSendToBackMenuItem.Name = "m_ShapeSendToBackMenuItem";
			m_ShapeSendToBackMenuItem.Size = new Size(150, 22);
			m_ShapeSendToBackMenuItem.Text = "Send To &Back";
			m_ShapeSendToBackMenuItem.Click += new EventHandler(OnSendToBackMenuItemClick);
			// 
			// m_ShapeFormatMenu
			// 
			m_ShapeFormatMenu.DropDownItems.AddRange(new ToolStripItem[] {
				ShapeFillColorMenuItem,
				ShapeNoFillMenuItem,
				ShapeLineColorMenuItem,
				ShapeLineWidthMenuItem,
				ShapeDashStyleMenuItem});
			m_ShapeFormatMenu.Name = "m_ShapeFormatMenu";
			m_ShapeFormatMenu.Size = new Size(175, 22);
			m_ShapeFormatMenu.Text = "&Format Shape";
			// 
			// ShapeFillColorMenuItem
			// 
			ShapeFillColorMenuItem.Name = "ShapeFillColorMenuItem";
			ShapeFillColorMenuItem.Size = new Size(137, 22);
			ShapeFillColorMenuItem.Text = "&Fill Color...";
			ShapeFillColorMenuItem.Click += new EventHandler(OnFillColorMenuItemClicked);
			// 
			// ShapeNoFillMenuItem
			// 
			ShapeNoFillMenuItem.Name = "ShapeNoFillMenuItem";
			ShapeNoFillMenuItem.Size = new Size(137, 22);
			ShapeNoFillMenuItem.Text = "&No Fill";
			ShapeNoFillMenuItem.Click += new EventHandler(OnShapeSetNoFillColorClick);
			// 
			// ShapeLineColorMenuItem
			// 
			ShapeLineColorMenuItem.Name = "ShapeLineColorMenuItem";
			ShapeLineColorMenuItem.Size = new Size(137, 22);
			ShapeLineColorMenuItem.Text = "&Line Color...";
			ShapeLineColorMenuItem.Click += new EventHandler(OnBorderLineColorMenuItemClicked);
			// 
			// ShapeLineWidthMenuItem
			// 
			ShapeLineWidthMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				ShapeOnePxMenuItem,
				ShapeTwoPxMenuItem,
				ShapeThreePxMenuItem,
				ShapeFourPxMenuItem,
				ShapeSixPxMenuItem,
				ShapeEightPxMenuItem});
			ShapeLineWidthMenuItem.Name = "ShapeLineWidthMenuItem";
			ShapeLineWidthMenuItem.Size = new Size(137, 22);
			ShapeLineWidthMenuItem.Text = "Line &Width";
			ShapeLineWidthMenuItem.DropDownOpening += new EventHandler(OnBorderLineWidthOpening);
			// 
			// ShapeDashStyleMenuItem
			// 
			ShapeDashStyleMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				ShapeSolidMenuItem,
				ShapeDotMenuItem,
				ShapeDashMenuItem,
				ShapeDashDotMenuItem,
				ShapeLongDashMenuItem});
			ShapeDashStyleMenuItem.Name = "ShapeDashStyleMenuItem";
			ShapeDashStyleMenuItem.Size = new Size(137, 22);
			ShapeDashStyleMenuItem.Text = "&Dash Style";
			ShapeDashStyleMenuItem.DropDownOpening += new EventHandler(OnShapeLineStyleMenuItemOpening);
			// 
			// m_CalloutContextMenu
			// 
			m_CalloutContextMenu.Items.AddRange(new ToolStripItem[] {
				m_HideCalloutMenuItem,
				m_CalloutOrderMenuItem,
				toolStripSeparator1,
				CalloutBoxFormatMenu,
				ConnectorMainMenu,
				toolStripSeparator3,
				m_DeleteCalloutMenuItem,
				toolStripSeparator4,
				m_SaveCalloutStyleMenuItem,
				m_ManageStylesMenuItem});
			m_CalloutContextMenu.Name = "m_ShapeContextMenu";
			m_CalloutContextMenu.Size = new Size(220, 176);
			m_CalloutContextMenu.Opened += new EventHandler(OnCalloutContextMenuOpened);
			// 
			// m_HideCalloutMenuItem
			// 
			m_HideCalloutMenuItem.Name = "m_HideCalloutMenuItem";
			m_HideCalloutMenuItem.Size = new Size(219, 22);
			m_HideCalloutMenuItem.Text = "&Hide";
			m_HideCalloutMenuItem.Click += new EventHandler(OnHideCalloutMenuItemClick);
			// 
			// m_CalloutOrderMenuItem
			// 
			m_CalloutOrderMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				m_CalloutBringToFrontMenuItem,
				m_CalloutSendToBackMenuItem});
			m_CalloutOrderMenuItem.Name = "m_CalloutOrderMenuItem";
			m_CalloutOrderMenuItem.Size = new Size(219, 22);
			m_CalloutOrderMenuItem.Text = "&Order";
			// 
			// m_CalloutBringToFrontMenuItem
			// 
			m_CalloutBringToFrontMenuItem.Name = "m_CalloutBringToFrontMenuItem";
			m_CalloutBringToFrontMenuItem.Size = new Size(150, 22);
			m_CalloutBringToFrontMenuItem.Text = "Bring To &Front";
			m_CalloutBringToFrontMenuItem.Click += new EventHandler(OnBringToFrontMenuItemClick);
			// 
			// m_CalloutSendToBackMenuItem
			// 
			m_CalloutSendToBackMenuItem.Name = "m_CalloutSendToBackMenuItem";
			m_CalloutSendToBackMenuItem.Size = new Size(150, 22);
			m_CalloutSendToBackMenuItem.Text = "Send To &Back";
			m_CalloutSendToBackMenuItem.Click += new EventHandler(OnSendToBackMenuItemClick);
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(216, 6);
			// 
			// CalloutBoxFormatMenu
			// 
			CalloutBoxFormatMenu.DropDownItems.AddRange(new ToolStripItem[] {
				FillColorMenuItem,
				LineColorMenuItem,
				LineWidthMenu});
			CalloutBoxFormatMenu.Name = "CalloutBoxFormatMenu";
			CalloutBoxFormatMenu.Size = new Size(219, 22);
			CalloutBoxFormatMenu.Text = "&Format Callout";
			// 
			// FillColorMenuItem
			// 
			FillColorMenuItem.Name = "FillColorMenuItem";
			FillColorMenuItem.Size = new Size(137, 22);
			FillColorMenuItem.Text = "&Fill Color...";
			FillColorMenuItem.Click += new EventHandler(OnFillColorMenuItemClicked);
			// 
			// LineColorMenuItem
			// 
			LineColorMenuItem.Name = "LineColorMenuItem";
			LineColorMenuItem.Size = new Size(137, 22);
			LineColorMenuItem.Text = "&Line Color...";
			LineColorMenuItem.Click += new EventHandler(OnBorderLineColorMenuItemClicked);
			// 
			// LineWidthMenu
			// 
			LineWidthMenu.DropDownItems.AddRange(new ToolStripItem[] {
				CalloutZeroPxMenuItem,
				CalloutOnePxMenuItem,
				CalloutTwoPxMenuItem,
				CalloutThreePxMenuItem,
				CalloutFourPxMenuItem,
				CalloutSixPxMenuItem,
				CalloutEightPxMenuItem});
			LineWidthMenu.Name = "LineWidthMenu";
			LineWidthMenu.Size = new Size(137, 22);
			LineWidthMenu.Text = "Line &Width";
			LineWidthMenu.DropDownOpening += new EventHandler(OnBorderLineWidthOpening);
			// 
			// ConnectorMainMenu
			// 
			ConnectorMainMenu.DropDownItems.AddRange(new ToolStripItem[] {
				ConnectorColorMenuItem,
				ConnectorLineWidthMenuItem,
				ConnectorLineStyleMenuItem});
			ConnectorMainMenu.Name = "ConnectorMainMenu";
			ConnectorMainMenu.Size = new Size(219, 22);
			ConnectorMainMenu.Text = "Format &Connector Line";
			// 
			// ConnectorColorMenuItem
			// 
			ConnectorColorMenuItem.Name = "ConnectorColorMenuItem";
			ConnectorColorMenuItem.Size = new Size(128, 22);
			ConnectorColorMenuItem.Text = "&Color...";
			ConnectorColorMenuItem.Click += new EventHandler(OnConnectorColorMenuItemClicked);
			// 
			// ConnectorLineWidthMenuItem
			// 
			ConnectorLineWidthMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				OnePxMenuItem,
				TwoPxMenuItem,
				ThreePxMenuItem,
				FourPxMenuItem,
				SixPxMenuItem,
				EightPxMenuItem});
			ConnectorLineWidthMenuItem.Name = "ConnectorLineWidthMenuItem";
			ConnectorLineWidthMenuItem.Size = new Size(128, 22);
			ConnectorLineWidthMenuItem.Text = "&Width";
			ConnectorLineWidthMenuItem.DropDownOpening += new EventHandler(OnConnectorLineWidthMenuItemOpening);
			// 
			// ConnectorLineStyleMenuItem
			// 
			ConnectorLineStyleMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				SolidLineStyleMenuItem,
				DotLineStyleMenuItem,
				DashLineStyleMenuItem,
				DashDotLineStyleMenuItem,
				LongDashLineStyleMenuItem});
			ConnectorLineStyleMenuItem.Name = "ConnectorLineStyleMenuItem";
			ConnectorLineStyleMenuItem.Size = new Size(128, 22);
			ConnectorLineStyleMenuItem.Text = "&Dash Style";
			ConnectorLineStyleMenuItem.DropDownOpening += new EventHandler(OnConnectorLineStyleMenuItemOpening);
			// 
			// toolStripSeparator3
			// 
			toolStripSeparator3.Name = "toolStripSeparator3";
			toolStripSeparator3.Size = new Size(216, 6);
			// 
			// m_DeleteCalloutMenuItem
			// 
			m_DeleteCalloutMenuItem.Name = "m_DeleteCalloutMenuItem";
			m_DeleteCalloutMenuItem.Size = new Size(219, 22);
			m_DeleteCalloutMenuItem.Text = "&Delete";
			m_DeleteCalloutMenuItem.Click += new EventHandler(OnDeleteMenuItemClick);
			// 
			// toolStripSeparator4
			// 
			toolStripSeparator4.Name = "toolStripSeparator4";
			toolStripSeparator4.Size = new Size(216, 6);
			// 
			// m_SaveCalloutStyleMenuItem
			// 
			m_SaveCalloutStyleMenuItem.Name = "m_SaveCalloutStyleMenuItem";
			m_SaveCalloutStyleMenuItem.Size = new Size(219, 22);
			m_SaveCalloutStyleMenuItem.Text = "S&ave Current Callout Style...";
			m_SaveCalloutStyleMenuItem.Click += new EventHandler(OnSaveCurrentCalloutStyleMenuItemClick);
			// 
			// m_ManageStylesMenuItem
			// 
			m_ManageStylesMenuItem.Name = "m_ManageStylesMenuItem";
			m_ManageStylesMenuItem.Size = new Size(219, 22);
			m_ManageStylesMenuItem.Text = "&Manage Callout Styles...";
			m_ManageStylesMenuItem.Click += new EventHandler(OnManageCalloutStylesMenuItemClicked);
			// 
			// m_CalloutImageOpenDialog
			// 
			m_CalloutImageOpenDialog.DefaultExt = "BMP";
			m_CalloutImageOpenDialog.Filter = "Image Files (*.bmp; *.jpg; *.jpeg; *.png)|*.bmp; *.jpg; *.jpeg; *.png|Windows Bitmap (*.bmp)|*.bmp|Portable Network Graphics (*.png)|*.png|JPEG File Interchange Format (*.jpeg;*.jpg)|*.jpeg;*.jpg";
			m_CalloutImageOpenDialog.Title = "Add Image";
			// 
			// ShapeOnePxMenuItem
			// 
			ShapeOnePxMenuItem.BackColor = Color.White;
			ShapeOnePxMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeOnePxMenuItem.BackgroundImage");
			ShapeOnePxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeOnePxMenuItem.Name = "ShapeOnePxMenuItem";
			ShapeOnePxMenuItem.Size = new Size(170, 22);
			ShapeOnePxMenuItem.Text = "ffffffffffffffffffffffff";
			ShapeOnePxMenuItem.ToolTipText = "One Pixel";
			ShapeOnePxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// ShapeTwoPxMenuItem
			// 
			ShapeTwoPxMenuItem.BackColor = Color.White;
			ShapeTwoPxMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeTwoPxMenuItem.BackgroundImage");
			ShapeTwoPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeTwoPxMenuItem.Name = "ShapeTwoPxMenuItem";
			ShapeTwoPxMenuItem.Size = new Size(170, 22);
			ShapeTwoPxMenuItem.Text = "Two Pixels";
			ShapeTwoPxMenuItem.ToolTipText = "Two Pixels";
			ShapeTwoPxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// ShapeThreePxMenuItem
			// 
			ShapeThreePxMenuItem.BackColor = Color.White;
			ShapeThreePxMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeThreePxMenuItem.BackgroundImage");
			ShapeThreePxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeThreePxMenuItem.Name = "ShapeThreePxMenuItem";
			ShapeThreePxMenuItem.Size = new Size(170, 22);
			ShapeThreePxMenuItem.Text = "Three Pixels";
			ShapeThreePxMenuItem.ToolTipText = "Three Pixels";
			ShapeThreePxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// ShapeFourPxMenuItem
			// 
			ShapeFourPxMenuItem.BackColor = Color.White;
			ShapeFourPxMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeFourPxMenuItem.BackgroundImage");
			ShapeFourPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeFourPxMenuItem.Name = "ShapeFourPxMenuItem";
			ShapeFourPxMenuItem.Size = new Size(170, 22);
			ShapeFourPxMenuItem.Text = "Four Pixels";
			ShapeFourPxMenuItem.ToolTipText = "Four Pixels";
			ShapeFourPxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// ShapeSixPxMenuItem
			// 
			ShapeSixPxMenuItem.BackColor = Color.White;
			ShapeSixPxMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeSixPxMenuItem.BackgroundImage");
			ShapeSixPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeSixPxMenuItem.Name = "ShapeSixPxMenuItem";
			ShapeSixPxMenuItem.Size = new Size(170, 22);
			ShapeSixPxMenuItem.Text = "Six Pixels";
			ShapeSixPxMenuItem.ToolTipText = "Six Pixels";
			ShapeSixPxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// ShapeEightPxMenuItem
			// 
			ShapeEightPxMenuItem.BackColor = Color.White;
			ShapeEightPxMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeEightPxMenuItem.BackgroundImage");
			ShapeEightPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeEightPxMenuItem.Name = "ShapeEightPxMenuItem";
			ShapeEightPxMenuItem.Size = new Size(170, 22);
			ShapeEightPxMenuItem.Text = "Eight Pixels";
			ShapeEightPxMenuItem.ToolTipText = "Eight Pixels";
			ShapeEightPxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// ShapeSolidMenuItem
			// 
			ShapeSolidMenuItem.BackColor = Color.White;
			ShapeSolidMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeSolidMenuItem.BackgroundImage");
			ShapeSolidMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeSolidMenuItem.Name = "ShapeSolidMenuItem";
			ShapeSolidMenuItem.Size = new Size(170, 22);
			ShapeSolidMenuItem.Text = "ffffffffffffffffffffffff";
			ShapeSolidMenuItem.ToolTipText = "Solid";
			ShapeSolidMenuItem.Click += new EventHandler(OnDashStyleMenuItemClicked);
			// 
			// ShapeDotMenuItem
			// 
			ShapeDotMenuItem.BackColor = Color.White;
			ShapeDotMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeDotMenuItem.BackgroundImage");
			ShapeDotMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeDotMenuItem.Name = "ShapeDotMenuItem";
			ShapeDotMenuItem.Size = new Size(170, 22);
			ShapeDotMenuItem.Text = "Dot";
			ShapeDotMenuItem.ToolTipText = "Dot";
			ShapeDotMenuItem.Click += new EventHandler(OnDashStyleMenuItemClicked);
			// 
			// ShapeDashMenuItem
			// 
			ShapeDashMenuItem.BackColor = Color.White;
			ShapeDashMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeDashMenuItem.BackgroundImage");
			ShapeDashMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeDashMenuItem.Name = "ShapeDashMenuItem";
			ShapeDashMenuItem.Size = new Size(170, 22);
			ShapeDashMenuItem.Text = "Dash";
			ShapeDashMenuItem.ToolTipText = "Dash";
			ShapeDashMenuItem.Click += new EventHandler(OnDashStyleMenuItemClicked);
			// 
			// ShapeDashDotMenuItem
			// 
			ShapeDashDotMenuItem.BackColor = Color.White;
			ShapeDashDotMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeDashDotMenuItem.BackgroundImage");
			ShapeDashDotMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeDashDotMenuItem.Name = "ShapeDashDotMenuItem";
			ShapeDashDotMenuItem.Size = new Size(170, 22);
			ShapeDashDotMenuItem.Text = "Dash Dot";
			ShapeDashDotMenuItem.ToolTipText = "Dash Dot";
			ShapeDashDotMenuItem.Click += new EventHandler(OnDashStyleMenuItemClicked);
			// 
			// ShapeLongDashMenuItem
			// 
			ShapeLongDashMenuItem.BackColor = Color.White;
			ShapeLongDashMenuItem.BackgroundImage = (Image)resources.GetObject("ShapeLongDashMenuItem.BackgroundImage");
			ShapeLongDashMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ShapeLongDashMenuItem.Name = "ShapeLongDashMenuItem";
			ShapeLongDashMenuItem.Size = new Size(170, 22);
			ShapeLongDashMenuItem.Text = "Long Dash";
			ShapeLongDashMenuItem.ToolTipText = "Long Dash";
			ShapeLongDashMenuItem.Click += new EventHandler(OnDashStyleMenuItemClicked);
			// 
			// CalloutZeroPxMenuItem
			// 
			CalloutZeroPxMenuItem.BackColor = Color.White;
			CalloutZeroPxMenuItem.BackgroundImage = (Image)resources.GetObject("CalloutZeroPxMenuItem.BackgroundImage");
			CalloutZeroPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			CalloutZeroPxMenuItem.Name = "CalloutZeroPxMenuItem";
			CalloutZeroPxMenuItem.Size = new Size(170, 22);
			CalloutZeroPxMenuItem.Text = "ffffffffffffffffffffffff";
			CalloutZeroPxMenuItem.ToolTipText = "Zero Pixel";
			CalloutZeroPxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// CalloutOnePxMenuItem
			// 
			CalloutOnePxMenuItem.BackColor = Color.White;
			CalloutOnePxMenuItem.BackgroundImage = (Image)resources.GetObject("CalloutOnePxMenuItem.BackgroundImage");
			CalloutOnePxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			CalloutOnePxMenuItem.Name = "CalloutOnePxMenuItem";
			CalloutOnePxMenuItem.Size = new Size(170, 22);
			CalloutOnePxMenuItem.Text = "One Pixel";
			CalloutOnePxMenuItem.ToolTipText = "One Pixel";
			CalloutOnePxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// CalloutTwoPxMenuItem
			// 
			CalloutTwoPxMenuItem.BackColor = Color.White;
			CalloutTwoPxMenuItem.BackgroundImage = (Image)resources.GetObject("CalloutTwoPxMenuItem.BackgroundImage");
			CalloutTwoPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			CalloutTwoPxMenuItem.Name = "CalloutTwoPxMenuItem";
			CalloutTwoPxMenuItem.Size = new Size(170, 22);
			CalloutTwoPxMenuItem.Text = "Two Pixels";
			CalloutTwoPxMenuItem.ToolTipText = "Two Pixels";
			CalloutTwoPxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// CalloutThreePxMenuItem
			// 
			CalloutThreePxMenuItem.BackColor = Color.White;
			CalloutThreePxMenuItem.BackgroundImage = (Image)resources.GetObject("CalloutThreePxMenuItem.BackgroundImage");
			CalloutThreePxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			CalloutThreePxMenuItem.Name = "CalloutThreePxMenuItem";
			CalloutThreePxMenuItem.Size = new Size(170, 22);
			CalloutThreePxMenuItem.Text = "Three Pixels";
			CalloutThreePxMenuItem.ToolTipText = "Three Pixels";
			CalloutThreePxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// CalloutFourPxMenuItem
			// 
			CalloutFourPxMenuItem.BackColor = Color.White;
			CalloutFourPxMenuItem.BackgroundImage = (Image)resources.GetObject("CalloutFourPxMenuItem.BackgroundImage");
			CalloutFourPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			CalloutFourPxMenuItem.Name = "CalloutFourPxMenuItem";
			CalloutFourPxMenuItem.Size = new Size(170, 22);
			CalloutFourPxMenuItem.Text = "Four Pixels";
			CalloutFourPxMenuItem.ToolTipText = "Four Pixels";
			CalloutFourPxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// CalloutSixPxMenuItem
			// 
			CalloutSixPxMenuItem.BackColor = Color.White;
			CalloutSixPxMenuItem.BackgroundImage = (Image)resources.GetObject("CalloutSixPxMenuItem.BackgroundImage");
			CalloutSixPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			CalloutSixPxMenuItem.Name = "CalloutSixPxMenuItem";
			CalloutSixPxMenuItem.Size = new Size(170, 22);
			CalloutSixPxMenuItem.Text = "Six Pixels";
			CalloutSixPxMenuItem.ToolTipText = "Six Pixels";
			CalloutSixPxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// CalloutEightPxMenuItem
			// 
			CalloutEightPxMenuItem.BackColor = Color.White;
			CalloutEightPxMenuItem.BackgroundImage = (Image)resources.GetObject("CalloutEightPxMenuItem.BackgroundImage");
			CalloutEightPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			CalloutEightPxMenuItem.Name = "CalloutEightPxMenuItem";
			CalloutEightPxMenuItem.Size = new Size(170, 22);
			CalloutEightPxMenuItem.Text = "Eight Pixels";
			CalloutEightPxMenuItem.ToolTipText = "Eight Pixels";
			CalloutEightPxMenuItem.Click += new EventHandler(OnPxMenuItemClicked);
			// 
			// OnePxMenuItem
			// 
			OnePxMenuItem.BackColor = Color.White;
			OnePxMenuItem.BackgroundImage = (Image)resources.GetObject("OnePxMenuItem.BackgroundImage");
			OnePxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			OnePxMenuItem.Name = "OnePxMenuItem";
			OnePxMenuItem.Size = new Size(170, 22);
			OnePxMenuItem.Text = "ffffffffffffffffffffffff";
			OnePxMenuItem.ToolTipText = "One Pixel";
			OnePxMenuItem.Click += new EventHandler(OnConnectorPxClicked);
			// 
			// TwoPxMenuItem
			// 
			TwoPxMenuItem.BackColor = Color.White;
			TwoPxMenuItem.BackgroundImage = (Image)resources.GetObject("TwoPxMenuItem.BackgroundImage");
			TwoPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			TwoPxMenuItem.Name = "TwoPxMenuItem";
			TwoPxMenuItem.Size = new Size(170, 22);
			TwoPxMenuItem.Text = "Two Pixel";
			TwoPxMenuItem.ToolTipText = "Two Pixels";
			TwoPxMenuItem.Click += new EventHandler(OnConnectorPxClicked);
			// 
			// ThreePxMenuItem
			// 
			ThreePxMenuItem.BackColor = Color.White;
			ThreePxMenuItem.BackgroundImage = (Image)resources.GetObject("ThreePxMenuItem.BackgroundImage");
			ThreePxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			ThreePxMenuItem.Name = "ThreePxMenuItem";
			ThreePxMenuItem.Size = new Size(170, 22);
			ThreePxMenuItem.Text = "Three Pixel";
			ThreePxMenuItem.ToolTipText = "Three Pixels";
			ThreePxMenuItem.Click += new EventHandler(OnConnectorPxClicked);
			// 
			// FourPxMenuItem
			// 
			FourPxMenuItem.BackColor = Color.White;
			FourPxMenuItem.BackgroundImage = (Image)resources.GetObject("FourPxMenuItem.BackgroundImage");
			FourPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			FourPxMenuItem.Name = "FourPxMenuItem";
			FourPxMenuItem.Size = new Size(170, 22);
			FourPxMenuItem.Text = "Four Pixel";
			FourPxMenuItem.ToolTipText = "Four Pixels";
			FourPxMenuItem.Click += new EventHandler(OnConnectorPxClicked);
			// 
			// SixPxMenuItem
			// 
			SixPxMenuItem.BackColor = Color.White;
			SixPxMenuItem.BackgroundImage = (Image)resources.GetObject("SixPxMenuItem.BackgroundImage");
			SixPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			SixPxMenuItem.Name = "SixPxMenuItem";
			SixPxMenuItem.Size = new Size(170, 22);
			SixPxMenuItem.Text = "Six Pixel";
			SixPxMenuItem.ToolTipText = "Six Pixels";
			SixPxMenuItem.Click += new EventHandler(OnConnectorPxClicked);
			// 
			// EightPxMenuItem
			// 
			EightPxMenuItem.BackColor = Color.White;
			EightPxMenuItem.BackgroundImage = (Image)resources.GetObject("EightPxMenuItem.BackgroundImage");
			EightPxMenuItem.BackgroundImageLayout = ImageLayout.Center;
			EightPxMenuItem.Name = "EightPxMenuItem";
			EightPxMenuItem.Size = new Size(170, 22);
			EightPxMenuItem.Text = "Eight Pixel";
			EightPxMenuItem.ToolTipText = "Eight Pixels";
			EightPxMenuItem.Click += new EventHandler(OnConnectorPxClicked);
			// 
			// SolidLineStyleMenuItem
			// 
			SolidLineStyleMenuItem.BackColor = Color.White;
			SolidLineStyleMenuItem.BackgroundImage = (Image)resources.GetObject("SolidLineStyleMenuItem.BackgroundImage");
			SolidLineStyleMenuItem.BackgroundImageLayout = ImageLayout.Center;
			SolidLineStyleMenuItem.Name = "SolidLineStyleMenuItem";
			SolidLineStyleMenuItem.Size = new Size(170, 22);
			SolidLineStyleMenuItem.Text = "ffffffffffffffffffffffff";
			SolidLineStyleMenuItem.ToolTipText = "Solid";
			SolidLineStyleMenuItem.Click += new EventHandler(OnConnectorDaskStyleClicked);
			// 
			// DotLineStyleMenuItem
			// 
			DotLineStyleMenuItem.BackColor = Color.White;
			DotLineStyleMenuItem.BackgroundImage = (Image)resources.GetObject("DotLineStyleMenuItem.BackgroundImage");
			DotLineStyleMenuItem.BackgroundImageLayout = ImageLayout.Center;
			DotLineStyleMenuItem.Name = "DotLineStyleMenuItem";
			DotLineStyleMenuItem.Size = new Size(170, 22);
			DotLineStyleMenuItem.Text = "Dot";
			DotLineStyleMenuItem.ToolTipText = "Dot";
			DotLineStyleMenuItem.Click += new EventHandler(OnConnectorDaskStyleClicked);
			// 
			// DashLineStyleMenuItem
			// 
			DashLineStyleMenuItem.BackColor = Color.White;
			DashLineStyleMenuItem.BackgroundImage = (Image)resources.GetObject("DashLineStyleMenuItem.BackgroundImage");
			DashLineStyleMenuItem.BackgroundImageLayout = ImageLayout.Center;
			DashLineStyleMenuItem.Name = "DashLineStyleMenuItem";
			DashLineStyleMenuItem.Size = new Size(170, 22);
			DashLineStyleMenuItem.Text = "Dash";
			DashLineStyleMenuItem.ToolTipText = "Dash";
			DashLineStyleMenuItem.Click += new EventHandler(OnConnectorDaskStyleClicked);
			// 
			// DashDotLineStyleMenuItem
			// 
			DashDotLineStyleMenuItem.BackColor = Color.White;
			DashDotLineStyleMenuItem.BackgroundImage = (Image)resources.GetObject("DashDotLineStyleMenuItem.BackgroundImage");
			DashDotLineStyleMenuItem.BackgroundImageLayout = ImageLayout.Center;
			DashDotLineStyleMenuItem.Name = "DashDotLineStyleMenuItem";
			DashDotLineStyleMenuItem.Size = new Size(170, 22);
			DashDotLineStyleMenuItem.Text = "Dash Dot";
			DashDotLineStyleMenuItem.ToolTipText = "Dash Dot";
			DashDotLineStyleMenuItem.Click += new EventHandler(OnConnectorDaskStyleClicked);
			// 
			// LongDashLineStyleMenuItem
			// 
			LongDashLineStyleMenuItem.BackColor = Color.White;
			LongDashLineStyleMenuItem.BackgroundImage = (Image)resources.GetObject("LongDashLineStyleMenuItem.BackgroundImage");
			LongDashLineStyleMenuItem.BackgroundImageLayout = ImageLayout.Center;
			LongDashLineStyleMenuItem.Name = "LongDashLineStyleMenuItem";
			LongDashLineStyleMenuItem.Size = new Size(170, 22);
			LongDashLineStyleMenuItem.Text = "Long Dash";
			LongDashLineStyleMenuItem.ToolTipText = "Long Dash";
			LongDashLineStyleMenuItem.Click += new EventHandler(OnConnectorDaskStyleClicked);
			m_ShapeContextMenu.ResumeLayout(false);
			m_CalloutContextMenu.ResumeLayout(false);
		}

		#endregion Component Designer generated code

		#region Events

		#region DrawingCreated event

		/// <summary>
		/// DrawingCreated event which is raised when a drawing is created
		/// </summary>
		public event EventHandler DrawingCreated;

		private void OnDrawingCreated(EventArgs args)
		{ 
			// The handler is copied first, so a subscriber removed between the check and the call
			// cannot cause a null call.
			EventHandler eh = DrawingCreated;

			if (eh != null)
				eh(this, args);
		}
		#endregion DrawingCreated event

		#region SelectionChanged event
		/// <summary>
		/// SelectionChanged event which is raised when the selectack control is changed
		/// </summary>
		public event EventHandler<EventArgs<DrawingSelectionChangedEventArgs>> SelectionChanged;
		private void OnSelectionChanged(bool selectionDueToCalloutConnector) 
		{ 
			EventHandler<EventArgs<DrawingSelectionChangedEventArgs>> eh = SelectionChanged;
			
			if (eh != null) 
				eh(this, new EventArgs<DrawingSelectionChangedEventArgs>(new DrawingSelectionChangedEventArgs(selectionDueToCalloutConnector)));
		}
		#endregion SelectionChanged event

		#region Drawing Collection Events
		/// <summary>
		/// Clear callback for outline drawing collection
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">EventArgs</param>
		private void OnOutlineDrawingCleared(object sender, EventArgs e)
		{
			// Works on a copy because OnOutlineDrawingRemoved removes each drawing from
			// m_AvailableDrawings while the loop runs.
			List<IGraphicDrawing> children = new List<IGraphicDrawing>(m_AvailableDrawings);

			foreach (IGraphicDrawing graphicDrawing in children)
			{
				ClearDrawingEvents(graphicDrawing);

				OutlineDrawing toRemove = graphicDrawing as OutlineDrawing;
				if (toRemove != null)
				{
					// Calling the removal handler also drops cleared drawings from the selection
					// and requests a repaint.
					OnOutlineDrawingRemoved(this, new OutlineDrawingEventArgs(toRemove));
				}
			}

			m_AvailableDrawings.Clear();
		}

		/// <summary>
		/// Remove callback for outline drawing collection.  Deals with IDisposable objects, and selected drawings 
		/// that have been removed.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">IOutlineDrawingEventArgs</param>
		private void OnOutlineDrawingRemoved(object sender, IOutlineDrawingEventArgs args)
		{
			ClearDrawingEvents(args.OutlineDrawing);
			m_AvailableDrawings.Remove(args.OutlineDrawing);

			// Removal can come from outside this controller, so the selection is only updated when
			// it actually holds the drawing.
			if (SelectionContains(args.OutlineDrawing))
			{
				RemoveDrawingFromSelection(args.OutlineDrawing);
			}

			m_EventFiringManager.InvalidateRegion(Framework.Events.InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Add callback for graphic outline drawing collection.  
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">IOutlineDrawingEventArgs</param>
		private void OnOutlineDrawingAdded(object sender, IOutlineDrawingEventArgs args)
		{
			SetupDrawingEvents(args.OutlineDrawing);
			// Every drawing in the collection must be a Control, because its context menu and
			// later casts depend on that.
			Invariant.Check(args.OutlineDrawing is Control, "Unsupported type");
			m_AvailableDrawings.Add(args.OutlineDrawing);

			//Once the application start running, just when user start to see pkm, no context menu for drawings anymore
			if (Context.ActiveConfiguration.AnimationManager.Player.CurrentState == PlayerState.Stopped)
			{
				(args.OutlineDrawing as Control).ContextMenuStrip = m_ShapeContextMenu;
			}
			else
			{
				(args.OutlineDrawing as Control).ContextMenuStrip = null;
			}
		}
		#endregion Drawing Collection Events

		#region Animation events
		/// <summary>
		/// Event callback which will be called when a player state change occurs.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="arguments">Argument object which contains information of the player state change</param>
		private void OnPlayerStateChange(object sender, ChangePlayerState.Arguments arguments)
		{
			//Go back to design mode and in Producer.exe's normal mode
			foreach (IGraphicDrawing drawing in m_AvailableDrawings)
			{
				(drawing as Control).ContextMenuStrip = arguments.ValueObject.PlayerState == PlayerState.Stopped ? m_ShapeContextMenu : null;
			}
		}
		#endregion Animation events

		#region Context events

		/// <summary>
		/// Event callback which will be called when the knowledge object context is activated.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">Argument object which contains information on the newly activated context</param>
		private void OnContextActivated(object sender, ContextActivated.Arguments args)
		{
			// The handlers are removed before being added again, so activating a context twice
			// does not subscribe them twice.
			if (Context != null && Context.PrimaryCanvas != null)
			{
				ClearCanvasEvents();
			}
			SetupCanvasEvents();
		}

		/// <summary>
		/// Event callback which will be called when the knowledge object context is closed.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">Argument object which contains information on the newly closed context</param>
		private void OnContextClosed(object sender, ContextClosed.Arguments args)
		{
			if (Context != null && Context.PrimaryCanvas != null)
			{
				ClearCanvasEvents();
			}
			if (Context != null && Context.CalloutManager != null)
			{
				ClearReferences();
			}
			ClearConfigurationEvents();
		}

		private void OnConfigurationChanged(object sender, ConfigurationChanged.Arguments args)
		{
			// Workaround to fix wrong undo in DEV
			// when PKM is opened with a huge model and paste a shape after irradiant has been fired, undo become unavailable.
			// The reason is that after configurationLoaded event is fired, no other event is fired. So every subscriber does not get
			// the signal to fire all drawings.
			SetupGraphicsCollectionEvents();
			// A new configuration makes the old selection and clipboard contents stale.
			ClearReferences();
		}

		/// <summary>
		/// Get called when configuration(pkmx) is loaded. 
		/// Clear current events, setup new events, setup callout event handling to get things ready for new configuration.
		/// </summary>
		private void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments unused)
		{
			// Clearing before setting up keeps each configuration handler subscribed exactly once
			// across repeated loads.
			ClearConfigurationEvents();
			SetupConfigurationEvents();

			// Callouts that already exist when a configuration loads get the same handling as
			// newly created ones.
			foreach (ICallout callout in Context.CalloutManager.Callouts)
			{
				SetupCalloutBoxHandling(callout);
			}
		}
		#endregion Context events

		#region Callouts events

		/// <summary>
		/// Gets called when a callout is removed
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="arguments">arguments</param>
		private void OnCalloutDeleted(object sender, CalloutDeleted.Arguments arguments)
		{
			// Walks backwards so that RemoveAt does not skip entries. Only callout boxes whose
			// parent callout is gone or disposed are dropped.
			for (int i = m_SelectedGraphicDrawings.Count - 1; i >= 0; --i)
			{
				IGraphicDrawing drawing = m_SelectedGraphicDrawings[i];
				ICalloutBox calloutBox = drawing as ICalloutBox;

				if (calloutBox != null)
				{
					if (calloutBox.ParentCallout == null || calloutBox.ParentCallout.IsDisposed)
					{
						// The textbox click handler is detached so that a deleted callout no
						// longer reaches this controller.
						calloutBox.TextboxClick -= OnCalloutBoxTextboxClick;
						m_SelectedGraphicDrawings.RemoveAt(i);
					}
				}
			}

			OnSelectionChanged(false);
		}
		/// <summary>
		/// Gets called when a callout is selected
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="arguments">arguments</param>
		private void OnCalloutSelected(object sender, CalloutSelected.Arguments arguments)
		{
			// If the sender has been notified of an update, we don't want to take any
			// extra strain. In this way we also avoid stack overflow exceptions.
			if (sender == this)
			{
				return;
			}

			ClearSelection();

			// The new selection is rebuilt from the callouts in the event. ClearSelection first
			// drops everything else, including shapes.
			foreach (ICallout currentCalloutInSelection in arguments.ValueObject.NewSelection)
			{
				AddDrawingToSelection(currentCalloutInSelection.CalloutBox);
			}

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Gets called when the textbox on a callout is clicked.
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="arguments">arguments</param>
		private void OnCalloutBoxTextboxClick(object sender, EventArgs arguments)
		{
			Precondition.Check(sender is ICalloutBox, "Method must be called by a calloutbox");

			// In creation mode a textbox click never starts text editing.
			if (InteractionMode != InteractionModes.Creation)
			{
				ICalloutBox textbox = (ICalloutBox)sender;

				if (textbox.CurrentMode != CalloutMode.EditMode)
				{
					EnterEditMode(textbox, false);
					FireCalloutSelectedEvent();
				}
			}
		}

		/// <summary>
		/// Gets called when a callout is created
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="arguments">arguments</param>
		private void OnCalloutCreated(object sender, CalloutCreated.Arguments arguments)
		{
			SetupCalloutBoxHandling(arguments.ValueObject.Callout);
			
			// Only a callout created interactively here is brought to the front and selected.
			// Callouts created in other ways are only wired up.
			if (IsCreatingCallouts())
			{
				arguments.ValueObject.Callout.BringToFront();
				ClearSelection();
				AddDrawingToSelection(arguments.ValueObject.Callout.CalloutBox);
				FireCalloutSelectedEvent();
			}
		}

		/// <summary>
		/// Gets called when the node selection is updated
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="arguments">arguments</param>
		private void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments arguments)
		{
			// When model parts become selected, any drawing selection is dropped, so parts and
			// drawings are not selected together.
			if (((IHierarchyNodeCollect)arguments.ValueObject.HierarchyRootNode).Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Count > 0
				&& m_SelectedGraphicDrawings.Count > 0)
			{
				ClearSelection();
				FireCalloutSelectedEvent();
				m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
			}
		}

		#endregion Callouts events

		#region Mouse events

		/// <summary>
		/// Gets called when a graphic drawing is dragged. The passed argument has info on the newly generated offset
		/// </summary>
		/// <param name="sender">The graphic drawing being dragged</param>
		/// <param name="arguments">The event argument containing the offset delta</param>
		private void OnGraphicDrawingDragged(object sender, GraphicDrawingDragged.Arguments arguments)
		{
			Precondition.Argument(sender is IGraphicDrawing, "Only graphic drawing can be selected");

			IGraphicDrawing senderDrawing = sender as IGraphicDrawing;
			// The selection holds callout box models, not their views, so a dragged view is mapped
			// back to its model before the membership check.
			if (senderDrawing is ICalloutBoxUserInterface)
			{
				senderDrawing = ((ICalloutBoxUserInterface)senderDrawing).Model;
			}

			if (!SelectionContains(senderDrawing))
				return;

			Rectangle oldBounds = senderDrawing.Bounds;

			Point offset = arguments.ValueObject.Offset;
			// A zero offset returns before any state change, so m_IsShapeMoving stays false.
			if (offset.X == 0 && offset.Y == 0)
				return;

			CheckBounds(ref offset);

			// This is set while a drag is moving the selection, so HandleMouseLeftClick ignores
			// the click that ends the move. OnDrawingMouseUp resets it.
			m_IsShapeMoving = true;

			foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
			{
				// Every selected drawing moves by the same clamped offset, so the drawings keep
				// their positions relative to each other.
				drawing.AbsoluteCustomLocation = new Point(drawing.AbsoluteCustomLocation.X + offset.X, drawing.AbsoluteCustomLocation.Y + offset.Y);
				InvalidateDrawing(oldBounds, drawing);
			}
		}

		/// <summary>
		/// Clamps the shared drag offset so that no selected drawing leaves its parent. Each
		/// drawing can only shrink the offset, so the tightest drawing decides for the whole group.
		/// Example: a drawing with Left = 10 limits offset.X to no less than -10. In a parent 800
		/// wide, a drawing whose Right is 790 limits offset.X to no more than 10.
		/// </summary>
		private void CheckBounds(ref Point offset)
		{
			foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
			{
				Rectangle rect = drawing.Bounds;

				//"Push off" from left
				int leftMostPoint = -rect.Left;
				if (offset.X < leftMostPoint)
					offset.X = leftMostPoint;

				//"Push off" from top
				int topMostPoint = -rect.Top;
				if (offset.Y < topMostPoint)
					offset.Y = topMostPoint;

				//"Push off" from right
				int rightMostPoint = drawing.Parent.Width - rect.Right;
				if (offset.X > rightMostPoint)
					offset.X = rightMostPoint;

				//"Push off" from bottom
				int bottomMostPoint = drawing.Parent.Height - rect.Bottom;
				if (offset.Y > bottomMostPoint)
					offset.Y = bottomMostPoint;
			}
		}

		/// <summary>
		/// Shape mouse down
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">args</param>
		private void OnDrawingMouseDown(object sender, MouseEventArgs args)
		{
			IGraphicDrawing senderDrawing = sender as IGraphicDrawing;

			Precondition.ObjectNotNull(senderDrawing, "senderDrawing");

			if (InteractionMode == InteractionModes.Creation && args.Button == MouseButtons.Left)
			{
				Invariant.Check(Context.PrimaryCanvas is Control, "Unsupported type");
				// Mouse input over an existing drawing arrives in that drawing's client
				// coordinates. It is converted through screen coordinates into canvas coordinates,
				// so creation can start on top of another drawing.
				Point pt = (Context.PrimaryCanvas as Control).PointToClient(senderDrawing.PointToScreen(args.Location));
				// The controller itself is passed as sender, so OnCanvasMouseDown can tell a
				// forwarded event from one the canvas raised.
				OnCanvasMouseDown(this, new MouseEventArgs(args.Button, args.Clicks, pt.X, pt.Y, args.Delta));
			}
			else if (InteractionMode == InteractionModes.Selection)
			{
				if (args.Button == MouseButtons.Left)
				{
					HandleMouseLeftClick(senderDrawing, args);
				}
				else if (args.Button == MouseButtons.Right)
				{
					HandleMouseRightClick(senderDrawing, args);
				}
			}
		}

		/// <summary>
		/// Shape mouse move
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">args</param>
		private void OnDrawingMouseMove(object sender, MouseEventArgs args)
		{
			IGraphicDrawing senderDrawing = sender as IGraphicDrawing;

			Precondition.ObjectNotNull(senderDrawing, "senderDrawing");

			if (InteractionMode == InteractionModes.Creation && args.Button == MouseButtons.Left)
			{
				Invariant.ObjectNotNull(Context, "UserInterface.UtilityDrawingUIController.OnDrawingMouseMove()->m_Context");
				Invariant.Check(Context.PrimaryCanvas is Control, "Unsupported type");
				Point pt = (Context.PrimaryCanvas as Control).PointToClient(senderDrawing.PointToScreen(args.Location));
				OnCanvasMouseMove(this, new MouseEventArgs(args.Button, args.Clicks, pt.X, pt.Y, args.Delta));
			}
		}

		/// <summary>
		/// Shape mouse up
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">args</param>
		private void OnDrawingMouseUp(object sender, MouseEventArgs args)
		{
			IGraphicDrawing senderDrawing = sender as IGraphicDrawing;
			Precondition.ObjectNotNull(senderDrawing, "senderDrawing");
			if (InteractionMode == InteractionModes.Creation && args.Button == MouseButtons.Left)
			{
				Invariant.ObjectNotNull(Context, "UserInterface.UtilityDrawingUIController.OnDrawingMouseUp()->m_Context");
				Invariant.Check(Context.PrimaryCanvas is Control, "Unsupported type");
				Point pt = (Context.PrimaryCanvas as Control).PointToClient(senderDrawing.PointToScreen(args.Location));
				OnCanvasMouseUp(this, new MouseEventArgs(args.Button, args.Clicks, pt.X, pt.Y, args.Delta));
			}
			m_IsShapeMoving = false;
		}

		/// <summary>
		/// Canvas mouse down
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">args</param>
		private void OnCanvasMouseDown(object sender, MouseEventArgs args)
		{
			// Only events forwarded from drawings (sender == this) are passed to the interaction
			// controller. Events raised by the canvas are not passed on here.
			if (IsCreatingCallouts() && sender == this)
			{
				Invariant.ObjectNotNull(Context, "UserInterface.UtilityDrawingUIController.OnCanvasMouseDown()->m_Context");
				MouseState state = args.ToMouseState();
				Context.PrimaryCanvas.CurrentInteractionController.MouseDown(state);
			}

			// This is the anchor for both the drag tolerance test and the rectangle of a shape
			// created by dragging.
			m_MouseDownPoint = args.Location;

			// Holding Ctrl keeps the current selection so that multi-select can continue.
			if (InteractionMode == InteractionModes.Selection 
				&& (Control.ModifierKeys & Keys.Control) == 0)
			{
				ClearSelection();
				FireCalloutSelectedEvent();
			}
		}

		/// <summary>
		/// Canvas mouse up
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">args</param>
		private void OnCanvasMouseUp(object sender, MouseEventArgs args)
		{
			if (IsCreatingCallouts())
			{
				if (sender == this)
				{
					Invariant.ObjectNotNull(Context, "UserInterface.UtilityDrawingUIController.OnCanvasMouseUp()->m_Context");
					MouseState state = args.ToMouseState();
					Context.PrimaryCanvas.CurrentInteractionController.MouseUp(state);
				}
				OnDrawingCreated(EventArgs.Empty);
			}

			// for nondrags, the click gets handled as a selection event
			if (args.Button != MouseButtons.Left || !m_Dragging)
			{
				//If mouse down then mouse up quickly, then same location is shown. In this, just treat as mouse click and create
				//a shape with default size
				if (m_DrawingBeingCreated != null && m_DrawingBeingCreated.IsInCreation)
				{
					// Only drawings that were placed on a part called BeginCreation, so only those
					// can still be in creation here.
					m_DrawingBeingCreated.EndCreation();
					OnDrawingCreated(EventArgs.Empty);
				}
				return;
			}

			// for drags
			OnDragRelease(args.Location);
			m_Dragging = false;
		}

		/// <summary>
		/// Canvas mouse move
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">args</param>
		private void OnCanvasMouseMove(object sender, MouseEventArgs args)
		{
			if (IsCreatingCallouts() && sender == this)
			{
				Invariant.ObjectNotNull(Context, "UserInterface.UtilityDrawingUIController.OnCanvasMouseMove()->m_Context");
				MouseState state = args.ToMouseState();
				Context.PrimaryCanvas.CurrentInteractionController.MouseMove(state);
			}

			// Creation by dragging never happens while the player is running or outside creation
			// mode.
			if (args.Button != MouseButtons.Left || InteractionMode != InteractionModes.Creation || Context.ActiveConfiguration.AnimationManager.Player.CurrentState == PlayerState.Running)
			{
				return;
			}

			if (!m_Dragging)
			{
				Point pt = args.Location;
				// A drag starts only once the mouse has moved at least DragTolerance (5) pixels on
				// either axis. Example: going from (100,100) to (104,103) is still a click; going
				// to (105,100) starts a drag.
				if (Math.Abs(pt.X - m_MouseDownPoint.X) >= DragTolerance || Math.Abs(args.Location.Y - m_MouseDownPoint.Y) >= DragTolerance)
				{
					m_Dragging = true;
					OnDragStart(args.Location);
					// The first move past the tolerance only creates the drawing. Resizing starts
					// with the next move.
					return;
				}
			}
			if (m_Dragging)
			{
				OnDragMove(args.Location);
			}
		}

		/// <summary>
		/// Canvas mouse click
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">args</param>
		private void OnCanvasMouseClick(object sender, MouseEventArgs args)
		{
			if (args.Button == MouseButtons.Left && InteractionMode == InteractionModes.Creation && !IsCreatingCallouts() && !m_Dragging && Context.ActiveConfiguration.AnimationManager.Player.CurrentState != PlayerState.Running)
			{
				// Cursor.Position is in screen coordinates, so the rectangle is converted to
				// canvas client coordinates. It is then shifted by half of MinimumDrawingSize so
				// that it is centred on the click. Example: a click at client (100,100) gives the
				// rectangle (85,85,30,30), with its end point at (115,115).
				Rectangle rectSize = new Rectangle(Cursor.Position, MinimumDrawingSize);

				Invariant.Check(Context.PrimaryCanvas is Control, "Unsupported type");
				rectSize = (Context.PrimaryCanvas as Control).RectangleToClient(rectSize);
				rectSize.Offset(MinimumDrawingSize.Width / -2, MinimumDrawingSize.Height / -2);
				m_DrawingBeingCreated = GetPartAndCreateShape(rectSize.Location, new Point(rectSize.Right, rectSize.Bottom));

				Invariant.ObjectNotNull(Context, "UserInterface.UtilityDrawingUIController.OnCanvasMouseClick()->m_Context");
				// Adding the drawing raises the collection's Added event, which hooks its mouse
				// events and context menu before it is selected.
				Context.ActiveConfiguration.DrawingManager.Add(m_DrawingBeingCreated);
				OnDrawingCreated(EventArgs.Empty);
				SelectSingleDrawing(m_DrawingBeingCreated, false);
			}
		}

		/// <summary>
		/// Mouse Key down
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="arguments">argumenst</param>
		private void OnKeyDown(object sender, KeyDown.Arguments arguments)
		{
			//Check if the event has been handled by UserInterface Drawing Controller
			if (arguments.Handled)
				return;

			//Get relevant info from event emitter
			Precondition.ArgumentNotNull(Context, "UserInterface.UtilityDrawingUIController.OnCanvasMouseMove()->m_Context");
			Precondition.Check(Context.PrimaryCanvas is Control, "Unsupported type");
			Keys pressedKey = arguments.ValueObject.KeysPressed;

			//Only interest in key events happening in the canvas
			if (!(Context.PrimaryCanvas as Control).ContainsFocus)
				return;

			// Copy and cut are offered only when the selection has no callouts, because
			// CopySelectedShapes and CutSelectedShapes require every selected item to be an
			// OutlineDrawing.
			if (pressedKey == (Keys.C | Keys.Control) && !SelectionContainsCallouts() && m_SelectedGraphicDrawings.Count > 0)
			{
				CopySelectedShapes();
				// Setting Handled stops later subscribers from acting on the same key press.
				arguments.Handled = true;
			}
			else if (pressedKey == (Keys.V | Keys.Control) && CanPaste)
			{
				PasteShapes();
				arguments.Handled = true;
			}
			else if (pressedKey == (Keys.X | Keys.Control) && !SelectionContainsCallouts() && m_SelectedGraphicDrawings.Count > 0)
			{
				CutSelectedShapes();
				arguments.Handled = true;
			}
			else if (pressedKey == Keys.Delete && m_SelectedGraphicDrawings.Count > 0)
			{
				//Fire Delete
				DeleteSelectedGraphicDrawings(true);
				arguments.Handled = true;
			}
		}
		#endregion Mouse events

		#endregion Events

		#region Constants


		/// <summary>
		/// Default minimum size of the drawing
		/// </summary>
		private readonly static Size MinimumDrawingSize = new Size(30, 30);

		/// <summary>
		/// Mouse drag tolerance
		/// </summary>
		private readonly static int DragTolerance = 5;

		/// <summary>
		/// The amount of extra space to be invalidated when every drawing invalidates its Bounds
		/// </summary>
		private readonly static int ExtraDrawingSpace = 2;

		/// <summary>
		/// Context states kept when the creation state is updated
		/// </summary>
		private const KnowledgeObjectContextState RetainedContextStates = (KnowledgeObjectContextState)0x1050;

		#endregion Constants

		#region Members

		/// <summary>
		/// Collection of selected drawings
		/// </summary>
		private List<IGraphicDrawing> m_SelectedGraphicDrawings = new List<IGraphicDrawing>();

		/// <summary>
		/// Drawings on the clipboard
		/// </summary>
		private List<IOutlineDrawing> m_ClipboardDrawings = new List<IOutlineDrawing>();

		/// <summary>
		/// Readonly list of the drawings
		/// </summary>
		private IList<IGraphicDrawing> m_AvailableDrawings = new List<IGraphicDrawing>();

		/// <summary>
		/// Session manager
		/// </summary>
		private FileManager.SessionManager m_SessionManager;

		/// <summary>
		/// Event registration manager
		/// </summary>
		private EventRegistrationManager m_EventRegistrationManager;

		/// <summary>
		/// Event firing manager
		/// </summary>
		private EventFiringManager m_EventFiringManager;

		/// <summary>
		/// Key of the event hub
		/// </summary>
		private object m_EventHubKey;

		/// <summary>
		/// The creation mode for shapes
		/// </summary>
		private DrawingType m_CreationMode;

		/// <summary>
		/// Creation or selection mode
		/// </summary>
		private InteractionModes m_InteractionMode;

		/// <summary>
		/// Whether the mouse is dragging
		/// </summary>
		private bool m_Dragging;

		/// <summary>
		/// Location of the last mouse down
		/// </summary>
		private Point m_MouseDownPoint;

		/// <summary>
		/// Whether a shape is being moved
		/// </summary>
		private bool m_IsShapeMoving;

		/// <summary>
		/// The drawing being created
		/// </summary>
		private OutlineDrawing m_DrawingBeingCreated;

		#endregion Members

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DrawingUIController(object eventHubKey, FileManager.SessionManager sessionManager)
		{
			InitializeComponent();

			m_EventHubKey = eventHubKey;
			m_EventRegistrationManager = new EventRegistrationManager(eventHubKey);
			m_EventFiringManager = new EventFiringManager(this, eventHubKey);
			m_SessionManager = sessionManager;

			SetupFrameworkEvents();
		}
		#endregion Constructor

		#region Public properties

		/// <summary>
		/// The creation mode for shapes
		/// </summary>
		[Browsable(false)]
		public DrawingType CreationMode
		{
			get { return m_CreationMode; }
			set
			{
				m_CreationMode = value;
				UpdateContextState();
			}
		}

		/// <summary>
		/// Gets or sets whether the user is in creation or selection mode
		/// </summary>
		[Browsable(false)]
		public InteractionModes InteractionMode
		{
			get
			{ return m_InteractionMode; }
			set
			{
				// The field is set first, because ClearSelection and UpdateContextState read the
				// new mode.
				m_InteractionMode = value;

				//Create shape means shape selection should be reset
				if (value == InteractionModes.Creation)
				{
					ClearSelection();
					FireCalloutSelectedEvent();
				}
				UpdateContextState();
				UpdateCursor();
			}
		}

		/// <summary>
		/// Collection of selected drawings
		/// </summary>
		[Browsable(false)]
		public ReadOnlyCollection<IGraphicDrawing> SelectedGraphicDrawings
		{
			get
			{
				Invariant.ObjectNotNull(m_SelectedGraphicDrawings, "m_SelectedGraphicDrawings");
				return m_SelectedGraphicDrawings.AsReadOnly();
			}
		}

		/// <summary>
		/// Whether paste is available.
		/// </summary>
		[Browsable(false)]
		public bool CanPaste
		{
			get
			{
				Invariant.ObjectNotNull(m_ClipboardDrawings, "m_ClipboardDrawings");
				return m_ClipboardDrawings.Count > 0;
			}
		}

		/// <summary>
		/// Whether there is callout in selection
		/// </summary>
		[Browsable(false)]
		public bool HasCalloutInSelection
		{
			get
			{
				return SelectionContainsCallouts();
			}
		}

		/// <summary>
		/// Whether there is any visible drawings in selection
		/// </summary>
		public bool HasVisibleDrawingsInSelection
		{
			get
			{
				foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
				{
					if (drawing.Visible)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Whether there is line in selection
		/// </summary>
		[Browsable(false)]
		public bool HasLineInSelection
		{
			get 
			{
				return SelectionContainsLine2D(); 
			}
		}
		#endregion Public properties

		#region Public methods

		/// <summary>
		/// Paste shapes on the context, which are coppied from m_ClipboardDrawings
		/// </summary>
		public void PasteShapes()
		{
			Precondition.ArgumentNotNull(m_ClipboardDrawings, "UserInterface.Utility.DrawingUIController.PasteShapes()->m_ClipboardDrawings");
			Precondition.ArgumentNotNull(Context, "UserInterface.Utility.DrawingUIController.PasteShapes()->m_Context");

			ClearSelection();

			// Each paste clones the clipboard entry again, so the clipboard can be pasted any
			// number of times.
			foreach (OutlineDrawing drawing in m_ClipboardDrawings)
			{
				IOutlineDrawing drawingTocopy = drawing.Clone();
				// Adding the clone to the drawing manager fires Added, which wires its events
				// before it joins the selection.
				Context.ActiveConfiguration.DrawingManager.Add(drawingTocopy);
				AddDrawingToSelection(drawingTocopy);
				// Each pasted copy is placed 30,30 away from the clipboard entry. The clipboard
				// entries themselves are never moved, so repeated pastes all land at that same
				// offset.
				drawingTocopy.AbsoluteCustomLocation = Point.Add(drawingTocopy.AbsoluteCustomLocation, MinimumDrawingSize);
			}

			FireCalloutSelectedEvent();
		}

		/// <summary>
		/// Set the callout creation mode
		/// </summary>
		/// <param name="type">Type of drawing to be created</param>
		public void SetCreationMode(DrawingType type)
		{
			// The type is set before the mode, so the mode setter's context state and cursor
			// updates see the new type.
			CreationMode = type;
			InteractionMode = InteractionModes.Creation;
		}

		#endregion Public methods	

		#region Private abstracted methods

		#region Framework event subscription

		/// <summary>
		/// Sets up event handling for the framework's ContextActivated and ContextClosed events
		/// </summary>
		private void SetupFrameworkEvents()
		{
			m_EventRegistrationManager.ConfigurationLoaded += OnConfigurationLoaded;
			m_EventRegistrationManager.ContextActivated += OnContextActivated;
			m_EventRegistrationManager.ContextClosed += OnContextClosed;

			// Needed for the undo fix in OnConfigurationChanged
			m_EventRegistrationManager.ConfigurationChanged += this.OnConfigurationChanged;
		}

		/// <summary>
		/// Sets up event handling preconditions
		/// </summary>
		private void SetupConfigurationEvents()
		{
			m_EventRegistrationManager.CalloutCreated += OnCalloutCreated;
			m_EventRegistrationManager.CalloutDeleted += OnCalloutDeleted;
			m_EventRegistrationManager.CalloutSelected += OnCalloutSelected;
			m_EventRegistrationManager.GraphicDrawingDragged += OnGraphicDrawingDragged;
			m_EventRegistrationManager.NodeSelectionUpdated += OnNodeSelectionUpdated;
			m_EventRegistrationManager.KeyDown += OnKeyDown;
			m_EventRegistrationManager.ChangePlayerState += OnPlayerStateChange;
		}

		/// <summary>
		/// Clears event handling for when ConfigurationLoaded is raised
		/// </summary>
		private void ClearConfigurationEvents()
		{
			m_EventRegistrationManager.CalloutCreated -= OnCalloutCreated;
			m_EventRegistrationManager.CalloutDeleted -= OnCalloutDeleted;
			m_EventRegistrationManager.CalloutSelected -= OnCalloutSelected;
			m_EventRegistrationManager.GraphicDrawingDragged -= OnGraphicDrawingDragged;
			m_EventRegistrationManager.NodeSelectionUpdated -= OnNodeSelectionUpdated;
			m_EventRegistrationManager.KeyDown -= OnKeyDown;
			m_EventRegistrationManager.ChangePlayerState -= OnPlayerStateChange;
		}

		/// <summary>
		/// Sets up all events for the canvas
		/// </summary>
		private void SetupCanvasEvents()
		{
			Precondition.ObjectNotNull(Context, "m_Context");
			Precondition.ObjectNotNull(Context.PrimaryCanvas, "m_Context.PrimaryCanvas");
			Precondition.Check(Context.PrimaryCanvas is Control, "Unsupported type");

			var canvas = Context.PrimaryCanvas as Control;
			canvas.MouseUp += OnCanvasMouseUp;
			canvas.MouseMove += OnCanvasMouseMove;
			canvas.MouseDown += OnCanvasMouseDown;
			canvas.MouseClick += OnCanvasMouseClick;

			Context.RenderCanvasChanged += OnRenderCanvasChanged;
		}

		/// <summary>
		/// Clears all events for the canvas
		/// </summary>
		private void ClearCanvasEvents()
		{
			Precondition.ObjectNotNull(Context, "m_Context");
			Precondition.ObjectNotNull(Context.PrimaryCanvas, "m_Context.PrimaryCanvas");
			Precondition.Check(Context.PrimaryCanvas is Control, "Unsupported type");

			var canvas = Context.PrimaryCanvas as Control;
			canvas.MouseUp -= OnCanvasMouseUp;
			canvas.MouseMove -= OnCanvasMouseMove;
			canvas.MouseDown -= OnCanvasMouseDown;
			canvas.MouseClick -= OnCanvasMouseClick;

			Context.RenderCanvasChanged -= OnRenderCanvasChanged;
		}

		private void OnRenderCanvasChanged(object sender, EventArgs e)
		{
			// A render canvas switch back to the primary canvas keeps the selection. Any other
			// canvas clears it.
			if (Context.RenderCanvas == Context.PrimaryCanvas)
			{
				return;
			}
			DeselectAllDrawings();
		}

		/// <summary>
		/// Configure event handlers for graphics collection
		/// </summary>
		private void SetupGraphicsCollectionEvents()
		{
			ClearGraphicsCollectionEvents();
			Precondition.ObjectNotNull(Context, "m_Context");
			Precondition.ObjectNotNull(Context.ActiveConfiguration, "m_Context.ActiveConfiguration");
			Precondition.ObjectNotNull(Context.ActiveConfiguration.DrawingManager, "m_Context.ActiveConfiguration.DrawingManager");

			IOutlineDrawingCollection drawings = Context.ActiveConfiguration.DrawingManager;

			drawings.Added += OnOutlineDrawingAdded;
			drawings.Removed += OnOutlineDrawingRemoved;
			drawings.Cleared += OnOutlineDrawingCleared;
		}

		/// <summary>
		/// Clear the event handlers on graphics collection
		/// </summary>
		private void ClearGraphicsCollectionEvents()
		{
			Precondition.ObjectNotNull(Context, "m_Context");
			if (Context.ActiveConfiguration != null && Context.ActiveConfiguration.DrawingManager != null)
			{
				IOutlineDrawingCollection drawings = Context.ActiveConfiguration.DrawingManager;

				drawings.Added -= OnOutlineDrawingAdded;
				drawings.Removed -= OnOutlineDrawingRemoved;
				drawings.Cleared -= OnOutlineDrawingCleared;
			}
		}

		/// <summary>
		/// Configure mouse event handlers for the drawing
		/// </summary>
		/// <param name="drawing">The drawing</param>
		private void SetupDrawingEvents(IGraphicDrawing drawing)
		{
			// Existing handlers are removed first, so a drawing set up twice still gets each
			// handler once.
			ClearDrawingEvents(drawing);

			drawing.MouseDown += OnDrawingMouseDown;
			drawing.MouseMove += OnDrawingMouseMove;
			drawing.MouseUp += OnDrawingMouseUp;
			drawing.RotationDegreeChanged += OnGraphicDrawingModified;
			drawing.DrawingResized += OnDrawingResized;
			drawing.LocationChanged += OnLocationChanged;
		}

		/// <summary>
		/// Clear mouse event handlers for the drawing
		/// </summary>
		/// <param name="drawing">The drawing</param>
		private void ClearDrawingEvents(IGraphicDrawing drawing)
		{
			drawing.MouseDown -= OnDrawingMouseDown;
			drawing.MouseMove -= OnDrawingMouseMove;
			drawing.MouseUp -= OnDrawingMouseUp;
			drawing.RotationDegreeChanged -= OnGraphicDrawingModified;
			drawing.DrawingResized -= OnDrawingResized;
			drawing.LocationChanged -= OnLocationChanged;
		}

		/// <summary>
		/// Callback called when some existing drawing's properties changed
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">Argument object which contains the old bounds</param>
		private void OnGraphicDrawingModified(object sender, DrawingBoundsChangedEventArgs args)
		{
			IGraphicDrawing drawing = sender as IGraphicDrawing;
			Invariant.ObjectNotNull(drawing, "drawing");
			InvalidateDrawing(args.OldBounds, drawing);
		}

		/// <summary>
		/// Callback called when drawing is resized
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">Argument object which contains the old bounds</param>
		private void OnDrawingResized(object sender, DrawingBoundsChangedEventArgs args)
		{
			IGraphicDrawing drawing = sender as IGraphicDrawing;
			Invariant.ObjectNotNull(drawing, "drawing is null");
			InvalidateDrawing(args.OldBounds, drawing);

			ICalloutBox calloutBox = drawing as ICalloutBox;
			if (calloutBox != null)
			{
				// Synchronize with format callout UI
				ICallout callout = calloutBox.ParentCallout;
				// A resized callout is pushed to the callout property grid so that both stay in
				// step.
				CalloutGrid.UpdateCalloutProperties(callout, Context.CalloutManager, m_SessionManager.CalloutStyleManager, m_EventHubKey);
			}
		}

		/// <summary>
		/// Callback called when drawing is moved
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="args">Argument object</param>
		private void OnLocationChanged(object sender, EventArgs args)
		{
			if (sender is ICalloutBox)
			{
				ICallout callout = (sender as ICalloutBox).ParentCallout;
				// Moves are synced only for the selected callout, because the grid shows that one.
				if (!callout.CalloutBox.IsSelected)
				{
					return;
				}
				// Synchronize with format callout UI
				CalloutGrid.UpdateCalloutProperties(callout, Context.CalloutManager, m_SessionManager.CalloutStyleManager, m_EventHubKey);
			}
		}

		/// <summary>
		/// Invalidate the client control display regions
		/// </summary>
		/// <param name="oldBounds">old bounds</param>
		/// <param name="drawing">drawing</param>
		private void InvalidateDrawing(Rectangle oldBounds, IGraphicDrawing drawing)
		{
			// Calculate a region that fully encloses the old and new bounds
			Rectangle enclosedRect = GetEnclosingRectangle(oldBounds, drawing.Bounds);

			// If this region overlaps any other drawings, include them in the invalidation region
			// NOTE: In release mode, this is still faster than regenerating the canvas
			//		 Also, since we sometimes don't know what has changed, we include the extra space
			//		 to catch inconsistencies or floating point rounding errors
			foreach (IGraphicDrawing otherDrawing in m_AvailableDrawings)
			{
				// The drawing's own bounds are already part of the area, so it is skipped.
				if (drawing == otherDrawing)
				{
					continue;
				}

				// Other drawings overlapping the changed area are added to it so that they are
				// repainted too. Each one that is added can enlarge the area used for later
				// checks.
				if (otherDrawing.Bounds.IntersectsWith(enclosedRect))
				{
					enclosedRect = GetEnclosingRectangle(enclosedRect, otherDrawing.Bounds);
				}
			}

			// Fire the event for all events to hear.
			m_EventFiringManager.InvalidateRegion(new InvalidateRegion.Arguments(
				// Add a few pixels extra in case we didn't get all inclusive
				N3DFactory.PrimitivesFactory.CreateRect2D(enclosedRect.X, enclosedRect.Y, enclosedRect.Width + ExtraDrawingSpace, enclosedRect.Height + ExtraDrawingSpace)));
		}

		/// <summary>
		/// Gets the smallest enclosing rectangle for the two rectangles
		/// </summary>
		/// <param name="rect1">A rectangle</param>
		/// <param name="rect2">A rectangle</param>
		/// <returns>A rectangle which bounds the two rectangles passed in</returns>
		private Rectangle GetEnclosingRectangle(Rectangle rect1, Rectangle rect2)
		{
			// Builds the union of two rectangles. Example: (0,0,10,10) and (20,5,10,10) give
			// (0,0,30,15).
			int left = Math.Min(rect1.Left, rect2.Left);
			int top = Math.Min(rect1.Top, rect2.Top);
			return new Rectangle(left, top, Math.Max(rect1.Right, rect2.Right) - left, Math.Max(rect1.Bottom, rect2.Bottom) - top);
		}
		#endregion Framework event subscription

		#region Mouse event handling

		/// <summary>
		/// Handle left mouse click
		/// </summary>
		/// <param name="senderDrawing">The drawing</param>
		/// <param name="args">Mouse event args</param>
		private void HandleMouseLeftClick(IGraphicDrawing senderDrawing, MouseEventArgs args)
		{
			if (InteractionMode != InteractionModes.Selection || args.Button != MouseButtons.Left)
			{
				return;
			}

			// for mouse up after moving shape
			if (m_IsShapeMoving)
			{
				return;
			}
			// MultiSelection is off and the current drawing is unselected?
			// If any is true, then unselect all callouts and select the current drawing being clicked
			if ((Control.ModifierKeys & Keys.Control) == 0 && !SelectionContains(senderDrawing))
			{
				SelectSingleDrawing(senderDrawing, false);
				FireCalloutSelectedEvent();
			}
			else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
			{
				// Toggle selection with the ctrl key
				if (SelectionContains(senderDrawing))
				{
					RemoveDrawingFromSelection(senderDrawing);
				}
				else
				{
					AddDrawingToSelection(senderDrawing);
				}

				if (senderDrawing is ICalloutBox)
				{
					FireCalloutSelectedEvent();
				}
			}

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Handle right mouse click
		/// </summary>
		/// <param name="senderDrawing">The drawing</param>
		/// <param name="args">Mouse event args</param>
		private void HandleMouseRightClick(IGraphicDrawing senderDrawing, MouseEventArgs args)
		{
			Precondition.ArgumentNotNull(senderDrawing, "senderDrawing");
			Precondition.ArgumentNotNull(args, "args");

			if (!SelectionContains(senderDrawing))
			{
				SelectSingleDrawing(senderDrawing, false);
			}

			FireCalloutSelectedEvent();
		}
		#endregion Mouse event handling

		#region Drawings collection related

		#region Selection
		/// <summary>
		/// Does the selection contain some callouts
		/// </summary>
		/// <returns>Contains or not</returns>
		private bool SelectionContainsCallouts()
		{
			foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
			{
				if (drawing is ICalloutBox)
				{
					return true;
				}
			}

			return false;
		}

		private bool SelectionContainsFloatingCallouts()
		{
			foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
			{
				ICalloutBox cb = drawing as ICalloutBox;
				if (cb != null && cb.ParentCallout.IsFloatingCallout)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Does the selection contain some outlined drawings
		/// </summary>
		/// <returns>Contains or not</returns>
		private bool SelectionContainsOutlineDrawings()
		{
			foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
			{
				if (drawing is OutlineDrawing)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Does the selection contain some Line2D
		/// </summary>
		/// <returns>Contains or not</returns>
		private bool SelectionContainsLine2D()
		{
			foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
			{
				if (drawing is Line2D)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Determines whether the selection contains the drawing
		/// </summary>
		/// <param name="drawing">The drawing</param>
		/// <returns>True if selection contains, false otherwise</returns>
		private bool SelectionContains(IGraphicDrawing drawing)
		{
			Precondition.ArgumentNotNull(drawing, "drawing");
			return m_SelectedGraphicDrawings.Contains(drawing);
		}

		/// <summary>
		/// Selects a single drawing
		/// </summary>
		/// <param name="drawing">The drawing</param>
		/// <param name="selectionDueToCalloutConnector"></param>
		private void SelectSingleDrawing(IGraphicDrawing drawing, bool selectionDueToCalloutConnector)
		{
			// Selecting the callout connector means we actually want to select the callout box
			if (drawing is CalloutConnector)
			{
				// Clicking a connector selects its callout box in edit mode instead of the
				// connector itself.
				SelectAssociatedCallout(drawing as CalloutConnector);
				return;
			}

			// The display stays locked while the selection is rebuilt. The finally block unlocks
			// it even if a handler throws.
			m_EventFiringManager.LockDisplay();

			try
			{
				// Set all selected drawings to unselected
				foreach (IGraphicDrawing unselectedDrawing in m_SelectedGraphicDrawings)
				{
					unselectedDrawing.IsSelected = false;
					// Deselected callout boxes are also made non-editable, so no text editor stays
					// open on an unselected callout.
					if (unselectedDrawing is ICalloutBox)
					{
						((ICalloutBox)unselectedDrawing).CurrentMode = CalloutMode.NeverEditable;
					}
				}

				m_SelectedGraphicDrawings.Clear();

				// A null drawing just empties the selection. DeselectAllDrawings relies on this.
				if (drawing != null)
				{
					// Selecting makes the primary canvas the render canvas. OnRenderCanvasChanged
					// deselects everything whenever the render canvas becomes something else.
					Context.RenderCanvas = Context.PrimaryCanvas;
					m_SelectedGraphicDrawings.Add(drawing);
					drawing.IsSelected = true;
				}

				OnSelectionChanged(selectionDueToCalloutConnector);

				m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
			}
			finally
			{
				m_EventFiringManager.UnlockDisplay();
			}

			if (drawing != null)
			{
				Control control = drawing as Control;
				if (drawing is ICalloutBox)
				{
					control = (drawing as ICalloutBox).Control;
				}

				Invariant.ObjectNotNull(control, "control");
				// Focusing the drawing's parent keeps keyboard focus inside the canvas, which
				// OnKeyDown requires.
				control.Parent.Focus();
			}
		}

		/// <summary>
		/// Deselects all drawings
		/// </summary>
		private void DeselectAllDrawings()
		{
			SelectSingleDrawing(null, false);
		}

		/// <summary>
		/// Add a drawing to the selection
		/// </summary>
		/// <param name="drawing">The drawing</param>
		private void AddDrawingToSelection(IGraphicDrawing drawing)
		{
			Precondition.ArgumentNotNull(drawing, "drawing");
			// The caller must ensure the drawing is not already selected, because a duplicate
			// fails this precondition.
			Precondition.Argument(!SelectionContains(drawing), "The drawing is already in the selection");

			drawing.IsSelected = true;
			m_SelectedGraphicDrawings.Add(drawing);
			// Once more than one item is selected, no callout may stay in edit mode.
			if (m_SelectedGraphicDrawings.Count > 1)
				AllCalloutExitEditMode();

			// The selection never mixes callouts with outline drawings: adding one kind removes
			// every item of the other kind. The drawing must be one of these kinds, or the
			// targetType invariant fails.
			RemoveCalloutsOrShapesFromSelection(drawing);
			OnSelectionChanged(false);
		}

		/// <summary>
		/// Remove callouts or shapes from selection.  
		/// </summary>
		/// <param name="drawing">the drawing which are going into selection</param>
		private void RemoveCalloutsOrShapesFromSelection(IGraphicDrawing drawing)
		{
			Precondition.ArgumentNotNull(drawing, "drawing");

			if (m_SelectedGraphicDrawings.Count > 1)
			{
				Type targetType = null;
				if (drawing is IOutlineDrawing)
				{
					targetType = typeof(ICalloutBox);
				}

				if (drawing is ICalloutBoxUserInterface || drawing is ICalloutBox)
				{
					targetType = typeof(IOutlineDrawing);
				}

				Invariant.ObjectNotNull(targetType, "targetType");

				// Walks backwards because RemoveDrawingFromSelection shrinks the list.
				for (int i = m_SelectedGraphicDrawings.Count - 1; i >= 0; --i)
				{
					if (targetType.IsAssignableFrom(m_SelectedGraphicDrawings[i].GetType()))
					{
						RemoveDrawingFromSelection(m_SelectedGraphicDrawings[i]);
					}
				}
			}
		}

		/// <summary>
		/// Remove a drawing from a selection
		/// </summary>
		/// <param name="drawing">The drawing</param>
		private void RemoveDrawingFromSelection(IGraphicDrawing drawing)
		{
			Precondition.ArgumentNotNull(drawing, "drawing");
			// The caller must ensure the drawing is selected. Removing an item that is not in the
			// selection fails the precondition.
			Precondition.Argument(SelectionContains(drawing), "The drawing is not in the selection");

			drawing.IsSelected = false;
			m_SelectedGraphicDrawings.Remove(drawing);

			if (drawing is ICalloutBox)
			{
				(drawing as ICalloutBox).CurrentMode = CalloutMode.NeverEditable;
			}

			OnSelectionChanged(false);
		}

		/// <summary>
		/// Selects the callout associated with the connector
		/// </summary>
		/// <param name="connector">The connector</param>
		private void SelectAssociatedCallout(CalloutConnector connector)
		{
			foreach (ICalloutBoxUserInterface currentCalloutBox in GetAllCalloutBoxes())
			{
				if (currentCalloutBox.ParentCallout.Connector == connector)
				{
					// Every visible callout whose connector matches is put into edit mode. Each
					// call replaces the selection, so the last match wins.
					EnterEditMode(currentCalloutBox.Model, true);
				}
			}
		}

		/// <summary>
		/// Clear any callouts which have involved the node selection
		/// </summary>
		private void ClearNodeSelection()
		{
			if (((IHierarchyNodeCollect)Context.HierarchyRoot).Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes).Count > 0)
			{
				// The node deselection is wrapped in undo snapshots taken before and after, so it
				// can be undone.
				m_EventFiringManager.SetUndoBeforeAction(UndoRedoType.SelectAction, new UndoableActionArgs(Context));
				Context.SelectionController.DeselectAll();
				m_EventFiringManager.SetUndoAfterAction(UndoRedoType.SelectAction, new UndoableActionArgs(Context));
				m_EventFiringManager.RefreshUserInterface();
			}
		}

		/// <summary>
		/// Clear selection
		/// </summary>
		private void ClearSelection()
		{
			foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
			{
				if (drawing is ICalloutBox)
				{
					ICalloutBox cbox = drawing as ICalloutBox;
					// Disposed callout controls and disposed drawings are skipped, so their
					// IsSelected is never set after disposal.
					if (cbox.ParentCallout != null && (cbox.Control == null || !cbox.Control.IsDisposed))
					{
						drawing.IsSelected = false;
					}
				}
				else if (!(drawing is Control) || !(drawing as Control).IsDisposed)
				{
					drawing.IsSelected = false;
				}
			}
			// Edit mode is closed on every visible callout, not only on selected ones.
			AllCalloutExitEditMode();
			m_SelectedGraphicDrawings.Clear();
			OnSelectionChanged(false);
		}
		#endregion Selection

		/// <summary>
		/// Gets the rectangle spanned by two points
		/// </summary>
		/// <param name="point1">A point</param>
		/// <param name="point2">A point</param>
		/// <returns>The rectangle with the two points as corners</returns>
		private Rectangle GetInclusiveRectangle(Point point1, Point point2)
		{
			// Builds a rectangle from two opposite corners given in any order. Example: (50,40)
			// and (10,60) give (10,40,40,20).
			return new Rectangle(Math.Min(point1.X, point2.X), Math.Min(point1.Y, point2.Y), Math.Abs(point1.X - point2.X), Math.Abs(point1.Y - point2.Y));
		}

		/// <summary>
		/// Whether callouts are being created
		/// </summary>
		/// <returns>True if callouts are being created</returns>
		private bool IsCreatingCallouts()
		{
			// Callout creation needs creation mode, the callout type and the context's callout
			// manipulation mode, all at once.
			return InteractionMode == InteractionModes.Creation && CreationMode == DrawingType.Callout && Context.IsCalloutManipulationMode;
		}

		/// <summary>
		/// Gets all the callout boxes
		/// </summary>
		/// <returns>All callout boxes</returns>
		private IEnumerable<ICalloutBoxUserInterface> GetAllCalloutBoxes()
		{
			foreach (ICallout callout in Context.CalloutManager.Callouts)
			{
				if (callout.IsVisible)
				{
					// Only visible callouts are returned, so hidden callouts are not affected by
					// edit mode changes or cursor changes.
					yield return callout.CalloutBox.View;
				}
			}
		}

		/// <summary>
		/// Gets all the drawings
		/// </summary>
		/// <returns>All drawings</returns>
		private IEnumerable<IGraphicDrawing> GetAllDrawings()
		{
			foreach (ICallout callout in Context.CalloutManager.Callouts)
			{
				if (callout.IsVisible)
				{
					yield return callout.CalloutBox.View;
				}
			}
			// Every item in AllDrawings must be an OutlineDrawing, because the foreach casts each
			// one.
			foreach (OutlineDrawing drawing in Context.ActiveConfiguration.DrawingManager.AllDrawings)
			{
				yield return drawing;
			}
		}

		/// <summary>
		/// Clear the selections and drawings in clipboard
		/// </summary>
		private void ClearReferences()
		{
			ClearSelection();
			m_ClipboardDrawings.Clear();
		}

		/// <summary>
		/// Creates an IOutlineDrawing based on the type of shape
		/// </summary>
		/// <param name="startPoint">starting point</param>
		/// <param name="endPoint">ending point</param>
		/// <param name="part">part associated with the drawing</param>
		/// <param name="voxelPoint">N3D voxel point</param>
		/// <returns>IOutlineDrawing</returns>
		private OutlineDrawing CreateOutlineDrawing(Point startPoint, Point endPoint, IHierarchyPartNode part, IPoint3D voxelPoint)
		{
			OutlineDrawing drawingObject = null;
			Rectangle rectBounds = GetInclusiveRectangle(startPoint, endPoint);

			EventHub eventHub = EventHubController.Instance[m_EventHubKey];
			Invariant.ObjectNotNull(eventHub, "UserInterface.Utility.DrawingUIController->CreateOutlineDrawing()->eventHub");
			switch (CreationMode)
			{
				case DrawingType.BlockArrow:
					if (part != null)
						drawingObject = new BlockArrow2D(startPoint, rectBounds, eventHub);
					else
						drawingObject = new BlockArrow2D(rectBounds, eventHub);
					break;

				case DrawingType.Ellipse:
					if (part != null)
						drawingObject = new Ellipse2D(startPoint, rectBounds, eventHub);
					else
						drawingObject = new Ellipse2D(rectBounds, eventHub);
					break;

				case DrawingType.Rectangle:
					if (part != null)
						drawingObject = new Rectangle2D(startPoint, rectBounds, eventHub);
					else
						drawingObject = new Rectangle2D(rectBounds, eventHub);
					break;

				case DrawingType.Line:
				case DrawingType.ArrowLine:
				case DrawingType.BorderedLine:
					// Lines take the end point first. OnDragMove passes its points in the same
					// order, keeping the line's direction consistent.
					drawingObject = new Line2D(endPoint, startPoint, CreationMode == DrawingType.BorderedLine, CreationMode == DrawingType.ArrowLine, eventHub);
					break;

				default:
					// An unsupported creation type fails here. The Callout type never reaches this
					// method because callout creation goes through the interaction controller.
					Invariant.Check(false, "Shape not supported");
					break;
			}

			// Only a drawing placed on a model part is tied to that part and enters creation.
			// Other drawings are created complete.
			if (part != null)
			{
				drawingObject.SetTargetPart(part, voxelPoint);
				drawingObject.BeginCreation();
			}

			return drawingObject;
		}

		/// <summary>
		/// Delete the selected graphic drawing
		/// </summary>
		private void DeleteSelectedGraphicDrawings(bool isFromKeyboard)
		{
			Precondition.Check(m_SelectedGraphicDrawings.Count > 0, "There is no shape selected.");
			// Works on a copy because deleting raises events that remove items from
			// m_SelectedGraphicDrawings during the loop.
			List<IGraphicDrawing> clonedSelection = new List<IGraphicDrawing>(m_SelectedGraphicDrawings);
			foreach (IGraphicDrawing shape in clonedSelection)
			{
				if (shape is ICalloutBox)
				{
					ICalloutBox calloutBox = shape as ICalloutBox;
					// When deleting from keyboard, a callout in edit mode keeps the key for its text.
					if (calloutBox.CurrentMode == CalloutMode.NeverEditable || !isFromKeyboard)
					{
						m_EventFiringManager.DeleteCallout(calloutBox.ParentCallout.ID);
					}
				}
				else if (shape is OutlineDrawing)
				{
					Context.ActiveConfiguration.DrawingManager.Remove(shape as OutlineDrawing);
				}
			}
		}

		/// <summary>
		/// Copy the selected shapes
		/// </summary>
		private void CopySelectedShapes()
		{
			Precondition.Check(m_SelectedGraphicDrawings.Count > 0, "There is no shape selected.");
			m_ClipboardDrawings.Clear();
			foreach (IGraphicDrawing shape in m_SelectedGraphicDrawings)
			{
				Precondition.Check(shape is OutlineDrawing, "Cannot copy a callout");
				// The clipboard stores the result of Clone, not the selected drawing, so the entry
				// stays usable after the original is changed or removed.
				m_ClipboardDrawings.Add((shape as OutlineDrawing).Clone() as OutlineDrawing);
			}
		}

		/// <summary>
		/// Cut the selected shapes
		/// </summary>
		private void CutSelectedShapes()
		{
			Precondition.Check(m_SelectedGraphicDrawings.Count > 0, "There is no drawing in the selection collection.");
			m_ClipboardDrawings.Clear();

			// Walks backwards because removing a drawing from the manager raises Removed, and
			// OnOutlineDrawingRemoved then takes it out of m_SelectedGraphicDrawings.
			for (int i = m_SelectedGraphicDrawings.Count - 1; i >= 0; --i)
			{
				Precondition.Check(m_SelectedGraphicDrawings[i] is OutlineDrawing, "Cannot cut a callout");
				OutlineDrawing shape = m_SelectedGraphicDrawings[i] as OutlineDrawing;
				m_ClipboardDrawings.Add(shape.Clone() as OutlineDrawing);
				Context.ActiveConfiguration.DrawingManager.Remove(shape);
			}
		}

		/// <summary>
		/// Put callout in edit mode
		/// </summary>
		/// <param name="calloutBox">The callout being selected</param>
		/// <param name="selectionDueToCalloutConnector">True for callout selection caused by selecting its connector</param>
		private void EnterEditMode(ICalloutBox calloutBox, bool selectionDueToCalloutConnector)
		{
			Precondition.ObjectNotNull(calloutBox, "calloutBox");

			SelectSingleDrawing(calloutBox, selectionDueToCalloutConnector);
			calloutBox.CurrentMode = CalloutMode.EditMode;
		}

		/// <summary>
		/// Make all callouts exit edit mode, which is not neccessary the same as which are selected
		/// </summary>
		private void AllCalloutExitEditMode()
		{
			foreach (ICalloutBoxUserInterface callout in GetAllCalloutBoxes())
			{
				if (callout.CurrentMode == CalloutMode.EditMode)				
					callout.CurrentMode = CalloutMode.NeverEditable;
			}
		}
		/// <summary>
		/// Raise the CalloutSelected event
		/// </summary>
		private void FireCalloutSelectedEvent()
		{
			List<ICallout> previousCalloutSelection = new List<ICallout>();
			foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
			{
				if (drawing is ICalloutBox)
				{
					previousCalloutSelection.Add((drawing as ICalloutBox).ParentCallout);
				}
			}
			// This publishes the callouts now selected. OnCalloutSelected ignores the event when
			// this controller is its sender.
			m_EventFiringManager.CalloutSelected(previousCalloutSelection);
		}

		/// <summary>
		/// Update the context state
		/// </summary>
		private void UpdateContextState()
		{
			Precondition.ObjectNotNull(Context, "m_Context");

			if (InteractionMode == InteractionModes.Creation)
			{
				KnowledgeObjectContextState state = Context.CurrentState;

				// Only the bits in RetainedContextStates survive from the current state. Exactly
				// one in-progress flag is then added, so any other state bits are dropped whenever
				// creation mode is entered or its drawing type changes.
				state &= RetainedContextStates;
				if (CreationMode == DrawingType.Callout)
				{
					state |= KnowledgeObjectContextState.IsCalloutInProgress;
				}
				else
				{
					state |= KnowledgeObjectContextState.IsDrawingInProgress;
				}

				Context.CurrentState = state;
			}
		}

		/// <summary>
		/// Update Cursor
		/// </summary>
		private void UpdateCursor()
		{
			// During callout creation the cursor is left unchanged. Other creation types get a
			// crosshair.
			if (InteractionMode == InteractionModes.Creation && !IsCreatingCallouts())
			{
				SetCursorForAllShapes(ProducerCursors.Crosshair);
			}
			else if (InteractionMode == InteractionModes.Selection)
			{
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
				// A null override brings back each drawing's own cursor.
				SetCursorForAllShapes(null);
			}
		}

		/// <summary>
		/// Set the cursor of all drawings
		/// </summary>
		/// <param name="cursorToSet">The cursor, or null for none</param>
		private void SetCursorForAllShapes(Cursor cursorToSet)
		{
			foreach (IGraphicDrawing drawing in GetAllDrawings())
			{
				drawing.OverrideCursor = cursorToSet;
			}
		}

		/// <summary>
		/// Collect the selected callout boxes
		/// </summary>
		/// <returns> A list of callout boxes</returns>
		private List<IGraphicDrawing> GetSelectedCalloutBoxes()
		{
			List<IGraphicDrawing> calloutBoxes
				= m_SelectedGraphicDrawings.FindAll(delegate(IGraphicDrawing currentItem) { return currentItem is ICalloutBox; });
			return calloutBoxes;
		}
		#endregion Drawings collection related

		#region Callouts
		private void SetupCalloutBoxHandling(ICallout callout)
		{
			Precondition.ArgumentNotNull(callout, "callout");

			SetupDrawingEvents(callout.CalloutBox);
			// Floating callouts have no connector, so only attached callouts get connector events.
			if (!callout.IsFloatingCallout)
			{
				SetupDrawingEvents(callout.Connector);
			}

			callout.CalloutBox.TextboxClick += OnCalloutBoxTextboxClick;
			// Every callout box gets the callout menu, while outline drawings get the shape menu.
			callout.CalloutBox.ContextMenuStrip = m_CalloutContextMenu;
		}
		#endregion Callouts

		#region Mouse and move drawing
		/// <summary>
		/// Starts creating a drawing by dragging
		/// </summary>
		/// <param name="location">The mouse location</param>
		private void OnDragStart(Point location)
		{
			if (InteractionMode == InteractionModes.Selection || IsCreatingCallouts())
			{
				return;
			}

			m_DrawingBeingCreated = GetPartAndCreateShape(m_MouseDownPoint, location);
			// The new drawing is added and raised to the top at once, so it stays visible over
			// existing drawings while it is resized.
			Context.ActiveConfiguration.DrawingManager.Add(m_DrawingBeingCreated);
			m_DrawingBeingCreated.BringConnectorToFront();
			m_DrawingBeingCreated.BringToFront();
		}

		/// <summary>
		/// Resizes the drawing being created while dragging
		/// </summary>
		/// <param name="location">The mouse location</param>
		private void OnDragMove(Point location)
		{
			if (InteractionMode == InteractionModes.Selection || IsCreatingCallouts())
			{
				return;
			}

			Invariant.ObjectNotNull(m_DrawingBeingCreated, "m_DrawingInCreation");
			// Lines follow the two end points. Other shapes take the rectangle spanned by the
			// anchor and the mouse.
			Line2D line = m_DrawingBeingCreated as Line2D;
			Rectangle oldBounds = m_DrawingBeingCreated.Bounds;
			if (line != null)
			{
				line.SetEndPoints(location, m_MouseDownPoint);
			}
			else
			{
				m_DrawingBeingCreated.AbsoluteCustomRectangle = GetInclusiveRectangle(m_MouseDownPoint, location);
			}

			InvalidateDrawing(oldBounds, m_DrawingBeingCreated);
		}

		/// <summary>
		/// Finishes creating a drawing by dragging
		/// </summary>
		/// <param name="location">The mouse location</param>
		private void OnDragRelease(Point location)
		{
			if (InteractionMode == InteractionModes.Selection)
			{
				return;
			}

			if (!IsCreatingCallouts() && InteractionMode == InteractionModes.Creation)
			{
				m_DrawingBeingCreated.EndCreation();
				OnDrawingCreated(EventArgs.Empty);
			}

			if (m_DrawingBeingCreated != null)
			{
				// The finished drawing becomes the only selection, and the creation field is
				// cleared for the next drawing.
				SelectSingleDrawing(m_DrawingBeingCreated, false);
				m_DrawingBeingCreated = null;
			}
		}

		/// <summary>
		/// Gets the part and creates the shape under the mouse.
		/// </summary>
		/// <param name="mouseDownPoint">The mouse down point.</param>
		/// <param name="location">The mouse location.</param>
		/// <returns>Created drawing</returns>
		private OutlineDrawing GetPartAndCreateShape(Point mouseDownPoint, Point location)
		{
			IPoint3D voxelPoint = null;
			IViewport vp = Context.PrimaryViewport;
			// Overscaled VPCs are hidden during the hit test so that they do not catch it. The
			// finally block shows them again even if the selection throws.
			vp.HideOverscaledVPCs();

			IPart part;
			try
			{
				part = Context.PrimaryCanvas.TargetWorkspace.SelectWorkspaceObject(mouseDownPoint, out voxelPoint) as IPart;
			}
			finally
			{
				vp.ShowOverscaledVPCs();
			}

			// When nothing is hit, the shape is still created, just not tied to a part.
			return CreateOutlineDrawing(mouseDownPoint, location, part != null ? part.AssociatedHierarchyNode : null, voxelPoint);
		}
		#endregion Mouse and move drawing
		#endregion Drawingcollection related

		#region Context menu handling

		#region Shape Context Menu Handling

		/// <summary>
		/// Copy shape menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnShapeCopyMenuItemClick(object sender, EventArgs e)
		{
			Precondition.Check(m_SelectedGraphicDrawings.Count > 0, "There is no drawing in the selection collection.");
			CopySelectedShapes();
		}

		/// <summary>
		/// Cut shape menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnShapeCutMenuItemClick(object sender, EventArgs e)
		{
			Precondition.Check(m_SelectedGraphicDrawings.Count > 0, "There is no drawing in the selection collection.");
			CutSelectedShapes();
		}

		/// <summary>
		/// Delete shape menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnDeleteMenuItemClick(object sender, EventArgs e)
		{
			Precondition.Check(m_SelectedGraphicDrawings.Count > 0, "There is no drawing in the selection collection.");

			DeleteSelectedGraphicDrawings(false);

			CalloutGrid.UpdatePropertyExplorer(null, m_EventHubKey);
		}

		/// <summary>
		/// Paste shape menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnShapePasteMenuItemClick(object sender, EventArgs e)
		{
			// Confirm the sourcecontrol of the context menu is one of the shapes we have created.  
			Precondition.Argument(m_ShapeContextMenu.SourceControl is OutlineDrawing, "The context menu must be shown by a shape");
			Precondition.Check(m_SelectedGraphicDrawings.Count > 0, "There is no drawing in the selection collection.");
			Precondition.Check(CanPaste, "There is no drawing in the clipboard collection.");

			PasteShapes();
		}

		/// <summary>
		/// Bring to front menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnBringToFrontMenuItemClick(object sender, EventArgs e)
		{
			// Ordering works on exactly one item. The context menu enables Order only for a single
			// selection.
			Precondition.Check(m_SelectedGraphicDrawings.Count == 1, "Cannot bring multiple shapes to front.");

			ICalloutBox cb = m_SelectedGraphicDrawings[0] as ICalloutBox;

			if (cb != null)
			{
				cb.ParentCallout.BringToFront();
			}
			else
			{
				Invariant.Check(m_SelectedGraphicDrawings[0] is Control, "Unsupported type");
				// A shape's connector is raised before the shape, so the shape ends up above its
				// own connector.
				if (m_SelectedGraphicDrawings[0] is OutlineDrawing)
				{
					(m_SelectedGraphicDrawings[0] as OutlineDrawing).BringConnectorToFront();
				}
				(m_SelectedGraphicDrawings[0] as Control).BringToFront();
			}

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Send to back menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnSendToBackMenuItemClick(object sender, EventArgs e)
		{
			Precondition.Check(m_SelectedGraphicDrawings.Count == 1, "Cannot send multiple shapes to back.");

			ICalloutBox cb = m_SelectedGraphicDrawings[0] as ICalloutBox;

			if (cb != null)
			{
				cb.ParentCallout.SendToBack();
			}
			else
			{
				Invariant.Check(m_SelectedGraphicDrawings[0] is Control, "Unsupported type");
				(m_SelectedGraphicDrawings[0] as Control).SendToBack();
				// When sending to back, the shape goes first and its connector after, so the
				// connector ends up behind the shape.
				if (m_SelectedGraphicDrawings[0] is OutlineDrawing)
				{
					(m_SelectedGraphicDrawings[0] as OutlineDrawing).SendConnectorToBack();
				}
			}

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Set no fill color menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnShapeSetNoFillColorClick(object sender, EventArgs e)
		{
			foreach (IGraphicDrawing eachShape in m_SelectedGraphicDrawings)
			{
				Shape shape = eachShape as Shape;
				// No Fill is shown only for shapes, so every selected item is expected to be a
				// Shape here.
				Invariant.Check(shape != null, "Collection contains more than shape");
				shape.FillColor = Color.Transparent;
			}

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Shape context menu opening event callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnShapeContextMenuOpened(object sender, EventArgs e)
		{
			// Paste also needs a selection, because the menu only opens on a drawing and the paste
			// handler checks for one.
			m_ShapeCopyMenuItem.Enabled = m_ShapeCutMenuItem.Enabled = m_ShapeDeleteMenuItem.Enabled = m_SelectedGraphicDrawings.Count > 0;
			m_ShapePasteMenuItem.Enabled = m_SelectedGraphicDrawings.Count > 0 && CanPaste;
			m_ShapeOrderMenuItem.Enabled = m_SelectedGraphicDrawings.Count == 1;
			// Callouts cannot be copied, cut, pasted or reordered through the shape menu.
			m_ShapeCopyMenuItem.Visible = m_ShapeCutMenuItem.Visible = m_ShapePasteMenuItem.Visible = m_ShapeOrderMenuItem.Visible = !SelectionContainsCallouts();
			ShapeNoFillMenuItem.Visible = !SelectionContainsLine2D() && !SelectionContainsCallouts();
			ShapeDashStyleMenuItem.Visible = !SelectionContainsCallouts();
			ShapeFillColorMenuItem.Visible = !SelectionContainsLine2D();
		}
		#endregion Shape Context Menu Handling

		#region Callout Menu Handling

		/// <summary>
		/// Callout context menu opening event callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnCalloutContextMenuOpened(object sender, EventArgs e)
		{
			m_DeleteCalloutMenuItem.Enabled = m_HideCalloutMenuItem.Enabled = CalloutBoxFormatMenu.Enabled = ConnectorMainMenu.Enabled = m_SelectedGraphicDrawings.Count > 0;
			m_CalloutOrderMenuItem.Enabled = m_SaveCalloutStyleMenuItem.Enabled = m_SelectedGraphicDrawings.Count == 1;
			// Hide, Order and connector formatting apply only to pure callout selections.
			m_HideCalloutMenuItem.Visible = m_CalloutOrderMenuItem.Visible = ConnectorMainMenu.Visible = !SelectionContainsOutlineDrawings();
			FillColorMenuItem.Visible = !SelectionContainsLine2D();
			CalloutZeroPxMenuItem.Visible = !SelectionContainsLine2D() && !SelectionContainsOutlineDrawings();
			// Floating callouts get no connector handling in SetupCalloutBoxHandling, so connector
			// formatting is disabled whenever one is selected.
			ConnectorMainMenu.Enabled = ConnectorMainMenu.Enabled && !SelectionContainsFloatingCallouts();
			foreach (ToolStripMenuItem item in ConnectorMainMenu.DropDownItems)
			{
				// The connector submenu items are hidden along with a disabled connector menu.
				item.Visible = ConnectorMainMenu.Enabled;
			}
		}

		/// <summary>
		/// Hide callout(s) menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnHideCalloutMenuItemClick(object sender, EventArgs e)
		{
			Precondition.Argument(SelectionContainsCallouts() && !SelectionContainsOutlineDrawings(), "No callouts are selected or drawings are selected.");


			// Assumes all selected shapes are callouts.  It's possible that in the currentand future versions of the app stores
			// other graphical elements (e.g. rectangles, ovals, lines, etc.) in the same list.
			CalloutCollection toBeHidden = new CalloutCollection();    // used for undo
			// Only callout boxes are collected. Text editing is closed before the callouts are
			// hidden.
			foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
			{
				if (drawing is ICalloutBox)
				{
					ICalloutBox cb = drawing as ICalloutBox;
					cb.CurrentMode = CalloutMode.NeverEditable;
					toBeHidden.Add(cb.ParentCallout);
				}
			}

			// for undo/redo
			m_EventFiringManager.SetUndoBeforeAction(UndoRedoType.SetVisibilityOfCalloutsAction,
				new UndoableActionArgs(Context, toBeHidden, false));        // false = not Visible

			Dictionary<ICallout, bool> nameValuePairs = new Dictionary<ICallout, bool>();
			foreach (Callout callout in toBeHidden)
			{
				nameValuePairs.Add(callout, false);
			}

			m_EventFiringManager.ChangeCalloutVisibility(nameValuePairs, true);
		}

		/// <summary>
		/// Save current callout style menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnSaveCurrentCalloutStyleMenuItemClick(object sender, EventArgs e)
		{
			Invariant.Check(m_SelectedGraphicDrawings.Count == 1, "Number of selected callouts is not 1.");
			ICallout callout = null;
			ICalloutBox cb = m_SelectedGraphicDrawings[0] as ICalloutBox;
			if (cb != null)
			{
				callout = cb.ParentCallout;
			}
			Invariant.ObjectNotNull(callout, "callout");
			// popup dialog to ask for style name
			SaveStyle dlgSaveStyle = new SaveStyle(m_SessionManager.CalloutStyleManager);
			if (dlgSaveStyle.ShowDialog() == DialogResult.OK && callout != null)
			{
				callout = (Callout)callout;
				string styleID = string.Empty;
				bool styleExist = false;
				// Styles are matched by name. An existing name is overwritten only after the user
				// confirms, and otherwise a new style is created and assigned to the callout.
				foreach (CalloutStyle style in m_SessionManager.CalloutStyleManager.AvailableStyles.Values)
				{
					if (style.Name == dlgSaveStyle.CalloutStyle)
					{
						styleExist = true;
						styleID = style.ID;
						break;
					}
				}
				if (styleExist)
				{
					DialogResult result = MessageBox.Show(JulietApplicationStrings.CalloutStyleOverwritePrompt, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (result != DialogResult.Yes)
					{
						// Declining the overwrite leaves both the style and the callout unchanged.
						return;
					}
					m_SessionManager.CalloutStyleManager.UpdateStyleFromCallout(callout, styleID, dlgSaveStyle.UseDefaultText);
					CalloutGrid.UpdateCalloutProperties(callout, Context.CalloutManager, m_SessionManager.CalloutStyleManager, m_EventHubKey);
				}
				else
				{
					callout.CalloutStyleID = m_SessionManager.CalloutStyleManager.CreateStyleFromCallout(callout, dlgSaveStyle.CalloutStyle, dlgSaveStyle.UseDefaultText);
					CalloutGrid.UpdateCalloutProperties(callout, Context.CalloutManager, m_SessionManager.CalloutStyleManager, m_EventHubKey);
				}
			}
		}

		/// <summary>
		/// Manage callout styles menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnManageCalloutStylesMenuItemClicked(object sender, EventArgs e)
		{
			// The manage styles dialog is a single shared instance. It is shown modeless once and
			// afterwards only brought to the front.
			ManageStyles dlgManageStyle = ManageStyles.GetInstance(m_SessionManager.CalloutStyleManager);
			if (!dlgManageStyle.Visible)
			{
				dlgManageStyle.Show(Context.PrimaryCanvas as Control);
			}
			dlgManageStyle.BringToFront();
			dlgManageStyle.Focus();
		}

		/// <summary>
		/// Border line width menu item opening callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnBorderLineWidthOpening(object sender, EventArgs e)
		{
			// All marks are cleared first, so an empty selection or mixed widths show no mark at
			// all.
			ShapeOnePxMenuItem.Checked = ShapeTwoPxMenuItem.Checked = ShapeThreePxMenuItem.Checked = ShapeFourPxMenuItem.Checked = ShapeSixPxMenuItem.Checked = ShapeEightPxMenuItem.Checked = CalloutZeroPxMenuItem.Checked = CalloutOnePxMenuItem.Checked = CalloutTwoPxMenuItem.Checked = CalloutThreePxMenuItem.Checked = CalloutFourPxMenuItem.Checked = CalloutSixPxMenuItem.Checked = CalloutEightPxMenuItem.Checked = false;

			if (m_SelectedGraphicDrawings.Count == 0)
			{
				return;
			}

			int oldLineWidthValue = m_SelectedGraphicDrawings[0].OutlineWidth;
			for (int i = 1; i < m_SelectedGraphicDrawings.Count; ++i)
			{
				// A mark appears only when every selected item has the same width.
				if (m_SelectedGraphicDrawings[i].OutlineWidth != oldLineWidthValue)
				{
					return;
				}
			}

			switch (oldLineWidthValue)
			{
				// Zero width has only a callout item, because shapes offer no zero width.
				case OutlineLineWidth.Zero:
					CalloutZeroPxMenuItem.Checked = true;
					break;

				case OutlineLineWidth.One:
					ShapeOnePxMenuItem.Checked = CalloutOnePxMenuItem.Checked = true;
					break;

				case OutlineLineWidth.Two:
					ShapeTwoPxMenuItem.Checked = CalloutTwoPxMenuItem.Checked = true;
					break;

				case OutlineLineWidth.Three:
					ShapeThreePxMenuItem.Checked = CalloutThreePxMenuItem.Checked = true;
					break;

				case OutlineLineWidth.Four:
					ShapeFourPxMenuItem.Checked = CalloutFourPxMenuItem.Checked = true;
					break;

				case OutlineLineWidth.Six:
					ShapeSixPxMenuItem.Checked = CalloutSixPxMenuItem.Checked = true;
					break;

				case OutlineLineWidth.Eight:
					ShapeEightPxMenuItem.Checked = CalloutEightPxMenuItem.Checked = true;
					break;
			}
		}

		/// <summary>
		/// Pixel menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnPxMenuItemClicked(object sender, EventArgs e)
		{
			// Shape and callout menu items for the same width share one branch, because both apply
			// the width to the whole selection.
			if (sender.Equals(CalloutZeroPxMenuItem))
			{
				SwitchBorderLineWidth(OutlineLineWidth.Zero);
			}
			else if (sender.Equals(CalloutOnePxMenuItem) || sender.Equals(ShapeOnePxMenuItem))
			{
				SwitchBorderLineWidth(OutlineLineWidth.One);
			}
			else if (sender.Equals(CalloutTwoPxMenuItem) || sender.Equals(ShapeTwoPxMenuItem))
			{
				SwitchBorderLineWidth(OutlineLineWidth.Two);
			}
			else if (sender.Equals(CalloutThreePxMenuItem) || sender.Equals(ShapeThreePxMenuItem))
			{
				SwitchBorderLineWidth(OutlineLineWidth.Three);
			}
			else if (sender.Equals(CalloutFourPxMenuItem) || sender.Equals(ShapeFourPxMenuItem))
			{
				SwitchBorderLineWidth(OutlineLineWidth.Four);
			}
			else if (sender.Equals(CalloutSixPxMenuItem) || sender.Equals(ShapeSixPxMenuItem))
			{
				SwitchBorderLineWidth(OutlineLineWidth.Six);
			}
			else if (sender.Equals(CalloutEightPxMenuItem) || sender.Equals(ShapeEightPxMenuItem))
			{
				SwitchBorderLineWidth(OutlineLineWidth.Eight);
			}

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Callout box format "fill color"/shape fill color menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnFillColorMenuItemClicked(object sender, EventArgs e)
		{
			ChangeFillColor();
			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Callout box format "line color"/shape border line color menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnBorderLineColorMenuItemClicked(object sender, EventArgs e)
		{
			ChangeBorderLineColor();
			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Dash style menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnDashStyleMenuItemClicked(object sender, EventArgs e)
		{
			if (sender.Equals(ShapeSolidMenuItem))
			{
				SwitchShapeDashStyle(OutlineDashStyle.Solid);
			}
			else if (sender.Equals(ShapeDotMenuItem))
			{
				SwitchShapeDashStyle(OutlineDashStyle.Dot);
			}
			else if (sender.Equals(ShapeDashMenuItem))
			{
				SwitchShapeDashStyle(OutlineDashStyle.Dash);
			}
			else if (sender.Equals(ShapeDashDotMenuItem))
			{
				SwitchShapeDashStyle(OutlineDashStyle.DashDot);
			}
			else if (sender.Equals(ShapeLongDashMenuItem))
			{
				SwitchShapeDashStyle(OutlineDashStyle.LongDash);
			}

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Switch shape dash style
		/// </summary>
		/// <param name="dashStyle">dash style</param>
		private void SwitchShapeDashStyle(OutlineDashStyle dashStyle)
		{
			// The foreach casts every item to OutlineDrawing, so the shape dash menu may only act
			// on selections made entirely of shapes.
			foreach (OutlineDrawing drawing in m_SelectedGraphicDrawings)
			{
				drawing.OutlinePenDashStyle = dashStyle;
			}
		}

		/// <summary>
		/// Line style menu item open callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnShapeLineStyleMenuItemOpening(object sender, EventArgs e)
		{
			// clean up check state
			UncheckAllShapeLineStyleMenuItems();

			if (m_SelectedGraphicDrawings.Count == 0)
			{
				return;
			}

			// A selection that is not entirely shapes, or has mixed styles, shows no check mark.
			if (!(m_SelectedGraphicDrawings[0] is OutlineDrawing))
			{
				return;
			}
			OutlineDashStyle shapeDashStyle = (m_SelectedGraphicDrawings[0] as OutlineDrawing).OutlinePenDashStyle;
			for (int i = 1; i < m_SelectedGraphicDrawings.Count; ++i)
			{
				if (!(m_SelectedGraphicDrawings[i] is OutlineDrawing))
				{
					return;
				}
				if ((m_SelectedGraphicDrawings[i] as OutlineDrawing).OutlinePenDashStyle != shapeDashStyle)
				{
					// if current shape's line style is not equal to default line style, none of menu item should be check
					return;
				}
			}

			switch (shapeDashStyle)
			{
				case OutlineDashStyle.Solid:
					ShapeSolidMenuItem.Checked = true;
					break;

				case OutlineDashStyle.Dot:
					ShapeDotMenuItem.Checked = true;
					break;

				case OutlineDashStyle.Dash:
					ShapeDashMenuItem.Checked = true;
					break;

				case OutlineDashStyle.DashDot:
					ShapeDashDotMenuItem.Checked = true;
					break;

				case OutlineDashStyle.LongDash:
					ShapeLongDashMenuItem.Checked = true;
					break;

				default:
					Invariant.Check(false, "invalid outline style");
					break;
			}
		}

		/// <summary>
		/// Uncheck all shape's line style menu items
		/// </summary>
		private void UncheckAllShapeLineStyleMenuItems()
		{
			ShapeSolidMenuItem.Checked = ShapeDotMenuItem.Checked = ShapeDashMenuItem.Checked = ShapeDashDotMenuItem.Checked = ShapeLongDashMenuItem.Checked = false;
		}

		/// <summary>
		/// Connector pixel menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnConnectorPxClicked(object sender, EventArgs e)
		{
			if (sender.Equals(OnePxMenuItem))
			{
				SwitchConnectorLineWidth(OutlineLineWidth.One);
			}
			else if (sender.Equals(TwoPxMenuItem))
			{
				SwitchConnectorLineWidth(OutlineLineWidth.Two);
			}
			else if (sender.Equals(ThreePxMenuItem))
			{
				SwitchConnectorLineWidth(OutlineLineWidth.Three);
			}
			else if (sender.Equals(FourPxMenuItem))
			{
				SwitchConnectorLineWidth(OutlineLineWidth.Four);
			}
			else if (sender.Equals(SixPxMenuItem))
			{
				SwitchConnectorLineWidth(OutlineLineWidth.Six);
			}
			else if (sender.Equals(EightPxMenuItem))
			{
				SwitchConnectorLineWidth(OutlineLineWidth.Eight);
			}

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Switch callout connector width
		/// </summary>
		/// <param name="lineWidth">line width</param>
		private void SwitchConnectorLineWidth(int lineWidth)
		{
			//Set the new linewidth
			foreach (ICalloutBox m_CalloutBox in GetSelectedCalloutBoxes())
			{
				// Changing a connector directly clears the callout's style ID, so the callout no
				// longer claims to follow a saved style.
				m_CalloutBox.ParentCallout.LineWidth = lineWidth;
				m_CalloutBox.ParentCallout.CalloutStyleID = String.Empty;
			}

			// Synchronize with format callout UI
			CalloutGrid.UpdateCalloutProperties(
				CalloutGrid.GetCalloutsFromDrawings(m_SelectedGraphicDrawings),
				Context.CalloutManager,
				m_SessionManager.CalloutStyleManager, 
				m_EventHubKey);
		}

		/// <summary>
		/// Connector width menu item opening callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnConnectorLineWidthMenuItemOpening(object sender, EventArgs e)
		{
			List<IGraphicDrawing> calloutBoxes = GetSelectedCalloutBoxes();

			//Clear all the check marks
			UncheckAllLineWidthMenuItems();

			//If no callout/calloutbox was selected then no need to continue
			if (calloutBoxes.Count == 0)
			{
				return;
			}

			//Get LineWidth of selected callout
			int selectedLineWidth = (calloutBoxes[0] as ICalloutBox).ParentCallout.LineWidth;

			for (int i = 1; i < calloutBoxes.Count; ++i)
			{
				if ((calloutBoxes[i] as ICalloutBox).ParentCallout.LineWidth != selectedLineWidth)
				{
					return;
				}
			}

			switch (selectedLineWidth)
			{
				case OutlineLineWidth.One:
					OnePxMenuItem.Checked = true;
					break;
				case OutlineLineWidth.Two:
					TwoPxMenuItem.Checked = true;
					break;
				case OutlineLineWidth.Three:
					ThreePxMenuItem.Checked = true;
					break;
				case OutlineLineWidth.Four:
					FourPxMenuItem.Checked = true;
					break;
				case OutlineLineWidth.Six:
					SixPxMenuItem.Checked = true;
					break;
				case OutlineLineWidth.Eight:
					EightPxMenuItem.Checked = true;
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// Uncheck all the line width menu item checkMarks when the menu is open.  Clean up for callout line style
		/// </summary>
		private void UncheckAllLineWidthMenuItems()
		{
			OnePxMenuItem.Checked = TwoPxMenuItem.Checked = ThreePxMenuItem.Checked = FourPxMenuItem.Checked = SixPxMenuItem.Checked = EightPxMenuItem.Checked = false;
		}

		/// <summary>
		/// Callout line dash style clicked call back
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnConnectorDaskStyleClicked(object sender, EventArgs e)
		{
			if (sender.Equals(SolidLineStyleMenuItem))
			{
				SwitchCalloutDashStyle(OutlineDashStyle.Solid);
			}
			else if (sender.Equals(DotLineStyleMenuItem))
			{
				SwitchCalloutDashStyle(OutlineDashStyle.Dot);
			}
			else if (sender.Equals(DashLineStyleMenuItem))
			{
				SwitchCalloutDashStyle(OutlineDashStyle.Dash);
			}
			else if (sender.Equals(DashDotLineStyleMenuItem))
			{
				SwitchCalloutDashStyle(OutlineDashStyle.DashDot);
			}
			else if (sender.Equals(LongDashLineStyleMenuItem))
			{
				SwitchCalloutDashStyle(OutlineDashStyle.LongDash);
			}

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}


		/// <summary>
		/// Switch callout dash style
		/// </summary>
		/// <param name="dashStyle">dash style</param>
		private void SwitchCalloutDashStyle(OutlineDashStyle dashStyle)
		{
			//Set the new linestyle
			foreach (ICalloutBox m_CalloutBox in GetSelectedCalloutBoxes())
			{
				m_CalloutBox.ParentCallout.LineDashStyle = dashStyle;
				m_CalloutBox.ParentCallout.CalloutStyleID = String.Empty;
			}

			// Synchronize with format callout UI
			CalloutGrid.UpdateCalloutProperties(
				CalloutGrid.GetCalloutsFromDrawings(m_SelectedGraphicDrawings),
				Context.CalloutManager,
				m_SessionManager.CalloutStyleManager, 
				m_EventHubKey);
		}

		/// <summary>
		/// Line dash style item open callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnConnectorLineStyleMenuItemOpening(object sender, EventArgs e)
		{
			List<IGraphicDrawing> calloutBoxes = GetSelectedCalloutBoxes();

			//Clear all the check marks
			UncheckAllLineStyleMenuItems();

			//If no callout was selected then no need to continue  or MultipleState than just exit
			if (calloutBoxes.Count == 0)
			{
				return;
			}
			OutlineDashStyle selectedDashStyle = (calloutBoxes[0] as ICalloutBox).ParentCallout.LineDashStyle;
			for (int i = 1; i < calloutBoxes.Count; ++i)
			{
				if ((calloutBoxes[i] as ICalloutBox).ParentCallout.LineDashStyle != selectedDashStyle)
				{
					return;
				}
			}

			switch (selectedDashStyle)
			{
				case OutlineDashStyle.Solid:
					SolidLineStyleMenuItem.Checked = true;
					break;
				case OutlineDashStyle.Dot:
					DotLineStyleMenuItem.Checked = true;
					break;
				case OutlineDashStyle.Dash:
					DashLineStyleMenuItem.Checked = true;
					break;
				case OutlineDashStyle.DashDot:
					DashDotLineStyleMenuItem.Checked = true;
					break;
				case OutlineDashStyle.LongDash:
					LongDashLineStyleMenuItem.Checked = true;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Uncheck all the line style menu item checkMarks when the menu is open.  Clean up for callout line style
		/// </summary>
		private void UncheckAllLineStyleMenuItems()
		{
			SolidLineStyleMenuItem.Checked = DotLineStyleMenuItem.Checked = DashLineStyleMenuItem.Checked = DashDotLineStyleMenuItem.Checked = LongDashLineStyleMenuItem.Checked = false;
		}

		/// <summary>
		/// Connector Color menu item click callback
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event args</param>
		private void OnConnectorColorMenuItemClicked(object sender, EventArgs e)
		{
			List<IGraphicDrawing> calloutBoxes = GetSelectedCalloutBoxes();
			ColorDialog colorDialog = m_SessionManager.CurrentColorDialog;

			//For the default color
			Color selectedColor = colorDialog.Color;
			// The dialog starts on the shared color. The callouts' color is used only when all of
			// them agree.
			if (calloutBoxes.Count > 0)
			{
				//Get the color of the first one
				selectedColor = (calloutBoxes[0] as ICalloutBox).ParentCallout.LineColor;
				for (int i = 1; i < calloutBoxes.Count; ++i)
				{
					if (!(calloutBoxes[i] is ICalloutBox))
					{
						selectedColor = colorDialog.Color;
						break;
					}
					if ((m_SelectedGraphicDrawings[i] as ICalloutBox).ParentCallout.LineColor != selectedColor)
					{
						selectedColor = colorDialog.Color;
						break;
					}
				}
			}

			colorDialog.Color = selectedColor;
			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				foreach (ICalloutBox m_CalloutBox in calloutBoxes)
				{
					m_CalloutBox.ParentCallout.LineColor = colorDialog.Color;
					m_CalloutBox.ParentCallout.CalloutStyleID = String.Empty;
				}

				// Synchronize with format callout UI
				CalloutGrid.UpdateCalloutProperties(
					CalloutGrid.GetCalloutsFromDrawings(m_SelectedGraphicDrawings),
					Context.CalloutManager,
					m_SessionManager.CalloutStyleManager, 
					m_EventHubKey);
			}

			m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
		}
		#endregion Callout Menu Handling

		#region Common behavior for context menu handling

		/// <summary>
		/// Switch border line width
		/// </summary>
		/// <param name="lineWidth">line width</param>
		private void SwitchBorderLineWidth(int lineWidth)
		{
			foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
			{
				drawing.OutlineWidth = lineWidth;
				ICalloutBox cb = drawing as ICalloutBox;
				if (cb != null)
				{
					// Manual formatting detaches a callout from its saved style.
					cb.ParentCallout.CalloutStyleID = String.Empty;
				}
			}

			// Synchronize with format callout UI
			CalloutGrid.UpdateCalloutProperties(
				CalloutGrid.GetCalloutsFromDrawings(m_SelectedGraphicDrawings),
				Context.CalloutManager,
				m_SessionManager.CalloutStyleManager, 
				m_EventHubKey);
		}

		/// <summary>
		/// Change border line color
		/// </summary>
		private void ChangeBorderLineColor()
		{
			ColorDialog colorDialog = m_SessionManager.CurrentColorDialog;

			Color selectedColor = colorDialog.Color;
			// Use the selected color as default color
			if (m_SelectedGraphicDrawings.Count > 0)
			{
				// The dialog starts on the common outline color, or on the shared dialog color
				// when the colors differ.
				selectedColor = m_SelectedGraphicDrawings[0].OutlineColor;
				for (int i = 1; i < m_SelectedGraphicDrawings.Count; ++i)
				{
					if (!(m_SelectedGraphicDrawings[i] is GraphicDrawing))
					{
						selectedColor = colorDialog.Color;
						break;
					}
					if (m_SelectedGraphicDrawings[i].OutlineColor != selectedColor)
					{
						selectedColor = colorDialog.Color;
						break;
					}
				}
			}

			colorDialog.Color = selectedColor;
			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
				{
					drawing.OutlineColor = colorDialog.Color;
					ICalloutBox cb = drawing as ICalloutBox;
					if (cb != null)
					{
						cb.ParentCallout.CalloutStyleID = String.Empty;
					}
				}

				// Synchronize with format callout UI
				CalloutGrid.UpdateCalloutProperties(
					CalloutGrid.GetCalloutsFromDrawings(m_SelectedGraphicDrawings),
					Context.CalloutManager,
					m_SessionManager.CalloutStyleManager, 
					m_EventHubKey);
			}
		}

		/// <summary>
		/// Change fill color
		/// </summary>
		private void ChangeFillColor()
		{
			// The caller must ensure at least one drawing is selected, because index 0 is read.
			Precondition.Check(m_SelectedGraphicDrawings.Count > 0, "DrawingUIController.ChangeFillColor()->m_SelectedGraphicDrawings");

			ColorDialog colorDialog = m_SessionManager.CurrentColorDialog;
			Color selectedColor = m_SelectedGraphicDrawings[0].FillColor;
			for (int i = 1; i < m_SelectedGraphicDrawings.Count; ++i)
			{
				if (m_SelectedGraphicDrawings[i].FillColor != selectedColor)
				{
					// Mixed fill colors start the dialog on white.
					selectedColor = Color.White;
					break;
				}
			}

			// Transparent means no fill, so the dialog starts on white instead.
			if (!selectedColor.Equals(Color.Transparent))
			{
				colorDialog.Color = selectedColor;
			}
			else
			{
				colorDialog.Color = Color.White;
			}

			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				// The chosen color replaces any no-fill setting on every selected item.
				foreach (IGraphicDrawing drawing in m_SelectedGraphicDrawings)
				{
					drawing.FillColor = colorDialog.Color;

					ICalloutBox cb = drawing as ICalloutBox;
					if (cb != null)
					{
						cb.ParentCallout.CalloutStyleID = String.Empty;
					}
				}

				// Synchronize with format callout UI
				CalloutGrid.UpdateCalloutProperties(
					CalloutGrid.GetCalloutsFromDrawings(m_SelectedGraphicDrawings),
					Context.CalloutManager,
					m_SessionManager.CalloutStyleManager, 
					m_EventHubKey);
			}
		}
		#endregion Common behavior for contextmenu handling

		#endregion Context menu handling

		#region Context Accessor

		/// <summary>
		/// Knowledge object context
		/// </summary>
		private RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext Context
		{
			get
			{
				// Every use of Context depends on a live session manager and workspace, which is
				// never true after Dispose.
				Invariant.ObjectNotNull(m_SessionManager, "DrawingUIController's SessionManager is null.");
				Invariant.ObjectNotNull(m_SessionManager.Workspace, "DrawingUIController's Workspace is null.");
				return m_SessionManager.Workspace.KnowledgeObjectContext;
			}
		}
		#endregion Context Accessor
	}
}
