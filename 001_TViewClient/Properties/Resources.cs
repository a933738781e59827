/*
 * Gives typed access to the bitmaps embedded under the name TViewClient.Properties.Resources. All
 * six properties read through one ResourceManager, which is created on the first read and kept for
 * later ones.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace TViewClient.Properties
{
    /// <summary>
    /// The pictures of the main window (Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built only once. Every later read of ResourceManager returns the
                // same instance.
                if (resourceManager == null)
                    resourceManager = new ResourceManager("TViewClient.Properties.Resources", typeof(Resources).Assembly);
                return resourceManager;
            }
        }

        /// <summary>
        /// While Culture is null, GetObject looks the picture up for the current UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each read asks the manager for the picture by name. A name that is not among the
        /// resources yields null, because GetObject answers null and the cast passes it through.
        /// </summary>
        internal static Bitmap TViewBackground { get { return (Bitmap)ResourceManager.GetObject("TViewBackground", Culture); } }
        internal static Bitmap Help { get { return (Bitmap)ResourceManager.GetObject("Help", Culture); } }
        internal static Bitmap admin { get { return (Bitmap)ResourceManager.GetObject("admin", Culture); } }
        internal static Bitmap Devices { get { return (Bitmap)ResourceManager.GetObject("Devices", Culture); } }
        internal static Bitmap Chart { get { return (Bitmap)ResourceManager.GetObject("Chart", Culture); } }
        internal static Bitmap Logon { get { return (Bitmap)ResourceManager.GetObject("Logon", Culture); } }
    }
}
