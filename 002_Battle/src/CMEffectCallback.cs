/*
 * Callback interface that receives an effect's integer id after that effect is destroyed.
 */
using UnityEngine;

public interface CMEffectCallback
{
    //特效播放结束之后，组件会删除自己。
    //但是特效可能会挂在模型上不会随着模型消失，所以这时应该对特效销毁
    void OnEffectDestroyed(int id);
}
