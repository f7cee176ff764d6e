using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;




namespace BFTR
{
    class Program
    {
        static void Main(string[] args)
        {
        	string comparePath = @"C:\FTR\uSettings.xml";
            Console.WriteLine(comparePath);
            if (File.Exists(comparePath))
            {
                Console.WriteLine("Settings exists");
                XDocument doc = XDocument.Load(comparePath);
                // Element returns null for a missing tag, so a settings file without these tags
                // leaves their values null for the check below.
                string username = doc.Root.Element("utorrent").Element("username")?.Value; //Stores the username from the xml
                string password = doc.Root.Element("utorrent").Element("password")?.Value; //Stores the password from the xml
                string webuaddress = doc.Root.Element("utorrent").Element("address")?.Value; //Stores the uTorrent web ui address

                // new Uri throws UriFormatException when the address is not an absolute URI, so a
                // malformed address stops the program here rather than reaching the bail-out
                // branch below; a missing or empty one is left null for it.
                Uri webuiUri = string.IsNullOrEmpty(webuaddress) ? null : new Uri(webuaddress);

                //IF USERNAME AND PASSWORD ARE POPULATED CHECK TORRENTS
                if (!string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(username) && webuiUri != null)
                {
                    // The fourth argument is the poll interval in milliseconds, so 1000000 is
                    // about 16.7 minutes between refreshes.
                    var client = new UTorrentAPI.UTorrentClient(webuiUri, username, password, 1000000);         //HOST LOCATION, USERNAME, PASSWORD, POLL INTERVAL MILLISECONDS
                    foreach (UTorrentAPI.Torrent tor in client.Torrents)
                    {
                        Console.WriteLine(tor.Name);
                        Console.WriteLine("Size in Bytes:" + tor.SizeInBytes);
                        Console.WriteLine("Downloaded Bytes:" + tor.DownloadedBytes);
                        Console.WriteLine(tor.Status);

                        // A torrent counts as done when every byte is downloaded or the client
                        // reports FinishedOrStopped; the size check keeps zero-size torrents from
                        // matching 0 >= 0.
                        if ((tor.SizeInBytes > 0 && tor.DownloadedBytes >= tor.SizeInBytes) ||(tor.Status).ToString() == "FinishedOrStopped") 
                        {
                            // This deletes the downloaded data as well as the torrent entry, and
                            // it removes from the same collection the loop is walking.
                            client.Torrents.Remove(tor, UTorrentAPI.TorrentRemovalOptions.TorrentAndData);
                        }

                    }
                }

                //IF USERNAME AND PASSWORD ARE NOT POPULATED BAIL
                else
                {
                    Console.WriteLine("Problem with username, password or address");
                    return;
                }
            }

            else
            {
                Console.WriteLine("Settings file not detected");
            }

        }
    }  
} 
