/*
 * Holds one attack step of a battle round: the attacker and target ids, the combo, dodge, petrify,
 * defence and capture flags, buffs to remove, an optional guarding role, and an ordered list of
 * SubResult hits read through an internal cursor. Callers read the current hit with getSubResult,
 * advance with nextSubResult and check isLastHit to stop; the cursor only moves forward. For
 * summon results, getCallPos reports the positions of the roles about to be replaced. callRole
 * then builds each replacement from its network data, puts it in the old role's slot and destroys
 * the old body object.
 */
using UnityEngine;
using System;
using System.Collections;
using TinyJSON;
using Sdk;

namespace Battle
{
    //战斗内容结点信息类
    public class BattleResult
    {
        /// <summary>
        /// Besides naming the two sides, these ids are used by getSubResult to build its error log
        /// when the hits run out.
        /// </summary>
        public int fromRoleId;
        public int toRoleId;

        public bool useCombo;           //是否连击
        public short comboCount;        //连击数

        public int[] removeBuffNumArr;  //使用卡牌去除buff列表
        public bool catchPet;           //是否捕捉
        public bool isFlyout;           //是否闪避
        public bool isStone;            //是否石化失效
        public bool isDefence;          //是否防御
        public BattleRole guarder;    //*保护的角色,这个是不需要服务端传递的

        /// <summary>
        /// 子结果对象列表
        /// </summary>
        ArrayList subResultArr;
        /// <summary>
        /// 当前取的结果索引
        /// </summary>
        int subResultIndex;
        /// <summary>
        /// 召唤的角色(生灵转化)
        /// </summary>
        public JSONObject callRolesJsonArr;

        /// <summary>
        /// 取出召唤替换角色的位置
        /// </summary>
        /// <returns></returns>
        public ArrayList getCallPos()
        {
            // Returns null when there is no summon data. Otherwise it returns one position per
            // entry in array order, taken from the existing role named by key 3 of that entry.
            if (null != callRolesJsonArr)
            {
                ArrayList posArr = new ArrayList();

                for (int i = 0; i < callRolesJsonArr.Count; i++)
                {
                    JSONObject callRoleData = callRolesJsonArr[i].optJsonData("49");
                    int roleId = callRolesJsonArr[i].optInt("3");

                    BattleRole role = BattleRoleLib.getBattleRoleById(roleId);

                    Debug.LogWarning("召唤替换的角色" + role.name + " pos=" + role.position);

                    //塞入位置
                    posArr.Add(role.position);
                }

                return posArr;
            }
            return null;
        }

        /// <summary>
        /// 召唤角色(生灵转化)
        /// </summary>
        public void callRole()
        {
            if (null != callRolesJsonArr)
            {
                // Each entry names the role to replace under key 3 and carries the new role's data
                // under key 49; entries whose role id is not found are skipped.
                for (int i = 0; i < callRolesJsonArr.Count; i++)
                {
                    JSONObject callRoleData = callRolesJsonArr[i].optJsonData("49");
                    int roleId = callRolesJsonArr[i].optInt("3");

                    BattleRole role = BattleRoleLib.getBattleRoleById(roleId);

                    if (null != role)
                    {
                        //替换角色
                        BattleRole newRole = BattleData.getInstance().createBattleRoleByNetData(callRoleData);
                        // The new role is added to the role library, and linkBattleRoleAndFixData
                        // is run, before its GameObject is created.
                        BattleRoleLib.AddBattleRole(newRole);
                        BattleRoleLib.linkBattleRoleAndFixData();

                        //创建战斗角色gameobject
                        BattleRoleLib.createBattleRoleGameObject(newRole);
                        // Side, row and position are copied from the replaced role, so the new
                        // role takes its slot; a role standing in an enemy front slot is replaced
                        // by one in that same slot.
                        newRole.isFriend = role.isFriend;
                        newRole.isFront = role.isFront;
                        newRole.position = role.position;

                        //添加角色立绘左上角标签
                        BattleRoleLib.attachLabel(newRole);

                        BattleData.getInstance().soldiers.Add(newRole);

                        MGRBattleNames.getInstance().AddRole(newRole.getBodyObject(), null, newRole.getScale(), 0f);
                        MGRBattleNames.getInstance().ShowLabel(newRole.getBodyObject(), true);
                        MGRBattleNames.getInstance().ShowHPMP(newRole.getBodyObject(), true);

                        // The body is moved here because the GameObject was created before the
                        // position was copied.
                        newRole.getBodyObject().transform.position = newRole.position;

                        // The old role's name label is removed before its body is destroyed.
                        if (null != role.getBodyObject())
                        {
                            MGRBattleNames.getInstance().DelRole(role.getBodyObject());
                            UnityEngine.Object.Destroy(role.getBodyObject());
                        }

                    }
                }
            }
        }

        /// <summary>
        /// 添加子结果类
        /// </summary>
        /// <param name="subResult"></param>
        public void addSubResult(SubResult subResult)
        {
            // The list is created on the first add, so a result with no hits keeps a null list.
            if (null == subResultArr)
            {
                subResultArr = new ArrayList();
            }

            subResultArr.Add(subResult);
        }

        /// <summary>
        /// 获取子结果类
        /// </summary>
        public SubResult getSubResult()
        {
            // Returns the hit at the cursor without advancing it. It returns null if no hits were
            // added, and null plus an error log naming attacker and target once the cursor has
            // passed the last hit.
            if (null == subResultArr)
            {
                return null;
            }

            if (subResultIndex < subResultArr.Count)
            {
                return (SubResult)subResultArr[subResultIndex];
            }
            else
            {
                Debug.LogError(BattleData.getInstance().getBattleRoleById(fromRoleId).name + "(" + fromRoleId + ")" + "(" + BattleData.getInstance().getBattleRoleById(fromRoleId).battleRoleFixData.type + "," + BattleData.getInstance().getBattleRoleById(fromRoleId).battleRoleFixData.num + ")" + "打" + BattleData.getInstance().getBattleRoleById(toRoleId).name + "(" + toRoleId + ")" + "超过正常次数");
            }
            return null;
        }

        /// <summary>
        /// 下一个子结果
        /// </summary>
        public void nextSubResult()
        {
            // The cursor has no upper bound here; going past the end is caught by getSubResult.
            subResultIndex++;
        }
        /// <summary>
        /// 判断是否最后一个子结果
        /// </summary>
        /// <returns></returns>
        public bool isLastHit()
        {
            if (null == subResultArr)
            {
                return true;
            }

            // With 3 hits, cursor values 2 and above count as the last hit, while 0 and 1 do not.
            if (subResultIndex >= subResultArr.Count-1)
            {
                return true;
            }

            return false;
        }
    }
}
