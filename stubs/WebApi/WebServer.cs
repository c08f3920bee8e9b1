// Stand-in for the app's web hosts (loyalty-shop.example, shop.example, updates.example,
// app.catalog.example): an HTTP proxy on 127.0.0.1 that answers requests for those hosts itself,
// plain ones by their absolute URL and HTTPS ones through a CONNECT tunnel, with TLS from a
// certificate for those names made at start. The answers come from the data in podaci/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace WebApi
{
    public class WebServer
    {
        static readonly string[] Hostovi = { "loyalty-shop.example", "shop.example", "updates.example", "app.catalog.example" };
        readonly TcpListener slusalac;
        readonly X509Certificate2 certifikat;
        readonly string podaci;

        public int Port => ((IPEndPoint)slusalac.LocalEndpoint).Port;

        /// <summary>
        /// Starts on the given port (0: a free one) with the data in <paramref name="podaci"/>,
        /// and writes the certificate a client must trust to <paramref name="certifikatPem"/>.
        /// </summary>
        public WebServer(int port, string podaci, string certifikatPem)
        {
            this.podaci = podaci;
            certifikat = Certifikat();
            File.WriteAllText(certifikatPem, certifikat.ExportCertificatePem());
            slusalac = new TcpListener(IPAddress.Loopback, port);
            slusalac.Start();
            new Thread(() => { while (true) { var k = slusalac.AcceptTcpClient(); new Thread(() => Sluzi(k)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        }

        static X509Certificate2 Certifikat()
        {
            using (var rsa = RSA.Create(2048))
            {
                var zahtjev = new CertificateRequest("CN=LoyaltyCard web stand-in", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var imena = new SubjectAlternativeNameBuilder();
                foreach (var h in Hostovi) imena.AddDnsName(h);
                zahtjev.CertificateExtensions.Add(imena.Build());
                zahtjev.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                zahtjev.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                using (var c = zahtjev.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1)))
                    return X509CertificateLoader.LoadPkcs12(c.Export(X509ContentType.Pkcs12), null);
            }
        }

        void Sluzi(TcpClient klijent)
        {
            using (klijent)
            {
                Stream tok = klijent.GetStream();
                string sema = "http";
                try
                {
                    while (Citaj(tok) is var (linija, zaglavlja) && linija != null)
                    {
                        var dijelovi = linija.Split(' ');
                        if (dijelovi[0] == "CONNECT")
                        {
                            Pisi(tok, Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                            var ssl = new SslStream(tok);
                            ssl.AuthenticateAsServer(certifikat);
                            tok = ssl;
                            sema = "https";
                            continue;
                        }
                        var adresa = dijelovi[1].StartsWith("/") ? new Uri(sema + "://" + zaglavlja["host"] + dijelovi[1]) : new Uri(dijelovi[1]);
                        var (status, tip, tijelo) = Odgovori(adresa);
                        Pisi(tok, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + tip + "\r\nContent-Length: " + tijelo.Length + "\r\n\r\n"));
                        Pisi(tok, tijelo);
                    }
                }
                catch (IOException)
                {
                }
                catch (System.Security.Authentication.AuthenticationException)
                {
                }
            }
        }

        // A request's line and headers; its body, if any, is read and left aside.
        static (string, Dictionary<string, string>) Citaj(Stream tok)
        {
            var redovi = new List<string>();
            var red = new StringBuilder();
            while (true)
            {
                int b = tok.ReadByte();
                if (b < 0) return (null, null);
                if (b == '\n')
                {
                    var r = red.ToString().TrimEnd('\r');
                    red.Clear();
                    if (r.Length == 0 && redovi.Count > 0) break;
                    if (r.Length > 0) redovi.Add(r);
                }
                else red.Append((char)b);
            }
            var zaglavlja = redovi.Skip(1).Select(r => r.Split(new[] { ':' }, 2)).ToDictionary(p => p[0].Trim().ToLowerInvariant(), p => p[1].Trim());
            // Only a Content-Length body is skipped; a chunked body, which HTTP/1.1 allows, is
            // left in the stream and read as the next request.
            if (zaglavlja.TryGetValue("content-length", out var duzina))
                for (int n = int.Parse(duzina); n > 0; n--) tok.ReadByte();
            return (redovi[0], zaglavlja);
        }

        static void Pisi(Stream tok, byte[] bajti)
        {
            tok.Write(bajti, 0, bajti.Length);
            tok.Flush();
        }

        (string, string, byte[]) Odgovori(Uri adresa)
        {
            var upit = HttpUtility.ParseQueryString(adresa.Query);
            var put = adresa.Host + adresa.AbsolutePath;
            switch (put)
            {
                // The promotions, on each host and path the app asks.
                case "loyalty-shop.example/wp-json/shop/v3/akcija-products":
                case "shop.example/wp-json/store/v3/akcija-products":
                case "shop.example/wp-json/shop/v3/akcija-products":
                    return Json(File.ReadAllBytes(Path.Combine(podaci, "akcije.json")));
                // A client's versions: none for a client it does not know.
                case "updates.example/api/tverzijakomitent":
                    return Json(JsonSerializer.SerializeToUtf8Bytes(Verzije(upit["aa"])));
                // The file of one of the client's versions.
                case "updates.example/api/Downloads/download":
                {
                    var datoteka = Path.Combine(podaci, "datoteke", Path.GetFileName(upit["file"] ?? ""));
                    if (Verzije(upit["komp"]).Any(v => v.GetProperty("NazivFile").GetString() == upit["file"]) && File.Exists(datoteka))
                        return ("200 OK", "application/vnd.android.package-archive", File.ReadAllBytes(datoteka));
                    break;
                }
                // An article's picture.
                case "app.catalog.example/slika.php":
                {
                    var slika = Path.Combine(podaci, "slike", Path.GetFileName(upit["sifra"] ?? "") + ".png");
                    if (File.Exists(slika)) return ("200 OK", "image/png", File.ReadAllBytes(slika));
                    break;
                }
            }
            // Any other host gets 404 here; it is not forwarded as an HTTP proxy would forward it.
            return ("404 Not Found", "text/plain", Encoding.ASCII.GetBytes("Not Found"));
        }

        List<JsonElement> Verzije(string komitent) =>
            JsonDocument.Parse(File.ReadAllText(Path.Combine(podaci, "verzije.json"))).RootElement.EnumerateArray()
                .Where(v => v.GetProperty("KomitentId").GetInt32().ToString() == komitent).ToList();

        static (string, string, byte[]) Json(byte[] tijelo) => ("200 OK", "application/json; charset=utf-8", tijelo);
    }
}
