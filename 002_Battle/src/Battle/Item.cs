/*
 * Plays out one item use in battle as a timed state machine driven by repeated run calls. After
 * setOwner, setTarget and startPlay, run waits singTime, spawns the item effect, and waits
 * effectPlayTime. It then applies the recovery or catch to the target and waits
 * destroyDurationTime. Catch items read the owner's command result, remove a caught pet, show
 * alerts for the main role and wait catchPetDurationTime; other items go straight to the end
 * state. The end state calls owner.useItemEnd and stops the machine.
 */
using UnityEngine;
using System;
using Sdk;

namespace Battle
{
    public class Item
    {
        /// <summary>
        /// Durations in seconds, compared in run against differences of Time.time.
        /// </summary>
        private float destroyDurationTime = 1f;
        private float effectPlayTime = 1f;
        private float catchPetDurationTime = 2f;

        /// <summary>
        /// Holds one of the STATE_ codes below. run moves it through INIT, TO_TARGET and
        /// TO_DESTROY, then TO_CATCHPET for catch items, then END.
        /// </summary>
        public byte state;
        public static byte STATE_EFFECT_INIT = 0;
        public static byte STATE_EFFECT_TO_TARGET = 1;
        public static byte STATE_EFFECT_TO_DESTROY = 2;
        public static byte STATE_EFFECT_TO_CATCHPET = 3;
        public static byte STATE_END = 4;

        public int amount;
        public ItemFixData itemFixData;
        //战斗角色
        BattleRole owner;
        BattleRole itemTarget;
        
        private bool start;
        private float effectStartTime;
        private float destroyStartTime;
        /// <summary>
        /// No code in this class assigns it, so it stays 0.
        /// </summary>
        private float singTime;
        private float catchPetStartTime;
        public string alert;

        public void setOwner(BattleRole theOwner)
        {
            owner = theOwner;
        }
        public void setTarget(BattleRole target)
        {
            this.itemTarget = target;
        }

        /// <summary>
        /// Must follow setOwner and setTarget, because later states dereference both. Each call
        /// resets the state to INIT and restarts the timer.
        /// </summary>
        public void startPlay()
        {
            start = true;
            effectStartTime = Time.time;
            state = STATE_EFFECT_INIT;
        }

        /// <summary>
        /// Picks the effect number by item type and first argument, falling back to the add-HP
        /// effect when neither matches. For recovery and catch items nothing is spawned when the
        /// target's hp is 0 or less, and no item spawns anything when the effect is not found.
        /// Smoke goes to the centre of the target's team, and other effects go 0.1 above the
        /// target's body. All of them are parented under the battle root and destroyed after 2
        /// seconds.
        /// </summary>
        private void createGameObject()
        {
            int effectNum = BattleConfig.itemAddHPEffect;
            if (itemFixData.type == (int)BATTLE_ITEM_TYPE.RECOVER)
            {
                if (itemFixData.args[0] == (int)BATTLE_ITEM_RECOVER.ADD_HP)
                {
                    effectNum = BattleConfig.itemAddHPEffect;
                }
                else if (itemFixData.args[0] == (int)BATTLE_ITEM_RECOVER.ADD_MP)
                {
                    effectNum = BattleConfig.itemAddMPEffect;
                }
                else if (itemFixData.args[0] == (int)BATTLE_ITEM_RECOVER.SMOKE)
                {
                    effectNum = BattleConfig.smokeEffect;
                }
            }
            else if (itemFixData.type == (int)BATTLE_ITEM_TYPE.ATTACH)
            {
                effectNum = BattleConfig.itemCatchPetEffect;
            }
            Effect effect = EffectLib.getEffectByNum(effectNum);
            if (effect != null)
            {
                bool isShow = true;
                if (itemFixData.type == (int)BATTLE_ITEM_TYPE.RECOVER)
                {
                    if (itemTarget.hp <= 0)//人物死掉后不播
                    {
                        isShow = false;
                    }
                }
                else if (itemFixData.type == (int)BATTLE_ITEM_TYPE.ATTACH)
                {
                    if (itemTarget.hp <= 0)//死掉后不播
                    {
                        isShow = false;
                    }
                }
                if (isShow)
                {
                    if (itemFixData.type == (int)BATTLE_ITEM_TYPE.RECOVER && itemFixData.args[0] == (int)BATTLE_ITEM_RECOVER.SMOKE)
                    {
                        Vector3 itemTargetPos;
                        if (itemTarget.isFriend == true)
                        {
                            itemTargetPos = BattleData.friendTeamCenterPos;
                        }
                        else
                        {
                            itemTargetPos = BattleData.enemyTeamCenterPos;
                        }
                        GameObject go = (GameObject)GameObject.Instantiate(
                            effect.resource,
                            itemTargetPos,
                            Quaternion.identity);
                        go.AddComponent<AutoDestroy>().destroyTime = 2f;
                        go.transform.parent = Battle.battleRoot.transform;
                    }
                    else
                    {
                        GameObject go = (GameObject)GameObject.Instantiate(
                            effect.resource);
                        go.transform.position = itemTarget.getBodyObject().transform.position + new Vector3(0, 0.1f, 0);
                        go.AddComponent<AutoDestroy>().destroyTime = 2f;
                        go.transform.parent = Battle.battleRoot.transform;
                    }
                }
            }
        }

