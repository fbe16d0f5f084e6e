/*
 * Drives one skill-stone tile in the exchange grid. Assigning Num fills the tile's name, level,
 * quality, cost and icon by looking them up in Pet_SkillStone. Each display setter stores its
 * value and then updates its serialized widget only when that widget is assigned. A click on a
 * tile that is not selected calls the clickSkill callback first and then marks the tile selected.
 */
using UnityEngine;

public class PetSkillExInfo : MonoBehaviour {

	public delegate void ClickSkill(PetSkillExInfo info);

	private int _id;

	private int _num;

	private int _quility;

	[SerializeField]
	private UILabel _lbName;

	private string _name;

	[SerializeField]
	private UILabel _lbLv;

	private int _lv;

	[SerializeField]
	private UILabel _needAmount;

	private int _amount;

	[SerializeField]
	private UITexture _icon;

	private Texture _tex;

	[SerializeField]
	private GameObject _selected;

	private bool _bSelected;

	public ClickSkill clickSkill;

	public int ID {
		get {
			return _id;
		}
		set {
			this._id = value;
		}
	}

	public int Num {
		get {
			return _num;
		}
		set {
			_num = value;
			// Each assignment rebuilds every display field from the stone number and resets the
			// level to 1.
			this.Name = Pet_SkillStone.GetStoneName(_num, true);
			this.Lv = 1;
			this.Quility = Pet_SkillStone.GetSkillQuility(_num);
			this.NeedAmount = Pet_SkillStone.GetSkillRate(_num);
			string names = Pet_SkillStone.GetInconPath(_num);
			Texture t = Sdk.Tools.Load(Pet_SkillStone.GetInconPath(_num), typeof(Texture)) as Texture;
			this.Icon = t;
		}
	}

	public int Quility {
		get {
			return _quility;
		}
		set {
			_quility = value;
		}
	}

	public string Name {
		get {
			return _name;
		}

		set {
			_name = value;
			if (_lbName) {
				_lbName.text = value;
			}
		}
	}

	public int Lv {
		get {
			return _lv;
		}

		set {
			_lv = value;
			if (_lbLv) {
				// For example, a value of 1 shows as "Lv.1".
				_lbLv.text = "Lv."+value;
			}
		}
	}

	public int NeedAmount {
		get {
			return _amount;
		}
		set {
			_amount = value;
			if (_needAmount) {
				_needAmount.text = "" + value;
			}
		}
	}

	public Texture Icon {
		get {
			return _tex;
		}
		set {
			_tex = value;

			// The texture stays stored in _tex even when no UITexture is wired, so the Icon getter
			// still returns it.
			if (_icon == null) {
				return;
			}
			_icon.mainTexture = _tex;
		}
	}

	public bool Selected {
		get {
			return _bSelected;
		}
		set {
			_bSelected = value;
			if (_selected) {
				_selected.SetActive(value);
			}
		}
	}

	void OnClick() {
		// A second click on the tile that is already selected does nothing and does not fire the
		// callback.
		if(Selected)
			return;
		
		if (this.clickSkill != null)
			this.clickSkill(this);
		
		// This runs after the callback, so the handler still sees this tile as unselected.
		Selected = true;
	}
}
