// Stand-in for the FastReport reporting engine (a renderer, not rebuilt): a plain report model
// over the .frx XML. Each object is a view of its element, named after its class, with Name and
// its properties as attributes, so what the model doesn't know is written back as it was.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using FastReport.Data;
using FastReport.Export;
using FastReport.Export.Image;
using FastReport.Utils;

namespace FastReport
{
    /// <summary>
    /// Models a report straight over its XML tree. Each object is a view of one element, chosen by
    /// the element's name. Preparing the report lays out only the texts of each band, once per data
    /// row, into pages that export and printing then draw. Unlike FastReport, which builds a full
    /// object model and renders every kind of object, this stub produces positioned text and
    /// nothing else.
    /// </summary>
    public class Base
    {
        private static readonly Dictionary<string, Type> classes = typeof(Base).Assembly.GetTypes().Where(t => typeof(Base).IsAssignableFrom(t)).ToDictionary(t => t.Name);

        internal XElement Element;

        public Base()
        {
            Element = new XElement(GetType().Name);
        }

        public string Name
        {
            get { return GetAttribute("Name"); }
            set { SetAttribute("Name", value); }
        }

        public string ClassName
        {
            get { return GetType().Name; }
        }

        public Base Parent
        {
            get { return Element.Parent == null ? null : Wrap<Base>(Element.Parent); }
            set
            {
                if (Element.Parent != null)
                {
                    Element.Remove();
                }
                value.Element.Add(Element);
            }
        }

        public void CreateUniqueName()
        {
            HashSet<string> names = new HashSet<string>(Element.AncestorsAndSelf().Last().DescendantsAndSelf().Select(e => (string)e.Attribute("Name")).Where(n => n != null));
            int number = 1;
            while (names.Contains(ClassName + number))
            {
                number++;
            }
            Name = ClassName + number;
        }

        internal string GetAttribute(string name, string defaultValue = "")
        {
            return (string)Element.Attribute(name) ?? defaultValue;
        }

