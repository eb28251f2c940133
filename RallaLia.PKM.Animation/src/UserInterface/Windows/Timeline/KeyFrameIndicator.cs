/*
 * Shows one timeline key frame as a Windows Forms control whose whole area is a docked PictureBox.
 * The picture box's Paint handler draws a raised border, a highlight frame when selected, the
 * frame time, and callout and audio badges stacked upward from the bottom edge. Setting Time,
 * Selected, HasCallouts or HasAudio invalidates the control and its child so the next paint shows
 * the change. Mouse events on the picture box are mapped into this control's coordinates and
 * raised again as the control's own events. KeyFrameIndicatorDictionary keeps indicators sorted by
 * time, with positional access and removal by instance.
 */
using RallaLia.PKM.Framework.ObjectManagement;
using System;
using System.ComponentModel;
using RallaLia.PKM.Animation.Properties;
using System.Drawing;
using System.Collections.Generic;

namespace RallaLia.PKM.Animation.UserInterface.Windows.Timeline {
  public class KeyFrameIndicator : System.Windows.Forms.UserControl, IIdentifiable {
    private string m_ID = string.Empty;
    private TimeSpan m_Time = TimeSpan.MaxValue;
    private static readonly int BorderWidth = 4;
    /// <summary>
    /// Arguments are minutes, seconds and tenths, so 65.3 s formats as "1:05.3"; the hours part of
    /// the TimeSpan is not shown.
    /// </summary>
    private static readonly string FrameTimeFormatString = "{0,1:0}:{1,2:00}.{2,1:0}";
    private bool m_HasCallouts = false;
    private bool m_HasAudio = false;
    private bool m_Selected = false;
    private IContainer components = null;
    private System.Windows.Forms.PictureBox m_PictureBox;

    public TimeSpan Time {
      get { return m_Time; }
      set {
        m_Time = value;
        // The ticks are read as a DateTime so "mm:ss.f" can format them, giving "01:05.3" for 65.3
        // s; ticks outside DateTime's range, such as negative ones, make the constructor throw.
        m_PictureBox.AccessibleName = new DateTime(m_Time.Ticks).ToString("mm\\:ss\\.f");
        Invalidate(invalidateChildren: true);
      }
    }

    public bool IsMilliSecondKeyFrame {
      get {
        // True whenever the time has a sub-second part: 1.5 s gives 500 and true, 2 s gives 0 and
        // false.
        if (m_Time.Milliseconds != 0) {
          return true;
        }
        return false;
      }
    }
    public System.Drawing.Image Image {
      get { return m_PictureBox.Image; }
      set { m_PictureBox.Image = value; }
    }
    public bool Selected {
      get { return m_Selected; }
      set {
        m_Selected = value;
        Invalidate(invalidateChildren: true);
      }
    }
    public bool HasCallouts {
      get { return m_HasCallouts; }
      set {
        m_HasCallouts = value;
        Invalidate(invalidateChildren: true);
      }
    }
    public bool HasAudio {
      get { return m_HasAudio; }
      set {
        m_HasAudio = value;
        Invalidate(invalidateChildren: true);
      }
    }
    public string ID { get { return m_ID; } }

    /// <summary>
    /// InitializeComponent must run first because it creates the m_PictureBox used below; each
    /// instance gets a fresh GUID as its ID.
    /// </summary>
    public KeyFrameIndicator(TimeSpan time, object eventHubKey) {
      InitializeComponent();
      m_Time = time;
      m_ID = Guid.NewGuid().ToString();
      m_PictureBox.AccessibleName = new DateTime(m_Time.Ticks).ToString("mm\\:ss\\.f");
    }

    protected override void OnContextMenuStripChanged(EventArgs e) {
      // The picture box covers the whole control, so it is the child that receives right-clicks
      // and needs the same menu.
      m_PictureBox.ContextMenuStrip = ContextMenuStrip;
      base.OnContextMenuStripChanged(e);
    }

