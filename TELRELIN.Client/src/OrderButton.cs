/*
 * Button component whose Create loads its UI prefab, parents it under a given transform at local z
 * -10, and returns it.
 */
using UnityEngine;

public class OrderButton : MonoBehaviour
{
	public UILabel m_ButtonLabel;

	public static OrderButton Create(Transform parentTransform)
	{
		OrderButton orderButton = GData.dataLoadManager.LoadUI<OrderButton>("THSGUIEx/Other/OrderButton", true);
		orderButton.transform.SetParent(parentTransform);
		orderButton.transform.localPosition = new Vector3(0f, 0f, -10f);
		return orderButton;
	}
}
