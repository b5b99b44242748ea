/*
 * Shows a floating damage or heal number built from sprite glyphs. SetHitObj clones m_Source once
 * per glyph, names each clone by color and character, and starts a drift tween. DoneWhenFinish
 * fades every sprite, including m_Source, and destroys the object after half a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HitObj : MonoBehaviour {
	public UISprite m_Source;
	public TweenPosition m_TweenPosition;

	#region
	private const int NORMAL_GAP = 28;
	#endregion

	private List<GameObject> m_AllSprites = new List<GameObject>();

	public void SetHitObj( bool isCrit, int hurt, byte cPrevailType, bool left )
	{
		string strHurt = Mathf.Abs(hurt).ToString();
		// Characters start 17 units left of center per character and sit 28 apart. For example,
		// 123 starts at -51, with digits at -51, -23 and 5 and the sign at -79.
		int begin_pos = strHurt.Length * -17;
		m_Source.SetActive(isCrit);
		m_AllSprites.Add(m_Source.gameObject);
		// A positive value is healing, shown in green with a plus. Zero shows a miss, and a
		// negative value is damage colored by side and by cPrevailType.
		if (hurt > 0)
		{
			CloneSprite("green_plus", new Vector3( begin_pos-NORMAL_GAP, 0, -1 ) );
			string strSpriteName = "green_";
			for ( int i = 0; i < strHurt.Length; i ++ )
			{
				CloneSprite(strSpriteName + strHurt[i], new Vector3( begin_pos + NORMAL_GAP*i, 0, -1 ) );
			}
		}
		else
		{
			string sideColor = left ? "purple" : "orange";
			if (hurt == 0)
			{
				CloneSprite(string.Format("{0}_{1}", sideColor, "miss"), new Vector3(begin_pos, 0, -1));
			}
			else
			{
				string typeColor = string.Empty;
				// Any cPrevailType other than 0, 1 or 2 leaves typeColor empty, so the sprite
				// names get a double underscore.
				switch (cPrevailType)
				{
				case 0: //物理
					typeColor = "white";
					break;
				case 1: //法术
					typeColor = "yellow";
					break;
				case 2: //真实
					typeColor = "black";
					break;
				}
				CloneSprite( string.Format("{0}_{1}_minus", sideColor, typeColor), new Vector3(begin_pos - NORMAL_GAP, 0, -1) );
				for ( int i = 0; i < strHurt.Length; i ++ )
				{
					CloneSprite( string.Format("{0}_{1}_{2}", sideColor, typeColor, strHurt[i]), new Vector3( begin_pos + NORMAL_GAP*i, 0, -1 ) );
				}
			}
		}

		m_TweenPosition.duration = 0.5f;
		// The sprites drift sideways a random -50 to 49 units while always rising 50.
		m_TweenPosition.to = new Vector3(Random.Range(-50, 50), 50, 0);
		m_TweenPosition.Play(true);
	}

	private void CloneSprite(string stSpriteName, Vector3 v3Position)
	{
		// Each clone copies m_Source's active state, which may be off when not critical, so every
		// clone is turned on explicitly.
		UISprite sp = Object.Instantiate<UISprite>(m_Source);
		sp.transform.parent = this.transform;
		sp.transform.localPosition = v3Position;
		sp.spriteName = stSpriteName;
		sp.MakePixelPerfect();

		m_AllSprites.Add(sp.gameObject);
		sp.SetActive(true);
	}

	public void DoneWhenFinish()
	{
		StartCoroutine(FadeOut());
	}

	IEnumerator FadeOut()
	{
		foreach (GameObject sp in m_AllSprites )
		{
			TweenAlpha.Begin(sp, 0.5f, 0f);
		}
		yield return new WaitForSeconds(0.5f);
		
		GameObject.Destroy(this.gameObject);
	}
}
