/*
 * Displays a summary of one pet: name, race, character, star rating, up to two elements, and label
 * grids for base attributes, main attributes and aptitudes. Awake finds the fixed child widgets
 * and builds the grids once by cloning the template labels, so it must run before SetCurPet.
 * SetCurPet stores the pet, and RefreshPetInfo writes its values into the grids. RefreshPetInfo
 * reads each label by index against the GameTools name arrays and enum casts. ShowFingerAni adds a
 * guide animation, and OnMyClick reports which clicks this panel takes.
 */
using UnityEngine;
using Sdk;
using System;
using System.Collections.Generic;
using TinyJSON;
public class PetAbstractInfoUI : MonoBehaviour{
		
		/* ---------------- 子控件 -----------------*/
		public GameObject btn_Close;

		private UILabel _lab_PetName;				//宠物名字
		private UILabel _lab_Character;				//性格
		private UILabel _lab_Race;					//种族
		/// <summary>
		/// Five star sprites. A star level above five is drawn by restyling these same five sprites
		/// rather than adding more.
		/// </summary>
		private UISprite[] _spr_PetStarArr 			= new UISprite[5];	//宠物星级
		/// <summary>
		/// Two element slots, so a pet's element list is expected to hold at most two entries.
		/// </summary>
		private UISprite[] _spr_ElementArr			= new UISprite[2];	//元素部分
		
		private GameObject _lab_AttributeClone;		//属性克隆体
		private GameObject _lab_AptitudeClone;		//资质克隆体
		private Transform _tf_Attribute;			//属性Transform
		private Transform _tf_Aptitude;				//资质Transform

		private Pet curPet;
	public GameObject btn_OpenPFW;
	GameObject _obj_FingerAni = null;
		private List<UILabel> basicAttrLabs;
		private List<UILabel> mainAttrLabs;
		private List<UILabel> apAttrLabs;
		void Awake () {
			btn_Close = gameObject.transform.Find("Btn-Close").gameObject;
			_lab_PetName = gameObject.transform.Find("Lab-PetName").GetComponent<UILabel>();
			Transform tf = gameObject.transform.Find("TF-RaceCharacter");
			_lab_Race = tf.Find("Lab-Race").GetComponent<UILabel>();
			_lab_Character = tf.Find("Lab-Character").GetComponent<UILabel>();
			Transform tfStar = gameObject.transform.Find("TF-Star");
			for(int i = 0; i < _spr_PetStarArr.Length; ++i) {
				_spr_PetStarArr[i] 	= tfStar.Find("Spr-" + (i+1)).GetComponent<UISprite>();
			}

			Transform tfElement = gameObject.transform.Find("TF-Element");
			_spr_ElementArr[0] 	= tfElement.Find("Spr-1").GetComponent<UISprite>();
			_spr_ElementArr[1] 	= tfElement.Find("Spr-2").GetComponent<UISprite>();

			_tf_Aptitude 			= gameObject.transform.Find("TF-Aptitude");
			_lab_AptitudeClone		= _tf_Aptitude.Find("Lab-AptitudeClone").gameObject;
			
			_tf_Attribute			= gameObject.transform.Find("TF-Attribute");
			_lab_AttributeClone 	= _tf_Attribute.Find("Lab-AttributeClone").gameObject;

			btn_OpenPFW				= transform.Find("Btn-OpenPFW").gameObject;

			// Grid layout: two columns at startX and endX, with rows distY apart going down from
			// posY.
			int startX = -40,
				endX = 40,
				posY = 0,
				distY = 20;

			basicAttrLabs = new List<UILabel>();
			for(int i = 0; i < 10; ++i) {
				UILabel itemLabel = NGUITools.AddChild(_tf_Attribute.gameObject, _lab_AttributeClone.gameObject).GetComponent<UILabel>();
				basicAttrLabs.Add(itemLabel);
				itemLabel.gameObject.name = string.Format("Label-Basic-{0}" , i);
				itemLabel.gameObject.SetActive(true);
				// A new row starts on every even index after the first. So i = 0 and 1 sit at y 0,
				// i = 2 and 3 at y -20, and i = 9 ends at (40, -80).
				if(i > 0 && (i % 2 ==0))
					posY -= distY;
				Vector3 pos;
				pos.x = startX;
				pos.y = posY;
				pos.z = itemLabel.transform.localPosition.z;
				if(i % 2 == 1)
					pos.x = endX;
				itemLabel.transform.localPosition = pos;
				itemLabel.transform.localScale = Vector3.one*0.7f;
			}

			startX = 140;
			posY = 0;
			mainAttrLabs = new List<UILabel>();
			// One label per main attribute name, stacked in a single column at x 140, each one 20
			// below the previous.
			for(int i = 0; i < GameTools._mainNameArr.Length; ++i) {
				UILabel itemLabel = NGUITools.AddChild(_tf_Attribute.gameObject, _lab_AttributeClone).GetComponent<UILabel>();
				mainAttrLabs.Add(itemLabel);
				itemLabel.gameObject.SetActive(true);
				itemLabel.gameObject.name = string.Format("Label-Main-{0}" , i);
				if(i > 0)
					posY -= distY;
				Vector3 pos;
				pos.x = startX;
				pos.y = posY;
				pos.z = itemLabel.transform.localPosition.z;
				itemLabel.transform.localPosition = pos;
				itemLabel.transform.localScale = Vector3.one*0.7f;
			}

			startX = -40;
			endX = 80;
			posY = 0;
			apAttrLabs = new List<UILabel>();
			// Five aptitude labels in two columns at x -40 and 80; the fifth (i = 4) sits alone at
			// (-40, -40).
			for(int i = 0; i < 5; ++i) {
				UILabel itemLabel = NGUITools.AddChild(_tf_Aptitude.gameObject, _lab_AptitudeClone).GetComponent<UILabel>();
				apAttrLabs.Add(itemLabel);
				itemLabel.gameObject.SetActive(true);
				itemLabel.gameObject.name = string.Format("Label-Ap-{0}" , i);
				if(i > 0 && (i % 2 ==0))
					posY -= distY;
				Vector3 pos;
				pos.x = startX;
				pos.y = posY;
				pos.z = itemLabel.transform.localPosition.z;
				if(i % 2 == 1)
					pos.x = endX;
				itemLabel.transform.localPosition = pos;
				itemLabel.transform.localScale = Vector3.one*0.7f;
			}
		}

