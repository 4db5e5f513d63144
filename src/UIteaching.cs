/*
 * Tutorial overlay that highlights guide areas with a shrinking rectangle drawn by MutiRect.
 * Showing it sends a tracking event, stores each guide's normalized center in mids and animates
 * guide 0. The first click opens the money dialog and animates guide 1. The second click triggers
 * that dialog's get button, clears the new-player flag, sends another tracking event and destroys
 * the overlay. canClick blocks clicks while an animation runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zuma;

public class UIteaching: UIInstance, IMsgSender, IMsgReceiver
    {

    UIteachingBind _bind;
    public static UIteaching Instance;
    static IMsgSender msgSender;
    float _totalwidth;
    /// <summary>
    /// Cached on first read; 0 counts as not cached, so the size is re-read while the rect is still
    /// zero-sized.
    /// </summary>
    float Totalwidth
    {
        get
        {
            if (_totalwidth == 0)
            {
                _totalwidth = GetComponent<RectTransform>().rect.width;
            }
            return _totalwidth;
        }
    }
    float _totalheight;
    float Totalheight
    {
        get
        {
            if (_totalheight == 0)
            {
                _totalheight = GetComponent<RectTransform>().rect.height;
            }
            return _totalheight;
        }
    }
    public static void Show()
    {
        UIMgr.Show(delegate (UIteaching obj)
        {         
        });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _bind = GetComponent<UIteachingBind>();       
        _bind.myButton.onClick.AddListener(OnMyBtn);      
    }
    bool canClick;
   /// <summary>
   /// Counts handled clicks: 0 before the first, 1 after.
   /// </summary>
   int lunci = 0;
    void OnMyBtn()
    {        
        // canClick stays false until a MakeBox run finishes, so clicks made before the first
        // animation ends are dropped.
        if (!canClick) { return; }
        canClick = false;
        _bind.m_mutiRect.gameObject.SetActive(true);
        _bind.m_mutiRect.enabled = false;
        _bind.m_mutiRect.Clear();
        if (lunci == 0)
        {
            lunci++;
            UIGetMoneyDiolog.Show(true);            
            // Guide 1 must exist in both GuidesRect and mids.
            StartCoroutine(MakeBox(1, 0.6f));
        }
      
        else if (lunci==1) {
            Debug.LogError("开始提现");
            UIGetMoneyDiolog._ins.OnGetBtn();
            ZumaGuideMgr.isNewPlayer = false;
            j<int, int> NoTypeData = new j<int, int>(StatesGame.id, 4);
            SingBase<NetMgr>.Instance.GameToPost(NoTypeData, JieKouEnum.埋点数据接口);
            Destroy(this.gameObject);
        }
    }
    protected override void OnShow()
    {
        base.OnShow();
        
        // Posts the player id with 3 to the tracking endpoint; the second click posts 4.
        j<int, int> NoTypeData = new j<int, int>(StatesGame.id, 3);
        SingBase<NetMgr>.Instance.GameToPost(NoTypeData, JieKouEnum.埋点数据接口);
        mids.Clear();
        foreach (var item in _bind.GuidesRect)
        {
            Rect _rect = new Rect();
            // Converts to fractions of the panel: anchorMin.x 0.5, offsetMin.x -100 and a panel
            // 1000 wide give x 0.4; a guide 200 wide gives width 0.2 and center x 0.5.
            _rect.x = item.anchorMin.x + item.offsetMin.x / Totalwidth;
            _rect.y = item.anchorMin.y + item.offsetMin.y / Totalheight;
            _rect.width = item.rect.width / Totalwidth;
            _rect.height = item.rect.height / Totalheight;
            mids.Add(_rect.center);
        }
     
        // mids is filled before the animation reads it.
        StartCoroutine(MakeBox(0, 0.1f));
    }
    IEnumerator MakeCircle(int m_GuideIndex)
    {         
        // The radius shrinks from 0.581 by 0.05 per step while above 0.03, one step every 0.02
        // seconds.
        for (float i = 0.581f; i > 0.03f; i = i - 0.05f)
        {
            _bind.m_mutiRect.gameObject.SetActive(true);
            _bind.m_mutiRect.enabled = false;
            _bind.m_mutiRect.Clear();
            Rect _rect = new Rect();
            _rect.x = _bind.GuidesRect[m_GuideIndex].anchorMin.x + _bind.GuidesRect[m_GuideIndex].offsetMin.x / Totalwidth;
            _rect.y = _bind.GuidesRect[m_GuideIndex].anchorMin.y + _bind.GuidesRect[m_GuideIndex].offsetMin.y / Totalheight;
            _rect.width = _bind.GuidesRect[m_GuideIndex].rect.width / Totalwidth;
            _rect.height = _bind.GuidesRect[m_GuideIndex].rect.height / Totalheight;
            _bind.m_mutiRect.AddCircle(_rect.center, i);
            _bind.m_mutiRect.enabled = true;
            yield return new WaitForSeconds(0.02f);

        }
    }
    List<Vector2> mids = new List<Vector2>();
    IEnumerator MakeBox(int m_GuideIndex, float wait=0.1f)
    {
        yield return new WaitForSeconds(wait);         
        // The box starts at guide size plus 1 on each axis and shrinks by 0.05 per step; a guide
        // 0.2 wide goes from 1.2 down to 0.2.
        for (float i = 1; i > 0; i = i - 0.05f)
        {
            // Float steps may stop just above 0; snapping to 0 draws the exact guide size last,
            // and the next decrement ends the loop.
            if (i <= 0.05f)
            {
                i = 0;
            }
            _bind.m_mutiRect.gameObject.SetActive(true);
            _bind.m_mutiRect.enabled = false;
            _bind.m_mutiRect.Clear();
            Rect _rect = new Rect();           
            Debug.LogError(Totalwidth + i + " " + Totalheight + i);
            // Division binds first, so i is added to the normalized size.
            _rect.width = _bind.GuidesRect[m_GuideIndex].rect.width / Totalwidth+i;
            _rect.height = _bind.GuidesRect[m_GuideIndex].rect.height / Totalheight +i;
            // The center is set after the size so the box stays centered on the guide.
            _rect.center = mids[m_GuideIndex];
            _bind.m_mutiRect.AddRect(_rect);
            _bind.m_mutiRect.enabled = true;
            yield return new WaitForSeconds(0.02f);

        }
        canClick = true;
    }

}
