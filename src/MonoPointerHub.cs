/*
 * A name-to-transform registry filled from two parallel Inspector arrays; the last hub to Awake
 * becomes controller.
 */
using UnityEngine;

public class MonoPointerHub : MonoBehaviour
{
    //A lightweight solution for pointer(ex : transform,label) referencing.
    public static MonoPointerHub controller;

    public string[] keyNames;
    public Transform[] trans;

    System.Collections.Generic.Dictionary<string, Transform> dict = new System.Collections.Generic.Dictionary<string, Transform>();

    /// <summary>
    /// Returns null for an unknown key.
    /// </summary>
    public Transform GetTran(string key)
    {
        Transform tran;
        dict.TryGetValue(key, out tran);
        return tran;
    }

    void Awake()
    {
        controller = this;
        dict.Clear();

        // Pairing stops at the shorter array, and null transforms are skipped; a repeated key name
        // makes Dictionary.Add throw.
        for (int i = 0; i < trans.Length; i++)
        {
            if (i >= keyNames.Length)
            {
                break;
            }
            if (trans[i] == null)
            {
                continue;
            }
            dict.Add(keyNames[i], trans[i]);
        }

    }

}
