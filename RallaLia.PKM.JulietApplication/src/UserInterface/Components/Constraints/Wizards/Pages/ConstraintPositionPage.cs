/*
 * Wizard page that lines the constraint up with the X, Y or Z axis of one of its parts and opens a
 * fine-tune palette. The constructor subscribes to the constraint's position and orientation
 * events so the three axis buttons follow the constraint, and Cleanup must be called to remove
 * those subscriptions. The shared m_PartAlignment field is refreshed from the constraint by
 * PopulateConstraintLineDetails. The axis handlers read it when they ask the utility to build an
 * axis-aligned line.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.JulietApplication.Resources;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.UserInterface.Controls;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards.Pages
{
	/// <summary>
	/// Summary description for ConstraintPositionPage.
	/// </summary>
	internal class ConstraintPositionPage : WizardPageBase
	{
		private AxisAlignment m_AxisAlignment;
		/// <summary>
		/// Overwritten by PopulateConstraintLineDetails in the constructor, so this default only
		/// stands until then.
		/// </summary>
		private RallaLia.Extensibility.KnowledgeObject.Constraint.PartAlignment m_PartAlignment = RallaLia.Extensibility.KnowledgeObject.Constraint.PartAlignment.ConstrainedPartIsNonStatic;
		/// <summary>
		/// Holds null when the given canvas is not a RenderCanvas.
		/// </summary>
		private RenderCanvas m_RenderCanvas;
		private System.Windows.Forms.Label AlignmentLabel;
		private System.Windows.Forms.RadioButton XAxisRadioButton;
		private System.Windows.Forms.RadioButton YAxisRadioButton;
		private System.Windows.Forms.RadioButton ZAxisRadioButton;
		private System.Windows.Forms.Button FineTuneButton;
		private System.Windows.Forms.Label FineTuneLabel;

		private System.ComponentModel.IContainer components;

		public ConstraintPositionPage(WizardPageBase previousPage, ConstraintUtility constraintUtility, IRenderCanvas renderCanvas) : base (previousPage, constraintUtility)
		{
			InitializeComponent();

			// get render canvas
			m_RenderCanvas = renderCanvas as RenderCanvas;

			m_ConstraintUtility.Constraint.PositionChanged += OnConstraintLineDetailsChanged;
			m_ConstraintUtility.Constraint.OrientationChanged += OnConstraintLineDetailsChanged;

			// Replaces the designer default of X checked with the axes the constraint actually
			// lines up with.
			PopulateConstraintLineDetails();
		}

		/// <summary>
		/// Removes the same handlers the constructor added, so later position or orientation
		/// changes no longer reach this page.
		/// </summary>
		public override void Cleanup()
		{
			m_RenderCanvas = null;

			m_ConstraintUtility.Constraint.PositionChanged -= OnConstraintLineDetailsChanged;
			m_ConstraintUtility.Constraint.OrientationChanged -= OnConstraintLineDetailsChanged;

			base.Cleanup();
		}

		/// <summary>
		/// CheckedChanged fires for the button losing its check as well as the one gaining it; the
		/// guard means a switch from X to Y produces a single CreateNodeAxisAlignedLine call. A
		/// part alignment of Neither is replaced with ConstrainedPartIsNonStatic before the call,
		/// so if FindPartAlignment had reported Neither, checking X builds the line with
		/// (ConstrainedPartIsNonStatic, xAxis).
		/// </summary>
		private void OnXAxisCheckedChanged(object sender, System.EventArgs e)
		{
			if (XAxisRadioButton.Checked)
			{
				m_AxisAlignment = AxisAlignment.xAxis;
				if (m_PartAlignment == RallaLia.Extensibility.KnowledgeObject.Constraint.PartAlignment.Neither)
				{
					m_PartAlignment = RallaLia.Extensibility.KnowledgeObject.Constraint.PartAlignment.ConstrainedPartIsNonStatic;
				}

				m_ConstraintUtility.CreateNodeAxisAlignedLine(m_PartAlignment, m_AxisAlignment);
			}
		}

		/// <summary>
		/// Same steps as the X handler, with yAxis.
		/// </summary>
		private void OnYAxisCheckedChanged(object sender, System.EventArgs e)
		{
			if (YAxisRadioButton.Checked)
			{
				m_AxisAlignment = AxisAlignment.yAxis;
				if (m_PartAlignment == RallaLia.Extensibility.KnowledgeObject.Constraint.PartAlignment.Neither)
				{
					m_PartAlignment = RallaLia.Extensibility.KnowledgeObject.Constraint.PartAlignment.ConstrainedPartIsNonStatic;
				}

				m_ConstraintUtility.CreateNodeAxisAlignedLine(m_PartAlignment, m_AxisAlignment);
			}
		}

		/// <summary>
		/// Same steps as the X handler, with zAxis.
		/// </summary>
		private void OnZAxisCheckedChanged(object sender, System.EventArgs e)
		{
			if (ZAxisRadioButton.Checked)
			{
				m_AxisAlignment = AxisAlignment.zAxis;
				if (m_PartAlignment == RallaLia.Extensibility.KnowledgeObject.Constraint.PartAlignment.Neither)
				{
					m_PartAlignment = RallaLia.Extensibility.KnowledgeObject.Constraint.PartAlignment.ConstrainedPartIsNonStatic;
				}

				m_ConstraintUtility.CreateNodeAxisAlignedLine(m_PartAlignment, m_AxisAlignment);
			}
		}

		private void OnConstraintLineDetailsChanged(object sender, System.EventArgs e)
		{
			Invariant.ObjectNotNull(m_ConstraintUtility.Constraint, "m_ConstraintUtility.Constraint");

			PopulateConstraintLineDetails();
		}
		
		/// <summary>
		/// Picks the part whose axes are compared: the original constrained part when the
		/// constrained part is non-static, and the static part when it is static. Any other
		/// alignment, such as Neither, leaves no part and clears all three buttons. Each button is
		/// set from its own IsAlignedWithAxis result. Assigning Checked raises CheckedChanged when
		/// the value changes, so a button newly checked here also runs its handler above.
		/// </summary>
		private void PopulateConstraintLineDetails()
		{
			IHierarchyPartNode part = null;

			m_PartAlignment = m_ConstraintUtility.FindPartAlignment (m_ConstraintUtility.Constraint);

			switch (m_PartAlignment)
			{
				case RallaLia.Extensibility.KnowledgeObject.Constraint.PartAlignment.ConstrainedPartIsNonStatic:
					{
						part = (m_ConstraintUtility.Constraint as PhysicalConstraint).OriginalConstrainedPart;
					}
					break;

				case RallaLia.Extensibility.KnowledgeObject.Constraint.PartAlignment.ConstrainedPartIsStatic:
					{
						part = m_ConstraintUtility.Constraint.StaticPart;
					}
					break;
			}

			if (part != null)
			{
				XAxisRadioButton.Checked = m_ConstraintUtility.IsAlignedWithAxis(m_ConstraintUtility.Constraint, AxisAlignment.xAxis, part);
				YAxisRadioButton.Checked = m_ConstraintUtility.IsAlignedWithAxis(m_ConstraintUtility.Constraint, AxisAlignment.yAxis, part);
				ZAxisRadioButton.Checked = m_ConstraintUtility.IsAlignedWithAxis(m_ConstraintUtility.Constraint, AxisAlignment.zAxis, part);
			}
			else
			{
				XAxisRadioButton.Checked = YAxisRadioButton.Checked = ZAxisRadioButton.Checked = false;
			}
		}

		/// <summary>
		/// Shows the palette modally over this page's form, then invalidates the whole render
		/// region so the view is redrawn after any fine-tuning.
		/// </summary>
		private void OnFineTuneClick(object sender, System.EventArgs e)
		{
			FineTunePalette form = new FineTunePalette(m_ConstraintUtility, m_EventFiringManager, m_EventRegistrationManager);
			form.ShowModalForParent (this.FindForm ());

			form.FormClosed += new FormClosedEventHandler (OnFineTunePaletteFormClosed);

			m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);
		}

		/// <summary>
		/// Requires the sender to be a FineTunePalette; detaches itself from that palette and
		/// redraws the whole render region.
		/// </summary>
		private void OnFineTunePaletteFormClosed (object sender, FormClosedEventArgs e)
		{
			FineTunePalette form = sender as FineTunePalette;
            Invariant.ObjectNotNull(form, "invalid FormClosed event");

			form.FormClosed -= new FormClosedEventHandler (OnFineTunePaletteFormClosed);


			m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConstraintPositionPage));
			this.AlignmentLabel = new System.Windows.Forms.Label();
			this.XAxisRadioButton = new System.Windows.Forms.RadioButton();
			this.YAxisRadioButton = new System.Windows.Forms.RadioButton();
			this.ZAxisRadioButton = new System.Windows.Forms.RadioButton();
			this.FineTuneButton = new System.Windows.Forms.Button();
			this.FineTuneLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// PageTitleLabel
			// 
			resources.ApplyResources(this.PageTitleLabel, "PageTitleLabel");
			// 
			// PageDescriptionLabel
			// 
			resources.ApplyResources(this.PageDescriptionLabel, "PageDescriptionLabel");
			// 
			// AlignmentLabel
			// 
			resources.ApplyResources(this.AlignmentLabel, "AlignmentLabel");
			this.AlignmentLabel.Name = "AlignmentLabel";
			// 
			// XAxisRadioButton
			// 
			resources.ApplyResources(this.XAxisRadioButton, "XAxisRadioButton");
			this.XAxisRadioButton.Checked = true;
			this.XAxisRadioButton.Name = "XAxisRadioButton";
			this.XAxisRadioButton.TabStop = true;
			this.XAxisRadioButton.UseVisualStyleBackColor = true;
			this.XAxisRadioButton.CheckedChanged += new System.EventHandler(this.OnXAxisCheckedChanged);
			// 
			// YAxisRadioButton
			// 
			resources.ApplyResources(this.YAxisRadioButton, "YAxisRadioButton");
			this.YAxisRadioButton.Name = "YAxisRadioButton";
			this.YAxisRadioButton.TabStop = true;
			this.YAxisRadioButton.UseVisualStyleBackColor = true;
			this.YAxisRadioButton.CheckedChanged += new System.EventHandler(this.OnYAxisCheckedChanged);
			// 
			// ZAxisRadioButton
			// 
			resources.ApplyResources(this.ZAxisRadioButton, "ZAxisRadioButton");
			this.ZAxisRadioButton.Name = "ZAxisRadioButton";
			this.ZAxisRadioButton.TabStop = true;
			this.ZAxisRadioButton.UseVisualStyleBackColor = true;
			this.ZAxisRadioButton.CheckedChanged += new System.EventHandler(this.OnZAxisCheckedChanged);
			// 
			// FineTuneButton
			// 
			resources.ApplyResources(this.FineTuneButton, "FineTuneButton");
			this.FineTuneButton.Name = "FineTuneButton";
			this.FineTuneButton.UseVisualStyleBackColor = true;
			this.FineTuneButton.Click += new System.EventHandler(this.OnFineTuneClick);
			// 
			// FineTuneLabel
			// 
			resources.ApplyResources(this.FineTuneLabel, "FineTuneLabel");
			this.FineTuneLabel.Name = "FineTuneLabel";
			// ConstraintPositionPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.FineTuneLabel);
			this.Controls.Add(this.FineTuneButton);
			this.Controls.Add(this.ZAxisRadioButton);
			this.Controls.Add(this.YAxisRadioButton);
			this.Controls.Add(this.XAxisRadioButton);
			this.Controls.Add(this.AlignmentLabel);
			this.Name = "ConstraintPositionPage";
			this.Controls.SetChildIndex(this.AlignmentLabel, 0);
			this.Controls.SetChildIndex(this.XAxisRadioButton, 0);
			this.Controls.SetChildIndex(this.YAxisRadioButton, 0);
			this.Controls.SetChildIndex(this.ZAxisRadioButton, 0);
			this.Controls.SetChildIndex(this.FineTuneButton, 0);
			this.Controls.SetChildIndex(this.FineTuneLabel, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

        private static readonly int DefaultNoSelectionIndex = -1;
		private int m_NoSelectionIndex = DefaultNoSelectionIndex;
    }
}
