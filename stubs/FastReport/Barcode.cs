// Stand-in for FastReport's barcodes (part of the reporting engine's stand-in): a barcode is known
// by its name in the Barcode attribute, and prints that name with its text.
using System;
using System.Linq;

namespace FastReport.Barcode
{
    public class BarcodeBase
    {
        internal virtual string Name
        {
            get { return "Code128"; }
        }

        internal static BarcodeBase FromName(string name)
        {
            BarcodeBase[] barcodes = { new BarcodeEAN13(), new BarcodeEAN8(), new BarcodeUPC_A() };
            return barcodes.FirstOrDefault(b => b.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? new Barcode128();
        }
    }

    public class Barcode128 : BarcodeBase
    {
    }

    public class BarcodeEAN13 : BarcodeBase
    {
        internal override string Name
        {
            get { return "EAN13"; }
        }
    }

    public class BarcodeEAN8 : BarcodeBase
    {
        internal override string Name
        {
            get { return "EAN8"; }
        }
    }

    public class BarcodeUPC_A : BarcodeBase
    {
        internal override string Name
        {
            get { return "UPC-A"; }
        }
    }

    public class BarcodeObject : ReportComponentBase
    {
        public BarcodeBase Barcode
        {
            get { return BarcodeBase.FromName(GetAttribute("Barcode", "Code128")); }
            set { SetAttribute("Barcode", value.Name); }
        }

        /// <summary>
        /// Gives the barcode's name and its text as one line of plain text, where FastReport draws
        /// the barcode's bars.
        /// </summary>
        internal override string GetPreparedText(Func<string, string> replace)
        {
            return Barcode.Name + " " + replace(Text);
        }
    }
}
