/*
 * Keeps a player's owned cards in two lists. CardLstOrg holds every card built by SetCardData in
 * slot order. CardLst is the current view, which FilterAndSort, Arrange and Revert replace.
 * Methods return this so calls can chain: SetCardData, then SetEquipNo, then FilterAndSort, then
 * ToList. SetCardData must run first, since CardLst stays null until then. Both lists share the
 * same TCard objects, so SetEquipNo changes show in every view without filtering again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardList
{
    /// <summary>
    /// The current view. Right after SetCardData or Revert it is the very same list object as
    /// CardLstOrg, not a copy.
    /// </summary>
    List<TCard> CardLst;
    List<TCard> CardLstOrg = new List<TCard>();

    /// <summary>
    /// カード情報の格納
    /// </summary>
    public CardList SetCardData(int max, int[] card_ids, int[] is_new, int[] ranks = null, int[] exps = null)
    {
        // The list is cleared rather than replaced, so any reference taken earlier from ToListOrig
        // now sees the refilled list.
        CardLstOrg.Clear();
        // card_ids and is_new, and ranks and exps when given, must hold at least max entries.
        for (int i = 0; i < max; i++)
        {
            // A negative ID marks an empty slot. No card is made, but the slot number is still
            // used up: with card_ids {5, -1, 7} the two cards get Index 0 and 2.
            if (card_ids[i] < 0)
            {
                continue;
            }

            TCard c = new TCard();
            c.Index = i;
            c.Id = card_ids[i];
            c.Rare = CardMaster.GetRare(c.Id);
            // Rank and Exp default to 0 when their arrays are omitted.
            c.Rank = 0;
            if (ranks != null)
            {
                c.Rank = ranks[i];
            }
            c.Exp = 0;
            if (exps != null)
            {
                c.Exp = exps[i];
            }
            // Every card starts unequipped; SetEquipNo fills in the real party assignment
            // afterwards.
            c.Equip = TCard.EQUIP_NONE;
            c.IsNew = is_new[i];
            c.Element = CardMaster.GetCardElementType(c.Id);
            c.TexPath = CardMaster.GetIcon(c.Id);
            CardLstOrg.Add(c);
        }
        CardLst = CardLstOrg;
        return this;
    }

    /// <summary>
    /// 初期状態に戻す
    /// </summary>
    public CardList Revert()
    {
        CardLst = CardLstOrg;
        return this;
    }

    /// <summary>
    /// 装備No情報の格納
    /// </summary>
    public CardList SetEquipNo(int[,] equips)
    {
        // Maps a card slot index to the party member (row 0 to 2) that equips it.
        Dictionary<int, int> equipedCards = new Dictionary<int, int>();

        // equips must be at least 3 by 6; a negative entry means an empty equipment position.
        for (int i = 0; i < 3; i++)
        {
            // 0 ~ 5: 装備No
            for (int j = 0; j < 6; j++)
            {
                if (equips[i, j] >= 0)
                {
                    // If two rows name the same card, the later row wins.
                    equipedCards[equips[i, j]] = i;
                }
            }
        }

        int count = CardLstOrg.Count;
        for (int i = 0; i < count; i++)
        {
            TCard c = CardLstOrg[i];
            // The reset comes first so a card that was taken out of every position loses its old
            // assignment.
            c.Equip = TCard.EQUIP_NONE;
            int tmpEquip;
            // Looks up by slot index c.Index, which differs from list position i once negative IDs
            // have been skipped.
            if (equipedCards.TryGetValue(c.Index, out tmpEquip) == true)
            {
                c.Equip = tmpEquip;
            }
        }

        return this;
    }

    /// <summary>
    /// フィルター(装備部位、属性)とソートを行う
    /// </summary>
    public CardList FilterAndSort(CardFilterParts p, CardFilterElements e, CardSortType t)
    {
        // tmpCardLst starts as a copy of CardLst, so sorting below never reorders CardLstOrg
        // in place, even right after SetCardData or Revert.
        List<TCard> tmpCardLst = new List<TCard>(CardLst);
        // Stays true only when neither the part filter nor the element filter narrows the list; it
        // chooses the comparator in the default sort case.
        bool isDeafult = true;

        switch (p)
        {
            case CardFilterParts.Weapon:
                // Part filters go by ID range alone. Weapons are below 6000 or from 20000 to
                // 25999, and each armor part owns one block of a thousand in both ranges.
                tmpCardLst = tmpCardLst.Where(card => card.Id < 6000 || card.Id >= 20000 && card.Id < 26000).ToList();
                isDeafult = false;
                break;
            // The physical and magic weapon filters use the same weapon ranges, split by
            // CardMaster.IsMagicWeapon.
            case CardFilterParts.WeaponPh:
                tmpCardLst = tmpCardLst.Where(card => (card.Id < 6000 || card.Id >= 20000 && card.Id < 26000) && CardMaster.IsMagicWeapon(card.Id) == false).ToList();
                isDeafult = false;
                break;
            case CardFilterParts.WeaponMa:
                tmpCardLst = tmpCardLst.Where(card => (card.Id < 6000 || card.Id >= 20000 && card.Id < 26000) && CardMaster.IsMagicWeapon(card.Id) == true).ToList();
                isDeafult = false;
                break;
            case CardFilterParts.Helmet:
                tmpCardLst = tmpCardLst.Where(card => (card.Id >= 6000 && card.Id < 7000) || (card.Id >= 26000 && card.Id < 27000)).ToList();
                isDeafult = false;
                break;
            case CardFilterParts.Mask:
                tmpCardLst = tmpCardLst.Where(card => (card.Id >= 7000 && card.Id < 8000) || (card.Id >= 27000 && card.Id < 28000)).ToList();
                isDeafult = false;
                break;
            case CardFilterParts.Armor:
                tmpCardLst = tmpCardLst.Where(card => (card.Id >= 8000 && card.Id < 9000) || (card.Id >= 28000 && card.Id < 29000)).ToList();
                isDeafult = false;
                break;
            case CardFilterParts.Shield:
                tmpCardLst = tmpCardLst.Where(card => (card.Id >= 9000 && card.Id < 10000) || (card.Id >= 29000 && card.Id < 30000)).ToList();
                isDeafult = false;
                break;
            case CardFilterParts.Acce:
                // Accessories take 10000 to 19999 and everything from 30000 up. Together the
                // Weapon, Helmet, Mask, Armor, Shield and Acce ranges cover every int ID exactly
                // once.
                tmpCardLst = tmpCardLst.Where(card => (card.Id >= 10000 && card.Id < 20000) || (card.Id >= 30000)).ToList();
                isDeafult = false;
                break;
            default:
                break;
        }

        // The element filter runs on the part-filtered list, so a card must meet both conditions.
        switch (e)
        {
            case CardFilterElements.Fire:
                tmpCardLst = tmpCardLst.Where(card => card.Element == (int)CardElement.Fire).ToList();
                isDeafult = false;
                break;
            case CardFilterElements.Water:
                tmpCardLst = tmpCardLst.Where(card => card.Element == (int)CardElement.Water).ToList();
                isDeafult = false;
                break;
            case CardFilterElements.Wind:
                tmpCardLst = tmpCardLst.Where(card => card.Element == (int)CardElement.Wind).ToList();
                isDeafult = false;
                break;
            case CardFilterElements.Earth:
                tmpCardLst = tmpCardLst.Where(card => card.Element == (int)CardElement.Earth).ToList();
                isDeafult = false;
                break;
            case CardFilterElements.Light:
                // The Light filter compares against CardElement.Shine.
                tmpCardLst = tmpCardLst.Where(card => card.Element == (int)CardElement.Shine).ToList();
                isDeafult = false;
                break;
            case CardFilterElements.Dark:
                tmpCardLst = tmpCardLst.Where(card => card.Element == (int)CardElement.Dark).ToList();
                isDeafult = false;
                break;
            case CardFilterElements.None:
                tmpCardLst = tmpCardLst.Where(card => card.Element == (int)CardElement.None).ToList();
                isDeafult = false;
                break;
            default:
                break;
        }

        // List.Sort is not stable, so cards with equal rank or rarity may come out in any order.
        switch (t)
        {
            case CardSortType.Rank:
                tmpCardLst.Sort(CompCardSortRank);
                break;
            case CardSortType.RankDesc:
                tmpCardLst.Sort(CompCardSortRankDesc);
                break;
            case CardSortType.Rare:
                tmpCardLst.Sort(CompCardSortRare);
                break;
            case CardSortType.RareDesc:
                tmpCardLst.Sort(CompCardSortRareDesc);
                break;
            default:
                // An unfiltered list gets the equipment-first default order; a filtered one gets
                // only the descending slot order.
                if (isDeafult == true)
                {
                    tmpCardLst.Sort(CompCardSortDefault);
                }
                else
                {
                    tmpCardLst.Sort(CompCardSortNone);
                }
                break;
        }

        // Replacing CardLst leaves CardLstOrg untouched, so Revert can restore the full list.
        CardLst = tmpCardLst;

        return this;
    }

    // デフォルト順
    int CompCardSortDefault(TCard a, TCard b)
    {
        // Equip is a party number from 0 to 2 or EQUIP_NONE (100000), so equipped cards sort
        // first, grouped by member. For example, Equip 1 against 100000 gives -99999, and the
        // equipped card leads.
        int check_equip = a.Equip - b.Equip;
        if (check_equip != 0)
        {
            return check_equip;
        }

        // Both cards are equipped by the same member here, so they are ordered by ascending ID.
        if (a.Equip != TCard.EQUIP_NONE)
        {
            return a.Id - b.Id;
        }

        // Unequipped cards are ordered by descending slot index, highest slot first.
        return b.Index - a.Index;
    }

    // ソート無し
    int CompCardSortNone(TCard a, TCard b)
    {
        // Uses the same descending slot order as the unequipped part of the default sort.
        return b.Index - a.Index;
    }

    // ランク ↑
    int CompCardSortRank(TCard a, TCard b)
    {
        return a.Rank - b.Rank;
    }

    // ランク ↓
    int CompCardSortRankDesc(TCard a, TCard b)
    {
        return b.Rank - a.Rank;
    }

    // レアリティ ↑
    int CompCardSortRare(TCard a, TCard b)
    {
        return a.Rare - b.Rare;
    }

    // レアリティ ↓
    int CompCardSortRareDesc(TCard a, TCard b)
    {
        return b.Rare - a.Rare;
    }

    /// <summary>
    /// カードリストの任意の編集(条件付きフィルターとか、それ以上のフィルターorsortの編集時に)
    /// </summary>
    public CardList Arrange(Func<List<TCard>, List<TCard>> fnc)
    {
        // fnc receives the live CardLst. If that is still CardLstOrg, changes made in place alter
        // the original list too.
        CardLst = fnc(CardLst);
        return this;
    }

    /// <summary>
    /// List<TCard>にして返す
    /// </summary>
    public List<TCard> ToList()
    {
        // Returns the live list, not a copy. The next FilterAndSort replaces it, so references
        // taken earlier keep the old view.
        return CardLst;
    }

    /// <summary>
    /// 初期状態のList<TCard>で返す(ソートとかフィルター関係なく)
    /// </summary>
    public List<TCard> ToListOrig()
    {
        return CardLstOrg;
    }

    /// <summary>
    /// 指定したカードインデックスのを返す
    /// </summary>
    public TCard GetCard(int cardIdx)
    {
        // Searches the unfiltered list by slot Index and returns null when no card has that index,
        // as with an empty slot.
        return CardLstOrg.FirstOrDefault(c => c.Index == cardIdx);
    }
}
