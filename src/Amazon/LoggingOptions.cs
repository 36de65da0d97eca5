using System;

namespace Amazon
{
    /// <summary>
    /// This enumeration is used to control logging behavior. 
    /// </summary>
    [Flags]
    public enum LoggingOptions
    {
        /// <summary>
        /// No logging.
        /// </summary>
        None,
        /// <summary>
        /// Use the log4net logging framework (http://logging.apache.org).
        /// </summary>
        Log4Net = 1,
        /// <summary>
        /// Use the logger built in to the System.Diagnostics namespace.
        /// </summary>
        SystemDiagnostics = 2,
        /// <summary>
        /// Use the logger built in to Unity.
        /// </summary>
        UnityLogger = 4,
    }
}
