// Part of the stand-in for the local backup service: its backup engine; backups and restores come
// with later work.
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    internal class Backuper : RemoteObject, IBackuper
    {
    }
}
