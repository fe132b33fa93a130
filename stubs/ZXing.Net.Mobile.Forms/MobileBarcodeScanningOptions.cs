// Stand-in for the ZXing.Net.Mobile package (not served here): the options a ZXingScannerView scans
// with. PossibleFormats limits the barcode formats the view accepts; the other settings tune how a
// real camera's frames are decoded and paced, which the camera stand-in (handing over single reads)
// has no use for, so they are only kept.
using System.Collections.Generic;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        // Formats to read; empty or null reads every format.
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

        public bool? TryHarder { get; set; }

        public bool? AssumeGS1 { get; set; }

        public int DelayBetweenAnalyzingFrames { get; set; }

        public int DelayBetweenContinuousScans { get; set; }
    }
}
