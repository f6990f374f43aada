using UnityEngine;

// Extension methods of Animation
public static class ExtensionAnimation
{
	// Plays the clip from its start, even when it is already playing.
	public static void PlayHead(this Animation anim, string clipName)
	{
		anim[clipName].time = 0f;
		anim.Play(clipName);
	}

	// The name of a clip that is playing, or null.
	public static string GetCurrentPlayingAnimationClip(this Animation anim)
	{
		foreach (AnimationState state in anim)
		{
			if (anim.IsPlaying(state.name))
			{
				return state.name;
			}
		}
		return null;
	}
}
