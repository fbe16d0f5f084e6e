using UnityEngine;

public class Root : MonoBehaviour 
{
	void Awake () 
	{
		// Layer 10 is the layer LoadModel sets on role models. These calls stop role models from
		// colliding with each other and with the layers listed.
		Physics.IgnoreLayerCollision(10, 10);
		Physics.IgnoreLayerCollision(10, 15);
		Physics.IgnoreLayerCollision(10, 11);
		Physics.IgnoreLayerCollision(10, 13);
		Physics.IgnoreLayerCollision(10, 23);
		Physics.IgnoreLayerCollision(10, 22);
		
		//阻挡线主角与主角碰撞不碰撞
		Physics.IgnoreLayerCollision(8, 8);
		Physics.IgnoreLayerCollision(8, 0);
		Physics.IgnoreLayerCollision(0, 0);
		
		Physics.IgnoreLayerCollision(9, 21);//道具层 视野外层 Expand
		Physics.IgnoreLayerCollision(9, 22);//道具层 可点击层 TouchCollider
		Physics.IgnoreLayerCollision(9, 23);//道具层 道具层 Gather
		Physics.IgnoreLayerCollision(9, 24);//道具层 主角视野层 MainRole_Visual
		Physics.IgnoreLayerCollision(9, 28);//道具层 主角物理碰撞层 MainRole_Physics
		Physics.IgnoreLayerCollision(9, 29);//道具层 营地传送半径层 Camp Radius
		Physics.IgnoreLayerCollision(9, 30);//道具层 空岛传送半径层 Land Radius
		
		// The shadow manager must be assigned here, before RoleShadow.Awake runs in objects
		// created later. Otherwise those casters are never registered.
		Globals.mgrShadow = GetComponent<MGRShadow>();
		Globals.OCM = GetComponent<OCCManager>();
	}

	void Update () 
	{
	
	}

	void OnChatCDDone()
	{
		MGRChat.sendCooling = false;
		MGRChat.UpdateCDButtons();
	}
}
