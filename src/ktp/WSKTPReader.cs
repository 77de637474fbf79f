/*
 * Sends login checks and identity-card records to a JSON web service and turns each reply into a
 * small result object with an error code and message. Both calls build their JSON by hand, post it
 * to a path under GlobalVariable.WSURL with a fresh HttpClient, and treat the call as successful
 * only when the HTTP status succeeds and the reply's own status field reads "200". Every other
 * outcome, thrown exceptions included, is reported as errcode "500" with one fixed message per
 * method, so callers should check errcode rather than catch exceptions.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Net;

namespace ktp
{
    class WSKTPReader
    {

        /// <summary>
        /// The server never sees the plain password, only its lowercase hex SHA-1 digest, always 40
        /// characters for the 20-byte hash.
        /// </summary>
        public async Task<userLogin> login(string username, string password)
        {
            userLogin ret = new userLogin();
            byte[] bytesToHash = System.Text.Encoding.UTF8.GetBytes(password);
            string passwordHash = HexStringFromBytes(SHA1.Create().ComputeHash(bytesToHash));
            

            // JsonConvert.ToString quotes and escapes the user name, while the hash can be
            // inserted between literal quotes because it holds only hex digits.
            var content = new StringContent("{\"USERID\":" + JsonConvert.ToString(username) + ",\"PASS\":\"" + passwordHash + "\"}", System.Text.Encoding.UTF8, "application/json");

            // This setting is process-wide, so every later ServicePointManager-based connection in
            // the process is also limited to TLS 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var httpClient = new HttpClient();
            // WSURL is joined directly to the relative path, so it must end with its own separator
            // for the address to be correct.
            Uri url = new Uri(string.Format(After.GlobalVariable.WSURL + "peserta/get/login"));

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            try
            {
                HttpResponseMessage response = await httpClient.PostAsync(url, content);

                if (response.IsSuccessStatusCode)
                {
                    // The body is read as dynamic; if status or nmpegawai.entity is missing, the
                    // member access yields null and the ToString call throws, which ends in the
                    // catch below.
                    dynamic jsonObject = JObject.Parse(await response.Content.ReadAsStringAsync());

                    if (jsonObject.status.ToString() == "200")
                    {
                        ret.username = username;
                        // Only on success is nama filled, taken from the nested entity value of
                        // nmpegawai; on failure username and nama stay null.
                        ret.nama = jsonObject.nmpegawai.entity.ToString();
                        ret.errcode = "200";
                        ret.errmsg = "OK";
                    }
                    else
                    {
                        ret.errcode = "500";
                        ret.errmsg = "Username Atau Password Tidak Sesuai";
                    }

                }
                else
                {
                    ret.errcode = "500";
                    ret.errmsg = "Username Atau Password Tidak Sesuai";
                }
            }
            catch (Exception e)
            {
                ret.errcode = "500";
                ret.errmsg = "Username Atau Password Tidak Sesuai";
            }
            finally
            {
                // Disposed in finally so the client is released on every path, after the response
                // body has already been read inside the try.
                httpClient.Dispose();
            }
            
            return ret;
        }

        /// <summary>
        /// Posts one person's card data and signature and photo fields; errcode "200" means the
        /// service confirmed the save, "500" covers HTTP errors, a non-200 status field and
        /// exceptions alike.
        /// </summary>
        public async Task<WSResponse> simpanktp(dataPeserta peserta)
        {
            WSResponse ret = new WSResponse();

            // Each field goes through JsonConvert.ToString so quotes and backslashes in names or
            // addresses cannot break the JSON; JARI is written as an empty string literal rather
            // than taken from peserta.
            var content = new StringContent("{\"NIK\":" + JsonConvert.ToString(peserta.NIK) + ",\"NAMA\":" + JsonConvert.ToString(peserta.NAMA) + ",\"TMPLAHIR\":" + JsonConvert.ToString(peserta.TMPLAHIR) + ",\"TGLLAHIR\":" + JsonConvert.ToString(peserta.TGLLAHIR) + ",\"JENKEL\":" + JsonConvert.ToString(peserta.JENKEL) + ",\"GOLDARAH\":" + JsonConvert.ToString(peserta.GOLDARAH) + ",\"ALAMAT\":" + JsonConvert.ToString(peserta.ALAMAT) + ",\"RT\":" + JsonConvert.ToString(peserta.RT) + ",\"RW\":" + JsonConvert.ToString(peserta.RW) + ",\"KELDESA\":" + JsonConvert.ToString(peserta.KELDESA) + ",\"KECAMATAN\":" + JsonConvert.ToString(peserta.KECAMATAN) + ",\"AGAMA\":" + JsonConvert.ToString(peserta.AGAMA) + ",\"STATUSKAWIN\":" + JsonConvert.ToString(peserta.STATUSKAWIN) + ",\"PEKERJAAN\":" + JsonConvert.ToString(peserta.PEKERJAAN) + ",\"KEWARGANEGARAAN\":" + JsonConvert.ToString(peserta.KEWARGANEGARAAN) + ",\"BERLAKU\":" + JsonConvert.ToString(peserta.BERLAKU) + ",\"JARI\":\"\",\"POTO\":" + JsonConvert.ToString(peserta.POTO) + ",\"TTD\":" + JsonConvert.ToString(peserta.TTD) + ",\"PROVINSI\":" + JsonConvert.ToString(peserta.PROVINSI) + ",\"KOTA\":" + JsonConvert.ToString(peserta.KOTA) + ",\"USERID\":" + JsonConvert.ToString(peserta.USERID) + "}", System.Text.Encoding.UTF8, "application/json");

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var httpClient = new HttpClient();
            Uri url = new Uri(string.Format(After.GlobalVariable.WSURL + "peserta/get/simpanktp"));

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            try
            {
                HttpResponseMessage response = await httpClient.PostAsync(url, content);

                if (response.IsSuccessStatusCode)
                {
                    dynamic jsonObject = JObject.Parse(await response.Content.ReadAsStringAsync());

                    // The HTTP status alone is not enough: the service reports its own result in
                    // the status field, which must equal "200".
                    if (jsonObject.status.ToString() == "200")
                    {
                        ret.errcode = "200";
                        ret.errmsg = "Data Berhasil Disimpan";
                    }
                    else
                    {
                        ret.errcode = "500";
                        ret.errmsg = "Data Gagal Disimpan. Cobalah Beberapa Saat Lagi";
                    }
                }
                else
                {
                    ret.errcode = "500";
                    ret.errmsg = "Data Gagal Disimpan. Cobalah Beberapa Saat Lagi";
                }
            }
            catch (Exception e)
            {
                ret.errcode = "500";
                ret.errmsg = "Data Gagal Disimpan. Cobalah Beberapa Saat Lagi";
            }
            finally
            {
                httpClient.Dispose();
            }

            return ret;
        }

        /// <summary>
        /// Holds the outcome of login; errcode is "200" or "500" as set there, not a raw HTTP
        /// status.
        /// </summary>
        public class userLogin
        {
            public string username { get; set; }
            public string nama { get; set; }
            public string errcode { get; set; }
            public string errmsg { get; set; }
        }
        /// <summary>
        /// Field names match the JSON keys that simpanktp writes, one property per key.
        /// </summary>
        public class dataPeserta
        {
            public string NIK { get; set; }
            public string NAMA { get; set; }
            public string TMPLAHIR { get; set; }
            public string TGLLAHIR { get; set; }
            public string JENKEL { get; set; }
            public string GOLDARAH { get; set; }
            public string ALAMAT { get; set; }
            public string RT { get; set; }
            public string RW { get; set; }
            public string KELDESA { get; set; }
            public string KECAMATAN { get; set; }
            public string AGAMA { get; set; }
            public string STATUSKAWIN { get; set; }
            public string PEKERJAAN { get; set; }
            public string KEWARGANEGARAAN { get; set; }
            public string BERLAKU { get; set; }
            public string JARI { get; set; }
            public string POTO { get; set; }
            public string TTD { get; set; }
            public string PROVINSI { get; set; }
            public string KOTA { get; set; }
            public string USERID { get; set; }
        }
        /// <summary>
        /// Outcome of simpanktp, with the same "200"/"500" convention as userLogin.
        /// </summary>
        public class WSResponse
        {
            public string errcode { get; set; }
            public string errmsg { get; set; }
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits with no separator, so {0x0A, 0xFF} becomes
        /// "0aff" and an empty array becomes an empty string.
        /// </summary>
        public static string HexStringFromBytes(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
