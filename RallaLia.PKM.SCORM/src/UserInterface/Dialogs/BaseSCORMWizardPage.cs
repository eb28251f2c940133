using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.SCORM.DataClasses;
using RallaLia.PKM.SCORM.UserInterface.Dialogs;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.SCORM.Resources;
using RallaLia.PKM.SCORM.DataClasses.ManifestClasses;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm12;

namespace RallaLia.PKM.SCORM.UserInterface.Dialogs
{
	/// <summary>
	/// Base class for the pages of the SCORM publishing wizard.
	/// </summary>
	internal class BaseSCORMWizardPage : System.Windows.Forms.UserControl
	{

		/// <summary>
		/// Container for designer components; it stays null unless designer code creates it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Each page owns its own manifest data instance, created empty, and returns it from
		/// ProvideManifestData.
		/// </summary>
		protected ManifestData m_ManifestData = new ManifestData();

		public BaseSCORMWizardPage()
		{
			/// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
		}

		#region Public Methods

		/// <summary>
		/// Getter method to retrieve the caption for the page to be displayed.
		/// </summary>
		public virtual string Caption
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns the invalid message for the given page.
		/// </summary>
		public virtual string InvalidDataErrorMessage
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Checks to see if the required fields  have been filled out on the given page.  
		///	All pages that inherit from BaseSCORMWizardPage page should override this method and
		///	use the ValidateForEmptyFields method to check for the fields that are required on the given page.
		/// </summary>
		public virtual bool IsDataValid()
		{
			return true;
		}

		/// <summary>
		/// Shows the page.
		/// </summary>
		public virtual void Show(BaseSCORMWizardPage previousPage)
		{
			base.Show();
		}

		/// <summary>
		/// This method returns a new instance of the given metadata specification per each page.
		/// For example, if a Metadata page which contains fields for the data type Keyword
		/// is on a given page and the user clicks "next", this method will be called on that page to
		///	return a data structure that holds the data for the given type, Keyword in this example.
		/// </summary>
		public virtual BaseResourceMetadata ProvideResourceData()
		{
			throw new NotImplementedException("Must use inheriting class");
		}

		public virtual ManifestData ProvideManifestData()
		{			
			Postcondition.Check( m_ManifestData != null, "BaseSCORMWizardPage.ProvideResourceData: The manifestData cannot be null.");

			return m_ManifestData;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Iterates through the given ControlCollection and validates each control to make sure the control does not contain 
		///	an empty string.
		/// </summary>
		protected bool ValidateForEmptyFields(RallaLia.PKM.SCORM.UserInterface.Dialogs.ControlCollection collection)
		{
			Precondition.Check(collection != null, "BaseSCORMWizardPage.ValidateForEmptyFields: The collection cannot be null.");
			
			bool isValid = true;

			foreach(Control control in collection.Values)
			{
				//Get rid of any whitespaces first.
				control.Text = control.Text.Trim();
				if ( control.Text.Equals(string.Empty) )
				{
					isValid = false;
					break;
				}
			}

			return isValid;
		}

		/// <summary>
		/// Fills the fields of the page from the given metadata.  Inheriting pages override this method.
		/// </summary>
		protected virtual void PopulateFields(BaseResourceMetadata metadata)
		{
			Precondition.Check(metadata != null, "BaseSCORMWizardPage.PopulateFields: The metadata parameter cannot be null");
		}

		/// <summary>
		/// Displays an error message box with the given string as the message.
		/// </summary>
		protected void DisplayErrorMessageBox(string message)
		{
			MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);	
		}

		/// <summary>
		/// Displays an message box informing the user that the data they entered is invalid.
		/// NOTE THIS ACTUALLY USES THE INFORMATION ICON.
		/// </summary>
		protected void DisplayDataInvalidMessageBox()
		{
			MessageBox.Show(this, InvalidDataErrorMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);	
		}

		/// <summary>
		/// Converts the given string into a LangString.  This is a utility method that is used for pages to easily create a LangString.
		/// </summary>
		protected virtual LangString CreateLangStringMetadata(string text)
		{
			Precondition.Check(text != null, "SCORM12HTMLMetadataPage.CreateLangString: The text cannot be null.");

			LangString langString = new LangString();
			langString.Text = text;

			return langString;
		}


		/// <summary>
		/// Converts the given string into a LangString.  This is a utility method that is used for pages to easily create a LangString.
		/// </summary>
		protected virtual LangString CreateLangStringMetadata(string text, string language)
		{
			Precondition.Check(text != null, "SCORM12HTMLMetadataPage.CreateLangString: The text cannot be null.");
			Precondition.Check(language != null, "SCORM12HTMLMetadataPage.CreateLangString: The language cannot be null.");

			LangString langString = new LangString();
			langString.Text = text;
			langString.Lang = language;

			return langString;
		}

		/// <summary>
		/// Converts the given string into a LangStringWrapper with the given language.
		/// </summary>
		protected virtual LangStringWrapper CreateLangStringWrapperMetadata(string text, string language)
		{
			Precondition.Check(text != null, "SCORM12HTMLMetadataPage.CreateLangString: The text cannot be null.");
			Precondition.Check(language != null, "SCORM12HTMLMetadataPage.CreateLangString: The language cannot be null.");
			LangStringWrapper langStringWrapper = CreateLangStringWrapperMetadata(text);
			langStringWrapper.LangString.Lang = language;

			return langStringWrapper;
		}

