// Plain stand-in for an Axxon Intellect server (a server that commands cameras; not rebuilt). It reads its
// objects from a JSON file and listens on the two IIDK ports the plugin uses: on 1030 it answers GET_CONFIG
// with one OBJECT_CONFIG per object and END_CONFIG, subscribes a client on SUBSCRIBE, prints every line it
// receives and broadcasts lines to the subscribed clients; on 900 it sends the camera list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IntellectServerStandIn
{
    /// <summary>
    /// The Intellect server stand-in.
    /// </summary>
    public class IntellectServer : IDisposable
    {
        public const int EventPort = 1030;
        public const int CameraListPort = 900;

        private readonly JObject objects;
        private readonly List<TcpListener> listeners = new List<TcpListener>();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly List<StreamWriter> subscribers = new List<StreamWriter>();

        /// <summary>A server with the objects of a JSON file, on an address of this machine.</summary>
        public IntellectServer(string objectsFile, string address = "127.0.0.1")
        {
            this.objects = JObject.Parse(File.ReadAllText(objectsFile));
            foreach (var port in new[] { EventPort, CameraListPort })
            {
                var listener = new TcpListener(IPAddress.Parse(address), port);
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                listener.Start();
                this.listeners.Add(listener);
                new Thread(() => Accept(listener, port)) { IsBackground = true }.Start();
            }
        }

        /// <summary>Raised with every line a client sends on the event port.</summary>
        public event Action<string> Received;

        private IEnumerable<JObject> Cameras => this.objects["cameras"]?.OfType<JObject>() ?? Enumerable.Empty<JObject>();

        private void Accept(TcpListener listener, int port)
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    lock (this.clients)
                        this.clients.Add(client);
                    new Thread(() => Serve(client, port)) { IsBackground = true }.Start();
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client, int port)
        {
            var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
            try
            {
                if (port == CameraListPort)
                {
                    foreach (var camera in Cameras)
                        Send(writer, new JObject { ["Result"] = "success", ["OperationId"] = "cameras-list", ["Data"] = camera });
                    Send(writer, new JObject { ["Result"] = "success", ["OperationId"] = "options-search" });
                }

                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Console.WriteLine("<- " + line);
                    Answer(writer, line);
                    Received?.Invoke(line);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
            }
            lock (this.subscribers)
                this.subscribers.Remove(writer);
            client.Close();
        }

        private void Answer(StreamWriter writer, string line)
        {
            string action;
            try
            {
                action = (string)JObject.Parse(line)["Action"];
            }
            catch (JsonException)
            {
                return;
            }

            if (action == "SUBSCRIBE")
            {
                lock (this.subscribers)
                    this.subscribers.Add(writer);
            }
            else if (action == "GET_CONFIG")
            {
                foreach (var camera in Cameras)
                    SendConfig(writer, new JObject { ["objtype"] = "CAM", ["objid"] = camera["int_obj_id"], ["objname"] = camera["name"], ["cam_num"] = camera["int_obj_id"] });
                foreach (var item in this.objects["objects"]?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
                    SendConfig(writer, item);
                Send(writer, new JObject { ["Action"] = "END_CONFIG" });
            }
        }

        private static void SendConfig(StreamWriter writer, JObject item)
        {
            Send(writer, new JObject { ["Action"] = "OBJECT_CONFIG", ["Type"] = item["objtype"], ["Id"] = (string)item["objid"], ["Params"] = item });
        }

        private static void Send(StreamWriter writer, JObject message)
        {
            lock (writer)
                writer.WriteLine(message.ToString(Formatting.None));
        }

        /// <summary>Sends a line to every subscribed client.</summary>
        public void Broadcast(string line)
        {
            lock (this.subscribers)
            {
                foreach (var writer in this.subscribers.ToList())
                {
                    try
                    {
                        lock (writer)
                            writer.WriteLine(line);
                    }
                    catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                    {
                        this.subscribers.Remove(writer);
                    }
                }
            }
        }

        /// <summary>Stops listening and closes every connection.</summary>
        public void Dispose()
        {
            this.listeners.ForEach(l => l.Stop());
            lock (this.clients)
                this.clients.ForEach(c => c.Close());
        }

        /// <summary>
        /// IntellectServer.exe OBJECTS.json [ADDRESS]: serves until standard input ends, sending each line typed to the subscribed clients.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: IntellectServer.exe OBJECTS.json [ADDRESS]");
                Environment.Exit(2);
            }

            using (var server = new IntellectServer(args[0], args.Length > 1 ? args[1] : "127.0.0.1"))
            {
                Console.WriteLine($"Intellect server stand-in on ports {EventPort} and {CameraListPort}");
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                        server.Broadcast(line);
                }
            }
        }
    }
}
