/*
 * Turns CSV text into one array of cell strings per column, keyed by header name. It also counts
 * data lines and adds a list shuffle extension. Text is split on every newline and every comma,
 * with no quoting rules.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

public static class CsvReader
{
    /// <summary>
    /// The text is encoded to UTF-8 and decoded back. Well-formed strings come back unchanged, and
    /// invalid surrogates become replacement characters.
    /// </summary>
    public static string UrlEncode(string input)
    {
        var utf8 = new UTF8Encoding();
        return utf8.GetString(utf8.GetBytes(input));
    }

    //将text 转换成dic
    public static Dictionary<string, object[]> GetCsvTextData(string csvText)
    {
        string text = UrlEncode(csvText);
        Dictionary<string, Object[]> dic_data = new Dictionary<string, object[]>();
        string[] s_excel_line = Regex.Split(text, "\n");
        if (s_excel_line.Length > 0)
        {
            string[] s_excel_type_line = Regex.Split(s_excel_line[0], ",");
            for (int i1 = 0; i1 < s_excel_type_line.Length; i1++)
            {
                // Each column gets one slot per line except the last, and slot 0 holds the header
                // cell itself.
                Object[] objects = new Object[s_excel_line.Length - 1];
                // Example: "a,b\n1,2\n" splits into three lines, the last one empty. Column "a"
                // becomes ["a","1"] and column "b" becomes ["b","2"].
                for (int i = 0; i < s_excel_line.Length - 1; i++)
                {
                    string[] cells = Regex.Split(s_excel_line[i], ",");
                    if (cells.Length > i1)
                    {
                        // A blank line or a row with fewer cells than the header leaves the
                        // missing cells null.
                        objects[i] = cells[i1].Replace("\r", string.Empty).Trim();
                    }
                }
                // A repeated header name makes Dictionary.Add throw an ArgumentException.
                dic_data.Add(s_excel_type_line[i1].Trim(), objects);
            }
        }
        return dic_data;

    }

    //获取Key个数
    public static int GetKeyNum(string text)
    {
        string[] s_excel_line = Regex.Split(text, "\n");
        // This matches the column array length above. For example, "h\n1\n2\n" splits into four
        // parts and gives 3.
        return s_excel_line.Length - 1;
    }
    /// <summary>  
    /// 将列表顺序随机打乱  
    /// （不改变原列表，重新生成一个新列表）  
    /// </summary>  
    /// <returns>打乱后结果</returns>  
    public static List<T> GetRandomList<T>(this List<T> inputList)
    {
        //注意原列表  
        T[] arrayList = new T[inputList.Count];
        inputList.CopyTo(arrayList);

        List<T> inputListTemp = new List<T>();
        inputListTemp.AddRange(arrayList);

        //可以理解为：  
        //随机排好次序，然后依次取出  
        List<T> inputListNew = new List<T>();
        // The seed is only the current millisecond (0 to 999), so calls that land on the same
        // millisecond value give the same order.
        Random rand = new Random(DateTime.Now.Millisecond);
        while (inputListTemp.Count > 0)
        {
            //随机取出一个数(依次取数)  
            int index = rand.Next(0, inputListTemp.Count);
            T randItem = inputListTemp[index];
            //从原列表里面移除  
            inputListTemp.Remove(randItem);
            inputListNew.Add(randItem);
        }
        return inputListNew;
    }
}
