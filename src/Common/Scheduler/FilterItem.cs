using System;
using System.IO;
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
        /// True when the file's full path falls under this item.
        /// </summary>
        public bool Matches(string path)
        {
            switch (Type)
            {
                case FilterItemType.Folder:
                    string folder = Content.TrimEnd('\\', '/');
                    return path.StartsWith(folder + "\\", StringComparison.OrdinalIgnoreCase)
                        || path.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase);
                case FilterItemType.AnyExtension:
                    return Filtering.MatchPattern(Content, Path.GetFileName(path));
                default:
                    return Filtering.MatchPattern(Content, path);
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
