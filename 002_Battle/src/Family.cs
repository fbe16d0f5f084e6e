/*
 * Holds one family's client-side state together with static tables that describe every family.
 * ReadFileData has to run once before anything else, because it parses the text data files into
 * static dictionaries and arrays: levels, functions, liveness, blessing, beast and monster
 * rewards, buildings and skills, and the bless boss. A family's own state comes either from
 * CreateFamily for a new family or from setDataByJson, which passes slices of a server JSON array
 * to the member, proposer, building, skill and note parsers. Getters then combine the per-instance
 * levels in _buildingLv and _skillLv with the static rows to produce limits, costs, effects and
 * description text. Two static methods place the bless boss NPC on the family map or remove it.
 */
using System.Collections.Generic;
using System.Text;
using Games;
using TinyJSON;
using UnityEngine;
using Sdk;
public class Family
{
        #region
        /// <summary>
        /// One family member as parsed by AddHomeBoy. Because this is a struct, every read from
        /// homeboys or GetHomeboyByID yields a copy, so a change only sticks if it is written back
        /// into the array element.
        /// </summary>
        public struct Homeboy
        {
            public int id;
            public int num;
            public string name;
            public int lv;
            public int id_FamilyPosition;
            public int contribution;
            public bool isOnLine;
            public long time_lastLogin;
            public bool isInFamilyMap;
            public byte sex;
            public int vipLv;

            /// <summary>
            /// Position 0 gives the member title and 1 gives the deputy title. Any other value,
            /// including the 2 that AddHomeBoy treats as the leader, gives the leader title.
            /// </summary>
            public string FamilyPosName
            {
                get { return id_FamilyPosition == 0 ? "族员" : id_FamilyPosition == 1 ? "副族长" : "族长"; }
            }

            /// <summary>
            /// Builds the ranking key from position × 10,000,000, plus 1,000,000 when online, plus
            /// contribution × 10, plus level. Example: an online deputy (position 1) with
            /// contribution 50 and level 30 scores 10,000,000 + 1,000,000 + 500 + 30 = 11,000,530.
            /// </summary>
            public long GetSortValue()
            {
                int value = 0;
                if (isOnLine)
                    value = 1000000;
                value += id_FamilyPosition * 10000000 + contribution * 10 + lv;
                return value;
            }
        }

        /// <summary>
        /// A pending join application parsed by AddProposer. Its sort key is time_apply exactly as
        /// received.
        /// </summary>
        public struct Proposer
        {
            public int id;
            public string name;
            public int lv;
            public long time_apply;
            public int vipLv;
            public int profession;

            public long GetSortValue()
            {
                return time_apply;
            }
        }
 
        /// <summary>
        /// One row of family_building.txt. costRes and valLimit are per-level arrays with level 1
        /// at index 0. desc holds 'x' placeholders that GetBuildingDesc replaces and
        /// GetBuildingDescWords splits on.
        /// </summary>
        public class FamilyBuildingInfo
        {
            public int iType;
            public int openLv;
            public int[] valLimit;
            public int[] costRes;
            public string name;
            public string desc;
        }

        /// <summary>
        /// One row of family_skill.txt. openLv is compared against the level of the FBT_SKILL
        /// building, not the family level. valEffect holds one percentage per skill level, with
        /// level 1 at index 0.
        /// </summary>
        public class FamilySkillInfo
        {
            public int iType;
            public int openLv;
            public int[] valEffect;
            public int[] costRes;
            public string name;
            public string desc;
            public string iconPath;
        }
        #endregion
        /// <summary>
        /// One row of the function: section in family.txt, keyed by id in dcFmoc and read by
        /// CheckMouldIsOpen to decide whether a family function is usable.
        /// </summary>
        private class FamilyMouldOpenCondition
        {
            public int id;
            public string name;
            public int qID; //条件ID   0：  low权限可用    1：家族等级
            public int qNum; //如果是等级，是等级的意思
        }
        //活跃度相关数据（主界面上方活跃度列表）
        public class LivenessListData
        {
            /// <summary>
            /// id and iMax both come from a single "id,max" column of a livenessList row. Rows are
            /// stored in dcLld keyed by that id.
            /// </summary>
            public int id;
            public int iLiveness;
            public int iOpenLv;
            public int iMax;
            public string strDesc;
        }
        //操作完成后获得奖励？
        public class LivenessRewardData
        {
            //分别需要的活跃度
            public int needLiveness;
            //对应的奖励list
            public List<SingleRewardData> reward;
        }
        //奖励内容
        public class SingleRewardData
        {
            /// <summary>
            /// A four-field entry fills bind, type, number and count. A two- or three-field entry
            /// fills type and count, and sets money for type 2 and merit for type 13. The
            /// constructor zeroes every field, so anything not filled stays 0 or false.
            /// </summary>
            public byte bind;
            public byte type;
            public bool money;
            public bool merit;
            public int number;
            public int count;
            public int ex1;
            public int ex2;
            public SingleRewardData()
            {
                bind = 0;
                type = 0;
                money = false;
                merit = false;
                number = 0;
                count = 0;
                ex1 = 0;
                ex2 = 0;
            }
        }

        //离线活动文本相关数据
        public class ActivityTextData
        {
            /// <summary>
            /// Filled from an activity: row. Note the column order: name comes from column 2 and
            /// max from column 3, although max is declared before name here.
            /// </summary>
            public int actId;
            public int mouldId;
            public int max;
            public string name = string.Empty;
            public string openTime = string.Empty;
        }

        public class BlessAward
        {
            /// <summary>
            /// One bless_award row. type and value come from a single "type,value" column.
            /// GetBlessAwareById finds a row by its list position, not by this id.
            /// </summary>
            public int id;
            public string name;
            public int type;
            public int value;
            public int[] award;
        }
        public class BeastAward
        {
            /// <summary>
            /// One beast_award row. money holds the two numbers from a comma-separated column, and
            /// item keeps its column as raw text.
            /// </summary>
            public int lv;
            public int cost;
            public int id;
            public int[] money;
            public string item;
        }

        public class MonsterRefreshInfo
        {
            /// <summary>
            /// One monster_refresh_info row, keyed by rank in dcMonsterRefreshInfo. openlv is the
            /// skill level a caller must reach before CheckMonsterIsMaxQuality counts this rank.
            /// </summary>
            public int rank;
            public int openlv;
            public int rate;
            public int plotid;
            public int money;
            public int merit;
            public string model;
            public float scale;
            /// <summary>
            /// Each '|'-separated group of the item column adds one ItemAwardInfo built from four
            /// comma fields: bind, type, id and count.
            /// </summary>
            public List<ItemAwardInfo> item = new List<ItemAwardInfo>();
        }

        public class ItemAwardInfo
        {
            public int bind;
            public int type;
            public int id;
            public int count;
        }

        /// <summary>Homeboy.id_FamilyPosition and Role.PositionFamily: 0 a member, 1 a deputy (else the leader).</summary>
        public enum PositionEnum { PositionEnum_Ordinary = 0, PositionEnum_Vice = 1 }

        private class MonsterRefreshPrice
        {
            /// <summary>
            /// An inclusive range min..max of refresh counts that costs price. A max of -1 in the
            /// file is stored as int.MaxValue, which makes the range open-ended.
            /// </summary>
            public int min;
            public int max;
            public int price;
        }

        //建筑
        public enum FamilyBuildingType
        {
            /// <summary>
            /// Values are used directly as indexes into _buildingLv, which is sized to the number
            /// of values (nine, 0 to 8). Rows of dcFamilyBuildingInfo are keyed by the iType column
            /// cast to this enum.
            /// </summary>
            FBT_NONE = 0,
            FBT_SHOP = 1,
            FBT_SPRING = 2,       //温泉
            FBT_POPULATION = 3,
            FBT_PET = 4,      //神兽
            FBT_SKILL = 5,        //祭堂
            FBT_TASK = 6,      //议事堂
            FBT_TRIALS = 7,     //试炼
            FBT_ARENA = 8,      //家族竞技场
        }

        //祭堂技能
        public enum FamilySkillType
        {
            /// <summary>
            /// Row i of family_skill.txt becomes type i + 1, so the file's row order defines these
            /// values. _skillLv is sized to the seven values and indexed by them.
            /// </summary>
            FST_NONE = 0,
            FST_MAMMOM = 1,       //财神
            FST_SHOP = 2,     //商神
            FST_BLESS = 3,     //摇钱树
            FST_HUNTING = 4,      //打猎
            FST_GUARD = 5,     //护卫
            FST_TACTRCS = 6,      //战技
        }

