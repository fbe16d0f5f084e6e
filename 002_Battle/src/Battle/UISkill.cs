/*
 * Shows the skill panel for one role as a lazily created singleton. init builds one row per skill
 * from skillNodeSample, gives each row's use button a Link holding the role and the skill, and
 * registers a listener with TouchCenter. A click on a use button reaches useSkill. useSkill checks
 * MP, makes the skill Battle's current command and closes the panel. It then either sends the
 * command at once or shows target markers and moves Battle to skill-target selection. close saves
 * the scroll position, unregisters the listener and destroys the rows, so the next init builds
 * fresh rows for whatever role it is given.
 */
using System.Collections;
using UnityEngine;
using Sdk;

namespace Battle
{
	/// <summary>
	/// The skill panel: one row per skill of the commanding role. Using a skill makes it the
	/// current command and starts target selection the way the skill's target and range ask
	/// (Battle.OnTouchClick then sends it); a skill on oneself is sent at once.
	/// </summary>
	public class UISkill
	{
		private static UISkill self;
		private MyTouchListener myTouchListener;
		/// <summary>
		/// True while rows exist for currBattleRole. Only close clears it.
		/// </summary>
		private bool haveInit = false;

		private GameObject skillPanel;
		private GameObject btnClose;
		private GameObject scrollView;
		private GameObject scrollBar;
		private GameObject skillNodeSample;
		private BattleRole currBattleRole;

		public static UISkill getInstance()
		{
			if (self == null)
			{
				self = new UISkill();
			}
			return self;
		}

		public static void clear()
		{
			if (self != null && self.myTouchListener != null)
			{
				TouchCenter.unRegisterListener(self.myTouchListener);
			}
			self = null;
		}

		public void init(BattleRole battleRole)
		{
			// The rows are built once per opening. A second init before close ignores battleRole
			// and only shows the panel again.
			if (!haveInit)
			{
				skillPanel = UIStore.getInstance().UIAnchor.transform.Find("SkillPanel").gameObject;
				btnClose = skillPanel.transform.Find("btnClose").gameObject;
				scrollView = skillPanel.transform.Find("ScrollView").gameObject;
				scrollBar = skillPanel.transform.Find("ScrollBar").gameObject;
				skillNodeSample = skillPanel.transform.Find("skillNodeSample").gameObject;

				// The listener is registered only here and removed in close, so it is active only
				// while the rows exist.
				myTouchListener = new MyTouchListener();
				TouchCenter.registerListener(myTouchListener);
				currBattleRole = battleRole;

				ArrayList skills = battleRole.mySkills;
				for (int i = 0; skills != null && i < skills.Count; i++)
				{
					BattleSkill skill = (BattleSkill)skills[i];
					GameObject skillNode = NGUITools.AddChild(scrollView, skillNodeSample);
					skillNode.name = "skill" + skill.battleSkillFixData.num;
					// Rows stack 105 units apart downward: the third skill (i = 2) sits at y =
					// -210.
					skillNode.transform.localPosition = new Vector3(0, -105 * i, 0);
					skillNode.SetActive(true);
					skillNode.transform.Find("icon").GetComponent<UITexture>().mainTexture = Tools.Load(skill.battleSkillFixData.iconpath, typeof(Texture)) as Texture;
					skillNode.transform.Find("skillName").GetComponent<UILabel>().text = skill.battleSkillFixData.name + " Lv" + skill.level;
					// The MP shown is calcUseMP for this role, the same figure useSkill later
					// checks against role.mp.
					skillNode.transform.Find("useMP").GetComponent<UILabel>().text = "MP " + skill.calcUseMP(battleRole);
					skillNode.transform.Find("skillNote").GetComponent<UILabel>().text = skill.getDesc();
					GameObject btn = skillNode.transform.Find("btnUseSkill").gameObject;
					// Every use button keeps the name btnUseSkill. The Link component is what
					// tells the click handler which role and skill a row belongs to.
					Link link = btn.AddComponent<Link>();
					link.battleRole = battleRole;
					link.battleSkill = skill;
				}
				haveInit = true;
				// The coroutine is started by name, so the string has to match a coroutine method
				// on Battle. It starts once per build.
				Battle.getInstance().StartCoroutine("DoRefreshSkill");
			}
			skillPanel.SetActive(true);
		}

