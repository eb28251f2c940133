using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.PKM.InsertExpress
{
    /// <summary>
    /// Derives from AxHost only to reach its protected static GetIPictureDispFromPicture; it is
    /// never hosted as a control.
    /// </summary>
    internal class PictureHelper : AxHost
    {
        public PictureHelper() : base("")
        {
        }

        // for normal Image files convert Image to OLE classes
        public static stdole.IPictureDisp ImageToIPictureDisp(ref System.Drawing.Image image)
        {
            return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
        }


    }

}
