using System;
using System.Collections.Generic;
using System.IO;
using TELSALIA.Logic.IO.Email;
using TELSALIA.Logic.IO.FileSystem;

namespace IOExample
{
    /// <summary>
    /// Example for the 001 library: copies a scan folder, stores a connection with encrypted
    /// credentials and, given an SMTP server, mails the scan: IOExample.exe [host port to-address]
    /// </summary>
    class Program
    {
        /// <summary>
        /// Exits with 0 when the mail was sent or no server was given, and with 1 when sending
        /// failed.
        /// </summary>
        static int Main(string[] args)
        {
            var scans = Path.Combine(Path.GetTempPath(), "IOExample");
            // The backup is a sibling folder, not one inside the folder being copied.
            var backup = scans + "-backup";
            FileUtility.CleanFolder(scans);
            File.WriteAllText(Path.Combine(scans, "scan.txt"), "page 1");
            Console.WriteLine("backup copied: " + FileUtility.CopyFolder(scans, backup));
            Console.WriteLine("'scan:1.tif' is a legal file name: " + FileUtility.IsLegalFileName("scan:1.tif"));

            var connections = new StoredConnectionInfo { Filename = Path.Combine(scans, "connections.xml") };
            connections.Permanent.Add(new ConnectionInfo { Path = @"\\nas\scans", DecryptedUser = "scanner", DecryptedPassword = "secret" });
            connections.Save();
            // Loading the file again shows that the connection and its user survive a save and
            // load.
            var stored = StoredConnectionInfo.Create(connections.Filename).Permanent[0];
            Console.WriteLine("stored connection: " + stored.Path + " as " + stored.DecryptedUser);

            var sent = true;
            if (args.Length == 3)
            {
                sent = SMTP.Send(new SMTP.Setup
                {
                    Host = args[0],
                    Port = int.Parse(args[1]),
                    FromAddress = "scanner@example.com",
                    FromName = "Scanner",
                    To = new List<string> { args[2] },
                    Subject = "Scan",
                    Body = "The scan is attached.",
                    Attachments = new List<string> { Path.Combine(backup, "scan.txt") }
                });
                Console.WriteLine("mail sent: " + sent);
            }

            FileUtility.RemoveFolder(scans, true);
            FileUtility.RemoveFolder(backup, true);
            return sent ? 0 : 1;
        }
    }
}
