// Stand-in for the Heyzap ad SDK's incentivized ads: only the members this game calls.
namespace Heyzap
{
	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string state, string tag);

		public static bool ready = true;
		static AdDisplayListener displayListener;

		public static void fetch() => ready = true;

		public static bool isAvailable() => ready;

		public static void setDisplayListener(AdDisplayListener listener) => displayListener = listener;

		public static void show()
		{
			if (!ready)
			{
				displayListener?.Invoke("failed", "");
				return;
			}
			ready = false;
			foreach (var state in new[] { "show", "incentivized_result_complete", "hide" })
				displayListener?.Invoke(state, "");
		}
	}
}
