// Stand-in for the Syncfusion PDF library (not served here): PdfPig writes and reads text, PDFsharp draws images.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Syncfusion.Pdf
{
    public class PdfDocument
    {
        private const int LineChars = 80, FontSize = 10, LineHeight = 14, Margin = 50;
        private readonly byte[] _bytes;

        /// <summary>The lines as plain Helvetica text on A4 pages, long lines wrapped at a space.</summary>
        internal PdfDocument(IEnumerable<string> lines)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            var page = builder.AddPage(PageSize.A4);
            var y = page.PageSize.Height - Margin;
            foreach (var line in lines)
            {
                var rest = Clean(line);
                do
                {
                    var cut = rest.Length <= LineChars ? rest.Length : rest.LastIndexOf(' ', LineChars);
                    if (cut <= 0) cut = Math.Min(LineChars, rest.Length);
                    if (y < Margin)
                    {
                        page = builder.AddPage(PageSize.A4);
                        y = page.PageSize.Height - Margin;
                    }
                    page.AddText(rest.Substring(0, cut), FontSize, new PdfPoint(Margin, y), font);
                    y -= LineHeight;
                    rest = rest.Substring(cut).TrimStart();
                } while (rest.Length > 0);
            }
            _bytes = builder.Build();
        }

        // Only printable ASCII is written as is (the Standard 14 font writes other letters wrong or not at all).
        private static string Clean(string text)
        {
            var chars = text.Replace('\t', ' ').Replace('\u00a0', ' ').ToCharArray();
            for (var i = 0; i < chars.Length; i++)
                if (chars[i] < ' ' || chars[i] > '~') chars[i] = '?';
            return new string(chars);
        }

        public void Save(string path) => File.WriteAllBytes(path, _bytes);

        public void Close(bool completely) { }
    }
}

namespace Syncfusion.Pdf.Graphics
{
    public class PdfImage
    {
        internal Image Image { get; set; }
    }

    public class PdfBitmap : PdfImage
    {
        public PdfBitmap(Image image) => Image = image;
    }

    public class PdfGraphics
    {
        private readonly PdfSharp.Pdf.PdfPage _page;

        internal PdfGraphics(PdfSharp.Pdf.PdfPage page) => _page = page;

        /// <summary>The page size in points.</summary>
        public SizeF ClientSize => new SizeF((float)_page.Width.Point, (float)_page.Height.Point);

        /// <summary>Draws the image with its top-left corner x points from the left and y points from the top.</summary>
        public void DrawImage(PdfImage image, float x, float y, float width, float height)
        {
            using (var png = new MemoryStream())
            {
                image.Image.Save(png, ImageFormat.Png);
                png.Position = 0;
                using (var gfx = XGraphics.FromPdfPage(_page, XGraphicsPdfPageOptions.Append))
                using (var ximage = XImage.FromStream(png))
                    gfx.DrawImage(ximage, x, y, width, height);
            }
        }
    }
}

namespace Syncfusion.Pdf.Parsing
{
    /// <summary>A PDF read into memory, so it can be saved back over the file it came from.</summary>
    public class PdfLoadedDocument
    {
        private readonly PdfSharp.Pdf.PdfDocument _document;

        public PdfLoadedDocument(string path)
        {
            var bytes = File.ReadAllBytes(path);
            _document = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify);
            Pages = Enumerable.Range(0, _document.PageCount).Select(i => new PdfLoadedPage(bytes, _document.Pages[i], i)).ToList();
        }

        public IReadOnlyList<PdfLoadedPage> Pages { get; }

        public void Save(string path) => _document.Save(path);

        public void Close(bool completely) => _document.Dispose();
    }

    public class PdfLoadedPage
    {
        private readonly byte[] _bytes;
        private readonly int _index;

        internal PdfLoadedPage(byte[] bytes, PdfSharp.Pdf.PdfPage page, int index)
        {
            _bytes = bytes;
            _index = index;
            Graphics = new Syncfusion.Pdf.Graphics.PdfGraphics(page);
        }

        public Syncfusion.Pdf.Graphics.PdfGraphics Graphics { get; }

        public string ExtractText()
        {
            using (var document = UglyToad.PdfPig.PdfDocument.Open(_bytes))
                return document.GetPage(_index + 1).Text;
        }
    }
}
