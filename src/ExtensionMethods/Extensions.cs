/*
 * Plays the source only when the shared Manager reports sound unmuted.
 */
using UnityEngine;

namespace ExtensionMethods
{
	public static class Extensions
	{
		public static void ManagedPlay(this AudioSource source)
		{
			if (!Singleton<Manager>.Instance.soundMuted)
			{
				source.Play();
			}
		}
	}
}
