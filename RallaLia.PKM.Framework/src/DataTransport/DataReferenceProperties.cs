/*
 * Holds the settings that belong to one data type tag: an optional validation schema set and
 * handler, an optional list of XSL stylesheets with matching arguments, and the latest version
 * that is supported. The tag is set once in the base constructor, and every richer constructor
 * chains to it before storing its own arguments. Most getters re-check that the tag is non-null,
 * so an object is only usable after one of the constructors has run.
 */
using System;
using System.Collections;
using System.Xml.Schema;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.DataTransport
{
	public class DataReferenceProperties
	{
        /********* data members ****************************************************************/
        
        #region private member variables

		private ValidationEventHandler m_ValidationErrorHandler = null;
		/// <summary>
		/// Set once by the base constructor and never changed; every getter that checks an
		/// invariant tests this field.
		/// </summary>
		private string m_DataType = null;
		private XmlSchemaSet m_ValidationSchemas = null;
		/// <summary>
		/// Only Major and Minor are handed out through the property; Build and Revision are kept
		/// here but never returned.
		/// </summary>
		private Version m_LatestSupportedVersion = null;
		private ArrayList m_XslStylesheets = null;
		private ArrayList m_StylesheetArguments = null;

        #endregion //private member variables

        /********* properties ******************************************************************/

        #region Properties
        public ValidationEventHandler ValidationErrorHandler
		{
			get
			{
                Invariant.Check( m_DataType != null, "DataType tag is null string. This should never happen." );
				return m_ValidationErrorHandler;
			}
		}

		public string DataType
		{
			get
			{
                Invariant.Check( m_DataType != null, "DataType tag is null string. This should never happen." );
				return m_DataType;
			}
		}

		public Version LatestSupportedVersion
		{
			get
			{
                Invariant.Check( m_DataType != null, "DataType tag is null string. This should never happen." );

				// Because only the major and minor version are used for comparison, send back the same but without the revision
				// information. This prevents callers from setting the revision number, which implies a support for versions that
				// this DataReferenceProperties object knows nothing about. Because the callers is holding a reference to the
				// same Version object, the Revision property of m_LatestSupportedVersion could have been set to some unsupported
				// value, so we return a copy minus revision info.
				if ( m_LatestSupportedVersion == null )
					return null;
				return new Version( m_LatestSupportedVersion.Major, m_LatestSupportedVersion.Minor );
			}

			set
			{               
                Invariant.Check( m_DataType != null, "DataType tag is null string. This should never happen." );
                Precondition.Check( value != null, "Must supply a non-null Version[] to DataReferenceProperties.ConfigurationVersions." );
				// Stores the caller's object as given, so its Build and Revision stay in the field
				// even though the getter drops them.
				m_LatestSupportedVersion = value;
			}
		}

		public XmlSchemaSet ValidationSchemas
		{
			get
			{
                Invariant.Check( m_DataType != null, "DataType tag is null string. This should never happen." );
				return m_ValidationSchemas;
			}
		}

		public ArrayList XslStylesheets
		{
			get
			{
                Invariant.Check( m_DataType != null, "DataType tag is null string. This should never happen." );
				return m_XslStylesheets;
			}
		}

		public ArrayList StylesheetArguments
		{
			get
			{
				return m_StylesheetArguments;
			}
		}

		/// <summary>
		/// True only when a stylesheet list was given and it has at least one entry; the
		/// single-argument and version-only constructors leave the list null, so they give false.
		/// </summary>
		public bool HasStylesheetsAvailable
		{
			get
			{
				// Uses the XslStylesheets property and not the field, so the DataType check runs
				// here too.
				return ( ( this.XslStylesheets != null ) && ( this.XslStylesheets.Count > 0 ) );
			}
		}

        #endregion //Properties

        /********* constructors ****************************************************************/
        
        #region Constructors

		public DataReferenceProperties( string dataType )
		{
			Precondition.Check( dataType != null, "dataType must not be a null string." );
			m_DataType = dataType;

            Invariant.Check( m_DataType != null, "DataType tag is null string. This should never happen." );
		}

		/// <summary>
		/// Used when only a version is known; schemas, handler and stylesheets stay null.
		/// </summary>
		public DataReferenceProperties( string dataType, Version version )
			: this( dataType )
		{
			Precondition.Check( version != null, "DataReferenceProperties: version is null." );

			m_LatestSupportedVersion = version;

            Invariant.Check( m_DataType != null, "DataType tag is null string. This should never happen." );
		}

		public DataReferenceProperties( string dataType,
								 XmlSchemaSet validationSchemas,
								 ValidationEventHandler validationErrorHandler,
								 ArrayList xslStylesheets,
								 Version latestSupportedVersion )
			: this( dataType )
		{
			// The validation handler is the only argument here that is not checked, so it may be
			// null while the schemas are set.
			Precondition.Check( validationSchemas != null, "DataReferenceProperties: validationSchemas is null." );
			Precondition.Check( xslStylesheets != null, "DataReferenceProperties: xslStylesheets collection is null." );
			Precondition.Check( latestSupportedVersion != null, "DataReferenceProperties: latestSupportedVersion is null." );

			m_ValidationSchemas = validationSchemas;
			m_ValidationErrorHandler = validationErrorHandler;
			m_XslStylesheets = xslStylesheets;
			m_LatestSupportedVersion = latestSupportedVersion;

            Invariant.Check( m_DataType != null, "DataType tag is null string. This should never happen." );
		}

		public DataReferenceProperties( string dataType,
										XmlSchemaSet validationSchemas,
										ValidationEventHandler validationErrorHandler,
										ArrayList xslStylesheets,
										ArrayList stylesheetArguments,
										Version latestSupportedVersion )
			: this( dataType, validationSchemas, validationErrorHandler, xslStylesheets, latestSupportedVersion )
		{
			// xslStylesheets has already been checked as non-null by the chained constructor; the
			// arguments list is optional, but when it is given its count must match the
			// stylesheets, so three stylesheets need exactly three argument entries.
			Precondition.Argument( ( stylesheetArguments == null ) || ( stylesheetArguments.Count == xslStylesheets.Count ), "The style sheet argument count doesn't match the style sheet count." );

			m_StylesheetArguments = stylesheetArguments;
		}

		#endregion
        
    }//class DataReferenceProperties

}//namespace RallaLia.PKM.Framework.DataTransport
