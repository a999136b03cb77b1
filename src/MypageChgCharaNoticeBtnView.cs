/*
 * A notice button that, in Start, adds a white overlay from the button factory as its child. A
 * click plays the overlay's alpha fade over dur seconds. When the fade ends, the enclosing popup
 * shrinks away and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class MypageChgCharaNoticeBtnView : MonoBehaviour
{
	private float _dur;
	private int _itemId;
	private CommonButtonFactory cbf;
	private GameObject whiteLayer = null;

	public float dur
	{
		set{_dur = value;}
		get{return _dur;}
	}

	public int itemId
	{
		set{_itemId = value;}
		get{return _itemId;}
	}

	// Use this for initialization
	void Start ()
	{
		this.cbf = GameObject.Find("CommonButtonFactory").gameObject.GetComponent<CommonButtonFactory>();
		// The overlay is parented to this button with unit scale and zero offset, so it sits
		// exactly over the button.
		this.whiteLayer = this.cbf.CreateButtonLayerWhite();
		this.whiteLayer.transform.parent = this.transform;
		this.whiteLayer.transform.localScale = new Vector3(1f,1f,1f);
		this.whiteLayer.transform.localPosition = new Vector3(0f,0f,0f);
		EventDelegate.Set(this.whiteLayer.GetComponent<TweenAlpha>().onFinished,FinishedCallback);
	}

	void OnClick()
	{
		Debug.Log("click");
		this.ResizeLayer();
		this.whiteLayer.GetComponent<TweenAlpha>().enabled = true;
		// The duration is set before ResetToBeginning, so every click plays at the current dur
		// value.
		this.whiteLayer.GetComponent<TweenAlpha>().duration = this._dur;
		this.whiteLayer.GetComponent<TweenAlpha>().ResetToBeginning();
	}

	public void ResizeLayer()
	{
		UIRect rect = whiteLayer.GetComponent<UISprite>().GetComponent<UIRect>();
		// Sizes the overlay to 230×56, which has to match this button's size.
		rect.SetRect(0,0,230f,56f);
		whiteLayer.transform.localPosition = new Vector3(0f,0f,0f);
	}

	public void FinishedCallback()
	{
		Hashtable ht = new Hashtable();
		ht.Add("x",0);
		ht.Add("y",0);
		ht.Add("time",0.15f);
		GameObject popup = this.gameObject.transform.parent.gameObject;
		// The parent popup shrinks in x and y over 0.15 s. Its parent is destroyed after 0.3 s,
		// once the shrink has visibly finished.
		iTween.ScaleTo(popup,ht);
		Destroy(popup.transform.parent.gameObject,0.3f);
	}
}
