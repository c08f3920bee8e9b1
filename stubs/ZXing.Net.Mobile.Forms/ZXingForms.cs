// Stand-in for ZXing.Net.Mobile.Forms (not served by NuGet here). The barcode view is an Image
// whose picture ZXing.Net encodes from its value; the scanner view gets its results from the
// phone's camera (on the stand-in phone, the `scan` command) through RaiseScanResult.
using System.IO;
using System.Text;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingBarcodeImageView : Image
    {
        string barcodeValue;
        BarcodeFormat barcodeFormat;
        EncodingOptions barcodeOptions = new EncodingOptions();

        public string BarcodeValue { get => barcodeValue; set { barcodeValue = value; Iscrtaj(); } }
        public BarcodeFormat BarcodeFormat { get => barcodeFormat; set { barcodeFormat = value; Iscrtaj(); } }
        public EncodingOptions BarcodeOptions { get => barcodeOptions; set { barcodeOptions = value; Iscrtaj(); } }

        void Iscrtaj()
        {
            if (string.IsNullOrEmpty(barcodeValue)) { Source = null; return; }
            var slika = new BarcodeWriterSvg { Format = barcodeFormat, Options = barcodeOptions }.Write(barcodeValue);
            var bajti = Encoding.UTF8.GetBytes(slika.Content);
            Source = ImageSource.FromStream(() => new MemoryStream(bajti));
        }
    }

    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerView : View
    {
        public bool IsScanning { get; set; }

        public event ScanResultDelegate OnScanResult;

        public void RaiseScanResult(Result result) => OnScanResult?.Invoke(result);
    }

    public class ZXingDefaultOverlay : Grid
    {
        public string BottomText { get; set; }
    }
}
