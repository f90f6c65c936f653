// Stand-in for ExactTarget's (Salesforce Marketing Cloud) REST server: token requests and triggered email sends, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ExactTargetStandIn
{
    public class SentEmail
    {
        public string EmailAddress { get; }
        public int Tickets { get; }

        public SentEmail(string emailAddress, int tickets)
        {
            EmailAddress = emailAddress;
            Tickets = tickets;
        }
    }

    public class EmailServer : IDisposable
    {
        private const int TokenLifetimeSeconds = 3600;
        private const string SendPathStart = "/messaging/v1/messageDefinitionSends/key:";
        private const string SendPathEnd = "/send";

        private readonly string clientId;
        private readonly string clientSecret;
        private readonly string emailKey;
        private readonly HttpListener listener;
        private readonly Task loop;
        private readonly object gate = new object();
        private readonly Dictionary<string, DateTime> tokens = new Dictionary<string, DateTime>();
        private readonly List<SentEmail> sent = new List<SentEmail>();

        public string BaseUrl { get; }

        public IReadOnlyList<SentEmail> Sent
        {
            get
            {
                lock (gate)
                {
                    return sent.ToArray();
                }
            }
        }

        public EmailServer(string clientId, string clientSecret, string emailKey)
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.emailKey = emailKey;

            for (int attempt = 0; ; attempt++)
            {
                int port = FreePort();
                var candidate = new HttpListener();
                candidate.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    candidate.Start();
                    listener = candidate;
                    BaseUrl = "http://127.0.0.1:" + port;
                    break;
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                    candidate.Close();
                }
            }

            loop = Task.Run(Serve);
        }

        public void Dispose()
        {
            if (!listener.IsListening)
            {
                return;
            }
            listener.Stop();
            listener.Close();
            try
            {
                loop.Wait(TimeSpan.FromSeconds(5));
            }
            catch (AggregateException)
            {
            }
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Reply(context, 500, new { message = e.Message });
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            string body;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            if (path == "/v1/requestToken")
            {
                if (request.HttpMethod != "POST")
                {
                    Reply(context, 405, new { message = "Use POST" });
                    return;
                }
                RequestToken(context, body);
                return;
            }

            if (path.StartsWith(SendPathStart, StringComparison.Ordinal) && path.EndsWith(SendPathEnd, StringComparison.Ordinal)
                && path.Length > SendPathStart.Length + SendPathEnd.Length)
            {
                if (request.HttpMethod != "POST")
                {
                    Reply(context, 405, new { message = "Use POST" });
                    return;
                }
                string key = path.Substring(SendPathStart.Length, path.Length - SendPathStart.Length - SendPathEnd.Length);
                Send(context, key, body);
                return;
            }

            Reply(context, 404, new { message = "No such resource: " + path });
        }

        private void RequestToken(HttpListenerContext context, string body)
        {
            Dictionary<string, string> fields = ReadFields(body);
            string id;
            string secret;
            fields.TryGetValue("clientId", out id);
            fields.TryGetValue("clientSecret", out secret);
            if (id != clientId || secret != clientSecret)
            {
                Reply(context, 401, new { message = "Unauthorized", errorcode = 1 });
                return;
            }

            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            lock (gate)
            {
                tokens[token] = DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds);
            }
            Reply(context, 200, new { accessToken = token, expiresIn = TokenLifetimeSeconds });
        }

        private void Send(HttpListenerContext context, string key, string body)
        {
            if (!IsValidToken(context.Request.Headers["Authorization"]))
            {
                Reply(context, 401, new { message = "Not Authorized", errorcode = 0 });
                return;
            }
            if (key != emailKey)
            {
                Reply(context, 404, new { message = "Unknown message definition: " + key });
                return;
            }

            string address;
            int tickets;
            if (!ReadSend(body, out address, out tickets))
            {
                Reply(context, 400, new { message = "Expected To.EmailAddress and a Tickets attribute", errorcode = 10000 });
                return;
            }

            lock (gate)
            {
                sent.Add(new SentEmail(address, tickets));
            }
            Console.WriteLine("[email] Queued coupon for " + tickets + " tickets to " + address);

            Reply(context, 200, new
            {
                requestId = Guid.NewGuid().ToString(),
                responses = new[]
                {
                    new { recipientSendId = Guid.NewGuid().ToString(), hasErrors = false, messages = new[] { "Queued" } }
                }
            });
        }

        private bool IsValidToken(string authorization)
        {
            const string scheme = "Bearer ";
            if (authorization == null || !authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            string token = authorization.Substring(scheme.Length).Trim();
            lock (gate)
            {
                DateTime expires;
                return tokens.TryGetValue(token, out expires) && DateTime.UtcNow < expires;
            }
        }

        private static Dictionary<string, string> ReadFields(string body)
        {
            var fields = new Dictionary<string, string>();
            string text = body.Trim();
            if (text.StartsWith("{"))
            {
                try
                {
                    using (JsonDocument document = JsonDocument.Parse(text))
                    {
                        foreach (JsonProperty property in document.RootElement.EnumerateObject())
                        {
                            if (property.Value.ValueKind == JsonValueKind.String)
                            {
                                fields[property.Name] = property.Value.GetString();
                            }
                        }
                    }
                }
                catch (JsonException)
                {
                }
                return fields;
            }

            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? string.Empty : pair.Substring(equals + 1);
                fields[FormDecode(name)] = FormDecode(value);
            }
            return fields;
        }

        private static string FormDecode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private static bool ReadSend(string body, out string address, out int tickets)
        {
            address = null;
            tickets = 0;
            try
            {
                using (JsonDocument document = JsonDocument.Parse(body))
                {
                    JsonElement to;
                    JsonElement email;
                    JsonElement attributes;
                    JsonElement root = document.RootElement;
                    if (root.ValueKind != JsonValueKind.Object
                        || !root.TryGetProperty("To", out to) || to.ValueKind != JsonValueKind.Object
                        || !to.TryGetProperty("EmailAddress", out email) || email.ValueKind != JsonValueKind.String
                        || !to.TryGetProperty("Attributes", out attributes) || attributes.ValueKind != JsonValueKind.Array)
                    {
                        return false;
                    }
                    address = email.GetString();
                    if (string.IsNullOrWhiteSpace(address))
                    {
                        return false;
                    }

                    foreach (JsonElement attribute in attributes.EnumerateArray())
                    {
                        JsonElement name;
                        JsonElement value;
                        if (attribute.ValueKind == JsonValueKind.Object
                            && attribute.TryGetProperty("Name", out name) && name.ValueKind == JsonValueKind.String
                            && name.GetString() == "Tickets" && attribute.TryGetProperty("Value", out value))
                        {
                            if (value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out tickets))
                            {
                                return true;
                            }
                            if (value.ValueKind == JsonValueKind.String && int.TryParse(value.GetString(), out tickets))
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                    return false;
                }
            }
            catch (JsonException)
            {
                return false;
            }
        }

        private static void Reply(HttpListenerContext context, int status, object payload)
        {
            byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(payload);
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }
    }
}
