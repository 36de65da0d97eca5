namespace Amazon
{
    /// <summary>
    /// Enumeration used to control how logging messages are output.
    /// </summary>
    public enum LogMetricsFormatOption
    {
        /// <summary>
        /// Output logging messages in a free text format - the default option.
        /// </summary>
        Standard,
        /// <summary>
        /// Output logging messages in JSON format.
        /// </summary>
        JSON
    }
}
