// Stand-in for the player's build settings: every scene name with the builder that makes its objects (the order is the build index).
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		public static void RegisterAll()
		{
			Host.RegisterScene("Logo", TitleScenes.BuildLogo);
			Host.RegisterScene("Loading", TitleScenes.BuildLoading);
			Host.RegisterScene("Title", TitleScenes.BuildTitle);
			Host.RegisterScene("Opening", MenuScenes.BuildOpening);
			Host.RegisterScene("StageSelect", MenuScenes.BuildStageSelect);
			Host.RegisterScene("Ready", MenuScenes.BuildReady);
			Host.RegisterScene("Option", MenuScenes.BuildOption);
			Host.RegisterScene("Upgrade", MenuScenes.BuildUpgrade);
			Host.RegisterScene("Ending", MenuScenes.BuildEnding);
			Host.RegisterScene("Play", PlayScene.Build);
		}
	}
}
