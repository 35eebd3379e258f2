/*
 * Connects the on-screen attack and jump buttons to KnightGameplay00 requests and their effects,
 * and lets touches press buttons through raycasts. Start assigns each button's mouseDownDelegate,
 * Update checks every touch that began this frame, and ChangeBtnMode picks which buttons are
 * shown.
 */
using UnityEngine;

public class InputSwitcher : MonoBehaviour
{
    public SimpleButton[] attackButtons;
    public SimpleButton[] jumpButtons;
    public SimpleButtonEffect[] attackButtonsEffect;
    public SimpleButtonEffect[] jumpButtonsEffect;

    KnightGameplay00 knightGameplay;

    public Camera raycastCamera;
    RaycastHit hit;
    public Collider[] colliders;

    // Use this for initialization
    void Start()
    {
        knightGameplay = KnightGameplay00.Instance;
        
        // attackButtonsEffect and jumpButtonsEffect must be at least as long as their button
        // arrays, because each delegate uses the same index into both.
        for ( int i = 0; i < attackButtons.Length; i++ )
        {
            // Copies the loop variable so each delegate keeps its own index; capturing i directly
            // would leave every delegate with the final value, Length, which is past the end of
            // the effect arrays.
            int index = i;
            attackButtons[ i ].mouseDownDelegate = delegate ()
            {
                knightGameplay.RequestAttack();
                attackButtonsEffect[ index ].Display();
            };
        }

        for ( int i = 0; i < jumpButtons.Length; i++ )
        {
            int index = i;
            jumpButtons[ i ].mouseDownDelegate = delegate ()
            {
                knightGameplay.RequestJump();
                jumpButtonsEffect[ index ].Display();
            };
        }
    }

    // Update is called once per frame
    void Update()
    {
        DetectMultiTouchOnSimpleButton();
    }

    void DetectMultiTouchOnSimpleButton()
    {
        Touch[] allTouches = Input.touches;
        for (int i = 0; i < Input.touchCount; i++ )
        {
            if ( allTouches[ i ].phase == TouchPhase.Began )
            {
                // Casts a ray from raycastCamera through the touch's screen position, up to 100
                // units, hitting only layer 25 (mask 1<<25).
                if ( Physics.Raycast( raycastCamera.ScreenPointToRay( Vector3.right * allTouches[ i ].position.x + Vector3.up * allTouches[ i ].position.y ), out hit, 100f, 1<<25 ) )
                {                    
                    // colliders[j] must line up with attackButtons[j]; a hit runs that attack
                    // button's delegate, so touches handled here reach only attack buttons.
                    for ( int j = 0; j < colliders.Length; j++ )
                    {
                        if ( colliders[ j ] == hit.collider )
                        {
                            attackButtons[ j ].mouseDownDelegate();
                        }
                    }
                }                
            }

        }
    }

    /// <summary>
    /// Needs at least two attack buttons and four jump buttons; any modeIndex other than -1 to 2
    /// leaves every button as it is.
    /// </summary>
    public void ChangeBtnMode( int modeIndex )
    {
        // show default
        if ( modeIndex == -1 )
        {
            attackButtons[ 0 ].gameObject.SetActive( true );
            attackButtons[ 1 ].gameObject.SetActive( true );

            jumpButtons[ 0 ].gameObject.SetActive( false );
            jumpButtons[ 1 ].gameObject.SetActive( false );
            jumpButtons[ 2 ].gameObject.SetActive( false );
            jumpButtons[ 3 ].gameObject.SetActive( false );
        }
        // show first jump button and normal attack button only
        else if ( modeIndex == 0 )
        {
            attackButtons[ 0 ].gameObject.SetActive( true );
            attackButtons[ 1 ].gameObject.SetActive( false );

            jumpButtons[ 0 ].gameObject.SetActive( true );
            jumpButtons[ 1 ].gameObject.SetActive( false );
            jumpButtons[ 2 ].gameObject.SetActive( false );
            jumpButtons[ 3 ].gameObject.SetActive( false );
        }
        // show special attack button and second jump button only
        else if ( modeIndex == 1 )
        {
            attackButtons[ 0 ].gameObject.SetActive( false );
            attackButtons[ 1 ].gameObject.SetActive( true );

            jumpButtons[ 0 ].gameObject.SetActive( false );
            jumpButtons[ 1 ].gameObject.SetActive( true );
            jumpButtons[ 2 ].gameObject.SetActive( false );
            jumpButtons[ 3 ].gameObject.SetActive( false );
        }
        // show flip buttons
        else if ( modeIndex == 2 )
        {
            attackButtons[ 0 ].gameObject.SetActive( true );
            attackButtons[ 1 ].gameObject.SetActive( true );

            jumpButtons[ 0 ].gameObject.SetActive( false );
            jumpButtons[ 1 ].gameObject.SetActive( false );
            jumpButtons[ 2 ].gameObject.SetActive( true );
            jumpButtons[ 3 ].gameObject.SetActive( true );
        }
    }
}
