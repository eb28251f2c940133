using System;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Utility {
    /// <summary>
    /// Owns the image once constructed: Dispose disposes it, and the Image property is null after
    /// that.
    /// </summary>
    public class EmbeddedImage : IEmbeddedImage, IHasImage, IDisposable {
        public Image Image { get; private set; }

        public string ImageName { get; private set; }

        public Guid ImageGuid { get; private set; }

        /// <summary>
        /// Creates a new EmbeddedImage
        /// </summary>
        /// <param name="image">The image</param>
        /// <param name="imageName">The unique image name</param>
        public EmbeddedImage( System.Drawing.Image image, string imageName ) {
            Image = image;
            ImageName = imageName;
            ImageGuid = Guid.NewGuid();
        }

        /// <summary>
        /// Creates a new EmbeddedImage
        /// </summary>
        /// <param name="image">The image</param>
        /// <param name="imageName">The unique image name</param>
        /// <param name="imageGuid">A unique identifier for this image</param>
        public EmbeddedImage( System.Drawing.Image image, string imageName, Guid imageGuid ) {
            Image = image;
            ImageName = imageName;
            ImageGuid = imageGuid;
        }

        /// <summary>
        /// Copies the bitmap but keeps the same name and Guid, so clone and source share an
        /// identity.
        /// </summary>
        public IEmbeddedImage Clone() {

            return new EmbeddedImage( Image.Clone() as System.Drawing.Image, ImageName, ImageGuid );
        }

        public void Dispose() {

            // Calling Dispose twice throws, because Image is null after the first call.
            this.Image.Dispose();
            this.Image = null;
        }
    }
}
