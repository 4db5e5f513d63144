// Request bodies that NetMgr serialises with LitJson: one public field per value the caller passes,
// in the caller's order.

/// <summary>
/// Body with only the user id (NetMgr's default body).
/// </summary>
public class t<T1>
{
    public T1 id;

    public t(T1 id)
    {
        this.id = id;
    }
}

/// <summary>
/// Device login from the editor (NetMgr.Init).
/// </summary>
public class u<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17>
{
    public T1 login_type;
    public T2 imei;
    public T3 android_id;
    public T4 device_id;
    public T5 device_type;
    public T6 phone_brand;
    public T7 phone_model;
    public T8 agent_id;
    public T9 soft_id;
    public T10 soft_name;
    public T11 app_id;
    public T12 version_num;
    public T13 version_code;
    public T14 openid;
    public T15 unionid;
    public T16 nickname;
    public T17 face;

    public u(T1 login_type, T2 imei, T3 android_id, T4 device_id, T5 device_type, T6 phone_brand, T7 phone_model, T8 agent_id, T9 soft_id, T10 soft_name, T11 app_id, T12 version_num, T13 version_code, T14 openid, T15 unionid, T16 nickname, T17 face)
    {
        this.login_type = login_type;
        this.imei = imei;
        this.android_id = android_id;
        this.device_id = device_id;
        this.device_type = device_type;
        this.phone_brand = phone_brand;
        this.phone_model = phone_model;
        this.agent_id = agent_id;
        this.soft_id = soft_id;
        this.soft_name = soft_name;
        this.app_id = app_id;
        this.version_num = version_num;
        this.version_code = version_code;
        this.openid = openid;
        this.unionid = unionid;
        this.nickname = nickname;
        this.face = face;
    }
}

/// <summary>
/// Device/WeChat login (NetMgr.Init): the same body as the editor's device login.
/// </summary>
public class w<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17> : u<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17>
{
    public w(T1 login_type, T2 imei, T3 android_id, T4 device_id, T5 device_type, T6 phone_brand, T7 phone_model, T8 agent_id, T9 soft_id, T10 soft_name, T11 app_id, T12 version_num, T13 version_code, T14 openid, T15 unionid, T16 nickname, T17 face)
        : base(login_type, imei, android_id, device_id, device_type, phone_brand, phone_model, agent_id, soft_id, soft_name, app_id, version_num, version_code, openid, unionid, nickname, face)
    {
    }
}

/// <summary>
/// Login by saved user id (NetMgr.Init).
/// </summary>
public class ba<T1, T2, T3>
{
    public T1 id;
    public T2 agent_id;
    public T3 version_code;

    public ba(T1 id, T2 agent_id, T3 version_code)
    {
        this.id = id;
        this.agent_id = agent_id;
        this.version_code = version_code;
    }
}

/// <summary>
/// Device risk check (NetMgr.Init).
/// </summary>
public class bb<T1, T2, T3, T4>
{
    public T1 device_token;
    public T2 id;
    public T3 app_id;
    public T4 imei;

    public bb(T1 device_token, T2 id, T3 app_id, T4 imei)
    {
        this.device_token = device_token;
        this.id = id;
        this.app_id = app_id;
        this.imei = imei;
    }
}

/// <summary>
/// Ad config request (NetMgr.Init).
/// </summary>
public class bc<T1, T2, T3, T4, T5>
{
    public T1 id;
    public T2 device_type;
    public T3 agent_id;
    public T4 app_id;
    public T5 version_code;

    public bc(T1 id, T2 device_type, T3 agent_id, T4 app_id, T5 version_code)
    {
        this.id = id;
        this.device_type = device_type;
        this.agent_id = agent_id;
        this.app_id = app_id;
        this.version_code = version_code;
    }
}

/// <summary>
/// Wheel draw: tenfold is 1 after the rewarded video, 0 for a normal draw (UIZhuanPanView).
/// </summary>
public class bd<T1, T2>
{
    public T1 id;
    public T2 tenfold;

    public bd(T1 id, T2 tenfold)
    {
        this.id = id;
        this.tenfold = tenfold;
    }
}

/// <summary>
/// Sign-in (UIQianDaoViem).
/// </summary>
public class be<T1, T2>
{
    public T1 id;
    public T2 type;

    public be(T1 id, T2 type)
    {
        this.id = id;
        this.type = type;
    }
}

/// <summary>
/// Complaint (UITousu).
/// </summary>
public class bf<T1, T2, T3>
{
    public T1 id;
    public T2 complaint_id;
    public T3 content;

    public bf(T1 id, T2 complaint_id, T3 content)
    {
        this.id = id;
        this.complaint_id = complaint_id;
        this.content = content;
    }
}

/// <summary>
/// Privacy agreement request (UIYsxyView).
/// </summary>
public class bg<T1>
{
    public T1 app_id;

    public bg(T1 app_id)
    {
        this.app_id = app_id;
    }
}

/// <summary>
/// Tracking event (UIteaching, UIXsHBDiolog, the Zuma views).
/// </summary>
public class j<T1, T2>
{
    public T1 id;
    public T2 event_id;

    public j(T1 id, T2 event_id)
    {
        this.id = id;
        this.event_id = event_id;
    }
}

/// <summary>
/// Withdraw page request (UIGetMoneyDiolog).
/// </summary>
public class l<T1, T2>
{
    public T1 id;
    public T2 version_code;

    public l(T1 id, T2 version_code)
    {
        this.id = id;
        this.version_code = version_code;
    }
}

/// <summary>
/// Withdraw request (UIGetMoneyDiolog).
/// </summary>
public class p<T1, T2, T3, T4>
{
    public T1 id;
    public T2 config_id;
    public T3 version_code;
    public T4 type;

    public p(T1 id, T2 config_id, T3 version_code, T4 type)
    {
        this.id = id;
        this.config_id = config_id;
        this.version_code = version_code;
        this.type = type;
    }
}

/// <summary>
/// Claim of a red envelope or a quest reward (HBmgr, QuestPrefab).
/// </summary>
public class q<T1, T2>
{
    public T1 id;
    public T2 task_id;

    public q(T1 id, T2 task_id)
    {
        this.id = id;
        this.task_id = task_id;
    }
}

/// <summary>
/// Tracking event for a merge (ZumaMgr).
/// </summary>
public class StatesLog<T1, T2>
{
    public T1 id;
    public T2 event_id;

    public StatesLog(T1 id, T2 event_id)
    {
        this.id = id;
        this.event_id = event_id;
    }
}
