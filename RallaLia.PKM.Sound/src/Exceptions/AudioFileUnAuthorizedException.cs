using System;

namespace RallaLia.PKM.Sound.Exceptions {
    /// <summary>
    /// Thrown when the unauthorized access to an audio file occurs.
    /// </summary>
    public class AudioFileUnAuthorizedException : ApplicationException {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AudioFileUnAuthorizedException() {
        }
    }
}
