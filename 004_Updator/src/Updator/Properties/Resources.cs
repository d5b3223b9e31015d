using System.Drawing;

namespace Updator.Properties
{
    /// <summary>
    /// The updater's embedded resources: the window icon (a blank placeholder).
    /// </summary>
    internal static class Resources
    {
        internal static Icon update
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Updator.Properties.update.ico"))
                {
                    return new Icon(stream);
                }
            }
        }
    }
}
