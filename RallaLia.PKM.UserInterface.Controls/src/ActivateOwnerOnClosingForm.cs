/*
 * Forms derived from this class bring their owner back to the foreground as they close.
 */
namespace RallaLia.PKM.UserInterface.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public abstract class ActivateOwnerOnClosingForm : Form
    {
        protected override void OnClosing(CancelEventArgs e)
        {
            // Owner is read before the base raises Closing, so handlers cannot change which form
            // is activated.
            var owner = this.Owner;
            base.OnClosing(e);
            if (owner != null)
            {
                owner.Activate();
            }
        }
    }
}
