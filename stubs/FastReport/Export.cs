// Stand-in for FastReport's exports (part of the reporting engine's stand-in): each writes the
// prepared texts to its file in the plainest form that the format's usual reader opens.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Xml.Linq;
using BitMiracle.LibTiff.Classic;
using Newtonsoft.Json.Linq;

namespace FastReport.Export
{
    public abstract class ExportBase
    {
        internal abstract void Export(List<PreparedPage> pages, string fileName);

        // Each line of each prepared text, page after page, with the text's font.
        internal static IEnumerable<KeyValuePair<string, Font>> Lines(IEnumerable<PreparedPage> pages)
        {
            return pages.SelectMany(page => page.Objects).SelectMany(o => o.Lines.Select(line => new KeyValuePair<string, Font>(line, o.Font)));
        }

        internal static string Escape(string text)
        {
            return SecurityElement.Escape(text);
        }

        // A zip package of text entries, and of one file copied in when entryName is given; a
        // "mimetype" entry is stored first and uncompressed, as ODF asks.
        internal static void WriteZip(string fileName, IList<string> namesAndContents, string entryName = null, string file = null)
        {
            using (ZipArchive zip = new ZipArchive(File.Create(fileName), ZipArchiveMode.Create))
            {
                for (int i = 0; i < namesAndContents.Count; i += 2)
                {
                    ZipArchiveEntry entry = zip.CreateEntry(namesAndContents[i], namesAndContents[i] == "mimetype" ? CompressionLevel.NoCompression : CompressionLevel.Optimal);
                    using (StreamWriter writer = new StreamWriter(entry.Open(), new UTF8Encoding(false)))
                    {
                        writer.Write(namesAndContents[i + 1]);
                    }
                }
                if (entryName != null)
                {
                    zip.CreateEntryFromFile(file, entryName);
                }
            }
        }
    }
}

namespace FastReport.Export.Image
{
    /// <summary>
    /// Only JPEG, PNG and TIFF are listed, while FastReport's enum also offers BMP, GIF and
    /// Metafile.
    /// </summary>
    public enum ImageExportFormat
    {
        Jpeg,
        Png,
        Tiff
    }

