using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using RallaLia.PKM.Extension.ARExporter.ExternalResources;
using RallaLia.PKM.Extension.ARExporter.UserInterface.General;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
  /// <summary>
  /// ResourceList displays what external documentation the author has
  /// included with their AR.
  /// </summary>
  public partial class ResourceList : UserControl, IModifcationAlert
  {
    public event System.EventHandler DataModified;

    /// <summary>
    /// The resources added to the package.
    /// </summary>
    public IEnumerable<IResourceItem> Resources
    {
      get
      {
        // Order is rewritten from display position on every read. For rows A, B, C it gives 0, 1,
        // 2. The items are the ones held in Tag, so reading this changes them.
        var resourceList = new List<IResourceItem>();
        int order = 0;
        foreach ( ResourceEntry entry in m_RowArea.ContentControls )
        {
          var resource = (IResourceItem) entry.Tag;
          resource.Order = order;
          resourceList.Add( resource );
          ++order;
        }
        return resourceList.AsReadOnly();
      }
    }

    /// <summary>
    /// The name of the tab the author gave to the resource.
    /// </summary>
    public string TabName
    {
      get { return m_TabNameBox.Text; }
    }

    /// <summary>
    /// The text to display in the AddResourceDialog.
    /// </summary>
    public string AddResourceDialogInstructionText { get; set; }

    /// <summary>
    /// The filter for files in the AddResourceDialog.
    /// </summary>
    public string AddResourceFileFilter { get; set; }

    /// <summary>
    /// Creates a new ResourceList.
    /// </summary>
    public ResourceList()
    {
      InitializeComponent();
      m_ResourceTextAndList.Height = 0;

      m_ToolTip.SetToolTip( m_AddResourceButton, Properties.Resources.AddResourceButtonTooltip );
    }

    /// <summary>
    /// Initialize the control with the existing resources.  
    /// </summary>
    public void Initialize( string tabName, IEnumerable<IResourceItem> resources )
    {
      // When the name differs, this raises TextChanged, which reports DataModified to the host.
      m_TabNameBox.Text = tabName;

      foreach ( IResourceItem resource in resources )
      {
        // Rows hold copies, so title and order edits leave the caller's items alone until
        // Resources is read.
        CreateAndAddResourceRow( CopyResource( resource ) );
      }

      // Does nothing when there are no resources.
      m_RowArea.SetSelectedRow( 0 );
      // Attached after the rows are added, so their DataModified events are not forwarded. Each
      // call adds one more handler.
      m_RowArea.DataModified += ( sender, args ) => OnDataModified();
    }

    /// <summary>
    /// Creates a new SelectableRow wrapping the passed in resource and adds
    /// it to the RowArea.
    /// </summary>
    /// <param name="resource">Resource to add</param>
    private SelectableRow CreateAndAddResourceRow( IResourceItem resource )
    {
      var resourceControl = new ResourceEntry();
      resourceControl.SetResource( resource );
      // Tag holds the same instance given to SetResource, and Resources reads it back from there.
      resourceControl.Tag = resource;

      SelectableRow row = m_RowArea.CreateAndAddRow( resourceControl );
      row.SetInformationString( Properties.Resources.ResourceRowInfoTooltip );

      return row;
    }

    /// <summary>
    /// Event handler for when the 'Add Resource' button is clicked.
    /// </summary>
    private void AddResourceClickedHandler( object sender, System.EventArgs e )
    {
      var dialog = new AddNewResourceDialog();
      // Null or empty keeps the dialog's own text and filter.
      if ( !string.IsNullOrEmpty( AddResourceDialogInstructionText ) )
      {
        dialog.InstructionText = AddResourceDialogInstructionText;
      }

      if ( !string.IsNullOrEmpty( AddResourceFileFilter ) )
      {
        dialog.FileFilter = AddResourceFileFilter;
      }

      if ( dialog.ShowDialog() == DialogResult.OK )
      {
        SelectableRow addedRow = null;
        // One row per chosen file. Only the last added row is selected and scrolled to.
        foreach ( string file in dialog.FileNames )
        {
          var resource = new Resource
          {
            OriginalFileName = file,
            Title = Path.GetFileNameWithoutExtension( file ),
          };

          addedRow = CreateAndAddResourceRow( resource );
        }

        if ( addedRow != null )
        {
          m_RowArea.SetSelectedRow( addedRow );
          m_RowArea.ScrollControlIntoView( addedRow );
        }
      }
    }

    /// <summary>
    /// Not a shallow copy, but most properties are settable so this is possible
    /// without knowing the exact implementation of IResourceItem.
    /// </summary>
    private static IResourceItem CopyResource( IResourceItem resource )
    {
      // Only these six properties are carried over. Other state of the source implementation is
      // not.
      return new Resource
      {
        KnowledgeFilePath = resource.KnowledgeFilePath,
        Order = resource.Order,
        OriginalFileName = resource.OriginalFileName,
        ResourceType = resource.ResourceType,
        Title = resource.Title,
        UniqueId = resource.UniqueId
      };
    }

    /// <summary>
    /// Called when any of the DataModified events in our child controls
    /// occur.
    /// </summary>
    private void ReorderableControlsModifiedHandler( object sender, EventArgs e )
    {
      // Also wired to the tab name box, so renaming the tab reports a change.
      OnDataModified();
    }

    private void OnDataModified()
    {
      if ( DataModified != null )
      {
        DataModified( this, EventArgs.Empty );
      }
    }
  }
}
