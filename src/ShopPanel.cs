/*
 * Runs the shop popup. Show activates the group, drops the panel from 1000 up with a bounce over 1
 * second, and fades the backdrop to 0.65 alpha over 0.5 seconds. The colliders are enabled only
 * once the drop finishes. Hide turns off the colliders at once and plays the reverse animations,
 * deactivating the group at the end, or it deactivates the group immediately. Both first stop any
 * running tween, so an earlier open or close cannot keep running against the new one.
 */
using UnityEngine;

public class ShopPanel : MonoBehaviour {
	
	public GameObject groupObj;
	public Transform[] trans;
	public Jalratra_NGUIButton[] buttons;
	public UILabel[] priceLabels;
	public UILabel[] amountLabels;
	public Collider[] colliders;
	public RotateBackAndForth rotateBackAndForth;
	public UIWidget[] widgets;
	

	public Jalratra_NGUIButton closeButton{get{return buttons[0];}}
	
	public Jalratra_NGUIButton reviveButton{get{return buttons[1];}}
	public Jalratra_NGUIButton powerStartButton{get{return buttons[2];}}
	public Jalratra_NGUIButton shieldButton{get{return buttons[3];}}
	
	public void SetPrice(int index, int amount){
		priceLabels[index].text = amount.ToString();
	}
	public void SetAmount(int index, int amount){
		// Prefixes the count with x, so 3 shows as x3.
		amountLabels[index].text = "x" + amount.ToString();
	}
	
	public void Show(){
		groupObj.SetActive(true);
		if (cacheNode != null){
			cacheNode.Stop();
		}
		if (cacheAlphaNode != null){
			cacheAlphaNode.Stop();
		}
		rotateBackAndForth.isAnimate.stateBool = true;
		cacheNode =  UAV_MovementNode.MoveAction(trans[0], Vector3.up * 1000, Vector3.zero, 1, 0, UAV_Manager.BounceEaseOut, true, null, delegate(){
			SetColliderEnable(true);
		});
		cacheAlphaNode = UAV_AlphaNode.AlphaAction(widgets[0], 0, 0.65f, 0.5f, 0, true);
	}
	public void Hide(bool immediatly = false){
		rotateBackAndForth.isAnimate.stateBool = false;
		if (cacheNode != null){
			cacheNode.Stop();
		}
		
		if (cacheAlphaNode != null){
			cacheAlphaNode.Stop();
		}
		
		if (immediatly){
			groupObj.SetActive(false);
		}else{
			SetColliderEnable(false);
			cacheNode =  UAV_MovementNode.MoveAction(trans[0], Vector3.zero, Vector3.up * 1000, 0.5f, 0, UAV_Manager.CubicEaseIn, true, null, delegate(){
				groupObj.SetActive(false);
			});
			cacheAlphaNode = UAV_AlphaNode.AlphaAction(widgets[0], 0.65f, 0f, 0.5f, 0, true);
		}
	}
	
	private void SetColliderEnable(bool isEnable){
		for (int i = 0; i < colliders.Length; i++) {
			colliders[i].enabled = isEnable;
		}
	}
	
	void Start () {
		// Starts hidden with no animation.
		Hide (true);
		closeButton.mouseDownDelegate = delegate() {
			Hide(false);
		};
	}
	
	/// <summary>
	/// Handles to the running tweens, kept so the next Show or Hide can stop them.
	/// </summary>
	UAV_Node cacheNode;
	UAV_Node cacheAlphaNode;
	

}
