/*
 * Handles the login response. After the base class has run on the JSON, a response whose code is 1
 * has its user, invitation and cqg values copied into static StatesGame fields, and the user id is
 * also saved in PlayerPrefs. When is_report is true, a static gameReport call is made on the
 * Android player activity. The other classes give the shape that Root and its nested objects are
 * deserialized into, and many of their fields are not read here.
 */
using UnityEngine;
using Zuma;
using N_Login;


namespace N_Login
{
    public class Handle : Nbase<Root>
    {
        /// <summary>
        /// The raw json is logged at error level first, and this.root is read only after the base
        /// call has run on that json.
        /// </summary>
        public override void DoJsonOnCode(string json)
        {
            Debug.LogError(json);
            base.DoJsonOnCode(json);
            // Any code other than 1 returns here, so StatesGame keeps whatever values it held
            // before and no report call is made.
            if (this.root.code != 1) return;
            Debug.Log("登录服务器成功");
            // The id goes into StatesGame and is also stored under the PlayerPrefs key 用户uID, so
            // it can still be read from PlayerPrefs after the app restarts.
            StatesGame.id = this.root.data.user_info.id;
            PlayerPrefs.SetInt("用户uID", StatesGame.id);
            StatesGame.invitation_code = this.root.data.user_info.invitation_code;
            // These values come from invitation_config rather than user_info. If invitation_config
            // or cqg_config is null, the read throws a NullReferenceException and the assignments
            // after it do not run.
            StatesGame.invitation_link = this.root.data.invitation_config.invitation_link;
            StatesGame.ewm = this.root.data.invitation_config.ewm;
            // is_open arrives as an int, and only the value 1 sets the flag; 0, 2 or any other
            // value gives false.
            StatesGame.Cqg_is_open = (this.root.data.cqg_config.is_open == 1);
            StatesGame.nickname = this.root.data.user_info.nickname;
            StatesGame.face = this.root.data.user_info.face;
            Debug.LogError(this.root.data.is_report);
            // When is_report is true, the static Java method gameReport on UnityPlayerActivity is
            // called with the single argument true. A false value makes no Android call.
            if (this.root.data.is_report)
            {
                new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity").CallStatic("gameReport", new object[]
                {
                        true
                });
            }
        }
    }

    /// <summary>
    /// User record inside Data, of which the handler reads only id, invitation_code, nickname and
    /// face.
    /// </summary>
    public class User_info
    {
        public int id { get; set; }

        public string invitation_code { get; set; }

        public int app_id { get; set; }

        public int agent_id { get; set; }

        public int reg_agent_id { get; set; }

        public int agent_pid { get; set; }

        public string imei { get; set; }

        public string oaid { get; set; }

        public string mac { get; set; }

        public string imei_imitate { get; set; }

        public int reg_time { get; set; }

        public int reg_date { get; set; }

        public string reg_ip { get; set; }

        public int reg_hour { get; set; }

        public string nickname { get; set; }

        public string face { get; set; }

        public int level { get; set; }

        public string version_num { get; set; }

        public string now_version_num { get; set; }

        public int version_code { get; set; }

        public string device_type { get; set; }

        public string phone_brand { get; set; }

        public string phone_model { get; set; }

        public string android_version { get; set; }

        public int cash_out_status { get; set; }

        public string cash_out_money { get; set; }

        public int status { get; set; }

        public int new_user_gold { get; set; }

        public int now_gold { get; set; }

        public int now_yb { get; set; }

        public int count_gold { get; set; }

        public string music_all_num { get; set; }

        public string right_music { get; set; }

        public string caige_date { get; set; }

        public int see_video_date { get; set; }

        public int today_see_video_num { get; set; }
        public string caige_see_video_date { get; set; }

        public string today_caige_see_video_num { get; set; }

        public string today_right_music_num { get; set; }
        public int is_new_user { get; set; }

        public string city_name { get; set; }
        public string position { get; set; }
        public string unionid { get; set; }
        public int bind_wechat { get; set; }
        public int all_hb_num { get; set; }
        public int all_video_num { get; set; }
        public string chat_group_id { get; set; }
        public string first_chat_id { get; set; }

        public int rqz { get; set; }

        public string sw_task_money { get; set; }


        public int kp_fj { get; set; }


        public int sp_fj { get; set; }


        public int cp_fj { get; set; }


        public int hf_fj { get; set; }


        public int xxl_fj { get; set; }



        public int qpsp_fj { get; set; }

        public int kp_fj_day_date { get; set; }


        public int sp_fj_day_date { get; set; }


        public int cp_fj_day_date { get; set; }


        public int hf_fj_day_date { get; set; }


        public int xxl_fj_day_date { get; set; }


        public int qpsp_fj_day_date { get; set; }

        public int cqg_gold { get; set; }
        public int cqg_upd_date { get; set; }

        public string aliyun_saf_tags { get; set; }

        public int saf_score { get; set; }

        public int new_saf_score { get; set; }
    }

    /// <summary>
    /// Reached through Data.app_config; the login handler reads none of these fields.
    /// </summary>
    public class App_config
    {
        // 隐私政策
        public string privacy { get; set; }

        // 用户协议
        public string agreement { get; set; }

        // 提示次数周期
        public string tx_warning_time { get; set; }

        // 新用户提示周期
        public string reg_warning_time { get; set; }

        // 保底价格
        public int settlement_price { get; set; }

        // 应用名称
        public string app_name { get; set; }
    }

    /// <summary>
    /// The handler copies invitation_link and ewm from here into StatesGame and leaves
    /// invitation_sm unread.
    /// </summary>
    public class Invitation_config
    {
        // 邀请说明
        public string invitation_sm { get; set; }

        // 邀请链接
        public string invitation_link { get; set; }

        // 二维码
        public string ewm { get; set; }
    }

    public class Ad_download_config
    {
        public string first_tj_video { get; set; }
        public string jg_video { get; set; }
        public string day_limit { get; set; }
        public string new_user_yd_pop { get; set; }
        public string ad_change { get; set; }
        public string is_show { get; set; }
        public string wenan { get; set; }
    }

    public class Activity_cashout_config
    {
        public string is_open { get; set; }
    }

    /// <summary>
    /// is_open is an int that the handler compares with 1 to produce StatesGame.Cqg_is_open.
    /// </summary>
    public class Cqg_config
    {
        public int is_open { get; set; }
    }

    /// <summary>
    /// Login payload. is_report is a bool, while cqg_config.is_open and area_is_show are ints and
    /// activity_cashout_config.is_open is a string.
    /// </summary>
    public class Data
    {
        public User_info user_info { get; set; }
        public bool is_report { get; set; }
        public App_config app_config { get; set; }

        public string invite_agent_id { get; set; }
        public string fy_config { get; set; }

        public string exchange_rate { get; set; }

        public Invitation_config invitation_config { get; set; }
        // 说明，无需配置，返回就行

        public string rqz_sm { get; set; }
        // 页面下载配置
        public Ad_download_config ad_download_config { get; set; }

        public int area_is_show { get; set; }

        public Activity_cashout_config activity_cashout_config { get; set; }

        public Cqg_config cqg_config { get; set; }

        public Saf_config saf_config { get; set; }
    }
    public class Saf_config
    {
        public int aliyun_saf_status { get; set; }
    }

    /// <summary>
    /// Top-level login response. code 1 is the only value the handler treats as success, and data
    /// is read only in that case.
    /// </summary>
    public class Root : IRoot
    {
        public int code { get; set; }
        public string msg { get; set; }

        public Data data { get; set; }
    }

}
