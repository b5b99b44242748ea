/*
 * Scales the parent of the hero's skeleton animation from its current scale to a percentage of its
 * original scale over nParam[0]/10000 s, and sets the scale once more when the component is
 * removed.
 */
using UnityEngine;

public class VirtualEffectDefenderScale : VirtualEffect
{
	private Vector3 _origin;
	private Vector3 _from;
	private Vector3 _to;

    public void Awake()
    {
        m_battleSD = GetComponent<EditorHero>();
        // Awake runs before any start, so _origin holds the scale that the percentages and the
        // restore are based on.
        _origin = m_battleSD.GetSkeletonAnimation().transform.parent.localScale;
    }
	protected override void OnStart()
	{
        // Other started EffectDefenderScale components on the object are removed so that their
        // updates stop writing the scale.
        foreach (var item in GetComponents<EffectDefenderScale>())
        {
            if (item != this && item._started)
            {
                Destroy(item);
            }
        }

        _from = m_battleSD.GetSkeletonAnimation().transform.parent.localScale;
		// nParam[1..3] are percentages of _origin: 150, 150, 100 gives 1.5 times the width and
		// height.
		_to = Vector3.Scale(_origin, new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]) / 100);
	}

	protected override void OnUpdate(float time)
	{
		if (time * 10000 > _effectData.nParam[0])
		{
			m_battleSD.GetSkeletonAnimation().transform.parent.localScale = _to;
			Destroy(this);
		}
		else
		{
			m_battleSD.GetSkeletonAnimation().transform.parent.localScale = Vector3.Lerp(_from, _to, time * 10000 / (float)_effectData.nParam[0]);
		}
	}

	protected void OnDestroy()
	{
		// If another EffectDefenderScale comes first on the hero, the scale stays at _to;
		// otherwise it returns to _origin.
		EffectDefenderScale[] _attacks = m_battleSD.GetComponents<EffectDefenderScale>();
		if (_attacks.Length > 0 && _attacks[0] != this)
        {
			m_battleSD.GetSkeletonAnimation().transform.parent.localScale = _to;
		}
        else
        {
			m_battleSD.GetSkeletonAnimation().transform.parent.localScale = _origin;
		}
	}
}
