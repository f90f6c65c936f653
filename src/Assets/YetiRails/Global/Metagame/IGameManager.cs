using System;

namespace Game
{
	public interface IGameManager
	{
		event EventHandler OnBigCelebration;
		event EventHandler OnGameStateExited;

		void ChangeGameState(Global.GameState state);
		Global.Level GetActiveLevel();
		void ChangeLevel(Global.Level level);
		void PauseGame();
		void UnpauseGame();

		int GetDistanceTravelled();
		int GetPizzaCollected();
		int GetGoldfishCollected();
		int GetBugsCollected();
		int GetCalculatedPointsTotal();
		int GetCalculatedTicketTotal();
	}
}
