// Stand-in for the MQTTnet 4.x client (no version of it restores for net48): only the members the
// display flows call. It speaks MQTT 3.1.1 over TCP: CONNECT with user and password, PUBLISH at
// QoS 1, and waits for the broker's PUBACK.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Client;
using MQTTnet.Protocol;

namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel { AtMostOnce = 0, AtLeastOnce = 1, ExactlyOnce = 2 }
}

namespace MQTTnet
{
    public class MqttFactory
    {
        public MqttClient CreateMqttClient() => new MqttClient();
    }

    public class MqttApplicationMessage
    {
        public string Topic;
        public byte[] Payload;
        public MqttQualityOfServiceLevel QualityOfServiceLevel;
    }

    public class MqttApplicationMessageBuilder
    {
        private readonly MqttApplicationMessage message = new MqttApplicationMessage { Payload = new byte[0] };

        public MqttApplicationMessageBuilder WithTopic(string topic) { message.Topic = topic; return this; }

        public MqttApplicationMessageBuilder WithPayload(string payload) { message.Payload = Encoding.UTF8.GetBytes(payload ?? ""); return this; }

        public MqttApplicationMessageBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel level) { message.QualityOfServiceLevel = level; return this; }

        public MqttApplicationMessage Build() => message;
    }
}

namespace MQTTnet.Client
{
    public class MqttClientOptions
    {
        public string ClientId, Server, UserName, Password;
        public int Port = 1883;
        public bool CleanSession = true;
    }

    public class MqttClientOptionsBuilder
    {
        private readonly MqttClientOptions options = new MqttClientOptions { ClientId = Guid.NewGuid().ToString("N") };

        public MqttClientOptionsBuilder WithClientId(string id) { options.ClientId = id; return this; }

        public MqttClientOptionsBuilder WithTcpServer(string server, int? port = null) { options.Server = server; options.Port = port ?? 1883; return this; }

        public MqttClientOptionsBuilder WithCleanSession(bool cleanSession = true) { options.CleanSession = cleanSession; return this; }

        public MqttClientOptionsBuilder WithCredentials(string userName, string password) { options.UserName = userName; options.Password = password; return this; }

        public MqttClientOptions Build() => options;
    }

    public class MqttClient
    {
        private TcpClient tcp;
        private NetworkStream stream;
        private int packetId;

        public bool IsConnected => tcp != null && tcp.Connected;

        /// <summary>Opens the TCP link, sends CONNECT and waits for CONNACK; a refusal throws.</summary>
        public Task ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken = default)
        {
            // The cancellation token is ignored and the connect blocks the caller before an
            // already completed task is returned; MQTTnet connects asynchronously and returns a
            // connect result.
            tcp = new TcpClient { ReceiveTimeout = 10000, SendTimeout = 10000 };
            tcp.Connect(options.Server, options.Port);
            stream = tcp.GetStream();
            var body = new List<byte>();
            AddString(body, "MQTT");
            body.Add(4);
            byte flags = (byte)(options.CleanSession ? 0x02 : 0);
            if (options.UserName != null) flags |= 0x80;
            if (options.Password != null) flags |= 0x40;
            body.Add(flags);
            // Keep-alive is sent as 0, so the broker never expects pings; MQTTnet's client sends a
            // keep-alive period and pings within it.
            body.Add(0); body.Add(0);
            AddString(body, options.ClientId);
            if (options.UserName != null) AddString(body, options.UserName);
            if (options.Password != null) AddString(body, options.Password);
            Send(0x10, body);
            byte[] connack = Receive(0x20);
            if (connack.Length < 2 || connack[1] != 0)
            {
                tcp.Close();
                // A refusal throws IOException here, whereas MQTTnet throws its own
                // MqttConnectingFailedException.
                throw new IOException("MQTT connection refused, return code " + (connack.Length < 2 ? -1 : connack[1]));
            }
            return Task.CompletedTask;
        }

        /// <summary>Publishes the message; at QoS 1 it returns once the broker's PUBACK arrives.</summary>
        public Task PublishAsync(MqttApplicationMessage message, CancellationToken cancellationToken = default)
        {
            if (!IsConnected) throw new InvalidOperationException("The MQTT client is not connected.");
            // ExactlyOnce is sent at QoS 1 and ends on PUBACK, unlike MQTTnet, which runs the QoS
            // 2 PUBREC, PUBREL and PUBCOMP exchange.
            int qos = Math.Min((int)message.QualityOfServiceLevel, 1);
            var body = new List<byte>();
            AddString(body, message.Topic);
            int id = 0;
            if (qos > 0)
            {
                id = packetId % 65535 + 1;
                packetId = id;
                body.Add((byte)(id >> 8)); body.Add((byte)id);
            }
            body.AddRange(message.Payload);
            Send((byte)(0x30 | qos << 1), body);
            while (qos > 0)
            {
                byte[] puback = Receive(0x40);
                if (puback.Length >= 2 && (puback[0] << 8 | puback[1]) == id) break;
            }
            return Task.CompletedTask;
        }

        private static void AddString(List<byte> body, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
            body.Add((byte)(bytes.Length >> 8)); body.Add((byte)bytes.Length);
            body.AddRange(bytes);
        }

        private void Send(byte header, List<byte> body)
        {
            var packet = new List<byte> { header };
            int length = body.Count;
            do
            {
                byte digit = (byte)(length % 128);
                length /= 128;
                packet.Add(length > 0 ? (byte)(digit | 0x80) : digit);
            }
            while (length > 0);
            packet.AddRange(body);
            stream.Write(packet.ToArray(), 0, packet.Count);
        }

        /// <summary>Reads packets until one of the given type arrives and returns its body.</summary>
        private byte[] Receive(int type)
        {
            while (true)
            {
                int header = ReadByte();
                int length = 0, shift = 0, digit;
                do
                {
                    digit = ReadByte();
                    length |= (digit & 0x7F) << shift;
                    shift += 7;
                }
                while ((digit & 0x80) != 0);
                byte[] body = new byte[length];
                for (int read = 0; read < length;)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n <= 0) throw new IOException("The MQTT broker closed the connection.");
                    read += n;
                }
                if ((header & 0xF0) == type) return body;
            }
        }

        private int ReadByte()
        {
            int b = stream.ReadByte();
            if (b < 0) throw new IOException("The MQTT broker closed the connection.");
            return b;
        }
    }
}
