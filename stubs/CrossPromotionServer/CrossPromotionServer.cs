// Stand-in for the cross-promotion server the game posts to (see CrossMarketingManager): a small
// HTTP server on 127.0.0.1 that answers the posted game_id and serves a blank placeholder image.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class CrossPromotionServer
{
    static readonly byte[] blankImage = BlankPng(2, 2);

    HttpListener listener;
    string baseUrl;

    public string Url { get { return baseUrl + "/get_url"; } }

    public void Start()
    {
        for (int attempt = 0; ; attempt++)
        {
            int port = FreePort();
            HttpListener l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            try
            {
                l.Start();
            }
            catch (HttpListenerException)
            {
                l.Close();
                if (attempt >= 5)
                    throw;
                continue;
            }
            listener = l;
            baseUrl = "http://127.0.0.1:" + port;
            break;
        }
        HttpListener running = listener;
        Task.Run(() => Serve(running));
    }

    public void Stop()
    {
        if (listener == null)
            return;
        listener.Close();
        listener = null;
    }

    static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    async Task Serve(HttpListener l)
    {
        while (l.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await l.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Answer(context);
            }
            catch (Exception)
            {
                context.Response.Abort();
            }
        }
    }

    void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        string path = request.Url.AbsolutePath;
        if (path == "/get_url" && request.HttpMethod == "POST")
        {
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            string gameId;
            if (!ParseForm(body).TryGetValue("game_id", out gameId) || gameId == "")
            {
                Send(response, 400, "text/plain", Encoding.UTF8.GetBytes("missing game_id"));
                return;
            }
            string json = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "game_img", baseUrl + "/img.png" },
                { "game_android_url", "market://details?id=com.example.game" + gameId }
            });
            Send(response, 200, "application/json", Encoding.UTF8.GetBytes(json));
        }
        else if (path == "/img.png" && request.HttpMethod == "GET")
            Send(response, 200, "image/png", blankImage);
        else
            Send(response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
    }

    static Dictionary<string, string> ParseForm(string body)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = eq < 0 ? pair : pair.Substring(0, eq);
            string value = eq < 0 ? "" : pair.Substring(eq + 1);
            fields[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
        }
        return fields;
    }

    static void Send(HttpListenerResponse response, int status, string type, byte[] data)
    {
        response.StatusCode = status;
        response.ContentType = type;
        response.ContentLength64 = data.Length;
        response.OutputStream.Write(data, 0, data.Length);
        response.Close();
    }

    // A white RGBA image of the given size, encoded as PNG: signature, IHDR, IDAT, IEND.
    static byte[] BlankPng(int width, int height)
    {
        MemoryStream png = new MemoryStream();
        png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });

        byte[] header = new byte[13];
        WriteBigEndian(header, 0, (uint)width);
        WriteBigEndian(header, 4, (uint)height);
        header[8] = 8;  // bits per channel
        header[9] = 6;  // RGBA
        WriteChunk(png, "IHDR", header);

        byte[] rows = new byte[height * (1 + width * 4)];
        for (int y = 0; y < height; y++)
        {
            int start = y * (1 + width * 4);
            rows[start] = 0;  // no filter
            for (int i = 1; i <= width * 4; i++)
                rows[start + i] = 0xFF;
        }
        MemoryStream packed = new MemoryStream();
        using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            z.Write(rows);
        WriteChunk(png, "IDAT", packed.ToArray());

        WriteChunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    static void WriteChunk(Stream s, string type, byte[] data)
    {
        byte[] length = new byte[4];
        WriteBigEndian(length, 0, (uint)data.Length);
        s.Write(length);
        byte[] typeAndData = new byte[4 + data.Length];
        Encoding.ASCII.GetBytes(type).CopyTo(typeAndData, 0);
        data.CopyTo(typeAndData, 4);
        s.Write(typeAndData);
        byte[] crc = new byte[4];
        WriteBigEndian(crc, 0, Crc32(typeAndData));
        s.Write(crc);
    }

    static void WriteBigEndian(byte[] buffer, int offset, uint value)
    {
        buffer[offset] = (byte)(value >> 24);
        buffer[offset + 1] = (byte)(value >> 16);
        buffer[offset + 2] = (byte)(value >> 8);
        buffer[offset + 3] = (byte)value;
    }

    static uint Crc32(byte[] data)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
        }
        return ~crc;
    }
}
