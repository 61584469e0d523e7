/*
 * Keeps one persistent WebSocket connection to the game server and exchanges small binary packets
 * whose first byte is a PacketType value. Start launches GeneratorWebSocket, which connects if no
 * socket exists and then runs RecvWebSocket once per frame until the socket reports an error,
 * after which the socket is closed and cleared. Each incoming message goes to recvPacket, and a
 * Ping goes out after HEARTWAIT_TIME seconds with no incoming data. The send methods fill
 * fixed-size buffers in big-endian order with the write helpers and pass them to sendPacket, which
 * drops them while no socket exists.
 */
using System.Collections;
using UnityEngine;

public class NetGameManager : MonoBehaviour
{
    private static NetGameManager _instance;

    /// <summary>
    /// Returns the cached component, otherwise the first one found in the scene, otherwise a new
    /// GameObject named NetGameManager with the component added, whose Awake and Start then run as
    /// usual and begin connecting.
    /// </summary>
    public static NetGameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(NetGameManager)) as NetGameManager;

                if (_instance == null)
                {
                    _instance = new GameObject("NetGameManager").AddComponent<NetGameManager>();
                }
            }

            return _instance;
        }
    }

    private WebSocket webSocket;
    private string GameUrl = "wss://gameserver.example/";
    /// <summary>
    /// Seconds left before the next Ping; every received message resets it. HEARTWAIT_TIME is
    /// static, so it is already 3 when this instance field is initialized.
    /// </summary>
    private float heartbeatWaitTime = HEARTWAIT_TIME;
    private static int HEARTWAIT_TIME = 3;


    /// <summary>
    /// These values are written as byte 0 of outgoing packets and compared with byte 0 of incoming
    /// ones.
    /// </summary>
    public enum PacketType
    {
        Ping          = 1,
        ConnectRoom   = 2,
        ReConnectRoom = 3,
        CardBoom      = 4,
        UserAttack    = 5,
        Result        = 6,
    };

    void Awake()
    {
        // Keeps this object, and with it the socket and the receive coroutine, alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        InitWebSocket();
    }

    public void InitWebSocket()
    {
        StartCoroutine(GeneratorWebSocket());
    }

    private IEnumerator GeneratorWebSocket()
    {
        csDebug.d("############ GeneratorWebSocket 1");
        // A socket that already exists is reused without connecting again.
        if (webSocket == null)
        {
            webSocket = new WebSocket(new System.Uri(GameUrl));
            csDebug.d("############ GeneratorWebSocket 2");
            // Waits until the Connect coroutine finishes, so receiving starts only after the
            // connection attempt.
            yield return StartCoroutine(webSocket.Connect());
            csDebug.d("############ GeneratorWebSocket 3");
        }
        // RecvWebSocket returns only after a socket error, so the log below runs only once the
        // connection has ended.
        yield return StartCoroutine(RecvWebSocket());
        csDebug.d("############ GeneratorWebSocket 4");
    }

    private IEnumerator RecvWebSocket()
    {
        csDebug.d("############ RecvWebSocket");
        while (true)
        {
            // Polled once per frame; a null result counts as no message this frame.
            byte []recvData = webSocket.Recv();
            if (recvData != null)
            {
                csDebug.d(string.Format("############ RecvData : {0:D}", recvData.Length));
                csDebug.d(System.BitConverter.ToString(recvData));

                recvPacket(recvData);
               
                heartbeatWaitTime = HEARTWAIT_TIME;
            }
            else
            {
                // Counts silence in real frame time: at 60 frames per second, about 180 empty
                // frames use up the 3 seconds, a Ping is sent and the counter starts again at 3.
                heartbeatWaitTime -= Time.deltaTime;
                if (heartbeatWaitTime <= 0)
                {
                    heartbeatWaitTime = HEARTWAIT_TIME;
                    SendPing();
                }
            }
            // The error is checked after handling this frame's message, so data received in the
            // same frame is still processed before the loop ends.
            if (webSocket.error != null)
            {
                csDebug.d("Error: " + webSocket.error);
                break;
            }
            yield return 0;
        }
        // Clearing the field lets a later InitWebSocket create and connect a fresh socket.
        webSocket.Close();
        webSocket = null;
    }
    public void SendPing()
    {
        // A Ping is only the type byte.
        byte []packet = new byte[1];
        writeByte(packet, (byte)PacketType.Ping, (byte)0);
        StartCoroutine(sendPacket(packet));
    }

    public void SendConnectRoom(uint roomTime, ushort roomOrder, uint ticket, byte order)
    {
        // Layout, 12 bytes: [0] type, [1..4] roomTime, [5..6] roomOrder, [7..10] ticket, [11]
        // order.
        byte []packet = new byte[1 + 4 + 2 + 4 + 1];
        writeByte(packet, (byte)PacketType.ConnectRoom, (byte)0);
        writeByteUInt32(packet, roomTime, (byte)(1 + 0));
        writeByteUInt16(packet, roomOrder, (byte)(1 + 4));
        writeByteUInt32(packet, ticket, (byte)(1 + 6));
        writeByte(packet, order, (byte)(1 + 10));
        StartCoroutine (sendPacket(packet));
    }

    public void SendReConnectRoom(uint roomTime, ushort roomOrder, uint ticket, byte order)
    {
        // Same 12-byte layout as ConnectRoom; only the type byte differs.
        byte[] packet = new byte[1 + 4 + 2 + 4 + 1];
        writeByte(packet, (byte)PacketType.ReConnectRoom, (byte)0);
        writeByteUInt32(packet, roomTime, (byte)(1 + 0));
        writeByteUInt16(packet, roomOrder, (byte)(1 + 4));
        writeByteUInt32(packet, ticket, (byte)(1 + 6));
        writeByte(packet, order, (byte)(1 + 10));
        StartCoroutine(sendPacket(packet));
    }

    public void SendCardBoom(byte order, byte cardCnt)
    {
        // Three bytes: type, order, card count.
        byte[] packet = new byte[1 + 1 + 1];
        writeByte(packet, (byte)PacketType.CardBoom, (byte)0);
        writeByte(packet, order, (byte)(1 + 0));
        writeByte(packet, cardCnt, (byte)(1 + 1));
        StartCoroutine(sendPacket(packet));
    }

    public void SendUserAttack(byte order, byte attack )
    {
        // Three bytes: type, order, attack.
        byte[] packet = new byte[1 + 1 + 1];
        writeByte(packet, (byte)PacketType.UserAttack, (byte)0);
        writeByte(packet, order, (byte)(1 + 0));
        writeByte(packet, attack, (byte)(1 + 1));
        StartCoroutine(sendPacket(packet));
    }
    ///-------------------------------------------------
    /// 커스텀 함수들
    ///-------------------------------------------------
    private IEnumerator sendPacket(byte[] packet)
    {
        // With no socket, before connecting or after an error, the packet is dropped without
        // notice.
        if (webSocket != null)
        {
            csDebug.d(string.Format("############ sendPacket : {0:D}", packet.Length));
            csDebug.d(System.BitConverter.ToString(packet));

            webSocket.Send(packet);
        }
        yield return null;
    }
    private void recvPacket(byte []packet)
    {
        // Dispatches on byte 0, the PacketType value.
        switch (packet[0])
        {
            case (byte)PacketType.Ping:
                break;
            case (byte)PacketType.ConnectRoom:
                break;
            case (byte)PacketType.ReConnectRoom:
                break;
            case (byte)PacketType.CardBoom:
                break;
            case (byte)PacketType.UserAttack:
                break;
            case (byte)PacketType.Result:
                break;
        }
    }
    /// <summary>
    /// The offset is a byte, so these helpers can reach only the first 256 positions of a buffer.
    /// </summary>
    private void writeByte(byte []buffer, byte data, byte offset)
    {
        buffer[offset + 0] = data;
    }
    private void writeByteUInt16(byte[] buffer, ushort data, byte offset)
    {
        // Most significant byte first: 0x1234 written at offset 5 gives [5]=0x12 and [6]=0x34.
        buffer[offset + 0] = (byte)((data >> (1 * 8)) & 0xFF);
        buffer[offset + 1] = (byte)((data >> (0 * 8)) & 0xFF);
    }
    private void writeByteUInt32(byte[] buffer, uint data, byte offset)
    {
        // Most significant byte first: 0x0A0B0C0D written at offset 1 gives [1]=0x0A, [2]=0x0B,
        // [3]=0x0C, [4]=0x0D.
        buffer[offset + 0] = (byte)((data >> (3 * 8)) & 0xFF);
        buffer[offset + 1] = (byte)((data >> (2 * 8)) & 0xFF);
        buffer[offset + 2] = (byte)((data >> (1 * 8)) & 0xFF);
        buffer[offset + 3] = (byte)((data >> (0 * 8)) & 0xFF);
    }
}
