/*
 * A ListView that swallows the listed window messages when their point hits no item or lies
 * outside the client area, so the base control never handles them.
 */
namespace RallaLia.PKM.UserInterface.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    public class ForcedSelectionListView : ListView
    {
        protected override void WndProc(ref Message m)
        {
            if ((m.Msg == 513) || (m.Msg == 514) || (m.Msg == 515))
            {
                // The low 16 bits of LParam give x and the bits above give y, e.g. LParam 1310770
                // gives x 50, y 20.
                Point point = new Point(m.LParam.ToInt32() & 65535, m.LParam.ToInt32() >> 16);
                ListViewHitTestInfo info = this.HitTest(point);
                switch (info.Location)
                {
                    case ListViewHitTestLocations.None:
                    case ListViewHitTestLocations.AboveClientArea:
                    case ListViewHitTestLocations.BelowClientArea:
                    case ListViewHitTestLocations.LeftOfClientArea:
                    case ListViewHitTestLocations.RightOfClientArea:
                        // Returning without calling base.WndProc drops the message entirely.
                        return;
                }
            }
            base.WndProc(ref m);
        }
    }
}
