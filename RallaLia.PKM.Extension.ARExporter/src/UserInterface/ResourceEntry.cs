/*
 * Shows one resource's title in an editable box, writes each edit back to that resource's Title,
 * and raises DataModified after each write and Clicked for clicks on the control or its box.
 */
using System;
using System.Windows.Forms;
using RallaLia.PKM.Extension.ARExporter.ExternalResources;
using RallaLia.PKM.Extension.ARExporter.UserInterface.General;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
  public partial class ResourceEntry : UserControl, IClickableControl, IModifcationAlert
  {
    public event EventHandler Clicked;
    public event EventHandler DataModified;

    private IResourceItem m_ResourceItem;

    public ResourceEntry()
    {
      InitializeComponent();
    }

    public void SetResource(IResourceItem resource)
    {
      m_ResourceItem = resource;
      // Setting Text here raises TextChanged, which writes the title back and fires DataModified,
      // so m_ResourceItem must be assigned first.
      m_ResourceNameBox.Text = resource.Title;
    }

    private void ControlClickHandler(object sender, EventArgs e)
    {
      if (Clicked != null)
      {
        // Passes this as sender even when the text box was clicked, so listeners always see the
        // entry.
        Clicked(this, e);
      }
    }

    private void ResourceNameChangedHandler(object sender, EventArgs e)
    {
      m_ResourceItem.Title = m_ResourceNameBox.Text;
      OnDataModified();
    }

    private void OnDataModified()
    {
      if (DataModified != null)
      {
        DataModified(this, EventArgs.Empty);
      }
    }
  }
}