    // JPEG unless ImageFormat says otherwise, at Resolution dpi; with MultiFrameTiff each page is
    // a frame of one TIFF, otherwise the pages stand one below the other in one image.
    public class ImageExport : ExportBase
    {
        public int Resolution { get; set; } = 96;
        public bool MultiFrameTiff { get; set; }
        public ImageExportFormat ImageFormat { get; set; } = ImageExportFormat.Jpeg;

        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            if (MultiFrameTiff && ImageFormat == ImageExportFormat.Tiff)
            {
                // libgdiplus can't add frames to an image, so LibTiff.Net writes them.
                using (Tiff tiff = Tiff.Open(fileName, "w"))
                {
                    for (int i = 0; i < pages.Count; i++)
                    {
                        using (Bitmap frame = Draw(new List<PreparedPage>() { pages[i] }))
                        {
                            tiff.SetField(TiffTag.IMAGEWIDTH, frame.Width);
                            tiff.SetField(TiffTag.IMAGELENGTH, frame.Height);
                            tiff.SetField(TiffTag.SAMPLESPERPIXEL, 3);
                            tiff.SetField(TiffTag.BITSPERSAMPLE, 8);
                            tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.RGB);
                            tiff.SetField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                            tiff.SetField(TiffTag.COMPRESSION, Compression.LZW);
                            tiff.SetField(TiffTag.ROWSPERSTRIP, frame.Height);
                            tiff.SetField(TiffTag.XRESOLUTION, (double)Resolution);
                            tiff.SetField(TiffTag.YRESOLUTION, (double)Resolution);
                            tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                            tiff.SetField(TiffTag.SUBFILETYPE, FileType.PAGE);
                            tiff.SetField(TiffTag.PAGENUMBER, i, pages.Count);
                            BitmapData data = frame.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                            byte[] row = new byte[frame.Width * 3];
                            for (int y = 0; y < frame.Height; y++)
                            {
                                Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                                for (int x = 0; x < row.Length; x += 3)
                                {
                                    (row[x], row[x + 2]) = (row[x + 2], row[x]);
                                }
                                tiff.WriteScanline(row, y);
                            }
                            frame.UnlockBits(data);
                            tiff.WriteDirectory();
                        }
                    }
                }
                return;
            }
            using (Bitmap bitmap = Draw(pages))
            {
                bitmap.Save(fileName, ImageFormat == ImageExportFormat.Png ? System.Drawing.Imaging.ImageFormat.Png : ImageFormat == ImageExportFormat.Tiff ? System.Drawing.Imaging.ImageFormat.Tiff : System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            SetResolution(fileName);
        }

        // libgdiplus leaves the resolution out of PNG and JPEG files: a pHYs chunk after the
        // header of a PNG, the density of a JPEG's JFIF segment.
        private void SetResolution(string fileName)
        {
            byte[] image = File.ReadAllBytes(fileName);
            if (ImageFormat == ImageExportFormat.Png)
            {
                byte[] chunk = new byte[21];
                chunk[3] = 9;
                Encoding.ASCII.GetBytes("pHYs").CopyTo(chunk, 4);
                byte[] pixelsPerMeter = BitConverter.GetBytes((uint)Math.Round(Resolution / 0.0254));
                Array.Reverse(pixelsPerMeter);
                pixelsPerMeter.CopyTo(chunk, 8);
                pixelsPerMeter.CopyTo(chunk, 12);
                chunk[16] = 1;
                uint crc = 0xFFFFFFFF;
                for (int i = 4; i < 17; i++)
                {
                    crc ^= chunk[i];
                    for (int bit = 0; bit < 8; bit++)
                    {
                        crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
                    }
                }
                byte[] check = BitConverter.GetBytes(~crc);
                Array.Reverse(check);
                check.CopyTo(chunk, 17);
                File.WriteAllBytes(fileName, image.Take(33).Concat(chunk).Concat(image.Skip(33)).ToArray());
            }
            else if (ImageFormat == ImageExportFormat.Jpeg && image.Length > 18 && Encoding.ASCII.GetString(image, 6, 4) == "JFIF")
            {
                image[13] = 1;
                image[14] = image[16] = (byte)(Resolution >> 8);
                image[15] = image[17] = (byte)Resolution;
                File.WriteAllBytes(fileName, image);
            }
        }

        private Bitmap Draw(List<PreparedPage> pages)
        {
            float scale = Resolution / 96f;
            Bitmap bitmap = new Bitmap(Math.Max(1, (int)(pages.Select(p => p.Width).DefaultIfEmpty(1).Max() * scale)), Math.Max(1, (int)(pages.Sum(p => p.Height) * scale)));
            bitmap.SetResolution(Resolution, Resolution);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Pixel;
                graphics.Clear(Color.White);
                float top = 0;
                foreach (PreparedPage page in pages)
                {
                    DrawPage(graphics, page, scale, top);
                    top += page.Height * scale;
                }
            }
            return bitmap;
        }

        // Draws each text in its object's font; scale turns pixels (1/96 inch) into the units of
        // the graphics.
        internal static void DrawPage(Graphics graphics, PreparedPage page, float scale, float top)
        {
            // Only the texts are drawn, all in black; FastReport also draws each object's fill,
            // border and colours.
            foreach (PreparedObject preparedObject in page.Objects)
            {
                using (Font font = new Font(preparedObject.Font.FontFamily, preparedObject.Font.SizeInPoints * 96f / 72f * scale, preparedObject.Font.Style, GraphicsUnit.World))
                {
                    graphics.DrawString(preparedObject.Text, font, Brushes.Black, preparedObject.Left * scale, top + preparedObject.Top * scale);
                }
            }
        }
    }
}

