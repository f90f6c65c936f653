using System;
using System.Collections.Generic;

namespace Metagame
{
	public interface IGearManager
	{
		event EventHandler OnGearChanged;

		void AddGear(GearData data);
		void ForceGearChange(GearData data);

		GearData GetCurrentHelmet();
		GearData GetCurrentSkateboard();
		int GetCurrentHelmetIndex();
		int GetCurrentSkateboardIndex();
		List<GearData> GetHelmets();
		List<GearData> GetSkateboards();

		void GoToNextHelmet();
		void GoToPreviousHelmet();
		void GoToNextSkateboard();
		void GoToPreviousSkateboard();
	}
}
