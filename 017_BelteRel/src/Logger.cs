using System;
using System.Collections.Generic;

namespace BelteRel
{
    /// <summary>
    /// One line of a log: when, what kind ("Error", "Warning", ...), where from, and the text.
    /// </summary>
    public class LogEntry
    {
        public DateTime Timestamp;
        public string Type;
        public string Source;
        public string Message;

        public LogEntry(string Type, string Source, string Message)
        {
            Timestamp = DateTime.Now;
            this.Type = Type;
            this.Source = Source;
            this.Message = Message;
        }

        public override string ToString()
        {
            return Timestamp.ToString("G") + "\t" + Type + "\t" + Source + "\t" + Message;
        }
    }

    /// <summary>
    /// A named, in-memory list of log entries; device threads add to it, so adds are locked.
    /// </summary>
    public class Logger
    {
        public string Name;
        public List<LogEntry> Entries = new List<LogEntry>();

        public Logger(string Name)
        {
            this.Name = Name;
        }

        public void AddLogEntry(string Type, string Source, string Message)
        {
            lock (Entries)
            {
                Entries.Add(new LogEntry(Type, Source, Message));
            }
        }
    }
}
