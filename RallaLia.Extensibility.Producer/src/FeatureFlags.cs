/*
 * Exposes one shared IFeatureFlags object through FeatureFlags.Instance, plus a static IsFree
 * shortcut that reads through it; the built-in implementation reports that the application is not
 * the free version.
 */
namespace RallaLia.Extensibility.Producer
{
    public interface IFeatureFlags
    {
        /// <summary>
        /// Gets a value indicating whether the current application is the free version.
        /// </summary>
        bool IsFree { get; }
    }

    public static class FeatureFlags
    {
        public static IFeatureFlags Instance { get { return FeatureFlagsInstance; } }

        public static bool IsFree { get { return Instance.IsFree; } }

        private static readonly IFeatureFlags FeatureFlagsInstance = new FeatureFlagsImpl();

        private class FeatureFlagsImpl : IFeatureFlags
        {
            /// <summary>
            /// Explicit implementation, so IsFree can be read only through an IFeatureFlags
            /// reference such as Instance.
            /// </summary>
            bool IFeatureFlags.IsFree
            {
                get
                {
                    // Hard-coded false, so FeatureFlaggedControlManager.Add returns early and
                    // never disables or re-images an item.
                    return false;
                }
            }
        }
    }
}
