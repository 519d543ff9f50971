using System;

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
