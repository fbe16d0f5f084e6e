/*
 * Shows a summary panel for one pet by driving the PetAbstractInfoUI component on the same prefab.
 * The pet comes from the static Pet property, so it must be set before OpenUI. OnEnable hands that
 * pet to the panel and adds a finger hint based on the main role's lineup. Clicks go through the
 * panel's own handler, and the open button passes the pet on to UI 801 after this panel is
 * destroyed.
 */
using System;
using UnityEngine;
using Sdk;

public class PetShowInfoUI : UI, TouchListener
{
    private static PetShowInfoUI _self;
    private static Pet _pet;
    private PetAbstractInfoUI abstractInfo;

    private static string Tag = "显示宠物信息界面（用于战斗捕获宠物显示）";

    public static Pet Pet
    {
        set { _pet = value; }
        get { return _pet; }
    }

    /// <summary>
    /// A new panel relies on AddComponent running Awake, which stores the instance in _self before
    /// UISet and the return use it. An existing instance is only reactivated, which fires OnEnable
    /// again and reloads _pet.
    /// </summary>
    public static UI OpenUI(int id, UI preUI = null, System.Object objEx = null)
    {
        if (null == _self || null == _self.gameObject)
        {
            GameObject tmp = UIManager.MakeUI("UI/Prefabs/Panel-PetAbstractInfoUI", GameRoot.root_AllUI);
            tmp.AddComponent<PetShowInfoUI>();
            tmp.transform.localPosition = new Vector3(tmp.transform.localPosition.x, tmp.transform.localPosition.y,
                tmp.transform.localPosition.z - 10f);
            tmp.name = "Panel-PetShowInfoUI";
        }
        else
        {
            _self.gameObject.SetActive(true);
        }
        UIManager.UISet(id, _self, preUI);
        return _self;
    }

    public static PetShowInfoUI GetInstance()
    {
        return _self;
    }

    public override void ShowUI()
    {
        base.ShowUI();
    }

    void OnDisable()
    {
        TouchCenter.unRegisterListener(this);
    }

    public override void DestroyUI()
    {
        base.DestroyUI();
        _self = null;
        _pet = null;
    }

    void Awake()
    {
        _self = this;
    }

    void OnEnable()
    {
        TouchCenter.registerListener(this);
        abstractInfo = this.gameObject.GetComponent<PetAbstractInfoUI>();
        abstractInfo.SetCurPet(_pet);
        bool isShowAni = false;
        // A pet counts as in the lineup when the first entry of GetLineupPos is nonzero. With 3
        // such pets, 3 < 5 and the hint shows; a null pet list also shows it.
        if (GameData.mainRole.Pets == null) isShowAni = true;
        else
        {
            int inLineup = 0;
            for (int i = 0; i < GameData.mainRole.Pets.Count; i++)
            {
                int[] lineUpPos = GameData.mainRole.Pets[i].GetLineupPos();
                if (lineUpPos == null) continue;
                if (lineUpPos[0] != 0) inLineup++;
            }
            if (inLineup < 5)
            {
                isShowAni = true;
            }
        }
        if (isShowAni) abstractInfo.ShowFingerAni();
    }

    public bool OnMyClick(GameObject sender)
    {
        if (GameData.httpSender.NetNeedWaitResult() || null == _self) return false;
        if (abstractInfo && abstractInfo.OnMyClick(sender))
        {
            if (sender.Equals(abstractInfo.btn_Close))
            {
                this.DestroyUI();
            }
            else if (sender.Equals(abstractInfo.btn_OpenPFW))
            {
                // DestroyUI clears the static _pet, so the pet is copied first and then handed to
                // UI 801.
                Pet cache = _pet;
                this.DestroyUI();
                UIManager.OpenUI(801, null, cache, true);
            }
            return true;
        }
        return false;
    }

    public bool OnMyPress(GameObject sender)
    {
        return false;
    }
}
