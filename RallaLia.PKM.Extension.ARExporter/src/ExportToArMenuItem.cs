/*
 * Supplies the "To Augmented Reality..." menu entry, which is appended to the menu named
 * PublishCommandButton and runs the handler its creator passes in.
 */
namespace RallaLia.PKM.Extension.ARExporter {
  using System;
  using System.Windows.Forms;
  using RallaLia.Extensibility.Producer;
  using RallaLia.Extensibility.Producer.UserInterfaces;
  internal class ExportToArMenuItem : ToolStripMenuItem, IMenuItem {
    private readonly IProducerHost m_Host;

    public ToolStripItem Button {
      get { return this; }
    }
    public Keys Shortcut {
      get { return Keys.None; }
    }
    public string ParentMenuName {
      get { return "PublishCommandButton"; }
    }

    public ExportToArMenuItem(IProducerHost host, EventHandler handler)
      : base("To Augmented Reality...", null, handler, Keys.None) {
      MergeAction = MergeAction.Append;
      m_Host = host;
    }
    
    /// <summary>
    /// The item is enabled only while the host has a current session with a context; a null host
    /// disables it without throwing.
    /// </summary>
    public void RefreshStatus() {
      Enabled = m_Host != null
        && m_Host.CurrentSession != null
        && m_Host.CurrentSession.Context != null;
    }
  }
}
