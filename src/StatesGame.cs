/*
 * Holds process-wide static state shared by the networking code: device identifiers, app and
 * version numbers, the logged-in user's id and profile, and flags and links from the server.
 * Device fields start as 无法获取, the placeholder that the image loader skips. It also provides an
 * in-place list shuffle extension.
 */
using System.Collections.Generic;
using UnityEngine;

public static class StatesGame
{

    public static string agent_id { get; set; }
    public static string soft_id { get; set; }

    /// <summary>
    /// Read-only; Init sends it in the login, risk and ad requests.
    /// </summary>
    public static int app_id { get; } = 79;
    public static int version_code { get; set; } = 2;
    public static string device_token { get; set; } = "无法获取";
    public static string imei { get; set; } = "无法获取";
    public static string android_id { get; set; } = "无法获取";
    public static string phone_brand { get; set; } = "无法获取";
    public static string device_type { get; set; } = "无法获取";
    public static string phone_model { get; set; } = "无法获取";
    public static string version_num { get; set; }
    public static string soft_name { get; set; } = "水果碰碰消";
    public static string openid { get; set; }
    public static string unionid { get; set; }

    public static string nickname { get; set; }
    public static string face { get; set; }

    public static int id { get; set; }

    public static string invitation_code { get; set; }
    public static string invitation_link { get; set; }
    public static string ewm { get; set; }

    public static bool Cqg_is_open { get; set; }
    public static bool aliyun_saf_status { get; set; }


    public static string agreement { get; set; }

    public static string privacy { get; set; }

    /// <summary>
    /// 获取一个列表的顺序乱的
    /// </summary>
    public static List<T> SortRandom<T>(this List<T> collection)
    {
        // The list itself is shuffled and returned, not a copy, and a list of zero or one element
        // comes back unchanged; each call creates a new Random.
        var random = new System.Random();
        for (int i = collection.Count - 1; i > 0; i--)
        {
            // Next(i + 1) may return i itself, so every order is equally likely (Fisher-Yates).
            int j = random.Next(i + 1);
            T temp = collection[j];
            collection[j] = collection[i];
            collection[i] = temp;
        }
        return collection;
    }

}
