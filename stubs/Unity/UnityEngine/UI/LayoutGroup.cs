// Stand-in for Unity (UnityEngine.UI): GridLayoutGroup, which places the active children of a prefab's list
// container in rows (upper-left start, horizontal axis, fixed column count). Not the real engine.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Vector2 m_Spacing;
        [SerializeField] int m_ConstraintCount = 2;

        // Unity rebuilds layouts before each frame is drawn; here that is every LateUpdate.
        void LateUpdate()
        {
            var parent = transform as RectTransform;
            int n = 0, columns = Mathf.Max(1, m_ConstraintCount);
            for (int i = 0; i < transform.childCount; i++)
            {
                if (!(transform.GetChild(i) is RectTransform child) || !child.gameObject.activeSelf) continue;
                float left = (n % columns) * (m_CellSize.x + m_Spacing.x), top = (n / columns) * (m_CellSize.y + m_Spacing.y);
                child.anchorMin = child.anchorMax = new Vector2(0, 1);
                child.sizeDelta = m_CellSize;
                child.anchoredPosition = new Vector2(left + m_CellSize.x * child.pivot.x, -top - m_CellSize.y * (1 - child.pivot.y));
                n++;
            }
        }
    }
}
