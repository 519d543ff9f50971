using System;

namespace DalnoVan.Common
{
    /// <summary>
    /// The user's answer to an overwrite question, and whether it holds for all the files that
    /// follow.
    /// </summary>
    [Serializable]
    public class OverWriteState
    {
        private readonly OverWriteStatus status;
        private readonly bool applyToAll;

        public OverWriteState(OverWriteStatus status, bool applyToAll)
        {
            this.status = status;
            this.applyToAll = applyToAll;
        }

        public OverWriteStatus Status
        {
            get { return status; }
        }

        public bool ApplyToAll
        {
            get { return applyToAll; }
        }
    }
}