    private void OnPictureBoxPaint(object sender, System.Windows.Forms.PaintEventArgs e) {
      System.Windows.Forms.ControlPaint.DrawBorder3D(e.Graphics, m_PictureBox.Bounds, System.Windows.Forms.Border3DStyle.Raised);
      if (m_Selected) {
        using (Pen p = new Pen(SystemColors.Highlight, BorderWidth)) {
          e.Graphics.DrawRectangle(p, m_PictureBox.Bounds);
        }
      }
      {
        var text = TimespanToString(m_Time);
        System.Windows.Forms.TextRenderer.DrawText(e.Graphics, text, Font, new System.Drawing.Point(BorderWidth, BorderWidth), ForeColor);
        int bottomOfTextString = this.Height;
        // Each badge sits BorderWidth above the previous bottom: with a height of 75 and a
        // 16-pixel callout, y = 75 - 4 - 16 = 55, and a 16-pixel audio badge then lands at 35. If
        // the control is too short, y is clamped to BorderWidth so the badges overlap at the top.
        if (HasCallouts) {
          var bmp = Properties.Resources.show_callout_nonack;
          var x = BorderWidth;
          var y = bottomOfTextString - BorderWidth - bmp.Height;
          if (y < BorderWidth) {
            y = BorderWidth;
          }
          e.Graphics.DrawImageUnscaled(bmp, x, y);
          bottomOfTextString = y;
        }
        if (HasAudio) {
          var bmp = Properties.Resources.AudioIndication;
          var x = BorderWidth;
          var y = bottomOfTextString - BorderWidth - bmp.Height;
          if (y < BorderWidth) {
            y = BorderWidth;
          }
          e.Graphics.DrawImageUnscaled(bmp, x, y);
          bottomOfTextString = y;
        }
      }
    }
    private string TimespanToString(TimeSpan time) {
      // Integer division truncates to tenths, so 999 ms gives 9.
      return string.Format(FrameTimeFormatString, time.Minutes, time.Seconds, time.Milliseconds / 100);
    }
    private void OnPictureBoxMouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
      // The point goes through screen coordinates so it is correct even if the picture box is not
      // at this control's origin.
      Point pointInKeyFrameIndicatorCoordinates = PointToClient(m_PictureBox.PointToScreen(e.Location));

      // turn off the scroll bar while the mouse down is forwarded
      System.Windows.Forms.Panel parentPanel = Parent as System.Windows.Forms.Panel;
      parentPanel.SuspendLayout();
      parentPanel.AutoScroll = false;

      // Raising the control's own MouseDown lets subscribers handle clicks without knowing about
      // the child picture box.
      OnMouseDown(new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, pointInKeyFrameIndicatorCoordinates.X, pointInKeyFrameIndicatorCoordinates.Y, e.Delta));

      // and bring it back
      parentPanel.AutoScroll = true;
      parentPanel.ResumeLayout();
    }
    private void OnPictureBoxMouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
      Point pointInKeyFrameIndicatorCoordinates = PointToClient(m_PictureBox.PointToScreen(e.Location));
      OnMouseMove(new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, pointInKeyFrameIndicatorCoordinates.X, pointInKeyFrameIndicatorCoordinates.Y, e.Delta));
    }
    private void OnPictureBoxMouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
      Point pointInKeyFrameIndicatorCoordinates = PointToClient(m_PictureBox.PointToScreen(e.Location));
      OnMouseUp(new System.Windows.Forms.MouseEventArgs(e.Button, e.Clicks, pointInKeyFrameIndicatorCoordinates.X, pointInKeyFrameIndicatorCoordinates.Y, e.Delta));
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private void InitializeComponent() {
      this.m_PictureBox = new System.Windows.Forms.PictureBox();
      ((ISupportInitialize)(this.m_PictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // m_PictureBox
      // 
      this.m_PictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_PictureBox.Location = new System.Drawing.Point(0, 0);
      this.m_PictureBox.Name = "m_PictureBox";
      this.m_PictureBox.Size = new System.Drawing.Size(100, 75);
      this.m_PictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.m_PictureBox.TabIndex = 1;
      this.m_PictureBox.TabStop = false;
      this.m_PictureBox.WaitOnLoad = true;
      this.m_PictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnPictureBoxMouseDown);
      this.m_PictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnPictureBoxMouseMove);
      this.m_PictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPictureBoxPaint);
      this.m_PictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnPictureBoxMouseUp);
      // 
      // KeyFrameIndicator
      // 
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this.m_PictureBox);
      this.Name = "KeyFrameIndicator";
      this.Size = new System.Drawing.Size(100, 75);
      ((ISupportInitialize)(this.m_PictureBox)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
  }


  /// <summary>
  /// Indicators are kept in ascending time order, so integer positions follow timeline order.
  /// </summary>
  public class KeyFrameIndicatorDictionary : SortedList<System.TimeSpan, KeyFrameIndicator> {
    private string m_ID = Guid.NewGuid().ToString();
    public string ID {
      set { m_ID = value; }
      get { return m_ID; }
    }

    /// <summary>
    /// A separate int indexer that reads by position; the setter replaces the indicator stored
    /// under the existing key at that position.
    /// </summary>
    public KeyFrameIndicator this[int index] {
      get {
        return Values[index];
      }
      set {
        base[Keys[index]] = value;
      }
    }
    public TimeSpan GetKey(int index) {
      return Keys[index];
    }
    public bool Contains(TimeSpan time) {
      return base.ContainsKey(time);
    }

    /// <summary>
    /// Looks up the indicator with a linear IndexOfValue search and does nothing if it is absent.
    /// </summary>
    public void Remove(KeyFrameIndicator keyFrameIndicator) {
      int index = base.IndexOfValue(keyFrameIndicator);
      if (index != -1) {
        base.RemoveAt(index);
      }
    }
  }
}
