/*
 * Spawns pooled loot drops, waits half a second, then tweens each one to a fixed point before
 * counting it. Counted loot raises the total shown as "X<n>" and merges into lootItems by item ID.
 * Finished drops go back onto a stack for reuse. DropBattleLoot relies on Start having created
 * that stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Network.Protocols.GameClient.GameServer;

public class BattleLootControl : MonoBehaviour {

	internal List<DB_ITEM_DATA> lootItems = new List<DB_ITEM_DATA> ();
	public Transform m_DropContainer;
	public UILabel m_ItemNum;
    public BattleLoot m_BattleLootObj;
    /// <summary>
    /// 已拾取道具数量
    /// </summary>
    public int itemNum { get; private set; }

    /// <summary>
    /// 已拾取金币总计
    /// </summary>
    public int goldNum { get; private set; }

	Stack<BattleLoot> lootPool;
	
	// Use this for initialization
	void Start () {
	
		lootPool = new Stack<BattleLoot>();
	}
	
	internal void DropBattleLoot(uint itemID, Vector3 pos, int amount = 1) {

		BattleLoot loot = GetLootItem ();

		loot.SetData (itemID, amount);

        loot.transform.parent = m_DropContainer;

        loot.transform.localPosition = pos;

        StartCoroutine(StartLootEff(loot));
	}

    IEnumerator StartLootEff(BattleLoot loot)
    {
        yield return new WaitForSeconds(0.5f);

        // Reparenting keeps the world position, so the localPosition read next is in this object's
        // space and the tween starts where the drop sits.
        loot.transform.parent = transform;

        Vector3 startPos = loot.transform.localPosition;
        

        loot.m_TweenPos.from = new Vector3(startPos.x, startPos.y, -15);
        loot.m_TweenPos.to = new Vector3(-600, 323, -15);
        loot.m_TweenPos.ResetToPlay(true);

        yield return new WaitForSeconds(loot.m_TweenPos.duration);
        UpdateItem(loot);
        CycleLootItem(loot);
    }

  

    void UpdateItem(BattleLoot loot)
    {
        itemNum += loot.amount;
        m_ItemNum.text = "X" + itemNum;

		// A repeated ID adds to the existing entry; drops of 2 and then 3 of one item leave one
		// entry with Num 5.
		foreach (DB_ITEM_DATA itemData in lootItems) {
			if(itemData.ItemID == loot.itemID){
				itemData.Num += loot.amount;
				return;
			}
		}

		DB_ITEM_DATA data = new DB_ITEM_DATA();
		data.ItemID = loot.itemID;
		data.Num = loot.amount;
		lootItems.Add (data);
    }


	
	BattleLoot GetLootItem () {
		// Reuses a pooled drop before cloning the template.
		if (lootPool.Count > 0) {
			return lootPool.Pop();
		}
        return Instantiate(m_BattleLootObj) as BattleLoot;
	}
	
	void CycleLootItem (BattleLoot loot) {
		loot.SetActive(false);
		lootPool.Push(loot);
	}
}
