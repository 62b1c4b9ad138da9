// Stand-in for the program's REST API server, which cannot be had. It serves only the endpoints
// that src/RestApi calls: files are kept in a storage folder and the rows such a server writes go
// to MariaDB. The Bearer token is not checked (sign-in is not rebuilt).
// Usage: dotnet ApiServer.dll <App.config> <storage folder>
// Storage: template/{template_id}/{file_template}, surat/{pengguna_id}/{file_surat},
// lampiran/{pengajuan_id}/{file_name}, identitas/{user_id}/{file_name}, foto/{user_id}/{users.foto}
using System.Globalization;
using System.Xml.Linq;
using MySql.Data.MySqlClient;

var adds = XDocument.Load(args[0]).Descendants("add").ToList();
string Cfg(string key, string attr, string val) => adds.First(e => (string?)e.Attribute(key) == attr).Attribute(val)!.Value;
var cs = Cfg("name", "khebat", "connectionString");
var baseUrl = new Uri(Cfg("key", "ApiAppBaseUrl", "value"));
var root = Path.GetFullPath(args[1]);

var builder = WebApplication.CreateSlimBuilder();
builder.Logging.ClearProviders();
builder.WebHost.UseUrls($"http://127.0.0.1:{baseUrl.Port}");
var app = builder.Build();

// One log line per request; a bad value gives 400, any other failure 500.
app.Use(async (ctx, next) =>
{
    var err = "";
    try { await next(); }
    catch (Exception e)
    {
        err = " " + e.GetType().Name + ": " + e.Message;
        if (!ctx.Response.HasStarted) ctx.Response.StatusCode = e is FormatException or ArgumentException or InvalidDataException or BadHttpRequestException ? 400 : 500;
    }
    Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} {ctx.Response.StatusCode}{err}");
});

// Runs one statement batch in a transaction; the scalar or the affected row count.
object? Db(string sql, bool scalar, params object?[] ps)
{
    using var c = new MySqlConnection(cs);
    c.Open();
    using var tx = c.BeginTransaction();
    using var cmd = new MySqlCommand(sql, c, tx);
    for (var i = 0; i < ps.Length; i++) cmd.Parameters.AddWithValue("@p" + i, ps[i] ?? DBNull.Value);
    var r = scalar ? cmd.ExecuteScalar() : cmd.ExecuteNonQuery();
    tx.Commit();
    return r is DBNull ? null : r;
}

// The path of a plain file name in a storage folder, or null when the name would leave it.
string? Safe(string dir, string? name)
{
    var d = Path.Combine(root, dir);
    if (string.IsNullOrEmpty(name) || name.Contains('\0')) return null;
    var f = Path.GetFullPath(Path.Combine(d, name));
    return Path.GetDirectoryName(f) == d ? f : null;
}

IResult Serve(string? f) => f != null && File.Exists(f) ? Results.File(f, "application/octet-stream") : Results.NotFound();

async Task Write(IFormFile file, string f)
{
    Directory.CreateDirectory(Path.GetDirectoryName(f)!);
    await using var s = File.Create(f);
    await file.CopyToAsync(s);
}

void Remove(string? f) { if (f != null && File.Exists(f)) File.Delete(f); }

int Int(IFormCollection form, string key) => int.Parse(form[key].ToString(), CultureInfo.InvariantCulture);

var api = app.MapGroup(baseUrl.AbsolutePath.TrimEnd('/'));

api.MapPost("template/{id:int}/file", async (int id, HttpRequest req) =>
{
    var file = (await req.ReadFormAsync()).Files["file"];
    var dir = $"template/{id}";
    if ((long)Db("SELECT COUNT(*) FROM template_surat WHERE template_id = @p0", true, id)! == 0) return Results.NotFound();
    if (file == null || Safe(dir, file.FileName) is not { } f) return Results.BadRequest();
    var old = Db("SELECT file_template FROM template_surat WHERE template_id = @p0", true, id) as string;
    await Write(file, f);
    Db("UPDATE template_surat SET file_template = @p1 WHERE template_id = @p0", false, id, Path.GetFileName(f));
    if (old != Path.GetFileName(f)) Remove(Safe(dir, old));
    return Results.Ok();
});

api.MapGet("template/{id:int}/file", (int id) =>
    Serve(Safe($"template/{id}", Db("SELECT file_template FROM template_surat WHERE template_id = @p0", true, id) as string)));

