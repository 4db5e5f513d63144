/*
 * A numbered piece on the board, located by IntX and IntY; NumIndex chooses both its sprites and
 * the color of its merge arrow. SetColor applies the sprites, and CompandMove flies the arrow
 * toward a target before running a callback. The remaining methods play scale bounces, fade the
 * piece in and out for the guide, and toggle an optional mask.
 */
using System;
using DG.Tweening;
using hexagon;
using UnityEngine;
using UnityEngine.UI;


namespace hexagon
{
    public class Hexagon : MonoBehaviour
    {
        public int IntX;
        public int IntY;
        /// <summary>
        /// Drives the sprite names num_{NumIndex} and Hexagon{NumIndex} and the arrow color;
        /// GetColorNum has colors for 1 to 11.
        /// </summary>
        public int NumIndex;
        public int Type; 
        public GameObject NextHexagon;
        public Transform Arrow;
        public Image Mask;
        public TypeObj TypeObj;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void SetColor()
        {
            // Child 0 must be the number Image, while the piece's own Image shows the background.
            var img = transform.GetChild(0).GetComponent<Image>();
            
            // For NumIndex 3 this loads num_3 here and Hexagon3 for the background below.
            UIUtility.SetSprite(img, EImagePath.num,string.Format("num_{0}",NumIndex));
            img.transform.localScale = Vector3.one * 0.6f;
            // SetNativeSize sizes the Image to the sprite's pixel size, and the 0.6 scale then
            // shrinks it on screen.
            img.SetNativeSize();
            UIUtility.SetSprite(GetComponent<Image>(), EImagePath.num,string.Format("Hexagon{0}",NumIndex));
        }

        public void CompandMove(Vector3 pos, Vector3 dir,Action action)
        {
            // Moved up to the grandparent and made the last sibling so that it draws above the
            // other pieces while it travels.
            Arrow.SetParent((transform.parent.parent));
            Arrow.SetAsLastSibling();
            Arrow.GetChild(0).GetComponent<Image>().color = GetColorNum(NumIndex);
            UIUtility.Setactive(Arrow.gameObject,true);
            // The rotation is set before the tween starts, so the arrow faces its target for the
            // whole 0.5 seconds.
            LookAtPos(Arrow,dir);
            var sequence = DOTween.Sequence();
            sequence.Append(Arrow.DOMove(pos, 0.5f));
            // Hides the arrow and puts it back under this piece before the callback, which may be
            // null, so the next merge finds it in place.
            sequence.onComplete = () =>
            {
                UIUtility.Setactive(Arrow.gameObject,false);
                Arrow.transform.SetParent(transform);
                action?.Invoke();
            };
        }

        public void CreatAni()
        {
            var sequence = DOTween.Sequence();
            // A 0.6 second bounce: it shrinks to 0.95 by 0.2 s, swells to 1.1 by 0.4 s and settles
            // at 1 by 0.6 s.
            sequence.Append(  transform.DOScale(Vector3.one*0.95f, 0.2f));
            sequence.Insert( 0.2f, transform.DOScale(Vector3.one*1.1f, 0.2f));
            sequence.Insert( 0.4f, transform.DOScale(Vector3.one, 0.2f));
        }
        public void CreatGuidShowAction()
        {
            // GetComponentsInChildren includes this object's own Image but skips inactive ones, so
            // the Mask is handled separately in case it is hidden.
            foreach (var im in GetComponentsInChildren<Image>())
            {
                // White with zero alpha also drops any earlier tint, and the later fade only
                // raises the alpha.
                im.color = new Color(1f,1f,1f,0f);
            }

            if (Mask!=null)
            {
                Mask.color = new Color(1f,1f,1f,0f);
            }
        }
        public void CreatGuidShowAni(float time)
        {
            foreach (var im in GetComponentsInChildren<Image>())
            {
                im.DOFade(1f, time);
            }
            if (Mask!=null)
            {
                Mask.DOFade(1f, time);
            }
        }
        public void CreatGuidCloseAni(float time)
        {
            foreach (var im in GetComponentsInChildren<Image>())
            {
                im.DOFade(0f, time);
            }
            if (Mask!=null)
            {
                Mask.DOFade(0f, time);
            }
        }
        public void CreatComapndAni()
        {
            var sequence = DOTween.Sequence();
            // The same bounce as CreatAni at half the step length, finishing in 0.3 seconds.
            sequence.Append(  transform.DOScale(Vector3.one*0.95f, 0.1f));
            sequence.Insert( 0.1f, transform.DOScale(Vector3.one*1.1f, 0.1f));
            sequence.Insert( 0.2f, transform.DOScale(Vector3.one, 0.1f));
        }

        public void SetArrowColor()
        {
            
        }

