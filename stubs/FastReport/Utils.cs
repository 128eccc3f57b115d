// Stand-in for FastReport.Utils (part of the reporting engine's stand-in): units, settings, the
// registry of connection classes and the exception of a report that can't be read.
using System;
using System.Collections.Generic;
using FastReport.Data;

namespace FastReport.Utils
{
    public static class Units
    {
        public const float Millimeters = 3.78f;
        public const float Centimeters = 37.8f;
    }

    public class ReportSettings
    {
        public bool ShowProgress { get; set; } = true;
    }

    public static class Config
    {
        public static ReportSettings ReportSettings { get; } = new ReportSettings();
    }

    public static class RegisteredObjects
    {
        private static readonly Dictionary<string, Type> connections = new Dictionary<string, Type>()
        {
            { nameof(XmlDataConnection), typeof(XmlDataConnection) }
        };

        // Registers a connection class, so that a report can create it from its element.
        public static void AddConnection(Type type, string text)
        {
            lock (connections)
            {
                connections[type.Name] = type;
            }
        }

        internal static Type FindConnection(string name)
        {
            lock (connections)
            {
                Type type;
                return connections.TryGetValue(name, out type) ? type : null;
            }
        }
    }

    public class FileFormatException : Exception
    {
        public FileFormatException(string message) : base(message)
        {
        }
    }
}
