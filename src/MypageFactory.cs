/*
 * Builds My Page UI pieces from prefabs under Resources. Each Create method sets the shared
 * prePath field, loads one prefab by name, instantiates it at (1, 1, 1) with identity rotation and
 * renames the clone before returning it. Callers then parent and place the object. Because every
 * method writes prePath before using it, no call depends on an earlier one. Only
 * CreateMypageGimmickIcon changes the clone further, picking its sprite and rotation from the
 * gimmick id.
 */
using UnityEngine;


/// <summary>
/// Other views find this component through the object name MypageFactory, as
/// MypageItemDispExplanationView does for the item cursor.
/// </summary>
public class MypageFactory : MonoBehaviour
{
    // 出現ステージパス
    private string prePath;

    //=============================================
    // ミッションセレクト
    //=============================================
    public GameObject CreateMypageSelectContents( string objName ){
        // Resources.Load returns null when nothing exists at prePath + name, and Instantiate then
        // throws. So every name used here must match a prefab under a Resources folder.
        prePath = "Prefabs/Mypage/";

        string name = "SelectMissionContents";
        // The (1, 1, 1) position is in world space. Callers that reparent the clone reset its
        // local position and scale themselves, as MypageItemDispExplanationView does.
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        // Unlike the other methods, this one names the clone with the caller's objName instead of
        // the prefab name.
        retObj.name = objName;

        return retObj;
    }

    //=============================================
    // 詳細
    //=============================================
    public GameObject CreateMypageDetailContents(){
        prePath = "Prefabs/Mypage/";

        string name = "DetailContents";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        // Renaming to the bare prefab name drops the "(Clone)" suffix that Instantiate adds, so a
        // lookup by this exact name can find the object.
        retObj.name = name;

        return retObj;
    }

    //=============================================
    // キャラ選択
    //=============================================
    public GameObject CreateMypageChgCharaContents() {
        prePath = "Prefabs/Mypage/";

        string name = "ChgCharaContents";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;
    }

    //=============================================
    // アイテム選択
    //=============================================
    public GameObject CreateMypageChgItemContents() {
        prePath = "Prefabs/Mypage/";

        string name = "ChgItemContents";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;
    }

    //=============================================
    // ショップ選択
    //=============================================
    public GameObject CreateShopContents() {
        prePath = "Prefabs/Mypage/";

        string name = "ShopContents";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;
    }

    //=============================================
    // ショップ パワーボールリスト
    //=============================================
    public GameObject CreateShopPbContents() {
        prePath = "Prefabs/Mypage/";

        string name = "ShopPowerBallContents";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;

    }

    //=============================================
    // ショップ キャラクターリスト
    //=============================================
    public GameObject CreateShopCharaContents() {
        prePath = "Prefabs/Mypage/";

        string name = "ShopCharacterContents";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;

    }

    //=============================================
    // ショップ アイテムリスト
    //=============================================
    public GameObject CreateShopItemContents() {
        prePath = "Prefabs/Mypage/";

        string name = "ShopItemContents";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;

    }

    //=============================================
    // ショップ アイテムアイコン
    //=============================================
    public GameObject CreateShopItemIcon( int itemId ) {
        prePath = "Prefabs/Mypage/";

        string name = "ShopItemListObj";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        // Appending the item id keeps icons for different items apart by name. For example, itemId
        // 7 gives "ShopItemListObj_7".
        retObj.name = name + "_" + itemId;

        return retObj;
    }

    //=============================================
    // ショップ 確認
    //=============================================
    public GameObject CreateShopConfirm() {
        prePath = "Prefabs/Mypage/";

        string name = "ShopConfirmContents";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;
    }

    /// <summary>
    /// Works like CreateShopConfirm but loads the character variant of the confirm prefab.
    /// </summary>
    public GameObject CreateShopConfirmChara() {
        prePath = "Prefabs/Mypage/";

        string name = "ShopConfirmContentsChara";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;
    }

