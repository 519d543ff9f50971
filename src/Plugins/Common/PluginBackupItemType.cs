namespace DalnoVan.Plugins.Common
{
    /// <summary>
    /// Kinds of node in a plugin's tree of backup items (the MAPI mailbox tree).
    /// </summary>
    public enum PluginBackupItemType
    {
        MAPIRoot,
        MAPIMailboxStoresRoot,
        MAPIMailboxStore,
        MAPIMailbox,
        MAPIPublicFoldersRoot,
        MAPIPublicMailbox,
        MAPIFolder,
        MAPIMessage,
        MAPIAttachment
    }
}
