/*
 * Moves the main camera in LateUpdate. In normal mode it sits behind and above a target, offset
 * along mapRot rather than along the target's facing, and it updates only when the target has
 * moved. Static methods reach the instance stored in Awake and switch between this follow mode, a
 * map-view mode with a larger distance, and a close-follow state that stops the chase logic.
 * Whenever the camera's position or rotation changes, the frustum planes are recomputed into
 * planes for other code to test against.
 */
using UnityEngine;
using Sdk;

public class MainCameraLogic : MonoBehaviour 
{
	private const string TAG = "MainCameraLogic ";
	private static MainCameraLogic self;
	
	public static MainCameraLogic GetInstance()
	{
		return self;
	}
	
	
	#region MonoDevelop生命周期函数
	
	void Awake()
	{
		self = this;
	}
	
	public Transform target;
	public float distance = 8f; 
	public float height = 8f;
	public float heightDamping = 100f;
	public float rotationDamping = 100f; 
	public Quaternion mapRot = Quaternion.identity;
	public bool isDragLookMap = false; //拖动浏览
	bool isCloseFollow = false;
	public Plane[] planes;
	Vector3 pos_CameraPre;
	Quaternion rot_CameraPre;
	Vector3 pos_TargetPre;
	void LateUpdate()
	{
		if (!target)
			return;
		
		if (!this.isCloseFollow)
		{
			// Skips the work while the target stays still; the setters reset pos_TargetPre to a point
			// where no target stands (zero was one: a role entering a map at its origin) to force one update.
			if(Vector3.Distance(this.pos_TargetPre, this.target.position) == 0)
			{
				return;
			}
			this.pos_TargetPre = this.target.position;
			
			float wantedRotationAngle = target.eulerAngles.y;
			float wantedHeight = target.position.y + height;
			
		    float currentRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y;
			
			currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
			// heightDamping is multiplied by deltaTime: at 100 and 60 fps that is about 1.67,
			// which Mathf.Lerp clamps to 1, so the height reaches target.y + height in a single
			// frame.
			currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
			
			transform.position = target.position;
			// The offset follows mapRot, not the target's rotation, so turning the target doesn't
			// swing the camera. For example, with identity mapRot and distance 8, the camera sits
			// 8 units toward -z from the target.
			transform.position -= this.mapRot * Vector3.forward * distance;
			transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
			
			transform.LookAt(this.target);
		}
		
		if(this.isDragLookMap)
		{
			// Entering map view moves the camera once, to the target's local position raised by
			// its CharacterController height. It then sets isCloseFollow, so the follow block
			// above stops running. The target must carry a CharacterController.
			if(!this.isCloseFollow)
			{
				this.isCloseFollow = true;
				float x = this.target.localPosition.x;
				float y = this.target.localPosition.y + this.target.GetComponent<CharacterController>().height;
				float z = this.target.localPosition.z;
				this.transform.localPosition = new Vector3(x, y, z);
			}
		}
		
		// Frustum planes are recomputed only when position or rotation differs from the last
		// recomputation, so frames with a still camera skip the work.
		if(Vector3.Distance(this.pos_CameraPre, this.transform.position) != 0
		|| Quaternion.Angle(this.rot_CameraPre, this.transform.rotation) != 0)
		{
			this.pos_CameraPre = this.transform.position;
			this.rot_CameraPre = this.transform.rotation;
			this.planes = GeometryUtility.CalculateFrustumPlanes(this.camera);
		}
	}
	
	/// <summary>
	/// 开启查看地图
	/// </summary>
	public static void OpenDragLookMap()
	{
		// A far-off pos_TargetPre can't equal the target's position, so the next LateUpdate runs
		// the follow block once with the new distance and height.
		self.pos_TargetPre = Vector3.one * float.MaxValue;
		self.isDragLookMap = true;
		self.distance = 90;
		self.height = 2f;
	}
	
	/// <summary>
	/// 关闭查看地图
	/// </summary>
	public static void CloseDragLookMap()
	{
		self.pos_TargetPre = Vector3.one * float.MaxValue;
		self.isDragLookMap = false;
		self.distance = 8;
		self.height = 8;
		self.isCloseFollow = false;
	}
	
	/// <summary>
	/// 开启紧随角色模式
	/// </summary>
	public static void OpenFollow()
	{
		self.pos_TargetPre = Vector3.one * float.MaxValue;
		self.isCloseFollow = false;
	}
	
	/// <summary>
	/// 关闭紧随角色模式
	/// </summary>
	public static void CloseFollow()
	{
		self.isCloseFollow = true;
	}	
	
	#endregion
}
