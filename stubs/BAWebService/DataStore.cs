// Stand-in for the online backup web service: its storage, a data folder holding accounts.xml (accounts,
// their computers, language, encryption key hash, active flag and status) and, per account and computer,
// USER/COMPUTER.xml with the stored files and their versions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace BAWebService
{
    public class DataStore
    {
        private readonly string folder;
        private XDocument accounts;

        /// <summary>Folder size calculations per "user|computer", kept in memory only.</summary>
        public readonly Dictionary<string, DalnoVan.WebService.BAService.FolderSizeCalculationResult> SizeJobs =
            new Dictionary<string, DalnoVan.WebService.BAService.FolderSizeCalculationResult>();

        public DataStore(string folder)
        {
            this.folder = folder;
        }

        private string AccountsPath
        {
            get { return Path.Combine(folder, "accounts.xml"); }
        }

        /// <summary>
        /// Reads accounts.xml again and returns the account of that user name (any case) when the
        /// password matches.
        /// </summary>
        public XElement Authenticate(string userName, string password)
        {
            accounts = XDocument.Load(AccountsPath);
            XElement account = accounts.Root.Elements("account").FirstOrDefault(a => SameName((string)a.Attribute("userName"), userName));
            if (account == null)
            {
                throw new SoapFault("BAWS015001: Unknown user name");
            }
            if ((string)account.Attribute("password") != password)
            {
                throw new SoapFault("BAWS015002: Wrong password");
            }
            return account;
        }

        public void SaveAccounts()
        {
            accounts.Save(AccountsPath);
        }

        /// <summary>Files of one computer of an account: &lt;files&gt;&lt;file path&gt;&lt;version .../&gt;.</summary>
        public XDocument LoadFiles(XElement account, string computerName)
        {
            string path = FilesPath(account, computerName);
            return File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("files"));
        }

        public void SaveFiles(XElement account, string computerName, XDocument files)
        {
            string path = FilesPath(account, computerName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            files.Save(path);
        }

        public void DeleteFiles(XElement account, string computerName)
        {
            File.Delete(FilesPath(account, computerName));
        }

        /// <summary>
        /// Where the data of one version of a stored file is kept: USER/COMPUTER/path/NUMBER.
        /// </summary>
        public string ContentPath(XElement account, string computerName, string path, int versionNumber)
        {
            string folderPath = Path.Combine(Path.Combine(folder, (string)account.Attribute("userName")), computerName);
            foreach (string part in path.Split('\\'))
            {
                folderPath = Path.Combine(folderPath, part);
            }
            return Path.Combine(folderPath, versionNumber.ToString());
        }

        private string FilesPath(XElement account, string computerName)
        {
            return Path.Combine(Path.Combine(folder, (string)account.Attribute("userName")), computerName + ".xml");
        }

        public static bool SameName(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
