/*
 * Plays a one-shot sound named by pParam and then removes itself. On a crit it tries the name with
 * "_" appended first.
 */
using UnityEngine;


public class VirtualEffectSound : VirtualEffect
{
	public bool _isCrit;
	
	public VirtualEffectSound ()
	{
	}
	
	protected override void OnStart ()
	{
		AudioClip clip = null;
		if(_isCrit)
		{
			// Falls back to the plain clip name when no crit variant loads.
			clip = GData.dataLoadManager.LoadAudioClip(_effectData.pParam+"_");
			if(clip == null)
			{
				clip = GData.dataLoadManager.LoadAudioClip(_effectData.pParam);
			}
		}
		else 
		{
			clip = GData.dataLoadManager.LoadAudioClip(_effectData.pParam);
		}
		
		if(clip != null)
		{
			GData.PlaySound(clip, 1f, 1f);
		}
		
		Destroy(this);
	}
}
