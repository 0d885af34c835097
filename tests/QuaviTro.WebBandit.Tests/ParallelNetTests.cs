/*
 * Checks UrlReaderBackgroundWork against a one-shot HTTP server on the loopback address. It also
 * checks that a relative or empty URL is rejected when the object is constructed.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using QuaviTro.ParallelNET;
using Xunit;

namespace QuaviTro.WebBandit.Tests
{
    public class ParallelNetTests
    {
        [Fact]
        public void UrlReader_ReturnsTheBodyServedOnLocalhost()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var port = ((IPEndPoint) listener.LocalEndpoint).Port;
                Task.Run(() =>
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        // Reads request lines up to the blank line that ends the headers, then
                        // replies.
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        // Content-Length 11 matches the 11 bytes of the body, and Connection:
                        // close ends the exchange after this one reply.
                        var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: 11\r\nConnection: close\r\n\r\nhello miner");
                        stream.Write(reply, 0, reply.Length);
                    }
                });

                var body = new UrlReaderBackgroundWork(string.Format("http://127.0.0.1:{0}/page", port)).GetResult();

                Assert.Equal("hello miner", body);
            }
            finally
            {
                // Stopping the listener frees the port even when an assertion fails.
                listener.Stop();
            }
        }

        [Fact]
        public void UrlReader_RejectsRelativeOrEmptyUrl()
        {
            Assert.Throws<InvalidDataException>(() => new UrlReaderBackgroundWork("page.html"));
            Assert.Throws<InvalidDataException>(() => new UrlReaderBackgroundWork(""));
        }
    }
}
