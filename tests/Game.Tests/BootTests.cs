/*
 * Boots the game and waits for the client to report ServerState.Success. It then checks hero 7's
 * fuelMax from the tables, mission 1 and character 1 in the save data, the logged missing title
 * prefab and the inactive Loading panel.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootLoadsTablesAndSaveAndShakesHandsWithTheServer()
	{
		Play.Boot();
		Play.Until(() => Client.GetInstance().IsReady() == ServerState.Success);

		LoadXmlData xml = Play.Find<LoadXmlData>("XmlDataController");
		Assert.Equal(550, xml.GetCommonCharacterDataFromHeroId(7).fuelMax);
		CharacterGameDataController cgdc = Play.Find<CharacterGameDataController>("CharacterGameDataController");
		Assert.True(cgdc.userMissionData.ContainsKey(1));
		Assert.True(cgdc.hasCharaData.ContainsKey(1));
		Assert.Contains("Warning: Resources.Load: no asset at Prefabs/Scenes/SceneTitle", Engine.Log);
		Assert.False(GameObject.Find("FixCamera").transform.FindChild("Loading").gameObject.activeSelf);
	}
}
