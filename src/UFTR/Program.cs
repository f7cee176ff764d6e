/*
 * Reads uTorrent connection settings from a fixed XML file, connects to the client's web interface
 * and deletes each listed torrent that is fully downloaded or reports a FinishedOrStopped status,
 * removing both the torrent file and its data. When the settings file is missing it prints a
 * message and does nothing else.
 */
using System;
using System.IO;
using System.Xml.Linq;
using UTorrentAPI;

namespace UFTR
{
    class Program
    {
        static void Main(string[] args)
        {
            string uSettingsPath = "C:\\FTR\\uSettings.xml";
            if (File.Exists(uSettingsPath))
            {
                XDocument xdoc = XDocument.Load(uSettingsPath);
                //Getting root element
                XElement root = xdoc.Root;

                // All three settings must be present; if any one is missing, the program ends
                // silently without connecting.
                if (root.Element("utorrent").Element("username") != null &&
                    root.Element("utorrent").Element("password") != null &&
                    root.Element("utorrent").Element("address") != null)
                {
                    string uUsername = (string)root.Element("utorrent").Element("username");
                    string uPassword = (string)root.Element("utorrent").Element("password");
                    string uAddress = (string)root.Element("utorrent").Element("address");
                    Uri address = new Uri(uAddress);

                    UTorrentClient client = new UTorrentClient(address, uUsername, uPassword, 1000000);
                    foreach (Torrent torrent in client.Torrents)
                    {
                        // The SizeInBytes > 0 check stops a zero-size torrent from counting as
                        // complete, since 0 downloaded bytes would otherwise equal 0 total bytes.
                        if ((torrent.SizeInBytes > 0 && torrent.DownloadedBytes == torrent.SizeInBytes) || torrent.Status.ToString() == "FinishedOrStopped")
                        {
                            client.Torrents.Remove(torrent, TorrentRemovalOptions.TorrentFileAndData);
                        }
                    }


                }
            }
            else
            {
                Console.WriteLine("uSettings file not created");
            }


        }
    }
}
