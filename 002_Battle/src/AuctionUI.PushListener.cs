#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using System;
using System.Collections.Generic;
using Sdk;
using TinyJSON;

public partial class AuctionUI : UI, Sdk.NetListener,Sdk.NetListenerEx,Sdk.TouchListener
{
	public partial class AuctioinUIPushListener: Sdk.PushListener
	{
		public override bool PushResultDo (ref Sdk.PushListener.PushResult pushResult)
		{
			try 
			{
				if (851 == pushResult.act)
				{
					if(Sdk.Tools.isNull(pushResult.strData))
					{
						return true;
					}
					bool bl = false;
					
					JSONObject jsonObject = JSON.Load(pushResult.strData);
					if( AuctionUI.self != null )
					{
						for(int i = 0;AuctionUI.self._BuyGoodsOrPet != null && i < AuctionUI.self._BuyGoodsOrPet.Count;i++)
						{
							if( AuctionUI.self._BuyGoodsOrPet[i].GetComponent<UILink>().Goods != null )
							{
								if( (int)jsonObject[0] == AuctionUI.self._BuyGoodsOrPet[i].GetComponent<UILink>().Goods.Id  )
								{
									AuctionUI.self._BuyGoodsOrPet[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = (int)jsonObject[1] + "";
									break;
								}
							}
							else if( AuctionUI.self._BuyGoodsOrPet[i].GetComponent<UILink>().PetItem != null )
							{
								if( (int)jsonObject[0] == AuctionUI.self._BuyGoodsOrPet[i].GetComponent<UILink>().PetItem.AuctionId )
								{
									AuctionUI.self._BuyGoodsOrPet[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = (int)jsonObject[1] +"";
									break;
								}
							}
						}
					}
					
					bool bl2 = false;
					for(int i=0;GameData.mainRole.BidCenterGoods != null && i < GameData.mainRole.BidCenterGoods.Length;i++)
					{
						if( GameData.mainRole.BidCenterGoods[i].Id == (int)jsonObject[0] )
						{
							GameData.mainRole.BidCenterGoods[i].BuyPrice = (int)jsonObject[1];
							bl2 = true;
							bl = true;
							break;
						}
					}
					if(bl2 && AuctionUI.self)
					{
						for(int i=0;AuctionUI.self._BidCenterGoods != null && i < AuctionUI.self._BidCenterGoods.Count;i++)
						{
							if( AuctionUI.self._BidCenterGoods[i].GetComponent<UILink>().Goods != null )
							{
								if( (int)jsonObject[0] == AuctionUI.self._BidCenterGoods[i].GetComponent<UILink>().Goods.Id  )
								{
									AuctionUI.self._BidCenterGoods[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = (int)jsonObject[1] + "";
									break;
								}
							}
						}
					}
					
					bl2 = false;
					for(int i=0;GameData.mainRole.CollectGoods != null && i < GameData.mainRole.CollectGoods.Length;i++)
					{
						if( GameData.mainRole.CollectGoods[i].Id == (int)jsonObject[0] )
						{
							GameData.mainRole.CollectGoods[i].BuyPrice = (int)jsonObject[1];
							bl2 = true;
							bl = true;
							break;
						}
					}
					if( bl2 && AuctionUI.self != null )
					{
						for(int i=0;AuctionUI.self._CollectGoods != null && i < AuctionUI.self._CollectGoods.Count;i++)
						{
							if( AuctionUI.self._CollectGoods[i].GetComponent<UILink>().Goods != null  )
							{
								if( (int)jsonObject[0] == AuctionUI.self._CollectGoods[i].GetComponent<UILink>().Goods.Id  )
								{
									AuctionUI.self._CollectGoods[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = (int)jsonObject[1] + "";
									break;
								}
							}
						}
					}
					if( !bl )
					{
						bool bl1 = false;
						for(int i=0;GameData.mainRole.BidCenterPet != null && i < GameData.mainRole.BidCenterPet.Count;i++)
						{
							if( GameData.mainRole.BidCenterPet[i].AuctionId == (int)jsonObject[0] )
							{
								GameData.mainRole.BidCenterPet[i].CurPrice = (int)jsonObject[1];
								bl1 = true;
								break;
							}
						}
						if(bl1 && AuctionUI.self != null )
						{
							for(int i=0;AuctionUI.self._BidCenterGoods != null && i < AuctionUI.self._BidCenterGoods.Count;i++)
							{
								if( AuctionUI.self._BidCenterGoods[i].GetComponent<UILink>().PetItem != null  )
								{
									if( (int)jsonObject[0] == AuctionUI.self._BidCenterGoods[i].GetComponent<UILink>().PetItem.AuctionId  )
									{
										AuctionUI.self._BidCenterGoods[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = (int)jsonObject[1] + "";
										break;
									}
								}
							}
						}
						
						bl1 = false;
						for(int i=0;GameData.mainRole.CollectPet != null && i < GameData.mainRole.CollectPet.Count;i++)
						{
							if( GameData.mainRole.CollectPet[i].AuctionId == (int)jsonObject[0] )
							{
								GameData.mainRole.CollectPet[i].CurPrice = (int)jsonObject[1];
								bl1 = true;
								break;
							}
						}
						if( bl1 && AuctionUI.self )
						{
							for(int i=0;AuctionUI.self._CollectGoods != null && i < AuctionUI.self._CollectGoods.Count;i++)
							{
								if( AuctionUI.self._CollectGoods[i].GetComponent<UILink>().PetItem != null  )
								{
									if( (int)jsonObject[0] == AuctionUI.self._CollectGoods[i].GetComponent<UILink>().PetItem.AuctionId  )
									{
										AuctionUI.self._CollectGoods[i].transform.Find("Lab-curPrice").GetComponent<UILabel>().text = (int)jsonObject[1] + "";
										break;
									}
								}
							}
						}
					}
					return true;
				}
				else if( 852 == pushResult.act )
				{
					if(Sdk.Tools.isNull(pushResult.strData))
					{
						return true;
					}
					int goodsId = Sdk.Tools.str2int( pushResult.strData );
					bool bl = false;
					for(int i=0;GameData.mainRole.AuctionGoods != null && i < GameData.mainRole.AuctionGoods.Length;i++)
					{
						if( goodsId == GameData.mainRole.AuctionGoods[i].Id )
						{
							GameData.mainRole.AuctionGoods = Goods.RemoveOneFromArr(GameData.mainRole.AuctionGoods,GameData.mainRole.AuctionGoods[i]);
							if(AuctionUI.self != null)
								AuctionUI.self._isRefresh_AuctionGoods = true;
							bl = true;
							break;
						}
					}
					for(int i=0;GameData.mainRole.CollectGoods != null && i < GameData.mainRole.CollectGoods.Length;i++)
					{
						if( goodsId == GameData.mainRole.CollectGoods[i].Id )
						{
							GameData.mainRole.CollectGoods = Goods.RemoveOneFromArr(GameData.mainRole.CollectGoods,GameData.mainRole.CollectGoods[i]);
							if(AuctionUI.self != null)
								AuctionUI.self._isRefresh_CollectGoods = true;
							bl = true;
							break;
						}
					}
					for(int i=0;GameData.mainRole.BidCenterGoods != null && i < GameData.mainRole.BidCenterGoods.Length;i++)
					{
						if( goodsId == GameData.mainRole.BidCenterGoods[i].Id )
						{
							GameData.mainRole.BidCenterGoods = Goods.RemoveOneFromArr(GameData.mainRole.BidCenterGoods,GameData.mainRole.BidCenterGoods[i]);
							if(AuctionUI.self != null)
								AuctionUI.self._isRefresh_BidCenterGoods = true;
							bl = true;
							break;
						}
					}
					if( !bl )
					{
						for(int i=0;GameData.mainRole.AuctionPet != null && i < GameData.mainRole.AuctionPet.Count;i++)
						{
							if( goodsId == GameData.mainRole.AuctionPet[i].AuctionId )
							{
								GameData.mainRole.AuctionPet.Remove(GameData.mainRole.AuctionPet[i]);
								if(AuctionUI.self != null)
									AuctionUI.self._isRefresh_AuctionGoods = true;
								break;
							}
						}
						for(int i=0;GameData.mainRole.CollectPet != null && i < GameData.mainRole.CollectPet.Count;i++)
						{
							if( goodsId == GameData.mainRole.CollectPet[i].AuctionId )
							{
								GameData.mainRole.CollectPet.Remove(GameData.mainRole.CollectPet[i]);
								if(AuctionUI.self != null)
									AuctionUI.self._isRefresh_CollectGoods = true;
								break;
							}
						}
						for(int i=0;GameData.mainRole.BidCenterPet != null && i < GameData.mainRole.BidCenterPet.Count;i++)
						{
							if( goodsId == GameData.mainRole.BidCenterPet[i].AuctionId )
							{
								GameData.mainRole.BidCenterPet.Remove(GameData.mainRole.BidCenterPet[i]);
								if(AuctionUI.self != null)
									AuctionUI.self._isRefresh_BidCenterGoods = true;
								break;
							}
						}
					}
					if( null != AuctionUI.self )
						AuctionUI.self.byBuyGoodsId = Sdk.Tools.addToIntArr(AuctionUI.self.byBuyGoodsId,goodsId);
					return true;
				}
			} 
			catch (Exception e) 
			{
				Sdk.Print.printException (e);
			}
			return false;
		}
	}
	public enum STATE_AuctionUI
	{
		_STATE_Buy = 1,
		_STATE_Sale = 2,
		_STATE_Auction = 3,
	}
	public enum STATE_Second
	{
		_STATE_Sale_Goods = 1,
		_STATE_Sale_Pet = 2,
		_STATE_Auction_Center = 3,
		_STATE_Auction_Price = 4,
		_STATE_Auction_Collect = 5,
	}
}
