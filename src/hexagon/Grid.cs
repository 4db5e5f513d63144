/*
 * A board cell that stores its IntX and IntY coordinates, the Hexagon placed on it, and a
 * canvas-space Rect of its check area. Start measures that Rect once, using the canvas carried by
 * the UI manager's view. SetHexagon copies the cell's coordinates onto the piece, and the image
 * methods play a merge flash or the guide's fade in and out.
 */
using DG.Tweening;
using hexagon;
using UnityEngine;
using UnityEngine.UI;

namespace hexagon
{
    public class Grid : MonoBehaviour
    {
        public int IntX;
        public int IntY;
        public Hexagon Hexagon;
        public RectTransform CheckTranform;
        public RectTransform Canvas;
        /// <summary>
        /// Position is the bottom-left corner of CheckTranform in the canvas's local space, and
        /// size is that transform's rect width and height.
        /// </summary>
        public Rect Rect;
        private Canvas _canvas;
        
        void Start()
        {
            _canvas = GameController.Instance.UiMgrBind.View.GetComponent<Canvas>();
            Canvas = _canvas.GetComponent<RectTransform>();
            Rect = GetCurRect();
        }

        public void SetHexagon()
        {
            Hexagon.IntX = IntX;
            Hexagon.IntY = IntY;
            Hexagon.transform.localPosition = Vector3.zero;
        }
        /// <summary>
        /// Also writes the Rect field, so calling it again refreshes the stored area.
        /// </summary>
        private Rect GetCurRect()
        {
            var width = CheckTranform.transform.GetComponent<RectTransform>().rect.width;
            var height = CheckTranform.transform.GetComponent<RectTransform>().rect.height;
            var _LuorX = CheckTranform.transform.GetComponent<RectTransform>().anchoredPosition.x - width / 2;
            var _LuorY =CheckTranform.transform.GetComponent<RectTransform>().anchoredPosition.y - height / 2;
            
            Vector3[] corner = new Vector3[4];
            // Unity fills the corners in the order bottom-left, top-left, top-right, bottom-right,
            // so corner[0] is the minimum corner a Rect expects.
            CheckTranform.GetWorldCorners(corner); 
            Vector2 centre = WorldToCanvasPos(_canvas, corner[0]);
            Rect = new Rect(centre, new Vector2(width,height));
            return Rect;
        }
        //获取放置时矩阵范围
        private Rect GetCurPutDownRect()
        {
            var width = transform.GetComponent<RectTransform>().rect.width;
            var height = transform.GetComponent<RectTransform>().rect.height;
            var _LuorX = transform.GetComponent<RectTransform>().anchoredPosition.x - width / 2;
            var _LuorY =transform.GetComponent<RectTransform>().anchoredPosition.y - height / 2;
            
            Vector3[] corner = new Vector3[4];
            GetComponent<RectTransform>().GetWorldCorners(corner);
            var r= new Rect(WorldToCanvasPos(_canvas, corner[0]), new Vector2(width,height));
            return r;
        }
        Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)
        {
            Vector2 v;
            // The world point is passed as the screen point, with whatever Camera sits on the
            // canvas object. With no camera, Unity treats the canvas as an overlay, where UI world
            // positions are screen pixels.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, world, canvas.GetComponent<Camera>(), out v);
            return (v);
        }

        public void SetCompandImage()
        {
            if (Hexagon!=null )
            {
                Hexagon.CreatComapndAni();
            }
            UIUtility.SetSprite(this.GetComponent<Image>(), EImagePath.icon, "Hexagon_Compound");
            var sequence = DOTween.Sequence();
            // Grows the cell from its resting 96 by 106 to about 170 by 188 over 0.2 seconds, and
            // the completion callback snaps it back to that resting size and sprite.
            sequence.Append(transform.GetComponent<RectTransform>().DOSizeDelta(new Vector2(170.0877f, 187.8051f),0.2f));
            sequence.onComplete = () =>
            {
                UIUtility.SetSprite(this.GetComponent<Image>(), EImagePath.icon, "Hexagon");
                transform.GetComponent<RectTransform>().sizeDelta = new Vector2(96, 106);
            };
        }

        public void GuidShowAni(float time)
        {
            GetComponent<Image>().DOFade(1f, time);
        }
        public void GuidCloseAni(float time)
        {
            GetComponent<Image>().DOFade(0f, time);
        }

    }

   
}
