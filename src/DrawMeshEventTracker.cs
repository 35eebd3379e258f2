/*
 * Maps screen touches into the controller's virtual coordinates to test whether a touch falls on a
 * node. It also classifies finger movement as a tap or one of four swipe directions. Hit tests
 * read node position, sprite size and view size from the DrawMeshController in dmc. Swipes compare
 * the first and latest touch points against a per-axis threshold of 10 percent of the screen, set
 * in Awake.
 */
using UnityEngine;

public class DrawMeshEventTracker : MonoBehaviour {
	
	public DrawMeshController dmc;
	public Camera raycastCamera;
	
	private Vector3 firstPos = Vector3.zero;   //First touch position
	private Vector3 lastPos = Vector3.zero;   //Last touch position
	public float dragDistance;  //Minimum dragDistance to detect swipe
	private Vector2 dragThreshold = Vector2.zero; // screen
	private float screenWidthRatio = 1f;
	private float screenHeightRatio = 1f;
	
	RaycastHit hit;
	
	public bool GetIsHit(DrawMeshController.DrawNode node, Vector3 touchPoint, float expandScale) 
	{ 
		// Half extents are texture size times node scale times expandScale; a 128-pixel sprite at
		// scale 1 with expandScale 1.2 gives 76.8.
		return GetIsHit(node.position, touchPoint, dmc.GetSpriteWidth(node.index) * 0.5f * expandScale * node.scale.x, dmc.GetSpriteHeight(node.index) * 0.5f * expandScale * node.scale.y);
	}
	public bool GetIsHit(Vector3 nodePos, Vector3 touchPoint, float hitW, float hitH) 
	{ 
		// Moves the origin from the bottom-left pixel to the screen centre, where node space has
		// its origin.
		touchPoint.x -= Screen.width * 0.5f;
		touchPoint.y -= Screen.height * 0.5f;
		
		// Scales pixels to virtual units per axis; on a 1920x1080 screen with virtual width
		// 1365.33, a touch at (1440, 540) becomes (341.33, 0).
		Vector3 invertedPoint = Vector3.right * (touchPoint.x / Screen.width * dmc.GetVirtualWidth()) + Vector3.up * (touchPoint.y / Screen.height * dmc.GetManualHeight());
		Vector3 dist = nodePos - invertedPoint;
		
		// The comparison is strict, so a touch exactly on an edge misses.
		return Mathf.Abs(dist.x) < hitW && Mathf.Abs(dist.y) < hitH; 
	}
	
	void Awake () 
	{
		// For example, 192 by 108 pixels on a 1920x1080 screen.
		this.dragThreshold = new Vector2(Screen.width * 0.1f, Screen.height * 0.1f); // 10% width, height
	}

	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Swipe Input.
	/// </summary>
	private void SwipeInputUpdate()
	{
		foreach (Touch touch in Input.touches) 
		{
			if (touch.phase == TouchPhase.Began){
				firstPos = touch.position;
				lastPos = touch.position;
				
				// SAMPLE CODE 
				if(Physics.Raycast(raycastCamera.ScreenPointToRay(touch.position), out hit, 10000f, 1 << 10) && string.Equals(hit.collider.name, "Jump Btn")){
				}
			}
		    if (touch.phase == TouchPhase.Moved) //check for the swipe while finger is moving on the screen
		    { 
				lastPos = touch.position;
				// A swipe needs more than the threshold on either axis, then the larger axis picks
				// the direction; from firstPos (100,500) to lastPos (400,520) is 300 across and 20 up, a
				// right swipe.
				if(Mathf.Abs(lastPos.x - firstPos.x) > dragThreshold.x || Mathf.Abs(lastPos.y - firstPos.y) > dragThreshold.y){
					if((Mathf.Abs(lastPos.x - firstPos.x)) > (Mathf.Abs(lastPos.y - firstPos.y))){   //If the movement was horizontal
			            if(lastPos.x > firstPos.x){  //If the movement was to the right
			                //Right swipe
			            }else{   //Else it was towards left
			                //Left swipe
			            }
			        }else{   //the movement was vertical.
			            if(lastPos.y > firstPos.y){  //If the movement was upwards
			                //Up swipe
			            }else{   //Swipe down
			                //Down swipe
			            }
			        }
				}
		    }
			if (touch.phase == TouchPhase.Ended) //check if the finger is removed from the screen
		    {
				// The same test runs on release, so a drag that never passed the threshold ends as
				// a tap.
				if(Mathf.Abs(lastPos.x - firstPos.x) > dragThreshold.x || Mathf.Abs(lastPos.y - firstPos.y) > dragThreshold.y){
					if((Mathf.Abs(lastPos.x - firstPos.x)) > (Mathf.Abs(lastPos.y - firstPos.y))){   //If the movement was horizontal
			            if(lastPos.x > firstPos.x){  //If the movement was to the right
			                //Right swipe
			            }else{   //Else it was towards left
			                //Left swipe
			            }
			        }else{   //the movement was vertical.
			            if(lastPos.y > firstPos.y){  //If the movement was upwards
			                //Up swipe
			            }else{   //Swipe down
			                //Down swipe
			            }
			        }
				}else{   //It's a tap as the drag distance is below the threshold
		            //Tap
		        }
		    }
		}
	}
}
