/*
 * Passes offline-activation details to a view and re-raises the view's clipboard and email
 * requests to the controller's own subscribers. The constructor subscribes to the view, Set pushes
 * device, license and certificate text into it, and Show returns the view's dialog result.
 */
using System;
using System.Windows.Forms;
using RallaLia.Extensibility;
using RallaLia.Extensibility.Events;

namespace RallaLia.PKM.Licensing.Controllers
{
  public class OfflineActivationViewController : IOfflineActivationViewController
  {
    public event EventHandler<RallaLia.Extensibility.Events.EventArgs<string>> CopyToClipboardRequested;
    public event EventHandler<RallaLia.Extensibility.Events.EventArgs<string>> CreateEmailRequested;

    private readonly IOfflineActivationView m_View;

    public OfflineActivationViewController(IOfflineActivationView view)
    {
      m_View = view;

      // A request the view raises while no handler is attached to the matching controller event is
      // dropped, because each relay checks for null first.
      m_View.CopyToClipboardRequested += OnCopyToClipboardRequested;
      m_View.CreateEmailRequested += OnCreateEmailRequested;
    }

    public void Set(string deviceId, string licenseCode, string offlineCertificate)
    {
      m_View.SetLicenseDetails(deviceId, licenseCode, offlineCertificate);
    }

    public DialogResult Show()
    {
      return m_View.ShowView();
    }

    private void OnCopyToClipboardRequested(object sender, RallaLia.Extensibility.Events.EventArgs<string> args)
    {
      if(CopyToClipboardRequested != null)
      {
        // Re-raised with this controller as sender, passing the view's argument unchanged.
        CopyToClipboardRequested(this, args);
      }
    }

    private void OnCreateEmailRequested(object sender, RallaLia.Extensibility.Events.EventArgs<string> args)
    {
      if(CreateEmailRequested != null)
      {
        CreateEmailRequested(this, args);
      }
    }
  }
}
