/*
 * Shows a small topmost tool window with a label, centered over a rectangle the caller passes in,
 * and switches to the wait cursor while it is up. ActivateScreen saves the current cursor,
 * positions and shows the form, then forces a repaint; DeactivateScreen restores that cursor and
 * hides the form. Each activation should be paired with one deactivation, and hiding rather than
 * closing lets the same form be shown again.
 */
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;


namespace RallaLia.PKM.Framework.UserInterface.Animations
{
    /// <summary>
    /// Summary description for AnimationLoadingScreen.
    /// </summary>
    public class AnimationLoadingScreen : System.Windows.Forms.Form
    {
        private static readonly int WidthToUse = 340;
        private static readonly int HeightToUse = 65;
        private System.Windows.Forms.Cursor m_OriginalCursor;//cursor used before showing loading screen

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label LoadingLabel;

        public AnimationLoadingScreen()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Set after InitializeComponent so this fixed size overrides any size applied from
            // resources.
            this.Size = new Size(WidthToUse, HeightToUse);


        }

        public void ActivateScreen(System.Drawing.Point parentLocation, System.Drawing.Size parentSize)
        {
            Precondition.ArgumentNotNull(parentLocation, "parentLocation");
            Precondition.ArgumentNotNull(parentSize, "parentSize");

            m_OriginalCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;


            // Centers on the parent, e.g. parent at (100,100) sized 800x600 gives X = 100 +
            // (800-340)/2 = 330 and Y = 100 + (600-65)/2 = 367 with integer division.
            this.Location = new Point(parentLocation.X + (parentSize.Width - this.Width) / 2,
     parentLocation.Y + (parentSize.Height - this.Height) / 2);
            this.Show();
            // Paints the form at once, so it shows even if the caller then keeps the UI thread
            // busy.
            Update();

        }

        public void DeactivateScreen()
        {
            // Clearing the saved cursor makes it restore only once per activation, so a repeated
            // call leaves the cursor alone.
            if (m_OriginalCursor != null)
            {
                Cursor.Current = m_OriginalCursor;
                m_OriginalCursor = null;
            }
            this.Hide();
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnimationLoadingScreen));
            this.LoadingLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // LoadingLabel
            // 
            resources.ApplyResources(this.LoadingLabel, "LoadingLabel");
            this.LoadingLabel.Name = "LoadingLabel";
            // 
            // AnimationLoadingScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.LoadingLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnimationLoadingScreen";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
