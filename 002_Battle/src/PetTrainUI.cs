/*
 * Drives a pet training panel: it fills five aptitude rows from the current pet, opens an operate
 * panel for one chosen aptitude, and sends a raise request that uses either a stuff item (id 26
 * for general training, 27 for higher) or diamonds. SetCurrentPet only stores the pet and raises
 * isCurrentPetChange. Start and Update notice that flag and rebuild the rows, and Start also
 * caches the operate panel's labels, which later clicks read. OnMyClick routes clicks by object
 * name, SendPetTrain locks further clicks through isSending, and callBack applies the server
 * result and unlocks in its finally block.
 */
using System;
using UnityEngine;
using TinyJSON;
using Sdk;

public class PetTrainUI : MonoBehaviour, NetListener, NetListenerEx
{
	/// <summary>
	/// Tween shown when a successful raise reaches the talent threshold. UpdateTrainCellView
	/// activates its object, TweenResult plays it one second later, and OnFinishOver hides and
	/// rewinds it.
	/// </summary>
	[SerializeField]
	private TweenAlpha trainResult;

	/// <summary>
	/// Only records the pet and sets the change flag; the rows are rebuilt on the next Start or
	/// Update, not here. The guarded flip always leaves the flag true.
	/// </summary>
	public void SetCurrentPet(Pet pet)
	{
		this.currentPet = pet;
		if (!this.isCurrentPetChange)
		{
			this.isCurrentPetChange = !this.isCurrentPetChange;
		}
	}

	/// <summary>
	/// Reports whether a successful raise has happened since the flag was last flipped by
	/// ParentHaveGot.
	/// </summary>
	public bool PostParentChange()
	{
		return this.isParentWillChange;
	}

	/// <summary>
	/// Flips rather than clears the flag, so it leaves the flag false only when it is called once
	/// after PostParentChange returned true.
	/// </summary>
	public void ParentHaveGot()
	{
		this.isParentWillChange = !this.isParentWillChange;
	}

	/// <summary>
	/// Clears the static reference so a later Awake can register a new panel; MyGameListener
	/// reaches the panel only through self.
	/// </summary>
	public void Close()
	{
		PetTrainUI.self = null;
	}

	/// <summary>
	/// The first instance to wake claims self, and later ones leave it alone. Only direct children
	/// are matched by exact name, so renaming one of them in the prefab leaves its field null.
	/// </summary>
	private void Awake()
	{
		if (PetTrainUI.self == null)
		{
			PetTrainUI.self = this;
		}
		foreach (Transform child in base.gameObject.transform)
		{
			if (child.name.Equals("Child-train"))
			{
				this.trainListObj = child.gameObject;
			}
			else if (child.name.Equals("Panel-TrainOperate"))
			{
				this.trainOperateObj = child.gameObject;
			}
			else if (child.name.Equals("Child-asset"))
			{
				this.assetsObj = child.gameObject;
			}
		}
	}

