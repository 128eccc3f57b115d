/*
 * Checks exports: the format and content of every file type, the default output path, profile
 * parameters, RTF reports, automatic barcode types, font fallback, image resolution, multi-page
 * TIFF and the -u PDF route. Tests write a small report into a new folder, run Main, then read the
 * result back with a tool suited to the format: pdftotext, the zip entries of package formats,
 * System.Drawing for images, or the file's plain text. JSON exports are read through Lines, which
 * flattens each page's printed strings.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;
using static Pritadex.Tests.TestFiles;

namespace Pritadex.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// A string parameter Title set to Hello, so a text of "Title: [Title]" prints "Title:
        /// Hello".
        /// </summary>
        private const string TitleParameter = "<Parameter Name=\"Title\" DataType=\"System.String\" Expression=\"Hello\"/>";

        [Fact]
        public void EachTypeIsWrittenInItsFormat()
        {
            string folder = NewFolder();
            string report = Report(folder, "r.frx", TitleParameter, Band("Text1", "Title: [Title]"));
            foreach (string type in new[] { "pdf", "xlsx", "docx", "rtf", "odt", "ods", "html", "xml", "json", "xps", "svg", "png", "jpg", "tif" })
            {
                string file = Path.Combine(folder, "out." + type);
                Assert.Equal(0, Run("-r", report, "-t", type, "-e", file));
                string text;
                switch (type)
                {
                    case "pdf":
                        // The "-" makes pdftotext write the text to standard output, which Program
                        // returns.
                        text = Program("pdftotext", file + " -");
                        break;
                    case "xlsx":
                    case "docx":
                    case "odt":
                    case "ods":
                    case "xps":
                        // These formats are zip packages; concatenating every entry lets Contains
                        // find the text in whichever part holds it, and embedded .ttf fonts are
                        // skipped as binary.
                        using (ZipArchive zip = ZipFile.OpenRead(file))
                        {
                            text = string.Concat(zip.Entries.Where(e => !e.Name.EndsWith(".ttf")).Select(e => new StreamReader(e.Open()).ReadToEnd()));
                        }
                        break;
                    case "png":
                    case "jpg":
                    case "tif":
                        // Images hold no text, so only width and format are checked, then continue
                        // skips the text assertion. A4 is 210 mm wide: 210 / 25.4 × 203 ≈ 1678.3,
                        // giving 1678 pixels.
                        using (Image image = Image.FromFile(file))
                        {
                            // An A4 page at the default 203 dpi.
                            Assert.Equal(1678, image.Width);
                            Assert.Equal(type == "png" ? ImageFormat.Png : type == "jpg" ? ImageFormat.Jpeg : ImageFormat.Tiff, image.RawFormat);
                        }
                        continue;
                    default:
                        // html, xml, json, rtf and svg are read as text; the plain ASCII phrase
                        // appears literally in each.
                        text = File.ReadAllText(file);
                        break;
                }
                // The message carries the type and the extracted text, so a failure shows which
                // format lost it.
                Assert.True(text.Contains("Title: Hello"), type + ": " + text);
            }
        }

        [Fact]
        public void WithoutExportFileTheOutputLandsInTheCurrentFolder()
        {
            string folder = NewFolder();
            string current = NewFolder();
            string report = Report(folder, "sales.frx", TitleParameter, Band("Text1", "[Title]"));
            int code;

            // No -e is given, so the file is named after the report, sales.frx giving sales.json,
            // in the current folder.
            Output(current, out code, "-r", report, "-t", "json");

            Assert.Equal(0, code);
            Assert.Equal(new[] { "Hello" }, Lines(Path.Combine(current, "sales.json")));
        }

        [Fact]
        public void ProfileParametersChangeWhatIsPrinted()
        {
            string folder = NewFolder();
            // Count's expression refers to Size, declared after it, and still prints 3.
            Report(folder, "r.frx", TitleParameter + "<Parameter Name=\"Quoted\" Expression=\"x\"/><Parameter Name=\"Count\" DataType=\"System.Int32\" Expression=\"[Size]\"/><Parameter Name=\"Size\" DataType=\"System.Int32\" Expression=\"3\"/>",
                Band("Text1", "[Title]") + Band("Text2", "[Quoted]") + Band("Text3", "[Count]"));
            // A string parameter becomes a quoted literal, so its brackets are printed as they are.
            string profile = Path.Combine(folder, "p.json");
            // The profile's "title" matches the report's Title despite the case difference; Quoted
            // arrives already in quotes and prints once without them, not quoted again.
            File.WriteAllText(profile, "{\"ReportFile\": \"r.frx\", \"Parameters\": [{\"Name\": \"title\", \"Expression\": \"Count is [Count]\"}, {\"Name\": \"Quoted\", \"Expression\": \"\\\"Already quoted\\\"\"}]}");
            string output = Path.Combine(folder, "out.json");

            Assert.Equal(0, Run("-j", profile, "-t", "json", "-e", output));
            Assert.Equal(new[] { "Count is [Count]", "Already quoted", "3" }, Lines(output));

            // Unparsable profile JSON gives exit code 1.
            File.WriteAllText(profile, "not json");
            Assert.Equal(1, Run("-j", profile, "-t", "json", "-e", output));
            // A profile naming a missing report also gives 1, unlike a missing report given with
            // --report, which gives 21.
            File.WriteAllText(profile, "{\"ReportFile\": \"missing.frx\"}");
            Assert.Equal(1, Run("-j", profile, "-t", "json", "-e", output));
        }

        [Fact]
        public void RtfProfilePrintsTheDocument()
        {
            string folder = NewFolder();
            // An RTF document used directly as the report, with a bold run, a paragraph break and
            // two escaped characters.
            File.WriteAllText(Path.Combine(folder, "letter.rtf"), "{\\rtf1\\ansi{\\fonttbl{\\f0 Arial;}}\\f0 Dear \\b reader\\b0,\\par Second line \\u1055?\\'e9}");
            string profile = Path.Combine(folder, "p.json");
            File.WriteAllText(profile, "{\"ReportFile\": \"letter.rtf\", \"ReportType\": \"RTF\", \"RtfWidth\": 120, \"RtfHeight\": 0}");
            string output = Path.Combine(folder, "out.json");

            Assert.Equal(0, Run("-j", profile, "-t", "json", "-e", output));

            // The bold run joins its line unbroken, \par starts the second line, and the escapes
            // come out as the characters shown.
            Assert.Equal(new[] { "Dear reader,", "Second line Пé" }, Lines(output));
        }

        [Fact]
        public void AutoBarcodeTakesTheTypeOfAValidText()
        {
            string folder = NewFolder();
            // The first three are valid EAN-13, EAN-8 and UPC-A numbers; the fourth differs from
            // the first only in its last digit, so its check digit fails, and 12345 fits none of
            // them.
            string[] texts = { "4006381333931", "96385074", "036000291452", "4006381333932", "12345" };
            string report = Report(folder, "r.frx", "", string.Concat(texts.Select((text, i) => "<DataBand Name=\"Band" + i + "\"><BarcodeObject Name=\"Barcode" + i + "\" Text=\"" + text + "\" Barcode=\"Code128\"/></DataBand>")));
            string output = Path.Combine(folder, "out.json");

            // With -a each valid text takes its own barcode type, and the others keep Code128.
            Assert.Equal(0, Run("-r", report, "-t", "json", "-e", output, "-a"));
            Assert.Equal(new[] { "EAN13 4006381333931", "EAN8 96385074", "UPC-A 036000291452", "Code128 4006381333932", "Code128 12345" }, Lines(output));

            // Without -a every barcode keeps the Code128 the report gives it.
            Assert.Equal(0, Run("-r", report, "-t", "json", "-e", output));
            Assert.All(Lines(output), line => Assert.StartsWith("Code128 ", line));
        }

        [Fact]
        public void MissingFontFallsBackToDejaVuSerif()
        {
            string folder = NewFolder();
            // The first font is not installed, so it has to fall back; the second exists and must
            // be kept.
            string report = Report(folder, "r.frx", "", Band("Text1", "Song", "方正书宋_GBK, 12pt") + Band("Text2", "Sans", "DejaVu Sans, 10pt"));
            string output = Path.Combine(folder, "out.html");

            Assert.Equal(0, Run("-r", report, "-t", "html", "-e", output));

            string html = File.ReadAllText(output);
            // The fallback keeps the original 12pt size.
            Assert.Contains("font-family: 'DejaVu Serif'; font-size: 12pt\">Song", html);
            Assert.Contains("font-family: 'DejaVu Sans'; font-size: 10pt\">Sans", html);
        }

        [Fact]
        public void DpiSetsTheImageResolutionAndTiffHoldsEachPage()
        {
            string folder = NewFolder();
            string report = Report(folder, "r.frx", "", Band("Text1", "Hello"));
            string output = Path.Combine(folder, "out.png");

            // At 300 dpi the A4 width is 210 / 25.4 × 300 ≈ 2480.3, giving 2480 pixels.
            Assert.Equal(0, Run("-r", report, "-t", "png", "-d", "300", "-e", output));
            using (Image image = Image.FromFile(output))
            {
                Assert.Equal(2480, image.Width);
                Assert.Equal(300, Math.Round(image.HorizontalResolution));
            }

            // A dpi of 801 is not applied: the width stays the 1678 of the default 203 dpi.
            Assert.Equal(0, Run("-r", report, "-t", "png", "-d", "801", "-e", output));
            using (Image image = Image.FromFile(output))
            {
                Assert.Equal(1678, image.Width);
            }

            // Each page of the report is a frame of the TIFF.
            File.WriteAllText(report, File.ReadAllText(report).Replace("</Report>", "<ReportPage Name=\"Page2\">" + Band("Text2", "Second") + "</ReportPage></Report>"));
            output = Path.Combine(folder, "out.tif");
            // At 50 dpi: 210 / 25.4 × 50 ≈ 413.4, giving 413 pixels.
            Assert.Equal(0, Run("-r", report, "-t", "tif", "-d", "50", "-e", output));
            using (Image image = Image.FromFile(output))
            {
                Assert.Equal(2, image.GetFrameCount(FrameDimension.Page));
                Assert.Equal(413, image.Width);
            }
        }

        [Fact]
        public void Utf8PdfGoesThroughXps()
        {
            string folder = NewFolder();
            string report = Report(folder, "r.frx", "", Band("Text1", "Привет"));
            string output = Path.Combine(folder, "out.pdf");

            // With -u the Cyrillic text can be extracted from the PDF.
            Assert.Equal(0, Run("-r", report, "-t", "pdf", "-u", "-e", output));
            Assert.Contains("Привет", Program("pdftotext", output + " -"));

            Assert.Equal(0, Run("-r", report, "-t", "pdf", "-e", output));
            // Without -u the same text is not found by pdftotext.
            Assert.DoesNotContain("Привет", Program("pdftotext", output + " -"));
        }
    }
}
