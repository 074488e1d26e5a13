namespace Jallazo.Common
{
    /// <summary>
    /// Process-wide values shared with the host terminal.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// Process id of the host terminal; it names the shared memory the host writes to.
        /// </summary>
        public static int CurrentProcessId;
    }
}
