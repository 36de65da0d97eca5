namespace Amazon
{
    /// <summary>
    /// Enumeration used to indicate when to log responses.
    /// </summary>
    public enum ResponseLoggingOption
    {
        /// <summary>No response logging</summary>
        Never,
        /// <summary>Log responses on errors only</summary>
        OnError,
        /// <summary>Log all reponses</summary>
        Always
    }
}
