/*
 * Turns a drag on this UI object into one of five direction codes. OnBeginDrag stores the start
 * point, and OnEndDrag compares the end point with it. Separately, Update records where the first
 * touch began.
 */
using Num2048;
using UnityEngine;
using UnityEngine.EventSystems;

public class Handle : MonoBehaviour,
    IBeginDragHandler,
    IEventSystemHandler,
    IEndDragHandler
{
    /// <summary>
    /// Starts at -1 so the x &gt;= 0 test in Update fails until a touch has begun.
    /// </summary>
    private Vector2 touchOrigin = -Vector2.one;
 
    private Vector2 _begainPos = Vector2.zero;

    private float left;
    private float right;

    private int direction = 1;
 
    // Use this for initialization
    void Start()
    {
        Debug.DrawRay(Vector3.one,Vector3.forward,Color.red);
    }
    
    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount>0)
        {
            Touch myTouch = Input.touches[0];
                    
            if(myTouch.phase == TouchPhase.Began)
            {
                touchOrigin = myTouch.position;
            }
         
            else if (myTouch.phase == TouchPhase.Ended &&touchOrigin.x >= 0)
            {
                Vector2 touchEnd = myTouch.deltaPosition;
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _begainPos = eventData.position;
        
        Debug.Log("拖拽开始");
    }
   

    public void OnEndDrag(PointerEventData eventData)
    {
        float leftRight = (eventData.position - _begainPos).x;
        float topDown = (eventData.position - _begainPos).y;
        // The larger axis wins: 1 is right, -1 left, 2 up and -2 down. A drag of (30, -10) has
        // |30| > |10| and a positive x, so direction becomes 1.
        if (Mathf.Abs(leftRight) > Mathf.Abs(topDown))
        {
            if (leftRight>0)
            {
                direction = 1 ;
                Debug.Log("向右");
            }else if (leftRight<0)
            {
                direction = -1;
                Debug.Log("向左");
            }
        }
        else if (Mathf.Abs(leftRight) < Mathf.Abs(topDown))
        {
            if (topDown>0)
            {
                direction = 2 ;
                Debug.Log("向上");
            }else if (topDown<0)
            {
                direction = -2 ;
                Debug.Log("向下");
            }
        }
        else
        {
            // Reached when both axes have the same size, including a drag with no movement; either
            // case gives 0.
            direction = 0;
            Debug.Log("上下左右都相等");
        }
       
        
        Debug.Log("拖拽结束");
        
    }
}
