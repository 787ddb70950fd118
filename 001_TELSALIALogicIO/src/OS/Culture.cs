using System;
using System.Globalization;
using System.Threading;

namespace TELSALIA.Logic.OS
{
    /// <summary>
    /// The cultures of the program's texts and of the operating system.
    /// </summary>
    public static class Culture
    {
        public static CultureInfo UICulture => CultureInfo.CurrentUICulture;

        public static CultureInfo OSCulture => CultureInfo.InstalledUICulture;

        /// <summary>
        /// Runs the function under the invariant UI culture, so resources come in the neutral language.
        /// </summary>
        public static T AsNeutral<T>(Func<T> function)
        {
            var thread = Thread.CurrentThread;
            var previous = thread.CurrentUICulture;
            try
            {
                thread.CurrentUICulture = CultureInfo.InvariantCulture;
                return function();
            }
            finally
            {
                thread.CurrentUICulture = previous;
            }
        }
    }
}
