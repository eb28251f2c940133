using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NDSDiag = RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.HierarchyTaskLinking.PartsBin.GUI
{
    /// <summary>
    /// Title bar for PartsBin.
    /// </summary>
    internal class TaskBinTitleBar : UserControl
    {
        #region Data members  

        /// <summary>
        /// This matches the background set in InitializeComponent, so the bar looks inactive until
        /// ActivateTitleBar is first called.
        /// </summary>
        private static readonly Color InactiveTitleBarColor = Color.FromArgb(111, 164, 242);
        private static readonly Color ActiveTitleBarColor = Color.FromArgb(49, 106, 197);
        /// <summary>
        /// Both text colors are white, so only the background changes between the two states.
        /// </summary>
        private static readonly Color InactiveTitleBarTextColor = Color.White;
        private static readonly Color ActiveTitleBarTextColor = Color.White;

        /// <summary>
        /// This starts false, which matches the inactive background the bar is created with.
        /// </summary>
        private bool m_Active;

        private IContainer components;
        /// <summary>
        /// The label fills the whole bar, so it receives every mouse press over the caption. Its
        /// MouseDown is relayed to the bar so that listeners on the bar still see those presses.
        /// </summary>
        private Label m_TitleTextLabel;

        #endregion Data members  
        #region Public methods

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskBinTitleBar"/> class.
        /// </summary>
        public TaskBinTitleBar()
        {
            this.InitializeComponent();

            //
            // Constrain the title bar user control from receiving focus. This 
            // will ensure the real content inside the part bin window will 
            // receive focus.
            //
            this.SetStyle(ControlStyles.Selectable, false);
        }

        #endregion Public methods

        #region Public properties

        /// <summary>
        /// Gets or sets the text displayed within the title bar.
        /// </summary>
        public string TitleText
        {
            get
            {
                return this.m_TitleTextLabel.Text;
            }
            set
            {
                NDSDiag.Precondition.ArgumentNotNull(value, "TitleText_Set");
                this.m_TitleTextLabel.Text = value;
            }
        }

        #endregion Public properties
        #region Public methods

        /// <summary>
        /// Activates or deactivates the title bar.
        /// </summary>
        /// <param name="active">false to deactivate; true to activate.</param>
        public void ActivateTitleBar(bool active)
        {
            // Store the state first, because SetTitleBarColors reads it. Calling this again with
            // the same value just reapplies the same colors.
            this.m_Active = active;

            this.SetTitleBarColors();
        }

        #endregion Public methods
        #region Protected methods

        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release managed resources as well.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected methods
        #region Private methods

        /// <summary>
        /// Creates and lays out the child controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TitleTextLabel = new Label();
            this.SuspendLayout();
            // 
            // m_TitleTextLabel
            // 
            this.m_TitleTextLabel.AutoEllipsis = true;
            this.m_TitleTextLabel.BackColor = Color.Transparent;
            this.m_TitleTextLabel.Dock = DockStyle.Fill;
            this.m_TitleTextLabel.Location = new Point(0, 0);
            this.m_TitleTextLabel.Name = "m_TitleTextLabel";
            this.m_TitleTextLabel.Size = new Size(184, 17);
            this.m_TitleTextLabel.TabIndex = 0;
            this.m_TitleTextLabel.Text = "PartsBinTitleBar";
            this.m_TitleTextLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.m_TitleTextLabel.MouseDown += new MouseEventHandler(this.OnTitleTextLabelMouseDown);
            // 
            // TaskBinTitleBar
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.FromArgb(111, 164, 242);
            this.Controls.Add(this.m_TitleTextLabel);
            this.ForeColor = Color.White;
            this.Name = "TaskBinTitleBar";
            this.Size = new Size(184, 17);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Handles the Load event of the control.
        /// </summary>
        /// <param name="sender">Reference to this object as an object.</param>
        /// <param name="e">Event information.</param>
        private void OnLoad(object sender, EventArgs e)
        {
            this.SetTitleBarColors();
        }

        /// <summary>
        /// Sets the title bar colors and text colors based on whether the part bin 
        /// window is active.
        /// </summary>
        private void SetTitleBarColors()
        {
            if (this.m_Active)
            {
                this.m_TitleTextLabel.ForeColor = TaskBinTitleBar.ActiveTitleBarTextColor;
                // The label's background is transparent, so this one color shows behind the
                // caption as well.
                this.BackColor = TaskBinTitleBar.ActiveTitleBarColor;
                return;
            }
            
            //
            // Not active
            //
            this.m_TitleTextLabel.ForeColor = TaskBinTitleBar.InactiveTitleBarTextColor;
            this.BackColor = TaskBinTitleBar.InactiveTitleBarColor;
        }

        /// <summary>
        /// Handles the MouseDown event of the label control.
        /// </summary>
        /// <param name="sender">The object that generated the event.</param>
        /// <param name="mouseArgs">Mouse event information.</param>
        private void OnTitleTextLabelMouseDown(object sender, MouseEventArgs mouseArgs)
        {
            //
            // Relay the event to the title bar container
            //
            this.OnMouseDown(mouseArgs);
        }

        #endregion
    }
}
