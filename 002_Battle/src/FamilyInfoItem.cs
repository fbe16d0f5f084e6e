/*
 * Shows one row of a family list. Awake looks up the row's labels and background sprite, and then
 * each property setter stores its value and rewrites the matching label or sprite straight away,
 * so setters must not run before Awake. FamilyName and LeaderName keep no field of their own and
 * read and write the label text directly. ID and Notice are only stored and never displayed.
 */
using UnityEngine;

public class FamilyInfoItem : MonoBehaviour {

	private UILabel _lbRank;
	private UILabel _lbFamily;
	private UILabel _lbLeader;
	private UILabel _lbLevel;
	private UILabel _lbMember;
	private UILabel _lbApplyState;
	private UISprite _spSelectState;

	private int _id;
	private int _rank;
	private bool _applyState;
	private bool _selectState;
	private string _strNotice;	

	/// <summary>
	/// These start at 1, so setting CurMember to 5 before MaxMember shows "5/1" until MaxMember is
	/// also set.
	/// </summary>
	private int _level = 1;
	private int _maxMember = 1;
	private int _curMember = 1;

	void Awake(){
		_lbRank = Sdk.Tools.findObjInChild(gameObject,"Lab-rank").GetComponent<UILabel>();
		_lbFamily = Sdk.Tools.findObjInChild(gameObject,"Lab-family").GetComponent<UILabel>();
		_lbLeader = Sdk.Tools.findObjInChild(gameObject,"Lab-leader").GetComponent<UILabel>();
		_lbLevel = Sdk.Tools.findObjInChild(gameObject,"Lab-level").GetComponent<UILabel>();
		_lbMember = Sdk.Tools.findObjInChild(gameObject,"Lab-member").GetComponent<UILabel>();
		_lbApplyState = Sdk.Tools.findObjInChild(gameObject,"Lab-applystate").GetComponent<UILabel>();
		//绑定背景
		_spSelectState =  transform.Find("Spr-background").GetComponent<UISprite>();
	}
	
	public int ID{
		set{
			_id = value;
		}
		get{
			return _id;
		}
	}
	
	public int Rank{
		set{
			_rank = value;
			_lbRank.text = string.Empty+_rank;
		}
		get{
			return _rank;
		}
	}
	
	public string FamilyName{
		set{
			_lbFamily.text = value;
		}
		get{
			return _lbFamily.text;
		}
	}
	
	public string LeaderName{
		set{
			_lbLeader.text = value;
		}
		get{
			return _lbLeader.text;
		}
	}
	
	public int Level{
		set{
			_level = value;
			_lbLevel.text = string.Empty+_level;
		}
		get{
			return _level;
		}
	}
	
	public int MaxMember{
		set{
			_maxMember = value;
			// Both member setters rebuild the whole "current/max" text, so CurMember 3 and
			// MaxMember 20 give "3/20" whichever is set last.
			_lbMember.text = CurMember+"/"+_maxMember;
		}
		get{
			return _maxMember;
		}
	}
	
	public int CurMember{
		set{
			_curMember = value;
			_lbMember.text = _curMember+"/"+MaxMember;
		}
		get{
			return _curMember;
		}
	}
	
	public bool ApplyState{
		set{
			_applyState = value;
			// When false, the label is emptied rather than hidden.
			_lbApplyState.text = _applyState?"申请中":string.Empty;
		}
		get{
			return _applyState;
		}
	}
	
	public bool SelectState{
		set{
			_selectState = value;
			// Selection is shown only by swapping the background's sprite name.
			_spSelectState.spriteName = _selectState?"menubg_pub12b":"menubg_pub01";
		}
		get{
			return _selectState;
		}
	}
	
	public string Notice{
		set{
			_strNotice = value;
		}

		get{
			return _strNotice;
		}
	}
}
