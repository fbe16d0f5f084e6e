/*
 * Runs a ticker that scrolls text messages leftward across a panel, one after another. AddText
 * queues a message and creates its label at once only when the queue is empty; otherwise it links
 * the message to the last queued one. Each Update moves live labels left by speed and creates a
 * waiting label once its predecessor has fully entered. It also removes and destroys labels that
 * passed their end position, hiding the background when the queue empties.
 */
using System;
using UnityEngine;
using Net;
using Games;

public class ScrollInfoText : MonoBehaviour 
{
	static string TAG = "ScrollInfoText";

	#region Parameter
	private ScrollInfo[] scrollInfo = null;			// 滚动消息
	private float x_StartPosition ;					// 开始位置
	private GameObject obj_bg;
	private GameObject obj_scrollInfo;
	#endregion	

	#region Property
	[HideInInspector]
	public float x_SpaceInfo = 200f;				// 两条信息的间隔
	[HideInInspector]
	public float speed = 1f;						// 移动速度
	[HideInInspector]
	public float ScaleSize = 0.8f;					// 尺寸
	
	#endregion
	
	void Awake()
	{
		obj_scrollInfo = transform.Find("Panel-ScrollInfo").gameObject;
		// Labels start at half the panel width; e.g. an 800-wide panel starts them at x 400.
		x_StartPosition = obj_scrollInfo.GetComponent<UIPanel>().width / 2;
		
		Transform tr_scr = transform.Find("Obj-bg");
		if (tr_scr != null) 
		{
			obj_bg = tr_scr.gameObject;
		}
	}
	
	void Update () 
	{
		ScrollInfo[] sifArr = null;
		for(int i = 0; scrollInfo != null && i < scrollInfo.Length; i++)				// 每帧检查吱要滚动的 记录
		{
			if (scrollInfo[i] != null && scrollInfo[i].obj_scroll != null) 
			{
				// Finished items are collected first and removed after the loop, so the array is
				// not replaced while it is being iterated.
				if (scrollInfo[i].obj_scroll.transform.localPosition.x <= (scrollInfo[i].x_endPosition)) 
				{
					sifArr = AddToArr(sifArr,scrollInfo[i]);
				}
				else 
				{
					// Movement is a fixed amount per frame, not per second, so the scroll rate
					// follows the frame rate.
					scrollInfo[i].obj_scroll.transform.localPosition = new Vector3(scrollInfo[i].obj_scroll.transform.localPosition.x - speed, 
					                                                     scrollInfo[i].obj_scroll.transform.localPosition.y, scrollInfo[i].obj_scroll.transform.localPosition.z);
				}
			}
			else if (scrollInfo[i] != null && scrollInfo[i].obj_scroll == null && scrollInfo[i].PreScrollInfo != null && scrollInfo[i].PreScrollInfo.obj_scroll != null) 
			{	// 当前一个记录已经滚动到一定位置时再生成一个
				// Example: with start 400 and a 120-wide predecessor, the next label appears once
				// the predecessor reaches x 280, and it spawns at 400 + 200 = 600.
				if (scrollInfo[i].PreScrollInfo.obj_scroll.transform.localPosition.x <= (x_StartPosition - scrollInfo[i].PreScrollInfo.contentWidth)) 
				{
					scrollInfo[i].CreateLabel(obj_scrollInfo,scrollInfo[i].content,x_StartPosition + x_SpaceInfo,x_SpaceInfo,ScaleSize);
				}
			}
		}
		for (int i = 0; sifArr != null && i < sifArr.Length; i++) 					// 消息动态移动完毕移出并释放资源
		{
			for(int j = 0; scrollInfo != null && j < scrollInfo.Length; j++)
			{
				if (sifArr[i] == scrollInfo[j])
				{
					scrollInfo[j].Clear();											
					scrollInfo = RemoveToArr(scrollInfo,scrollInfo[j]);
					if (scrollInfo == null && obj_bg != null) 
					{
						obj_bg.SetActive(false);
					}
					break;
				}
			}
		}
	}

