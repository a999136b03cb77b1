/*
 * Runs the title screen. Start wires the LINE, Twitter and Others buttons and sets up the
 * completion and debug widgets. Update waits until the client is ready, then fetches user init
 * data if a login hash is stored, or creates an account if not. Either server callback fills the
 * shared CharacterGameDataController and sets state to Ready with createFlg. Update then adds
 * MypageTitleStartView once and applies pending presents. Other public methods post progress
 * messages to social services, start the game, open and close the Others popup, and change debug
 * values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleManageController : CommonController {

    /// <summary>
    /// Connection progress: Start until the client is ready, Create or Init while a request is out,
    /// and Ready once a callback has finished.
    /// </summary>
    private ConnectState state ;
    /// <summary>
    /// Set only by the server callbacks. Update stops after the connect step until it is true.
    /// </summary>
    private bool createFlg;
    public CharacterGameDataController cgdc;
    private CommonPopupFactory cpf;

	protected override void Awake () {
		base.Awake();
        Application.targetFrameRate = 30;
        // Both lookups go by object name, so the scene needs objects with exactly these names.
        this.cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
        cpf = GameObject.Find("CommonPopupFactory").gameObject.GetComponent<CommonPopupFactory>();
    }

	void Start () {
		//RootDisplayのに格納されてるrootViewを取得
		this.rootView = this.gameObject.transform.parent.gameObject.transform.FindChild("KeyVisual").gameObject;
        
        // rootView was just set to the KeyVisual sibling. Every button and label below is found
        // under it.
        GameObject lineBtnObj = rootView.transform.FindChild("Line").gameObject;
        // NGUI's EventDelegate.Set replaces the onClick list instead of adding to it, so a click
        // runs only this handler.
        EventDelegate.Set(lineBtnObj.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ExecLineNotice));

        GameObject twitterBtnObj = rootView.transform.FindChild("Twitter").gameObject;
        EventDelegate.Set(twitterBtnObj.GetComponent<UIButton>().onClick, new EventDelegate.Callback(ExecTwitterNotice));

        GameObject othersBtnObj = rootView.transform.FindChild("Others").gameObject;
        // The Others button gets its click behaviour from the added MypageTitleOtherBtnView
        // component rather than from a delegate.
        othersBtnObj.AddComponent<MypageTitleOtherBtnView>();

        // Setting Start arms the one-time connect step in Update.
        this.state = ConnectState.Start;
        SoundManager.Instance.StopBGM();

        GameObject debugMutekiObj = rootView.transform.FindChild("DebugMuteki").gameObject;
        // The sprite starts out matching the current mutekiFlg, the same pairing that
        // DebugCharaMuteki keeps when it toggles.
        if (this.cgdc.mutekiFlg)
        {
            debugMutekiObj.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "button_on";
        }
        else
        {
            debugMutekiObj.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "button_off";
        }

        // Once the clear flag is set, both completion labels show. The coin label becomes
        // clickable and white only when total medals reach 600; at 599 its collider stays off.
        if (this.cgdc.userData.mClearFlg)
        {
            rootView.transform.FindChild("StageComplete").gameObject.SetActive(true);
            rootView.transform.FindChild("StageCoinComplete").gameObject.SetActive(true);
            rootView.transform.FindChild("StageCoinComplete").gameObject.GetComponent<BoxCollider2D>().enabled = false;
			
			if(this.cgdc.GetTotalGetMedalCount() >= 600)
			{
	            rootView.transform.FindChild("StageCoinComplete").gameObject.GetComponent<BoxCollider2D>().enabled = true;
	            rootView.transform.FindChild("StageCoinComplete").gameObject.GetComponent<UILabel>().color = Color.white;
			}
        }

        //検証用
        if (null != rootView.transform.FindChild("DebugMission"))
        {
            // The DebugMission widget is optional. When present, its Now label shows the mission
            // record count padded to three digits, so 7 shows as 007.
            int now = this.cgdc.userMissionData.Count;
            GameObject debugMissionObj = rootView.transform.FindChild("DebugMission").gameObject;

            debugMissionObj.transform.FindChild("Now").gameObject.GetComponent<UILabel>().text = string.Format("{0:D3}", now);
        }
    }

    void Update () {

        // This block runs once: the state leaves Start in the same frame, so later frames never
        // send a second request.
        if (this.state == ConnectState.Start &&
            Client.GetInstance().IsReady() == ServerState.Success)
        {
            // A stored login_hash means an account already exists, so its init data is fetched.
            // Otherwise a new account is created, and CreateAccountSuccess stores the hash.
            if (PlayerPrefs.HasKey("login_hash"))
            {
                Client.GetInstance().GetUserInitInfo(new Client.Receiver(GetUserInitSuccess));
                this.state = ConnectState.Init;
            }
            else
            {

                Client.GetInstance().CreateAccount(new Client.Receiver(CreateAccountSuccess));
                this.state = ConnectState.Create;
            }
        }

        // Both guards return until a callback has set createFlg and Ready.
        if (!this.createFlg)
        {
            return;
        }

        if (this.state != ConnectState.Ready)
        {
            return;
        }

        // After the component is added, this check fails, so the start view setup and
        // CreateUserPresent run only once.
        if (null == rootView.gameObject.GetComponent<MypageTitleStartView>())
        {

            // mIdPlan gets the mission record count, for example 5 records give 5. It falls back
            // to 1 when the list is null.
            if (null != this.cgdc.userMissionData)
            {
                this.sceneMng.mIdPlan = this.cgdc.userMissionData.Count;
            }
            else
            {
                this.sceneMng.mIdPlan = 1;
            }

            rootView.gameObject.AddComponent<MypageTitleStartView>();
            rootView.gameObject.GetComponent<MypageTitleStartView>().Init(rootView.transform.parent.gameObject);

            CreateUserPresent();
        }
    }

    /// <summary>
    /// Applies every pending present in preData to the player data and adds one popup text line per
    /// applied present. It then clears preData, saves all data, and shows the present popup.
    /// Present types: 1 is an item, 2 a character, 3 adds 20 energy, 4 adds power balls, and 5
    /// unlocks all stages when preId is 1 and locks them otherwise. helpTxt keeps only the message
    /// of the last present that set it.
    /// </summary>
    private void CreateUserPresent()
    {
        string helpTxt = string.Empty;
        string dispTxt = string.Empty;
        int cnt = 0;
        foreach (CommonPresentData preObj in this.cgdc.preData)
        {
            // cnt counts every entry, including skipped characters and unknown types, so the popup
            // appears whenever preData was not empty, even with no text lines.
            cnt++;
            if (1 == preObj.preType)
            {
                CommonItemData itmObj = this.loadXmlObj.GetCommonItemInfo(preObj.preId);
                // The first gift of an item creates a holding record with getCount as its count.
                // Later gifts add to it, so 3 held plus 2 gives 5.
                if (null == this.cgdc.GetHasItemDataByItemId(preObj.preId))
                {
                    CommonHasItemData ncsrb = new CommonHasItemData();
                    ncsrb.itemId = itmObj.itemId;
                    ncsrb.itemType = itmObj.itemType;
                    ncsrb.hasCount = preObj.getCount;
                    this.cgdc.SetHasItemData(preObj.preId, ncsrb);
                }
                else
                {
                    this.cgdc.IncreaseHasItemData(preObj.preId, preObj.getCount);
                }

                helpTxt = preObj.preMsg;
                dispTxt += itmObj.itemName + preObj.getCount + " コ\n";
            }
            else if (2 == preObj.preType)
            {
                if (null == this.cgdc.GetHasCharaData(preObj.preId))
                {
                    CommonHasCharacterData ch = new CommonHasCharacterData();
                    ch.active = false;
                    ch.heroId = preObj.preId;
                    this.cgdc.SetHasCharaData(preObj.preId, ch);
                }
                else
                {
                    // An already owned character is skipped without text and leaves helpTxt
                    // unchanged.
                    continue;
                }

                CommonCharacterData ccd = this.loadXmlObj.GetCommonCharacterDataFromHeroId(preObj.preId);
                helpTxt = preObj.preMsg;
                dispTxt += ("キャラクター " + ccd.heroName + "\n");
            }
            else if (3 == preObj.preType)
            {
                // Always adds 20 through PlusEnergy, whatever getCount holds.
                this.cgdc.userData.PlusEnergy(20);
                helpTxt = preObj.preMsg;
                dispTxt += "エネルギー MAX!\n";
            }
            else if (4 == preObj.preType)
            {
                this.cgdc.userData.PlusPowerBall((uint)preObj.getCount);
                helpTxt = preObj.preMsg;
                dispTxt += "ワギャナイト " + preObj.getCount + " コ\n";
            }
            else if (5 == preObj.preType)
            {
                helpTxt = preObj.preMsg;
                if (1 == preObj.preId)
                {
                    dispTxt += "オールステージアンロック!\n";
                    this.cgdc.etcData.unlockFlg = true;
                }
                else
                {
                    dispTxt += "オールステージロック!\n";
                    this.cgdc.etcData.unlockFlg = false;
                }
            }
        }
        // preData is cleared before the save, so the same presents are not applied again on a
        // later call.
        this.cgdc.preData.Clear();

        this.slMng.SaveAllData();

        if (0 < cnt)
        {
            // The popup is placed under FixCamera at unit scale and the origin, so it shows at the
            // centre of the fixed camera.
            GameObject popupView = this.cpf.CreatePresentPopupView();
            popupView.transform.parent = GameObject.Find("FixCamera").gameObject.transform;
            popupView.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            popupView.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            popupView.transform.FindChild("DetailContents/TextReason").gameObject.GetComponent<UILabel>().text = helpTxt;
            popupView.transform.FindChild("DetailContents/TextItemName").gameObject.GetComponent<UILabel>().text = dispTxt;

            GameObject okBtnObj = popupView.transform.FindChild("DetailContents/OkBtn").gameObject;
            // The OK button gets a 0.15 s duration and the popup as the object it acts on.
            okBtnObj.AddComponent<MypagePresentOkBtnView>();
            okBtnObj.GetComponent<MypagePresentOkBtnView>().dur = 0.15f;
            okBtnObj.GetComponent<MypagePresentOkBtnView>().targetObj = popupView;
        }
    }

    /// <summary>
    /// Handles the account-creation reply. For any status other than NG, it stores login_hash and
    /// user_id in PlayerPrefs, sets up user data with the numeric id, appends the power-ball shop
    /// list, reads the pre-registration count, and sets Ready with createFlg. An NG reply leaves
    /// state at Create and createFlg false.
    /// </summary>
    private void CreateAccountSuccess(System.Collections.IDictionary response)
    {
        if ("NG" != response["status"].ToString())
        {
            Debug.Log("accountSuccess user_id:" + response["user_id"].ToString());
            // Storing the hash sends the next launch down the GetUserInitInfo path in Update.
            PlayerPrefs.SetString("login_hash", response["login_hash"].ToString());
            PlayerPrefs.SetString("user_id", response["user_id"].ToString());

            //userdata
            this.cgdc.userData.InitUserData(int.Parse(response["user_id"].ToString()));

            //pbshop
            List<object> pbObj = response["pb"] as List<object>;
            // Each shop record needs shop_id, yen, powerball and product_id. A missing key throws
            // from the dictionary indexer, and non-numeric text throws from Parse.
            if (null != pbObj)
            {
                foreach (object obj in pbObj)
                {
                    var rec = obj as Dictionary<string, object>;
                    Debug.Log("id:" + rec["id"].ToString());

                    //ネットワーク経由で来た情報をローカルデータに格納
                    CommonPowerBallData cpbrb = new CommonPowerBallData();
                    cpbrb.shopId = int.Parse(rec["shop_id"].ToString());
                    cpbrb.yen = uint.Parse(rec["yen"].ToString());
                    cpbrb.powerball = uint.Parse(rec["powerball"].ToString());
                    cpbrb.productId = rec["product_id"].ToString();
                    this.cgdc.pbData.Add(cpbrb);
                }
            }

            //事前登録
            this.cgdc.etcData.registPreCnt = 1;
            // registPreCnt defaults to 1 and changes only when the reply has a non-null prereg
            // value.
            if (null != response["prereg"])
            {
                this.cgdc.etcData.registPreCnt = int.Parse(response["prereg"].ToString());
                Debug.Log("prereg:"+this.cgdc.etcData.registPreCnt);
            }

            this.state = ConnectState.Ready;
            this.createFlg = true;
        }
    }

    /// <summary>
    /// Handles the init reply for an existing account. It replaces preData with the listed
    /// presents, appends shop records, and reads the optional analyze, serial, login, ap and prereg
    /// values. It sets Ready and createFlg whatever the status, so Update continues after an NG
    /// reply too.
    /// </summary>
    private void GetUserInitSuccess(System.Collections.IDictionary response)
    {
        if ("NG" != response["status"].ToString())
        {
            //userpre
            List<object> preObj = response["pre"] as List<object>;
            // preData is emptied before filling, so only this reply's presents are pending. pbData
            // is appended to without clearing.
            this.cgdc.preData.Clear();
            if (null != preObj)
            {
                foreach (object obj in preObj)
                {
                    var rec = obj as Dictionary<string, object>;
                    CommonPresentData cpsd = new CommonPresentData();
                    // set_value becomes preId, and type becomes the preType that CreateUserPresent
                    // branches on.
                    cpsd.preId = int.Parse(rec["set_value"].ToString());
                    cpsd.preType = int.Parse(rec["type"].ToString());
                    cpsd.getCount = int.Parse(rec["count"].ToString());
                    cpsd.preMsg = rec["msg"].ToString();
                    this.cgdc.preData.Add(cpsd);
                }
            }


            //pbshop
            List<object> pbObj = response["pb"] as List<object>;
            if (null != pbObj)
            {
                foreach (object obj in pbObj)
                {
                    var rec = obj as Dictionary<string, object>;

                    //ネットワーク経由で来た情報をローカルデータに格納
                    CommonPowerBallData cpbrb = new CommonPowerBallData();
                    cpbrb.shopId = int.Parse(rec["shop_id"].ToString());
                    cpbrb.yen = uint.Parse(rec["yen"].ToString());
                    cpbrb.powerball = uint.Parse(rec["powerball"].ToString());
                    cpbrb.productId = rec["product_id"].ToString();
                    this.cgdc.pbData.Add(cpbrb);
                }
            }
			
            // analyzeFlg and serialFlg are read only while false, and a reply without the key sets
            // them true. Once true they are never read again; a reply value of false keeps them
            // open to the next init.
            if (!cgdc.etcData.analyzeFlg)
            {
            	cgdc.etcData.analyzeFlg = true;
                if (null != response["analyze"])
                {
                    cgdc.etcData.analyzeFlg = bool.Parse(response["analyze"].ToString());
                	Debug.Log("analyze:"+this.cgdc.etcData.analyzeFlg);
                }
            }

            if (!cgdc.etcData.serialFlg)
            {
            	cgdc.etcData.serialFlg = true;
                if (null != response["serial"])
                {
                    cgdc.etcData.serialFlg = bool.Parse(response["serial"].ToString());
                }
            }

            // loginFlg and appleFlg are refreshed on every init and default to true when the reply
            // value is null.
            this.cgdc.etcData.loginFlg = true;
            if (null != response["login"])
            {
                this.cgdc.etcData.loginFlg = bool.Parse(response["login"].ToString());
                Debug.Log("login:"+this.cgdc.etcData.loginFlg);
            }

            this.cgdc.appleFlg = true;
            if (null != response["ap"])
            {
                this.cgdc.appleFlg = bool.Parse(response["ap"].ToString());
            }

            //事前登録
            this.cgdc.etcData.registPreCnt = 1;
            if (null != response["prereg"])
            {
                this.cgdc.etcData.registPreCnt = int.Parse(response["prereg"].ToString());
                Debug.Log("prereg:"+this.cgdc.etcData.registPreCnt);
            }

        }
        this.state = ConnectState.Ready;
        this.createFlg = true;
    }

    public void ExecLineNotice()
    {
        //ボタンを押した感を演出する（連続で素早く押してもちゃんと動くように処理しています）
        rootView.transform.FindChild("Line/Background").gameObject.GetComponent<TweenScale>().enabled = false;
        // Turning the tween off, resetting it and turning it back on restarts the press animation
        // even while an earlier press is still playing.
        rootView.transform.FindChild("Line/Background").gameObject.GetComponent<TweenScale>().ResetToBeginning();
        rootView.transform.FindChild("Line/Background").gameObject.GetComponent<TweenScale>().enabled = true;

        // On Android the LINE button goes through SocialNetworkPost with the Facebook type instead
        // of opening a LINE URL.
        if (Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine("SocialNetworkPost", (int)Const.COMMON.FACEBOOK);
            return;
        }

        string msgTxt = string.Empty;
        string urlTxt = string.Empty;

        // The message depends on progress. One or fewer mission records counts as just started.
        // The clear flag counts as all stages cleared. Otherwise the cleared stage is count minus
        // 1, so 8 records report stage 7.
        if (1 >= this.cgdc.userMissionData.Count)
        {
            msgTxt = "スマホでワギャンが遊べる！レトロゲーム「ワギャンってこんなに弱かったっけ」を開始しました！\n";
            msgTxt += "カタログIPオープン化プロジェクト参加作品\nhttps://ipproject.example/\n";
        }
        else if (this.cgdc.userData.mClearFlg)
        {
            msgTxt = "「ワギャンってこんなに弱かったっけ」全ステージクリア！さあワギャコイン集めの時間だ\n";
            msgTxt += "カタログIPオープン化プロジェクト参加作品\nhttps://ipproject.example/\n";
        }
        else
        {
            msgTxt = "「ワギャンってこんなに弱かったっけ」ステージ"+(this.cgdc.userMissionData.Count-1)+"までクリア！\n\n";
            msgTxt += "カタログIPオープン化プロジェクト参加作品\nhttps://ipproject.example/\n";
        }
        urlTxt = @"http://game.example/hp/";
        msgTxt += urlTxt;

        // The whole message is escaped as UTF-8 so line breaks and Japanese text survive as a URL
        // query.
        string lineUrl = "http://line.me/R/msg/text/?" + WWW.EscapeURL(msgTxt, System.Text.Encoding.UTF8);
        Application.OpenURL(lineUrl);
    }

    public void ExecTwitterNotice()
    {
        //ボタンを押した感を演出する（連続で素早く押してもちゃんと動くように処理しています）
        rootView.transform.FindChild("Twitter/Background").gameObject.GetComponent<TweenScale>().enabled = false;
        rootView.transform.FindChild("Twitter/Background").gameObject.GetComponent<TweenScale>().ResetToBeginning();
        rootView.transform.FindChild("Twitter/Background").gameObject.GetComponent<TweenScale>().enabled = true;

        // Twitter always uses the coroutine, on every platform.
        StartCoroutine("SocialNetworkPost", (int)Const.COMMON.TWITTER);
    }

    /// <summary>
    /// Builds the same progress-based message as the LINE path and picks the service from snsType;
    /// Twitter adds a hashtag line. It then captures a screenshot, waits, and posts through
    /// SocialConnector. Facebook posts carry no image. On platforms other than Android and iPhone,
    /// nothing is posted.
    /// </summary>
    IEnumerator SocialNetworkPost(int snsType)
    {
        string path = string.Empty;
        string msgTxt = string.Empty;
        string urlTxt = string.Empty;

        urlTxt = @"http://game.example/hp/store.php";
        if (1 >= this.cgdc.userMissionData.Count)
        {
            msgTxt = "最新レトロゲーム「ワギャンってこんなに弱かったっけ」を開始！\n";
            msgTxt += "#カタログIP http://ipproject.example/\n";
        }
        else if (this.cgdc.userData.mClearFlg)
        {
            msgTxt = "「ワギャンってこんなに弱かったっけ」全ステージクリア！\n";
            msgTxt += "#カタログIP http://ipproject.example/\n";
        }
        else
        {
            msgTxt = "「ワギャンってこんなに弱かったっけ」ステージ"+ (this.cgdc.userMissionData.Count - 1) + "までクリア！\n";
            msgTxt += "#カタログIP http://ipproject.example/\n";
        }

        SocialConnector.ServiceType stType = SocialConnector.ServiceType.SERVICE_TWITTER;
        if (snsType == (int)Const.COMMON.FACEBOOK)
        {
            stType = SocialConnector.ServiceType.SERVICE_FACEBOOK;
        }
        else if (snsType == (int)Const.COMMON.TWITTER)
        {
            stType = SocialConnector.ServiceType.SERVICE_TWITTER;
            msgTxt += "#ワギャ弱\n";
        }

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject joActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        //context
                        using (AndroidJavaObject joContext = joActivity.Call<AndroidJavaObject>("getApplicationContext"))
                        {
                            using (AndroidJavaClass jcMediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection"))
                            {
                                using (AndroidJavaClass jcEnvironment = new AndroidJavaClass("android.os.Environment"))
                                {
                                    using (AndroidJavaObject joExDir = jcEnvironment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
                                    {
                                        // The capture is written with a relative path. The posted
                                        // image path is built from the external storage
                                        // directory's string form and has the same
                                        // DCIM/Camera/screenShot.png ending.
                                        path = "../../../../DCIM/Camera/";

                                        Application.CaptureScreenshot(path + "screenShot.png");

                                        // Unity's CaptureScreenshot writes the file
                                        // asynchronously, so the short wait gives the file time to
                                        // exist before it is attached.
                                        yield return new WaitForSeconds(0.1f);

                                        path = "../../../../../.." + joExDir.Call<string>("toString") + "/DCIM/Camera/";

                                        if (snsType == (int)Const.COMMON.FACEBOOK)
                                        {
                                            SocialConnector.PostMessage(stType, msgTxt, urlTxt);
                                        }
                                        else if (snsType == (int)Const.COMMON.TWITTER)
                                        {
                                            SocialConnector.PostMessage(stType, msgTxt, urlTxt, path + "screenShot.png");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                break;

            case RuntimePlatform.IPhonePlayer:
                // On iPhone the capture is written under persistentDataPath, which is where path
                // points after the 0.2 s wait. Only this branch also appends the store URL to the
                // message text.
                Application.CaptureScreenshot("screenShot.png");

                yield return new WaitForSeconds(0.2f);

                msgTxt += urlTxt;
                path = Application.persistentDataPath + "/screenShot.png";

                if (snsType == (int)Const.COMMON.FACEBOOK)
                {
                    SocialConnector.PostMessage(stType, msgTxt, urlTxt);
                }
                else if (snsType == (int)Const.COMMON.TWITTER)
                {
                    SocialConnector.PostMessage(stType, msgTxt, urlTxt, path);
                }
                break;
        }
    }

    public void CheckAppVersion()
    {
        // Passes straight on to ExecGameStart.
        ExecGameStart();
    }

    public void ExecGameStart()
    {
        Debug.Log("user_id:" + cgdc.userData.userId);
        // A nonzero interruptMid resumes that mission: it becomes mIdPlan, and the fade leads to
        // the MISSION scene. Otherwise the fade goes to scene index 1.
        if (cgdc.etcData.interruptMid != 0)
        {
            sceneMng.mIdPlan = cgdc.etcData.interruptMid;
            sceneMng.BlackFadeOut((int)GlobalVars.SCENE_LIST.MISSION);
        }
        else
        {
            sceneMng.BlackFadeOut(1);
        }
    }

    public void CreateOtherPopup()
    {
        // Builds the Others popup under rootView at unit scale and the origin, and restarts the
        // board's scale tween so it opens from the beginning. The terms, privacy and contact
        // buttons each get a white-button view with target ids 1, 2 and 3 and a 0.2 s duration.
        GameObject popupView = this.cpf.CreateTitleOtherPopupView();
        popupView.transform.parent = rootView.gameObject.transform;
        popupView.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        popupView.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        GameObject detailBoard = popupView.transform.FindChild("DetailContents").gameObject;
        detailBoard.GetComponent<TweenScale>().ResetToBeginning();

        GameObject tosObj = detailBoard.transform.FindChild("TermsOfService").gameObject;
        tosObj.AddComponent<MypageTitleOtherWhiteBtnView>();
        tosObj.GetComponent<MypageTitleOtherWhiteBtnView>().targetId = 1;
        tosObj.GetComponent<MypageTitleOtherWhiteBtnView>().dur = 0.2f;

        GameObject ppObj = detailBoard.transform.FindChild("PrivacyPolicy").gameObject;
        ppObj.AddComponent<MypageTitleOtherWhiteBtnView>();
        ppObj.GetComponent<MypageTitleOtherWhiteBtnView>().targetId = 2;
        ppObj.GetComponent<MypageTitleOtherWhiteBtnView>().dur = 0.2f;

        GameObject cuObj = detailBoard.transform.FindChild("ContactUs").gameObject;
        cuObj.AddComponent<MypageTitleOtherWhiteBtnView>();
        cuObj.GetComponent<MypageTitleOtherWhiteBtnView>().targetId = 3;
        cuObj.GetComponent<MypageTitleOtherWhiteBtnView>().dur = 0.2f;

        SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_IN);
    }

    public void CloseOtherPopup(GameObject obj)
    {
        // Shrinks the DetailContents board to zero over 0.15 s. The whole popup is destroyed after
        // 0.3 s, so the shrink finishes first.
        GameObject detailBoard = obj.transform.FindChild("DetailContents").gameObject;
        Hashtable hashTable = new Hashtable();
        hashTable.Add("x", 0);
        hashTable.Add("y", 0);
        hashTable.Add("time", 0.15f);
        iTween.ScaleTo(detailBoard, hashTable);
        Destroy(obj, 0.3f);

        SoundManager.Instance.PlaySE(Common.SE_TYPE.POP_OUT);
    }

    public void DebugCharaMuteki()
    {
        GameObject debugMutekiObj = rootView.transform.FindChild("DebugMuteki").gameObject;
        // Flips mutekiFlg and sets the sprite to match, button_on for true and button_off for
        // false.
        if (this.cgdc.mutekiFlg)
        {
            debugMutekiObj.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "button_off";
            this.cgdc.mutekiFlg = false;
        }
        else
        {
            debugMutekiObj.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "button_on";
            this.cgdc.mutekiFlg = true;
        }
    }

    public void DebugRecorverEnergy()
    {
        // Sets energy to 20 directly instead of going through PlusEnergy.
        this.cgdc.userData.energy = 20;
    }

    public void DebugPlusPb()
    {
        this.cgdc.userData.PlusPowerBall(10);
    }

    /// <summary>
    /// Steps the debug mission back by one. It reads the number in Now, deletes that record, and
    /// resets the previous mission to unplayed and uncleared with 0 medals. Then it shows the lower
    /// number and saves, so 005 deletes mission 5, resets mission 4, and shows 004. With one or
    /// fewer records it returns without changes.
    /// </summary>
    public void DebugMissionLeft()
    {
        GameObject debugMissionObj = rootView.transform.FindChild("DebugMission").gameObject;
        if (null == debugMissionObj)
        {
            return;
        }

        if (1 >= this.cgdc.userMissionData.Count)
        {
            return;
        }

        // Now holds zero-padded digits such as 005, which int.Parse reads as 5.
        int now = int.Parse(debugMissionObj.transform.FindChild("Now").gameObject.GetComponent<UILabel>().text);

        this.cgdc.DeleteUserMissionData(now);

        UserMissionData umsrb = new UserMissionData();
        umsrb.missionId = now - 1;
        umsrb.playFlg = false;
        umsrb.clearFlg = false;
        umsrb.medalCount = 0;
        this.cgdc.SetUserMissionData((now - 1), umsrb);

        debugMissionObj.transform.FindChild("Now").gameObject.GetComponent<UILabel>().text = string.Format("{0:D3}", (now - 1));

        this.slMng.SaveUserMissionData();
    }

    /// <summary>
    /// Marks the shown mission cleared. If GetCommonMissionData finds a next mission, it adds a
    /// fresh record for it and advances the label, for example 004 to 005. It returns early when
    /// there are 200 or more records.
    /// </summary>
    public void DebugMissionRight()
    {
        GameObject debugMissionObj = rootView.transform.FindChild("DebugMission").gameObject;
        if (null == debugMissionObj)
        {
            return;
        }

        if (200 <= this.cgdc.userMissionData.Count)
        {
            return;
        }

        int now = int.Parse(debugMissionObj.transform.FindChild("Now").gameObject.GetComponent<UILabel>().text);

        UserMissionData umsrb = this.cgdc.GetUserMissionData(now);
        // An already cleared mission changes nothing and is not saved again. Without a next
        // mission, only the clear flag is set and saved, and the label stays.
        if (!umsrb.clearFlg)
        {
            umsrb.clearFlg = true;
            //次のステージあるか？
            CommonMissionData cmsrb = this.loadXmlObj.GetCommonMissionData(now + 1);
            if (null != cmsrb)
            {
                UserMissionData nmsrb = new UserMissionData();
                nmsrb.missionId = now + 1;
                nmsrb.playFlg = false;
                nmsrb.clearFlg = false;
                nmsrb.medalCount = 0;
                this.cgdc.SetUserMissionData((now + 1), nmsrb);

                debugMissionObj.transform.FindChild("Now").gameObject.GetComponent<UILabel>().text = string.Format("{0:D3}", (now + 1));
            }

            this.slMng.SaveUserMissionData();
        }
    }

    //ステータス管理
    private enum ConnectState
    {
        /// <summary>
        /// Numbered from 0 in order, so Create is 1, Init 2 and Ready 3.
        /// </summary>
        Start = 0,
        Create,
        Init,
        Ready,
        Error,
        End
    }
}
