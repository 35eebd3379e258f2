/*
 * Hands out a shared Transform, creating an empty GameObject on first use and again after it is
 * destroyed, since Unity reports destroyed objects as null.
 */
using UnityEngine;

public class TempObjectHolder : MonoBehaviour {
    private static Transform mShareInstance;
    public static Transform shareInstance{
        get{
            if(mShareInstance == null){
                GameObject gameObject = new GameObject("Temp_Object_Holder");
                mShareInstance = gameObject.transform;
            }
            return mShareInstance;
        }
    }
}
