/*
 * Makes an after-image copy trail a character vertically: each frame it eases its own y toward
 * origChara's y with SmoothDamp, leaving x and z as they are, so copies with a larger id lag
 * further behind.
 */
using UnityEngine;

public class MissionCharacterAfterImageView : MonoBehaviour {
    public MissionManageController mmc;
    MissionStageFactory msf;

    public GameObject origChara;

    int _copyId;
    float _velocity = 0f;

    // Use this for initialization
    void Awake () {
        mmc = GameObject.Find("MissionManageController").gameObject.GetComponent<MissionManageController>();
    }


    // Use this for initialization
    void Start () {
    }


    public void Init(int cpyId){
        // Call this before the first Update. The id scales the smoothing time, so copy 1 eases
        // over 0.1 s and copy 2 over 0.2 s while moving.
        _copyId = cpyId;
    }


    // Update is called once per frame
    void Update () {
        float newY;
        if(this.transform.position.y > origChara.transform.position.y){
            newY = Mathf.SmoothDamp(this.transform.position.y, origChara.transform.position.y, ref _velocity, 0.1f * _copyId);
        }else if(this.transform.position.y < origChara.transform.position.y){
            newY = Mathf.SmoothDamp(this.transform.position.y, origChara.transform.position.y, ref _velocity, 0.1f * _copyId);
        }else{
            // When already level, the smoothing time doubles, for example 0.4 s for copy 2.
            newY = Mathf.SmoothDamp(this.transform.position.y, origChara.transform.position.y, ref _velocity, 0.2f * _copyId);
        }
        this.transform.position = new Vector3(transform.position.x, newY, transform.position.z);
    }
}
