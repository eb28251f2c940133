/*
 * Provides a tool strip for formatting the connector line of one callout, with a color button, a
 * width drop-down and a dash-style drop-down. The CalloutBoxes setter enables the strip only for a
 * single box whose parent callout exists and is not floating. Each handler then reaches that
 * callout through the private CalloutBox property. Menu items carry their width or dash value in
 * Tag, so click handlers read the value straight from the sender. Each change writes the callout,
 * raises its matching change event, then blanks the callout's style ID and raises
 * CalloutStyleCleared.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.UserInterface.Controls.ToolStrips
{
	/// <summary>
	/// This is the toolstrip that handles connector line changes.
	/// </summary>
	public class ConnectorLineFormattingToolStrip : ToolStrip
	{
		#region Events

		/// <summary>
		/// Occurs when the callout line color has changed.
		/// </summary>
		public event EventHandler CalloutLineColorChanged;

		/// <summary>
		/// Occurs when the connector outline width changes.
		/// </summary>
		public event EventHandler CalloutConnectorOutLineWidthChanged;

		/// <summary>
		/// Occurs when the connector line style changes.
		/// </summary>
		public event EventHandler CalloutConnectorLineStyleChanged;

		/// <summary>
		/// Occurs when the style of the callout has been reset to none.
		/// </summary>
		public event EventHandler<EventArgs<ICallout>> CalloutStyleCleared;

		#endregion

		#region Overriden construction and destruction

		public ConnectorLineFormattingToolStrip()
		{
			InitializeComponent();
			// Must run after InitializeComponent, which sets every menu item's Tag to an empty
			// string. The click handlers cast Tag to Int32 or OutlineDashStyle and would throw on
			// that string.
			InitializeMenuTags();
		}
		protected override void Dispose(bool disposing)
		{
			// The container is disposed only when disposing is true and it exists; the base call
			// then releases the strip and its items.
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Creates the three top-level buttons and eleven image-only menu items, then wires each
		/// width item to one shared click handler and each dash item to another. Each drop-down
		/// gets an opening handler that refreshes its check marks. Layout stays suspended until all
		/// items are added.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectorLineFormattingToolStrip));
			this.LineColorToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.LineWeightToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.ConnectorLineStyleToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
			this.ConnectorSolidDashStyleMenuItem = new ImageOnlyMenuItem();
			this.ConnectorDotDashStyleMenuItem = new ImageOnlyMenuItem();
			this.ConnectorDashDashStyleMenuItem = new ImageOnlyMenuItem();
			this.ConnectorDashDotDashStyleMenuItem = new ImageOnlyMenuItem();
			this.ConnectorLongDashDashStyleMenuItem = new ImageOnlyMenuItem();
			this.ConnectorOnePixelLineStyleMenuItem = new ImageOnlyMenuItem();
			this.ConnectorTwoPixelLineStyleMenuItem = new ImageOnlyMenuItem();
			this.ConnectorThreePixelLineStyleMenuItem = new ImageOnlyMenuItem();
			this.ConnectorFourPixelLineStyleMenuItem = new ImageOnlyMenuItem();
			this.ConnectorSixPixelLineStyleMenuItem = new ImageOnlyMenuItem();
			this.ConnectorEightPixelLineStyleMenuItem = new ImageOnlyMenuItem();
			this.SuspendLayout();
			// 
			// LineColorToolStripButton
			// 
			this.LineColorToolStripButton.BackColor = System.Drawing.SystemColors.Control;
			this.LineColorToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.LineColorToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("LineColorToolStripButton.Image")));
			this.LineColorToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.LineColorToolStripButton.Name = "LineColorToolStripButton";
			this.LineColorToolStripButton.Size = new System.Drawing.Size(23, 22);
			this.LineColorToolStripButton.Text = "Line Color";
			this.LineColorToolStripButton.Click += new System.EventHandler(this.HandleLineColorToolStripButtonClick);
			// 
			// LineWeightToolStripButton
			// 
			this.LineWeightToolStripButton.BackColor = System.Drawing.SystemColors.Control;
			this.LineWeightToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.LineWeightToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ConnectorOnePixelLineStyleMenuItem,
				this.ConnectorTwoPixelLineStyleMenuItem,
				this.ConnectorThreePixelLineStyleMenuItem,
				this.ConnectorFourPixelLineStyleMenuItem,
				this.ConnectorSixPixelLineStyleMenuItem,
				this.ConnectorEightPixelLineStyleMenuItem});
			this.LineWeightToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("LineWeightToolStripButton.Image")));
			this.LineWeightToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.LineWeightToolStripButton.Name = "LineWeightToolStripButton";
			this.LineWeightToolStripButton.ShowDropDownArrow = false;
			this.LineWeightToolStripButton.Size = new System.Drawing.Size(20, 22);
			this.LineWeightToolStripButton.Text = "Line Width";
			this.LineWeightToolStripButton.DropDownOpening += new System.EventHandler(this.HandleLineWeightToolStripButtonDropDownOpening);
			// 
			// ConnectorLineStyleToolStripButton
			// 
			this.ConnectorLineStyleToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ConnectorLineStyleToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.ConnectorSolidDashStyleMenuItem,
				this.ConnectorDotDashStyleMenuItem,
				this.ConnectorDashDashStyleMenuItem,
				this.ConnectorDashDotDashStyleMenuItem,
				this.ConnectorLongDashDashStyleMenuItem});
			this.ConnectorLineStyleToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("ConnectorLineStyleToolStripButton.Image")));
			this.ConnectorLineStyleToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ConnectorLineStyleToolStripButton.Name = "ConnectorLineStyleToolStripButton";
			this.ConnectorLineStyleToolStripButton.ShowDropDownArrow = false;
			this.ConnectorLineStyleToolStripButton.Size = new System.Drawing.Size(20, 22);
			this.ConnectorLineStyleToolStripButton.Text = "Dash Style";
			this.ConnectorLineStyleToolStripButton.DropDownOpening += new System.EventHandler(this.HandleConnectorLineStyleOpening);
			// 
			// ConnectorOnePixelLineStyleMenuItem
			// 
			this.ConnectorOnePixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorOnePixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorOnePixelLineStyleMenuItem.BackgroundImage")));
			this.ConnectorOnePixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorOnePixelLineStyleMenuItem.CheckOnClick = true;
			this.ConnectorOnePixelLineStyleMenuItem.Name = "ConnectorOnePixelLineStyleMenuItem";
			this.ConnectorOnePixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorOnePixelLineStyleMenuItem.Tag = "";
			this.ConnectorOnePixelLineStyleMenuItem.Text = "ffffffffffffffffffffffff";
			this.ConnectorOnePixelLineStyleMenuItem.ToolTipText = "One Pixel";
			this.ConnectorOnePixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineWidthMenuItemClick);
			// 
			// ConnectorTwoPixelLineStyleMenuItem
			// 
			this.ConnectorTwoPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorTwoPixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorTwoPixelLineStyleMenuItem.BackgroundImage")));
			this.ConnectorTwoPixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorTwoPixelLineStyleMenuItem.CheckOnClick = true;
			this.ConnectorTwoPixelLineStyleMenuItem.Name = "ConnectorTwoPixelLineStyleMenuItem";
			this.ConnectorTwoPixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorTwoPixelLineStyleMenuItem.Tag = "";
			this.ConnectorTwoPixelLineStyleMenuItem.ToolTipText = "Two Pixels";
			this.ConnectorTwoPixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineWidthMenuItemClick);
			// 
			// ConnectorThreePixelLineStyleMenuItem
			// 
			this.ConnectorThreePixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorThreePixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorThreePixelLineStyleMenuItem.BackgroundImage")));
			this.ConnectorThreePixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorThreePixelLineStyleMenuItem.CheckOnClick = true;
			this.ConnectorThreePixelLineStyleMenuItem.Name = "ConnectorThreePixelLineStyleMenuItem";
			this.ConnectorThreePixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorThreePixelLineStyleMenuItem.Tag = "";
			this.ConnectorThreePixelLineStyleMenuItem.ToolTipText = "Three Pixels";
			this.ConnectorThreePixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineWidthMenuItemClick);
			// 
			// ConnectorFourPixelLineStyleMenuItem
			// 
			this.ConnectorFourPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorFourPixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorFourPixelLineStyleMenuItem.BackgroundImage")));
			this.ConnectorFourPixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorFourPixelLineStyleMenuItem.CheckOnClick = true;
			this.ConnectorFourPixelLineStyleMenuItem.Name = "ConnectorFourPixelLineStyleMenuItem";
			this.ConnectorFourPixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorFourPixelLineStyleMenuItem.Tag = "";
			this.ConnectorFourPixelLineStyleMenuItem.ToolTipText = "Four Pixels";
			this.ConnectorFourPixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineWidthMenuItemClick);
			// 
			// ConnectorSixPixelLineStyleMenuItem
			// 
			this.ConnectorSixPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorSixPixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorSixPixelLineStyleMenuItem.BackgroundImage")));
			this.ConnectorSixPixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorSixPixelLineStyleMenuItem.CheckOnClick = true;
			this.ConnectorSixPixelLineStyleMenuItem.Name = "ConnectorSixPixelLineStyleMenuItem";
			this.ConnectorSixPixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorSixPixelLineStyleMenuItem.Tag = "";
			this.ConnectorSixPixelLineStyleMenuItem.ToolTipText = "Six Pixels";
			this.ConnectorSixPixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineWidthMenuItemClick);
			// 
			// ConnectorEightPixelLineStyleMenuItem
			// 
			this.ConnectorEightPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorEightPixelLineStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorEightPixelLineStyleMenuItem.BackgroundImage")));
			this.ConnectorEightPixelLineStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorEightPixelLineStyleMenuItem.CheckOnClick = true;
			this.ConnectorEightPixelLineStyleMenuItem.Name = "ConnectorEightPixelLineStyleMenuItem";
			this.ConnectorEightPixelLineStyleMenuItem.RightToLeftAutoMirrorImage = true;
			this.ConnectorEightPixelLineStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorEightPixelLineStyleMenuItem.Tag = "";
			this.ConnectorEightPixelLineStyleMenuItem.ToolTipText = "Eight Pixels";
			this.ConnectorEightPixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineWidthMenuItemClick);
			// 
			// ConnectorSolidDashStyleMenuItem
			// 
			this.ConnectorSolidDashStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorSolidDashStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorSolidDashStyleMenuItem.BackgroundImage")));
			this.ConnectorSolidDashStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorSolidDashStyleMenuItem.CheckOnClick = true;
			this.ConnectorSolidDashStyleMenuItem.Name = "ConnectorSolidDashStyleMenuItem";
			this.ConnectorSolidDashStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorSolidDashStyleMenuItem.Tag = "";
			this.ConnectorSolidDashStyleMenuItem.Text = "ffffffffffffffffffffffff";
			this.ConnectorSolidDashStyleMenuItem.ToolTipText = "Solid";
			this.ConnectorSolidDashStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineStyleMenuItemClick);
			// 
			// ConnectorDotDashStyleMenuItem
			// 
			this.ConnectorDotDashStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorDotDashStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorDotDashStyleMenuItem.BackgroundImage")));
			this.ConnectorDotDashStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorDotDashStyleMenuItem.CheckOnClick = true;
			this.ConnectorDotDashStyleMenuItem.Name = "ConnectorDotDashStyleMenuItem";
			this.ConnectorDotDashStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorDotDashStyleMenuItem.Tag = "";
			this.ConnectorDotDashStyleMenuItem.ToolTipText = "Dot";
			this.ConnectorDotDashStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineStyleMenuItemClick);
			// 
			// ConnectorDashDashStyleMenuItem
			// 
			this.ConnectorDashDashStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorDashDashStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorDashDashStyleMenuItem.BackgroundImage")));
			this.ConnectorDashDashStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorDashDashStyleMenuItem.CheckOnClick = true;
			this.ConnectorDashDashStyleMenuItem.Name = "ConnectorDashDashStyleMenuItem";
			this.ConnectorDashDashStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorDashDashStyleMenuItem.Tag = "";
			this.ConnectorDashDashStyleMenuItem.ToolTipText = "Dash";
			this.ConnectorDashDashStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineStyleMenuItemClick);
			// 
			// ConnectorDashDotDashStyleMenuItem
			// 
			this.ConnectorDashDotDashStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorDashDotDashStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorDashDotDashStyleMenuItem.BackgroundImage")));
			this.ConnectorDashDotDashStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorDashDotDashStyleMenuItem.CheckOnClick = true;
			this.ConnectorDashDotDashStyleMenuItem.Name = "ConnectorDashDotDashStyleMenuItem";
			this.ConnectorDashDotDashStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorDashDotDashStyleMenuItem.Tag = "";
			this.ConnectorDashDotDashStyleMenuItem.ToolTipText = "Dash Dot";
			this.ConnectorDashDotDashStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineStyleMenuItemClick);
			// 
			// ConnectorLongDashDashStyleMenuItem
			// 
			this.ConnectorLongDashDashStyleMenuItem.BackColor = System.Drawing.Color.White;
			this.ConnectorLongDashDashStyleMenuItem.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ConnectorLongDashDashStyleMenuItem.BackgroundImage")));
			this.ConnectorLongDashDashStyleMenuItem.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.ConnectorLongDashDashStyleMenuItem.CheckOnClick = true;
			this.ConnectorLongDashDashStyleMenuItem.Name = "ConnectorLongDashDashStyleMenuItem";
			this.ConnectorLongDashDashStyleMenuItem.Size = new System.Drawing.Size(170, 22);
			this.ConnectorLongDashDashStyleMenuItem.Tag = "";
			this.ConnectorLongDashDashStyleMenuItem.ToolTipText = "Long Dash";
			this.ConnectorLongDashDashStyleMenuItem.Click += new System.EventHandler(this.HandleConnectorLineStyleMenuItemClick);
			// 
			// ConnectorLineFormattingToolStrip
			// 
			this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.LineColorToolStripButton,
				this.LineWeightToolStripButton,
				this.ConnectorLineStyleToolStripButton});
			this.ResumeLayout(false);
		}

		#endregion

		#region Public methods and properties

		/// <summary>
		/// Sets which callout boxes should be formatted with this control.
		/// Only one callout box is supported at this time.
		/// If more than one callout box is set then this control will be disabled.
		/// </summary>
		/// <value>The callout boxes.</value>
		public IList<ICalloutBox> CalloutBoxes
		{
		    get
		    {
		        return m_CalloutBoxes;
		    }

		    set
		    {
		        // Accepts the list only when it holds exactly one box whose parent callout exists
		        // and is not floating. A null list, an empty list, two boxes, a box with no parent
		        // or a floating parent all fall to the else branch.
		        if (value != null && value.Count == 1 
                    && (value[0].ParentCallout != null && !value[0].ParentCallout.IsFloatingCallout))
		        {
		            // The list reference is kept, so CalloutBox checks the count again on every
		            // use.
		            m_CalloutBoxes = value;
		            Enabled = true;
		        }
		        else
		        {
		            // Disabling the strip and dropping the stored list together means a later
		            // CalloutBox read fails its invariant check rather than touching the previous
		            // callout.
		            Enabled = false;
		            RemoveOldCallouts();
		        }
		    }
		}

		#endregion
	
		#region Private methods

		void HandleLineColorToolStripButtonClick(object sender, EventArgs unused)
        {
            // The dialog opens preset to the callout's current line color; on Cancel nothing
            // changes and no event fires.
            var colorDialog = new ColorDialog {Color = CalloutBox.ParentCallout.LineColor};
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                CalloutBox.ParentCallout.LineColor = colorDialog.Color;

                // Subscribers hear of the color change before the style is cleared, so
                // CalloutLineColorChanged comes before CalloutStyleCleared.
                if (CalloutLineColorChanged != null)
                {
                    CalloutLineColorChanged(this, EventArgs.Empty);
                }

                ClearCalloutStyle(CalloutBox.ParentCallout);
            }
        }
		void HandleLineWeightToolStripButtonDropDownOpening(object sender, EventArgs e)
        {
			// All width items are unchecked first so only the current width ends up checked. A
			// width outside 1, 2, 3, 4, 6 or 8, such as 5, leaves every item unchecked.
			ClearAllConnectorLineWeights();
            Int32 outlineWidth = CalloutBox.ParentCallout.Connector.OutlineWidth;

            switch (outlineWidth)
            {
	            case OutlineLineWidth.One:
	                ConnectorOnePixelLineStyleMenuItem.Checked = true;
	                break;
	            case OutlineLineWidth.Two:
	                ConnectorTwoPixelLineStyleMenuItem.Checked = true;
	                break;
	            case OutlineLineWidth.Three:
	                ConnectorThreePixelLineStyleMenuItem.Checked = true;
	                break;
	            case OutlineLineWidth.Four:
	                ConnectorFourPixelLineStyleMenuItem.Checked = true;
	                break;
	            case OutlineLineWidth.Six:
	                ConnectorSixPixelLineStyleMenuItem.Checked = true;
	                break;
	            case OutlineLineWidth.Eight:
	                ConnectorEightPixelLineStyleMenuItem.Checked = true;
	                break;
            }
        }
		void HandleConnectorLineStyleOpening(object sender, EventArgs unused)
        {
			// Reads the dash style from the callout itself, not from its Connector as the width
			// drop-down does. As in that handler, every check is cleared before the match is
			// marked, so an unlisted style leaves none checked.
			OutlineDashStyle lineDashStyle = CalloutBox.ParentCallout.LineDashStyle;
			UncheckAllConnectorLineStyles();

            switch (lineDashStyle)
            {
                case OutlineDashStyle.Solid:
                    ConnectorSolidDashStyleMenuItem.Checked = true;
                    break;
                case OutlineDashStyle.Dot:
                    ConnectorDotDashStyleMenuItem.Checked = true;
                    break;
                case OutlineDashStyle.Dash:
                    ConnectorDashDashStyleMenuItem.Checked = true;
                    break;
                case OutlineDashStyle.DashDot:
                    ConnectorDashDotDashStyleMenuItem.Checked = true;
                    break;
                case OutlineDashStyle.LongDash:
                    ConnectorLongDashDashStyleMenuItem.Checked = true;
                    break;
            }
        }
		void HandleConnectorLineWidthMenuItemClick(object sender, EventArgs unused)
        {
            var menuItem = (ImageOnlyMenuItem) sender;
            // Tag holds an Int32 from InitializeMenuTags; for example, the Six item carries 6,
            // which becomes the connector's new OutlineWidth.
            ChangeConnectorOutLineWidth((Int32) menuItem.Tag, menuItem);
        }
		void HandleConnectorLineStyleMenuItemClick(object sender, EventArgs unused)
        {
            var menuItem = (ImageOnlyMenuItem) sender;
            // Tag holds the OutlineDashStyle that InitializeMenuTags assigned to this item.
            SetConnectorStyle(menuItem, (OutlineDashStyle) menuItem.Tag);
        }

		void RemoveOldCallouts()
        {
			m_CalloutBoxes = null;
        }
		void ClearCalloutStyle(ICallout callout)
        {
			// Blanking the style ID marks the callout as custom formatted, and the event hands
			// that same callout to subscribers.
			callout.CalloutStyleID = string.Empty;

            if (CalloutStyleCleared != null)
            {
                CalloutStyleCleared(this, new EventArgs<ICallout>(callout));
            }
        }
		void ClearAllConnectorLineWeights()
        {
            // A chained assignment sets all six width items to false in one statement.
            ConnectorOnePixelLineStyleMenuItem.Checked = ConnectorTwoPixelLineStyleMenuItem.Checked =
         ConnectorThreePixelLineStyleMenuItem.Checked =
                                                           ConnectorFourPixelLineStyleMenuItem.Checked =
                                                           ConnectorSixPixelLineStyleMenuItem.Checked =
                                                           ConnectorEightPixelLineStyleMenuItem.Checked = false;

        }
		void ChangeConnectorOutLineWidth(Int32 value, ImageOnlyMenuItem menuItem)
        {
            Precondition.ArgumentNotNull(menuItem, "ImageOnlyMenuItem: menuItem");

            // CheckOnClick would otherwise leave the earlier choice checked too, and would uncheck
            // a re-clicked item. Resetting and then setting Checked keeps exactly one mark.
            ClearAllConnectorLineWeights();
            menuItem.Checked = true;

            // The order is write, notify, clear style, so CalloutConnectorOutLineWidthChanged
            // listeners see the new width while the old style ID is still set.
            CalloutBox.ParentCallout.Connector.OutlineWidth = value;

            if (CalloutConnectorOutLineWidthChanged != null)
            {
                CalloutConnectorOutLineWidthChanged(this, EventArgs.Empty);
            }

            //This change is custom, so clear any styles that might be set.
            ClearCalloutStyle(CalloutBox.ParentCallout);
        }
		void SetConnectorStyle(ImageOnlyMenuItem menuItem, OutlineDashStyle style)
        {
            Precondition.ArgumentNotNull(menuItem, "menuItem");

            // Uses the same reset-then-check pattern as the width change, keeping a single dash
            // item checked.
            UncheckAllConnectorLineStyles();
            menuItem.Checked = true;
            CalloutBox.ParentCallout.LineDashStyle = style;

            if (CalloutConnectorLineStyleChanged != null)
            {
                CalloutConnectorLineStyleChanged(this, EventArgs.Empty);
            }

            //This change is custom, so clear any styles that might be set.
            ClearCalloutStyle(CalloutBox.ParentCallout);
        }
		void UncheckAllConnectorLineStyles()
        {
            ConnectorSolidDashStyleMenuItem.Checked = ConnectorDotDashStyleMenuItem.Checked
                                                      = ConnectorDashDashStyleMenuItem.Checked =
                                                        ConnectorDashDotDashStyleMenuItem.Checked
                                                        = ConnectorLongDashDashStyleMenuItem.Checked = false;
        }
		void InitializeMenuTags()
        {
			// Each tag must equal the case the matching opening handler tests for, or a click
			// would store a value that the drop-down then fails to mark.
			ConnectorOnePixelLineStyleMenuItem.Tag = OutlineLineWidth.One;
            ConnectorTwoPixelLineStyleMenuItem.Tag = OutlineLineWidth.Two;
            ConnectorThreePixelLineStyleMenuItem.Tag = OutlineLineWidth.Three;
            ConnectorFourPixelLineStyleMenuItem.Tag = OutlineLineWidth.Four;
            ConnectorSixPixelLineStyleMenuItem.Tag = OutlineLineWidth.Six;
            ConnectorEightPixelLineStyleMenuItem.Tag = OutlineLineWidth.Eight;

            ConnectorSolidDashStyleMenuItem.Tag = OutlineDashStyle.Solid;
            ConnectorDotDashStyleMenuItem.Tag = OutlineDashStyle.Dot;
            ConnectorDashDotDashStyleMenuItem.Tag = OutlineDashStyle.DashDot;
            ConnectorDashDashStyleMenuItem.Tag = OutlineDashStyle.Dash;
            ConnectorLongDashDashStyleMenuItem.Tag = OutlineDashStyle.LongDash;

        }

		//Grab the only callout box we support.
		ICalloutBox CalloutBox
		{
		    get
		    {
		        // These checks guard every handler. A read with no stored list, or with a list
		        // whose count has changed since it was set, trips them before the index is used.
		        Invariant.ObjectNotNull(m_CalloutBoxes, "m_CalloutBoxes");
		        Invariant.Check(m_CalloutBoxes.Count == 1, "m_CalloutBoxes.Count != 1");

		        return m_CalloutBoxes[0];
		    }
		}

		#endregion

		#region Constants

		struct OutlineLineWidth
		{
			/// <summary>
			/// Only widths of 1, 2, 3, 4, 6 and 8 pixels exist, one for each width menu item.
			/// Because they are constants, they can serve as switch case labels.
			/// </summary>
			public const Int32 One = 1;
			public const Int32 Two = 2;
			public const Int32 Three = 3;
			public const Int32 Four = 4;
			public const Int32 Six = 6;
			public const Int32 Eight = 8;
		};

		#endregion

		#region Fields


		/// <summary>
		/// Assigned only by the CalloutBoxes setter and set to null by RemoveOldCallouts when the
		/// strip is disabled.
		/// </summary>
		private IList<ICalloutBox> m_CalloutBoxes;

		private System.ComponentModel.IContainer components;
		private ToolStripButton LineColorToolStripButton;
		private ToolStripDropDownButton LineWeightToolStripButton;
		private ToolStripDropDownButton ConnectorLineStyleToolStripButton;
		private ImageOnlyMenuItem ConnectorOnePixelLineStyleMenuItem;
		private ImageOnlyMenuItem ConnectorTwoPixelLineStyleMenuItem;
		private ImageOnlyMenuItem ConnectorThreePixelLineStyleMenuItem;
		private ImageOnlyMenuItem ConnectorFourPixelLineStyleMenuItem;
		private ImageOnlyMenuItem ConnectorSixPixelLineStyleMenuItem;
		private ImageOnlyMenuItem ConnectorEightPixelLineStyleMenuItem;
		private ImageOnlyMenuItem ConnectorSolidDashStyleMenuItem;
		private ImageOnlyMenuItem ConnectorDotDashStyleMenuItem;
		private ImageOnlyMenuItem ConnectorDashDashStyleMenuItem;
		private ImageOnlyMenuItem ConnectorDashDotDashStyleMenuItem;
		private ImageOnlyMenuItem ConnectorLongDashDashStyleMenuItem;

		#endregion
	}
}
