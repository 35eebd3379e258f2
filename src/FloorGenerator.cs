/*
 * Lays out a row of floor pieces fetched from a PoolSwitcher, and passes player and node queries
 * on to KnightGameplay00 and KnightGameplayView. Setup must run first, because it fills
 * knightGameplay and sets up the switcher. Reset then gives an empty floorTranList. ChangePoolBit
 * refills that list with NUMBER_OF_FLOOR pieces and starts CoUpdate, which Reset and ChangePoolBit
 * both stop by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FloorGenerator : MonoBehaviour
{
    private const int NUMBER_OF_FLOOR = 7;
    private const float FLOOR_LENGTH = 10f;
    private const int OFFSET = -1;

    public PoolSwitcher poolSwitcher;

    KnightGameplay00 knightGameplay;
    public KnightGameplayView gameplayView;

    private List<Transform> floorTranList;
    private int vpos;

	// Use this for initialization
	void Start ()
	{

	}
	
    public int GetPlayerVPos()
    {
        return knightGameplay.GetVPos();
    }

    public float GetNodeDistance()
    {
        return gameplayView.GetNodeDistance();
    }

    public void ChangeGround( int index )
    {
        poolSwitcher.ChangePoolBit( index );
    }

    public void Setup()
    {
        knightGameplay = KnightGameplay00.Instance;
        vpos = 0;

        poolSwitcher.Setup( 0, 1, delegate()
        {            
        });
    }

    /// <summary>
    /// Started and stopped only by string name, which Unity needs for StopCoroutine(string) to find
    /// it; it waits 0.1 seconds, then yields once per frame.
    /// </summary>
    private IEnumerator CoUpdate()
    {
        yield return new WaitForSeconds( 0.1f );

        while ( true )
        {
            yield return null;
        }
    }

    public void ResetVPos()
    {
        vpos = 0;
    }

    public void Reset( int poolBit = 0, bool isDisposeAllImmediately = true )
    {        
        StopCoroutine( "CoUpdate" );

        // Shifts vpos back by one full set of floors, for example 0 becomes -7.
        vpos -= NUMBER_OF_FLOOR;

        if ( floorTranList != null )
        {
            floorTranList.Clear();
        }
        floorTranList = new List<Transform>();

        poolSwitcher.Reset(poolBit, 1, delegate()
        {
        }, isDisposeAllImmediately);
    }

    public void ChangePoolBit( int poolBit = 0 )
    {
        StopCoroutine( "CoUpdate" );

        vpos -= NUMBER_OF_FLOOR;

        // floorTranList must already exist here, which Reset or an earlier ChangePoolBit ensures.
        floorTranList.Clear();

        floorTranList = new List<Transform>();

        poolSwitcher.ChangePoolBit( poolBit );

        for ( int floor = 0; floor < NUMBER_OF_FLOOR; floor++ )
        {
            Transform floorTran = poolSwitcher.Fetch( 0 ).transform;
            floorTranList.Add( floorTran );
            // With OFFSET -1 and 10-unit pieces, floors 0 to 6 sit at z = -10, 0, 10, up to 50, so
            // one piece lies behind the origin.
            floorTran.position = Vector3.forward * FLOOR_LENGTH * ( floor + OFFSET );
        }

        StartCoroutine( "CoUpdate" );
    }

    private void OOnGUI()
    {
        if ( GUILayout.Button( "Load 0" ) )
        {
            poolSwitcher.ChangePoolBit( 0 );
        }

        if ( GUILayout.Button( "Load 1" ) )
        {
            poolSwitcher.ChangePoolBit( 1 );
        }

        if ( GUILayout.Button( "Load 2" ) )
        {
            poolSwitcher.ChangePoolBit( 2 );
        }

        if ( GUILayout.Button( "Load 3" ) )
        {
            poolSwitcher.ChangePoolBit( 3 );
        }
    }
}
