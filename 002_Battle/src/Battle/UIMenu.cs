/*
 * Runs the battle's command menu as a lazily created singleton. init binds it to objects under
 * UIStore's UIAnchor and hooks it into TouchCenter through a private listener. clear unhooks the
 * listener and drops the instance, so the next getInstance gives an unbound menu and init has to
 * run again. Every click reaches onClick, which handles the camera and auto buttons at any time.
 * Command buttons count only while a role is commanding and Battle is in a command state.
 */
using System.Collections;
using UnityEngine;
using Sdk;

namespace Battle
{
	/// <summary>
	/// The command menu of the battle UI: the player's and the pet's command buttons, the auto
	/// buttons, the 2D/3D switch, the command countdown and the tips. A click on a command button
	/// starts that command for Battle.currCommandRole: attack and skills go on to target selection,
	/// defence and escape are sent to the server at once.
	/// </summary>
	public class UIMenu
	{
		private static UIMenu self;
		private MyTouchListener myTouchListener;

		public GameObject menuAndInfo;
		public GameObject menu;
		public GameObject petMenu;
		public GameObject btnAttack;
		public GameObject btnDef;
		public GameObject btnSkill;
		public GameObject btnItem;
		public GameObject btnEscape;
		public GameObject btnPetAttack;
		public GameObject btnPetDef;
		public GameObject btnPetSkill;
		public GameObject auto;
		public GameObject autoBtn;
		public GameObject calcelAutoBtn;
		public GameObject g2d;
		public GameObject g3d;
		public GameObject ring;
		public GameObject counter;
		private GameObject tip;
		private GameObject actName;

		public static UIMenu getInstance()
		{
			if (self == null)
			{
				self = new UIMenu();
			}
			return self;
		}

		/// <summary>
		/// The listener is unregistered before the instance is dropped, so TouchCenter no longer
		/// holds it.
		/// </summary>
		public static void clear()
		{
			if (self != null && self.myTouchListener != null)
			{
				TouchCenter.unRegisterListener(self.myTouchListener);
			}
			self = null;
		}

		public void init()
		{
			// Every Find path must exist under UIAnchor. For a missing one Find returns null, the
			// .gameObject read throws NullReferenceException, and the fields after it stay unset.
			Transform anchor = UIStore.getInstance().UIAnchor.transform;
			menuAndInfo = anchor.Find("MenuAndInfo").gameObject;
			menu = anchor.Find("MenuAndInfo/Menu").gameObject;
			btnAttack = anchor.Find("MenuAndInfo/Menu/btnAttack").gameObject;
			btnDef = anchor.Find("MenuAndInfo/Menu/btnDef").gameObject;
			btnSkill = anchor.Find("MenuAndInfo/Menu/btnSkill").gameObject;
			btnItem = anchor.Find("MenuAndInfo/Menu/btnItem").gameObject;
			btnEscape = anchor.Find("MenuAndInfo/Menu/btnEscape").gameObject;
			petMenu = anchor.Find("MenuAndInfo/PetMenu").gameObject;
			btnPetAttack = anchor.Find("MenuAndInfo/PetMenu/btnPetAttack").gameObject;
			btnPetDef = anchor.Find("MenuAndInfo/PetMenu/btnPetDef").gameObject;
			btnPetSkill = anchor.Find("MenuAndInfo/PetMenu/btnPetSkill").gameObject;
			ring = anchor.Find("MenuAndInfo/Timer/ring").gameObject;
			counter = anchor.Find("MenuAndInfo/Timer/counter").gameObject;
			actName = anchor.Find("MenuAndInfo/actName").gameObject;
			auto = anchor.Find("Auto").gameObject;
			autoBtn = anchor.Find("Auto/btnAuto").gameObject;
			calcelAutoBtn = anchor.Find("Auto/btnCancelAuto").gameObject;
			g2d = anchor.Find("g2d").gameObject;
			g3d = anchor.Find("g3d").gameObject;
			tip = anchor.Find("tip").gameObject;

			// Everything starts hidden. Of these, this class shows again only tip, through
			// showTip.
			menuAndInfo.SetActive(false);
			auto.SetActive(false);
			tip.SetActive(false);

			myTouchListener = new MyTouchListener();
			TouchCenter.registerListener(myTouchListener);
		}

		public void showTip(string text)
		{
			tip.GetComponent<UILabel>().text = text;
			tip.SetActive(true);
		}