namespace FastReport.Export.Pdf
{
    // A PDF whose pages carry the texts in the standard Type 1 font Helvetica, nothing embedded,
    // so only Latin-1 text can show.
    public class PDFExport : ExportBase
    {
        /// <summary>
        /// PrintOptimized is never read, so it changes nothing here, while in FastReport it changes
        /// the output for printing; every text is also set in Helvetica, where FastReport keeps
        /// each object's own font and embeds it by default.
        /// </summary>
        public bool PrintOptimized { get; set; }

        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            List<string> objects = new List<string>()
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((page, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            for (int i = 0; i < pages.Count; i++)
            {
                float height = pages[i].Height * 0.75f;
                StringBuilder content = new StringBuilder();
                foreach (PreparedObject preparedObject in pages[i].Objects)
                {
                    float size = preparedObject.Font.SizeInPoints;
                    float y = height - preparedObject.Top * 0.75f - size;
                    foreach (string line in preparedObject.Lines)
                    {
                        string text = line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
                        content.AppendFormat(CultureInfo.InvariantCulture, "BT /F1 {0:0.##} Tf {1:0.##} {2:0.##} Td ({3}) Tj ET\n", size, preparedObject.Left * 0.75f, y, text);
                        y -= size * 1.2f;
                    }
                }
                objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>", pages[i].Width * 0.75f, height, 5 + 2 * i));
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "endstream");
            }
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
            offsets.ForEach(offset => pdf.Append(offset.ToString("D10") + " 00000 n \n"));
            pdf.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            // Latin1 writes a byte a character, so lengths and offsets are counted in characters,
            // and turns each character past U+00FF into '?'.
            File.WriteAllBytes(fileName, Encoding.Latin1.GetBytes(pdf.ToString()));
        }
    }
}

namespace FastReport.Export.OoXML
{
    // An XPS package whose pages carry the texts as Glyphs over the embedded DejaVu Sans.
    public class XPSExport : ExportBase
    {
        /// <summary>
        /// Every text is set in this one font, read from this fixed path whatever the object's font
        /// is, while FastReport's XPS export uses each object's own font.
        /// </summary>
        private const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            List<string> parts = new List<string>();
            Action<string, string> add = (name, content) => parts.AddRange(new[] { name, content });
            const string ns = "http://schemas.microsoft.com/xps/2005/06";
            add("[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"fdseq\" ContentType=\"application/vnd.ms-package.xps-fixeddocumentsequence+xml\"/><Default Extension=\"fdoc\" ContentType=\"application/vnd.ms-package.xps-fixeddocument+xml\"/><Default Extension=\"fpage\" ContentType=\"application/vnd.ms-package.xps-fixedpage+xml\"/><Default Extension=\"ttf\" ContentType=\"application/vnd.ms-opentype\"/></Types>");
            add("_rels/.rels", "<?xml version=\"1.0\" encoding=\"utf-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"R0\" Type=\"http://schemas.microsoft.com/xps/2005/06/fixedrepresentation\" Target=\"/FixedDocumentSequence.fdseq\"/></Relationships>");
            add("FixedDocumentSequence.fdseq", "<FixedDocumentSequence xmlns=\"" + ns + "\"><DocumentReference Source=\"/Documents/1/FixedDocument.fdoc\"/></FixedDocumentSequence>");
            add("Documents/1/FixedDocument.fdoc", "<FixedDocument xmlns=\"" + ns + "\">" + string.Concat(pages.Select((page, i) => "<PageContent Source=\"/Documents/1/Pages/" + (i + 1) + ".fpage\"/>")) + "</FixedDocument>");
            for (int i = 0; i < pages.Count; i++)
            {
                StringBuilder glyphs = new StringBuilder();
                foreach (PreparedObject preparedObject in pages[i].Objects)
                {
                    float size = preparedObject.Font.SizeInPoints * 96f / 72f;
                    float y = preparedObject.Top + size;
                    foreach (string line in preparedObject.Lines)
                    {
                        if (line.Trim().Length > 0)
                        {
                            // A text that starts with '{' needs the escape "{}" in front.
                            glyphs.AppendFormat(CultureInfo.InvariantCulture, "<Glyphs Fill=\"#FF000000\" FontUri=\"/Resources/DejaVuSans.ttf\" FontRenderingEmSize=\"{0:0.##}\" OriginX=\"{1:0.##}\" OriginY=\"{2:0.##}\" UnicodeString=\"{3}{4}\"/>", size, preparedObject.Left, y, line.StartsWith("{") ? "{}" : "", Escape(line));
                        }
                        y += size * 1.2f;
                    }
                }
                add("Documents/1/Pages/" + (i + 1) + ".fpage", string.Format(CultureInfo.InvariantCulture, "<FixedPage xmlns=\"{0}\" Width=\"{1:0.##}\" Height=\"{2:0.##}\" xml:lang=\"und\">{3}</FixedPage>", ns, pages[i].Width, pages[i].Height, glyphs));
                add("Documents/1/Pages/_rels/" + (i + 1) + ".fpage.rels", "<?xml version=\"1.0\" encoding=\"utf-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"R0\" Type=\"http://schemas.microsoft.com/xps/2005/06/required-resource\" Target=\"/Resources/DejaVuSans.ttf\"/></Relationships>");
            }
            WriteZip(fileName, parts, "Resources/DejaVuSans.ttf", FontFile);
        }
    }

    // A .docx document: a paragraph a line, a page break between pages.
    public class Word2007Export : ExportBase
    {
        /// <summary>
        /// Only the lines and their font names carry over, with sizes and positions dropped, while
        /// FastReport's Word export keeps the layout of the page.
        /// </summary>
        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            string body = string.Join("<w:p><w:r><w:br w:type=\"page\"/></w:r></w:p>", pages.Select(page => string.Concat(Lines(new[] { page }).Select(line => "<w:p><w:r><w:rPr><w:rFonts w:ascii=\"" + Escape(line.Value.Name) + "\" w:hAnsi=\"" + Escape(line.Value.Name) + "\"/></w:rPr><w:t xml:space=\"preserve\">" + Escape(line.Key) + "</w:t></w:r></w:p>"))));
            WriteZip(fileName, new[]
            {
                "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>",
                "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>",
                "word/document.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" + body + "</w:body></w:document>"
            });
        }
    }

    // A .xlsx workbook of one sheet: a row a line.
    public class Excel2007Export : ExportBase
    {
        /// <summary>
        /// Every line of every page goes down column A of one sheet, while FastReport's Excel
        /// export places each object in a grid of cells taken from its position on the page.
        /// </summary>
        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            string rows = string.Concat(Lines(pages).Select((line, i) => "<row r=\"" + (i + 1) + "\"><c r=\"A" + (i + 1) + "\" t=\"inlineStr\"><is><t xml:space=\"preserve\">" + Escape(line.Key) + "</t></is></c></row>"));
            WriteZip(fileName, new[]
            {
                "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                "xl/worksheets/sheet1.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + rows + "</sheetData></worksheet>"
            });
        }
    }
}

