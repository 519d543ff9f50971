using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A list of resources; the server lists (computers, folders, files) load their items from the
    /// server on Refresh.
    /// </summary>
    [Serializable]
    public class Resources : ArrayList
    {
        /// <summary>The last Refresh brought other items than the list held before.</summary>
        public bool Modified;

        /// <summary>Loads the items anew; a plain list (nothing to load) keeps its items.</summary>
        public void Refresh()
        {
            ArrayList loaded = Load();
            if (loaded == null)
            {
                return;
            }
            Modified = Count != loaded.Count || !this.Cast<Resource>().Select(Key).SequenceEqual(loaded.Cast<Resource>().Select(Key));
            // A computer or folder that is still there stays the same object, since the remote view
            // finds a tree node by its resource; what it had loaded below it is loaded anew. Files
            // come anew with their versions and retention.
            Dictionary<string, Resource> kept = this.Cast<Resource>().Where(r => !(r is ServerFile))
                .GroupBy(Key).ToDictionary(g => g.Key, g => g.First());
            Clear();
            foreach (Resource resource in loaded)
            {
                Resource same;
                if (kept.TryGetValue(Key(resource), out same))
                {
                    same.Unload();
                }
                Add(same ?? resource);
            }
        }

        public object GetResourceAsObject(int index)
        {
            return this[index];
        }

        /// <summary>The items as the server holds them; null for a list without a source.</summary>
        protected virtual ArrayList Load()
        {
            return null;
        }

        private static string Key(Resource resource)
        {
            ServerFile file = resource as ServerFile;
            return resource.GetType().Name + "|" + resource.Name + "|" + (file == null ? 0 : file.Versions.Length);
        }
    }
}
