/*
 * Keeps a pool of reusable GameObjects for each prefab loaded from Resources. LoadReceipt copies
 * counts and builds folder/prefab paths from one GeneralPoolReceipt, and BeginPreload starts
 * CoPreload once. CoPreload loads the prefabs, fills a waiting list per prefab with inactive
 * copies, sets initialized and fires finishPreloadCallback. FetchObjectFromPool moves an object
 * from waiting to working and activates it, and RecycleObjectToPool moves it back, using the
 * prefab index written into each object's name. Obliterate hands every pooled and group object to
 * disposerObjList, which CoUpdateDisposer empties each frame and DisposeAllImmediately empties at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GeneralPool : MonoBehaviour
{
    public static GeneralPool Instance;

    /*
     * delegate function 是一個function pointer 可以用來維護一個指向函數的指標
     * 因此可以攜帶另一個函數到這個class當中，可以用來呼叫其他函數，或是當作參數傳遞
     */
    public delegate void CallbackDelegate();

    public bool isPreloadWithDelay;
    public bool isObliterateWithDelay;

    public CallbackDelegate finishPreloadCallback;

    private GameObject[] dnaPrefabArray;
    private int[] preloadAmountArray;
    private int[] maxAmountArray;

    private string[] prefabPathArray;
    public GeneralPoolReceipt[] receiptObjs;

    // 待機池 
    private Transform[] groupTrans;
    /// <summary>
    /// Indexed by prefab position; the pool keeps each object in exactly one of the waiting or
    /// working lists for its index, and deactivates objects whenever it puts them into waiting.
    /// </summary>
    private List<GameObject>[] waitingObjLists;
    private List<GameObject>[] workingObjLists;

    // 垃圾集中場, 只能做序號的交換，不能再用於Fetch及Recycle
    private List<GameObject> disposerObjList;        

    private GameObject fetchObject;

    // preload記數
    private int numberOfAllPreloadObjects;
    private int numberOfPreloadedObjects;

    /// <summary>
    /// isPreloaded blocks a second BeginPreload until Obliterate clears it; initialized is set only
    /// when CoPreload finishes, and it gates Fetch, Recycle, RecycleAll and Obliterate.
    /// </summary>
    private bool isPreloaded;
    private bool initialized;

    public bool GetIsNoWorkingObject( int index )
    {
        return workingObjLists[ index ].Count == 0;
    }

    /// <summary>
    /// 清空所有東西
    /// </summary>
    public void Obliterate()
    {
        if ( !initialized )
        {
            return;
        }

        StopCoroutine( "CoPreload" );

        fetchObject = null;
        GameObject pooledObj = null;

        // 暫存全部關閉
        for ( int i = 0; i < waitingObjLists.Length; i++ )
        {            
            while ( waitingObjLists[ i ].Count > 0 )
            {
                pooledObj = waitingObjLists[ i ][ 0 ];
                waitingObjLists[ i ].Remove( pooledObj );

                // Objects are not destroyed here; CoUpdateDisposer destroys them on a later frame,
                // or DisposeAllImmediately does so at once.
                disposerObjList.Add( pooledObj );
            }
            waitingObjLists[ i ].Clear();
        }

        for ( int i = 0; i < workingObjLists.Length; i++ )
        {
            while ( workingObjLists[ i ].Count > 0 )
            {
                pooledObj = workingObjLists[ i ][ 0 ];
                workingObjLists[ i ].Remove( pooledObj );

                disposerObjList.Add( pooledObj );
            }
            workingObjLists[ i ].Clear();
        }

        // 資料夾全部移除
        for ( int i = 0; i < groupTrans.Length; i++ )
        {            
            // Group objects are disposed the same way, and groupTrans is then dropped, so a new
            // CoPreload has to rebuild it.
            disposerObjList.Add( groupTrans[ i ].gameObject );
        }
        groupTrans = null;

        // Clearing isPreloaded lets BeginPreload run again, for example after LoadReceipt picks
        // another receipt; clearing initialized makes Fetch and Recycle return early until then.
        isPreloaded = false;
        initialized = false;

        // drop refrence
        waitingObjLists = null;
        workingObjLists = null;

        numberOfAllPreloadObjects = 0;
        numberOfPreloadedObjects = 0;
    }

    public void DisposeAllImmediately()
    {
        // The disposer coroutine is stopped by name, matching how Start launches it, while the
        // list is drained here, and it is restarted afterwards.
        StopCoroutine( "CoUpdateDisposer" );

        while ( disposerObjList.Count > 0 )
        {
            // Entries already destroyed compare equal to null in Unity, so they are only removed
            // from the list.
            if ( disposerObjList[ 0 ] != null )
            {
                DestroyImmediate( disposerObjList[ 0 ] );                
            }
            disposerObjList.RemoveAt( 0 );
        }
        
        StartCoroutine( "CoUpdateDisposer" );
    }

    private IEnumerator CoUpdateDisposer ()
    {
        while ( true )
        {            
            if ( disposerObjList.Count > 0 )
            {
                while ( disposerObjList.Count > 0 )
                {
                    if ( disposerObjList[ 0 ] != null )
                    {
                        DestroyImmediate( disposerObjList[ 0 ] );
                    }
                    disposerObjList.RemoveAt( 0 );
                }

                GarbageCollect();
            }

            yield return null;
        }
    }

    private void GarbageCollect()
    {
    }

    /// <summary>
    /// 把所有東西全部指回暫存中
    /// </summary>
    public void RecycleAll()
    {
        // 若沒有初始化就不管了
        if ( !initialized )
        {
            return;
        }
        
        fetchObject = null;
        GameObject pooledObj = null;
        // Each working object is deactivated and appended to the end of its waiting list, so
        // Fetch, which takes from the front, reuses the objects that were already waiting first.
        for ( int i = 0; i < dnaPrefabArray.Length; i++ )
        {
            while ( workingObjLists[ i ].Count > 0 )
            {
                pooledObj = workingObjLists[ i ][ 0 ];

                workingObjLists[ i ].Remove( pooledObj );

                pooledObj.SetActive( false );

                waitingObjLists[ i ].Add( pooledObj );
            }
        }
    }

    public float GetPreloadPercent()
    {        
        if ( numberOfAllPreloadObjects == 0 )
        {
            return 0f;
        }

        // Returns a value from 0 to 100; for example 30 of 120 preloaded objects gives 25.
        return numberOfPreloadedObjects * 100f / numberOfAllPreloadObjects;
    }

    private IEnumerator CoPreload()
    {
        dnaPrefabArray = new GameObject[ prefabPathArray.Length ];

        for ( int index = 0; index < prefabPathArray.Length; index++ )
        {
            dnaPrefabArray[ index ] = Resources.Load( prefabPathArray[ index ] ) as GameObject;            
        }

        groupTrans = new Transform[ dnaPrefabArray.Length ];
        waitingObjLists = new List<GameObject>[ dnaPrefabArray.Length ];
        workingObjLists = new List<GameObject>[ dnaPrefabArray.Length ];

        GameObject sample = null;

        // 算出有多少數量的物件
        numberOfAllPreloadObjects = 0;
        numberOfPreloadedObjects = 0;
        for ( int index = 0; index < preloadAmountArray.Length; index++ )
        {
            // Each prefab adds its preload count capped by its max; preload {5, 20} with max {10,
            // 8} totals 5 + 8 = 13, matching the instantiation loop below.
            numberOfAllPreloadObjects += Mathf.Min( preloadAmountArray[ index ], maxAmountArray[ index ] );
        }
        
        // 開始Preload
        for ( int index = 0; index < dnaPrefabArray.Length; index++ )
        {
            waitingObjLists[ index ] = new List<GameObject>();
            workingObjLists[ index ] = new List<GameObject>();

            GameObject parentObj = new GameObject( string.Format( "{0} group", dnaPrefabArray[ index ].name ) );
            groupTrans[ index ] = parentObj.transform;

            groupTrans[ index ].parent = transform;

            sample = dnaPrefabArray[ index ];
            // Yields one frame per prefab, so a long preload spreads over several frames and
            // GetPreloadPercent can report progress in between.
            yield return null;
            for ( int i = 0; i < preloadAmountArray[ index ] && i < maxAmountArray[ index ]; i++ )
            {
                GameObject newObj = Instantiate( sample ) as GameObject;
                
                newObj.transform.localPosition = sample.transform.localPosition;
                newObj.transform.localRotation = sample.transform.localRotation;
                newObj.transform.localScale = sample.transform.localScale;

                newObj.SetActive( false );
                // The name starts with the prefab index in four digits; for example index 2, copy
                // 5 of a prefab named Tile gives 0002_0005_Tile, and RecycleObjectToPool reads
                // that prefix back.
                newObj.name = string.Format( "{0}_{1}_{2}", index.ToString( "D4" ), i.ToString( "D4" ), sample.name );

                waitingObjLists[ index ].Add( newObj );
                numberOfPreloadedObjects++;
            }   
        }

        initialized = true;

        // The callback fires once and is then cleared, so a later preload calls it only if it is
        // assigned again.
        if ( finishPreloadCallback != null )
        {
            finishPreloadCallback();
            finishPreloadCallback = null;
        }
    }

    public GameObject Create( int index )
    {
        if ( index >= dnaPrefabArray.Length )
        {
            return null;
        }

        // Growth stops at the max: with max 8 and 3 waiting plus 5 working objects, Create returns
        // null.
        if ( waitingObjLists[ index ].Count + workingObjLists[ index ].Count >= maxAmountArray[ index ] )
        {
            return null;
        }

        GameObject sample = dnaPrefabArray[ index ];
        GameObject newObj = Instantiate( sample ) as GameObject;

        newObj.transform.localPosition = sample.transform.localPosition;
        newObj.transform.localRotation = sample.transform.localRotation;
        newObj.transform.localScale = sample.transform.localScale;

        newObj.SetActive( false );
        newObj.name = string.Format( "{0}_{1}_{2}", index.ToString( "D4" ), waitingObjLists[ index ].Count.ToString( "D4" ), sample.name );

        waitingObjLists[ index ].Add( newObj );

        return newObj;
    }

    public GameObject FetchObjectFromPool( int index )
    {
        // 若沒有初始化就不管了
        if ( !initialized )
        {
            return null;
        }

        // 若暫存區不存在就不弄了
        if ( waitingObjLists == null )
        {
            return null;
        }

        // When nothing is waiting, one more object is created if the max allows it; otherwise the
        // fetch returns null.
        if ( waitingObjLists[ index ].Count == 0 )
        {
            if ( Create( index ) == null )
            {
                return null;
            }
        }
        
        // Takes the front of the waiting list and activates it before moving it to working.
        fetchObject = waitingObjLists[ index ][ 0 ];
        fetchObject.SetActive( true );

        workingObjLists[ index ].Add( fetchObject );

        waitingObjLists[ index ].RemoveAt( 0 );

        return fetchObject;
    }

    public bool RecycleObjectToPool( GameObject obj )
    {
        if ( !initialized )
        {
            return false;
        }

        if ( obj == null )
        {
            return false;
        }

        // The index comes from the first four characters of the name set by CoPreload or Create; a
        // renamed object makes Substring or int.Parse throw.
        int index = int.Parse( obj.name.Substring( 0, 4 ) );

        if ( index >= workingObjLists.Length )
        {
            return false;
        }

        // Only objects currently working in this pool are accepted, so recycling the same object
        // twice returns false the second time.
        if ( !workingObjLists[index].Contains( obj ) )
        {
            return false;
        }
        obj.SetActive( false );

        workingObjLists[index].Remove( obj );
        waitingObjLists[ index ].Add( obj );

        return true;
    }

    /// <summary>
    /// Reads the receipt fields directly and only builds paths, so the prefabs load later in
    /// CoPreload; the count arrays are shared with the receipt, not copied.
    /// </summary>
    public void LoadReceipt( int index )
    {
        preloadAmountArray = receiptObjs[ index ].preloadAmountArray;
        maxAmountArray = receiptObjs[ index ].maxAmountArray;

        prefabPathArray = new string[ receiptObjs[ index ].prefabPaths.Length ];
        for ( int i = 0; i < prefabPathArray.Length; i++ )
        {
            prefabPathArray[ i ] = string.Format( "{0}/{1}", receiptObjs[ index ].foldderPath, receiptObjs[ index ].prefabPaths[ i ] );
        }
    }

    public void BeginPreload()
    {
        if ( isPreloaded )
        {
            return;
        }

        isPreloaded = true;

        StartCoroutine( CoPreload() );
    }

    private void Awake()
    {
        Instance = this;
        // Awake runs before Start, so this list exists when CoUpdateDisposer starts reading it.
        disposerObjList = new List<GameObject>();
    }

	// Use this for initialization
    private void Start()
    {
        // Started by name so that DisposeAllImmediately can stop and restart it by name.
        StartCoroutine( "CoUpdateDisposer" );
    }
}
