/*
 * Loads exchange-card and obtain-cost tables from a data file into parallel static arrays, then
 * answers lookups between card numbers, item numbers, names and unlock levels, and totals the cost
 * of the next one or ten obtains. ReadFileData has to run before the lookups; until then they
 * return -1, an empty string or 0. The equipment and skill slots move items between a slot and the
 * role's inventory lists. Dressing takes the item out of the list and puts any previous item back,
 * so each item sits in either the slot or the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 获取宠物兑换卡
/// </summary>
public class ObtainPetExchangeCard
{
    /// <summary>
    /// Returned by the int lookups when nothing matches, and also marks an open-ended range end in
    /// the obtain table.
    /// </summary>
    private const int Result_Fail = -1;
    /// <summary>
    /// These four arrays are filled together from the same rows, so one index refers to the same
    /// card in each of them.
    /// </summary>
    public static int[] exchangeCardNumDatas;
    private static string[] exchangeCardNameDatas;
    private static int[] echangeCardItemNumDatas;
    private static int[] exchangeCardOpenLvDatas;

    /// <summary>
    /// Rows of the obtain table: an inclusive range of obtain counts and the cost of one obtain
    /// within that range.
    /// </summary>
    private static int[] obtainTimeLeftDatas;
    private static int[] obtainTimeRightDatas;
    private static int[] obtainSpendDatas;

    public static int[] GetPetExchangeCardObtainNums()
    {
        return exchangeCardNumDatas;
    }

    public static int GetPetExchangeCardOpenLv(int carItemNum)
    {
        // A negative index from getIndexByInt counts as no match, as does a table that was never
        // loaded.
        int index = Sdk.Tools.getIndexByInt(echangeCardItemNumDatas, carItemNum);
        if (index > Result_Fail && exchangeCardOpenLvDatas != null)
        {
            return exchangeCardOpenLvDatas[index];
        }
        return Result_Fail;
    }

    public static int GetPetExchangeNum(int itemNum)
    {
        int index = Sdk.Tools.getIndexByInt(echangeCardItemNumDatas, itemNum);
        if (index > Result_Fail && exchangeCardNumDatas != null)
        {
            return exchangeCardNumDatas[index];
        }
        return Result_Fail;
    }

    /// <summary>
    /// Reverse of GetPetExchangeNum: it maps an exchange number back to its item number through the
    /// same row index.
    /// </summary>
    public static int GetPetExchangeCardNum(int exchangNum)
    {
        int index = Sdk.Tools.getIndexByInt(exchangeCardNumDatas, exchangNum);
        if (index > Result_Fail && echangeCardItemNumDatas != null)
        {
            return echangeCardItemNumDatas[index];
        }
        return Result_Fail;
    }

    public static string GetPetExchangeCardName(int carNum)
    {
        int index = Sdk.Tools.getIndexByInt(exchangeCardNumDatas, carNum);
        if (index > Result_Fail && exchangeCardNameDatas != null)
        {
            return exchangeCardNameDatas[index];
        }
        return string.Empty;
    }

    public static string GetPetExchangeCardNameByItemNum(int cardItemNum)
    {
        int index = Sdk.Tools.getIndexByInt(echangeCardItemNumDatas, cardItemNum);
        if (index > Result_Fail && exchangeCardNameDatas != null)
        {
            return exchangeCardNameDatas[index];
        }
        return string.Empty;
    }

    /// <summary>
    /// Cost of the next obtain, or the next ten, given how many obtains have been done. Each step
    /// raises the count by one, and the first row that matches it adds that row's cost. A row whose
    /// end is -1 matches any count without checking its start. Example with rows (1..10 cost 5) and
    /// (11..-1 cost 8), curTimes 8 and ten obtains: counts 9 and 10 cost 5 each, and counts 11 to
    /// 18 cost 8 each, giving 10 + 64 = 74. A count that matches no row adds nothing.
    /// </summary>
    public static int GetCurObtainSpend(int curTimes, bool isTenTimes = false)
    {
        int curTotalSpend = 0;
        if (obtainTimeLeftDatas != null && obtainTimeRightDatas != null && obtainSpendDatas != null)
        {
            int whileCount = 1;
            if (isTenTimes) whileCount = 10;
            for (int i = 0; i < whileCount; i++)
            {
                curTimes = curTimes + 1;
                // Rows are scanned in file order, so an open-ended row must come last or it will
                // catch counts meant for later rows.
                for (int j = 0; j < obtainTimeRightDatas.Length; j++)
                {
                    if (obtainTimeRightDatas[j] != Result_Fail)
                    {
                        if (curTimes >= obtainTimeLeftDatas[j] && curTimes <= obtainTimeRightDatas[j])
                        {
                            curTotalSpend = curTotalSpend + obtainSpendDatas[j];
                            break;
                        }
                    }
                    else
                    {
                        curTotalSpend = curTotalSpend + obtainSpendDatas[j];
                        break;
                    }
                }
            }
        }
        return curTotalSpend;
    }

    public static void ReadFileData()
    {
        // Clearing the arrays first makes a reload replace the old data instead of adding to it.
        exchangeCardNumDatas = null;
        exchangeCardNameDatas = null;
        echangeCardItemNumDatas = null;
        exchangeCardOpenLvDatas = null;
        obtainTimeLeftDatas = null;
        obtainTimeRightDatas = null;
        obtainSpendDatas = null;
        string allStr = Sdk.Tools.readTextFile("/Data/obtainPetExchangeCard.txt");
        // Reads the rows between each section header and its "end" marker. Basic rows have the
        // columns card number, name, item number and open level; obtain rows have the columns
        // start, end and cost.
        string[][] exchangeCardBasicArr = Sdk.Tools.getStrLineArrEx2(allStr, "exchangeCardBasicData:", "end");
        string[][] obtainSpendArr = Sdk.Tools.getStrLineArrEx2(allStr, "exchangeCardObtainData:", "end");
        if (exchangeCardBasicArr != null)
        {
            for (int i = 0; i < exchangeCardBasicArr.Length; i++)
            {
                exchangeCardNumDatas = Sdk.Tools.addToIntArr(exchangeCardNumDatas, Sdk.Tools.str2int(exchangeCardBasicArr[i][0]));
                exchangeCardNameDatas = Sdk.Tools.addToStrArr(exchangeCardNameDatas, exchangeCardBasicArr[i][1]);
                echangeCardItemNumDatas = Sdk.Tools.addToIntArr(echangeCardItemNumDatas, Sdk.Tools.str2int(exchangeCardBasicArr[i][2]));
                exchangeCardOpenLvDatas = Sdk.Tools.addToIntArr(exchangeCardOpenLvDatas, Sdk.Tools.str2int(exchangeCardBasicArr[i][3]));
            }
        }
        if (obtainSpendArr != null)
        {
            for (int i = 0; i < obtainSpendArr.Length; i++)
            {
                obtainTimeLeftDatas = Sdk.Tools.addToIntArr(obtainTimeLeftDatas, Sdk.Tools.str2int(obtainSpendArr[i][0]));
                obtainTimeRightDatas = Sdk.Tools.addToIntArr(obtainTimeRightDatas, Sdk.Tools.str2int(obtainSpendArr[i][1]));
                obtainSpendDatas = Sdk.Tools.addToIntArr(obtainSpendDatas, Sdk.Tools.str2int(obtainSpendArr[i][2]));
            }
        }
    }
}

/// <summary>
/// 装备盒
/// </summary>
public class PetEquipBox
{
    /// <summary>
    /// One pet equipment slot. petEquipId mirrors petEquip.Id and is 0 when the slot is empty.
    /// </summary>
    public int boxPos;
    public bool isBoxOpen;
    public int petEquipId;
    public Pet_Equip petEquip;
    public Role ownRole;

    public PetEquipBox(int pos, Role role)
    {
        boxPos = pos;
        petEquipId = 0;
        petEquip = null;
        ownRole = role;
    }

    /// <summary>
    /// Looks up the first equipment in the role's list with this Id. The new equipment takes over
    /// the old one's OwnPetId, or 0 if the slot was empty. The old equipment goes back into the
    /// list unchanged. If no match is found, nothing changes.
    /// </summary>
    public void DressEquip(int equipId, Role role)//穿戴装备
    {
        if (role == null)
            return;

        if (role._petEquips != null && role._petEquips.Count > 0)
        {
            int index = -1;
            for (int i = 0; i < role._petEquips.Count; i++)
            {
                if (role._petEquips[i] != null && role._petEquips[i].Id == equipId)
                {
                    index = i;
                    break;
                }
            }
            if (index > -1)
            {
                Pet_Equip oldPetEquip = petEquip;
                int lastOwnPetId = 0;
                if (oldPetEquip != null)
                {
                    lastOwnPetId = oldPetEquip.OwnPetId;
                }
                petEquip = role._petEquips[index];
                role._petEquips[index].OwnPetId = lastOwnPetId;
                petEquipId = role._petEquips[index].Id;
                // The new item is removed by index before the old one is added back, so the old
                // item can't be the one removed.
                role._petEquips.RemoveAt(index);

                if (oldPetEquip != null)
                    role._petEquips.Add(oldPetEquip);
            }
        }
    }

    public void RemoveEquip(Role role)
    {
        if (petEquip != null)
        {
            if (role._petEquips != null)
                role._petEquips.Add(petEquip);//装备集合
            petEquip = null;
        }
        petEquipId = 0;
    }

    /// <summary>
    /// Puts deq into the slot. The previous equipment gives its owner id to deq, is reset to owner
    /// 0 and is returned to the list. Passing null just empties the slot.
    /// </summary>
    public void DressEquip(Role role, Pet_Equip deq)
    {
        int ownerId = 0;
        if (petEquip != null)
        {
            ownerId = petEquip.OwnPetId;
            petEquip.OwnPetId = 0;
            role._petEquips.Add(petEquip);
        }

        if (deq != null)
        {
            deq.OwnPetId = ownerId;
            petEquipId = deq.Id;
            petEquip = deq;
            // Removes deq by reference, so only this exact object leaves the list.
            role._petEquips.Remove(deq);
        }
        else
        {
            petEquip = null;
            petEquipId = 0;
        }
    }
}
/// <summary>
/// 技能盒
/// </summary>
public class PetSkillBox  //技能盒
{
    /// <summary>
    /// Slots start locked. The unlock requirements below are only stored here; they are set and
    /// read by callers.
    /// </summary>
    public bool isLock;
    public int posNum;
    public int stoneId;
    public Pet_SkillStone skillStone;

    private int unlockSkillBoxNeedNum;
    private int unlockSkillBoxNeedAmount;

    public PetSkillBox(int pos)
    {
        posNum = pos;
        stoneId = 0;
        skillStone = null;
        isLock = true;
    }

    public void SetUnlockNeedNum(int num)
    {
        unlockSkillBoxNeedNum = num;
    }

    public int GetUnlockNeedNum()
    {
        return unlockSkillBoxNeedNum;
    }

    public void SetUnlockNeedAmount(int Amount)
    {
        unlockSkillBoxNeedAmount = Amount;
    }

    public int GetUnlockNeedAmount()
    {
        return unlockSkillBoxNeedAmount;
    }

    /// <summary>
    /// Finds the first stone in the role's list with id sId and puts it into the slot. The new
    /// stone is given curOwnerId, and the stone it replaces is reset to owner 0 and returned to the
    /// list. Nothing happens if there is no match.
    /// </summary>
    public void DressStone(Role role, int sId, int curOwnerId = 0)
    {
        if (role == null)
            return;

        if (role._petSkillStones != null && role._petSkillStones.Count > 0)
        {
            int index = -1;
            for (int i = 0; i < role._petSkillStones.Count; i++)
            {
                if (role._petSkillStones[i] != null && role._petSkillStones[i].GetStoneId() == sId)
                {
                    index = i;
                    break;
                }
            }
            if (index > -1)
            {
                Pet_SkillStone oldSkillStone = skillStone;
                skillStone = role._petSkillStones[index];
                skillStone.SetOwnPetId(role, curOwnerId);
                stoneId = role._petSkillStones[index].GetStoneId();
                role._petSkillStones.RemoveAt(index);
                if (oldSkillStone != null)
                {
                    oldSkillStone.SetOwnPetId(role, 0);
                    role._petSkillStones.Add(oldSkillStone);
                }
            }
        }
    }

    /// <summary>
    /// When isNew is true, the stone goes straight into the slot without touching the inventory
    /// list or its owner id, and any stone already there is dropped from the slot. Otherwise the
    /// slot uses the list entry with the same stone id, not the passed object, and leaves the new
    /// stone's owner id unchanged.
    /// </summary>
    public void DressStone(Role role, Pet_SkillStone stone, bool isNew = false)
    {
        if (stone == null)
            return;

        if (role == null)
            return;

        if (isNew)
        {
            skillStone = stone;
            stoneId = stone.GetStoneId();
        }
        else if (role._petSkillStones != null && role._petSkillStones.Count > 0)
        {
            int index = -1;
            for (int i = 0; i < role._petSkillStones.Count; i++)
            {
                if (role._petSkillStones[i] != null && role._petSkillStones[i].GetStoneId() == stone.GetStoneId())
                {
                    index = i;
                    break;
                }
            }

            if (index > -1)
            {
                Pet_SkillStone oldSkillStone = skillStone;
                skillStone = role._petSkillStones[index];
                stoneId = role._petSkillStones[index].GetStoneId();
                role._petSkillStones.RemoveAt(index);
                if (oldSkillStone != null)
                {
                    oldSkillStone.SetOwnPetId(role, 0);
                    role._petSkillStones.Add(oldSkillStone);
                }
            }
        }
    }

    public void RemoveSkillStone(Role role)
    {
        if (role == null)
            return;

        if (skillStone != null)
        {
            // Creates the list if it is missing, so the stone taken out of the slot always has
            // somewhere to go.
            if (role._petSkillStones == null)
                role._petSkillStones = new List<Pet_SkillStone>();

            skillStone.SetOwnPetId(role, 0);
            role._petSkillStones.Add(skillStone);
            stoneId = 0;
            skillStone = null;
        }
    }
}