		/// <summary>
		/// Converts the given string into a LangStringWrapper.
		/// </summary>
		protected virtual LangStringWrapper CreateLangStringWrapperMetadata(string text)
		{
			Precondition.Check(text != null, "SCORM12HTMLMetadataPage.CreateLangString: The text cannot be null.");
			LangString langString = new LangString();
			langString.Text = text;

			LangStringWrapper langStringWrapper = new LangStringWrapper();
			langStringWrapper.LangString = langString;

			return langStringWrapper;
		}


		/// <summary>
		/// Converts a given boolean value into the words Yes for true and No for false respectively.
		/// Used mainly for Metadata fields that use these yes/no strings.
		/// </summary>
		protected virtual string ConvertBooleanToYesNoString(bool boolToConvert)
		{
			const bool TRUE = true;
			const bool FAlSE = false;

			string convertedString=null;

			// Constant case labels let the switch cover both bool values; the postcondition
			// catches a missing resource string.
			switch(boolToConvert)
			{
				case FAlSE:
					convertedString = SCORMResourceManager.GetString("NO_STRING");
					break;
				case TRUE:
					convertedString = SCORMResourceManager.GetString("YES_STRING");
					break;				
			}

			Postcondition.Check(convertedString != null, "SCORM12HTMLMetadataPage.ConvertBooleanToYesNoString: The converted string cannot be null.");

			return convertedString;
		}

		/// <summary>
		/// Converts a given string  into the either true or false respectively.
		/// Used mainly for Metadata fields that use these yes/no strings.
		/// </summary>
		/// <param name="yesNoString"> A string that is equal to either "Yes" or "No" only.</param>
		protected virtual bool ConvertYesNoStringToBoolean(string yesNoString)
		{
			Precondition.Check(yesNoString == SCORMResourceManager.GetString("YES_STRING") || yesNoString == SCORMResourceManager.GetString("NO_STRING"), 
				"SCORM12HTMLMetadataPage.ConvertYesNoStringToBoolean: The string must be either yes or no.");

			bool isYes = false;

			if(yesNoString == SCORMResourceManager.GetString("YES_STRING"))
			{
				isYes = true;
			}
			
			return isYes;
		}

		protected bool IsNullOrEmpty(string stringForChecking)
		{
			bool isNullOrEmptry=false;

			if ( stringForChecking == null || stringForChecking.Length == 0)
			{
				isNullOrEmptry = true;
			}

			return isNullOrEmptry;

		}

		#endregion

		#region Protected VocabularyWrapper Helper Methods


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Converts the given strings into a VocaularyWrapper object as the Template Data Structure
		///	states.
		/// </summary>
		protected virtual VocabularyWrapper Create12VocabularyWrapperMetadata(string sourceString, string  dataValueString, string language)
		{
			Precondition.Check(sourceString != null, "SCORM12HTMLMetadataPage.CreateVocabularyWrapperMetadata: The source cannot be null.");
			Precondition.Check( dataValueString != null, "SCORM12HTMLMetadataPage.CreateVocabularyWrapperMetadata: The dataValue cannot be null.");

			VocabularyWrapper vocabularyWrapper = new VocabularyWrapper();

			if (!string.IsNullOrEmpty(language))
			{
				vocabularyWrapper.Source.LangString.Lang = language;
				vocabularyWrapper.Value.LangString.Lang = language;
			}
			vocabularyWrapper.Source.LangString.Text = sourceString;
			vocabularyWrapper.Value.LangString.Text = dataValueString;

			return vocabularyWrapper;
			
		}

		/// <summary>
		/// Converts the given strings into a VocaularyWrapper object as the Template Data Structure
		///	states.
		/// </summary>
		protected virtual RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004.VocabularyWrapper Create2004VocabularyWrapperMetadata(string sourceString, string dataValueString, string language)
		{
			Precondition.Check(sourceString != null, "SCORM12HTMLMetadataPage.CreateVocabularyWrapperMetadata: The source cannot be null.");
			Precondition.Check( dataValueString != null, "SCORM12HTMLMetadataPage.CreateVocabularyWrapperMetadata: The dataValue cannot be null.");

			RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004.VocabularyWrapper vocabularyWrapper = new RallaLia.PKM.SCORM.DataClasses.MetadataClasses.Scorm2004.VocabularyWrapper();
			vocabularyWrapper.Source = sourceString;
			vocabularyWrapper.Value = dataValueString;

			return vocabularyWrapper;
			
		}

		/// <summary>
		/// Converts the given string into a ComplexStringWrapper object.
		/// </summary>
		protected virtual RallaLia.PKM.SCORM.DataClasses.MetadataClasses.ComplexStringWrapper CreateComplexStringMetadata(string text)
		{
			Precondition.Check(text != null, "SCORM12HTMLMetadataPage.CreateLangString: The text cannot be null.");

			RallaLia.PKM.SCORM.DataClasses.MetadataClasses.ComplexStringWrapper complexStringWrapperMetadata = new RallaLia.PKM.SCORM.DataClasses.MetadataClasses.ComplexStringWrapper();
			complexStringWrapperMetadata.Text = text;

			return complexStringWrapperMetadata;
		}




		#endregion

		#region Component Designer generated code
		private void InitializeComponent() 
		{

			// 
			// BaseSCORMWizardPage
			// 
			this.Name = "BaseSCORMWizardPage";
			this.Size = new System.Drawing.Size(648, 528);

		}
		#endregion
	}
}
