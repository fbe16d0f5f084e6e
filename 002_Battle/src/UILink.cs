using UnityEngine;

/// <summary>
/// Holds the game object that a list cell or button stands for, so that a click on the cell can
/// reach it again. Each field is the kind of object the screens put on it.
/// </summary>
public class UILink : MonoBehaviour
{
    public object LinkObject;
    public MySprite MySprite;
    public Goods Goods;
    public AuctionUI.PetItem PetItem;
    public Pet Pet;
    public Friend Friend;
    public MyMessageManager.MyMessage MyMessage;
    public MyMailManager.MyMail MyMail;
    public Team Team;
    public Item Item;
    public Task Task;
    public Nickname Nickname;
    public Skill Skill;
    public UI_Login.ServerItem ServerItem;
}
