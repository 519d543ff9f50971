using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DalnoVan.MAPIPluginInteropLib;
using DalnoVan.Plugins.Common;
using DalnoVan.WebService.BAService;

namespace DalnoVan.ResourceModel
{
    /// <summary>
    /// A node of a computer's stored mailbox (MAPI) tree: the item, its stored versions and its children.
    /// </summary>
    [Serializable]
    public abstract class MAPIBaseNode : Resource
    {
        public PluginBackupItemType Type;
        /// <summary>Key of the item's stored folder in ServerMAPIResources.MapiObjectsDescription.</summary>
        public string ID;
        public VERSIONS Versions = new VERSIONS();
        /// <summary>The version a restore takes.</summary>
        public uint VersionNumber;
        public bool IsRestorable;
        public readonly List<MAPIBaseNode> Children = new List<MAPIBaseNode>();

        protected MAPIBaseNode(PluginBackupItemType type, string text)
        {
            Type = type;
            Name = text;
        }

        public string Text
        {
            get { return Name; }
        }

        /// <summary>Index of the item's image in the MAPI image list (one image per type, in type order).</summary>
        public int ImageIndex
        {
            get { return (int)Type; }
        }

        /// <summary>Size of the newest version.</summary>
        public long SizeBytes
        {
            get { return Versions.Count == 0 ? 0 : Versions[Versions.Count - 1].Size; }
        }

        /// <summary>Retention days of the newest version; 0 is permanent.</summary>
        public int Retention
        {
            get { return Versions.Count == 0 ? 0 : Versions[Versions.Count - 1].RetentionValue; }
        }

        /// <summary>Tree nodes of the children, each with its own children.</summary>
        public IEnumerable ChildCollection
        {
            get
            {
                List<TreeNode> nodes = new List<TreeNode>();
                Children.ForEach(child => nodes.Add(child.AddNode(null, true)));
                return nodes;
            }
        }

        /// <summary>A tree node for the item (Tag = the item), with its children's nodes when asked, added to the parent if one is given.</summary>
        public TreeNode AddNode(TreeNode parent, bool withChildren)
        {
            TreeNode node = new TreeNode(Text);
            node.Tag = this;
            if (withChildren)
            {
                Children.ForEach(child => child.AddNode(node, true));
            }
            if (parent != null)
            {
                parent.Nodes.Add(node);
            }
            return node;
        }

        /// <summary>Deletes the versions the criteria select from the item's stored folder.</summary>
        public override void Delete(DeleteCriteria criteria)
        {
            ServerMAPIResources.ServerItemFolderDescription folder = ServerMAPIResources.MapiObjectsDescription[ID];
            new ServerFolder(folder.Computer + @"\" + folder.ServerFolder).Delete(criteria);
        }
    }
}
