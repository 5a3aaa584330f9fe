using UnityEngine;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void J30_SavedTotalIsCheckedByItsHash()
	{
		Scene.Reset();
		SaveData.IncreaseTotalVotes(250);
		SaveData.IncreaseTotalVotes(50);
		Assert.Equal(300, SaveData.LoadTotalVotes());

		PlayerPrefs.SetInt("TotalVotes", 99999);
		Assert.Equal(0, SaveData.LoadTotalVotes());
		// A tampered total is not built upon: the next award starts again from 0.
		SaveData.IncreaseTotalVotes(10);
		Assert.Equal(10, SaveData.LoadTotalVotes());
	}
}
