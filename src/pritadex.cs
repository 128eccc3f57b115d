/*
 * Command-line tool that loads a FastReport report and either writes it to a file in a chosen
 * format or sends it to a printer. The report is an .frx file, or an RTF file wrapped into an
 * in-memory report. Main parses the arguments, lists the installed printers in list mode, and
 * otherwise calls FastReportExport. That method registers the connection types the report uses,
 * then builds the final report XML in two steps: PostJsonConfigFile, when a JSON profile exists,
 * applies the profile's parameter and data-source overrides, and PostReportFile adapts fonts,
 * barcodes, parameter quoting and file-based connection strings to the current machine. Each step
 * returns a ReportConfigInfo whose ReturnCode 0 means success, and the XML is only loaded,
 * prepared and exported after both steps succeed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Drawing.Printing;
using System.Reflection;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;

using CommandLineParser.Arguments;
using FastReport;
using FastReport.Data;
using FastReport.Export.Image;
using FastReport.Utils;
using FastReport.Barcode;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pritadex
{
    /// <summary>
    /// Static class holding the entry point and every helper. It has no static fields, so all state
    /// moves through parameters and the ReportConfigInfo results; being static and non-nested also
    /// lets it declare the Contains extension method.
    /// </summary>
    static class pritadex
    {
        #region 报表配置文件
        /// <summary>
        /// Reads a JSON profile, resolves its ReportFile relative to the profile's folder, and
        /// returns the report's XML with the profile's overrides applied. Return codes: 0 success,
        /// 11 report file not found, 21 ArgumentException, 31 malformed JSON, 41 serialization
        /// failure, 51 any other exception with its message. On the frx path ReportResourceOriginal
        /// carries the file's raw text for PostReportFile, and ReportReplaceString logs every
        /// override that was applied.
        /// </summary>
        public static ReportConfigInfo PostJsonConfigFile(string strJsonFile)
        {
            // Starts as a generic failure with code -1; every exit path below overwrites
            // ReturnCode, while the success paths only trim this message and keep it.
            ReportConfigInfo reportConfigInfo = new ReportConfigInfo()
            {
                ReportFile = "",
                ReturnCode = -1,
                ReturnString = "Report profile: " + strJsonFile + Environment.NewLine + Environment.NewLine + "报表配置文件遇到不可预知的错误. Encountered unexpected error in report profile. Encontró un error inesperado en el perfil del informe.",
                ReportResourceString = "",
                ReportResourceOriginal = "",
                ReportReplaceString = "",
                ReportWarnString = ""
            };

            string strReportFileTemp = "";
            // Used only on the frx path and disposed in the finally block whatever happens; the
            // rtf path builds and disposes its own report.
            Report reportTemp = new Report();
            try
            {
                // The text is read once; the Parameters and DataSources sections below parse this
                // same text again into their own JObjects.
                string strJsonText = File.ReadAllText(strJsonFile);
                JObject joReport = JObject.Parse(strJsonText);

                //Step1 Read ReportFile tag to check report file existed
                //第一步先读取ReportFile，如果File不存在，报告配置文件无法使用
                if (joReport.ContainsKey("ReportFile"))
                {
                    // A missing ReportFile key leaves the path empty.
                    strReportFileTemp = joReport.SelectToken("ReportFile").ToString();
                }
                // A bare file name has no directory part, so it is looked up beside the profile:
                // profile /data/p.json with ReportFile label.frx gives /data/label.frx.
                if (Path.GetDirectoryName(strReportFileTemp).Trim().Length == 0)
                {
                    strReportFileTemp = Path.Combine(Path.GetDirectoryName(strJsonFile), strReportFileTemp); //考虑到frx文件可能和Json同在一个路径下
                }
                //Linux下路经文件大小写敏感，且斜杠不通用，和Windows的区别
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    strReportFileTemp = strReportFileTemp.Replace("\\", "/");
                }
                if (!File.Exists(strReportFileTemp))
                {
                    // Code 11: nothing is loaded and the message names both the profile and the
                    // resolved report path.
                    reportConfigInfo.ReturnCode = 11;
                    reportConfigInfo.ReturnString = "Report profile: " + strJsonFile + Environment.NewLine + Environment.NewLine + "Report file: " + strReportFileTemp + " 不存在. Does not exist. No existe.";
                }
                else
                {
                    string strReportType = "frx";
                    if (joReport.ContainsKey("ReportType"))
                    {
                        // Lower-cased and trimmed before the check, so RTF and " rtf " both select
                        // the rtf path; any other value falls back to frx.
                        strReportType = CheckAndSetReportType(joReport.SelectToken("ReportType").ToString().ToLower().Trim());
                    }

                    //if type is rtf, create report in memory
                    if (strReportType == "rtf")
                    {
                        float fltRtfWidth = 0;
                        if (joReport.ContainsKey("RtfWidth"))
                        {
                            // TryParse leaves 0 when the value cannot be read, and so does a
                            // missing key; the checks below turn 0 into 50 mm. A negative number
                            // is kept as given.
                            float.TryParse(joReport.SelectToken("RtfWidth").ToString(), out fltRtfWidth);
                        }
                        float fltRtfHeight = 0;
                        if (joReport.ContainsKey("RtfHeight"))
                        {
                            float.TryParse(joReport.SelectToken("RtfHeight").ToString(), out fltRtfHeight);
                        }
                        if (fltRtfWidth == 0)
                        {
                            fltRtfWidth = 50;
                        }
                        if (fltRtfHeight == 0)
                        {
                            fltRtfHeight = 50;
                        }

                        Report reportRtf = new Report();
                        ReportPage reportPage = new ReportPage();
                        reportRtf.Pages.Add(reportPage);
                        // Each object is attached to its parent before CreateUniqueName is called
                        // on it, page to report, band to page, rich object to band.
                        reportPage.CreateUniqueName();

                        DataBand dataBand = new DataBand();
                        reportPage.Bands.Add(dataBand);
                        dataBand.CreateUniqueName();
                        // Units.Millimeters converts millimetres into report units, so band and
                        // rich object follow the profile size: RtfWidth 80 and RtfHeight 30 give
                        // an 80 × 30 mm box on a 30 mm band.
                        dataBand.Height = Units.Millimeters * fltRtfHeight;

                        RichObject richObject = new RichObject();
                        richObject.Parent = dataBand;
                        richObject.CreateUniqueName();
                        // Characters that XML cannot hold are stripped from the RTF text before it
                        // is placed in the report, which is then serialized to XML below.
                        richObject.Text = CleanInvalidXmlChars(File.ReadAllText(strReportFileTemp));
                        richObject.Bounds = new RectangleF(0, 0, Units.Millimeters * fltRtfWidth, Units.Millimeters * fltRtfHeight);

                        reportConfigInfo.ReportFile = strReportFileTemp.Trim();
                        reportConfigInfo.ReturnCode = 0;
                        reportConfigInfo.ReturnString = reportConfigInfo.ReturnString.Trim();
                        // ReportResourceOriginal is left empty here, so PostReportFile scans this
                        // serialized in-memory report instead of an original file.
                        reportConfigInfo.ReportResourceString = reportRtf.ReportResourceString;
                        reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString.Trim();
                        reportConfigInfo.ReportWarnString = reportConfigInfo.ReportWarnString.Trim();
                        //Ending

                        reportRtf.Dispose();
                    }
                    else //if type is frx, load report from file
                    {
                        // The raw file text is kept apart from reportTemp: PostReportFile reads
                        // font and barcode attributes from the file as written, while reportTemp
                        // receives the overrides that become ReportResourceString.
                        reportConfigInfo.ReportFile = strReportFileTemp.Trim();
                        reportConfigInfo.ReportResourceOriginal = File.ReadAllText(strReportFileTemp);
                        reportTemp.Load(strReportFileTemp);

                        //Parameters
                        JObject joParameters = JObject.Parse(strJsonText);
                        // Each JSON entry is compared case-insensitively with every report
                        // parameter. A match takes the entry's Expression, or an empty string when
                        // Expression is absent, and is logged under the report's own spelling of
                        // the name; entries matching nothing are ignored without a warning.
                        if (joParameters.ContainsKey("Parameters"))
                        {
                            int intPC = reportTemp.Dictionary.Parameters.Count;
                            // A report without parameters skips the array entirely, so its
                            // contents are never parsed then.
                            if (intPC > 0)
                            {
                                // The value is turned back into text and reparsed as an array; a
                                // Parameters value that is not a JSON array throws
                                // JsonReaderException and ends as code 31.
                                JArray jaPs = JArray.Parse(joParameters.SelectToken("Parameters").ToString());
                                int intPs = jaPs.Count;
                                for (int i = 0; i <= intPs - 1; i++)
                                {
                                    string strParName = jaPs[i]["Name"] == null ? "" : jaPs[i]["Name"].ToString().Trim();
                                    string strParExpression = jaPs[i]["Expression"] == null ? "" : jaPs[i]["Expression"].ToString().Trim();
                                    for (int h = 0; h < intPC; h++)
                                    {
                                        if (reportTemp.Dictionary.Parameters[h].Name.Equals(strParName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            strParName = reportTemp.Dictionary.Parameters[h].Name;
                                            reportTemp.Dictionary.Parameters[h].Expression = strParExpression;
                                            reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + "Report Parameter : " + strParName + " : " + strParExpression + Environment.NewLine;
                                        }
                                    }

                                }
                            }
                        }
                        //Ending

                        //DataSources
                        JObject joDataSources = JObject.Parse(strJsonText);
                        // Each entry names a report connection, matched ignoring case. An empty or
                        // missing ConnectionString keeps the report's own; Tables, when present,
                        // is an array of objects with Name, SelectCommand and Parameters, matched
                        // to that connection's tables by name.
                        if (joDataSources.ContainsKey("DataSources"))
                        {
                            int intDSC = reportTemp.Dictionary.Connections.Count;
                            if (intDSC > 0)
                            {
                                JArray jaDSs = JArray.Parse(joDataSources.SelectToken("DataSources").ToString());
                                int intDSs = jaDSs.Count;
                                for (int i = 0; i <= intDSs - 1; i++)
                                {
                                    string strDSName = jaDSs[i]["Name"] == null ? "" : jaDSs[i]["Name"].ToString().Trim();
                                    string strDSConnectionString = jaDSs[i]["ConnectionString"] == null ? "" : jaDSs[i]["ConnectionString"].ToString().Trim();
                                    string strDSTables = jaDSs[i]["Tables"] == null ? "" : jaDSs[i]["Tables"].ToString().Trim();
                                    for (int j = 0; j < intDSC; j++)
                                    {
                                        if (reportTemp.Dictionary.Connections[j].Name.Equals(strDSName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            //将json中DataSources定义的连接串、查询命令和参数替换掉frx中对报表数据库的定义
                                            if (strDSConnectionString.Length > 0)
                                            {
                                                reportTemp.Dictionary.Connections[j].ConnectionString = strDSConnectionString;
                                                // Logged as "name : ConnectionString : value"
                                                // followed by a blank line.
                                                reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + strDSName + " : ConnectionString : " + strDSConnectionString + Environment.NewLine + Environment.NewLine;
                                            }
                                            if (strDSTables.Length > 0)
                                            {
                                                // Tables is reparsed from its own JSON text; a value
                                                // that is not an array throws JsonReaderException,
                                                // reported as code 31.
                                                JArray jaDSTables = JArray.Parse(strDSTables);
                                                int intDSTables = jaDSTables.Count;
                                                for (int j1 = 0; j1 <= intDSTables - 1; j1++)
                                                {
                                                    string strDTName = jaDSTables[j1]["Name"] == null ? "" : jaDSTables[j1]["Name"].ToString().Trim();
                                                    string strDTSelectCommand = jaDSTables[j1]["SelectCommand"] == null ? "" : jaDSTables[j1]["SelectCommand"].ToString().Trim();
                                                    string strDTParameters = jaDSTables[j1]["Parameters"] == null ? "" : jaDSTables[j1]["Parameters"].ToString().Trim();
                                                    int intDTC = reportTemp.Dictionary.Connections[j].Tables.Count;
                                                    for (int k = 0; k < intDTC; k++)
                                                    {
                                                        if (reportTemp.Dictionary.Connections[j].Tables[k].Name.Equals(strDTName, StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            //Tables
                                                            //首先按照Json文件中的名称确认哪个表需要替换参数
                                                            strDTName = reportTemp.Dictionary.Connections[j].Tables[k].Name;
                                                            // The table is fetched again through GetDataSource
                                                            // by its exact report name; only a TableDataSource
                                                            // result receives overrides, any other kind is
                                                            // passed over.
                                                            TableDataSource tableDataSource = reportTemp.GetDataSource(strDTName) as TableDataSource;
                                                            if (tableDataSource != null)
                                                            {
                                                                //Parameters
                                                                if (strDTParameters.Length > 0)
                                                                {
                                                                    JArray jaDTParameters = JArray.Parse(strDTParameters);
                                                                    int intDTPs = jaDTParameters.Count;
                                                                    for (int j2 = 0; j2 <= intDTPs - 1; j2++)
                                                                    {
                                                                        string strDTP_Name = jaDTParameters[j2]["Name"] == null ? "" : jaDTParameters[j2]["Name"].ToString().Trim();
                                                                        string strDTP_Expression = jaDTParameters[j2]["Expression"] == null ? "" : jaDTParameters[j2]["Expression"].ToString().Trim();
                                                                        int intDTPC = reportTemp.Dictionary.Connections[j].Tables[k].Parameters.Count;
                                                                        for (int l = 0; l <= intDTPC - 1; l++)
                                                                        {
                                                                            // Matched by name ignoring case; every matching
                                                                            // parameter gets the expression, including an empty
                                                                            // one when Expression is absent.
                                                                            if (tableDataSource.Parameters[l].Name.Equals(strDTP_Name, StringComparison.OrdinalIgnoreCase))
                                                                            {
                                                                                strDTP_Name = tableDataSource.Parameters[l].Name;
                                                                                tableDataSource.Parameters[l].Expression = strDTP_Expression;
                                                                                reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + strDSName + " : " + strDTName + " : Parameters : " + strDTP_Name + " : " + strDTP_Expression + Environment.NewLine;
                                                                            }

                                                                        }
                                                                    }
                                                                }
                                                                //Third Tables->SelectCommand
                                                                if (strDTSelectCommand.Length > 0)
                                                                {
                                                                    // A non-empty SelectCommand replaces the table's
                                                                    // query text exactly as given.
                                                                    tableDataSource.SelectCommand = strDTSelectCommand;
                                                                    reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + strDSName + " : " + strDTName + " : SelectCommand : " + strDTSelectCommand + Environment.NewLine + Environment.NewLine;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }

                        // Success: the report is saved back to XML with every override applied;
                        // the log texts are trimmed.
                        reportConfigInfo.ReturnCode = 0;
                        reportConfigInfo.ReturnString = reportConfigInfo.ReturnString.Trim();
                        reportConfigInfo.ReportResourceString = reportTemp.ReportResourceString.Trim();
                        reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString.Trim();
                        reportConfigInfo.ReportWarnString = reportConfigInfo.ReportWarnString.Trim();
                        // A header naming the profile is added only when the text has content, so
                        // an empty log stays empty and callers can test its length.
                        if (reportConfigInfo.ReportReplaceString.Length > 0)
                        {
                            reportConfigInfo.ReportReplaceString = "Report json config file: " + strJsonFile + Environment.NewLine + Environment.NewLine + reportConfigInfo.ReportReplaceString;
                        }
                        if (reportConfigInfo.ReportWarnString.Length > 0)
                        {
                            reportConfigInfo.ReportWarnString = "Report json config file: " + strJsonFile + Environment.NewLine + Environment.NewLine + reportConfigInfo.ReportWarnString;
                        }
                    }
                }
            }
            catch (ArgumentException)
            {
                // Code 21: any ArgumentException raised inside the try block.
                reportConfigInfo.ReturnCode = 21;
                reportConfigInfo.ReturnString = "Report profile: " + strJsonFile + Environment.NewLine + Environment.NewLine + "不是合格的报表配置文件. Not a valid report profile. No es un perfil de informe válido.";
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                // Code 31: malformed JSON, in the profile itself or in any nested array reparsed
                // above.
                reportConfigInfo.ReturnCode = 31;
                reportConfigInfo.ReturnString = "Report profile: " + strJsonFile + Environment.NewLine + Environment.NewLine + "报表配置文件读取异常. Report profile read exception. Excepción de lectura del perfil del informe.";
            }
            catch (Newtonsoft.Json.JsonSerializationException)
            {
                // Code 41 for a serialization failure; the general catch below gives code 51 with
                // the exception's own message.
                reportConfigInfo.ReturnCode = 41;
                reportConfigInfo.ReturnString = "Report profile: " + strJsonFile + Environment.NewLine + Environment.NewLine + "报表配置文件格式异常. Report profile format exception. Excepción de formato del perfil del informe.";
            }
            catch (Exception exception)
            {
                reportConfigInfo.ReturnCode = 51;
                reportConfigInfo.ReturnString = "Report profile: " + strJsonFile + Environment.NewLine + Environment.NewLine + exception.Message;
            }
            finally
            {
                // Disposed on every path, including the early error returns set above.
                reportTemp.Dispose();
            }

            return reportConfigInfo;
        }
        #endregion
        #region 自定义功能
        //2023-05-23 替换报表内容中指定的字体为自己定义的字体
        public static ReportConfigInfo PostReportFile(
            string strReportResource,
            string strDefaultFilePath,
            string strReportResourceOriginal,
            string strReportFilePath,
            bool blnBarcodeCode128Auto)
        {
            // Loads report XML, already overridden by PostJsonConfigFile or read straight from
            // disk, and adapts it to this machine: missing fonts are swapped, Code128 barcodes
            // holding a valid EAN-8, UPC-A or EAN-13 number are retyped when asked, string
            // parameters are quoted, and file-based connection strings point at files under
            // strDefaultFilePath. Returns code 0 with the new XML, or code 11 with the report path
            // and the exception message.
            ReportConfigInfo reportConfigInfo = new ReportConfigInfo()
            {
                ReportFile = "",
                ReturnCode = -1,
                ReturnString = "报表文件遇到不可预知的错误.Encountered unforeseen errors in the report file.Se encontraron errores imprevistos en el archivo del informe.",
                ReportResourceString = "",
                ReportReplaceString = "",
                ReportWarnString = "",
            };
            // Removes characters XML cannot hold and anything before the first '<' so the text
            // loads as XML.
            strReportResource = XmlRegular(strReportResource);
            strReportResourceOriginal = strReportResourceOriginal.Trim();
            // With no original text, as for an rtf profile or a report read directly, the cleaned
            // resource itself is the one scanned.
            if (strReportResourceOriginal.Length == 0)
            {
                strReportResourceOriginal = strReportResource.Trim();
            }

            // The XML is loaded here, outside the try block, so a load failure is not turned into
            // code 11 but passes up to the caller's own handler.
            Report report = new Report() {
                ReportResourceString = strReportResource
            };

            try
            {
                //替换frx文件中内容
                //循环使用XML的Reader
                XmlReader xmlReader = XmlReader.Create(new StringReader(strReportResourceOriginal));
                // The scanned text is walked with a forward-only reader. Each TextObject or
                // BarcodeObject element is tied to the loaded object through FindObject by its
                // Name attribute, so changes land on the report being returned, not on the scanned
                // text.
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        // Barcode retyping runs only with the auto option and only for objects
                        // declared as Code128 in the file.
                        if (blnBarcodeCode128Auto)
                        {
                            if (xmlReader.LocalName.Equals("BarcodeObject", StringComparison.OrdinalIgnoreCase))
                            {
                                string xmlBarcodeName = xmlReader.GetAttribute("Name") == null ? "" : xmlReader.GetAttribute("Name").Trim();
                                if (xmlBarcodeName.Length > 0)
                                {
                                    string xmlBarcodeType = xmlReader.GetAttribute("Barcode") == null ? "" : xmlReader.GetAttribute("Barcode").Trim();
                                    if (xmlBarcodeType.Equals("Code128", StringComparison.OrdinalIgnoreCase))
                                    {
                                        // The literal Text attribute is tested: all digits with a
                                        // valid check digit at length 8, 12 or 13 names a type,
                                        // anything else stays Code128. Text "12345670" yields
                                        // EAN8, so that object becomes an EAN-8 barcode.
                                        string barcodeTextType = BarcodeType(xmlReader.GetAttribute("Text") == null ? "" : xmlReader.GetAttribute("Text").Trim());
                                        if (!barcodeTextType.Equals("Code128", StringComparison.OrdinalIgnoreCase))
                                        {
                                            BarcodeObject barObject = report.FindObject(xmlBarcodeName) as BarcodeObject;
                                            if (barObject != null)
                                            {
                                                ChangeBarcodeType(xmlBarcodeName, xmlBarcodeType, ref barObject, ref reportConfigInfo, barcodeTextType);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (xmlReader.LocalName.Equals("TextObject", StringComparison.OrdinalIgnoreCase))
                        {
                            string xmlTextName = xmlReader.GetAttribute("Name") == null ? "" : xmlReader.GetAttribute("Name").Trim();
                            if (xmlTextName.Length > 0)
                            {
                                // Only the family before the first comma of the Font attribute is
                                // used: "X, 9pt, style=Bold" gives X.
                                string xmlFontName = xmlReader.GetAttribute("Font") == null ? "" : xmlReader.GetAttribute("Font").Split(',')[0].Trim();
                                if (xmlFontName.Length > 0)
                                {
                                    FastReport.TextObject txtObject = report.FindObject(xmlTextName) as FastReport.TextObject;
                                    if (txtObject != null)
                                    {
                                        // A font is replaced only when the loaded object's family
                                        // differs, ignoring case, from the family written in the
                                        // file, that is, when the object no longer carries the
                                        // family the file asks for.
                                        if (!txtObject.Font.Name.Equals(xmlFontName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            // On Windows every mismatch goes to one fixed target
                                            // family; on Unix the file's family picks a
                                            // replacement from the table below. Other platform IDs
                                            // change nothing.
                                            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                                            {
                                                ChangeFontName(xmlTextName, xmlFontName, ref txtObject, ref reportConfigInfo, "方正书宋简体");
                                            }
                                            if (Environment.OSVersion.Platform == PlatformID.Unix)
                                            {
                                                switch (xmlFontName)
                                                {
                                                    case "方正书宋_GBK":
                                                        {
                                                            ChangeFontName(xmlTextName, xmlFontName, ref txtObject, ref reportConfigInfo, "FZShuSong-Z01");
                                                            break;
                                                        }

                                                    case "方正仿宋_GBK":
                                                        {
                                                            ChangeFontName(xmlTextName, xmlFontName, ref txtObject, ref reportConfigInfo, "FZFangSong-Z02");
                                                            break;
                                                        }

                                                    case "方正楷体_GBK":
                                                        {
                                                            ChangeFontName(xmlTextName, xmlFontName, ref txtObject, ref reportConfigInfo, "FZKai-Z03");
                                                            break;
                                                        }

                                                    case "方正黑体_GBK":
                                                        {
                                                            ChangeFontName(xmlTextName, xmlFontName, ref txtObject, ref reportConfigInfo, "FZHei-B01");
                                                            break;
                                                        }

                                                    case "方正书宋简体":
                                                        {
                                                            ChangeFontName(xmlTextName, xmlFontName, ref txtObject, ref reportConfigInfo, "FZShuSong-Z01");
                                                            break;
                                                        }

                                                    case "方正姚体":
                                                        {
                                                            ChangeFontName(xmlTextName, xmlFontName, ref txtObject, ref reportConfigInfo, "FZYaoTi-M06");
                                                            break;
                                                        }

                                                    case "宋体":
                                                        {
                                                            ChangeFontName(xmlTextName, xmlFontName, ref txtObject, ref reportConfigInfo, "SimSun");
                                                            break;
                                                        }

                                                    // Any family not listed above goes to a general
                                                    // fallback family, and ChangeFontName falls back
                                                    // once more to the platform default if that one is
                                                    // missing too.
                                                    default:
                                                        {
                                                            ChangeFontName(xmlTextName, xmlFontName, ref txtObject, ref reportConfigInfo, "DejaVu Sans");
                                                            break;
                                                        }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                //Report Parameters
                int intPC = report.Dictionary.Parameters.Count;
                // Parameters typed string or char get their trimmed expression wrapped in double
                // quotes unless already quoted: abc becomes "abc", while "abc" stays. Other types
                // only lose surrounding whitespace.
                for (int i = 0; i < intPC; i++)
                {
                    string strParName = report.Dictionary.Parameters[i].Name;
                    string strParExpression = report.Dictionary.Parameters[i].Expression.Trim();
                    Type typePar = report.Dictionary.Parameters[i].DataType;
                    if (typePar != null)
                    {
                        if (typePar == typeof(string) || typePar == typeof(char))
                        {
                            strParExpression = AddQuotesIfNeeded(strParExpression);
                        }
                    }
                    //报表中的Parameters表达式的大小写也是敏感的，首先表达式如果全部相同，就一样，不一样的其次才去检测是否字符串等类型
                    if (!report.Dictionary.Parameters[i].Expression.Equals(strParExpression))
                    {
                        // Compared case-sensitively with the stored text, so trimming alone
                        // already counts as a change and is logged.
                        report.Dictionary.Parameters[i].Expression = strParExpression;
                        reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + "Report Parameter : " + strParName + " : " + strParExpression + Environment.NewLine;
                    }

                }

                //替换Connections中的Parameters的参数值
                //读取参数值的type,根据type来判断是否需要处理前后单引号
                int intDC = report.Dictionary.Connections.Count;
                // Each connection is handled by its class name: names containing mysql, sqlite,
                // json or xml get their own rewrite, the rest are left as they are.
                for (int j = 0; j < intDC; j++)
                {
                    //连接数据库的字符串
                    string strConnectionString = report.Dictionary.Connections[j].ConnectionString.Trim();

                    // The string is split on ';' and rebuilt segment by segment into
                    // strConnectionStringTmp, each segment prefixed with ';'; the leading
                    // separator is trimmed off at the end.
                    string[] strConnectionStringArray = strConnectionString.Split(';');
                    string strConnectionStringTmp = "";

                    //MySql 连接串：Devart连接器去掉sslmode并补充unicode=true，MySql.net连接器去掉unicode并补充sslmode=None

                    //MySql Devart data connector for frx file
                    if (Contains(report.Dictionary.Connections[j].ClassName, "mysql", StringComparison.OrdinalIgnoreCase))
                    {
                        // The connection type's full name chooses which of the two MySQL rules
                        // below applies.
                        bool blnDevartMySQL = (Contains(report.Dictionary.Connections[j].GetConnectionType().ToString(), "Devart.Data", StringComparison.OrdinalIgnoreCase));
                        bool blnSSLMode = false;
                        bool blnUnicodeMode = false;
                        foreach (string strSubCS in strConnectionStringArray)
                        {
                            // Only the key before the first '=' is compared, trimmed and ignoring
                            // case.
                            string[] strKeyValuePair = strSubCS.Split('=');
                            //如果是Devart.MySQL只存在SSLMode没有Unicode参数
                            if (blnDevartMySQL)
                            {
                                //skip sslmode parameter
                                if (!strKeyValuePair[0].Trim().Equals("sslmode", StringComparison.OrdinalIgnoreCase))
                                {
                                    strConnectionStringTmp = strConnectionStringTmp + ";" + strSubCS;
                                }
                                if (!blnUnicodeMode && strKeyValuePair[0].Trim().Equals("unicode", StringComparison.OrdinalIgnoreCase))
                                {
                                    blnUnicodeMode = true;
                                }
                            }
                            else
                            {
                                //MySql.net DataConnect for MySql
                                //去掉unicode参数，检查是否有SSLMode参数
                                if (!strKeyValuePair[0].Trim().Equals("unicode", StringComparison.OrdinalIgnoreCase))
                                {
                                    strConnectionStringTmp = strConnectionStringTmp + ";" + strSubCS;
                                }
                                if (!blnSSLMode && strKeyValuePair[0].Trim().Equals("sslmode", StringComparison.OrdinalIgnoreCase))
                                {
                                    blnSSLMode = true;
                                }
                            }
                        }
                        //如果是Devart.MySQL不存在unicode参数，new add the unicode=true parameter.
                        if (blnDevartMySQL)
                        {
                            if (!blnUnicodeMode)
                            {
                                strConnectionStringTmp = strConnectionStringTmp + ";unicode=true";
                            }
                        }
                        //如果是MySql.net不存在sslmode参数，new add the sslmode=None parameter.
                        else
                        {
                            if (!blnSSLMode)
                            {
                                strConnectionStringTmp = strConnectionStringTmp + ";sslmode=None";
                            }
                        }
                        // Trim(';') removes separators at both ends, so an empty segment from a
                        // trailing ';' in the source vanishes too. Example on the branch that
                        // drops sslmode: "server=a;sslmode=None" builds ";server=a", gains
                        // ";unicode=true" and ends as "server=a;unicode=true".
                        strConnectionStringTmp = strConnectionStringTmp.Trim(';');//delete first ;
                        // The comparison ignores case, so a result that differs only in letter
                        // case is neither written back nor logged.
                        if (!strConnectionString.Equals(strConnectionStringTmp, StringComparison.OrdinalIgnoreCase))
                        {
                            report.Dictionary.Connections[j].ConnectionString = strConnectionStringTmp;
                            reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + report.Dictionary.Connections[j].Name + " : ConnectionString : " + strConnectionStringTmp + Environment.NewLine + Environment.NewLine;
                        }

                        // Table parameters get the same quoting as report parameters, but their
                        // DataType is the connector's own numeric code, so each connector block
                        // lists its own codes that count as text.
                        int intDTC = report.Dictionary.Connections[j].Tables.Count;
                        for (int k = 0; k < intDTC; k++)
                        {
                            int intDTPC = report.Dictionary.Connections[j].Tables[k].Parameters.Count;
                            for (int l = 0; l <= intDTPC - 1; l++)
                            {
                                string strDTP_Name = report.Dictionary.Connections[j].Tables[k].Parameters[l].Name;
                                string strDTP_Expression = report.Dictionary.Connections[j].Tables[k].Parameters[l].Expression.Trim();
                                int intDataType = report.Dictionary.Connections[j].Tables[k].Parameters[l].DataType;
                                switch (intDataType.ToString())
                                {
                                    //string, Text, VarChar, String, NVarChar, MText, MediumText, TinyText, LongText, Char string, TEXT, VARCHAR, String, NVARCHAR, MTEXT, MEDIUMTEXT, TINYTEXT, LONGTEXT, CHAR
                                    case "15":
                                    case "253":
                                    case "254":
                                    case "749":
                                    case "750":
                                    case "751":
                                    case "752":
                                        strDTP_Expression = AddQuotesIfNeeded(strDTP_Expression);
                                        break;
                                }
                                // Written and logged only when the trimmed or quoted text differs
                                // exactly from what is stored.
                                if (!report.Dictionary.Connections[j].Tables[k].Parameters[l].Expression.Equals(strDTP_Expression))
                                {
                                    report.Dictionary.Connections[j].Tables[k].Parameters[l].Expression = strDTP_Expression;
                                    reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + report.Dictionary.Connections[j].Name + " : " + report.Dictionary.Connections[j].Tables[k].Name + " : Parameters : " + strDTP_Name + " : Expression : " + strDTP_Expression + Environment.NewLine + Environment.NewLine;
                                }
                            }
                        }
                    }
                    //SQLite data connector for frx file
                    //SQLite frx CS example: SQLiteDataConnection
                    //ConnectionString = "Data Source=demo.sqlite"
                    if (Contains(report.Dictionary.Connections[j].ClassName, "sqlite", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only a Data Source segment is rewritten, and only when the file it
                        // resolves to exists; every other segment, and a Data Source that cannot
                        // be resolved, is copied through unchanged.
                        foreach (string strSubCS in strConnectionStringArray)
                        {
                            bool blnFileChanged = false;
                            string[] strKeyValuePair = strSubCS.Split('=');
                            if (strKeyValuePair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase) && strKeyValuePair.Length >= 2)
                            {
                                // Surrounding quotes are removed and backslashes become forward
                                // slashes on every platform before the path is resolved.
                                string strFile = RemoveQuotes(strKeyValuePair[1].Trim()).Replace("\\", "/");
                                // A bare name is looked for in strDefaultFilePath, the folder of
                                // the profile or report; a path whose file is missing falls back
                                // to its file name in that folder. Data Source=demo.sqlite with
                                // default /srv/r becomes Data Source="/srv/r/demo.sqlite" when
                                // that file exists.
                                if (Path.GetDirectoryName(strFile).Trim().Length == 0)
                                {
                                    strFile = Path.Combine(strDefaultFilePath, strFile);
                                }
                                else
                                {
                                    if (!File.Exists(strFile))
                                    {
                                        strFile = Path.Combine(strDefaultFilePath, Path.GetFileName(strFile));
                                    }
                                }
                                if (File.Exists(strFile))
                                {
                                    // The resolved path is always written inside double quotes, so
                                    // a path with spaces or ';' survives the next parse.
                                    strConnectionStringTmp = strConnectionStringTmp + ";Data Source=\"" + strFile + "\"";
                                    blnFileChanged = true;
                                }
                            }
                            if (!blnFileChanged)
                            {
                                strConnectionStringTmp = strConnectionStringTmp + ";" + strSubCS;
                            }
                        }
                        strConnectionStringTmp = strConnectionStringTmp.Trim(';');//delete first ;
                        // As for MySQL, a change that differs only in letter case is not applied.
                        if (!strConnectionString.Equals(strConnectionStringTmp, StringComparison.OrdinalIgnoreCase))
                        {
                            report.Dictionary.Connections[j].ConnectionString = strConnectionStringTmp;
                            reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + report.Dictionary.Connections[j].Name + " : ConnectionString : " + strConnectionStringTmp + Environment.NewLine + Environment.NewLine;
                        }

                        int intDTC = report.Dictionary.Connections[j].Tables.Count;
                        for (int k = 0; k < intDTC; k++)
                        {
                            int intDTPC = report.Dictionary.Connections[j].Tables[k].Parameters.Count;
                            for (int l = 0; l <= intDTPC - 1; l++)
                            {
                                string strDTP_Name = report.Dictionary.Connections[j].Tables[k].Parameters[l].Name;
                                string strDTP_Expression = report.Dictionary.Connections[j].Tables[k].Parameters[l].Expression.Trim();
                                int intDataType = report.Dictionary.Connections[j].Tables[k].Parameters[l].DataType;
                                // The codes listed here are the ones this connector treats as
                                // text, so their expressions get quoted.
                                switch (intDataType.ToString())
                                {
                                    //string and text types
                                    case "0":
                                    case "16":
                                    case "22":
                                    case "23":
                                        strDTP_Expression = AddQuotesIfNeeded(strDTP_Expression);
                                        break;
                                }
                                if (!report.Dictionary.Connections[j].Tables[k].Parameters[l].Expression.Equals(strDTP_Expression))
                                {
                                    report.Dictionary.Connections[j].Tables[k].Parameters[l].Expression = strDTP_Expression;
                                    reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + report.Dictionary.Connections[j].Name + " : " + report.Dictionary.Connections[j].Tables[k].Name + " : Parameters : " + strDTP_Name + " : Expression : " + strDTP_Expression + Environment.NewLine + Environment.NewLine;
                                }
                            }
                        }
                    }

                    //Json date connect 
                    //frx CS example: JsonDataConnection
                    //ConnectionString = "Json=data.json"
                    if (Contains(report.Dictionary.Connections[j].ClassName, "json", StringComparison.OrdinalIgnoreCase))
                    {
                        // The Json key is resolved exactly as the SQLite Data Source: bare names
                        // and missing files are looked for in strDefaultFilePath, and unresolved
                        // values stay as they are.
                        foreach (string strSubCS in strConnectionStringArray)
                        {
                            bool blnFileChanged = false;
                            string[] strKeyValuePair = strSubCS.Split('=');
                            if (strKeyValuePair[0].Trim().Equals("Json", StringComparison.OrdinalIgnoreCase) && strKeyValuePair.Length >= 2)
                            {
                                string strFile = RemoveQuotes(strKeyValuePair[1].Trim()).Replace("\\", "/");
                                if (Path.GetDirectoryName(strFile).Trim().Length == 0)
                                {
                                    strFile = Path.Combine(strDefaultFilePath, strFile);
                                }
                                else
                                {
                                    if (!File.Exists(strFile))
                                    {
                                        strFile = Path.Combine(strDefaultFilePath, Path.GetFileName(strFile));
                                    }
                                }
                                if (File.Exists(strFile))
                                {
                                    strConnectionStringTmp = strConnectionStringTmp + ";Json=\"" + strFile + "\"";
                                    blnFileChanged = true;
                                }
                            }
                            if (!blnFileChanged)
                            {
                                strConnectionStringTmp = strConnectionStringTmp + ";" + strSubCS;
                            }
                        }
                        strConnectionStringTmp = strConnectionStringTmp.Trim(';');//delete first ;
                        if (!strConnectionString.Equals(strConnectionStringTmp, StringComparison.OrdinalIgnoreCase))
                        {
                            report.Dictionary.Connections[j].ConnectionString = strConnectionStringTmp;
                            reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + report.Dictionary.Connections[j].Name + " : ConnectionString : " + strConnectionStringTmp + Environment.NewLine + Environment.NewLine;
                        }
                    }
                    //Xml date connect 
                    //frx CS example: XmlDataConnection
                    //ConnectionString = "xsdfile=latest.xsd;xmlfile=latest.xml"
                    if (Contains(report.Dictionary.Connections[j].ClassName, "xml", StringComparison.OrdinalIgnoreCase))
                    {
                        // XML connections carry two file keys, xmlfile and xsdfile, resolved
                        // independently the same way; in "xsdfile=latest.xsd;xmlfile=latest.xml"
                        // one can be rewritten while the other is kept when only one file is
                        // found.
                        foreach (string strSubCS in strConnectionStringArray)
                        {
                            bool blnFileChanged = false;
                            string[] strKeyValuePair = strSubCS.Split('=');
                            if (strKeyValuePair[0].Trim().Equals("xmlfile", StringComparison.OrdinalIgnoreCase))
                            {
                                if (strKeyValuePair.Length >= 2)
                                {
                                    string strFile = RemoveQuotes(strKeyValuePair[1].Trim()).Replace("\\", "/");
                                    if (Path.GetDirectoryName(strFile).Trim().Length == 0)
                                    {
                                        strFile = Path.Combine(strDefaultFilePath, strFile);
                                    }
                                    else
                                    {
                                        if (!File.Exists(strFile))
                                        {
                                            strFile = Path.Combine(strDefaultFilePath, Path.GetFileName(strFile));
                                        }
                                    }
                                    if (File.Exists(strFile))
                                    {
                                        strConnectionStringTmp = strConnectionStringTmp + ";xmlfile=\"" + strFile + "\"";
                                        blnFileChanged = true;
                                    }
                                }
                            }
                            else
                            {
                                if (strKeyValuePair[0].Trim().Equals("xsdfile", StringComparison.OrdinalIgnoreCase))
                                {
                                    if (strKeyValuePair.Length >= 2)
                                    {
                                        string strFile = RemoveQuotes(strKeyValuePair[1].Trim()).Replace("\\", "/");
                                        if (Path.GetDirectoryName(strFile).Trim().Length == 0)
                                        {
                                            strFile = Path.Combine(strDefaultFilePath, strFile);
                                        }
                                        else
                                        {
                                            if (!File.Exists(strFile))
                                            {
                                                strFile = Path.Combine(strDefaultFilePath, Path.GetFileName(strFile));
                                            }
                                        }
                                        if (File.Exists(strFile))
                                        {
                                            strConnectionStringTmp = strConnectionStringTmp + ";xsdfile=\"" + strFile + "\"";
                                            blnFileChanged = true;
                                        }
                                    }
                                }
                            }
                            if (!blnFileChanged)
                            {
                                strConnectionStringTmp = strConnectionStringTmp + ";" + strSubCS;
                            }
                        }
                        strConnectionStringTmp = strConnectionStringTmp.Trim(';');//delete first ;
                        if (!strConnectionString.Equals(strConnectionStringTmp, StringComparison.OrdinalIgnoreCase))
                        {
                            report.Dictionary.Connections[j].ConnectionString = strConnectionStringTmp;
                            reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + report.Dictionary.Connections[j].Name + " : ConnectionString : " + strConnectionStringTmp + Environment.NewLine + Environment.NewLine;
                        }
                    }
                }
                // Success: the adapted report is serialized back to XML for the caller to load.
                reportConfigInfo.ReturnCode = 0;
                reportConfigInfo.ReportResourceString = report.ReportResourceString.Trim();
                reportConfigInfo.ReturnString = reportConfigInfo.ReturnString.Trim();
                reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString.Trim();
                reportConfigInfo.ReportWarnString = reportConfigInfo.ReportWarnString.Trim();
            }
            catch (Exception exception)
            {
                // Code 11 covers any failure while scanning or adapting, with the report path
                // given for context.
                reportConfigInfo.ReturnCode = 11;
                reportConfigInfo.ReturnString = "Report file: " + strReportFilePath + Environment.NewLine + Environment.NewLine + exception.Message;
            }
            finally
            {
                // Disposed on every path, success or failure.
                report.Dispose();
            }

            return reportConfigInfo;
        }
        #region Private Methods
        /// <summary>
        /// 2023-08-11 修改系统中FastReport自己继承的字体替换
        /// </summary>
        /// <param name="strXmlTextName">TextObject name</param>
        /// <param name="strXmlFontName">font name in the report file</param>
        /// <param name="txtObject">TextObject to change</param>
        /// <param name="reportConfigInfo">collects replace and warn messages</param>
        /// <param name="strFontChangeTo">font to use</param>
        /// <returns>true if a font was set</returns>
        private static bool ChangeFontName(string strXmlTextName, string strXmlFontName, ref TextObject txtObject, ref ReportConfigInfo reportConfigInfo, string strFontChangeTo)
        {
            // Tries three things in order: strFontChangeTo, then the platform default family, then
            // gives up with a warning. A successful swap appends "TextObject: name Font from X to
            // Y" to the replace log; the warning names both missing families, and the return value
            // tells which outcome happened.
            string strDefaultFontName = Environment.OSVersion.Platform == PlatformID.Win32NT ? "宋体" : "DejaVu Serif";
            if (IsFontInstalled(strFontChangeTo))
            {
                // Keeps the size, the style such as bold or italic, and the unit.
                txtObject.Font = new Font(strFontChangeTo, txtObject.Font.Size, txtObject.Font.Style, txtObject.Font.Unit);
                reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + "TextObject: " + strXmlTextName + " Font from " + strXmlFontName + " to " + strFontChangeTo + Environment.NewLine;
                return true;
            }
            else
            {
                if (IsFontInstalled(strDefaultFontName))
                {
                    txtObject.Font = new Font(strDefaultFontName, txtObject.Font.Size, txtObject.Font.Style, txtObject.Font.Unit);
                    reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + "TextObject: " + strXmlTextName + " Font from " + strXmlFontName + " to " + strDefaultFontName + Environment.NewLine;
                    return true;
                }
                else
                {
                    reportConfigInfo.ReportWarnString = reportConfigInfo.ReportWarnString + "TextObject: " + strXmlTextName + " Font Name: " + strXmlFontName + " is not exists,  Default Font: " + strDefaultFontName + " is not exists" + Environment.NewLine;
                    return false;
                }
            }
        }
        /// <summary>
        /// 2023-08-11 修改报表中的barcode 条码类型
        /// </summary>
        /// <param name="strXMLBarcodeName">BarcodeObject name</param>
        /// <param name="strXmlBarcodeType">barcode type in the report file</param>
        /// <param name="barObject">BarcodeObject to change</param>
        /// <param name="reportConfigInfo">collects replace messages</param>
        /// <param name="strBarTypeChangeTo">barcode type to use</param>
        /// <returns>true</returns>
        private static bool ChangeBarcodeType(string strXMLBarcodeName, string strXmlBarcodeType, ref BarcodeObject barObject, ref ReportConfigInfo reportConfigInfo, string strBarTypeChangeTo)
        {
            // Only the object's symbology is replaced. The strings matched here are the ones
            // BarcodeType returns; any other value, Code128 included, yields a Code128 symbology.
            // The swap is logged as "BarcodeObject: name barcode type from X to Y" and the return
            // is always true.
            switch (strBarTypeChangeTo)
            {
                case "EAN13":
                    barObject.Barcode = new BarcodeEAN13();
                    break;
                case "EAN8":
                    barObject.Barcode = new BarcodeEAN8();
                    break;
                case "UPC-A":
                    barObject.Barcode = new BarcodeUPC_A();
                    break;
                default:
                    barObject.Barcode = new FastReport.Barcode.Barcode128();
                    break;
            }
            reportConfigInfo.ReportReplaceString = reportConfigInfo.ReportReplaceString + "BarcodeObject: " + strXMLBarcodeName + " barcode type from " + strXmlBarcodeType + " to " + strBarTypeChangeTo + Environment.NewLine;
            return true;
        }
        private static string CheckAndSetReportType(string reportType)
        {
            // The match is case-sensitive, so callers lower-case first; "pdf" or an empty value
            // both come back as frx.
            List<string> reportTypes = new List<string>{ "frx", "rtf" };
            if (!reportTypes.Contains(reportType))
            {
                reportType="frx";
            }

            return reportType;
        }
        #endregion
        #endregion
        #region FastReport export
        //2023-07-04 增加报表导出功能
        //2023-12-06 修改报表文件中会出现未知字符的问题，用CleanInvalidXmlChars方法处理
        private static string XmlRegular(string strFromXML)
        {
            // A leading byte-order mark or stray text before <?xml is cut, so the result starts at
            // the first '<'. With no '<' at all, IndexOf gives -1 and the whole cleaned text comes
            // back with a '<' put in front.
            strFromXML = CleanInvalidXmlChars(strFromXML);
            return "<" + strFromXML.Substring(strFromXML.IndexOf('<') + 1);
        }
        //0x9,0xa,0xd,[0x20,0xd7ff],[0xe000,0xfffd],[0x10000,0x10ffff])
        private static string CleanInvalidXmlChars(string text)
        {
            StringBuilder re = new StringBuilder(text.Length);

            foreach (var ch in text)
            {
                if (ch == '\t' || ch == '\n' || ch == '\r' ||
                        (ch >= 0x20 && (ch <= 0xD7FF || (ch >= 0xE000 && ch <= 0xFFFD)
                            || (ch >= 0x10000 && ch <= 0x10FFFF))))
                {
                    re.Append(ch);
                }
            }

            return re.ToString();
        }
        /// <summary>
        /// Builds a fresh collection on every call, so each font check lists the system fonts
        /// again; the family name must match exactly, letter case included.
        /// </summary>
        static bool IsFontInstalled(string fontname) //("Comic Sans MS")
        {
            using (var fonts = new System.Drawing.Text.InstalledFontCollection())
            {
                return fonts.Families.FirstOrDefault(f => f.Name == fontname) != null;
            }
        }
        //字符串内部包含，判断是否包含某些指定大小写的字符串
        private static bool Contains(this String source, String toCheck, StringComparison comp)
        {
            // Extension method: true when toCheck occurs anywhere in source under the given
            // comparison, used for case-insensitive substring tests on class and type names. A
            // null source throws.
            return source.IndexOf(toCheck, comp) >= 0;
        }
        //Add quto '"' for string parameters
        private static string AddQuotesIfNeeded(string input)
        {
            // Input already starting and ending with a double quote is returned as is, so a second
            // call never doubles the quotes; an empty input becomes a pair of quotes.
            if (input.StartsWith("\"") && input.EndsWith("\""))
            {
                return input;
            }
            return $"\"{input}\"";
        }
        //Remove quto '"' around file names in connection strings
        private static string RemoveQuotes(string input)
        {
            // Strips one pair of surrounding double quotes, so "\"a b.db\"" gives a b.db; unquoted
            // input is returned unchanged.
            if (input.StartsWith("\"") && input.EndsWith("\""))
            {
                return input.Substring(1, input.Length - 2);
            }
            return input;
        }
        /// <summary>
        /// The last digit is the check digit and is compared with the one GetBarcodeCheckDigit
        /// computes from the rest; a type is named only if they match and the length is 8, 12 or
        /// 13. Examples: 12345670 gives EAN8 and 4006381333931 gives EAN13; 1234 (computed check 6,
        /// given 4) stays Code128, as does any digit string with a valid check at another length.
        /// Empty or non-digit text stays Code128 at once.
        /// </summary>
        private static string BarcodeType(string strBarcode)
        {
            strBarcode = strBarcode.Trim();//remove spaces
            string barcodeTextType = "Code128";
            if (strBarcode.Length > 0 && strBarcode.All(c => c >= '0' && c <= '9'))
            {
                string strBarcodeWithoutCheckDigit = "";
                int intCheckDigit = 0;
                int intBarcodeLength = strBarcode.Length;
                strBarcodeWithoutCheckDigit = strBarcode.Substring(0, intBarcodeLength - 1);
                int intCheckDigitValue = int.Parse(strBarcode.Substring(intBarcodeLength - 1));
                intCheckDigit = GetBarcodeCheckDigit(strBarcodeWithoutCheckDigit);
                if (intCheckDigitValue == intCheckDigit)
                {
                    switch (intBarcodeLength)
                    {
                        case 8:
                            barcodeTextType = "EAN8";
                            break;
                        case 12:
                            barcodeTextType = "UPC-A";
                            break;
                        case 13:
                            barcodeTextType = "EAN13";
                            break;
                    }
                }
            }
            return barcodeTextType;
        }
        /// <summary>
        /// Walks from the rightmost digit leftwards with weights 3, 1, 3, 1 and so on, flipping the
        /// weight with 4 - flag. Example 1234567: 7·3+6+5·3+4+3·3+2+1·3 = 60, remainder 0, check
        /// (10-0)%10 = 0. The final % 10 turns a remainder of 0 into check 0 instead of 10. Input
        /// must be digits only, which BarcodeType ensures before calling.
        /// </summary>
        private static int GetBarcodeCheckDigit(string strBarcodeWithoutCheckDigit)
        {
            //计算校验数方法：
            //1. 从右到左对所有的字符求和，从第一个字符开始，奇数位*3，偶数位*1
            //2. 将和除以10，取余
            //3. {10 - 余数 mod 10 = 校验数}【特殊情况：如果计算出来是0则校验数也为0
            int intFlag = 3;
            int intSum = 0;
            //循环求得最后的结果
            for (int i = strBarcodeWithoutCheckDigit.Length - 1; i >= 0; i--)
            {
                string strIndex = strBarcodeWithoutCheckDigit.Substring(i, 1);
                intSum += int.Parse(strIndex) * intFlag;
                intFlag = 4 - intFlag;
            }
            int intReminder = intSum % 10;  //求出余数
            int intCheckDigit = ((10 - intReminder) % 10);   //计数校验位
            return intCheckDigit;
        }
        /// <summary>
        /// Exit codes: 0 for success or list mode, 1 when the export returns an error message, 11
        /// for a missing export folder, 21 to 71 for exceptions while checking the arguments, 81
        /// when the parser reports failure. errorInfo holds the matching text in each case.
        /// </summary>
        public static int Main(string[] args)
        {

            // The resolve handler is hooked first, so assembly loads that fail anywhere later in
            // the run are retried from the connector folder.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve_SQLite;

            //处理跨平台带来的drawing库引用问题
            UpdateSystemDrawing();

            CommandLineParser.CommandLineParser commandLineParser = new CommandLineParser.CommandLineParser();
            // Extra arguments that match no definition make parsing fail instead of being
            // collected.
            commandLineParser.AdditionalArgumentsSettings.AcceptAdditionalArguments = false;

            ParsingTarget pt = new ParsingTarget();

            string errorInfo;

            // The argument definitions are read from ParsingTarget's attributes; ParseCommandLine
            // then fills pt's fields.
            commandLineParser.ExtractArgumentAttributes(pt);
            bool reportIsBarcodeAutoReplace = false;
            bool reportIsTextUTF8 = false;
            string printerName = "";
            int printCounters = 1;

            int printExportImageDPI = 203;

            string exportType = "pdf";

            //1. the command args parse
            try
            {
                commandLineParser.ParseCommandLine(args);

                // Without this argument the export type stays pdf.
                if (pt.exportType != null)
                {
                    exportType = pt.exportType;
                }

                if (pt.barcodeCode128Auto == true)
                {
                    reportIsBarcodeAutoReplace = pt.barcodeCode128Auto;
                }
                if (pt.textUTF8 == true)
                {
                    reportIsTextUTF8 = pt.textUTF8;
                }
                // An export file whose folder does not exist ends the run with code 11 before any
                // printer check.
                if (pt.exportFile != null)
                {
                    if (!pt.exportFile.Directory.Exists)
                    {
                        errorInfo = pt.exportFile.FullName + " : The directory of export file isn't exists!";

                        return 11;
                    }
                }
                if (!pt.listMode) //list mode, don't use printer.
                {
                    // Type prt needs a printer name and throws without one, giving code 71; type
                    // other takes a printer name only when one is given.
                    if (pt.exportType == "prt")
                    {
                        if (pt.printerName != null)
                        {
                            printerName = pt.printerName;
                        }
                        else
                        {
                            errorInfo = "Printer not set to print, please use -p PrinterName to set the printer to print.";
                            throw new Exception(errorInfo);
                        }
                    }
                    else if (pt.exportType == "other" && pt.printerName != null)
                    {
                        printerName = pt.printerName;
                    }

                    if (!string.IsNullOrEmpty(printerName))
                    {
                        // With the Base64 flag the given name is decoded as UTF-8 text; text that
                        // is not valid Base64 throws FormatException, giving code 41.
                        if (pt.printerNameEnBase64)
                        {
                            byte[] byteArray = Convert.FromBase64String(printerName);
                            string strPrinterName = Encoding.UTF8.GetString(byteArray);
                            printerName = strPrinterName;
                        }
                        bool printerIsExists = false;
                        if (!string.IsNullOrEmpty(printerName) && PrinterSettings.InstalledPrinters.Count > 0)
                        {
                            // Matching ignores case, and the installed printer's own spelling
                            // replaces the given one: label1 finds a printer listed as Label1.
                            foreach (string printer in PrinterSettings.InstalledPrinters)
                            {
                                if (printerName.ToLower() == printer.ToLower())
                                {
                                    printerName = printer;
                                    printerIsExists = true;
                                    break;
                                }
                            }
                        }

                        if (!printerIsExists)
                        {
                            errorInfo = "Printer not set or not exists, please use -p PrinterName to set it correct.";
                            throw new Exception(errorInfo);
                        }

                        if (pt.printCopies != null)
                        {
                            // Int32.Parse throws FormatException for non-numeric text (code 41)
                            // and OverflowException beyond the Int32 range (code 51); values in
                            // range but outside 1 to 100 are reset to 1, so 250 gives 1.
                            printCounters = Int32.Parse(pt.printCopies);
                        }
                        if (printCounters < 1 || printCounters > 100)
                        {
                            printCounters = 1;
                        }
                    }
                }

                // Checked after the printer steps, so a printer error above is reported before a
                // general parse failure.
                if (!commandLineParser.ParsingSucceeded)
                {
                    errorInfo = "Command line parsing with errores!";

                    return 81;
                }
            }

            catch (FileNotFoundException FileNotFoundEX)
            {
                errorInfo = FileNotFoundEX.Message;
                return 21;
            }
            catch (DirectoryNotFoundException DirectoryNotFoundEX)
            {
                errorInfo = DirectoryNotFoundEX.Message;
                return 31;
            }
            catch (FormatException FormatEx)
            {
                errorInfo = "Plese check -b , use base64 encode printer name, but not encode. " + FormatEx.Message;
                return 41;
            }
            catch (OverflowException OverflowEx)
            {
                errorInfo = "Plese check -c [print copies]. " + OverflowEx.Message;
                return 51;
            }
            catch (CommandLineParser.Exceptions.CommandLineException commandLineArgCheckEx)
            {
                errorInfo = commandLineArgCheckEx.Message;
                return 61;
            }
            catch (Exception commandLineParserEx)
            {
                errorInfo = commandLineParserEx.Message;
                return 71;
            }

            //Check list printer mode
            if (pt.listMode)
            {
                // Prints one XML document of the form Printers, Printer, Name with the names
                // sorted; with the Base64 flag each name is written as UTF-8 Base64, the same
                // encoding the flag expects on input.
                if (PrinterSettings.InstalledPrinters.Count > 0)
                {
                    List<string> printers = new List<string>();
                    PrinterSettings printerSettings = new PrinterSettings();

                    foreach (string printer in PrinterSettings.InstalledPrinters)
                    {
                        printers.Add(printer);
                    }
                    printers.Sort();
                    Console.WriteLine(
                        new XElement("Printers"
                            , from prn in printers
                            select new XElement("Printer", new XElement("Name", pt.printerNameEnBase64 ? Convert.ToBase64String(Encoding.UTF8.GetBytes(prn.ToString())) : prn.ToString()))
                        )
                    );
                    if (Environment.OSVersion.Platform == PlatformID.Unix)
                    {
                        Console.WriteLine("");//for bash get console info
                    }
                }
                else
                {
                    /********************  No printers installed *********************************/

                    if (Environment.OSVersion.Platform == PlatformID.Unix)
                    {
                        Console.WriteLine("");//for bash get console info
                    }
                }
                return 0;
            }

            //start reprot work
            //1. get report file
            //2. bacode auto binding or process
            //3. Font replace
            //4. Binding Parameters
            //5. Binding DataSource
            //6. Export the report to file 

            string jsonFile = "";
            // Either file may be missing; an empty report path makes FastReportExport take the
            // report path from the JSON profile.
            if (pt.jsonFile != null)
            {
                jsonFile = pt.jsonFile.FullName;
            }
            string reportFile = "";
            if (pt.reportFile != null)
            {
                reportFile = pt.reportFile.FullName;
            }

            //exportImageDPI
            if (pt.exportImageDPI != null)
            {
                // An unreadable value makes TryParse set 0, which the range check below turns into
                // 203.
                int.TryParse(pt.exportImageDPI, out printExportImageDPI);
            }

            // An image DPI outside 50–800, or not a number, falls back to 203, which is also the
            // default.
            if (printExportImageDPI < 50 || printExportImageDPI>800)
            {
                printExportImageDPI = 203;
            }

            // For printing, the printer name goes in the export-file position and the copy count
            // is honoured; file exports always pass 1 copy.
            if (exportType == "prt" || exportType == "other")
            {
                errorInfo = FastReportExport(jsonFile, reportFile, exportType, printerName, reportIsTextUTF8, reportIsBarcodeAutoReplace, printExportImageDPI, printCounters);
            }
            else
            {
                string replaceFile = "";
                if (pt.exportFile != null)
                {
                    replaceFile = pt.exportFile.FullName;
                }
                else
                {
                    // Without an export file, output goes to the current folder under the report's
                    // base name, or the profile's when no report file was given, with the export
                    // type as extension: report /data/label.frx, type pdf and folder /home/u give
                    // /home/u/label.pdf.
                    replaceFile = Environment.CurrentDirectory;
                    if (replaceFile[replaceFile.Length - 1] != Path.DirectorySeparatorChar)
                    {
                        replaceFile = replaceFile + Path.DirectorySeparatorChar;
                    }
                    if (reportFile == "")
                    {
                        replaceFile = replaceFile + Path.GetFileNameWithoutExtension(jsonFile) + "." + exportType;
                    }
                    else
                    {
                        replaceFile = replaceFile + Path.GetFileNameWithoutExtension(reportFile) + "." + exportType;
                    }
                }

                errorInfo = FastReportExport(jsonFile, reportFile, exportType, replaceFile, reportIsTextUTF8, reportIsBarcodeAutoReplace, printExportImageDPI, 1);
            }

            // FastReportExport returns the literal text success when it succeeds and an error
            // message otherwise; any message becomes exit code 1.
            if (errorInfo == "success")
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
        /// <summary>
        /// Runs one export: resolves the report file, registers the connection types it needs,
        /// builds the final XML through PostJsonConfigFile and PostReportFile, prepares the report
        /// and writes it in strExportType format to strExportFile, which for prt and other is a
        /// printer name. Returns success or an error message; every exception is caught and its
        /// message returned, and the report is disposed on all paths.
        /// </summary>
        private static string FastReportExport(string strJsonFile, string strReportFile, string strExportType, string strExportFile, bool blnTextUTF8, bool blnBarcodeCode128Auto, int intExportImageDPI = 203, int intPrintCopies = 1)
        {
            string errorStr = "success";
            string strReportTypeTemp = "frx";
            // A report path given on the command line is used as is, and its type stays frx; only
            // an empty path makes the profile supply both ReportType and ReportFile.
            string strReportFileTemp = strReportFile;
            Report reportTemp = new Report();

            try
            {
                if (strReportFileTemp == "")
                {
                    //读取json中的reportfile
                    JObject joReport = JObject.Parse(File.ReadAllText(strJsonFile));
                    //ReportType
                    if (joReport.ContainsKey("ReportType"))
                    {
                        strReportTypeTemp = CheckAndSetReportType(joReport.SelectToken("ReportType").ToString().ToLower().Trim());
                    }
                    if (joReport.ContainsKey("ReportFile"))
                    {
                        strReportFileTemp = joReport.SelectToken("ReportFile").ToString().Trim();
                    }

                    // As in PostJsonConfigFile, a bare file name is taken from the profile's
                    // folder.
                    if (Path.GetDirectoryName(strReportFileTemp).Trim() == "")
                    {
                        strReportFileTemp = Path.Combine(Path.GetDirectoryName(strJsonFile), strReportFileTemp).Trim();
                    }
                    if (!System.IO.File.Exists(strReportFileTemp))
                    {
                        errorStr = "Report file in json file [ " + strReportFileTemp + " ] no exists or haven't read permissions!";
                        return errorStr;
                    }
                }

                //frx引用DataConnection时，需要手动AddConnection注册连接类型
                if (strReportTypeTemp == "frx")
                {
                    // Each connection kind found as an element with a Name attribute is registered
                    // at most once per call. The scan reads the cleaned file text and is skipped
                    // for rtf, whose content is not XML.
                    bool blnMySqlConnectAdd = false;
                    bool blnSQLiteConnectAdd = false;
                    bool blnJsonConnectAdd = false;
                    XmlReader xmlReader = XmlReader.Create(new StringReader(XmlRegular(File.ReadAllText(strReportFileTemp))));
                    while (xmlReader.Read())
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element)
                        {
                            if (blnMySqlConnectAdd == false && xmlReader.LocalName.Equals("MySqlDataConnection", StringComparison.OrdinalIgnoreCase) && xmlReader.GetAttribute("Name") != null)
                            {
                                blnMySqlConnectAdd = true;
                                FastReport.Utils.RegisteredObjects.AddConnection(typeof(FastReport.Data.MySqlDataConnection), "");
                            }
                            if (blnSQLiteConnectAdd == false && xmlReader.LocalName.Equals("SQLiteDataConnection", StringComparison.OrdinalIgnoreCase) && xmlReader.GetAttribute("Name") != null)
                            {
                                blnSQLiteConnectAdd = true;
                                // Hooks the resolve handler before the SQLite connection type is
                                // referenced.
                                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve_SQLite;
                                //加载DLL,确认DLL的位置
                                FastReport.Utils.RegisteredObjects.AddConnection(typeof(FastReport.Data.SQLiteDataConnection), "");
                            }
                            if (blnJsonConnectAdd == false && xmlReader.LocalName.Equals("JsonDataConnection", StringComparison.OrdinalIgnoreCase) && xmlReader.GetAttribute("Name") != null)
                            {
                                blnJsonConnectAdd = true;
                                FastReport.Utils.RegisteredObjects.AddConnection(typeof(FastReport.Data.JsonDataConnection), "");
                            }

                        }
                    }

                }

                // Turns off the library's progress display for this non-interactive run.
                Config.ReportSettings.ShowProgress = false;
                string reportResource = "";

                // With a profile, its overrides come first and PostReportFile resolves data files
                // from the profile's folder; without one, the report file is read directly and
                // data files resolve from its own folder. Either failure returns a message
                // carrying the inner ReturnString.
                if (File.Exists(strJsonFile))
                {
                    ReportConfigInfo reportConfigInfo = PostJsonConfigFile(strJsonFile);
                    if (reportConfigInfo.ReturnCode == 0)
                    {
                        ReportConfigInfo reportResourceInfo = PostReportFile(reportConfigInfo.ReportResourceString, Path.GetDirectoryName(strJsonFile), reportConfigInfo.ReportResourceOriginal, reportConfigInfo.ReportFile, blnBarcodeCode128Auto);
                        if (reportResourceInfo.ReturnCode == 0)
                        {
                            reportResource = reportResourceInfo.ReportResourceString;
                        }
                        else
                        {
                            errorStr = "Report file with errors:" + Environment.NewLine + reportResourceInfo.ReturnString;
                            return errorStr;//Encountered errors when open report file.
                        }
                    }
                    else
                    {
                        errorStr = "Report profile with errors.:" + Environment.NewLine + reportConfigInfo.ReturnString;
                        return errorStr;//Encountered errors when parsing report config file.
                    }

                }
                else
                {
                    ReportConfigInfo reportResourceInfo = PostReportFile(File.ReadAllText(strReportFileTemp), Path.GetDirectoryName(strReportFileTemp), "", strReportFileTemp, blnBarcodeCode128Auto);
                    if (reportResourceInfo.ReturnCode == 0)
                    {
                        reportResource = reportResourceInfo.ReportResourceString;
                    }
                    else
                    {
                        errorStr = "Report file with errors:" + Environment.NewLine + reportResourceInfo.ReturnString;
                        return errorStr;//Encountered errors when open report file.
                    }
                }
                // The XML is loaded only after every text change; Prepare then builds the pages,
                // running the data queries, so every export below writes the built report.
                reportTemp.ReportResourceString = reportResource;
                //Export the report
                reportTemp.Prepare();
                // A single ImageExport is shared by png, jpg and tif. The resolution is set here,
                // the format and the tif multi-frame flag in each case below.
                ImageExport imageExport = new ImageExport();
                // Resolution comes from the command line, already limited to 50 to 800 by Main.
                imageExport.Resolution = intExportImageDPI;

                // Export types are matched exactly, so callers pass lower-case names such as pdf
                // or png.
                switch (strExportType)
                {
                    case "pdf":
                    case "prt":
                        // On Unix with runtime 5 or later, printing and UTF-8 PDF go through XPS:
                        // export to a temporary XPS file, convert it with the external converter,
                        // then copy the PDF to the export path or send it to lp. The break at the
                        // end leaves the switch, so the direct PDF and print code below runs only
                        // when this path is not taken.
                        if (Environment.OSVersion.Platform == PlatformID.Unix && Environment.Version.Major >= 5)
                        {
                            if (strExportType == "prt" || blnTextUTF8)
                            {
                                //linux下无法直接导出UNICODE编码的PDF，
                                //先导出为XPS文档，然后再转换成PDF文件，也是解决硬件打印机字体打印超时的方案。
                                if (!File.Exists("/usr/bin/xpstopdf"))
                                {
                                    throw new Exception("/usr/bin/xpstopdf can't locate, please install it like: sudo yum install libgxps-tools or sudo apt install libgxps-utils.");
                                }
                                // GetTempFileName creates an empty file, which the XPS export then
                                // overwrites.
                                string tempXPSReportFile = Path.GetTempFileName();
                                // The PDF name comes from the temporary file name with its
                                // extension changed. It is deleted once copied or printed.
                                string tempPDFReportFile = Path.ChangeExtension(tempXPSReportFile, ".pdf");
                                FastReport.Export.OoXML.XPSExport xpsExport = new FastReport.Export.OoXML.XPSExport();
                                reportTemp.Export(xpsExport, tempXPSReportFile);
                                var startInfo = new ProcessStartInfo()
                                {
                                    FileName = "/usr/bin/xpstopdf",
                                    Arguments = "\"" + tempXPSReportFile + "\" \"" + tempPDFReportFile + "\"",
                                    RedirectStandardOutput = true,
                                    RedirectStandardError = true,
                                    UseShellExecute = false,
                                    CreateNoWindow = true,
                                    WorkingDirectory = Environment.CurrentDirectory
                                };
                                Process process = new Process()
                                {
                                    StartInfo = startInfo
                                };
                                process.Start();
                                // Waits for the converter before reading its streams; any text on
                                // standard error counts as failure and becomes the returned
                                // message.
                                process.WaitForExit();
                                string output = process.StandardOutput.ReadToEnd().Trim();
                                string error = process.StandardError.ReadToEnd().Trim();
                                process.Close();
                                if (string.IsNullOrEmpty(error))
                                {
                                    if (File.Exists(tempPDFReportFile))
                                    {
                                        if (strExportType == "pdf")
                                        {
                                            // An existing export file is deleted first because
                                            // File.Copy without overwrite throws when the target
                                            // exists.
                                            if (File.Exists(strExportFile))
                                            {
                                                File.Delete(strExportFile);
                                            }
                                            File.Copy(tempPDFReportFile, strExportFile);
                                            File.Delete(tempPDFReportFile);
                                        }
                                        else
                                        {
                                            // lp gets the printer with -d, the copy count with -n
                                            // and then the PDF path; the temporary PDF is removed
                                            // whatever happens, and any standard error text
                                            // becomes the result.
                                            var startInfo_print = new ProcessStartInfo()
                                            {
                                                FileName = "/usr/bin/lp",
                                                Arguments = "-d \"" + strExportFile + "\" -n " + intPrintCopies.ToString() + " \"" + tempPDFReportFile + "\"",
                                                RedirectStandardOutput = true,
                                                RedirectStandardError = true,
                                                UseShellExecute = false,
                                                CreateNoWindow = true,
                                                WorkingDirectory = Environment.CurrentDirectory
                                            };
                                            Process process_print = new Process()
                                            {
                                                StartInfo = startInfo_print
                                            };
                                            process_print.Start();
                                            process_print.WaitForExit();
                                            string output_print = process_print.StandardOutput.ReadToEnd().Trim();
                                            string error_print = process_print.StandardError.ReadToEnd().Trim();
                                            process_print.Close();
                                            if (File.Exists(tempPDFReportFile))
                                            {
                                                File.Delete(tempPDFReportFile);
                                            }
                                            if (!string.IsNullOrEmpty(error_print))
                                            {
                                                errorStr = error_print;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    errorStr = error;
                                }
                                // The temporary XPS file is removed after either outcome.
                                if (File.Exists(tempXPSReportFile))
                                {
                                    File.Delete(tempXPSReportFile);
                                }
                                break;
                            }
                        }
                        if (strExportType == "pdf")
                        {
                            // Direct PDF export covers Windows, earlier runtimes, and Unix PDF
                            // exports without the UTF-8 option.
                            FastReport.Export.Pdf.PDFExport pdfExport = new FastReport.Export.Pdf.PDFExport();
                            pdfExport.PrintOptimized = true;
                            reportTemp.Export(pdfExport, strExportFile);
                        }
                        else
                        {
                            // Direct printing happens here only when the runtime's major version
                            // is 4; it sends to the named printer with no dialog and the given
                            // copy count.
                            if (Environment.Version.Major == 4)
                            {
                                reportTemp.PrintSettings.ShowDialog = false;
                                reportTemp.PrintSettings.Printer = strExportFile;
                                reportTemp.PrintSettings.Copies = intPrintCopies;
                                reportTemp.Print();
                            }
                        }
                        break;

                    case "rtf":
                        var rtfExport = new FastReport.Export.RichText.RTFExport();
                        reportTemp.Export(rtfExport, strExportFile);
                        break;

                    case "docx":
                        var word2007Export = new FastReport.Export.OoXML.Word2007Export();
                        reportTemp.Export(word2007Export, strExportFile);
                        break;

                    case "xlsx":
                        var excel2007Export = new FastReport.Export.OoXML.Excel2007Export();
                        reportTemp.Export(excel2007Export, strExportFile);
                        break;

                    case "odt":
                        var openOfficeWriterExportOdt = new FastReport.Export.Odf.ODTExport();
                        reportTemp.Export(openOfficeWriterExportOdt, strExportFile);
                        break;

                    case "ods":
                        var openOfficeWriterExportOds = new FastReport.Export.Odf.ODSExport();
                        reportTemp.Export(openOfficeWriterExportOds, strExportFile);
                        break;

                    case "html":
                        var htmlExport = new FastReport.Export.Html.HTMLExport();
                        reportTemp.Export(htmlExport, strExportFile);
                        break;

                    case "xml":
                        var xmlExport = new FastReport.Export.Xml.XMLExport();
                        reportTemp.Export(xmlExport, strExportFile);
                        break;

                    case "json":
                        var jsonExport = new FastReport.Export.Json.JsonExport();
                        reportTemp.Export(jsonExport, strExportFile);
                        break;

                    case "xps":
                        var xpsDocumentExport = new FastReport.Export.OoXML.XPSExport();
                        reportTemp.Export(xpsDocumentExport, strExportFile);
                        break;

                    case "svg":
                        var svgExport = new FastReport.Export.Svg.SVGExport();
                        reportTemp.Export(svgExport, strExportFile);
                        break;

                    case "png":
                        imageExport.ImageFormat = ImageExportFormat.Png;
                        reportTemp.Export(imageExport, strExportFile);
                        break;

                    case "jpg":
                        reportTemp.Export(imageExport, strExportFile);
                        break;

                    case "tif":
                        imageExport.ImageFormat = ImageExportFormat.Tiff;
                        // tif writes every page into one multi-frame file instead of one image per
                        // page.
                        imageExport.MultiFrameTiff = true;
                        reportTemp.Export(imageExport, strExportFile);
                        break;

                    case "other":
                        //默认标签打印，如果系统不能打印标签，则可用指定打印机打印报表
                        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        {
                            // On Windows the report prints straight to the named printer with no
                            // dialog.
                            reportTemp.PrintSettings.ShowDialog = false;
                            reportTemp.PrintSettings.Printer = strExportFile;
                            reportTemp.PrintSettings.Copies = intPrintCopies;
                            reportTemp.Print();
                        }
                        else
                        {
                            // Elsewhere the report is exported to a temporary PDF and handed to lp
                            // with printer and copy count; the temporary file is deleted
                            // afterwards and lp's standard error, if any, becomes the result.
                            string tempReportFile = Path.GetTempFileName();
                            FastReport.Export.Pdf.PDFExport pdfExport = new FastReport.Export.Pdf.PDFExport();
                            reportTemp.Export(pdfExport, tempReportFile);
                            var startInfo_print = new ProcessStartInfo()
                            {
                                FileName = "/usr/bin/lp",
                                Arguments = "-d \"" + strExportFile + "\" -n " + intPrintCopies.ToString() + " \"" + tempReportFile + "\"",
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                UseShellExecute = false,
                                CreateNoWindow = true,
                                WorkingDirectory = Environment.CurrentDirectory
                            };
                            Process process_print = new Process()
                            {
                                StartInfo = startInfo_print
                            };
                            process_print.Start();
                            process_print.WaitForExit();
                            string output_print = process_print.StandardOutput.ReadToEnd().Trim();
                            string error_print = process_print.StandardError.ReadToEnd().Trim();
                            int exitCode_print = process_print.ExitCode;
                            process_print.Close();
                            if (File.Exists(tempReportFile))
                            {
                                File.Delete(tempReportFile);
                            }
                            if (!string.IsNullOrEmpty(error_print))
                            {
                                errorStr = error_print;
                            }
                        }
                        break;
                }
            }
            catch (FastReport.Utils.FileFormatException fastreportFileFormatException)
            {
                // Each catch returns its message at once; the finally block still disposes the
                // report.
                errorStr = fastreportFileFormatException.Message;
                return errorStr;
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                // Malformed JSON read in this method, when the profile supplies the report path,
                // gives this fixed message; PostJsonConfigFile reports its own parse errors
                // through its codes.
                errorStr = "Open json file with errores! Invalid Json Report File Format Exception!";
                return errorStr;
            }
            catch (Exception e)
            {
                errorStr = e.Message;
                return errorStr;
            }
            finally
            {
                reportTemp.Dispose();
            }
            return errorStr;
        }

        /// <summary>
        /// On Unix, makes the System.Drawing.Common.dll in the executable folder match the Unix
        /// build shipped under runtimes/unix/lib/netcoreapp3.0. Same MD5: nothing happens.
        /// Different: the current file is renamed to .original, replacing an older .original, and
        /// the Unix build is copied in. Absent: the Unix build is simply copied. Without the
        /// shipped Unix build, nothing is done.
        /// </summary>
        private static void UpdateSystemDrawing()
        {
            //处理跨平台带来的drawing库引用问题
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                string strExeDirectory = System.AppDomain.CurrentDomain.BaseDirectory.ToString();
                string strFileFrom = Path.Combine(strExeDirectory, "runtimes", "unix", "lib", "netcoreapp3.0", "System.Drawing.Common.dll");
                if (File.Exists(strFileFrom))
                {
                    string strFileTo = Path.Combine(strExeDirectory, "System.Drawing.Common.dll");
                    bool isReplacable = true;
                    if (File.Exists(strFileTo))
                    {
                        string strFileFrom_MD5Value = GetMD5HashFromFile(strFileFrom);
                        string strFileTo_MD5Value = GetMD5HashFromFile(strFileTo);
                        if (strFileFrom_MD5Value == strFileTo_MD5Value)
                        {
                            isReplacable = false;
                        }
                        else
                        {
                            if (File.Exists(Path.Combine(strExeDirectory, "System.Drawing.Common.dll.original")))
                            {
                                File.Delete(Path.Combine(strExeDirectory, "System.Drawing.Common.dll.original"));
                            }
                            if (File.Exists(strFileTo))
                            {
                                File.Move(strFileTo, Path.Combine(strExeDirectory, "System.Drawing.Common.dll.original"));
                            }
                        }
                    }
                    if (isReplacable)
                    {
                        File.Copy(strFileFrom, strFileTo, true);
                    }
                }
            }

        }
        /// <summary>
        /// Returns the file's MD5 as 32 upper-case hex digits without dashes; used to test whether
        /// two files have the same content.
        /// </summary>
        static string GetMD5HashFromFile(string fileName)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                using (var stream = File.OpenRead(fileName))
                {
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);

                }
            }
        }
        /// <summary>
        /// Prints each installed font family with its index, one per line, as "Fonts installed 0:
        /// name".
        /// </summary>
        private static void ShowAllFontsInstalled()
        {
            //List the font families installed on the computer
            System.Drawing.Text.InstalledFontCollection installedFonts = new System.Drawing.Text.InstalledFontCollection();
            // Get the array of FontFamily objects.
            var fontFamilies = installedFonts.Families;

            for (int j = 0; j <= fontFamilies.Length - 1; j++)
            {
                Console.WriteLine("Fonts installed " + j + ": " + installedFonts.Families[j].Name);
            }
        }

        //2023-09-05 先定位DLL位置加载
        private static Assembly CurrentDomain_AssemblyResolve_SQLite(object sender, ResolveEventArgs args)//自动尝试加载不同位置的目标引用库
        {
            // Called for any assembly the runtime cannot resolve, not only SQLite ones. It probes
            // a folder under Connections in the app folder, chosen by platform, for the simple
            // name plus .dll and loads it when present; returning null lets the normal load
            // failure go ahead.
            IList<string> sqliteConnectType;
            if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Split(';') turns the single combined path into a one-item list, so the loop
                // below probes exactly one folder.
                sqliteConnectType = Path.Combine("Connections", "sqlite").Split(';');
            }
            else
            {
                sqliteConnectType = Path.Combine("Connections", "sqlite.devart").Split(';');
            }
            foreach (string connectType in sqliteConnectType)
            {
                // args.Name is a full assembly name; the part before its first comma is the simple
                // name, so a name starting "X.Data, Version=" probes X.Data.dll.
                string path = Path.Combine(AppContext.BaseDirectory, connectType, args.Name.Split(',')[0]);
                path = String.Format("{0}.dll", path);
                if (File.Exists(path))
                {
                    return Assembly.LoadFrom(path);
                }
            }
            return null;
        }
        #endregion
    }
}
