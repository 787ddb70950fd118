using System.Text;
using Scan.Properties;

namespace Scan.Helpers
{
    /// <summary>
    /// The format strings of the resources, parsed on each use so they follow the UI language.
    /// </summary>
    public static class CompositeFormatResources
    {
        /// <summary>
        /// {0} is the key, e.g. "F4".
        /// </summary>
        public static CompositeFormat KeyboardShortcut => CompositeFormat.Parse(Resources.KeyboardShortcut);

        /// <summary>
        /// {0} is the product, {1} and {2} the recommended horizontal and vertical resolution.
        /// </summary>
        public static CompositeFormat DisplaySettingsWarningDialog_WarningText =>
            CompositeFormat.Parse(Resources.DisplaySettingsWarningDialog_WarningText);
    }
}
