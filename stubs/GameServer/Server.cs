// Stand-in for the game's server: answers HttpManager over HTTP on 127.0.0.1.
// State is in memory, seeded from accounts.json at each Start; avatars are a blank placeholder picture.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server : IDisposable
    {
        class User
        {
            public int Id;
            public string Account, Password, Nickname, Email, Birth;
            public int Redtips, Prop1, Prop2;
            public List<int> Different = new List<int>(), Thing = new List<int>();
            public List<JObject> Records = new List<JObject>();
        }

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, User> wx = new Dictionary<string, User>();
        List<User> users;
        JObject seed;
        byte[] avatar;
        int rate, grant;

        public string Url { get; private set; }

        public static Server Start()
        {
            Server s = new Server();
            s.seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "accounts.json")));
            s.avatar = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "avatar.png"));
            s.rate = (int)s.seed["rate"];
            s.grant = (int)s.seed["grant"];
            s.users = s.seed["accounts"].ToObject<List<User>>();
            for (int i = 0; i < s.users.Count; i++)
                s.users[i].Id = i + 1;

            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            s.Url = "http://127.0.0.1:" + port + "/";
            s.listener.Prefixes.Add(s.Url);
            s.listener.Start();
            new Thread(s.Loop) { IsBackground = true }.Start();
            return s;
        }

        public void Dispose()
        {
            listener.Close();
        }

        // One request at a time, so the state needs no locks.
        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch { return; }
                // A request that fails, or whose client or listener is gone, is dropped.
                try
                {
                    Handle(ctx);
                    ctx.Response.Close();
                }
                catch
                {
                    ctx.Response.Abort();
                }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.Trim('/');
            byte[] body = null;
            if (path.StartsWith("avatar/"))
            {
                string id = Path.GetFileNameWithoutExtension(path);
                if (users.Exists(x => x.Id.ToString() == id))
                {
                    ctx.Response.ContentType = "image/png";
                    body = avatar;
                }
            }
            else
            {
                string form = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JObject reply = Answer(path, HttpUtility.ParseQueryString(form));
                if (reply != null)
                {
                    ctx.Response.ContentType = "application/json; charset=utf-8";
                    body = Encoding.UTF8.GetBytes(reply.ToString());
                }
            }
            if (body == null)
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }

        JObject Answer(string api, NameValueCollection f)
        {
            User u;
            switch (api)
            {
                case "login":
                    u = users.Find(x => x.Account == f["account"]);
                    if (u == null)
                        return Fail("账号不存在");
                    if (u.Password != f["password"])
                        return Fail("密码错误");
                    return Info(u);
                case "wxlogin":
                    // The sign-in code stands for one WeChat user: the first time makes the user.
                    if (!wx.TryGetValue(f["code"], out u))
                    {
                        u = Add(new User { Nickname = "微信用户" + (users.Count + 1).ToString("D4") });
                        wx[f["code"]] = u;
                    }
                    return Info(u);
                case "register":
                    if (users.Exists(x => x.Account == f["username"]))
                        return Fail("该用户名已被注册");
                    Add(new User { Account = f["username"], Password = f["password"], Nickname = f["nickname"], Email = f["email"] });
                    return Ok();
            }

            u = users.Find(x => x.Id.ToString() == f["uid"]);
            if (u == null)
                return Fail("请先登录");
            JObject r = Ok();
            switch (api)
            {
                case "rank":
                    r["different"] = Rank(x => x.Different, u, out int mine);
                    r["myrank_different"] = mine;
                    r["thing"] = Rank(x => x.Thing, u, out mine);
                    r["myrank_thing"] = mine;
                    return r;
                case "guanka":
                    // ptype 2 is spot-the-difference, 1 find-the-object; the best stars per level are kept.
                    List<int> stars = f["ptype"] == "2" ? u.Different : u.Thing;
                    int lv = int.Parse(f["lv"]);
                    while (stars.Count < lv)
                        stars.Add(0);
                    stars[lv - 1] = Math.Max(stars[lv - 1], int.Parse(f["star"]));
                    return r;
                case "usedaoju":
                    u.Prop1 = int.Parse(f["prop1"]);
                    u.Prop2 = int.Parse(f["prop2"]);
                    return r;
                case "modifydaoju":
                    if (f["prop_type"] == "1")
                        u.Prop1 += grant;
                    else
                        u.Prop2 += grant;
                    r["prop1"] = u.Prop1;
                    r["prop2"] = u.Prop2;
                    return r;
                case "tixian":
                    // Granted when the coupons' cash value covers the amount; the coupons are then spent.
                    decimal amount = decimal.Parse(f["price"], CultureInfo.InvariantCulture);
                    bool done = u.Redtips >= amount * rate;
                    if (done)
                        u.Redtips -= (int)(amount * rate);
                    u.Records.Insert(0, new JObject
                    {
                        ["addtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["result"] = done ? "提现成功" : "余额不足",
                        ["price"] = f["price"]
                    });
                    r["redtips"] = u.Redtips;
                    r["price"] = Price(u);
                    r["records"] = Records(u);
                    return r;
            }
            return null;
        }

        User Add(User u)
        {
            u.Id = users.Count + 1;
            u.Prop1 = u.Prop2 = grant;
            users.Add(u);
            return u;
        }

        JObject Info(User u)
        {
            JObject r = Ok();
            r["uid"] = u.Id;
            r["nickname"] = u.Nickname;
            r["headimgurl"] = Head(u);
            r["redtips"] = u.Redtips;
            r["price"] = Price(u);
            r["prop1"] = u.Prop1;
            r["prop2"] = u.Prop2;
            r["different"] = new JArray(u.Different);
            r["thing"] = new JArray(u.Thing);
            r["records"] = Records(u);
            bool minor = u.Birth != null && DateTime.Parse(u.Birth, CultureInfo.InvariantCulture).AddYears(18) > DateTime.Today;
            r["underage"] = minor ? 1 : 0;
            if (minor)
            {
                r["fcm_title"] = seed["fcm_title"];
                r["fcm_content"] = seed["fcm_content"];
            }
            return r;
        }

        // Everyone ordered by total stars in the mode; the top 20 rows and the player's place.
        JArray Rank(Func<User, List<int>> mode, User me, out int mine)
        {
            List<User> order = users.OrderByDescending(x => mode(x).Sum()).ThenBy(x => x.Id).ToList();
            mine = order.IndexOf(me) + 1;
            return new JArray(order.Take(20).Select(x => new JObject
            {
                ["nickname"] = x.Nickname,
                ["headimgurl"] = Head(x),
                ["star"] = mode(x).Sum()
            }));
        }

        string Head(User u)
        {
            return Url + "avatar/" + u.Id + ".png";
        }

        string Price(User u)
        {
            return ((decimal)u.Redtips / rate).ToString("0.##", CultureInfo.InvariantCulture);
        }

        JArray Records(User u)
        {
            return new JArray(u.Records.Take(100));
        }

        static JObject Ok()
        {
            return new JObject { ["code"] = 0 };
        }

        static JObject Fail(string msg)
        {
            return new JObject { ["code"] = 1, ["msg"] = msg };
        }
    }
}