	public void AddText(string content)
	{
		if (string.IsNullOrEmpty(content)) 
		{
			return;
		}
		
		if (obj_bg != null) 
		{
			obj_bg.SetActive(true);
		}
		ScrollInfo si = new ScrollInfo();
		si.content = content;
		// Only a message added to an empty queue gets a label at once; later ones wait for Update
		// to create theirs.
		if (scrollInfo == null || scrollInfo.Length == 0) 
		{
			si.CreateLabel(obj_scrollInfo,content,x_StartPosition,x_SpaceInfo,ScaleSize);
		}
		else 
		{
			si.PreScrollInfo = scrollInfo[scrollInfo.Length - 1];
		}
		scrollInfo = AddToArr(scrollInfo,si);
	}
	
	public ScrollInfo[] GetScrollInfo()
	{
		return scrollInfo;
	}
	
	private ScrollInfo[] AddToArr(ScrollInfo[] arr,ScrollInfo add)
	{
		ScrollInfo[] arrNew = null;
		
		if (arr == null) {
			arrNew = new ScrollInfo[1];
			arrNew[0] = add;
		} else {
			arrNew = new ScrollInfo[arr.Length + 1];
			Array.Copy(arr, 0, arrNew, 0, arr.Length);
			arrNew[arrNew.Length - 1] = add;
		}
		
		return arrNew;
	}
	
	private ScrollInfo[] RemoveToArr(ScrollInfo[] arr, ScrollInfo rm)
	{
		// Any array of one or fewer elements yields null, the empty-queue state that Update and
		// AddText check for.
		if (arr == null || arr.Length <= 1) {
			return null;
		}
		
		int n = -1;
		for (int i = 0; i < arr.Length; i++) {
			if (arr[i] == rm) {
				n = i;
			}
		}
		
		if (n >= 0){
			// Shifts later items left within the passed array, then copies all but the last slot
			// into a new, shorter array.
			for (int i = n; i < arr.Length - 1; i++) {
				arr[i] = arr[i + 1];
			}
			ScrollInfo[] new_arr = new ScrollInfo[arr.Length - 1];
			Array.Copy(arr, 0, new_arr, 0, arr.Length - 1);
			arr = new_arr;
		}
		
		return arr;
	}
	
	public class ScrollInfo
	{
		public float x_endPosition;							// 信息滚动到的终点位置
		public string content;								// 要滚动的信息
		
		public GameObject obj_scroll;
		public ScrollInfo PreScrollInfo;					//对前一个的引用

		public float contentWidth;
		
		public void CreateLabel(GameObject obj_parent,string content,float x_StartPosition,float x_SpaceInfo , float ScaleSize)
		{	//生成信息
			obj_scroll = NGUITools.AddChild(obj_parent);
			obj_scroll.name = "scrollInfo";
			UILabel label = obj_scroll.AddComponent<UILabel>();
			label.text = content;
			label.bitmapFont = Globals.uiFont;
			label.fontSize = 20;
			label.depth = 30;
			label.pivot = UIWidget.Pivot.Left;		// 左对齐 不然动态生成label大小不一样
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
			
			label.MakePixelPerfect ();
			
			contentWidth = BagUI.GetStrWidth(content,ScaleSize);
			
			// Example: start 400 and width 120 give an end of -520, which takes 920 frames at
			// speed 1. Later labels receive start plus spacing here, e.g. 600, so their end is
			// -720.
			x_endPosition = -x_StartPosition - contentWidth;
			obj_scroll.gameObject.transform.localScale = new Vector3 (ScaleSize,ScaleSize,ScaleSize);
			obj_scroll.gameObject.transform.localPosition = new Vector3 (x_StartPosition,0,-1);
			
		}
		
		public void Clear()										// 消除要滚动的消息资源
		{
			if (null != obj_scroll) 
			{
				GameObject.Destroy(obj_scroll);
				obj_scroll = null;
			}
		}
	}
}
