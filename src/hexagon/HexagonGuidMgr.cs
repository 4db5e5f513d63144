/*
 * Tracks the hexagon tutorial's current step and a completion flag, both kept in PlayerPrefs,
 * together with a config table describing each step. Init must run first, since it loads that
 * table and restores saved progress. StartGuide shows the guide view and tells HexagonMgr to begin
 * a step. OnGuideAction then moves on to the row's NextStep, or finishes the tutorial and opens
 * the main view when NextStep is not positive. The Get methods parse a step's number lists out of
 * its config strings.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace hexagon
{
    public class HexagonGuidMgr
    {      
        //------------订阅游戏中新手引导步骤、以及记录当前步骤信息--------------//  
        int _step;  // 当前处于步骤号  
        string _stepStr;  // 当前步骤号数字字符串形式  
        private  TableT<HexagonGuidConfig> _guideTable;
        public bool IsCompletedGuid;//是否完成了引导
        public string StrIsCompletedGuid;
        public void Init()
        {
            _step = 1;
            // PlayerPrefs key for the saved step number.
            _stepStr = "stepStr";
            // PlayerPrefs key of the tutorial-done flag.
            StrIsCompletedGuid = "hexagonIsCompletedGuid";
            _guideTable = TableDatabase.Load<HexagonGuidConfig>("HexagonGuidConfig");
            //读取本地存储
            if (PlayerPrefs.HasKey(StrIsCompletedGuid))
            {
                // Only the exact string true counts as done; any other stored value reads as
                // false.
                IsCompletedGuid = PlayerPrefs.GetString(StrIsCompletedGuid)=="true"?true:false;
            }
            ReadGuideData();
        }

        public int GetStep()
        {
            return _step;
        }
        //------------订阅游戏中新手引导步骤、以及记录当前步骤信息--------------//  
        // 开始引导 通过步骤号开始  
        public void StartGuide(int step)
        {
            Debug.Log("开始引导："+step);
            _step = step;
            UIHexagonGuidView.Show(_step);//让Gameobject可见还未初始化
            //数据存储
            PlayerPrefs.SetInt(_stepStr, _step);

            HexagonMgr.Instance.StartGuid(step);
        }
        
        //  读取玩家数据  取出玩家步骤信息  
        private void ReadGuideData()
        {
            //是否完成过引导
            if (PlayerPrefs.HasKey(StrIsCompletedGuid))
            {
                IsCompletedGuid = PlayerPrefs.GetString(StrIsCompletedGuid)=="true"?true:false;
            }
            //已经存储的引导步骤存储
            if (PlayerPrefs.HasKey(_stepStr))
            {
                _step = PlayerPrefs.GetInt(_stepStr);
            }
            //获取当前引导配置文件 判断是否已经跳过引导如果跳过及将已经跳过的值赋值给步骤
            HexagonGuidConfig gudconfig = GetGuideConfig(_step);
            if (gudconfig != null)
            {
                if (gudconfig.IsFinStep == 0)
                {             
                    _step = gudconfig.BreakBackStep;
                }
                if (gudconfig.IsFinStep == 1)
                {
                    IsCompletedGuid = true;
                }
            }
        }

        void NextGuide(int step)
        {
            StartGuide(step);
        }
        //是否是固定合成的引导
        public bool GetIsComapdnNext()
        {
            // Throws if no row has the current step, so callers rely on a config existing.
            return GetGuideConfig(_step).isCompandNext == 1;
        }
        //步骤切换
        void OnStepDone()
        {
            HexagonGuidConfig config = GetGuideConfig(_step);
            if (config != null)
            {
                int nextStep = config.NextStep;
                // A zero or negative NextStep ends the tutorial, while a missing row does nothing
                // at all.
                if (nextStep > 0)
                {
                    UIMgr.OnCloseView(UIHexagonGuidView.Instance);
                    NextGuide(nextStep);
                }
                else
                {
                    //引导完成
                    IsCompletedGuid = true;
                    PlayerPrefs.SetString(StrIsCompletedGuid,"true");

                    UIMgr.OnCloseView(UIHexagonGuidView.Instance);
                    HexagonMgr.Instance.EndGuid();
                    UI2048HexagonMainView.Instance.Openui();
                    
                }
            }
        }
        

        //------------------如果自身步骤到头了，则关闭引导界面，告知游戏引导结束过了，掉用此方法则切换下一步骤--------//  
        public void OnGuideAction()
        {
            // Errors anywhere in the step chain, including the view and HexagonMgr calls, are
            // logged instead of reaching the caller.
            try
            {
                OnStepDone();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public HexagonGuidConfig GetGuideConfig(int step)
        {
            // Matches the Step field rather than the row index, scanning indices 0 through count
            // and skipping empty sections.
            for (int i = 0; i < _guideTable.count+1; i++)
            {
                HexagonGuidConfig config = _guideTable.GetSection(i);
                if (config != null&&config.Step == step)
                {
                    return config;
                }
            }
            return null;
        }

        public int[] GetNums(int step)
        {
            int[] nums = new int[2];
            // Unlike GetGuideConfig, these readers index rows by position. Splitting [3,5] gives
            // empty, 3, 5, empty, so the inner loop yields {3, 5}; a third number would overflow
            // the two-slot array.
            string[] t = _guideTable.GetSection(step).CeatNums.Split('[', ',', ']');
            for (int i = 1; i < t.Length-1; i++)
            {
                nums[i - 1] = Convert.ToInt32(t[i]);
            }

            return nums;
        }
        public int[] GetFingerNums(int step)
        {
            int[] nums = new int[2];
            string[] t = _guideTable.GetSection(step).FingerPos.Split('[', ',', ']');
            for (int i = 1; i < t.Length-1; i++)
            {
                nums[i - 1] = Convert.ToInt32(t[i]);
            }

            return nums;
        }
        public int GetCreatType(int step)
        {
            return _guideTable.GetSection(step).CreatType;
        }
        public int[][] GetGridNums(int step)
        {
            // Seven rows of 4, 5, 6, 7, 6, 5 and 4 cells, 37 in all, shaped like a hexagonal
            // board.
            int[][]dims =new int[][]{new int[4]{0,0,0,0},new int[5]{0,0,0,0,0},new int[6]{0,0,0,0,0,0},new int[7]{0,0,0,0,0,0,0},new int[6]{0,0,0,0,0,0},new int[5]{0,0,0,0,0},new int[4]{0,0,0,0} };
            // Splitting only on brackets leaves each row as a comma list and the separators as
            // empties or bare commas: [[1,0,0,0],[0,...]] gives empty, empty, 1,0,0,0, a lone
            // comma, then the next row.
            string[] t = _guideTable.GetSection(step).GridNums.Split('[', ']');
            int temp =0;
            int temp1=0;
            for (int i = 1; i < t.Length - 1; i++)
            {
                string [] tem =new[]{""};
                // Separator pieces are skipped, so each kept piece fills the next row in order; a
                // row with more values than its slot count throws.
                if (!String.IsNullOrEmpty(t[i]) &&!t[i].Equals(","))
                {
                    temp1 = 0;
                    tem= t[i].Split(',');
                    for (int j = 0; j < tem.Length; j++)
                    {
                        dims[temp][temp1] = Convert.ToInt32( tem[j]);
                        Debug.Log(dims[temp][temp1]);
                        temp1++;
                    }
                    Debug.Log("&&&&&&&&&&&&&&&&&&&&");
                    temp++;
                }
            }
            return dims;
        }
        
    }
}
