/*
 * Keeps the rail as a doubly linked list of tile transforms and lays it out from the head. A
 * looping coroutine eases each node toward y -35.4 and toward an x slot 60 units after the
 * previous node, starting at -162. Tiles are appended at the tail and unlinked by transform.
 */
using UnityEngine;
using System.Collections;

public class ALC_RailManager : MonoBehaviour {
	private const float FIRST_POS_X = -162f;
	private const float SPACE_X = 60f;
	public static ALC_RailManager Instance;

	public class CarNode {
		public CarNode nextNode;
		public CarNode prevNode;
		public Transform tran;

		public bool isHead {
			get {
				return prevNode == null;
			}
		}

		public bool isTail {
			get {
				return nextNode == null;
			}
		}

		public CarNode ( Transform _tran ) {
			tran = _tran;
		}
	}

	[HideInInspector]public CarNode headNode;

	public void AddNode ( Transform tran ) {
		var newNode = new CarNode(tran);
		
		// 1. empty 
		if ( headNode == null ) {
			headNode = newNode;
			return; 
		}

		// 2. find tail node
		var node = headNode;
		// Walks to the node with no successor, so the new tile always joins the end of the rail.
		for ( ; node != null; node = node.nextNode ) {
			if ( node.isTail ) {
				InsertNode( node, newNode );
				return;
			}
		}
	}

	public void RemoveNode ( Transform tran ) {
		for ( var node = headNode; node != null; node = node.nextNode ) {
			if ( node.tran == tran ) {
				RemoveNode( node );
				return;
			}
		}
	}

	/// <summary>
	/// Relinks the neighbours around node and moves the head forward when node was first. It then
	/// clears node's links and transform.
	/// </summary>
	public void RemoveNode( CarNode node ) {
		if ( node == headNode ) {
			headNode = node.nextNode;
		}

		if ( node.prevNode != null ) {
			node.prevNode.nextNode = node.nextNode;
		}

		if ( node.nextNode != null ) {
			node.nextNode.prevNode = node.prevNode;
		}

		node.prevNode = null;
		node.nextNode = null;
		node.tran = null;
		node = null;
	}

	// insert newNodeToInsert after the targetNode
	public void InsertNode ( CarNode targetNode, CarNode newNodeToInsert ) {
		newNodeToInsert.nextNode = targetNode.nextNode;
		newNodeToInsert.prevNode = targetNode;
		targetNode.nextNode = newNodeToInsert;
	}

	IEnumerator CoUpdatePos () {
		yield return new WaitForSeconds( 0.75f );

		var curNode = default( CarNode );
		var targetX = FIRST_POS_X;
		var targetY = -35.4f;
		
		var newPos = Vector3.zero;
		while (true) {
			if ( headNode == null ) {
				yield return null;
				continue;
			}
			curNode = headNode;
			targetX = FIRST_POS_X;
			while (true) {
				newPos = curNode.tran.localPosition;
				// Each frame covers 3·deltaTime of the remaining gap, so tiles ease in. The third
				// node aims at x = -162 + 2·60 = -42.
				newPos.x = Mathf.Lerp( newPos.x, targetX, Time.deltaTime * 3f );
				newPos.y = Mathf.Lerp( newPos.y, targetY, Time.deltaTime * 3f );
				curNode.tran.localPosition = newPos;

				curNode = curNode.nextNode;
				if ( curNode == null ) {
					break;
				}
				targetX += SPACE_X;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Restarting the coroutine stops the layout for 0.75 seconds before tiles start closing gaps
	/// again.
	/// </summary>
	public void SuspendUpdatePos () {
		StopCoroutine( "CoUpdatePos" );
		StartCoroutine( "CoUpdatePos" );
	}

	void Awake () {
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		SuspendUpdatePos();
	}
}
