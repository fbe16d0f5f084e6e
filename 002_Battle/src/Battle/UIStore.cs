using UnityEngine;

namespace Battle
{
	/// <summary>
	/// The parts of the battle's UI (the BattleUIRoot under the battle root) that the battle
	/// updates, found once when the battle wakes.
	/// </summary>
	public class UIStore
	{
		private static UIStore self;

		public GameObject UIRoot;
		public GameObject UIAnchor;
		public GameObject hand;
		public GameObject turnLabel;
		public GameObject replayExitBtn;
		public GameObject infoPanel;
		public GameObject starSample;
		public GameObject chatAnchor;
		public GameObject dialogPfb;
		public GameObject winPanel;
		public GameObject roleInfoSample;
		public GameObject losePanel;
		public GameObject escapePanel;
		public GameObject PvPPanel;
		public GameObject ReplayPanel;

		public static UIStore getInstance()
		{
			if (self == null)
			{
				self = new UIStore();
			}
			return self;
		}

		public static void clear()
		{
			self = null;
		}

		public void findUIObjs(GameObject root)
		{
			UIAnchor = root.transform.Find("TopCamera/Anchor").gameObject;
			hand = UIAnchor.transform.Find("hand").gameObject;
			turnLabel = UIAnchor.transform.Find("turnLabel").gameObject;
			replayExitBtn = UIAnchor.transform.Find("btnExit").gameObject;
			infoPanel = UIAnchor.transform.Find("InfoPanel").gameObject;
			starSample = infoPanel.transform.Find("starSample").gameObject;
			chatAnchor = UIAnchor.transform.Find("ChatAnchor").gameObject;
			dialogPfb = chatAnchor.transform.Find("dialog").gameObject;
			winPanel = root.transform.Find("Camera/ResultAnchor/WinPanel").gameObject;
			roleInfoSample = winPanel.transform.Find("roleInfoSample").gameObject;
			losePanel = root.transform.Find("Camera/ResultAnchor/LosePanel").gameObject;
			escapePanel = root.transform.Find("Camera/ResultAnchor/EscapePanel").gameObject;
			PvPPanel = root.transform.Find("Camera/ResultAnchor/PvPPanel").gameObject;
			ReplayPanel = root.transform.Find("Camera/ResultAnchor/ReplayPanel").gameObject;
			// The UI camera of the battle root carries the names and bars over the fighters and the
			// numbers that jump from them; a battle root built without them gets them here.
			if (MGRBattleNames.getInstance() == null)
				root.transform.Find("Camera/Names").gameObject.AddComponent<MGRBattleNames>();
			if (BloodManage.getInstance() == null)
				root.transform.Find("Camera/Blood").gameObject.AddComponent<BloodManage>();
		}
	}
}
