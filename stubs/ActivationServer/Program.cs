// Stands in for the activation (licence) server, which is not reachable from these machines. It
// listens on 127.0.0.1 at the port given as its argument; the add-in reaches it through the
// standard http_proxy setting. Every request for /Activate.ashx is refused with NO, in the form
// that the Buy Now dialog reads; no key ever activates the product. Anything else is not found.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ActivationServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: ActivationServer <port>");
                return 2;
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("activation server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Answer(client.GetStream());
                    }
                    catch (IOException)
                    {
                        // the client went away
                    }
                }
            }
        }

        static void Answer(NetworkStream stream)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine() ?? "";
            string header;
            do
            {
                header = reader.ReadLine();
            } while (!string.IsNullOrEmpty(header));
            Console.WriteLine(requestLine);

            // Through a proxy the request line holds the absolute URL; else just the path.
            string[] parts = requestLine.Split(' ');
            Uri target;
            bool activate = parts.Length > 1
                && Uri.TryCreate(new Uri("http://127.0.0.1/"), parts[1], out target)
                && string.Equals(target.AbsolutePath, "/Activate.ashx", StringComparison.OrdinalIgnoreCase);

            string body = activate ? "<regStatus>NO</regStatus>" : "";
            string response = (activate ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\n"
                + "Content-Type: text/xml\r\n"
                + "Content-Length: " + body.Length + "\r\n"
                + "Connection: close\r\n\r\n" + body;
            byte[] bytes = Encoding.ASCII.GetBytes(response);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
