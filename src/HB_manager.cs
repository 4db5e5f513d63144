/*
 * Holds one HB_one record per HB_enum kind in a static dictionary filled by the static constructor
 * on first access; HBmgr reads isOpne, toGG and task_id from it, and a kind not added there throws
 * on lookup.
 */
using System.Collections.Generic;
using UnityEngine;
public static class HB_state
{
    //游戏红包
    static public Dictionary<HB_enum, HB_one> hb_dic;

    static HB_state()
    {
        hb_dic = new Dictionary<HB_enum, HB_one>();
        //随到随领
        hb_dic.Add(HB_enum._2048红包, new HB_one() { });
        hb_dic.Add(HB_enum.在线红包_10倍, new HB_one() { });
        hb_dic.Add(HB_enum.在线红包_普通, new HB_one() { });
        hb_dic.Add(HB_enum.幸运红包, new HB_one() { });
        hb_dic.Add(HB_enum.新手红包, new HB_one() { });
        hb_dic.Add(HB_enum.气泡红包, new HB_one() { });
        hb_dic.Add(HB_enum.飞行红包, new HB_one() { });
    }
}

public class HB_one
{
    public int task_id;
    //是否可打开
    public bool isOpne;
    //是否转广告
    public bool toGG;

    public HB_one()
    {

    }


}
