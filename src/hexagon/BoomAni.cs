/*
 * Polls an explosion animation each frame, passing a stored grid list and follow-up callback to a
 * stored handler once the clip is 70% played, then returning its object to the pool when the clip
 * ends.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace hexagon
{
    public class BoomAni : MonoBehaviour
    {
        public Animator Animation;

        private Action<List<Grid>, Action> _action;
        private List<Grid> _grids;
        private Action _action1;
        private bool isani = false;
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            var state = Animation.GetCurrentAnimatorStateInfo(0);
            var normalizedTime = (state.normalizedTime);

            if (normalizedTime>=0.7f)
            {
                // isani limits the handler to one call per playthrough; it is cleared at the end
                // so a pooled reuse can fire again.
                if (!isani)
                {
                    isani = true;
                    _action?.Invoke(_grids, _action1);
                }
            }
            
            if (normalizedTime>=1)
            {
                isani = false;
                SingBase<PoolMgr>.Instance.PutPoolObj(PoolType.hexagonBoombAni, gameObject, "");
            }
        }

        public void SetCall(Action<List<Grid>, Action> action ,List<Grid> grids,Action action1)
        {
            _action = action;
            _grids = grids;
            _action1 = action1;
        }
    }

}