		public void closeTip()
		{
			// tip is null before init, and then this call does nothing.
			if (tip != null)
				tip.SetActive(false);
		}

		public void setActNameLabel(string text)
		{
			actName.GetComponent<UILabel>().text = text;
		}

		private void commandAttack(BattleRole role)
		{
			Battle battle = Battle.getInstance();
			Command command = new Command();
			command.commandType = BattleConfig.CMD_TYPE_ATK;
			battle.currCommand = command;
			UISkill.getInstance().close();
			UIItem.getInstance().close();
			// The order matters. The old markers are hidden before the new ones are drawn, and
			// gatherTargetList has to fill the role's lists before getAttackTargetList reads them.
			BattleRoleLib.hideTargetSelectRect();
			role.gatherTargetList(BattleData.getInstance().soldiers);
			ArrayList targets = role.getAttackTargetList();
			for (int i = 0; targets != null && i < targets.Count; i++)
			{
				((BattleRole)targets[i]).showSelectRect(BattleConfig.touchRectType_indi_red);
			}
			showTip("选择攻击目标");
			battle.setState(Battle.STATE_COMMAND_SELECT_ATK_TARGET);
		}

		// Defence and escape need no target: sent at once, then the next role commands.
		private void commandNow(BattleRole role, byte commandType)
		{
			Command command = new Command();
			command.commandType = commandType;
			Battle.getInstance().currCommand = command;
			// The command is sent first, then the panels and tip are closed, so none of them stays
			// open when nextRoleCommand hands over to the next role.
			role.sendCommandToServer(command);
			UISkill.getInstance().close();
			UIItem.getInstance().close();
			closeTip();
			Battle.getInstance().nextRoleCommand();
		}

		private bool onClick(GameObject obj)
		{
			Battle battle = Battle.getInstance();
			if (battle == null)
				return false;
			// Works in any state. After switchCamera changes the mode, only the button for the new
			// mode stays visible; for example, in 2D g2d shows and g3d hides.
			if (obj == g2d || obj == g3d)
			{
				battle.switchCamera();
				g2d.SetActive(Battle.cameraMode == Battle.MODE_2D);
				g3d.SetActive(Battle.cameraMode == Battle.MODE_3D);
				return true;
			}
			if (obj == autoBtn)
			{
				battle.commandAuto();
				return true;
			}
			// Cancelling auto only clears Battle.autoBattle and swaps the two buttons back.
			if (obj == calcelAutoBtn)
			{
				battle.autoBattle = false;
				autoBtn.SetActive(true);
				calcelAutoBtn.SetActive(false);
				return true;
			}
			BattleRole role = battle.currCommandRole;
			// Command buttons need a commanding role and a state from STATE_COMMAND_MENU to
			// STATE_COMMAND_SELECT_ITEM_TARGET inclusive. Otherwise the click is reported as
			// unhandled.
			if (role == null || Battle.state < Battle.STATE_COMMAND_MENU || Battle.state > Battle.STATE_COMMAND_SELECT_ITEM_TARGET)
				return false;
			if (obj == btnAttack || obj == btnPetAttack)
			{
				commandAttack(role);
			}
			else if (obj == btnDef || obj == btnPetDef)
			{
				commandNow(role, BattleConfig.CMD_TYPE_DEF);
			}
			else if (obj == btnEscape)
			{
				// Only the player menu has escape and item buttons; the pet menu maps just attack,
				// defence and skill.
				commandNow(role, (byte)Command.TYPE.ESCAPE);
			}
			else if (obj == btnSkill || obj == btnPetSkill)
			{
				UIItem.getInstance().close();
				closeTip();
				UISkill.getInstance().init(role);
				battle.setState(Battle.STATE_COMMAND_SELECT_SKILL);
			}
			else if (obj == btnItem)
			{
				UISkill.getInstance().close();
				closeTip();
				UIItem.getInstance().init(role);
				battle.setState(Battle.STATE_COMMAND_SELECT_ITEM);
			}
			else
			{
				return false;
			}
			return true;
		}

		private class MyTouchListener : TouchListener
		{
			public bool OnMyClick(GameObject gameObject)
			{
				// The click goes through the static self, so after clear it returns false instead
				// of reaching an old menu.
				return self != null && self.onClick(gameObject);
			}

			public bool OnMyPress(GameObject gameObject)
			{
				return false;
			}
		}
	}
}
