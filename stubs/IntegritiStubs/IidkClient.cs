// Working replacement for Axxon's IIDK client: a TCP client to an Intellect server that sends and receives
// one UTF-8 line per message.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace IXLAVO.Integration.Util
{
    /// <summary>
    /// A connection to one port of an Intellect server.
    /// </summary>
    public class IidkClient : IDisposable
    {
        /// <summary>The form of the server's answers.</summary>
        public enum ResponceType
        {
            ResponceTypeJson
        }

        /// <summary>A message from the server.</summary>
        public class MessageEventArgs : EventArgs
        {
            public MessageEventArgs(string message)
            {
                Message = message;
            }

            public string Message { get; }
        }

        private readonly string address;
        private readonly string user;
        private readonly int port;
        private readonly object sync = new object();
        private TcpClient tcpClient;
        private StreamWriter writer;

        public IidkClient(string address, string user, int port, ResponceType responceType, string password)
        {
            this.address = address;
            this.user = user;
            this.port = port;
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<MessageEventArgs> MessageReceived;

        public bool IsConnected { get; private set; }

        /// <summary>Connects; when the server can't be reached, <see cref="IsConnected"/> stays false.</summary>
        public void Connect()
        {
            var client = new TcpClient();
            try
            {
                client.Connect(this.address, this.port);
            }
            catch (Exception ex) when (ex is SocketException || ex is ArgumentException)
            {
                client.Close();
                LogMessage("Could not connect: " + ex.Message);
                return;
            }

            var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            lock (this.sync)
            {
                this.tcpClient = client;
                this.writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                IsConnected = true;
            }

            new Thread(() => Read(reader)) { IsBackground = true, Name = "IIDK " + this.port }.Start();
            Connected?.Invoke(this, EventArgs.Empty);
        }

        private void Read(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    MessageReceived?.Invoke(this, new MessageEventArgs(line));
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
            }
            Disconnect();
        }

        /// <summary>Closes the connection; <see cref="Disconnected"/> is raised once per connection.</summary>
        public void Disconnect()
        {
            lock (this.sync)
            {
                if (!IsConnected)
                    return;
                IsConnected = false;
                this.tcpClient.Close();
            }
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Sends <c>{"Action":"command"}</c>.</summary>
        public void SendCommandAsJSON(string command)
        {
            SendMessage(JsonConvert.SerializeObject(new { Action = command }));
        }

        /// <summary>Sends the text as one line.</summary>
        public void SendMessage(string text)
        {
            lock (this.sync)
            {
                if (!IsConnected)
                {
                    LogMessage("Not connected, not sent: " + text);
                    return;
                }
                try
                {
                    this.writer.WriteLine(text);
                    return;
                }
                catch (IOException ex)
                {
                    LogMessage("Send failed: " + ex.Message);
                }
            }
            Disconnect();
        }

        public void LogMessage(string text)
        {
            Console.WriteLine($"IIDK {this.user}@{this.address}:{this.port} {text}");
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
