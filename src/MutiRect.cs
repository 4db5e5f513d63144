using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The teaching overlay: a dark layer with see-through holes (circles and rects, in fractions of
/// the overlay's size) around what the player is to tap next.
/// </summary>
public class MutiRect : MonoBehaviour
{
    //x, y: centre, z: radius
    private List<Vector3> _circles = new List<Vector3>();
    private List<Rect> _rects = new List<Rect>();

    public void Clear()
    {
        _circles.Clear();
        _rects.Clear();
    }

    public void AddCircle(Vector2 center, float radius)
    {
        _circles.Add(new Vector3(center.x, center.y, radius));
    }

    public void AddRect(Rect rect)
    {
        _rects.Add(rect);
    }
}
