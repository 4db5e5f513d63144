/*
 * Drives one numbered ball: DOTween animations for appearing, moving and a rolling flip of its
 * digits, plus the sprites that show its number. Child 2 is expected to hold the background
 * SpriteRenderer, and child 3 the digit container whose children are single digit sprites.
 * SetBallNum reads NumIndex, turns it into text, lays the digits out with SetNumPos and then
 * colours the background through SetBallColor. The move methods animate the position and trigger
 * the flip.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Zuma
{
    public class Ball : MonoBehaviour
    {
        public int Index;
        /// <summary>
        /// Negative values mark special balls: -1 shows the bomb sprite and any other negative
        /// shows the colour sprite. Zero and above go through Utility.GetObjectBallNum to get the
        /// number shown.
        /// </summary>
        public int NumIndex;

        // Use this for initialization
        void Start()
        {
            CreatAni();
        }

        // Update is called once per frame
        void Update()
        {

        }

        //升级动画
        public void CreatAni()
        {
            // Tweens toward unit scale over 0.2 s, so a ball spawned smaller grows in when Start
            // runs.
            DOTween.Sequence().Append(transform.DOScale(Vector3.one, 0.2f));
        }
        /// <summary>
        /// 旋转
        /// </summary>
        public void RotaeDown(System.Action action = null)
        {

            // Drops the digit container to y -0.46 while tipping it -90 degrees on x over 0.1 s;
            // RotaeUp then runs at 0.3 s.
            var seq = DOTween.Sequence();
            seq.Append(transform.GetChild(3).DOLocalMoveY(-0.46f, .1f));
            seq.Join(transform.GetChild(3).DOLocalRotate(new Vector3(-90, 0), 0.1f));
            // This callback stretches the sequence to 0.3 s, so action runs when RotaeUp starts,
            // not after its roll-back ends.
            seq.InsertCallback(0.3f, RotaeUp);
            seq.onComplete = () => { action?.Invoke(); };

        }
        //还原
        void RotaeUp()
        {
            // Snaps the digits above the ball, then rolls them down to the centre upright, which
            // completes the flip.
            transform.GetChild(3).localPosition = new Vector3(0, 0.46f);
            var seq = DOTween.Sequence();
            seq.Append(transform.GetChild(3).DOLocalMoveY(0, .1f));
            seq.Join(transform.GetChild(3).DOLocalRotate(new Vector3(0,0), 0.1f));

        }

        public void MoveNewPos(Vector2 pos, System.Action call = null)
        {
            // Moves over 0.5 s while the 0.3 s flip plays alongside; call runs when the move ends.
            var s = DOTween.Sequence();
            s.Append(transform.DOLocalMove(pos, 0.5f));
            s.OnComplete(() => { call?.Invoke(); });
            RotaeDown();
        }


        //换位
        public void MoveCompand(Vector2 pos, System.Action call = null)
        {
            // Moves over 0.3 s and tips the digits down over 0.2 s. No RotaeUp is scheduled here,
            // so the digits stay tipped until something else resets them.
            var s = DOTween.Sequence();
            s.Append(transform.DOLocalMove(pos, 0.3f));
            s.OnComplete(() => { call?.Invoke(); });
            var seq = DOTween.Sequence();
            seq.Append(transform.GetChild(3).DOLocalMoveY(-0.46f, .2f));
            seq.Join(transform.GetChild(3).DOLocalRotate(new Vector3(-90, 0), 0.2f));

        }


        /// <summary>
        /// 设置背景颜色
        /// </summary>
        private void SetBallColor()
        {
            // The colour depends on NumIndex and on Utility.GetUntil of the ball's number; the
            // sprite name is "ball" followed by that value.
            var ballcolor = Utility.GetBallColor(NumIndex, Utility.GetUntil(Utility.GetObjectBallNum(NumIndex)));
            transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = UIUtility.SetSpriteBall( transform.GetChild(2).GetComponent<SpriteRenderer>().sprite, EImagePath.num,
                $"ball{ballcolor}");
        }

        private List<NumPos> SetNumPos(int numCount)
        {
            // Layouts for 1 to 5 characters, centred on 0 and scaled down as the count grows: 4
            // characters use 0.95 and 5 use 0.8. Any other count returns an empty list.
            var list = new List<NumPos>();
            switch (numCount)
            {
                case 1:
                    list.Add(new NumPos { Scal = 1, pos = new Vector2(0, 0) });
                    break;
                case 2:
                    list.Add(new NumPos { Scal = 1, pos = new Vector2(-0.127f, 0) });
                    list.Add(new NumPos { Scal = 1, pos = new Vector2(0.124f, 0) });
                    break;
                case 3:
                    list.Add(new NumPos { Scal = 1, pos = new Vector2(-0.25f, 0) });
                    list.Add(new NumPos { Scal = 1, pos = new Vector2(0, 0) });
                    list.Add(new NumPos { Scal = 1, pos = new Vector2(0.25f, 0) });
                    break;
                case 4:
                    list.Add(new NumPos { Scal = 0.95f, pos = new Vector2(-0.357f, 0) });
                    list.Add(new NumPos { Scal = 0.95f, pos = new Vector2(-0.138f, 0) });
                    list.Add(new NumPos { Scal = 0.95f, pos = new Vector2(0.092f, 0) });
                    list.Add(new NumPos { Scal = 0.95f, pos = new Vector2(0.341f, 0) });
                    break;
                case 5:
                    list.Add(new NumPos { Scal = 0.8f, pos = new Vector2(-0.383f, 0) });
                    list.Add(new NumPos { Scal = 0.8f, pos = new Vector2(-0.194f, 0) });
                    list.Add(new NumPos { Scal = 0.8f, pos = new Vector2(0, 0) });
                    list.Add(new NumPos { Scal = 0.8f, pos = new Vector2(0.194f, 0) });
                    list.Add(new NumPos { Scal = 0.8f, pos = new Vector2(0.383f, 0) });
                    break;
            }

            return list;
        }


        /// <summary>
        /// 设置小球数字
        /// </summary>
        public void SetBallNum()
        {
            // Special balls hide every digit and show a half-size background sprite instead.
            if (NumIndex < 0)
            {
                var numObjNeg = transform.GetChild(3);
                for (var i = 0; i < numObjNeg.childCount; i++)
                {
                    UIUtility.Setactive(numObjNeg.GetChild(i).gameObject, false);
                }

                transform.GetChild(2).GetComponent<SpriteRenderer>().sprite = UIUtility.SetSpriteBall(transform.GetChild(2).GetComponent<SpriteRenderer>().sprite, EImagePath.num,
                    NumIndex == -1 ? $"ballBomb" : $"ballColor");
                transform.GetChild(2).localScale = Vector3.one * 0.5f;
                return;
            }


            if (transform.childCount >= 2)
                transform.GetChild(2).localScale = Vector3.one;

            var num = Utility.GetObjectBallNum(NumIndex);
            // Numbers up to 4096 are shown in full and larger ones are shortened by
            // Utility.SwitchUnit. For 2048 the text is 2048, four glyphs at scale 0.95.
            var numlength = num <= 4096 ? num.ToString() : Utility.SwitchUnit(num);

            // The text must be 1 to 5 characters long and the container must have at least that
            // many children, since posDics[i] and GetChild(i) are indexed by character.
            var count = numlength.Length;

            var posDics = SetNumPos(count);
            var numObj = transform.GetChild(3);
            for (var i = 0; i < count; i++)
            {
                // Each character picks the sprite named fnt02_ followed by that character.
                numObj.GetChild(i).GetComponent<SpriteRenderer>().sprite = UIUtility.SetSpriteBall(numObj.GetChild(i).GetComponent<SpriteRenderer>().sprite, EImagePath.num, "fnt02_" + numlength[i]);
                numObj.GetChild(i).transform.localPosition = posDics[i].pos;
                numObj.GetChild(i).transform.localScale = Vector3.one * posDics[i].Scal;
                UIUtility.Setactive(numObj.GetChild(i).gameObject, true);
            }
            // Hides digit slots left over from a longer earlier number.
            for (var i = count; i < numObj.childCount; i++)
            {
                UIUtility.Setactive(numObj.GetChild(i).gameObject, false);
            }

            SetBallColor();
        }

    }
    public class NumPos
    {
        public float Scal;
        public Vector2 pos;
    }
}
