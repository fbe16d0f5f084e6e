/// <summary>
/// Layers of a role's model and of its touch collider (Globals.Layer_Sprite and Layer_TouchSprite).
/// </summary>
public enum LayerEnum
{
    Layer_Role = Globals.Layer_Sprite,
    BoxCollider2D_Role = Globals.Layer_TouchSprite,
}
