/*
 * Editor helper: ticking apply in the Inspector rounds the world position of each direct child of
 * tran to whole units, once per tick.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Dorvorio_GridSnapper : MonoBehaviour 
{
    #region properties

    public bool apply;
    public Transform tran;

    #endregion

    #region methods

    void DoSnap()
    {
        for (int i = 0; i < tran.childCount; i++) 
        {
            SnapGrid (tran.GetChild(i));
        }
    }

    void SnapGrid(Transform _tran)
    {
        Vector3 pos = _tran.position;
        // RoundToInt sends halves to the even integer, so 2.5 becomes 2, 3.5 becomes 4 and 1.4
        // becomes 1.
        pos.x = Mathf.RoundToInt(pos.x);
        pos.y = Mathf.RoundToInt(pos.y);
        pos.z = Mathf.RoundToInt(pos.z);
        _tran.position = pos;
    }

    #endregion

    #region system

    // Update is called once per frame
    void Update () 
    {
        if(apply)
        {
            apply = false;
            DoSnap();
        }
    }
    #endregion
}
