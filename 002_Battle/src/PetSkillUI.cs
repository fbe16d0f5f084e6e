/*
 * Runs a pet skill panel with three views: the current pet's skill slots, a bag grid of skill
 * stones that no pet owns, and side panels to unlock slots and to equip, remove, upgrade or
 * convert stones. Clicks arrive in OnMyClick, which checks local conditions and then calls one of
 * the Send methods. Each request carries an act code, and the reply comes back through the
 * five-argument callBack, which updates player data and widgets for that act. The flags
 * isCurPetChange, isBagChange and isStoneChange defer rebuilds to Update. selectBoxIndex and
 * curSelectStoneIndex must still name the slot and stone a request was sent for when its reply
 * arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TinyJSON;
using Sdk;
/// <summary>
/// Implements both Sdk.NetListener and Sdk.NetListenerEx, so each Send method can pass this
/// instance to GameData.httpSender.send as the listener for the reply.
/// </summary>
public class PetSkillUI : UnityEngine.MonoBehaviour, Sdk.NetListener, Sdk.NetListenerEx
{
    /// <summary>
    /// The pet whose _skillBoxList is shown and edited. Replies are applied to whatever pet is
    /// current when they arrive.
    /// </summary>
    private Pet currentPet;
    private UIPanel selfPanel;
    
    private GameObject skillBoxGridObj;
    private GameObject curSkillDescObj;
    private GameObject skillBagContainerObj;
    private GameObject skillBagObj;
    private GameObject skillListObj;
    private GameObject skillGridObj;
    private UIScrollView skillScrollView;
    private GameObject skillInfoObj;
    private GameObject skillUpgradeObj;
    private GameObject skillConversionObj;
    private GameObject unlockBoxObj;
    /// <summary>
    /// Read through both GetParentRefresh and ParentGotoRefresh. ParentHaveRefreshed stores the
    /// inverse of its argument, so passing true clears the flag and passing false sets it.
    /// </summary>
    private bool isParentRefresh = false;
    /// <summary>
    /// Set by SetCurrentPet for a non-null pet. Start or Update consumes it by rebuilding the slot
    /// grid once and then clearing it.
    /// </summary>
    private bool isCurPetChange = false;

    private UIToggle generalConvertToggle;
    private UIToggle perfectConvertToggle;
    /// <summary>
    /// Set true by callBack when a stone whose skill flag is 2 is removed, equipped or upgraded
    /// from a slot. PostParentChange exposes it. ParentHaveGot flips it instead of clearing it, so
    /// calling that while the flag is false turns it true.
    /// </summary>
    private bool isParentWillChange = false;
    private GameObject upgradeOutObj;
    private GameObject upgradeOutContentObj;

	private GameObject skillGridPfbObj;

    /// <summary>
    /// Set only by the first Awake and cleared by Close. MyGameListener reaches the panel through
    /// this reference.
    /// </summary>
    public static PetSkillUI self;

    private GameObject btnUpgradeInSkillBag;
    private GameObject btnConvInSkillBag;
    
    /// <summary>
    /// Template for two separate highlight objects: selectAnim marks the chosen bag stone and
    /// boxSelect marks the chosen slot. Each is created once and then moved between cells.
    /// </summary>
    private GameObject pfbSelectAnim;
    private GameObject selectAnim;
    private UISprite selectAnimSp;

    /// <summary>
    /// Tells Update to refresh the info, conversion and upgrade panels for
    /// freeSkillStones[curSelectStoneIndex] on its next run. Update clears it by negation, which
    /// works because it only does so while the flag is true.
    /// </summary>
    private bool isStoneChange;
    /// <summary>
    /// Set after a conversion reply so that Update rebuilds the bag grid. Update checks it before
    /// isStoneChange, so a panel refresh in the same frame reads the rebuilt list.
    /// </summary>
    private bool isBagChange;

    private GameObject boxSelect;

    public bool GetParentRefresh()
    {
        return isParentRefresh;
    }

    public void ParentHaveRefreshed(bool isRefreshed)
    {
        // Example: ParentHaveRefreshed(true) leaves isParentRefresh false, and
        // ParentHaveRefreshed(false) leaves it true.
        isParentRefresh = !isRefreshed;
    }

    public bool ParentGotoRefresh()
    {
        return isParentRefresh;
    }

    public void SetCurrentPet(Pet pet)
    {
        // A null pet is stored but schedules no rebuild, so the slot grid keeps showing the
        // previous pet's cells.
        currentPet = pet;
        if (currentPet != null)
            isCurPetChange = true;
    }

    public Pet GetCurrentPet()
    {
        return currentPet;
    }

    public bool PostParentChange()
    {
        return isParentWillChange;
    }

    public void ParentHaveGot()
    {
        isParentWillChange = !isParentWillChange;
    }

    public void Close()
    {
        // Only the static reference is cleared. The GameObject and every cached widget field stay
        // as they are.
        self = null;
    }

    void Awake()
    {
        // A second instance leaves self pointing at the first one, so MyGameListener keeps calling
        // the earlier panel.
        if (self == null)
            self = this;
        if (selfPanel == null)
            selfPanel = gameObject.GetComponent<UIPanel>();

        GameObject childObj = null;

        // Only direct children are matched, by exact name. A child that is renamed in the prefab
        // leaves its field null, and many later methods check these fields for null before use.
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            childObj = gameObject.transform.GetChild(i).gameObject;

            if (childObj.name.Equals("Child-Skill-Bag"))
                skillBagContainerObj = childObj;
            else if (childObj.name.Equals("Child-Prefab"))
            {
                pfbSelectAnim = Tools.findObjInChild(childObj, "Select-Sprite");   
                skillGridPfbObj = Tools.findObjInChild(childObj, "Child-SKill-Line");                                                                    
            }
            else if(childObj.name.Equals("Child-Skill-BoxGrid"))
                skillBoxGridObj = childObj;
            else if (childObj.transform.name.Equals("Child-Skill-Decr"))
                curSkillDescObj = childObj;
            else if (childObj.transform.name.Equals("Panel-UnlockSkillBox"))
                 unlockBoxObj = childObj;
            else if (childObj.transform.name.Equals("Child-BagUpgrade-Out"))
            {
                upgradeOutObj = childObj;
                // upgradeOutContentObj is the part of the upgrade-out panel that UpdateUpgrade
                // fills; upgradeOutObj is the part that gets shown and hidden.
                upgradeOutContentObj = Tools.findObjInChild(upgradeOutObj, "Child");
            }
        }

        if (skillBagContainerObj != null && skillBagObj == null)
        {
            // Second pass, over the bag container's own children. It runs only when
            // Child-Skill-Bag was found among the panel's children.
            for (int i = 0; i < skillBagContainerObj.transform.childCount; i++)
            {
                childObj = skillBagContainerObj.transform.GetChild(i).gameObject;
                if(childObj != null)
                {
                    if (childObj.name.Equals("Child-Conversion"))
                        skillConversionObj = childObj;
                    else if (childObj.name.Equals("Child-Info"))
                        skillInfoObj = childObj;
                    else if (childObj.name.Equals("Child-SkillBag"))
                    {
                        skillBagObj = childObj;

                        foreach (Transform t in skillBagObj.transform)
                        {
                            if(t.name.Equals("Panel-Skill-Grid"))
                            {
                                skillListObj = t.gameObject;
                                skillScrollView = skillListObj.GetComponent<UIScrollView>();
                                // FindChild returns null for a missing name, and reading
                                // .gameObject from null throws. So Panel-Skill-Grid must contain
                                // SkillGrid, and Child-SkillBag must contain both Button-Upgrade
                                // and Button-Conversion.
                                skillGridObj = skillListObj.transform.FindChild("SkillGrid").gameObject;
                                break;
                            }
                        }
                        btnUpgradeInSkillBag = childObj.transform.FindChild("Button-Upgrade").gameObject;
                        btnConvInSkillBag = childObj.transform.FindChild("Button-Conversion").gameObject;
                    }
                    else if (childObj.name.Equals("Child-BagUpgrade"))
                        skillUpgradeObj = childObj;
                }

            }
        }
     }
    
    /// <summary>
    /// Moves the single bag highlight onto parent and aligns it with parent's Texture-Icon child,
    /// which must exist. The first call creates the highlight from pfbSelectAnim. Later calls
    /// reparent it and reset its scale and rotation.
    /// </summary>
    private void SetSelectParent(GameObject parent, bool isShow)
    {
        print("SetSlectParent: parent="+parent.name);
        if(parent != null)
        {
            if (selectAnim != null)
            {
                selectAnim.SetActive(isShow);
                selectAnim.transform.parent = parent.transform;
                selectAnim.transform.localPosition = Tools.findObjInChild(parent, "Texture-Icon").transform.localPosition;
                selectAnim.transform.localScale = Vector3.one;
                selectAnim.transform.localRotation = Quaternion.identity;

                if (selectAnimSp == null)
                    selectAnimSp = selectAnim.GetComponent<UISprite>();
                Vector4 drawing = selectAnimSp.drawingDimensions;
                drawing.Set(selectAnimSp.drawingDimensions.x, selectAnimSp.drawingDimensions.y, 80, 80);
                
            }
            else
            {
                selectAnim = NGUITools.AddChild(parent, pfbSelectAnim);
                if (selectAnimSp == null)
                    selectAnimSp = selectAnim.GetComponent<UISprite>();
                Vector4 drawing = selectAnimSp.drawingDimensions;
                drawing.Set(selectAnimSp.drawingDimensions.x, selectAnimSp.drawingDimensions.y, 80, 80);
                selectAnim.transform.localPosition = Tools.findObjInChild(parent, "Texture-Icon").transform.localPosition;
                selectAnim.SetActive(true);
                
            }
        }
    }
    

	// Use this for initialization
	void Start () {
        // Covers a pet that was set before the component started. Update covers pets set later.
        if (isCurPetChange)
        {
            InitSkillBox();
            isCurPetChange = false;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (isCurPetChange)
        {
            InitSkillBox();
            isCurPetChange = false;
        }
        if(isBagChange)
        {
            // If the rebuilt bag still holds stones, the side panels are refreshed for the index
            // that InitSkillBagGrid left selected, which is 0 after any rebuild.
            InitSkillBagGrid();
            if (freeSkillStones != null && freeSkillStones.Count > 0)
                isStoneChange = true;
            isBagChange = !isBagChange;

        }
        if (isStoneChange)
        {
            if(skillInfoObj)
            {
                UpdateSkillInfo(freeSkillStones[curSelectStoneIndex]);
                skillInfoObj.SetActive(true);
            }

            if(skillConversionObj)
            {
                skillConversionObj.SetActive(false);
            }

            if(skillUpgradeObj)
            {
                // Below max level, the upgrade button is shown and the conversion button goes to
                // its own fixed offset. At max level, the conversion button takes the upgrade
                // button's position and the upgrade button is hidden.
                if (freeSkillStones[curSelectStoneIndex].GetStoneLv() < freeSkillStones[curSelectStoneIndex].GetMaxLv())
                {
                    UpdateUpgrade(skillUpgradeObj, freeSkillStones[curSelectStoneIndex]);
                    btnUpgradeInSkillBag.SetActive(true);
                    btnConvInSkillBag.transform.localPosition = new Vector3(0, -136, 0);
                }
                else
                {
                    btnConvInSkillBag.transform.localPosition = btnUpgradeInSkillBag.transform.localPosition;
                    btnUpgradeInSkillBag.SetActive(false);
                }
                // The upgrade panel is filled here but kept hidden; the Button-Upgrade click is
                // what shows it.
                skillUpgradeObj.SetActive(false);
            }    

            UpdateConversion(freeSkillStones[curSelectStoneIndex]);

            isStoneChange = !isStoneChange;
        }
	}

    /// <summary>
    /// Fills each cell named Child-SkillBox-&lt;i&gt; and selects the first slot that holds a
    /// stone. Example with four slots where slots 1 and 2 hold stones: index becomes 1, the
    /// highlight moves to cell 1, and slot 1's stone is described. If no slot holds a stone, the
    /// description is cleared, selectBoxIndex keeps its old value and the highlight stays where it
    /// was.
    /// </summary>
    private void InitSkillBox()
    {
        GameObject cell = null;
        if (currentPet != null && currentPet._skillBoxList != null)
        {
            int index = -1;
            for (int i = 0; i < currentPet._skillBoxList.Count; i++)
            {
                cell = Tools.findObjInChild(skillBoxGridObj, "Child-SkillBox-" + i);
                PetSkillBox box = currentPet._skillBoxList[i];
                
                if (index == -1 && box.skillStone != null)
                {
                    selectBoxIndex = i;
                    index = i;
                    SetBoxSelect(cell, true);
                }
                UpdateSkillBoxCell(cell, box.skillStone, box.isLock);
            }

            if(index > -1)
                UpdateSkillDesc(curSkillDescObj, currentPet._skillBoxList[index].skillStone);
            else
                UpdateSkillDesc(curSkillDescObj, null);
        }
    }

    /// <summary>
    /// The first call creates the slot highlight under parentObj and applies isShow. Later calls
    /// reparent it with a zero local position, identity rotation and unit scale, and copy the
    /// parent's layer so the highlight renders with the new parent.
    /// </summary>
    public void SetBoxSelect(GameObject parentObj, bool isShow)
    {
        if(parentObj != null)
        {
            if(boxSelect == null)
            {
                boxSelect = NGUITools.AddChild(parentObj, pfbSelectAnim);
                boxSelect.SetActive(isShow);
            }
            else
            {
                boxSelect.transform.parent = parentObj.transform;
                boxSelect.transform.localRotation = Quaternion.identity;
                boxSelect.transform.localPosition = Vector3.zero;
                boxSelect.transform.localScale = Vector3.one;
                boxSelect.layer = parentObj.layer;
                boxSelect.SetActive(isShow);
            }
            
        }
        
    }

    private void UpdateSkillBoxCell(GameObject skillCell, Pet_SkillStone stone, bool isLock)
    {
        GameObject tmpObj = null;
        GameObject labelName = null;
        GameObject labelLv = null;
        GameObject labelBg = null;
        GameObject texture = null;
        GameObject labelStudy = null;

        int index = 0;

        if(skillCell)
        {
            // The slot number is parsed back from the cell name. For example, Child-SkillBox-2
            // gives 2, and locked cells show it as slot 3.
            index = Tools.str2int(skillCell.name.Replace("Child-SkillBox-", string.Empty));
            for (int i = 0; i < skillCell.transform.childCount; i++ )
            {
                tmpObj = skillCell.transform.GetChild(i).gameObject;
                if(tmpObj != null)
                {
                    if (tmpObj.name.Equals("Label-Skill-Study"))
                    {
                        labelStudy = tmpObj;
                    }
                    else if (tmpObj.name.Equals("Label-Skill-Name"))
                    {
                        labelName = tmpObj;
                    }
                    else if (tmpObj.name.Equals("Sprite-Skill-bg"))
                    {
                        labelBg = tmpObj;
                    }
                    else if (tmpObj.name.Equals("Texture-SkillIcon"))
                    {
                        texture = tmpObj;
                    }
                    else if (tmpObj.name.Equals("Label-Skill-Lv"))
                    {
                        labelLv = tmpObj;
                    }
                }
            }

            // The cell is updated only when all five expected children are present; otherwise it
            // is left as it was.
            if (labelStudy != null && texture != null && labelLv != null && labelName != null && labelBg != null)
            {
                texture.SetActive(!isLock);
                labelName.SetActive(true);
                labelLv.SetActive(true);

                if(isLock)
                {
                    // A locked cell gets the slot03 background, red name and prompt text, a hidden
                    // icon and a hidden study label.
                    Tools.setSpriteContent(labelBg, "menubg_slot03", false);
                    Tools.setLabelText(labelName, "[e30c0c]技能槽" +(index+1), false);
                    Tools.setLabelText(labelLv, "[e30c0c]点击解锁", false);
                    labelStudy.SetActive(false);
                }
                else
                {
                    Tools.setSpriteContent(labelBg, "menubg_slot02", false);
                    if(stone != null)
                    {
                        labelStudy.SetActive(false);
                        Tools.setLabelText(labelName, stone.GetName());
                        Tools.setLabelText(labelLv, "Lv." + stone.GetStoneLv(), false);
                        Tools.setTextureContent(texture, stone.GetMatchSkillIconPath());
                    }   
                    else
                    {
                        // An open but empty slot hides the icon, name and level and shows only the
                        // study label.
                        texture.SetActive(false);
                        labelName.SetActive(false);
                        labelLv.SetActive(false);
                        labelStudy.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills the description area for stone, or clears it when stone is null. Child-Operate and its
    /// Button-Upgrade-Out are cached on the first pass that finds them. The null branch also uses
    /// them, so they must exist before a null stone is described.
    /// </summary>
    private void UpdateSkillDesc(GameObject descObj, Pet_SkillStone stone)
    {
        GameObject labelName = null;
        GameObject texture = null;
        GameObject labelSpend = null;
        GameObject labelDesc = null;

        if(descObj != null)
        {
            for (int i = 0; i < descObj.transform.childCount; i++)
            {
                if (descObj.transform.GetChild(i).name.Equals("Label-Mp-Value"))
                    labelSpend = descObj.transform.GetChild(i).gameObject;
                else if (descObj.transform.GetChild(i).name.Equals("Label-Skill-Name"))
                    labelName = descObj.transform.GetChild(i).gameObject;
                else if (descObj.transform.GetChild(i).name.Equals("Texture-Skill-Icon"))
                    texture = descObj.transform.GetChild(i).gameObject;
                else if (descObj.transform.GetChild(i).name.Equals("Label-Skill-Decri"))
                    labelDesc = descObj.transform.GetChild(i).gameObject;
                else if (descObj.transform.GetChild(i).name.Equals("Child-Operate") &&descOperateObj == null)
                {
                    descOperateObj = descObj.transform.GetChild(i).gameObject;
                    outUpBtnObj = descOperateObj.transform.FindChild("Button-Upgrade-Out").gameObject;
                }
            }

            if(stone == null )
            {
                Tools.setLabelText(labelSpend, "0", false);
                Tools.setLabelText(labelDesc, string.Empty, false);
                Tools.setLabelText(labelName, string.Empty, false);
                texture.SetActive(false);
                descOperateObj.SetActive(false);
                outUpBtnObj.SetActive(false);
            }
            else
            {
                Tools.setLabelText(labelSpend, string.Empty + stone.GetMpSpend(false));
                // When the level has reached GetMaxLv, a green suffix is appended. For example,
                // level 5 of max 5 shows the suffix, and level 4 of max 5 does not.
                Tools.setLabelText(labelName, stone.GetName() + "  [f6e022]Lv." + stone.GetStoneLv() + (stone.GetStoneLv() >= stone.GetMaxLv() ? "[5aed23](已至最高等级)" : string.Empty));
                Tools.setLabelText(labelDesc, stone.GetMatchSkillNote(1));
                Tools.setTextureContent(texture, stone.GetMatchSkillIconPath()); 
                texture.SetActive(true);
                descOperateObj.SetActive(true);

                // The upgrade-out button appears only while the stone is below its max level, so
                // Button-Upgrade-Out cannot be pressed for a maxed stone from here.
                if(stone.GetStoneLv() >= stone.GetMaxLv())
                {
	                outUpBtnObj.SetActive(false);
	            }
	            else
	            {
	                outUpBtnObj.SetActive(true);
	            }
            }
        }
    }

    /// <summary>
    /// Label and icon widgets of the unlock panel. They are found once and then reused.
    /// </summary>
    private GameObject unlockNeedAmount;
    private GameObject unlockDesc;
    private GameObject unlockIcon;
    /// <summary>
    /// Fills and shows the unlock panel for the slot at selectBoxIndex: how many unlock items the
    /// player owns, the cost line and the item icon. It is also registered as the PetUI callback by
    /// MyGameListener, so it refreshes the counts after that UI is used.
    /// </summary>
    public void UpdateUnlockContent()
    {
        if (unlockBoxObj != null)
        {
            // The child search runs only while unlockNeedAmount is still null. If Label-Count is
            // missing, the search repeats on every call.
            if(unlockNeedAmount == null)
            {
                GameObject contentObj = Tools.findObjInChild(unlockBoxObj, "Panel-Content");
                foreach (Transform t in contentObj.transform)
                {
                    if (t.name.Equals("Label-Count"))
                    {
                        if (unlockNeedAmount == null)
                            unlockNeedAmount = t.gameObject;
                    }
                    else if (t.name.Equals("Label-Desc"))
                        unlockDesc = t.gameObject;
                    else if (t.name.Equals("Texture"))
                        unlockIcon = t.gameObject;
                }
            }
           
            string apStr = string.Empty;
            int need = 0;
                        
            if (unlockNeedAmount)
            {
                // GetUnlockNeedNum is passed as the item number to each Item lookup. An owned
                // count of 0 is shown in red; any other count is plain.
                need = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF,
                    currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedNum(), GameData.mainRole, -1);
                if (need == 0)
                    apStr = "[e30c0c]" + need;
                else
                    apStr = need + string.Empty;
                Sdk.Tools.setLabelText(unlockNeedAmount, apStr + string.Empty);
            }

            if(unlockDesc)
            {
                // The amount in this line comes from GetCurUnlockNeed, which is the first locked
                // slot's amount. The item name comes from the selected slot.
                apStr = "消耗" + Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedNum()) +
                                "x" + GetCurUnlockNeed() + "[ffffff]解锁技能槽";
                Sdk.Tools.setLabelText(unlockDesc, apStr + string.Empty);
            }

            if(unlockIcon)
            {
                Tools.setTextureContent(unlockIcon, Item.SpecificProperty_forType(Goods.GOODS_TYPE._GOODS_TYPE_STUFF,
                    currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedNum(), 1) + string.Empty);
            }
            
            if (!unlockBoxObj.activeSelf)
                unlockBoxObj.SetActive(true);
        }
    }

    /// <summary>
    /// Returns GetUnlockNeedAmount of the first locked slot in list order, or 0 when every slot is
    /// unlocked. Because unlocking is allowed only in order and the unlock reply opens the first
    /// locked slot, this is the cost of the next slot to open.
    /// </summary>
    private int GetCurUnlockNeed()
    {
        int need = 0;
        for (int i = 0; i < currentPet._skillBoxList.Count; i++)
        {
            if (currentPet._skillBoxList[i].isLock)
            {
                need = currentPet._skillBoxList[i].GetUnlockNeedAmount();
                break;
            }
        }
        return need;
    }

    /// <summary>
    /// True when, for some locked slot, the owned count of that slot's unlock item reaches the
    /// first locked slot's amount. Returns false when no slot is locked.
    /// </summary>
    private bool isCanGoToUnlock()
    {
        for (int i = 0; i < currentPet._skillBoxList.Count; i++)
        {
            if (currentPet._skillBoxList[i].isLock)
            {
                if (Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF,
                    currentPet._skillBoxList[i].GetUnlockNeedNum(), GameData.mainRole, -1) >= GetCurUnlockNeed())
                    return true;
            }
        }
        return false;
    }


    public void OnMyPress(GameObject obj)
    {

    }

    #region

    /// <summary>
    /// Rebuilds the bag grid, selects the first stone and shows the bag in place of the role view.
    /// With no free stones it shows an alert and returns without opening the container.
    /// </summary>
    private void OpenSkillBag()
    {
        if (skillBagContainerObj != null)
        {
            InitSkillBagGrid();
            if (freeSkillStones != null && freeSkillStones.Count > 0)
            {
                curSelectStoneIndex = 0;
                isStoneChange = true;
            }
            else
            {
                UI_Alert.ShowAlert("未发现可装备的技能", 1.0f);
                return;
            }
        	Globals.uIRole.Show(false);
            skillBagContainerObj.SetActive(true);
        }
    }

	
    /// <summary>
    /// Destroys and recreates the bag grid from the player's unowned stones, three cells per row.
    /// It leaves stone 0 selected and highlighted. With no free stones, it closes the bag instead.
    /// </summary>
    private void InitSkillBagGrid()
    {
        if(skillBagObj != null && skillListObj != null && skillGridObj != null)
		{
            // Children are collected first and destroyed afterwards, because destroying them while
            // indexing by childCount would shift the indices. DestroyImmediate removes them at
            // once, so only the new rows exist when the grid repositions.
            List<Transform> needClearObjs = new List<Transform>();

            for (int i = 0; i < skillGridObj.transform.childCount; i++)
                needClearObjs.Add(skillGridObj.transform.GetChild(i));

			for (int i = 0; i < needClearObjs.Count; i++)
			{
				GameObject.DestroyImmediate(needClearObjs[i].gameObject);
			}

            GameObject skillLineObj = skillGridPfbObj;
            GameObject lineObj = null;
            GameObject childObj = null;

            // The list is reused and refilled from GameData.mainRole._petSkillStones on every
            // call. Only non-null stones whose owner pet id is 0 are kept, so equipped stones
            // never appear in the bag.
            if(freeSkillStones != null)
                freeSkillStones.Clear();
            
            if(freeSkillStones == null)
                freeSkillStones = new List<Pet_SkillStone>();

            if (GameData.mainRole._petSkillStones != null)
            {
                for (int i = 0; i < GameData.mainRole._petSkillStones.Count; i++)
                {
                    if (GameData.mainRole._petSkillStones[i] != null && GameData.mainRole._petSkillStones[i].GetOwnPetId() == 0)
                    {
                        freeSkillStones.Add(GameData.mainRole._petSkillStones[i]);
                    }    
                }
            }

            if (freeSkillStones == null || freeSkillStones.Count == 0)
            {
                skillBagContainerObj.SetActive(false);
                Globals.uIRole.Show(true);
                return;
            }

            int lineCount = 0;
            int lessCount = 0;
            // Row count is the stone count divided by three, rounded up. Example: 7 stones give
            // lessCount 1 and lineCount 2 + 1 = 3, so the last row shows one cell. 6 stones give
            // lessCount 0 and two full rows.
            lessCount = freeSkillStones.Count % 3;
            lineCount = freeSkillStones.Count / 3 + (lessCount == 0 ? 0 : 1);
            
            Pet_SkillStone stone = null;
            GameObject lv = null;
            GameObject name = null;
            GameObject icon = null;

			for (int i = 0; i < lineCount; i++)
            {
                // Each row is cloned from the Child-SKill-Line template with cells Child-Skill-0
                // to Child-Skill-2. The capital K in the row name keeps rows from matching the
                // Child-Skill- prefix that OnMyClick uses for cells.
                lineObj = NGUITools.AddChild(skillGridObj, skillLineObj);
                lineObj.name = "Child-SKill-Line-" + Tools.addPrefix(i, "0",  4);
                lineObj.transform.localPosition = new Vector3(0, 0, 0);

                if (i < lineCount-1)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        childObj = Tools.findObjInChild(lineObj, "Child-Skill-" + j);
                        stone = freeSkillStones[i*3 + j];
                        // The stone at index 0 always becomes the selection and gets the
                        // highlight, so every rebuild resets curSelectStoneIndex to 0.
                        if (i * 3 + j == 0)
                        {
                            curSelectStoneIndex = i * 3 + j;
                            SetSelectParent(childObj, true);
                        }

                        lv = Tools.findObjInChild(childObj, "Label-Skill-Lv");
                        name = Tools.findObjInChild(childObj, "Label-Skill-Name");
                        icon = Tools.findObjInChild(childObj, "Texture-Icon");

                        if (stone != null)
                        {
                            // Renaming the cell to Child-Skill-<stone id> lets OnMyClick and the
                            // upgrade reply find this cell again from the stone.
                            childObj.name = "Child-Skill-" + stone.GetStoneId();
                            Tools.setLabelText(lv, "Lv." + stone.GetStoneLv(), false);
                            Tools.setLabelText(name, stone.GetName(), false);
                            Tools.setTextureContent(icon, stone.GetMatchSkillIconPath());
                        }
                        
                    }
                }
                else
                {
                    for (int j = 0; j < 3; j++)
                    {
                        childObj = Tools.findObjInChild(lineObj, "Child-Skill-" + j);

                        // The last row is full when the count is a multiple of three. Otherwise
                        // only its first lessCount cells are filled and the rest are hidden, for
                        // example one shown and two hidden when 7 stones are listed.
                        if (lessCount == 0)
                        {
                            stone = freeSkillStones[i * 3 + j];
                            if (i * 3 + j == 0)
                            {
                                curSelectStoneIndex = i * 3 + j;
                                SetSelectParent(childObj, true); 
                            }
                            lv = Tools.findObjInChild(childObj, "Label-Skill-Lv");
                            name = Tools.findObjInChild(childObj, "Label-Skill-Name");
                            icon = Tools.findObjInChild(childObj, "Texture-Icon");

                            if (stone != null)
                            {
                                childObj.name = "Child-Skill-" + stone.GetStoneId();
                                Tools.setLabelText(lv, "Lv." + stone.GetStoneLv(), false);
                                Tools.setLabelText(name, stone.GetName(), false);
                                Tools.setTextureContent(icon, stone.GetMatchSkillIconPath());
                            }
                        }
                        else
                        {
                            if (j < lessCount)
                            {
                                                        
                                stone = freeSkillStones[i * 3 + j];
                                        
                                if (i * 3 + j == 0)
                                {
                                    curSelectStoneIndex = i * 3 + j;
                                    SetSelectParent(childObj, true);
                                    
                                }
                                lv = Tools.findObjInChild(childObj, "Label-Skill-Lv");
                                name = Tools.findObjInChild(childObj, "Label-Skill-Name");
                                icon = Tools.findObjInChild(childObj, "Texture-Icon");

                                if (stone != null)
                                {
                                    childObj.name = "Child-Skill-" + stone.GetStoneId();
                                    Tools.setLabelText(lv, "Lv." + stone.GetStoneLv(), false);
                                    Tools.setLabelText(name, stone.GetName(), false);
                                    Tools.setTextureContent(icon, stone.GetMatchSkillIconPath());
                                }
                                childObj.SetActive(true);
                            }
                            else
                            {
                                childObj.SetActive(false);
                            }
                        }
                        
                    }
                }
                lineObj.SetActive(true);
            }

            // Reposition lays the rows out now, and repositionNow asks UIGrid to lay them out
            // again on its next update.
            skillGridObj.GetComponent<UIGrid>().Reposition();
            skillGridObj.GetComponent<UIGrid>().repositionNow = true;
            // The scroll view is reset only while the bag is visible. The reset runs through the
            // DoRefresh coroutine, which is started by its name string.
            if(skillBagObj.activeSelf)
                StartCoroutine("DoRefresh");
        }
    }

    IEnumerator DoRefresh()
    {
        // Waiting until the end of the frame lets the grid layout apply before the scroll view
        // moves back to its start position.
        yield return new WaitForEndOfFrame();
        skillScrollView.ResetPosition();
    }


    /// <summary>
    /// Fills the bag info panel with name and level, MP spend, and the stone note followed by a
    /// blank line and the level-1 skill note. Nothing happens when the panel or the stone is null.
    /// </summary>
    private void UpdateSkillInfo(Pet_SkillStone stone)
    {
        if(skillInfoObj != null && stone != null)
        {
            GameObject skillTexture = Tools.findObjInChild(skillInfoObj, "Texture-Skill");
            GameObject skillName = Tools.findObjInChild(skillInfoObj, "Label-Name&Lv");
            GameObject skillSpend = Tools.findObjInChild(skillInfoObj, "Label-Spend");
            GameObject skillDesc = Tools.findObjInChild(skillInfoObj, "Label-Desc");

            Tools.setLabelText(skillName, string.Format("{0} Lv.{1}", stone.GetName(), stone.GetStoneLv()));
            Tools.setLabelText(skillSpend, stone.GetMpSpend(false).ToString());
            Tools.setLabelText(skillDesc, string.Format("{0}\r\n \r\n{1}", stone.GetNote(), stone.GetMatchSkillNote(1)));
            Tools.setTextureContent(skillTexture, stone.GetMatchSkillIconPath());
        }
    }

    /// <summary>
    /// Shows the player's pet skill points and diamonds, formatted by GameTools.GetValueDescStr,
    /// plus the points the stone converts into. For example, a stone converting to 30 shows " x
    /// 30".
    /// </summary>
    private void UpdateConversion(Pet_SkillStone stone)
    {
        if (skillConversionObj != null && stone != null)
        {
            GameObject data = Tools.findObjInChild(skillConversionObj, "Child-Data");
            GameObject label = Tools.findObjInChild(data, "Label-Bag");
            Tools.setLabelText(label, GameTools.GetValueDescStr(GameData.mainRole.GetPetSkillPoints()));

            label = Tools.findObjInChild(data, "Label-Diamond");
            Tools.setLabelText(label, GameTools.GetValueDescStr(GameData.mainRole.Diamond));
            GameObject normalObj = Tools.findObjInChild(skillConversionObj, "Child-Normal");
            GameObject get = Tools.findObjInChild(normalObj, "Label-Get");
            Tools.setLabelText(get, string.Format(" x {0}", stone.GetConversionAmount()));
            
        }
    }

    /// <summary>
    /// Serves both the bag upgrade panel and the equipped-slot panel (upgradeOutContentObj). It
    /// fills the current and next-level columns and the cost. The needed amount turns red when it
    /// exceeds the player's points, for example 50 needed with 40 owned.
    /// </summary>
    private void UpdateUpgrade(GameObject skillUpgradeObj, Pet_SkillStone stone)
    {
        if (stone != null && skillUpgradeObj)
        {
            GameObject child = Tools.findObjInChild(skillUpgradeObj, "Child-Cur");
            UpdateUpgradeChild(child, stone, 1);

            child = Tools.findObjInChild(skillUpgradeObj, "Child-Next");
            UpdateUpgradeChild(child, stone, 2);

            child = Tools.findObjInChild(skillUpgradeObj, "Child-Spend");
            GameObject labelNeed = Tools.findObjInChild(child, "Label-Amount");
            int points = GameData.mainRole.GetPetSkillPoints();
            Tools.setLabelText(labelNeed, points.ToString());

            labelNeed = Tools.findObjInChild(child, "Label-Need");
            labelNeed = child.transform.FindChild("Label-Need").gameObject;

            if (stone.GetUpgradeNeedAmount() > points)
            {
                Tools.setLabelText(labelNeed, string.Format("{0}{1}{2}", "[e30c0c]", stone.GetUpgradeNeedAmount(), "[-]"));
            }
            else
            {
                Tools.setLabelText(labelNeed, stone.GetUpgradeNeedAmount().ToString());
            }
            
        }
    }

    /// <summary>
    /// A flag of 1 shows current values: MP from GetMpSpend(false), the current level and skill
    /// note 1. Any other flag shows next-level values: GetMpSpend(true), the level plus one, and
    /// the skill note for that flag value.
    /// </summary>
    private void UpdateUpgradeChild(GameObject obj, Pet_SkillStone stone, int flag)
    {
        if (obj != null && stone != null)
        {
            GameObject child = Tools.findObjInChild(obj, "Label-Value");
            if (flag == 1)
                Tools.setLabelText(child, string.Empty + stone.GetMpSpend(false), false);
            else
                Tools.setLabelText(child, string.Empty + stone.GetMpSpend(true), false);
            child = Tools.findObjInChild(obj, "Label-Name&Lv");

            if (flag == 1)
                Tools.setLabelText(child, stone.GetName() + " Lv." + stone.GetStoneLv(), false);
            else
                Tools.setLabelText(child, stone.GetName() + " Lv."+ (stone.GetStoneLv()+1), false);
            child = Tools.findObjInChild(obj, "Label-Desc");

            if (flag == 1)
                Tools.setLabelText(child, stone.GetMatchSkillNote(1), false);
            else
                Tools.setLabelText(child, stone.GetMatchSkillNote((byte)flag), false);

        }
    }

    #endregion
    
    /// <summary>
    /// Button listener for the "not enough items" dialog. It acts only when strData matches the
    /// label that both OnMyClick call sites pass in.
    /// </summary>
    public class MyGameListener: GameListener
    {
        public MyGameListener(int act, string strData, object objEx)
            :base(act, strData, objEx)
        {
        }

        public override void callBack(int act, string strData, object objEx)
        {
            if("抽取卡片".Equals(strData))
            {
                // A non-empty result from CheckFunctionOpen is shown as an alert, and UI 309 is
                // not opened.
                string failedInfo = FunctionModule.CheckFunctionOpen(GameData.mainRole, 309);
                if(!string.IsNullOrEmpty(failedInfo))
                {
                    UI_Alert.ShowAlert(failedInfo, 1.0f);
                }
                else
                {
                    if (act == 1)
                    {
                        // Act 1 comes from the unlock panel. It registers UpdateUnlockContent
                        // through PetSkillUI.self, so self must be set when the dialog button is
                        // pressed.
                        PetUI.GetInstance().callback = PetSkillUI.self.UpdateUnlockContent;
                    }
                    UIManager.OpenUI(309, PetUI.GetInstance(), null, true);
                }
            }
        }
    }

    /// <summary>
    /// Index of the chosen slot in currentPet._skillBoxList. Requests send selectBoxIndex + 1, so
    /// their positions are one-based.
    /// </summary>
    private int selectBoxIndex;
    private GameObject descOperateObj;
    private GameObject outUpBtnObj;
    /// <summary>
    /// Dispatches on the clicked object's name. Clicks are ignored while the HTTP sender waits for
    /// a result, while no pet is set, and while a request from this panel is pending.
    /// </summary>
    public void OnMyClick(GameObject obj)
    {
        if (GameData.httpSender.NetNeedWaitResult())
        {
            return;
        }

        if (currentPet == null)
        {
            return;
        }

        if (isSending)
            return;

        if (obj.name.Equals("Button-GotoBless"))
        {
            // After UI 312 is used, its callback rebuilds the bag grid so that newly obtained
            // stones appear.
            PetUI.GetInstance().callback = InitSkillBagGrid;
            UIManager.OpenUI(312, PetUI.GetInstance(), null, true);
        }
        else if (obj.name.StartsWith("Child-SkillBox-"))
        {
            selectBoxIndex = Tools.str2int(obj.name.Replace("Child-SkillBox-", string.Empty));
            if (currentPet != null)
            {
                if (currentPet._skillBoxList[selectBoxIndex].skillStone == null)
                {
                    if (currentPet._skillBoxList[selectBoxIndex].isLock)
                    {
                        // Locked slots must be opened in order. A click on locked slot 0 has no
                        // predecessor and only clears the description. A slot that follows another
                        // locked slot is refused with an alert.
                        if (selectBoxIndex - 1 >= 0)
                        {
                            if (currentPet._skillBoxList[selectBoxIndex - 1].isLock)
                            {
                                UI_Alert.ShowAlert("[e30c0c]请依次开启", 1.0f);
                            }
                            else
                            {
                                int amount = currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedAmount();
                                SetBoxSelect(obj, true);
                                // Owning at least one unlock item is enough to open the unlock
                                // panel here. The full amount is checked later by Button-Unlock.
                                if (Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF,
                                    currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedNum(), GameData.mainRole, -1) > 0)
                                {
                                    Globals.uIRole.Show(false);
                                    UpdateUnlockContent();
                                }
                                else
                                {
                                    // With no items, the player is offered function module 309
                                    // through a dialog using act 0, which registers no callback.
                                    // If that module is missing or closed, a plain alert is shown
                                    // instead.
                                    FunctionModule fm = FunctionModule.GetFunctionModuleByNum(309);
                                    if (fm != null && fm.IsOpen)
                                    {
                                        string itemName = Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedNum());
                                        UI_Alert.ShowOperate2("解锁技能", string.Format("{0}[ffffff]不足，无法解锁|<spr>menubg_sts24</>在[e30c0c]{1}[-]中可以获取{2}", itemName, fm.FmName, itemName),
                                            null, new MyGameListener(0, "抽取卡片", null), string.Empty, null, 0);
                                    }
                                    else
                                    {
                                        UI_Alert.ShowAlert("未发现[e30c0c]" + Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedNum()), 1.0f);
                                    }
                                }
                            }
                        }
                        UpdateSkillDesc(curSkillDescObj, null);
                    }
                    else
                    {
                        // Clicking an open empty slot highlights it and opens the bag so a stone
                        // can be equipped into it.
                        SetBoxSelect(obj, true);
                        OpenSkillBag();
                        UpdateSkillDesc(curSkillDescObj, currentPet._skillBoxList[selectBoxIndex].skillStone);
                    }

                }
                else
                {
                    SetBoxSelect(obj, true);
                    UpdateSkillDesc(curSkillDescObj, currentPet._skillBoxList[selectBoxIndex].skillStone);
                }
            }
        }
        else if (obj.name.Equals("Button-Canel-Unlock") || obj.name.Equals("Button-Close-Unlock"))
        {
            if (unlockBoxObj != null)
            {
                unlockBoxObj.SetActive(false);
            }

            Globals.uIRole.Show(true);
        }
        else if (obj.name.Equals("Button-Unlock"))
        {
            int have = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF,
                currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedNum(), GameData.mainRole, -1);
            string itemName = Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedNum());
            
            // have becomes the count left after paying. For example, 3 owned with 5 needed gives
            // -2, which leads to the offer dialog with act 1 instead of a request.
            have -= currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedAmount();

            if (have < 0)
            {
                FunctionModule fm = FunctionModule.GetFunctionModuleByNum(309);
                if (fm != null && fm.IsOpen)
                {
                    UI_Alert.ShowOperate2("解锁技能", string.Format("{0}[ffffff]不足，无法解锁|<spr>menubg_sts24</>在[e30c0c]{1}[-]中可以获取{2}",
                        itemName, fm.FmName, itemName), "前往",
                                              new MyGameListener(1, "抽取卡片", null), string.Empty, null, 0);
                }
                else
                {
                    UI_Alert.ShowAlert("未发现[e30c0c]" + Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, currentPet._skillBoxList[selectBoxIndex].GetUnlockNeedNum()), 1.0f);
                }
            }
            else
            {   
                // Only the pet id is sent. The reply handler unlocks the first locked slot.
                SendUnlockSkillBox(currentPet.Id);
            }
        }
        else if (obj.name.Equals("Button-Conversion"))
        {
            if(skillConversionObj)
            {
                skillConversionObj.SetActive(true);
            }

            if(skillUpgradeObj)
            {
                skillUpgradeObj.SetActive(false);
            }

            if(skillInfoObj)
            {
                skillInfoObj.SetActive(false);
            }
        }
        else if (obj.name.Equals("Button-Dress"))
        {
            // Equipping goes only into an empty slot. It is refused when any slot already holds a
            // stone with the same stone number as the chosen bag stone.
            if (currentPet._skillBoxList[selectBoxIndex].skillStone == null)
            {
                for (int i = 0; i < currentPet._skillBoxList.Count; i++)
                {
                    if (currentPet._skillBoxList[i].skillStone != null &&
                        currentPet._skillBoxList[i].skillStone.GetStoneNumber() ==
                        freeSkillStones[curSelectStoneIndex].GetStoneNumber())
                    {
                        UI_Alert.ShowAlert("已装备此技能", 1.0f);
                        return;
                    }
                }

                SendDressSkill(currentPet.Id, freeSkillStones[curSelectStoneIndex].GetStoneId(), selectBoxIndex + 1);
            }
        }
        else if (obj.name.Equals("Button-Info"))
        {
            if(skillConversionObj)
            {
                skillConversionObj.SetActive(false);
            }

            if(skillUpgradeObj)
            {
                skillUpgradeObj.SetActive(false);
            }

            if(skillInfoObj)
            {
                skillInfoObj.SetActive(true);
            }
        }
        else if (obj.name.Equals("Button-Upgrade"))
        {
            // The upgrade panel is shown only for a stone below its max level. Otherwise the click
            // does nothing.
            if (freeSkillStones[curSelectStoneIndex] != null && freeSkillStones[curSelectStoneIndex].GetStoneLv() < freeSkillStones[curSelectStoneIndex].GetMaxLv())
            {
                if(skillConversionObj)
                {
                    skillConversionObj.SetActive(false);
                }

                if(skillUpgradeObj)
                {
                    skillUpgradeObj.SetActive(true);
                }

                if(skillInfoObj)
                {
                    skillInfoObj.SetActive(false);
                }
            }
        }
        else if (obj.name.Equals("Button-Up"))
        {
            if(freeSkillStones[curSelectStoneIndex] != null)
            {
                if (GameData.mainRole.GetPetSkillPoints() >= freeSkillStones[curSelectStoneIndex].GetUpgradeNeedAmount())
                {
                    if (freeSkillStones[curSelectStoneIndex].GetStoneLv() < freeSkillStones[curSelectStoneIndex].GetMaxLv())
                    {
                        // False routes the reply to the bag-stone branch of callBack instead of
                        // the equipped-slot branch.
                        isUpgradeOut = false;
                        SendUpgradeSkill(freeSkillStones[curSelectStoneIndex].GetStoneId());
                    }
                    else
                    {
                        UI_Alert.ShowAlert("已到顶级无法继续升级", 1.0f);
                    }
                }
                else
                {
                    UI_Alert.ShowAlert("宠物技能点[e30c0c]数量不足[ffffff],无法升级", 1.0f);
                }
            }
        }
        else if (obj.name.Equals("Button-Close-SkillOperate"))
        {
            if (skillBagContainerObj != null)
            {
                skillBagContainerObj.SetActive(false);
            }

            Globals.uIRole.Show(true);
        }
        else if (obj.name.StartsWith("Child-Skill-"))
        {
            // Bag cells were renamed to their stone id, so the parsed id is matched against
            // freeSkillStones. If nothing matches, the selection stays unchanged.
            int stoneId = Tools.str2int(obj.name.Replace("Child-Skill-", string.Empty));
            for (int i = 0; freeSkillStones != null && i < freeSkillStones.Count; i++)
            {
                if (freeSkillStones[i] != null && stoneId == freeSkillStones[i].GetStoneId())
                {
                    curSelectStoneIndex = i;
                    
                    SetSelectParent(obj, true);
                    isStoneChange = true;
                    break;
                }
            }

        }
        else if (obj.name.Equals("Button-Conversion-Sure"))
        {
            if(freeSkillStones[curSelectStoneIndex] != null)
            {
                SendConvertSkill(freeSkillStones[curSelectStoneIndex].GetStoneId(), 0);
            }
        }
        else if (obj.name.Equals("Button-Remove"))
        {
            // Removal is refused once the bag holds 100 or more free stones.
            if (freeSkillStones == null || freeSkillStones.Count < 100)
            {
                SendUnDressSkill(currentPet.Id, selectBoxIndex + 1);
            }
            else
            {
                UI_Alert.ShowAlert("宠物技能背包空间不足", 1.0f);
            }
        }
        else if (obj.name.Equals("Button-Upgrade-Out"))
        {
            if (currentPet._skillBoxList[selectBoxIndex].skillStone != null)
            {
                if (currentPet._skillBoxList[selectBoxIndex].skillStone.GetStoneLv() < currentPet._skillBoxList[selectBoxIndex].skillStone.GetMaxLv())
                {
                    // The panel opens only when its content object was found in Awake. The
                    // equipped stone in the selected slot is passed to UpdateUpgrade.
                    if (upgradeOutContentObj)
                    {
                        upgradeOutObj.SetActive(true);
                        Globals.uIRole.Show(false);
                        UpdateUpgrade(upgradeOutContentObj, currentPet._skillBoxList[selectBoxIndex].skillStone);
                    }
                }
                else
                {
                    UI_Alert.ShowAlert("已到顶级无法继续升级", 1.0f);
                }

            }
        }
        else if (obj.name.Equals("Button-Up-Out"))
        {
            if (currentPet._skillBoxList[selectBoxIndex].skillStone != null)
            {
                if (GameData.mainRole.GetPetSkillPoints() >= currentPet._skillBoxList[selectBoxIndex].skillStone.GetUpgradeNeedAmount())
                {
                    if (currentPet._skillBoxList[selectBoxIndex].skillStone.GetStoneLv() < currentPet._skillBoxList[selectBoxIndex].skillStone.GetMaxLv())
                    {
                        // True routes the reply to the equipped-slot branch of callBack.
                        isUpgradeOut = true;
                        SendUpgradeSkill(currentPet._skillBoxList[selectBoxIndex].skillStone.GetStoneId());
                    }
                    else
                    {
                        UI_Alert.ShowAlert("已到顶级无法升级", 1.0f);
                    }
                }
                else
                {
                    UI_Alert.ShowAlert("宠物技能点[e30c0c]数量不足[ffffff],无法升级", 1.0f);
                }
            }
        }
        else if (obj.name.Equals("Button-Close-Out"))
        {
            if (upgradeOutObj)
            {
                upgradeOutObj.SetActive(false);
                Globals.uIRole.Show(true);
            }   
        }
    }

    /// <summary>
    /// Checks whether itemAmount more of item itemNum fit in the bag. It compares the grids needed
    /// for the combined total with the idle grids plus the grids the current stack already uses.
    /// Example with stack size 99, 150 owned and 60 added: 210/99 = 2, plus 1 for the remainder,
    /// needs 3. The current stack uses 150/99 + 1 = 2, so with 1 idle grid, 3 &gt;= 3 returns true.
    /// </summary>
    public bool IsAllowPutInBag(int itemNum, int itemAmount)
    {
        Item item = new Item((byte)3, itemNum, 1);
        int maxStackCount = item.MaxStackCount;
        int bagIdleGridAmount = GameData.mainRole.GetBagSurplusGrid();
        int itemTotalCount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF,
            itemNum, GameData.mainRole, -1);

        int addGridAmount = (itemTotalCount + itemAmount) / maxStackCount;
        addGridAmount += (itemTotalCount + itemAmount) % maxStackCount == 0 ? 0 : 1;

        bagIdleGridAmount += (itemTotalCount % maxStackCount == 0) ? itemTotalCount / maxStackCount :
                        (itemTotalCount / maxStackCount + 1);

        return (bagIdleGridAmount >= addGridAmount);
    }

    private bool isChangeStone = false;
    /// <summary>
    /// Index into freeSkillStones of the stone shown in the side panels. It is set to 0 by each
    /// grid rebuild and by OpenSkillBag, and changed by cell clicks.
    /// </summary>
    private int curSelectStoneIndex;
    /// <summary>
    /// Unowned stones in grid order. Cell i*3+j of row i shows entry i*3+j.
    /// </summary>
    List<Pet_SkillStone> freeSkillStones;
    private bool isUpgradeOut = false;
    /// <summary>
    /// Set by every Send method and cleared only in callBack's finally block. While it is set,
    /// OnMyClick ignores clicks.
    /// </summary>
    private bool isSending = false;

    /// <summary>
    /// Request body layout: short act, long server time, UTF session id (empty when none), then pet
    /// id, stone id and the one-based position. The other Send methods share the same first three
    /// fields.
    /// </summary>
    private void SendDressSkill(int petId, int stoneId, int pos)
    {
        isSending = true;
        short _act = 1006;
        DataOutputStream _dos = new DataOutputStream();
        _dos.writeShort(_act);
        _dos.writeLong(GameData.GetServerTime());
        _dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        _dos.writeInt(petId);
        _dos.writeInt(stoneId);
        _dos.writeInt(pos);

        // _localParam is a bracketed text copy of the arguments, and _sendData is a description
        // for logs. Both are passed to send next to the bytes.
        string _localParam = "[" + petId + "," + stoneId + "," + pos + "]";

        string _sendData = "发送宠物学习技能:本地参数" + _localParam;

        GameData.httpSender.send(_act, _dos.toByteArray(), this, _sendData, _localParam, true, 4000L);
    }

    private void SendUnDressSkill(int petId, int pos)
    {
        isSending = true;
        short _act = 1015;
        DataOutputStream _dos = new DataOutputStream();
        _dos.writeShort(_act);
        _dos.writeLong(GameData.GetServerTime());
        _dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        _dos.writeInt(petId);
        _dos.writeInt(pos);

        string _localParam = "[" + petId + "," + pos + "]";

        string _sendData = "发送宠物卸下技能:本地参数" + _localParam;

        GameData.httpSender.send(_act, _dos.toByteArray(), this, _sendData, _localParam, true, 4000L);
    }

    private void SendUpgradeSkill(int stoneId)
    {
        isSending = true;
        short _act = 1007;
        DataOutputStream _dos = new DataOutputStream();
        _dos.writeShort(_act);
        _dos.writeLong(GameData.GetServerTime());
        _dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        _dos.writeInt(stoneId);
        string _localParam = "[" + stoneId + "]";

        string _sendData = "发送宠物升级技能:本地参数" + _localParam;

        GameData.httpSender.send(_act, _dos.toByteArray(), this, _sendData, _localParam, true, 4000L);
    }

    /// <summary>
    /// Only stoneId is written to the body. convertType appears only in the local parameter text.
    /// </summary>
    private void SendConvertSkill(int stoneId, int convertType)
    {
        isSending = true;
        short _act = 1008;
        DataOutputStream _dos = new DataOutputStream();
        _dos.writeShort(_act);
        _dos.writeLong(GameData.GetServerTime());
        _dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        _dos.writeInt(stoneId);
        string _localParam = "[" + stoneId + "," + convertType + "]";

        string _sendData = "发送宠物转化技能:本地参数" + _localParam;

        GameData.httpSender.send(_act, _dos.toByteArray(), this, _sendData, _localParam, true, 4000L);
    }

    private void SendUnlockSkillBox(int petId)
    {
        isSending = true;
        short _act = 1005;
        DataOutputStream _dos = new DataOutputStream();
        _dos.writeShort(_act);
        _dos.writeLong(GameData.GetServerTime());
        _dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        _dos.writeInt(petId);
        string _localParam = "[" + petId + "]";

        string _sendData = "发送宠物解锁技能:本地参数" + _localParam;

        GameData.httpSender.send(_act, _dos.toByteArray(), this, _sendData, _localParam, true, 4000L);
    }

    public void callBack(int act, int result, string strData)
    {

    }

    /// <summary>
    /// Applies a server reply by act code, where result 0 means success. Any other result shows
    /// strData as an alert. Exceptions are printed instead of propagated, and the finally block
    /// always clears isSending.
    /// </summary>
    public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
    {
        try
        {
            Sdk.Print.printString("宠物技能网络请求:联网监听act=" + act + "(" + sendDebugInfo + "),result=" + result + ",netData=" + strData);
            if (result == 0)
            {
                if (act == 1015)
                {
                    PetSkillBox box = currentPet._skillBoxList[selectBoxIndex];
                    // The flag is read before RemoveSkillStone, so it refers to the stone that is
                    // being removed.
                    int flag = box.skillStone.GetSkillFlag();
                    box.RemoveSkillStone(GameData.mainRole);
                    // The box is stored back into the list. If PetSkillBox is a value type, box is
                    // a copy, and this write is what keeps the change.
                    currentPet._skillBoxList[selectBoxIndex] = box;
                    UpdateSkillBoxCell(Tools.findObjInChild(skillBoxGridObj, "Child-SkillBox-" + selectBoxIndex),
                                          null, false);
                    UpdateSkillDesc(curSkillDescObj, box.skillStone);

                    if (flag == 2)
                    {
                        isParentWillChange = true;
                    }
                }
                else if (act == 1006)
                {
                    PetSkillBox box = currentPet._skillBoxList[selectBoxIndex];
                    // The owner id is set to the pet before dressing, so the next bag rebuild
                    // leaves this stone out.
                    freeSkillStones[curSelectStoneIndex].SetOwnPetId(GameData.mainRole, currentPet.Id);
                    box.DressStone(GameData.mainRole, freeSkillStones[curSelectStoneIndex], false);
                    currentPet._skillBoxList[selectBoxIndex] = box;
                    UpdateSkillBoxCell(Tools.findObjInChild(skillBoxGridObj, "Child-SkillBox-" + selectBoxIndex),
                                          currentPet._skillBoxList[selectBoxIndex].skillStone, false);
                    skillBagContainerObj.SetActive(false);
                    UpdateSkillDesc(curSkillDescObj, box.skillStone);

                    Globals.uIRole.Show(true);

                    if (box.skillStone.GetSkillFlag() == 2)
                    {
                        isParentWillChange = true;
                    }
                }
                else if (act == 1007) 
                {
                    // isUpgradeOut picks the target: the equipped stone in the selected slot, or
                    // the selected bag stone. In both branches the points are deducted using the
                    // cost read before the level is raised.
                    if (isUpgradeOut)
                    {
                        if (currentPet._skillBoxList[selectBoxIndex].skillStone != null)
                        {
                            GameData.mainRole.AddPetSkillPoints(-currentPet._skillBoxList[selectBoxIndex].skillStone.GetUpgradeNeedAmount());
                            currentPet._skillBoxList[selectBoxIndex].skillStone.AddStoneLv(1);
                            UpdateSkillDesc(curSkillDescObj, currentPet._skillBoxList[selectBoxIndex].skillStone);

                            UpdateSkillBoxCell(Tools.findObjInChild(skillBoxGridObj, "Child-SkillBox-" + selectBoxIndex),
                                         currentPet._skillBoxList[selectBoxIndex].skillStone, false);

                            if (currentPet._skillBoxList[selectBoxIndex].skillStone.GetStoneLv() < currentPet._skillBoxList[selectBoxIndex].skillStone.GetMaxLv())
                            {
                                UI_Alert.ShowAlert(currentPet._skillBoxList[selectBoxIndex].skillStone.GetName() + "等级[00ff00]+1", 1.0f);
                                // Below max level, the upgrade-out panel stays open and shows the
                                // next step. At max level it closes, and the role view comes back.
                                UpdateUpgrade(upgradeOutContentObj, currentPet._skillBoxList[selectBoxIndex].skillStone);
                            }
                            else
                            {
                                UI_Alert.ShowAlert(currentPet._skillBoxList[selectBoxIndex].skillStone.GetName() + "已升至顶级", 1.0f);
                                upgradeOutObj.SetActive(false);
                                Globals.uIRole.Show(true);
                            }
                        }
                        if (currentPet._skillBoxList[selectBoxIndex].skillStone.GetSkillFlag() == 2)
                        {
                            isParentWillChange = true;
                        }
                        isUpgradeOut = false;
                    }
                    else if (freeSkillStones[curSelectStoneIndex] != null)
                    {
                        GameData.mainRole.AddPetSkillPoints(-freeSkillStones[curSelectStoneIndex].GetUpgradeNeedAmount());
                        freeSkillStones[curSelectStoneIndex].AddStoneLv(1);
                        // The bag cell is found anywhere under the grid by its stone-id name, and
                        // only its level label changes. The grid is not rebuilt.
                        GameObject obj = Tools.findObjInChildAll(skillGridObj, "Child-Skill-" + freeSkillStones[curSelectStoneIndex].GetStoneId());
                        GameObject lv = Tools.findObjInChild(obj, "Label-Skill-Lv");
                        Tools.setLabelText(lv, "Lv." + freeSkillStones[curSelectStoneIndex].GetStoneLv());
                        UpdateConversion(freeSkillStones[curSelectStoneIndex]);
                        UpdateSkillInfo(freeSkillStones[curSelectStoneIndex]);

                        if (freeSkillStones[curSelectStoneIndex].GetStoneLv() < freeSkillStones[curSelectStoneIndex].GetMaxLv())
                        {
                            UI_Alert.ShowAlert(freeSkillStones[curSelectStoneIndex].GetName() + "等级[00ff00]+1", 1.0f);
                            UpdateUpgrade(skillUpgradeObj, freeSkillStones[curSelectStoneIndex]);
                        }
                        else
                        {
                            UI_Alert.ShowAlert(freeSkillStones[curSelectStoneIndex].GetName() + "已升至顶级", 1.0f);
                            // Repeats Update's max-level layout and returns the side area to the
                            // info panel.
                            btnUpgradeInSkillBag.SetActive(false);
                            btnConvInSkillBag.transform.localPosition = btnUpgradeInSkillBag.transform.localPosition;
                            skillInfoObj.SetActive(true);
                            skillConversionObj.SetActive(false);
                            skillUpgradeObj.SetActive(false);
                        }
                    }

                }
                else if (act == 1008)
                {
                    if (freeSkillStones[curSelectStoneIndex] != null)
                    {
                        // The converted stone is removed from the player's list by stone id. Its
                        // conversion amount is then read from freeSkillStones, which still holds
                        // it. After that, isBagChange makes Update rebuild the bag without the
                        // stone.
                        int removeIndex = -1;
                        for (int i = 0; GameData.mainRole._petSkillStones != null && i < GameData.mainRole._petSkillStones.Count; i++)
                        {
                            if (GameData.mainRole._petSkillStones[i] != null && GameData.mainRole._petSkillStones[i].GetStoneId() == freeSkillStones[curSelectStoneIndex].GetStoneId())
                            {
                                removeIndex = i;
                                break;
                            }
                        }

                        if (removeIndex > -1)
                        {
                            GameData.mainRole._petSkillStones.RemoveAt(removeIndex);
                        }

                        int point = freeSkillStones[curSelectStoneIndex].GetConversionAmount();
                        string info = string.Format("获得[e30c0c]宠物技能点 + {0}", point);

                        GameData.mainRole.AddPetSkillPoints(point);
                        UI_Alert.ShowAlert(info, 1.0f);
                    }

                    isBagChange = true;
                }
                else if (act == 1005)
                {
                    // Unlocks the first locked slot in list order, which matches the in-order rule
                    // that OnMyClick enforces.
                    int index = -1;
                    for (int i = 0; currentPet._skillBoxList != null && i < currentPet._skillBoxList.Count; i++)
                    {
                        if (currentPet._skillBoxList[i].isLock)
                        {
                            PetSkillBox box = currentPet._skillBoxList[i];
                            box.isLock = false;
                            currentPet._skillBoxList[i] = box;
                            index = i;
                            break;
                        }
                    }

                    // Non-empty reply data is parsed as JSON and applied to the player's goods by
                    // Goods.UpdateGoodsByJson.
                    if (!Tools.isNull(strData))
                        Goods.UpdateGoodsByJson(act, 1, JSON.Load(strData), GameData.mainRole);

                    if (index > -1)
                    {
                        // The newly opened cell is redrawn as an empty, unlocked slot.
                        UpdateSkillBoxCell(Tools.findObjInChild(skillBoxGridObj, "Child-SkillBox-" + index),
                                              null, false);
                    }
                    if (unlockBoxObj != null)
                    {
                        unlockBoxObj.SetActive(false);
                    }

                    Globals.uIRole.Show(true);
                }
            }
            else
            {
                UI_Alert.ShowAlert(strData, 1.0f);
            }
        }
        catch (Exception _e)
        {
            Sdk.Print.printException(_e);
        }
        finally
        {
            isSending = false;
        }
    }
}
