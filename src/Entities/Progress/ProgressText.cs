using System;

namespace DalnoVan.Entities.Progress
{
    /// <summary>
    /// A progress line: the name worked on and the format it is shown with ({0} the caption,
    /// {1} the name, or {0} the name alone).
    /// </summary>
    [Serializable]
    public class ProgressText
    {
        public ProgressText(string state, string name)
        {
            State = state;
            Name = name;
        }

        public string State { get; private set; }

        public string Name { get; private set; }
    }
}
