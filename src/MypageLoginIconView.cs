/*
 * Holds one login bonus icon's item id, type and count for the cursor to read.
 */
using UnityEngine;

public class MypageLoginIconView : MonoBehaviour
{
    public int itemId;
    public int itemType;
    public int getCount;

	void Start ()
	{	
	}
}
