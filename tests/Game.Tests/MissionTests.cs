using System.Linq;
using UnityEngine;
using Xunit;
using static MissionFixture;

public class MissionTests
{
	[Fact]
	public void StartFromMypageSpendsAndBuildsTheMission()
	{
		Start(1, act: new[] { 1 }, pas: new[] { 104 });
		Dump();

		CharacterGameDataController cgdc = Cgdc;
		Assert.Equal(19u, cgdc.userData.energy);
		Assert.Equal(1, cgdc.GetHasItemDataByItemId(1).hasCount);
		Assert.Equal(1, cgdc.GetHasItemDataByItemId(104).hasCount);
		Assert.Equal(1, cgdc.etcData.interruptMid);
		Assert.True(cgdc.GetUserMissionData(1).playFlg);
		Assert.Equal(900f, View.charaFuelMax);
		Assert.Equal("item_icon_1", UI("MenuObject/ItemButton_01").GetComponent<UISprite>().spriteName);
		Assert.Equal("mission_chara_icon_01", UI("CharaStatusMeter/CharaIcon").GetComponent<UISprite>().spriteName);
		Assert.True(Block(1).activeSelf && Block(2).activeSelf && !Block(3).activeSelf);
		Assert.NotNull(Stage(1, "Block").GetComponent<MissionBlockWallView>());
		Assert.NotNull(Stage(1, "MedalObject/MedalObject").GetComponent<MissionMedalView>());
		Assert.Equal(3, Mmc.backLayerCamera.transform.FindChild("Panel").childCount);
		SoundManager sound = Play.Find<SoundManager>("SoundManager");
		Assert.Same(sound.bgmClips[SoundManager.BGM.BGM_MAIN01], sound.GetComponent<AudioSource>().clip);
		Assert.Null(GameObject.Find("MissionStartScene"));
	}
}
