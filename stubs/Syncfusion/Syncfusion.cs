// Stand-in for Syncfusion's licensing and its Xamarin.Forms PDF viewer. No key is valid here,
// so the licence check stays in force: every viewer reports itself unlicensed.
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static bool IsLicensed { get; private set; }

        public static void RegisterLicense(string licenseKey)
        {
            IsLicensed = false;
        }
    }
}

namespace Syncfusion.SfPdfViewer.XForms
{
    public class SfPdfViewer : View
    {
        Stream inputFileStream;

        public bool IsLicensed => Licensing.SyncfusionLicenseProvider.IsLicensed;
        public bool IsDocumentLoaded { get; private set; }
        public int PageCount { get; private set; }

        /// <summary>
        /// The document; it is read when set, and counts as loaded only when it is a PDF.
        /// </summary>
        public Stream InputFileStream
        {
            get => inputFileStream;
            set
            {
                inputFileStream = value;
                IsDocumentLoaded = false;
                PageCount = 0;
                if (value == null)
                    return;
                var memory = new MemoryStream();
                value.CopyTo(memory);
                string text = Encoding.ASCII.GetString(memory.ToArray());
                if (!text.StartsWith("%PDF-"))
                    return;
                PageCount = Regex.Matches(text, @"/Type\s*/Page(?!s)").Count;
                IsDocumentLoaded = true;
            }
        }
    }
}
