/*
 * Loads per-model battle data from a text file into a static Model array, and looks entries up by
 * number. readFixData parses each row of the block between "data:" and "dataEnd" into a Model,
 * reading each column at its DATA_INDEX position. getModelDataByNum then scans that array, so
 * lookups return null until readFixData has filled it.
 */
using UnityEngine;


namespace Battle {
	//模型的基础信息
	public class ModelLib {

		static public Model[] modelArr;
		private static string[][] modelData;

		/// <summary>
		/// Column positions within each parsed row: each member's value is its column index, from
		/// NUM at 0 to ATK_MISS_SOUND at 13, so members must stay in the file's column order.
		/// </summary>
		public enum DATA_INDEX {
			NUM,
			NAME,
			DISTANCE,
			HITTIME,
			MAGIC_PAUSE_FRAME,
			ATK_ATTACH,
			ATK_EFFECT2,
			ATK_EFFECT2_ATTACH,
			ATK_EFFECT2_START_FRAME,
			MULTI_ATTACK_HITFRAMES,
			PHY_SKILL_HITFRAMES,
			BLOODBAR_YOFFSET,
			ATK_SOUND,
			ATK_MISS_SOUND,
		}
		public static void readFixData(string filepath) 
		{
			// Only the first successful read loads data, and later calls keep it even when given
			// another path. If the block is not found, modelData stays null and the next call
			// reads the file again.
			if(modelData==null )
			{			
				//读取文件
				string data = Sdk.Tools.readTextFile(filepath);
				modelData = Sdk.Tools.getStrLineArrEx2(data,"data:","dataEnd");			
				//初始化模型数组
				if (modelData!=null)
				{
					modelArr= new Model[modelData.Length];
					// Each row needs at least 14 columns, up to ATK_MISS_SOUND. A shorter row
					// throws an index exception after earlier rows have already been stored.
					for (int i=0; modelData!=null && i<modelData.Length;i++)
					{
						modelArr[i] = new Model();				
						modelArr[i].num = Sdk.Tools.str2int(modelData[i][(int)DATA_INDEX.NUM]);
						modelArr[i].name=modelData[i][(int)DATA_INDEX.NAME];
						modelArr[i].distance  = Sdk.Tools.str2int(modelData[i][(int)DATA_INDEX.DISTANCE]);					
						modelArr[i].hitFrames = Sdk.Tools.str2ShortArr(modelData[i][(int)DATA_INDEX.HITTIME],true);			
						modelArr[i].magicPauseFrame = Sdk.Tools.str2byte(modelData[i][(int)DATA_INDEX.MAGIC_PAUSE_FRAME]);
						modelArr[i].atk_attach = modelData[i][(int)(int)DATA_INDEX.ATK_ATTACH];
						modelArr[i].atk_effect2 = Sdk.Tools.str2int( modelData[i][(int)DATA_INDEX.ATK_EFFECT2] );
						modelArr[i].atk_effect2_attach = modelData[i][(int)DATA_INDEX.ATK_EFFECT2_ATTACH];
						modelArr[i].atk_effect2_start_frame = Sdk.Tools.str2short( modelData[i][(int)DATA_INDEX.ATK_EFFECT2_START_FRAME]);
						modelArr[i].combo_hitframes = Sdk.Tools.str2ShortArr(modelData[i][(int)DATA_INDEX.MULTI_ATTACK_HITFRAMES],true );	
						modelArr[i].phy_skill_hitframes = Sdk.Tools.str2ShortArr(modelData[i][(int)DATA_INDEX.PHY_SKILL_HITFRAMES],true );	
						modelArr[i].bloodBarYOffset = Sdk.Tools.str2float( modelData[i][(int)DATA_INDEX.BLOODBAR_YOFFSET]);
						modelArr[i].atkSound = Sdk.Tools.str2short(modelData[i][(int)DATA_INDEX.ATK_SOUND]);
						modelArr[i].atkMissSound = Sdk.Tools.str2short(modelData[i][(int)DATA_INDEX.ATK_MISS_SOUND]);
					}
				}
			}
		}
		
		public static Model getModelDataByNum(int num)
		{
			// Linear scan that returns the first model whose num matches. A later entry with the
			// same number is never reached, and no match or no data gives null.
			for (int i=0; modelArr!=null && i<modelArr.Length ; i++)
			{
				Model md = modelArr[i];
				if (md.num == num)
				{
					return md;
				}
			}
			return null;
		}	
	}
}
