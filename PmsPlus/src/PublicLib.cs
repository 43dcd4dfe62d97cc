/*
 * Grows or shrinks a string array by copying it into a list and reassigning the ref parameter, so
 * the caller's variable points at a new array.
 */
using System.Collections.Generic;

namespace PmsPlus
{
    class PublicLib
    {
        public static string Newid;

        /// <summary>
        /// 字符串数组末尾添加一项
        /// </summary>
        /// <param name="strArr"></param>
        /// <param name="str"></param>
        public static void stringArrAdd(ref string[] strArr, string str)
        {
            List<string> list = new List<string>(strArr);
            list.Add(str);
            strArr = list.ToArray();
        }

        /// <summary>
        /// 字符串数组移除指定位置的一项
        /// </summary>
        /// <param name="strArr"></param>
        /// <param name="index"></param>
        public static void stringArrSub(ref string[] strArr, int index)
        {
            List<string> list = new List<string>(strArr);
            // RemoveAt throws ArgumentOutOfRangeException for an index outside 0 to length minus
            // 1, and a null array throws in the List constructor.
            list.RemoveAt(index);
            strArr = list.ToArray();
        }
    }
}