        public enum LivenessListEnum
        {
            LLE_LOGIN_GAME = 1,
            LLE_ONLINE_TIME = 2,
            LLE_FAMILY_CHAT = 3,
            LLE_FAMILY_WELFARE = 4,
            LLE_FAMILY_BLESS = 5,
            LLE_FAMILY_TASK = 6,
            LLE_CHALLENGE = 7,
            LLE_HELP_OTHERS = 8,
            LLE_FAMILY_ADVENTURE = 9,
            LLE_FAMILY_RIDDLE = 10,
            LLE_FAMILY_REFRESH_TASK = 11,
        }
        /// <summary>
        /// Prefix written into the log text by AddCapital and into the warning from ReadFileData.
        /// </summary>
        const string TAG = "Family ";
        #region 家族建筑、技能

        /// <summary>
        /// Applications in the order they were added. Nothing rejects duplicate ids, and
        /// DeleteProposer removes only the first match.
        /// </summary>
        public List<Proposer> listProposers = new List<Proposer>();
        /// <summary>
        /// Static tables shared by every Family instance and filled by ReadFileData. A later file
        /// row with the same key replaces the earlier one.
        /// </summary>
        public static Dictionary<FamilyBuildingType, FamilyBuildingInfo> dcFamilyBuildingInfo = new Dictionary<FamilyBuildingType, FamilyBuildingInfo>();
        public static Dictionary<FamilySkillType, FamilySkillInfo> dcFamilySkillInfo = new Dictionary<FamilySkillType, FamilySkillInfo>();
        /// <summary>
        /// Function open conditions keyed by function id. CheckMouldIsOpen reports any id not
        /// present here as not open.
        /// </summary>
        private static Dictionary<int, FamilyMouldOpenCondition> dcFmoc = new Dictionary<int, FamilyMouldOpenCondition>();

        //活跃度相关
        public static Dictionary<int, LivenessListData> dcLld = new Dictionary<int, LivenessListData>();

        /// <summary>
        /// Keyed by column 0 of a livenessReward row. Each value is the list of reward tiers from
        /// that row, each tier carrying its own liveness threshold.
        /// </summary>
        public static Dictionary<int, List<LivenessRewardData>> dcLrd = new Dictionary<int, List<LivenessRewardData>>();

        /// <summary>
        /// Appended in file order. Only the once-guard in ReadFileData keeps rows from being added
        /// twice.
        /// </summary>
        public static List<ActivityTextData> listActTxtData = new List<ActivityTextData>();
        private static List<BlessAward> _listBlessAward = new List<BlessAward>();
        private static List<BeastAward> _listBeastAward = new List<BeastAward>();
        public static Dictionary<int, MonsterRefreshInfo> dcMonsterRefreshInfo = new Dictionary<int, MonsterRefreshInfo>();
        private static List<MonsterRefreshPrice> _listMonsterRefreshPrice = new List<MonsterRefreshPrice>();
        /// <summary>
        /// Set only after every file has been parsed. Any later call to ReadFileData then returns
        /// early, so the lists that append are filled only once.
        /// </summary>
        private static bool s_readOnce = false;

        //建筑等级
        private int[] _buildingLv = new int[System.Enum.GetValues(typeof(FamilyBuildingType)).Length];

        //技能等级
        private int[] _skillLv = new int[System.Enum.GetValues(typeof(FamilySkillType)).Length];
        #endregion

        #region 家族基本数据
        #region 成员变量
        private int _id;
        private string _name;
        private int _lv;
        private int _exp;
        private string _name_Master;
        private long _last_loginTime;
        /// <summary>
        /// Derived from the family level through GetFamily_MaxDeputyMaster. Both CreateFamily and
        /// setDataByJson recompute it after setting the level.
        /// </summary>
        private int _max_deputyMaster;
        private string _weixin;
        private string _QQ;
        private string _inNote;
        private string _outNote;
        private int _capital;
        private int _totalFamilyLiveness;
        private int _facWish;
        private int _callNum;
        /// <summary>
        /// Converted from the server's Java-style time by setDataByJson before it is stored.
        /// </summary>
        public long CallTime;
        /// <summary>
        /// Members in insertion order. It is null until the first AddHomeBoy, and it is replaced by
        /// a new array on every add or remove.
        /// </summary>
        public Homeboy[] homeboys;
        #endregion