namespace FastReport.Export.Odf
{
    // An OpenDocument package around the given body.
    public abstract class ODFExport : ExportBase
    {
        /// <summary>
        /// The body holds only text lines in order, while FastReport's OpenDocument exports lay
        /// each object out by its place on the page.
        /// </summary>
        protected void Write(string fileName, string mimeType, string body)
        {
            WriteZip(fileName, new[]
            {
                "mimetype", mimeType,
                "META-INF/manifest.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><manifest:manifest xmlns:manifest=\"urn:oasis:names:tc:opendocument:xmlns:manifest:1.0\" manifest:version=\"1.2\"><manifest:file-entry manifest:full-path=\"/\" manifest:media-type=\"" + mimeType + "\"/><manifest:file-entry manifest:full-path=\"content.xml\" manifest:media-type=\"text/xml\"/></manifest:manifest>",
                "content.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><office:document-content xmlns:office=\"urn:oasis:names:tc:opendocument:xmlns:office:1.0\" xmlns:text=\"urn:oasis:names:tc:opendocument:xmlns:text:1.0\" xmlns:table=\"urn:oasis:names:tc:opendocument:xmlns:table:1.0\" office:version=\"1.2\"><office:body>" + body + "</office:body></office:document-content>"
            });
        }
    }

    // An .odt text: a paragraph a line.
    public class ODTExport : ODFExport
    {
        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            Write(fileName, "application/vnd.oasis.opendocument.text", "<office:text>" + string.Concat(Lines(pages).Select(line => "<text:p>" + Escape(line.Key) + "</text:p>")) + "</office:text>");
        }
    }

    // An .ods spreadsheet: a row a line.
    public class ODSExport : ODFExport
    {
        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            Write(fileName, "application/vnd.oasis.opendocument.spreadsheet", "<office:spreadsheet><table:table table:name=\"Sheet1\">" + string.Concat(Lines(pages).Select(line => "<table:table-row><table:table-cell office:value-type=\"string\"><text:p>" + Escape(line.Key) + "</text:p></table:table-cell></table:table-row>")) + "</table:table></office:spreadsheet>");
        }
    }
}

