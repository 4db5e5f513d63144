/*
 * Reports ad events to a UDP endpoint as comma-separated UTF-8 text. Awake publishes the component
 * through the static _ins. ggIP and ggPoint must be set before InitSocket builds the send endpoint
 * and client, and SocketSend works only after that. SocketSend turns the ad slot and ad network
 * into short codes, joins them with the game and app ids and sends one datagram. OnApplicationQuit
 * stops the thread and closes the sockets.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using System.Net.Sockets;
using System.Threading;
using System.Net;
using ByteDance.Union;

public class UdpMgr : MonoBehaviour
{
    public static UdpMgr _ins = null;

    /// <summary>
    /// Maps ad slot keys to GGname values. SocketSend searches it in reverse by value, takes the
    /// first key that matches and sends an empty key when none does.
    /// </summary>
    public static Dictionary<string, GGname> phpToCs = new Dictionary<string, GGname>
    {
        { "spa_ad", GGname.开屏广告 },
        { "common_bottom_ad", GGname.banner },
        { "hb_video_ad", GGname.激励视频},
        { "close_full_video_ad", GGname.全屏广告 },
        { "switch_ad", GGname.插屏广告1 },
        { "reward_code_ad", GGname.原生信息流广告 }
    };

    public static string ggIP;
    public static int ggPoint;
    public static bool ggShow;

    public static bool ggClick;
    public static bool ggDown;
    public static bool ggInstall;

    private UdpClient socketSend;

    private IPEndPoint ipSend;
  
    private Socket socketReceive;
    private IPEndPoint ipReceive;
  
    private List<EndPoint> clientEnds;

    private string recvStr;
    private string sendStr;

    private int recvLen;

    private Thread connectThread;

    private void Awake()
    {
        _ins = this;
    }

    public void InitSocket()
    {
        // IPAddress.Parse throws if ggIP is null or malformed.
        ipSend = new IPEndPoint(IPAddress.Parse(ggIP), ggPoint);
        socketSend = new UdpClient();
    }


    /// <summary>
    /// Short network codes for the report; a network not listed here is sent as no_data.
    /// </summary>
    public static Dictionary<ABUAdnType, string> shangbaoDic = new Dictionary<ABUAdnType, string>
    {
        {ABUAdnType.ABUAdnPangle, "csj" },
        {ABUAdnType.ABUAdnGDT, "tx" },
        {ABUAdnType.ABUAdnBaidu, "baidu" },
        {ABUAdnType.ABUAdnKs, "ks" }
    };

    public void SocketSend(GGname ggname, string ad_code, Ad_action_type ad_Action_Type,ABUAdnType adnType)
    {
        string key = "";
        foreach (var keyvalue in phpToCs)
        {
            if (keyvalue.Value == ggname)
            {
                key = keyvalue.Key;
                break;
            }
        } 

        string str; 
        if(shangbaoDic.TryGetValue(adnType,out string value))
        {
            // Example: GGname.激励视频 with ABUAdnPangle gives
            // "id,app_id,hb_video_ad/csj,ad_code,action". The action part is the enum member's
            // name.
            str = StatesGame.id + "," + StatesGame.app_id + "," + key + "/" + value + "," + ad_code + "," + ad_Action_Type;
        }
        else
        {
            str = StatesGame.id + "," + StatesGame.app_id + "," + key + "/no_data," + ad_code + "," + ad_Action_Type;
        }
    
        Debug.LogError("广告上报" + str);
        Debug.LogError("广告上报IP" + ggIP);
        sendData = new byte[1024];
        sendData = Encoding.UTF8.GetBytes(str);
        // Sends one datagram and waits for no reply. Throws if InitSocket has not created
        // socketSend.
        socketSend.Send(sendData, sendData.Length, ipSend);
    }

    private byte[] recvData = new byte[1024];

    private byte[] sendData = new byte[1024];

    private void SocketReceive()
    {
        while (true) 
        {
            recvData = new byte[1024];
            EndPoint sip = new IPEndPoint(IPAddress.Any, 0);
            // ReceiveFrom blocks until a datagram arrives. Only the first recvLen bytes are
            // decoded, so the rest of the buffer is ignored.
            recvLen = socketReceive.ReceiveFrom(recvData, ref sip);
            clientEnds.Add(sip);
            recvStr = Encoding.ASCII.GetString(recvData, 0, recvLen);
        }
    }

    private void SocketQuit()
    {
        // Each resource is checked for null because any of them may never have been created.
        if(connectThread != null)
        {
            connectThread.Interrupt();
            connectThread.Abort();
        }
        if (socketReceive != null)
        {
            socketReceive.Close();
        }

        if (socketSend != null)
        {
            socketSend.Close();
        }
    }
    void OnApplicationQuit()
    {
        SocketQuit();
    }

}
