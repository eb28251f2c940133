/*
 * A menu item, offered in the designer for menu strips and context menus, that paints itself
 * without calling the base painting, so no text is drawn. It paints a checked or plain background
 * with the owner's renderer, then overlays its BackgroundImage.
 */
namespace RallaLia.PKM.UserInterface.Controls
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.MenuStrip | ToolStripItemDesignerAvailability.ContextMenuStrip)]
    public class ImageOnlyMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// The image's top-left corner, 2 pixels right of the item's origin and on its top edge.
        /// </summary>
        private static readonly Point BackgroundDrawLocation = new Point(2, 0);

        protected override void OnPaint(PaintEventArgs args)
        {
            ToolStripRenderer renderer = base.Owner.Renderer;
            // A checked item gets the renderer's check drawn over its content rectangle in place
            // of the menu background.
            if (base.Checked)
            {
                renderer.DrawItemCheck(new ToolStripItemImageRenderEventArgs(args.Graphics, this, base.ContentRectangle));
            }
            else
            {
                renderer.DrawMenuItemBackground(new ToolStripItemRenderEventArgs(args.Graphics, this));
            }
            if (base.BackgroundImage != null)
            {
                var backgroundImage = base.BackgroundImage;
                // When disabled, a greyed copy from CreateDisabledImage is drawn at the original
                // image's size.
                if (!base.Enabled)
                {
                    backgroundImage = ToolStripRenderer.CreateDisabledImage(backgroundImage);
                    args.Graphics.DrawImage(backgroundImage, new Rectangle(BackgroundDrawLocation, base.BackgroundImage.Size));
                }
                else
                {
                    args.Graphics.DrawImage(base.BackgroundImage, new Rectangle(BackgroundDrawLocation, base.BackgroundImage.Size));
                }
            }
        }
    }
}
