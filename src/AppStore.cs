namespace PixelEngine
{
	/// <summary>
	/// What the store the game is built for asks of it. A plain build (EAppStore.None) needs no
	/// title safe area, can open URLs, and has no leaderboard until a game hands one in.
	/// </summary>
	public static class AppStore
	{
		static AppStore()
		{
			CanOpenURLs = true;
		}

		public static EAppStore StoreType { get; set; }
		public static bool NeedsTitleSafeArea { get; set; }
		public static bool CanOpenURLs { get; set; }
		public static ILeaderboardInterface LeaderboardInterface { get; set; }
	}
}
