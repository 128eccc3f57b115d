/*
 * Holds the command-line options that the CommandLineParser library fills in. The attribute on
 * each public field links a short and a long flag to that field. The parser writes each given
 * value into its field, and any flag left out keeps its field's default. The attribute on the
 * class requires exactly one of the json, report or list options.
 */
using CommandLineParser.Arguments;
using CommandLineParser.Validation;
using System.IO;

namespace Pritadex
{
    /// <summary>
    /// Giving none of -j, -r and -l, or more than one of them, fails this group check.
    /// </summary>
    [ArgumentGroupCertification("j,r,l", EArgumentGroupCondition.ExactlyOneUsed)]
    class ParsingTarget
    {
        [FileArgument('j', "json", Description = "Json file (must be exists)", FileMustExist = true)]
        public FileInfo jsonFile;

        [FileArgument('r', "report", Description = "Report file (must be exists)", FileMustExist = true)]
        public FileInfo reportFile;

        [ValueArgument(typeof(string), 'c', "copies", Description = "Sets the number of copies (1 to 99, other value to 1) to printer")]
        public string printCopies = "1";

        /// <summary>
        /// FileMustExist is false, so the path need not exist and a printer name can come through
        /// this same field.
        /// </summary>
        [FileArgument('e', "export", Description = "Export file (the directory of file must be exists) or Printer Name", FileMustExist = false)]
        public FileInfo exportFile;

        /// <summary>
        /// Any value not in the semicolon-separated AllowedValues list is rejected by the parser.
        /// </summary>
        [EnumeratedValueArgument(typeof(string), 't', "type", Description = "Export file type: pdf xlsx docx rtf odt ods html xml json xps svg png jpg tif prt", AllowedValues = "pdf;xlsx;docx;rtf;odt;ods;html;xml;json;xps;svg;png;jpg;tif;prt")]
        public string exportType = "pdf";

        /// <summary>
        /// Kept as text, like the copies value; the default 203 matches the fallback named in the
        /// description.
        /// </summary>
        [ValueArgument(typeof(string), 'd', "dpi", Description = "The DPI used for exporting images has a valid range from 50 to 600. If the value exceeds this range, the default value of 203 will be used")]
        public string exportImageDPI = "203";

        [SwitchArgument('a', "autobarcode128", false, Description = "Barcode CODE128 auto change to EAN13 , EAN-8, UPCA, CODE128 or not")]
        public bool barcodeCode128Auto;

        [SwitchArgument('u', "utf8", false, Description = "Set whether using UTF-8 or ansi, only using export PDF in Linux")]
        public bool textUTF8;

        [ValueArgument(typeof(string), 'p', "printer", Description = "Printer name")]
        public string printerName = "";

        [SwitchArgument('b', "base64", false, Description = "List or Use printer name en Base64Encode")]
        public bool printerNameEnBase64;


        [SwitchArgument('l', "list", false, Description = "List all installed printer in XML")]
        public bool listMode;

    };
}
