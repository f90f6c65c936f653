using DarkTonic.MasterAudio;

namespace MivoVel
{
	public static class AudioSystem
	{
		public static void PlaySound(string group, string sound)
		{
			MasterAudio.PlaySound(sound);
		}
	}
}
