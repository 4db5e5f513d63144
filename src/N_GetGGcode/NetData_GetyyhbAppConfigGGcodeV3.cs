/*
 * Reads the app's ad configuration response and copies it into global game state. Handle runs
 * after the base parse and stops unless code is 1. It then registers one ad code per known
 * placement with GGMgr, copies the report settings into UdpMgr's static fields and passes the qhcp
 * settings to GameEventMgr. The remaining classes mirror the nested JSON so it can be deserialized
 * into Root. Nothing is null-checked, so a missing data or nested object throws here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace N_GetGGcode
{
    public class Handle : Nbase<Root>
    {
        public override void DoJsonOnCode(string json)
        {
            base.DoJsonOnCode(json);
            if (this.root.code != 1) return;
            // Each list entry is handled on its own; a later entry that maps to the same position
            // calls SetGGcode again with its own code.
            foreach (var item in this.root.data.csj_ad_list)
            {
                // The high code wins when it is non-empty: code "a" with high_code "" yields "a",
                // and high_code "b" yields "b". A null high_code is not equal to "", so null is
                // chosen.
                var code = item.high_code == ""?item.code:item.high_code;
                
                // Positions missing from UdpMgr.phpToCs and empty codes are skipped; the position
                // is translated through phpToCs before it reaches GGMgr.
                if (UdpMgr.phpToCs.ContainsKey(item.position) && code != "")
                {
                    SingBase<GGMgr>.Instance.SetGGcode(UdpMgr.phpToCs[item.position], code);
                }
            }
            // The report address comes from the response, but ggPoint is always given the fixed
            // value below.
            UdpMgr.ggIP = this.root.data.ad_report.udp_ip;
            UdpMgr.ggPoint = 41234;
            // Each report switch is on only when its value is exactly 1; 0 or any other number
            // leaves it off.
            UdpMgr.ggShow = this.root.data.ad_report.ad_log_type.show == 1;
            UdpMgr.ggClick = this.root.data.ad_report.ad_log_type.click == 1;
            UdpMgr.ggDown = this.root.data.ad_report.ad_log_type.down == 1;
            UdpMgr.ggInstall = this.root.data.ad_report.ad_log_type.install == 1;


            // ad_status becomes a bool by the same equals-1 rule; the other two values are passed
            // on unchanged.
            GameEventMgr._ins.SetQhcp_config(
                this.root.data.qhcp_config.ad_status == 1,
                this.root.data.qhcp_config.ad_yc_sj,
                this.root.data.qhcp_config.page_qh_num);
        }
    }



    public class Csj
    {
        public string num { get; set; }
        public string sort { get; set; }
    }

    public class Tx
    {
        public string num { get; set; }
        public string sort { get; set; }
    }

    public class Ks
    {
        public string num { get; set; }
        public string sort { get; set; }
    }

    public class Kp
    {
        public Csj csj { get; set; }
        public Tx tx { get; set; }
        public Ks ks { get; set; }
    }

    public class Jlsp
    {
        public Csj csj { get; set; }
        public Tx tx { get; set; }
        public Ks ks { get; set; }
    }

    public class Plug
    {
        public Csj csj { get; set; }
        public Tx tx { get; set; }
        public Ks ks { get; set; }
    }

    public class Ad_change_config
    {
        public Kp kp { get; set; }
        public Jlsp jlsp { get; set; }
        public Plug plug { get; set; }
    }

    /// <summary>
    /// One placement entry: position is the key looked up in UdpMgr.phpToCs, and code and high_code
    /// are the two candidate ad codes.
    /// </summary>
    public class Csj_ad_listItem
    {
        public int id { get; set; }
        public string position { get; set; }
        public string code { get; set; }
        public string high_code { get; set; }
    }

    public class Ad_log_type
    {
        public int show { get; set; }
        public int click { get; set; }
        public int down { get; set; }
        public int install { get; set; }
    }

    /// <summary>
    /// udp_ip feeds UdpMgr.ggIP, and ad_log_type feeds the four report switches in Handle.
    /// </summary>
    public class Ad_report
    {
        public string ad_log_post_type { get; set; }
        public string udp_ip { get; set; }
        public Ad_log_type ad_log_type { get; set; }
    }

    /// <summary>
    /// Handle passes these to SetQhcp_config in the order ad_status, ad_yc_sj, page_qh_num, which
    /// differs from the order declared here.
    /// </summary>
    public class Qhcp_config
    {
        public int page_qh_num { get; set; }
        public int ad_yc_sj { get; set; }
        public int ad_status { get; set; }
    }

    public class Ad_fj
    {
        public int kp_fj { get; set; }
        public int sp_fj { get; set; }
        public int cp_fj { get; set; }
        public int hf_fj { get; set; }
        public int xxl_fj { get; set; }

        public int qpsp_fj { get; set; }
        public string ad_fj_ts { get; set; }
    }

    public class Ad_fj_configItem
    {
        public string name { get; set; }
        public int type { get; set; }
        public int ad_time_hour_value { get; set; }
        public int ad_time_day_value { get; set; }
        public string djl_yz_value { get; set; }
        public int djl_yz_times_value { get; set; }
        public double djl_yz_bl_value { get; set; }
        public int ad_dj_time_value { get; set; }
    }

    public class Dllj_config
    {
        public string update_content { get; set; }
        public int dl_status { get; set; }
        public int service_close { get; set; }
        public List<string> dl_app_list { get; set; }
    }

    /// <summary>
    /// Mirrors the response's data object; property names follow the JSON keys as they stand.
    /// </summary>
    public class Data
    {
        public Ad_change_config ad_change_config { get; set; }
        public string csj_media_id { get; set; }
        public string tx_media_id { get; set; }
        public string ks_media_id { get; set; }
        public List<Csj_ad_listItem> csj_ad_list { get; set; }
        public List<string> tx_ad_list { get; set; }
        public List<string> ks_ad_list { get; set; }
        public Ad_report ad_report { get; set; }
        public Qhcp_config qhcp_config { get; set; }
        public Ad_fj ad_fj { get; set; }
        public List<Ad_fj_configItem> ad_fj_config { get; set; }


        public Dllj_config dllj_config { get; set; }
    }

    public class Root : IRoot
    {
        public int code { get; set; }
        public string msg { get; set; }
        public Data data { get; set; }
    }
}
