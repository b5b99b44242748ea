/*
 * A pooled loot drop carrying an item ID and amount; SetData fills and activates it.
 */
using UnityEngine;

public class BattleLoot : MonoBehaviour {

	public static uint    MONEY = 0;
	internal uint itemID;
	internal int amount;
	
	public UISprite m_Image;
    public TweenPosition m_TweenPos;

	internal void SetData(uint itemID, int amount){

		this.itemID = itemID;
		this.amount = amount;

		gameObject.SetActive (true);
	}
}
