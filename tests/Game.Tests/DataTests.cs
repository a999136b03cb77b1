// Master data, save data and the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
	static CharacterGameDataController Cgdc() { return Play.Find<CharacterGameDataController>("CharacterGameDataController"); }
	static LoadXmlData Xml() { return Play.Find<LoadXmlData>("XmlDataController"); }
	/// <summary>
	/// The Guid makes each folder new, so a test booted with it never sees another test's save; "N"
	/// writes the Guid as 32 digits without hyphens.
	/// </summary>
	static string NewDir() { return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")); }

	[Fact]
	public void BootFillsTheTablesOnceAndTheEnergyTimerTicksForAnAccount()
	{
		Play.Boot();
		LoadXmlData xml = Xml();
		// Counts of the five tables right after boot, kept to compare against once the second
		// loader has run; none may be zero.
		int[] rows = { xml.missionObjects.Count, xml.characterInfo.Count, xml.itemData.Count, xml.missionListData.Count, xml.charaRandomMsg.Count };
		Assert.DoesNotContain(0, rows);

		// a scene that holds the loader again: the copy destroys itself, the tables stay as they are
		GameObject again = new GameObject("XmlDataController");
		// The object is active and in the scene, so AddComponent runs Awake at once, before the
		// frame below.
		again.AddComponent<LoadXmlData>();
		Play.Frames(1);
		// This is Unity-style null: the == operator counts a destroyed object as null while the
		// reference itself still exists.
		Assert.True(again == null);
		// The same five counts in the same order, so the copy neither reloaded the tables nor
		// added rows.
		Assert.Equal(rows, new[] { xml.missionObjects.Count, xml.characterInfo.Count, xml.itemData.Count, xml.missionListData.Count, xml.charaRandomMsg.Count });

		// one that holds the save controller again: the copy loads nothing over what was played since the last save
		Play.Find<SaveLoadManageController>("SaveLoadManageController").SaveAllData();
		Cgdc().userData.powerBall = 77;
		GameObject saver = new GameObject("SaveLoadManageController");
		saver.AddComponent<SaveLoadManageController>();
		Play.Frames(1);
		Assert.True(saver == null);
		Assert.Equal(77u, Cgdc().userData.powerBall);

		// the timer runs from Start; it recovers energy only once there is an account (user id)
		CommonUserData ud = Cgdc().userData;
		ud.energy = 18;
		// With recvTime 130 s back, one whole 120 s interval has passed plus 10 s, so the timer
		// should add exactly one energy (18 to 19).
		ud.recvTime = DateTime.Now.AddSeconds(-130);
		Play.Frames(15);
		// Energy is still 18: with no userId the timer recovers nothing, however many frames pass.
		Assert.Equal(18u, ud.energy);
		ud.userId = 5;
		// The same number of frames after userId is set, and the one whole interval turns 18 into
		// 19.
		Play.Frames(15);
		Assert.Equal(19u, ud.energy);
	}

	[Fact]
	public void SaveAllDataIsFoundByTheNextProcess()
	{
		// Booting twice on one folder stands for two runs of the game that share one save.
		string dir = NewDir();
		Play.Boot(dir);
		CharacterGameDataController c = Cgdc();
		LoadXmlData xml = Xml();
		// Mission 1 is cleared with 3 medals and mission 2 only played with 1; after reload they
		// read back as "1 True True 3" and "2 False True 1".
		c.SetUserMissionData(1, new UserMissionData { missionId = 1, clearFlg = true, playFlg = true, medalCount = 3 });
		c.SetUserMissionData(2, new UserMissionData { missionId = 2, playFlg = true, medalCount = 1 });
		c.SetHasCharaData(7, new CommonHasCharacterData { heroId = 7 });
		c.SetHasCharaDataActive(7);
		c.SetHasItemData(1, new CommonHasItemData { itemId = 1, itemType = 1, hasCount = 5 });
		c.SetHasItemData(104, new CommonHasItemData { itemId = 104, itemType = 2, hasCount = 2 });
		// The active slots hold item 2, then item 1; the passive slots hold 104, then 107. Slot
		// order is checked after reload.
		c.SetCharaActiveItem(0, xml.GetCommonItemInfo(2));
		c.SetCharaActiveItem(1, xml.GetCommonItemInfo(1));
		c.SetCharaPassiveItem(0, xml.GetCommonItemInfo(104));
		c.SetCharaPassiveItem(1, xml.GetCommonItemInfo(107));
		DateTime recv = DateTime.Now.AddSeconds(-30);
		c.userData.userId = 42; c.userData.energy = 15; c.userData.powerBall = 120; c.userData.recvTime = recv;
		c.userData.mClearFlg = true; c.userData.totalDeathCount = 7;
		CommonEtcData e = c.etcData;
		e.analyzeFlg = true; e.loginFlg = true; e.interruptMid = 2; e.handMode = 2; e.seFlg = true; e.reviewFlg = true; e.unlockFlg = true;
		Play.Find<SaveLoadManageController>("SaveLoadManageController").SaveAllData();

		// Second boot on the same folder: everything asserted below is read back from what
		// SaveAllData wrote.
		Play.Boot(dir);
		c = Cgdc();
		Assert.Equal(new[] { "1 True True 3", "2 False True 1" }, c.userMissionData.Values.Select(m => $"{m.missionId} {m.clearFlg} {m.playFlg} {m.medalCount}"));
		Assert.Equal(7, c.GetHasCharaDataActive().heroId);
		Assert.False(c.GetHasCharaData(1).active);
		Assert.Equal(new[] { "1 1 5", "104 2 2" }, c.hasItemData.Values.Select(i => $"{i.itemId} {i.itemType} {i.hasCount}"));
		Assert.Equal(new[] { 2, 1 }, c.charaSetActItem.Select(i => i.itemId));
		// The name comes from the item tables, so a reloaded slot holds a whole item entry, not
		// only its id.
		Assert.Equal("ストップ", c.charaSetActItem[0].itemName);
		Assert.Equal(new[] { 104, 107 }, new[] { c.GetCharaPassiveItem(0).itemId, c.GetCharaPassiveItem(1).itemId });
		// 1.5 and 11 are the table values of items 104 and 107, also checked in
		// TableGettersAnswerTheIdsTheCodeAsksFor.
		Assert.Equal(1.5f, c.GetCharaPassiveItem(0).effectValue);
		Assert.Equal(11, c.GetCharaPassiveItem(1).effectId);
		// Boxed values compare with their types, so energy, powerBall and totalDeathCount need the
		// u suffix to match their uint fields.
		Assert.Equal(new object[] { 42, 15u, 120u, true, 7u }, new object[] { c.userData.userId, c.userData.energy, c.userData.powerBall, c.userData.mClearFlg, c.userData.totalDeathCount });
		Assert.InRange((c.userData.recvTime - recv).TotalSeconds, -1, 1);
		e = c.etcData;
		// serialFlg and bgmFlg were left unset above and come back false; the other seven match
		// what was set.
		Assert.Equal(new object[] { true, false, true, 2, 2, true, false, true, true },
			new object[] { e.analyzeFlg, e.serialFlg, e.loginFlg, e.interruptMid, e.handMode, e.seFlg, e.bgmFlg, e.reviewFlg, e.unlockFlg });

		// the first slots emptied: the next process finds each item in the slot it was in
		c.SetCharaActiveItem(0, null);
		c.charaSetPasItem.Remove(0);
		Play.Find<SaveLoadManageController>("SaveLoadManageController").SaveAllData();
		Play.Boot(dir);
		c = Cgdc();
		// Slot 0 reloads as null, and item 1 stays at index 1 rather than moving up.
		Assert.Equal(new int?[] { null, 1 }, c.charaSetActItem.Select(i => i?.itemId));
		Assert.Equal(new[] { 1 }, c.charaSetPasItem.Keys);

		// nothing equipped any more: the next process finds the slots empty
		c.ResetCharaActiveItem();
		c.ResetCharaPassiveItem();
		Play.Find<SaveLoadManageController>("SaveLoadManageController").SaveAllData();
		Play.Boot(dir);
		// Each active slot remains in the list, every one of them empty.
		Assert.All(Cgdc().charaSetActItem, Assert.Null);
		Assert.Empty(Cgdc().charaSetPasItem);
	}

	[Fact]
	public void AnAlteredSavedValueLoadsAsTheDefaults()
	{
		string dir = NewDir();
		Play.Boot(dir);
		CharacterGameDataController c = Cgdc();
		c.SetUserMissionData(2, new UserMissionData { missionId = 2 });
		c.SetHasCharaData(7, new CommonHasCharacterData { heroId = 7 });
		c.SetHasItemData(1, new CommonHasItemData { itemId = 1, itemType = 1, hasCount = 5 });
		c.userData.userId = 42;
		c.etcData.loginFlg = true;
		c.etcData.handMode = 2;
		Play.Find<SaveLoadManageController>("SaveLoadManageController").SaveAllData();
		// Changes exactly one character of each stored value, the eleventh. An 'A' becomes 'B' and
		// any other character becomes 'A', so the value always differs; a value shorter than 11
		// characters would make Substring throw.
		foreach (string key in new[] { "umd", "hc", "hi", "ud", "etc" })
		{
			string s = PlayerPrefs.GetString(key);
			PlayerPrefs.SetString(key, s.Substring(0, 10) + (s[10] == 'A' ? 'B' : 'A') + s.Substring(11));
		}
		// Writes the altered values to playerprefs.json; SetString alone changes only the values
		// held in memory.
		PlayerPrefs.Save();

		Play.Boot(dir);
		c = Cgdc();
		// Every altered value is rejected. Mission 2, hero 7, item 1, id 42, loginFlg and handMode
		// 2 are all gone, and the defaults stand: mission 1, hero 1, no items, id 0 and handMode
		// 1.
		Assert.Equal(new[] { 1 }, c.userMissionData.Keys);
		Assert.Equal(new[] { 1 }, c.hasCharaData.Keys);
		Assert.Empty(c.hasItemData);
		Assert.Equal(0, c.userData.userId);
		Assert.False(c.etcData.loginFlg);
		Assert.Equal(1, c.etcData.handMode);
	}

	[Fact]
	public void TableGettersAnswerTheIdsTheCodeAsksFor()
	{
		Play.Boot();
		LoadXmlData xml = Xml();
		// by id: missions 1..200 (each opens the next, pages of 20); heroes 1 and 7; messages 1..13
		for (int m = 1; m <= 200; m++) Assert.Equal(m, xml.GetCommonMissionData(m).missionId);
		Assert.Equal(new List<int> { 1, 2 }, xml.GetCommonMissionData(2).gimmickType);
		Assert.Equal(0, xml.GetCommonCharacterDataFromHeroId(1).passive);
		Assert.Equal(104, xml.GetCommonCharacterDataFromHeroId(7).passive);
		Assert.Contains(xml.GetCommonCharacterInfoList().Values, h => h.heroId != 1 && h.heroId != 7 && h.price > 0);
		for (int r = 1; r <= 13; r++) Assert.False(string.IsNullOrEmpty(xml.GetRandomCharaMsg(r)));
		Assert.Equal(11, xml.GetCommonItemInfo(107).effectId);
		Assert.Equal(1.5f, xml.GetCommonItemInfo(104).effectValue);
		// by order: each mission's stage rows from order 1
		Assert.Equal(2, xml.GetMissionStatusDataFromOrderId(101, 2).orderId);
		for (int m = 1; m <= 200; m++) Assert.NotNull(xml.GetMissionStatusDataFromOrderId(m, 1));
		// by type: every active effect the mission knows, the passives 101..107; heroes' passives are items
		Dictionary<int, CommonItemData> act = xml.GetCommonItemInfoList(1), pas = xml.GetCommonItemInfoList(2);
		// Both sides are sorted, so the active items' effect ids must equal the Const.ACTITEM
		// values exactly, counting repeats, with none extra and none missing.
		Assert.Equal(Enum.GetValues<Const.ACTITEM>().Select(a => (int)a).OrderBy(x => x), act.Values.Select(i => i.effectId).OrderBy(x => x));
		// Range(101, 7) is 101 through 107.
		Assert.Equal(Enumerable.Range(101, 7), pas.Keys.OrderBy(x => x));
		Assert.All(pas.Values, i => Assert.Equal(2, i.itemType));
		// A passive of 0 means the hero has none; any other value must be a passive item's id.
		Assert.All(xml.GetCommonCharacterInfoList().Values, h => Assert.True(h.passive == 0 || pas.ContainsKey(h.passive)));
		// unknown ids
		Assert.Null(xml.GetCommonMissionData(201));
		Assert.Null(xml.GetMissionStatusDataFromOrderId(1, 99));
		Assert.Empty(xml.GetMissionStatusData(201));
		Assert.Null(xml.GetCommonCharacterDataFromHeroId(99));
		Assert.Null(xml.GetCommonItemInfo(99));
		Assert.Empty(xml.GetCommonItemInfoList(3));
		Assert.Null(xml.GetRandomCharaMsg(14));
	}

	[Fact]
	public void ItemsCharactersAndMissionsKeepTheirRules()
	{
		Play.Boot();
		CharacterGameDataController c = Cgdc();
		LoadXmlData xml = Xml();
		// owned items: increase up to 99; an item not owned is not added
		c.SetHasItemData(1, new CommonHasItemData { itemId = 1, itemType = 1, hasCount = 95 });
		// 95 + 3 = 98; the next + 3 stops at 99 rather than reaching 101.
		c.IncreaseHasItemData(1, 3);
		Assert.Equal(98, c.GetHasItemData(1).hasCount);
		c.IncreaseHasItemData(1, 3);
		Assert.Equal(99, c.GetHasItemData(1).hasCount);
		// Item 2 was never owned, so increasing it adds no entry.
		c.IncreaseHasItemData(2, 1);
		Assert.Null(c.GetHasItemData(2));
		// active items: equipping spends one, taking back refunds it, reset empties both slots
		c.SetCharaActiveItem(1, xml.GetCommonItemInfo(1));
		Assert.Equal(1, c.GetCharaActiveItemByItemId(1).itemId);
		// Spends one of item 1, the item in active slot 1: 99 to 98. AddHasItemForSetActItem then
		// gives it back.
		c.SubHasItemForSetActItem();
		Assert.Equal(98, c.GetHasItemData(1).hasCount);
		c.AddHasItemForSetActItem();
		Assert.Equal(99, c.GetHasItemData(1).hasCount);
		c.ResetCharaActiveItem();
		Assert.Null(c.GetCharaActiveItemByItemId(1));
		// passive items: a slot is replaced, removed by item id, or all reset; equipping spends one
		c.SetHasItemData(104, new CommonHasItemData { itemId = 104, itemType = 2, hasCount = 1 });
		c.SetCharaPassiveItem(0, xml.GetCommonItemInfo(101));
		// Item 104 replaces 101 in slot 0, so 101 is no longer in any slot.
		c.SetCharaPassiveItem(0, xml.GetCommonItemInfo(104));
		c.SetCharaPassiveItem(1, xml.GetCommonItemInfo(106));
		Assert.Equal(104, c.GetCharaPassiveItem(0).itemId);
		Assert.Null(c.GetCharaPassiveItemByItemId(101));
		// Removes slot 1 by its item id 106, which leaves only slot 0.
		c.ResetCharaPassiveItemByItemId(106);
		Assert.Equal(new[] { 0 }, c.charaSetPasItem.Keys);
		// Spends one of item 104, the only passive still equipped: 1 to 0.
		c.SubHasItemForSetPasItem();
		Assert.Equal(0, c.GetHasItemData(104).hasCount);
		c.ResetCharaPassiveItem();
		Assert.Empty(c.charaSetPasItem);
		// characters: one active; none active falls back to hero 1
		c.SetHasCharaData(7, new CommonHasCharacterData { heroId = 7 });
		c.SetHasCharaDataActive(7);
		Assert.Equal(7, c.GetHasCharaDataActive().heroId);
		Assert.False(c.GetHasCharaData(1).active);
		// With 7 made inactive by hand, no hero is active, and the getter falls back to hero 1.
		c.GetHasCharaData(7).active = false;
		Assert.Equal(1, c.GetHasCharaDataActive().heroId);
		// missions: clears count from the first mission up to the first one not cleared; medals up to 600
		for (int m = 1; m <= 4; m++) c.SetUserMissionData(m, new UserMissionData { missionId = m, clearFlg = m != 3, medalCount = 3 });
		Assert.Equal(2, c.GetCountUserMissionClearData());
		Assert.Equal(12, c.GetTotalGetMedalCount());
		c.UpdateUserMissionDataPlayFlg(4, true);
		Assert.True(c.GetUserMissionData(4).playFlg);
		c.SetUserMissionData(5, new UserMissionData { missionId = 5, medalCount = 700 });
		// 12 + 700 = 712 medals, capped at 600.
		Assert.Equal(600, c.GetTotalGetMedalCount());
	}

	/// <summary>
	/// Worked cases at 120 s each. 250 s gives 2 intervals (240 s): 17 to 19, and the timer moves
	/// 240 s, keeping 10 s toward the next. 1000 s would give 8, so energy caps at 20 and the timer
	/// moves all 1000 s, to now.
	/// </summary>
	[Theory]
	[InlineData(17u, 250, 19u, 240)]	// two whole intervals; the timer keeps the part of the third
	[InlineData(17u, 119, 17u, 0)]		// less than one interval: nothing
	[InlineData(19u, 1000, 20u, 1000)]	// capped at 20; the timer restarts now
	[InlineData(20u, 500, 20u, 500)]	// already full: the timer restarts now
	public void EnergyRecoversOnePerWhole120SecondsUpTo20(uint energy, int secondsAgo, uint expected, int timerMoved)
	{
		DateTime start = DateTime.Now.AddSeconds(-secondsAgo);
		CommonUserData ud = new CommonUserData { energy = energy, recvTime = start };
		ud.CalculateRocoveryTime();
		Assert.Equal(expected, ud.energy);
		// Half a second either way allows for time passing between the two DateTime.Now reads.
		Assert.InRange((ud.recvTime - start).TotalSeconds, timerMoved - 0.5, timerMoved + 0.5);
	}

	[Fact]
	public void PowerBallAndEnergySumsStayInRange()
	{
		CommonUserData ud = new CommonUserData();
		ud.InitUserData(3);
		// A new account has the given id, full energy of 20 and no power balls.
		Assert.Equal(new object[] { 3, 20u, 0u }, new object[] { ud.userId, ud.energy, ud.powerBall });
		// 9990 + 20 = 10010, capped at 9999.
		ud.PlusPowerBall(9990);
		ud.PlusPowerBall(20);
		Assert.Equal(9999u, ud.powerBall);
		ud.SubPowerBall(9000);
		Assert.Equal(999u, ud.powerBall);
		// 999 − 1000 stops at 0 rather than wrapping around the unsigned value.
		ud.SubPowerBall(1000);
		Assert.Equal(0u, ud.powerBall);
		// The setter clamps too: 12000 reads back as 9999.
		ud.powerBall = 12000;
		Assert.Equal(9999u, ud.powerBall);
		// 20 − 5 = 15, then 15 + 10 = 25 capped at 20, then 20 − 21 stops at 0; setting 25
		// directly also reads back as 20.
		ud.SubEnergy(5);
		Assert.Equal(15u, ud.energy);
		ud.PlusEnergy(10);
		Assert.Equal(20u, ud.energy);
		ud.SubEnergy(21);
		Assert.Equal(0u, ud.energy);
		ud.energy = 25;
		Assert.Equal(20u, ud.energy);
	}
}
