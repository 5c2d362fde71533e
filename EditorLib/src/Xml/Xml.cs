/*
 * Static helpers that read an XML file into a document, look up child elements by name, and
 * convert element text or attributes to typed values, falling back to a default when the value is
 * absent or fails to convert. They also build and append nodes and save a document as indented
 * UTF-8. The lookups return single elements or snapshot lists, while GetXmlNodeList returns the
 * framework's live tag lists. XmlNodeParser wraps one node and forwards each getter to these
 * helpers with fixed defaults.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using Editor.Utils;
using Editor.Conditions;

#endregion

namespace Editor.Xml
{
  public static class Xml
  {
    /// <summary>
    /// A condition for GetChildElementsByCondition that matches tag names by prefix, using
    /// string.StartsWith with the current culture.
    /// </summary>
    public class StartsWith : IStringCondition
    {
      private string start;

      public StartsWith(string start)
      {
        this.start = start;
      }

      #region IStringCondition Member

      public bool ItemMatchesCondition(string item)
      {
        return item.StartsWith(start);
      }

      #endregion      
    }    

    //----------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Read xml-document from file. 
    /// </summary>
    /// <returns>Return null if xml-document malformed</returns>
    public static XmlDocument ReadXmlDocument(string fileName)
    {
      XmlDocument doc = null;
      try
      {        
        // Whitespace-only text nodes are dropped while loading. A missing file or directory and
        // malformed XML are logged and return null, while other exceptions propagate.
        using (XmlReader reader = new XmlTextReader(new Editor.SFS.SFSReader(fileName)))
        {
          ((XmlTextReader)reader).WhitespaceHandling = WhitespaceHandling.None;
          doc = new XmlDocument();
          doc.Load(reader);
          ((XmlTextReader)reader).Close();
        }
      }
      catch (FileNotFoundException)
      {
        Editor.Utils.Log.WriteLog(String.Format("ReadXmlDocument: file not found [{0}]", fileName), "Error");
        doc = null;
      }
      catch (DirectoryNotFoundException)
      {
        Editor.Utils.Log.WriteLog(String.Format("ReadXmlDocument: file not found [{0}]", fileName), "Error");
        doc = null;
      }
      catch (XmlException)
      {
        Editor.Utils.Log.WriteLog(String.Format("ReadXmlDocument: file format error [{0}]", fileName), "Error");
        doc = null;
      }
      return doc;
    }

    public static XmlElement GetXmlElement(XmlDocument doc, string nodeName)
    {
      // The top level is searched with exact case and the match must be an element. If that fails,
      // each top-level node's direct children are searched without regard to case, so root/foo is
      // found but deeper names are not. A miss is logged.
      foreach (XmlNode node in doc.ChildNodes)
      {
        if (node.Name == nodeName && node is XmlElement)
        {
          return node as XmlElement;
        }
      }
      foreach (XmlNode node in doc.ChildNodes)
      {
        XmlNode result = GetXmlElement(node, nodeName, false);
        if (null != result)
          return result as XmlElement;
      }
      Editor.Utils.Log.WriteLog(String.Format("FindXmlElement: node not found [{0}]", nodeName), "Error");
      return null;     
    }

    #region GetXmlElement

    public static XmlElement GetXmlElement(this XmlNode nodeStart, string nodeName)
    {
      // Searches only the direct children, without regard to case, and returns null on a miss
      // without logging.
      return GetXmlElement(nodeStart, nodeName, false);
    }

    private static XmlElement GetXmlElement(XmlNode nodeStart, string nodeName, bool bReccursiv)
    {
      // All children at one level are checked before descending. The first name match wins even if
      // it is not an element, and in that case the result is null.
      foreach (XmlNode node in nodeStart.ChildNodes)
      {
        if (String.Compare(node.Name, nodeName, true) == 0)
        {          
          return node as XmlElement;
        }
      }
      // This branch runs only when bReccursiv is true, and it searches each child's subtree in
      // order.
      if (bReccursiv)
      {
        foreach (XmlNode node in nodeStart.ChildNodes)
        {
          XmlNode result = GetXmlElement(node, nodeName, bReccursiv);
          if (null != result)
            return result as XmlElement;
        }
      }
      return null;
    }
    #endregion

    public static object GetValue(this XmlNode node, string elemName, object defaultValue)
    {
      XmlElement elem = GetXmlElement(node, elemName);
      // The converter is chosen from the runtime type of defaultValue, so a null default skips the
      // lookup and returns null. A conversion failure is logged and the default is returned.
      if (elem != null && defaultValue != null)
      {
        System.ComponentModel.TypeConverter cnvrt = System.ComponentModel.TypeDescriptor.GetConverter(defaultValue);
        if (cnvrt != null)
        {
          try
          {
            object result = cnvrt.ConvertFromString(null, elem.InnerText);
            return result;
          }
          catch (Exception e)
          {
            Log.WriteLog(e);
          }
        }
      }
      return defaultValue;
    }

    public static object GetAttrValue(this XmlNode node, string elemName, object defaultValue)
    {
      object result = defaultValue;
      XmlAttribute attr = node.Attributes[elemName];
      if (attr != null)
      {
        // A null default returns the raw attribute text. Otherwise the text is converted by the
        // default's type converter, and conversion errors are not caught here, unlike in GetValue.
        if (defaultValue != null)
        {
          System.ComponentModel.TypeConverter cnvrt = System.ComponentModel.TypeDescriptor.GetConverter(defaultValue);
          if (cnvrt != null)
          {
            result = cnvrt.ConvertFromString(null, attr.Value);
          }
        }
        else
        {
          result = attr.Value;
        }
      }
      return result;
    }

    /// <summary>
    /// Typed form of GetValue: a non-null default converts as in the object overload, a null one
    /// by the converter of T.
    /// </summary>
    public static T GetValue<T>(this XmlNode node, string elemName, T defaultValue)
    {
      // For a value-type T the boxed default is never null, so only reference types reach the
      // converter of T, and that converter's errors propagate.
      if (defaultValue != null)
        return (T)GetValue(node, elemName, (object)defaultValue);
      XmlElement elem = GetXmlElement(node, elemName);
      if (elem == null) return defaultValue;
      return (T)System.ComponentModel.TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, elem.InnerText);
    }

    /// <summary>
    /// Non-generic overloads win over GetValue&lt;T&gt; when the argument type matches exactly, so
    /// string, float, int and bool defaults use these methods. This one returns the raw inner text,
    /// which is an empty string for an empty element.
    /// </summary>
    public static string GetValue(this XmlNode node, string elemName, string defaultValue)
    {
      XmlElement elem = GetXmlElement(node, elemName);
      if (elem == null) return defaultValue;
      return elem.InnerText;
    }

    public static float GetValue(this XmlNode node, string elemName, float defaultValue)
    {
      float result = defaultValue;
      XmlElement elem = GetXmlElement(node, elemName);
      if (elem != null)
      {
        try
        {
          // float.Parse follows the current culture, and any failure, including text written in
          // another culture's format, keeps the default.
          result = float.Parse(elem.InnerText);
        }
        catch { }
      }
      return result;
    }

    public static int GetValue(this XmlNode node, string elemName, int defaultValue)
    {
      int result = defaultValue;
      XmlElement elem = GetXmlElement(node, elemName);
      if (elem != null)
      {
        try
        {
          // Overflow and format errors both keep the default.
          result = int.Parse(elem.InnerText);
        }
        catch { }
      }
      return result;
    }    

    public static bool GetValue(this XmlNode node, string elemName, bool defaultValue)
    {
      bool result = defaultValue;
      XmlElement elem = GetXmlElement(node, elemName);
      if (elem != null)
      {
        try
        {
          // bool.Parse accepts only true or false in any letter case, so text such as 1 keeps the
          // default.
          result = bool.Parse(elem.InnerText);
        }
        catch { }
      }
      return result;
    }    

    /// <summary>
    /// Scans direct element children only, in document order and without regard to case; a null
    /// node gives an empty list. The list is a snapshot, so later edits to the tree do not change
    /// it.
    /// </summary>
    public static XmlNodeList GetChildElementsByName(this XmlNode node, string tagName)
    {
      MyXmlNodeList result = new MyXmlNodeList();
      if (node != null)
      {
        for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
        {
          if (child.NodeType == XmlNodeType.Element && String.Compare(child.Name, tagName, true) == 0)
            result.Add(child);
        }
      }

      return result;
    }

    public static float[] GetFloatArrayValueChild(XmlNode node, string nodeName, float[] defaultValue)
    {
      // A missing child makes elem null, which falls through to defaultValue.
      XmlElement elem = GetXmlElement(node, nodeName);
      return GetFloatArrayValueSelf(elem, defaultValue);
    }    

    public static string[] GetStringArrayValueSelf(XmlNode node, string[] defaultValue)
    {
      // Splitting is delegated to SectFileParser.StringArrayFromString, and a null node yields
      // defaultValue.
      string text = node != null ? node.InnerText : null;
      if (text != null)
      {
        return Editor.SectFile.SectFileParser.StringArrayFromString(text);
      }
      return defaultValue;
    }

    public static float[] GetFloatArrayValueSelf(XmlNode node, float[] defaultValue)
    {
      string[] strs = GetStringArrayValueSelf(node, null);
      if (strs != null)
      {
        float[] result = new float[strs.Length];
        // All or nothing: if any entry fails with a FormatException, it is traced and the whole
        // default is returned instead of a partial array.
        for (int i = 0; i < strs.Length; ++i)
        {
          try
          {
            result[i] = float.Parse(strs[i]);
          }
          catch (FormatException e)
          {
            System.Diagnostics.Trace.TraceError(e.Message);
            System.Diagnostics.Trace.TraceError(e.StackTrace);
            return defaultValue;
          }
        }
        return result;
      }
      
      return defaultValue;      
    }

    public static XmlNodeList GetChildElementsByCondition(this XmlNode node, IStringCondition cond)
    {
      MyXmlNodeList result = new MyXmlNodeList();
      if (node != null)
      {
        for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
        {
          if (child.NodeType == XmlNodeType.Element)          
          {
            // A null cond accepts every element child, and the condition sees only the tag name.
            if (cond == null 
              || cond.ItemMatchesCondition(child.Name))
            {
              result.Add(child);
            }
          }
        }
      }

      return result;
    }
  
    /// <summary>
    /// A fixed XmlNodeList over an ArrayList, filled through Add; an index outside 0..Count-1
    /// throws from the ArrayList indexer.
    /// </summary>
    private class MyXmlNodeList : XmlNodeList
    {
      private ArrayList items = new ArrayList();

      #region XmlNodeList Members

      public override XmlNode Item(int index)
      {
        return (XmlNode)items[index];
      }

      public override IEnumerator GetEnumerator()
      {
        return items.GetEnumerator();
      }

      public override int Count
      {
        get { return items.Count; }
      }

      #endregion

      public void Add(XmlNode node)
      {
        items.Add(node);         
      }
    }   

    public static XmlNodeList GetXmlNodeList(string fileName, string startNode, string childId)
    {
      XmlDocument doc = ReadXmlDocument(fileName);
      // Returns null when the file cannot be read, because ReadXmlDocument logs the error and
      // returns null.
      if (doc == null) return null;

      return GetXmlNodeList(doc, startNode, childId);
    }

    public static XmlNodeList GetXmlNodeList(XmlDocument doc, string startNode, string childId)
    {
      XmlElement node = null;

      // A non-empty startNode picks the first element with that exact tag anywhere in the
      // document; otherwise the root element is used. The result lists all descendants named
      // childId, not just children, as a live list, and is null when the start element is not
      // found.
      if (startNode != null && startNode.Length > 0)
      {
        XmlNodeList nodeList = doc.GetElementsByTagName(startNode); 
        if (nodeList.Count > 0)
        {
          XmlNode startnode = nodeList[0];
          if (startnode is XmlElement)
            node = (XmlElement)startnode;
        }
      }
      else 
        node = doc.DocumentElement;

      if (node != null)
        return node.GetElementsByTagName(childId);
      else
        return null;
    }    

    //----------------------------------------------------------------------------------------------------------------------
    public static XmlElement CreateNode(XmlDocument doc, string name, string text)
    {
      // The element is created but not attached, so the caller has to append it.
      XmlElement node = doc.CreateElement(name);
      if (text != null)
        node.InnerText = text;
      return node;
    }

    public static XmlElement CreateNode(XmlDocument doc, string name, object obj)
    {
      XmlElement node = doc.CreateElement(name);
      // If ToString returns null or an empty string, the element is left without content.
      if (obj != null && obj.ToString() != string.Empty)
        node.InnerText = obj.ToString();
      
      return node;
    }
    //----------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Создает элемент с именем name и значением obj (если значение не пустое) и добавляет его в parentNode.
    /// </summary>
    /// <param name="parentNode">родительский элемент</param>
    /// <param name="name">имя создаваемого элемента</param>
    /// <param name="obj">значение создаваемого элемента</param>
    public static XmlNode AppendNode(this XmlNode parentNode, string name, object obj)
    {
      XmlElement node = null;
      // When nothing is appended the result is null, so callers must check it before use.
      if (obj != null && obj.ToString() != string.Empty)
      {
        node = parentNode.OwnerDocument.CreateElement(name);
        node.InnerText = obj.ToString();
        parentNode.AppendChild(node);
      }
      return node;
    }

    //----------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Создает атрибут с именем name и значением value (если значение не пустое) и добавляет его в parentNode.
    /// </summary>
    /// <param name="parentNode">родительский элемент</param>
    /// <param name="name">имя атрибута</param>
    /// <param name="value">значение атрибута</param>
    public static void AppendAttribute(this XmlNode parentNode, string name, string value)
    {
      if (value != null && value.Length > 0)
      {
        // XmlAttributeCollection.Append replaces any existing attribute with the same name.
        XmlAttribute attr = parentNode.OwnerDocument.CreateAttribute(name);
        attr.Value = value;
        parentNode.Attributes.Append(attr);
      }
    }

    public static string GetAttribute(XmlNode node, string name, string defaultValue)
    {
      // Returns the raw text with no conversion, unlike GetAttrValue.
      XmlAttribute attr = node.Attributes[name];
      if (attr != null) return attr.Value;
      return defaultValue;
    }

    //----------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Создает корневой элемент.
    /// </summary>
    /// <param name="doc">документ</param>
    /// <param name="name">имя корневого элемента</param>
    public static XmlElement CreateNode(XmlDocument doc, string name)
    {
      XmlElement koren = doc.CreateElement(name);
      // A document holds only one root element, so calling this on a document that already has one
      // throws.
      doc.AppendChild(koren);
      return koren;
    }

    //----------------------------------------------------------------------------------------------------------------------
    /// <summary>
    /// Создает дочерний элемент.
    /// </summary>
    /// <param name="parentNode">родительский элемент</param>
    /// <param name="name">имя дочернего элемента</param>
    public static XmlElement CreateNode(this XmlNode parentNode, string name)
    {
      // Relies on OwnerDocument, which is null for an XmlDocument itself; create root elements
      // with the overload that takes an XmlDocument.
      XmlElement koren = parentNode.OwnerDocument.CreateElement(name);
      parentNode.AppendChild(koren);
      return koren;
    }

    //----------------------------------------------------------------------------------------------------------------------
    public static void WriteXmlDocument(XmlDocument doc, string fileName)
    {
      if (File.Exists(fileName))
      {
        // A read-only file is made writable first so that FileMode.Create can truncate and
        // overwrite it.
        FileAttributes attrs = File.GetAttributes(fileName);
        if ((attrs & FileAttributes.ReadOnly) != 0)
        {
          attrs &= ~FileAttributes.ReadOnly;
          File.SetAttributes(fileName, attrs);
        }
      }

      using (Stream fs = new FileStream(fileName, FileMode.Create))
      {
        // UTF8Encoding constructed without arguments writes no byte order mark.
        XmlTextWriter writer = new XmlTextWriter(fs, new System.Text.UTF8Encoding());

        try
        {
          writer.Formatting = Formatting.Indented;
          writer.Indentation = 1;
          writer.IndentChar = '\t';
          // A declaration is written only when the document does not already start with one, so
          // the output never gets a second declaration.
          if (!(doc.FirstChild is XmlDeclaration))
            writer.WriteStartDocument();
          doc.Save(writer);
        }
        finally
        {
          writer.Close();
        }
      }
    }
  }

  /// <summary>
  /// Forwards each getter to the Xml helpers for the wrapped node. The getters that take only a
  /// name default to 0, 0f, false or an empty string.
  /// </summary>
  public class XmlNodeParser
  {
    private XmlNode node = null;

    public XmlNodeParser(XmlNode node)
    {
      this.node = node;
    }

    public object GetValue(string elemName, Object defaultValue)
    {
      // This is the object overload, so a null defaultValue yields null without reading the
      // element.
      return Xml.GetValue(node, elemName, defaultValue);
    }    

    public string GetStringValue(string elemName, string defaultValue)
    {
      return Xml.GetValue(node, elemName, defaultValue);
    }

    public int GetValue(string elemName, int defaultValue)
    {
      return Xml.GetValue(node, elemName, defaultValue);
    }

    public float GetValue(string elemName, float defaultValue)
    {
      return Xml.GetValue(node, elemName, defaultValue);
    }

    public float GetFloatValue(string elemName)
    {
      return Xml.GetValue(node, elemName, 0.0f);
    }

    public float GetFloatValue(string elemName, float defaultValue)
    {
      return Xml.GetValue(node, elemName, defaultValue);
    }

    public int GetIntValue(string elemName)
    {
      return Xml.GetValue(node, elemName, 0);
    }

    public int GetIntValue(string elemName, int defaultValue)
    {
      return Xml.GetValue(node, elemName, defaultValue);
    }

    public bool GetValue(string elemName, bool defaultValue)
    {
      return Xml.GetValue(node, elemName, defaultValue);
    }

    public bool GetBoolValue(string elemName)
    {
      return Xml.GetValue(node, elemName, false);
    }

    public string GetStringValue(string elemName)
    {
      return Xml.GetValue(node, elemName, "");
    }

    public object GetAttrValue(string elemName, Object defaultValue)
    {
      return Xml.GetAttrValue(node, elemName, defaultValue);
    }
  }
}
