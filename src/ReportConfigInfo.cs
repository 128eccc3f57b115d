/*
 * Holds report file, return code and string values in settable properties; as a struct it is
 * copied on assignment, so editing a copy leaves the original unchanged.
 */
namespace Pritadex
{
    /// <summary>
    /// Report configuration info.
    /// </summary>
    public struct ReportConfigInfo
    {
        public string ReportFile { get; set; }
        /// <summary>
        /// A default instance has this at zero and every string property null.
        /// </summary>
        public int ReturnCode { get; set; }
        public string ReturnString { get; set; }
        public string ReportResourceOriginal { get; set; }
        public string ReportResourceString { get; set; }
        public string ReportReplaceString { get; set; }
        public string ReportWarnString { get; set; }
    }
}
