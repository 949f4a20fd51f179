// Stand-in for the order server: answers the zalraRex programs' API and file requests from data/.
using System.Text.Json;
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
// A null naming policy keeps the record property names as written, such as PaidDate and isValid,
// instead of ASP.NET Core's default camel case.
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

var data = Path.Combine(app.Environment.ContentRootPath, "data");
var orders = JsonSerializer.Deserialize<Order[]>(File.ReadAllText(Path.Combine(data, "orders.json")),
    new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip })!
    .ToDictionary(o => o.id);

// Files are served by their URL path under data/files, e.g. /photos/full/100000/1001.jpg; absent ones give 404.
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(Path.Combine(data, "files")) });

app.MapGet("/api/api/verify/get", (string? OrderID, string? email, string? sZip) =>
{
    if (OrderID == null || !orders.TryGetValue(OrderID, out var o))
        return new VerifyOrder(default, false, "Order not found");
    var wrong = new List<string>();
    if (!string.Equals(o.email, email, StringComparison.OrdinalIgnoreCase)) wrong.Add("wrong email");
    if (o.zip != sZip) wrong.Add("wrong zip");
    return wrong.Count == 0 ? new VerifyOrder(o.paid, true, "") : new VerifyOrder(default, false, string.Join(", ", wrong));
});

// Lists and counts only for a known order with the matching zip; otherwise empty / 0.
// An order stored without its item lists can't be read: the server answers 500.
object[]? Items(string kind, string? oid, string? sZip, HttpRequest req)
{
    var o = oid != null && orders.TryGetValue(oid, out var found) && found.zip == sZip ? found : new Order("", "", "", default, [], [], []);
    if (o.photos == null) throw new InvalidDataException($"order {o.id} has no item lists");
    var root = $"https://{req.Host}";
    return kind.ToLowerInvariant() switch
    {
        "photos" => o.photos,
        "videos" => o.videos.Select(v => (object)new
        {
            v.VideoFileName,
            VideoFileURL = $"{root}/videos/{o.id}/{Path.GetFileName(v.VideoFileName)}",
            VideoThumbnailImageUrl = $"{root}/videos/{o.id}/{Path.GetFileNameWithoutExtension(v.VideoFileName)}.jpg",
            v.ImageID, v.Caption, v.SortOrder
        }).ToArray(),
        "snapshots" => o.snapshots.Select(s => (object)new
        {
            s.SnapshotFileName,
            SnapshotUrl = $"{root}/snapshots/{o.id}/{Path.GetFileName(s.SnapshotFileName)}"
        }).ToArray(),
        _ => null
    };
}

app.MapGet("/api/api/{kind}/get", (string kind, string? oid, string? sZip, HttpRequest req) =>
    Items(kind, oid, sZip, req) is { } list ? Results.Json(list) : Results.NotFound());
app.MapGet("/api/api/{kind}/GetCount", (string kind, string? oid, string? sZip, HttpRequest req) =>
    Items(kind, oid, sZip, req) is { } list ? Results.Text(list.Length.ToString()) : Results.NotFound());

app.Run();

record Photo(string id, string Folder, string Name, string Type);
record Video(string VideoFileName, long ImageID, string Caption, int SortOrder);
record Snapshot(string SnapshotFileName);
record Order(string id, string email, string zip, DateTime paid, Photo[] photos, Video[] videos, Snapshot[] snapshots);
record VerifyOrder(DateTime PaidDate, bool isValid, string sErrorMessage);
