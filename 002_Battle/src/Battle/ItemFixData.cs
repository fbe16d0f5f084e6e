/*
 * Builds one lookup table from two sections of a text file: consumable items under "consumeItem:"
 * and cards under "card:", both ending at "end". Consumable rows are kept only when their sixth
 * column is a recovery or skill type, and they are stored with type 1. Every card row is stored
 * with type 2 along with its star and catch rates. getItemFixDataByTypeNum matches on type and
 * number together, so an item and a card may share a number, and createItem wraps the found
 * definition with an amount.
 */
using UnityEngine;
using System.Collections;
using Sdk;

namespace Battle
{
	public class ItemFixData 
	{
        public int type;
        //For item:1;
        //For card:2;
		public int num;
		public string name;
		public string iconPath;
        public Texture iconRes;
		public short[] args;
        public string note;
        public byte star;
        public byte[] catchRate;  // 每星的普通怪物捕捉
        public byte[] trainerCatchRate;//每星的特殊怪物捕捉
        public byte quality;//物品品阶
        /// <summary>
        /// Cards never set this field, so every card keeps the value 1.
        /// </summary>
        public byte range = 1;//范围取值,"0点击目标方","1全体"
	}

    public class ItemLib
    {
        /// <summary>
        /// Assigned only when at least one row was kept. If both sections are empty it stays null,
        /// and the next readFixData call parses the file again.
        /// </summary>
        static ItemFixData[] itemFixDataLib;
        public static void clear()
        {
        }
        public static void readFixData(string filepath)
        {
            if (itemFixDataLib != null) {
                return;
            }
            string content = Tools.readTextFile(filepath);

            System.Collections.ArrayList itemFixDataLibArr = new System.Collections.ArrayList();
            //{道具编号,道具名称,Icon,几个1.2,使用对象,类型,几个23,几个43,几个45,几个38,几个151(怪物图标URL)}

            string[][] strLineArr = Tools.getStrLineArrEx2(content, "consumeItem:", "end");
            for (int i = 0; strLineArr != null && i < strLineArr.Length; i++)
            {
                // Consumable rows must have at least 16 columns, since index 15 is read. The type
                // in index 5 decides whether the row is kept at all.
                byte type = Tools.str2byte(strLineArr[i][5]);
                if (type == (byte)BATTLE_ITEM_TYPE.RECOVER || type == (byte)BATTLE_ITEM_TYPE.SKILL)
                {
                    ItemFixData itemFixData = new ItemFixData();
                    // Stores category 1 here, not the type read from index 5.
                    itemFixData.type = 1;
                    itemFixData.num = Tools.str2int(strLineArr[i][0]);//物品编号
                    itemFixData.name = strLineArr[i][1];//道具名称
                    itemFixData.iconPath = strLineArr[i][2];//物品-“攻＋”字icon
                    itemFixData.args = Tools.str2ShortArr(strLineArr[i][4], true);//个数
                    itemFixData.iconRes = Tools.Load(itemFixData.iconPath, null) as Texture;
                    itemFixData.quality = Tools.str2byte(strLineArr[i][10]);//物品品阶
                    itemFixData.note = strLineArr[i][14];
                    itemFixData.range = Tools.str2byte(strLineArr[i][15]);

                    itemFixDataLibArr.Add(itemFixData);
                }
            }

            //{召唤兽编号,"召唤兽名称",召唤兽图标,类型,召唤兽头像,"星级","成长率","捕捉[普通对象1|特殊对象2]"[几个[幅值[1星][2星][3.4星][5.6星][7.8星][9星]基本捕捉|几个[幅值[1星][2星][3.4星][5.6星][7.8星][9星]特殊捕捉",召唤兽攻击距离,几个1.2,初始化生命值,物理攻击百分比,物理攻击浮动范围,魔法攻击百分比,魔法攻击浮动范围,占用卡片空间,属性,速度,生命,魔法,物攻,物防,魔攻,魔防,速度加成,生命加成,魔法加成,物攻加成,物防加成,魔攻加成,魔防加成,成长率,附注}
            strLineArr = Tools.getStrLineArrEx2(content, "card:", "end");
            for (int i = 0; strLineArr != null && i < strLineArr.Length; i++) {
                ItemFixData itemFixData = new ItemFixData();
                itemFixData.type = 2;//只有卡片
                itemFixData.num = Tools.str2int(strLineArr[i][0]);//召唤兽编号
                itemFixData.name = strLineArr[i][1];//"召唤兽名称"
                itemFixData.iconPath = strLineArr[i][2];//召唤兽图标-头像
                itemFixData.star = Tools.str2byte(strLineArr[i][5]);
                // The catch column is split on "|". The first part becomes catchRate and the
                // second, if present, becomes trainerCatchRate; with no second part
                // trainerCatchRate stays null.
                string[] stageCatchPer = Tools.splitStr(strLineArr[i][7], "|", true);
                itemFixData.quality = Tools.str2byte(strLineArr[i][10]);//卡片品阶
                if(stageCatchPer != null) {
                    itemFixData.catchRate = Tools.str2ByteArr(stageCatchPer[0], true);
                    if(stageCatchPer.Length > 1)
                        itemFixData.trainerCatchRate = Tools.str2ByteArr(stageCatchPer[1], true);
                }
                // Card rows must have at least 15 columns, since index 14 is read.
                itemFixData.note = strLineArr[i][14];
                itemFixDataLibArr.Add(itemFixData);
            }
            if (itemFixDataLibArr.Count > 0) {
                itemFixDataLib = new ItemFixData[itemFixDataLibArr.Count];
                itemFixDataLibArr.CopyTo(itemFixDataLib);
            }
        }

        /// <summary>
        /// Logs an error and returns null when nothing matches, including before the table is
        /// loaded.
        /// </summary>
        public static ItemFixData getItemFixDataByTypeNum(int type, int num) {
            for (int i = 0; itemFixDataLib != null && i < itemFixDataLib.Length; i++) {
                if (itemFixDataLib[i].type == type && itemFixDataLib[i].num == num) {
                    return itemFixDataLib[i];
                }
            }
            Debug.LogError("找不到type=" + type + ",num=" + num + "的道具");
            return null;
        }

        /// <summary>
        /// Always returns a new Item, even when no definition is found, in which case itemFixData
        /// is null.
        /// </summary>
        public static Item createItem(int type, int num, int amount)
        {
            Item item = new Item();
            item.amount = amount;
            ItemFixData itemFixData = getItemFixDataByTypeNum(type, num);
            item.itemFixData = itemFixData;
            return item;
        }
    }
}
