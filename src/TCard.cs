/// <summary>
/// A plain record for one owned card, filled in by CardList.SetCardData. Clone makes a memberwise
/// copy, which copies everything because every field is an int or a string.
/// </summary>
public class TCard
{
    public const int EQUIP_NONE = 100000;

    public int Index = -1;
    public int Id = -1;
    public int Rank = 1;
    public int Rare = 0;
    public int Exp = 0;
    public int Equip = TCard.EQUIP_NONE;// 装備しているかどうか
    public int IsNew = 0;               // New アイコン表示判定
    public int WorkKey = 0;             // ソートの条件に使用したりソート用の作業エリア
    public int Element = -1;            // 属性
    public string TexPath = string.Empty;

    public TCard()
    {
    }

    public TCard Clone()
    {
        return (TCard)this.MemberwiseClone();
    }
}
