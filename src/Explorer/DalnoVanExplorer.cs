/*
 * Builds a lazily loaded checkbox tree of drives and plugin resources and keeps the public
 * selection lists in step with its ticks. Each node's Tag is an Entry with its Kind and path;
 * folders and groups get a placeholder child so they show an expander, and LoadChildren swaps it
 * for the real content on first expand. User ticks pass through Tree_BeforeCheck and
 * Tree_AfterCheck, which edit the lists, while NewNode and ShowChecks set ticks from the lists
 * with updating raised so the handlers ignore them. Selection changes feed a back and forward
 * history, which Step walks with navigating raised.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan.Common;
using DalnoVan.ExchangeVSS;
using DalnoVan.Plugins.MAPI;
using DalnoVan.Plugins.SQLServer;
using DalnoVan.ResourceModel;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.WebService.BAService;
using FrameworkAction = DalnoVan.Known.Objects.Framework.Action;

namespace DalnoVan.Explorer
{
    /// <summary>
    /// The local view's tree of this computer: drives, folders and files read from the file system,
    /// then the plugins' resources (Exchange stores, also through VSS, SQL Server instances, System State items).
    /// Ticking a node puts it into the selection lists, a ticked folder covers all it holds.
    /// Whether plugin resources are offered is asked from the host's private static methods
    /// GetUserProfileType, ActivateExchange and IsDomainController.
    /// </summary>
    public class DalnoVanExplorer : UserControl
    {
        /// <summary>
        /// Folder and File nodes map to Resources, Group is a header with no path, and the other
        /// kinds each map to their own selection list.
        /// </summary>
        private enum Kind { Folder, File, Group, Exchange, ExchangeVss, Sql, SystemState }

        private class Entry
        {
            public Kind Kind;
            public string Path;
        }

        /// <summary>
        /// Text of the placeholder child; its Tag stays null, which is how LoadChildren and
        /// ShowChecks tell it from a real node.
        /// </summary>
        private const string Dummy = "";
        private readonly TreeView tree = new TreeView();
        private readonly ContextMenuStrip menu = new ContextMenuStrip();
        /// <summary>
        /// Only the host's type is kept; Resolve invokes its private static methods by name.
        /// </summary>
        private readonly Type host;
        /// <summary>
        /// back and forward are used as stacks of paths, the last item on top.
        /// </summary>
        private readonly List<string> back = new List<string>();
        private readonly List<string> forward = new List<string>();
        /// <summary>
        /// Raised while ticks are set from the selection lists, so the check handlers skip and do
        /// not edit the lists.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Raised during Step so Tree_AfterSelect does not record the move in history.
        /// </summary>
        private bool navigating;
        private StartDir startUpDirectory;
        /// <summary>
        /// Path of the previous selection, pushed onto back on the next user selection.
        /// </summary>
        private string lastPath;

        public event RefreshStatusUpdatedHandler OnRefreshStatusUpdated;
        public event FrameworkAction OnHistoryChanged;
        public event FrameworkAction OnNodeChanged;

        /// <param name="host">Object whose class has the plugin methods named above.</param>
        public DalnoVanExplorer(object host)
        {
            // A null host throws here.
            this.host = host.GetType();
            Resources = new List<ResourceItem>();
            ExchangeStoreResources = new ArrayList();
            SqlServerResources = new ArrayList();
            SystemStateResources = new ArrayList();
            MAPIResources = new MAPIArrayList();
            ExchangeVssStores = new List<ExchangeStoreMetadata>();
            tree.Dock = DockStyle.Fill;
            tree.CheckBoxes = true;
            tree.HideSelection = false;
            // Loads a folder's content before it opens; LoadChildren returns at once if it is
            // already loaded.
            tree.BeforeExpand += (s, e) => LoadChildren(e.Node);
            tree.BeforeCheck += Tree_BeforeCheck;
            tree.AfterCheck += Tree_AfterCheck;
            tree.AfterSelect += Tree_AfterSelect;
            menu.Items.Add(ResourceStrings.GetString("REFRESHBUTTON_TT"), null, (s, e) => RefreshSelected());
            Controls.Add(tree);
        }

        public List<ResourceItem> Resources { get; set; }

        public ArrayList ExchangeStoreResources { get; set; }

        public ArrayList SqlServerResources { get; set; }

        public ArrayList SystemStateResources { get; set; }

        /// <summary>Ticked MAPI nodes; none here, as the MAPI wrapper lists no mailboxes to offer.</summary>
        public MAPIArrayList MAPIResources { get; set; }

        public List<ExchangeStoreMetadata> ExchangeVssStores { get; set; }

        /// <summary>Name of the MAPI tree's root, the text of a MAPI root node; a task's MAPI paths are shown from it.</summary>
        public string MapiRoot
        {
            // A throwaway root node is built only to read its text.
            get { return new MAPIRootNode(null).Text; }
        }

        /// <summary>Set when the user changed the selection.</summary>
        public bool TaskModified { get; set; }

        public bool ShowHiddenFolders { get; set; }

        public bool ShowContextMenu
        {
            get { return tree.ContextMenuStrip != null; }
            set { tree.ContextMenuStrip = value ? menu : null; }
        }

        /// <summary>Setting it reloads the tree from there.</summary>
        public StartDir StartUpDirectory
        {
            get { return startUpDirectory; }
            set
            {
                startUpDirectory = value;
                LoadRoot();
            }
        }

        /// <summary>Setting it true shows the selection lists' state on the loaded nodes again; there is nothing to read back.</summary>
        public bool ForceResourcesRefresh
        {
            set
            {
                if (value)
                {
                    ShowChecks(tree.Nodes);
                }
            }
        }

        public bool CanGoBack
        {
            get { return back.Count > 0; }
        }

        public bool CanGoForward
        {
            get { return forward.Count > 0; }
        }

        public bool CanGoUp
        {
            // Top-level nodes have no parent, so going up stops at drives and groups.
            get { return tree.SelectedNode != null && tree.SelectedNode.Parent != null; }
        }

        public string GetSelectedPath()
        {
            Entry entry = tree.SelectedNode == null ? null : tree.SelectedNode.Tag as Entry;
            // No selection, or a group node with no path, gives the empty string.
            return entry == null || entry.Path == null ? string.Empty : entry.Path;
        }

        public void ClearHistory()
        {
            back.Clear();
            forward.Clear();
            Raise(OnHistoryChanged);
        }

        /// <summary>Opens the tree down to the folder or file and selects it; an unknown path does nothing.</summary>
        public void GoToFolder(string path)
        {
            // FindNode loads and expands each folder on the way down.
            TreeNode node = FindNode(path);
            if (node != null)
            {
                tree.SelectedNode = node;
            }
        }

        public void GoBack()
        {
            Step(back, forward);
        }

        public void GoForward()
        {
            Step(forward, back);
        }

        public void GoUp()
        {
            if (CanGoUp)
            {
                tree.SelectedNode = tree.SelectedNode.Parent;
            }
        }

        /// <summary>Reads the selected node's content again, or the whole tree when none is selected.</summary>
        public void RefreshSelected()
        {
            TreeNode node = tree.SelectedNode;
            if (node == null)
            {
                LoadRoot();
                return;
            }
            // Only folders are reloaded; other kinds keep their children.
            Entry entry = (Entry)node.Tag;
            if (entry.Kind == Kind.Folder)
            {
                // Putting the placeholder back makes LoadChildren treat the folder as unread: it
                // is read now when open, else on its next expand.
                node.Nodes.Clear();
                node.Nodes.Add(Dummy);
                if (node.IsExpanded)
                {
                    LoadChildren(node);
                }
            }
        }

        private void Step(List<string> from, List<string> to)
        {
            if (from.Count == 0)
            {
                return;
            }
            // Pops the top path and pushes the current selection onto the other list; e.g. with
            // back [C:\, C:\A] at C:\A\B, GoBack selects C:\A, leaving back [C:\] and forward
            // [C:\A\B].
            string path = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            to.Add(GetSelectedPath());
            navigating = true;
            try
            {
                // A path no longer in the tree leaves the selection as it is, though both lists
                // have changed.
                GoToFolder(path);
            }
            finally
            {
                // Reset in finally so a throw does not leave later selections unrecorded.
                navigating = false;
            }
            Raise(OnHistoryChanged);
        }

        private void LoadRoot()
        {
            tree.BeginUpdate();
            tree.Nodes.Clear();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // Skips drives that are not ready, such as empty removable ones, and RAM or
                // unknown drive types.
                if (drive.IsReady && drive.DriveType != DriveType.Ram && drive.DriveType != DriveType.Unknown)
                {
                    tree.Nodes.Add(NewNode(drive.Name, drive.RootDirectory.FullName, Kind.Folder));
                }
            }
            // Plugin groups are offered only when the host's profile type is not HomeUser.
            if (Resolve<UserProfileTypes>("GetUserProfileType") != UserProfileTypes.HomeUser)
            {
                AddPluginNodes();
            }
            tree.EndUpdate();
        }

        private void AddPluginNodes()
        {
            // Each Exchange group needs ActivateExchange and its backend; ActivateExchange is
            // invoked once per check.
            if (Resolve<bool>("ActivateExchange") && PluginConstants.ExchServBackend != null)
            {
                AddGroup(ResourceStrings.GetString("EXCHANGESERVER_TAB_TEXT"), PluginConstants.ExchServBackend.GetBackupItems(), Kind.Exchange);
            }
            if (Resolve<bool>("ActivateExchange") && PluginConstants.ExchangeVssBackend != null)
            {
                // VSS nodes take store names as their paths; ExchangeVssStores is matched on Name.
                AddGroup(ResourceStrings.GetString("EXCHANGEVSS_NODE"), PluginConstants.ExchangeVssBackend.GetBackupItems().ConvertAll(store => store.Name), Kind.ExchangeVss);
            }
            // Only active SQL Server plugins count; an empty list adds no group.
            List<string> sqlServers = new List<string>();
            if (PluginConstants.SqlServerPluginList != null)
            {
                foreach (SqlServerPlugin plugin in PluginConstants.SqlServerPluginList.Values)
                {
                    if (plugin.SqlServerConfig.Active)
                    {
                        sqlServers.Add(plugin.SqlServerConfig.ServerName);
                    }
                }
            }
            AddGroup(ResourceStrings.GetString("SQLSETTINGS_TAB_TEXT"), sqlServers, Kind.Sql);
            if (PluginConstants.SystemStateBackend != null)
            {
                List<string> items = PluginConstants.SystemStateBackend.GetBackupItems();
                // The NTDS folder under the Windows folder joins the System State items only on a
                // domain controller where it exists.
                string ntds = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "NTDS");
                if (Resolve<bool>("IsDomainController") && Directory.Exists(ntds))
                {
                    items.Add(ntds);
                }
                AddGroup(ResourceStrings.GetString("SYSTEMSTATE_NODE"), items, Kind.SystemState);
            }
        }

        private void AddGroup(string text, List<string> items, Kind kind)
        {
            if (items.Count == 0)
            {
                return;
            }
            TreeNode group = NewNode(text, null, Kind.Group);
            // NewNode gave the group a placeholder; it is removed because LoadChildren never loads
            // groups, so all their children are added here.
            group.Nodes.Clear();
            foreach (string item in items)
            {
                group.Nodes.Add(NewNode(item, item, kind));
            }
            tree.Nodes.Add(group);
        }

        private T Resolve<T>(string method)
        {
            // A missing method fails with a NullReferenceException, and a return value not of type
            // T with an InvalidCastException.
            return (T)host.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        private TreeNode NewNode(string text, string path, Kind kind)
        {
            TreeNode node = new TreeNode(text);
            node.Tag = new Entry { Kind = kind, Path = path };
            if (kind == Kind.Folder || kind == Kind.Group)
            {
                // The placeholder makes the node show an expander before its content is read.
                node.Nodes.Add(Dummy);
            }
            // updating keeps Tree_AfterCheck from handling a tick set from code; it is left false
            // afterwards.
            updating = true;
            node.Checked = IsSelected(node);
            updating = false;
            return node;
        }

        /// <summary>A folder's content is read, sorted by name, when it is first opened; unreadable folders stay empty.</summary>
        private void LoadChildren(TreeNode node)
        {
            Entry entry = (Entry)node.Tag;
            // Only folders whose single child is the placeholder are read; loaded folders,
            // including empty ones and those with one real child, return here.
            if (entry.Kind != Kind.Folder || node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
            {
                return;
            }
            List<TreeNode> children = new List<TreeNode>();
            try
            {
                DirectoryInfo dir = new DirectoryInfo(entry.Path);
                DirectoryInfo[] subs = dir.GetDirectories();
                FileInfo[] files = dir.GetFiles();
                // Sorted by name, ordinal and case-insensitive; folders come before files.
                Array.Sort(subs, (a, b) => StringComparer.OrdinalIgnoreCase.Compare(a.Name, b.Name));
                Array.Sort(files, (a, b) => StringComparer.OrdinalIgnoreCase.Compare(a.Name, b.Name));
                foreach (DirectoryInfo sub in subs)
                {
                    // Hidden entries appear only with ShowHiddenFolders, which applies to files
                    // too.
                    if (ShowHiddenFolders || (sub.Attributes & FileAttributes.Hidden) == 0)
                    {
                        children.Add(NewNode(sub.Name, sub.FullName, Kind.Folder));
                    }
                }
                foreach (FileInfo file in files)
                {
                    if (ShowHiddenFolders || (file.Attributes & FileAttributes.Hidden) == 0)
                    {
                        children.Add(NewNode(file.Name, file.FullName, Kind.File));
                    }
                }
            }
            catch (Exception e)
            {
                // Only IO, access and security errors are swallowed, leaving the folder with no
                // children until RefreshSelected; any other exception is rethrown.
                if (!(e is IOException || e is UnauthorizedAccessException || e is System.Security.SecurityException))
                {
                    throw;
                }
            }
            tree.BeginUpdate();
            // Clearing removes the placeholder before the real children go in.
            node.Nodes.Clear();
            node.Nodes.AddRange(children.ToArray());
            tree.EndUpdate();
        }

        private TreeNode FindNode(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string full;
            try
            {
                // Normalises relative parts and drops a trailing separator, so C:\Data\ and
                // C:\Data match; a malformed path gives null.
                full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            }
            catch (Exception e)
            {
                if (e is ArgumentException || e is NotSupportedException || e is PathTooLongException)
                {
                    return null;
                }
                throw;
            }
            TreeNodeCollection level = tree.Nodes;
            TreeNode found = null;
            while (true)
            {
                TreeNode next = null;
                foreach (TreeNode node in level)
                {
                    Entry entry = (Entry)node.Tag;
                    if (entry.Kind != Kind.Folder && entry.Kind != Kind.File)
                    {
                        continue;
                    }
                    // Trimmed on both sides, so a drive root C:\ compares as C:.
                    string nodePath = entry.Path.TrimEnd(Path.DirectorySeparatorChar);
                    if (string.Equals(nodePath, full, StringComparison.OrdinalIgnoreCase))
                    {
                        return node;
                    }
                    // Among nodes that contain the path, the one with the longest path is
                    // followed; e.g. for C:\Data\a.txt, C:\ is loaded and opened, then C:\Data,
                    // then C:\Data\a.txt matches.
                    if (IsUnder(full, entry.Path) && (next == null || nodePath.Length > ((Entry)next.Tag).Path.TrimEnd(Path.DirectorySeparatorChar).Length))
                    {
                        next = node;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                found = next;
                // Loading each folder on the way creates the next level's nodes; entries hidden by
                // ShowHiddenFolders are never found.
                LoadChildren(found);
                found.Expand();
                level = found.Nodes;
            }
        }

        private static bool IsUnder(string path, string folder)
        {
            // The trailing separator keeps C:\Data2 from counting as inside C:\Data, and a root
            // like C:\ is not given a second one.
            string prefix = folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
            return path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Ticked itself, or for files and folders, inside a ticked folder.</summary>
        private bool IsSelected(TreeNode node)
        {
            Entry entry = (Entry)node.Tag;
            switch (entry.Kind)
            {
                case Kind.Folder:
                case Kind.File:
                    foreach (ResourceItem item in Resources)
                    {
                        // A ticked file or folder with this path, or a ticked folder that holds
                        // it, compared case-insensitively.
                        if (string.Equals(item.Name, entry.Path, StringComparison.OrdinalIgnoreCase)
                            || (item.Type == ResourceType.Folder && IsUnder(entry.Path, item.Name)))
                        {
                            return true;
                        }
                    }
                    return false;
                case Kind.Group:
                    return false;
                case Kind.ExchangeVss:
                    return ExchangeVssStores.Exists(store => store.Name == entry.Path);
                default:
                    // Exchange, SQL and System State nodes are matched by their path string.
                    return ListOf(entry.Kind).Contains(entry.Path);
            }
        }

        private IList ListOf(Kind kind)
        {
            // Any kind but Exchange and Sql gets the System State list.
            return kind == Kind.Exchange ? ExchangeStoreResources : kind == Kind.Sql ? SqlServerResources : SystemStateResources;
        }

        private void ShowChecks(TreeNodeCollection nodes)
        {
            updating = true;
            try
            {
                foreach (TreeNode node in nodes)
                {
                    // Placeholders have no Tag and are skipped.
                    if (node.Tag != null)
                    {
                        node.Checked = IsSelected(node);
                        ShowChecks(node.Nodes);
                        // The nested call's finally cleared updating; it is set again before the
                        // next sibling is ticked.
                        updating = true;
                    }
                }
            }
            finally
            {
                updating = false;
            }
        }

        /// <summary>Group nodes take no tick, nor can a node be unticked inside a ticked folder.</summary>
        private void Tree_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            if (updating)
            {
                return;
            }
            Entry entry = (Entry)e.Node.Tag;
            // E.g. with C:\Data ticked, unticking C:\Data\a.txt is cancelled, as the folder's tick
            // covers it; groups never take a tick.
            e.Cancel = entry.Kind == Kind.Group || (e.Node.Checked && e.Node.Parent != null && e.Node.Parent.Checked);
        }

        private void Tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (updating)
            {
                return;
            }
            Entry entry = (Entry)e.Node.Tag;
            if (entry.Kind == Kind.Folder || entry.Kind == Kind.File)
            {
                ResourceItem item = new ResourceItem(entry.Path, entry.Kind == Kind.Folder ? ResourceType.Folder : ResourceType.File);
                // Removes entries equal to item and every entry inside this path, so a ticked
                // folder stands alone for its content and unticking a folder also drops what was
                // ticked inside it.
                Resources.RemoveAll(r => r.Equals(item) || IsUnder(r.Name, entry.Path));
                if (e.Node.Checked)
                {
                    Resources.Add(item);
                }
            }
            else if (entry.Kind == Kind.ExchangeVss)
            {
                ExchangeVssStores.RemoveAll(store => store.Name == entry.Path);
                if (e.Node.Checked)
                {
                    ExchangeVssStores.Add(new ExchangeStoreMetadata(entry.Path));
                }
            }
            else
            {
                IList list = ListOf(entry.Kind);
                // Removing first keeps the list free of duplicates; removing an absent path does
                // nothing.
                list.Remove(entry.Path);
                if (e.Node.Checked)
                {
                    list.Add(entry.Path);
                }
            }
            TaskModified = true;
            // Re-ticks the loaded descendants from the lists, so they follow the node's new state.
            ShowChecks(e.Node.Nodes);
        }

        private void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A user selection clears forward and pushes the previous path; the first selection
            // has none to push.
            if (!navigating)
            {
                forward.Clear();
                if (lastPath != null)
                {
                    back.Add(lastPath);
                }
                Raise(OnHistoryChanged);
            }
            lastPath = GetSelectedPath();
            // Copied to a local so the null check and the call see the same delegate.
            RefreshStatusUpdatedHandler handler = OnRefreshStatusUpdated;
            if (handler != null)
            {
                // The flag passed says whether the new node is a folder.
                handler(this, ((Entry)e.Node.Tag).Kind == Kind.Folder);
            }
            Raise(OnNodeChanged);
        }

        private static void Raise(FrameworkAction action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
