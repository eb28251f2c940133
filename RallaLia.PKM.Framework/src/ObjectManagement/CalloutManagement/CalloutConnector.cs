/*
 * Draws a hidden line inside a parent control, with a default style of a 2-pixel solid maroon
 * outline. The constructor sets the colour, width and dash style and hides the line. It then runs
 * InitializeComponent, which wires the mouse-move handler. Only after that does it add the line to
 * the parent, send it to the back and call IgnoreMouseEvents, so the line sits behind its sibling
 * controls until something makes it visible.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
	public class CalloutConnector : Line2D
	{		
		public static readonly Color DefaultLineColor = Color.Maroon;
		public static readonly int DefaultLineWidth = 2;
        public static readonly OutlineDashStyle DefaultLineDashStyle = OutlineDashStyle.Solid;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CalloutConnector(Control parent, Point startPoint, Point endPoint, EventHub eventHub) : base(startPoint, endPoint, false, false, eventHub)
		{	
			Precondition.ArgumentNotNull(parent, "CalloutManagement.CalloutConnector.CalloutConnector()->parent");

			this.OutlineColor = DefaultLineColor;
			this.OutlineWidth = DefaultLineWidth;
			this.OutlinePenDashStyle = DefaultLineDashStyle;
			this.Visible = false;	

		    InitializeComponent();
			
			parent.Controls.Add(this);			
			
			// SendToBack reorders the control within its parent's Controls collection, so it must
			// come after the Add above.
			this.SendToBack();

		    this.IgnoreMouseEvents();
		}

	    /// <summary>
	    /// Always returns false, so this line never shows a resizing handle.
	    /// </summary>
	    protected override bool IsResizingHandleVisible
		{
			get
			{
				return false;
			}
		}

        /// <summary>
        /// Resets the pointer to the default cursor whenever the mouse moves over the line.
        /// </summary>
        private void CalloutConnectorMouseMove(object sender, System.Windows.Forms.MouseEventArgs args)
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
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
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CalloutConnectorMouseMove);
        }
		#endregion
	}
}
