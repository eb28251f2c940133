using System;
using RallaLia.PKM.Diagnostics;

namespace  RallaLia.PKM.Framework.DataTransport
{
    /// <summary>This class stores the name &amp; ID of a configuration.</summary>
    public class ConfigurationProperties
    {
        /// <summary>
        /// These defaults only apply until the constructor runs. Name, ID, description and version
        /// are always checked and set there, while m_Path may stay null.
        /// </summary>
        private string m_Name = string.Empty;
        private Guid m_Id = Guid.Empty;
        private string m_Description = string.Empty;
		private Version m_Version;
		private string m_Path;

		/// <summary>Constructs configuration properties with the given name, ID, description and version.</summary>
        public ConfigurationProperties(string name, Guid id, string description, Version version)
        {
            // A name must be non-null and non-empty. An empty Guid is rejected, because
            // configurations are looked up by ID.
            Precondition.Check(name != null && !name.Equals(String.Empty), "ConfigurationProperties : configuration Name cannot be empty");
            Precondition.Check(!id.Equals(Guid.Empty), "ConfigurationProperties : configuration ID cannot be empty");
            Precondition.Check(description != null, "ConfigurationProperties : configuration description cannot be null");
            Precondition.Check(version != null, "ConfigurationProperties : configuration version cannot be null");

            m_Name = name;
			m_Id = id;
			m_Description = description;
			m_Version = version;
        }

        /// <summary>
        /// This overload also requires a non-empty path, but the Path setter below allows any
        /// value, including null.
        /// </summary>
        public ConfigurationProperties(string name, Guid id, string description, Version version, string path): this(name, id, description, version)
        {
            Precondition.ArgumentNotNull(path, "path");
            Precondition.ArgumentNotEmpty(path, "path");
            m_Path = path;
        }

        #region Properties

        /// <summary>Gets or sets the name of this configuration.</summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                // The setter enforces the same rule as the constructor, so Name is never null or
                // empty.
                Precondition.Check(value != null && !value.Equals(String.Empty), "ConfigurationProperties : configuration Name cannot be empty");
                m_Name = value;
            }
        }

        /// <summary>Gets the ID of the configuration.</summary>
        public Guid ID
        {
            get
            {
                return m_Id;
            }
        }

        /// <summary>Gets or sets the value of the description element.</summary>
        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                Precondition.Check(value != null, "ConfigurationProperties : configuration description cannot be null");
                m_Description = value;
            }
        }

        /// <summary>Gets or sets the current version of the configuration.</summary>
        public Version Version
        {
            get
            {
                return m_Version;
            }
            set
            {
                // The version must never be null, because ConfigurationNeedsUpdating compares it
                // without a null check.
                Precondition.Check(value != null, "ConfigurationProperties : configuration version cannot be null");
                m_Version = value;
            }
        }

		/// <summary>Gets or sets the path for the configuration in the knowledge object file.</summary>
		public string Path
		{
			get
			{
				return m_Path;
			}
			set
			{
				m_Path = value;
			}
		}
        #endregion

    }
}
