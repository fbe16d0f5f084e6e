//模型数据
public class Model {
	/// <summary>
	/// The key that ModelLib.getModelDataByNum matches on.
	/// </summary>
	public int num;
	public string name;
	public int distance;
	public byte magicPauseFrame;
	public string atk_attach;
	public int atk_effect2;
	public string atk_effect2_attach;
	public short atk_effect2_start_frame;
	/// <summary>
	/// Filled from the HITTIME column.
	/// </summary>
	public short[] hitFrames;
	public short[] combo_hitframes;
	public short[] phy_skill_hitframes;
	/// <summary>
	/// Read from the BLOODBAR_YOFFSET column as a float.
	/// </summary>
	public float bloodBarYOffset;
	public short atkSound;
	public short atkMissSound;
}
