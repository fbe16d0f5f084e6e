/*
 * Shows NPC favor progress grouped by scene. Start copies scene numbers and their unlocking
 * main-task numbers from Assistant, builds one button per scene and selects the first unlocked
 * scene. Selecting an unlocked scene rebuilds the NPC list for it; each row shows the name, a
 * level requirement, three heart sprites and the current and maximum value. A path-find click
 * calls the close delegate and then asks Game to navigate to that NPC in the current scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using TinyJSON;

public class AssistantFavorUI : MonoBehaviour {

    [SerializeField]
    private UIScrollView favorScrollView;
    [SerializeField]
    private UIGrid favorGrid;
    [SerializeField]
    private GameObject favorPrefab;

    [SerializeField]
    private UIScrollView sceneScrollView ;
    [SerializeField]
    private UIGrid sceneGrid;
    [SerializeField]
    private GameObject scenePrefab;

    /// <summary>
    /// Parallel to mainTaskNums: sceneNums[i] is unlocked once task mainTaskNums[i] is completed,
    /// so mainTaskNums needs at least as many entries.
    /// </summary>
    private int[] sceneNums;
    private int[] mainTaskNums;

    public delegate void Close();
    /// <summary>
    /// Invoked before navigation starts, letting the owner close this panel.
    /// </summary>
    public Close close;

    /// <summary>
    /// Zero means no scene has been selected yet.
    /// </summary>
    private int curSceneNum;

	void Start () {

        sceneNums = Assistant.favorSceneNums;
        mainTaskNums = Assistant.favorSceneMainTaskNums;

        InitSceneGrid();
        StartCoroutine("RefreshScrollBar");
	}

    private void InitSceneGrid()
    {
        int sceneNum = sceneNums != null ? sceneNums.Length : 0;
        GameObject sceneObj = null;
        for (int i = 0; i < sceneNum; i++)
        {
            sceneObj = NGUITools.AddChild(sceneGrid.gameObject , scenePrefab);
            if (TaskManager.GetInstance().CheckTaskCompleted(GameData.mainRole , mainTaskNums[i]))
            {
                sceneObj.transform.FindChild("Label").GetComponent<UILabel>().text = MapData.GetName(sceneNums[i]);
            }
            else
            {
                sceneObj.transform.FindChild("Label").GetComponent<UILabel>().text = 
                    string.Format("{0} [e30c0c](暂未开放)" , MapData.GetName(sceneNums[i]));
            }
            // The scene number is padded to four digits, e.g. 12 becomes Child-Scene-0012;
            // SelectScene parses it back.
            sceneObj.name = string.Format("Child-Scene-{0:D4}" , sceneNums[i]);
            // SelectScene sets curSceneNum only for an unlocked scene, so each locked scene before
            // the first unlocked one is also tried and shows its alert.
            if (curSceneNum == 0)
            {
                SelectScene(sceneObj);
            }
            sceneObj.SetActive(true);
        }
        sceneGrid.Reposition();
    }

    private GameObject lastScene;
    private void SelectScene(GameObject scene)
    {
        // Selecting the already selected scene does nothing.
        if (scene != lastScene)
        {
            int sceneNum = Sdk.Tools.str2int(scene.name.Replace("Child-Scene-" , string.Empty));
            // Finds the scene's position in sceneNums to get its unlocking task; an unknown scene
            // is ignored.
            int mainTaskIndex = Sdk.Tools.getIndexByInt(sceneNums , sceneNum);
            if (mainTaskIndex > -1)
            {
                if (TaskManager.GetInstance().CheckTaskCompleted(GameData.mainRole , mainTaskNums[mainTaskIndex]))
                {
                    if (lastScene)
                    {
                        lastScene.GetComponent<UISprite>().spriteName = "menubg_pub01";
                    }
                    lastScene = scene;
                    curSceneNum = sceneNum;
                    lastScene.GetComponent<UISprite>().spriteName = "menubg_pub12b";
                    InitFavorList(curSceneNum);
                }
                else
                {
                    UI_Alert.ShowAlert("暂未开放" , 1f);
                }
            }
        }
    }

    private void InitFavorList(int sceneNum)
    {
        //先清除原来的
        List<Transform> favorCells = new List<Transform>();
        for (int i = 0; i < favorGrid.transform.childCount; i++)
        {
            favorCells.Add(favorGrid.transform.GetChild(i));
        }
        for (int i = 0; i < favorCells.Count; i++)
        {
            DestroyImmediate(favorCells[i].gameObject);
        }
        favorCells.Clear();
        favorCells = null;

        int[] needInitNpcNums = Npc.GetHaveGoodFeelingNpcByMap(sceneNum);
        
        if (needInitNpcNums != null)
        {
            GameObject favorObj = null;
            for (int i = 0; i < needInitNpcNums.Length; i++)
            {
                favorObj = NGUITools.AddChild(favorGrid.gameObject , favorPrefab);
                favorObj.name = string.Format("Child-Favor-{0:D4}" , needInitNpcNums[i]);
                InitFavorCell(favorObj , needInitNpcNums[i]);
                favorObj.SetActive(true);
            }
            favorGrid.Reposition();
            favorScrollView.ResetPosition();
        }
    }

    private void InitFavorCell(GameObject favor , int npcNum)
    {
        UILabel nameLabel = favor.transform.FindChild("Label-Name").GetComponent<UILabel>();
        UILabel alertLabel = favor.transform.FindChild("Label-Alert").GetComponent<UILabel>();
        GameObject btnPathFind = favor.transform.FindChild("Button-PathFind").gameObject;

        nameLabel.text = Npc.GetName(Npc.TYPE_NPC.TYPE_MapNpc , npcNum);
        int needLv = Npc.GetGiveNeedLv(npcNum);
        if (GameData.mainRole.Lv < needLv)
        {
            alertLabel.gameObject.SetActive(true);
            alertLabel.text = string.Format("[e30c0c]需要等级 Lv.{0}" , needLv);
            btnPathFind.SetActive(false);
        }
        else
        {
            alertLabel.gameObject.SetActive(false);
            btnPathFind.SetActive(true);
        }

        Transform favorTF = favor.transform.FindChild("Favor");
        UISprite[] favorSpr = null;
        // Collects the three heart sprites Favor-0 to Favor-2 into one array for
        // NpcDialogUI.SetGoodFeelingStarSpr.
        for (int i = 0; i < 3; i++)
        {
            favorSpr = Sdk.ext<UISprite>.AddOrMake(favorSpr , favorTF.FindChild(string.Format("Favor-{0}" , i)).GetComponent<UISprite>());
        }
        NpcDialogUI.SetGoodFeelingStarSpr(npcNum , favorSpr);

        UILabel progressLabel = favorTF.FindChild("Label-Progress").GetComponent<UILabel>();
        progressLabel.text = string.Format("{0} / {1}" , Npc.GetCurGoodFeelingValue(npcNum) , Npc.GetMaxGoodFeeling(npcNum));
    }

    IEnumerator RefreshScrollBar()
    {
        yield return new WaitForEndOfFrame();
        favorScrollView.ResetPosition();
        sceneScrollView.ResetPosition();
    }

    public void OnMyClick(GameObject click)
    {
        if (click.name.StartsWith("Child-Scene"))
        {
            SelectScene(click);
        }
        else if (click.name.StartsWith("Button-PathFind"))
        {
            // The button's parent is the row named Child-Favor-NNNN in InitFavorList.
            int npcNum = Sdk.Tools.str2int(click.transform.parent.name.Replace("Child-Favor-" ,  string.Empty));

            if (close != null)
            {
                close();
            }
            // The scene and NPC numbers are passed as floats after a leading 1f.
            Games.Game.GetInstance().Gps(new float[] { 1f, curSceneNum, npcNum }, null);
        }
    }
}
