using System;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

public static class XMLDocLoader
{
    /// <summary>
    /// 使用TextAsset，用于手机安装包里
    /// </summary>
    public static XmlDocument LoadXML(TextAsset xmlFile)
    {
        // Reads from the asset's bytes, so it works inside the packaged build. A parse exception
        // reaches the caller.
        MemoryStream stream = new MemoryStream(xmlFile.bytes);
        XmlReader reader = XmlReader.Create(stream);
        XmlDocument doc = new XmlDocument();
        try
        {
            doc.Load(reader);
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
        }
        return doc;
    }

    public static void SaveXML(String strPath, XmlDocument xmlDoc)
    {
        // Only overwrites an existing file; a missing path writes nothing.
        if (File.Exists(strPath))
        {
            using (TextWriter textWriter = new StreamWriter(strPath, false, Encoding.UTF8))
            {
                xmlDoc.Save(textWriter);
            }
        }
    }
}
