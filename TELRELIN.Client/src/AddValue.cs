/*
 * Shows a floating number made of one sprite per character, slides it between two points and
 * destroys it two seconds later. Create loads and places it, then Initialize fills it and starts
 * it.
 */
using UnityEngine;

public class AddValue : MonoBehaviour
{
	public UISprite m_UISpriteCache;

	public UIGrid m_UIGrid;

	public TweenPosition m_TweenPosition;

	public static AddValue Create(Transform parentTransform, Vector3 position)
	{
		AddValue addValue = GData.dataLoadManager.LoadUI<AddValue>("THSGUIEx/TownMain/AddValue", true);
		addValue.transform.SetParent(parentTransform);
		addValue.transform.position = position;
		return addValue;
	}

	public void Initialize(string stAddValue, Vector3 v3From, Vector3 v3To)
	{
		char[] array = stAddValue.ToCharArray();
		foreach (char c in array)
		{
			UISprite uISprite = global::UnityEngine.Object.Instantiate(m_UISpriteCache);
			uISprite.spriteName = c.ToString();
			uISprite.transform.SetParent(m_UIGrid.transform);
			uISprite.transform.localPosition = Vector3.zero;
			uISprite.SetActive(true);
		}
		// Shifts the grid left by 15 for each character after the first, before Reposition lays
		// out the clones; for example, "+25" has 3 characters and gives x = -30.
		m_UIGrid.transform.localPosition = new Vector3((float)(stAddValue.Length - 1) * -15f, 0f, 0f);
		m_UIGrid.Reposition();
		m_TweenPosition.from = v3From;
		m_TweenPosition.to = v3To;
		m_TweenPosition.Play(true);
		global::UnityEngine.Object.Destroy(base.gameObject, 2f);
	}
}