        /// <summary>
        /// Each call moves through at most one state, because the branches are exclusive, so every
        /// transition takes at least one frame.
        /// </summary>
        public void run()
        {
            if (!start)
            {
                return;
            }
            if (state == STATE_EFFECT_INIT)
            {
                // The test is strictly greater, so with singTime 0 a call in the same frame as
                // startPlay does nothing.
                if (Time.time - effectStartTime > singTime)
                {
                    createGameObject();
                    // Restarting the timer here makes effectPlayTime count from the spawn, not
                    // from startPlay.
                    effectStartTime = Time.time;
                    state = STATE_EFFECT_TO_TARGET;
                }
            }
            else if (state == STATE_EFFECT_TO_TARGET)
            {  
                if (Time.time - effectStartTime >= effectPlayTime)
                {
                    if (itemFixData.type == (int)BATTLE_ITEM_TYPE.RECOVER){
                        // A target that died before this point gets no recovery or catch, but the
                        // state still advances.
                        if (itemTarget.hp > 0){
                            itemTarget.beUseRecoverItem(owner);
                        }
                    }else if (itemFixData.type == (int)BATTLE_ITEM_TYPE.ATTACH){
                        if (itemTarget.hp > 0){
                            itemTarget.beUseCatchItem(owner);
    					}
                    }
                    destroyStartTime = Time.time;
                    state = STATE_EFFECT_TO_DESTROY;
                    // After smoke, every living role on the owner's side that lacks the SMOCKED
                    // status is set to the die state.
                    if (itemFixData.type == (int)BATTLE_ITEM_TYPE.RECOVER && itemFixData.args[0] == (int)BATTLE_ITEM_RECOVER.SMOKE)
                    {
                        for (int i = 0; i < BattleData.getInstance().soldiers.Count; i++)
                        {
                            BattleRole role = (BattleRole)BattleData.getInstance().soldiers[i];
                            //同阵营
                            if (role.isFriend == owner.isFriend && role.isLive() && !role.isInAbnormalStatus((int)ABNORMAL_STATUS.SMOCKED))
                            {
                                //这里从owner角度出发,如果另一方死亡,则全都死亡.下一回合用验证包校验
                                role.setState(BattleRole.STATE_DIE);	
                            }
                        }
                    }
                }
            }
            else if (state == STATE_EFFECT_TO_DESTROY)
            {
                if (Time.time - destroyStartTime > destroyDurationTime)
                {
                    if(itemFixData.type == (int)BATTLE_ITEM_TYPE.ATTACH){
                        // The owner's current command must hold a result for this target.
                        // Otherwise result is null and reading catchPet throws.
                        BattleResult result = owner.currCommand.getBattleResultByTargetId(itemTarget.id);
                        catchPetStartTime = Time.time;
                        if(result.catchPet){
                            // The success effect is played first because it reads the position of
                            // the target's body, which is destroyed below.
                            this.playEffect(itemTarget, BattleConfig.itemCatchPetSuccessEffect);
    						BattleData.getInstance().soldiers.Remove(itemTarget);//直接从队伍中移除
                            MGRBattleNames.getInstance().DelRole(itemTarget.getBodyObject());
                            UnityEngine.Object.Destroy(itemTarget.getBodyObject());
                            // The alert shows only when the owner's playerId equals the main
                            // role's Id and partnerId is 0.
                            if (owner.playerId == GameData.mainRole.Id && owner.partnerId == 0){                              
                                UI_Alert.ShowAlert("捕捉成功！", 1f);
                            }
                            SoundLib.playSound(Battle.getInstance().soundObj, BattleConfig.catchSound, false, 2f);
                            state = STATE_EFFECT_TO_CATCHPET;
                        }else{
                            // On a failed catch the alert text, if set, is shown under the same
                            // condition, and the item still waits catchPetDurationTime before
                            // ending.
                            if(alert != null && owner.playerId == GameData.mainRole.Id && owner.partnerId == 0){                              
                                UI_Alert.ShowAlert(alert, 1f);
                            }
                            state = STATE_EFFECT_TO_CATCHPET;
                        }
                    }else{
                        state = STATE_END;
                    }
                }
            }
            else if (state == STATE_EFFECT_TO_CATCHPET)//战斗中捕捉物品
            {
                if ((Time.time - catchPetStartTime) > catchPetDurationTime)
                {
                    state = STATE_END;
                }
            }
            else if (state == STATE_END)
            {
                // useItemEnd runs once per startPlay, because start is cleared here and later
                // calls return at the top.
                if (owner != null) {
                    owner.useItemEnd();
                    owner = null;
                }
                start = false;
            }
        }

        private void playEffect(BattleRole target, int effectNum)
        {
            Vector3 battleBodyPos = target.getBodyObject().transform.position;
            EffectLib.playEffect(effectNum, battleBodyPos, 1f);
        }

        private void playHitEffect(BattleRole target)
        {
        }
    }
}
