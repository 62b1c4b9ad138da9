// Stand-in for the Syncfusion DocIO and Word-to-PDF libraries (not served here): DocumentFormat.OpenXml reads and edits the .docx.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Syncfusion.DocIO
{
    public enum FormatType { Automatic, Docx }
}

namespace Syncfusion.OfficeChart
{
    public enum ScalingMode { Best }
}

namespace Syncfusion.OfficeChartToImageConverter
{
    public class ChartToImageConverter
    {
        public Syncfusion.OfficeChart.ScalingMode ScalingMode { get; set; }
    }
}

namespace Syncfusion.DocIO.DLS
{
    /// <summary>A .docx held in memory.</summary>
    public class WordDocument : IDisposable
    {
        private readonly MemoryStream _stream = new MemoryStream();
        private WordprocessingDocument _document;

        public WordDocument(Stream stream, FormatType formatType)
        {
            stream.CopyTo(_stream);
            _document = WordprocessingDocument.Open(_stream, true);
        }

        public WordDocument(string path) : this(new MemoryStream(File.ReadAllBytes(path)), FormatType.Automatic) { }

        public Syncfusion.OfficeChartToImageConverter.ChartToImageConverter ChartToImageConverter { get; set; }

        /// <summary>The body's paragraphs, table cells' included.</summary>
        internal IEnumerable<Paragraph> Paragraphs => _document.MainDocumentPart.Document.Body.Descendants<Paragraph>();

        internal static string TextOf(Paragraph paragraph) => string.Concat(paragraph.Descendants<Text>().Select(t => t.Text));

        /// <summary>
        /// Replaces every match in the body's paragraphs, also one that Word split over several runs:
        /// the replacement goes into the run where the match starts. Returns the number replaced.
        /// </summary>
        public int Replace(string given, string replace, bool caseSensitive, bool wholeWord)
        {
            var pattern = wholeWord ? @"(?<!\w)" + Regex.Escape(given) + @"(?!\w)" : Regex.Escape(given);
            var regex = new Regex(pattern, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
            var count = 0;
            foreach (var paragraph in Paragraphs)
            {
                var texts = paragraph.Descendants<Text>().ToList();
                var matches = regex.Matches(TextOf(paragraph)).Cast<Match>().Reverse();
                foreach (var match in matches)
                {
                    int pos = 0, end = match.Index + match.Length;
                    var first = true;
                    foreach (var text in texts)
                    {
                        var old = text.Text;
                        int from = Math.Max(match.Index - pos, 0), to = Math.Min(end - pos, old.Length);
                        pos += old.Length;
                        if (from >= to) continue;
                        text.Text = old.Substring(0, from) + (first ? replace : "") + old.Substring(to);
                        text.Space = SpaceProcessingModeValues.Preserve;
                        first = false;
                    }
                    count++;
                }
            }
            return count;
        }

        public void Save(Stream stream, FormatType formatType)
        {
            _document.Dispose();
            _stream.WriteTo(stream);
            _document = WordprocessingDocument.Open(_stream, true);
        }

        public void Dispose() => _document.Dispose();
    }
}

namespace Syncfusion.DocToPDFConverter
{
    public class DocToPDFConverter
    {
        /// <summary>Not a rendering: the document's paragraphs as lines of plain text.</summary>
        public Syncfusion.Pdf.PdfDocument ConvertToPDF(Syncfusion.DocIO.DLS.WordDocument document) =>
            new Syncfusion.Pdf.PdfDocument(document.Paragraphs.Select(Syncfusion.DocIO.DLS.WordDocument.TextOf));
    }
}
