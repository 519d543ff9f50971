// Part of the stand-in for the local backup service: the status messages ("backup-started", ...)
// waiting for the client to poll them.
using System.Collections;
using System.Collections.Generic;

namespace OnlineBackupService
{
    internal class StatusMessages
    {
        private readonly List<string> modes = new List<string>();
        private readonly ArrayList data = new ArrayList();

        public void Add(string mode, object info)
        {
            lock (modes)
            {
                modes.Add(mode);
                data.Add(info);
            }
        }

        /// <summary>
        /// Hands out the waiting messages and forgets them.
        /// </summary>
        public void Take(out string[] takenModes, out ArrayList takenData)
        {
            lock (modes)
            {
                takenModes = modes.ToArray();
                takenData = new ArrayList(data);
                modes.Clear();
                data.Clear();
            }
        }
    }
}
