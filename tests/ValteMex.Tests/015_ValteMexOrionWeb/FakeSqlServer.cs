/*
 * Answers SqlClient over the TDS protocol with canned results, so code that reads the database can
 * run without one. The constructor starts a listener on a free loopback port and an accept thread.
 * Each connection gets its own thread, which reads whole client messages and answers pre-login and
 * login with fixed bytes. Any other message's text goes to the callback, whose answer is sent back
 * as column metadata, rows and completion tokens in one packet. Dispose stops the listener, which
 * ends the accept loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ValteMex.Tests.OrionWeb
{
    /// <summary>
    /// Plays SQL Server (TDS 7.4, no encryption) on a free loopback port, the "ValteMexOrion" connection string of
    /// the domains it makes. Each query's text goes to the callback: column names then rows (all nvarchar) for a result, no rows for a
    /// statement that changes one row, null to drop the connection (the client fails).
    /// </summary>
    internal sealed class FakeSqlServer : IDisposable
    {
        /// <summary>
        /// Five collation bytes reused in the login reply and in every column's metadata.
        /// </summary>
        private static readonly byte[] Collation = { 9, 4, 208, 0, 52 };
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Func<string, string[][]> _answer;
        private readonly string _connectionString;

        public FakeSqlServer(Func<string, string[][]> answer)
        {
            _answer = answer;
            // The listener is bound to port 0, so the system picks a free port. Start must run
            // before LocalEndpoint is read for that port.
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
            // A connect timeout that a loaded machine meets; SqlClient's connect timer, due then, is still pending when the domain unloads.
            _connectionString = "Data Source=127.0.0.1," + ((IPEndPoint)_listener.LocalEndpoint).Port
                + ";User ID=test;Password=test;Pooling=false;Connect Timeout=60";
        }

        /// <summary>A new AppDomain whose configuration names this server.</summary>
        public AppDomain Domain(string name)
        {
            return Played.Domain(name, "<configuration><connectionStrings><add name='ValteMexOrion' connectionString='"
                + _connectionString + "'/></connectionStrings></configuration>");
        }

        public void Dispose()
        {
            // Stopping the listener makes the blocked AcceptTcpClient throw, and Accept swallows
            // that. Connections already being served end on their own.
            _listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    // Each connection is served on its own thread, so a slow client does not stop
                    // others from connecting.
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (Stream stream = client.GetStream())
                {
                    byte[] message;
                    while ((message = Read(stream)) != null)
                    {
                        var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        if (message[0] == 0x12)
                        {
                            // Pre-login: version 11.0, encryption not supported.
                            reply.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 11, 0, 0, 0, 0, 0, 2 });
                        }
                        else if (message[0] == 0x10)
                        {
                            // Login: LOGINACK, the collation, DONE.
                            reply.Write(new byte[] { 0xAD, 10, 0, 1, 0x74, 0, 0, 4, 0, 11, 0, 0, 0, 0xE3, 8, 0, 7, 5 });
                            reply.Write(Collation);
                            reply.Write((byte)0);
                            Done(reply, 0xFD, 0);
                        }
                        else
                        {
                            // The text sits at an even or odd offset of the request.
                            string[][] rows = _answer(Encoding.Unicode.GetString(message, 1, message.Length - 1)
                                + Encoding.Unicode.GetString(message, 2, message.Length - 2));
                            // Returning here disposes the client without a reply, so the client
                            // sees the connection drop.
                            if (rows == null)
                                return;
                            if (rows.Length > 0)
                                WriteRows(reply, rows);
                            // The count is the number of data rows after the name row, and an
                            // empty answer reports one row changed. For {{"Id"},{"1"},{"2"}} the
                            // count is 2.
                            Done(reply, 0xFF, rows.Length == 0 ? 1 : rows.Length - 1);
                            Done(reply, 0xFE, 0);
                        }
                        byte[] body = ((MemoryStream)reply.BaseStream).ToArray();
                        // The length bytes hold the body plus the 8-byte header, high byte first:
                        // a 100-byte body gives 0 and 108. Status 1 is the end-of-message bit that
                        // Read also waits for.
                        var packet = new List<byte> { 4, 1, (byte)((body.Length + 8) >> 8), (byte)(body.Length + 8), 0, 0, 1, 0 };
                        packet.AddRange(body);
                        stream.Write(packet.ToArray(), 0, packet.Count);
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// The first row gives the column names. Each column is declared with user type 0, flags 1,
        /// nvarchar with maximum length 8000, the shared collation, and its name length in
        /// characters. Each later row writes every value as its byte length followed by UTF-16
        /// text, or -1 for null.
        /// </summary>
        private static void WriteRows(BinaryWriter reply, string[][] rows)
        {
            reply.Write((byte)0x81);
            reply.Write((short)rows[0].Length);
            foreach (string column in rows[0])
            {
                reply.Write(0);
                reply.Write((short)1);
                reply.Write((byte)0xE7);
                reply.Write((short)8000);
                reply.Write(Collation);
                reply.Write((byte)column.Length);
                reply.Write(column.ToCharArray());
            }
            foreach (string[] row in rows.Skip(1))
            {
                reply.Write((byte)0xD1);
                foreach (string value in row)
                {
                    reply.Write(value == null ? (short)-1 : (short)(value.Length * 2));
                    if (value != null)
                        reply.Write(value.ToCharArray());
                }
            }
        }

        /// <summary>
        /// Writes a completion token: the token byte, a status word, a zero command word, then the
        /// count as eight bytes because count is a long.
        /// </summary>
        private static void Done(BinaryWriter reply, byte token, long count)
        {
            reply.Write(token);
            reply.Write((short)0x10);
            reply.Write((short)0);
            reply.Write(count);
        }

        /// <summary>One message of the client, its packets joined after its type byte; null at the end.</summary>
        private static byte[] Read(Stream stream)
        {
            var message = new List<byte>();
            byte[] header = new byte[8];
            do
            {
                if (!ReadFully(stream, header))
                    return null;
                // Header bytes 2 and 3 hold the packet length, including the 8 header bytes, high
                // byte first.
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(stream, body))
                    return null;
                message.AddRange(body);
            } while ((header[1] & 1) == 0);
            // The type byte is put in front so that Serve can dispatch on message[0].
            message.Insert(0, header[0]);
            return message.ToArray();
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            // Stream.Read may return fewer bytes than asked for, so it loops. A return of 0 means
            // the client closed, which yields false.
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = stream.Read(buffer, read, buffer.Length - read)) <= 0)
                    return false;
            }
            return true;
        }
    }
}
