// Stand-in for the Eagle application's local API: it is not Eagle. It answers the three GET calls
// that EagleZip makes on http://localhost:41595/api from an Eagle library folder on disk.
// Usage: mono EagleStub.exe <library folder>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace EagleStub
{
    static class Program
    {
        static void Main(string[] args)
        {
            string library = Path.GetFullPath(args[0]);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:41595/");
            listener.Start();
            Console.WriteLine($"Eagle stand-in serving {library} on http://localhost:41595/api");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                JsonNode data = Answer(library, context.Request.Url.AbsolutePath, context.Request.QueryString["folders"]);
                context.Response.StatusCode = data == null ? 404 : 200;
                var body = new JsonObject { ["status"] = data == null ? "error" : "success", ["data"] = data };
                byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static JsonNode Answer(string library, string path, string folderId)
        {
            switch (path)
            {
                case "/api/folder/list":
                    return ReadJson(Path.Combine(library, "metadata.json"))["folders"].DeepClone();
                case "/api/library/info":
                    return new JsonObject { ["library"] = new JsonObject { ["path"] = library } };
                case "/api/item/list":
                    return new JsonArray(Directory.GetDirectories(Path.Combine(library, "images"), "*.info")
                        .Select(dir => ReadJson(Path.Combine(dir, "metadata.json")))
                        .Where(item => item["folders"] is JsonArray folders && folders.Any(f => (string)f == folderId))
                        .ToArray());
                default:
                    return null;
            }
        }

        static JsonNode ReadJson(string file) => JsonNode.Parse(File.ReadAllText(file));
    }
}
