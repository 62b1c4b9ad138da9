using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using id.go.torlator.fenlerio.khebat.Helper;

namespace id.go.torlator.fenlerio.khebat.RestApi
{
    /// <summary>
    /// Client of the API server's file endpoints (templates, letters, attachments, identity files).
    /// Paths are relative to Globals.ApiAppBaseUrl and every request carries Globals.ApiToken.
    /// A failed call (HTTP error, server down, exception) gives false or null, never an exception.
    /// </summary>
    internal class SuratRest
    {
        private static readonly HttpClient Http = new HttpClient();

        public Task<bool> UploadFileTemplate(int templateId, string fileName) =>
            Call(HttpMethod.Post, $"template/{templateId}/file", fileName);

        public Task<bool> HapusFileTemplate(int idTemplate) =>
            Call(HttpMethod.Delete, $"template/{idTemplate}", null);

        public Task<byte[]> DownloadFileTemplate(int idTemplate) =>
            GetBytes($"template/{idTemplate}/file");

        public Task<byte[]> DownloadSurat(int idData, int idPembuat) =>
            GetBytes($"surat/{idData}/file?pemohon={idPembuat}");

        public Task<byte[]> DownloadLampiranPengajuan(int idPengajuan, int idPemohon, string fileName) =>
            GetBytes($"pengajuan/{idPengajuan}/lampiran/{Uri.EscapeDataString(fileName)}?pemohon={idPemohon}");

        public Task<byte[]> DownloadIdentitas(int idPemohon, string fileName) =>
            GetBytes($"identitas/{idPemohon}/{Uri.EscapeDataString(fileName)}");

        // The server writes the letter's row and marks the request and its disposition done.
        public Task<bool> ProsesPengajuan(int idPemohon, int idDisposisi, int idTemplate, string tanggalSurat, string nomorSurat, string perihal, string qrkey, string ket, string docFn) =>
            Call(HttpMethod.Post, "surat", docFn, "pemohon_id", idPemohon, "disposisi_id", idDisposisi, "template_id", idTemplate,
                "tanggal_surat", tanggalSurat, "nomor_surat", nomorSurat, "perihal", perihal, "qr_code", qrkey, "ket", ket);

        public Task<bool> UpdateFileSurat(int idData, int idPemohon, string docFn) =>
            Call(HttpMethod.Post, $"surat/{idData}/file", docFn, "pemohon_id", idPemohon);

        internal static async Task<byte[]> GetBytes(string path)
        {
            try
            {
                using (var res = await Send(new HttpRequestMessage(HttpMethod.Get, Url(path))))
                    return res.IsSuccessStatusCode ? await res.Content.ReadAsByteArrayAsync() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Sends the file (if any) as multipart/form-data part "file", with the name/value pairs as fields.
        private static async Task<bool> Call(HttpMethod method, string path, string file, params object[] fields)
        {
            try
            {
                using (var req = new HttpRequestMessage(method, Url(path)))
                {
                    if (file != null)
                    {
                        var form = new MultipartFormDataContent();
                        for (var i = 0; i + 1 < fields.Length; i += 2)
                            form.Add(new StringContent(Convert.ToString(fields[i + 1], CultureInfo.InvariantCulture) ?? ""), (string)fields[i]);
                        form.Add(new ByteArrayContent(File.ReadAllBytes(file)), "file", Path.GetFileName(file));
                        req.Content = form;
                    }

                    using (var res = await Send(req)) return res.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static Uri Url(string path) => new Uri(new Uri(Globals.ApiAppBaseUrl), path);

        private static Task<HttpResponseMessage> Send(HttpRequestMessage req)
        {
            req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Globals.ApiToken);
            return Http.SendAsync(req);
        }
    }
}
