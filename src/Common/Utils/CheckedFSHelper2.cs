/*
 * Keeps a list of selected folder paths in compact form, where a listed folder stands for itself
 * and every folder below it. Activating adds a folder, and whenever all visible siblings are then
 * listed, folds them into their parent, level by level. Deactivating drops the folder and its
 * listed descendants, and below a listed ancestor splits that ancestor into the remaining
 * siblings. Every change is made in place on the caller's ArrayList, and the sets of children come
 * from the live file system through GetFolderItems.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using DalnoVan.Common.Scheduler;

namespace DalnoVan.Common.Utils
{
    public class CheckedFSHelper2
    {
        /// <summary>
        /// Any exception from the existence check yields false.
        /// </summary>
        public static bool CanActivateFolder( string folder )
        {
            bool result = false;
            try
            {
                result = Directory.Exists( folder );

            }
            catch
            {
                
            }

			return result;
		}

		/// <summary>
		/// True when some strict ancestor of folderPath is listed; the path itself is not compared.
		/// With the list ["C:\A"], the path "C:\A\b\c" checks "C:\A\b", which is not listed, then
		/// "C:\A", which is, giving true.
		/// </summary>
		public static bool IsPathActive(ArrayList resources, string folderPath)
		{
			bool isPathActive = false;
			if (!Directory.Exists(folderPath))
			{
				return isPathActive;
			}

			DirectoryInfo pathName = new DirectoryInfo(folderPath);
			if (pathName.Parent == null)
			{
				return isPathActive;
			}
			else
			{
				string parentPath = pathName.Parent.FullName;
				if (resources.IndexOf(parentPath) == -1)
				{
					isPathActive = IsPathActive(resources, parentPath);
				}
				else
				{
					isPathActive = true;
				}
			}

			return isPathActive;
		}

		public static bool IsFolderPathActive(ArrayList resources, string resource)
		{
			if (!Directory.Exists(resource))
				return false;

			foreach (string resourceName in resources)
			{
				// These are plain prefix tests in both directions, so an entry above or below
				// resource counts, as does an entry that only shares leading characters, such as
				// "C:\AB" against "C:\A".
				if (resourceName.StartsWith(resource))
					return true;
				if (resource.StartsWith(resourceName))
					return true;
			}
			return false;
		}
		
		
		private static void AddFolderRecurcivelly( ArrayList resources, string folderName )
        {
            if (resources.IndexOf( folderName ) == -1)
                resources.Add( folderName );
            bool bCanInvert = true;

            DirectoryInfo pathName = new DirectoryInfo( folderName );
            if( pathName.Parent == null )
                return;

            // Folding example: with "P\a" listed and "P\b" added, both children of P are listed,
            // so they are removed, P is added, and the same test repeats one level up.
            foreach( string FolderItem in GetFolderItems( pathName.Parent.FullName ) )
            {
                if( resources.IndexOf( FolderItem ) == -1 )
                {
                    bCanInvert = false;
                    break;
                }
            }

            if( bCanInvert )
            {
                RemoveSubFoldersFromFolder( resources, pathName.Parent.FullName );
                AddFolderRecurcivelly( resources, pathName.Parent.FullName );
            }
        }

        public static void ActivateFolder( ArrayList resources, string folder )
        {
			AddFolderRecurcivelly( resources, folder );
		}

        public static void DeactivateFolder( ArrayList resources, string folder )
        {
			// A folder that is not listed itself may have listed descendants, which go first;
			// RemoveFolderRecurcivelly then walks up to split a covering ancestor. A listed folder
			// only loses itself and its subtree.
			if (resources.IndexOf(folder) == -1)
			{
				RemoveSubFoldersFromFolder(resources, folder);
				RemoveFolderRecurcivelly(resources, folder);
				return;
			}
			else
			{
				RemoveSubFoldersFromFolder(resources, folder);
			}
        }

        /// <summary>
        /// True only when no visible child of parentFolder is listed, which includes a folder with
        /// no visible children.
        /// </summary>
        public static bool CanInvertFolders( ArrayList resources, string parentFolder )
        {
            bool bCanInvert = true;
            foreach( string FolderItem in GetFolderItems( parentFolder ) )
            {
                if( resources.IndexOf( FolderItem ) != -1 )
                {
                    bCanInvert = false;
                    break;
                }
            }

            return bCanInvert;
        }

        /// <summary>
        /// Walks up until a listed ancestor is removed, or to the root. Where no sibling is listed, all
        /// siblings except the removed path are added, so they stay selected.
        /// </summary>
        public static void RemoveFolderRecurcivelly( ArrayList resources, string folderName ) // remove folders from selected
        {
			if (String.IsNullOrEmpty(folderName))
				return;

			DirectoryInfo pathName = new DirectoryInfo(folderName);
            if (pathName.Parent == null)
                return;

            string parentPath = pathName.Parent.FullName;

            // Example with ["C:\A"] and "C:\A\b\c" removed. At "C:\A\b" nothing is listed, so the
            // siblings of c are added and the walk goes up. "C:\A" is listed, so it is removed,
            // the siblings of b are added, and the walk stops.
            bool parentWasListed = resources.IndexOf(parentPath) != -1;
            if (parentWasListed)
                resources.Remove(parentPath);

            if (CanInvertFolders(resources, parentPath))
            {
                foreach (string FolderItem in GetFolderItems(parentPath))
                {
                    // An exact string match with folderName keeps the removed path out, and
                    // entries already listed are not added twice.
                    if (FolderItem != folderName && resources.IndexOf(FolderItem) == -1)
                        resources.Add(FolderItem);
                }
            }

            if (!parentWasListed)
                RemoveFolderRecurcivelly(resources, parentPath);
        }

        /// <summary>
        /// Removes the folder itself and every entry below it. "C:\A" removes "C:\A" and
        /// "C:\A\b" but not "C:\AB". The same list instance is refilled.
        /// </summary>
        public static void RemoveSubFoldersFromFolder( ArrayList resources, string FolderName )
        {
            ArrayList result = new ArrayList();
            for( int i = 0; i <= (resources.Count - 1); i++ )
            {
                string folder = (string)resources[ i ];
                // Trimming the argument and then appending one separator gives "C:\A" and "C:\A\"
                // the same descendant prefix.
                if( folder != FolderName && !folder.StartsWith( FolderName.TrimEnd( Path.DirectorySeparatorChar ) + Path.DirectorySeparatorChar, StringComparison.Ordinal ) )
                    result.Add( folder );

            }
            resources.Clear();
            resources.AddRange( result );
            return;
        }

        public static ArrayList GetFolderItems( string folderName )
        {
            ArrayList array = new ArrayList();

            // Throws when the folder is missing or unreadable, and every caller above lets that
            // propagate.
            string[] dirs = Directory.GetDirectories( folderName );
            foreach( string dir in dirs )
            {
                ScheduleTask currentTask = DalnoVan.Known.Objects.Framework.Singleton<SchedulerService>.Instance.CurrentTask;
                // && binds before ||, so a hidden folder is kept only when the current scheduler
                // task shows hidden files, while a folder that is not hidden is always kept.
                if( currentTask != null && currentTask.ShowHiddenFiles || ( File.GetAttributes( dir ) & FileAttributes.Hidden ) != FileAttributes.Hidden )
                    array.Add( dir );
            }
            return array;
        }      
    }
}
