/// <summary>
/// The flag of Item.SpecificProperty_forType that gives the icon path.
/// </summary>
public enum GoodsProperty
{
    Icon = 1,
}
