using System;
using System.Text;
using System.Resources;
using System.Reflection;
using RallaLia.PKM.Diagnostics;


namespace RallaLia.PKM.SCORM.Resources
{
	/// <summary>
	/// This class is used to return each resource from the SCORMCoreStrings 
	///	resource file to requesting class.  
	///	
	///	Some members within this class are used by multiple sub-plugins, thus they
	///	were placed here for easy access.
	/// </summary>
	public class SCORMResourceManager
	{

		#region Constructors

		private static readonly String SCORM_STRINGS = "RallaLia.PKM.SCORM.Resources.Strings.SCORMExtensionStrings";
		private static readonly String GENERIC_ERROR = "An unexpected error has occurred.";

		/// <summary>
		/// Constructor is private since all members are static, thus only one instance
		///	of this class ever needs to live at one time.
		/// </summary>
		private SCORMResourceManager()
		{
		}
		#endregion

		#region Static Members


		private static ResourceManager s_ResourceManager;

		#endregion

		#region Public  Methods

		/// <summary>
		/// Getter function that returns information from the resource strings file.
		/// If an error occurs, method returns string that says "An unexpected error has occured."
		/// </summary>
		internal static string GetString(String stringResourceID)
		{
			try
			{
				Precondition.Check(stringResourceID != null, "SCORMResourceManager.GetString: stringResourceID cannot be null");
				Precondition.Check(!stringResourceID.Equals(string.Empty), "SCORMResourceManager.GetString: stringResourceID cannot be empty");

				// The resource manager is created lazily on first use and reused afterwards. The
				// check is not locked, so two threads arriving together may each create one.
				if (s_ResourceManager == null)
				{
					s_ResourceManager = new ResourceManager(SCORM_STRINGS, Assembly.GetExecutingAssembly());
				}

				// A name missing from the resource file returns null here rather than the generic
				// error.
				return s_ResourceManager.GetString(stringResourceID);

			}
			catch (Exception)
			{
				return GENERIC_ERROR;
			}
		}

		#endregion

	}

}
