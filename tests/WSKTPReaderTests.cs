/*
 * Tests WSKTPReader against a WebService.Server running in the same process. The constructor picks
 * a free loopback port, points GlobalVariable.WSURL at it, and starts the server with users.txt
 * from the test's base directory and a new temp file for records. xUnit creates a fresh instance
 * for each test, so each test gets its own server, port and records file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ktp;
using Newtonsoft.Json.Linq;
using Xunit;

namespace After.Tests
{
    /// <summary>
    /// Login and KTP save through WSKTPReader, as MainWindow calls it, against the web service
    /// stand-in started on a free loopback port.
    /// </summary>
    public class WSKTPReaderTests
    {
        /// <summary>
        /// GetTempFileName creates an empty file, so one save should leave exactly one line.
        /// </summary>
        private readonly string records = Path.GetTempFileName();

        public WSKTPReaderTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            // Port 0 makes the system choose a free port, and the probe is released so the
            // listener can bind that number.
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The same string is the listener prefix, which HttpListener requires to end in a
            // slash.
            GlobalVariable.WSURL = "http://127.0.0.1:" + port + "/";
            string users = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.txt");
            new WebService.Server(GlobalVariable.WSURL, users, records).Start();
        }

        [Fact]
        public async Task Login()
        {
            WSKTPReader.userLogin user = await new WSKTPReader().login("admin", "rahasia");
            Assert.Equal("200", user.errcode);
            Assert.Equal("Petugas Pendaftaran", user.nama);

            // The server answers a bad login with status "401", so this checks that WSKTPReader
            // reports it as "500" with its own message.
            WSKTPReader.userLogin wrong = await new WSKTPReader().login("admin", "salah");
            Assert.Equal("500", wrong.errcode);
            Assert.Equal("Username Atau Password Tidak Sesuai", wrong.errmsg);
        }

        [Fact]
        public async Task SimpanKtp()
        {
            var peserta = new WSKTPReader.dataPeserta { NIK = "3201010101010001", NAMA = "Budi Santoso", TMPLAHIR = "Bogor", USERID = "admin" };
            WSKTPReader.WSResponse saved = await new WSKTPReader().simpanktp(peserta);
            Assert.Equal("200", saved.errcode);
            Assert.Equal("Data Berhasil Disimpan", saved.errmsg);
            // Single both parses the stored record and asserts that the first save wrote exactly
            // one line.
            JObject stored = JObject.Parse(File.ReadLines(records).Single());
            Assert.Equal("3201010101010001", (string)stored["NIK"]);
            Assert.Equal("Budi Santoso", (string)stored["NAMA"]);
            Assert.Equal("admin", (string)stored["USERID"]);

            // The server rejects a missing NIK with "400" before writing. The client turns that
            // into "500", and Assert.Single confirms that nothing was appended.
            WSKTPReader.WSResponse noNik = await new WSKTPReader().simpanktp(new WSKTPReader.dataPeserta { NAMA = "Tanpa NIK", USERID = "admin" });
            Assert.Equal("500", noNik.errcode);
            Assert.Equal("Data Gagal Disimpan. Cobalah Beberapa Saat Lagi", noNik.errmsg);
            Assert.Single(File.ReadLines(records));
        }
    }
}
