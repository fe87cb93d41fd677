using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace LorvaTor.Web {
  /// <summary>
  /// Sends data over UDP to the first host of the list that answers, moving to the next host on
  /// each failure until the retries are spent. The reply is written into the same data buffer and
  /// the callback runs on the main thread.
  /// </summary>
  public class SocketQuery : MonoBehaviour {

    private const int TIMEOUT = 3000;

    public int retries;
    public bool success;

    private string[] hosts;
    private int port;
    private byte[] data;
    private Action<SocketQuery> onComplete;
    private volatile bool done;

    public static SocketQuery Create(string[] hosts, int port, byte[] data, Action<SocketQuery> onComplete) {
      var o = new GameObject("SocketQuery");
      DontDestroyOnLoad(o);

      var query = o.AddComponent<SocketQuery>();
      query.hosts = hosts;
      query.port = port;
      query.data = data;
      query.onComplete = onComplete;
      return query;
    }

    // Started here, so that the retries set after Create are counted
    void Start() {
      var thread = new Thread(Query);
      thread.IsBackground = true;
      thread.Start();
    }

    void Update() {
      if (!done) return;

      done = false;
      Destroy(gameObject);

      if (onComplete != null)
        onComplete(this);
    }

    void Query() {
      for (int i = 0; i <= retries && !success; i++) {
        try {
          using (var client = new UdpClient()) {
            client.Client.ReceiveTimeout = TIMEOUT;
            client.Connect(hosts[i % hosts.Length], port);
            client.Send(data, data.Length);

            IPEndPoint remote = null;
            var reply = client.Receive(ref remote);
            Array.Copy(reply, data, Math.Min(reply.Length, data.Length));
            success = true;
          }
        }
        catch (Exception) {
          // next host
        }
      }
      done = true;
    }
  }
}
