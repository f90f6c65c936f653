using System;

namespace Metagame
{
	public interface ILevelManager
	{
		event EventHandler OnLevelChanged;
	}
}
