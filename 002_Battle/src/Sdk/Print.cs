/*
 * Static logging helpers over UnityEngine.Debug. Every method returns at once while isPrint is
 * false. Otherwise it formats its argument into one string and makes one Debug call, so a whole
 * array shows up as a single console entry. The array overloads share one layout: the name and
 * "={", one value per line with separators, closing braces, and a final "Length=" line. A null
 * array logs "name is null!" instead, and a null inner array of a jagged array prints as an empty
 * brace block instead of throwing.
 */
using UnityEngine;
using System;

namespace Sdk
{
    /// <summary>
    /// unity输出工具类，所有打印统一使用该类开头的方法
    /// </summary>
    public class Print
    {
        /// <summary>
        /// A global switch read by every method here and by NetSender before it logs a non-200
        /// status. It is also read from request threads, not only from the thread that sets it.
        /// </summary>
        public static bool isPrint = true;

        #region 基础打印：用于应用层打印变量值
        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长整型数组变量</param>
        public static void printArray(long[] a, string name)
        {
            // The isPrint test comes before the null test, so with printing off even a null array
            // logs nothing.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            // For name "x" and {1, 2}, the lines are "x={", "1,", "2", " }", "Length=2". An empty
            // array gives "x={", " }", "Length=0". Each value is joined by string concatenation,
            // so it uses its own ToString.
            string str = string.Empty;
            str += name + "={\n";
            for (int i = 0; i < a.Length; i++)
            {
                // Only the last element lacks the trailing comma, chosen by comparing i with
                // Length - 1. A one-element array therefore prints its value with no comma.
                if (i < a.Length - 1)
                {
                    str += string.Empty + a[i] + ",\n";
                }
                else
                {
                    str += string.Empty + a[i] + "\n";
                }
            }
            str += " }\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">单精度型浮点数的数组变量</param>
        public static void printArray(float[] a, string name)
        {
            // Same layout as the long overload. Floats are converted with the current culture, so
            // in some locales the decimal mark is a comma, much like the element separator.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int i = 0; i < a.Length; i++)
            {
                if (i < a.Length - 1)
                {
                    str += string.Empty + a[i] + ",\n";
                }
                else
                {
                    str += string.Empty + a[i] + "\n";
                }
            }
            str += " }\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">32位整型数组</param>
        /// <param name="name">变量别名</param>
        public static void printArray(int[] a, string name)
        {
            // Same layout as the long overload, for example "n={", "3,", "4", " }", "Length=2" for
            // {3, 4}.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int i = 0; i < a.Length; i++)
            {
                if (i < a.Length - 1)
                {
                    str += string.Empty + a[i] + ",\n";
                }
                else
                {
                    str += string.Empty + a[i] + "\n";
                }
            }
            str += " }\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">字节数组</param>
        public static void printArray(byte[] a, string name)
        {
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            // Each byte prints as a decimal number from 0 to 255 on its own line, so {0, 255}
            // gives "0," then "255".
            string str = string.Empty;
            str += name + "={\n";
            for (int i = 0; i < a.Length; i++)
            {
                if (i < a.Length - 1)
                {
                    str += string.Empty + a[i] + ",\n";
                }
                else
                {
                    str += string.Empty + a[i] + "\n";
                }
            }
            str += " }\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">布尔型数组</param>
        public static void printArray(bool[] a, string name)
        {
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int i = 0; i < a.Length; i++)
            {
                if (i < a.Length - 1)
                {
                    // bool values print as "True" or "False", so {true, false} gives "True," then
                    // "False".
                    str += string.Empty + a[i] + ",\n";
                }
                else
                {
                    str += string.Empty + a[i] + "\n";
                }
            }
            str += " }\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型32位整型</param>
        public static void printArray(int[][][][] a, string name)
        {
            // Four levels. Levels A and B write their opening braces straight into str, and each
            // level-C block is built whole in itemC with its values. For {{{{1, 2}}}} named "q",
            // the lines are "q={", "  {", "    {", "      {", "1,", "2", "}", "", "    }", "", "
            // }", "", "}", "Length=1". A last block at any level is followed by an empty line
            // where the others get a comma line.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                str += itemA;
                // The null test sits in the loop condition, so a null a[tierA] ends the loop
                // before any indexing and prints only its opening and closing braces.
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    string itemB = "    {\n";
                    str += itemB;
                    for (int tierC = 0; a[tierA][tierB] != null && tierC < a[tierA][tierB].Length; tierC++)
                    {
                        string itemC = "      {\n";
                        // A null innermost array skips this loop, leaving a level-C block with
                        // just "      {" and "}".
                        for (int tierD = 0; a[tierA][tierB][tierC] != null && tierD < a[tierA][tierB][tierC].Length; tierD++)
                        {
                            //逗号分割
                            if (tierD < a[tierA][tierB][tierC].Length - 1)
                            {
                                itemC += string.Empty + a[tierA][tierB][tierC][tierD] + ",\n";
                            }
                            else
                            {
                                itemC += string.Empty + a[tierA][tierB][tierC][tierD] + "\n";
                            }
                        }
                        itemC += "}\n";
                        // A comma line follows every level-C block except the last one in its
                        // parent.
                        if (a[tierA][tierB] != null && tierC < a[tierA][tierB].Length - 1)
                        {
                            str += itemC + ",\n";
                        }
                        else
                        {
                            str += itemC + "\n";
                        }
                    }
                    itemB = "    }\n";
                    if (tierB < a[tierA].Length - 1)
                    {
                        str += itemB + ",\n";
                    }
                    else
                    {
                        str += itemB + "\n";
                    }
                }
                itemA = "  }\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            // Length reports only the outermost dimension: an array of 3 blocks reports 3,
            // whatever the inner sizes are.
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型32位整型</param>
        public static void printArray(int[][][] a, string name)
        {
            // Three levels. Level A writes its opening brace into str directly. Each level-B block
            // is built whole in itemB, with "    {", its values and " }", and then appended with a
            // comma line if another block follows. For {{{5}, {6, 7}}} named "t", the lines are
            // "t={", "  {", "    {", "5", " }", ",", "    {", "6,", "7", " }", "", "  }", "", "}",
            // "Length=1".
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                str += itemA;
                // A null a[tierA] ends this loop at once and prints as "  {" followed by "  }".
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    string itemB = "    {\n";
                    // A null a[tierA][tierB] skips its values and prints as "    {" and " }".
                    for (int tierC = 0; a[tierA][tierB] != null && tierC < a[tierA][tierB].Length; tierC++)
                    {
                        //逗号分割
                        if (tierC < a[tierA][tierB].Length - 1)
                        {
                            itemB += string.Empty + a[tierA][tierB][tierC] + ",\n";
                        }
                        else
                        {
                            itemB += string.Empty + a[tierA][tierB][tierC] + "\n";
                        }
                    }
                    itemB += " }\n";
                    if (a[tierA] != null && tierB < a[tierA].Length - 1)
                    {
                        str += itemB + ",\n";
                    }
                    else
                    {
                        str += itemB + "\n";
                    }
                }
                itemA = "  }\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型32位整型</param>
        public static void printArray(int[][] a, string name)
        {
            // Two levels. Each row is built in itemA, opening with an indented "  {" and closing
            // with "}" at the start of the line. For {{1, 2}, {3}} named "m", the lines are "m={",
            // "  {", "1,", "2", "}", ",", "  {", "3", "}", "", "}", "Length=2". A null row prints
            // as "  {" and "}".
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    //逗号分割
                    if (tierB < a[tierA].Length - 1)
                    {
                        itemA += string.Empty + a[tierA][tierB] + ",\n";
                    }
                    else
                    {
                        itemA += string.Empty + a[tierA][tierB] + "\n";
                    }
                }
                itemA += "}\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }
        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型64位整型</param>
        public static void printArray(long[][] a, string name)
        {
            // Same two-level layout as the int[][] overload, with 64-bit values.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    //逗号分割
                    if (tierB < a[tierA].Length - 1)
                    {
                        itemA += string.Empty + a[tierA][tierB] + ",\n";
                    }
                    else
                    {
                        itemA += string.Empty + a[tierA][tierB] + "\n";
                    }
                }
                itemA += "}\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型浮点数</param>
        public static void printArray(float[][] a, string name)
        {
            // Same two-level layout as the int[][] overload. Floats use current-culture
            // formatting, as in the one-dimensional float overload.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    //逗号分割
                    if (tierB < a[tierA].Length - 1)
                    {
                        itemA += string.Empty + a[tierA][tierB] + ",\n";
                    }
                    else
                    {
                        itemA += string.Empty + a[tierA][tierB] + "\n";
                    }
                }
                itemA += "}\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型字节</param>
        public static void printArray(byte[][] a, string name)
        {
            // Same two-level layout as the int[][] overload, with each byte as a decimal number.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    //逗号分割
                    if (tierB < a[tierA].Length - 1)
                    {
                        itemA += string.Empty + a[tierA][tierB] + ",\n";
                    }
                    else
                    {
                        itemA += string.Empty + a[tierA][tierB] + "\n";
                    }
                }
                itemA += "}\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }


        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型16位整型</param>
        public static void printArray(short[][][][] a, string name)
        {
            // Same four-level layout as the int[][][][] overload, with 16-bit values, including
            // empty blocks for null inner arrays.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                str += itemA;
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    string itemB = "    {\n";
                    str += itemB;
                    for (int tierC = 0; a[tierA][tierB] != null && tierC < a[tierA][tierB].Length; tierC++)
                    {
                        string itemC = "      {\n";
                        for (int tierD = 0; a[tierA][tierB][tierC] != null && tierD < a[tierA][tierB][tierC].Length; tierD++)
                        {
                            //逗号分割
                            if (tierD < a[tierA][tierB][tierC].Length - 1)
                            {
                                itemC += string.Empty + a[tierA][tierB][tierC][tierD] + ",\n";
                            }
                            else
                            {
                                itemC += string.Empty + a[tierA][tierB][tierC][tierD] + "\n";
                            }
                        }
                        itemC += "}\n";
                        if (a[tierA][tierB] != null && tierC < a[tierA][tierB].Length - 1)
                        {
                            str += itemC + ",\n";
                        }
                        else
                        {
                            str += itemC + "\n";
                        }
                    }
                    itemB = "    }\n";
                    if (tierB < a[tierA].Length - 1)
                    {
                        str += itemB + ",\n";
                    }
                    else
                    {
                        str += itemB + "\n";
                    }
                }
                itemA = "  }\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型16位整型</param>
        public static void printArray(short[][][] a, string name)
        {
            // Same three-level layout as the int[][][] overload, with 16-bit values.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                str += itemA;
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    string itemB = "    {\n";
                    for (int tierC = 0; a[tierA][tierB] != null && tierC < a[tierA][tierB].Length; tierC++)
                    {
                        //逗号分割
                        if (tierC < a[tierA][tierB].Length - 1)
                        {
                            itemB += string.Empty + a[tierA][tierB][tierC] + ",\n";
                        }
                        else
                        {
                            itemB += string.Empty + a[tierA][tierB][tierC] + "\n";
                        }
                    }
                    itemB += " }\n";
                    if (a[tierA] != null && tierB < a[tierA].Length - 1)
                    {
                        str += itemB + ",\n";
                    }
                    else
                    {
                        str += itemB + "\n";
                    }
                }
                itemA = "  }\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型浮点型</param>
        public static void printArray(float[][][] a, string name)
        {
            // Same three-level layout as the int[][][] overload. Floats use current-culture
            // formatting.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                str += itemA;
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    string itemB = "    {\n";
                    for (int tierC = 0; a[tierA][tierB] != null && tierC < a[tierA][tierB].Length; tierC++)
                    {
                        //逗号分割
                        if (tierC < a[tierA][tierB].Length - 1)
                        {
                            itemB += string.Empty + a[tierA][tierB][tierC] + ",\n";
                        }
                        else
                        {
                            itemB += string.Empty + a[tierA][tierB][tierC] + "\n";
                        }
                    }
                    itemB += " }\n";
                    if (a[tierA] != null && tierB < a[tierA].Length - 1)
                    {
                        str += itemB + ",\n";
                    }
                    else
                    {
                        str += itemB + "\n";
                    }
                }
                itemA = "  }\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型字节型</param>
        public static void printArray(byte[][][] a, string name)
        {
            // Same three-level layout as the int[][][] overload, with each byte as a decimal
            // number.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                str += itemA;
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    string itemB = "    {\n";
                    for (int tierC = 0; a[tierA][tierB] != null && tierC < a[tierA][tierB].Length; tierC++)
                    {
                        //逗号分割
                        if (tierC < a[tierA][tierB].Length - 1)
                        {
                            itemB += string.Empty + a[tierA][tierB][tierC] + ",\n";
                        }
                        else
                        {
                            itemB += string.Empty + a[tierA][tierB][tierC] + "\n";
                        }
                    }
                    itemB += " }\n";
                    if (a[tierA] != null && tierB < a[tierA].Length - 1)
                    {
                        str += itemB + ",\n";
                    }
                    else
                    {
                        str += itemB + "\n";
                    }
                }
                itemA = "  }\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型字符串</param>
        public static void printArray(string[][][] a, string name)
        {
            // Same three-level layout as the int[][][] overload. A null string element
            // concatenates as empty and shows as a blank line.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                str += itemA;
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    string itemB = "    {\n";
                    for (int tierC = 0; a[tierA][tierB] != null && tierC < a[tierA][tierB].Length; tierC++)
                    {
                        //逗号分割
                        if (tierC < a[tierA][tierB].Length - 1)
                        {
                            itemB += string.Empty + a[tierA][tierB][tierC] + ",\n";
                        }
                        else
                        {
                            itemB += string.Empty + a[tierA][tierB][tierC] + "\n";
                        }
                    }
                    itemB += " }\n";
                    if (a[tierA] != null && tierB < a[tierA].Length - 1)
                    {
                        str += itemB + ",\n";
                    }
                    else
                    {
                        str += itemB + "\n";
                    }
                }
                itemA = "  }\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型16位整型</param>
        public static void printArray(short[][] a, string name)
        {
            // Same two-level layout as the int[][] overload, with 16-bit values.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "  {\n";
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    //逗号分割
                    if (tierB < a[tierA].Length - 1)
                    {
                        itemA += string.Empty + a[tierA][tierB] + ",\n";
                    }
                    else
                    {
                        itemA += string.Empty + a[tierA][tierB] + "\n";
                    }
                }
                itemA += "}\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }
        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">短整型变量数组</param>
        /// <param name="name">数组变量别名</param>
        public static void printArray(short[] a, string name)
        {
            // Same layout as the one-dimensional long overload, for example "s={", "1", " }",
            // "Length=1" for a single element.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int i = 0; i < a.Length; i++)
            {
                if (i < a.Length - 1)
                {
                    str += string.Empty + a[i] + ",\n";
                }
                else
                {
                    str += string.Empty + a[i] + "\n";
                }
            }
            str += " }\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">string型变量数组</param>
        /// <param name="name">数组变量别名</param>
        public static void printArray(string[] a, string name)
        {
            // Same one-dimensional layout. A null element concatenates as empty text, so it
            // appears as a blank line or a lone comma.
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int i = 0; i < a.Length; i++)
            {
                if (i < a.Length - 1)
                {
                    str += string.Empty + a[i] + ",\n";
                }
                else
                {
                    str += string.Empty + a[i] + "\n";
                }
            }
            str += " }\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 数组打印
        /// </summary>
        /// <param name="a">长度不受限制的数组，元素类型字符串</param>
        public static void printArray(string[][] a, string name)
        {
            // Unlike the other two-level overloads, rows open with an unindented "{" and values
            // within a row are separated by ";", while rows are still separated by comma lines.
            // For {{"a", "b"}} named "s", the lines are "s={", "{", "a;", "b", "}", "", "}",
            // "Length=1".
            if (!isPrint)
                return;
            if (a == null)
            {
                Debug.Log(name + " is null!");
                return;
            }
            string str = string.Empty;
            str += name + "={\n";
            for (int tierA = 0; tierA < a.Length; tierA++)
            {
                string itemA = "{\n";
                for (int tierB = 0; a[tierA] != null && tierB < a[tierA].Length; tierB++)
                {
                    //分号分割
                    if (tierB < a[tierA].Length - 1)
                    {
                        itemA += string.Empty + a[tierA][tierB] + ";\n";
                    }
                    else
                    {
                        itemA += string.Empty + a[tierA][tierB] + "\n";
                    }
                }
                itemA += "}\n";
                if (tierA < a.Length - 1)
                {
                    str += itemA + ",\n";
                }
                else
                {
                    str += itemA + "\n";
                }
            }
            str += "}\n";
            str += "Length=" + a.Length;
            Debug.Log(str);
        }

        /// <summary>
        /// 字符串打印
        /// </summary>
        /// <param name="str">字符串</param>
        public static void printString(string str)
        {
            // NetSender and PushListener send their informational lines through here, so isPrint
            // silences them too.
            if (!isPrint)
                return;
            Debug.Log(str);
        }

        /// <summary>
        /// 打印错误
        /// </summary>
        /// <param name="str">错误信息</param>
        public static void printError(string str)
        {
            if (!isPrint)
                return;
            // This shows as an error entry in the Unity console.
            Debug.LogError(str);
        }

        /// <summary>
        /// 打印警告
        /// </summary>
        /// <param name="str">警告信息</param>
        public static void printWarning(string str)
        {
            if (!isPrint)
                return;
            // NetSender uses this for its warning about request spacing.
            Debug.LogWarning(str);
        }

        /// <summary>
        /// 打印异常
        /// </summary>
        /// <param name="e">异常对象</param>
        public static void printException(System.Exception e)
        {
            if (!isPrint)
                return;
            // The exception object is passed on whole, so the console entry keeps its type,
            // message and stack trace.
            Debug.LogException(e);
        }

        /// <summary>
        /// 打印二维向量
        /// </summary>
        /// <param name="vc2">二维向量</param>
        /// <param name="name">变量名</param>
        public static void printVector2(Vector2 vc2, string name)
        {
            if (!isPrint)
                return;
            // Components are joined with commas and no spaces, so (1.5, 2) named "p" gives
            // "p=1.5,2".
            Debug.Log(name + "=" + vc2.x + "," + vc2.y);
        }

        /// <summary>
        /// 打印三维向量
        /// </summary>
        /// <param name="vc3">三维向量</param>
        /// <param name="name">变量名</param>
        public static void printVector3(Vector3 vc3, string name)
        {
            if (!isPrint)
                return;
            // Uses the same comma-joined form as the other vector methods, so (1, 2, 3) named "v"
            // gives "v=1,2,3".
            string str = string.Format("{0}={1},{2},{3}", name, vc3.x, vc3.y, vc3.z);
            Debug.Log(str);
        }
        /// <summary>
        /// 打印四维向量
        /// </summary>
        /// <param name="vc4">四维向量</param>
        /// <param name="name">变量名</param>
        public static void printVector4(Vector4 vc4, string name)
        {
            if (!isPrint)
                return;
            // Components are printed in x, y, z, w order, so (1, 2, 3, 4) named "w" gives
            // "w=1,2,3,4".
            Debug.Log(name + "=" + vc4.x + "," + vc4.y + "," + vc4.z + "," + vc4.w);
        }
        /// <summary>
        /// 矩形打印
        /// </summary>
        /// <param name="rc">矩形</param>
        /// <param name="name">变量名</param>
        public static void print(ref Rect rc, string name)
        {
            // The Rect is taken by ref, which avoids copying it, and is only read. Unlike the
            // vector methods, the output has angle brackets and spaces, for example "r=<0, 0, 100,
            // 50>".
            if (!isPrint)
                return;
            Debug.Log(name + "=<" + rc.x + ", " + rc.y + ", " + rc.width + ", " + rc.height + ">");
        }
        #endregion
    }
}
