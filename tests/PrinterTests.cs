/*
 * Checks printing through CUPS: the -l printer listing, jobs handed to a named printer, and the
 * exit codes of printing errors. Printer names match regardless of case, and with -b names are
 * UTF-8 in Base64, both in the listing and in -p.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;
using static Pritadex.Tests.TestFiles;

namespace Pritadex.Tests
{
    // The printers PritadexLabel and PritadexOffice are added to CUPS by .ci/setup.
    public class PrinterTests
    {
        [Fact]
        public void ListShowsTheSortedPrinters()
        {
            int code;
            string output = Output(NewFolder(), out code, "-l");

            Assert.Equal(0, code);
            // The listing ends with a blank line.
            Assert.EndsWith(Environment.NewLine + Environment.NewLine, output);
            // The listing is XML whose Printer elements have a Name child, expected in
            // current-culture order.
            string[] names = XElement.Parse(output).Elements("Printer").Select(p => (string)p.Element("Name")).ToArray();
            Assert.Equal(names.OrderBy(n => n, StringComparer.CurrentCulture), names);
            Assert.Contains("PritadexLabel", names);
            Assert.Contains("PritadexOffice", names);

            output = Output(NewFolder(), out code, "-l", "-b");
            names = XElement.Parse(output).Elements("Printer").Select(p => Encoding.UTF8.GetString(Convert.FromBase64String((string)p.Element("Name")))).ToArray();
            Assert.Contains("PritadexOffice", names);
        }

        [Fact]
        public void PrintIsHandedToCups()
        {
            string folder = NewFolder();
            string report = Report(folder, "r.frx", "", Band("Text1", "Printed"));
            // lpstat -W all lists completed jobs too, so a job that finishes fast is still counted
            // before and after.
            int jobs = Program("lpstat", "-W all -o PritadexLabel").Split('\n', StringSplitOptions.RemoveEmptyEntries).Length;

            // Two copies make one job, so the two runs add two entries in all.
            Assert.Equal(0, Run("-r", report, "-t", "prt", "-p", "pritadexlabel", "-c", "2"));
            Assert.Equal(0, Run("-r", report, "-t", "prt", "-p", Convert.ToBase64String(Encoding.UTF8.GetBytes("PRITADEXLABEL")), "-b"));

            Assert.Equal(jobs + 2, Program("lpstat", "-W all -o PritadexLabel").Split('\n', StringSplitOptions.RemoveEmptyEntries).Length);
        }

        [Fact]
        public void PrintErrorsGiveTheirExitCodes()
        {
            string folder = NewFolder();
            string report = Report(folder, "r.frx", "", Band("Text1", "Printed"));

            // An unknown printer and no printer both give 71.
            Assert.Equal(71, Run("-r", report, "-t", "prt", "-p", "NoSuchPrinter"));
            Assert.Equal(71, Run("-r", report, "-t", "prt"));
            // "%%%" is not valid Base64, so -b decoding fails with 41.
            Assert.Equal(41, Run("-r", report, "-t", "prt", "-p", "%%%", "-b"));
            // A copy count beyond the Int32 range gives 51.
            Assert.Equal(51, Run("-r", report, "-t", "prt", "-p", "PritadexLabel", "-c", "99999999999"));
        }
    }
}
