/*
 * Checks that bad command lines make Main return the expected exit codes and that an empty command
 * line prints the usage text, running Main in-process through the shared helpers.
 */
using System.IO;
using Xunit;
using static Pritadex.Tests.TestFiles;

namespace Pritadex.Tests
{
    public class ArgumentTests
    {
        [Fact]
        public void ArgumentErrorsGiveTheirExitCodes()
        {
            string folder = NewFolder();
            string report = Report(folder, "r.frx", "", Band("Text1", "Hello"));
            string profile = Path.Combine(folder, "p.json");
            File.WriteAllText(profile, "{\"ReportFile\": \"r.frx\"}");

            // A missing profile file gives 21, but a profile whose folder is missing gives 31.
            Assert.Equal(21, Run("-j", Path.Combine(folder, "missing.json")));
            Assert.Equal(31, Run("-j", Path.Combine(folder, "missing", "p.json")));
            Assert.Equal(21, Run("--report", Path.Combine(folder, "missing.frx")));
            // Each run below gives 61: an unknown type, -j together with -r, a stray word, an
            // unknown flag, -e without a value, and no report at all.
            Assert.Equal(61, Run("-r", report, "-t", "doc"));
            Assert.Equal(61, Run("-j", profile, "-r", report));
            Assert.Equal(61, Run("-r", report, "extra"));
            Assert.Equal(61, Run("-r", report, "-x"));
            Assert.Equal(61, Run("-r", report, "-e"));
            Assert.Equal(61, Run("-t", "pdf"));
            // An export file in a folder that does not exist gives 11.
            Assert.Equal(11, Run("-r", report, "-e", Path.Combine(folder, "missing", "out.pdf")));
        }

        [Fact]
        public void EmptyCommandLinePrintsTheUsage()
        {
            int code;
            // Run with no arguments in a fresh folder, capturing what is printed.
            string output = Output(NewFolder(), out code);

            Assert.Equal(81, code);
            Assert.Contains("--json", output);
            Assert.Contains("Export file type: pdf xlsx docx", output);
        }
    }
}
