/*
 * Holds inspector settings for one pool: a folder, the prefab names, and preload and max counts
 * for each prefab. GetReceipt loads each folder/name prefab from Resources when it is called, and
 * the returned Receipt shares the same count arrays.
 */
using UnityEngine;

public class GeneralPoolReceipt : MonoBehaviour
{
    public string foldderPath;
    public string[] prefabPaths;
    public int[] preloadAmountArray;
    public int[] maxAmountArray;

    public Receipt GetReceipt()
    {
        Receipt receipt = new Receipt();
        receipt.preloadAmountArray = preloadAmountArray;
        receipt.maxAmountArray = maxAmountArray;

        receipt.dnaPrefabArray = new GameObject[ prefabPaths.Length ];

        for ( int i = 0; i < prefabPaths.Length; i++ )
        {
            string path = string.Format( "{0}/{1}", foldderPath, prefabPaths[ i ] );
            receipt.dnaPrefabArray[ i ] = Resources.Load( path ) as GameObject;
        }

        return receipt;
    }

    public class Receipt
    {
        public GameObject[] dnaPrefabArray;
        public int[] preloadAmountArray;
        public int[] maxAmountArray;
    }
}
