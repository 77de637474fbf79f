// Stand-in for the registration web service that After (ktp.WSKTPReader) calls at WSURL. It checks
// peserta/get/login against users.txt beside it (user id;SHA-1 hex of the password;name) and
// stores each record sent to peserta/get/simpanktp as one JSON line in data/ktp.jsonl.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebService
{
    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string usersFile;
        private readonly string recordsFile;

        public Server(string prefix, string usersFile, string recordsFile)
        {
            listener.Prefixes.Add(prefix);
            this.usersFile = usersFile;
            this.recordsFile = recordsFile;
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            new Server(prefix, Path.Combine(folder, "users.txt"), Path.Combine(folder, "data", "ktp.jsonl")).Start();
            Console.WriteLine("Web service stand-in listening on " + prefix + ", records in " + Path.Combine(folder, "data"));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(Answer(context.Request.Url.AbsolutePath, body));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        private string Answer(string path, string body)
        {
            JObject request;
            try
            {
                request = JObject.Parse(body);
            }
            catch (JsonReaderException)
            {
                return Status("400");
            }
            if (path.EndsWith("/peserta/get/login"))
            {
                string[] user = File.ReadLines(usersFile).Select(line => line.Split(';'))
                    .FirstOrDefault(u => u.Length == 3 && u[0] == (string)request["USERID"] && u[1] == (string)request["PASS"]);
                if (user == null) return Status("401");
                return new JObject { ["status"] = "200", ["nmpegawai"] = new JObject { ["entity"] = user[2] } }.ToString(Formatting.None);
            }
            if (path.EndsWith("/peserta/get/simpanktp"))
            {
                if (String.IsNullOrEmpty((string)request["NIK"])) return Status("400");
                Directory.CreateDirectory(Path.GetDirectoryName(recordsFile));
                File.AppendAllText(recordsFile, request.ToString(Formatting.None) + Environment.NewLine);
                return Status("200");
            }
            return Status("404");
        }

        private static string Status(string status)
        {
            return new JObject { ["status"] = status }.ToString(Formatting.None);
        }
    }
}
