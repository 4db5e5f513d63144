/*
 * Drives the first-time Zuma tutorial as numbered steps: StartGuid asks ZumaMgr to build the guide
 * balls for a step, NextGuid advances it, and once the step passes 2 the completion flag is stored
 * in ObscuredPrefs and the guide is shut down.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Zuma {
    /// <summary>
    ///第一次进拟人化游戏
    ///-出现第一字母（8号第一关字母）
       //-出现2字母（21号 第一关字母）
       //-出现射箭手指（30号 第一关射箭）
       //-出现射到桶里加号（49号 第一关射到桶里）
       //-出现兔子和道具柜UI（100号 第一关兔子和道具柜出现）
       //-出现兔子和道具柜手指点击（106号 第一关兔子和道具柜出现手指）
       //-游戏加载手指
    /// </summary>
    public class ZumaGuideMgr {
        public static bool isNewPlayer { get; set; }
        private int _step;//步骤
        public int Step { get { return _step; } }
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isZumaGuid;//是否通过引导
        private string ZumaGuidKey = "ZumaGuidKey";
        public ObscuredBool IsZumaGuid { set => _isZumaGuid = value;
            get { return _isZumaGuid; } }
        public void Init() {
            // Starts at 2, so NextGuid called before any StartGuid goes straight to completion.
            _step =2;           
            _isZumaGuid = ObscuredPrefs.GetBool(ZumaGuidKey, false);         
        }
        public void StartGuid( int step=1) {
            Debug.LogError("开始了 "+ step);
            _step = step;
            isNewPlayer = true;
            ZumaMgr.Instance.CreatGuidBall(_step);
        }
        public void NextGuid() {
            Debug.LogError("开始了222222222 " + _step);
            _step++;
            // Example: StartGuid(1), then NextGuid gives 2 and starts that step; the next NextGuid
            // gives 3 and finishes.
            if(_step<=2)
                StartGuid(_step);
            else {
                _isZumaGuid = true;
                ObscuredPrefs.SetBool(ZumaGuidKey, true);
                ZumaMgr.Instance.EndGuid();
                UIZumaGuidView.Instance?.CloseAni();//关闭Ui引导动画
            }
        }
    }
}
