/*
 * Steps through the Tetris tutorial. Init must run first: it reads the saved completion flag, sets
 * _step to 1 and loads the NewGuidTetrisConfig table that every other method reads. NextGuid moves
 * _step on by one and has TetrisMgr load that step, until the current row's NextId is 0. At that
 * point the flag is saved as true, TetrisMgr is reinitialized and UITetrisView reveals its game
 * UI. The getters read the current row, and if it is missing they log an error and return null or
 * 0.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

namespace Tetris
{
    public class TetrisNewGuidMgr
    {
        private ObscuredBool _isCompeleteGuid;
        public ObscuredBool IsCompeleteGuid => this._isCompeleteGuid;

        private const string IsCompeletedGuidKey = "IsCompeletedGuidKey";
        private TableT<NewGuidTetrisConfig> tables;
        private int _step;


        public void Init()
        {
            this._isCompeleteGuid = ObscuredPrefs.GetBool(IsCompeletedGuidKey, false);
            this._step = 1;
            tables = TableDatabase.Load<NewGuidTetrisConfig>(nameof(NewGuidTetrisConfig));
        }

        public void StartGuid(int step)
        {

            TetrisMgr.Instance.LoadGuidnum(step);

        }

        public void NextGuid()
        {
            var configLine = tables.GetSection(_step);
            if ((Conditionable)configLine != (Conditionable)null)
            {
                // NextId only marks the last row by being 0; it does not pick the next one. For
                // example, at _step 1 with NextId 5, _step becomes 2 and LoadGuidnum(2) runs.
                if (configLine.NextId == 0)
                {
                    OnCompletedGuid();
                    return;
                }
                _step++;
                StartGuid(_step);
            }
            else
                Debug.LogError((object)"无此配置");
        }

        public void EndCurGuid()
        {
            TetrisMgr.Instance.StopDrop();

        }

        private void OnCompletedGuid()
        {
            _isCompeleteGuid = true;
            ObscuredPrefs.SetBool(IsCompeletedGuidKey, true);
            TetrisMgr.Instance.Init();
            UITetrisView.Instance.ShowUI();
        }

        public string GetNumStr()
        {

            var configLine = tables.GetSection(_step);
            if ((Conditionable)configLine != (Conditionable)null)
                return configLine.Nums;
            Debug.LogError((object)"无此配置");
            return null;
        }

        public int GetCreatNum()
        {

            var configLine = tables.GetSection(_step);
            if ((Conditionable)configLine != (Conditionable)null)
                return configLine.CreatNum;
            Debug.LogError((object)"无此配置");
            return 0;
        }
        public string GetDes()
        {

            var configLine = tables.GetSection(_step);
            if ((Conditionable)configLine != (Conditionable)null)
                return configLine.Des;
            Debug.LogError((object)"无此配置");
            return null;
        }


    }
}
