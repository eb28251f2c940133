using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.JulietApplication.Properties;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// This class displays a SplashScreen when the Producer application loads.
    /// </summary>
    public sealed class SplashScreen : Form
    {
        #region Constructors & Destructor

        /// <summary>
        /// Constructs the SplashScreen, customizes its look, feel, informational messages etc.
        /// </summary>
        public SplashScreen() {
            InitializeComponent();
            MatchBackgroundWithLicense();
            SetApplicationLabel();
        }

        #endregion Constructors & Destructor

        #region Static Methods

        /// <summary>
        /// This method instantiates and shows the form.
        /// </summary>
        public static void ShowForm() {
            m_SplashScreen = new SplashScreen();
            m_SplashScreen.Owner = m_Parent != null ? m_Parent.FindForm() : null;
            m_SplashScreen.Cursor = Cursors.WaitCursor;
            m_SplashScreen.FormBorderStyle = FormBorderStyle.None;
            m_SplashScreen.TopMost = true;
            // Application.Run blocks this thread and runs the splash form's own message loop until
            // the form closes. This is why TimerElapsed must marshal back onto this thread.
            Application.Run(m_SplashScreen);
        }

        /// <summary>
        /// Used by the main form to close the SplashScreen.
        /// </summary>
        public static void CloseForm() {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread. The
            // interval is in milliseconds, so the splash stays up four seconds after CloseForm is
            // called.
            var timer = new System.Timers.Timer(SplashScreenDuration);
            timer.Elapsed += TimerElapsed;
            // With AutoReset off, Elapsed fires exactly once, so the close sequence runs once per
            // CloseForm call.
            timer.AutoReset = false;
            timer.Start();
        }

        /// <summary>
        /// Setter for parent control of splash screen. 
        /// </summary>
        public static Control ParentControl
        {
            set { m_Parent = value; }
        }

        /// <summary>
        /// Raised when [splash screen close].
        /// </summary>
        public static event SplashScreenClosed SplashScreenClose;

        #endregion Static Methods

        #region Instance Methods
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;
        private Label m_CopyrightLabel;
        private Label m_VersionLabel;

        /// <summary>
        /// Clean up any resources being used by this instance.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreen));
            this.m_CopyrightLabel = new System.Windows.Forms.Label();
            this.m_VersionLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_CopyrightLabel
            // 
            resources.ApplyResources(this.m_CopyrightLabel, "m_CopyrightLabel");
            this.m_CopyrightLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_CopyrightLabel.ForeColor = System.Drawing.Color.White;
            this.m_CopyrightLabel.Name = "m_CopyrightLabel";
            // 
            // m_VersionLabel
            // 
            this.m_VersionLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.m_VersionLabel, "m_VersionLabel");
            this.m_VersionLabel.Name = "m_VersionLabel";
            // 
            // SplashScreen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(50)))), ((int)(((byte)(53)))));
            this.BackgroundImage = global::RallaLia.PKM.JulietApplication.Properties.Resources.Producer_SplashAbout;
            this.Controls.Add(this.m_VersionLabel);
            this.Controls.Add(this.m_CopyrightLabel);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SplashScreen";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Closed += new System.EventHandler(this.SplashScreen_Closed);
            this.Load += new System.EventHandler(this.SplashScreen_Load);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Set the label text with product info variables.
        /// </summary>
        private void SetApplicationLabel()
        {
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            m_CopyrightLabel.Text = Application.ProductName + " " + fileVersionInfo.LegalCopyright + " " +
                                    fileVersionInfo.LegalTrademarks;
            m_VersionLabel.Text = fileVersionInfo.ProductVersion;
        }

        /// <summary>
        /// Elapsed method for the timer. This method is used to delegate the call to the main form in order to close the SplashScreen.
        /// </summary>
        private static void TimerElapsed(Object sender, ElapsedEventArgs unused) {
            MethodInvoker methodInvoker = null;
            // When called from the pool thread, Invoke re-enters this method on the splash thread.
            // There InvokeRequired is false and the else branch does the UI work.
            if (m_SplashScreen.InvokeRequired) {
                m_SplashScreen.Invoke(methodInvoker ?? (methodInvoker = () => {
                    TimerElapsed(sender, unused);
                }));
            } else {
                m_SplashScreen.Cursor = Cursors.Default;
                m_SplashScreen.Close();
                m_SplashScreen.Dispose(true);
                // SplashScreenClose is raised only after the form has been closed and disposed,
                // and on the splash thread.
                if (SplashScreenClose != null) {
                    SplashScreenClose();
                }
            }
        }

        private void SplashScreen_Load(object sender, EventArgs unused) {
            // Puts the splash icon on the root of the owner chain while the splash is showing. The
            // Closed handler below clears it again with a zero handle.
            SendMessage(GetTopLevelOwner(this), WM_SETICON, ICON_BIG, Icon.Handle);
        }

        private void SplashScreen_Closed(object sender, EventArgs unused) {
            SendMessage(GetTopLevelOwner(this), WM_SETICON, ICON_BIG, IntPtr.Zero);
        }

        private IntPtr GetTopLevelOwner(Control control) {
            // Follows GW_OWNER links until GetWindow returns zero and keeps the last non-zero
            // handle. A window with no owner returns its own handle.
            IntPtr current = control.Handle, owner = control.Handle;
            while (owner != IntPtr.Zero) {
                owner = GetWindow(owner, GW_OWNER);
                if (owner != IntPtr.Zero) {
                    current = owner;
                }
            }
            return current;
        }

        private void MatchBackgroundWithLicense() {
            // Only the free edition swaps the artwork. Other editions keep the image set by the
            // designer.
            if (!FeatureFlags.Instance.IsFree) {
                return;
            }

            // The designer image is disposed before the standard artwork replaces it.
            if (BackgroundImage != null) {
                BackgroundImage.Dispose();
                BackgroundImage = null;
            }
            BackgroundImage = Properties.Resources.Producer_SplashAbout_standard;
        }

        /// <summary>
        /// For send win32 settings to the splash window.
        /// </summary>
        /// <param name="hwnd">hwnd value.</param>
        /// <param name="message">message value.</param>
        /// <param name="wParam">wParam value.</param>
        /// <param name="lParam">lParam value.</param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hwnd, int message, int wParam, IntPtr lParam);

        /// <summary>
        /// For get win32 settings to the splash window.
        /// </summary>
        /// <param name="hwnd">hwnd value.</param>
        /// <param name="cmd">cmd value.</param>
        /// <returns></returns>
        [DllImport("user32.dll", ExactSpelling = true)]
        private static extern IntPtr GetWindow(IntPtr hwnd, int cmd);

        #endregion Instance Methods

        #region Member Variables

        private static SplashScreen m_SplashScreen = null;
        private static Point m_Location = new Point(0, 0);
        private static Control m_Parent = null;

        /// <summary>
        /// Win32 values for the WM_SETICON message, the GW_OWNER relation and the ICON_BIG slot.
        /// </summary>
        private static readonly int WM_SETICON = 0x0080;
        private static readonly int GW_OWNER = 4;
        private static readonly int ICON_BIG = 1;
        private static readonly Double SplashScreenDuration = 4000;

        #endregion Member Variables
    }
}
