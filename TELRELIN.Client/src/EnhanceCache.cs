/*
 * Shows one feel-enhance entry. SetData looks the entry up by ID, fills the threshold and comment
 * labels, and grays the comment when the given feel is below the threshold.
 */
using TELRELIN.GameData;
using UnityEngine;

public class EnhanceCache : MonoBehaviour
{
	public UILabel m_FeelHeartLabel;

	public UILabel m_FeelEffectLabel;

	private _FEELENHANCE_ m_data;

	private Color m_GrayColor = new Color(0.6745098f, 0.6745098f, 0.6745098f);

	public void SetData(int nFeel, uint uFeelID)
	{
		_FEELENHANCE_ data = _GAMEDATA_<uint, _FEELENHANCE_>.GetData(uFeelID);
		if (data != null)
		{
			m_data = data;
			m_FeelHeartLabel.text = data.nFeel.ToString();
			m_FeelEffectLabel.text = data.pComment;
			if (nFeel >= data.nFeel)
			{
				m_FeelEffectLabel.color = Color.black;
			}
			else
			{
				m_FeelEffectLabel.color = m_GrayColor;
			}
		}
	}

	/// <summary>
	/// Returns 0 until SetData finds an entry; an unknown ID leaves the previous entry in place.
	/// </summary>
	public uint GetDataID()
	{
		if (m_data != null)
		{
			return m_data.id;
		}
		return 0u;
	}
}
