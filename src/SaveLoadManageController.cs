/*
 * Persists the player's game state to encrypted preferences as JSON and restores it into the
 * CharacterGameDataController found by name in the scene. Awake keeps a single instance alive
 * across scene loads, sets the encryption keys and then loads every section, so that controller
 * must exist when this object first wakes. Each section has a Save/Load pair: saving flattens the
 * controller's collection into string maps under numbered keys and serializes them with MiniJSON,
 * and loading parses them back and hands each entry to a setter on the controller. On pause it
 * saves a scene-dependent subset and schedules a local push for the moment energy is full again,
 * and on resume it resets pushes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class SaveLoadManageController : MonoBehaviour
{
		// 多重生成抑制フラグ
		public static bool created = false;
		private LoadXmlData loadXmlObj;
		/// <summary>
		/// Source and target of every save and load, set only in Awake, so all Save and Load
		/// methods depend on Awake having run on the surviving instance.
		/// </summary>
		private CharacterGameDataController cgdc;
		/// <summary>
		/// sceneMng and lnfMng are looked up again on every pause or resume, so they refer to
		/// whatever objects carry those names at that moment.
		/// </summary>
		private SceneManageController sceneMng;
		private LocalNotificationManageController lnfMng;

		/// <summary>
		/// The static flag lets only the first instance survive scene loads; later copies destroy
		/// themselves before touching keys or data.
		/// </summary>
		void Awake()
		{
				// 新規生成時
				if (!created) {
						// DontDestroy()で設定するのはゲームオブジェクトなので、
						// スクリプトがアタッチされているゲームオブジェクトが対象
						DontDestroyOnLoad(this.gameObject);
						// フラグを切り替える
						created = true;
				} else {
						// 既に生成済みの場合は処理させない
						Destroy(this.gameObject);
						// Destroy takes effect only at the end of the frame, so without this
						// return a duplicate would go on to reload stored data over the live
						// state.
						return;
				}

				// 暗号化キー設定
				EncryptedPlayerPrefs.keys = new string[]{"KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3", "KEY_PLACEHOLDER_4", "KEY_PLACEHOLDER_5"};

				// The keys are assigned before this lookup so the reads inside LoadAllData run
				// with them in place; GameObject.Find returns null when no active object has this
				// name, and the chained call would then throw.
				cgdc = GameObject.Find ("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController> ();
				// ゲーム情報データロード
				LoadAllData ();
		}

		/**
		 * アプリケーションの状態変更時処理
		 */
		void OnApplicationPause(bool pStatus) {
				// Both the pause and the resume branch use this lookup, so it sits before the
				// branch.
				lnfMng = GameObject.Find("LocalNotificationController").gameObject.GetComponent<LocalNotificationManageController>();
				// Unity passes true when the app goes to the background and false when it comes
				// back.
				if (pStatus == true) {
						// アプリが一時停止状態に遷移したときの処理
						sceneMng = GameObject.Find("SceneManageController").gameObject.GetComponent<SceneManageController>();

						// The current scene decides how much is written: every section in scene 1,
						// a subset in the mission scene, and nothing in any other scene.
						if(sceneMng.currentNo == 1) {
								// トップ画面
								Debug.Log("save all");
								SaveAllData();
						} else if(sceneMng.currentNo == (int)GlobalVars.SCENE_LIST.MISSION) {
								// ミッション画面
								Debug.Log("save mission");
								// From the mission scene, mission progress, owned characters and
								// owned items are not written; only etc data, equipped items and
								// user data are.
								SaveEtcData();
								SaveSetActItemData();
								SaveSetPasItemData();

								// ユーザー情報を更新
								SaveUserData();
								// PlayerPrefs.Save flushes the written values; SaveAllData ends
								// with the same call.
								PlayerPrefs.Save ();
						}

						// エネルギーが全回復するまでの時間を算出
						DateTime now = DateTime.Now;
						DateTime recv_t = cgdc.userData.recvTime;
						// Energy missing from a cap of 20, at 120 seconds per point. Example:
						// energy 15 gives 5 missing points and 600 seconds counted from recvTime;
						// energy above 20 makes the count negative.
						int diff_energy = 20 - (int)cgdc.userData.energy;

						// 回復時間
						TimeSpan recv_time = new TimeSpan(0, 0, 0, (120 * diff_energy), 0);

						// The full-recovery moment is counted from the stored recvTime rather than
						// from now, so time already passed since then shortens the wait.
						DateTime done_t = recv_t + recv_time;
						// Example: recvTime 700 seconds ago and 600 seconds needed gives -100
						// seconds, meaning energy is already full.
						TimeSpan done_time = done_t.Subtract(now);
						Debug.Log("fill sec:"+done_time.TotalSeconds);

						// Only a recovery moment still in the future schedules a push; zero or
						// negative schedules nothing.
						if(0 < done_time.TotalSeconds) {
								lnfMng.AddLocalPush("エネルギーが全回復したよ！", (float)done_time.TotalSeconds);
						}
				} else {
						// アプリが開始状態に遷移したときの処理
						Debug.Log("Resume");
						// Each resume calls ResetLocalPush, and the next pause schedules again
						// from the current energy.
						lnfMng.ResetLocalPush();
				}
		}

		/**
		 * 全ゲーム情報データ保存
		 */
		public void SaveAllData() {
				SaveUserMissionData();
				SaveHasCharaData();
				SaveHasItemData();
				SaveSetActItemData();
				SaveSetPasItemData();
				SaveUserData();
				SaveEtcData();
				// A single flush after all seven sections are written.
				PlayerPrefs.Save ();
		}

		/**
		 * 全ゲーム情報データロード
		 */
		public void LoadAllData() {
				// Sections load in the same order they are saved; missions, characters and etc
				// data fall back to initial data when nothing is stored, passive items are
				// cleared, and the rest keep the controller's current values.
				LoadUserMissionData();
				LoadHasCharaData();
				LoadHasItemData();
				LoadSetActItemData();
				LoadSetPasItemData();
				LoadUserData();
				LoadEtcData();
		}

		/**
		 * ミッション進行結果データオブジェクト変換処理
		 */
		public void SaveUserMissionData() {
				// Each mission becomes a string map under umd_0, umd_1 and so on in enumeration
				// order; the index only makes keys unique, since loading reads the mission id from
				// inside the entry.
				Dictionary<string, object> json = new Dictionary<string, object>();

				int idx = 0;
				foreach(KeyValuePair<int, UserMissionData> p in cgdc.userMissionData) {
						Dictionary<string, string> elements = new Dictionary<string, string>();
						elements.Add("mission_id", p.Value.missionId.ToString());
						elements.Add("clear_flg", p.Value.clearFlg.ToString());
						elements.Add("play_flg", p.Value.playFlg.ToString());
						elements.Add("medal_count", p.Value.medalCount.ToString());

						json.Add("umd_"+idx.ToString(), elements);
						idx += 1;
				}
				string strJson = MiniJSON.Json.Serialize(json);
				// An empty source serializes to the two-character "{}", so nothing is written and
				// any earlier umd value stays stored.
				if(string.IsNullOrEmpty(strJson) || strJson.Length == 2) {
						// jsonデータ(セーブデータ)がない状態なのでループさせない
						return;
				}
				EncryptedPlayerPrefs.SetString("umd", strJson);
		}

		/**
		 * ミッション進行結果データオブジェクト復元データ
		 */
		public void LoadUserMissionData() {
				// A missing key yields "default", which passes the length check and is left to the
				// parse and null check below.
				string getUserMissionData = EncryptedPlayerPrefs.GetString("umd", "default");
				// Length 2 is the serialized empty object "{}"; empty data resets missions to
				// their initial data.
				if(string.IsNullOrEmpty(getUserMissionData) || getUserMissionData.Length == 2) {
						// 初期化設定
						cgdc.InitUserMissionData();
						return;
				}

				// Cleared before adding, so the result holds only what was stored.
				cgdc.userMissionData.Clear();

				var obj = (Dictionary<string, object>)MiniJSON.Json.Deserialize(getUserMissionData);
				if (obj == null) {
						// 初期化設定
						cgdc.InitUserMissionData();
						return;
				}

				// Values are copied out first; the next foreach casts each one to
				// Dictionary<string, object> and throws InvalidCastException if an entry is not a
				// JSON object.
				List<object> values = new List<object>();
				foreach(KeyValuePair<string, object> p in obj) {
						values.Add(p.Value);
				}

				foreach(Dictionary<string, object> p in values) {
						UserMissionData umd = new UserMissionData();
						foreach(KeyValuePair<string, object> p2 in p) {
								if("mission_id" == p2.Key) {
										// Every value was saved as a string and is parsed back
										// here; a malformed number throws FormatException and
										// stops the rest of the load.
										umd.missionId = int.Parse(p2.Value.ToString());
								} else if("clear_flg" == p2.Key) {
										// bool.Parse accepts the "True" and "False" that
										// bool.ToString wrote.
										umd.clearFlg = bool.Parse(p2.Value.ToString());
								} else if("play_flg" == p2.Key) {
										umd.playFlg = bool.Parse(p2.Value.ToString());
								} else if("medal_count" == p2.Key) {
										umd.medalCount = int.Parse(p2.Value.ToString());
								}
						}
						// The dictionary key is the mission_id read from the entry, not its umd_
						// index.
						cgdc.SetUserMissionData(umd.missionId, umd);
				}
		}

		/**
		 * 仲間情報データオブジェクト変換処理
		 */
		public void SaveHasCharaData() {
				// Same layout as missions: hc_0, hc_1 and so on, each holding hero_id and active
				// as strings.
				Dictionary<string, object> json = new Dictionary<string, object>();

				int idx = 0;
				foreach(KeyValuePair<int, CommonHasCharacterData> p in cgdc.hasCharaData) {
						Dictionary<string, string> elements = new Dictionary<string, string>();
						elements.Add("hero_id", p.Value.heroId.ToString());
						elements.Add("active", p.Value.active.ToString());

						json.Add("hc_"+idx.ToString(), elements);
						idx += 1;
				}
				string strJson = MiniJSON.Json.Serialize(json);
				if(string.IsNullOrEmpty(strJson) || strJson.Length == 2) {
						// jsonデータ(セーブデータ)がない状態なのでループさせない
						return;
				}
				EncryptedPlayerPrefs.SetString("hc", strJson);
		}

		/**
		 * 仲間情報データオブジェクト復元処理
		 */
		public void LoadHasCharaData() {
				string getCharaData = EncryptedPlayerPrefs.GetString("hc", "default");
				// Empty or "{}" data resets owned characters to their initial data.
				if(string.IsNullOrEmpty(getCharaData) || getCharaData.Length == 2) {
						// 初期化設定
						cgdc.InitHasCharaData();
						return;
				}

				cgdc.hasCharaData.Clear();

				var obj = (Dictionary<string, object>)MiniJSON.Json.Deserialize(getCharaData);
				if (obj == null) {
						// 初期化設定
						cgdc.InitHasCharaData();
						return;
				}

				List<object> values = new List<object>();
				foreach(KeyValuePair<string, object> p in obj) {
						values.Add(p.Value);
				}

				foreach(Dictionary<string, object> p in values) {
						CommonHasCharacterData chcd = new CommonHasCharacterData();
						foreach(KeyValuePair<string, object> p2 in p) {
								if("hero_id" == p2.Key) {
										chcd.heroId = int.Parse(p2.Value.ToString());
								} else if("active" == p2.Key) {
										chcd.active = bool.Parse(p2.Value.ToString());
								}
						}
						// Keyed by hero_id taken from inside the entry.
						cgdc.SetHasCharaData(chcd.heroId, chcd);
				}
		}

		/**
		 * 取得アイテムデータオブジェクト変換処理
		 */
		public void SaveHasItemData() {
				// Items are saved under hi_N with id, type and count as strings; an empty
				// collection writes nothing.
				Dictionary<string, object> json = new Dictionary<string, object>();

				int idx = 0;
				foreach(KeyValuePair<int, CommonHasItemData> p in cgdc.hasItemData) {
						Dictionary<string, string> elements = new Dictionary<string, string>();
						elements.Add("item_id", p.Value.itemId.ToString());
						elements.Add("item_type", p.Value.itemType.ToString());
						elements.Add("has_count", p.Value.hasCount.ToString());

						json.Add("hi_"+idx.ToString(), elements);
						idx += 1;
				}
				string strJson = MiniJSON.Json.Serialize(json);
				if(string.IsNullOrEmpty(strJson) || strJson.Length == 2) {
						// jsonデータ(セーブデータ)がない状態なのでループさせない
						return;
				}

				EncryptedPlayerPrefs.SetString("hi", strJson);
		}

		/**
		 * 取得アイテムデータオブジェクト復元処理
		 */
		public void LoadHasItemData() {
				string getItemData = EncryptedPlayerPrefs.GetString("hi", "default");
				// Unlike missions and characters, empty item data leaves hasItemData as it is
				// instead of initialising it.
				if(string.IsNullOrEmpty(getItemData) || getItemData.Length == 2) {
						return;
				}

				// Cleared before parsing, so a parse that yields null leaves no owned items.
				cgdc.hasItemData.Clear();

				var obj = (Dictionary<string, object>)MiniJSON.Json.Deserialize(getItemData);
				if (obj == null) {
						return;
				}

				List<object> values = new List<object>();
				foreach(KeyValuePair<string, object> p in obj) {
						values.Add(p.Value);
				}

				foreach(Dictionary<string, object> p in values) {
						CommonHasItemData chid = new CommonHasItemData();
						foreach(KeyValuePair<string, object> p2 in p) {
								if("item_id" == p2.Key) {
										chid.itemId = int.Parse(p2.Value.ToString());
								} else if("item_type" == p2.Key) {
										chid.itemType = int.Parse(p2.Value.ToString());
								} else if("has_count" == p2.Key) {
										chid.hasCount = int.Parse(p2.Value.ToString());
								}
						}
						// Keyed by item_id; type and count come only from the entry.
						cgdc.SetHasItemData(chid.itemId, chid);
				}
		}

		/**
		 * 装備アクティブアイテムデータオブジェクト変換処理
		 */
		public void SaveSetActItemData() {
				// The key suffix is the slot index in charaSetActItem, so empty slots leave gaps:
				// items in slots 0 and 2 give sai_0 and sai_2.
				Dictionary<string, object> json = new Dictionary<string, object>();

				for(int i=0;i < cgdc.charaSetActItem.Length;i++) {
						// Null slots are skipped; if every slot is null the result is "{}".
						if(cgdc.charaSetActItem[i] == null) {
							continue;
						}
						Dictionary<string, string> elements = new Dictionary<string, string>();
						elements.Add("item_id", cgdc.charaSetActItem[i].itemId.ToString());
						elements.Add("item_type", cgdc.charaSetActItem[i].itemType.ToString());
						elements.Add("item_name", cgdc.charaSetActItem[i].itemName);
						elements.Add("effect_id", cgdc.charaSetActItem[i].effectId.ToString());
						elements.Add("effect_value", cgdc.charaSetActItem[i].effectValue.ToString());
						elements.Add("price", cgdc.charaSetActItem[i].price.ToString());
						elements.Add("explanation", cgdc.charaSetActItem[i].explanation);
						elements.Add("atlas_name", cgdc.charaSetActItem[i].atlasName);
						elements.Add("simple", cgdc.charaSetActItem[i].simple);

						json.Add("sai_"+i.ToString(), elements);
				}
				string strJson = MiniJSON.Json.Serialize(json);
				if(string.IsNullOrEmpty(strJson) || strJson.Length == 2) {
						// With nothing equipped the stored key is deleted, whereas the mission,
						// character and item sections keep their old value.
						EncryptedPlayerPrefs.DeleteKey("sai");
						return;
				}
				EncryptedPlayerPrefs.SetString("sai", strJson);
		}

		/**
		 * 装備アクティブアイテムデータオブジェクト復元処理
		 */
		public void LoadSetActItemData() {
				string getSetActItemData = EncryptedPlayerPrefs.GetString("sai", "default");
				if(string.IsNullOrEmpty(getSetActItemData) || getSetActItemData.Length == 2) {
						return;
				}

				// Slots are reset before parsing, so a parse that yields null leaves every active
				// slot reset.
				cgdc.ResetCharaActiveItem();

				var obj = (Dictionary<string, object>)MiniJSON.Json.Deserialize(getSetActItemData);
				if (obj == null) {
						return;
				}

				List<object> values = new List<object>();
				foreach(KeyValuePair<string, object> p in obj) {
						values.Add(p.Value);
				}
				// keys lines up with values index by index because both enumerate the same
				// unmodified dictionary.
				List<string> keys = new List<string>(obj.Keys);

				int scnt = 0;
				foreach(Dictionary<string, object> p in values) {
						CommonItemData cid = new CommonItemData();
						foreach(KeyValuePair<string, object> p2 in p) {
								if("item_id" == p2.Key) {
										cid.itemId = int.Parse(p2.Value.ToString());
								} else if("item_type" == p2.Key) {
										cid.itemType = int.Parse(p2.Value.ToString());
								} else if("item_name" == p2.Key) {
										cid.itemName = p2.Value.ToString();
								} else if("effect_id" == p2.Key) {
										cid.effectId = int.Parse(p2.Value.ToString());
								} else if("effect_value" == p2.Key) {
										cid.effectValue = float.Parse(p2.Value.ToString());
								} else if("price" == p2.Key) {
										// price is a uint, so a negative stored value throws
										// OverflowException.
										cid.price = uint.Parse(p2.Value.ToString());
								} else if("explanation" == p2.Key) {
										cid.explanation = p2.Value.ToString();
								} else if("atlas_name" == p2.Key) {
										cid.atlasName = p2.Value.ToString();
								} else if("simple" == p2.Key) {
										cid.simple = p2.Value.ToString();
								}
						}
						// Each entry goes back into the slot that its sai_ key numbers.
						cgdc.SetCharaActiveItem(int.Parse(keys[scnt].Substring(4)), cid);
						// scnt keeps keys[scnt] on the entry just parsed; Substring(4) drops the
						// four-character "sai_" prefix, so "sai_2" restores slot 2.
						scnt++;
				}
		}

		/**
		 * 装備パッシブアイテムデータオブジェクト変換処理
		 */
		public void SaveSetPasItemData() {
				// charaSetPasItem is keyed by slot, while the spi_ suffix only counts entries in
				// enumeration order.
				Dictionary<string, object> json = new Dictionary<string, object>();

				int idx = 0;
				foreach(KeyValuePair<int, CommonItemData> p in cgdc.charaSetPasItem) {
						Dictionary<string, string> elements = new Dictionary<string, string>();
						// The slot is stored inside each entry, because loading places items
						// by this value and not by key order.
						elements.Add("idx", p.Key.ToString());
						elements.Add("item_id", p.Value.itemId.ToString());
						elements.Add("item_type", p.Value.itemType.ToString());
						elements.Add("item_name", p.Value.itemName);
						elements.Add("effect_id", p.Value.effectId.ToString());
						elements.Add("effect_value", p.Value.effectValue.ToString());
						elements.Add("price", p.Value.price.ToString());
						elements.Add("explanation", p.Value.explanation);
						elements.Add("atlas_name", p.Value.atlasName);
						elements.Add("simple", p.Value.simple);

						json.Add("spi_"+idx.ToString(), elements);
						idx += 1;
				}
				string strJson = MiniJSON.Json.Serialize(json);
				if(string.IsNullOrEmpty(strJson) || strJson.Length == 2) {
						// Deleted when nothing is equipped, matching the active-item section.
						EncryptedPlayerPrefs.DeleteKey("spi");
						Debug.Log("delete spi");
						return;
				}
				EncryptedPlayerPrefs.SetString("spi", strJson);
		}

		/**
		 * 装備パッシブアイテムデータオブジェクト復元処理
		 */
		public void LoadSetPasItemData() {
				string getSetPasItemData = EncryptedPlayerPrefs.GetString("spi", "default");
				if(string.IsNullOrEmpty(getSetPasItemData) || getSetPasItemData.Length == 2) {
						// Empty data clears the passive slots here, whereas the active section
						// returns before resetting anything.
						cgdc.charaSetPasItem.Clear();
						return;
				}

				cgdc.charaSetPasItem.Clear();

				var obj = (Dictionary<string, object>)MiniJSON.Json.Deserialize(getSetPasItemData);
				if (obj == null) {
						// Already cleared above, so a parse that yields null leaves no passive
						// item.
						return;
				}

				List<object> values = new List<object>();
				foreach(KeyValuePair<string, object> p in obj) {
						values.Add(p.Value);
				}

				foreach(Dictionary<string, object> p in values) {
						CommonItemData cid = new CommonItemData();
						// An entry without idx goes to slot 0.
						int idx = 0;
						foreach(KeyValuePair<string, object> p2 in p) {
								if("idx" == p2.Key) {
										idx = int.Parse(p2.Value.ToString());
								} else if("item_id" == p2.Key) {
										cid.itemId = int.Parse(p2.Value.ToString());
								} else if("item_type" == p2.Key) {
										cid.itemType = int.Parse(p2.Value.ToString());
								} else if("item_name" == p2.Key) {
										cid.itemName = p2.Value.ToString();
								} else if("effect_id" == p2.Key) {
										cid.effectId = int.Parse(p2.Value.ToString());
								} else if("effect_value" == p2.Key) {
										cid.effectValue = float.Parse(p2.Value.ToString());
								} else if("price" == p2.Key) {
										cid.price = uint.Parse(p2.Value.ToString());
								} else if("explanation" == p2.Key) {
										cid.explanation = p2.Value.ToString();
								} else if("atlas_name" == p2.Key) {
										cid.atlasName = p2.Value.ToString();
								} else if("simple" == p2.Key) {
										cid.simple = p2.Value.ToString();
								}
						}
						// Placed by the stored idx; entries sharing an idx are passed to
						// SetCharaPassiveItem one after another in enumeration order.
						cgdc.SetCharaPassiveItem(idx, cid);
				}
		}

		/**
		 * ユーザー情報データオブジェクト変換処理
		 */
		public void SaveUserData() {
				// User data is a single flat object rather than a numbered list; with six keys it
				// always serializes to more than two characters.
				Dictionary<string, object> json = new Dictionary<string, object>();

				json.Add("user_id", cgdc.userData.userId.ToString());
				json.Add("energy", cgdc.userData.energy.ToString());
				json.Add("powerball", cgdc.userData.powerBall.ToString());
				// recvTime is written in DateTime's default string form and read back with
				// DateTime.Parse; it is the base time for the full-energy push computed at pause.
				json.Add("recv_time", cgdc.userData.recvTime.ToString());
				json.Add("m_clear_flg", cgdc.userData.mClearFlg.ToString());
				json.Add("total_death_count", cgdc.userData.totalDeathCount.ToString());
				string strJson = MiniJSON.Json.Serialize(json);
				if(string.IsNullOrEmpty(strJson) || strJson.Length == 2) {
						return;
				}
				EncryptedPlayerPrefs.SetString("ud", strJson);
		}

		/**
		 * ユーザー情報データオブジェクト復元処理
		 */
		public void LoadUserData() {
				string getUserData = EncryptedPlayerPrefs.GetString("ud", "default");
				// With nothing stored, the controller's existing userData is kept.
				if(string.IsNullOrEmpty(getUserData) || getUserData.Length == 2) {
						return;
				}

				var obj = (Dictionary<string, object>)MiniJSON.Json.Deserialize(getUserData);
				if (obj == null) {
						return;
				}
				// Each index throws KeyNotFoundException when its key is absent, so every key
				// written by SaveUserData must be present.
				Debug.Log("user_id:" + obj["user_id"].ToString());

				cgdc.userData.userId = int.Parse(obj["user_id"].ToString());
				// energy is read as uint; the pause handler casts it to int to count missing
				// points.
				cgdc.userData.energy = uint.Parse(obj["energy"].ToString());
				cgdc.userData.powerBall = uint.Parse(obj["powerball"].ToString());
				cgdc.userData.recvTime = DateTime.Parse(obj["recv_time"].ToString());
				cgdc.userData.mClearFlg = bool.Parse(obj["m_clear_flg"].ToString());
				cgdc.userData.totalDeathCount = uint.Parse(obj["total_death_count"].ToString());
		}

		/**
		 * その他情報データオブジェクト変換処理
		 */
		public void SaveEtcData() {
				// Settings and flags are saved as one flat object of nine strings, so it is never
				// "{}".
				Dictionary<string, object> json = new Dictionary<string, object>();

				json.Add("analyze_flg", cgdc.etcData.analyzeFlg.ToString());
				json.Add("serial_flg", cgdc.etcData.serialFlg.ToString());
				json.Add("login_flg", cgdc.etcData.loginFlg.ToString());
				json.Add("interrupt_mid", cgdc.etcData.interruptMid.ToString());
				json.Add("hand_mode", cgdc.etcData.handMode.ToString());
				json.Add("se_flg", cgdc.etcData.seFlg.ToString());
				json.Add("bgm_flg", cgdc.etcData.bgmFlg.ToString());
				json.Add("review_flg", cgdc.etcData.reviewFlg.ToString());
				json.Add("unlock_flg", cgdc.etcData.unlockFlg.ToString());
				string strJson = MiniJSON.Json.Serialize(json);
				if(string.IsNullOrEmpty(strJson) || strJson.Length == 2) {
						return;
				}
				EncryptedPlayerPrefs.SetString("etc", strJson);
		}

		/**
		 * その他情報データオブジェクト復元処理
		 */
		public void LoadEtcData() {
				string getEtcData = EncryptedPlayerPrefs.GetString("etc", "default");
				// Nothing stored resets every setting through InitEtcData.
				if(string.IsNullOrEmpty(getEtcData) || getEtcData.Length == 2) {
						// 初期化処理
						cgdc.etcData.InitEtcData();
						return;
				}

				var obj = (Dictionary<string, object>)MiniJSON.Json.Deserialize(getEtcData);
				if (obj == null) {
						return;
				}

				// Every key is required and indexing throws if one is missing; bool.Parse reads
				// back the "True" and "False" written by bool.ToString.
				cgdc.etcData.analyzeFlg = bool.Parse(obj["analyze_flg"].ToString());
				cgdc.etcData.serialFlg = bool.Parse(obj["serial_flg"].ToString());
				cgdc.etcData.loginFlg = bool.Parse(obj["login_flg"].ToString());
				cgdc.etcData.interruptMid = int.Parse(obj["interrupt_mid"].ToString());
				cgdc.etcData.handMode = int.Parse(obj["hand_mode"].ToString());
				cgdc.etcData.seFlg = bool.Parse(obj["se_flg"].ToString());
				cgdc.etcData.bgmFlg = bool.Parse(obj["bgm_flg"].ToString());
				cgdc.etcData.reviewFlg = bool.Parse(obj["review_flg"].ToString());
				cgdc.etcData.unlockFlg = bool.Parse(obj["unlock_flg"].ToString());
		}
}
