/*
 * Exercises DocumentHelper.ProsesDokumen on generated PDF, Word and Excel inputs and reads each
 * resulting PDF back page by page. MakePdf and MakeDocx build the inputs, and the other test
 * classes reuse them too. Proses runs the helper into an out folder under a fresh temp directory,
 * with a fixed letter number and the code "abc". Read returns every page's text together with the
 * decoded contents of its images. Each test then checks where the number was filled in and which
 * pages got a QR image.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ClosedXML.Excel;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using id.go.torlator.fenlerio.khebat.Helper;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;
using PdfDocument = UglyToad.PdfPig.PdfDocument;

namespace Khebat.Tests
{
    public class DocumentTests : UiTest
    {
        private const string Nomor = "470/123/2026";
        private const string Tag = "LURAH SUKAMAJU UTARA";
        private readonly string _dir = NewFolder();

        /// <summary>
        /// Run waits for the returned task and yields its result, the path of the produced PDF.
        /// </summary>
        private string Proses(string file, int template) =>
            Run(new DocumentHelper().ProsesDokumen(Path.Combine(_dir, "out"), file, Nomor, template, "abc"));

        public static string MakePdf(string path, params string[] pages)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            // Each string gets its own A4 page, drawn once in 12-point Helvetica near the top
            // left, so each page holds only its own string.
            foreach (var text in pages)
                builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText(text, 12, new PdfPoint(50, 700), font);
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        /// <summary>A .docx of these paragraphs; "|" splits a paragraph into runs, as Word does.</summary>
        public static string MakeDocx(string path, params string[] paragraphs)
        {
            // Each piece becomes its own run with spaces preserved, so text such as "Nomor: "
            // keeps its trailing space and a placeholder can be spread over several runs.
            using (var d = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
                d.AddMainDocumentPart().Document = new Document(new Body(paragraphs.Select(p =>
                    new Paragraph(p.Split('|').Select(r => new Run(new Text(r) { Space = SpaceProcessingModeValues.Preserve }))))));
            return path;
        }

        // The page's text and its QR images decoded.
        private static (string Text, string[] Qr)[] Read(string pdf)
        {
            // Every image on a page must sit with its lower-left corner at 380, 60, rounded to
            // whole units, and must hold a readable barcode; a null from Decode would fail on
            // .Text.
            using (var doc = PdfDocument.Open(pdf))
                return doc.GetPages().Select(p => (p.Text, p.GetImages().Select(img =>
                {
                    Assert.Equal(380, img.BoundingBox.Left, 0);
                    Assert.Equal(60, img.BoundingBox.Bottom, 0);
                    Assert.True(img.TryGetPng(out var png));
                    using (var bmp = new Bitmap(new MemoryStream(png)))
                        return new ZXing.BarcodeReader().Decode(bmp).Text;
                }).ToArray())).ToArray();
        }

        [Fact]
        public void PdfGetsTheQrLinkOnTheFirstPageHoldingTheSignTag()
        {
            // There are three pages: the number alone, the sign tag after other text, and the tag
            // alone. The QR must land only on the second page, the first one holding the tag, and
            // not on the third.
            var pdf = Proses(MakePdf(Path.Combine(_dir, "a.pdf"), "Nomor " + Nomor, "Hormat kami, " + Tag, Tag), 1);
            Assert.Equal(Path.Combine(_dir, "out", "abc11.pdf"), pdf);
            var pages = Read(pdf);
            Assert.Empty(pages[0].Qr);
            // The QR encodes a link whose qr parameter repeats the output file's base name.
            Assert.Equal(new[] { "http://fenlerio.torlator.example/v/dokumen?qr=abc11" }, pages[1].Qr);
            Assert.Empty(pages[2].Qr);
        }

        [Fact]
        public void DocxGetsTheNumberEvenWhenWordSplitItAndNoQrWithFlag0()
        {
            // The assertion below needs the number filled in even though no single run holds the
            // whole placeholder.
            var docx = MakeDocx(Path.Combine(_dir, "a.docx"), "Nomor: ${NOMOR|SUR|AT}", Tag);
            // A part that saving drops makes the saved copy shorter than the original.
            using (var zip = ZipFile.Open(docx, ZipArchiveMode.Update))
            using (var pad = zip.CreateEntry("pad.bin").Open())
                pad.Write(Enumerable.Range(0, 20000).Select(i => (byte)(i * 7919 % 251)).ToArray(), 0, 20000);

            // Template argument 2 is used here, and no page may carry any image.
            var pages = Read(Proses(docx, 2));
            Assert.Contains("Nomor: " + Nomor, pages[0].Text);
            Assert.Empty(pages.SelectMany(p => p.Qr));
        }

        [Fact]
        public void XlsxGetsTheNumberAndTheQrOnPage0WithoutASignTag()
        {
            var xlsx = Path.Combine(_dir, "a.xlsx");
            using (var wb = new XLWorkbook())
            {
                // Cell A1 carries the placeholder and no cell carries the sign tag, yet page 0
                // must still get exactly one QR.
                wb.AddWorksheet("S").Cell(1, 1).Value = "No. ${NOMORSURAT}";
                wb.SaveAs(xlsx);
            }

            var pages = Read(Proses(xlsx, 1));
            Assert.Contains("No. " + Nomor, pages[0].Text);
            Assert.Single(pages[0].Qr);
        }

        [Fact]
        public void AnExtensionThatIsNotHandledGivesNull() =>
            Assert.Null(new DocumentHelper().ProsesDokumen(_dir, Path.Combine(_dir, "a.txt"), Nomor, 1, "abc"));
    }
}
