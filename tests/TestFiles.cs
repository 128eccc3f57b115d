// What the tests share: a folder of their own for each test's files, reports written from their
// parts, and runs of the program's Main or of an outside program.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pritadex.Tests
{
    static class TestFiles
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pritadex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        // An .frx report with the given dictionary entries and bands.
        public static string Report(string folder, string name, string dictionary, string bands)
        {
            string file = Path.Combine(folder, name);
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Report>\n<Dictionary>" + dictionary + "</Dictionary>\n<ReportPage Name=\"Page1\">" + bands + "</ReportPage>\n</Report>");
            return file;
        }

        // A band of one text object.
        public static string Band(string name, string text, string font = "DejaVu Sans, 10pt", string dataSource = "")
        {
            return "<DataBand Name=\"Band" + name + "\" Height=\"30\"" + (dataSource.Length > 0 ? " DataSource=\"" + dataSource + "\"" : "") + "><TextObject Name=\"" + name + "\" Width=\"500\" Height=\"20\" Text=\"" + text + "\" Font=\"" + font + "\"/></DataBand>";
        }

        // The printed lines, read back from a JSON export.
        public static string[] Lines(string file)
        {
            return JObject.Parse(File.ReadAllText(file))["Pages"].SelectMany(page => page.Values<string>()).ToArray();
        }

        public static int Run(params string[] args)
        {
            return pritadex.Main(args);
        }

        // Runs Main in the given folder, and gives back what it printed.
        public static string Output(string folder, out int code, params string[] args)
        {
            TextWriter console = Console.Out;
            string currentDirectory = Environment.CurrentDirectory;
            StringWriter output = new StringWriter();
            try
            {
                Console.SetOut(output);
                Environment.CurrentDirectory = folder;
                code = Run(args);
            }
            finally
            {
                Console.SetOut(console);
                Environment.CurrentDirectory = currentDirectory;
            }
            return output.ToString();
        }

        public static string Program(string file, string arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true, UseShellExecute = false };
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
