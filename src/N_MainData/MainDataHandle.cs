/*
 * Handles the main-data response by copying now_gold, now_yb, level, percentage and the
 * click_lq_config values from root.data into static fields of UIZumaMainView. Unlike the login and
 * privacy handlers, it reads data without first checking root.code.
 */
using UnityEngine;
using Zuma;
using System.Collections.Generic;
using N_MainData;

namespace N_MainData
{
    public class Handle : Nbase<Root>
    {
        public override void DoJsonOnCode(string json)
        {
            // The base call runs before the raw json is logged at error level, and every read
            // below goes through this.root after it.
            base.DoJsonOnCode(json);
            Debug.LogError(json);
            UIZumaMainView.hbjCount = this.root.data.now_gold;
            UIZumaMainView.ybCount = this.root.data.now_yb;
            UIZumaMainView.playerLv = this.root.data.level;
            UIZumaMainView.playerExpBFB = this.root.data.percentage;
            // djlq_status and can_lq arrive as ints and become true only when equal to 1, while
            // jl_type is copied unchanged.
            UIZumaMainView.djlq_switch = this.root.data.click_lq_config.djlq_status == 1;
            UIZumaMainView.can_lq = this.root.data.click_lq_config.can_lq == 1;
            UIZumaMainView.jl_type = this.root.data.click_lq_config.jl_type;
            
        }
    }
    /// <summary>
    /// 点击领取配置
    /// </summary>
    public class Click_lq_config
    {
        public int djlq_status { get; set; }

        public int can_lq { get; set; }

        public int jl_type { get; set; }
    }
    /// <summary>
    /// 红包任务
    /// </summary>
    public class Hb_configItem
    {
        public int task_id{ get; set; }

        public string name{ get; set; }

        public int is_open { get; set; }

        public int gk_video { get; set; }
    }
    public class Data
    {
        public int level { get; set; }

        public int percentage { get; set; }

        public int now_gold { get; set; }

        public int now_yb { get; set; }

        public int rqz { get; set; }

        public Click_lq_config click_lq_config { get; set; }

        /// <summary>
        /// hb_config is part of the payload but this handler does not read it.
        /// </summary>
        public List<Hb_configItem> hb_config { get; set; }
    }

    public class Root : IRoot
    {

        public int code{ get; set; }
        public string msg{ get; set; }
        public Data data{ get; set; }

    
    }

}
