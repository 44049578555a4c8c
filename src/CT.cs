/*
 * The page's English texts.
 */
using Sunny.UI;

namespace Obsalin
{
    /// <summary>
    /// Every text is read through CT.Current. The values here are the defaults for each property.
    /// </summary>
    public class CT : BaseConfig<CT>
    {
        public string ReadyToStart { get; set; } = "Ready to start.";

        /// <summary>
        /// PrepareSession runs this through Replace with the tool name before asking.
        /// </summary>
        public string SessionNotCompleted { get; set; } = "The last session of {ToolName} was not completed. Restore it?";

        public string SelectListBeforeStart { get; set; } = "Select a list to save to before starting.";

        public string Starting { get; set; } = "Starting...";

        public string Start { get; set; } = "Start";

        public string Stop { get; set; } = "Stop";

        public string StopByUser { get; set; } = "Stopped by the user.";

        public string NoResultStop { get; set; } = "No results on this page: stopped.";

        public string Completed { get; set; } = "Completed.";

        /// <summary>
        /// SaveToMyObsaLin fills {0}, {1} and {2} with the insert, update and ignored counts, in
        /// that order.
        /// </summary>
        public string Saved { get; set; } = "Saved to the lists: {0} inserted, {1} updated, {2} ignored.";

        public string Successfully { get; set; } = "Done successfully.";
    }
}
