/*
 * Converts a PDF, Word or Excel file into a PDF in a work folder, named from the document's uuid.
 * For Word and Excel it first fills the ${NOMORSURAT} placeholder with the letter number, and it
 * can stamp a QR code on the result. ProsesDokumen picks a converter by file extension. Each
 * converter first calls GetQrCodeSettings, which loads the template's QR flag, position and size
 * into instance properties. WriteQrPdf then reads those properties and asks GetQrPage which page
 * to draw on.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Syncfusion.Windows.Forms.Barcode;
using MySql.Data.MySqlClient;
using Syncfusion.OfficeChartToImageConverter;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace id.go.torlator.fenlerio.khebat.Helper
{
    /// <summary>
    /// Both template queries get their connections from GetDbConnection.
    /// </summary>
    class DocumentHelper : DbConnection
    {
        /// <summary>
        /// Set by ProsesDokumen and read by every converter to build copy and output paths, so a
        /// later call on the same instance replaces it.
        /// </summary>
        private string _workFolder;
        private const string QrUrl = "http://fenlerio.torlator.example/v/dokumen?qr=";

        /// <summary>
        /// Filled by GetQrCodeSettings and read by WriteQrPdf: QrFlg "1" turns stamping on, QrX and
        /// QrY are offsets from the page's left and bottom edges, and QrSize is the target width
        /// and height.
        /// </summary>
        private string QrFlg { get; set; }
        private int QrX { get; set; }
        private int QrY { get; set; }
        private int QrSize { get; set; }

        /// <summary>
        /// Not async itself: it returns the task of whichever converter matches the extension, and
        /// each converter writes its PDF into the work folder and returns that path.
        /// </summary>
        public Task<string> ProsesDokumen(string workFolder, string file, string nomorSurat, int idTemplate, string uuid)
        {
            _workFolder = workFolder;

            if (!Directory.Exists(_workFolder))
                Directory.CreateDirectory(_workFolder);

            // Lower-casing lets ".PDF" or ".Docx" match the cases below.
            var fileExt = Path.GetExtension(file).ToLower();
            // Appends a fixed suffix to the uuid; the result names every output file and also ends
            // the QR payload.
            var qrText = uuid + "11";

            switch (fileExt)
            {
                case ".pdf":
                    return ProsesPdf(file, idTemplate, qrText);
                case ".doc":
                case ".docx":
                    return ProsesDocToPdf(file, nomorSurat, idTemplate, qrText);
                case ".xls":
                case ".xlsx":
                    return ProsesXlsToPdf(file, nomorSurat, idTemplate, qrText);
                default:
                    // Unsupported extensions give null instead of a task, so callers must check
                    // before awaiting.
                    return null;
            }
        }

        private async Task<string> ProsesPdf(string file, int idTemplate, string qrText)
        {
            try
            {
                // If no template row is found or the query fails, stamping is switched off;
                // otherwise QrFlg keeps the value read from the database.
                if (!await GetQrCodeSettings(idTemplate))
                    QrFlg = "0";

                var pdfDestFile = Path.Combine(_workFolder, qrText + ".pdf");
                // File.Copy without overwrite throws if the destination already exists; this path
                // rethrows, unlike the Word and Excel paths, which log and return null.
                File.Copy(file, pdfDestFile);

                if (QrFlg == "1")
                    await WriteQrPdf(idTemplate, qrText, pdfDestFile);

                return pdfDestFile;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        private async Task<string> ProsesDocToPdf(string file, string nomorSurat, int idTemplate, string qrText)
        {
            try
            {
                if (!await GetQrCodeSettings(idTemplate))
                    QrFlg = "0";

                var fileExt = Path.GetExtension(file).Replace(".", "");
                var copyFile = Path.Combine(_workFolder, qrText + "." + fileExt);

                if (!Directory.Exists(_workFolder))
                    Directory.CreateDirectory(_workFolder);

                File.Copy(file, copyFile);

                // find & set no.surat
                Syncfusion.DocIO.DLS.WordDocument document;
                // The read stream is closed once the document is loaded, so the same file can be
                // reopened for writing below.
                using (var stream = new FileStream(copyFile, FileMode.Open, FileAccess.Read))
                    document = new Syncfusion.DocIO.DLS.WordDocument(stream, Syncfusion.DocIO.FormatType.Automatic);

                // Replaces the placeholder case-sensitively and only as a whole word.
                document.Replace("${NOMORSURAT}", nomorSurat, true, true);

                // Writes the edited content back over the copy as DOCX whatever the input
                // extension was, then reloads it from disk for conversion.
                using (var stream = new FileStream(copyFile, FileMode.Create, FileAccess.Write))
                    document.Save(stream, Syncfusion.DocIO.FormatType.Docx);
                document.Dispose();

                document = new Syncfusion.DocIO.DLS.WordDocument(copyFile);

                // Gives the PDF converter a way to draw the document's charts as images, using the
                // best scaling mode.
                document.ChartToImageConverter = new ChartToImageConverter()
                { 
                    ScalingMode = Syncfusion.OfficeChart.ScalingMode.Best 
                };

                // convert doc to pdf
                var pdfDestFile = Path.Combine(_workFolder, qrText + ".pdf");
                var pdf = new Syncfusion.DocToPDFConverter.DocToPDFConverter().ConvertToPDF(document);
                pdf.Save(pdfDestFile);
                pdf.Close(true);
                document.Dispose();

                if (QrFlg == "1")
                    await WriteQrPdf(idTemplate, qrText, pdfDestFile);

                return pdfDestFile;
            }
            catch (Exception ex)
            {
                // Errors are logged and null is returned instead of rethrowing.
                DebugHelper.ErrorLog("CONVERT DOCUMENT", GetType().Name, MethodBase.GetCurrentMethod()?.Name, ex);
                return null;
            }

        }

        private async Task<string> ProsesXlsToPdf(string file, string nomorSurat, int idTemplate, string qrText)
        {
            try
            {
                if (!await GetQrCodeSettings(idTemplate))
                    QrFlg = "0";

                var fileExt = Path.GetExtension(file).Replace(".", "");
                var copyFile = Path.Combine(_workFolder, qrText + "." + fileExt);

                if (!Directory.Exists(_workFolder))
                    Directory.CreateDirectory(_workFolder);

                File.Copy(file, copyFile);

                using (var excelEngine = new Syncfusion.XlsIO.ExcelEngine())
                { 
                    var workbook = excelEngine.Excel.Workbooks.Open(copyFile);
                    // Only the first worksheet gets the replacement and is converted; other sheets
                    // do not reach the PDF.
                    var worksheet = workbook.Worksheets[0];

                    // find & set no.surat
                    worksheet.Replace("${NOMORSURAT}", nomorSurat);

                    // convert excel to pdf
                    var pdfDestFile = Path.Combine(_workFolder, qrText + ".pdf");
                    var pdf = new Syncfusion.ExcelToPdfConverter.ExcelToPdfConverter(worksheet).Convert();
                    
                    pdf.Save(pdfDestFile);
                    pdf.Close(true);

                    // Stamping runs while the Excel engine is still open, before the using block
                    // disposes it.
                    if (QrFlg == "1")
                        await WriteQrPdf(idTemplate, qrText, pdfDestFile);

                    return pdfDestFile;
                }
                
            }
            catch (Exception ex)
            {
                DebugHelper.ErrorLog("CONVERT DOCUMENT", GetType().Name, MethodBase.GetCurrentMethod()?.Name, ex);
                return null;
            }
        }

        private async Task<bool> GetQrCodeSettings(int idTemplate)
        {
            var sql = "SELECT qr_flg, qr_xaxis, qr_yaxis, qr_size FROM template_surat WHERE template_id = @p_template_id";
            using (var conn = GetDbConnection())
            using (var cmd = new MySqlCommand(sql, conn) { CommandType = System.Data.CommandType.Text })
            {
                try
                {
                    conn.Open();
                    cmd.Parameters.AddWithValue("@p_template_id", idTemplate);
                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        // Only the first row is read; HasRows is checked after ReadAsync, so an
                        // empty result returns false.
                        await reader.ReadAsync();

                        if (!reader.HasRows)
                            return false;

                        // qr_flg is read as text and compared with "1" by the callers; the other
                        // three columns are read as 16-bit integers.
                        QrFlg = reader.GetString(0);
                        QrX = reader.GetInt16(1);
                        QrY = reader.GetInt16(2);
                        QrSize = reader.GetInt16(3);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    DebugHelper.ErrorLog("CONVERT DOCUMENT", GetType().Name, MethodBase.GetCurrentMethod()?.Name, e);
                    return false;
                }
                
            }
        }

        private async Task WriteQrPdf(int idTemplate, string qrText, string pdfFile)
        {
            try
            {
                Console.WriteLine("WriteQrPdf ===> " + pdfFile);
                var qrPage = await GetQrPage(idTemplate, pdfFile);

                //Load the existing PDF document.
                Syncfusion.Pdf.Parsing.PdfLoadedDocument loadedDocument = new Syncfusion.Pdf.Parsing.PdfLoadedDocument(pdfFile);

                // create qr-code image
                var bcode = new SfBarcode
                {
                    Text = QrUrl + qrText,
                    Symbology = BarcodeSymbolType.QRBarcode,
                    SymbologySettings = new QRBarcodeSetting
                    {
                        XDimension = 12
                    }
                };

                var bcodeImage = bcode.ToImage();
                bcode.Dispose();

                // qrPage is zero-based, and GetQrPage falls back to the first page.
                var pdfPage = loadedDocument.Pages[qrPage];
                var pdfGraphic = pdfPage.Graphics;

                //Resize image and convert to pdfImage
                var scaledImg =  new ImageHelper().ScaleImage(bcodeImage, QrSize, QrSize, true);
                var qrBitmap = new Syncfusion.Pdf.Graphics.PdfBitmap(scaledImg);

                int pageHeight = (int)pdfPage.Graphics.ClientSize.Height;
                // Drawing uses a top-left origin, so the bottom offset QrY is converted here: on
                // an 842-high page with a 100-high image and QrY 50, y = 842 - 100 - 50 = 692,
                // which puts the image's lower edge 50 above the bottom.
                var y = pageHeight - scaledImg.Height - QrY;

                //Draw the image 
                pdfGraphic.DrawImage(qrBitmap, QrX, y, scaledImg.Width, scaledImg.Height);

                // Saves over the same file it loaded.
                loadedDocument.Save(pdfFile);
                loadedDocument.Close(true);
                scaledImg.Dispose();
                bcodeImage.Dispose();
            }
            catch (Exception ex)
            {
                // Failures are logged but not rethrown, so the caller still returns the PDF path.
                DebugHelper.ErrorLog("DOCUMENTS", GetType().Name, nameof(WriteQrPdf), ex);
            }
        }

        /// <summary>
        /// Looks up the template's sign_tag only when sign_visible is '1' and returns the
        /// zero-based index of the first page whose text contains it; a tag first found on page
        /// three gives 2. No row, no match or any error all give 0.
        /// </summary>
        private async Task<int> GetQrPage(int idTemplate, string pdfFile)
        {
            try
            {
                using (var conn = GetDbConnection())
                using (var cmd =
                    new MySqlCommand(
                        @"SELECT sign_tag FROM template_surat WHERE template_id = @p_template_id AND sign_visible = '1' LIMIT 1",
                        conn)
                    { CommandType = System.Data.CommandType.Text })
                {
                    conn.Open();
                    cmd.Parameters.AddWithValue("@p_template_id", idTemplate);

                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        await reader.ReadAsync();

                        if (!reader.HasRows)
                            return 0;

                        var signTag = reader.GetString(0);
                        var loadedDocument = new Syncfusion.Pdf.Parsing.PdfLoadedDocument(pdfFile);

                        var loadedPages = loadedDocument.Pages;

                        var page = 0;
                        for (var i = 0; i < loadedPages.Count; i++)
                        {
                            // Breaks at the first match, so a tag that repeats on later pages
                            // still picks the earliest page.
                            if (loadedPages[i].ExtractText().Contains(signTag))
                            {
                                page = i;
                                break;
                            }
                        }

                        loadedDocument.Close(true);

                        return page;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugHelper.ErrorLog("DOCUMENTS", GetType().Name, nameof(GetQrPage), ex, false);
                return 0;
            }
        }
    }
}
