// Stands in for Photon's client peer: one TCP connection to a PhotonServer. PhotonNetwork holds one;
// a test may open more to act as other players.
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// A connection to the relay. Connect is asynchronous; everything that arrives (and the status
/// messages StatusConnected, StatusConnectFailed, StatusClosed) waits in a queue, taken with
/// TryReceive (from the game loop) or Receive (blocking, for tests).
/// </summary>
public sealed class PhotonClient : IDisposable
{
    const int ConnectTimeoutMs = 3000;

    readonly BlockingCollection<PhotonMessage> incoming = new BlockingCollection<PhotonMessage>();
    readonly object sendLock = new object();
    TcpClient tcp;
    NetworkStream stream;
    volatile bool connected;
    volatile bool closed;

    /// <summary>
    /// "host:port" of the last Connect.
    /// </summary>
    internal string Address { get; private set; }

    /// <summary>
    /// True while the TCP connection is up.
    /// </summary>
    public bool IsConnected
    {
        get { return connected && !closed; }
    }

    /// <summary>
    /// Starts connecting and returns at once. The outcome is queued: StatusConnected or StatusConnectFailed.
    /// </summary>
    public void Connect(string host, int port)
    {
        if (tcp != null)
        {
            throw new InvalidOperationException("PhotonClient.Connect called twice");
        }
        Address = host + ":" + port;
        tcp = new TcpClient();
        tcp.NoDelay = true;
        Task.Run(() => ConnectAndRead(host, port));
    }

    async Task ConnectAndRead(string host, int port)
    {
        try
        {
            using (CancellationTokenSource timeout = new CancellationTokenSource(ConnectTimeoutMs))
            {
                await tcp.ConnectAsync(host, port, timeout.Token).ConfigureAwait(false);
            }
            stream = tcp.GetStream();
        }
        catch (Exception e)
        {
            if (!closed)
            {
                closed = true;
                incoming.Add(new PhotonMessage(PhotonOp.StatusConnectFailed, e is OperationCanceledException ? "timed out" : e.Message));
            }
            tcp.Close();
            return;
        }
        if (closed)
        {
            tcp.Close();
            return;
        }
        connected = true;
        incoming.Add(new PhotonMessage(PhotonOp.StatusConnected));
        Thread reader = new Thread(ReadLoop);
        reader.IsBackground = true;
        reader.Name = "PhotonClient reader";
        reader.Start();
    }

    void ReadLoop()
    {
        string reason = "closed by the server";
        try
        {
            while (true)
            {
                PhotonMessage message = PhotonWire.ReadFrame(stream);
                if (message == null)
                {
                    break;
                }
                incoming.Add(message);
            }
        }
        catch (Exception e)
        {
            reason = e.Message;
        }
        if (!closed)
        {
            closed = true;
            incoming.Add(new PhotonMessage(PhotonOp.StatusClosed, reason));
        }
        tcp.Close();
    }

    /// <summary>
    /// Sends a request; false if the connection is not up (or broke while sending).
    /// </summary>
    public bool Send(PhotonOp op, params object[] args)
    {
        byte[] frame = PhotonWire.EncodeFrame(new PhotonMessage(op, args));
        if (!IsConnected)
        {
            return false;
        }
        lock (sendLock)
        {
            try
            {
                stream.Write(frame, 0, frame.Length);
                return true;
            }
            catch (Exception)
            {
                // The reader sees the broken connection too and queues StatusClosed.
                return false;
            }
        }
    }

    /// <summary>
    /// Takes the next queued message without waiting.
    /// </summary>
    internal bool TryReceive(out PhotonMessage message)
    {
        return incoming.TryTake(out message);
    }

    /// <summary>
    /// Waits up to timeoutMs for the next queued message; null if none came.
    /// </summary>
    public PhotonMessage Receive(int timeoutMs)
    {
        PhotonMessage message;
        return incoming.TryTake(out message, timeoutMs) ? message : null;
    }

    /// <summary>
    /// Closes the connection. Nothing more is queued after this.
    /// </summary>
    internal void Close()
    {
        closed = true;
        if (tcp != null)
        {
            tcp.Close();
        }
    }

    public void Dispose()
    {
        Close();
    }
}