        #region 可读取变量
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            // Never returns null; an unset name reads as an empty string.
            get { return _name == null ? string.Empty : _name; }
            set { _name = value; }
        }

        public int LV
        {
            get { return _lv; }
            set { _lv = value; }
        }

        public int Exp
        {
            get { return _exp; }
            set { _exp = value; }
        }

        public string Name_Master
        {
            get { return _name_Master; }
            set { _name_Master = value; }
        }

        public long Last_loginTime
        {
            get { return _last_loginTime; }
            set { _last_loginTime = value; }
        }

        public int Max_deputyMaster
        {
            get { return _max_deputyMaster; }
            set { _max_deputyMaster = value; }
        }

        /// <summary>
        /// The result is the population building's valLimit at the family level LV, not at the
        /// population building's own level. Past the end of the table, the last entry applies (see
        /// GetBuildingLimit).
        /// </summary>
        public int Max_Homeboy
        {
            get
            {
                int max = 20;
                max = GetBuildingLimit(FamilyBuildingType.FBT_POPULATION, LV);
                return max;
            }
        }

        /// <summary>
        /// Counts the entries of homeboys, or 0 before any member has been added.
        /// </summary>
        public int Cur_Homeboy
        {
            get
            {
                if (homeboys != null)
                    return homeboys.Length;
                return 0;
            }
        }

        public string Weixin
        {
            get { return _weixin; }
            set { _weixin = value; }
        }

        public string QQ
        {
            get { return _QQ; }
            set { _QQ = value; }
        }

        public string InNote
        {
            get { return _inNote; }
            set { _inNote = value; }
        }

        public string OutNote
        {
            get { return _outNote; }
            set { _outNote = value; }
        }

        public int Capital
        {
            get { return _capital; }
            set { _capital = value; }
        }

        public int TotalFamilyLiveness
        {
            get { return _totalFamilyLiveness; }
            set { _totalFamilyLiveness = value; }
        }

        /// <summary>
        /// The setter clamps the value to the blessing cap for the current LV, so LV must be set
        /// first; setDataByJson does this by writing _lv before FacWish. Example: with a cap of 300
        /// at this level, setting 450 stores 300.
        /// </summary>
        public int FacWish
        {
            get { return _facWish; }
            set
            {
                _facWish = value;
                if (_facWish > GetBlessingValueByLv(LV))
                    _facWish = GetBlessingValueByLv(LV);
            }
        }

        public int CallNum
        {
            get { return _callNum; }
            set { _callNum = value; }
        }
        private int[][] familyTaskData;
        public int[][] FamilyTaskData
        {
            get { return familyTaskData; }
            set { familyTaskData = value; }
        }

        private int refreshFamilyTaskCount;

        public int RefreshFamilyTaskCount
        {
            get { return refreshFamilyTaskCount; }
            set { refreshFamilyTaskCount = value; }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Adds a signed amount to Capital and logs the before and after values through SysLog
        /// under act and actType. A zero amount returns without logging. A positive add that
        /// overflows int past its maximum wraps negative and is then set to 1,999,999,999. A
        /// subtraction that goes below zero is clamped to 0, e.g. 100 plus -250 gives 0.
        /// </summary>
        public void AddCapital(int add, int act, int actType, string tag)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("(" + TAG + ")" + tag + "：改变家族资源[" + add + "]，改变前家族资源[" + Capital + "]，");
            if (0 == add)
                return;
            Capital += add;
            if (add > 0)
            {
                if (Capital < 0)
                    Capital = 1999999999;
            }
            else
            {
                if (Capital < 0)
                    Capital = 0;
            }

            builder.Append("改变后家族资源[" + Capital + "]\t\n");
            SysLog.AddSysLog("改变家族资源", act, actType, builder.ToString());
        }

        /// <summary>
        /// Builds a level-1 family for role, with role as its only member. The deputy cap and the
        /// building rows come from the static tables, so ReadFileData must already have run.
        /// </summary>
        public static Family CreateFamily(Role role)
        {
            Family family = new Family();
            family.Id = role.FamilyId;
            family.Name = role.FamilyName;
            family.Name_Master = role.Name;
            family.LV = 1;
            family.Exp = 0;
            family.Max_deputyMaster = Family.GetFamily_MaxDeputyMaster(family.LV);
            family.InNote = string.Empty;
            family.OutNote = string.Empty;
            family.QQ = string.Empty;
            family.Weixin = string.Empty;
            family.Capital = 0;
            // Each pair is [building type, level], so types 1 to 4 (shop, spring, population, pet)
            // start at level 1 and every other building stays at 0.
            JSONObject jsonBuilding = JSON.Load("[[1,1],[2,1],[3,1],[4,1]]");
            family.SetBuildingJsonData(jsonBuilding);
            //加入自己
            Family.Homeboy homeboy;
            homeboy = new Family.Homeboy
            {
                id = role.Id,
                lv = role.Lv,
                name = role.Name,
                sex = role.Sex,
                vipLv = role.VipLv,
                isOnLine = true,
                isInFamilyMap = true,
                id_FamilyPosition = role.PositionFamily,
                contribution = 0,
            };
            // The creator's position is copied from role.PositionFamily; it is not forced to
            // leader here.
            family.AddHomeBoy(homeboy);
            return family;
        }

        /// <summary>
        /// Each note is a JSON array whose element 0 is a Java-style timestamp. That element is
        /// converted in place with Sdk.Tools.JavaTimeToUnityTime before the note is inserted, so
        /// the sort compares converted times. After all inserts the whole list is sorted newest
        /// first. Null input leaves the list unchanged.
        /// </summary>
        public void SetFactionNoteData(JSONObject jsonObject)
        {
            if (jsonObject == null) return;

            for (int i = 0; i < jsonObject.Count; i++)
            {
                long id_CostLiveness = Sdk.Tools.JavaTimeToUnityTime((long)jsonObject[i][0]);
                jsonObject[i][0] = JSON.MakeVariant(id_CostLiveness);
                AddFactionNoteFront(jsonObject[i]);
            }
            listFactionNote.Sort(SortFactionNoteByTime);
        }

        /// <summary>
        /// The operands are reversed (r against l), so larger element-0 times sort first, giving
        /// newest-first order.
        /// </summary>
        private int SortFactionNoteByTime(JSONObject left, JSONObject right)
        {
            long l = (long)left[0];
            long r = (long)right[0];
            return r.CompareTo(l);
        }

        /// <summary>
        /// Notes kept newest first. AddFactionNoteFront inserts at index 0, which keeps that order
        /// for a new note without re-sorting.
        /// </summary>
        public List<JSONObject> listFactionNote = new List<JSONObject>();

        public void AddFactionNoteFront(JSONObject jsonObject)
        {
            if (null == listFactionNote)
                listFactionNote = new List<JSONObject>();
            listFactionNote.Insert(0, jsonObject);
        }

        /// <summary>
        /// jsonObject slots are read as follows: 0 basic info, 1 members, 2 proposers, 3 building
        /// [type, level] pairs, 4 skill [type, level] pairs, 5 notes. Members and proposers are
        /// appended to what the instance already holds. role is passed on so AddHomeBoy can update
        /// the main role's own position.
        /// </summary>
        public void setDataByJson(JSONObject jsonObject, Role role)
        {
            if (jsonObject != null)
            {
                // Basic-info positions: 0 name, 1 level, 2 exp, 4 and 5 notes, 6 capital, 7 total
                // liveness, 8 wish, 9 call count, 10 and 11 contact strings, 14 call time.
                // Positions 3, 12 and 13 are not read. Null notes and contacts become empty
                // strings.
                JSONObject jsonArray = jsonObject[0];
                _name = (string)jsonArray[0];
                _lv = (int)jsonArray[1];
                _exp = (int)jsonArray[2];
                _inNote = jsonArray[4] == null ? string.Empty : (string)jsonArray[4];
                _outNote = jsonArray[5] == null ? string.Empty : (string)jsonArray[5];
                _capital = (int)jsonArray[6];
                TotalFamilyLiveness = (int)jsonArray[7];
                // Goes through the FacWish setter, so the value is clamped to the blessing cap of
                // the level just written to _lv two lines earlier.
                FacWish = (int)jsonArray[8];
                CallNum = (int)jsonArray[9];
                _weixin = jsonArray[10] == null ? string.Empty : (string)jsonArray[10];
                _QQ = jsonArray[11] == null ? string.Empty : (string)jsonArray[11];

                CallTime = Sdk.Tools.JavaTimeToUnityTime((long)jsonArray[14]);
                _max_deputyMaster = GetFamily_MaxDeputyMaster(_lv);

                jsonArray = jsonObject[1];
                if (jsonArray != null)
                {
                    for (int i = 0; i < jsonArray.Count; i++)
                    {
                        AddHomeBoy(jsonArray[i], role);
                    }
                }

                jsonArray = jsonObject[2];
                if (jsonArray != null)
                {
                    for (int i = 0; i < jsonArray.Count; i++)
                    {
                        AddProposer(jsonArray[i]);
                    }
                }

                jsonArray = jsonObject[3];
                // Unlike slots 1, 2 and 5, slots 3 and 4 are read without a null check, so this
                // input must include them.
                SetBuildingJsonData(jsonArray);

                jsonArray = jsonObject[4];
                for (int i = 0; i < jsonArray.Count; i++)
                {
                    int index = (int)jsonArray[i][0];
                    _skillLv[index] = (int)jsonArray[i][1];
                }

                jsonArray = jsonObject[5];
                if (jsonArray != null)
                    SetFactionNoteData(jsonArray);
            }
        }

        /// <summary>
        /// Fills only id, name, master name and level, from an array of at least four entries.
        /// Shorter or null input changes nothing.
        /// </summary>
        public void setOtherDataByJson(JSONObject jsonArray)
        {
            if (jsonArray != null && jsonArray.Count >= 4)
            {
                _id = (int)jsonArray[0];
                _name = (string)jsonArray[1];
                _name_Master = (string)jsonArray[2];
                _lv = (int)jsonArray[3];
            }
        }

        /// <summary>
        /// Each entry [type, level] writes level into _buildingLv at the type index. Types not
        /// listed keep their previous level. The input must not be null.
        /// </summary>
        private void SetBuildingJsonData(JSONObject jsonArray)
        {
            for (int i = 0; i < jsonArray.Count; i++)
            {
                int index = (int)jsonArray[i][0];
                _buildingLv[index] = (int)jsonArray[i][1];
            }
        }

        /// <summary>
        /// A descending comparator: online members first, then higher level, then higher position,
        /// then higher VIP level, then higher contribution. Example: an online level-20 member
        /// sorts ahead of an offline level-60 leader.
        /// </summary>
        public static int SortHomeboyByLv(Homeboy left, Homeboy right)
        {
            if (left.isOnLine != right.isOnLine)
                return right.isOnLine.CompareTo(left.isOnLine);
            if (left.lv != right.lv)
                return right.lv.CompareTo(left.lv);
            if (left.id_FamilyPosition != right.id_FamilyPosition)
                return right.id_FamilyPosition.CompareTo(left.id_FamilyPosition);
            if (left.vipLv != right.vipLv)
                return right.vipLv.CompareTo(left.vipLv);
            return right.contribution.CompareTo(left.contribution);
        }

        /// <summary>
        /// Position decides first (2, then 1, then 0), followed by level, VIP level and
        /// contribution, all descending. Online state is ignored here.
        /// </summary>
        public static int SortHomeboy(Homeboy left, Homeboy right)
        {
            if (left.id_FamilyPosition != right.id_FamilyPosition)
                return right.id_FamilyPosition.CompareTo(left.id_FamilyPosition);
            if (left.lv != right.lv)
                return right.lv.CompareTo(left.lv);
            if (left.vipLv != right.vipLv)
                return right.vipLv.CompareTo(left.vipLv);
            return right.contribution.CompareTo(left.contribution);
        }

        /// <summary>
        /// JSON positions: 0 id, 1 name, 2 level, 3 online flag (1 means online), 4 num (turned
        /// into sex by RoleBase.GetSexByNum), 5 VIP level, 7 last login as Java time, 8 position, 9
        /// in-family-map flag, 10 contribution. Position 6 is not read. Null input or fewer than
        /// nine entries returns a default Homeboy and adds nothing.
        /// </summary>
        public Homeboy AddHomeBoy(JSONObject jsonHomeboy, Role role)
        {
            Homeboy homeboy;
            homeboy = new Homeboy();
            if (jsonHomeboy == null)
                return homeboy;
            if (jsonHomeboy.Count < 9)
                return homeboy;
            homeboy.id = (int)jsonHomeboy[0];
            homeboy.name = (string)jsonHomeboy[1];
            homeboy.lv = (int)jsonHomeboy[2];
            homeboy.isOnLine = ((int)jsonHomeboy[3] == 1);
            homeboy.num = (int)jsonHomeboy[4];
            homeboy.sex = (byte)(RoleBase.GetSexByNum(homeboy.num));
            homeboy.vipLv = (int)jsonHomeboy[5];
            homeboy.time_lastLogin = Sdk.Tools.JavaTimeToUnityTime((long)jsonHomeboy[7]);
            homeboy.id_FamilyPosition = (int)jsonHomeboy[8];
            homeboy.isInFamilyMap = (int)jsonHomeboy[9] == 1;
            homeboy.contribution = (int)jsonHomeboy[10];
            // Position 2 marks the leader, whose name and last login are copied into the family.
            // If several entries carry 2, the last one parsed wins.
            if (2 == homeboy.id_FamilyPosition)
            {
                _name_Master = homeboy.name;
                _last_loginTime = homeboy.time_lastLogin;
            }
            // Keeps the main role's own stored position in step with the member list the server
            // sent.
            if (homeboy.id == role.Id)
            {
                role.PositionFamily = homeboy.id_FamilyPosition;
            }
            AddHomeBoy(homeboy);
            return homeboy;
        }

        /// <summary>
        /// Grows the array by one on each call, copying the old entries and appending at the end.
        /// homeboys then points to the new array, so anyone holding the old array still sees the
        /// old contents.
        /// </summary>
        public void AddHomeBoy(Homeboy homeBoy)
        {
            if (homeboys == null)
            {
                homeboys = new Homeboy[0];
            }
            Homeboy[] newHomeboys = new Homeboy[homeboys.Length + 1];
            System.Array.Copy(homeboys, newHomeboys, homeboys.Length);
            newHomeboys[homeboys.Length] = homeBoy;
            homeboys = newHomeboys;
        }

        /// <summary>
        /// Takes the array by ref because a new, shorter array replaces the caller's variable. A
        /// null array or a one-element array is left unchanged, so this never removes the last
        /// remaining member. Example: ids [5, 8, 9] with 8 removed shifts to [5, 9, 9], then copies
        /// the first two entries into [5, 9].
        /// </summary>
        public static void RemoveHomeboy(ref Homeboy[] arr, int homeboyId)
        {
            if (arr == null || arr.Length == 1)
            {
                return;
            }
            int index = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                if (homeboyId == arr[i].id)
                {
                    index = i;
                    break;
                }
            }
            for (int i = index; i < arr.Length - 1; i++)
            {
                arr[i] = arr[i + 1];
            }
            Homeboy[] newHomeboys = new Homeboy[arr.Length - 1];

            System.Array.Copy(arr, 0, newHomeboys, 0, arr.Length - 1);
            arr = newHomeboys;
        }

        /// <summary>
        /// JSON positions: 0 id, 1 name, 2 level, 3 VIP level, 4 profession, 5 application time,
        /// stored as sent with no Java-time conversion (unlike a member's login time). Null input
        /// or fewer than five entries is ignored.
        /// </summary>
        public void AddProposer(JSONObject jsonProposer)
        {
            if (jsonProposer == null)
                return;
            if (jsonProposer.Count < 5)
                return;
            Proposer proposer;
            proposer.id = (int)jsonProposer[0];
            proposer.name = (string)jsonProposer[1];
            proposer.lv = (int)jsonProposer[2];
            proposer.vipLv = (int)jsonProposer[3];
            proposer.profession = (int)jsonProposer[4];
            proposer.time_apply = (long)(jsonProposer[5]);

            AddProposer(proposer);
        }

        public void AddProposer(Proposer proposer)
        {
            listProposers.Add(proposer);
        }

        public void DeleteProposer(int iPlayerID)
        {
            for (int i = 0; i < listProposers.Count; i++)
            {
                if (listProposers[i].id == iPlayerID)
                {
                    listProposers.RemoveAt(i);
                    break;
                }
            }
        }

        public void ClearProposer()
        {
            listProposers.Clear();
        }

        /// <summary>
        /// Linear search by id. Returns null when homeboys is null or no member matches.
        /// </summary>
        public string GetNameByHomeboyId(int id)
        {
            for (int i = 0; homeboys != null && i < homeboys.Length; i++)
            {
                if (homeboys[i].id == id)
                {
                    return homeboys[i].name;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the leader by position 2 in the current array. _name_Master, by contrast, is fixed
        /// at parse or creation time.
        /// </summary>
        public string GetMasterName()
        {
            for (int i = 0; homeboys != null && i < homeboys.Length; i++)
            {
                if (2 == homeboys[i].id_FamilyPosition)
                {
                    return homeboys[i].name;
                }
            }
            return null;
        }

        public string GetFamilyPosNameByHomeboyId(int id)
        {
            for (int i = 0; homeboys != null && i < homeboys.Length; i++)
            {
                if (homeboys[i].id == id)
                {
                    return homeboys[i].FamilyPosName;
                }
            }
            return null;
        }

        /// <summary>
        /// When no id matches, outHomeboy is left exactly as the caller passed it. A caller can
        /// therefore preset it and compare afterwards.
        /// </summary>
        public void GetHomeboyByID(int iPlayerID, ref Homeboy outHomeboy)
        {
            for (int i = 0; homeboys != null && i < homeboys.Length; i++)
            {
                if (homeboys[i].id == iPlayerID)
                {
                    outHomeboy = homeboys[i];
                    break;
                }
            }
        }
        #endregion

        #region 静态数据
        /// <summary>
        /// Parallel arrays built from the family: section, where one row index gives a level, its
        /// deputy cap and its exp. Lookups find the level's index in familyLvArr, then read the
        /// other arrays at that index.
        /// </summary>
        public static byte[] familyLvArr;
        public static byte[] familyDeputyMasterArr;
        public static int[] familyExpArr;
        /// <summary>
        /// Column 0 of each note: row in family_note.txt. It stays null when that section is
        /// absent.
        /// </summary>
        public static string[] _strNoteTemplates;
        /// <summary>
        /// Blessing cap per family level, with level 1 at index 0, filled from column 1 of
        /// blessing_value rows.
        /// </summary>
        private static int[] _blessingValue;
        public static float[] blessCameraPos;
        /// <summary>
        /// beastExistTime and callCoolTime come from the first bless_timer row, in that order.
        /// </summary>
        public static int beastExistTime;
        public static int callCoolTime;
        //0-id;1-num;2-name;3-openLv;4-type;5-uitype;6-model;7-appear;8-pos;9-dir;10-distance;11-eyeheight;12-lookdir;13-beast;14-icon;15-station
        public static string[] FamilyBlessBossInfo;
        
        #region 静态方法

        /// <summary>
        /// Looks up the level's row and returns its exp value, or 0 when the level is not in the
        /// table. Example: levels {1, 2, 3} with exp {100, 300, 0} give 300 for level 2.
        /// </summary>
        public static int GetFamilyExp(int familyLv)
        {
            int index = Tools.getIndexByByte(familyLvArr, familyLv);
            if (index >= 0)
            {
                return familyExpArr[index];
            }
            return 0;
        }

        /// <summary>
        /// Same row lookup as GetFamilyExp, returning the deputy cap for the level, or 0 when the
        /// level is absent.
        /// </summary>
        public static int GetFamily_MaxDeputyMaster(int familyLv)
        {
            int index = Tools.getIndexByByte(familyLvArr, familyLv);
            if (index >= 0)
            {
                return familyDeputyMasterArr[index];
            }
            return 0;
        }

        /// <summary>
        /// Acts on the main role's family, not on an instance. If its exp covers what familyLv
        /// needs, the cost is deducted and LV rises by one. A need of 0 (level missing from the
        /// table) returns false. Example: need 300 with exp 450 leaves exp 150, raises LV and
        /// returns true. At most one level is gained per call.
        /// </summary>
        public static bool UpFamilyGrade(int familyLv)
        {
            bool bUpGrade = false;

            int iNeedExp = GetFamilyExp(familyLv);
            if (iNeedExp > 0)
            {
                //扣除家族经验
                int iLeftExp = GameData.mainRole.Family.Exp;
                if (iLeftExp >= iNeedExp)
                {
                    iLeftExp -= iNeedExp;
                    GameData.mainRole.Family.Exp = iLeftExp;
                    GameData.mainRole.Family.LV++;
                    bUpGrade = true;
                    if (GameData.mainRole.IsHaveFamily())
                    {
                    }
                }
            }
            return bUpGrade;
        }

        /// <summary>
        /// Returns the cost to reach level iLv, taken from costRes[iLv - 1]. Level 0, an unknown
        /// type or a level past the table all give 0. Example: costRes {100, 200, -1} gives 200 for
        /// level 2, -1 for level 3 and 0 for level 4.
        /// </summary>
        public static int GetBuildingCostRes(FamilyBuildingType eType, int iLv)
        {
            int iRet = 0;
            if (0 == iLv)
                return iRet;
            if (dcFamilyBuildingInfo.ContainsKey(eType))
            {
                if (iLv > dcFamilyBuildingInfo[eType].costRes.Length)
                    return iRet;
                int index = iLv - 1;
                iRet = dcFamilyBuildingInfo[eType].costRes[index];
            }
            return iRet;
        }

        /// <summary>
        /// Splits desc at 'x' and returns piece 0 (the text before the first x) or piece 1 (the
        /// text between the first and second x). A getType outside 0..1, or a type with no row,
        /// gives an empty string.
        /// </summary>
        public static string GetBuildingDescWords(FamilyBuildingType eType, int getType = 0)
        {
            string strRet = string.Empty;
            if (getType < 0 || getType > 1)
                return strRet;
            if (dcFamilyBuildingInfo.ContainsKey(eType))
            {
                strRet = dcFamilyBuildingInfo[eType].desc.Split('x')[getType];
            }
            return strRet;
        }

        /// <summary>
        /// Reads the level stored at the enum's index. Indexes past the array give 0.
        /// </summary>
        public int GetBuildingLevel(FamilyBuildingType eType)
        {
            int index = (int)eType;
            if (index >= _buildingLv.Length)
                return 0;
            return _buildingLv[index];
        }

        /// <summary>
        /// Returns the limit for level iLv. Levels past the table are clamped to the last entry; a
        /// level of 0 or below, or an unknown type, gives 0. Example: valLimit {20, 25, 30} gives
        /// 25 for level 2 and 30 for level 9.
        /// </summary>
        public static int GetBuildingLimit(FamilyBuildingType eType, int iLv)
        {
            int iRet = 0;
            if (iLv <= 0)
                return iRet;
            if (dcFamilyBuildingInfo.ContainsKey(eType))
            {
                int index = 0;
                if (iLv > dcFamilyBuildingInfo[eType].valLimit.Length)
                {
                    index = dcFamilyBuildingInfo[eType].valLimit.Length - 1;
                }
                else
                {
                    index = iLv - 1;
                }
                iRet = dcFamilyBuildingInfo[eType].valLimit[index];
            }
            return iRet;
        }

        /// <summary>
        /// A building is open once the family LV reaches the row's openLv. A type with no row is
        /// never open.
        /// </summary>
        public bool CheckBuildingIsOpen(FamilyBuildingType eType)
        {
            if (dcFamilyBuildingInfo.ContainsKey(eType))
            {
                return LV >= dcFamilyBuildingInfo[eType].openLv;
            }
            return false;
        }

        /// <summary>
        /// Returns 1 when the next level's cost entry is -1, and 2 when the building's level has
        /// reached the family LV. It returns 0 when an upgrade is still allowed or the type has no
        /// row. The -1 test runs first, so a building that meets both conditions reports 1.
        /// </summary>
        public int CheckBuildingIsMax(FamilyBuildingType eType)
        {
            if (dcFamilyBuildingInfo.ContainsKey(eType))
            {
                int iLv = GetBuildingLevel(eType);
                if (GetBuildingCostRes(eType, iLv + 1) == -1)
                    return 1;
                if (iLv >= LV)
                    return 2;
            }
            return 0;
        }

        /// <summary>
        /// Raises the stored level by one. No cost or cap check happens here; those belong to
        /// CheckBuildingIsMax.
        /// </summary>
        public void UpgradeFamilyBuilding(FamilyBuildingType eType)
        {
            int index = (int)eType;
            if (index >= _buildingLv.Length)
                return;
            _buildingLv[index]++;
        }

        public static string GetBuildingName(FamilyBuildingType eType)
        {
            if (dcFamilyBuildingInfo.ContainsKey(eType))
                return dcFamilyBuildingInfo[eType].name;
            return string.Empty;
        }

        /// <summary>
        /// A building that is not open gets the padded red-coloured not-open text. An open building
        /// gets its desc with every 'x' replaced by the current limit, e.g. "up to x" at a limit of
        /// 25 becomes "up to 25".
        /// </summary>
        public string GetBuildingDesc(FamilyBuildingType eType)
        {
            string strRet = string.Empty;
            strRet = "        [ff0000]未开放[-]";
            if (CheckBuildingIsOpen(eType))
            {
                if (dcFamilyBuildingInfo.ContainsKey(eType))
                {
                    strRet = dcFamilyBuildingInfo[eType].desc;
                    int iValue = GetBuildingLimit(eType, GetBuildingLevel(eType));
                    strRet = strRet.Replace("x", "" + iValue);
                }
            }
            return strRet;
        }

        /// <summary>
        /// Reads the level stored at the enum's index. Indexes past the array give 0.
        /// </summary>
        public int GetSkillLevel(FamilySkillType eType)
        {
            int index = (int)eType;
            if (index >= _skillLv.Length)
                return 0;
            return _skillLv[index];
        }

        /// <summary>
        /// Follows the same rules as GetBuildingCostRes: costRes[iLv - 1], or 0 for level 0, an
        /// unknown type or a level past the table.
        /// </summary>
        public static int GetSkillCostRes(FamilySkillType eType, int iLv)
        {
            int iRet = 0;
            if (0 == iLv)
                return iRet;
            if (dcFamilySkillInfo.ContainsKey(eType))
            {
                if (iLv > dcFamilySkillInfo[eType].costRes.Length)
                    return iRet;
                int index = iLv - 1;
                iRet = dcFamilySkillInfo[eType].costRes[index];
            }
            return iRet;
        }

        /// <summary>
        /// Converts the percentage for the current skill level into a fraction, e.g. 15 becomes
        /// 0.15.
        /// </summary>
        public float GetSkillEffectRate(FamilySkillType eType)
        {
            return GetSkillEffectValue(eType, GetSkillLevel(eType)) / 100f;
        }

        /// <summary>
        /// Returns valEffect[iLv - 1]. A level of 0 or below, an unknown type or a level past the
        /// table give 0; unlike GetBuildingLimit, nothing is clamped.
        /// </summary>
        public static int GetSkillEffectValue(FamilySkillType eType, int iLv)
        {
            int iRet = 0;
            if (iLv <= 0)
                return iRet;
            if (dcFamilySkillInfo.ContainsKey(eType))
            {
                if (iLv > dcFamilySkillInfo[eType].valEffect.Length)
                    return iRet;
                int index = iLv - 1;
                iRet = dcFamilySkillInfo[eType].valEffect[index];
            }
            return iRet;
        }

        /// <summary>
        /// Raises the stored skill level by one with no cost or cap check.
        /// </summary>
        public void UpgradeFamilySkill(FamilySkillType eType)
        {
            int index = (int)eType;
            if (index >= _skillLv.Length)
                return;
            _skillLv[index]++;
        }

        /// <summary>
        /// A skill unlocks on the level of the FBT_SKILL building, not on the family level.
        /// </summary>
        public bool CheckSkillIsOpen(FamilySkillType eType)
        {
            if (dcFamilySkillInfo.ContainsKey(eType))
            {
                return GetBuildingLevel(FamilyBuildingType.FBT_SKILL) >= dcFamilySkillInfo[eType].openLv;
            }
            return false;
        }

        /// <summary>
        /// Returns 1 when the next level's cost entry is -1, and 2 when the skill level has reached
        /// the FBT_SKILL building level; otherwise 0. Because an unknown type's cost reads 0, such
        /// a type falls through to the building-level test.
        /// </summary>
        public int CheckSkillIsMax(FamilySkillType eType)
        {
            int iLv = GetSkillLevel(eType);
            int iNeedGold = GetSkillCostRes(eType, iLv + 1);
            if (iNeedGold == -1)
                return 1;
            if (iLv >= GetBuildingLevel(FamilyBuildingType.FBT_SKILL))
                return 2;
            return 0;
        }

        public static string GetSkillName(FamilySkillType eType)
        {
            if (dcFamilySkillInfo.ContainsKey(eType))
                return dcFamilySkillInfo[eType].name;
            return string.Empty;
        }

        /// <summary>
        /// Works like GetBuildingDesc, except each 'x' becomes the effect value followed by a
        /// percent sign, e.g. 15 gives "15%".
        /// </summary>
        public string GetSkillDesc(FamilySkillType eType)
        {
            string strRet = string.Empty;
            strRet = "        [ff0000]未开放[-]";
            if (CheckSkillIsOpen(eType))
            {
                if (dcFamilySkillInfo.ContainsKey(eType))
                {
                    strRet = dcFamilySkillInfo[eType].desc;
                    int iValue = GetSkillEffectValue(eType, GetSkillLevel(eType));
                    strRet = strRet.Replace("x", "" + iValue + "%");
                }
            }
            return strRet;
        }

        /// <summary>
        /// Returns null when the function is open, or otherwise a message to show. An unknown id
        /// gives the not-open text. qID 0 is always open, and qID 1 opens at family LV ≥ qNum.
        /// Example: qNum 5 at LV 3 returns the name followed by the level-5 requirement. Any other
        /// qID gives the condition-not-met text.
        /// </summary>
        public string CheckMouldIsOpen(int iMouldId)
        {
            if (!dcFmoc.ContainsKey(iMouldId))
                return "功能未开放";
            if (dcFmoc[iMouldId].qID == 0)
                return null;
            if (dcFmoc[iMouldId].qID == 1)
            {
                if (LV >= dcFmoc[iMouldId].qNum)
                    return null;
                return dcFmoc[iMouldId].name + " 需要家族等级 " + dcFmoc[iMouldId].qNum + " 开启";
            }
            return "条件不符";
        }

        /// <summary>
        /// Returns the cap for level lv, clamping levels past the table to the last entry. A null
        /// table or a level of 0 or below gives 0. Example: {100, 200, 300} gives 200 for level 2
        /// and 300 for level 8.
        /// </summary>
        public static int GetBlessingValueByLv(int lv)
        {
            if (null == _blessingValue)
                return 0;
            if (lv > _blessingValue.Length)
            {
                return _blessingValue[_blessingValue.Length - 1];
            }
            int index = lv - 1;
            if (index >= 0 && index < _blessingValue.Length)
                return _blessingValue[index];
            return 0;
        }

        /// <summary>
        /// Indexes the list at id - 1 and ignores the stored id field. The bless_award rows must
        /// therefore be listed in id order starting at 1. Out-of-range ids give null.
        /// </summary>
        public static BlessAward GetBlessAwareById(int id)
        {
            int index = id - 1;
            if (index >= 0 && index < _listBlessAward.Count)
                return _listBlessAward[index];
            return null;
        }

        /// <summary>
        /// Indexes the list at lv - 1, so beast_award rows must be listed by level starting at 1.
        /// Out-of-range levels give null.
        /// </summary>
        public static BeastAward GetBeastAwardByLv(int lv)
        {
            int index = lv - 1;
            if (index >= 0 && index < _listBeastAward.Count)
                return _listBeastAward[index];
            return null;
        }

        /// <summary>
        /// Returns true unless some rank unlocked at skillLv (openlv ≤ skillLv) is above quality;
        /// an empty table also gives true. Example: ranks 1 to 4 with openlv 0, 0, 2, 3 at skillLv
        /// 2 make quality 3 the maximum, because rank 4 is still locked.
        /// </summary>
        public static bool CheckMonsterIsMaxQuality(int quality, int skillLv)
        {
            bool isMax = true;
            foreach (MonsterRefreshInfo info in dcMonsterRefreshInfo.Values)
            {
                if (skillLv < info.openlv)
                    continue;
                if (quality < info.rank)
                {
                    isMax = false;
                    break;
                }
            }
            return isMax;
        }

        /// <summary>
        /// Returns the price of the first range that contains refreshTimes inclusively, or 0 when
        /// no range matches. Example: ranges 0–2 at 10 and 3–open at 50 give 50 for five refreshes.
        /// </summary>
        public static int GetMonstRefreshPrice(int refreshTimes)
        {
            int price = 0;
            for (var i = 0; i < _listMonsterRefreshPrice.Count; i++)
            {
                if (refreshTimes >= _listMonsterRefreshPrice[i].min && refreshTimes <= _listMonsterRefreshPrice[i].max)
                {
                    price = _listMonsterRefreshPrice[i].price;
                    break;
                }
            }
            return price;
        }

        /// <summary>
        /// Reads family.txt, then family_note.txt, family_building.txt and family_skill.txt. Each
        /// section runs from its header to "end", with tab-separated columns, and
        /// Tools.getStrLineArrEx2 splits it into rows. A missing section is skipped. The level
        /// arrays and note templates are rebuilt, while the other tables are appended to or keyed.
        /// </summary>
        public static void ReadFileData()
        {
            if (s_readOnce)
            {
                Print.printWarning(TAG + "文本读取了两次");
                return;
            }

            string strRet = Tools.readTextFile("/Data/family.txt");
            Print.printString("家族数据：" + strRet);

            string[][] strDataArr = Tools.getStrLineArrEx2(strRet, "family:", "end", null, "\t");
            if (strDataArr != null)
            {
                // The three level arrays are cleared before they are rebuilt row by row, so a
                // reparse does not append to old data.
                familyLvArr = null;
                familyExpArr = null;
                familyDeputyMasterArr = null;

                for (int i = 0; i < strDataArr.Length; i++)
                {
                    // Row columns: 0 family level, 1 deputy cap, 2 exp needed. One row feeds all
                    // three arrays at the same index.
                    familyLvArr = Tools.addToByteArr(familyLvArr, Tools.str2byte(strDataArr[i][0]));
                    familyDeputyMasterArr = Tools.addToByteArr(familyDeputyMasterArr, Tools.str2byte(strDataArr[i][1]));
                    familyExpArr = Tools.addToIntArr(familyExpArr, Tools.str2int(strDataArr[i][2]));
                }
            }

            //解析家族功能开启条件
            strDataArr = Tools.getStrLineArrEx2(strRet, "function:", "end", null, "\t");
            if (strDataArr != null)
            {
                for (int i = 0; i < strDataArr.Length; i++)
                {
                    FamilyMouldOpenCondition fmoc = new FamilyMouldOpenCondition();
                    fmoc.id = Tools.str2int(strDataArr[i][0]);
                    fmoc.name = strDataArr[i][1];
                    fmoc.qID = Tools.str2int(strDataArr[i][2]);
                    fmoc.qNum = Tools.str2int(strDataArr[i][3]);
                    // A later row with the same function id replaces the earlier one.
                    if (dcFmoc.ContainsKey(fmoc.id))
                    {
                        dcFmoc[fmoc.id] = fmoc;
                    }
                    else
                    {
                        dcFmoc.Add(fmoc.id, fmoc);
                    }
                }
            }
            strDataArr = Tools.getStrLineArrEx2(strRet, "activity:", "end", null, "\t");
            if (strDataArr != null)
            {
                for (int i = 0; i < strDataArr.Length; i++)
                {
                    ActivityTextData atd = new ActivityTextData();
                    atd.actId = Tools.str2int(strDataArr[i][0]);
                    atd.mouldId = Tools.str2int(strDataArr[i][1]);
                    atd.max = Tools.str2int(strDataArr[i][3]);
                    atd.name = strDataArr[i][2];
                    atd.openTime = strDataArr[i][4];

                    listActTxtData.Add(atd);
                }
            }
            //解析活跃度列表
            strDataArr = Tools.getStrLineArrEx2(strRet, "livenessList:", "end", null, "\t");
            if (strDataArr != null)
            {
                for (int i = 0; i < strDataArr.Length; i++)
                {
                    LivenessListData lld = new LivenessListData();
                    lld.iOpenLv = Tools.str2int(strDataArr[i][1]);
                    // Column 2 holds "id,max". Column 1 is the opening level and column 3 the
                    // liveness gained.
                    var tmp = strDataArr[i][2].Split(',');
                    lld.id = Tools.str2int(tmp[0]);
                    lld.iMax = Tools.str2int(tmp[1]);
                    lld.iLiveness = Tools.str2int(strDataArr[i][3]);
                    lld.strDesc = strDataArr[i][4];
                    if (dcLld.ContainsKey(lld.id))
                    {
                        dcLld[lld.id] = lld;
                    }
                    else
                    {
                        dcLld.Add(lld.id, lld);
                    }
                }

            }

            //解析活跃度奖励列表
            strDataArr = Tools.getStrLineArrEx2(strRet, "livenessReward:", "end", null, "\t");
            if (strDataArr != null)
            {
                for (int i = 0; i < strDataArr.Length; i++)
                {
                    // Each row yields one id. Column 1 holds tiers separated by '#', rewards
                    // within a tier separated by '|', and fields separated by ','. Example:
                    // "1,2,1001,3|2,500" gives a reward with bind 1, type 2, number 1001, count 3,
                    // plus a reward with type 2, count 500 and money set.
                    List<LivenessRewardData> lrds = new List<LivenessRewardData>();
                    //获取奖励对应的活跃度
                    int id = Tools.str2int(strDataArr[i][0]);
                    //获取奖励内容
                    string[] rewardStr = strDataArr[i][1].Split('#');
                    if (rewardStr != null)
                    {
                        for (int j = 0; rewardStr != null && j < rewardStr.Length; ++j)
                        {
                            LivenessRewardData lrd = new LivenessRewardData();
                            lrd.reward = new List<SingleRewardData>();
                            string[] srds = rewardStr[j].Split('|');
                            for (int k = 0; srds != null && k < srds.Length; ++k)
                            {
                                SingleRewardData srd;
                                var tmp = srds[k].Split(',');
                                srd = new SingleRewardData();
                                // An entry with fewer than two fields stays all zero but is still
                                // added to the tier.
                                if (tmp.Length >= 4)
                                {
                                    srd.bind = Tools.str2byte(tmp[0]);
                                    srd.type = Tools.str2byte(tmp[1]);
                                    srd.number = Tools.str2int(tmp[2]);
                                    srd.count = Tools.str2int(tmp[3]);
                                }
                                else if(tmp.Length >= 2)
                                {
                                    srd.type = Tools.str2byte(tmp[0]);
                                    srd.money = srd.type == 2 ? true : false;
                                    srd.merit = srd.type == 13 ? true : false;
                                    srd.count = Tools.str2int(tmp[1]);
                                }
                                lrd.reward.Add(srd);
                            }
                            lrds.Add(lrd);
                        }
                    }
                    // Threshold k is paired by position with tier k. Column 2 must not list more
                    // thresholds than column 1 has tiers.
                    string[] needLivenesss = strDataArr[i][2].Split('#');
                    for (int k = 0; needLivenesss != null && k < needLivenesss.Length; ++k)
                        lrds[k].needLiveness = Tools.str2int(needLivenesss[k]);
                    if (dcLrd.ContainsKey(id))
                    {
                        dcLrd[id] = lrds;
                    }
                    else
                    {
                        dcLrd.Add(id, lrds);
                    }

                }
            }

            //解析祈愿值
            strDataArr = Tools.getStrLineArrEx2(strRet, "blessing_value:", "end", null, "\t");
            if (strDataArr != null)
            {
                for (int i = 0; i < strDataArr.Length; i++)
                {
                    // Only column 1 is kept, so row order defines the levels, starting at level 1.
                    _blessingValue = Tools.addToIntArr(_blessingValue, Tools.str2int(strDataArr[i][1]));
                }
            }

            //祈愿
            strDataArr = Tools.getStrLineArrEx2(strRet, "bless_award:", "end", null, "\t");
            if (strDataArr != null)
            {
                for (int i = 0; i < strDataArr.Length; i++)
                {
                    BlessAward ba = new BlessAward();
                    ba.id = Tools.str2int(strDataArr[i][0]);
                    ba.name = strDataArr[i][1];
                    // Column 2 holds "type,value", and column 3 holds the comma-separated award
                    // numbers.
                    string[] value = strDataArr[i][2].Split(',');
                    ba.type = Tools.str2int(value[0]);
                    ba.value = Tools.str2int(value[1]);
                    value = strDataArr[i][3].Split(',');
                    ba.award = new int[value.Length];
                    for (int j = 0; j < value.Length; j++)
                    {
                        ba.award[j] = Tools.str2int(value[j]);
                    }
                    _listBlessAward.Add(ba);
                }
            }

            //解析摇钱树奖励
            strDataArr = Tools.getStrLineArrEx2(strRet, "beast_award:", "end", null, "\t");
            if (strDataArr != null)
            {
                for (int i = 0; i < strDataArr.Length; i++)
                {
                    BeastAward ba = new BeastAward();
                    ba.lv = Tools.str2int(strDataArr[i][0]);
                    ba.cost = Tools.str2int(strDataArr[i][1]);
                    ba.id = Tools.str2int(strDataArr[i][2]);
                    // The column needs at least two comma-separated values, and only the first two
                    // are read.
                    string[] tmp = strDataArr[i][3].Split(',');
                    ba.money = new int[tmp.Length];
                    ba.money[0] = Tools.str2int(tmp[0]);
                    ba.money[1] = Tools.str2int(tmp[1]);
                    ba.item = strDataArr[i][4];
                    _listBeastAward.Add(ba);
                }
            }
            //registCamera
            strDataArr = Tools.getStrLineArrEx2(strRet, "bless_camera_pos:", "end", null, "\t");
            if (strDataArr != null)
            {
                // Only the first row's first column is read, as a float array.
                blessCameraPos = Tools.str2floatArr(strDataArr[0][0], true);
            }

            //靶子
            strDataArr = Tools.getStrLineArrEx2(strRet, "blessboss_npc:", "end", null, "\t");
            if (strDataArr != null)
            {
                // The whole first row is kept, and LoadFamilyBlessNpc and RefreshFamilyBlessBoss
                // read it by column position.
                FamilyBlessBossInfo = strDataArr[0];
            }

            //定时
            strDataArr = Tools.getStrLineArrEx2(strRet, "bless_timer:", "end", null, "\t");
            if (strDataArr != null)
            {
                beastExistTime = Tools.str2int(strDataArr[0][0]);
                callCoolTime = Tools.str2int(strDataArr[0][1]);
            }

            //预告
            strDataArr = Tools.getStrLineArrEx2(strRet, "monster_refresh_info:", "end", null, "\t");
            if (strDataArr != null)
            {
                for (int i = 0; i < strDataArr.Length; i++)
                {
                    MonsterRefreshInfo monsterRefreshInfo = new MonsterRefreshInfo();
                    monsterRefreshInfo.rank = Tools.str2int(strDataArr[i][0]);
                    monsterRefreshInfo.openlv = Tools.str2int(strDataArr[i][1]);
                    monsterRefreshInfo.rate = Tools.str2int(strDataArr[i][2]);
                    monsterRefreshInfo.plotid = Tools.str2int(strDataArr[i][3]);
                    // Column 4 holds "money,merit".
                    string[] tmp = strDataArr[i][4].Split(',');
                    monsterRefreshInfo.money = Tools.str2int(tmp[0]);
                    monsterRefreshInfo.merit = Tools.str2int(tmp[1]);
                    string[] itemInfo = strDataArr[i][5].Split('|');
                    for (var j = 0; j < itemInfo.Length; j++)
                    {
                        string[] item = itemInfo[j].Split(',');
                        ItemAwardInfo itemAwardInfo = new ItemAwardInfo();
                        itemAwardInfo.bind = Tools.str2int(item[0]);
                        itemAwardInfo.type = Tools.str2int(item[1]);
                        itemAwardInfo.id = Tools.str2int(item[2]);
                        itemAwardInfo.count = Tools.str2int(item[3]);
                        monsterRefreshInfo.item.Add(itemAwardInfo);
                    }
                    monsterRefreshInfo.model = strDataArr[i][6];
                    monsterRefreshInfo.scale = Tools.str2int(strDataArr[i][7]);
                    if (dcMonsterRefreshInfo.ContainsKey(monsterRefreshInfo.rank))
                    {
                        dcMonsterRefreshInfo[monsterRefreshInfo.rank] = monsterRefreshInfo;
                    }
                    else
                    {
                        dcMonsterRefreshInfo.Add(monsterRefreshInfo.rank, monsterRefreshInfo);
                    }
                }
            }

            //玩家选择刷新boss所需的资源
            strDataArr = Tools.getStrLineArrEx2(strRet, "monster_refresh_price:", "end", null, "\t");
            if (strDataArr != null)
            {
                for (int i = 0; i < strDataArr.Length; i++)
                {
                    MonsterRefreshPrice monsterRefreshPrice = new MonsterRefreshPrice();
                    monsterRefreshPrice.min = Tools.str2int(strDataArr[i][0]);
                    monsterRefreshPrice.max = Tools.str2int(strDataArr[i][1]);
                    monsterRefreshPrice.price = Tools.str2int(strDataArr[i][2]);
                    // A max of -1 marks the last, open-ended range.
                    if (monsterRefreshPrice.max == -1)
                    {
                        monsterRefreshPrice.max = int.MaxValue;
                    }
                    _listMonsterRefreshPrice.Add(monsterRefreshPrice);
                }
            }

            //传闻
            {
                // Templates are reset first, so a missing note section leaves them null.
                _strNoteTemplates = null;
                strRet = Tools.readTextFile("Data/family_note.txt");
                strDataArr = Tools.getStrLineArrEx2(strRet, "note:", "end", null, "\t");
                if (strDataArr != null)
                {
                    _strNoteTemplates = new string[strDataArr.Length];
                    for (int i = 0; i < strDataArr.Length; ++i)
                    {
                        _strNoteTemplates[i] = strDataArr[i][0];
                    }
                }
            }

            {
                strRet = Tools.readTextFile("Data/family_building.txt");
                strDataArr = Tools.getStrLineArrEx2(strRet, "_building:", "end", null, "\t");
                if (strDataArr != null)
                {
                    for (int i = 0; i < strDataArr.Length; ++i)
                    {
                        // Rows at positions 1 and 7 of the _building: section are skipped by
                        // position, whatever they contain. Each remaining row is keyed by its own
                        // iType column.
                        if (1 == i || 7 == i)
                            continue;
                        FamilyBuildingInfo fbi = new FamilyBuildingInfo();
                        fbi.iType = Tools.str2int(strDataArr[i][0]);
                        fbi.name = strDataArr[i][1];
                        fbi.openLv = Tools.str2int(strDataArr[i][2]);
                        string[] tmp = strDataArr[i][3].Split(',');
                        fbi.costRes = new int[tmp.Length];
                        for (int j = 0; j < tmp.Length; ++j)
                        {
                            fbi.costRes[j] = Tools.str2int(tmp[j]);
                        }
                        tmp = strDataArr[i][4].Split(',');
                        fbi.valLimit = new int[tmp.Length];
                        for (int j = 0; j < tmp.Length; ++j)
                        {
                            fbi.valLimit[j] = Tools.str2int(tmp[j]);
                        }
                        fbi.desc = strDataArr[i][5];
                        if (dcFamilyBuildingInfo.ContainsKey((FamilyBuildingType)fbi.iType))
                        {
                            dcFamilyBuildingInfo[(FamilyBuildingType)fbi.iType] = fbi;
                        }
                        else
                        {
                            dcFamilyBuildingInfo.Add((FamilyBuildingType)fbi.iType, fbi);
                        }
                    }
                }

                strRet = Tools.readTextFile("Data/family_skill.txt");
                strDataArr = Tools.getStrLineArrEx2(strRet, "_skill:", "end", null, "\t");
                if (strDataArr != null)
                {
                    for (int i = 0; i < strDataArr.Length; ++i)
                    {
                        FamilySkillInfo fbi = new FamilySkillInfo();
                        // The type comes from the row position, not from a column, so row 0
                        // becomes FST_MAMMOM.
                        fbi.iType = i + 1;
                        fbi.openLv = Tools.str2int(strDataArr[i][0]);
                        fbi.name = strDataArr[i][1];
                        string[] tmp = strDataArr[i][2].Split(',');
                        fbi.costRes = new int[tmp.Length];
                        for (int j = 0; j < tmp.Length; ++j)
                        {
                            fbi.costRes[j] = Tools.str2int(tmp[j]);
                        }
                        tmp = strDataArr[i][3].Split(',');
                        fbi.valEffect = new int[tmp.Length];
                        for (int j = 0; j < tmp.Length; ++j)
                        {
                            fbi.valEffect[j] = Tools.str2int(tmp[j]);
                        }
                        fbi.desc = strDataArr[i][4];
                        fbi.iconPath = strDataArr[i][5];
                        if (dcFamilySkillInfo.ContainsKey((FamilySkillType)(i + 1)))
                        {
                            dcFamilySkillInfo[(FamilySkillType)(i + 1)] = fbi;
                        }
                        else
                        {
                            dcFamilySkillInfo.Add((FamilySkillType)(i + 1), fbi);
                        }
                    }
                }
            }

            s_readOnce = true;
        }

        /// <summary>
        /// Does nothing unless the bless boss row exists, mapData is the family map and the main
        /// role's family CallNum is above 0. Row columns used: 0 id (also the battle number), 1
        /// name, 2 body, 3 face, 4 dialog with main-role placeholders replaced, 5 shadow size, 6
        /// body size, 7 initial action, 8 "x,y,z,rotation", 9 dialog point.
        /// </summary>
        public static void LoadFamilyBlessNpc(MapData mapData, Transform parent)
        {
            if (FamilyBlessBossInfo == null)
                return;
            if (GameData.familyMapNum == mapData.Number)
            {
                if (GameData.mainRole.Family.CallNum > 0)
                {
                    int id = Tools.str2int(FamilyBlessBossInfo[0]);
                    Npc npc = new Npc(Npc.TYPE_NPC.TYPE_FamilyBlessNpc, id, mapData.Number);
                    npc.Name = FamilyBlessBossInfo[1];
                    npc.Body = FamilyBlessBossInfo[2];
                    npc.Face = FamilyBlessBossInfo[3];
                    npc.DialogContent = FamilyBlessBossInfo[4];
                    npc.DialogContent = Game.GetInstance().ReplaceStrAboutMainRole(npc.DialogContent);
                    // Column 8 must hold at least four numbers: the position, then the rotation.
                    float[] pos = Tools.splitStrToFloatArr(FamilyBlessBossInfo[8], ",");
                    npc.PosInit = Tools.GetVector3(pos[0], pos[1], pos[2]);
                    npc.RotationInit = pos[3];
                    npc.ShadowSize = Tools.str2float(FamilyBlessBossInfo[5]);
                    npc.BodySize = Tools.str2float(FamilyBlessBossInfo[6]);
                    npc.BattleNumber = new int[] { id };
                    npc.Point_MainRoleDialog = Tools.splitStrToFloatArr(FamilyBlessBossInfo[9], ",");
                    npc.Act_LoadInit = FamilyBlessBossInfo[7];
                    npc.LoadModel(false, Game.root_Npcs.transform);
                }
            }
        }

        /// <summary>
        /// Brings the boss NPC in line with isShow on the current map, as long as that map is the
        /// family map. It creates the NPC when it is missing and isShow is true, and removes it
        /// when it is present and isShow is false. Unlike LoadFamilyBlessNpc, it does not check
        /// CallNum.
        /// </summary>
        public static void RefreshFamilyBlessBoss(bool isShow)
        {
            if (FamilyBlessBossInfo == null)
                return;
            if (Game.GetInstance().curMapData.Number == GameData.familyMapNum)
            {
                //家族地图刷新npc
                int id = Tools.str2int(FamilyBlessBossInfo[0]);
                // The existing NPC is found by NPC type and the id from column 0.
                MySprite findNpc = Npc.GetNpcByNum(Npc.TYPE_NPC.TYPE_FamilyBlessNpc, id);
                if (findNpc == null)
                {
                    if (isShow)
                    {
                        //创建npc
                        Npc npc = new Npc(Npc.TYPE_NPC.TYPE_FamilyBlessNpc, id, Game.GetInstance().curMapData.Number);
                        npc.Name = FamilyBlessBossInfo[1];
                        npc.Body = FamilyBlessBossInfo[2];
                        npc.Face = FamilyBlessBossInfo[3];
                        npc.DialogContent = FamilyBlessBossInfo[4];
                        npc.DialogContent = Game.GetInstance().ReplaceStrAboutMainRole(npc.DialogContent);
                        float[] pos = Tools.splitStrToFloatArr(FamilyBlessBossInfo[8], ",");
                        npc.PosInit = Tools.GetVector3(pos[0], pos[1], pos[2]);
                        npc.RotationInit = pos[3];
                        npc.ShadowSize = Tools.str2float(FamilyBlessBossInfo[5]);
                        npc.BodySize = Tools.str2float(FamilyBlessBossInfo[6]);
                        npc.BattleNumber = new int[] { id };
                        npc.Point_MainRoleDialog = Tools.splitStrToFloatArr(FamilyBlessBossInfo[9], ",");
                        npc.Act_LoadInit = FamilyBlessBossInfo[7];
                        npc.LoadModel(false, Game.root_Npcs.transform);
                    }
                }
                else
                {
                    if (!isShow)
                    {
                        // Removal order: the name label, the minimap icon when a minimap exists,
                        // the model object, then the sprite entry. After that, any open NPC dialog
                        // is closed.
                        Globals.mgrNames.DelRole(findNpc.Obj_Model);
                        if (null != Game.GetInstance().minimap)
                        {
                            Game.GetInstance().minimap.DelObject(findNpc.Obj_Model);
                        }
                        UnityEngine.Object.Destroy(findNpc.Obj_Model);
                        Game.GetInstance().mySpriteManage.RemoveSprite(findNpc);

                        if (NpcDialogUI.GetInstance() != null)
                        {
                            NpcDialogUI.GetInstance().DestroyUI();
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
        #endregion
}
