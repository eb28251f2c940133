using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Extension.ARExporter.UserInterface.General;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
  /// <summary>
  /// Class which holds controls inside a vertical list with move up and
  /// and move down buttons. Controls will be resized to fit inside the
  /// ReorderableControls container.
  /// </summary>
  public partial class ReorderableControls : UserControl, IModifcationAlert
  {
    /// <summary>
    /// Fired when the contents of the list have changed.
    /// </summary>
    public event System.EventHandler DataModified;

    /// <summary>
    /// The row which is currently selected.
    /// </summary>
    private SelectableRow m_CurrentSelection = null;

    /// <summary>
    /// Index of selected row.
    /// </summary>
    public int SelectedIndex { get; set; }

    /// <summary>
    /// A copy list of all external content controls added to the container.
    /// 
    /// Note: cannot use a yield because then the objects list returned and
    /// the internal list would refer to the same list and changes in the
    /// returned list would affect the internal.
    /// </summary>
    public IEnumerable<Control> ContentControls
    {
      get
      {
        // A snapshot in display order, read-only, so callers cannot change m_Rows through it.
        var controls = new List<Control>();
        foreach ( SelectableRow row in m_Rows )
        {
          controls.Add( row.ContentControl );
        }
        return controls.AsReadOnly();
      }
    }

    /// <summary>
    /// List of all the rows.
    /// </summary>
    private readonly List<SelectableRow> m_Rows = new List<SelectableRow>();
    
    /// <summary>
    /// Create a new ReorderableControls.
    /// </summary>
    public ReorderableControls()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Clears existing controls and initializes the row list with the
    /// content controls.
    /// </summary>
    /// <param name="contentControls"></param>
    public void Initialize( IEnumerable<Control> contentControls )
    {
      m_RowArea.Controls.Clear();
      m_Rows.Clear();
      m_CurrentSelection = null;
      foreach ( Control contentControl in contentControls )
      {
        CreateAndAddRow( contentControl );
      }
    }

    /// <summary>
    /// Creates a new SelectableRow around the passed in control and adds the
    /// row to the RowArea.
    /// </summary>
    /// <param name="contentControl">The externally created control</param>
    /// <returns>SelectableRow which wraps the content control</returns>
    public SelectableRow CreateAndAddRow( Control contentControl )
    {
      var newRow = new SelectableRow();

      newRow.Clicked += RowClickedHandler;
      newRow.UpClicked += UpButtonClickedHandler;
      newRow.DownClicked += DownButtonClickedHandler;
      newRow.DeleteClicked += DeleteButtonClickedHandler;
      // Row changes are forwarded as this control's DataModified.
      newRow.DataModified += ( sender, args ) => OnDataModified();

      newRow.Anchor = ( AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right );
      // Width is set before the content goes in, so the content is sized to the row. Later resizes
      // are handled by the client-size handler.
      newRow.Width = m_RowArea.Width;

      newRow.SetContentControl( contentControl );

      m_Rows.Add( newRow );

      PositionRows();
      SetUpDownButtonEnabledStatus();

      // Raised for every added row, including rows added while a parent is still loading.
      OnDataModified();

      return newRow;
    }

    /// <summary>
    /// Sets the currently selected row.
    /// </summary>
    public void SetSelectedRow( SelectableRow row )
    {
      // The row must already be placed in the panel by CreateAndAddRow. Null fails this check too.
      Precondition.Argument( m_RowArea.Controls.Contains( row ),
        "row not in collection" );

      // The old row is cleared before the new one is set, so selecting the current row again
      // leaves it selected.
      SuspendLayout();
      // Deselect the current row
      SetRowSelection( m_CurrentSelection, false );

      m_CurrentSelection = row;

      // Select the new row
      SetRowSelection( m_CurrentSelection, true );

      // Ensure the user can see the current row
      m_RowArea.ScrollControlIntoView( row );
      ResumeLayout();
    }

    /// <summary>
    /// Sets the selected row by index.
    /// </summary>
    public void SetSelectedRow(int index)
    {
      // An index at or past the count is ignored, so 0 on an empty list is a no-op.
      if (m_Rows.Count > index)
      {
        SetSelectedRow(m_Rows[index]);
      }
    }

    private void UpButtonClickedHandler( object sender, EventArgs e )
    {
      // Only the selected row shows its up/down buttons, so only it should send these events.
      Precondition.Argument( sender == m_CurrentSelection,
        "Only current selection should generate up/down events." );

      MoveCurrentSelection( true );
    }

    private void DownButtonClickedHandler( object sender, EventArgs e )
    {
      Precondition.Argument( sender == m_CurrentSelection,
        "Only current selection should generate up/down events." );

      MoveCurrentSelection( false );
    }

    /// <summary>
    /// Swaps the current selection with it's neighbor above or below it in the list.
    /// </summary>
    /// <param name="isMoveUp">True if the selection should move up.</param>
    private void MoveCurrentSelection( bool isMoveUp )
    {
      int index = FindRowIndex( m_CurrentSelection );
      // Stays in range because the first row's up button and the last row's down button are
      // disabled.
      SelectableRow nextRow = m_Rows[index + ( isMoveUp ? -1 : 1 )];
      // Content is swapped, not rows. Rows keep their positions and enabled states, and selection
      // follows the content to nextRow.
      SwapRows( m_CurrentSelection, nextRow );
      PositionRows();
      SetSelectedRow( nextRow );

      OnDataModified();
    }

    private void DeleteButtonClickedHandler( object sender, EventArgs e )
    {
      SelectableRow rowToRemove = sender as SelectableRow;
      m_Rows.Remove( rowToRemove );

      // After a delete no row is selected. The next selection starts from null.
      m_CurrentSelection = ( m_CurrentSelection == rowToRemove ) ? null : m_CurrentSelection;

      PositionRows();
      SetUpDownButtonEnabledStatus();
      OnDataModified();
    }

    private void RowClickedHandler( object sender, System.EventArgs e )
    {
      Precondition.Argument( sender is SelectableRow, "Clicked event received for non SelectableRow control" );

      var clickedRow = ( SelectableRow )sender;

      if ( clickedRow != m_CurrentSelection )
      {
        SetSelectedRow( clickedRow );
      }
    }

    /// <summary>
    /// Set the buttons on the row of the corresponding isSelected status.
    /// </summary>
    private static void SetRowSelection( SelectableRow row, bool isSelected )
    {
      if ( row == null )
      {
        return;
      }

      // All five flags take the same value, so buttons appear only on the selected row.
      row.IsSelected = row.IsUpButtonVisible = row.IsDownButtonVisible 
        = row.IsInfoButtonVisible = row.IsDeleteButtonVisible = isSelected;
    }

    private void PositionRows()
    {
      SuspendLayout();
      m_RowArea.SuspendLayout();

      // Rows are removed and re-added on every change. Rows dropped from m_Rows are removed from
      // the panel this way.
      m_RowArea.Controls.Clear();

      for ( int i = 0; i < m_Rows.Count; ++i )
      {
        SelectableRow row = m_Rows[i];
        m_RowArea.Controls.Add( row );
        // Docking runs in reverse z-order. Bringing each row to front in list order leaves
        // m_Rows[0] docked first, at the top.
        row.BringToFront();
        row.Dock = DockStyle.Top;
      }

      m_RowArea.ResumeLayout();
      ResumeLayout();
    }

    /// <summary>
    /// Swaps the Content Control inside two different rows. Only to be used
    /// for the up/down functionality.
    /// </summary>
    private void SwapRows( SelectableRow a, SelectableRow b )
    {
      Control temp = a.ContentControl;
      SuspendLayout();
      a.SetContentControl( b.ContentControl );
      b.SetContentControl( temp );
      ResumeLayout();
    }

    /// <summary>
    /// Find the index of the row matching the control, or -1.
    /// </summary>
    private int FindRowIndex( Control control )
    {
      for ( int i = 0; i < m_Rows.Count; ++i )
      {
        // Compared by reference. A content control never matches, only the row itself.
        if (control == m_Rows[i])
        {
          return i;
        }
      }

      return -1;
    }

    /// <summary>
    /// Disable the first and last up/down buttons
    /// </summary>
    private void SetUpDownButtonEnabledStatus()
    {
      int count = m_Rows.Count;
      for ( int i = 0; i < count; ++i )
      {
        SelectableRow row = m_Rows[i];
        // The first row cannot move up and the last cannot move down. A single row has both
        // disabled.
        row.IsUpButtonEnabled = ( i > 0 && i < count );
        row.IsDownButtonEnabled = ( i < ( count - 1 ) );
      }
    }

    private void RowAreaClientSizeChangedHandler( object sender, System.EventArgs e )
    {
      foreach ( Control control in m_RowArea.Controls )
      {
        // Follows the client width, which shrinks when the scrollbar appears, so rows don't force
        // a horizontal scroll.
        control.Width = m_RowArea.ClientSize.Width;
      }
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
