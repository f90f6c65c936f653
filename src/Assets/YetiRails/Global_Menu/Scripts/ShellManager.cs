using System.Collections.Generic;
using Game;
using Global;
using Metagame;
using UnityEngine;

namespace Shell
{
	/*
		Keeps the stack of open screens under the "UI Root" object. Views come from ShellPrefabs
		(built inactive), are placed under the root and then switched on, so every screen wakes
		with its fields filled.
	*/
	public class ShellManager
	{
		public static ShellManager Instance { get; private set; }

		public IGameManager gameManager;
		public IGearManager gearManager;
		public ShellAnimationHelper animationHelper;
		public ShellPrefabs shellPrefabs;

		private GameObject uiRoot;
		private List<GameObject> openScreens = new List<GameObject>();

		public ShellManager()
		{
			Instance = this;
		}

		public IGearManager GearManager
		{
			get { return gearManager; }
		}

		// The open screens, bottom to top.
		public IList<GameObject> OpenScreens
		{
			get
			{
				RemoveDestroyedScreens();
				return openScreens.AsReadOnly();
			}
		}

		public void HookupManagers(IGameManager gameManager, IGearManager gearManager)
		{
			this.gameManager = gameManager;
			this.gearManager = gearManager;
			gameManager.OnGameStateExited += HandleOnGameStateExited;
		}

		public void Start(ShellPrefabs shellPrefabs, ShellAnimationHelper animationHelper)
		{
			this.shellPrefabs = shellPrefabs;
			this.animationHelper = animationHelper;
			uiRoot = new GameObject("UI Root");
		}

		public void ChangeScreen(ShellPrefabs.ScreenPrefab id)
		{
			RemoveDestroyedScreens();
			while (openScreens.Count > 0)
			{
				CloseTopScreen();
			}
			OpenScreen(id);
			Singleton<SkateUniverseAnalytics>.Instance.ChangeScreen(id.ToString());
		}

		public GameObject PushScreen(ShellPrefabs.ScreenPrefab id)
		{
			RemoveDestroyedScreens();
			return OpenScreen(id);
		}

		public void PopScreen()
		{
			RemoveDestroyedScreens();
			if (openScreens.Count == 0)
			{
				return;
			}
			CloseTopScreen();
			if (openScreens.Count == 0)
			{
				return;
			}

			// The screen below gets its buttons back.
			GameObject top = openScreens[openScreens.Count - 1];
			TitleScreen titleScreen = top.GetComponent<TitleScreen>();
			if (titleScreen != null)
			{
				titleScreen.OptionsMenuClosed();
			}
			LevelSelectOverlayScreen levelSelectScreen = top.GetComponent<LevelSelectOverlayScreen>();
			if (levelSelectScreen != null)
			{
				levelSelectScreen.BuyMenuClosed();
			}
		}

		private void HandleOnGameStateExited(object sender, System.EventArgs e)
		{
			GameEventArgs args = e as GameEventArgs;
			if (args != null && args.State == (int)GameState.GameLost)
			{
				ChangeScreen(ShellPrefabs.ScreenPrefab.GameOverScreen);
			}
		}

		private GameObject OpenScreen(ShellPrefabs.ScreenPrefab id)
		{
			GameObject screen = shellPrefabs.CreateScreen(id);
			screen.transform.parent = uiRoot.transform;
			openScreens.Add(screen);
			screen.SetActive(true);
			return screen;
		}

		// Switched off first so nothing of it acts or can be tapped before it is destroyed at the end of the frame.
		private void CloseTopScreen()
		{
			GameObject screen = openScreens[openScreens.Count - 1];
			openScreens.RemoveAt(openScreens.Count - 1);
			if (screen != null)
			{
				screen.SetActive(false);
				Object.Destroy(screen);
			}
		}

		private void RemoveDestroyedScreens()
		{
			openScreens.RemoveAll(screen => screen == null);
		}
	}
}
