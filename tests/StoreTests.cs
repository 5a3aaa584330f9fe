using System.Linq;
using UnityEngine;
using Xunit;
using static MainMenuScene;

/// <summary>The main menu and the store in the scene "MainMenu" (MainMenuScene), driven by presses.</summary>
public class StoreTests
{
	[Fact]
	public void J22_MainMenuFirstStartGrantsVotesAndPlayOpensStoreThenLoads()
	{
		Scene.Reset();
		Load();
		Host.RunFrames(2);
		Assert.Equal(36500, SaveData.LoadTotalVotes());
		Assert.True(Press("Play"));
		Assert.True(Store.StoreInstance.m_FirstTimeInStore);
		Assert.True(MainMenu.MenuInstance.m_StoreParent.active);
		Assert.Empty(Host.Exceptions);
	}
}
