/*
 * Builds small splash, loading and tutorial scenes by hand, registers each under a level name with
 * the host, and walks the flow from splash to main menu, through the loading screen and tutorial,
 * into the game and back. RegisterScenes must run after Scene.Reset and before the first level
 * loads, because each registered builder runs when its level is loaded. Every loading screen
 * shares the static s_Tip text and the fixed tip list, so the test can compare the tip shown
 * across loads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneFlowTests
{
	/// <summary>
	/// Four tips give the loading screen a choice, so it can be seen whether a later load picks a
	/// different one.
	/// </summary>
	static readonly List<string> Tips = new List<string> { "Tip A", "Tip B", "Tip C", "Tip D" };
	/// <summary>
	/// Replaced by every LoadingScreen build, so it refers to the tip text of the most recently
	/// built loading scene.
	/// </summary>
	static SpriteText s_Tip;

	static void AudioObject()
	{
		// Gives the audio manager a sound source and the woosh clip, the one sound the splash is
		// expected to play.
		Scene.Add<AudioManager>("AudioManager", a => {
			a.SoundEffectSource = a.gameObject.AddComponent<AudioSource>();
			a.MenuWoosh1Sound = new AudioClip("woosh", 0.5f);
		});
	}

	static void LoadingScreen()
	{
		s_Tip = Scene.Add<SpriteText>("Tip");
		Scene.Add<LoadingScreen>("LoadingScreen", l => { l.m_Text = s_Tip; l.m_PotentialTips = Tips; });
	}

	static UIButton Pane(Transform parent, bool final)
	{
		// Makes a pane under the parent with a Next button wired by method name to the pane's
		// OnPress; the pane built with final true is the one whose press leads on to the game.
		TutorialPane pane = Scene.Child<TutorialPane>(parent, "Pane", p => p.isFinalPane = final);
		return Scene.Child<UIButton>(pane, "Next", b => { b.scriptWithMethodToInvoke = pane; b.methodToInvoke = "OnPress"; });
	}

	static void RegisterScenes()
	{
		Host.RegisterLevel("Splash", () => {
			AudioObject();
			GameObject react = new GameObject("ReactSplash"), pr = new GameObject("PRSplash");
			// The first splash starts at x -300; 1.3 seconds after load it is expected at 1500 and
			// the second at 300.
			react.transform.position = new Vector3(-300, 0, 0);
			Scene.Add<DeviceQualityCheck>("Splash", d => { d.m_ReactSplashParent = react; d.m_PRSplashParent = pr; });
		});
		// The menu and game levels each build one empty object; only the loaded level name is
		// checked.
		Host.RegisterLevel("MainMenu", () => new GameObject("Menu"));
		Host.RegisterLevel("Game", () => new GameObject("Run"));
		Host.RegisterLevel("LoadGameScene", () => {
			LoadingScreen();
			GameObject tutorial = new GameObject("Tutorial");
			Pane(tutorial.transform, false);
			Pane(tutorial.transform, true);
			Scene.Add<LoadGameScene>("LoadGameScene", l => l.m_TutorialScreens = tutorial);
		});
		Host.RegisterLevel("LoadMainMenuScene", () => { LoadingScreen(); Scene.Add<LoadMainMenuScene>("LoadMainMenuScene"); });
	}

	[Fact]
	public void J21_SplashTutorialAndLoadingScenesLeadOn()
	{
		Scene.Reset();
		RegisterScenes();
		Host.LoadLevel("Splash");
		GameObject react = GameObject.Find("ReactSplash"), pr = GameObject.Find("PRSplash");
		// After 1.3 seconds one sound has played and the splash is still loaded; a second later
		// the main menu has loaded.
		Host.RunSeconds(1.3f);
		Assert.Equal(1500f, react.transform.localPosition.x, 2);
		Assert.Equal(300f, pr.transform.localPosition.x, 2);
		Assert.Single(AudioManager.AudioManagerInstance.SoundEffectSource.OneShots);
		Assert.Equal("Splash", Application.loadedLevelName);
		Host.RunSeconds(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// A fixed seed makes the tip choice repeatable from run to run.
		Random.seed = 7;
		Application.LoadLevel("LoadGameScene");
		Host.RunFrames(1);
		string firstTip = s_Tip.Text;
		Assert.Contains(firstTip, Tips);
		Host.RunSeconds(0.5f);
		Assert.Equal("LoadGameScene", Application.loadedLevelName);
		// Both panes exist; pressing the first hides it and blocks UI input, and that block has
		// ended by 0.6 seconds after the press.
		TutorialPane[] panes = Object.FindObjectsOfType<TutorialPane>();
		Assert.Equal(2, panes.Length);
		panes[0].GetComponentInChildren<UIButton>().Press();
		Host.RunSeconds(0.3f);
		Assert.False(panes[0].gameObject.active);
		Assert.True(UIManager.instance.blockInput);
		Host.RunSeconds(0.3f);
		Assert.False(UIManager.instance.blockInput);
		panes[1].GetComponentInChildren<UIButton>().Press();
		Host.RunSeconds(0.5f);
		Assert.Equal("Game", Application.loadedLevelName);

		// Back to the menu past the same tip once more.
		Application.LoadLevel("LoadMainMenuScene");
		Host.RunFrames(1);
		Assert.Equal("LoadMainMenuScene", Application.loadedLevelName);
		// The menu loading screen keeps the tip the game loading screen showed.
		Assert.Equal(firstTip, s_Tip.Text);
		Host.RunFrames(2);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// The tutorial was seen: straight on to the game, with a newly picked tip.
		Application.LoadLevel("LoadGameScene");
		Host.RunFrames(1);
		Assert.NotEqual(firstTip, s_Tip.Text);
		// No pane exists on this load, and the game level follows two frames later.
		Assert.False(Object.FindObjectOfType<TutorialPane>());
		Host.RunFrames(2);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Empty(Host.Exceptions);
	}
}