        public Color GetColorNum(int ballColor)
            {
                // White is the fallback for any value outside 1 to 11, and TryParseHtmlString
                // overwrites it only in a matching case.
                Color color=new Color(255/255f, 255/255f, 255/255f,1f);
                switch (ballColor)
                {
                    //需要生成什么颜色就返回什么颜色
                    case 1:   //#F9E00B
                        ColorUtility.TryParseHtmlString("#F9E00B",out color);
                        break;
                    case 2: //#FFAB00
                        ColorUtility.TryParseHtmlString("#FFAB00",out color);
                        break;
                    
                    case 3:   //#9BE83A
                        ColorUtility.TryParseHtmlString("#9BE83A",out color);
                        break;
                    
                    case 4:   //#57D8BB
                        ColorUtility.TryParseHtmlString("#57D8BB",out color);
                        break;
                    
                    case 5:   //#696BF3
                        ColorUtility.TryParseHtmlString("#696BF3",out color);
                        break;
                    
                    case 6:   //#FF559E
                        ColorUtility.TryParseHtmlString("#FF559E",out color);
                        break;
                    
                    case 7:   //#4EAFFF
                        ColorUtility.TryParseHtmlString("#4EAFFF",out color);
                        break;
                    
                    case 8:   //#FF775F
                        ColorUtility.TryParseHtmlString("#FF775F",out color);
                        break;
                    
                    case 9:   //#E24CED
                        ColorUtility.TryParseHtmlString("#E24CED",out color);
                        break;
                    case 10:  //#E95EC0
                        ColorUtility.TryParseHtmlString("#E95EC0",out color);
                        break;
                    case 11:  //#AB45FF
                        ColorUtility.TryParseHtmlString("#AB45FF",out color);
                        break;
                }
                return color;
            }
        void LookAtPos(Transform arrow,Vector3 pos)
        {
            Vector2 cenpos = Camera.main.WorldToScreenPoint(transform.position);
            Debug.Log(transform.position);
            Debug.Log(cenpos);
            // LookAt's result does not last, because every branch below assigns the rotation
            // outright.
            arrow.transform.LookAt(pos);
            Vector2 cenp = Camera.main.WorldToScreenPoint(arrow.transform.position);
            Vector2 pointP = Camera.main.WorldToScreenPoint(pos);
            // Both deltas are measured in screen pixels: w is the vertical difference and h the
            // horizontal one.
            float w = pointP.y - cenp.y;
            float h = pointP.x - cenp.x;
            float angle = 0;
            if (h >= 0)//右
            {

                if (h == 0)//正中 垂直
                {
                    if (w > 0)//正上
                    {
                        arrow.transform.rotation = Quaternion.Euler(0,0,360+90);
                    }
                    else if (w < 0)//正下
                    {
                        arrow.transform.rotation = Quaternion.Euler(0,0,360-90);
                    }
                    else //就是在本点
                    {
                        // A target on the same pixel falls back to pointing up, at 90 degrees.
                        arrow.transform.rotation = Quaternion.Euler(0,0,360+90);
                    }
                }
                else
                {
                    if (w > 0)//右上
                    {
                        // Atan2 of the absolute values gives the angle to the horizontal, between
                        // 0 and 90 degrees, and each branch then places it in its quadrant.
                        angle = Mathf.Atan2(Mathf.Abs(w), Mathf.Abs(h)) * 180 / Mathf.PI;   //计算角度值,y, x)的返回值是弧度
                        Debug.Log("角度值："+angle);
                        // 360 plus angle is the same as angle, so a target 10 px right and 10 px
                        // up gives 45 degrees.
                        arrow.transform.rotation = Quaternion.Euler(0,0,360+angle);
                    }
                    else if (w < 0)//右下
                    {
                        angle = Mathf.Atan2(Mathf.Abs(w), Mathf.Abs(h)) * 180 / Mathf.PI;   //计算角度值,y, x)的返回值是弧度
                        arrow.transform.rotation = Quaternion.Euler(0,0,360-angle);
                    }
                    else
                    {
                        arrow.transform.rotation = Quaternion.Euler(0,0,360);
                    }
                }
            }
            else//左
            {

                if (w > 0)//左上
                {
                    angle = Mathf.Atan2(Mathf.Abs(w), Mathf.Abs(h)) * 180 / Mathf.PI;   //计算角度值,y, x)的返回值是弧度
                    // 540 minus angle equals 180 minus angle, so a target 10 px left and 10 px up
                    // gives 135 degrees; across all branches the z angle matches the usual Atan2
                    // direction of the target.
                    arrow.transform.rotation = Quaternion.Euler(0,0,540-angle);
                }
                else if (w < 0)//左下
                {
                    angle = Mathf.Atan2(Mathf.Abs(w), Mathf.Abs(h)) * 180 / Mathf.PI;   //计算角度值,y, x)的返回值是弧度
                    arrow.transform.rotation = Quaternion.Euler(0,0,540+angle);
                }
                else
                {
                    // Straight left resolves to 180 degrees.
                    arrow.transform.rotation = Quaternion.Euler(0,0,540);
                }
            }
            
        }

        public void ShowMask()
        {
            if (Mask!=null)
            {
                // Both mask methods do nothing when no Mask is assigned.
                UIUtility.Setactive(Mask.gameObject,true);
            }
        }
        
        public void CloseMask()
        {
            if (Mask!=null)
            {
                UIUtility.Setactive(Mask.gameObject,false);
            }
        }
    }
}
