/// <summary>
/// Act numbers of the mall (ShopCityUI). Requests are the mall block of NetAct (951-1000), pushes
/// the mall block of PushAct (251-300); the two with no entry there take the next free numbers.
/// </summary>
public class Protocol
{
	public const short MSG_SHOPPING_CITY_BUY = NetAct.ACT_MALL_BUY_ITEM;			// 951 商城购买
	public const short MSG_SHOPPING_CITY_GIVE = NetAct.ACT_MALL_PRESENT;			// 952 商城赠送
	public const short MSG_SHOPPING_PROMOTIONS_BUY = NetAct.ACT_MALL_DISCOUNT;		// 953 限时抢购
	public const short MSG_SHOPPING_GROUPON_BUY = NetAct.ACT_MALL_GROUPON;			// 954 团购
	public const short MSG_SHOPPING_SCORE_BUY = NetAct.ACT_MALL_SCORE;				// 955 积分购买
	public const short MSG_SHOPPING_HOT_SELL_BUY = NetAct.ACT_MALL_HOTSELL;			// 956 热销购买
	public const short MSG_SHOPPING_GROUP_PERSON_NUM = 957;							// 团购参团人数

	public const short PUSH_SHOPPING_HOTTHREE = PushAct.ACT_MALL_HOTSELLAM;			// 252 热销商品
	public const short PUSH_SHOPPING_GROUPPERSONNUM = PushAct.ACT_MALL_GROUPONAC;	// 253 团购新购买(人数)
	public const short PUSH_SHOPPING_NOTICE = PushAct.ACT_MALL_UPDNOTICE;			// 255 商城公告
	public const short PUSH_SHOPPING_GROUPREWARD = 256;								// 团购返还钻石
	public const short PUSH_SHOPPING_PROMOTIONSREWARD = 257;						// 限时抢购购买数
}
