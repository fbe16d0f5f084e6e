/*
 * Drives the battle item panel: it lists the acting role's items as scroll entries, relays clicks
 * on them to item use, and tears the list down on close. getInstance lazily builds one shared
 * instance and the quality colour table. init must run before show can reveal the panel, and it
 * only rebuilds the list while haveInit is false. close clears that flag and the entries, so the
 * next init rebuilds them. useItem highlights valid targets, moves the camera and switches the
 * battle into target selection.
 */
using System.Collections;
using UnityEngine;
using Sdk;
namespace Battle
{
	public class UIItem
	{
		/// <summary>
		/// Single shared instance. The nested listener reaches btnClose and useItem through it.
		/// </summary>
		private static UIItem self;
		private MyTouchListener myTouchListener;
		/// <summary>
		/// Set at the end of init and cleared by close. While it is true, init skips the rebuild
		/// and show(true) is allowed.
		/// </summary>
		private bool haveInit = false;
		
		public GameObject itemPanel;
		public GameObject btnClose;
		public GameObject scrollView;
		public GameObject scrollBar;
		
		private GameObject itemNodeSample;
		private BattleRole currBattleRole;
		/// <summary>
		/// Overwritten on each loop pass, so after init it holds the last item entry's use button,
		/// or null when there are no items.
		/// </summary>
		private GameObject itemBtn;

		public static UIItem getInstance()
		{
			if (self == null) {
				self = new UIItem ();
				// Built once, together with the instance. A quality value q uses index q-1, so
				// only qualities 1 to 6 map to a colour; for example, quality 1 gives white
				// (255,255,255).
				qualityColors = new Color32[6];
				qualityColors[0] = new Color32(255,255,255,255);
				qualityColors[1] = new Color32(0,255,0,255);
				qualityColors[2] = new Color32(0,223,255,255);
				qualityColors[3] = new Color32(255,0,255,255);
				qualityColors[4] = new Color32(255,0,0,255);
				qualityColors[5] = new Color32(255,255,0,255);
			}
			return self;
		}
		
		public void show(bool isShow)
		{
			// Showing needs both the request and a completed init; any other combination hides the
			// panel.
			if(isShow && haveInit)
			{
				if(itemPanel != null)
					itemPanel.SetActive(true);
			}else{
				if(itemPanel != null)
					itemPanel.SetActive(false);
			}
		}

		private void findUIObjs()
		{
			// Every lookup after this one searches under itemPanel, so ItemPanel must be found
			// first.
			itemPanel = Sdk.Tools.findObjInChildAll(UIStore.getInstance().UIRoot,"ItemPanel");
			btnClose = Sdk.Tools.findObjInChildAll(itemPanel, "btnClose");
			scrollView = Sdk.Tools.findObjInChildAll(itemPanel, "ScrollView");
			scrollBar = Sdk.Tools.findObjInChildAll(itemPanel, "ScrollBar");
			itemNodeSample = Sdk.Tools.findObjInChildAll(itemPanel,"itemNodeSample");
		}
		
		
		static UnityEngine.Color32[] qualityColors;
		
		/// <summary>
		/// On the first call after a close, it registers the touch listener and clones one entry
		/// per item. Later calls only reactivate the panel.
		/// </summary>
		public void init(BattleRole battleRole)
		{
			if(!haveInit)
			{
				findUIObjs();
				
				myTouchListener = new MyTouchListener();
				bool isSucc = TouchCenter.registerListener(myTouchListener);
				
				currBattleRole = battleRole;
				Vector3 sampleInitPos = new Vector3(-13f,-30f,0);
				// Each entry sits 105 units below the previous one. For example, entry 2 lands at
				// (-13, -30 - 210, 0) = (-13, -240, 0).
				int itemNodeHeight = 105;
				
				ArrayList items = battleRole.myItems;
				
				scrollBar.GetComponent<UIScrollBar>().value = 0;
				itemBtn = null;
				for(int i = 0; items != null && i < items.Count; i++)
				{
					Item item = (Item)items[i];
					
					string itemIconPath = item.itemFixData.iconPath;
					// Icon textures are loaded once and cached on the shared item data, so later
					// opens reuse them.
					if(item.itemFixData.iconRes == null)
					{
						Texture iconRes = Sdk.Tools.Load(item.itemFixData.iconPath,typeof(Texture)) as Texture;
						item.itemFixData.iconRes = iconRes;
					}
					
					GameObject itemNode = NGUITools.AddChild(scrollView,itemNodeSample);
					itemNode.transform.localScale = new Vector3(1f,1f,1f);
					
					itemNode.transform.localPosition = sampleInitPos - new Vector3(0,itemNodeHeight,0)*i;
					
					itemNode.SetActive(true);
					
					//item图片
					GameObject iconObj = Sdk.Tools.findObjInChildAll(itemNode,"icon");
					iconObj.GetComponent<UITexture>().mainTexture = item.itemFixData.iconRes;
					
					//item数量
					GameObject amount = Sdk.Tools.findObjInChildAll(itemNode,"amount");
					amount.GetComponent<UILabel>().text = item.amount.ToString();
					
					//名称
					GameObject itemName = Sdk.Tools.findObjInChildAll(itemNode,"itemName");
					itemName.GetComponent<UILabel>().text = item.itemFixData.name;
					itemName.GetComponent<UILabel>().color = qualityColors[item.itemFixData.quality - 1];
					
					//说明
					GameObject itemNote = Sdk.Tools.findObjInChildAll(itemNode,"itemNote");
					itemNote.GetComponent<UILabel>().text  = item.itemFixData.note;
					
					//使用道具按钮
					itemBtn = Sdk.Tools.findObjInChildAll(itemNode,"btnUseItem");
					
					// Each use button carries its role and item on its Link component, which is
					// how a click finds what to use.
					Link link = itemBtn.GetComponent<Link>();
					link.battleRole = battleRole;
					link.item = item;
					
				}
				
				// Raises the pointer-hand flag for the guided battles; LateUpdate consumes it on
				// the next frame.
				if( itemBtn != null && ( (Battle.battleType == Const.BATTLE_TYPE_STORY && Battle.storyNum == 15) || ( Battle.isCatchTeach&& Battle.turnCount == 1 ) ) )
				{
					//新手引导 显示数量按钮
					showHand = true;
				}
				haveInit = true;
				
				// Starts a coroutine by name on the Battle object, so it runs independently of
				// this panel.
				Battle.getInstance().StartCoroutine("DoRefreshItem");
			}
			
			itemPanel.SetActive(true);
			
		}
		
