// Stand-in for the Drasavex launcher's server, which can't be had. It answers what
// ../shared/launcher-api.md lists, on http://localhost:8080, from the files in this folder:
// version.json, news.json, server_status, the empty placeholder DrasavexUpdaterHelper.exe, and
// gamefiles/, whose list it computes at each request.
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls("http://localhost:8080");
var app = builder.Build();

string folder = builder.Environment.ContentRootPath;
string gameFiles = Path.Combine(folder, "gamefiles");

app.MapGet("/gamefiles_list", () => new
{
    files = Directory.GetFiles(gameFiles, "*", SearchOption.AllDirectories).Select(path => new FileInfo(path)).Select(file => new
    {
        path = Path.GetRelativePath(gameFiles, file.FullName).Replace('\\', '/'),
        modified = new DateTimeOffset(file.LastWriteTimeUtc).ToUnixTimeSeconds(),
        size = file.Length
    })
});

app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(gameFiles),
    RequestPath = "/gamefiles",
    ServeUnknownFileTypes = true
});

foreach (string name in new[] { "version.json", "news.json", "server_status" })
{
    app.MapGet("/" + name, () => Results.File(Path.Combine(folder, name), "application/json"));
}
app.MapGet("/DrasavexUpdaterHelper.exe", () => Results.File(Path.Combine(folder, "DrasavexUpdaterHelper.exe"), "application/octet-stream"));

app.Run();
