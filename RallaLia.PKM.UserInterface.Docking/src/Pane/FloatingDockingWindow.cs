using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.UserInterface.Docking.Framework;
using RallaLia.PKM.UserInterface.Docking;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    /// <summary>
    /// Represents a container for <see cref="DockablePanel"/> that will be floated away from
    /// the DockingPanelHost.
    /// </summary>
    internal class FloatingDockingWindow : FloatingToolWindow
    {
        public event EventHandler WindowBeginDrag;
        public event EventHandler WindowEndDrag;

        private bool isDragging;

        /// <summary>
        /// Initializes an instance of <see cref="FloatingDockingWindow"/> that hosts the given
        /// <paramref name="controlsToFloat"/>.
        /// </summary>
        /// <param name="controlsToFloat"></param>
        /// <param name="selectedTab"></param>
        public FloatingDockingWindow(IList<Control> controlsToFloat, Control selectedTab)
        {
            Precondition.ArgumentNotNull(controlsToFloat, "controlsToFloat");
            Precondition.Argument(controlsToFloat.Count > 0, "Invalid list of controls to float.");

            InitializeComponent();

            foreach (Control control in controlsToFloat)
            {
                MainContainer.DockControl(control);
            }

            // The selection is applied only after every control is docked, so the selected tab
            // page already exists when it is chosen.
            MainContainer.SelectTabPage(selectedTab);
            MainContainer.ControlDocked += new ControlEventHandler(OnMainContainerControlDocked);
            MainContainer.ControlUndocked += new ControlEventHandler(OnMainContainerControlUndocked);
            MainContainer.TextChanged += new EventHandler(OnMainContainerTextChanged);

            // The designer leaves the caption as "Form2"; this replaces it with the container's
            // title before the window is shown.
            this.Text = MainContainer.TitleBarText;
        }

        /// <summary>
        /// Fires when user began to drag the window.
        /// </summary>
        protected virtual void OnBeginDrag()
        {
            if (WindowBeginDrag != null)
            {
                WindowBeginDrag(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires when user ended dragging the window.
        /// </summary>
        protected virtual void OnEndDrag()
        {
            if (WindowEndDrag != null)
            {
                WindowEndDrag(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Invokes when window got a message.
        /// </summary>
        /// <param name="msg"></param>
        protected override void WndProc(ref Message msg)
        {
            // The base handler runs first, so the drag events are raised after the default
            // processing of the message.
            base.WndProc(ref msg);

            // WM_MOVING arrives repeatedly while the window moves, so WindowBeginDrag can fire
            // many times during one drag, not just once at its start.
            if (msg.Msg == NativeWin32.WM_MOVING)
            {
                // A move without the left mouse button held, such as one made from the keyboard,
                // is reported as the end of a drag.
                if (MouseButtons == MouseButtons.Left)
                {
                    BeginDragInternal();
                }
                else
                {
                    EndDragInternal();
                }
            }

        }

        /// <summary>
        /// Reports the end of a drag once the user has finished moving the window.
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);

            if (isDragging)
            {
                EndDragInternal();
            }
        }

        /// <summary>
        /// Gets the window creation parameter.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams origin = base.CreateParams;
                // The tool-window extended style gives a small caption and keeps the window out of
                // the Alt+Tab list.
                origin.ExStyle |= NativeWin32.WS_EX_TOOLWINDOW;
                return origin;
            }
        }

        #region Main Container Event Handler

        /// <summary>
        /// Docking, undocking or renaming a tab can change the container's title, so each of these
        /// events resyncs the caption.
        /// </summary>
        private void OnMainContainerControlDocked(object sender, ControlEventArgs unused)
        {
            UpdateDialogText();
        }

        private void OnMainContainerControlUndocked(object sender, ControlEventArgs unused)
        {
            UpdateDialogText();
        }

        private void OnMainContainerTextChanged(object sender, EventArgs unused)
        {
            UpdateDialogText();
        }

        #endregion

        // Helper method to update Form text
        //
        private void UpdateDialogText()
        {
            this.Text = MainContainer.TitleBarText;
        }

        // Helper method that packed BeginDrag logic.
        //
        private void BeginDragInternal()
        {
            isDragging = true;
            OnBeginDrag();
        }

        // Helper method that packed EndDrag logic
        //
        private void EndDragInternal()
        {
            isDragging = false;
            OnEndDrag();
        }

        #region extracted members from .designer code

        /// <summary>
        /// Gets the floating panel.
        /// </summary>
        public DockablePanel FloatingPanel
        {
            get { return MainContainer; }
        }

        public Control[] DockedControls
        {
            get
            {
                // This returns a snapshot copy, so later docking or undocking does not change an
                // array already handed out.
                Control[] result = new Control[MainContainer.DockedControls.Count];
                MainContainer.DockedControls.CopyTo(result, 0);
                return result;
            }
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

            // The base class is disposed even when disposing is false, so it can release its own
            // native resources.
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainContainer = new DockablePanel();
            this.SuspendLayout();
            // 
            // MainContainer
            // 
            this.MainContainer.Dock = DockStyle.Fill;
            this.MainContainer.Location = new System.Drawing.Point(0, 0);
            this.MainContainer.Name = "MainContainer";
            this.MainContainer.Size = new System.Drawing.Size(284, 258);
            this.MainContainer.TabIndex = 0;
            this.MainContainer.TitleBarVisible = false;
            // 
            // FloatingDockingWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 258);
            this.Controls.Add(this.MainContainer);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "FloatingDockingWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Form2";
            this.ResumeLayout(false);

        }
        #endregion

        private DockablePanel MainContainer;
        #endregion
    }

}