api.MapDelete("template/{id:int}", (int id) =>
{
    if ((int)Db("DELETE FROM template_surat WHERE template_id = @p0", false, id)! == 0) return Results.NotFound();
    var d = Path.Combine(root, "template", id.ToString());
    if (Directory.Exists(d)) Directory.Delete(d, true);
    return Results.Ok();
});

// A letter for a waiting disposition of the applicant's request: its file, its row, and the
// request and the disposition marked done. created_by is the staff user the request was handed to.
api.MapPost("surat", async (HttpRequest req) =>
{
    var form = await req.ReadFormAsync();
    int pemohon = Int(form, "pemohon_id"), disposisi = Int(form, "disposisi_id"), template = Int(form, "template_id");
    var tanggal = DateTime.Parse(form["tanggal_surat"].ToString(), CultureInfo.InvariantCulture);
    var file = form.Files["file"];
    if (file == null || Safe($"surat/{pemohon}", file.FileName) is not { } f) return Results.BadRequest();
    if (Db(@"SELECT COUNT(*) FROM disposisi d JOIN pengajuan p ON p.pengajuan_id = d.pengajuan_id
        WHERE d.disposisi_id = @p0 AND p.user_id = @p1 AND d.status = 'W'", true, disposisi, pemohon) is not (long)1) return Results.NotFound();
    if (File.Exists(f)) return Results.Conflict();
    await Write(file, f);
    try
    {
        var id = Db(@"INSERT INTO surat_pengajuan (pengajuan_id, disposisi_id, pengguna_id, template_id, tanggal_surat,
              nomor_surat, perihal, qr_code, ket, file_surat, created_by)
            SELECT pengajuan_id, disposisi_id, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, user_id FROM disposisi WHERE disposisi_id = @p0;
            UPDATE disposisi SET status = 'S', tgl_proses = NOW() WHERE disposisi_id = @p0;
            UPDATE pengajuan SET status = 'S' WHERE pengajuan_id = (SELECT pengajuan_id FROM disposisi WHERE disposisi_id = @p0);
            SELECT LAST_INSERT_ID();", true, disposisi, pemohon, template, tanggal, form["nomor_surat"].ToString(), form["perihal"].ToString(),
            form["qr_code"].ToString(), form["ket"].ToString(), Path.GetFileName(f));
        return Results.Json(new { surat_id = Convert.ToInt32(id) });
    }
    catch { Remove(f); throw; }
});

api.MapGet("surat/{id:int}/file", (int id, int pemohon) =>
    Serve(Safe($"surat/{pemohon}", Db("SELECT file_surat FROM surat_pengajuan WHERE surat_id = @p0 AND pengguna_id = @p1", true, id, pemohon) as string)));

api.MapPost("surat/{id:int}/file", async (int id, HttpRequest req) =>
{
    var form = await req.ReadFormAsync();
    var pemohon = Int(form, "pemohon_id");
    var dir = $"surat/{pemohon}";
    if (Db("SELECT file_surat FROM surat_pengajuan WHERE surat_id = @p0 AND pengguna_id = @p1", true, id, pemohon) is not string old) return Results.NotFound();
    var file = form.Files["file"];
    if (file == null || Safe(dir, file.FileName) is not { } f) return Results.BadRequest();
    var name = Path.GetFileName(f);
    if (name != old && File.Exists(f)) return Results.Conflict();
    await Write(file, f);
    Db("UPDATE surat_pengajuan SET file_surat = @p1 WHERE surat_id = @p0", false, id, name);
    if (name != old) Remove(Safe(dir, old));
    return Results.Ok();
});

api.MapGet("pengajuan/{id:int}/lampiran/{name}", (int id, string name, int pemohon) =>
    Db("SELECT COUNT(*) FROM pengajuan WHERE pengajuan_id = @p0 AND user_id = @p1", true, id, pemohon) is (long)1
        ? Serve(Safe($"lampiran/{id}", name)) : Results.NotFound());

api.MapGet("identitas/{id:int}/{name}", (int id, string name) => Serve(Safe($"identitas/{id}", name)));

api.MapGet("foto/{id:int}", (int id) => Serve(Safe($"foto/{id}", Db("SELECT foto FROM users WHERE user_id = @p0", true, id) as string)));

Console.WriteLine($"ApiServer (stand-in) on http://127.0.0.1:{baseUrl.Port}{baseUrl.AbsolutePath}, storage {root}");
app.Run();