namespace FastReport.Export.RichText
{
    public class RTFExport : ExportBase
    {
        /// <summary>
        /// Pages become a run of paragraphs with page breaks, keeping font names but no sizes or
        /// positions, while FastReport's RTF export keeps each object's place on the page.
        /// </summary>
        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            List<string> fonts = Lines(pages).Select(line => line.Value.Name).Distinct().ToList();
            StringBuilder rtf = new StringBuilder("{\\rtf1\\ansi\\deff0{\\fonttbl" + string.Concat(fonts.Select((font, i) => "{\\f" + i + " " + font + ";}")) + "}\n");
            for (int i = 0; i < pages.Count; i++)
            {
                foreach (KeyValuePair<string, Font> line in Lines(new[] { pages[i] }))
                {
                    rtf.Append("\\f" + fonts.IndexOf(line.Value.Name) + " ");
                    foreach (char c in line.Key)
                    {
                        rtf.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c > 127 ? "\\u" + (short)c + "?" : c.ToString());
                    }
                    rtf.Append("\\par\n");
                }
                rtf.Append(i < pages.Count - 1 ? "\\page\n" : "");
            }
            File.WriteAllText(fileName, rtf.Append("}\n").ToString(), Encoding.ASCII);
        }
    }
}

namespace FastReport.Export.Html
{
    public class HTMLExport : ExportBase
    {
        /// <summary>
        /// Each page becomes a block of paragraphs with font name and size, while FastReport's HTML
        /// export places each object where it stands on the page.
        /// </summary>
        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            string body = string.Concat(pages.Select(page => "<div>\n" + string.Concat(Lines(new[] { page }).Select(line => "<p style=\"font-family: '" + WebUtility.HtmlEncode(line.Value.Name) + "'; font-size: " + line.Value.SizeInPoints.ToString(CultureInfo.InvariantCulture) + "pt\">" + WebUtility.HtmlEncode(line.Key) + "</p>\n")) + "</div>\n"));
            File.WriteAllText(fileName, "<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\"><title>" + Path.GetFileNameWithoutExtension(fileName) + "</title></head>\n<body>\n" + body + "</body>\n</html>\n");
        }
    }
}

namespace FastReport.Export.Xml
{
    public class XMLExport : ExportBase
    {
        /// <summary>
        /// Writes its own Report, Page and Text elements, while FastReport's XML export writes an
        /// Excel 2003 XML spreadsheet.
        /// </summary>
        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            new XDocument(new XElement("Report", pages.Select(page => new XElement("Page", Lines(new[] { page }).Select(line => new XElement("Text", new XAttribute("Font", line.Value.Name), line.Key)))))).Save(fileName);
        }
    }
}

namespace FastReport.Export.Json
{
    public class JsonExport : ExportBase
    {
        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            File.WriteAllText(fileName, new JObject(new JProperty("Pages", new JArray(pages.Select(page => new JArray(Lines(new[] { page }).Select(line => line.Key)))))).ToString());
        }
    }
}

namespace FastReport.Export.Svg
{
    // One SVG image with the pages one below the other, each text at its place and in its font.
    public class SVGExport : ExportBase
    {
        internal override void Export(List<PreparedPage> pages, string fileName)
        {
            StringBuilder svg = new StringBuilder();
            float top = 0;
            foreach (PreparedPage page in pages)
            {
                foreach (PreparedObject preparedObject in page.Objects)
                {
                    float size = preparedObject.Font.SizeInPoints * 96f / 72f;
                    float y = top + preparedObject.Top + size;
                    foreach (string line in preparedObject.Lines)
                    {
                        svg.AppendFormat(CultureInfo.InvariantCulture, "<text x=\"{0:0.##}\" y=\"{1:0.##}\" font-family=\"{2}\" font-size=\"{3:0.##}\">{4}</text>\n", preparedObject.Left, y, Escape(preparedObject.Font.Name), size, Escape(line));
                        y += size * 1.2f;
                    }
                }
                top += page.Height;
            }
            File.WriteAllText(fileName, string.Format(CultureInfo.InvariantCulture, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0:0.##}\" height=\"{1:0.##}\">\n{2}</svg>\n", pages.Select(p => p.Width).DefaultIfEmpty(1).Max(), Math.Max(1, top), svg));
        }
    }
}
