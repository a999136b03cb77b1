/// <summary>
/// Scene numbers passed to SceneManageController (1 mypage, 2 mission, 3 title).
/// </summary>
public class GlobalVars
{
	public enum SCENE_LIST {
		MISSION = 2,
		TITLE = 3,
	}
}
