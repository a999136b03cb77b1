// Stand-in for the game's server: a plain in-memory HTTP server on loopback that speaks the
// protocol of src/Client.cs (RSA handshake, then AES-encrypted requests and replies).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        // The client's fixed AES IV ("esquadraesquadra").
        static readonly byte[] Iv = Convert.FromBase64String("ZXNxdWFkcmFlc3F1YWRyYQ==");

        // The product list: power-ball packs in shop slots 1..3, and shop 8, the stage unlock.
        static readonly Dictionary<string, object>[] Products =
        {
            Product(1, 1, 120, 10, "pb_10"),
            Product(2, 2, 480, 50, "pb_50"),
            Product(3, 3, 960, 110, "pb_110"),
            Product(8, 8, 360, 0, "stage_unlock"),
        };

        sealed class Account
        {
            public int Id;
            public string Hash;
            public bool Analyze, Serial;
            public int Sex, Age;
            public uint Energy, PowerBall;
            public DateTime BonusDay = DateTime.MinValue;
            public List<Dictionary<string, object>> Presents = new List<Dictionary<string, object>>();
        }

        readonly object gate = new object();
        readonly Dictionary<string, byte[]> keys = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        int lastUserId;
        int port;
        HttpListener listener;

        // While true, every account/* call answers {"status":"NG"} (a server in maintenance).
        public bool Maintenance;

        // The paths of the calls it took, in order (an access log; lock it to read).
        public readonly List<string> Calls = new List<string>();

        public Server(int port = 0)
        {
            this.port = port;
        }

        // The base URL that Client.apiUrl must equal.
        public string Url { get { return "http://127.0.0.1:" + port + "/public/"; } }

        public void Start()
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        // Queues a present for the account; it is delivered by the next account/getInitUser.
        public bool AddPresent(int userId, int type, int setValue, int count, string msg)
        {
            lock (gate)
            {
                foreach (Account a in accounts.Values)
                {
                    if (a.Id != userId) continue;
                    a.Presents.Add(new Dictionary<string, object> {
                        { "set_value", setValue }, { "type", type }, { "count", count }, { "msg", msg } });
                    return true;
                }
                return false;
            }
        }

        async Task Loop()
        {
            HttpListener l = listener;
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); }
                catch (Exception) { return; }
                int code = 200;
                string body;
                try
                {
                    string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    string path = ctx.Request.Url.AbsolutePath;
                    lock (Calls) Calls.Add(path);
                    lock (gate) body = Handle(path.StartsWith("/public/") ? path.Substring(8) : null, HttpUtility.ParseQueryString(text));
                }
                catch (Exception)
                {
                    body = null;
                }
                if (body == null) { code = 400; body = "{\"status\":\"NG\"}"; }
                try
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    ctx.Response.StatusCode = code;
                    ctx.Response.ContentType = "application/json; charset=utf-8";
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        // Answers one request; null means a bad request (HTTP 400).
        string Handle(string path, NameValueCollection form)
        {
            if (path == "login/handshake")
            {
                if (form["encrypt"] != "no") return null;
                return HandShake(Convert.FromBase64String(form["public_key"]));
            }
            byte[] key;
            if (path == null || form["encrypt"] != "yes" || form["token"] == null || !keys.TryGetValue(form["token"], out key))
                return null;
            Dictionary<string, string> req = new Dictionary<string, string>();
            byte[] plain = NewAes(key).DecryptCbc(Convert.FromBase64String(form["data"]), Iv, PaddingMode.PKCS7);
            foreach (KeyValuePair<string, JsonElement> kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(plain))
                req[kv.Key] = kv.Value.ToString();

            if (Maintenance) return Reply(key, "NG", null);
            if (path == "account/create")
            {
                string hash = Get(req, "login_hash");
                if (string.IsNullOrEmpty(hash) || accounts.ContainsKey(hash)) return Reply(key, "NG", null);
                Account a = new Account { Id = ++lastUserId, Hash = hash };
                accounts[hash] = a;
                return Reply(key, "OK", new Dictionary<string, object> {
                    { "user_id", a.Id }, { "login_hash", hash }, { "prereg", 1 }, { "pb", Products } });
            }
            if (path == "account/setPurchaseDataAndroid" || path == "account/setPurchaseDataIOS")
            {
                foreach (Dictionary<string, object> p in Products)
                    if ((string)p["product_id"] == Get(req, "product_id"))
                        return Reply(key, "OK", new Dictionary<string, object> { { "powerball", p["powerball"].ToString() } });
                return Reply(key, "NG", null);
            }

            Account acc = Find(req);
            if (acc == null) return Reply(key, "NG", null);
            switch (path)
            {
                case "account/getInitUser":
                    uint.TryParse(Get(req, "energy"), out acc.Energy);
                    uint.TryParse(Get(req, "powerball"), out acc.PowerBall);
                    List<Dictionary<string, object>> pre = acc.Presents;
                    acc.Presents = new List<Dictionary<string, object>>();
                    return Reply(key, "OK", new Dictionary<string, object> {
                        { "pre", pre }, { "pb", Products }, { "login", acc.BonusDay == DateTime.Today },
                        { "analyze", acc.Analyze }, { "serial", acc.Serial }, { "ap", true }, { "prereg", 1 } });
                case "account/setLoginBonusReceived":
                    acc.BonusDay = DateTime.Today;
                    return Reply(key, "OK", null);
                case "account/setAnswerAnalyze":
                    int.TryParse(Get(req, "sex"), out acc.Sex);
                    int.TryParse(Get(req, "age"), out acc.Age);
                    acc.Analyze = true;
                    return Reply(key, "OK", null);
                case "account/setAnswerPreReg":
                    acc.Serial = true;
                    return Reply(key, "OK", null);
                case "account/setUserInfo":
                    uint.TryParse(Get(req, "energy"), out acc.Energy);
                    uint.TryParse(Get(req, "powerball"), out acc.PowerBall);
                    return Reply(key, "OK", null);
            }
            return Reply(key, "NG", null);
        }

        // Reads the client's SubjectPublicKeyInfo by hand (its modulus INTEGER has no leading 0x00),
        // makes a session key and token, and returns the key RSA-encrypted as the client expects.
        string HandShake(byte[] der)
        {
            int p = 0;
            Header(der, ref p, 0x30);
            int skip = Header(der, ref p, 0x30);
            p += skip;                       // the algorithm identifier
            Header(der, ref p, 0x03);
            p++;                             // unused bits of the BIT STRING
            Header(der, ref p, 0x30);
            RSAParameters param = new RSAParameters();
            param.Modulus = Integer(der, ref p);
            param.Exponent = Integer(der, ref p);
            using (RSA rsa = RSA.Create())
            {
                rsa.ImportParameters(param);
                byte[] aesKey = RandomNumberGenerator.GetBytes(16);
                string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                byte[] sealedKey = rsa.Encrypt(Encoding.UTF8.GetBytes(Convert.ToBase64String(aesKey)), RSAEncryptionPadding.Pkcs1);
                keys[token] = aesKey;
                return JsonSerializer.Serialize(new Dictionary<string, string> {
                    { "token", token }, { "data", Convert.ToBase64String(sealedKey) } });
            }
        }

        static int Header(byte[] d, ref int p, byte tag)
        {
            if (d[p++] != tag) throw new FormatException("unexpected DER tag");
            int n = d[p++];
            if (n > 0x80)
            {
                int c = n - 0x80;
                n = 0;
                while (c-- > 0) n = n * 256 + d[p++];
            }
            return n;
        }

        static byte[] Integer(byte[] d, ref int p)
        {
            int n = Header(d, ref p, 0x02);
            int start = p;
            p += n;
            while (start < p - 1 && d[start] == 0) start++;
            return d[start..p];
        }

        Account Find(Dictionary<string, string> req)
        {
            Account a;
            string hash = Get(req, "login_hash");
            if (hash != null && accounts.TryGetValue(hash, out a)) return a;
            foreach (Account b in accounts.Values)
                if (b.Id.ToString() == Get(req, "user_id")) return b;
            return null;
        }

        static string Get(Dictionary<string, string> req, string name)
        {
            string v;
            return req.TryGetValue(name, out v) ? v : null;
        }

        // {"status": ..} plus, when there is data, "data" = base64(AES(JSON of data)).
        static string Reply(byte[] key, string status, Dictionary<string, object> data)
        {
            Dictionary<string, string> r = new Dictionary<string, string> { { "status", status } };
            if (data != null)
                r["data"] = Convert.ToBase64String(NewAes(key).EncryptCbc(JsonSerializer.SerializeToUtf8Bytes(data), Iv, PaddingMode.PKCS7));
            return JsonSerializer.Serialize(r);
        }

        static Aes NewAes(byte[] key)
        {
            Aes aes = Aes.Create();
            aes.Key = key;
            return aes;
        }

        static Dictionary<string, object> Product(int id, int shopId, uint yen, uint powerBall, string productId)
        {
            return new Dictionary<string, object> {
                { "id", id }, { "shop_id", shopId }, { "yen", yen }, { "powerball", powerBall }, { "product_id", productId } };
        }
    }
}
