using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Extension.ARExporter.ExternalResources;
using SystemImage = System.Drawing.Image;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
  public partial class AddNewResourceDialog : Form
  {
    /// <summary>
    /// The browsed selection, or on OK the typed path when the box no longer shows the first browsed one.
    /// </summary>
    private List<string> m_FileNames;

    /// <summary>
    /// Text to display strategically in the dialog.  This is meant to be sufficiently
    /// vague that it can be reused for Images, Documents, etc.
    /// </summary>
    public string InstructionText
    {
      get { return m_InstructionText.Text; }
      set { m_InstructionText.Text = value; }
    }

    /// <summary>
    /// The filter that filters which files are shown in the dialog.
    /// </summary>
    public string FileFilter
    {
      get { return m_FileChooser.Filter; }
      set { m_FileChooser.Filter = value; }
    }

    /// <summary>
    /// The file names selected in the dialog.
    /// </summary>
    public IEnumerable<string> FileNames { get { return m_FileNames; } }

    /// <summary>
    /// Create a new AddNewResourceDialog.
    /// </summary>
    public AddNewResourceDialog()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Open a file dialog to select the file(s) the author wants to add to the
    /// package.
    /// </summary>
    private void BrowseButtonClickedHandler(object sender, System.EventArgs e)
    {
      if (m_FileChooser.ShowDialog() == DialogResult.OK)
      {
        // Multiselect is on, so this can hold several paths. It is a copy, so reopening the
        // chooser does not change the result.
        m_FileNames = new List<string>(m_FileChooser.FileNames);
        // Only the first path is shown. Setting the text raises TextChanged, which enables OK.
        m_FilePathBox.Text = m_FileNames[0];
      }
    }

    /// <summary>
    /// Enable the ok button when the file name is not empty.
    /// </summary>
    private void FileNameTextChangedHandler(object sender, System.EventArgs e)
    {
      // Only checks for non-empty text, not that the text matches a file.
      m_OKButton.Enabled = m_FilePathBox.Text.Length > 0;
    }

    private void OKButtonClickedHandler(object sender, System.EventArgs e)
    {
      if (m_FileNames == null || m_FileNames[0] != m_FilePathBox.Text)
        m_FileNames = new List<string> { m_FilePathBox.Text };
      DialogResult = DialogResult.OK;
      Close();
    }

    private void CancelButtonClickedHandler(object sender, System.EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }
  }
}