		/// <summary>
		/// A null pet is stored but leaves the display unchanged, because RefreshPetInfo returns
		/// early.
		/// </summary>
		public void SetCurPet(Pet pet) {
			curPet 				= pet;
			RefreshPetInfo();
		}

		private void RefreshPetInfo() {
		
		
			
			if(curPet == null)
				return;
			// The templates are hidden on every refresh, so only the clones built in Awake stay
			// visible.
			_lab_AttributeClone.SetActive(false);
			_lab_AptitudeClone.SetActive(false);
			_lab_PetName.text 	= curPet.NameContainColor;
			
			_lab_Race.text		= curPet.PetTypeName;
			_lab_Character.text = curPet.PetNatureName;
			

			
			int level = curPet.StarLevel;
			for(int index = 0; index < _spr_PetStarArr.Length; ++index) {
				
				// Up to five, the level is the number of visible stars. Above five, all five stars
				// stay visible and the first level - 5 switch to the other sprite. Level 7, for
				// example, gives two "menubg_sts03" stars followed by three "menubg_sts06".
				if(level <= 5)
				{
					if(index < level) {
						_spr_PetStarArr[index].gameObject.SetActive(true);
						_spr_PetStarArr[index].spriteName = "menubg_sts06";
					}
					else
						_spr_PetStarArr[index].gameObject.SetActive(false);
				}
				else
				{
					_spr_PetStarArr[index].gameObject.SetActive(true);

					int tempLevel = level - 5;
					if(index < tempLevel)
					{
						_spr_PetStarArr[index].spriteName = "menubg_sts03";

					}
					else
						_spr_PetStarArr[index].spriteName = "menubg_sts06";
				}
			}
			
			
			// Each entry is a pair. Element [0] is an element id that selects the icon (at id - 1)
			// and the name (at id) from the GameTools arrays. Element [1] is a value shown on the
			// sprite's label.
			int[][] ElementAttr = curPet.ElementAttr;
			if(ElementAttr != null)
			{
				for(int i=0;i<ElementAttr.Length;i++)
				{
					_spr_ElementArr[i].gameObject.SetActive(true);
					_spr_ElementArr[i].spriteName = GameTools._elementIconNames[ElementAttr[i][0]-1];
					_spr_ElementArr[i].transform.Find("Label").GetComponent<UILabel>().text = ElementAttr[i][1].ToString();
					_spr_ElementArr[i].transform.Find("Lab-Font").GetComponent<UILabel>().text = GameTools._elementNames[ElementAttr[i][0]];
				}
				// Slots without an entry are hidden, so a pet with one element shows only the
				// first sprite.
				for(int i=ElementAttr.Length;i<_spr_ElementArr.Length;i++)
				{
					_spr_ElementArr[i].gameObject.SetActive(false);
				}
			}
			else
			{
				_spr_ElementArr[0].gameObject.SetActive(false);
				_spr_ElementArr[1].gameObject.SetActive(false);
			}
			

			string descStr = string.Empty;
			for(int i = 0; basicAttrLabs != null && i < basicAttrLabs.Count; ++i) {
				UILabel itemLabel = basicAttrLabs[i];
				itemLabel.text = GameTools._baseNameArr[i];
				// The label index doubles as the ROLE_BASE_ATTR value. The ten labels must
				// therefore match the order of GameTools._baseNameArr and of that enum.
				itemLabel.transform.Find("Lab-Value").GetComponent<UILabel>().text = curPet.GetAttrValueByAttrType((GameTools.ROLE_BASE_ATTR)i, false).ToString();
			}

			for(int i = 0; mainAttrLabs != null && i < mainAttrLabs.Count; ++i) {
				UILabel itemLabel = mainAttrLabs[i];
				itemLabel.text = GameTools._mainNameArr[i];
				// TYPE_Character values here start at 1, so label i reads type i + 1.
				itemLabel.transform.Find("Lab-Value").GetComponent<UILabel>().text = curPet.GetCharacterValueByType((TYPE_Character)(i+1)) + string.Empty;
			}

			for(int i = 0; i < apAttrLabs.Count; ++i) {
				UILabel itemLabel = apAttrLabs[i];
				itemLabel.gameObject.SetActive(true);
				
				// Aptitudes reuse the first five main attribute names with a suffix. Each reads
				// the aptitude of the same TYPE_Character as the main label at that index.
				itemLabel.text = GameTools._mainNameArr[i] + "资质  ";
				
				itemLabel.transform.Find("Lab-Value").GetComponent<UILabel>().text = curPet.GetAptitudeValueByType((TYPE_Character)(i+1)) + string.Empty;
			}

		}
		
	/// <summary>
	/// Hides the close button and places a guide-finger animation at (100, -162). The instance is
	/// created only once and reused by later calls, but its layer is set again on every call.
	/// </summary>
	public void ShowFingerAni()
	{
		btn_Close.SetActive(false);
		Vector3 targetPos;
		targetPos.x = 100;
		targetPos.y = -162;
		targetPos.z = 0;
		//判断创建指引手指 
		if(_obj_FingerAni == null) { 
			_obj_FingerAni = Sdk.Tools.makeInstance("P1/UIAni/tut01_sts39_P/tut01_sts39_P", gameObject.transform, targetPos, Quaternion.identity, Vector3.one * 50);
			_obj_FingerAni.name = "Ani_Finger";
		}
		Sdk.Tools.setLayerRecursively(_obj_FingerAni, 24);
	}
		public bool OnMyClick(GameObject sender)
		{
			// Returns true while a network request is still waiting for its result, and for the
			// close and open buttons; any other sender returns false. The pending check comes
			// first, so it applies to every sender.
			if(GameData.httpSender.NetNeedWaitResult())
				return true;
			if(btn_Close == sender)
			{
				return true;
			}

			if(sender == btn_OpenPFW)
			{
				return true;
			}
			return false;
		}
		
		
}
