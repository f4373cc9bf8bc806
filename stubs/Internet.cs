// Stand-in for the internet: a loopback HTTP server, set as the process's proxy, that answers
// every GET with a small home page.
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class Internet
{
    const string Page = "<!doctype html><html itemscope=\"\" itemtype=\"http://schema.org/WebPage\" lang=\"en\"><head><title>Home</title></head><body></body></html>";

    static TcpListener s_Listener;

    public static void Start()
    {
        if (s_Listener == null)
        {
            s_Listener = new TcpListener(IPAddress.Loopback, 0);
            s_Listener.Start();
            Task.Run(Serve);
        }
        UseProxy(((IPEndPoint)s_Listener.LocalEndpoint).Port);
    }

    /// <summary>
    /// Serves one connection at a time and answers any request, not only GET, with the same page
    /// once its headers end.
    /// </summary>
    static async Task Serve()
    {
        while (true)
        {
            using TcpClient Client = await s_Listener.AcceptTcpClientAsync();
            NetworkStream Stream = Client.GetStream();
            StringBuilder Request = new StringBuilder();
            byte[] Buffer = new byte[4096];
            int Read;
            while (!Request.ToString().Contains("\r\n\r\n") && (Read = await Stream.ReadAsync(Buffer)) > 0)
                Request.Append(Encoding.ASCII.GetString(Buffer, 0, Read));
            byte[] Body = Encoding.UTF8.GetBytes(Page);
            await Stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + Body.Length + "\r\nConnection: close\r\n\r\n"));
            await Stream.WriteAsync(Body);
        }
    }

    // Offline: requests go to a loopback port where nothing listens.
    public static void Offline()
    {
        TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
        Free.Start();
        int Port = ((IPEndPoint)Free.LocalEndpoint).Port;
        Free.Stop();
        UseProxy(Port);
    }

    static void UseProxy(int _Port)
    {
        WebProxy Proxy = new WebProxy("http://127.0.0.1:" + _Port);
        HttpClient.DefaultProxy = Proxy;
        WebRequest.DefaultWebProxy = Proxy;
    }
}
