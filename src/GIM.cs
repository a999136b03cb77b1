/// <summary>
/// Gimmick ids of MissionList.xml (gimmick_type), for the gimmick icons.
/// </summary>
public class GIM
{
	public enum GID {
		TARGET_SMALL = 1,
		TARGET_BIG = 2,
		TARGET1_SMALL = 3,
		TARGET1_BIG = 4,
		FALL_SMALL = 5,
		FALL_BIG = 6,
		UPDOWN = 7,
		MOVE = 8,
		MOVE_HOLD = 9,
		WALL = 10,
		GRAB = 11,
		ANO = 12,
	}
}
