/*
 * Named Win32 and network error numbers kept as internal constants, so code in this assembly can
 * compare a returned error code with a readable name instead of a bare integer.
 */
namespace TELSALIA.Logic.IO.PInvoke.Win32Errors
{
    // https://msdn.microsoft.com/en-us/library/windows/desktop/ms681388(v=vs.85).aspx
    // https://msdn.microsoft.com/en-us/library/windows/desktop/ms681382(v=vs.85).aspx
    // https://blogs.msdn.microsoft.com/oldnewthing/20110630-00/?p=10263/

    static class NativeMethods
    {
        // http://msdn.microsoft.com/en-us/library/ms681382.aspx 
        internal const int ERROR_ACCESS_DENIED = 5;
        internal const int ERROR_INVALID_HANDLE = 6;
        internal const int ERROR_NOT_SUPPORTED = 50;
        internal const int ERROR_BAD_NET_NAME = 67;
        internal const int ERROR_ALREADY_ASSIGNED = 85;
        internal const int ERROR_INVALID_PASSWORD = 86;
        internal const int ERROR_INVALID_PARAMETER = 87;
        /// <summary>
        /// Signals that the supplied buffer was too small; the call can be repeated with a larger
        /// buffer.
        /// </summary>
        internal const int ERROR_MORE_DATA = 234;
        /// <summary>
        /// Marks the normal end of an enumeration rather than a failure.
        /// </summary>
        internal const int ERROR_NO_MORE_ITEMS = 259;
        internal const int ERROR_INVALID_ADDRESS = 487;
        internal const int ERROR_BAD_DEVICE = 1200;
        internal const int ERROR_NO_NET_OR_BAD_PATH = 1203;
        internal const int ERROR_BAD_PROVIDER = 1204;
        internal const int ERROR_CANNOT_OPEN_PROFILE = 1205;
        internal const int ERROR_BAD_PROFILE = 1206;
        internal const int ERROR_NOT_CONTAINER = 1207;
        /// <summary>
        /// Means the real cause is a network-provider-specific error that has to be read through a
        /// separate call.
        /// </summary>
        internal const int ERROR_EXTENDED_ERROR = 1208;
        internal const int ERROR_NO_NETWORK = 1222;
        /// <summary>
        /// Returned when the user dismisses a prompt, such as a credential dialog, rather than when
        /// the operation itself fails.
        /// </summary>
        internal const int ERROR_CANCELLED = 1223;
        internal const int ERROR_LOGON_FAILURE = 1326;
        internal const int ERROR_LOGON_TYPE_NOT_GRANTED = 1385;

        // http://msdn.microsoft.com/en-us/library/ms681390.aspx 
        internal const int NERR_ServerNotStarted = 2114;
        internal const int NERR_RemoteErr = 2127;
        internal const int NERR_WkstaNotStarted = 2138;
        internal const int NERR_ServiceNotInstalled = 2184;

        // from Net Error ( NT 4.0)
        internal const int ERROR_OPEN_FILES = 2401;
        internal const int ERROR_DEVICE_IN_USE = 2404;
        internal const int ERROR_NOT_CONNECTED = 2250; // 0x000008CA 

        /// <summary>
        /// Reported when no browser server can supply the list of network resources during
        /// enumeration.
        /// </summary>
        internal const int ERROR_NO_BROWSER_SERVERS_FOUND = 6118;
    }
}
