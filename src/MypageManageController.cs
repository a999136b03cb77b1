/*
 * Runs the main menu screen where the player picks a mission, changes character and equipped
 * items, opens the shop, and answers reward, review and notice popups. Awake finds the shared
 * data, factory and popup objects. Start builds the header and the first page of mission icons,
 * then queues the startup popups and the energy-recovery timer. Paging is a chain of iTween
 * callbacks: ExecPageMove slides the old page out, CompleteExecPageMove builds the next one, and
 * CompleteExecPageMoveDisp sets up the pager, background layers and scroll monitor. Most handlers
 * change the CharacterGameDataController data and then save it through slMng.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A scene controller for the menu screen, built on CommonController. It uses the members that
/// class provides: rootView, sceneMng, slMng, loadXmlObj, cf and loading. Many methods are public
/// because button view components and iTween "oncomplete" callbacks call them by name.
/// </summary>
public class MypageManageController : CommonController {
    public GameObject backLayerContents;
    public GameObject headerContents;
    public GameObject chgCharaContents;
    public GameObject chgItemContents;
    public GameObject shopContents;
    /// <summary>
    /// Public, but Awake always replaces it with the component found on the
    /// "CharacterGameDataController" object, so any value set in the inspector is discarded.
    /// </summary>
    public CharacterGameDataController cgdc;

    /// <summary>
    /// The mission-icon page currently in the scroll view. It is replaced on every page move, and
    /// MonitoringScrollViewPos reads its parent to get the scroll view's position.
    /// </summary>
    private GameObject selContents;
    /// <summary>
    /// Acts as the guard that blocks a second detail panel. CreateDetailContents returns early
    /// while this is non-null.
    /// </summary>
    private GameObject detailContents;

    private GameObject detailLeft;
    private GameObject detailRight;

    /// <summary>
    /// Filled only by InitMissionPager, which first runs when the opening page slide ends, so
    /// ExecPageMove depends on that callback having already run.
    /// </summary>
    private GameObject pagerLeft;
    private GameObject pagerRight;

    private CommonPopupFactory cpf;
    private MypageFactory myf;

    /// <summary>
    /// A page number starting at 1, capped at 10 by InitMissionPager and MonitoringScrollViewPos.
    /// Each page shows 20 missions.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Read once in Start: 2 queues the review popup and 3 queues the free-item popup. Start then
    /// sets it to 1, and so does ActionReviewPopup.
    /// </summary>
    public int noticeSts = 0;

    private GoogleAnalyticsV3 analytics;

    #region default

    /// <summary>
    /// base.Awake runs first so the shared members of the base class exist before this class looks
    /// up its own helpers.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Caps rendering at 30 frames per second for this scene.
        Application.targetFrameRate = 30;

        // The three lookups use GameObject.Find with exact object names, so the scene must contain
        // objects with these names or GetComponent throws a null reference.
        cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
        myf = GameObject.Find("MypageFactory").gameObject.GetComponent<MypageFactory>();
        cpf = GameObject.Find("CommonPopupFactory").gameObject.GetComponent<CommonPopupFactory>();
    }
    
    /// <summary>
    /// The order of steps matters. currentPage has to be set before InitSelectMissionList, because
    /// the mission offset and the later background choice are derived from it. The popups are
    /// created after the page build starts.
    /// </summary>
    void Start()
    {
        Debug.Log("mypage start");

        rootView = GameObject.Find("MypageScene").gameObject;

        SoundManager.Instance.PlayBGM(Common.BGM_TYPE.MYPAGE);

        // init
        currentPage = sceneMng.defSelectPage;
        
        // InitHeader also decides whether the free-reward ad buttons are shown, using the ad
        // readiness at this moment.
        InitHeader();
        // Passing 1 makes the first page slide in from the right, as if moving forward.
        InitSelectMissionList(1);

        // てつだって解析
        CreateAnalyzePopup();

        // 回復
        StartCoroutine("DispRecoverEnergyTime", 0.01f);
        
        // The black-out cover is removed one second later, which gives the opening slide time to
        // start behind it.
        Invoke("InvokeDeleteBlackOut", 1.0f);

        // Only values 2 and 3 trigger an extra popup. Any other value, including 0, shows nothing.
        if (noticeSts == 2) {
            CreateReviewPopup();
        } else if (noticeSts == 3) {
            CreateGetFreeItemPopup();
        }
        // Setting the value to 1 makes sure this notice is shown only once per scene start.
        noticeSts = 1;
    }

    #endregion
    
    #region init
    
    /// <summary>
    /// Clears every child of the background layer except BlackFade, then builds three scrolling
    /// layers for one mission's stage. BlackFade is reset to an inactive black sprite so
    /// CompleteExecPageMove can fade it back in later.
    /// </summary>
    public void InitBackgroundLayer() {

        backLayerContents.transform.FindChild("BlackFade").gameObject.GetComponent<UISprite>().color = Color.black;
        backLayerContents.transform.FindChild("BlackFade").gameObject.SetActive(false);
        
        // BlackFade is skipped so it survives every rebuild. The other children are destroyed at
        // the end of the frame, after the new layers have already been added.
        foreach (Transform t in backLayerContents.transform) {
            if ("BlackFade" == t.gameObject.name) {
                continue;
            }
            Destroy(t.gameObject);
        }

        // Uses the last mission of the current page to pick the backdrop. For example, page 3
        // gives mission id 60, and that mission's stageId chooses the art.
        int missionId = currentPage * 20;
        CommonMissionData commonMissionData = loadXmlObj.GetCommonMissionData(missionId);
        GameObject backLayerObj = cf.CreateMissionBackLayerView(commonMissionData.stageId, (int)Const.BACKLAYER.ACT1);
        backLayerObj.transform.SetParent(backLayerContents.transform);
        backLayerObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        backLayerObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        backLayerObj.AddComponent<MypageBackLayerView>();
        // The three layers get Init values of 6*5, 10*5 and 20*5, which are 30, 50 and 100, so
        // each layer is set up with a different value.
        backLayerObj.GetComponent<MypageBackLayerView>().Init((int)Const.BACKLAYER.ACT1, 6.0f * 5.0f);
    
        GameObject backLayerObjAdd = cf.CreateMissionBackLayerView(commonMissionData.stageId, (int)Const.BACKLAYER.ACT2);
        backLayerObjAdd.transform.SetParent(backLayerContents.transform);
        backLayerObjAdd.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        backLayerObjAdd.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        backLayerObjAdd.AddComponent<MypageBackLayerView>();
        backLayerObjAdd.GetComponent<MypageBackLayerView>().Init((int)Const.BACKLAYER.ACT1, 10.0f * 5.0f);

        GameObject backLayerObjEnd = cf.CreateMissionBackLayerView(commonMissionData.stageId, (int)Const.BACKLAYER.ACT3);
        backLayerObjEnd.transform.SetParent(backLayerContents.transform);
        backLayerObjEnd.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        backLayerObjEnd.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        backLayerObjEnd.AddComponent<MypageBackLayerView>();
        backLayerObjEnd.GetComponent<MypageBackLayerView>().Init((int)Const.BACKLAYER.ACT1, 20.0f * 5.0f);
    }
    
    /// <summary>
    /// Writes the current power-ball and energy counts into the header labels. It then shows or
    /// hides the two ad-reward buttons.
    /// </summary>
    public void InitHeader() {

        headerContents.transform.FindChild("PbLabel").gameObject.GetComponent<UILabel>().text = cgdc.userData.powerBall.ToString();
        headerContents.transform.FindChild("EneCountLabel").gameObject.GetComponent<UILabel>().text = cgdc.userData.energy.ToString();

        UnityAdsManager um = GameObject.Find("UnityAdsManager").gameObject.GetComponent<UnityAdsManager>();
        // The power-ball ad button is shown whenever an ad is ready. Its view component is added
        // and initialized at that time.
        if (um.CheckAdReady()) {
            headerContents.transform.FindChild("JuelAds").gameObject.SetActive(true);
            headerContents.transform.FindChild("JuelAds").gameObject.AddComponent<MypagePowerBallFreeBtnView>();
            headerContents.transform.FindChild("JuelAds").gameObject.GetComponent<MypagePowerBallFreeBtnView>().Init();
        } else {
            headerContents.transform.FindChild("JuelAds").gameObject.SetActive(false);
        }

        // 回復
        if (cgdc.userData.energy < 20) {
            // The energy ad button needs both conditions: energy below the cap of 20 and an ad
            // ready. In every other case it is hidden.
            if (um.CheckAdReady()) {
                headerContents.transform.FindChild("EneAds").gameObject.SetActive(true);
                headerContents.transform.FindChild("EneAds").gameObject.AddComponent<MypageEnergyFreeBtnView>();
                headerContents.transform.FindChild("EneAds").gameObject.GetComponent<MypageEnergyFreeBtnView>().Init();
            } else {
                headerContents.transform.FindChild("EneAds").gameObject.SetActive(false);
            }
        } else {
            headerContents.transform.FindChild("EneAds").gameObject.SetActive(false);
        }
    }
    
    #endregion

    #region CreatePopup

    /// <summary>
    /// Shows the free power-ball popup, grants plusCnt balls, refreshes the header label and saves
    /// the user data. The grant happens as soon as the popup is built, not when it is closed.
    /// </summary>
    public void CreateGetFreePbPopup(int plusCnt) {
        
        GameObject popup = cpf.CreateFreePbPopupView();
        popup.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
        popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        popup.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        popup.transform.FindChild("DetailContents/TextConfirm").gameObject.GetComponent<UILabel>().text = "ワギャナイトを" + plusCnt.ToString() + "こ　てにいれた！";
        // plusCnt is cast to uint, so callers must pass a value of zero or more.
        cgdc.userData.PlusPowerBall((uint)plusCnt);
        headerContents.transform.FindChild("PbLabel").gameObject.GetComponent<UILabel>().text = cgdc.userData.powerBall.ToString();
        slMng.SaveUserData();
    }
    
    /// <summary>
    /// Works the same way as CreateGetFreePbPopup, but for energy: it grants, refreshes
    /// EneCountLabel and saves straight away.
    /// </summary>
    public void CreateGetFreeEnergyPopup(int plusCnt) {

        GameObject popup = cpf.CreateFreeEnergyPopupView();
        popup.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
        popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        popup.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        popup.transform.FindChild("DetailContents/TextConfirm").gameObject.GetComponent<UILabel>().text = "エネルギーが " + plusCnt.ToString() + " かいふくした！";
        cgdc.userData.PlusEnergy((uint)plusCnt);
        headerContents.transform.FindChild("EneCountLabel").gameObject.GetComponent<UILabel>().text = cgdc.userData.energy.ToString();
        slMng.SaveUserData();
    }

    /// <summary>
    /// Offers one random item to be earned by watching an ad. The popup's movie button receives the
    /// chosen item id, and RewardItemFree later grants that item.
    /// </summary>
    public void CreateGetFreeItemPopup() {

        UnityAdsManager um = GameObject.Find("UnityAdsManager").gameObject.GetComponent<UnityAdsManager>();
        // Does nothing when no ad is ready, so no popup appears that the player could not use.
        if (!um.CheckAdReady()) {
            return;
        }
        
        GameObject popup = cpf.CreateFreeItemPopupView();
        popup.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
        popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        popup.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        // ランダムでアイテム選択
        int itemKindRand = Common.getRandomValue(1, 100);
        Dictionary<int, CommonItemData> itemListDic = null;
        // The first random draw picks the item category: 50 or more selects active items, anything
        // lower selects passive items.
        if (50 <= itemKindRand) {
            itemListDic = loadXmlObj.GetCommonItemInfoList((int)Common.ITEM_TYPE.ACTIVE);
        } else {
            itemListDic = loadXmlObj.GetCommonItemInfoList((int)Common.ITEM_TYPE.PASSIVE);
        }
        // The dictionary keys are copied into a list so the second random draw can pick one of
        // them by position.
        List<int> itemListArr = new List<int>(itemListDic.Keys);
        itemKindRand = Common.getRandomValue(0, itemListArr.Count);
        CommonItemData citem = itemListDic[itemListArr[itemKindRand]];

        GameObject atlasobj = (GameObject)Resources.Load("Atlas/" + citem.atlasName, typeof(GameObject));
        popup.transform.FindChild("DetailContents/TextTitle/ItemIcon").gameObject.GetComponent<UISprite>().atlas = atlasobj.GetComponent<UIAtlas>();
        popup.transform.FindChild("DetailContents/TextTitle/ItemIcon").gameObject.GetComponent<UISprite>().spriteName = "item_icon_" + citem.itemId.ToString();

        popup.transform.FindChild("DetailContents/Explanation").gameObject.GetComponent<UILabel>().text = citem.itemName +  "\n\n";
        popup.transform.FindChild("DetailContents/Explanation").gameObject.GetComponent<UILabel>().text += citem.explanation;

        popup.transform.FindChild("DetailContents/ButtonMovie").gameObject.GetComponent<MypageItemFreeBtnView>().Init(citem.itemId);
    }
    
    /// <summary>
    /// Called when the ad for the free item finishes. It switches the existing popup to its
    /// thank-you message, enables its cancel button and gives the player one of rewardId.
    /// </summary>
    public void RewardItemFree(int rewardId) {
        GameObject popup = rootView.transform.FindChild("Mypage/BackGround/PopupFreeItem").gameObject;
        popup.transform.FindChild("DetailContents/CancelBtn").gameObject.SetActive(true);
        popup.transform.FindChild("DetailContents/MsgWindow/TextConfirm").gameObject.GetComponent<UILabel>().text = "どうが　さいせい　ありがとうございます！\nまたの　ごりようを　おまちしています";
     
        CommonItemData tmpCommonItem = loadXmlObj.GetCommonItemInfo(rewardId);
        // If the player owns none of the item yet, a new entry with a count of 1 is created.
        // Otherwise the existing count goes up by 1.
        if (null == cgdc.GetHasItemDataByItemId(rewardId)) {
            CommonHasItemData tmp = new CommonHasItemData();
            tmp.itemId = tmpCommonItem.itemId;
            tmp.itemType = tmpCommonItem.itemType;
            tmp.hasCount = 1;
            cgdc.SetHasItemData(rewardId, tmp);
        } else {
            cgdc.IncreaseHasItemData(rewardId, 1);
        }
            
        // Saves all data, not only the item data, right after the grant.
        slMng.SaveAllData();
    }

    /// <summary>
    /// May ask the player to leave a store review. It only asks when user data for mission 20
    /// exists, reviewFlg is not set and a random draw from 1 to 100 comes out below 10.
    /// </summary>
    public void CreateReviewPopup() {

        // A mission record for id 20 is the condition for asking. Without that record the method
        // does nothing.
        UserMissionData missionData = cgdc.GetUserMissionData(20);
        if (null != missionData) {

            if (cgdc.etcData.reviewFlg)
                return;
            
            int randNum = Common.getRandomValue(1, 100);
            // A draw of 10 or more ends the method, so most calls show no popup.
            if (10 <= randNum) {
                return;
            }
            
            GameObject popup = cpf.CreateReviewPopupView();
            popup.transform.parent = GameObject.Find("FixCamera").gameObject.transform;
            popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popup.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            popup.transform.FindChild("DetailContents/Button1").gameObject.AddComponent<MypageReviewBtnModel>().Init(0);
            popup.transform.FindChild("DetailContents/Button2").gameObject.AddComponent<MypageReviewBtnModel>().Init(1);
            popup.transform.FindChild("DetailContents/Button3").gameObject.AddComponent<MypageReviewBtnModel>().Init(2);
        }
    }

    /// <summary>
    /// Handles the three review buttons. 0 marks the review as done and opens the app's store
    /// listing. 1 leaves reviewFlg unset, so the popup can appear again later. 2 marks it done
    /// without opening anything.
    /// </summary>
    public void ActionReviewPopup(int actId) {
        
        // Android
        if (0 == actId) {
            // The flag is set before the listing opens, so CreateReviewPopup will not ask again
            // even if the store page fails to load.
            cgdc.etcData.reviewFlg = true;

            string url = string.Empty;
            url = "market://details?id=example.app.Wagan";
            Debug.Log("url:" + url);
            Application.OpenURL(url);
            
        } else if (1 == actId) {
            // そのお
        } else if (2 == actId) {
            // キャンセル
            cgdc.etcData.reviewFlg = true;
        }
        
        // noticeSts goes back to 1 for every actId, including values other than 0, 1 and 2.
        noticeSts = 1;
    }

    public void ActionAppPromotion() {
        Application.OpenURL("http://portal.example/portal/public/index/?from=wagan");
    }
    
    /// <summary>
    /// Shrinks the popup's DetailContents to zero scale over 0.15 seconds. It destroys the whole
    /// popup at 0.3 seconds, so the shrink finishes before the object is removed.
    /// </summary>
    public void CloseInterruptPopup(GameObject obj) {
        GameObject widget = obj.transform.FindChild("DetailContents").gameObject;
        Hashtable hash = new Hashtable();
        hash.Add("x", 0);
        hash.Add("y", 0);
        hash.Add("time", 0.15f);
        iTween.ScaleTo(widget, hash);
        Destroy(obj, 0.3f);
    }
    
    /// <summary>
    /// Either shows the pre-registration popup or, once serialFlg is set, goes straight to
    /// CreateLoginBonusPopup. The two branches are exclusive.
    /// </summary>
    public void CreatePreRegistPopup() {

        Debug.Log("Pre");

        // Compares with true so that only a set flag skips to the login bonus.
        if (true != cgdc.etcData.serialFlg) {
            SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_IN);
            GameObject popupCtl = cpf.CreatePreRegPopupView();
            popupCtl.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
            popupCtl.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popupCtl.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            popupCtl.transform.FindChild("Background").gameObject.SetActive(true);
            // Each of the three content buttons is told its target (1, 2 or 3), a 0.2-second
            // duration and the popup root. The buttons must already carry MypagePreRegWhiteBtnView
            // in the prefab, because here it is only fetched, not added.
            popupCtl.transform.FindChild("Background/Contents1/Background").gameObject.GetComponent<MypagePreRegWhiteBtnView>().targetId = 1;
            popupCtl.transform.FindChild("Background/Contents1/Background").gameObject.GetComponent<MypagePreRegWhiteBtnView>().dur = 0.2f;
            popupCtl.transform.FindChild("Background/Contents1/Background").gameObject.GetComponent<MypagePreRegWhiteBtnView>().rootObj = popupCtl.gameObject;
            popupCtl.transform.FindChild("Background/Contents2/Background").gameObject.GetComponent<MypagePreRegWhiteBtnView>().targetId = 2;
            popupCtl.transform.FindChild("Background/Contents2/Background").gameObject.GetComponent<MypagePreRegWhiteBtnView>().dur = 0.2f;
            popupCtl.transform.FindChild("Background/Contents2/Background").gameObject.GetComponent<MypagePreRegWhiteBtnView>().rootObj = popupCtl.gameObject;
            popupCtl.transform.FindChild("Background/Contents3/Background").gameObject.GetComponent<MypagePreRegWhiteBtnView>().targetId = 3;
            popupCtl.transform.FindChild("Background/Contents3/Background").gameObject.GetComponent<MypagePreRegWhiteBtnView>().dur = 0.2f;
            popupCtl.transform.FindChild("Background/Contents3/Background").gameObject.GetComponent<MypagePreRegWhiteBtnView>().rootObj = popupCtl.gameObject;

            // Slides the popup's Background to local y = 320 over 0.2 seconds at a constant speed.
            Hashtable hash = new Hashtable();
            hash.Add("islocal", true);
            hash.Add("y", 320);
            hash.Add("time", 0.2f);
            hash.Add("easetype", iTween.EaseType.linear);
            iTween.MoveTo(popupCtl.transform.FindChild("Background").gameObject, hash);
        } else {
            CreateLoginBonusPopup();
        }
    }

    /// <summary>
    /// Shows the login bonus only while loginFlg is not set. This method does not set the flag, so
    /// the flag has to be set elsewhere to stop a repeat.
    /// </summary>
    public void CreateLoginBonusPopup() {
        
        // 起動後の初回はログインボーナス
        if (true != cgdc.etcData.loginFlg) {
            SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_IN);

            GameObject popupCtl = cpf.CreateLoginBonusPopupView();
            popupCtl.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
            popupCtl.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popupCtl.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            Hashtable hash = new Hashtable();
            hash.Add("islocal", true);
            hash.Add("y", -40);
            hash.Add("time", 0.2f);
            hash.Add("easetype", iTween.EaseType.linear);
            iTween.MoveTo(popupCtl.transform.FindChild("Window").gameObject, hash);
        }
    }

    /// <summary>
    /// Start calls this first. When analyzeFlg is not set it shows the analysis popup and grants
    /// items. Otherwise it falls through to the login bonus, so only one of the two popups appears
    /// from this path.
    /// </summary>
    public void CreateAnalyzePopup() {

        if (true != cgdc.etcData.analyzeFlg) {
            GameObject popupCtl = cpf.CreateAnalyzePopupView();
            popupCtl.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
            popupCtl.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popupCtl.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            popupCtl.transform.FindChild("Background").gameObject.SetActive(true);
            popupCtl.transform.FindChild("Background/OkBtn").gameObject.AddComponent<MypageAnalyzeConfBtnView>();
            popupCtl.transform.FindChild("Background/OkBtn").gameObject.GetComponent<MypageAnalyzeConfBtnView>().dur = 0.2f;

            // The items are granted as soon as the popup is built, before the player presses OK.
            PresentAllItem();
            Hashtable hash = new Hashtable();
            hash.Add("islocal", true);
            hash.Add("y", 320);
            hash.Add("time", 0.2f);
            hash.Add("easetype", iTween.EaseType.linear);
            iTween.MoveTo(popupCtl.transform.FindChild("Background").gameObject, hash);
        } else {
            CreateLoginBonusPopup();
        }
    }
    
    /// <summary>
    /// Grants registPreCnt of every active item and every passive item from the item tables. Only
    /// the owned-item data is saved afterwards.
    /// </summary>
    public void PresentAllItem() {

        // 生成薬
        Dictionary<int, CommonItemData> itemListDicAct = loadXmlObj.GetCommonItemInfoList((int)Common.ITEM_TYPE.ACTIVE);
        foreach (var pCItem in itemListDicAct) {
            CommonItemData citem = loadXmlObj.GetCommonItemInfo(pCItem.Value.itemId);
            // Items the player does not own are created with a count of registPreCnt. Owned items
            // have their count increased by the same amount, so repeated calls keep adding.
            if (null == cgdc.GetHasItemDataByItemId(pCItem.Value.itemId)) {
                CommonHasItemData tmp = new CommonHasItemData();
                tmp.itemId = citem.itemId;
                tmp.itemType = citem.itemType;
                tmp.hasCount = cgdc.etcData.registPreCnt;
                cgdc.SetHasItemData(pCItem.Value.itemId, tmp);
            } else {
                cgdc.IncreaseHasItemData(pCItem.Value.itemId, cgdc.etcData.registPreCnt);
            }
        }

        // 生成物
        Dictionary<int, CommonItemData> itemListDicPas = loadXmlObj.GetCommonItemInfoList((int)Common.ITEM_TYPE.PASSIVE);
        foreach (var pCItem in itemListDicPas) {
            CommonItemData citem = loadXmlObj.GetCommonItemInfo(pCItem.Value.itemId);
            if (null == cgdc.GetHasItemDataByItemId(pCItem.Value.itemId)) {
                CommonHasItemData tmp = new CommonHasItemData();
                tmp.itemId = citem.itemId;
                tmp.itemType = citem.itemType;
                tmp.hasCount = cgdc.etcData.registPreCnt;
                cgdc.SetHasItemData(pCItem.Value.itemId, tmp);
            } else {
                cgdc.IncreaseHasItemData(pCItem.Value.itemId, cgdc.etcData.registPreCnt);
            }
        }

        // Only owned-item data is written here. The user data and flags are not saved by this
        // method.
        slMng.SaveHasItemData();
    }
    
    #endregion

    #region CreateContents

    /// <summary>
    /// Builds the character-change panel and slides its horizontal line to x = 0 and its vertical
    /// line to y = 0, each over 0.3 seconds. The scroll and cursor components are added only when
    /// the vertical slide ends.
    /// </summary>
    public void CreateChgCharaContents() {

        chgCharaContents = myf.CreateMypageChgCharaContents();
        chgCharaContents.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
        chgCharaContents.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        chgCharaContents.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        
        GameObject hObj = chgCharaContents.transform.FindChild("GrayLayer/HorizontalLine").gameObject;
        GameObject vObj = chgCharaContents.transform.FindChild("GrayLayer/VerticalLine").gameObject;
        
        SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_IN);
        
        Hashtable hash1 = new Hashtable();
        hash1.Add("islocal", true);
        hash1.Add("x", 0);
        hash1.Add("time", 0.3f);
        hash1.Add("easetype", iTween.EaseType.linear);

        Hashtable hash2 = new Hashtable();
        hash2.Add("islocal", true);
        hash2.Add("y", 0);
        hash2.Add("time", 0.3f);
        // When the vertical slide finishes, iTween calls CompleteCharaScrollMove on this object
        // and passes vObj, which sets up the character scroll view.
        hash2.Add("oncomplete", "CompleteCharaScrollMove");
        hash2.Add("oncompletetarget", this.gameObject);
        hash2.Add("oncompleteparams", vObj);
        hash2.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(hObj, hash1);
        iTween.MoveTo(vObj, hash2);
    }

    /// <summary>
    /// Builds the item-change panel, fills both item lists, then slides the passive and active
    /// lists to x = 0 over 0.2 seconds.
    /// </summary>
    public void CreateChgItemContents() {

        chgItemContents = myf.CreateMypageChgItemContents();
        chgItemContents.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
        chgItemContents.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        chgItemContents.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        GameObject pObj = chgItemContents.transform.FindChild("GrayLayer/PassiveList").gameObject;
        GameObject aObj = chgItemContents.transform.FindChild("GrayLayer/ActiveList").gameObject;

        // The lists are filled before they slide in, so the counts and set markers are already
        // correct while they move.
        InitChgItemList(pObj, aObj);
        
        SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_IN);

        Hashtable hash1 = new Hashtable();
        hash1.Add("islocal", true);
        hash1.Add("x", 0);
        hash1.Add("time", 0.2f);
        hash1.Add("easetype", iTween.EaseType.linear);
        
        Hashtable hash2 = new Hashtable();
        hash2.Add("islocal", true);
        hash2.Add("x", 0);
        hash2.Add("time", 0.2f);
        hash2.Add("easetype", iTween.EaseType.linear);

        iTween.MoveTo(pObj, hash1);
        iTween.MoveTo(aObj, hash2);
    }
    
    /// <summary>
    /// Opens the detail panel for mission mId, or the unlock popup for locked missions. It returns
    /// early without doing anything if a detail panel already exists.
    /// </summary>
    public void CreateDetailContents(int mId) {

        if (null != detailContents) {
            return;
        }
        
        // Missions 101 and above are locked until unlockFlg is set. For example, mission 101 opens
        // the unlock popup and mission 100 opens the detail panel.
        if (101 <= mId && true != cgdc.etcData.unlockFlg) {
            uint orgYen = 0;
            // The unlock price comes from the power-ball shop entry with shopId 8, and its yen
            // value is shown on the popup's button.
            foreach (CommonPowerBallData cpb in cgdc.pbData) {
                if (8 == cpb.shopId) {
                    orgYen = cpb.yen;
                    break;
                }
            }
            // If there is no shop entry with id 8, or its price is 0, the method returns without
            // showing anything.
            if (0 == orgYen) {
                // get Error
                return;
            }
            
            GameObject popupCtl = cpf.CreateUnlockStagePopupView();
            popupCtl.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
            popupCtl.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popupCtl.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            popupCtl.transform.FindChild("DetailContents/Button1/Value").gameObject.GetComponent<UILabel>().text = orgYen.ToString();
            popupCtl.transform.FindChild("DetailContents/Button1/Text").gameObject.GetComponent<UILabel>().text = " えん で　おにぎりを　さしいれる";
            return;
        }
        
        // The loading cover stays active while the panel is being built and is turned off just
        // before the slide-in.
        loading.SetActive(true);
        SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_IN);
        detailContents = myf.CreateMypageDetailContents();
        detailContents.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
        detailContents.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        detailContents.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        detailLeft = detailContents.transform.FindChild("GrayLayer/LeftDetail").gameObject;
        detailRight = detailContents.transform.FindChild("GrayLayer/RightDetail").gameObject;

        CommonMissionData cm = loadXmlObj.GetCommonMissionData(mId);
        
        Debug.Log("atlasname:" + cm.atlasName);
        
        // These fill-in helpers read detailLeft and detailRight, so those two fields must be set
        // before the helpers run.
        InitDetailItemIcon();
        InitDetailItemArrow();
        InitDetailCharaIcon();
        InitDetailThumbnail(mId, cm);

        // ボタン
        GameObject backBtn = detailContents.transform.FindChild("GrayLayer/RightDetail/BackBtn").gameObject;
        backBtn.AddComponent<MypageDetailBackBtnView>();
        
        GameObject startBtn = detailContents.transform.FindChild("GrayLayer/RightDetail/StartBtn").gameObject;
        // With 0 energy the start button cannot be clicked and shows its "NotEnough" marker. It
        // only gets the go-to-mission behavior when energy is positive.
        if (0 >= cgdc.userData.energy) {
            startBtn.GetComponent<BoxCollider2D>().enabled = false;
            startBtn.transform.FindChild("NotEnough").gameObject.SetActive(true);
        } else {
            startBtn.AddComponent<MypageGoToMissionBtnView>();
            startBtn.GetComponent<MypageGoToMissionBtnView>().Init(mId);
        }
        
        loading.SetActive(false);
        GameObject leftDetail = detailContents.transform.FindChild("GrayLayer/LeftDetail").gameObject;
        GameObject rightDetail = detailContents.transform.FindChild("GrayLayer/RightDetail").gameObject;
        Hashtable hash = new Hashtable();
        hash.Add("islocal", true);
        hash.Add("x", 0);
        hash.Add("time", 0.2f);
        hash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(leftDetail, hash);
        iTween.MoveTo(rightDetail, hash);
    }

    /// <summary>
    /// Opens the shop. It first disables the header shop button so a second press cannot stack
    /// another shop, then removes any detail, item-change or character-change panel that is open.
    /// </summary>
    public void CreateShopContents() {
        
        headerContents.transform.FindChild("ShopButton").gameObject.GetComponent<BoxCollider2D>().enabled = false;

        // Each panel is looked up by its fixed path under BackGround and destroyed only if it is
        // present.
        if (rootView.transform.FindChild("Mypage/BackGround/DetailContents") != null) {
            Destroy(rootView.transform.FindChild("Mypage/BackGround/DetailContents").gameObject);
        }
        if (rootView.transform.FindChild("Mypage/BackGround/ChgItemContents") != null) {
            Destroy(rootView.transform.FindChild("Mypage/BackGround/ChgItemContents").gameObject);
        }
        if (rootView.transform.FindChild("Mypage/BackGround/ChgCharaContents") != null) {
            Destroy(rootView.transform.FindChild("Mypage/BackGround/ChgCharaContents").gameObject);
        }
        
        shopContents = myf.CreateShopContents();
        shopContents.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
        shopContents.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        shopContents.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        
        GameObject topContents = shopContents.transform.FindChild("TopContents").gameObject;
        topContents.transform.FindChild("CancelBtn").gameObject.AddComponent<MypageShopCloseModel>();

        SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_IN);
        
        Hashtable hash1 = new Hashtable();
        hash1.Add("islocal", true);
        hash1.Add("y", -30);
        hash1.Add("time", 0.2f);
        hash1.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(topContents, hash1);
    }
    
    /// <summary>
    /// Builds the help popup under BackGround and plays the pop-in sound. No animation is added
    /// here.
    /// </summary>
    public void CreateHelpPopup() {
    
        GameObject popupCtl = myf.CreateMypageHelp();
        popupCtl.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
        popupCtl.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        popupCtl.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_IN);
    }
    
    #endregion

    #region EventCallback

    /// <summary>
    /// Moves one page: direction 0 goes back, 1 goes forward. The current page slides 1136 units
    /// the other way, and then CompleteExecPageMove builds the new page.
    /// </summary>
    public void ExecPageMove(int direction) {
        
        SoundManager.Instance.PlaySE(Common.SE_TYPE.PAGE_MOVE);

        // The pager buttons are disabled and hidden during the slide. InitMissionPager later
        // decides which ones come back.
        pagerLeft.GetComponent<BoxCollider2D>().enabled = false;
        pagerRight.GetComponent<BoxCollider2D>().enabled = false;
        
        pagerLeft.SetActive(false);
        pagerRight.SetActive(false);

        // The scroll monitor is stopped so it cannot start a second move while this one is in
        // progress. CompleteExecPageMoveDisp starts it again.
        StopCoroutine("MonitoringScrollViewPos"); // とまってたり
        
        float moveVal = 0;
        // Any direction other than 0 or 1 leaves moveVal at 0 and currentPage unchanged, but the
        // rebuild still runs.
        if (0 == direction) {
            moveVal = 1136.0f;
            currentPage--;
        } else if (1 == direction) {
            moveVal = -1136.0f;
            currentPage++;
        }

        Hashtable hash = new Hashtable();
        hash.Add("islocal", true);
        hash.Add("x", moveVal);
        hash.Add("time", 0.5f);
        // The direction is passed on so the new page enters from the matching side.
        hash.Add("oncomplete", "CompleteExecPageMove");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("oncompleteparams", direction);
        iTween.MoveTo(selContents, hash);
    }

    /// <summary>
    /// Removes the selection cursor from every active and passive icon in the detail panel and
    /// clears each icon's actFlg, so no item explanation stays selected.
    /// </summary>
    public void ReleaseAllItemCursor() {

        GameObject activeIcons = detailRight.transform.FindChild("ItemWindow/ActiveIcon").gameObject;
        foreach (Transform t in activeIcons.transform) {
            if (null != t.gameObject.transform.FindChild("ItemIconCursor")) {
                Destroy(t.gameObject.transform.FindChild("ItemIconCursor").gameObject);
                t.gameObject.GetComponent<MypageItemDispExplanationView>().actFlg = false;
            }
        }

        GameObject passiveIcons = detailRight.transform.FindChild("ItemWindow/PassiveIcon").gameObject;
        foreach (Transform t in passiveIcons.transform) {
            if (null != t.gameObject.transform.FindChild("ItemIconCursor")) {
                Destroy(t.gameObject.transform.FindChild("ItemIconCursor").gameObject);
                t.gameObject.GetComponent<MypageItemDispExplanationView>().actFlg = false;
            }
        }
    }

    /// <summary>
    /// Saves the equipment chosen in the item-change panel. Both equipped sets are cleared first,
    /// and the icons marked isSet are then written back into slots numbered from 0.
    /// </summary>
    public void ExecChangeSetItem() {

        // Clearing the sets first makes sure items that were deselected do not stay equipped.
        cgdc.ResetCharaActiveItem();
        cgdc.ResetCharaPassiveItem();
        
        GameObject passiveList = chgItemContents.transform.FindChild("GrayLayer/PassiveList").gameObject;
        GameObject activeList = chgItemContents.transform.FindChild("GrayLayer/ActiveList").gameObject;
        
        GameObject pIconWindow = passiveList.transform.FindChild("BgWindow/IconList").gameObject;
        int pIKey = 0;
        // Slots follow the order of the icons in the hierarchy. For example, if the second and
        // fifth passive icons are set, they become slots 0 and 1.
        foreach (Transform t in pIconWindow.transform) {
            if (t.gameObject.GetComponent<MypageChgItemIconView>().isSet) {
                CommonItemData cmn = loadXmlObj.GetCommonItemInfo(t.gameObject.GetComponent<MypageChgItemIconView>().itemId);
                Debug.Log("i:" + cmn.itemName);
                cgdc.SetCharaPassiveItem(pIKey, cmn);
                pIKey++;
            }
        }
        
        GameObject aIconWindow = activeList.transform.FindChild("BgWindow/IconList").gameObject;
        int aIKey = 0;
        foreach (Transform t in aIconWindow.transform) {
            if (t.gameObject.GetComponent<MypageChgItemIconView>().isSet) {
                CommonItemData cmn = loadXmlObj.GetCommonItemInfo(t.gameObject.GetComponent<MypageChgItemIconView>().itemId);
                Debug.Log("i:" + cmn.itemName);
                cgdc.SetCharaActiveItem(aIKey, cmn);
                aIKey++;
            }
        }
        
        // The active and passive sets are saved separately, and then the detail panel icons are
        // rebuilt from the new sets.
        slMng.SaveSetActItemData();
        slMng.SaveSetPasItemData();

        InitDetailItemIcon();

        if (null != GameObject.Find("ItemIconCursor")) {
            Destroy(GameObject.Find("ItemIconCursor").gameObject);
        }

        SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_OUT);
        
        // The passive list slides out to the left and the active list slides out to the right, at
        // -1136 and +1136, over 0.2 seconds.
        Hashtable hash1 = new Hashtable();
        hash1.Add("islocal", true);
        hash1.Add("x", -1136);
        hash1.Add("time", 0.2f);
        hash1.Add("easetype", iTween.EaseType.linear);
        
        Hashtable hash2 = new Hashtable();
        hash2.Add("islocal", true);
        hash2.Add("x", 1136);
        hash2.Add("time", 0.2f);
        hash2.Add("easetype", iTween.EaseType.linear);
        
        iTween.MoveTo(passiveList, hash1);
        iTween.MoveTo(activeList, hash2);
        // The panel is destroyed 0.5 seconds later, after the 0.2-second slides have finished.
        Destroy(chgItemContents, 0.5f);
    }

    /// <summary>
    /// Starts mission mId. It stops the music and the energy timer, spends one energy and the
    /// equipped items, records the mission for interruption handling, and fades to the mission
    /// scene.
    /// </summary>
    public void ExecGoToMission(int mId) {

        SoundManager.Instance.StopBGM();
        
        StopCoroutine("DispRecoverEnergyTime"); // とまってたり
        
        sceneMng.mIdPlan = mId;
        // One energy is spent for each mission start. The detail panel only allows this path when
        // energy is positive.
        cgdc.userData.SubEnergy(1);
        
        // セットアイテム消費
        cgdc.SubHasItemForSetPasItem();
        cgdc.SubHasItemForSetActItem();
      
        // interruptMid stores the mission being entered, so an interrupted session can tell which
        // mission was running.
        cgdc.etcData.interruptMid = mId;
        sceneMng.BlackFadeOut((int)GlobalVars.SCENE_LIST.MISSION);

        // Everything is saved after the changes to energy and items, and the new energy and
        // power-ball counts are then sent to the Client instance.
        slMng.SaveAllData();
        Client.GetInstance().SetUserInfo(cgdc.userData.energy, cgdc.userData.powerBall);
    }

    /// <summary>
    /// Goes back to the title scene. It clears the planned mission id, starts the fade and saves
    /// all data.
    /// </summary>
    public void ExecGoToTitle() {
        
        StopCoroutine("DispRecoverEnergyTime");
        
        sceneMng.mIdPlan = 0;

        sceneMng.BlackFadeOut((int)GlobalVars.SCENE_LIST.TITLE);
        
        slMng.SaveAllData();
    }
    
    /// <summary>
    /// Makes hero cId the active character. It saves the choice, refreshes the detail icon and
    /// slides the change panel away. It also removes all equipped passive items if the new hero's
    /// own passive would duplicate one of them.
    /// </summary>
    public void ExecChangeUseChara(int cId) {
        
        Debug.Log("cId:" + cId);
        
        // The active character is saved before the UI updates, so the icon refresh reads the new
        // hero.
        cgdc.SetHasCharaDataActive(cId);
        
        slMng.SaveHasCharaData();
        
        InitDetailCharaIcon();
        
        GameObject hObj = chgCharaContents.transform.FindChild("GrayLayer/HorizontalLine").gameObject;
        GameObject vObj = chgCharaContents.transform.FindChild("GrayLayer/VerticalLine").gameObject;
        
        Hashtable hash1 = new Hashtable();
        hash1.Add("islocal", true);
        hash1.Add("x", -1136);
        hash1.Add("time", 0.3f);
        hash1.Add("easetype", iTween.EaseType.linear);
        
        Hashtable hash2 = new Hashtable();
        hash2.Add("islocal", true);
        hash2.Add("y", 640);
        hash2.Add("time", 0.3f);
        hash2.Add("easetype", iTween.EaseType.linear);
        
        iTween.MoveTo(hObj, hash1);
        iTween.MoveTo(vObj, hash2);

        // Destroyed 0.5 seconds later, after the 0.3-second slide-out has finished.
        Destroy(chgCharaContents, 0.5f);
        
        CommonCharacterData cChara = loadXmlObj.GetCommonCharacterDataFromHeroId(cId);
        bool delSet = false;
        // A conflict is either the same item id as the hero's passive or a different item with the
        // same effectId. The loop stops at the first conflict found.
        foreach (var item in cgdc.charaSetPasItem) {
            // 同じパッシブアイテム
            if (cChara.passive == item.Value.itemId) {
                delSet = true;
                break;
            }
            // 同じエフェクトのパッシブアイテム
            CommonItemData commonItemData = loadXmlObj.GetCommonItemInfo(cChara.passive);
            if (null != commonItemData && commonItemData.effectId == item.Value.effectId) {
                delSet = true;
                break;
            }
        }
        
        SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_OUT);
        
        // On a conflict every equipped passive is removed, not only the item that matches.
        if (delSet) {

            // 下の２つにセットされていたらなくなっていたら外す
            for (int i = 0; i < 6; i++) {
                cgdc.charaSetPasItem.Remove(i);
            }
            slMng.SaveSetPasItemData();
            GameObject passiveIcons = detailRight.transform.FindChild("ItemWindow/PassiveIcon").gameObject;
            // Icons that had an explanation view go back to the empty "noset" sprite and get the
            // empty-icon view, so they match the cleared set.
            foreach (Transform t in passiveIcons.transform) {
                if (null != t.gameObject.GetComponent<MypageItemDispExplanationView>()) {
                    t.GetComponent<UISprite>().spriteName = "item_icon_noset";
                    Destroy(t.gameObject.GetComponent<MypageItemDispExplanationView>());
                    t.gameObject.AddComponent<MypageDetailEmptyIconView>();
                }
            }

            GameObject popupChgCharaNoticeCtl = cpf.CreateChgCharaNoticePopupView();
            popupChgCharaNoticeCtl.transform.parent = rootView.transform.FindChild("Mypage/BackGround").gameObject.transform;
            popupChgCharaNoticeCtl.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popupChgCharaNoticeCtl.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_IN);
        }
    }

    /// <summary>
    /// Finishes a completed purchase. ty 1 grants power balls and shows a thank-you popup. ty 2
    /// unlocks the locked missions. Each type logs its own analytics event. Any other ty does
    /// nothing after the analytics lookup.
    /// </summary>
    public void CreatePurchasePopupView(int ty, string pbStr) {

        analytics = GameObject.Find("SceneManageController").gameObject.GetComponent<GoogleAnalyticsV3>();

        if (1 == ty) {
            GameObject popupPurchaseCtl = cpf.CreatePurchasePopupView(ty);
            popupPurchaseCtl.transform.parent = GameObject.Find("ShopPowerBallContents").gameObject.transform;
            popupPurchaseCtl.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popupPurchaseCtl.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        
            popupPurchaseCtl.transform.FindChild("DetailContents/TextConfirm").gameObject.GetComponent<UILabel>().text = "ワギャナイト　を" + pbStr + "コ こうにゅうしました\nごこうにゅう　ありがとうございました";
            // pbStr is parsed with int.Parse, so it must hold a plain integer; any other text
            // throws a FormatException. For example, "50" grants 50 balls and logs the event
            // "Wagyanite_50".
            int plusCnt = int.Parse(pbStr);
            cgdc.userData.PlusPowerBall((uint)plusCnt);
            // The header label is updated one second later, through InvokeUpdateHeaderPb.
            Invoke("InvokeUpdateHeaderPb", 1.0f);
            slMng.SaveUserData();
            
            analytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction("Wagyanite_" + plusCnt.ToString()));
        } else if (2 == ty) {
            GameObject popupPurchaseCtl = cpf.CreatePurchasePopupView(ty);
            popupPurchaseCtl.transform.parent = GameObject.Find("MypageScene").gameObject.transform.FindChild("Mypage/BackGround").gameObject.transform;
            popupPurchaseCtl.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popupPurchaseCtl.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            // Setting unlockFlg opens missions 101 and above in CreateDetailContents. The flag is
            // saved at once.
            cgdc.etcData.unlockFlg = true;
            slMng.SaveUserData();
            analytics.LogEvent(new EventHitBuilder().SetEventCategory("Purchase").SetEventAction("Unlock"));
        }
    }
    
    #endregion
    
    #region InitContents

    /// <summary>
    /// iTween calls this when the old page has slid out. d is the direction that was passed to
    /// ExecPageMove.
    /// </summary>
    private void CompleteExecPageMove(int d) {

        // The old page is destroyed before the new one is made, so only one page of icons exists
        // under the scroll view.
        Destroy(selContents);
        InitSelectMissionList(d);

        // The colliders are turned back on here, but the buttons stay hidden until
        // InitMissionPager runs at the end of the new slide.
        pagerLeft.GetComponent<BoxCollider2D>().enabled = true;
        pagerRight.GetComponent<BoxCollider2D>().enabled = true;

        GameObject blk = null;
        // If BlackFade is missing, the method returns here. The new page is still built, only the
        // fade is skipped.
        if (null == rootView.transform.FindChild("Mypage/BackGround/BackgroundLayer/BlackFade")) {
            return;
        }
        blk = rootView.transform.FindChild("Mypage/BackGround/BackgroundLayer/BlackFade").gameObject;
        // The alpha tween is rewound and enabled so the black layer fades again on each page
        // change.
        blk.GetComponent<TweenAlpha>().ResetToBeginning();
        blk.gameObject.GetComponent<TweenAlpha>().enabled = true;
        blk.gameObject.SetActive(true);
    }

    /// <summary>
    /// Runs when a new page has finished sliding in, both at startup and after each page move. It
    /// refreshes the pager, resets the scroll view, rebuilds the background and restarts drag
    /// monitoring.
    /// </summary>
    private void CompleteExecPageMoveDisp() {

        InitMissionPager();
        
        // Resets the scroll view position and clip offset, so any drag left over from the previous
        // page does not shift the new one.
        rootView.transform.FindChild("Mypage/BackGround/MainContents/Scroll View").gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        rootView.transform.FindChild("Mypage/BackGround/MainContents/Scroll View").gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, 0.0f);
        
        InitBackgroundLayer();
        // Monitoring restarts with a 0.2-second polling interval.
        StartCoroutine("MonitoringScrollViewPos", 0.2f);
    }

    /// <summary>
    /// obj is the vertical line passed from CreateChgCharaContents. Its CharaScrollView gets the
    /// scroll component, and the HorizontalLine sibling's cursor is set to the active hero.
    /// </summary>
    private void CompleteCharaScrollMove(GameObject obj) {
        
        Debug.Log("scroll move complete:" + obj.name);
        
        obj.transform.FindChild("CharaScrollView").gameObject.AddComponent<MypageCharaSelectScrollView>();

        obj.transform.parent.
            gameObject.transform.FindChild("HorizontalLine/CharaCursor").gameObject.AddComponent<MypageCharaCursorView>();
        obj.transform.parent.
            gameObject.transform.FindChild("HorizontalLine/CharaCursor").gameObject.GetComponent<MypageCharaCursorView>().charaId = cgdc.GetHasCharaDataActive().heroId;

        // The added UIPanel gets zero clip softness, so the scroll view clips with hard edges.
        obj.transform.FindChild("CharaScrollView").gameObject.AddComponent<UIPanel>().clipSoftness = new Vector2(0.0f, 0.0f);
    }
    
    /// <summary>
    /// Places one icon for each gimmick type in a row. The row starts at x = -220 and steps 73
    /// units, so three gimmicks sit at -220, -147 and -74.
    /// </summary>
    private void InitGimmickIcon(GameObject gObj, CommonMissionData mData) {
        float posX = -220.0f;
        foreach (int gim in mData.gimmickType) {
            GameObject gimmickIcon = myf.CreateMypageGimmickIcon(gim);
            gimmickIcon.transform.parent = gObj.transform;
            gimmickIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            gimmickIcon.transform.localPosition = new Vector3(posX, 0.0f, 0.0f);
            posX += 73.0f;
        }
    }
    
    /// <summary>
    /// Builds the two preview pieces for mission mId. It takes the children named "mId_1" and
    /// "mId_2" out of the factory object, shrinks them to 0.6 and places them at x = -340 and x =
    /// +340.
    /// </summary>
    private void InitMissionThumbnail(int mId, GameObject parentObj) {
        GameObject mobj = myf.CreateMypageMissionParts(mId);
        mobj.transform.parent = parentObj.transform;
        GameObject m1 = mobj.transform.FindChild(mId + "_1").gameObject;
        GameObject m2 = mobj.transform.FindChild(mId + "_2").gameObject;
        // Destroy is delayed until the end of the frame, and both pieces are moved out of the
        // wrapper before then, so only the empty wrapper is removed.
        Destroy(mobj);
        m1.transform.parent = parentObj.transform;
        m2.transform.parent = parentObj.transform;
        m1.transform.localScale = new Vector3(0.6f, 0.6f);
        m2.transform.localScale = new Vector3(0.6f, 0.6f);
        m1.transform.localPosition = new Vector3(-340.0f, -25.0f);
        m2.transform.localPosition = new Vector3(340.0f, -25.0f);

        // Each direct child moves to layer 5, Unity's built-in UI layer. Its gimmick and
        // block-wall components are removed so the preview is only displayed.
        foreach (Transform t in m1.transform) {
            t.gameObject.layer = 5;
            if (null != t.gameObject.GetComponent<MissionGimmickModel>()) {
                Destroy(t.gameObject.GetComponent<MissionGimmickModel>());
            }
            if (null != t.gameObject.GetComponent<MissionBlockWallView>()) {
                Destroy(t.gameObject.GetComponent<MissionBlockWallView>());
            }
        }
        
        foreach (Transform t in m2.transform) {
            t.gameObject.layer = 5;
            if (null != t.gameObject.GetComponent<MissionGimmickModel>()) {
                Destroy(t.gameObject.GetComponent<MissionGimmickModel>());
            }
            if (null != t.gameObject.GetComponent<MissionBlockWallView>()) {
                Destroy(t.gameObject.GetComponent<MissionBlockWallView>());
            }
        }
    }
    
    // スクリーンショット生成
    private void InitDetailThumbnail(int missionId, CommonMissionData mData) {
        
        // Builds the detail screenshot: three background sprites from the mission's atlas named
        // stageId_0, _1 and _2, then the mission preview and the gimmick icons.
        GameObject ssObj = detailLeft.transform.FindChild("Thumbnail/ScreenShot").gameObject;
        
        // The atlas prefab is loaded from Resources under "Atlas/" plus the mission's atlas name.
        // It must have a UIAtlas component.
        GameObject atlasobj = (GameObject)Resources.Load("Atlas/" + mData.atlasName, typeof(GameObject));
        ssObj.transform.FindChild("Bg1").gameObject.GetComponent<UISprite>().atlas = atlasobj.GetComponent<UIAtlas>();
        ssObj.transform.FindChild("Bg1").gameObject.GetComponent<UISprite>().spriteName = mData.stageId + "_0";
        ssObj.transform.FindChild("Bg1").gameObject.GetComponent<UISprite>().type = UIBasicSprite.Type.Tiled;

        ssObj.transform.FindChild("Bg2").gameObject.GetComponent<UISprite>().atlas = atlasobj.GetComponent<UIAtlas>();
        ssObj.transform.FindChild("Bg2").gameObject.GetComponent<UISprite>().spriteName = mData.stageId + "_1";
        ssObj.transform.FindChild("Bg2").gameObject.GetComponent<UISprite>().type = UIBasicSprite.Type.Tiled;
        // Bg2 is stretched to 1136 wide and keeps its sprite's own height. SetRect moves the
        // widget, so the earlier local position is saved and restored around it.
        UISpriteData sd = ssObj.transform.FindChild("Bg2").gameObject.GetComponent<UISprite>().GetAtlasSprite();
        UIRect uirect = ssObj.transform.FindChild("Bg2").gameObject.GetComponent<UIRect>();
        Vector3 vec = uirect.transform.localPosition;
        uirect.SetRect(0.0f, 0.0f, 1136.0f, sd.height);
        uirect.transform.localPosition = vec;
        
        ssObj.transform.FindChild("Bg3").gameObject.GetComponent<UISprite>().atlas = atlasobj.GetComponent<UIAtlas>();
        ssObj.transform.FindChild("Bg3").gameObject.GetComponent<UISprite>().spriteName = mData.stageId + "_2";

        // ハザードコンバート
        InitMissionThumbnail(missionId, ssObj);

        // ギミック
        GameObject giObj = ssObj.transform.FindChild("GimmickIcons").gameObject;
        // Gimmick icons are placed inside the screenshot's GimmickIcons child.
        InitGimmickIcon(giObj, mData);
    }

    /// <summary>
    /// Fills the character window with the active hero's icon, name, explanation and passive
    /// ability.
    /// </summary>
    private void InitDetailCharaIcon() {

        CommonHasCharacterData chcData = cgdc.GetHasCharaDataActive();
        Debug.Log("actchara:" + chcData.heroId);
        CommonCharacterData cm = loadXmlObj.GetCommonCharacterDataFromHeroId(chcData.heroId);
        GameObject characterSelWindow = detailLeft.transform.FindChild("CharacterSelectWindow").gameObject;

        // Icon sprite names use the hero id padded to two digits. For example, hero 7 uses
        // "charaicon_07".
        characterSelWindow.transform.FindChild("CharaIcon").gameObject.GetComponent<UISprite>().spriteName = "charaicon_" + string.Format("{0:D2}", cm.heroId);
        characterSelWindow.transform.FindChild("CharacterTextWindow/TextContents/Name").gameObject.GetComponent<UILabel>().text = cm.heroName;
        characterSelWindow.transform.FindChild("CharacterTextWindow/TextContents/Explanation").gameObject.GetComponent<UILabel>().text = cm.explanation;

        // A passive value of 0 means the hero has no ability, so the label reads none and the item
        // sprite is hidden.
        if (0 != cm.passive) {
            CommonItemData cmItem = loadXmlObj.GetCommonItemInfo(cm.passive);
            characterSelWindow.transform.FindChild("CharacterTextWindow/TextContents/Passive").gameObject.GetComponent<UILabel>().text = "のうりょく：      " + cmItem.itemName;
            characterSelWindow.transform.FindChild("CharacterTextWindow/TextContents/Passive/Sprite").gameObject.SetActive(true);
            GameObject atlasobj = (GameObject)Resources.Load("Atlas/" + cmItem.atlasName, typeof(GameObject));
            characterSelWindow.transform.FindChild("CharacterTextWindow/TextContents/Passive/Sprite").gameObject.GetComponent<UISprite>().atlas = atlasobj.GetComponent<UIAtlas>();
            characterSelWindow.transform.FindChild("CharacterTextWindow/TextContents/Passive/Sprite").gameObject.GetComponent<UISprite>().spriteName = "item_icon_" + cmItem.itemId.ToString();
        } else {
            characterSelWindow.transform.FindChild("CharacterTextWindow/TextContents/Passive").gameObject.GetComponent<UILabel>().text = "のうりょく：    なし";
            characterSelWindow.transform.FindChild("CharacterTextWindow/TextContents/Passive/Sprite").gameObject.SetActive(false);
        }

        // The button component is added only once, so repeated refreshes do not stack a new one on
        // each call.
        if (null == characterSelWindow.transform.FindChild("CharaIcon").gameObject.GetComponent<CommonBtnWhiteView>()) {
            characterSelWindow.transform.FindChild("CharaIcon").gameObject.AddComponent<CommonBtnWhiteView>();
            characterSelWindow.transform.FindChild("CharaIcon").gameObject.GetComponent<CommonBtnWhiteView>().cbNo = 3;
            characterSelWindow.transform.FindChild("CharaIcon").gameObject.GetComponent<CommonBtnWhiteView>().dur = 0.3f;
        }
    }
    
    /// <summary>
    /// Each call adds a new arrow view to both item arrows.
    /// </summary>
    private void InitDetailItemArrow() {
        detailRight.transform.FindChild("ItemWindow/ItemArrowLeft").gameObject.AddComponent<MypageDetailItemArrowView>();
        detailRight.transform.FindChild("ItemWindow/ItemArrowRight").gameObject.AddComponent<MypageDetailItemArrowView>();
    }
    
    /// <summary>
    /// Rebuilds the active and passive equipment icons in the detail panel from the equipped sets.
    /// Each icon's tag holds its slot index. Slots whose owned count has dropped to 0 are cleared
    /// first.
    /// </summary>
    private void InitDetailItemIcon() {
        
        // actitem
        GameObject activeIcons = detailRight.transform.FindChild("ItemWindow/ActiveIcon").gameObject;
        foreach (Transform t in activeIcons.transform) {
            t.gameObject.GetComponent<UISprite>().spriteName = "item_icon_noset";
            if (null != t.gameObject.GetComponent<MypageItemDispExplanationView>()) {
                Destroy(t.gameObject.GetComponent<MypageItemDispExplanationView>());
            }
            if (null != t.gameObject.GetComponent<MypageDetailEmptyIconView>()) {
                Destroy(t.gameObject.GetComponent<MypageDetailEmptyIconView>());
            }

            // The tag must be an integer slot index, or int.Parse throws.
            int idx = int.Parse(t.gameObject.tag);
            if (null != cgdc.charaSetActItem[idx]) {
                CommonHasItemData hasData = cgdc.GetHasItemData(cgdc.charaSetActItem[idx].itemId);
                // An equipped active item with none left in stock is cleared, so the slot shows as
                // empty.
                if (0 >= hasData.hasCount) {
                    cgdc.charaSetActItem[idx] = null;
                }
            }

            // Empty slots get the empty-icon view. Filled slots get the item's atlas sprite and an
            // explanation view linked to ItemText.
            if (null == cgdc.charaSetActItem[int.Parse(t.gameObject.tag)]) {
                t.gameObject.AddComponent<MypageDetailEmptyIconView>();
            } else {
                Destroy(t.gameObject.GetComponent<MypageDetailEmptyIconView>());
                Debug.Log("item_icon_" + cgdc.charaSetActItem[int.Parse(t.gameObject.tag)].itemId.ToString());
                GameObject atlasObj = (GameObject)Resources.Load("Atlas/" + cgdc.charaSetActItem[int.Parse(t.gameObject.tag)].atlasName, typeof(GameObject));
                t.gameObject.GetComponent<UISprite>().atlas =atlasObj.GetComponent<UIAtlas>();
                t.gameObject.GetComponent<UISprite>().spriteName = "item_icon_" + cgdc.charaSetActItem[int.Parse(t.gameObject.tag)].itemId.ToString();
                CommonItemData cItem = loadXmlObj.GetCommonItemInfo(cgdc.charaSetActItem[int.Parse(t.gameObject.tag)].itemId);
                t.gameObject.AddComponent<MypageItemDispExplanationView>().Init(cItem, detailRight.transform.FindChild("ItemWindow/ItemText").gameObject);
            }
        }

        // pasitem
        GameObject passiveIcons = detailRight.transform.FindChild("ItemWindow/PassiveIcon").gameObject;
        foreach (Transform t in passiveIcons.transform) {
            t.gameObject.GetComponent<UISprite>().spriteName = "item_icon_noset";
            if (null != t.gameObject.GetComponent<MypageItemDispExplanationView>()) {
                Destroy(t.gameObject.GetComponent<MypageItemDispExplanationView>());
            }
            if (null != t.gameObject.GetComponent<MypageDetailEmptyIconView>()) {
                Destroy(t.gameObject.GetComponent<MypageDetailEmptyIconView>());
            }
            
            // Passive slots are held in a dictionary keyed by slot index, so a missing key means
            // the slot is empty.
            int idx = int.Parse(t.gameObject.tag);
            if (cgdc.charaSetPasItem.ContainsKey(idx)) {
                CommonHasItemData hasData = cgdc.GetHasItemData(cgdc.charaSetPasItem[idx].itemId);
                // When a passive item has none left, it is reset through the item-id helper, and
                // the later ContainsKey check then decides how the slot is drawn.
                if (0 >= hasData.hasCount) {
                    CommonItemData commonItemData = cgdc.GetCharaPassiveItemByItemId(cgdc.charaSetPasItem[idx].itemId);
                    if (null != commonItemData) {
                        cgdc.ResetCharaPassiveItemByItemId(cgdc.charaSetPasItem[idx].itemId);
                    }
                }
            }

            if (!cgdc.charaSetPasItem.ContainsKey(idx)) {
                t.gameObject.AddComponent<MypageDetailEmptyIconView>();
            } else {
                Debug.Log("item_icon_" + cgdc.charaSetPasItem[idx].itemId.ToString());
                Destroy(t.gameObject.GetComponent<MypageDetailEmptyIconView>());
                GameObject atlasObj = (GameObject)Resources.Load("Atlas/" + cgdc.charaSetPasItem[idx].atlasName, typeof(GameObject));
                t.gameObject.GetComponent<UISprite>().atlas =atlasObj.GetComponent<UIAtlas>();
                t.gameObject.GetComponent<UISprite>().spriteName = "item_icon_" + cgdc.charaSetPasItem[idx].itemId;
                CommonItemData cItem = loadXmlObj.GetCommonItemInfo(cgdc.charaSetPasItem[idx] .itemId);
                t.gameObject.AddComponent<MypageItemDispExplanationView>().Init(cItem, detailRight.transform.FindChild("ItemWindow/ItemText").gameObject);
            }
        }
        
        // ボタン
        GameObject changeEquipBtn = detailRight.transform.FindChild("ItemWindow/ChangeEquipBtn").gameObject;
        // The change-equipment button gets its component only the first time, with cbNo 4.
        if (null == changeEquipBtn.GetComponent<CommonBtnWhiteView>()) {
            changeEquipBtn.AddComponent<CommonBtnWhiteView>();
            changeEquipBtn.GetComponent<CommonBtnWhiteView>().cbNo = 4;
            changeEquipBtn.GetComponent<CommonBtnWhiteView>().dur = 0.3f;
        }
    }
    
    /// <summary>
    /// Looks up the pager buttons, writes the page labels as two-digit numbers and shows only the
    /// arrows that lead to an existing page.
    /// </summary>
    private void InitMissionPager() {

        pagerLeft = rootView.transform.FindChild("Mypage/BackGround/MainContents/RailContents/LeftBtn").gameObject;
        pagerRight = rootView.transform.FindChild("Mypage/BackGround/MainContents/RailContents/RightBtn").gameObject;

        // The page count is fixed at 10, which with 20 missions per page covers missions 1 to 200.
        int maxPage = Mathf.CeilToInt(10);
        
        // For example, page 3 of 10 shows "03" and "10".
        rootView.transform.FindChild("Mypage/BackGround/MainContents/RailContents/MissionPager/Current").gameObject.GetComponent<UILabel>().text = string.Format("{0:D2}", currentPage);
        rootView.transform.FindChild("Mypage/BackGround/MainContents/RailContents/MissionPager/Max").gameObject.GetComponent<UILabel>().text = string.Format("{0:D2}", maxPage);

        // Page 1 hides the back arrow and page 10 hides the forward arrow. A shown arrow gets its
        // button model only once.
        if (1 == currentPage) {
            pagerLeft.SetActive(false);
        } else {
            pagerLeft.SetActive(true);
            if (null == pagerLeft.GetComponent<MypagePagerBtnModel>()) {
                pagerLeft.AddComponent<MypagePagerBtnModel>();
            }
        }
        
        if (maxPage == currentPage) {
            pagerRight.SetActive(false);
        } else {
            pagerRight.SetActive(true);
            if (null == pagerRight.GetComponent<MypagePagerBtnModel>()) {
                pagerRight.AddComponent<MypagePagerBtnModel>();
            }
        }
    }
    
    /// <summary>
    /// Builds the mission icons for currentPage off screen: at x = +1136 when dire is 1, and at
    /// -1136 otherwise. It then slides them to 0 over 0.5 seconds, and CompleteExecPageMoveDisp
    /// runs at the end.
    /// </summary>
    private void InitSelectMissionList(int dire) {

        rootView.transform.FindChild("Mypage/BackGround/MainContents/Scroll View").gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        rootView.transform.FindChild("Mypage/BackGround/MainContents/Scroll View").gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, 0.0f);

        selContents = myf.CreateMypageSelectContents("SelectMissionContents");
        selContents.transform.parent = rootView.transform.FindChild("Mypage/BackGround/MainContents/Scroll View").gameObject.transform;
        selContents.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (1 == dire) {
            selContents.transform.localPosition = new Vector3(1136.0f, 30.0f, 0.0f);
        } else {
            selContents.transform.localPosition = new Vector3(-1136.0f, 30.0f, 0.0f);
        }

        // ステージ番号譲る
        int offset = (currentPage - 1) * 20;
        
        Debug.Log("currentPage:" + currentPage);
        Debug.Log("offset:" + offset);
      
        // Each child slot in turn gets the next mission id, starting after the page offset. For
        // example, page 3 gives offset 40, so its slots show missions 41, 42 and so on.
        foreach(Transform t in selContents.transform) {
            // Stops once offset reaches 200, so no slot goes past mission 200.
            if (200 <= offset) {
                break;
            }
            
            t.gameObject.SetActive(true);
            
            UserMissionData ms = cgdc.GetUserMissionData(offset + 1);
            // A slot whose mission has no user data is activated but gets no icon view, and offset
            // is not advanced in that case.
            if (null == ms) {
                continue;
            }

            t.gameObject.AddComponent<MypageSelectMissionIconView>();
            t.gameObject.GetComponent<MypageSelectMissionIconView>().Init(offset, ms);
            t.gameObject.AddComponent<CommonBtnWhiteView>();
            t.gameObject.GetComponent<CommonBtnWhiteView>().cbNo = 2;
            t.gameObject.GetComponent<CommonBtnWhiteView>().dur = 0.3f;
            // offset advances only after a slot has been filled, so the next slot asks for the
            // following mission.
            offset++;
        }
        
        SoundManager.Instance.PlaySE(Common.SE_TYPE.PAGE_IN);

        Hashtable hash = new Hashtable();
        hash.Add("islocal", true);
        hash.Add("x", 0);
        hash.Add("time", 0.5f);
        // The page is passed as a parameter, but the callback itself does not use it.
        hash.Add("oncomplete", "CompleteExecPageMoveDisp");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("oncompleteparams", selContents);
        iTween.MoveTo(selContents, hash);
    }
    
    /// <summary>
    /// Sets up every icon in the item-change lists. Each icon's tag holds an item id. The method
    /// also counts how many items in each list are equipped and writes those counts into the
    /// titles.
    /// </summary>
    private void InitChgItemList(GameObject pas, GameObject act) {
        
        GameObject iconWindow = pas.transform.FindChild("BgWindow/IconList").gameObject;
        int setPasItemCnt = 0;
        foreach (Transform t in iconWindow.transform) {
            // Here the tag is an item id, unlike the detail panel icons, where it is a slot index.
            int itemId = int.Parse(t.gameObject.tag);
            
            CommonHasItemData iData = cgdc.GetHasItemData(itemId);
            CommonItemData cmn = loadXmlObj.GetCommonItemInfo(itemId);

            CommonItemData setObj = cgdc.GetCharaPassiveItemByItemId(itemId);
            // A passive item that is equipped but has none left is cleared and looked up again, so
            // the icon starts unset and is not counted.
            if (null != iData && 0 >= iData.hasCount && null != setObj) {
                cgdc.ResetCharaPassiveItemByItemId(itemId);
                setObj = cgdc.GetCharaPassiveItemByItemId(itemId);
            }

            if (null != setObj) {
                Debug.Log("item:" + setObj.itemId);
                setPasItemCnt++;
            }
            
            t.gameObject.AddComponent<MypageChgItemIconView>();
            t.gameObject.GetComponent<MypageChgItemIconView>().
                Init(cmn, iData, setObj, pas);
        }

        GameObject pasTextWindow = pas.transform.FindChild("BgWindow/DetailTextWindow").gameObject;
        pasTextWindow.transform.FindChild("Name").gameObject.GetComponent<UILabel>().text = "せんたく　してください";
        pasTextWindow.transform.FindChild("Message").gameObject.GetComponent<UILabel>().text = string.Empty;
        GameObject pasCounter = pas.transform.FindChild("Title/Count").gameObject;
        // The passive title shows the number of passive items still equipped after that clean-up.
        pasCounter.GetComponent<UILabel>().text = setPasItemCnt.ToString();
        
        GameObject iconWindow2 = act.transform.FindChild("BgWindow/IconList").gameObject;
        int setActItemCnt = 0;
        foreach (Transform t in iconWindow2.transform) {
            int itemId = int.Parse(t.gameObject.tag);
            
            CommonHasItemData iData = cgdc.GetHasItemData(itemId);
            CommonItemData cmn = loadXmlObj.GetCommonItemInfo(itemId);

            // Active items are counted whenever they are equipped. Each icon gets its item data,
            // the owned count, the equipped state and the parent list.
            CommonItemData setObj = cgdc.GetCharaActiveItemByItemId(itemId);
            if (null != setObj) {
                Debug.Log("item:" + setObj.itemId);
                setActItemCnt++;
            }
            
            t.gameObject.AddComponent<MypageChgItemIconView>();
            t.gameObject.GetComponent<MypageChgItemIconView>().
                Init(cmn, iData, setObj, act);
        }

        GameObject actTextWindow = act.transform.FindChild("BgWindow/DetailTextWindow").gameObject;
        actTextWindow.transform.FindChild("Name").gameObject.GetComponent<UILabel>().text = "せんたく　してください";
        actTextWindow.transform.FindChild("Message").gameObject.GetComponent<UILabel>().text = string.Empty;
        GameObject actCounter = act.transform.FindChild("Title/Count").gameObject;
        actCounter.GetComponent<UILabel>().text = setActItemCnt.ToString();
    }
    #endregion

    #region InvokeCallback
    
    /// <summary>
    /// Checks the scroll view's x position every t seconds. If it has been dragged past 518 units
    /// either way and a page exists in that direction, it stops itself and calls ExecPageMove.
    /// </summary>
    private IEnumerator MonitoringScrollViewPos(float t) {
        
        GameObject scrollObj = selContents.transform.parent.gameObject;
        
        int maxPage = Mathf.CeilToInt(10);
        while (true) {
            yield return new WaitForSeconds(t);
            
            Vector3 vec = scrollObj.transform.localPosition;
            // A drag to the left (x below -518) moves forward, but only below page 10.
            if (vec.x < -518.0f) {
                if (maxPage > currentPage) {
                    StopCoroutine("MonitoringScrollViewPos");
                    ExecPageMove(1);
                }
            } else if (scrollObj.transform.localPosition.x > 518.0f) {
                if (1 < currentPage) {
                    StopCoroutine("MonitoringScrollViewPos");
                    ExecPageMove(0);
                }
            }
        }
    }

    /// <summary>
    /// Every t seconds, shows how long until energy is full and refreshes the energy count when it
    /// changes. It stops itself once energy reaches the cap of 20.
    /// </summary>
    private IEnumerator DispRecoverEnergyTime(float t) {
        
        GameObject eneCountObj = headerContents.transform.FindChild("EneCountLabel").gameObject;
        GameObject eneTimeObj = headerContents.transform.FindChild("EneTimeLabel").gameObject;
        
        // At or above the cap of 20 the labels are pinned to the full state before the loop
        // starts. StopCoroutine by name ends this coroutine at its next yield, so the loop below
        // does not run.
        if (20 <= cgdc.userData.energy) {
            StopCoroutine("DispRecoverEnergyTime"); // とまってたり
            eneTimeObj.GetComponent<UILabel>().text = "00:00:000";
            eneCountObj.GetComponent<UILabel>().text = 20.ToString();
            headerContents.transform.FindChild("EneAds").gameObject.SetActive(false);
        }
        
        // The last energy value shown, so the count label is only rewritten when the value
        // actually changes.
        uint orgEnergy = cgdc.userData.energy;
        while (true) {
            yield return new WaitForSeconds(t);
            
            System.DateTime ndt = System.DateTime.Now;
            System.DateTime rdt = cgdc.userData.recvTime;

            // Each missing point takes 120 seconds. For example, energy 17 means 3 missing points,
            // so full recovery is 360 seconds after recvTime.
            int leftOverEne = 20 - (int)cgdc.userData.energy;

            System.TimeSpan tmpSec = new System.TimeSpan(0, 0, 0, 120 * leftOverEne, 0);

            System.DateTime nextFullRecTime = rdt + tmpSec;

            System.TimeSpan ts = nextFullRecTime.Subtract(ndt);
            // For example, with recvTime at 10:00:00, energy 17 and the time now 10:02:30, the
            // full time is 10:06:00, so the label reads "03:30:000". Only the minute component is
            // shown, and the longest wait of 40 minutes fits in it.
            eneTimeObj.GetComponent<UILabel>().text = ts.Minutes.ToString().PadLeft(2, '0') + ":" + ts.Seconds.ToString().PadLeft(2, '0') + ":" + ts.Milliseconds.ToString().PadLeft(3, '0');

            // Energy can change from outside this loop, for example through the free-energy popup.
            // The count label and the stop check run only on such a change.
            if (orgEnergy != cgdc.userData.energy) {

                eneCountObj.GetComponent<UILabel>().text = ((int)cgdc.userData.energy).ToString();
                
                orgEnergy = cgdc.userData.energy;

                if (20 <= cgdc.userData.energy) {
                    StopCoroutine("DispRecoverEnergyTime"); // とまってたり
                    eneTimeObj.GetComponent<UILabel>().text = "00:00:000";
                    eneCountObj.GetComponent<UILabel>().text = 20.ToString();
                    headerContents.transform.FindChild("EneAds").gameObject.SetActive(false);
                }
            }
        }
    }
    
    /// <summary>
    /// Called one second after Start. It removes the BlackOutScreen sibling of the scene root, if
    /// one exists.
    /// </summary>
    public void InvokeDeleteBlackOut() {
        if (null != rootView.transform.parent.gameObject.transform.FindChild("BlackOutScreen")) {
            Destroy(rootView.transform.parent.gameObject.transform.FindChild("BlackOutScreen").gameObject);
        }
    }

    /// <summary>
    /// Called one second after a power-ball purchase. It copies the current count into the header
    /// label.
    /// </summary>
    public void InvokeUpdateHeaderPb() {
        headerContents.transform.FindChild("PbLabel").gameObject.GetComponent<UILabel>().text = cgdc.userData.powerBall.ToString();
    }
    #endregion
}
