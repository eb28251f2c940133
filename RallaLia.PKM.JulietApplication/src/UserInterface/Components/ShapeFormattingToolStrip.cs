/*
 * Lets the user edit fill color, outline color, outline width and dash style for a selected set of
 * drawings. A host assigns GraphicDrawings, which enables the strip and sets the check marks in
 * the width and dash drop-downs from the values the drawings share. Each click handler writes the
 * chosen value to every drawing in that same list and then raises DrawingPropertyChanged so the
 * host can react. VisibilityMode picks which of the five buttons are shown; Callouts mode hides
 * the no-fill and dash-style buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.Extensibility.KnowledgeObject;


namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	public partial class ShapeFormattingToolStrip : RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip
	{
		#region Constructor
		public ShapeFormattingToolStrip()
		{
			InitializeComponent();
		}
		#endregion

		#region Public Events
		public event	EventHandler	DrawingPropertyChanged;
		#endregion

		#region Public Properties

		#region GraphicDrawings
		/// <summary>
		/// Setting null or an empty list disables the whole strip and stores null, so the getter
		/// then returns null rather than the empty list. Handlers rely on this: they can only run
		/// while the strip is enabled, and so only while a non-empty list is stored.
		/// </summary>
		public IList<IGraphicDrawing> GraphicDrawings
		{
			get
			{
				return m_GraphicDrawings;
			}
			set
			{
				if (value == null || value.Count == 0)
				{
					this.Enabled		= false;
					m_GraphicDrawings	= null;
				}
				else
				{
					m_GraphicDrawings	= value;
					this.Enabled		= true;

					UpdateLineStyleMenuItems();
					UpdateDashStyleMenuItems();
				}
			}
		}
		#endregion

		#region VisibilityMode
		public ButtonVisibilityMode VisibilityMode
		{
			get
			{
				return m_VisibilityMode;
			}
			set
			{
				// The field starts at Shapes, so assigning Shapes first does nothing and the
				// designer's default visibility (all five items visible) stays until the mode
				// changes.
				if (m_VisibilityMode == value)
					return;

				m_VisibilityMode = value;
				UpdateUIVisibilityMode();
			}
		}
		#endregion

		#endregion

		#region Event Handler
		private void	OnLineStyleMenuItemClick(object sender, EventArgs unused)
		{
			//::	(Inv.)
			Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");

			// Unchecking every width and then checking the sender keeps exactly one width checked,
			// whatever CheckOnClick did to the sender. The Tag holds the width as a boxed int (0,
			// 1, 2, 3, 4, 6 or 8), so the cast to int must match how the designer sets it.
			if (sender is ToolStripMenuItem)
			{
				ToolStripMenuItem senderButton = sender as ToolStripMenuItem;
				UncheckAllLineStyleMenuItems();
				senderButton.Checked = true;

				SwitchLineStyle((int) senderButton.Tag);

				FireDrawingPropertyChangedEvent();
			}
		}

		private void	OnDashStyleMenuItemClick(object sender, EventArgs unused)
		{
			//::	(Inv.)
			Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");
			Invariant.Check(m_VisibilityMode != ButtonVisibilityMode.Callouts, "In Callouts mode");

			if (sender is ToolStripMenuItem)
			{
				ToolStripMenuItem senderButton = sender as ToolStripMenuItem;
				UncheckAllDashStyleMenuItems();
				senderButton.Checked = true;

				// The Tag string must match an OutlineDashStyle member name exactly, for example
				// "DashDot" but not "Dash Dot"; Enum.Parse throws on a name it does not know.
				SwitchDashStyle((OutlineDashStyle) Enum.Parse(typeof(OutlineDashStyle), senderButton.Tag.ToString()));

				FireDrawingPropertyChangedEvent();
			}
		}

		private void	OnLineColorToolStripButtonClick(object sender, EventArgs unused)
		{
			//::	(Inv.)
			Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");

			// The dialog opens on the shared outline color; if it is cancelled, no drawing is
			// changed and no event is raised.
			m_ColorDialog.Color	= GetCommonLineColor();
			if (m_ColorDialog.ShowDialog() == DialogResult.OK)
			{
				foreach (IGraphicDrawing graphicDrawing in m_GraphicDrawings)
				{
					graphicDrawing.OutlineColor	= m_ColorDialog.Color;
				}

				FireDrawingPropertyChangedEvent();
			}
		}

		private void	OnFillColorPickerToolStripButtonClick(object sender, EventArgs unused)
		{
			//::	(Inv.)
			Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");

			// Opens on the shared fill color, or white when fills differ.
			m_ColorDialog.Color	= GetCommonFillColor();
			if (m_ColorDialog.ShowDialog() == DialogResult.OK)
			{
				foreach (IGraphicDrawing graphicDrawing in m_GraphicDrawings)
				{
					graphicDrawing.FillColor = m_ColorDialog.Color;
				}

				FireDrawingPropertyChangedEvent();
			}
		}

		private void	OnUnfillColorPickerToolStripButtonClick(object sender, EventArgs unused)
		{
			//::	(Inv.)
			Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");
			Invariant.Check(m_VisibilityMode != ButtonVisibilityMode.Callouts, "In Callouts mode");

			foreach (IGraphicDrawing graphicDrawing in m_GraphicDrawings)
			{
				// No fill is stored as a transparent fill color instead of a separate flag.
				graphicDrawing.FillColor = Color.Transparent;
			}

			FireDrawingPropertyChangedEvent();
		}
		#endregion

		#region Private Methods
		private void	UncheckAllLineStyleMenuItems()
		{
			ZeroPixelLineStyleMenuItem.Checked		=
			OnePixelLineStyleMenuItem.Checked		=
			TwoPixelLineStyleMenuItem.Checked		=
			ThreePixelLineStyleMenuItem.Checked		=
			FourPixelLineStyleMenuItem.Checked		=
			SixPixelLineStyleMenuItem.Checked		=
			EightPixelLineStyleMenuItem.Checked		= false;
		}

		private void	UpdateLineStyleMenuItems()
		{
			//::	(Inv.)
			RallaLia.PKM.Diagnostics.Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");

			UncheckAllLineStyleMenuItems();

			if (m_GraphicDrawings.Count == 0)
			{
				return;
			}

			// A width is checked only if every drawing has the same one. For widths 2, 2, 2 the
			// item tagged 2 gets checked; for 2, 3, or for a shared width of 5 that no item is
			// tagged with, nothing stays checked. The first drawing is compared with itself, which
			// is harmless.
			int width	= m_GraphicDrawings[0].OutlineWidth;
			foreach (IGraphicDrawing graphicDrawing in m_GraphicDrawings)
			{
				if (graphicDrawing.OutlineWidth != width)
				{
					return;
				}
			}

			foreach (object buttonObj in LineStyleToolStripButton.DropDown.Items)
			{
				if (buttonObj is ToolStripMenuItem)
				{
					ToolStripMenuItem button					= (ToolStripMenuItem) buttonObj;
					if ((int) button.Tag == width)				
					{
						button.Checked							= true;
						return;
					}
				}
			}
		}

		private void	UncheckAllDashStyleMenuItems()
		{
			SolidDashStyleMenuItem.Checked		=
			DotDashStyleMenuItem.Checked		=
			DashDashStyleMenuItem.Checked		=
			DashDotDashStyleMenuItem.Checked	=
			LongDashDashStyleMenuItem.Checked	= false;
		}

		private void	UpdateDashStyleMenuItems()
		{
			//::	(Inv.)
			RallaLia.PKM.Diagnostics.Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");

			UncheckAllDashStyleMenuItems();
			// Marks a dash style only when all drawings are outline drawings with the same style;
			// one drawing that is not an IOutlineDrawing, or differing styles, leaves every item
			// unchecked.
			if (m_GraphicDrawings.Count < 1 || !(m_GraphicDrawings[0] is IOutlineDrawing))
			{
				return;
			}
			OutlineDashStyle	dashStyle	= ((IOutlineDrawing) m_GraphicDrawings[0]).OutlinePenDashStyle;

			foreach (IGraphicDrawing graphicDrawing in m_GraphicDrawings)
			{
				if (graphicDrawing is IOutlineDrawing)
				{
					if (((IOutlineDrawing) graphicDrawing).OutlinePenDashStyle != dashStyle)
					{
						return;
					}
				}
				else
				{
					return;
				}
			}

			foreach (object buttonObj in DashStyleToolStripButton.DropDown.Items)
			{
				if (buttonObj is ToolStripMenuItem)
				{
					ToolStripMenuItem button					= (ToolStripMenuItem) buttonObj;
					// Matches by enum name, the same text OnDashStyleMenuItemClick parses, so the
					// Tag strings and the enum names must stay in step.
					if (button.Tag.ToString() == dashStyle.ToString())
					{
						button.Checked							= true;
						return;
					}
				}
			}
		}

		private void	SwitchLineStyle(int lineWidthInPoint)
		{
			//::	(Inv.)
			RallaLia.PKM.Diagnostics.Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");

			// Widths are set without checking them against the menu values; any int passed in is
			// written as it is.
			foreach (IGraphicDrawing graphicDrawing in m_GraphicDrawings)
			{
				graphicDrawing.OutlineWidth	= lineWidthInPoint;
			}
		}

		private void	SwitchDashStyle(OutlineDashStyle dashStyle)
		{
			//::	(Inv.)
			RallaLia.PKM.Diagnostics.Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");

			// Every selected drawing must be an IOutlineDrawing, and the invariant is checked for
			// each drawing inside the loop.
			foreach (IGraphicDrawing graphicDrawing in m_GraphicDrawings)
			{
				//::	(Inv.)
				RallaLia.PKM.Diagnostics.Invariant.Check(graphicDrawing is IOutlineDrawing, "Incorrect shape in selections");

				((IOutlineDrawing) graphicDrawing).OutlinePenDashStyle	= dashStyle;
			}
		}

		private void	UpdateUIVisibilityMode()
		{
			// The enum has only Shapes and Callouts, so the default branch, which hides all five
			// buttons, runs only for a value cast from an undefined number.
			switch (m_VisibilityMode)
			{
				case ButtonVisibilityMode.Callouts:
					FillColorPickerToolStripButton.Visible	= true;
					UnfillShapesToolStripButton.Visible		= false;
					PenColorPickerToolStripButton.Visible	= true;
					LineStyleToolStripButton.Visible		= true;
					DashStyleToolStripButton.Visible		= false;
					break;
				case ButtonVisibilityMode.Shapes:
					FillColorPickerToolStripButton.Visible	= true;
					UnfillShapesToolStripButton.Visible		= true;
					PenColorPickerToolStripButton.Visible	= true;
					LineStyleToolStripButton.Visible		= true;
					DashStyleToolStripButton.Visible		= true;
					break;
				default:
					FillColorPickerToolStripButton.Visible	= false;
					UnfillShapesToolStripButton.Visible		= false;
					PenColorPickerToolStripButton.Visible	= false;
					LineStyleToolStripButton.Visible		= false;
					DashStyleToolStripButton.Visible		= false;
					break;
			}
		}

		private Color	GetCommonFillColor()
		{
			//::	(Inv.)
			RallaLia.PKM.Diagnostics.Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");

			// Returns white when the list is empty or the fills differ, so the dialog opens on a
			// neutral color.
			if (m_GraphicDrawings.Count < 1)
			{
				return DefaultFillColor;
			}

			Color	firstColor	= m_GraphicDrawings[0].FillColor;
			foreach (IGraphicDrawing graphicDrawing in m_GraphicDrawings)
			{
				if (graphicDrawing.FillColor != firstColor)
				{
					return DefaultFillColor;
				}
			}

			return firstColor;
		}

		private Color	GetCommonLineColor()
		{
			//::	(Inv.)
			RallaLia.PKM.Diagnostics.Invariant.ObjectNotNull(m_GraphicDrawings, "m_GraphicDrawings");

			if (m_GraphicDrawings.Count < 1)
			{
				return DefaultFillColor;
			}

			// Returns the shared outline color; when outline colors differ it falls back to black.
			Color	firstColor	= m_GraphicDrawings[0].OutlineColor;
			foreach (IGraphicDrawing graphicDrawing in m_GraphicDrawings)
			{
				if (graphicDrawing.OutlineColor != firstColor)
				{
					return DefaultLineColor;
				}
			}

			return firstColor;
		}

		private void	FireDrawingPropertyChangedEvent()
		{
			// The null check covers the case with no subscribers, where raising the event would
			// throw.
			if (DrawingPropertyChanged != null)
			{
				DrawingPropertyChanged(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Protected Methods
		protected override void Dispose(bool disposing)
		{
			// components stays null unless something adds to it, so there may be nothing to
			// dispose here beyond what the base class disposes.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Enums
		public enum ButtonVisibilityMode
		{
			Shapes,
			Callouts
		}
		#endregion

		#region Fields
		/// <summary>
		/// Null whenever the strip is disabled; never holds an empty list, since the setter turns
		/// an empty list into null.
		/// </summary>
		private	IList<IGraphicDrawing>	m_GraphicDrawings	= null;
		private ButtonVisibilityMode	m_VisibilityMode	= ButtonVisibilityMode.Shapes;
		/// <summary>
		/// Default colors for the dialog when the selection has no single shared color.
		/// </summary>
		private static readonly Color DefaultFillColor		= Color.White;
		private static readonly Color DefaultLineColor		= Color.Black;
		#endregion
	}
}
