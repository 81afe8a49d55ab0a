// Stand-in for the game's score server (not the real one): listens on 127.0.0.1:8005, takes
// "nick?score?s" in UTF-16, keeps each nickname's best score and replies with it in UTF-16.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class ScoreServer
{
    /// <summary>Each nickname's best score.</summary>
    public readonly ConcurrentDictionary<string, int> Best = new ConcurrentDictionary<string, int>();
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 8005);

    public static void Main()
    {
        var server = new ScoreServer();
        server.listener.Start();
        Console.WriteLine("score server on 127.0.0.1:8005");
        server.Serve();
    }

    /// <summary>Starts listening and answers connections on a background thread until Stop.</summary>
    public void Start()
    {
        listener.Start();
        new System.Threading.Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop() => listener.Stop();

    void Serve()
    {
        try
        {
            while (true)
            {
                using TcpClient client = listener.AcceptTcpClient();
                try
                {
                    Answer(client.GetStream());
                }
                catch (Exception e) when (e is IOException || e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("bad message: " + e.Message);
                }
            }
        }
        catch (SocketException)
        {
            // The listener was stopped.
        }
    }

    /// <summary>Reads the message until nothing more waits, books the score and replies with the best one.</summary>
    void Answer(NetworkStream stream)
    {
        var received = new MemoryStream();
        var buffer = new byte[256];
        do
        {
            received.Write(buffer, 0, stream.Read(buffer, 0, buffer.Length));
        }
        while (stream.DataAvailable);

        string[] parts = Encoding.Unicode.GetString(received.ToArray()).Split('?');
        string nick = parts[0];
        int score = int.Parse(parts[1]);
        int best = Best.AddOrUpdate(nick, score, (_, old) => Math.Max(old, score));
        Console.WriteLine($"{nick}: {score} (best {best})");
        stream.Write(Encoding.Unicode.GetBytes(best.ToString()));
    }
}
