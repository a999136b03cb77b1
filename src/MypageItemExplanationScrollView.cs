/*
 * Scrolls a UILabel leftward inside a clipped panel like a ticker. Start reads the panel's view
 * size, sets the default text and records the label's starting position and width. Update moves
 * the label by speed units per second and jumps it back to the start once it has passed the view.
 * ChangeDispText swaps the text and rereads the width so the reset point fits the new string.
 */
using UnityEngine;

public class MypageItemExplanationScrollView : MonoBehaviour {

    // Scroll View オブジェクト
    public GameObject scrollView;

    // ScrollViewのサイズ
    public Vector2 scrollSize;

    // Scroll対象のスクロールラベル
    public GameObject infoLabel;

    // スクロールラベルの初期座標
    public Vector3 labelStartPosition;

    // スクロールラベルのスクロール速度
    public float speed;

    // 表示する文字列
    public string info = "タップ　で　せつめいが　みれるぞ";

    // 表示する文字列の長さ
    public int textLength;

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // ScrollViewのサイズを取得
        this.scrollSize = scrollView.GetComponent<UIPanel>().GetViewSize();

        // ラベルを初期化    
        this.infoLabel.GetComponent<UILabel>().text = this.info;

        // 現在の座標を取得(左端位置)
        this.labelStartPosition = this.infoLabel.transform.localPosition;

        // 文字列の長さを取得
        this.textLength = this.infoLabel.GetComponent<UIWidget>().width;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // ラベルを左に移動
        this.infoLabel.transform.Translate(-this.speed * Time.deltaTime, 0, 0);

        // ラベルが指定位置まで来たら右端へ移動
        if (this.infoLabel.transform.localPosition.x < -(this.textLength + this.scrollSize.x / 2))
        {
            // With width 300 and view width 200, the label resets once x drops below -(300 + 200 /
            // 2) = -400.
            this.infoLabel.transform.localPosition = labelStartPosition;
        }
    }

    //=============================================
    // 任意のスクロールラベルに変更
    //=============================================
    public void ChangeDispText( string text ) {
        info = text;
        this.infoLabel.GetComponent<UILabel>().text = this.info;

        // 文字列の長さを取り直す
        this.textLength = this.infoLabel.GetComponent<UIWidget>().width;
    }
}
