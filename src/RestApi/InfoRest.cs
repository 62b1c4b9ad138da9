using System.Threading.Tasks;

namespace id.go.torlator.fenlerio.khebat.RestApi
{
    /// <summary>
    /// Client of the API server's applicant information endpoints.
    /// </summary>
    internal class InfoRest
    {
        // The applicant's photo (users.foto), or null when it cannot be had.
        public Task<byte[]> DownloadFotoPemohon(int idPemohon) => SuratRest.GetBytes($"foto/{idPemohon}");
    }
}
