/*
 * Base class for the game's controllers. Its Awake sets a 60 fps target and caches references to
 * shared manager objects, each found by its scene object name, plus the loading overlay under
 * FixCamera.
 */
using UnityEngine;

public class CommonController : MonoBehaviour
{
    public GameObject rootView;
    public CommonModel cModel;
    public CommonFactory cf;
    public GameObject loading;
    protected LoadXmlData loadXmlObj;
    protected GameObject effectCamera;
    protected SceneManageController sceneMng;
    protected SoundManager soundMng;
    protected SaveLoadManageController slMng;
    protected LocalNotificationManageController lnfMng;
    /// <summary>
    /// Subclasses that override Awake must call base.Awake, or these protected references stay
    /// null. Each GameObject.Find throws NullReferenceException here if that active object is
    /// missing.
    /// </summary>
    protected virtual void Awake()
    {
        // FPS
        Application.targetFrameRate = 60;
        loadXmlObj = GameObject.Find("XmlDataController").gameObject.GetComponent<LoadXmlData>();
        sceneMng = GameObject.Find("SceneManageController").gameObject.GetComponent<SceneManageController>();
        slMng = GameObject.Find("SaveLoadManageController").gameObject.GetComponent<SaveLoadManageController>();
        lnfMng = GameObject.Find("LocalNotificationController").gameObject.GetComponent<LocalNotificationManageController>();
        cf = GameObject.Find("CommonFactory").gameObject.GetComponent<CommonFactory>();
        effectCamera = GameObject.Find("EffectCamera").gameObject;
        cModel = CommonModel.Instance;
        loading = GameObject.Find("FixCamera").gameObject.transform.FindChild("Loading").gameObject;
    }
}
