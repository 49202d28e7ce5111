using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Just_a_Tool.pages.News;
using Xunit;

namespace Just_a_Tool.Tests
{
    public class NewsTests
    {
        [Fact]
        public async Task ShowsHeadlineAndTextOfTheFeed()
        {
            // A feed of the test's own on 127.0.0.1, reached as the web proxy of the address that
            // NewsModel asks for.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string requestLine = null;
            Task server = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    // A request sent through a proxy names the full URL in its request line, which
                    // lets the last assertion check the address the model asked for.
                    requestLine = reader.ReadLine();
                    // Skips the remaining headers up to the blank line that ends them; a null at
                    // the end of the stream also stops the loop.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    byte[] body = Encoding.UTF8.GetBytes(
                        "<NEWS><BETREFF>Patch day</BETREFF><TEXTLANG>New ships are out.</TEXTLANG></NEWS>");
                    // Content-Length counts body bytes, not characters, and Connection: close
                    // means the reply ends when the socket closes.
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: "
                        + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
            });
            IWebProxy previousProxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            try
            {
                var viewModel = new NewsViewModel();

                Assert.Equal("\n\nPatch day\n\nNew ships are out.", viewModel.News);
            }
            finally
            {
                WebRequest.DefaultWebProxy = previousProxy;
                listener.Stop();
            }
            // Awaited only after cleanup, so an exception on the server task still fails the test
            // while the proxy is already restored.
            await server;
            Assert.StartsWith("GET http://newsfeed.example/news.xml ", requestLine);
        }

        [Fact]
        public void ShowsAMessageWhenTheFeedCannotBeReached()
        {
            // A port on 127.0.0.1 that was just closed, so the request is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // With the listener stopped, nothing listens on that port, so the request is refused.
            listener.Stop();
            IWebProxy previousProxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            try
            {
                var viewModel = new NewsViewModel();

                Assert.Equal("could not load the news ..... !!", viewModel.News);
            }
            finally
            {
                WebRequest.DefaultWebProxy = previousProxy;
            }
        }
    }
}
