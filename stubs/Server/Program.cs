// Stand-in for the RenlaVel servers, for trying the launcher on one machine:
// - the update server: http://127.0.0.1:5080/manifest.json, built on each request from a folder of client
//   files (--folder, default stubs/client), and each of those files under /files/ (the manifest's BaseUrl);
// - the game server: 127.0.0.1:55901, which accepts and closes each connection, as the status check needs.
// Options: --folder PATH, --version N (default 1), --critical true (default false).
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using Microsoft.Extensions.FileProviders;
using PellaDor;

var builder = WebApplication.CreateBuilder(args);
// dotnet run starts a web project in its own folder, stubs/Server: a relative --folder is taken from there.
var folder = Path.GetFullPath(builder.Configuration["folder"] ?? Path.Combine("..", "client"));
var version = builder.Configuration.GetValue("version", 1);
var critical = builder.Configuration.GetValue("critical", false);
var app = builder.Build();

app.MapGet("/manifest.json", (HttpRequest request) =>
{
    var files = new DirectoryInfo(folder).EnumerateFiles("*", SearchOption.AllDirectories).OrderBy(file => file.FullName, StringComparer.Ordinal).ToList();
    var manifest = new Manifest
    {
        Version = version,
        Critical = critical,
        BaseUrl = $"{request.Scheme}://{request.Host}/files/",
        Files = files.Select(file => new ManifestFile
        {
            Path = Path.GetRelativePath(folder, file.FullName).Replace('\\', '/'),
            Size = file.Length,
            Md5 = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(file.FullName))).ToLowerInvariant()
        }).ToList()
    };
    if (files.Count > 0) manifest.LastUpdate = files.Max(file => file.LastWriteTime).ToString("dd/MM/yyyy HH:mm");
    return manifest;
});
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(folder, Microsoft.Extensions.FileProviders.Physical.ExclusionFilters.None),
    RequestPath = "/files",
    ServeUnknownFileTypes = true
});

var game = new TcpListener(IPAddress.Loopback, 55901);
game.Start();
_ = Task.Run(async () => { while (true) (await game.AcceptTcpClientAsync()).Dispose(); });

app.Run("http://127.0.0.1:5080");
