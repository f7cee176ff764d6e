// Stand-in for uTorrent's Web UI, to run UFTR and BFTR against. Started as
// dotnet run --project stubs/WebUI <prefix> <username> <password> <torrents.json>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace WebUI
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var listener = new HttpListener { AuthenticationSchemes = AuthenticationSchemes.Basic };
            listener.Prefixes.Add(args[0]);
            listener.Start();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                var user = (HttpListenerBasicIdentity)context.User.Identity;
                var query = context.Request.QueryString;
                // The file holds the rows [hash, status bits, name, size, progress, downloaded].
                JsonArray rows = JsonNode.Parse(File.ReadAllText(args[3])).AsArray();
                if (user.Name != args[1] || user.Password != args[2])
                {
                    context.Response.StatusCode = 401;
                }
                else if (query["list"] == "1")
                {
                    // Only the torrents key is sent, with the file's six-column rows, while
                    // uTorrent's Web UI also sends a build number, labels and longer rows.
                    byte[] body = Encoding.UTF8.GetBytes(new JsonObject { ["torrents"] = rows }.ToJsonString());
                    context.Response.OutputStream.Write(body);
                }
                else if (query["action"] is "removedata" or "removedatatorrent")
                {
                    rows.Remove(rows.FirstOrDefault(row => (string)row[0] == query["hash"]));
                    File.WriteAllText(args[3], rows.ToJsonString());
                    Console.WriteLine(query["action"] + " " + query["hash"]);
                }
                context.Response.Close();
            }
        }
    }
}
