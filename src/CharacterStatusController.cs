using UnityEngine;

/// <summary>
/// The status panel of Home's equip mode: the summed stats of one member's equipment and, beside
/// each, the difference from a base equipment. Reset takes the base (the saved equipment); Set
/// may give a new one.
/// </summary>
public class CharacterStatusController : MonoBehaviour
{
	public UILabel LabelPhyAtk;
	public UILabel LabelMagAtk;
	public UILabel LabelPhyDef;
	public UILabel LabelMagDef;
	public UILabel LabelWp;
	public UILabel LabelDiffPhyAtk;
	public UILabel LabelDiffMagAtk;
	public UILabel LabelDiffPhyDef;
	public UILabel LabelDiffMagDef;
	public UILabel LabelDiffWp;

	private TPlayerEquip BaseEquip;
	// The stats on display, in the order of Labels(); RankUp pops their changes.
	private int[] Shown;

	public void Set(TPlayerEquip equip, TPlayerEquip compareTo = null)
	{
		if (compareTo != null) {
			BaseEquip = compareTo.Clone();
		}
		int[] now = GetStatus(equip);
		int[] org = (BaseEquip != null) ? GetStatus(BaseEquip) : now;
		UILabel[] labels = Labels();
		UILabel[] diffs = DiffLabels();
		for (int i = 0; i < now.Length; i++) {
			labels[i].text = now[i].ToString();
			int d = now[i] - org[i];
			diffs[i].text = (d > 0) ? "+" + d : (d < 0) ? d.ToString() : string.Empty;
		}
		// WP is shown against the member's limit.
		LabelWp.text = now[4] + "/" + Player.Wp[equip.PlayerIndex];
		Shown = now;
	}

	public void Reset(TPlayerEquip equip)
	{
		BaseEquip = equip.Clone();
		Set(equip);
	}

	/// <summary>
	/// After a card rank-up: pops the change of each stat over its label, then shows the new
	/// stats against equipNow.
	/// </summary>
	public void RankUp(TPlayerEquip equipNew, TPlayerEquip equipNow)
	{
		if (Shown != null) {
			var plusColor = new Color32(50, 230, 250, 255);
			var minusColor = new Color32(240, 0, 0, 255);
			int[] now = GetStatus(equipNew);
			UILabel[] labels = Labels();
			for (int i = 0; i < now.Length; i++) {
				labels[i].GetComponent<HeadUpText>().Add(now[i] - Shown[i], plusColor, minusColor, 0.5f);
			}
		}
		Set(equipNew, equipNow);
	}

	private UILabel[] Labels()
	{
		return new UILabel[] { LabelPhyAtk, LabelMagAtk, LabelPhyDef, LabelMagDef, LabelWp };
	}

	private UILabel[] DiffLabels()
	{
		return new UILabel[] { LabelDiffPhyAtk, LabelDiffMagAtk, LabelDiffPhyDef, LabelDiffMagDef, LabelDiffWp };
	}

	/// <summary>
	/// Physical and magical attack and defence summed over the six slots at the cards' ranks (as
	/// CharacterStatus shows them, never below 0), then the summed WP.
	/// </summary>
	private static int[] GetStatus(TPlayerEquip equip)
	{
		float phyAtk = 0, magAtk = 0, phyDef = 0, magDef = 0;
		int wp = 0;
		for (int slot = 0; slot < equip.GetEquipDataIndex().Length; slot++) {
			int id = equip.GetCardID(slot);
			int level = equip.GetLevel(slot);
			phyAtk += CardMaster.GetCardPhysicalAttack(id, level);
			magAtk += CardMaster.GetCardMagicalAttack(id, level);
			phyDef += CardMaster.GetCardPhysicalDeffence(id, level);
			magDef += CardMaster.GetCardMagicalDeffence(id, level);
			wp += CardMaster.GetCardWp(id);
		}
		int[] status = new int[] { (int)phyAtk, (int)magAtk, (int)phyDef, (int)magDef, wp };
		for (int i = 0; i < 4; i++) {
			if (status[i] < 0) {
				status[i] = 0;
			}
		}
		return status;
	}
}
