using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	/// <summary>
	/// This class is used to be added to the status strip as a label. If simply using a toolstriplabel, we cannot
	/// change its text. So we need to use a control with type Label and add it to the statusstrip with ToolStripControlHost
	/// </summary>
	public class StatusLabel : ToolStripControlHost
	{
        #region constructor/destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public StatusLabel()
            : base(new Label())
        {
            // AutoSize lets the label grow to fit whatever text is assigned later, so longer
            // status messages are not clipped.
            LabelPanel.AutoSize = true;
            // A transparent background lets the status strip's own rendering show behind the text.
            LabelPanel.BackColor = System.Drawing.Color.Transparent;
        }

        #endregion constructor/destructor
        #region internal data
        private StatusStrip m_ParentStrip;
        #endregion internal data

        /// <summary>
        /// Get the label associated with this item
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public Label LabelPanel
        {
            // The base constructor always receives a new Label, so this cast does not yield null
            // unless the hosted control is replaced.
            get { return this.Control as Label; }
        }

        /// <summary>
        /// Gets and sets the parent <see cref="System.Windows.Forms.StatusStrip"/>.
        /// </summary>
        /// <value>The <see cref="System.Windows.Forms.StatusStrip"/>.</value>
        public StatusStrip ParentStatusStrip
        {
            get { return m_ParentStrip; }
            set
            {
                // Null is rejected; once set, the parent strip can be replaced but never cleared.
                Precondition.ArgumentNotNull(value, "ParentStatusStrip_set");
                m_ParentStrip = value;
            }
        }
	}
}
