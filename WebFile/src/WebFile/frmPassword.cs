/*
 * Collects a user name, password and optional domain in a dialog whose public properties read and
 * write the text boxes directly. Title and Realm keep their value and format it into the caption
 * and realm label, while Authentication picks the realm wording and whether the domain panel
 * shows.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace WebFile;

public partial class frmPassword
{

	public string Title
	{
		get
		{
			return _title;
		}

		set
		{
			_title = value;
			Text = string.Format(Constants.GetString("strPasswordFormTitle", "Connect to {0}"), _title);
		}
	}

	public string Realm
	{
		get
		{
			return _realm;
		}

		set
		{
			_realm = value;
			// The mode is read only when Realm is set, so a later Authentication change does not
			// reword this label; set Authentication first.
			if (_basicAuthentication)
			{
				lblRealm.Text = _realm;
			}
			else
			{
				lblRealm.Text = string.Format(Constants.GetString("strRealmText", "Connecting to {0}"), _realm);
			}
		}
	}

	public string UserName
	{
		get
		{
			return txtUserName.Text;
		}

		set
		{
			txtUserName.Text = value;
		}
	}

	public string Password
	{
		get
		{
			return txtPassword.Text;
		}

		set
		{
			txtPassword.Text = value;
		}
	}

	public string Domain
	{
		get
		{
			return txtDomain.Text;
		}

		set
		{
			txtDomain.Text = value;
		}
	}

	public enum AuthenticationType
	{
		Basic,
		Domain
	}

	public AuthenticationType Authentication
	{
		get
		{
			if (_basicAuthentication)
			{
				return AuthenticationType.Basic;
			}
			else
			{
				return AuthenticationType.Domain;
			}
		}

		set
		{
			switch (value)
			{
				case AuthenticationType.Basic:
					{
						_basicAuthentication = true;
						break;
					}

				case AuthenticationType.Domain:
					{
						_basicAuthentication = false;
						break;
					}
			}

			// Runs for any value, so an undefined enum value keeps the previous mode but still
			// reapplies panel visibility.
			pnlDomain.Visible = !_basicAuthentication;
		}
	}

	public frmPassword()
	{
		InitializeComponent();
	}

	private bool _basicAuthentication;
	private string _title;
	private string _realm;

	protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
	{
		System.Windows.Forms.Keys keyCode = keyData;
		// Enter and Escape click OK or Cancel even while a text box has focus; their DialogResult
		// then ends a modal ShowDialog.
		if (keyCode == System.Windows.Forms.Keys.Return)
		{
			btnOK.PerformClick();
			return true;
		}
		else if (keyCode == System.Windows.Forms.Keys.Escape)
		{
			btnCancel.PerformClick();
			return true;
		}
		else
		{
			return base.ProcessDialogKey(keyData);
		}
	}
}
