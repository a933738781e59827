/*
 * Runs a minimal SMTP server on an OS-chosen loopback port and serves one connection at a time on
 * a background thread. Most commands get 250. DATA first gets 354, and its text is then read up to
 * a line holding only ".". QUIT gets 221 and ends the connection. Each mail is kept in Mails as
 * its recipient and text, and Mails is locked both where the server adds and where CountTo reads.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TViewService.Tests
{
    /// <summary>A minimal SMTP server on 127.0.0.1 that keeps the recipient and text of each mail.</summary>
    public class SmtpSink
    {
        public int Port { get; private set; }
        public readonly List<KeyValuePair<string, string>> Mails = new List<KeyValuePair<string, string>>();
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public SmtpSink()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    StreamReader reader = new StreamReader(client.GetStream());
                    StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                    writer.WriteLine("220 sink");
                    string line, recipient = null;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string command = line.ToUpperInvariant();
                        if (command.StartsWith("RCPT TO:"))
                            recipient = line.Substring(8).Trim(' ', '<', '>');
                        if (command == "DATA")
                        {
                            writer.WriteLine("354 go on");
                            string text = "";
                            while ((line = reader.ReadLine()) != ".")
                                text += line + "\n";
                            lock (Mails)
                                Mails.Add(new KeyValuePair<string, string>(recipient, text));
                        }
                        // After DATA this same 250 reply also acknowledges the end of the mail
                        // text.
                        writer.WriteLine(command == "QUIT" ? "221 bye" : "250 ok");
                        if (command == "QUIT")
                            break;
                    }
                }
            }
        }

        public int CountTo(string recipient)
        {
            lock (Mails)
                return Mails.FindAll(m => m.Key == recipient).Count;
        }
    }
}
