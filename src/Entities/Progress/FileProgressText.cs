using System;

namespace DalnoVan.Entities.Progress
{
    /// <summary>
    /// The file line of the progress, with the step under way.
    /// </summary>
    [Serializable]
    public class FileProgressText : ProgressText
    {
        public FileProgressText(string state, string name, SharedAction action) : base(state, name)
        {
            Action = action;
        }

        public SharedAction Action { get; private set; }
    }
}
