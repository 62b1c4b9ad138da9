// Stand-in for the Syncfusion barcode control (not served here): QRCoder draws the QR code.
using System;
using System.Drawing;
using QRCoder;

namespace Syncfusion.Windows.Forms.Barcode
{
    public enum BarcodeSymbolType { QRBarcode }

    public class QRBarcodeSetting
    {
        public int XDimension { get; set; } = 1;
    }

    public class SfBarcode : IDisposable
    {
        public string Text { get; set; }
        public BarcodeSymbolType Symbology { get; set; }
        public QRBarcodeSetting SymbologySettings { get; set; } = new QRBarcodeSetting();

        /// <summary>The QR code of Text, XDimension pixels a module.</summary>
        public Image ToImage()
        {
            using (var generator = new QRCodeGenerator())
            using (var code = new QRCode(generator.CreateQrCode(Text, QRCodeGenerator.ECCLevel.Q)))
                return code.GetGraphic(SymbologySettings.XDimension);
        }

        public void Dispose() { }
    }
}
