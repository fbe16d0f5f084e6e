/*
 * Builds and sends auction requests to the server: listing goods or pets, bidding, buying
 * outright, adding or removing favorites, and fetching item details. Each sender writes the same
 * header (a short message type, the server time, then the session id, or an empty string when it
 * is null) and then its own int fields. It then logs a description and posts the bytes through
 * GameData.httpSender, passing this object as listener and 4000L as the last argument.
 */
using UnityEngine;
using Sdk;
using System;
using Random = UnityEngine.Random;

public partial class AuctionUI : UI, NetListener, NetListenerEx, TouchListener
{
    void SendAuctionGoods()
    {
        short type = 757;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(type);
        dos.writeLong(GameData.GetServerTime());
        // A null session id is replaced by an empty string so writeUTF always receives a string.
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        // _curObj must carry a UILink whose Goods is set, or this line throws before anything is
        // sent.
        dos.writeInt(_curObj.GetComponent<UILink>().Goods.Id);
        // Quantity, starting price and fixed price are written in this order, parsed from the
        // input fields with Tools.str2int; this order is part of the payload layout.
        dos.writeInt(Tools.str2int(input_saleNum.value));
        dos.writeInt(Tools.str2int(_input_initPrice.value));
        dos.writeInt(Tools.str2int(_input_fixedPrice.value));
        string str = "发送拍卖物品 id = " + _curObj.GetComponent<UILink>().Goods.Id +
           "，initPrice = " + _input_initPrice.value +
           "，fixedPrice = " + _input_fixedPrice.value;
        Print.printString("AuctionUI SendAuctionGoods() " + str);
        // The same description string used for logging is also passed to send alongside the
        // payload.
        GameData.httpSender.send(type, dos.toByteArray(), this, str, null, true, 4000L);
    }

    /// <summary>
    /// Payload after the header is the auction id followed by the offered price.
    /// </summary>
    void SendBidGoods(int auctionId, int price)
    {
        short type = 2802;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(type);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(auctionId);
        dos.writeInt(price);
        string str = "发送竞价物品 id = " + auctionId +
           "，price = " + price;
        Print.printString("AuctionUI SendBidGoods() " + str);
        GameData.httpSender.send(type, dos.toByteArray(), this, str, null, true, 4000L);
    }

    void SendDirectBuyGoods(int auctionId)
    {
        short type = 2803;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(type);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(auctionId);
        string str = "发送直接购买物品 id = " + auctionId;
        Print.printString("AuctionUI SendDirectBuyGoods() " + str);
        GameData.httpSender.send(type, dos.toByteArray(), this, str, null, true, 4000L);
    }

	/// <summary>
	/// Collect and cancel-collect send identical payloads and differ only in message type (2805 and
	/// 2806).
	/// </summary>
	void SendCollectGoods(int auctionId)
	{
		short type = 2805;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(type);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dos.writeInt(auctionId);
		string str = "发送收藏物品 id = " + auctionId;
		Print.printString("AuctionUI SendCollectGoods() " + str);
		GameData.httpSender.send(type, dos.toByteArray(), this, str, null, true, 4000L);
	}

	void SendCancelCollectGoods(int auctionId)
	{
		short type = 2806;
		DataOutputStream dos = new DataOutputStream();
		dos.writeShort(type);
		dos.writeLong(GameData.GetServerTime());
		dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
		dos.writeInt(auctionId);
		string str = "发送取消收藏物品 id = " + auctionId;
		Print.printString("AuctionUI SendCancelCollectGoods() " + str);
		GameData.httpSender.send(type, dos.toByteArray(), this, str, null, true, 4000L);
	}

    /// <summary>
    /// Unlike the goods listing, no quantity is written: the pet id is followed directly by the two
    /// prices from the shared price inputs.
    /// </summary>
    void SendAuctionPet(int petId)
    {
        short type = 1032;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(type);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(petId);
        dos.writeInt(Tools.str2int(_input_initPrice.value));
        dos.writeInt(Tools.str2int(_input_fixedPrice.value));
        string str = "发送拍卖物品 id = " + petId +
           "，initPrice = " + _input_initPrice.value +
           "，fixedPrice = " + _input_fixedPrice.value;
        Print.printString("AuctionUI SendAuctionGoods() " + str);
        GameData.httpSender.send(type, dos.toByteArray(), this, str, null, true, 4000L);
    }

    /// <summary>
    /// petOrItem is never written into the payload; it is boxed and passed as send's fifth
    /// argument, defaulting to 1 when omitted.
    /// </summary>
    void SendPetDetailInfo(int auctionId, byte petOrItem = 1)
    {
        short type = 2807;
        DataOutputStream dos = new DataOutputStream();
        dos.writeShort(type);
        dos.writeLong(GameData.GetServerTime());
        dos.writeUTF(GameData.sessionId != null ? GameData.sessionId : string.Empty);
        dos.writeInt(auctionId);
        string str = "发送获取详细信息 id = " + auctionId;
        Print.printString("AuctionUI SendPetDetailInfo() " + str);
        GameData.httpSender.send(type, dos.toByteArray(), this, str, (object)petOrItem, true, 4000L);
    }

    /// <summary>
    /// Implements the listener callback with an empty body, so whatever is delivered through
    /// callBack is ignored.
    /// </summary>
    public void callBack(int act, int result, string strData)
    {
    }
}
