/*
 * Detects and masks sensitive words in player text. ReadFileData loads tab-separated style and
 * word rows from Data/maskword.txt once and compiles them into one alternation regex.
 * GetWordsByRules only reports whether that regex matches, while ReplaceMaskWord returns the text
 * with matches masked and flags special characters.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Text;

public class MaskWord{
		private const string TAG = "MaskWord ";
	
		private static int[] maskWordStyleArr;					//correspondent with the maskWordArr.
		private static string[] maskWordArr;
		private static Regex adminRegex;

		private const string Regex_Rule_1 = "[^\\u4E00-\\u9FBF]{0,2}";//[^\u4E00-\u9FBF]{0,2}
		private const string Regex_Rule_2 = ".{0,2}";//.{0,2}
		private static string[] specialChars = new string[]{"\'"};
	
		private static void ReadFileData(){
				// If the file gives no rows, maskWordArr stays null and the next call reads the
				// file again.
				if(maskWordArr == null)
				{
						maskWordArr = null;
						string data = Sdk.Tools.readTextFile("Data/maskword.txt");
						string[][] maskWordStrLines = Sdk.Tools.getStrLineArrEx2(data, "maskword:", "end", null, "\t");
                        data = null;
						if(maskWordStrLines != null){
								for (int i = 0; i < maskWordStrLines.Length; i++) {
										maskWordStyleArr = Sdk.Tools.addToIntArr(maskWordStyleArr, Sdk.Tools.str2int(maskWordStrLines[i][0]));
										maskWordArr = Sdk.Tools.addToStrArr(maskWordArr, maskWordStrLines[i][1]);
								}
						}
				
						StringBuilder sb = new StringBuilder();
						for(int i = 0; maskWordStyleArr != null && i<maskWordStyleArr.Length; i++)
						{
								int maskStyle = maskWordStyleArr[i];
								string mask = maskWordArr[i];
								
								string regexRule = string.Empty;
								if(maskStyle == 1)
								{
										regexRule = Regex_Rule_1;
								}
								else if(maskStyle == 2)
								{
										regexRule = Regex_Rule_2;
								}
								// A row whose style is neither 1 nor 2 is left out of the pattern.
								if(mask!=null && !regexRule.Equals(string.Empty))
								{
										string tmpStr = string.Empty;
										if(mask.Length > 1)
										{
												for(int j =0; j<mask.Length; j++){
														string str = mask.Substring(j, 1);
														// A backslash gets no rule after it, which keeps it
														// next to the character it escapes. Example: the
														// style 2 word abc becomes a.{0,2}b.{0,2}c, which
														// matches a12bc.
														if(j!= mask.Length-1 && str!=null && !str.Equals("\\"))
														{
																str += regexRule;
														}
														tmpStr += str;
												}
										}else{
										        //对单个字进行匹配
												tmpStr = mask;
										}
										// Joins the words as alternatives with "|", placed before
										// every word except the first one added.
										if(sb.Length > 0){
												sb.Append("|");
										}
										sb.Append(tmpStr);
								}
						}
						adminRegex = sb.Length > 0 ? new Regex(sb.ToString()) : null;
				}
		}
		
		/** 专门替换角色名的 **/
		public static string[] GetWordsByRules(string src, bool isFilter)
		{
				ReadFileData();
				if(isFilter && !Sdk.Tools.isNull(src) && adminRegex != null)
				{
						// Each match becomes one "*". Only whether the text changed is used, and
						// index 0 of the result is src unchanged.
						string des = adminRegex.Replace(src, "*");
						if(src.Equals(des))
						{
								return new string[]{src,null};
						}else
						{
								return new string[]{src, "存在敏感字"};
						}
				}
				return new string[]{src,null};
		}

		public static string[] ReplaceMaskWord(string srcStr, bool isCheckSpecial){
				bool isHasMask = false;
				if(!string.IsNullOrEmpty(srcStr))
				{
						ReadFileData();
						
						if(adminRegex != null)
						{
								srcStr = adminRegex.Replace(srcStr, "*");
						}

						if(!string.IsNullOrEmpty(srcStr) && isCheckSpecial)
						{
								for(int i = 0; specialChars!=null && i<specialChars.Length; i++)
								{
										if(srcStr.Contains(specialChars[i]))
										{
												isHasMask = !isHasMask;
												break;
										}
								}
						}
						
				}
				Sdk.Print.printString(TAG+"替换敏感字最后str="+srcStr);
				// Masked words alone do not set the message; only a special character does.
				if(isHasMask)
				{
						return new string[]{srcStr, "存在敏感字"};
				}
				return new string[]{srcStr,null};
		}
}
