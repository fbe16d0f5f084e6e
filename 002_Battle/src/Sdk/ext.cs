/*
 * Provides generic helpers that treat arrays as immutable: every add or remove returns a new array
 * and leaves the input unchanged, and null stands for empty. Removing by value finds the index
 * with IndexByValue and then calls RemoveFromArrByIndex. Arr2Str joins elements into text, and the
 * two-dimensional form writes one row per line.
 */
using System;
using System.Collections.Generic;

namespace Sdk
{
	public static class ext<T>
	{
		#region 数组工具方法

		/// <summary>
		/// 往数组增加元素 为空时返回为只含给定元素的数组
		/// </summary>
		/// <param name="inArray">In array.</param>
		/// <param name="item">Item.</param>
		public static T[] AddOrMake(T[] inArray,T item)
		{
			if(inArray==null)
			{
				// A null input is treated as empty.
				return new T[]{item};
			}else{
				
				int length=inArray.Length;
				T[] arr=new T[length+1];
				Array.Copy(inArray,0,arr,0,length);
				arr[length]=item;
				return arr;
			}
		}

		/// <summary>
		/// 往二维数组增加一维度 为空时返回为只含给定一维的二维组
		/// </summary>
		public static T[][] AddOrMake(T[][] inArray,T[] item,byte addPosition=1)
		{
			if(inArray==null)
			{
				return new T[][]{item};
			}else{

				int length=inArray.Length;
				T[][] arr=new T[length+1][];

				// A value of 1 appends the row; any other value prepends it and shifts the
				// existing rows up by one.
				if (addPosition == 1) {
					Array.Copy (inArray, 0, arr, 0, length);
					arr[length]=item;
				} else {
					Array.Copy (inArray, 0, arr, 1, length);
					arr[0]=item;
				}
				return arr;
			}
		}

		/// <summary>
		/// 往数组的某个位置移除元素
		/// </summary>
		/// <param name="inArr">In arr.</param>
		/// <param name="index">Index.</param>
		public static T[] RemoveFromArrByIndex(T[] inArr,int index){
			// Removing the only element returns null rather than an empty array, which keeps null
			// meaning empty.
			if(inArr==null || inArr.Length==1){
				return null;
			}
			// For example, {a,b,c,d} with index 1 copies a, then copies c and d from index 2 into
			// index 1, giving {a,c,d}.
			T[] newarr =new T[inArr.Length-1];
			if (index == 0)
			{
				//把其他的往前挪
				Array.Copy(inArr,1,newarr,0,inArr.Length-1);
			}
			else if (index == inArr.Length-1)
			{
				//把其他的往后挪
				Array.Copy(inArr,0,newarr,0,inArr.Length-1);
			}
			else
			{
				//把索引0->index复制到临时二维数组
				Array.Copy(inArr,0,newarr,0,index);

				//把索引插入->末尾复制到临时二维数组
				Array.Copy(inArr,index+1,newarr,index,inArr.Length-index-1);
			}
			return newarr;
		}

		/// <summary>
		/// 往二维数组的某个位置移除元素
		/// </summary>
		/// <param name="inArr">In arr.</param>
		/// <param name="index">Index.</param>
		public static T[][] RemoveFromArrByIndex(T[][] inArr,int index){
			if(inArr==null || inArr.Length==1){
				return null;
			}
			// Rows are moved as references, so the result shares its inner arrays with the input.
			T[][] newarr =new T[inArr.Length-1][];
			if (index == 0)
			{
				//把其他的往前挪
				Array.Copy(inArr,1,newarr,0,inArr.Length-1);
			}
			else if (index == inArr.Length-1)
			{
				//把其他的往后挪
				Array.Copy(inArr,0,newarr,0,inArr.Length-1);
			}
			else
			{
				//把索引0->index复制到临时二维数组
				Array.Copy(inArr,0,newarr,0,index);

				//把索引插入->末尾复制到临时二维数组
				Array.Copy(inArr,index+1,newarr,index,inArr.Length-index-1);
			}
			return newarr;
		}

		/// <summary>
		/// 根据值移除数组成员
		/// </summary>
		/// <param name="inArr">In arr.</param>
		/// <param name="item">Item.</param>
		public static T[] RemoveFromArr(T[] inArr,T item){
			// A null item returns the input unchanged with a warning.
			if (item == null) {
				Print.printWarning ("移除失败，要移除的为空");
				return inArr;
			}
			// Only the first matching element is removed.
			int index= IndexByValue(inArr,item);
			if(index>=0){
				inArr=RemoveFromArrByIndex (inArr, index);
			}else{
				Print.printWarning ("移除失败，未找到移除的");
			}
			return inArr;
		}

		//获取数组元素用sep分开成的字符串
		public static string Arr2Str(T[] inArray,char sep)
		{
			if(inArray==null || inArray.Length <= 0)
				return string.Empty;
			// For example, {1,2,3} with ';' gives "1;2;3".
			string str=inArray[0].ToString();
			for(int i=1,to=inArray.Length;i<to;i++)
			{
				str+=sep;
				str+=inArray[i];
			}

			return str;
		}

		//获取数组元素用sep分开成的字符串
		public static string Arr2Str(T[][] inArray,char sep)
		{
			if(inArray==null || inArray.Length <= 0)
				return string.Empty;
			// Rows are joined with "\r\n"; for example, {{1,2},{3}} gives "1,2\r\n3".
			string str = ext<T>.Arr2Str (inArray[0],',');
			for(int i=1,to=inArray.Length;i<to;i++)
			{
				str+="\r\n";
				str+=ext<T>.Arr2Str (inArray[i],',');;
			}
			
			return str;
		}

		//寻找特定值在数组中首次出现的下标
		//返回-1代表不存在
		public static int IndexByValue(T[] arr,T val)
		{
			if(arr==null)return -1;
			// Uses default equality and returns -1 when the value is absent.
			int i=Array.IndexOf<T>(arr,val);
			return i;
		}

		//寻找二维数组特定值在特定下标首次出现的下标
		//返回-1代表不存在
		public static int IndexByValue(T[][] arr,int subIndex,T val)
		{
			if(arr==null)return -1;
			int length=arr.Length;
			for(int i=0;i<length;i++)
			{
				// Rows with no element at subIndex are skipped. A match means Comparer<T>.Default
				// returns 0, not that Equals is true.
				if(arr[i].Length>subIndex &&
				   System.Collections.Generic.
				   Comparer<T>.Default.Compare(val,arr[i][subIndex])==0){
					return i;
				}
			}
			return -1;
		}
		//数组拷贝
		public static T[] ArrayAssignment(T[] inArray)
		{
			if(inArray==null)return null;
			T[] outArray=new T[inArray.Length];
			// Makes a shallow copy: for reference types, both arrays point to the same elements.
			Array.Copy(inArray,0,outArray,0,inArray.Length);
			return outArray;
		}
		#endregion
	}
}
