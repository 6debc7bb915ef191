/*
 * Attributes for fields of config data that tell a reader how to handle each field. They cover
 * hiding a field, loading an asset from a prefab path, and splitting a cell by a character into an
 * array of objects. Others name a custom type with an init method, map a field to a sheet name, or
 * mark an enum mapping. They only carry settings and have no behavior of their own.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class HideInDataReaderAttribute : Attribute
{

}
[AttributeUsage(AttributeTargets.Field)]
public class DataToObjectAttribute : Attribute
{
    /// <summary>
    /// A field that names no other asset type defaults to GameObject.
    /// </summary>
    public Type AssetType = typeof(UnityEngine.GameObject);
    public string PrefabPath;
}
[AttributeUsage(AttributeTargets.Field)]
public class DataSplitToObjectArrayAttribute : Attribute
{
    public Type CustomerType;
    public string PrefabPath;
    /// <summary>
    /// An unset SplitChar keeps the char default '\0'.
    /// </summary>
    public char SplitChar;
}
[AttributeUsage(AttributeTargets.Field)]
public class DataSplitToCustomerObjectArrayAttribute : Attribute
{
    public string[] PrefabPath;
    public char SplitChar;
    public int Length;
    public System.Type[] Types;
    public Type CustomerType;
    public string InitMethodName;
    public char ParSplitChar;
}
[AttributeUsage(AttributeTargets.Field)]
public class CustomerParseAttribute : Attribute
{
    public string[] PrefabPath;
    public char SplitChar;
    public int Length;
    public Type[] Types;
    public string InitMethodName;
}
[AttributeUsage(AttributeTargets.Field)]
public class FieldMapAttribute : Attribute
{
    public string SheetNameOfData;
}
[AttributeUsage(AttributeTargets.Field)]
public class EnumMapAttribute : Attribute
{

}
