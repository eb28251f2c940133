/*
 * Hosts one CrossSectionControl that fills a fixed tool window kept off the taskbar, and exposes
 * that control to callers through CrossSectionTool. A help request on the form is passed to the
 * help manager with this form's anchor and then marked handled.
 */
using System.Windows.Forms;

using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Framework.UserInterface;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    internal class CrossSectionPalette : Form
    {
        #region Constructors and other methods

        public CrossSectionPalette()
        {
            InitializeComponent();
        }

        #endregion //Constructors and other methods

        #region Event handling

        /// <summary>
        /// Setting Handled stops Windows Forms from passing the same help request on to parent
        /// controls after the help manager has processed it.
        /// </summary>
        private void OnHelpRequsted(object sender, HelpEventArgs hlpevent)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
            hlpevent.Handled = true;
        }

        #endregion Event handling

        #region Message overrides

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose call, not on the finalizer
            // path where disposing is false.
            if(disposing && components != null)
            {
                components.Dispose();
            }


            base.Dispose(disposing);
        }
        
        #endregion //Message overrides
        
        #region Member properties

        /// <summary>
        /// Returns the control built in InitializeComponent; it starts disabled, so a caller must
        /// enable it before it takes input.
        /// </summary>
        public CrossSectionControl CrossSectionTool
        {
            get  
            {
                return m_CrossSectionTool;
            }
        }

        #endregion //Member properties

        #region Initialization
        #region InitializeComponent()

        private void InitializeComponent()
        {
            m_CrossSectionTool = new CrossSectionControl();
            SuspendLayout();
            //
            // m_CrossSectionTool
            //
            m_CrossSectionTool.BackColor = System.Drawing.SystemColors.ControlLight;
            m_CrossSectionTool.BorderStyle = BorderStyle.FixedSingle;
            m_CrossSectionTool.Dock = DockStyle.Fill;
            m_CrossSectionTool.Enabled = false;
            m_CrossSectionTool.Location = new System.Drawing.Point(0, 0);
            m_CrossSectionTool.Name = "m_CrossSectionTool";
            m_CrossSectionTool.ShowCaption = false;
            m_CrossSectionTool.Size = new System.Drawing.Size(330, 136);
            m_CrossSectionTool.TabIndex = 0;
            // 
            // CrossSectionPalette
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(330, 136);
            Controls.Add(m_CrossSectionTool);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "CrossSectionPalette";
            ShowInTaskbar = false;
            Text = "Cross-section";
            HelpRequested += OnHelpRequsted;
            ResumeLayout(false);
        }

        #endregion //InitializeComponent()
        #endregion //Initialization

        #region Private data members

        /// <summary>
        /// Key given to the help manager whenever help is requested on this palette.
        /// </summary>
        static private readonly string HelpAnchor = "cross-sectioning";
        private CrossSectionControl m_CrossSectionTool;
        private System.ComponentModel.IContainer components;

        #endregion //Private data members
    }
}
