// Stand-in for the online backup web service: receives the files that the backup service uploads,
// which the web methods of BAWebService2 do not carry. POST /DalnoVanServices/Files?computer=NAME&
// path=SERVERPATH&created=UTC&changed=UTC with HTTP basic user name and password; the body is the file.
// Each upload becomes the file's next version (its data in USER/COMPUTER/PATH/NUMBER); the answer is its number.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace BAWebService
{
    public class FileReceiver
    {
        public const string Path = "/DalnoVanServices/Files";
        private readonly DataStore store;

        public FileReceiver(DataStore store)
        {
            this.store = store;
        }

        public void Receive(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string answer;
            try
            {
                string[] credentials = Encoding.UTF8.GetString(Convert.FromBase64String(
                    (request.Headers["Authorization"] ?? "Basic ").Substring("Basic ".Length))).Split(new[] { ':' }, 2);
                string computerName = request.QueryString["computer"];
                string path = request.QueryString["path"].Trim('\\');
                DateTime created = DateTime.Parse(request.QueryString["created"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                DateTime changed = DateTime.Parse(request.QueryString["changed"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                lock (store)
                {
                    XElement account = store.Authenticate(credentials[0], credentials.Length > 1 ? credentials[1] : null);
                    if (!account.Elements("computer").Any(c => DataStore.SameName((string)c.Attribute("name"), computerName)))
                    {
                        throw new SoapFault("Unknown computer " + computerName);
                    }
                    answer = Store(account, computerName, path, created, changed, request.InputStream).ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = ex is SoapFault ? 403 : 400;
                answer = ex.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private int Store(XElement account, string computerName, string path, DateTime created, DateTime changed, Stream body)
        {
            XDocument files = store.LoadFiles(account, computerName);
            XElement stored = files.Root.Elements("file").FirstOrDefault(f => DataStore.SameName((string)f.Attribute("path"), path));
            if (stored == null)
            {
                stored = new XElement("file", new XAttribute("path", path));
                files.Root.Add(stored);
            }
            int number = stored.Elements("version").Select(v => (int)v.Attribute("number")).DefaultIfEmpty(0).Max() + 1;
            string content = store.ContentPath(account, computerName, path, number);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(content));
            long size;
            using (FileStream file = File.Create(content))
            {
                body.CopyTo(file);
                size = file.Length;
            }
            stored.Add(new XElement("version", new XAttribute("number", number), new XAttribute("dateCreated", created),
                new XAttribute("dateChanged", changed), new XAttribute("size", size)));
            store.SaveFiles(account, computerName, files);
            return number;
        }
    }
}
