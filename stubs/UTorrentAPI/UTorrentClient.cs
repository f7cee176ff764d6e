// Stand-in for the UTorrentAPI library: reads and removes torrents through uTorrent's Web UI.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace UTorrentAPI
{
    public enum TorrentStatus { FinishedOrStopped, Started }

    public enum TorrentRemovalOptions { TorrentAndData, TorrentFileAndData }

    public record Torrent(string Hash, string Name, long SizeInBytes, long DownloadedBytes, TorrentStatus Status);

    public class UTorrentClient
    {
        readonly HttpClient http = new HttpClient();
        readonly Uri address;

        // The list is read once here; pollInterval is taken, as both programs end before a poll.
        public UTorrentClient(Uri address, string username, string password, int pollInterval)
        {
            this.address = address;
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password)));
            using (JsonDocument list = JsonDocument.Parse(Get("?list=1").ReadAsStream()))
            {
                // Rows in the Web UI's order: hash, status bits, name, size, progress, downloaded.
                Torrents = new TorrentCollection(this, list.RootElement.GetProperty("torrents").EnumerateArray()
                    .Select(row => new Torrent(row[0].GetString(), row[2].GetString(), row[3].GetInt64(), row[5].GetInt64(),
                        (row[1].GetInt32() & 1) != 0 ? TorrentStatus.Started : TorrentStatus.FinishedOrStopped))
                    .ToList());
            }
        }

        public TorrentCollection Torrents { get; }

        internal HttpContent Get(string query)
        {
            HttpResponseMessage response = http.Send(new HttpRequestMessage(HttpMethod.Get, new Uri(address, query)));
            return response.EnsureSuccessStatusCode().Content;
        }
    }

    public class TorrentCollection : ReadOnlyCollection<Torrent>
    {
        readonly UTorrentClient client;

        internal TorrentCollection(UTorrentClient client, IList<Torrent> torrents) : base(torrents)
        {
            this.client = client;
        }

        // The held list is left as it is until a poll, so a loop over it may remove.
        public void Remove(Torrent torrent, TorrentRemovalOptions options)
        {
            string action = options == TorrentRemovalOptions.TorrentAndData ? "removedata" : "removedatatorrent";
            client.Get("?action=" + action + "&hash=" + torrent.Hash).Dispose();
        }
    }
}
