/*
 * Holds the reward entries for one award and applies them to the player's stores. SetBonusList
 * builds the list from parallel arrays, and GetData returns it with or without the orb range.
 * SaveBonus adds each entry to items, orbs or cards and then saves all three stores. SetBonusList
 * must run first, since the list is null until then. BonusData is a read-only record of one entry.
 */
using System.Collections.Generic;

public class BonusController 
{
    private List<BonusData> bonusListData;
    private bool isGetBonus;
    private string alertMsg;
    
    public BonusController()
    {

    }

    public List<BonusData> GetData()
    {
        return GetData(true);
    }
    public List<BonusData> GetData(bool include_orb)
    {
        // Returns the stored list itself, not a copy. Ids 100100 to 100109 fall in the orb range
        // that AddBonus maps to Player.Orb indexes 0 to 9.
        if(include_orb) {
            return bonusListData;
        }
        List<BonusData> ret = new List<BonusData>();
        for(int i = 0; i < bonusListData.Count; i++) {
            var d = bonusListData[i];
            if(d.Id >= 100100 && d.Id <= 100109) {
                continue;
            }
            ret.Add(bonusListData[i]);
        }
        return ret;
    }
    public bool IsGetBonus()
    {
        return isGetBonus;
    }
    public string GetRewardAlertMsg()
    {
        return alertMsg;
    }

    public bool SetBonusList(
        int prizeMax,
        int[] item,
        int[] num,
        BonusType[] type,
        int[] point = null,
        int[] count = null,
        int[] limit = null,
        int[] overflow = null
    ){
        // Set to false first so that any failure reports false. item, num and type need at least
        // prizeMax elements. A shorter array throws, the catch swallows the exception, and the
        // partly filled list stays in place.
        isGetBonus = false;
        try 
        {
            this.bonusListData = new List<BonusData>();
            for(int i = 0 ; i < prizeMax ; i ++)
            {
                int iid       = item[i];
                int inum       = num[i];
                BonusType type_= type[i];
                
                // 必ずセットされるとは限らないので、Defautl 値も認める
                int ipoint = 0; if(point != null) { ipoint = point[i]; }
                int icount = 0; if(count != null) { icount = count[i]; }
                int ilimit = 0; if(limit != null) { ilimit = limit[i]; }
                int ioverflow = 0; if(overflow != null) { ioverflow = overflow[i]; }

                var data = new BonusData(iid, inum, type_, ipoint, icount, ilimit, ioverflow);

                this.bonusListData.Add(data);
            }
            this.isGetBonus = true;
        }
        catch { }
        
        return this.isGetBonus;
    }

    public void SaveBonus()
    {
        for(int i = 0; i < bonusListData.Count; i++)
        {
            BonusData data = bonusListData[i];
			AddBonus(data.Id,data.Num);

        }
		//念のための保存
	    Player.SaveOrb();
	    Player.SaveItem();
	    Player.SaveCard();
	}

    private void AddBonus(int item_id, int item_num)
    {
		// Ids are routed by range. 100000 to 100099 add to Player.ItemNum[id - 100000], capped at
		// 99. 100100 and above add to Player.Orb[id - 100100], capped at 9999. 0 to 99999 go to
		// Player.AddCard, and negative ids are ignored. Example: id 100005 with num 3 adds 3 to
		// ItemNum[5].
		if(item_id >= 100000){ //Orb or Item
		    if(item_id < 100100){ //100099以前ならアイテム
		        Player.ItemNum[item_id - 100000] += item_num;
		        if(Player.ItemNum[item_id - 100000] > 99) {
		            Player.ItemNum[item_id - 100000] = 99;
		        }
		    }else{ //100100以降はオーブ
		        Player.Orb[item_id - 100100] += item_num;
		        if(Player.Orb[item_id - 100100] > 9999){
		            Player.Orb[item_id - 100100] = 9999;
		        }
		    }
		}else if(item_id >= 0){ //カード
		    Player.AddCard(item_id, item_num);
		}
    }
}

/// <summary>
/// One reward entry. Its values are fixed at construction and exposed only through getters;
/// IsOverflow is true for any nonzero overflow value.
/// </summary>
public class BonusData
{
    private int _id;
    private int _num;
    private BonusType _type;
    private int _point;
    private int _count;
    private int _limit;
    private int _overflow;
    public BonusData(
        int id,
        int num,
        BonusType type,
        int point,
        int count,
        int limit,
        int overflow
    ){
        this._id = id;
        this._num = num;
        this._type = type;
        this._point = point;
        this._count = count;
        this._limit = limit;
        this._overflow = overflow;
    }
    public int         Id          { get{ return this._id; } }
    public int         Num         { get{ return this._num; } }
    public BonusType   Type        { get{ return this._type; } }
    public int         Point       { get{ return this._point; } }
    public int         Count       { get{ return this._count; } }
    public int         Limit       { get{ return this._limit; } }
    public bool        IsOverflow  { get{ return this._overflow != 0; } }
}
