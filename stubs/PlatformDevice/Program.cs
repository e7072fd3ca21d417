// Stand-in for the platform device, not the device itself: it keeps what POST /api/v1/info sets
// and answers it on GET /api/v1/info, on http://ADDRESS:80 (ADDRESS: first argument, default 127.0.0.1).
using System.Text.Json.Nodes;

const string DateFormat = "MM/dd/yy - HH:mm:ss";
var info = new JsonObject
{
    ["state"] = "Deactivated",
    ["last activation"] = "",
    ["last order_number_update"] = "",
    ["order_number"] = "",
    ["text"] = "",
    ["last color"] = 0,
    ["last effect"] = 0
};

var app = WebApplication.Create();
app.MapGet("/api/v1/info", () => Results.Text(info.ToJsonString(), "application/json"));
app.MapPost("/api/v1/info", (JsonObject param) =>
{
    var now = DateTime.Now.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture);
    info["state"] = "Activated";
    info["last activation"] = now;
    info["last order_number_update"] = now;
    info["order_number"] = param["order_number"]?.DeepClone();
    info["text"] = param["text"]?.DeepClone();
    info["last color"] = param["color"]?.DeepClone();
    info["last effect"] = param["effect"]?.DeepClone();
    return Results.Ok();
});
app.Run($"http://{(args.Length > 0 ? args[0] : "127.0.0.1")}:80");
