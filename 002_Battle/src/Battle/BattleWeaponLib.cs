/*
 * Loads weapon records from a text file into a static array, then looks up a weapon's action path
 * by its ID and a phase. readFixData must run first; until it does, getWeaponPathByNum finds
 * nothing and returns null. Sdk.Tools.getStrLineArrEx2 splits the text into records using the
 * markers "widget:" and "end", and each record is read by the field positions in DATA_INDEX.
 */
using UnityEngine;


namespace Battle
{
    public class Weapon
    {
        public int	    num;
        public string   name;
        public string[] path = null;
    }

    public class WeaponLib
    {
        //武器列表
        private static Weapon[] weaponArr = null;
        //武器文件中的数据结构
        public enum DATA_INDEX
        {
            NUM = 0,		//ID		
            NAME,			//武器名称
            PATH1,			//使用该武器时角色的动作
            PATH2,			//使用该武器时角色的动作
            PATH3,			//使用该武器时角色的动作
            PATH4,			//使用该武器时角色的动作
            PATH5,			//使用该武器时角色的动作
        };

        public static void readFixData(string filepath)
        {
            string str = Sdk.Tools.readTextFile(filepath);

            string[][] lines = Sdk.Tools.getStrLineArrEx2(str, "widget:", "end");

            // Each call replaces the whole array, so weapons loaded earlier are dropped.
            weaponArr = new Weapon[lines.Length];

            for (int ii = 0; weaponArr != null && ii < weaponArr.Length; ii++)
            {
                weaponArr[ii] = new Weapon();
                weaponArr[ii].path = new string[5];
                // Each record needs at least seven fields in DATA_INDEX order, or indexing throws.
                weaponArr[ii].num = Sdk.Tools.str2int(lines[ii][(int)DATA_INDEX.NUM]);
                weaponArr[ii].name = lines[ii][(int)DATA_INDEX.NAME];
                weaponArr[ii].path[0] = lines[ii][(int)DATA_INDEX.PATH1];
                weaponArr[ii].path[1] = lines[ii][(int)DATA_INDEX.PATH2];
                weaponArr[ii].path[2] = lines[ii][(int)DATA_INDEX.PATH3];
                weaponArr[ii].path[3] = lines[ii][(int)DATA_INDEX.PATH4];
                weaponArr[ii].path[4] = lines[ii][(int)DATA_INDEX.PATH5];
            }
        }

        /// <summary>
        /// Phase is 1-based: phase 1 returns path[0] and phase 5 returns path[4], while other
        /// values throw. If two weapons share a num, the first one wins.
        /// </summary>
        public static string getWeaponPathByNum(int num, int phase)
        {
            for (int ii = 0; weaponArr != null && ii < weaponArr.Length; ii++)
            {
                if (weaponArr[ii].num == num)
                {
                    return weaponArr[ii].path[phase - 1];
                }
            }
            return null;
        }

    }

}
