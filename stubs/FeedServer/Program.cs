// Stand-in for the battlepass feed server: serves the JSON files of this folder over HTTP at the
// address given with --urls, e.g. http://localhost:5080/news.json.
using Microsoft.Extensions.FileProviders;

var app = WebApplication.CreateBuilder(args).Build();
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(app.Environment.ContentRootPath) });
app.Run();