		bool showHand = false;
		public void LateUpdate()
		{
			// Runs once per flag set. It adds the local positions of itemBtn and five of its
			// ancestors, plus a fixed (400, 240) offset, then clears the flag.
			if(showHand)
			{
				//显示道具使用按钮
				Vector3 showPos = itemBtn.transform.localPosition;
				showPos += itemBtn.transform.parent.transform.localPosition;
				showPos += itemBtn.transform.parent.transform.parent.transform.localPosition;
				showPos += itemBtn.transform.parent.transform.parent.transform.parent.transform.localPosition;
				showPos += itemBtn.transform.parent.transform.parent.transform.parent.transform.parent.transform.localPosition;
				showPos += itemBtn.transform.parent.transform.parent.transform.parent.transform.parent.transform.parent.transform.localPosition;
				showPos += new Vector3(400f,240f,0f);
				Battle.getInstance().showHand(showPos,true);
				showHand = false;
			}
			
		}
		
		public void close()
		{
			// Saves the scroll position on the role before the entries are destroyed, so
			// resetScrollPosition can restore it on a later open.
			if(currBattleRole != null && scrollBar != null)
				currBattleRole.lastItemScrollPos = scrollBar.GetComponent<UIScrollBar>().value;

			if(myTouchListener != null)
				Sdk.TouchCenter.unRegisterListener(myTouchListener);
			if(itemPanel != null)
				itemPanel.SetActive(false);
			if(scrollView != null)
				Sdk.Tools.clearChildList(scrollView.transform);
			Battle.getInstance().showHand(Vector3.zero,false);
			haveInit = false;
		}
		
