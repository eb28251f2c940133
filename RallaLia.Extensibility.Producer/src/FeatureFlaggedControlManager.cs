using System.Drawing;

using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer
{
    public interface IFeatureFlaggedControlManager
    {
        /// <summary>
        /// Disables the control and set the disabled image if the current edition app is free version.
        /// </summary>
        /// <param name="item">The control that has the feature flag on.</param>
        /// <param name="disabledImage">The image to be used when the control is disabled.</param>
        void Add(ToolStripItem item, Image disabledImage);
    }

    public static class FeatureFlaggedControlManager
    {
        public static IFeatureFlaggedControlManager Instance { get { return FeatureFlaggedControlManagerInstance; } }

        private static readonly IFeatureFlaggedControlManager
            FeatureFlaggedControlManagerInstance = new FeatureFlaggedControlManagerImpl(FeatureFlags.Instance);
            
        private class FeatureFlaggedControlManagerImpl : IFeatureFlaggedControlManager
        {
            private readonly IFeatureFlags m_FeatureFlags;

            public FeatureFlaggedControlManagerImpl(IFeatureFlags featureFlags)
            {
                this.m_FeatureFlags = featureFlags;
            }

            /// <summary>
            /// Does nothing unless the edition is free, so in a paid edition the item keeps its own
            /// image and enabled state.
            /// </summary>
            public void Add(ToolStripItem item, Image disabledImage)
            {
                if (!m_FeatureFlags.IsFree)
                    return;// only handle disable if it is free version 

                item.Enabled = false;

                // Any later attempt to enable the item, for example from a refresh handler, is
                // undone at once by this handler, so the item stays disabled for its whole life.
                item.EnabledChanged += (s, e) => { item.Enabled = false; };

                // The image is swapped for good; nothing here restores the original image.
                item.Image = disabledImage;
            }
        }
    }
}
