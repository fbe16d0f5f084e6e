using UnityEngine;

/// <summary>
/// 说明：回调。
/// </summary>
public interface CMCallback
{
    //动作结束之后的回调
    void OnActionDone(GameObject sender);
}
