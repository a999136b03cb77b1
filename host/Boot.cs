// The host's part of the boot scene: the objects that the scene holds from the start, with their
// components (what Unity would create from the scene file, which is not here).
using UnityEngine;

public static class Boot
{
	// Creates every boot object first, then adds the components, so that each Awake finds the others.
	public static void Create()
	{
		GameObject fixCamera = new GameObject("FixCamera");
		GameObject loading = Child(fixCamera, "Loading");
		loading.SetActive(false);
		Child(fixCamera, "MissionUIScene").SetActive(false);
		new GameObject("Panel");
		new GameObject("EffectCamera");
		string[] names = {
			"XmlDataController", "CharacterGameDataController", "SaveLoadManageController", "LocalNotificationController",
			"SceneManageController", "CommonFactory", "CommonSceneFactory", "CommonPopupFactory", "CommonButtonFactory",
			"CommonCharaFactory", "CommonEffectFactory", "MypageFactory", "MissionStageFactory",
			"UnityAdsManager", "PurchaseManageController", "Client", "SoundManager" };
		foreach (string name in names) new GameObject(name);
		GameObject.Find("SoundManager").tag = "SoundManager";

		Add<LoadXmlData>("XmlDataController");
		Add<CharacterGameDataController>("CharacterGameDataController");
		Add<SaveLoadManageController>("SaveLoadManageController");
		Add<LocalNotificationManageController>("LocalNotificationController");
		Add<CommonFactory>("CommonFactory");
		Add<CommonSceneFactory>("CommonSceneFactory");
		Add<CommonPopupFactory>("CommonPopupFactory");
		Add<CommonButtonFactory>("CommonButtonFactory");
		Add<CommonCharaFactory>("CommonCharaFactory");
		Add<CommonEffectFactory>("CommonEffectFactory");
		Add<MypageFactory>("MypageFactory");
		Add<MissionStageFactory>("MissionStageFactory");
		Add<SceneManageController>("SceneManageController");
		Add<GoogleAnalyticsV3>("SceneManageController");
		SoundManager sound = Add<SoundManager>("SoundManager");
		// The scene's Inspector data: the clips (art, not here: blank placeholders) of SE 0-23, BGM 0-6.
		sound.seClips = Blank(24);
		sound.bgmClips = Blank(7);
		Add<UnityAdsManager>("UnityAdsManager");
		Add<PurchaseManageController>("PurchaseManageController");
		Add<Client>("Client");
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		return g;
	}

	static T Add<T>(string objectName) where T : Component, new()
	{
		Debug.Log("Boot: " + objectName + " <- " + typeof(T).Name);
		return GameObject.Find(objectName).AddComponent<T>();
	}

	static AudioClip[] Blank(int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = AudioClip.Create("blank", 0, 1, 44100, false);
		return clips;
	}
}
