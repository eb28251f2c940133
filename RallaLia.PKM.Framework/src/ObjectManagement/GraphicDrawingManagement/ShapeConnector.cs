/*
 * Shows a dashed blue, bordered Line2D without an arrowhead that starts hidden, sits behind
 * sibling controls and does not react to the mouse. Clone goes through a private constructor that
 * skips these defaults.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
	public class ShapeConnector : Line2D
	{
		private static readonly Color DefaultLineColor = Color.Blue;
		private static readonly int DefaultLineWidth = 2;
		private static readonly OutlineDashStyle DefaultLineDashStyle = OutlineDashStyle.Dash;

		private IContainer components;

		public ShapeConnector(Point startPoint, Point endPoint, EventHub eventHub)
			: base(startPoint, endPoint, true, false, eventHub)
		{
			InitializeComponent();

			OutlineColor = DefaultLineColor;
			OutlineWidth = DefaultLineWidth;
			OutlinePenDashStyle = DefaultLineDashStyle;
			Visible = false;
			// SendToBack to move the connect line to the bottom.
			SendToBack();
			IgnoreMouseEvents();
		}

		private ShapeConnector(Rectangle absoluteRectangle, LineDirection direction, EventHub eventHub)
			: base(absoluteRectangle, true, false, direction, eventHub) 
		{
		}

		public override IOutlineDrawing Clone()
		{
			// The private constructor applies none of the public constructor's defaults; the copy
			// takes the rest of its state from CopyProperties.
			ShapeConnector clone = new ShapeConnector(AbsoluteCustomRectangle, LineDirection, CurrentEventHub);	
			CopyProperties(clone);
			return clone;
		}

		#region Override - Property
		protected override bool IsResizingHandleVisible {
			get { return false; }
		}
		#endregion


        #region Override - Event handler
		/// <summary>
		/// Any cursor set by the base during a move is replaced by the default cursor afterwards.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs arg) {
			base.OnMouseMove(arg);

			// Set cursor as DEFAULT cursor
			Cursor = Cursors.Default;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}
    }
}
