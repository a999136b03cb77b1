/*
 * Keeps the player's game state in one scene object that survives scene loads. That state covers
 * owned characters and items, mission progress, user data, two active item slots and a keyed set
 * of passive item slots. Only the first instance stays alive and later copies destroy themselves,
 * so every caller shares the same collections. The equip helpers find owned-item records by item
 * id through GetHasItemDataByItemId and change their hasCount, so hasItemData should hold a record
 * for every equipped item. A coroutine ticks once a second so the user data can recompute energy
 * recovery.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

public class CharacterGameDataController : CommonController
{
    /// <summary>
    /// Static so the flag outlives destroyed duplicates. Only the first instance to wake sets it,
    /// and this class never sets it back to false, so every later instance destroys itself.
    /// </summary>
    static public bool created = false;

    /// <summary>
    /// Two active-item slots, indexed 0 and 1, where an empty slot holds null. The set and get
    /// helpers below throw IndexOutOfRangeException for any other index.
    /// </summary>
    public CommonItemData[] charaSetActItem = new CommonItemData[2];
    /// <summary>
    /// Passive items keyed by slot number, not by item id; lookups by item id scan the values.
    /// </summary>
    public Dictionary<int, CommonItemData> charaSetPasItem = new Dictionary<int, CommonItemData>();
    public bool appleFlg = false;

    public bool mutekiFlg = false;
    public CommonUserData userData = new CommonUserData();
    public Dictionary<int , UserMissionData> userMissionData = new Dictionary<int, UserMissionData>();

    /// <summary>
    /// Owned characters keyed by heroId. SetHasCharaDataActive leaves only records with the chosen
    /// heroId marked active.
    /// </summary>
    public Dictionary<int , CommonHasCharacterData> hasCharaData = new Dictionary<int, CommonHasCharacterData>();
    /// <summary>
    /// Owned items with their hasCount. The equip helpers and IncreaseHasItemData find entries by
    /// itemId, not by dictionary key.
    /// </summary>
    public Dictionary<int , CommonHasItemData> hasItemData = new Dictionary<int, CommonHasItemData>();

    public List<CommonPowerBallData> pbData = new List<CommonPowerBallData>();
    public List<CommonPresentData> preData = new List<CommonPresentData>();
    public CommonEtcData etcData = new CommonEtcData();

    /// <summary>
    /// base.Awake runs only for the surviving instance, so the inherited manager references are
    /// filled in once. The duplicate is destroyed without them. Right-handed mode and appleFlg are
    /// defaults set only on this first run.
    /// </summary>
    protected override void Awake(){
        if(!created){
            base.Awake();
            DontDestroyOnLoad(this.gameObject);
            created = true;
    
            etcData.handMode = (int)Const.HANDED.RIGHT;
            appleFlg = true;
        }else{
            Destroy(this.gameObject);
        }

    }

    /// <summary>
    /// Starting by name passes 1.0 as the interval, so recovery is checked every second; a
    /// coroutine started by name can also be stopped by that name.
    /// </summary>
    void Start(){
        StartCoroutine("CoroutineRecoveryEnergy" , 1.0f);
    }


    /// <summary>
    /// Clears all mission progress and seeds only mission 1, as not played, not cleared and with no
    /// medals.
    /// </summary>
    public void InitUserMissionData(){
        Debug.Log("init umd ");
        userMissionData.Clear();
        UserMissionData setData = new UserMissionData();
        setData.missionId = 1;
        setData.clearFlg = false;
        setData.playFlg = false;
        setData.medalCount = 0;
        SetUserMissionData(1 ,setData);
    }

    /// <summary>
    /// Clears owned characters and leaves only the ID01 character, marked active.
    /// </summary>
    public void InitHasCharaData(){
        hasCharaData.Clear();

        CommonHasCharacterData setData = new CommonHasCharacterData();
        setData.heroId = (int)Const.CHARACTER.ID01;
        setData.active = true;
        SetHasCharaData(setData.heroId ,setData);
    }

    public void ResetCharaActiveItem(){
        for(int idx = 0 ; idx < charaSetActItem.Length ; idx++){
            charaSetActItem[idx] = null;
        }
    }

    public void SetCharaActiveItem(int idx , CommonItemData setData){
        charaSetActItem[idx] = setData;
    }

    public CommonItemData GetCharaActiveItem(int idx){
        return charaSetActItem[idx];
    }

    /// <summary>
    /// Keys are gathered first and removed afterwards because removing from a Dictionary while
    /// enumerating it throws InvalidOperationException. Every key is collected, so the set ends up
    /// empty.
    /// </summary>
    public void ResetCharaPassiveItem(){
        List<int> removeKey = new List<int>();
        foreach(KeyValuePair<int , CommonItemData> pItem in charaSetPasItem){
            if(charaSetPasItem.ContainsKey(pItem.Key)){
                removeKey.Add(pItem.Key);
            }
        }

        foreach(var key in removeKey){
            Debug.Log("set pas remove :" + key);
            charaSetPasItem.Remove(key);
        }
    }

    /// <summary>
    /// Removes the first slot whose item has this itemId. With no match, removeKey stays -1, so
    /// only an entry stored under key -1 could be removed; Dictionary.Remove on a missing key does
    /// nothing.
    /// </summary>
    public void ResetCharaPassiveItemByItemId(int itemId){
        int removeKey = -1;
        foreach(KeyValuePair<int , CommonItemData> pItem in charaSetPasItem){
            if(itemId == pItem.Value.itemId){
                removeKey = pItem.Key;
                break;
            }
        }
        charaSetPasItem.Remove(removeKey);
    }

    /// <summary>
    /// Overwrites the slot if present, otherwise adds it, so reusing a key never throws.
    /// </summary>
    public void SetCharaPassiveItem(int key , CommonItemData setData){
        if(charaSetPasItem.ContainsKey(key)){
            charaSetPasItem[key] = setData;
        }else{
            charaSetPasItem.Add(key , setData);
        }
    }

    /// <summary>
    /// Linear scan by key; returns null when that slot is empty.
    /// </summary>
    public CommonItemData GetCharaPassiveItem(int idx){
        foreach(KeyValuePair<int , CommonItemData> pItem in charaSetPasItem){
            if(idx == pItem.Key){
                return pItem.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first passive item with this itemId in enumeration order, or null.
    /// </summary>
    public CommonItemData GetCharaPassiveItemByItemId(int itemId){
        foreach(KeyValuePair<int , CommonItemData> pItem in charaSetPasItem){
            if(itemId == pItem.Value.itemId){
                return pItem.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Empty slots are skipped so null entries aren't dereferenced. If both slots hold the item,
    /// slot 0 wins; with no match the result is null.
    /// </summary>
    public CommonItemData GetCharaActiveItemByItemId(int itemId){
        for(int idx = 0; idx < charaSetActItem.Length ; idx++){
            if(charaSetActItem[idx] == null) continue;
            if(itemId == charaSetActItem[idx].itemId){
                return charaSetActItem[idx];
            }
        }
        return null;
    }

    /// <summary>
    /// Spends one owned copy per equipped passive slot. For example, two slots holding the same
    /// itemId take 2 from that record. Expects hasItemData to hold a record for every equipped item
    /// id.
    /// </summary>
    public void SubHasItemForSetPasItem()
    {
    
        foreach(KeyValuePair<int , CommonItemData> pItem in charaSetPasItem){
            int itemId = pItem.Value.itemId;
            CommonHasItemData hasItem = GetHasItemDataByItemId(itemId);
            hasItem.hasCount--;
        }
    
    }

    
    /// <summary>
    /// Spends one owned copy per filled active slot. AddHasItemForSetActItem reverses exactly this,
    /// so a matching pair of calls leaves hasCount unchanged.
    /// </summary>
    public void SubHasItemForSetActItem()
    {
        for(int idx = 0; idx < charaSetActItem.Length ; idx++){
            if(charaSetActItem[idx] == null) continue;
            CommonItemData aItem = charaSetActItem[idx];
            int itemId = aItem.itemId;
            CommonHasItemData hasItem = GetHasItemDataByItemId(itemId);
            hasItem.hasCount--;
			
			// Looks the record up again only to log the count after the decrement.
			CommonHasItemData ghasItem = GetHasItemDataByItemId(itemId);
			Debug.Log("has item count after:" + ghasItem.hasCount);
        }

    }

    /// <summary>
    /// Gives back one copy per filled active slot, the inverse of SubHasItemForSetActItem. No 99
    /// cap is applied here, unlike IncreaseHasItemData.
    /// </summary>
    public void AddHasItemForSetActItem()
    {
        for(int idx = 0; idx < charaSetActItem.Length ; idx++){
            if(charaSetActItem[idx] == null) continue;
            CommonItemData aItem = charaSetActItem[idx];
            int itemId = aItem.itemId;
            CommonHasItemData hasItem = GetHasItemDataByItemId(itemId);
            hasItem.hasCount++;
        }

    }

    //ミッション周り
    public void DeleteUserMissionData(int key){
        // Removes the mission only if present, so unknown keys are ignored.
        if(userMissionData.ContainsKey(key)){
            userMissionData.Remove(key);
        }
    }

    public void SetUserMissionData(int key , UserMissionData setData){
        if(userMissionData.ContainsKey(key)){
            userMissionData[key] = setData;
        }else{
            userMissionData.Add(key , setData);
        }
    }

    public UserMissionData GetUserMissionData(int idx){
        if(userMissionData.ContainsKey(idx)){
            return userMissionData[idx];
        }

        return null;
    }


    /// <summary>
    /// Counts cleared missions in dictionary enumeration order and stops at the first uncleared
    /// one, so it measures the unbroken cleared run, not the total. For example, clear flags true,
    /// true, false, true give 2.
    /// </summary>
    public int GetCountUserMissionClearData(){
        int count = 0;
        foreach(KeyValuePair<int , UserMissionData> umd in userMissionData){
            if(umd.Value.clearFlg){
                count++;
            }else{
                break;
            }
        }        
        return count;
    }

    /// <summary>
    /// Sums medal counts and caps the total at 600, stopping as soon as it is reached. For example,
    /// 250 + 300 + 100 gives 600 after the third entry.
    /// </summary>
    public int GetTotalGetMedalCount(){
        int count = 0;
        foreach(KeyValuePair<int , UserMissionData> umd in userMissionData){
            count += umd.Value.medalCount;   
            if(600 <= count){
                count = 600;
                break;
            }
        }                
        return count;
    }


    /// <summary>
    /// Writes the record back under the same key after setting playFlg. A key that isn't stored is
    /// ignored rather than added.
    /// </summary>
    public void UpdateUserMissionDataPlayFlg(int key , bool play)
    {
        if(userMissionData.ContainsKey(key)){
            UserMissionData umd = userMissionData[key];
            umd.playFlg = play;
            userMissionData[key] = umd;
        }
    }

    public void SetHasCharaData(int key , CommonHasCharacterData setData){
        if(hasCharaData.ContainsKey(key)){
            hasCharaData[key] = setData;
        }else{
            hasCharaData.Add(key , setData);
        }
    }

    public CommonHasCharacterData GetHasCharaData(int idx){
        if(hasCharaData.ContainsKey(idx)){
            return hasCharaData[idx];
        }

        return null;
    }
    
    /// <summary>
    /// Returns the first active character. If none is active, it makes ID01 the only active one and
    /// returns its record. That record is null when ID01 isn't owned, and then every record is left
    /// inactive.
    /// </summary>
    public CommonHasCharacterData GetHasCharaDataActive(){
        foreach(KeyValuePair<int , CommonHasCharacterData> hCData in hasCharaData){
            if(hCData.Value.active){
                return hCData.Value;
            }
        }  

        SetHasCharaDataActive((int)Const.CHARACTER.ID01);
        return GetHasCharaData((int)Const.CHARACTER.ID01);      
    }

    /// <summary>
    /// Sets active on records whose heroId equals key and clears it on all others; the match is on
    /// heroId, not the dictionary key. The dictionary itself isn't changed, so editing the records
    /// inside foreach is allowed.
    /// </summary>
    public void SetHasCharaDataActive(int key){
        Debug.Log("game data chara:" + key);
        foreach(KeyValuePair<int , CommonHasCharacterData> hCData in hasCharaData){
            if(hCData.Value.heroId == key){
                hCData.Value.active = true;
            }else{
                hCData.Value.active = false;
            }
        }        
    }

    
    //トレジャー周り
    public void SetHasItemData(int key , CommonHasItemData setData){
        if(hasItemData.ContainsKey(key)){
            hasItemData[key] = setData;
        }else{
            hasItemData.Add(key , setData);
        }
    }

    public CommonHasItemData GetHasItemData(int idx){
        if(hasItemData.ContainsKey(idx)){
            return hasItemData[idx];
        }

        return null;
    }

    /// <summary>
    /// Linear scan of values by itemId; returns the first match or null.
    /// </summary>
    public CommonHasItemData GetHasItemDataByItemId(int itemId){
        foreach(KeyValuePair<int , CommonHasItemData> bItem in hasItemData){
            if(bItem.Value.itemId == itemId){
                return bItem.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// Adds count to an owned item and caps the result at 99, so 95 + 10 gives 99. An item with no
    /// record is ignored, not created.
    /// </summary>
    public void IncreaseHasItemData(int itemId , int count){
        CommonHasItemData hitem = GetHasItemDataByItemId(itemId);
        if( hitem != null){
            hitem.hasCount += count;
            if (99 < hitem.hasCount)
            {
                hitem.hasCount = 99;
            }            
        }
    }

    /// <summary>
    /// Uses loadXmlObj from the base Awake, so it only works on the instance that ran base.Awake.
    /// </summary>
    public void DebugSetActiveItem(int idx , int itemId){
        CommonItemData itemInfo = loadXmlObj.GetCommonItemInfo(itemId);
        SetCharaActiveItem(idx , itemInfo);
    }

    public void DebugSetPassiveItem(int idx , int itemId){
        CommonItemData itemInfo = loadXmlObj.GetCommonItemInfo(itemId);
        SetCharaPassiveItem(idx , itemInfo);
    }

    public void DebugUserData(){
    }


    /// <summary>
    /// Fills missions 1 to 119 as cleared and played. Random.Range with ints excludes its upper
    /// bound, so each mission gets 0 to 3 medals, and the highest total, 357, stays under the 600
    /// cap.
    /// </summary>
    public void DebugUserMissionData(){
        userMissionData.Clear();
        for(int idx = 1 ; idx <= 119 ; idx++){
            UserMissionData setData = new UserMissionData();
            setData.missionId = idx;
            setData.clearFlg = true;
            setData.playFlg = true;
            setData.medalCount = UnityEngine.Random.Range(0,4);
            SetUserMissionData(idx , setData);
        }
    }

    /// <summary>
    /// Adds or replaces one character without clearing the active flag on the others.
    /// </summary>
    public void DebugHasCharaData(int hId , bool active){
        CommonHasCharacterData setData = new CommonHasCharacterData();
        setData.heroId = hId;
        setData.active = active;
        SetHasCharaData(hId , setData);
    }

    /// <summary>
    /// Keys the record by its item id, the same value the lookups search for.
    /// </summary>
    public void DebugHasItemData(int iId , int itemType , int count){
        CommonHasItemData setData = new CommonHasItemData();
        setData.itemId = iId;
        setData.itemType = itemType;
        setData.hasCount = count;
        SetHasItemData(iId , setData);
    }

    /// <summary>
    /// Runs for the life of the object and skips recovery while userData.userId is 0.
    /// </summary>
    private IEnumerator CoroutineRecoveryEnergy(float interval){
        while (true)
        {
            yield return new WaitForSeconds(interval);
            if (userData.userId != 0){
                userData.CalculateRocoveryTime();
            }
        }
    }

}
