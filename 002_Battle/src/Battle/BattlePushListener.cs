/*
 * Dispatches server push messages for the battle layer by their TcpAct code. It returns true when
 * a push was handled and false for any act it does not handle. A team-data push removes any
 * earlier "BattleRoot" object and loads the config and the JSON payload into the BattleData
 * singleton. It then either builds an interactive battle scene with a Battle component or hands
 * the data to the game's automatic battle. Later pushes (commands, buffs, fighter order, HP/MP,
 * round results) go to the live Battle instance, so most of them only take effect once that
 * component exists.
 */
using UnityEngine;
using TinyJSON;
using System;

namespace Battle
{
    public class BattlePushListener : Sdk.PushListener
    {
        public BattlePushListener()
        {

        }

        public override bool PushResultDo(ref Sdk.PushListener.PushResult pushResult)
        {
            if (pushResult.act == TcpAct.ACT_CONNECT)
            {
                Sdk.Print.printString("已成功使用TCP连接连上游戏服务器\r\nsessionId=" + GameData.sessionId);
                return true;
            }
            else if (pushResult.act == TcpAct.ACT_REPLAY)
            {
                // Replays need no live Battle instance, so this push is always reported as
                // handled.
                Battle.battleReplay(pushResult.strData, false);
                return true;
            }
            else if (pushResult.act == TcpAct.ACT_TEAM_DATA)
            {
                Sdk.Print.printWarning("队伍数据=" + pushResult.strData);

                // DestroyImmediate removes the old root at once, whereas Destroy would wait until
                // the end of the frame, so two objects named BattleRoot never exist side by side
                // while the new one is built.
                GameObject oldBattleRootObj = GameObject.Find("BattleRoot");

                if (null != oldBattleRootObj)
                {
                    UnityEngine.Object.DestroyImmediate(oldBattleRootObj);
                }

                // The net sender is created only on the first team-data push and registered with
                // the main-thread handler; later pushes reuse the existing one.
                if (null == Net.netSender)
                {
                    Net.netSender = new Sdk.NetSender();
                    MainThreadHandler.GetInstance().RegisterNetSender(Net.netSender);
                }

                // The config is loaded again on every team-data push, before the scene is created
                // from BattleConfig.battleRootResource further down.
                BattleConfig.readConfigData("data/battlecfg.txt");
                // The parsed payload stays on the BattleData singleton. Keys 27, 29, 24 and 57 are
                // cast here with no try block, unlike key 34 below.
                BattleData.getInstance().battleRoleDataFromNet = JSON.Load(pushResult.strData);
                int _battleType = (int)BattleData.getInstance().battleRoleDataFromNet["27"];
                int _storyNum = (int)BattleData.getInstance().battleRoleDataFromNet["29"];

                //测试取出的battle id
                BattleData.getInstance().battleId = (long)BattleData.getInstance().battleRoleDataFromNet["24"];

                //战斗指令开关
                JSONObject commandSwitchJsonData = BattleData.getInstance().battleRoleDataFromNet.optJsonData("47");

                //宠物指令开关
                JSONObject petCommandSwitchJsonData = BattleData.getInstance().battleRoleDataFromNet.optJsonData("56");

                //是否捕捉教学
                int _is_catch_teach = (int)BattleData.getInstance().battleRoleDataFromNet["57"];

                // **** 设置是否是战斗回放 ****
                Battle.isReplay = false;

                //设置是否是捕捉教学
                Battle.isCatchTeach = (_is_catch_teach == 1) ? true : false;

                // Battle types below 4 get the full interactive scene. Any other value, for
                // example 4 or 5, goes to the non-interactive automatic battle in the else branch,
                // which parses the payload a second time.
                if (_battleType < 4)
                {
                    //设置战场id
                    Battle.fieldId = (int)BattleData.getInstance().battleRoleDataFromNet["25"];                    

                    //设置默认战斗回合数                                        
                    Battle.turnCount = 1;

                    //设置战斗类型
                    Battle.battleType = _battleType;

                    Battle.storyNum = _storyNum;

                    // turnCount was set to 1 just before, so if reading key 34 throws, the empty
                    // catch keeps that default; for example, a payload without a usable key 34
                    // starts at round 1.
                    try
                    {
                        //设置战斗回合数
                        Battle.turnCount = (int)BattleData.getInstance().battleRoleDataFromNet["34"];
                    }
                    catch (Exception)
                    {

                    }                    

                    Sdk.Print.printWarning("战斗id=" + BattleData.getInstance().battleId);
                    Sdk.Print.printString("战斗队伍数据=" + pushResult.strData);

                    //进行战斗
                    GameObject battleRootObj = (GameObject)UnityEngine.Object.Instantiate(BattleConfig.battleRootResource);
                    // The root is placed at the world origin and given the name that the
                    // GameObject.Find at the start of the next team-data push looks for.
                    battleRootObj.transform.position = Vector3.zero;
                    battleRootObj.name = "BattleRoot";
                    // battleRoot is assigned before AddComponent because Unity runs the new
                    // component's Awake inside AddComponent on an active object, so the static
                    // field is already set by then.
                    Battle.battleRoot = battleRootObj;

                    //挂载战斗组件
                    battleRootObj.AddComponent<Battle>();

                    // These calls go through Battle.getInstance(), so they come after the
                    // component is added, using the switch data read from keys 47 and 56 earlier.
                    Battle.getInstance().setCommandSwitch(commandSwitchJsonData);

                    Battle.getInstance().setPetCommandSwitch(petCommandSwitchJsonData);

                    Battle.getInstance().needRecoverCamera = true;
                    Sdk.Print.printString("进入战斗");


                }
                else
                {
                    Sdk.Print.printWarning("简易战斗id=" + BattleData.getInstance().battleId);
                    Sdk.Print.printString("进行无交互简易战斗");

                    //进行简易战斗
                    Games.Game.GetInstance().AutoBattleTeamData(JSON.Load(pushResult.strData));
                }

                return true;
            }
            else if (pushResult.act == TcpAct.ACT_COMMAND)
            {
                if (null != Battle.getInstance())
                {
                    JSONObject jsonObject = JSON.Load(pushResult.strData);
                    // Key 1 of the command payload is read as the time shown on the sand timer.
                    int time = (int)jsonObject["1"];
                    Battle.getInstance().showSandTimer(time, false);

                    return true;
                }
            }
            else if (pushResult.act == TcpAct.ACT_ALLOW_NEXT_TURN)
            {
                if (null != Battle.getInstance())
                {
                    Battle.getInstance().nextTurn();

                    return true;
                }
            }
            else if (pushResult.act == TcpAct.ACT_BUFF_RESULT)
            {
                if (null != Battle.getInstance())
                {
                    JSONObject jsonObject = JSON.Load(pushResult.strData);
                    // The buff result is stored before the state changes to STATE_BUFF, so the
                    // data is in place when that state is handled.
                    Battle.getInstance().setBuffExecResult(jsonObject);

                    Battle.getInstance().setState(Battle.STATE_BUFF);

                    Sdk.Print.printWarning("执行buff结果数据=" + pushResult.strData);
                    return true;
                }
            }
            else if (pushResult.act == TcpAct.ACT_REDUCE_BUFF)
            {
                if (null != Battle.getInstance())
                {
                    Sdk.Print.printWarning("去除buff数据=" + pushResult.strData);
                    JSONObject jsonObject = JSON.Load(pushResult.strData);
                    Battle.getInstance().setReduceBuffResult(jsonObject);

                    return true;
                }
            }
            else if (pushResult.act == TcpAct.ACT_FIGHT_ORDER)
            {
                if (null != Battle.getInstance())
                {
                    Sdk.Print.printWarning("战斗排序分组数据=" + pushResult.strData);
                    JSONObject jsonObject = JSON.Load(pushResult.strData);
                    Battle.getInstance().setFighterOrder(jsonObject);
                    return true;
                }
            }
            else if (pushResult.act == TcpAct.ACT_HPMP_LEFT)
            {
                if (null != Battle.getInstance())
                {
                    JSONObject jsonObject = JSON.Load(pushResult.strData);
                    Battle.getInstance().setRolesLeftHPMP(jsonObject);
                    Sdk.Print.printWarning("当前回合剩余HPMP=" + pushResult.strData);
                    return true;
                }
            }
            else if (pushResult.act == TcpAct.ACT_FIGHT_RESULT)
            {
                if (null != Battle.getInstance())
                {
                    JSONObject jsonObject = JSON.Load(pushResult.strData);
                    // The round's commands and results are stored before the state changes to
                    // STATE_BATTLE, in the same order as the buff branch.
                    Battle.getInstance().setFighterCmdAndResult(jsonObject);

                    Battle.getInstance().setState(Battle.STATE_BATTLE);
                    Sdk.Print.printWarning("当前回合战斗结果=" + pushResult.strData);
                    return true;
                }
            }
            else if (pushResult.act == TcpAct.ACT_BATTLE_END)
            {
                // Settlement is forwarded to the game whether or not a Battle instance exists.
                // Only with one is the returned object kept as client result data and battleEnd
                // run on a freshly parsed copy of the payload.
                if (null != Battle.getInstance())
                {
                    Sdk.Print.printWarning("服务端结算数据=" + pushResult.strData);
                    JSONObject jsonObject = Battle.sendDataToGame(JSON.Load(pushResult.strData));
                    Battle.getInstance().setClientResultData(jsonObject);

                    Battle.getInstance().battleEnd(JSON.Load(pushResult.strData));
                    return true;
                }
                else
                {
                    //发送数据通知游戏服务器
                    Battle.sendDataToGame(JSON.Load(pushResult.strData));
                    return true;
                }
            }
            else if (pushResult.act == TcpAct.ACT_BATTLE_ESCAPE)
            {
                // An escape settlement is only forwarded; the Battle instance is never touched.
                Sdk.Print.printWarning("逃跑服务端结算数据=" + pushResult.strData);
                //发送数据通知游戏服务器
                Battle.sendDataToGame(JSON.Load(pushResult.strData));
                return true;
            }
            else if (pushResult.act == TcpAct.ACT_COMMAND_SWITCH)
            {
                // Switch pushes are reported as handled even when no battle is running or the
                // payload is null or empty; in those cases they are only logged.
                Sdk.Print.printWarning("战斗指令开关=" + pushResult.strData);
                //设置战斗指令开关
                if (null != Battle.getInstance() && null != pushResult.strData && !pushResult.strData.Equals(""))
                {
                    Battle.getInstance().setCommandSwitch(JSON.Load(pushResult.strData));
                }

                return true;
            }
            else if (pushResult.act == TcpAct.ACT_PET_COMMAND_SWITCH)
            {
                Sdk.Print.printWarning("宠物战斗指令开关=" + pushResult.strData);
                //设置宠物战斗指令开关
                if (null != Battle.getInstance() && null != pushResult.strData && !pushResult.strData.Equals(""))
                {
                    Battle.getInstance().setPetCommandSwitch(JSON.Load(pushResult.strData));
                }

                return true;
            }
            else if (pushResult.act == TcpAct.ACT_ADD_BUFF)
            {
                Sdk.Print.printWarning("服务端推送给角色加buff=" + pushResult.strData);                                

                if (null != Battle.getInstance())
                {
                    JSONObject jsonObject = JSON.Load(pushResult.strData);
                    // The payload is read as an array of role id and buff id by index.
                    Battle.getInstance().addBuffToRole((int)jsonObject[0], (int)jsonObject[1]);

                    return true;
                }
            }
            else if (pushResult.act == TcpAct.ACT_CHAT)
            {
                // Chat text is passed on raw without JSON parsing, and unlike the other battle
                // pushes it is reported as handled even without a Battle instance.
                Sdk.Print.printWarning("服务端推送AI对话=" + pushResult.strData);
                if (null != Battle.getInstance())
                {
                    Battle.getInstance().setChatMsg(pushResult.strData);
                }
                return true;
            }
            // Reached for unmatched acts, and also for battle-only acts that arrive while
            // Battle.getInstance() is null.
            return false;
        }
    }
}
