namespace PixelEngine
{
	/// <summary>
	/// A store's leaderboard service, which a game hands AppStore; the game updates it every frame.
	/// </summary>
	public interface ILeaderboardInterface
	{
		void Update(float secondsElapsed);
	}
}