		/// <summary>
		/// Keeps the scroll position on the role, so the panel opens where it was left.
		/// </summary>
		public void close()
		{
			// The scroll value is saved before the rows are destroyed, so resetScrollPosition can
			// restore it when this role opens the panel again.
			if (currBattleRole != null && scrollBar != null)
				currBattleRole.lastSkillScrollPos = scrollBar.GetComponent<UIScrollBar>().value;
			if (myTouchListener != null)
				TouchCenter.unRegisterListener(myTouchListener);
			if (skillPanel != null)
				skillPanel.SetActive(false);
			if (scrollView != null)
				Tools.clearChildList(scrollView.transform);
			// Cleared here so that the next init rebuilds the rows.
			haveInit = false;
		}

		public void resetScrollPosition()
		{
			if (scrollView != null)
				scrollView.GetComponent<UIScrollView>().ResetPosition();
			if (scrollBar != null && currBattleRole != null)
				scrollBar.GetComponent<UIScrollBar>().value = currBattleRole.lastSkillScrollPos;
		}

		private void useSkill(BattleRole role, BattleSkill skill)
		{
			// With too little MP this only shows an alert. The panel, the command and the state
			// stay unchanged.
			if (skill.calcUseMP(role) > role.mp)
			{
				UI_Alert.ShowAlert("MP不足", Const.ALERT_SHOW_SECOND);
				return;
			}
			Battle battle = Battle.getInstance();
			BattleSkillFixData data = skill.battleSkillFixData;
			Command command = new Command();
			command.commandType = BattleConfig.CMD_TYPE_SKILL;
			command.skillNum = data.num;
			role.lastClickedSkill = skill;
			battle.currCommandRole = role;
			battle.currCommand = command;
			// close runs before any marker is shown, so the panel and its listener are gone while
			// a target is picked.
			close();

			// A self-range skill needs no selection: the role's own id is the only target, the
			// command is sent and the next role takes its turn.
			if (data.range == BattleConfig.skillTargetRange_self)
			{
				command.skillTargetIds = new int[] { role.id };
				role.sendCommandToServer(command);
				battle.nextRoleCommand();
				return;
			}
			// The target lists are filled and the old markers hidden before the new markers are
			// drawn.
			role.gatherTargetList(BattleData.getInstance().soldiers);
			BattleRoleLib.hideTargetSelectRect();
			if (data.targetType == BattleConfig.targetType_enemy)
			{
				if (data.range == BattleConfig.skillTargetRange_all_2)
				{
					battle.bigRedSelectRect.SetActive(true);
				}
				else if (data.range == BattleConfig.skillTargetRange_line)
				{
					battle.frontRedLineSelectRect.SetActive(true);
					battle.backRedLineSelectRect.SetActive(true);
				}
				else
				{
					showRects(role.enemyTotalTargetList, BattleConfig.touchRectType_indi_red);
				}
				UIMenu.getInstance().showTip("选择技能目标");
			}
			else
			{
				// Any target type other than enemy takes this branch. Ranges other than all_2 and
				// all_1_3 mark friends one by one: the dead ones for a revive skill, the living
				// ones otherwise.
				if (data.range == BattleConfig.skillTargetRange_all_2 || data.range == BattleConfig.skillTargetRange_all_1_3)
				{
					battle.bigGreenSelectRect.SetActive(true);
				}
				else
				{
					showRects(data.isReLiveSkill() ? role.friendDeathTargetList : role.friendLiveTargetList, BattleConfig.touchRectType_indi_green);
				}
				UIMenu.getInstance().showTip("对友目标选择");
			}
			battle.setState(Battle.STATE_COMMAND_SELECT_SKILL_TARGET);
		}

		private static void showRects(ArrayList roles, byte color)
		{
			// A null list shows no markers.
			for (int i = 0; roles != null && i < roles.Count; i++)
			{
				((BattleRole)roles[i]).showSelectRect(color);
			}
		}

		private class MyTouchListener : TouchListener
		{
			public bool OnMyClick(GameObject gameObject)
			{
				if (self == null)
					return false;
				if (gameObject == self.btnClose)
				{
					// Closing the panel returns Battle to the command menu state, so the player
					// picks a command again.
					self.close();
					Battle.getInstance().setState(Battle.STATE_COMMAND_MENU);
					return true;
				}
				// Use buttons are matched by name. The Link on the clicked button supplies the
				// role and the skill.
				if (gameObject.name.Equals("btnUseSkill"))
				{
					Link link = gameObject.GetComponent<Link>();
					self.useSkill(link.battleRole, link.battleSkill);
					return true;
				}
				return false;
			}

			public bool OnMyPress(GameObject gameObject)
			{
				return false;
			}
		}
	}
}
