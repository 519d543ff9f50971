// Part of the stand-in for the local backup service: sends a file to the backup server stand-in
// (POST Files beside the web service's address, the account's user name and password as HTTP basic
// credentials), where it becomes the file's next version, and asks the server whether it still holds it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;

namespace OnlineBackupService
{
    internal class ServerFiles
    {
        private readonly Uri filesUrl;
        private readonly string authorization;
        private readonly string computerName;

        public ServerFiles(string webref, string userName, string password, string computerName)
        {
            filesUrl = new Uri(new Uri(webref), "Files");
            authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
            this.computerName = computerName;
        }

        /// <summary>
        /// The path a local file has on the server: "C:\Docs\a.txt" is "C_ROOT\Docs\a.txt"; without
        /// drive letters, as on Linux, the root is drive C (as MONO_IOMAP takes "C:\"), "/tmp/a" is
        /// "C_ROOT\tmp\a".
        /// </summary>
        public static string ServerPath(string localPath)
        {
            string path = Path.GetFullPath(localPath).Replace('/', '\\');
            if (path.Length > 1 && path[1] == ':')
            {
                return char.ToUpperInvariant(path[0]) + "_ROOT" + path.Substring(2).TrimEnd('\\');
            }
            return "C_ROOT" + path.TrimEnd('\\');
        }

        /// <summary>
        /// Whether the server still holds a version of the file as last changed: one deleted in
        /// Online storage since it was stored is stored again.
        /// </summary>
        public bool Holds(FileInfo file)
        {
            string path = ServerPath(file.FullName);
            RemoteFile stored = CommunicationService.Service.GetFiles(path.Substring(0, path.LastIndexOf('\\')), computerName)
                .FirstOrDefault(f => string.Equals(f.fullName, computerName + @"\" + path, StringComparison.OrdinalIgnoreCase));
            return stored != null && stored.versions.Any(v => v.dateChanged.ToUniversalTime() == file.LastWriteTimeUtc);
        }

        /// <summary>Copies the stream; progress gets the bytes copied so far.</summary>
        public static void Copy(Stream input, Stream output, Action<long> progress)
        {
            byte[] buffer = new byte[65536];
            long copied = 0;
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
                copied += read;
                progress(copied);
            }
        }

        /// <summary>
        /// Uploads the file; progress gets the bytes sent so far. Returns the number of the stored version.
        /// </summary>
        public int Store(FileInfo file, Action<long> progress)
        {
            string query = "?computer=" + Uri.EscapeDataString(computerName)
                + "&path=" + Uri.EscapeDataString(ServerPath(file.FullName))
                + "&created=" + Uri.EscapeDataString(file.CreationTimeUtc.ToString("o", CultureInfo.InvariantCulture))
                + "&changed=" + Uri.EscapeDataString(file.LastWriteTimeUtc.ToString("o", CultureInfo.InvariantCulture));
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(filesUrl + query);
            request.Method = "POST";
            request.Headers[HttpRequestHeader.Authorization] = authorization;
            request.ContentType = "application/octet-stream";
            request.AllowWriteStreamBuffering = false;
            using (FileStream input = file.OpenRead())
            {
                request.ContentLength = input.Length;
                using (Stream output = request.GetRequestStream())
                {
                    Copy(input, output, progress);
                }
            }
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    return int.Parse(reader.ReadToEnd(), CultureInfo.InvariantCulture);
                }
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                {
                    throw;
                }
                using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    throw new WebException(reader.ReadToEnd(), ex);
                }
            }
        }
    }
}
