/*
 * Shows short pop-up tips on a canvas. The first ShowTip call only starts Init, and the load
 * callback then sets the canvas, sets the parent node and creates a Tips pool of 4. Each later
 * call either fades out older tips, when more than two are on screen, or shifts existing tips up
 * and shows a pooled tip. The new tip fades in, stays, fades out and then goes back to the pool.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 弹窗管理器
/// </summary>
public class TipsMgr : SingBase<TipsMgr>
{
    /// <summary>
    /// Stays null until the load callback runs, so ShowTip uses it as the initialised flag.
    /// </summary>
    private Canvas _tipsCanvas;

    private Transform _tipsBase;

    private GameObject _prefab;
    public void Init()
    {
        // The canvas, parent node and pool are set only inside this callback, a frame later; a
        // second load's callback finds them set and leaves them.
        ResourcesDatabase.Load("ui/prefabs/uiTipView.prefab",(obj) =>
        {
            if (_tipsBase != null) return; // an earlier load has set them up
            _prefab = obj as GameObject;
            _tipsCanvas = GameController.Instance.UiMgrBind.Tips.GetComponent<Canvas>();
            _tipsCanvas.sortingOrder = 100; //优先级调高 
            _tipsBase = _tipsCanvas.transform; //Tips父节点
            
            PoolMgr.Instance.InitPool(PoolType.Tips, _prefab, 4); //初始化对象池
        });
        


    }
    private void Update()
    {
        UpdateShowAddictTips();
    }
    private void UpdateShowAddictTips()
    {
    }


    //加载提示的预制体
    private GameObject LoadTipPrefab()
    {
        return GameObject.Instantiate(Resources.Load<GameObject>("TipCanvas"));
    }

    //tip显示的总入口
    public void ShowTip(string str, float stayTime = 2.0f,  float moveY = 90.0f)
    {
        if (_tipsCanvas == null) //第一次需要初始化
        {
            Init();
            return; // a tip asked for before the prefab has loaded is not shown
        }

        var index = 0;
        // Fades the oldest childCount − 2 tips in sibling order and shows no new tip on this call.
        // Example: 4 children gives index 2; the first child fades and index drops to 1, then the
        // second fades and index reaches 0, which stops the loop. The faded tips are removed from
        // the canvas later by their own sequence.
        if (_tipsBase.childCount > 2)
        {
            index = _tipsBase.childCount - 2;
            foreach (Transform child in _tipsBase)
            {
                index--;
                //设置透明度为0，断开连接
                child.GetComponent<CanvasGroup>().DOFade(0, 0.25f);
                if (index <= 0)
                {
                    break;
                }
            }
        }
        else
        {
            foreach (RectTransform child in _tipsBase) //所有已经存在的要往上移动
            {
                child.DOLocalMoveY(child.localPosition.y + moveY, 0.3f);
            }

            var tipObj = PoolMgr.Instance.GetPoolObj(PoolType.Tips).GetComponent<RectTransform>();

            tipObj.transform.localPosition = Vector3.zero;
            tipObj.SetParent(_tipsBase);

            // SetParent keeps the world position, so the anchored position is reset again after
            // parenting.
            tipObj.transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            tipObj.transform.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
            tipObj.transform.localScale = Vector3.one;

            tipObj.gameObject.SetActive(true);

            tipObj.GetComponentInChildren<Text>().text = str;


            Sequence tipsSequence = DOTween.Sequence();

            // With other tips already on screen, the stay is extended by the 0.3 s they take to
            // shift up. Example: the default 2 s stay gives 0.2 + 2.3 + 0.8 = 3.3 s in all.
            float delayTime = _tipsBase.childCount == 1 ? 0 : 0.3f;

            tipsSequence.Append(tipObj.GetComponentInChildren<Image>().DOFade(1, 0.2f));
            tipsSequence.Join(tipObj.GetComponentInChildren<Text>().DOFade(1, 0.2f));
            tipsSequence.AppendInterval(stayTime + delayTime);
            tipsSequence.Append(tipObj.GetComponentInChildren<Image>().DOFade(0, 0.8f));
            tipsSequence.Join(tipObj.GetComponentInChildren<Text>().DOFade(0, 0.8f));
            tipsSequence.OnComplete(() => //回收提示的对象
            {
                PoolMgr.Instance.PutPoolObj(PoolType.Tips, tipObj.gameObject);
            });
            tipsSequence.Play();
        }
    }
}
