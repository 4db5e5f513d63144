/*
 * Pooled particle effect whose emission tint follows a card's color slot and which returns itself
 * to the pool once its particles finish. SetColor derives a slot from the card's index through
 * Utility helpers, GetColor turns that slot into a color, and Update polls the ParticleSystem
 * cached in Awake on every frame.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Card
{
    public class CutCard : MonoBehaviour
    {
        /// <summary>
        /// Held by reference, so writing its emission color changes every renderer that uses this
        /// same Material instance.
        /// </summary>
        public Material Material;
        private ParticleSystem ParticleSystem;
  
        private void Awake()
        {
            ParticleSystem = GetComponent<ParticleSystem>();
        }
        public void SetColor(Card card)
        {
            // The slot comes from the card's Index and from the object ball number for that index
            // passed through Utility.GetUntil; GetColor only recognises slots 1 to 12.
            Material.SetColor("_EmissionColor", GetColor(Utility.GetBallColor(card.Index,Utility.GetUntil(Utility.GetObjectBallNum(card.Index)))));
        }

        private void Update()
        {
            // Checked every frame, so the object goes back to PoolType.cutCard as soon as playback
            // ends.
            if (ParticleSystem.isStopped)
            {
                SingBase<PoolMgr>.Instance.PutPoolObj(PoolType.cutCard,gameObject);
            }
        }

        /// <summary>
        /// Slots 1 to 12 map to fixed HTML colors; any other slot, such as 0 or 13, keeps the
        /// default white.
        /// </summary>
        Color GetColor(int index)
        {
            Color color = Color.white;
            switch (index)
            {
                case 1:
                    ColorUtility.TryParseHtmlString("#FFFF7A",out color);
                    break;
                case 2:
                    ColorUtility.TryParseHtmlString("#FFBA7A",out color);
                    break;
                case 3: 
                    ColorUtility.TryParseHtmlString("#FF7A7A",out color);
                    break;
                case 4:
                    ColorUtility.TryParseHtmlString("#FF7ABA",out color);
                    break;
                case 5:
                    ColorUtility.TryParseHtmlString("#FF7AFF",out color);
                    break;
                case 6:
                    ColorUtility.TryParseHtmlString("#BA7AFF",out color);
                    break;
                case 7:
                    ColorUtility.TryParseHtmlString("#7A7AFF",out color);
                    break;
                case 8:
                    ColorUtility.TryParseHtmlString("#7ABAFF",out color);
                    break;
                case 9:
                    ColorUtility.TryParseHtmlString("#7AFFFF", out color);
                    break;
                case 10:
                    ColorUtility.TryParseHtmlString("#7AFFBA", out color);
                    break;
                case 11:
                    ColorUtility.TryParseHtmlString("#7AFF7A", out color);
                    break;
                case 12:
                    ColorUtility.TryParseHtmlString("#7AFF7A", out color);
                    break;
            }
            return color;
        }
    }
}