		/// <summary>
		/// Every path builds a command and gathers targets. A capture item with no live level-1
		/// enemy shows an alert and returns before any camera move or state change; every other
		/// path ends in the item target-selection state.
		/// </summary>
		public void useItem(BattleRole battleRole,Item item)
		{
				Command command = new Command();
				
				command.commandType = 4;
				command.itemType = item.itemFixData.type;
				command.itemNum = item.itemFixData.num;
				
				Battle.getInstance().currCommandRole = battleRole;
				Battle.getInstance().currCommand = command;
				battleRole.gatherTargetList(BattleData.getInstance().soldiers);

				if(item.itemFixData.type == 2 ) //抓宠道具
				{
					System.Collections.ArrayList arr = battleRole.enemyTotalTargetList;
					int liveLevel1Pet = 0;

					for( int i = 0; i< arr.Count; i++)
					{
						BattleRole tmpRole = (BattleRole) arr[i];
						// The first pass only counts valid capture targets. The second pass
						// highlights them, so nothing is highlighted when the count is zero.
						if(tmpRole.hp > 0 && tmpRole.getLevel() == 1)
							liveLevel1Pet ++;
					}
					if(liveLevel1Pet <=0 )
					{
						UI_Alert.ShowAlert("没有一级宠物可捉",1f);
						return ;
					}
						
					liveLevel1Pet = 0;

					for( int i = 0; i< arr.Count; i++)
					{
						BattleRole tmpRole = (BattleRole) arr[i];
						if(tmpRole.hp > 0 && tmpRole.getLevel() == 1)
						{
							liveLevel1Pet ++;
							tmpRole.showSelectRect(1);
						}
						// In guided battles, the hand target is the first role in the list,
						// whatever its hp or level.
						if( i == 0 )
						{
							if( (Battle.battleType == Const.BATTLE_TYPE_STORY && Battle.storyNum == 15) || Battle.isCatchTeach)
							{
								//隐藏固定在排头的手
								Battle.getInstance().showHand(Vector3.zero,false);
								Battle.getInstance().showHandTargetPos = tmpRole.position;
								Battle.getInstance().toShowHandAfterCameraMove= true;
							}
						}
					}
				}else if(item.itemFixData.type == 1 )//道具
				{
					ArrayList arr = null;
						arr = battleRole.friendLiveTargetList;
					// Range 1 highlights each live friend; range 2 turns on one group selection
					// rectangle instead.
					if(item.itemFixData.range == 1)//如果是单体吃
					{
						for(int i = 0 ; i < arr.Count; i++)
						{
							BattleRole tmpRole = (BattleRole)arr[i];
							tmpRole.showSelectRect(2);
						}
					}
					else if(item.itemFixData.range == 2)//如果是群体选择
					{
						Battle.getInstance().bigGreenSelectRect.SetActive(true);
					}
				}

				if(item.itemFixData.type == 1 )
				{
						Vector3 cameraStartPos = Battle.getInstance().battleCamera3D.transform.position;;
						//---------计算终点位置
						Vector3 cameraEndPos = Vector3.zero;
						cameraEndPos = Battle.getInstance().viewFieldCamEnd;
						
						
						Vector3 cameraStartTargetPos = Battle.getInstance().currCameraTargetPos;
						Vector3 cameraEndTargetPos = new Vector3(BattleData.teamSpace/2f + BattleData.vSpace/2f,0,0);//显示对友方的体型调整
						Battle.getInstance().setCameraMovePath(cameraStartPos,cameraStartTargetPos,cameraEndPos,cameraEndTargetPos);
						
						show(false);
						UIMenu.getInstance().showTip("对友目标选择");
					
				}else if (item.itemFixData.type == 2)// 如果是抓捕
				{
					Vector3 cameraStartPos = Battle.getInstance().battleCamera3D.transform.position;;
					Vector3 cameraEndPos = Vector3.zero;
					// The actor's z sign picks the camera side: z > 0 gives end z = 5, and
					// otherwise end z = -5.
					if(battleRole.getBodyObject().transform.position.z > 0)
					{
						cameraEndPos = new Vector3(3f,Battle.getInstance().viewFieldCamEnd.y,5f) ;
					}else if(battleRole.getBodyObject().transform.position.z <= 0){
						cameraEndPos = new Vector3(3f,Battle.getInstance().viewFieldCamEnd.y,-5f);
					}
					
					Vector3 cameraStartTargetPos = Battle.getInstance().currCameraTargetPos ; 
					Vector3 cameraEndTargetPos = new Vector3(-(BattleData.teamSpace/2f  + (BattleData.vSpace + BattleData.vSpaceAdd)/2f) ,0,0);//默认为初始化的位置
					Battle.getInstance().setCameraMovePath(cameraStartPos,cameraStartTargetPos,cameraEndPos,cameraEndTargetPos);
					
					show(false);
					UIMenu.getInstance().showTip("抓宠目标选择");
				}	
				
					Battle.getInstance().setState(Battle.STATE_COMMAND_SELECT_ITEM_TARGET);
				
		}
		

		private class MyTouchListener : TouchListener
		{
			public bool OnMyClick(GameObject gameObject)
			{
				// Returns true when the click is handled here; any other click returns false.
				if(gameObject == UIItem.self.btnClose) //返回按钮
				{
					UIItem.getInstance().close();
					Battle.getInstance().setState(Battle.STATE_COMMAND_MENU);
					return true;
				}
				else if( gameObject.name.Equals("btnUseItem")) //使用道具按钮
				{
					Link link = gameObject.GetComponent<Link>();
					UIItem.self.useItem(link.battleRole,link.item);
					return true;
				}
				return false;
			}

			public bool OnMyPress(GameObject gameObject)
			{
				return false;
			}

			public string ToString()
			{
				return "UIItem listener";
			}
		}

		public void resetScrollPosition()
		{
			if(scrollView != null)
				scrollView.GetComponent<UIScrollView>().ResetPosition();
			// A saved value of 0 and no saved value both reset the bar to the start.
			if(currBattleRole.lastItemScrollPos != 0)
				scrollBar.GetComponent<UIScrollBar>().value = currBattleRole.lastItemScrollPos;
			else
				scrollBar.GetComponent<UIScrollBar>().value = 0;
		}
	}//class
}
