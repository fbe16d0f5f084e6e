/*
 * Builds per-role display data for battle and manages the live role list. readFixData parses the
 * local role table once into battleRoleClientData. It then rebuilds battleRoleFixDataArr from the
 * network role entries under key "21". For each new type/num pair, addRoleFixData resolves the
 * model, name and prefab path, reads scale values from the local table and adds animation events
 * to the loaded prefab's clips. BattleRole objects are registered with AddBattleRole and matched
 * to fix data by type and num in linkBattleRoleAndFixData; createBattleRoleGameObject and
 * attachLabel then build and decorate their body objects. clear() drops both lists but keeps the
 * parsed table and rolePrefebs.
 */
using System;
using System.Linq;
using System.Text;
using Battle;
using UnityEngine;
using System.Collections;
using TinyJSON;
using Sdk;

namespace Battle
{
    public class BattleRoleLib
    {
        /// <summary>
        /// One entry per distinct type/num pair. It is created fresh by readFixData and set to null
        /// by clear().
        /// </summary>
        private static ArrayList battleRoleFixDataArr;
        /// <summary>
        /// Live battle roles, created lazily by AddBattleRole. Lookups by id and the select-rect
        /// helpers scan it in order.
        /// </summary>
        public static ArrayList battleRoleArr;
        /// <summary>
        /// Rows of the local role table, each a string array indexed by DATA_INDEX. It is parsed
        /// only while null, and clear() does not reset it.
        /// </summary>
        private static string[][] battleRoleClientData;
        /// <summary>
        /// Parent folder paths of prefabs whose clips already received events. While
        /// MGRBundles.inited is false, a path listed here makes addRoleFixData skip event setup.
        /// </summary>
        private static ArrayList rolePrefebs = new ArrayList();
        /// <summary>
        /// Returns the MODEL_NUM column of the first row whose TYPE and NUM match. It returns 0
        /// when no row matches or the table has not been loaded.
        /// </summary>
        private static int getModelNumByTypeNum(int type, int num)
        {
            for (int i = 0; battleRoleClientData != null && i < battleRoleClientData.Length; i++)
            {
                if (type == Tools.str2int(battleRoleClientData[i][(int)DATA_INDEX.TYPE])
                    && num == Tools.str2int(battleRoleClientData[i][(int)DATA_INDEX.NUM]))
                {
                    return Tools.str2int(battleRoleClientData[i][(int)DATA_INDEX.MODEL_NUM]);
                }
            }
            return 0;
        }
        /// <summary>
        /// The enum values are used as column indexes into each row of battleRoleClientData, so
        /// their order must match the column order of the table.
        /// </summary>
        public enum DATA_INDEX
        {
            TYPE,
            NUM,
            MODEL_NUM,
            NAME,
            ATK_OFFSET,
            SCALE,
            ELITESCALE,
            BIGSELECTRECT
        }
        /// <summary>
        /// Takes type and num from positions 3 and 4 of the JSON entry. battleRoleFixDataArr must
        /// already exist (readFixData creates it), because the Add below does not check for null.
        /// </summary>
        public static void addRoleFixData(JSONObject role)
        {
            BattleRoleFixData battleRoleFixData = new BattleRoleFixData();
            battleRoleFixData.type = (int)role[3];
            battleRoleFixData.num = (int)role[4];
            // A pair that is already present returns here, so the first entry for a type/num wins
            // and nothing is loaded twice.
            for (int i = 0; battleRoleFixDataArr != null && i < battleRoleFixDataArr.Count; i++)
            {
                BattleRoleFixData arrFixData = (BattleRoleFixData)battleRoleFixDataArr[i];
                if (arrFixData.type == battleRoleFixData.type
                    && arrFixData.num == battleRoleFixData.num)
                {
                    return;
                }
            }
            // The entry is added before its paths and local values are filled in. It therefore
            // stays in the list even when a later step logs an error or returns early.
            int modelNum = getModelNumByTypeNum(battleRoleFixData.type, battleRoleFixData.num);
            battleRoleFixData.model = ModelLib.getModelDataByNum(modelNum);
            battleRoleFixDataArr.Add(battleRoleFixData);

            // Indexes 1, 2 and 3 are read as name, prefab path and face path. parentPath cuts at
            // the last slash, so "a/b/c" gives "a/b"; a path with no slash is used whole.
            String[] triple = BattleData.getNameAndPathByTypeNum(battleRoleFixData.type, battleRoleFixData.num);
            if (triple != null)
            {
                battleRoleFixData.name = triple[1];
                battleRoleFixData.path = triple[2];
                battleRoleFixData.facePath = triple[3];
                int lashIndex = battleRoleFixData.path.LastIndexOf("/");
                if (lashIndex != -1)
                {
                    battleRoleFixData.parentPath = battleRoleFixData.path.Substring(0, lashIndex);
                }
                else
                {
                    battleRoleFixData.parentPath = battleRoleFixData.path;
                }
            }


            // Finds the row index again, this time to read the per-role numeric columns. If no row
            // matches, the else branch logs an error and scale, eliteScale and atkDistanceOffset
            // stay 0.
            int findLocalRoleData = -1;
            for (int i = 0; battleRoleClientData != null && i < battleRoleClientData.Length; i++)
            {
                if (Tools.str2int(battleRoleClientData[i][(int)DATA_INDEX.TYPE]) == battleRoleFixData.type
                    && Tools.str2int(battleRoleClientData[i][(int)DATA_INDEX.NUM]) == battleRoleFixData.num)
                {
                    findLocalRoleData = i;
                    break;
                }
            }
            if (findLocalRoleData >= 0)
            {
                battleRoleFixData.atkDistanceOffset = Tools.str2float(battleRoleClientData[findLocalRoleData][(int)DATA_INDEX.ATK_OFFSET]);
                battleRoleFixData.scale = Tools.str2float(battleRoleClientData[findLocalRoleData][(int)DATA_INDEX.SCALE]);
                battleRoleFixData.eliteScale = Tools.str2float(battleRoleClientData[findLocalRoleData][(int)DATA_INDEX.ELITESCALE]);
                battleRoleFixData.bigSelectRect = Tools.str2boolean(battleRoleClientData[findLocalRoleData][(int)DATA_INDEX.BIGSELECTRECT]);
                if (triple != null)
                {
                    Sdk.Print.printWarning("载入模型路径" + triple[2]);
                    // The loaded object is stored even when it is null. Only a non-null prefab
                    // goes on to receive animation events.
                    GameObject resource = (GameObject)Tools.Load(triple[2], null);
                    battleRoleFixData.resource = resource;
                    if (resource == null)
                    {
                        Print.printWarning("模型编号" + modelNum + "不存在");
                        return;
                    }
                    // When bundles are not initialised, a folder recorded at the end of an earlier
                    // successful setup is skipped. This keeps events from being added to those
                    // clips again. When MGRBundles.inited is true, events are added on every call.
                    if (MGRBundles.inited == false && rolePrefebs.Contains(battleRoleFixData.parentPath))
                    {
                        return;
                    }
                    // Frame numbers become clip times as frame / framesPerSecond, so frame 12 at
                    // 30 fps gives 0.4 s. Every hit frame except the last fires bt_hit and the
                    // last fires bt_lastHit. model and hitFrames are used without a null check
                    // here.
                    for (int i = 0;i<battleRoleFixData.model.hitFrames.Length;++i)
                    {
                        AnimationEvent ae = new AnimationEvent();
                        ae.time = ((float)battleRoleFixData.model.hitFrames[i]) / ((float)BattleConfig.framesPerSecond);
                        if (i < battleRoleFixData.model.hitFrames.Length-1)
                        {
                            ae.functionName = "bt_hit";
                            Sdk.Print.printWarning(battleRoleFixData.name + "加入动作事件bt_hit,帧=" + battleRoleFixData.model.hitFrames[i] + ",时间=" + ae.time); 
                        }
                        else
                        {
                            ae.functionName = "bt_lastHit";
                            Sdk.Print.printWarning(battleRoleFixData.name + "加入动作事件bt_lastHit,帧=" + battleRoleFixData.model.hitFrames[i] + ",时间=" + ae.time); 
                        }
                        // With RequireReceiver, Unity reports an error when the animated object
                        // has no method with the event's function name.
                        ae.messageOptions = SendMessageOptions.RequireReceiver;
                        resource.animation.GetClip("BattleAtk").AddEvent(ae);
                    }

                    // Same timing scheme on the BattlePhySkill clip. A null phy_skill_hitframes
                    // array skips the loop entirely.
                    for (int i = 0;battleRoleFixData.model.phy_skill_hitframes != null && i < battleRoleFixData.model.phy_skill_hitframes.Length; ++i)
                    {
                        AnimationEvent ae = new AnimationEvent();
                        ae.time = ((float)battleRoleFixData.model.phy_skill_hitframes[i]) / ((float)BattleConfig.framesPerSecond);
                        if (i < battleRoleFixData.model.phy_skill_hitframes.Length - 1)
                        {
                            ae.functionName = "bt_phySkillHit";
                        }
                        else
                        {
                            ae.functionName = "bt_lastPhySkillHit";
                        }
                        ae.messageOptions = SendMessageOptions.RequireReceiver;
                        resource.animation.GetClip("BattlePhySkill").AddEvent(ae);
                    }

                    // Same scheme for combo hits. The clip lookup below skips each event when the
                    // role has no BattleCombo clip.
                    for (int i = 0; battleRoleFixData.model.combo_hitframes != null && i < battleRoleFixData.model.combo_hitframes.Length; ++i)
                    {
                        AnimationEvent ae = new AnimationEvent();
                        ae.time = ((float)battleRoleFixData.model.combo_hitframes[i]) / ((float)BattleConfig.framesPerSecond);
                        if (i < battleRoleFixData.model.combo_hitframes.Length - 1)
                        {
                            ae.functionName = "bt_comboSkillHit";
                        }
                        else
                        {
                            ae.functionName = "bt_lastComboSkillHit";
                        }
                        ae.messageOptions = SendMessageOptions.RequireReceiver;
                        // Only a warning is logged here, and the event is skipped when the clip is
                        // missing.
                        if (resource.animation.GetClip("BattleCombo") == null)
                        {
                            Print.printWarning(battleRoleFixData.name+battleRoleFixData.path+"的BattleCombo动作不存在");
                            continue;
                        }
                        resource.animation.GetClip("BattleCombo").AddEvent(ae);
                    }              
                    


                    // End events are placed at each clip's full length, so bt_attackEnd fires as
                    // the attack clip finishes. BattleAtk, BattlePhySkill, BattleBeHit and
                    // BattleWin are read without a null check, unlike the optional clips.
                    AnimationEvent ae1 = new AnimationEvent();
                    ae1.time = resource.animation.GetClip("BattleAtk").length;
                    ae1.functionName = "bt_attackEnd";
                    ae1.messageOptions = SendMessageOptions.RequireReceiver;
                    resource.animation.GetClip("BattleAtk").AddEvent(ae1);


                    AnimationEvent ae2 = new AnimationEvent();
                    ae2.time = resource.animation.GetClip("BattlePhySkill").length;
                    ae2.functionName = "bt_attackEnd";
                    ae2.messageOptions = SendMessageOptions.RequireReceiver;
                    resource.animation.GetClip("BattlePhySkill").AddEvent(ae2);

                    if (resource.animation.GetClip("BattleCombo") != null)
                    {
                        AnimationEvent ae3 = new AnimationEvent();
                        ae3.time = resource.animation.GetClip("BattleCombo").length;
                        ae3.functionName = "bt_attackEnd";
                        ae3.messageOptions = SendMessageOptions.RequireReceiver;
                        resource.animation.GetClip("BattleCombo").AddEvent(ae3);
                    }


                    AnimationEvent ae4 = new AnimationEvent();
                    // Placed 0.05 s before the clip ends: a 0.8 s clip gets bt_beHitEnd at 0.75 s.
                    ae4.time = resource.animation.GetClip("BattleBeHit").length - 0.05f;
                    ae4.functionName = "bt_beHitEnd";
                    ae4.messageOptions = SendMessageOptions.RequireReceiver;
                    resource.animation.GetClip("BattleBeHit").AddEvent(ae4);

                    // A second attack effect event is added only when atk_effect2 is positive. It
                    // fires at atk_effect2_start_frame converted to seconds on the BattleAtk clip.
                    if (battleRoleFixData.model.atk_effect2 > 0)
                    {
                        AnimationEvent ae5 = new AnimationEvent();
                        ae5.time = (float)battleRoleFixData.model.atk_effect2_start_frame / (float)BattleConfig.framesPerSecond;
                        ae5.functionName = "bt_attackEffect2";
                        ae5.messageOptions = SendMessageOptions.RequireReceiver;
                        resource.animation.GetClip("BattleAtk").AddEvent(ae5);
                    }

                    // BattleAtkSkill and BattleBeLive, like BattleCombo, are optional clips and are
                    // null-checked before events are added.
                    if (resource.animation.GetClip("BattleAtkSkill") != null)
                    {
                        AnimationEvent ae8 = new AnimationEvent();
                        // bt_playSkillEffect fires at magicPauseFrame / framesPerSecond, and
                        // bt_atkSkillEnd fires at the end of the clip.
                        ae8.time = ((float)battleRoleFixData.model.magicPauseFrame) / ((float)BattleConfig.framesPerSecond);
                        ae8.functionName = "bt_playSkillEffect";
                        ae8.messageOptions = SendMessageOptions.RequireReceiver;
                        resource.animation.GetClip("BattleAtkSkill").AddEvent(ae8);

                        AnimationEvent ae9 = new AnimationEvent();
                        ae9.time = resource.animation.GetClip("BattleAtkSkill").length;
                        ae9.functionName = "bt_atkSkillEnd";
                        ae9.messageOptions = SendMessageOptions.RequireReceiver;
                        resource.animation.GetClip("BattleAtkSkill").AddEvent(ae9);
                    }
                    


                    AnimationEvent ae6 = new AnimationEvent();
                    ae6.time = resource.animation.GetClip("BattleWin").length;
                    ae6.functionName = "bt_winEnd";
                    ae6.messageOptions = SendMessageOptions.RequireReceiver;
                    resource.animation.GetClip("BattleWin").AddEvent(ae6);

                    if (resource.animation.GetClip("BattleBeLive") != null)
                    {
                        AnimationEvent ae7 = new AnimationEvent();
                        ae7.time = resource.animation.GetClip("BattleBeLive").length;
                        ae7.functionName = "bt_reliveEnd";
                        ae7.messageOptions = SendMessageOptions.RequireReceiver;
                        resource.animation.GetClip("BattleBeLive").AddEvent(ae7);
                    }
                    // The folder is recorded only after every event was added. A return for a
                    // missing resource leaves it unrecorded, so a later call tries again.
                    rolePrefebs.Add(battleRoleFixData.parentPath);
                }
            }
            else
            {
                Debug.LogError("找不到type="+battleRoleFixData.type+",num="+battleRoleFixData.num+"的基础战斗数据");
            }
        }
        /// <summary>
        /// The table is parsed from the text between the "role:" and "roleEnd" markers only on the
        /// first call. The fix data list is recreated on every call, so older entries are discarded
        /// before the network entries are added again.
        /// </summary>
        public static void readFixData(String filepath)
        {

            if (battleRoleClientData == null)
            {
                String filecontent = Tools.readTextFile(filepath);
                battleRoleClientData = Tools.getStrLineArrEx2(filecontent, "role:", "roleEnd");
            }


            JSONObject jsonBattleRoleData = BattleData.getInstance().battleRoleDataFromNet["21"];
            battleRoleFixDataArr = new ArrayList();
            for (int i = 0; i < jsonBattleRoleData.Count; i++)
            {
                addRoleFixData(jsonBattleRoleData[i]);
            }
        }
        /// <summary>
        /// Searches the live roles rather than the fix data list. It returns the data linked to the
        /// matching role, which can still be null before linking. The error is logged only when no
        /// role has this id.
        /// </summary>
        public static BattleRoleFixData getBattleRoleFixDataById(int id)
        {
            for (int i = 0; battleRoleArr != null && i < battleRoleArr.Count; i++)
            {
                BattleRole role = (BattleRole)battleRoleArr[i];
                if (role.id == id)
                {

                    return role.battleRoleFixData;
                }
            }
            Debug.LogError("id=" + id + "的battleRoleFixData==null");
            return null;
        }
        /// <summary>
        /// Returns the first entry with the same type and num. It returns null when none matches or
        /// the list does not exist yet.
        /// </summary>
        public static BattleRoleFixData getBattleRoleFixDataByTypeNum(int type, int num)
        {
            for (int i = 0; battleRoleFixDataArr != null && i < battleRoleFixDataArr.Count; i++)
            {
                BattleRoleFixData role = (BattleRoleFixData)battleRoleFixDataArr[i];
                if (role.type == type
                    && role.num == num)
                {
                    return role;
                }
            }
            return null;
        }
        /// <summary>
        /// No duplicate check: adding the same role twice leaves two entries, and id lookups return
        /// the first.
        /// </summary>
        public static void AddBattleRole(BattleRole battleRole)
        {
            if (battleRoleArr == null)
            {
                battleRoleArr = new ArrayList();
            }
            battleRoleArr.Add(battleRole);
        }
        public static BattleRole getBattleRoleById(int id)
        {
            for (int i = 0; battleRoleArr != null && i < battleRoleArr.Count; i++)
            {
                BattleRole role = (BattleRole)battleRoleArr[i];
                if (role.id == id)
                {
                    return role;
                }
            }
            return null;
        }
        /// <summary>
        /// Does nothing if the role already has a body. A role without fix data triggers a link
        /// pass over all roles, and if no fix data matches, no object is created. The body is
        /// parented under battleRoot before changePosition places it.
        /// </summary>
        public static void createBattleRoleGameObject(BattleRole battleRole)
        {
            if (battleRole.getBodyObject() == null)
            {
                if (battleRole.battleRoleFixData == null)
                {
                    linkBattleRoleAndFixData();
                }
                if (battleRole.battleRoleFixData != null)
                {
                    battleRole.setBodyObject((GameObject)GameObject.Instantiate(battleRole.battleRoleFixData.resource, Vector3.zero, Quaternion.identity));
                    battleRole.getBodyObject().transform.parent = Battle.battleRoot.transform;
                    battleRole.changePosition(battleRole.position);
                    // Friends get yaw -90 and enemies +90, so the two sides face opposite
                    // directions along the same axis.
                    int yawRot = 0;
                    if (battleRole.isFriend)
                    {
                        yawRot = -90;
                    }
                    else
                    {
                        yawRot = 90;
                    }
                    battleRole.getBodyObject().transform.rotation = Quaternion.Euler(new Vector3(0f, yawRot, 0f));
                    attachWeapon(battleRole);
                }

            }
        }
        /// <summary>
        /// Runs only for a positive weapon number that resolves to a path. The attach point name
        /// comes from the model's atk_attach. The instance's starting position does not matter,
        /// because AttachGameObject resets its local transform.
        /// </summary>
        public static void attachWeapon(BattleRole battleRole)
        {
            if (battleRole.weapon > 0)
            {
                String weaponPath = WeaponLib.getWeaponPathByNum(battleRole.weapon,battleRole.weaponPhase);
                string atPointName = battleRole.battleRoleFixData.model.atk_attach;
				if (weaponPath != null)
                {
                    GameObject weaponRes = (GameObject)Tools.Load(weaponPath,null);
                    if(weaponRes == null )
					{
						Debug.LogError (weaponPath+"资源不存在");
						return;
					}
                    Print.printWarning(battleRole.name + "挂载武器" + weaponPath + "到" + atPointName);
					GameObject weaponObj = (GameObject)GameObject.Instantiate(weaponRes,Vector3.one,Quaternion.identity);
					
					// On failure the new weapon instance is destroyed, so no unattached copy stays
					// in the scene.
					bool res = AttachGameObject(battleRole.getBodyObject(),atPointName,weaponObj);
					// 如果挂载失败，清除武器
					if(!res){
						UnityEngine.Object.Destroy(weaponObj);
						Print.printWarning(battleRole.name + "挂载武器失败自动清除武器");
					}
                }
            }
        }
        /// <summary>
        /// Overwrites every role's link, including with null when no entry matches. battleRoleArr
        /// must be non-null, which holds once AddBattleRole has run.
        /// </summary>
        public static void linkBattleRoleAndFixData()
        {
            for (int i = 0; i < battleRoleArr.Count; i++)
            {
                BattleRole role = (BattleRole)battleRoleArr[i];
                BattleRoleFixData fixData = getBattleRoleFixDataByTypeNum(role.type, role.num);
                role.battleRoleFixData = fixData;
            }
        }
        /// <summary>
        /// Finishes a role's body after creation. It disables the collider and gravity, adds the
        /// Link and BattleEvent components with Link pointing back at the role, sets the ROLE layer
        /// on the whole hierarchy, and applies scale and shadow size. It then registers the name
        /// and HP/MP labels hidden and syncs their values.
        /// </summary>
        public static void attachLabel(BattleRole battleRole)
        {
            int yawRot = 0;
            if (battleRole.isFriend)
            {
                yawRot = -90;
            }
            else
            {
                yawRot = 90;
            }

            if (battleRole.getBodyObject().collider != null)
            {
                battleRole.getBodyObject().collider.enabled = false;
            }
            if (battleRole.getBodyObject().rigidbody != null)
            {
                battleRole.getBodyObject().rigidbody.useGravity = false;
            }

            battleRole.getBodyObject().AddComponent<Link>();
            battleRole.getBodyObject().AddComponent<BattleEvent>();
            battleRole.getBodyObject().GetComponent<Link>().battleRole = battleRole;
            Tools.setLayerRecursively(battleRole.getBodyObject(), (int)LayEnum.ROLE);
            battleRole.getBodyObject().AddComponent<RoleShadow>();

            // Shadow size grows only for scales above 1: scale 1.5 gives 3, while scale 0.8 keeps
            // 2.
            float scale = battleRole.getScale();
            if (scale > 1)
            {
                battleRole.getBodyObject().GetComponent<RoleShadow>()._Size = 2 * scale;
            }
            else
            {
                battleRole.getBodyObject().GetComponent<RoleShadow>()._Size = 2;
            }
            battleRole.getBodyObject().transform.localScale = new Vector3(scale, scale, scale);
            StringBuilder sb = new StringBuilder();
            sb.Append(battleRole.name + " Lv" + battleRole.level);
            battleRole.getBodyObject().name = sb.ToString();
            if (battleRole.playerId > 0)
            {
                // Roles with a positive playerId get a plain label and a sandglass child, created
                // once and left inactive. Other roles get an extra label text only at level 1.
                MGRBattleNames.getInstance().AddRole(battleRole.getBodyObject(), null, scale,battleRole.battleRoleFixData.model.bloodBarYOffset);
                if (battleRole.sandglassObj == null)
                {
                    battleRole.sandglassObj = (GameObject)GameObject.Instantiate(BattleConfig.sandglassResource, Vector3.one, Quaternion.identity);
                    battleRole.sandglassObj.transform.parent = battleRole.getBodyObject().transform;
                    // Offsets are divided by the role's scale because the child inherits the
                    // parent's localScale. At scale 2, the local x of 0.5 ends up 1 unit away in
                    // world space.
                    battleRole.sandglassObj.transform.localPosition = new Vector3(1f/battleRole.getScale(), battleRole.getOriginHeight() + 0.3f/battleRole.getScale(), 0f);
                    battleRole.sandglassObj.SetActive(false);
                }
            }
            else
            {
				MGRBattleNames.getInstance().AddRole(battleRole.getBodyObject(), battleRole.level == 1 ? "(可捕捉)" : null, scale,battleRole.battleRoleFixData.model.bloodBarYOffset);
            }
            MGRBattleNames.getInstance().ShowLabel(battleRole.getBodyObject(), false);
            MGRBattleNames.getInstance().ShowHPMP(battleRole.getBodyObject(), false);
            battleRole.updateNameColor();
            // A role that is already dead is put into STATE_DIE at once, instead of starting in
            // the default pose.
            if (!battleRole.isLive())
            {
                battleRole.setState(BattleRole.STATE_DIE);
            }
            // Bars take fractions, so hp 30 of hpMax 120 gives 0.25.
            MGRBattleNames.getInstance().SetHP(battleRole.getBodyObject(), ((float)battleRole.hp) / ((float)battleRole.hpMax));
            MGRBattleNames.getInstance().SetMP(battleRole.getBodyObject(), ((float)battleRole.mp) / ((float)battleRole.mpMax));
            battleRole.attachSelectRect();
        }
        /// <summary>
        /// Finds the named child anywhere under body and reparents the object to it. It then resets
        /// local scale, rotation and position so the object sits exactly on that bone with the
        /// bone's orientation. It returns false and leaves the object untouched when no such child
        /// exists, so the caller decides on cleanup.
        /// </summary>
        public static bool AttachGameObject(GameObject body, String atName, GameObject gameObject)
        {
            GameObject bone = Tools.findObjInChildAll(body, atName);
            if (null != bone)
            {
                gameObject.transform.parent = bone.transform;
                gameObject.transform.localScale = Vector3.one;
                gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                gameObject.transform.localPosition = Vector3.zero;
                if (gameObject.renderer != null)
                {
                    gameObject.renderer.enabled = true;
                }
				return true;
            }
			else
			{
				Debug.LogError("挂点"+atName+"不存在");
				return false;
			}
        }
        /// <summary>
        /// Roles without a body are skipped. The four shared select rects on the Battle instance
        /// are hidden and any open menu tip is closed as well.
        /// </summary>
        public static void hideAllSelectRect()
        {
            for (int i = 0; battleRoleArr != null && i < battleRoleArr.Count; i++)
            {
                BattleRole role = (BattleRole)battleRoleArr[i];
                if (role.getBodyObject() != null)
                {
                    role.showSelectRect(BattleEvent.RECT_NONE);
                }
            }
            Battle.getInstance().bigRedSelectRect.SetActive(false);
            Battle.getInstance().bigGreenSelectRect.SetActive(false);
            Battle.getInstance().frontRedLineSelectRect.SetActive(false);
            Battle.getInstance().backRedLineSelectRect.SetActive(false);
            UIMenu.getInstance().closeTip();
        }
        public static void hideTargetSelectRect()
        {
            for (int i = 0; battleRoleArr != null && i < battleRoleArr.Count; i++)
            {
                BattleRole role = (BattleRole)battleRoleArr[i];
                if (role.getBodyObject() != null)
                {
                    role.hideTargetSelectRect();
                }
            }
        }
        /// <summary>
        /// Only the two lists are reset. battleRoleClientData and rolePrefebs survive, so the next
        /// readFixData neither re-parses the table nor re-adds events to recorded folders while
        /// bundles are uninitialised.
        /// </summary>
        public static void clear()
        {
            battleRoleFixDataArr = null;
            battleRoleArr = null;
        }
    }

}
