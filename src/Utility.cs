using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public static class Utility
{

    static Color forbiddenColor = Color.gray;
    static Color enabledColor = Color.white;

    public static long ConvertDateTimeInt(System.DateTime time)
    {
        DateTime old = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
        return (time.Ticks - old.Ticks) / 10000000;
    }

    /// <summary>
    /// 将Double转换为时间
    /// </summary>
    public static DateTime ConvertIntDateTime(double d)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return startTime.AddSeconds(d);
    }


    /// <summary>
    /// 获取时区-小时
    /// </summary>
    public static int GetTimeZoneHour()
    {
        TimeSpan localMinus = new TimeSpan(System.DateTime.Now.Ticks);
        TimeSpan gmtMinus = new TimeSpan(System.DateTime.UtcNow.Ticks);
        TimeSpan other = localMinus.Subtract(gmtMinus);
        return other.Hours;
    }

    /// <summary>
    /// 获取时区-分钟
    /// </summary>
    public static int GetTimeZoneMinute()
    {
        TimeSpan localMinus = new TimeSpan(System.DateTime.Now.Ticks);
        TimeSpan gmtMinus = new TimeSpan(System.DateTime.UtcNow.Ticks);
        TimeSpan other = localMinus.Subtract(gmtMinus);
        return other.Minutes;
    }

    /// <summary> 
    /// 随机数
    /// </summary>
    public static int Randoms(Dictionary<int, int> randomTable,int excludeKey=-1)
    {
        int result = 0;
        int totalWeight = 0;
        Dictionary<int, int> weightedTable = new Dictionary<int, int>();

        // 计算总权重并累加每个键值对的权重
        foreach (var entry in randomTable)
        {
            if (entry.Key != excludeKey)
            {
                totalWeight += entry.Value;
                weightedTable[entry.Key] = totalWeight;
            }
        }

        // 随机选择一个数
        int randomValue = UnityEngine.Random.Range(0, totalWeight);

        // 根据累加的权重确定随机结果
        int accumulatedWeight = 0;
        foreach (var entry in weightedTable)
        {
            if (randomValue >= accumulatedWeight && randomValue < entry.Value)
            {
                result = entry.Key;
                break;
            }
            accumulatedWeight = entry.Value;
        }

        return result;
    }

    /// <summary>
    /// 设置按钮当前是否可用
    /// </summary>
    public static void SetBtnInteractable(this Button selfBtn, bool enabled)
    {
        selfBtn.enabled = enabled;
        Image[] arr_img = selfBtn.gameObject.GetComponentsInChildren<Image>();
        foreach (Image _img in arr_img)
        {
            _img.color = enabled ? enabledColor : forbiddenColor;
        }

        Text[] arr_text = selfBtn.gameObject.GetComponentsInChildren<Text>();
        foreach (Text _text in arr_text)
        {
            _text.color = enabled ? enabledColor : forbiddenColor;
        }
        XUI_Text[] arr_xui_text = selfBtn.gameObject.GetComponentsInChildren<XUI_Text>();
        foreach(XUI_Text xUI_Text in arr_xui_text)
        {
            xUI_Text.color = enabled ? enabledColor : forbiddenColor;
        }
    }
    /// <summary>
    /// 删除所有子物体
    /// </summary>
    public static void RemoveAllChild(this Transform instance)
    {
        if(instance == null)
        {
            return;
        }
        for (var i = 0; i < instance.childCount; i++)
        {
            GameObject.Destroy(instance.GetChild(i).gameObject);
        }

        instance.DetachChildren();
    }

    static float curTime = 0;

    /// <summary>
    /// 检测一个点是否在一个矩形框里
    /// </summary>
    public static bool CheckPointIntRect(Rect rectangle, Vector2 objPos)
    {
        if (rectangle.Contains(objPos))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 世界坐标转换UGUI坐标
    /// </summary>
    public static Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)
    {
        Vector2 vector;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, world), canvas.worldCamera, out vector); 
        return vector;
    }

    /// <summary>
    /// 数值单位转换
    /// </summary>
    public static string UnitConverSionNum(string strNum)
    {
        if (strNum.Contains("."))
        {
            strNum = strNum.Substring(0, strNum.LastIndexOf('.'));
        }
        int num_null = strNum.Length / 3;
        int remainder = strNum.Length % 3;
        if (remainder == 0) num_null -= 1;
        if (num_null > 0)
        {
            remainder = remainder == 0 ? 3 : remainder;
            string num = strNum.Substring(0, remainder);
            string num2 = strNum.Substring(remainder, 2);
            num2 = num2 == "00" ? "" : num2[0].ToString() != "0" && num2[1].ToString() == "0" ? num2[0].ToString() : num2[0].ToString() + num2[1].ToString();
            strNum = num + num2;
            if (num2!="")
            {
                strNum = strNum.Insert(remainder, ".");
                
            }
            strNum = strNum + ((NumUnitType)num_null);
        }
        return strNum;


    }
    /// <summary>
    /// 数值单位转换
    /// </summary>
    public static string UnitConverSionThreeNum(this string strNum)
    {

        if (strNum.Contains("."))
        {
            strNum = strNum.Substring(0, strNum.LastIndexOf('.'));
        }
        int num_null = strNum.Length / 3;
        int remainder = strNum.Length % 3;
        if (remainder == 0) num_null -= 1;
        if (num_null > 0)
        {
            remainder = remainder == 0 ? 3 : remainder; 
            string num = strNum.Substring(0, remainder); //截取整数部分
            string num2 = strNum.Substring(remainder, 3);
            num2 = num2 == "000" ? "" : num2[2].ToString() != "0" ? string.Format("{0}{1}{2}", num2[0], num2[1], num2[2]) : num2[1].ToString() != "0" ? string.Format("{0}{1}", num2[0], num2[1]) : string.Format("{0}", num2[0]);
            strNum = num + num2;
            if (num2 != "")
            {
                strNum = strNum.Insert(remainder, ".");
            }
            strNum = strNum + ((NumUnitType)num_null);
        }

        return strNum;
    }

    /// <summary>
    /// 保存bigint
    /// </summary>
    public static void PlayerPrefsSetBigInt(string key, System.Numerics.BigInteger bigInteger)
    {
        ObscuredPrefs.SetString(key, JsonMapper.ToJson(bigInteger.ToByteArray()));

    }
    /// <summary>
    /// 获取bigint
    /// </summary>
    public static System.Numerics.BigInteger PlayerPrefsGetBigInt(string key)
    {
        string stringBig = ObscuredPrefs.GetString(key, "");
        if (string.IsNullOrEmpty(stringBig))
        {
            return 0;
        }
        return new System.Numerics.BigInteger(JsonMapper.ToObject<byte[]>(stringBig));
    }

    public static void SetLineoutShader(GameObject gameObject)
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
        if (spriteRenderer)
        {
            spriteRenderer.material = GameController.Instance.UiMgrBind.LineMaterial;
        }
    }

    public static void RecoverSpriteMaterial(GameObject gameObject)
    {
        SpriteRenderer spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
        if (spriteRenderer)
        {
            spriteRenderer.material = GameController.Instance.UiMgrBind.SpriteMaterial;
        }
    }

    /// <summary>
    /// 获取截图
    /// </summary>
    public static Texture2D CaptureScreen()
    {
        Camera camera = Camera.main;
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        RenderTexture renderTexture = new RenderTexture((int)rect.width, (int)rect.height, 0);
        camera.targetTexture = renderTexture;
        camera.Render();

        RenderTexture.active = renderTexture;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();

        camera.targetTexture = null;
        RenderTexture.active = null;
        UnityEngine.Object.Destroy(renderTexture);

        return screenShot;
    }
    /// <summary>
    /// 保存图片其实是转成字节数组
    /// </summary>
    public static string SaveImage(Texture2D screenShot)
    {
        byte[] byt = screenShot.EncodeToPNG();
        string path = "";
        path = Application.persistentDataPath.Substring(0, Application.persistentDataPath.IndexOf("Android")) + "/" + "Pictures/Screenshots";
        System.IO.File.WriteAllBytes(string.Format("{0}/{1}{2}.{3}", path, "ScreenShot", System.DateTime.Now.ToFileTime().ToString(), "png"), byt);
        return path;
    }


    /// <summary>
    /// 获取2的平方值
    /// </summary>
    public static int GetTwoIndex(System.Numerics.BigInteger num)
    {
        int indexNum = 0;
        while (num > 1)
        {
            num = num / 2;
            indexNum++;
        }
        return indexNum;
    }

    /// <summary>
    /// 获取当前钱袋子大小调整动画
    /// </summary>
    public static int GetFontsize(int length)
    {
        if (length == 2 || length == 1)
        {
            return 80;
        }
        else if (length == 3)
        {
            return 64;
        }
        else if (length == 4)
        {
            return 48;
        }
        else
        { return 45; }
    }

    /// <summary>
    /// 计算球的数量
    /// </summary>
    public static System.Numerics.BigInteger GetObjectBallNum(int twoOfIndex)
    {
        System.Numerics.BigInteger num = 1;
        for (int i = 0; i < twoOfIndex; i++)
        {
            num *= 2;
        }
        return num;
    }

    public static string SwitchUnit(this System.Numerics.BigInteger num)
    {
        System.Numerics.BigInteger bigInteger = num / 1024;
        System.Numerics.BigInteger unitIndex = (GetNum(bigInteger) + 10 - 3) / 10;
        System.Numerics.BigInteger mainNum = GetMainNum(num, 1024, (int)unitIndex);
        string str = unitIndex != 0 ? ((unit)(int)unitIndex).ToString() : "";
        if (bigInteger >= 8)
        {
            return mainNum.ToString() + str;
        }
        else
        {
            return num.ToString();
        }
    }

    private static int GetNum(System.Numerics.BigInteger index)
    {
        int num = 0;
        while (index > 1)
        {
            index = index / 2;
            num++;
        }
        return num;
    }

    private static int GetMainNum(System.Numerics.BigInteger index, int divisor, int unti)
    {
        for (int i = 0; i < unti; i++)
        {
            index /= divisor;
        }
        return (int)index;
    }

    public static int GetUntil(System.Numerics.BigInteger num) => (int)(((GetNum(num / 1024) + 10 - 3) / 10));

    public static int GetBallColor(int index, int until)
    {
        index = index > 12 ? index - until * 10 : index;
        return index % 12 == 0 ? 12 : index % 12;
    }

    public static void ScanFile(string[] path)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            using (AndroidJavaObject jsm = new AndroidJavaObject("android.media.MediaScannerConnection", jo, null))
            {
                jsm.CallStatic("scanFile", jo, path, null, null);
            }
        }

    }
    /// <summary>
    /// 网络是否可用
    /// </summary>
    public static bool IsNetworkReachability()
    {
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    return true;
                }
            default:
                {
                    Debug.Log("当前没有联网.");
                    break;
                }
        }
        return false;
    }

    public static Vector3 ScreenToWorldPoint(Vector3 pos)
    {
        Vector3 ballpos = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 10));
        return ballpos;
    }

    public static bool InveralTime(float time)
    {
        curTime +=Time.deltaTime;
        if (curTime >= time)
        {
            curTime = 0;
            return true;
        }
        return false;
    }

    public static int RandomIndex(int[] array, int total)
    {
        int rand = UnityEngine.Random.Range(1, total + 1);

        int add = 0;
        for (int i = 0; i < array.Length; ++i)
        {
            add += array[i];
            if (rand < add)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// 字符串转换UTF8
    /// </summary>
    public static string StringChangeUF8(string str)
    {
        return new System.Text.RegularExpressions.Regex(@"(?i)\\[uU]([0-9a-f]{4})").Replace(str, m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
    }

    public static string Key = "-----BEGIN PUBLIC KEY-----MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAnEN9PULzGdCDba7vcLUOq2gbWpl1HvEOaiTKzLjHx46JoqwvHB5Pxb5ICirmyp66WLysHsDi7D0as4426iN9Y5NqCKAbT5RbAqbLYfBMNO56MoN78av/mu3XO8shxUThFQcpapr/e65PwLHgoQjdb3KpY2U3W0I0gzFKdaES5Qcc3sp43V4jCiyGPm9cxpEh0hr4+onMFB16M7Ai0K/V/HPnlR/ufYw7eG/qAiO8+FCn0EdbCd7y0EEB3pXG98xKf21shIM7Ikergd/06oLKvKB2e6Y4u3N7MVDDN/Vm+75iwIUSQYdaFwjhRzkFiPknSoOnitCxKrsDiXYmWCLrAQIDAQAB-----END PUBLIC KEY-----";

    /// <summary>
    /// RSA加密
    /// </summary>
    public static string Encryption(string Original)
    {
        /* 加密 */
        using (System.Security.Cryptography.RSACryptoServiceProvider RSA = new System.Security.Cryptography.RSACryptoServiceProvider())
        {
            RSA.ImportFromPem(Key);
            byte[] buffer = System.Text.Encoding.Default.GetBytes(Original);
            return Convert.ToBase64String(RSA.Encrypt(buffer, false));
        }
    }

    /// <summary>
    /// 获取变量名
    /// </summary>
    public static string GetMemberName<T>(System.Linq.Expressions.Expression<Func<T>> memberExpression)
    {
        System.Linq.Expressions.MemberExpression expressionBody = (System.Linq.Expressions.MemberExpression)memberExpression.Body;
        return expressionBody.Member.Name;
    }

    /// <summary>
    /// 获取刘海屏宽高
    /// </summary>
    public static  int[] LiuHaibingWeightHigh()
    {
        #if UNITY_ANDROID
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass NotchJudgementUtils = new AndroidJavaClass("com.bytedance.android.NotchJudgementUtil");
        return NotchJudgementUtils.CallStatic<int[]>("GetWeightHigh", jo);
        #else
        return null;
        #endif

    }
}
