/*
 * Keeps a table of visual effect prefabs and spawns copies of them in the battle scene.
 * readFixData reads number, name and path for each record between "data:" and "dataEnd" and loads
 * every prefab at once, logging an error when the load yields null. getEffectByNum returns the
 * first entry with a matching number and reloads its prefab if the reference is missing, so clear
 * can drop prefab references without losing the table. playEffect builds on that lookup to
 * instantiate a copy at a position under the battle root.
 */
using UnityEngine;
using Sdk;

namespace Battle
{
	public class Effect 
	{
		public int num;
		public string name;
		public string path;
        public GameObject resource;
	}
    public class EffectLib
    {
        private static Effect[] effectArr;

        public enum DATA_INDEX{
            NUM,
            NAME,
            PATH,
        }

        /// <summary>
        /// Drops only the prefab references. The entries and effectArr remain, so readFixData still
        /// returns early and later lookups reload prefabs when asked.
        /// </summary>
        public static void clear()
        {
            for (int i = 0; effectArr != null && i < effectArr.Length; i++) {
                if (effectArr[i].resource != null) {
                    effectArr[i].resource = null;
                }
            }
        }

        public static void readFixData(string filepath)
        {
            if (effectArr != null) {
                return;
            }
            string content = Tools.readTextFile(filepath);
            string[][] dataArr = Tools.getStrLineArrEx2(content, "data:", "dataEnd");
            effectArr = new Effect[dataArr.Length];
            for (int i = 0; effectArr != null && i < effectArr.Length; i++) {
                effectArr[i] = new Effect();
                effectArr[i].num = Tools.str2int(dataArr[i][(int)DATA_INDEX.NUM]);
                effectArr[i].name = dataArr[i][(int)DATA_INDEX.NAME];
                effectArr[i].path = dataArr[i][(int)DATA_INDEX.PATH];
                effectArr[i].resource = (GameObject)Tools.Load(effectArr[i].path);
                if (effectArr[i].resource == null)
                {
                    Debug.LogError("data/effect.txt配置的" + effectArr[i].path + "不存在!");
                }
            }
        }

        /// <summary>
        /// A lookup on a cleared entry loads the prefab again from its path before returning it.
        /// </summary>
        public static Effect getEffectByNum(int num)
        {
            for (int i = 0; effectArr != null && i < effectArr.Length; i++) {
                if (effectArr[i].num == num) {
                    if (effectArr[i].resource == null)
                    {
                        effectArr[i].resource = (GameObject)Tools.Load(effectArr[i].path);
                        if (effectArr[i].resource == null)
                        {
                            Debug.LogError("载入特效预设失败" + effectArr[i].path + "=" + effectArr[i].resource);
                        }
                    }
                    return effectArr[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Effect number 0 means no effect and returns before any lookup. The copy is scaled evenly
        /// only when scale differs from 1, and otherwise keeps the prefab's scale. It gets
        /// AutoDestroy and a LookCamera aimed at the current battle camera.
        /// </summary>
        public static void playEffect(int effectNum,Vector3 pos, float scale = 1)
        {
            if (effectNum == 0) {
                return;
            }
            Effect effect = null;
            effect = getEffectByNum(effectNum);
            if(effect != null) {
                GameObject effectGo = (GameObject)GameObject.Instantiate(effect.resource, pos, Quaternion.identity);
                if (scale != 1) {
                    effectGo.transform.localScale = new Vector3(scale, scale, scale);
                }
                effectGo.AddComponent<AutoDestroy>();
                effectGo.AddComponent<LookCamera>().lookCamera = Battle.getInstance().currBattleCamera;
                // Setting parent keeps the world position, so the copy stays at pos after being
                // placed under the battle root.
                effectGo.transform.parent = Battle.battleRoot.transform;
            }
        }
    }
}
