// Part of the stand-in for the local backup service: its event log, kept in Logs.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DalnoVan.Known.Objects;
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    internal class Logging : RemoteObject, ILogging
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<LogEvent>), new XmlRootAttribute("Logs"));
        private readonly string path;
        private readonly List<LogEvent> entries;

        public Logging(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    entries = (List<LogEvent>)serializer.Deserialize(stream);
                }
            }
            else
            {
                entries = new List<LogEvent>();
            }
        }

        public event DalnoVan.Known.Objects.Framework.Action LogQueueChanged;

        public void LogError(string message, Exception exception)
        {
            Add(Severity.Error, message, exception);
        }

        public void LogError(Exception exception)
        {
            Add(Severity.Error, exception.Message, exception);
        }

        public void LogWarning(string message, Exception exception)
        {
            Add(Severity.Warning, message, exception);
        }

        public void LogInformation(string message)
        {
            Add(Severity.Information, message, null);
        }

        public List<LogEvent> GetItems()
        {
            lock (entries)
            {
                return new List<LogEvent>(entries);
            }
        }

        public void RemoveLog(LogEvent logEvent)
        {
            lock (entries)
            {
                entries.RemoveAll(e => e.EventDate == logEvent.EventDate && e.Severity == logEvent.Severity && e.Message == logEvent.Message);
            }
        }

        public void Save()
        {
            lock (entries)
            {
                Write();
            }
            Changed();
        }

        private void Add(Severity severity, string message, Exception exception)
        {
            lock (entries)
            {
                entries.Add(new LogEvent
                {
                    EventDate = DateTime.Now,
                    Severity = severity,
                    Message = message,
                    Exception = exception == null ? null : exception.ToString()
                });
                Write();
            }
            Changed();
        }

        private void Write()
        {
            using (FileStream stream = File.Create(path))
            {
                serializer.Serialize(stream, entries);
            }
        }

        private void Changed()
        {
            DalnoVan.Known.Objects.Framework.Action handler = LogQueueChanged;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