    //=============================================
    // ギミックアイコン
    //=============================================
    public GameObject CreateMypageGimmickIcon( int gId ){

        prePath = "Prefabs/Mypage/";
        
        string name = "GimmickIcon";
        GameObject obj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        // The id is appended with no separator, so gId 4 gives "GimmickIcon4".
        obj.name = name + gId.ToString();

        // Each small/big pair shares one sprite, and only the rotation tells the two apart. Ids
        // with no case, and MOVE_HOLD, keep the prefab's own sprite and rotation.
        switch (gId) {
            case (int)GIM.GID.TARGET_SMALL :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_air_often";
                    // A 180 degree turn about Y mirrors the sprite left to right. TARGET1_SMALL
                    // gets the same turn.
                    obj.transform.localEulerAngles = new Vector3(0, 180f, 0);
                }
                break;
            case (int)GIM.GID.TARGET_BIG :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_air_often";
                }
                break;
            case (int)GIM.GID.TARGET1_SMALL :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_air_follow_endless";
                    obj.transform.localEulerAngles = new Vector3(0, 180f, 0);
                }
                break;
            case (int)GIM.GID.TARGET1_BIG :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_air_follow_endless";
                }
                break;
            case (int)GIM.GID.FALL_SMALL :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_air_down";
                }
                break;
            case (int)GIM.GID.FALL_BIG :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_air_down";
                    // This turn is about X instead, so the big falling icon is flipped upside down
                    // while the small one stays upright.
                    obj.transform.localEulerAngles = new Vector3(180, 0, 0);
                }
                break;
            case (int)GIM.GID.UPDOWN :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_air_updown";
                }
                break;
            case (int)GIM.GID.MOVE :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_moveobject";
                }
                break;
            case (int)GIM.GID.MOVE_HOLD :
                break;
            case (int)GIM.GID.WALL :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_hugearea";
                }
                break;
            case (int)GIM.GID.GRAB :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_warphole";
                }
                break;
            case (int)GIM.GID.ANO :
                {
                    obj.GetComponent<UISprite>().spriteName = "gimmickicon_allornothing";
                }
                break;
        }

        return obj;
    }

    //=============================================
    // ステージアイコン
    //=============================================
    public GameObject CreateMypageMissionParts( int mId ){
        // Mission stages load from a different folder, and the id is part of the prefab name. A
        // prefab must therefore exist for each requested id; for example, mId 3 loads
        // "Prefabs/MissionStage/Mission_3".
        prePath = "Prefabs/MissionStage/";
        
        string name = "Mission_" + mId.ToString();
        GameObject obj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        obj.name = name;
        return obj;
    }

    public GameObject CreateMypageItemCursor(){
        prePath = "Prefabs/Mypage/";
        
        // This is the selection marker that MypageItemDispExplanationView attaches to a tapped
        // item icon.
        string name = "ItemIconCursor";
        GameObject obj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        obj.name = name;
        return obj;
    }


    public GameObject CreateMypageChgCharaIcon( int cId ) {
        prePath = "Prefabs/Mypage/";
        string name = "ChgCharaIcon";
        GameObject obj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        // The clone name includes the character id, so cId 2 gives "ChgCharaIcon_2".
        obj.name = "ChgCharaIcon_" + cId.ToString();

        return obj;
    }

    //=============================================
    // ログインボーナス 確認
    //=============================================
    public GameObject CreateMypageLoginConfirm() {
        prePath = "Prefabs/Mypage/";

        string name = "LoginBonusConfirmContents";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;
    }

    //=============================================
    // ボタン説明
    //=============================================
    public GameObject CreateMypageHelp() {
        prePath = "Prefabs/Mypage/";

        string name = "HelpContents";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;
    }
    
    //=============================================
    // ミッションページャー
    //=============================================
    public GameObject CreateMypageMissionPager() {
        prePath = "Prefabs/Mypage/";

        string name = "MissionPager";
        GameObject retObj = (GameObject)Instantiate(Resources.Load(prePath + name),
                                    new Vector3(1, 1, 1),
                                    Quaternion.identity);
        retObj.name = name;

        return retObj;
    }
}