	/// <summary>
	/// Each child "Child-i" of the assets object gets its Label set: index 0 shows Diamond, 1 shows
	/// DiamondOfBind and 2 shows Money. Children past index 2 are looked up but left unchanged.
	/// </summary>
	private void UpdateAssets()
	{
		if (this.assetsObj != null)
		{
			GameObject child = null;
			for (int i = 0; i < this.assetsObj.transform.childCount; i++)
			{
				child = Tools.findObjInChild(this.assetsObj, "Child-" + i);
				GameObject label = Tools.findObjInChild(child, "Label");
				if (i == 0)
				{
					Tools.setLabelText(label, GameData.mainRole.Diamond + string.Empty);
				}
				else
				{
					if (i == 1)
					{
						Tools.setLabelText(label, GameData.mainRole.DiamondOfBind + string.Empty);
					}
					else
					{
						if (i == 2)
						{
							Tools.setLabelText(label, GameData.mainRole.Money + string.Empty);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Opens the operate panel for aptitude aptitudeNum and resets it to general training (type 1)
	/// with the auto-diamond toggle off. Example: aptitude 3 at value 12 shows "12 &gt;&gt; 13",
	/// the name from PetCharacterNameArr[2], and the rate from Pet.GetTrainRateByType(12, 1).
	/// </summary>
	private void UpdateTrainOperateView(int aptitudeNum)
	{
		if (this.currentPet != null)
		{
			this.trainDiamondLabe.text = GameData.mainRole.Diamond.ToString();
			this._selectAptitudeNum = aptitudeNum;
			this._trainType = 1;
			int aptitudeValueByType = this.currentPet.GetAptitudeValueByType((TYPE_Character)this._selectAptitudeNum);
			this.improveApDesc.text = string.Format("{0} >> {1}", aptitudeValueByType, aptitudeValueByType + 1);
			this.improveApName.text = string.Format("{0}成长资质", Pet.PetCharacterNameArr[this._selectAptitudeNum - 1]);
			this.trainRateLable.text = string.Format("{0}%", Pet.GetTrainRateByType(aptitudeValueByType, 1));
			this.SetSelectParent(this.generalTrain, true);
			this.labelUseDiamond.text = string.Format("[ffff00]x {0}[-] 购买", this.generalNeed);
			int count = 0;
			string value = null;
			count = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 26, GameData.mainRole, -1);
			// A count of zero or less is wrapped in a red color tag so the empty stock stands out;
			// the higher item below follows the same rule.
			if (count > 0)
			{
				value = count.ToString();
			}
			else
			{
				value = string.Format("[e30c0c]{0}[-]", count);
			}
			this.generalAmount.text = value;
			count = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 27, GameData.mainRole, -1);
			if (count > 0)
			{
				value = count + string.Empty;
			}
			else
			{
				value = string.Format("[e30c0c]{0}[-]", count);
			}
			this.higherAamout.text = value;
			this.trainOperateObj.SetActive(true);
			this.isAutoUseDiamond = false;
			this.useDiamondToggle.value = false;
		}
	}

	/// <summary>
	/// Moves the single selection sprite under the chosen option and recenters it at the local
	/// origin. Nothing happens if either object is null.
	/// </summary>
	private void SetSelectParent(GameObject parent, bool isShow)
	{
		if (parent != null && this.selectAnim != null)
		{
			this.selectAnim.SetActive(isShow);
			this.selectAnim.transform.parent = parent.transform;
			this.selectAnim.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Refreshes one aptitude row named "Child-Train-Attr-{type}"; types 6 and above are ignored.
	/// FindChild results are dereferenced directly, so each row must contain the four named
	/// children.
	/// </summary>
	private void UpdateTrainCellView(int aptitudeType, bool isActiveTalent = false)
	{
		if (this.trainListObj != null && this.currentPet != null && aptitudeType < 6)
		{
			GameObject aptitudeCell = this.trainListObj.transform.FindChild(string.Format("Child-Train-Attr-{0}", aptitudeType)).gameObject;
			GameObject labelObj = aptitudeCell.transform.FindChild("Label-Aptitude-Value").gameObject;
			int starLevel = 0;
			int aptitudeValueByType = this.currentPet.GetAptitudeValueByType((TYPE_Character)aptitudeType);
			Tools.setLabelText(labelObj, aptitudeValueByType + string.Empty);
			labelObj = aptitudeCell.transform.FindChild("Label-Aptitude-Talent").gameObject;
			// tanlentCondition holds the aptitude type and the required value. Only the matching
			// row shows the talent label: the pending text while the value is below the
			// requirement, and the activated text otherwise.
			if (this.tanlentCondition[0] == aptitudeType)
			{
				labelObj.SetActive(true);
				if (this.tanlentCondition[1] > aptitudeValueByType)
				{
					Tools.setLabelText(labelObj, string.Format("[ffff00](该资质[-][ff3333]{0}[-][ffff00]时激活[-][ff3333]特技Ⅲ[-][ffff00])[-]", this.tanlentCondition[1]));
				}
				else
				{
					Tools.setLabelText(labelObj, "[ffff00]( 已激活[-][ff3333]特技Ⅲ[-][ffff00] )[-]");
				}
			}
			else
			{
				labelObj.SetActive(false);
			}
			GameObject upButton = aptitudeCell.transform.FindChild("Button-Up-Aptitude").gameObject;
			GameObject maxSprite = aptitudeCell.transform.FindChild("Sprite-Max").gameObject;
			// 30 is the cap. At or above it the Max sprite replaces the raise button, and
			// OnMyClick checks the same limit.
			if (aptitudeValueByType >= 30)
			{
				maxSprite.SetActive(true);
				upButton.SetActive(false);
			}
			else
			{
				maxSprite.SetActive(false);
				upButton.SetActive(true);
			}
			starLevel = this.currentPet.GetAttrStarLvByType((TYPE_Character)aptitudeType);
			// After a raise that activates the talent, the result tween object is shown and
			// started one second later through Invoke, which calls TweenResult by name.
			if (isActiveTalent && this.trainResult)
			{
				this.trainResult.gameObject.SetActive(true);
				base.Invoke("TweenResult", 1f);
			}
		}
	}

	/// <summary>
	/// Rewinds and plays the tween, then registers OnFinishOver as a one-shot finished callback
	/// (the true argument to EventDelegate.Add).
	/// </summary>
	private void TweenResult()
	{
		if (this.trainResult)
		{
			this.trainResult.ResetToBeginning();
			this.trainResult.PlayForward();
		}
		EventDelegate.Add(this.trainResult.onFinished, new EventDelegate.Callback(this.OnFinishOver), true);
	}

	private void OnFinishOver()
	{
		this.trainResult.gameObject.SetActive(false);
		this.trainResult.ResetToBeginning();
	}

	/// <summary>
	/// Copies the pet's talent condition first, because every row refresh compares against it. It
	/// then refreshes rows 1 to 5 and the asset labels.
	/// </summary>
	private void InitTrainView()
	{
		this.tanlentCondition = this.currentPet._talentBuff3ActiveCondition;
		if (this.currentPet != null)
		{
			for (int i = 1; i <= 5; i++)
			{
				this.UpdateTrainCellView(i, false);
			}
		}
		this.UpdateAssets();
	}

	/// <summary>
	/// Runs the full rebuild only when SetCurrentPet came first. The prices of items 26 and 27 are
	/// read here for the buy label and are not refreshed later.
	/// </summary>
	private void Start()
	{
		Print.printString("初始化养成界面 Start currentPet = " + this.currentPet + "  isPetChange = " + this.isCurrentPetChange);
		if (this.isCurrentPetChange)
		{
			this.InitTrainView();
			this.InitOperateView();
			this.isCurrentPetChange = !this.isCurrentPetChange;
		}
		this.generalNeed = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 26);
		this.higherNeed = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 27);
	}

	/// <summary>
	/// Caches each label, toggle and option object of the operate panel by fixed child path. It
	/// reads trainOperateObj, so Awake must have found "Panel-TrainOperate". Item(3, ...) is built
	/// only for its name, icon and count.
	/// </summary>
	private void InitOperateView()
	{
		this.trainDiamondLabe = this.trainOperateObj.transform.FindChild("Label-Diamond").GetComponent<UILabel>();
		Transform transform = this.trainOperateObj.transform.FindChild("Child-Train-General");
		this.generalTrain = transform.gameObject;
		this.selectAnim = transform.FindChild("Sprite").gameObject;
		this.generalAmount = transform.FindChild("Label-Count").GetComponent<UILabel>();
		UILabel component = transform.FindChild("Label-Name").GetComponent<UILabel>();
		Item item = new Item(3, 26, Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 26, GameData.mainRole, -1));
		component.text = item.GoodsName;
		UnityEngine.GameObject gameObject = transform.FindChild("Texture-General").gameObject;
		Tools.setTextureContent(gameObject, item.GetIcon());
		this.generalAmount.text = item.Count.ToString();
		transform = this.trainOperateObj.transform.FindChild("Child-Train-Higher");
		this.higherTrain = transform.gameObject;
		this.higherAamout = transform.FindChild("Label-Count").GetComponent<UILabel>();
		component = transform.FindChild("Label-Name").GetComponent<UILabel>();
		item = new Item(3, 27, Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 27, GameData.mainRole, -1));
		component.text = item.GoodsName;
		gameObject = transform.FindChild("Texture-Higher").gameObject;
		Tools.setTextureContent(gameObject, item.GetIcon());
		this.higherAamout.text = item.Count.ToString();
		item = null;
		transform = this.trainOperateObj.transform.FindChild("Child-Ap-Info");
		this.improveApName = transform.FindChild("Label-Ap-Name").GetComponent<UILabel>();
		this.improveApDesc = transform.FindChild("Label-Ap-Info").GetComponent<UILabel>();
		this.trainRateLable = this.trainOperateObj.transform.FindChild("Child-Rate").FindChild("Label-Rate").GetComponent<UILabel>();
		this.useDiamondToggle = this.trainOperateObj.transform.FindChild("Toggle-Use-Diamond").GetComponent<UIToggle>();
		this.labelUseDiamond = this.useDiamondToggle.gameObject.transform.FindChild("Label-Need").GetComponent<UILabel>();
		// startsActive false keeps the toggle unchecked on first enable, matching the false
		// default of isAutoUseDiamond.
		this.useDiamondToggle.startsActive = false;
	}

	/// <summary>
	/// Picks up pets set after Start. Unlike Start, it rebuilds only the rows, since the operate
	/// panel references are already cached.
	/// </summary>
	private void Update()
	{
		if (this.isCurrentPetChange)
		{
			this.InitTrainView();
			this.isCurrentPetChange = !this.isCurrentPetChange;
		}
	}

	public void OnMyPress(GameObject obj)
	{
	}

	/// <summary>
	/// Ignores all clicks while a raise is in flight or the shared sender is waiting, then
	/// dispatches on the clicked object's name.
	/// </summary>
	public void OnMyClick(GameObject obj)
	{
		if (this.isSending)
		{
			return;
		}
		if (GameData.httpSender.NetNeedWaitResult())
		{
			return;
		}
		Print.printString("PetTrain -> OnCtrlClick -> obj.name = " + obj.name);
		// The toggle only copies its value into isAutoUseDiamond, which the commit branch reads
		// later.
		if ("Toggle-Use-Diamond".Equals(obj.name))
		{
			this.isAutoUseDiamond = this.useDiamondToggle.value;
			return;
		}
		if (obj.name.Equals("Button-Up-Aptitude"))
		{
			if (this.currentPet != null)
			{
				GameObject aptitudeCell = obj.transform.parent.gameObject;
				// The aptitude type comes from the parent row's name: "Child-Train-Attr-4" yields
				// 4.
				int aptitudeNum = Tools.str2int(aptitudeCell.name.Replace("Child-Train-Attr-", string.Empty));
				int aptitudeValueByType = this.currentPet.GetAptitudeValueByType((TYPE_Character)aptitudeNum);
				if (aptitudeValueByType >= 30)
				{
					UI_Alert.ShowAlert("已到最大", 1f);
					return;
				}
				this.UpdateTrainOperateView(aptitudeNum);
				// Hides the role display while the operate panel is open. Cancel, or reaching the
				// cap, shows it again.
				Globals.uIRole.Show(false);
				return;
			}
		}
		else
		{
			// With the item in stock, the request is sent at once. Without it, a negative price
			// blocks the raise. With the toggle off, a confirmation dialog is shown. With the
			// toggle on, the request is sent directly when Diamond minus the price is not
			// negative. Example: a price of 20 with 25 diamonds sends; with 15 it alerts.
			if (obj.name.Equals("Button-Train-Commit"))
			{
				int itemCount = 0;
				string name = string.Empty;
				if (this._trainType == 1)
				{
					itemCount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 26, GameData.mainRole, -1);
				}
				else
				{
					itemCount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 27, GameData.mainRole, -1);
				}
				if (itemCount <= 0)
				{
					if (this._trainType == 1)
					{
						name = Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 26);
						this.spendValue = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 26);
					}
					else
					{
						name = Item.GetItemName(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 27);
						this.spendValue = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 27);
					}
					if (!this.isAutoUseDiamond)
					{
						string text = "*当前背包中没有发现";
						if (this._trainType == 1)
						{
							if (this.spendValue == -1)
							{
								UI_Alert.ShowAlert(string.Format("背包中未发现{0}[-]", name), 1f);
								return;
							}
							text = text + "[00ff00]" + name + "|[ffffff]*可使用[f5de20]钻石 x " + this.spendValue + " [ffffff]直接购买并使用|是否使用?";
						}
						else
						{
							if (this.spendValue == -1)
							{
								UI_Alert.ShowAlert(string.Format("背包中未发现{0}[-]", name), 1f);
								return;
							}
							text = text + "[00ff00]" + name + "|[ffffff]*可使用[f5de20]钻石 x " + this.spendValue + " [ffffff]直接购买并使用|是否使用?";
						}
						// The dialog listener carries the train type as objEx. MyGameListener
						// checks diamonds against spendValue again before sending.
						UI_Alert.ShowOperate2("养成", text, "使用", new PetTrainUI.MyGameListener(0, "钻石养成", this._trainType), string.Empty, null, 0);
					}
					else
					{
						if (this.spendValue < 0)
						{
							UI_Alert.ShowAlert(string.Format("使用{0}[ffffff]培养暂不支持钻石[-]", name), 1f);
						}
						else
						{
							if (GameData.mainRole.Diamond - this.spendValue >= 0)
							{
								this.SendPetTrain(this.currentPet.Id, this._selectAptitudeNum, this._trainType);
							}
							else
							{
								UI_Alert.ShowAlert(string.Format("钻石不足，暂无法提升成长资质", name), 1f);
							}
						}
					}
				}
				else
				{
					this.SendPetTrain(this.currentPet.Id, this._selectAptitudeNum, this._trainType);
				}
			}
			else
			{
				if (obj.name.Equals("Button-Train-Cancel"))
				{
					// Hides the operate panel (the button's parent) and restores the role view
					// with the pet's UI animation.
					obj.transform.parent.gameObject.SetActive(false);
					Globals.uIRole.Show(true);
					Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(this.currentPet.Number));
					return;
				}
				// Selecting an option switches _trainType, moves the selection sprite, and
				// recomputes the buy label and the success rate for the selected aptitude with
				// that type.
				if (obj.name.StartsWith("Child-Train-General"))
				{
					this._trainType = 1;
					this.SetSelectParent(obj, true);
					this.labelUseDiamond.text = string.Format("[ffff00]x {0}[-] 购买", this.generalNeed);
					this.trainRateLable.text = string.Format("{0}%", Pet.GetTrainRateByType(this.currentPet.GetAptitudeValueByType((TYPE_Character)this._selectAptitudeNum), this._trainType));
				}
				else
				{
					if (obj.name.StartsWith("Child-Train-Higher"))
					{
						this.SetSelectParent(obj, true);
						this._trainType = 2;
						this.labelUseDiamond.text = string.Format("[ffff00]x {0}[-] 购买", this.higherNeed);
						this.trainRateLable.text = string.Format("{0}%", Pet.GetTrainRateByType(this.currentPet.GetAptitudeValueByType((TYPE_Character)this._selectAptitudeNum), this._trainType));
					}
				}
			}
		}
	}

	/// <summary>
	/// Writes the request as the act code, the server time and the session id (empty when null),
	/// then the pet id, aptitude type and item type as ints. The bracketed text repeats the three
	/// ints and is passed to the sender as an extra argument, which callBack parses back.
	/// </summary>
	private void SendPetTrain(int petId, int aptitudeType, int itemType)
	{
		// Set before sending and cleared only in the finally block of callBack, so OnMyClick is
		// blocked in between.
		this.isSending = true;
		short type = NetAct.ACT_PET_RAISE;
		DataOutputStream dataOutputStream = new DataOutputStream();
		dataOutputStream.writeShort(type);
		dataOutputStream.writeLong(GameData.GetServerTime());
		dataOutputStream.writeUTF((GameData.sessionId != null) ? GameData.sessionId : string.Empty);
		dataOutputStream.writeInt(petId);
		dataOutputStream.writeInt(aptitudeType);
		dataOutputStream.writeInt(itemType);
		string text = string.Concat(new object[]
		{
			"[",
			petId,
			",",
			aptitudeType,
			",",
			itemType,
			"]"
		});
		string sendDebugInfo = "发送宠养成:本地参数" + text;
		Print.printString("宠物网络请求：" + sendDebugInfo);
		GameData.httpSender.send(type, dataOutputStream.toByteArray(), this, sendDebugInfo, text, true, 4000L);
	}

	public void callBack(int act, int result, string strData)
	{
	}

	/// <summary>
	/// Handles the raise response. A result of 0 continues; any other result shows strData as an
	/// alert. The finally block always clears isSending, even when parsing throws.
	/// </summary>
	public void callBack(int act, int result, string strData, string sendDebugInfo, object objEx)
	{
		try
		{
			Print.printString(string.Concat(new object[]
			{
				"宠物网络请求:联网监听act=",
				act,
				"(",
				sendDebugInfo,
				"),result=",
				result,
				",netData=",
				strData
			}));
			if (result == 0)
			{
				if (act == NetAct.ACT_PET_RAISE)
				{
					bool succeeded = false;
					bool paidWithDiamonds = false;
					int price = 0;
					int itemCount = 0;
					// Item counts are read before the response JSON updates goods. A count of zero
					// here means the request had to be paid for with diamonds, so paidWithDiamonds selects
					// the diamond deduction branch instead of refreshing the item label.
					if (this._trainType == 1)
					{
						itemCount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 26, GameData.mainRole, -1);
						price = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 26);
						if (0 >= itemCount)
						{
							paidWithDiamonds = true;
						}
					}
					else
					{
						price = ShopCityUI.GetGoodsIsExist(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 27);
						itemCount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 27, GameData.mainRole, -1);
						if (0 >= itemCount)
						{
							paidWithDiamonds = true;
						}
					}
					// A response array of two or more elements carries goods updates in element 0
					// and the success flag in element 1; a shorter one carries only the flag in
					// element 0. A null or empty strData leaves succeeded false.
					if (!Tools.isNull(strData))
					{
						JSONObject jsonobject = JSON.Load(strData);
						if (jsonobject != null && 2 <= jsonobject.Count)
						{
							Goods.UpdateGoodsByJson(act, 1, jsonobject[0], GameData.mainRole);
							succeeded = (((int)jsonobject[1] != 0) ? true : false);
						}
						else
						{
							succeeded = (((int)jsonobject[0] != 0) ? true : false);
						}
					}
					if (!paidWithDiamonds)
					{
						string text = string.Empty;
						if (this._trainType == 1)
						{
							itemCount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 26, GameData.mainRole, -1);
							if (itemCount > 0)
							{
								text = itemCount.ToString();
							}
							else
							{
								text = string.Format("[e30c0c]{0}[-]", itemCount);
							}
							this.generalAmount.text = text;
						}
						else
						{
							itemCount = Item.GetItemCount(Goods.GOODS_TYPE._GOODS_TYPE_STUFF, 27, GameData.mainRole, -1);
							if (itemCount > 0)
							{
								text = itemCount.ToString();
							}
							else
							{
								text = string.Format("[e30c0c]{0}[-]", itemCount);
							}
							this.higherAamout.text = text;
						}
					}
					else
					{
						GameData.mainRole.AddDiamond(-price, act, 1, "宠物养成", false);
						this.trainDiamondLabe.text = GameData.mainRole.Diamond.ToString();
						this.UpdateAssets();
					}
					if (!succeeded)
					{
						UI_Alert.ShowAlert("[ff0000]提升资质失败", 1f);
					}
					else
					{
						// The request parameters come from objEx, read in the order SendPetTrain
						// wrote them: pet id, aptitude type, item type.
						JSONObject jsonobject2 = JSON.Load((string)objEx);
						int aptitudeType = (int)jsonobject2[1];
						int itemType = (int)jsonobject2[2];
						int petId = (int)jsonobject2[0];
						int aptitudeValueByType = this.currentPet.GetAptitudeValueByType((TYPE_Character)aptitudeType);
						// Set before the cap check, so every successful response marks the parent
						// for refresh.
						this.isParentWillChange = true;
						if (aptitudeValueByType < 30)
						{
							bool isActiveTalent = false;
							// Example: with tanlentCondition {2, 20} and aptitude 2 at 19, this
							// raise reaches 20. The plain success alert is skipped and the talent
							// tween plays instead.
							if (aptitudeType == this.tanlentCondition[0] && aptitudeValueByType + 1 == this.tanlentCondition[1])
							{
								isActiveTalent = true;
							}
							if (!isActiveTalent)
							{
								UI_Alert.ShowAlert("[00ff00]提升资质成功", 1f);
							}
							// The local pet is raised by one before the row is redrawn, so the row
							// shows the new value. The description is built from the pre-raise
							// value plus one and plus two.
							this.currentPet.InCreaseAptitudeByType((TYPE_Character)aptitudeType, 1);
							this.UpdateTrainCellView(aptitudeType, isActiveTalent);
							this.improveApDesc.text = string.Format("{0} >> {1}", aptitudeValueByType + 1, aptitudeValueByType + 2);
							int aptitudeValueByType2 = this.currentPet.GetAptitudeValueByType((TYPE_Character)this._selectAptitudeNum);
							this.trainRateLable.text = string.Format("{0}%", Pet.GetTrainRateByType(aptitudeValueByType2, itemType));
							aptitudeValueByType = this.currentPet.GetAptitudeValueByType((TYPE_Character)aptitudeType);
							// Read again after the raise; reaching 30 closes the operate panel and
							// restores the role view.
							if (aptitudeValueByType >= 30)
							{
								if (this.trainOperateObj)
								{
									this.trainOperateObj.SetActive(false);
									UI_Alert.ShowAlert(string.Format("{0}成长资质已到最顶峰", Pet.PetCharacterNameArr[aptitudeType - 1]), 1f);
									Globals.uIRole.Show(true);
									Globals.uIRole.SetRoleAnimation(Pet.GetPetActionOnUI(this.currentPet.Number));
								}
							}
						}
					}
				}
			}
			else
			{
				UI_Alert.ShowAlert(strData, 1f);
			}
		}
		catch (Exception ex)
		{
			Print.printException(ex);
		}
		finally
		{
			this.isSending = false;
		}
	}

	/// <summary>
	/// Set by the first Awake and cleared by Close; MyGameListener reaches the live panel through
	/// it.
	/// </summary>
	public static PetTrainUI self;

	private UnityEngine.GameObject trainListObj;

	private UnityEngine.GameObject trainOperateObj;

	/// <summary>
	/// Set by SetCurrentPet and cleared once Start or Update has rebuilt the rows.
	/// </summary>
	private bool isCurrentPetChange;

	private Pet currentPet;

	/// <summary>
	/// One-based aptitude type chosen in the operate panel; the PetCharacterNameArr index is this
	/// value minus one.
	/// </summary>
	private int _selectAptitudeNum;

	/// <summary>
	/// 1 for general training with item 26 and 2 for higher training with item 27; it is sent as
	/// the item type.
	/// </summary>
	private int _trainType;

	private UILabel generalAmount;

	private UILabel higherAamout;

	private UILabel improveApDesc;

	private UILabel trainDiamondLabe;

	private UILabel trainRateLable;

	private UIToggle useDiamondToggle;

	private UILabel improveApName;

	/// <summary>
	/// Set on each successful raise, read by PostParentChange and flipped by ParentHaveGot.
	/// </summary>
	private bool isParentWillChange;

	private UnityEngine.GameObject selectAnim;

	private UnityEngine.GameObject generalTrain;

	private UnityEngine.GameObject higherTrain;

	/// <summary>
	/// Copied from the pet's _talentBuff3ActiveCondition: element 0 is the aptitude type, and
	/// element 1 is the value that activates the talent.
	/// </summary>
	private int[] tanlentCondition;

	/// <summary>
	/// Diamond prices of items 26 and 27, read once in Start and shown on the buy label.
	/// </summary>
	private int generalNeed;

	private int higherNeed;

	private UnityEngine.GameObject assetsObj;

	private UILabel labelUseDiamond;

	/// <summary>
	/// Price of the missing item as read at the last commit click; MyGameListener compares diamonds
	/// against it.
	/// </summary>
	private int spendValue;

	private bool isAutoUseDiamond;

	private bool isSending;

	/// <summary>
	/// Dialog listener for the diamond confirmation. It acts only on the "钻石养成" strData it is built
	/// with and reads all panel state through PetTrainUI.self.
	/// </summary>
	private class MyGameListener : GameListener
	{
		public MyGameListener(int act, string strData, object objEx) : base(act, strData, objEx)
		{
		}

		public override void callBack(int act, string strData, object objEx)
		{
			if ("钻石养成".Equals(strData))
			{
				if (GameData.mainRole.Diamond < PetTrainUI.self.spendValue)
				{
					UI_Alert.ShowAlert("钻石不足，无法养成", 1f);
				}
				else
				{
					// objEx holds the train type boxed by the commit branch.
					int itemType = (int)objEx;
					PetTrainUI.self.SendPetTrain(PetTrainUI.self.currentPet.Id, PetTrainUI.self._selectAptitudeNum, itemType);
				}
			}
		}
	}
}