        internal float GetFloat(string name, float defaultValue)
        {
            float value;
            return float.TryParse(GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        internal void SetAttribute(string name, object value)
        {
            Element.SetAttributeValue(name, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        // Builds the view of an element: the registered connection or the class of this library
        // that the element is named after, else T itself.
        internal static T Wrap<T>(XElement element) where T : Base
        {
            string name = element.Name.LocalName;
            Type type = RegisteredObjects.FindConnection(name);
            if (type == null)
            {
                classes.TryGetValue(name, out type);
            }
            if (type == null || !typeof(T).IsAssignableFrom(type) || type.IsAbstract)
            {
                type = typeof(T);
            }
            T result = (T)Activator.CreateInstance(type);
            result.Element = element;
            return result;
        }
    }

    public class ObjectCollection<T> : IEnumerable<T> where T : Base
    {
        private readonly XElement owner;
        private readonly List<T> items;

        internal ObjectCollection(XElement owner, Func<XElement, bool> match)
        {
            this.owner = owner;
            items = owner.Elements().Where(match).Select(Base.Wrap<T>).ToList();
        }

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        public void Add(T item)
        {
            owner.Add(item.Element);
            items.Add(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ReportComponentBase : Base
    {
        public float Left
        {
            get { return GetFloat("Left", 0); }
        }

        public float Top
        {
            get { return GetFloat("Top", 0); }
        }

        public float Height
        {
            get { return GetFloat("Height", Units.Centimeters); }
            set { SetAttribute("Height", value); }
        }

        public RectangleF Bounds
        {
            get { return new RectangleF(Left, Top, GetFloat("Width", 0), Height); }
            set
            {
                SetAttribute("Left", value.Left);
                SetAttribute("Top", value.Top);
                SetAttribute("Width", value.Width);
                SetAttribute("Height", value.Height);
            }
        }

        public string Text
        {
            get { return GetAttribute("Text"); }
            set { SetAttribute("Text", value); }
        }

        // The text that the object prints, with the report's expressions replaced; null prints
        // nothing.
        internal virtual string GetPreparedText(Func<string, string> replace)
        {
            return null;
        }
    }

    public class ReportPage : Base
    {
        public ObjectCollection<BandBase> Bands
        {
            get { return new ObjectCollection<BandBase>(Element, e => e.Name.LocalName.EndsWith("Band")); }
        }
    }

    public class BandBase : ReportComponentBase
    {
    }

    public class DataBand : BandBase
    {
    }

    public class TextObject : ReportComponentBase
    {
        // The Font attribute is "Family, size, style"; a family that is not installed comes
        // back as the platform's fallback.
        public Font Font
        {
            get
            {
                string[] parts = GetAttribute("Font", "Arial, 10pt").Split(',');
                float size;
                if (parts.Length < 2 || !float.TryParse(parts[1].Replace("pt", "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out size))
                {
                    size = 10;
                }
                FontStyle style = FontStyle.Regular;
                if (parts.Length > 2)
                {
                    Enum.TryParse(string.Join(",", parts.Skip(2)).Replace("style=", ""), true, out style);
                }
                return new Font(parts[0].Trim(), size, style);
            }
            set
            {
                SetAttribute("Font", value.Name + ", " + value.Size.ToString(CultureInfo.InvariantCulture) + "pt" + (value.Style == FontStyle.Regular ? "" : ", style=" + value.Style));
            }
        }

        internal override string GetPreparedText(Func<string, string> replace)
        {
            return replace(Text);
        }
    }

    public class RichObject : ReportComponentBase
    {
        private static readonly string[] destinations = { "fonttbl", "colortbl", "stylesheet", "info", "pict", "listtable", "listoverridetable", "generator", "header", "footer" };

        /// <summary>
        /// Rich text is reduced to plain text in this stub, so its fonts, colors and pictures are
        /// lost; FastReport's RichObject prints the formatted RTF.
        /// </summary>
        internal override string GetPreparedText(Func<string, string> replace)
        {
            return replace(RtfToText(Text));
        }

        // Reduces RTF to its plain text: groups of font tables, styles and pictures are left
        // out, \par and \line end a line, \'hh and \uN give their character.
        internal static string RtfToText(string rtf)
        {
            StringBuilder text = new StringBuilder();
            Stack<bool> skips = new Stack<bool>();
            bool skip = false;
            int i = 0;
            while (i < rtf.Length)
            {
                char c = rtf[i++];
                if (c == '{')
                {
                    skips.Push(skip);
                }
                else if (c == '}')
                {
                    skip = skips.Count > 0 && skips.Pop();
                }
                else if (c == '\\' && i < rtf.Length)
                {
                    char next = rtf[i];
                    if (char.IsLetter(next))
                    {
                        int start = i;
                        while (i < rtf.Length && char.IsLetter(rtf[i]))
                        {
                            i++;
                        }
                        string word = rtf.Substring(start, i - start);
                        start = i;
                        while (i < rtf.Length && (char.IsDigit(rtf[i]) || (i == start && rtf[i] == '-')))
                        {
                            i++;
                        }
                        string parameter = rtf.Substring(start, i - start);
                        if (i < rtf.Length && rtf[i] == ' ')
                        {
                            i++;
                        }
                        if (destinations.Contains(word))
                        {
                            skip = true;
                        }
                        else if (!skip && (word == "par" || word == "line"))
                        {
                            text.Append('\n');
                        }
                        else if (!skip && word == "tab")
                        {
                            text.Append('\t');
                        }
                        else if (word == "u" && parameter.Length > 0)
                        {
                            if (!skip)
                            {
                                text.Append((char)(short)int.Parse(parameter));
                            }
                            if (i < rtf.Length && rtf[i] == '?')
                            {
                                i++;
                            }
                        }
                    }
                    else if (next == '\'' && i + 2 < rtf.Length)
                    {
                        if (!skip)
                        {
                            text.Append((char)Convert.ToInt32(rtf.Substring(i + 1, 2), 16));
                        }
                        i += 3;
                    }
                    else
                    {
                        if (next == '*')
                        {
                            skip = true;
                        }
                        else if (!skip && next != '\r' && next != '\n')
                        {
                            text.Append(next);
                        }
                        i++;
                    }
                }
                else if (!skip && c != '\r' && c != '\n')
                {
                    text.Append(c);
                }
            }
            return text.ToString().Trim();
        }
    }

    public class PrintSettings
    {
        public bool ShowDialog { get; set; }
        public string Printer { get; set; }
        public int Copies { get; set; } = 1;
    }

    // A prepared page: the printed texts with their place in pixels (1/96 inch) and font.
    internal class PreparedPage
    {
        public float Width;
        public float Height;
        public List<PreparedObject> Objects = new List<PreparedObject>();
    }

    internal class PreparedObject
    {
        public float Left;
        public float Top;
        public string Text;
        public Font Font;

        public string[] Lines
        {
            get { return Text.Replace("\r", "").Split('\n'); }
        }
    }

    public class Report : IDisposable
    {
        private XDocument document = new XDocument(new XElement("Report"));
        internal List<PreparedPage> PreparedPages = new List<PreparedPage>();

        public PrintSettings PrintSettings { get; } = new PrintSettings();

        public string ReportResourceString
        {
            get { return document.ToString(); }
            set
            {
                XDocument loaded;
                try
                {
                    loaded = XDocument.Parse(value);
                }
                catch (XmlException exception)
                {
                    throw new FileFormatException(exception.Message);
                }
                if (loaded.Root.Name.LocalName != "Report")
                {
                    throw new FileFormatException("The file is not a report: its root element is " + loaded.Root.Name.LocalName);
                }
                foreach (XElement connection in loaded.Root.Elements("Dictionary").Elements().Where(e => e.Name.LocalName.EndsWith("DataConnection")))
                {
                    if (RegisteredObjects.FindConnection(connection.Name.LocalName) == null)
                    {
                        throw new FileFormatException("Unknown connection class " + connection.Name.LocalName);
                    }
                }
                document = loaded;
            }
        }

        public ObjectCollection<ReportPage> Pages
        {
            get { return new ObjectCollection<ReportPage>(document.Root, e => e.Name.LocalName == "ReportPage"); }
        }

        public Dictionary Dictionary
        {
            get
            {
                XElement element = document.Root.Element("Dictionary");
                if (element == null)
                {
                    element = new XElement("Dictionary");
                    document.Root.AddFirst(element);
                }
                return Base.Wrap<Dictionary>(element);
            }
        }

        public void Load(string fileName)
        {
            ReportResourceString = File.ReadAllText(fileName);
        }

        public Base FindObject(string name)
        {
            XElement element = document.Root.Descendants().FirstOrDefault(e => (string)e.Attribute("Name") == name);
            return element == null ? null : Base.Wrap<Base>(element);
        }

        public DataSourceBase GetDataSource(string name)
        {
            XElement element = document.Root.Elements("Dictionary").Descendants().FirstOrDefault(e => e.Name.LocalName.EndsWith("DataSource") && (string)e.Attribute("Name") == name);
            return element == null ? null : Base.Wrap<DataSourceBase>(element);
        }

        // Goes through each page's bands in order: a band with a DataSource prints once per row
        // of that source, any other band once, starting a new page when the band doesn't fit.
        public void Prepare()
        {
            // Prepare returns nothing here, while FastReport's Prepare returns a bool that tells
            // whether the report was prepared. Expressions here are only bracketed names and
            // quoted literals, not the script expressions that FastReport evaluates as code.
            PreparedPages.Clear();
            Dictionary<string, DataRow> rows = new Dictionary<string, DataRow>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, DataTable> tables = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
            foreach (ReportPage page in Pages)
            {
                float width = page.GetFloat("PaperWidth", 210) * Units.Millimeters;
                float height = page.GetFloat("PaperHeight", 297) * Units.Millimeters;
                float left = page.GetFloat("LeftMargin", 10) * Units.Millimeters;
                float top = page.GetFloat("TopMargin", 10) * Units.Millimeters;
                float bottom = height - page.GetFloat("BottomMargin", 10) * Units.Millimeters;
                PreparedPage prepared = null;
                float y = 0;
                foreach (BandBase band in page.Bands)
                {
                    string source = band.GetAttribute("DataSource");
                    IEnumerable<DataRow> bandRows = new DataRow[] { null };
                    if (source.Length > 0)
                    {
                        if (!tables.ContainsKey(source))
                        {
                            TableDataSource dataSource = GetDataSource(source) as TableDataSource;
                            if (dataSource == null)
                            {
                                throw new InvalidOperationException("Data source " + source + " is not found");
                            }
                            tables[source] = dataSource.Connection.GetTable(dataSource, Evaluate);
                        }
                        bandRows = tables[source].Rows.Cast<DataRow>();
                    }
                    foreach (DataRow row in bandRows)
                    {
                        if (row != null)
                        {
                            rows[source] = row;
                        }
                        if (prepared == null || (y + band.Height > bottom && prepared.Objects.Count > 0))
                        {
                            prepared = new PreparedPage() { Width = width, Height = height };
                            PreparedPages.Add(prepared);
                            y = top;
                        }
                        foreach (XElement element in band.Element.Elements())
                        {
                            ReportComponentBase component = Base.Wrap<ReportComponentBase>(element);
                            string text = component.GetPreparedText(expression => Replace(expression, rows));
                            if (text != null)
                            {
                                TextObject textObject = component as TextObject;
                                prepared.Objects.Add(new PreparedObject() { Left = left + component.Left, Top = y + component.Top, Text = text, Font = textObject != null ? textObject.Font : new Font("DejaVu Sans", 10) });
                            }
                        }
                        y += band.Height;
                    }
                }
            }
        }

        // The value of an expression: the inner text of a "quoted" literal, otherwise the text
        // with each [report parameter] replaced.
        internal string Evaluate(string expression)
        {
            expression = expression.Trim();
            if (expression.Length >= 2 && expression.StartsWith("\"") && expression.EndsWith("\""))
            {
                return expression.Substring(1, expression.Length - 2);
            }
            return Replace(expression, new Dictionary<string, DataRow>());
        }

        // Replaces each [Source.Column] by the current row's value and each [Name] by the value
        // of the report parameter Name; anything else in brackets stays as it is.
        private string Replace(string text, Dictionary<string, DataRow> rows)
        {
            return Regex.Replace(text, @"\[([^\[\]]+)\]", match =>
            {
                string name = match.Groups[1].Value.Trim();
                int dot = name.IndexOf('.');
                DataRow row;
                if (dot > 0 && rows.TryGetValue(name.Substring(0, dot), out row) && row.Table.Columns.Contains(name.Substring(dot + 1)))
                {
                    return Convert.ToString(row[name.Substring(dot + 1)], CultureInfo.InvariantCulture);
                }
                Parameter parameter = Dictionary.Parameters.FirstOrDefault(p => p.Name == name);
                return parameter == null ? match.Value : Evaluate(parameter.Expression);
            });
        }

        public void Export(ExportBase export, string fileName)
        {
            export.Export(PreparedPages, fileName);
        }

        public void Print()
        {
            // PrintSettings.ShowDialog is never read, so no print dialog appears; FastReport shows
            // one when it is true, and its own default is true, unlike the false default here.
            using (PrintDocument printDocument = new PrintDocument())
            {
                printDocument.PrinterSettings.PrinterName = PrintSettings.Printer;
                printDocument.PrinterSettings.Copies = (short)PrintSettings.Copies;
                int index = 0;
                printDocument.PrintPage += (sender, e) =>
                {
                    if (index < PreparedPages.Count)
                    {
                        ImageExport.DrawPage(e.Graphics, PreparedPages[index], 100f / 96f, 0);
                    }
                    index++;
                    e.HasMorePages = index < PreparedPages.Count;
                };
                printDocument.Print();
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub, whereas FastReport's Report, being a component,
        /// releases its resources here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
