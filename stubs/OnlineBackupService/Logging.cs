// Part of the stand-in for the local backup service: its event log, kept in Logs.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    internal class Logging : RemoteObject, ILogging
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<LogEntry>), new XmlRootAttribute("Logs"));
        private readonly string path;
        private readonly List<LogEntry> entries;

        public Logging(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    entries = (List<LogEntry>)serializer.Deserialize(stream);
                }
            }
            else
            {
                entries = new List<LogEntry>();
            }
        }

        public void LogError(string message, Exception exception)
        {
            Add("Error", message, exception);
        }

        public void LogError(Exception exception)
        {
            Add("Error", exception.Message, exception);
        }

        public void LogWarning(string message, Exception exception)
        {
            Add("Warning", message, exception);
        }

        public void LogInformation(string message)
        {
            Add("Information", message, null);
        }

        private void Add(string severity, string message, Exception exception)
        {
            lock (entries)
            {
                entries.Add(new LogEntry
                {
                    Date = DateTime.Now,
                    Severity = severity,
                    Message = message,
                    Exception = exception == null ? null : exception.ToString()
                });
                using (FileStream stream = File.Create(path))
                {
                    serializer.Serialize(stream, entries);
                }
            }
        }
    }

    public class LogEntry
    {
        public DateTime Date { get; set; }

        public string Severity { get; set; }

        public string Message { get; set; }

        public string Exception { get; set; }
    }
}
