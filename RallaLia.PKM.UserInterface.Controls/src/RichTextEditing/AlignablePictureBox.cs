/*
 * A PictureBox whose image can be shifted to one of nine positions chosen by Alignment, which
 * defaults to middle center. Setting Alignment invalidates the control. The next OnPaint asks
 * CalculateAlignmentOffset for x and y offsets. It then translates the Graphics by them before the
 * base PictureBox paints.
 */
namespace RallaLia.PKM.UserInterface.Controls.RichTextEditing
{
    using System.Drawing;
    using System.Windows.Forms;

    public class AlignablePictureBox : PictureBox
    {
        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ContentAlignment m_Alignment = ContentAlignment.MiddleCenter;

        public AlignablePictureBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Each axis is worked out separately from the alignment's column and row, and any value
        /// outside the nine cases gives 0. Image is read without a null check, so an image must be
        /// set before calling.
        /// </summary>
        private void CalculateAlignmentOffset(out int dx, out int dy)
        {
            switch (this.Alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    dx = 0;
                    break;

                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    // Each half is truncated on its own: Width 101 and image width 31 give 50 - 15
                    // = 35.
                    dx = this.Width/2 - this.Image.Width/2;
                    break;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    // The offset goes negative when the image is wider than the control, pushing
                    // it past the left edge.
                    dx = this.Width - this.Image.Width;
                    break;

                default:
                    dx = 0;
                    break;
            }
            switch (this.Alignment)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    dy = 0;
                    return;

                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    dy = this.Height/2 - this.Image.Height/2;
                    return;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    dy = this.Height - this.Image.Height;
                    return;
            }
            dy = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (base.Image != null)
            {
                int dx;
                int dy;
                this.CalculateAlignmentOffset(out dx, out dy);
                // Everything the base paints afterwards is shifted by (dx, dy).
                pe.Graphics.TranslateTransform((float)dx, (float)dy);
            }
            base.OnPaint(pe);
        }

        public ContentAlignment Alignment
        {
            get
            {
                return this.m_Alignment;
            }
            set
            {
                this.m_Alignment = value;
                // Invalidate makes the control repaint at once with the new offsets.
                this.Invalidate();
            }
        }
    }
}
