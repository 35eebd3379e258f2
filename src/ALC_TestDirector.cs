/*
 * Runs the tile game. Every two seconds it pulls a tile from a pool while fewer than six are
 * active, appends it to the rail and gives it a random ability. On mouse-down, a raycast on layer
 * 10 calls the tile's button delegate, which installs drag callbacks on the shared
 * ALC_DragManager. Dropping a tile onto another of equal level merges the two into a higher level;
 * dropping it in the upper half of the screen fires its spell and recycles it. A magic ID built
 * from level and stacks picks both the spell and its displayed name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// require module - DragManager

public class ALC_TestDirector : MonoBehaviour {
	/// <summary>
	/// The ordinal values matter: they index skillSprites, choose the label letter and feed
	/// GetMagicID.
	/// </summary>
	public enum Ability {NONE =-1,FIRE,BLIZZARD,LIGHTNING}
	/// <summary>
	/// A squared distance in node units, so tiles closer than about 22.4 units count as
	/// overlapping.
	/// </summary>
	private const float INTERSECTION_DISTANCE_SQR = 500f;

	public class AbilityStack {
		public Ability type = Ability.NONE;
		public int amount = 0;
	}
	
	/// <summary>
	/// Wraps one pooled tile UI object together with its level and merged ability stacks.
	/// </summary>
	public class SkillNode {
		public SimpleButton button;
		public Transform tran;
		public UILabel label;
		bool isActive;
		public Vector3 snapPos;

		public UIWidget bgWidget;
		public UI2DSprite image;

		public Ability mainAbility;
		public int level;
		public List<AbilityStack> abilityStackList = new List<AbilityStack>();
		/// <summary>
		/// Background colour per level, read by SetBGColor; levels past the last entry reuse the
		/// last colour.
		/// </summary>
		UnityEngine.Color[] colorPacks = new UnityEngine.Color[]{
			Color.gray, Color.green, Color.yellow * 0.5f + Color.red * 0.5f, Color.blue
		};
		
		/// <summary>
		/// Expects the transform's first child to hold a UILabel, that child's first child a
		/// UIWidget background, and the background's first child a UI2DSprite.
		/// </summary>
		public SkillNode ( Transform _tran ) {
			snapPos = Vector3.zero;

			tran = _tran;
			level = -1;
			label = _tran.GetChild(0).GetComponent<UILabel>();
			button = _tran.GetComponent<SimpleButton>();

			bgWidget = label.transform.GetChild(0).GetComponent<UIWidget>();
			image = bgWidget.transform.GetChild(0).GetComponent<UI2DSprite>();

			label.enabled = false;
			SetActive(false);
		}

		public bool GetIsActive () {
			return isActive;
		}

		public bool IsLevelMax {
			get {
				// Max level situation 1 - three same element AA BB CC
				// Max level situation 2 - one element and one combination A+BC
				// Max level situation 3 - three element A+B+C

				return level >= 3;
			}
		}

		public void IncreaseLevel () {
			SetLevel( level + 1 );
		}
		
		/// <summary>
		/// Merges every stack of otherNode into this tile, matching the stacks by ability type.
		/// </summary>
		public void AddAbilityStack ( SkillNode otherNode ) {
			for ( var j = 0; j < otherNode.abilityStackList.Count; j++ ) {
				AddAbilityStack( otherNode.abilityStackList[j] );
			}
		}

		/// <summary>
		/// A stack of the same type gains stack.amount; otherwise stack itself is appended and the
		/// label letters are rebuilt.
		/// </summary>
		public void AddAbilityStack ( AbilityStack stack ) {
			for ( var i = 0; i < abilityStackList.Count; i++ ) {
				if ( stack.type == abilityStackList[i].type ) {
					abilityStackList[i].amount += stack.amount;
					return;
				}
			}
			abilityStackList.Add ( stack );

			UpdateSkillImage();
		}

		/// <summary>
		/// Below level 2 the ID is the bare ability value 0-2. Level 3 or more adds 12. Level 2
		/// adds 3 plus three times the second stack's type, or the first stack's type when only one
		/// stack exists. Example: BLIZZARD merged with FIRE gives stacks [BLIZZARD, FIRE] and 1 + 3
		/// + 0·3 = 4, while two FIRE tiles give 0 + 3 + 0 = 3.
		/// </summary>
		public int GetMagicID () {
			var result = (int)mainAbility;

			if ( level >= 3 ) {
				result += 12;
			}
			else if ( level == 2 ) {
				result += 3;
				
				if ( abilityStackList.Count > 1 ) {
					result += (int)abilityStackList[1].type * 3;
				}
				else {
					result += (int)abilityStackList[0].type * 3;
				}
			}
			return result;
		}

		/// <summary>
		/// Resets the tile to level 1 with a single stack of one of type, which is how every
		/// spawned tile starts.
		/// </summary>
		public void SetMainAbility ( Ability type ) {
			SetLevel( 1 );
			mainAbility = type;
			abilityStackList.Clear();

			var stack = new AbilityStack();
			stack.type = mainAbility;
			stack.amount = 1;
			abilityStackList.Add ( stack );

			UpdateSkillImage();
		}

		public void UpdateSkillImage () {
			label.text = string.Empty;
			for ( var i = 0; i < abilityStackList.Count; i++ ) {
				// Each stack type becomes a letter: FIRE is A, BLIZZARD is B and LIGHTNING is C.
				label.text += (char)((int)abilityStackList[i].type + 'A');
			}
		}
		
		public void SetLevel ( int _value ) {
			level = _value;
			SetBGColor( level );
		}
		
		public void SetBGColor ( int index ) {
			bgWidget.color = colorPacks[ Mathf.Min( index, colorPacks.Length - 1) ];
		}
		
		/// <summary>
		/// Tiles merge only at equal level and only while below level 3.
		/// </summary>
		public bool IsSkillCanCombine ( SkillNode otherNode ) {
			return ( level == otherNode.level ) && !IsLevelMax;
		}
		
		/// <summary>
		/// Eases 10·deltaTime of the gap toward snapPos and lands exactly on it once within one
		/// unit, returning true on arrival.
		/// </summary>
		public bool UpdateSnapping () {
			tran.localPosition = Vector3.Lerp( tran.localPosition, snapPos, Time.deltaTime * 10f );
			if ( (tran.localPosition - snapPos).sqrMagnitude < 1f ) {
				tran.localPosition = snapPos;
				return true;
			}
			return false;
		}

		public void SetImage ( Sprite sprite ) {
			image.sprite2D = sprite;
		}
		
		public void SetButtonDelegate ( SimpleButton.EventDelegate buttonDelegate ) {
			button.mouseDownDelegate = buttonDelegate;
		}

		/// <summary>
		/// isActive mirrors the GameObject state, and the pool checks it to decide which tiles to
		/// reuse.
		/// </summary>
		public void SetActive ( bool _value ) {
			tran.gameObject.SetActive ( _value );
			isActive = _value;
		}
		
		public void SetText ( string text ) {
			label.text = text;
		}
		
		public void SetPosition ( float x, float y ) {
			var pos = tran.localPosition;
			pos.x = x;
			pos.y = y;
			tran.localPosition = pos;
		}
	}

	public GameObject nodeDNA;
	public Transform nodeParentTran;

	// DragManager Reference
	ALC_DragManager dragManager;
	public Camera eventCamera;
	RaycastHit hit;

	SkillNode cacheDraggingNode;
	SkillNode cacheIntersectionNode;
	Vector3 oldTranPos;

	/// <summary>
	/// Holds every tile ever created, active or not; FetchNode reuses the inactive ones.
	/// </summary>
	List<SkillNode> nodePool = new List<SkillNode>();
	List<SkillNode> snappingList = new List<SkillNode>();

	public Sprite[] skillSprites;
	Ability[] availableAbilityArray = new Ability[]{ Ability.FIRE, Ability.BLIZZARD, Ability.LIGHTNING };

	public ACH_SimpleBow archerController;

	public ACH_ScreenToField screenToFieldManager;

	public Jalratra_JuicyMotionManager juicyManager;

	ALC_RailManager railManager;

	ALC_InfoBarController infoBarController;

	public Transform highlightTran;

	public AudioClip mergeSFX;

	/// <summary>
	/// Counts tiles handed out and not yet recycled; spawning stops at six.
	/// </summary>
	int countActiveNode = 0;

#region public functions

	public void SetActiveHighlight ( bool _val ) {
		highlightTran.gameObject.SetActive( _val );
	}

	public void SetHighlightPos ( Vector3 pos ) {
		highlightTran.localPosition = pos;
	}

	/// <summary>
	/// Raising every widget's depth by 10 draws the dragged tile above the others.
	/// DecreaseWidgetDepth must undo this when the drag ends.
	/// </summary>
	void IncreaseWidgetDepth ( SkillNode node ) {
		var bgWidgetArray = node.tran.GetComponentsInChildren<UIWidget>();
		foreach ( var widget in bgWidgetArray ) {
			widget.depth += 10;
		}
	}

	void DecreaseWidgetDepth ( SkillNode node ) {
		var bgWidgetArray = node.tran.GetComponentsInChildren<UIWidget>(true);
		foreach ( var widget in bgWidgetArray ) {
			widget.depth -= 10;
		}
	}

	/// <summary>
	/// Remembers the dragged tile and makes its current position the default snapPos.
	/// </summary>
	void SetCacheDraggingNode ( SkillNode node ) {
		if ( cacheDraggingNode == node ) {
			return;
		}
		
		if ( cacheDraggingNode != null ) {
			RemoveCacheDraggingNode();
		}
		cacheDraggingNode = node;
		
		cacheDraggingNode.snapPos = cacheDraggingNode.tran.localPosition;
	}
	
	void RemoveCacheDraggingNode () {
		cacheDraggingNode = null;
	}

	void AddSnapping ( SkillNode node ) {
		if ( snappingList.Contains(node) ) {
			return;
		}
		snappingList.Add ( node );
	}
	
	void RemoveSnapping ( SkillNode node ) {
		snappingList.Remove ( node );
	}

	/// <summary>
	/// Keyframes for a pop at the tile's current position: zero scale, an overshoot to 1.2, a dip
	/// to 0.8 in x and y, then a settle at 1.
	/// </summary>
	public JuicyMotionManager.TranState[] GetTranStatesScaleUpExactgerate ( Transform _tran ) {
		var idx = 0;
		var statesArray = new JuicyMotionManager.TranState[4];
		statesArray[idx ++] = new JuicyMotionManager.TranState ( 
		                              _tran.localPosition,
		                              Vector3.zero,
		                              Vector3.zero,
		                              0f
		                              );
		statesArray[idx ++] = new JuicyMotionManager.TranState ( 
		                              _tran.localPosition,
		                              Vector3.one * 1.2f,
		                              Vector3.zero,
		                              0.2f
		                              );
		statesArray[idx ++] = new JuicyMotionManager.TranState ( 
		                              _tran.localPosition,
		                              new Vector3 ( 0.8f, 0.8f, 1f ),
		                              Vector3.zero,
		                              0.15f
		                              );
		statesArray[idx ++] = new JuicyMotionManager.TranState ( 
		                              _tran.localPosition,
		                              Vector3.one,
		                              Vector3.zero,
		                              0.25f
		                              );
		return statesArray;
	}

	public void AddJuicyEffect ( Transform _tran ) {
		var task = new JuicyMotionManager.Task ( _tran );
		task.states = GetTranStatesScaleUpExactgerate( _tran );
		juicyManager.AddTask ( task );
	}

	// Use this for initialization
	void Start () {
		dragManager = ALC_DragManager.Instance;
		railManager = ALC_RailManager.Instance;
		infoBarController = ALC_InfoBarController.Instance;
		nodeDNA.SetActive( false );
		SetActiveHighlight ( false );

		CooldownDetectSimpleButton();
		
		StartCoroutine("CoSpawnRoutine");
		StartCoroutine("CoUpdateSnapping");
	}

	/// <summary>
	/// The upper half of the screen counts as the battlefield.
	/// </summary>
	bool CheckIfInCombatArea () {
		return Input.mousePosition.y > Screen.height * 0.5f;
	}

	void SpawnNode () {
		var node = FetchNode();
		railManager.AddNode ( node.tran );
		// New tiles appear at x 400 on the rail line, and the rail layout eases them into their
		// slots.
		node.SetPosition( 400f, -35.4f );
		node.SetMainAbility ( availableAbilityArray[ UnityEngine.Random.Range(0, availableAbilityArray.Length) ] );
		node.SetImage ( skillSprites[(int)node.mainAbility] );
		// Runs on mouse-down over this tile. Each press rebinds the drag manager's callbacks to
		// this tile, replacing those set by the last tile.
		node.SetButtonDelegate(()=>{
			oldTranPos = node.tran.localPosition;
			SetCacheDraggingNode ( node );
			IncreaseWidgetDepth ( node );
			dragManager.draggingCallback = ( Vector3 _val )=>{

				// The pixel offset since the press is scaled into node units and added to the
				// start position, lifted 25 units.
				cacheDraggingNode.tran.localPosition = oldTranPos 
					+ ALC_DragManager.ScreenToNodePos(_val) 
					+ Vector3.up * 25f;
				
				// Only a combinable overlap stays in cacheIntersectionNode, so the drop merges
				// only when the highlight was showing.
				cacheIntersectionNode = DetectIntersection( cacheDraggingNode );
				if ( cacheIntersectionNode != null ) {
					if ( cacheIntersectionNode.IsSkillCanCombine( cacheDraggingNode ) ) {
						SetActiveHighlight( true );
						SetHighlightPos ( cacheIntersectionNode.tran.localPosition );
					}
					else {
						cacheIntersectionNode = null;
						SetActiveHighlight( false );
					}
				}
				else {
					SetActiveHighlight( false );
				}

				if ( Input.mousePosition.y > Screen.height * 0.5f ) {
					// This guard stops the field drag and info bar from restarting on every frame
					// spent in the upper half.
					if ( screenToFieldManager.isDragging ) {
						return;
					}
					
					infoBarController.Show ( GetMagicName( cacheDraggingNode.GetMagicID() ) );
					screenToFieldManager.StartDragging();
				}
			};
			
			dragManager.endDragCallback = ( Vector3 _val )=>{
				// Merge: the dragged tile takes the target's place, absorbs its stacks and gains a
				// level. The target leaves the rail and returns to the pool.
				if ( cacheIntersectionNode != null ) {
					cacheDraggingNode.snapPos = cacheIntersectionNode.tran.localPosition;

					cacheDraggingNode.AddAbilityStack( cacheIntersectionNode );
					cacheDraggingNode.IncreaseLevel();
					railManager.RemoveNode( cacheIntersectionNode.tran );

					Recycle( cacheIntersectionNode );
					
					AudioSource.PlayClipAtPoint( mergeSFX, Vector3.zero );
					AddJuicyEffect( cacheDraggingNode.tran );
					
					railManager.SuspendUpdatePos();
					AddSnapping ( cacheDraggingNode );
				}
				else {
					// A drop in the battlefield fires the spell for the tile's magic ID and
					// recycles the tile. A drop anywhere else leaves it on the rail, which eases
					// it back into its slot.
					if ( CheckIfInCombatArea() ) {
						railManager.RemoveNode( cacheDraggingNode.tran );

						archerController.FireMagicBullet ( cacheDraggingNode.GetMagicID() );
						
						Recycle( cacheDraggingNode );
					}
				}
				// This cleanup runs for every outcome, so depth, highlight and info bar are reset
				// before the next press.
				DecreaseWidgetDepth ( cacheDraggingNode );
				cacheIntersectionNode = null;
				RemoveCacheDraggingNode();
				SetActiveHighlight( false );
				infoBarController.Hide();
			};
			
			dragManager.StartDragging();
		});
	}

	string GetMagicName ( int index ) {
		// The magic ID doubles as an index into totemDNAs, and that prefab's name is shown as the
		// spell name.
		return ACH_TotemGenerator.Instance.totemDNAs[index].name;
	}

	IEnumerator CoSpawnRoutine () {
		int MAX_NODE = 6;
		while ( true ) {
			if ( countActiveNode < MAX_NODE ) {
				SpawnNode();
			}

			yield return new WaitForSeconds ( 2f );
		}
	}

#endregion

	bool DetectIntersection ( SkillNode nodeA, SkillNode nodeB ) {
		return ( nodeA.tran.localPosition - nodeB.tran.localPosition ).sqrMagnitude < INTERSECTION_DISTANCE_SQR;
	}

	/// <summary>
	/// Returns the first other active tile in pool order that overlaps node, or null if none does.
	/// </summary>
	SkillNode DetectIntersection ( SkillNode node ) {
		for ( var i = 0; i < nodePool.Count; i++ ) {
			if ( nodePool[i].GetIsActive() == false ) {
				continue;
			}
			if ( nodePool[i] == node ) {
				continue;
			}
			if ( DetectIntersection( node, nodePool[i] ) ) {
				return nodePool[i];
			}
		}
		return null;
	}
	
	void CooldownDetectSimpleButton () {
		StopCoroutine( "CoDetectSimpleButton" );
		StartCoroutine( "CoDetectSimpleButton" );
	}
	
	// Check Mouse Event
	IEnumerator CoDetectSimpleButton () {
		// Mouse-downs during the first second are ignored.
		yield return new WaitForSeconds( 1f );
		while (true) {
			if ( Input.GetMouseButtonDown(0) ) {
				// Only colliders on layer 10 within 100 units are hit. The button's delegate must
				// already be set, or invoking it throws.
				if ( Physics.Raycast ( eventCamera.ScreenPointToRay(Input.mousePosition), out hit, 100f, 1<<10 ) ) {
					var button = hit.collider.transform.GetComponent<SimpleButton>();
					if ( button != null ) {
						button.mouseDownDelegate();
					}
				}
			}
			yield return null;
		}
	}
	
	IEnumerator CoUpdateSnapping () {
		while ( true ) {
			// Stepping i back after RemoveAt keeps the next entry from being skipped. Both
			// inactive tiles and tiles that have arrived drop out.
			for ( var i = 0; i < snappingList.Count; i ++ ) {
				if ( ! snappingList[i].GetIsActive() ) {
					snappingList.RemoveAt( i );
					i --;
				}
				else if ( snappingList[i].UpdateSnapping() ) {
					snappingList.RemoveAt( i );
					i --;
				}
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Clones the inactive template under nodeParentTran with reset local position and scale,
	/// registers it in the pool and activates it.
	/// </summary>
	public SkillNode InstanciateNode () {
		var newTran = ( Instantiate ( nodeDNA ) as GameObject ).transform;
		newTran.parent = nodeParentTran;
		newTran.localPosition = Vector3.zero;
		newTran.localScale = Vector3.one;
		var newNode = new SkillNode ( newTran );
		nodePool.Add ( newNode );
		newNode.SetActive ( true );
		return newNode;
	}
		
	/// <summary>
	/// The count rises whether a pooled tile is reused or a new one is created.
	/// </summary>
	public SkillNode FetchNode () {
		countActiveNode ++;
		for ( var i = 0; i < nodePool.Count; i ++ ) {
			if ( nodePool[i].GetIsActive() == false ) {
				nodePool[i].SetActive ( true );
				return nodePool[i];
			}
		}
		return InstanciateNode ();
	}
	
	/// <summary>
	/// The tile stays in nodePool, deactivated, so FetchNode can hand it out again.
	/// </summary>
	public void Recycle ( SkillNode node ) {
		countActiveNode --;
		node.SetActive ( false );
	}
}
