using UnityEngine;

namespace Battle {
	/// <summary>
	/// The outcome of one action on one target: HP and MP changes plus flags for critical hits, hit
	/// back, suck, MP shell and dodge.
	/// </summary>
	public class SubResult
	{				
		/// <summary>
		/// 被攻击者血量变化
		/// </summary>		
		public int toRoleHpChange;
		
		/// <summary>
		/// 被攻击者蓝量变化
		/// </summary>		
		public int toRoleMpChange;
		
		/// <summary>
		/// 操作者血量变化
		/// </summary>		
		public int fromRoleHpChange;
		/// <summary>
		/// 暴击
		/// </summary>
		public bool isCriticalAtk;	
		
		/// <summary>
		/// 还击
		/// </summary>
		public bool isHitBack;
		
		/// <summary>
		/// 吸血
		/// </summary>
		public bool isSuck;
		
		/// <summary>
		/// 破蓝
		/// </summary>
		public bool isMpshell;
		
		/// <summary>
		/// 闪避
		/// </summary>
		public bool isDodge;
		
		/// <summary>
		/// 新增加buff编号
		/// </summary>
		public int addBuffNum;
		
	}

	
}
