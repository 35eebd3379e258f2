/*
 * Lays cells out in a straight line, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]

public class Jalratra_NGUIGrid : MonoBehaviour 
{
    public Transform[] cells;
    public Vector2 offset=Vector2.zero;
    public Vector2 distance=Vector2.zero;

	public Jalratra_NGUIGrid () 
	{
	}

    void Update()
    {
        RePosition();
    }

    void RePosition()
    {
        if (cells == null)
        {
            return;
        }
        Vector3 pos = Vector3.zero;
        for (int i = 0; i < cells.Length; i++)
        {
            // Cell i sits at offset plus i times distance, with z at 0: offset (10, 0) and
            // distance (50, 0) give x = 10, 60 and 110.
            pos.x = offset.x + i * distance.x;
            pos.y = offset.y + i * distance.y;
            cells[i].localPosition = pos;
        }

    }
}
