using System;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A file or folder ticked in the local view; items with the same path (case ignored, as on
    /// Windows) and type are equal.
    /// </summary>
    public class ResourceItem
    {
        public ResourceItem(string name, ResourceType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }

        public ResourceType Type { get; private set; }

        public override bool Equals(object obj)
        {
            ResourceItem other = obj as ResourceItem;
            return other != null && other.Type == Type && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name) ^ (int)Type;
        }
    }
}
