/*
 * Talks to the game server through encrypted HTTP posts. On Start it creates an RSA key pair and
 * posts the public key in DER form. The handshake reply supplies a session token and an AES key
 * encrypted with that RSA key, and state moves from Start to Success or Error. Each later request
 * adds the saved login_hash and user_id to a JSON payload, AES-encrypts it and posts it with the
 * token, showing a loading overlay until the reply is decrypted and handed to the Receiver as one
 * dictionary. Requests should wait until IsReady returns Success, because Encrypt needs the AES
 * object the handshake creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;
using UniRx;
using MiniJSON;

public class Client : MonoBehaviour
{
    #region " fields "

    /// <summary>
    /// DER tag bytes used when building the key structures below.
    /// </summary>
    private const byte INTEGER = 0x02;
    private const byte SEQUENCE = 0x30;
    private const byte BIT_STRING = 0x03;
    private const byte OCTET_STRING = 0x04;

    /// <summary>
    /// Start until the handshake ends, then Success or Error; callers poll it through IsReady.
    /// </summary>
    private ServerState state;
    /// <summary>
    /// Static, so the token and key are shared by every Client and outlive destroyed duplicates.
    /// The token is posted with each request.
    /// </summary>
    private static string token;
    private static byte[] key;
    /// <summary>
    /// AES transform created by SuccessHandShake. It is null until then, so Encrypt and Decrypt
    /// can't run before the handshake succeeds.
    /// </summary>
    private RijndaelManaged rm;
     /// <summary>
     /// Found by scene name in Awake; GetUserInitInfo reads the current energy and powerball from
     /// its userData.
     /// </summary>
     public CharacterGameDataController cgdc;
    #endregion


    #region "area script" 
    static private Client instance = null;
    #endregion


    #region "アクセス先関連

    /// <summary>
    /// Read from the environment on every access, falling back to a fixed default when GAME_API_URL
    /// is unset. Each request appends its own path to it.
    /// </summary>
    static private string apiUrl    { get { return Environment.GetEnvironmentVariable("GAME_API_URL") ?? "http://api.example/public/"; } }

    // ゲームスタート
    static private string loginPath = "login/handshake";
    // アカウント作成
    static private string createAccountPath = "account/create";
    // ユーザ初期情報取得
    static private string getInitUserPath = "account/getInitUser";
    // ボーナス取得
    static private string setLoginBonusPath = "account/"+"setLoginBonusReceived";
    // アンケート結果
    static private string setAnswerAnalyzePath = "account/setAnswerAnalyze";
    // 事前登録に関する回答
    static private string setAnswerPreRegPath = "account/setAnswerPreReg";
    // アップル購入情報
    static private string setPurchaseDataIOSPath = "account/setPurchaseDataIOS";
    // Android購入情報
    static private string setPurchaseDataAndroidPath = "account/setPurchaseDataAndroid";
    // ユーザ情報更新
    static private string setUserInfoPath = "account/"+"setUserInfo";
    #endregion

    // AES IV
    static private string iv = "ZXNxdWFkcmFlc3F1YWRyYQ==";
    // RSA OID
    static private byte[] RSA_OID = { 0x30, 0x0d, 0x06, 0x09, 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x01, 0x01, 0x01, 0x05, 0x00 };

    /// <summary>
    /// The first Client becomes the shared instance and survives scene loads, and later ones are
    /// destroyed. The controller lookup runs for both and throws NullReferenceException if no
    /// active object with that name exists.
    /// </summary>
    void Awake()
    {
        if (null == instance)
        {
           instance = this;
           DontDestroyOnLoad(this.gameObject);
        }
        else
        {
           Destroy(this.gameObject);
        }

        cgdc = GameObject.Find("CharacterGameDataController").gameObject.GetComponent<CharacterGameDataController>();
    }

    public static Client GetInstance()
    {
        return instance;
    }

    // Use this for initialization
    void Start()
    {
        // A fresh Client reports Start until a handshake callback runs.
        state = ServerState.Start;
        Dictionary<string, string> data = new Dictionary<string, string>();
        string url = apiUrl + loginPath;
        GameObject.Find("FixCamera").gameObject.transform.FindChild("Loading").gameObject.SetActive(true);
        HandShake(url, data);
    }


    // パブリックメソッド
    public ServerState IsReady()
    {
        return state;
    }

    /// <summary>
    /// Makes 16 random bytes and writes each as two lowercase hex digits, so 0x0a becomes 0a and
    /// the login hash is 32 characters long. Because the hash is already in data, Send won't
    /// replace it with the stored one.
    /// </summary>
    public bool CreateAccount(Receiver receiver)
    {
        byte[] hash = new byte[16];
        RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
        rng.GetBytes(hash);
        string hexStr = string.Empty;
        for (int i = 0; i < hash.Length; i++)
        {
            hexStr += System.Convert.ToString(hash[i], 16).PadLeft(2, '0');
        }
        string loginHash = hexStr.PadLeft(32, '0');
        


        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("login_hash", loginHash);
        string url = apiUrl + createAccountPath;
            Send(url, data, receiver, 10);

          // Returns true whatever the outcome; the server's answer reaches only the receiver.
          return true;
    }

    /// <summary>
    /// Sends the energy and powerball currently held in the game data, along with the ids that Send
    /// adds.
    /// </summary>
    public bool GetUserInitInfo(Receiver receiver)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("energy", this.cgdc.userData.energy.ToString());
        data.Add("powerball", this.cgdc.userData.powerBall.ToString());
        string url = apiUrl + getInitUserPath;
            Send(url, data, receiver, 10);
        return true;

    }
           
    public bool SetLoginBonusReceived(int type , int bonusId)
    {        
        Dictionary<string, string> data = new Dictionary<string, string>();
        string url = apiUrl + setLoginBonusPath;       
        data.Add("item_type", type.ToString());
        data.Add("bonus_id", bonusId.ToString());

        // No receiver, so the reply is discarded apart from hiding the loading overlay.
        Send(url, data, null, 10);

        return true;
    }


    //////////事前登録用
                        
    public bool SetAnswerAnalyze(int sex, int age)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        string url = apiUrl + setAnswerAnalyzePath;

        data.Add("sex", sex.ToString());
        data.Add("age", age.ToString());

        Send(url, data, null, 10);
        return true;
    }

    public bool SetAnswerPreReg()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        string url = apiUrl + setAnswerPreRegPath;

        Send(url, data, null, 10);
        return true;
    }


    /// <summary>
    /// Purchase calls allow 30 seconds, three times the usual 10-second timeout.
    /// </summary>
    public bool SetAppPurchaseDataIOS(string proId, string receipt ,Receiver receiver)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        string url = apiUrl + setPurchaseDataIOSPath;

        data.Add("product_id", proId);
        data.Add("receipt", receipt);

        Send(url, data, receiver, 30);
        return true;       
    }

    public bool SetAppPurchaseDataAndroid(string proId, string orderId ,string signature, string signedData,Receiver receiver)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        string url = apiUrl + setPurchaseDataAndroidPath;

        //「productId」：商品ID
        //「orderId」：トランザクションID※androidではorderIDと表現
        //「signature」：シグニチャ
        //「signedData」：トランザクションの詳細情報
        data.Add("product_id", proId);
        data.Add("order_id", orderId);
        data.Add("signature", signature);
        data.Add("signedData", signedData );

        Send(url, data, receiver, 30);
        return true;
    }

    /// <summary>
    /// Uses a 3-second timeout and no receiver, so a slow or failed update is only logged.
    /// </summary>
    public bool SetUserInfo(uint ene , uint pb)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        string url = apiUrl + setUserInfoPath;
        data.Add("energy", ene.ToString());
        data.Add("powerball", pb.ToString());

        Send(url, data, null, 3);

        return true;
    }


    #region "プライベートメソッド"

    // ハンドシェイク成功時のレスポンスを処理
    private void SuccessHandShake(RSACryptoServiceProvider rsa, string json)
    {
        GameObject.Find("FixCamera").gameObject.transform.FindChild("Loading").gameObject.SetActive(false);
            IDictionary hsResponse = Json.Deserialize(json) as Dictionary<string, object>;
        
            // The token is kept even when no key arrives. Without data the state stays Start
            // rather than becoming Success.
            if (hsResponse.Contains("token")) token = (string)hsResponse["token"];

            if (hsResponse.Contains("data"))
            {
                byte[] encrypted = Convert.FromBase64String((string)hsResponse["data"]);
                // false selects PKCS#1 v1.5 padding rather than OAEP. The server must have
                // encrypted with the public key this handshake sent.
                byte[] decrypted = rsa.Decrypt(encrypted, false);
                    
                // The RSA plaintext is Base64 text, so it is read as UTF-8 and decoded again to
                // get the raw AES key bytes.
                key = Convert.FromBase64String(Encoding.UTF8.GetString(decrypted));
                rm = new RijndaelManaged();

                // AES with 128-bit blocks in CBC mode with PKCS7 padding and the fixed IV. The
                // server must use the same settings for payloads to decrypt on both sides.
                rm.Padding = PaddingMode.PKCS7;
                rm.Mode = CipherMode.CBC;
                rm.KeySize = 128;
                rm.BlockSize = 128;

                rm.Key = key;
                rm.IV = Convert.FromBase64String(iv);

                // Only reached once the key is in place, so Success means Encrypt can run.
                state = ServerState.Success;
                Debug.Log("Login Success");
            }
    }

    // ハンドシェイク失敗時の処理
    private void ErrorHandShake(RSACryptoServiceProvider rsa, Exception ex)
    {
        GameObject.Find("FixCamera").gameObject.transform.FindChild("Loading").gameObject.SetActive(false);
        // Stops the key from being kept in the key container and releases it, discarding the key
        // pair made for this handshake.
        rsa.PersistKeyInCsp = false;
        rsa.Clear();
        state = ServerState.Error;
        Debug.Log("Login Error");
    }

    // 暗号化したハンドシェイク
    private void HandShake(string url, Dictionary<string, string> data)
    {
        try
        {
            // A new key pair is generated per handshake, so only this call's private key can read
            // the returned AES key.
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            WWWForm form = new WWWForm();
            // encrypt is no here because no AES key exists yet; Send posts yes.
            form.AddField("encrypt", "no");
            form.AddField("public_key", ConvertPublicKey(rsa.ExportParameters(false)));

            // A failed attempt is retried with the same key; only the last failure releases it.
            ObservableWWW.Post(url, form).Timeout(TimeSpan.FromSeconds(5))
                .OnErrorRetry((Exception ex) => { }, 5, TimeSpan.FromSeconds(3))
                .Subscribe(
                    (string x) => { SuccessHandShake(rsa, x); },
                     (Exception ex) => { ErrorHandShake(rsa, ex); }
            ); 

        }
        catch (ArgumentNullException)
        {
            // Only an ArgumentNullException thrown while building the request lands here; failed
            // posts go to ErrorHandShake through the subscription instead.
            state = ServerState.Error;
        }

    }

    // データ送受信時のサーバからのレスポンスを処理
    private void SuccessSendServer(string json, Receiver receiver)
    {
        // Only status is read from the outer JSON. The data field is AES-decrypted and its JSON
        // keys are copied beside status in one flat dictionary. For example, status OK with data
        // decrypting to {"user_id":5} gives status OK and user_id 5.
        IDictionary response = Json.Deserialize(json) as Dictionary<string, object>;
        IDictionary retDic = new Dictionary<string, object>();
        //status 
        if (response.Contains("status"))
        {
            retDic.Add("status", (string)response["status"]);
            if (response.Contains("data"))
            {
                IDictionary decoded = Json.Deserialize(Decrypt((string)response["data"])) as IDictionary;
                if (decoded != null) { 
                    foreach (var key in decoded.Keys)
                    {
                        retDic.Add((string)key, decoded[key]);
                    }
                }
            }
        }
        else {

            // A reply without status is reported as NG, so receivers can always branch on status.
            retDic.Add("status", "NG");
        }

        // ロード画面非表示
        GameObject.Find("FixCamera").gameObject.transform.FindChild("Loading").gameObject.SetActive(false);
      
        // Callers without a receiver still get the overlay hidden above.
        if (receiver != null) {
            receiver(retDic);
        }
    }

    // データ送受信時のエラーを処理
    private void ErrorSendServer(Exception ex, Receiver receiver)
    {
        if (null != GameObject.Find("FixCamera").gameObject.transform.FindChild("Loading"))
        {
            GameObject.Find("FixCamera").gameObject.transform.FindChild("Loading").gameObject.SetActive(false);
        }
        Debug.LogError(ex);

        // Receivers get the same NG shape as a reply lacking status, so one check covers both
        // network errors and bad replies.
        if (receiver != null) {
            IDictionary retDic = new Dictionary<string, object>();
            retDic.Add("status", "NG");
            receiver(retDic);
        }
    }

    // 暗号化したデータ送信 IF
    private void Send(string url, Dictionary<string, string> data, Receiver receiver , int tmOut)
    {
       
        // Adds the saved login_hash and user_id from PlayerPrefs unless the caller supplied them.
        // The passed dictionary itself gains these keys.
        if (!data.ContainsKey("login_hash") && PlayerPrefs.HasKey("login_hash")){
            data.Add("login_hash", PlayerPrefs.GetString("login_hash"));
        }

        if (!data.ContainsKey("user_id") && PlayerPrefs.HasKey("user_id")){
            data.Add("user_id", PlayerPrefs.GetString("user_id"));
        }

        // The whole payload travels as one AES-encrypted, Base64 JSON string in the data field,
        // with the handshake token beside it in clear.
        string jsonstr = Json.Serialize(data);

        WWWForm form = new WWWForm();
        form.AddField("encrypt", "yes");
        form.AddField("token", token);
        form.AddField("data", Encrypt(jsonstr));
   
            // 待ち中画面表示
            GameObject.Find("FixCamera").gameObject.transform.FindChild("Loading").gameObject.SetActive(true);

            // Unlike the handshake there is no retry, so one timeout after tmOut seconds goes
            // straight to ErrorSendServer.
            ObservableWWW.Post(url, form).Timeout(TimeSpan.FromSeconds(tmOut))
               .Subscribe(
                   (string x) =>
                   {
                           SuccessSendServer(x, receiver);
                   },
                    (Exception ex) => { ErrorSendServer(ex, receiver); }
              );
    }

    // ストリームデータ暗号化
    public string Encrypt(string plain)
    {
        // Empty text is returned unchanged, without encryption.
        if (plain == string.Empty)
        {
            return string.Empty;
        }
        byte[] encrypted;
        using (MemoryStream stream = new MemoryStream())
        {
            ICryptoTransform encryptor = this.rm.CreateEncryptor(this.rm.Key, this.rm.IV);
            using (CryptoStream encryptStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(plain);
                encryptStream.Write(bytes, 0, bytes.Length);
                // FlushFinalBlock writes the PKCS7 padding before the buffer is read, so the
                // output is always whole 16-byte blocks. For example, 5 bytes become 16 and 16
                // bytes become 32, which Base64 turns into 24 and 44 characters.
                encryptStream.FlushFinalBlock();
                encrypted = stream.ToArray();
            }
        }
        return Convert.ToBase64String(encrypted);
    }

    // ストリームデータ復号化
    public string Decrypt(string encrypted)
    {
        // Empty input passes through. Otherwise the text is Base64-decoded, decrypted with the
        // same key and IV as Encrypt, and read back as text.
        if (encrypted == string.Empty)
        {
            return string.Empty;
        }
        using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(encrypted)))
        {
            ICryptoTransform decryptor = this.rm.CreateDecryptor(this.rm.Key, this.rm.IV);
            using (CryptoStream decryptStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
            using (StreamReader sr = new StreamReader(decryptStream))
            {
                return sr.ReadToEnd();
            }
        }
    }
    /// <summary>
    /// Two lowercase hex digits per byte, so {0x0a, 0xff} gives 0aff.
    /// </summary>
    private static string ToHexString(byte[] data)
    {
        StringBuilder hex = new StringBuilder();
        foreach (byte digit in data)
        {
            hex.Append(digit.ToString("x2"));
        }
        return hex.ToString();
    }

    //RSA Public Key -> ASN.1 PEM Format String
    private static string ConvertPublicKey(RSAParameters param)
    {
        // The DER structure is built back to front: each step prepends its value, then its length,
        // then its tag, so the final bytes come out in the right order.
        List<byte> elementBytes = new List<byte>();

        // The exponent's one-byte length comes straight from its byte count, so a 3-byte exponent
        // is preceded by 02 03.
        elementBytes.InsertRange(0, param.Exponent);
        elementBytes.Insert(0, (byte)elementBytes.Count);
        elementBytes.Insert(0, INTEGER);

        elementBytes.InsertRange(0, param.Modulus);
        AppendLength(ref elementBytes, param.Modulus.Length);
        elementBytes.Insert(0, INTEGER);

        // Wraps modulus and exponent in a SEQUENCE, then prepends the 0x00 byte that counts unused
        // bits for the BIT STRING.
        AppendLength(ref elementBytes, elementBytes.Count);
        elementBytes.Insert(0, SEQUENCE);
        elementBytes.Insert(0, 0x00);

        AppendLength(ref elementBytes, elementBytes.Count);
        elementBytes.Insert(0, BIT_STRING);

        // The algorithm identifier goes before the BIT STRING, and the outer SEQUENCE then covers
        // both.
        elementBytes.InsertRange(0, RSA_OID);

        AppendLength(ref elementBytes, elementBytes.Count);
        elementBytes.Insert(0, SEQUENCE);

        // For a 1024-bit key, the 128-byte modulus becomes 131 bytes with 02 81 80, and adding the
        // 5-byte exponent gives 136. The SEQUENCE makes 139, the unused-bits byte 140, the BIT
        // STRING 143, the 15-byte identifier 158 and the outer SEQUENCE 161. The result is sent as
        // Base64 without PEM header lines.
        return Convert.ToBase64String(elementBytes.ToArray());
    }

    //RSA Private Key -> ASN.1 PEM Format String
    private static string ConvertPrivateKey(RSAParameters param)
    {
        // Builds the private key the same back-to-front way, starting from InverseQ, so the result
        // reads version, Modulus, Exponent, D, P, Q, DP, DQ, InverseQ.
        List<byte> elementBytes = new List<byte>();

        elementBytes.InsertRange(0, param.InverseQ);
        AppendLength(ref elementBytes, param.InverseQ.Length);
        elementBytes.Insert(0, INTEGER);

        elementBytes.InsertRange(0, param.DQ);
        AppendLength(ref elementBytes, param.DQ.Length);
        elementBytes.Insert(0, INTEGER);

        elementBytes.InsertRange(0, param.DP);
        AppendLength(ref elementBytes, param.DP.Length);
        elementBytes.Insert(0, INTEGER);

        elementBytes.InsertRange(0, param.Q);
        AppendLength(ref elementBytes, param.Q.Length);
        elementBytes.Insert(0, INTEGER);

        elementBytes.InsertRange(0, param.P);
        AppendLength(ref elementBytes, param.P.Length);
        elementBytes.Insert(0, INTEGER);

        elementBytes.InsertRange(0, param.D);
        AppendLength(ref elementBytes, param.D.Length);
        elementBytes.Insert(0, INTEGER);

        elementBytes.InsertRange(0, param.Exponent);
        AppendLength(ref elementBytes, param.Exponent.Length);
        elementBytes.Insert(0, INTEGER);

        elementBytes.InsertRange(0, param.Modulus);
        AppendLength(ref elementBytes, param.Modulus.Length);
        elementBytes.Insert(0, INTEGER);

        // Together with the next two steps this prepends a one-byte INTEGER holding 0 as the
        // version.
        elementBytes.Insert(0, 0x00);

        AppendLength(ref elementBytes, 1);
        elementBytes.Insert(0, INTEGER);

        AppendLength(ref elementBytes, elementBytes.Count);
        elementBytes.Insert(0, SEQUENCE);

        return Convert.ToBase64String(elementBytes.ToArray());
    }

    //Set TAG-Length-Value 
    private static void AppendLength(ref List<byte> arrBinaryData, int nLen)
    {
        // Lengths up to 255 use 0x81 plus one byte; larger ones use 0x82 plus two bytes, high byte
        // first. Since each byte goes to the front, the low byte is inserted first, so 270 yields
        // 82 01 0E. Lengths over 65535 make Convert.ToByte throw OverflowException.
        if (nLen <= 0xFF)
        {
            arrBinaryData.Insert(0, Convert.ToByte(nLen));
            arrBinaryData.Insert(0, 0x81);
        }
        else
        {
            arrBinaryData.Insert(0, Convert.ToByte(nLen % 256));
            arrBinaryData.Insert(0, Convert.ToByte(nLen / 256));
            arrBinaryData.Insert(0, 0x82);
        }
    }

    /// <summary>
    /// Callback for a request's result. The dictionary always holds a status key, either the
    /// server's value or NG.
    /// </summary>
    public delegate void Receiver(IDictionary response);
    #endregion

}
