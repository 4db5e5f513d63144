// Stand-in for the game's server: one player's state in memory and the answer of each NetMgr.jkDic path,
// shaped exactly as the game's response classes (N_*, AliDanger, TELRAVIK) read them. Not the real server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    public sealed class GameState
    {
        public const int GameVersionCode = 2;          // StatesGame.version_code
        const string Site = "https://api.fruitgame.example";
        public const string DownloadPath = "/download/game.apk";
        const int NewPlayerHb = 3000, Hb = 300, SignGold = 500, SignYb = 1000, QuestGold = 200, CqgGold = 2000, TapGold = 50;
        const int TapsPerDay = 10, DrawsPerDay = 10, FreeDraws = 3;

        // HB_enum member names (src/HB_enum.cs), sent as N_MainData hb_config names.
        static readonly string[] HbNames = { "_2048红包", "在线红包_10倍", "在线红包_普通", "幸运红包", "新手红包", "气泡红包", "飞行红包" };
        // Daily quests: the Quest_enum names whose counters the game raises, with their targets (tj_num).
        static readonly (string name, int need)[] Quests =
        {
            ("领取签到在线红包2次", 2), ("幸运转盘抽奖3次", 3), ("合成1次2048", 1),
            ("使用2次道具", 2), ("累计观看广告10次", 10), ("完成5个每日任务", 5),
        };
        // Wheel slots (prize_type 1 = 红包券, 2 = 元宝, 3 = 下次十倍) and the fixed order in which draws land.
        static readonly (int id, int type, string prize, int amount)[] Prizes =
        {
            (1, 1, "少量红包", 100), (2, 1, "中量红包", 300), (3, 1, "大量红包", 800),
            (4, 3, "下次十倍", 0), (5, 2, "少量元宝", 100), (6, 2, "大量元宝", 500),
        };
        static readonly int[] DrawOrder = { 1, 3, 0, 2, 4, 5 };
        // Withdrawal options: list 1 pays from 红包券 (gold), list 2 from 元宝; 10000 = 1 元.
        static readonly (int id, double amount, int need, string mark)[] Cash1 =
            { (1, 0.3, 3000, "新人专享"), (2, 1, 10000, "每日1次"), (3, 5, 50000, "每日1次"), (4, 20, 200000, "每日1次") };
        static readonly (int id, double amount, int need, string mark)[] Cash2 =
            { (11, 0.5, 5000, "每日1次"), (12, 2, 20000, "每日1次"), (13, 10, 100000, "每日1次") };

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly object gate = new object();
        // What the version answer reports: a version_code above the game's offers the update; forced, it can't be closed.
        public int VersionCode { get; set; }
        public bool ForceUpdate { get; set; }
        readonly Dictionary<string, Func<object>> routes;

        public int Gold { get; private set; } = 1200;   // the account's balance before this session
        public int Yb { get; private set; }
        bool newPlayerHbOpen = true;
        int signedDays;
        DateTime lastSign = DateTime.MinValue, day = DateTime.Today;
        bool cqgClaimed;
        int drawsLeft = DrawsPerDay, drawCount, taps;
        bool tenfoldOffered, nextTenfold;
        readonly bool[] questClaimed = new bool[Quests.Length];
        readonly bool[] cashUsed = new bool[Cash1.Length];
        readonly List<object> records = new List<object>();

        public GameState(int versionCode)
        {
            VersionCode = versionCode;
            routes = new Dictionary<string, Func<object>>(StringComparer.OrdinalIgnoreCase)
            {
                ["/api/v79.User/first"] = () => Ok(new { privacy = Site + "/privacy.html", agreement = Site + "/agreement.html" }),
                ["/api/v79.ad/getAdConfig"] = AdConfig,
                ["/api/v79.user/imeiLogin"] = Login,
                ["/api/v79.user/initData"] = Login,
                ["/api/v79.User/getUserSaf"] = () => Ok(new { status = 1 }),
                ["/api/v79.common/version"] = () => Ok(new
                {
                    force_update = ForceUpdate ? 1 : 0, update_content = "修复已知问题", version_code = VersionCode,
                    version_num = "1.0." + VersionCode, download_url = Site + DownloadPath,
                }),
                ["/api/v79.event_tracking_log/addLog"] = () => Ok(),
                ["/api/v79.complaint/doComplaint"] = () => Ok(null, "投诉成功"),
                ["/api/v79.ad_prohibit_user_log/addLog"] = () => Ok(),
                ["/api/v79.user/getCqgData"] = () => Ok(new { status = cqgClaimed ? 2 : 1, cqg_gold = cqgClaimed ? 0 : CqgGold, cqg_money = cqgClaimed ? 0 : CqgGold / 10000.0 }),
                ["/api/v79.user/getCqgGold"] = ClaimCqg,
                ["/api/v79.Home/index"] = MainData,
                ["/api/v79.cash_out/cashOutPage"] = CashOutPage,
                ["/api/v79.cash_out/doCashOut"] = CashOut,
                ["/api/v79.cash_out/getLog"] = () => Ok(records.ToArray()),
                ["/api/v79.task/collectHb"] = CollectHb,
                ["/api/v79.sign/index"] = SignPage,
                ["/api/v79.sign/doSign"] = Sign,
                ["/api/v79.task/dailyTaskPage"] = () => Ok(new
                {
                    task_list = Quests.Select((q, i) => new
                    {
                        task_id = 101 + i, task_type = 1, hb_name = q.name, gk_video = 0, tj_num = q.need, status = questClaimed[i] ? 3 : 1,
                    }).ToArray(),
                }),
                ["/api/v79.task/collectDailyTaskHb"] = ClaimQuest,
                ["/api/v79.task/getDjlqReward"] = Tap,
                ["/api/v79.luck_draw/getLuckDrawData"] = WheelPage,
                ["/api/v79.luck_draw/doLuckDraw"] = Draw,
            };
        }

        // The JSON answer for a path, or null for a path the game does not use.
        public string Answer(string path)
        {
            if (!routes.TryGetValue(path, out var route)) return null;
            lock (gate)
            {
                if (DateTime.Today != day) NewDay();
                return JsonSerializer.Serialize(route(), Json);
            }
        }

        void NewDay()
        {
            day = DateTime.Today;
            cqgClaimed = false;
            drawsLeft = DrawsPerDay;
            taps = 0;
            Array.Clear(questClaimed);
            for (int i = 1; i < cashUsed.Length; i++) cashUsed[i] = false;   // 新人专享 stays used
            if (signedDays >= 7) signedDays = 0;
        }

        static object Ok(object data = null, string msg = "success") =>
            data == null ? (object)new { code = 1, msg } : new { code = 1, msg, data };

        static object Refuse(string msg) => new { code = 0, msg };

        // The N_GetHB / N_CqgGetGold answer: what was gained and the balance after.
        object Gain(int gold, int yb)
        {
            Gold += gold;
            Yb += yb;
            return Ok(new { get_gold = gold, now_gold = Gold, get_yb = yb, now_yb = Yb, get_rqz = 0, now_rqz = 0 });
        }

        object Login() => Ok(new
        {
            user_info = new
            {
                id = 10001, invitation_code = "FG10001", app_id = 79, agent_id = 1, reg_agent_id = 1, agent_pid = 0,
                imei = "", oaid = "", mac = "", imei_imitate = "", reg_time = 0, reg_date = 0, reg_ip = "127.0.0.1", reg_hour = 0,
                nickname = "测试玩家", face = Site + "/static/face.png", level = 1, version_num = "1.0." + VersionCode,
                now_version_num = "1.0." + VersionCode, version_code = VersionCode, device_type = "android",
                cash_out_status = 1, cash_out_money = "0", status = 1, new_user_gold = 0, now_gold = Gold, now_yb = Yb,
                count_gold = Gold, is_new_user = newPlayerHbOpen ? 1 : 0, rqz = 0, cqg_gold = cqgClaimed ? 0 : CqgGold,
            },
            is_report = false,
            app_config = new
            {
                privacy = Site + "/privacy.html", agreement = Site + "/agreement.html", tx_warning_time = "7",
                reg_warning_time = "1", settlement_price = 0, app_name = "水果游戏",
            },
            invite_agent_id = "0", fy_config = "", exchange_rate = "10000",
            invitation_config = new { invitation_sm = "邀请好友一起玩", invitation_link = Site + "/invite?code=FG10001", ewm = Site + "/static/ewm.png" },
            rqz_sm = "",
            ad_download_config = new { first_tj_video = "0", jg_video = "0", day_limit = "0", new_user_yd_pop = "0", ad_change = "0", is_show = "0", wenan = "" },
            area_is_show = 0,
            activity_cashout_config = new { is_open = "0" },
            cqg_config = new { is_open = 1 },
            saf_config = new { aliyun_saf_status = 0 },
        });

        object AdConfig()
        {
            var net = new { csj = new { num = "1", sort = "1" }, tx = new { num = "0", sort = "2" }, ks = new { num = "0", sort = "3" } };
            string[] positions = { "spa_ad", "common_bottom_ad", "hb_video_ad", "close_full_video_ad", "switch_ad", "reward_code_ad" };
            return Ok(new
            {
                ad_change_config = new { kp = net, jlsp = net, plug = net },
                csj_media_id = "5000001", tx_media_id = "", ks_media_id = "",
                csj_ad_list = positions.Select((p, i) => new { id = i + 1, position = p, code = (900000001 + i).ToString(), high_code = "" }).ToArray(),
                tx_ad_list = new string[0], ks_ad_list = new string[0],
                ad_report = new { ad_log_post_type = "udp", udp_ip = "127.0.0.1", ad_log_type = new { show = 1, click = 1, down = 1, install = 1 } },
                qhcp_config = new { page_qh_num = 3, ad_yc_sj = 1, ad_status = 1 },
                ad_fj = new { kp_fj = 0, sp_fj = 0, cp_fj = 0, hf_fj = 0, xxl_fj = 0, qpsp_fj = 0, ad_fj_ts = "" },
                ad_fj_config = new object[0],
                dllj_config = new { update_content = "", dl_status = 0, service_close = 0, dl_app_list = new string[0] },
            });
        }

        object MainData() => Ok(new
        {
            level = 1, percentage = 30, now_gold = Gold, now_yb = Yb, rqz = 0,
            click_lq_config = new { djlq_status = 1, can_lq = taps < TapsPerDay ? 1 : 0, jl_type = 1 },
            hb_config = HbNames.Select((n, i) => new
            {
                task_id = i + 1, name = n, is_open = n == "新手红包" && !newPlayerHbOpen ? 0 : 1, gk_video = n == "在线红包_10倍" ? 1 : 0,
            }).ToArray(),
        });

        // The first red envelope claimed is the new-player one (the game opens it first, in its guide).
        object CollectHb()
        {
            if (!newPlayerHbOpen) return Gain(Hb, 0);
            newPlayerHbOpen = false;
            return Gain(NewPlayerHb, 0);
        }

        object SignPage() => Ok(new
        {
            sign_data = Enumerable.Range(1, 7).Select(d => new { task_id = 200 + d, day = d, hb_type = d == 7 ? 2 : 1, has_sign = d <= signedDays ? 1 : 0 }).ToArray(),
            today_has_sign = lastSign == DateTime.Today ? 1 : 0,
        });

        object Sign()
        {
            if (lastSign == DateTime.Today) return Refuse("今日已签到");
            lastSign = DateTime.Today;
            signedDays++;
            return signedDays == 7 ? Gain(0, SignYb) : Gain(SignGold, 0);
        }

        // The claimed quest is the first one not yet claimed, in list order (the task id is in the encrypted body).
        object ClaimQuest()
        {
            int i = Array.IndexOf(questClaimed, false);
            if (i < 0) return Refuse("今日任务奖励已全部领取");
            questClaimed[i] = true;
            return Gain(QuestGold, 0);
        }

        object ClaimCqg()
        {
            if (cqgClaimed) return Refuse("今日已领取，请明日再来");
            cqgClaimed = true;
            return Gain(CqgGold, 0);
        }

        object Tap()
        {
            if (taps >= TapsPerDay) return Refuse("当天次数已达上限");
            taps++;
            return Gain(TapGold, 0);
        }

        object WheelPage() => Ok(new
        {
            prize_list = Prizes.Select(p => new { id = p.id, prize_type = p.type, prize = p.prize }).ToArray(),
            zp_config = new { refresh_jg = "12,18,0", free_num = FreeDraws, cj_num = DrawsPerDay, status = 1, next_tenfold = nextTenfold ? 1 : 0 },
            can_luck_draw_num = drawsLeft,
        });

        // Draws land on the slots in DrawOrder. After a 下次十倍 prize, the next draw request is the game's
        // "watch a video for ×10" call: it uses no draw and arms the ×10, which the following draw pays.
        object Draw()
        {
            var ten = Prizes[3];
            if (tenfoldOffered)
            {
                tenfoldOffered = false;
                nextTenfold = true;
                return ZpGift(0, 0, ten.id, ten.type);
            }
            if (drawsLeft <= 0) return Refuse("今日抽奖次数已用完");
            drawsLeft--;
            var p = Prizes[DrawOrder[drawCount++ % DrawOrder.Length]];
            if (p.type == 3)
            {
                tenfoldOffered = true;
                return ZpGift(0, 0, p.id, p.type);
            }
            int amount = p.amount * (nextTenfold ? 10 : 1);
            nextTenfold = false;
            return p.type == 1 ? ZpGift(amount, 0, p.id, p.type) : ZpGift(0, amount, p.id, p.type);
        }

        object ZpGift(int gold, int yb, int prizeId, int prizeType)
        {
            Gold += gold;
            Yb += yb;
            return Ok(new { get_gold = gold, now_gold = Gold, get_yb = yb, now_yb = Yb, get_rqz = 0, now_rqz = 0, get_prize_id = prizeId, prize_type = prizeType });
        }

        object CashOutPage()
        {
            return Ok(new
            {
                rule = "1.红包券满10000可提现1元\n2.新人专享仅可提现一次\n3.提现申请后1-3个工作日到账",
                now_gold = Gold, gold_money = Math.Round(Gold / 10000.0, 2),
                now_yb = Yb, yb_money = Math.Round(Yb / 10000.0, 2),
                withdrawal_list1 = Cash1.Select((o, i) => CashOption(o, cashUsed[i], 1, "红包券", Gold)).ToArray(),
                withdrawal_list2 = Cash2.Select(o => CashOption(o, false, 2, "元宝", Yb)).ToArray(),
            });
        }

        static object CashOption((int id, double amount, int need, string mark) o, bool used, int type, string text, int have) => new
        {
            config_id = o.id, show_times = 1, tx_mark = used ? "明日刷新" : o.mark, amount = o.amount, need_gold = o.need,
            can_tx = !used && have >= o.need ? 1 : 0, sy_times = used ? 0 : 1,
            tj = new { type, text, now = have, need = o.need },
        };

        // The chosen option is in the encrypted body, so a withdrawal takes the cheapest 红包券 option
        // (withdrawal_list1) not yet used: paid and recorded if the balance covers it, refused if not.
        object CashOut()
        {
            int i = Array.IndexOf(cashUsed, false);
            if (i < 0) return Refuse("今日提现次数已用完");
            var o = Cash1[i];
            if (Gold < o.need) return Refuse($"红包券余额不足,提现{o.amount.ToString(CultureInfo.InvariantCulture)}元需要{o.need}红包券");
            Gold -= o.need;
            cashUsed[i] = true;
            var now = DateTime.Now;
            long unix = new DateTimeOffset(now).ToUnixTimeSeconds();
            records.Add(new
            {
                id = records.Count + 1, money = o.amount.ToString(CultureInfo.InvariantCulture), status = 1, type = 1,
                add_time = (int)unix, finish_time = (int)unix, data_time = now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
            });
            return Ok(null, "提现申请成功");
        }
    }
}
