/*
 * Closes the login bonus view. Start creates a white flash layer from CommonButtonFactory under
 * this button and hooks its TweenAlpha finish. A click resizes the layer, replays the fade over
 * dur seconds and plays two sounds. When the fade finishes, the root object passed to Init is
 * destroyed.
 */
using UnityEngine;

public class MypageLoginCloseView : MonoBehaviour
{
    private CommonButtonFactory cbf;
    private GameObject whiteLayer;
    private GameObject _rootObj;
    private float _dur;

    public float dur
    {
        get { return _dur; }
        set { _dur = value; }
    }

	void Start () {
        cbf = GameObject.Find("CommonButtonFactory").gameObject.GetComponent<CommonButtonFactory>();
        whiteLayer = cbf.CreateButtonLayerWhite();
        whiteLayer.transform.SetParent(transform);
        whiteLayer.transform.localScale = new Vector3(1f,1f,1f);
        whiteLayer.transform.localPosition = new Vector3 (0f, 0f, 0f);

        EventDelegate.Set(whiteLayer.GetComponent <TweenAlpha>().onFinished, FinishedCallback);
	}

    public void Init( GameObject obj ){
        _rootObj = obj;
    }
	
	void OnClick ()
	{
        ResizeLayer();
        whiteLayer.GetComponent <TweenAlpha>().enabled = true;
        // The duration is set before ResetToBeginning so the restarted fade uses dur; dur is 0
        // unless a caller sets it.
        whiteLayer.GetComponent<TweenAlpha>().duration = _dur;
        whiteLayer.GetComponent <TweenAlpha>().ResetToBeginning();

        SoundManager.Instance.PlaySE(SEConst.SEDEF_COM_DECIDE1);
        SoundManager.Instance.PlaySE(SEConst.SEDEF_MY_SCENEBACK1);
	}

    public void ResizeLayer() {
        UIRect rect = whiteLayer.GetComponent<UISprite>().GetComponent<UIRect>();
        // Sets a 230 by 56 rect, then moves the layer back to the local origin.
        rect.SetRect(0,0,230,56);
        whiteLayer.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void FinishedCallback() {
        Destroy( _rootObj );
    }

}
