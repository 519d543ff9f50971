using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalnoVan.Utils.IO;

namespace DalnoVan.Common.Scheduler
{
    /// <summary>
    /// One entry of a task's file filter; equal items have the same type and content.
    /// </summary>
    [Serializable]
    public class FilterItem
    {
        public string Content { get; set; }

        public FilterItemType Type { get; set; }

        /// <summary>
        /// True when a file passes a filter: every file without one, the matching files of an Include
        /// filter, the others of an Exclude filter.
        /// </summary>
        public static bool Takes(DataFilterType filterType, IEnumerable<FilterItem> filter, string file)
        {
            if (filterType == DataFilterType.None)
            {
                return true;
            }
            string path = file.Replace('/', '\\');
            bool matches = filter.Any(item => item.Matches(path));
            return filterType == DataFilterType.Include ? matches : !matches;
        }

        /// <summary>True when the path (with backslashes) is in the folder, or its name or path fits the pattern.</summary>
        public bool Matches(string path)
        {
            string content = Content.Replace('/', '\\');
            switch (Type)
            {
                case FilterItemType.Folder:
                case FilterItemType.Path:
                    return path.StartsWith(content.TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase);
                case FilterItemType.AnyExtension:
                case FilterItemType.NamePattern:
                    return Filtering.MatchPattern(content, Path.GetFileName(path.Replace('\\', Path.DirectorySeparatorChar)));
                default:
                    return Filtering.MatchPattern(content, path);
            }
        }

        public override bool Equals(object obj)
        {
            FilterItem other = obj as FilterItem;
            return other != null && other.Type == Type && other.Content == Content;
        }

        public override int GetHashCode()
        {
            return (Content ?? string.Empty).GetHashCode() ^ (int)Type;
        }
    }
}
