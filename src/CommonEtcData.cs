/*
 * Holds app-wide flags and settings. Until InitEtcData runs, every property has its C# default, so
 * bgmFlg and seFlg read false and registPreCnt reads 0.
 */
using UnityEngine;

public class CommonEtcData
{

	public bool analyzeFlg {get;set;}			//	true:analyzeEnable  設定値を取得するのに使用
	public bool serialFlg {get;set;}				//	true:serialEnable 
	public bool loginFlg {get;set;}				//false:起動後初回ログイン
	public int interruptMid {get;set;}			//どのモードのシーンを中止したか
	public int handMode { get; set; }
	public bool bgmFlg { get; set; }
	public bool seFlg { get; set; }
	public bool reviewFlg { get; set; }				//レビューを書くか
	public bool unlockFlg { get; set; }				//解放ステージをクリア後にtrue
	public int registPreCnt { get; set; }




	//インスタンス初期化メソッド
	public void InitEtcData(){
			analyzeFlg = false;							//	true:analyzeEnable  設定値を取得するのに使用
			serialFlg = false;							//	true:serialEnable 
			loginFlg = false;							//false:起動後初回ログイン
			interruptMid = 0;							//どのモードのシーンを中止したか
			handMode = (int)Const.HANDED.RIGHT;
			bgmFlg = true;
			seFlg = true;
			reviewFlg = false;
			unlockFlg = false;
			registPreCnt = 1;				//カウントを初期値にする
	}


}
