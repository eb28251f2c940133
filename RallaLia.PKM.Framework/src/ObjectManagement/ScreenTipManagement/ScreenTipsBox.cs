/*
 * Shows a borderless, non-activating box of screen tips for a set of hierarchy nodes. RefillLabels
 * clears the box and then, for each node, adds a ScreenTipsBoxTitle followed by name and value
 * Label pairs for each label whose value isn't empty. RepositionComponents lays these out in rows,
 * with the title at index 0 and a value column at the widest name width, then sizes the form.
 * CreateBacking adds a bordered panel behind everything with a fixed margin. The Location property
 * works in canvas coordinates and moves the box away from the cursor and the screen's right and
 * bottom edges.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Framework.ObjectManagement.ScreenTipManagement
{
	public class ScreenTipsBox : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Supplies the label data manager and the event hub key. Dispose clears it, after which
		/// the Location setter does nothing.
		/// </summary>
		private IKnowledgeObjectContext m_Context = null;
		/// <summary>
		/// Margin in pixels that CreateBacking adds on each side. It is also exposed as
		/// MarginOffset.
		/// </summary>
		private const int OFFSET_BETWEEN_BOX_AND_BORDER = 3;
		private Control m_Canvas = null;
		/// <summary>
		/// Left indent given to every row from the second title onward.
		/// </summary>
		private static readonly int ScreenTipIndention = 20;
		/// <summary>
		/// Width limit used when measuring text: names wrap at half of it, and values wrap at what
		/// is left after the name.
		/// </summary>
		private const int MaximumScreenTipWidth = 600;
		#region ScreenTipsBox Methods

		public ScreenTipsBox(IKnowledgeObjectContext context, Control canvas)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(canvas, "canvas");
			
			this.InitializeComponent();
			m_Context = context;
			m_Canvas = canvas;
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}

			m_Context = null;
			
			base.Dispose(disposing);
		}
		/// <summary>
		/// Any move hides the form, including the move made at the start of RefillLabels, so the
		/// box has to be shown again after it is refilled.
		/// </summary>
		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);
			this.Hide();
		}

		/// <summary>
		/// Showing the form doesn't activate it, so the canvas keeps the focus.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get
			{ 
				return true; 
			} 
		}

		/// <summary>
		/// Moves the first ScreenTipsBoxTitle to index 0 and keeps every other control in its
		/// existing relative order, rebuilding the collection through a temporary list.
		/// </summary>
		private void ReorderControls()
		{
			ScreenTipsBoxTitle title = null;
			foreach (Control ctl in this.Controls)
			{
				if (ctl.GetType() == typeof(ScreenTipsBoxTitle))
				{
					title = (ScreenTipsBoxTitle)ctl;
					break;
				}
			}

			{
				ArrayList tempArray = new ArrayList();
				tempArray.Add(title);
				foreach (Control ctl in this.Controls)
				{
					if (!tempArray.Contains(ctl))
					{
						tempArray.Add(ctl);
					}
				}

				this.Controls.Clear();
				foreach (Control ctl in tempArray)
				{
					this.Controls.Add(ctl);
				}
			}
		}

		private void RepositionComponents()
		{			
			Point nextLocation = new Point(0, 0);
			int excessWidth = 0;
			int tempHeight = 0;
			int finalWidth = 0;
			int widthOfSecondSetOfLabels = 0;
			int indentionAmount = 0;

			// Removal runs backward so that removing an entry doesn't shift an index the loop
			// hasn't reached yet.
			for (int i = (this.Controls.Count) - 1; i >= 0; i--)
			{
				if (this.Controls[i] == null)
				{
					this.Controls.Remove(this.Controls[i]);
				}
			}

			// Sanity check - be certain that the first control is the title
			if ((this.Controls.Count > 0) && (this.Controls[0].GetType() != typeof(ScreenTipsBoxTitle)))
			{
				this.ReorderControls();
			}

			// The widest name label gives the x offset of the value column, so all values in the
			// box line up.
			excessWidth = this.GetWidestNameLabelWidth();
			// The loop steps by two to consume one name and value pair per row. A title takes only
			// one slot, which the i-- below evens out.
			for (int i = 0; i < this.Controls.Count; i+=2)
			{
				if (this.Controls[i] != null)
				{
					if (this.Controls[i].GetType() == typeof(ScreenTipsBoxTitle))
					{
						// This is the title - step back one so that the
						// label pairs after it start at the next index.
						if (i != 0) 
						{
							// Once a title other than the first is seen, the indent stays for all
							// remaining rows; it is never reset.
							indentionAmount = ScreenTipIndention;
						}
						this.Controls[i].Location = new Point(indentionAmount , nextLocation.Y);						
						if (this.Controls[i].Width > finalWidth)
						{
							finalWidth = this.Controls[i].Width;
						}

						nextLocation = new Point(nextLocation.X, nextLocation.Y + this.Controls[i].Height);

						i--;	
					}
					else if ((this.Controls[i].GetType() == typeof(System.Windows.Forms.Label)) && 
						(this.Controls[i+1].GetType() == typeof(System.Windows.Forms.Label)))
					{
						this.Controls[i].Location = new Point(indentionAmount , nextLocation.Y);
						// Example: indent 0 and widest name 55 put each name at x 0 and its value
						// at x 55, on the same row.
						Point valueLocation = new Point(indentionAmount + excessWidth, nextLocation.Y);

						if (this.Controls[i+1].Width > widthOfSecondSetOfLabels)
						{
							widthOfSecondSetOfLabels = this.Controls[i+1].Width;
						}
						// finalWidth is the widest title, or the value column offset plus the
						// widest value seen so far. Example: title 100, names up to 55, values 120
						// and 90 give 175.
						if ((widthOfSecondSetOfLabels + excessWidth) > finalWidth)
						{
							finalWidth = widthOfSecondSetOfLabels + excessWidth;
						}

						this.Controls[i+1].Location = valueLocation;
						tempHeight = 0;
						if (this.Controls[i].Height > this.Controls[i+1].Height)
						{
							tempHeight = this.Controls[i].Height;
						}
						else
						{
							tempHeight = this.Controls[i+1].Height;
						}
						// The row height is the taller of the two labels, so a value that wraps
						// pushes the next row down.
						nextLocation = new Point(indentionAmount + excessWidth, nextLocation.Y + tempHeight);
					}
				}
			}
			// The indent is added once on top of the widest row. CreateBacking then grows the form
			// by the margin.
			this.Size = new Size(indentionAmount + finalWidth, nextLocation.Y);
			this.CreateBacking();
		}

		/// <summary>
		/// Requires the title at index 0. When it finds a Label, it takes that Label's width and
		/// skips the next control, its value. Titles are skipped one at a time, so pairing stays
		/// aligned after each title.
		/// </summary>
		private int GetWidestNameLabelWidth()
		{
			Precondition.Check(this.Controls[0].GetType() == typeof(ScreenTipsBoxTitle),
				"ScreenTipsBox.GetWidestNameLabelWidth:The SCreenTips box must be the first item in the ScreenTipsBox.");  

			int widestName = 0;
			for (int i = 1; i < this.Controls.Count; i++)
			{
				if (this.Controls[i].GetType() == typeof(Label))
				{
					if (this.Controls[i].Width > widestName)
					{
						widestName =  this.Controls[i].Width;
					}
					i++;
				}
			}
			return widestName;
		}

		/// <summary>
		/// Example with margin 3: a 175x60 form gets a 181x66 panel, every control moves 3 pixels
		/// right and down, and the form grows to 181x66. The panel is added after the shift and
		/// sent to the back, so it stays at the origin behind the labels.
		/// </summary>
		private void CreateBacking()
		{
			System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
			panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			panel1.BackColor = System.Drawing.SystemColors.Info;
			panel1.Size = new Size(this.Width + OFFSET_BETWEEN_BOX_AND_BORDER + OFFSET_BETWEEN_BOX_AND_BORDER,
				this.Height + OFFSET_BETWEEN_BOX_AND_BORDER + OFFSET_BETWEEN_BOX_AND_BORDER);

			foreach (Control ctl in this.Controls)
			{
				if (ctl != null)
				{
					ctl.Location = new Point(ctl.Location.X + OFFSET_BETWEEN_BOX_AND_BORDER,
						ctl.Location.Y + OFFSET_BETWEEN_BOX_AND_BORDER);
				}
			}
			this.Size = new Size(this.Size.Width + (OFFSET_BETWEEN_BOX_AND_BORDER + OFFSET_BETWEEN_BOX_AND_BORDER),
				this.Size.Height + (OFFSET_BETWEEN_BOX_AND_BORDER + OFFSET_BETWEEN_BOX_AND_BORDER));

			this.Controls.Add( panel1 );
			panel1.Location = new Point(0, 0);
			panel1.SendToBack();
		}		

		/// <summary>
		/// Requires a non-empty node list and an active configuration. Label names come from
		/// m_Context, while node details and titles use currentContext. orderLabels and
		/// ignoreHiddenLabels pick which label list is read and in what order.
		/// </summary>
		public void RefillLabels(IKnowledgeObjectContext currentContext, IList<IHierarchyNode> nodeCollection, 
			Point boxLocation, bool orderLabels, bool ignoreHiddenLabels)
		{
			Precondition.Check(nodeCollection != null && nodeCollection.Count != 0, "The collection is not null or empty");
			Precondition.Check(currentContext.ActiveConfiguration != null, "Active configuration is null.");
			
			Location = boxLocation;
			// Existing controls, including the previous backing panel, are disposed and not only
			// removed, then the form shrinks to zero before it is rebuilt.
			for (int i = this.Controls.Count - 1; i >= 0; i--)
			{
				this.Controls[i].Dispose();
			}
			this.Controls.Clear();
			this.Size = new Size(0, 0);		
			ILabelDataManager labelDataManager = m_Context.ActiveConfiguration.LabelDataManager;
			System.Collections.Generic.IEnumerable<string> labelNames = 
				ignoreHiddenLabels ? labelDataManager.GetVisibleLabelNames(orderLabels) :
				labelDataManager.GetAllLabelNames(orderLabels);

			// The cast to KnowledgeObjectContext below needs this type to reach EventHubKey.
			Invariant.Check(m_Context is KnowledgeObjectContext, "Unsupported type");

			foreach (IHierarchyNode node in nodeCollection)
			{
				ScreenTipsBoxTitle title = new ScreenTipsBoxTitle(((KnowledgeObjectContext)m_Context).EventHubKey, node.ID);
				if (currentContext.ActiveConfiguration != null)
				{
					if (node != null)
					{
						using (Graphics g = this.CreateGraphics())
						{
							int maxWidth = MaximumScreenTipWidth;
							int maxLabelWidth = maxWidth / 2;
							// The title is added before its pairs, which is the order
							// RepositionComponents expects.
							title.RefillLabels(node.Name, currentContext);
							this.Controls.Add(title);

							foreach (string labelName in labelNames)
							{
								Label nameLabel = new Label();
								nameLabel.Text = labelName + ":";
								SizeF nameSize = g.MeasureString(nameLabel.Text, nameLabel.Font, maxLabelWidth, StringFormat.GenericDefault);
								// The cast to int truncates the measured size, so one pixel is
								// added to keep the text from being clipped. Example: 62.4 becomes
								// 63.
								nameLabel.Size = new Size((int)nameSize.Width + 1, (int)nameSize.Height + 1);

								Label valueLabel = new Label();                           
								valueLabel.Text = node.Details.Labels.GetByLabelName(labelName); 
								// The value may use what the name leaves of the 600-pixel limit.
								// Example: a name measuring 62.4 leaves 537 after truncation.
								SizeF valueSize = g.MeasureString(valueLabel.Text, valueLabel.Font, ((int)(maxWidth - nameSize.Width)), StringFormat.GenericDefault);
								valueLabel.Size = new Size((int)valueSize.Width + 1, (int)valueSize.Height + 1);

								// Pairs whose value is empty are measured but never added, so
								// labels without data drop out of the tip.
								if (valueLabel.Text != string.Empty)
								{
									this.Controls.Add(nameLabel);
									this.Controls.Add(valueLabel);
								}
							}
						}
					}
				}
				else
				{
					// Without an active configuration, the title shows the node ID instead of its
					// name.
					title.RefillLabels(node.ID, currentContext);
				}

				// Adds the title in the branch that didn't add it above, so each node has exactly
				// one title.
				if (this.Controls.Contains(title) == false)
				{
					this.Controls.Add(title);
				}
			}
			
			this.RepositionComponents();
		}

		#endregion
		public bool ShouldTrimLongLabels
		{
			set 
			{ 
				m_ShouldTrimLongLabels = value; 
			}
			get 
			{ 
				return m_ShouldTrimLongLabels;
			}
		}
		/// <summary>
		/// Borderless, Info-coloured form with a manual start position, so the location set in code
		/// is used as given.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ScreenTipsBox
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Info;
			this.ClientSize = new System.Drawing.Size(145, 80);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ScreenTipsBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Lets ScreenTipsBoxTitle.RightAlignIcons keep its icons inside the border margin.
		/// </summary>
		public int MarginOffset
		{
			get 
			{
				return OFFSET_BETWEEN_BOX_AND_BORDER;
			}
		}
		
		private bool m_ShouldTrimLongLabels = true;

		/// <summary>
		/// Hides the form's screen-based Location with one in canvas client coordinates.
		/// </summary>
		public new System.Drawing.Point Location
		{
			get
			{
				return m_Canvas.PointToClient(base.Location);
			}
			set
			{
				// The setter does nothing once the context is cleared, when there is no current
				// cursor, or when the canvas has been disposed.
				if (this.m_Context != null && m_Canvas != null)
				{
					if (System.Windows.Forms.Cursor.Current != null && m_Canvas.IsDisposed == false)
					{
						Point newTopLeft = m_Canvas.PointToScreen(value);
						Screen screen = Screen.FromPoint(newTopLeft);

						// nudge the Screentips box off of the cursor
						newTopLeft.X = newTopLeft.X + System.Windows.Forms.Cursor.Current.Size.Width;
						// The box is moved left only by the amount it overflows the working area.
						// Example: right edge 1920, width 200, x 1800 gives Min(0, -80), so x
						// becomes 1720.
						newTopLeft.X = newTopLeft.X + Math.Min(0, screen.WorkingArea.Right - (this.Width + newTopLeft.X));
						// If the box fits below its point, it goes one cursor height lower.
						// Otherwise it goes above, by the cursor height plus its own height.
						if (newTopLeft.Y + this.Height < screen.WorkingArea.Bottom)
						{
							newTopLeft.Y = newTopLeft.Y + System.Windows.Forms.Cursor.Current.Size.Height;
						}
						else
						{
							newTopLeft.Y = newTopLeft.Y - (System.Windows.Forms.Cursor.Current.Size.Height + this.Height);
						
						}

						base.Location = newTopLeft;
					}
				}
			}
		}

		/// <summary>
		/// Replaces the base extended style outright with the two flags defined here, rather than
		/// adding to it.
		/// </summary>
		protected override CreateParams CreateParams
		{
			get
			{
				const int WS_EX_TOOLWINDOW	= 0x00000080;
				const int WS_EX_NOACTIVATE	= 0x00000008;

				CreateParams param = base.CreateParams;
				param.ExStyle = (WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW);
				return param;
			}
		}
	}
}
