/*
 * Popup that lists tower supporter candidates. Create loads it and stores the selection callback.
 * SetData adds one TowerSupporterUnit per record to the grid, each wired to OnClick. One click
 * passes that unit's record to the callback, pops the back event and destroys the popup.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using System;

public class SelectTowerSupporter : MonoBehaviour
{
	public UIGrid m_TowerSupporterUnitsGrid;
	private Action<DB_TOWER_PLAYER_DATA> m_OnClickAction = null;

	public static SelectTowerSupporter Create(Transform parentTransform, Action<DB_TOWER_PLAYER_DATA> onClickAction)
	{
		SelectTowerSupporter instance = GData.dataLoadManager.LoadUI<SelectTowerSupporter>
			("THSGUIEx/TownMain/SelectTowerSupporter");
		instance.transform.SetParent(parentTransform);
		instance.transform.localPosition = Vector3.zero;
		instance.m_OnClickAction = onClickAction;

		return instance;
	}

	public void SetData(DB_TOWER_PLAYER_DATA[] dbTowerPlayerDatas)
	{
		TowerSupporterUnit tsu;
		// Each call appends to the grid without clearing earlier units. A null array throws here.
		foreach (DB_TOWER_PLAYER_DATA dbTowerPlayerData in dbTowerPlayerDatas)
		{
			tsu = TowerSupporterUnit.Create(m_TowerSupporterUnitsGrid.transform);
			tsu.SetData(dbTowerPlayerData);
			UIEventListener.Get(tsu.gameObject).onClick = OnClick;
		}
		m_TowerSupporterUnitsGrid.Reposition();
	}

	private void OnClick(GameObject obj)
	{
		if (m_OnClickAction != null)
		{
			TowerSupporterUnit tsu = obj.GetComponent<TowerSupporterUnit>();
			if (tsu != null)
			{
				m_OnClickAction(tsu.DBTowerPlayerData);
			}
		}
		// Runs even with no callback or no unit component, so any click closes the popup.
		MainScreenControll.g_Instance.m_BackEvent.Pop();
		Destroy(this.gameObject);
	}
}
