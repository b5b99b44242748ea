/*
 * Animates the scale of the parent of a unit's skeleton animation object, from its current value
 * to a percentage of the scale captured in Awake, over nParam[0] time units. Starting a new
 * instance destroys the other started instances on the same object. OnDestroy either restores the
 * original scale or leaves the target scale, depending on which instance comes first.
 */
using UnityEngine;

public class EffectDefenderScale : Effect
{
	private Vector3 _origin;
	private Vector3 _from;
	private Vector3 _to;

    public EffectDefenderScale()
    {

    }

	public void Awake()
	{
		_battleUnit = GetComponent<BattleUnit>();
		// _origin is captured when the component wakes, and the targets computed in OnStart are
		// percentages of it.
		_origin = _battleUnit._unitData._objUnitSkeletonAnimation.transform.parent.localScale;
    }

	protected override void OnStart()
	{
		foreach(var t in GetComponents<EffectDefenderScale>())
		{
            if (t != this && t._started)
			    Destroy(t);
		}

		_from = _battleUnit._unitData._objUnitSkeletonAnimation.transform.parent.localScale;
		// For example, nParam[1..3] = 150, 150, 100 on an origin of (1, 1, 1) gives _to = (1.5,
		// 1.5, 1).
		_to = Vector3.Scale(_origin, new Vector3(_effectData.nParam[1], _effectData.nParam[2], _effectData.nParam[3]) / 100f);
	}

	protected override void OnUpdate(float time)
	{
        // Progress is time*10000/nParam[0]. Once it passes 1, the final scale is set and the
        // component removes itself.
        if (time * 10000 > _effectData.nParam[0])
		{
			_battleUnit._unitData._objUnitSkeletonAnimation.transform.parent.localScale = _to;
			Destroy(this);
		}
		else
		{
			_battleUnit._unitData._objUnitSkeletonAnimation.transform.parent.localScale = Vector3.Lerp(_from, _to, time * 10000 / _effectData.nParam[0]);
		}
	}

	protected void OnDestroy()
	{
		var effs = _battleUnit.GetComponents<EffectDefenderScale>();
		// If no EffectDefenderScale is found or this is the first one, the unit returns to
		// _origin; otherwise it stays at this instance's _to.
		if(effs.Length <= 0 || effs[0] == this)
        {
            _battleUnit._unitData._objUnitSkeletonAnimation.transform.parent.localScale = _origin;
        }
        else
        {
            _battleUnit._unitData._objUnitSkeletonAnimation.transform.parent.localScale = _to;
        }
	}
}
