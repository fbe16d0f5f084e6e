/*
 * Plain data holder for one role type/num pair, filled by BattleRoleLib.addRoleFixData: names,
 * prefab paths, scale values, model data and the loaded prefab.
 */
using System;
using UnityEngine;
namespace Battle
{
    public class BattleRoleFixData
    {
        public int type;
        public int num;
        public String name;
        public String parentPath;
        public String path;
        public String facePath;
        public bool bigSelectRect;
        public float atkDistanceOffset;
        public float scale;
        public float eliteScale;

        public Model model;
        public GameObject resource;
    }
}
