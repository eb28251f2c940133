using System;
using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
  /// <summary>
  /// Describes a tool button on a tool bar.
  /// </summary>
  public class ToolButton : ToolStripButton, IToolItem, INotifyRefreshStatus
  {
    #region Private Member Variables
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Handles the IToolItem requests.
    /// </summary>
    private ToolItemInterfaceImpl m_ToolItemInterfaceImpl;

    #endregion

    #region Constructor

    /// <summary>
    /// Default constructor
    /// </summary>
    public ToolButton()
    {
      // Required for Windows.Forms Class Composition Designer support
      InitializeComponent();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="container">containter for the components in this context menu strip</param>
    public ToolButton(System.ComponentModel.IContainer container)
    {
        // Adding to the container lets the container dispose this button along with its other
        // components.
        container.Add(this);

      // Required for Windows.Forms Class Composition Designer support
      InitializeComponent();
    }

    #endregion     Constructor

    /// <summary>
    /// Refresh the status of this menu item.
    /// </summary>
    public void RefreshStatus()
    {
      // The refresh goes through the virtual OnStatusQueried so a subclass can take part in it.
      OnStatusQueried(EventArgs.Empty);
    }

    /// <summary>
    /// Asks the tool item handler to refresh the status.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected virtual void OnStatusQueried(EventArgs args)
    {
      // The handler raises StatusQueried, which is where NotifyRefreshStatus subscribers are
      // stored.
      m_ToolItemInterfaceImpl.RefreshStatus();
    }

    #region IExtensibleToolStrip Members

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    ToolStripItem IToolItem.Button
    {
      get { return this; }
    }

    #endregion

    #region Event Use To Implement The Interface
    /// <summary>
    /// This event is raised when a RefreshStatus method is called, 
    /// either within the PKM core or by the Auto Refresh method in 
    /// this class. 
    /// Use this event to check the work flow conditions and update the 
    /// Visibility and Enabled states of the menu items.
    /// </summary>
    public event EventHandler NotifyRefreshStatus
    {
      // The event has no field of its own; subscribers live on the handler, so handlers attached
      // before InitializeComponent runs would fail.
      add { m_ToolItemInterfaceImpl.StatusQueried += value; }
      remove { m_ToolItemInterfaceImpl.StatusQueried -= value; }
    }

    #endregion Event Use To Implement The Interface

    #region Component Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Disposing the container also disposes the ToolItemInterfaceImpl created in it.
        if (components != null)
        {
          components.Dispose();
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// The handler must be created and given this button before any event or property access,
    /// because every member forwards to it.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.m_ToolItemInterfaceImpl = new ToolItemInterfaceImpl(this.components);
      this.m_ToolItemInterfaceImpl.Button = this;
      this.m_ToolItemInterfaceImpl.Shortcut = System.Windows.Forms.Keys.None;
      this.m_ToolItemInterfaceImpl.ToolStripName = null;
    }

    #endregion Component Designer generated code

    #region IToolItem Properties
    /// <summary>
    /// Get or set the name of the parent tool strip that this item will merge into.
    /// </summary>
    [System.ComponentModel.DefaultValue(null)]
    [System.ComponentModel.Description("Get or set the name of the parent tool strip that this item will merge into.")]
    public string ToolStripName
    {
      // The value is stored only on the handler; the button keeps no copy.
      get { return m_ToolItemInterfaceImpl.ToolStripName; }
      set { m_ToolItemInterfaceImpl.ToolStripName = value; }
    }

    /// <summary>
    /// Gets or sets the short cut of the tool strip item
    /// </summary>
    [System.ComponentModel.DefaultValue(Keys.None)]
    [System.ComponentModel.Description("Gets or sets the short cut of the tool strip item")]
    public Keys Shortcut
    {
      get { return m_ToolItemInterfaceImpl.Shortcut; }
      set { m_ToolItemInterfaceImpl.Shortcut = value; }
    }
    #endregion
  }
}
