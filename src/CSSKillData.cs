/// <summary>
/// Keeps the shared ElementName table, whose index 0 is "non", plus a lazily created shared
/// instance. getInstance is not static, so an object is needed to call it.
/// </summary>
public class CSSKillData {
    private static CSSKillData Instance = null;
    public CSSKillData(){

    }

    /// <summary>
    /// 属性の値。よく使うので変数で用意しておく
    /// </summary>
    public static string[] ElementName = {
        "non",
        //ELEMENT_FIER
        "Fier",
        "Water",
        "Wind",
        "Earth",
        "Light",
        "Dark"
    };

    public CSSKillData getInstance()
    {
        if (Instance != null)
        {
            return Instance;
        }
        Instance = new CSSKillData();
        return Instance;
    }
}
