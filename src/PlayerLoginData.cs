/*
 * Holds a player's login fields as plain public values: a numeric ID plus string device and
 * account identifiers.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerLoginData
{
    public int playerID;
    public string imei;
    public string android_id;
    public string oaid;
    public string phone_brand;
    public string openid;
    public string unionid;
    public string nickname;
    public string face;
}
