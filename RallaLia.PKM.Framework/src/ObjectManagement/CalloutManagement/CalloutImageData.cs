using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
	/// <summary>
	/// Represents a data structure holding a callout within its associated image file name and path.
	/// </summary>
	public class CalloutImageData
	{
        /// <summary>
        /// Returns the callout within this callout image data structure.
        /// </summary>
        public ICallout Callout
        {
            get { return m_Callout; }
        }

        /// <summary>
        /// Returns the image file name within this callout image data structure.
        /// </summary>
        public string ImageName
        {
            get { return m_ImageName; }
        }

        /// <summary>
        /// Returns the image file path within this callout image data structure.
        /// </summary>
        public string ImagePath
        {
            get { return m_ImagePath; }
        }

		/// <summary>
		/// Initializes a new instance of the CalloutImageData class.
		/// </summary>
		/// <param name="callout">The callout to be associated with the given image name and path.</param>
		/// <param name="imageName">The image file name within a callout image data structure.</param>
        /// <param name="imagePath">The image file path within a callout image data structure.</param>
        public CalloutImageData(ICallout callout, string imageName, string imagePath)
		{
            Precondition.ArgumentNotNull(callout, "callout");
            Precondition.ArgumentNotNull(imageName, "imageName");
            Precondition.ArgumentNotNull(imagePath, "imagePath");
            // The image name may be empty but the path may not. None of the three arguments may be
            // null.
            Precondition.ArgumentNotEmpty(imagePath, "imagePath");

			m_Callout = callout;
			m_ImageName = imageName;
            m_ImagePath = imagePath;
		}

		#region Fields
        /// <summary>
        /// Assigned only in the constructor and exposed without setters, so a callout's pairing
        /// with its image name and path cannot be changed afterwards.
        /// </summary>
        private ICallout m_Callout;
		private string m_ImageName;
        private string m_ImagePath;

		#endregion
	}
}
