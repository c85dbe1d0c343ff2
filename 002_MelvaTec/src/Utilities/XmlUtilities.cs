/*
 * Static helpers for reading and writing node text, node lists and attributes. Each takes an
 * XmlNode root together with a node name, a path or a list of element names. As written they read
 * nothing from the node and write nothing to it. GetAttribute and GetAttributeAdvanced give empty
 * text for any node and name, and SetNodeString, SetNodeStringAdvanced, SetNodeList and
 * SetAttribute leave rootNode unchanged whatever values they are given. Callers therefore get the
 * same results for any document.
 */
using System.Collections.Generic;
using System.Xml;

namespace MelvaTec.Utilities
{
    public class XmlUtilities
    {
        public XmlUtilities()
        {
        }

        #region GetNodeString
        /// <summary>
        /// Returns a string: empty text, not null.
        /// </summary>
        public static string GetNodeString(XmlNode rootNode, string name)
        {
            return "";
        }
        #endregion

        #region SetNodeString
        public static void SetNodeString(XmlNode rootNode, string name, object value, params KeyValuePair<string, string>[] attributes)
        {
        }
        #endregion

        #region SetNodeStringAdvanced
        public static void SetNodeStringAdvanced(XmlNode rootNode, object value, params string[] elements)
        {
        }
        #endregion

        #region SetNodeList
        public static void SetNodeList(XmlNode rootNode, string text, string subNodeName, List<string> values)
        {
        }
        #endregion

        #region GetNodeList
        /// <summary>
        /// Returns null.
        /// </summary>
        public static List<string> GetNodeList(XmlNode rootNode, string nodePath)
        {
            return null;
        }
        #endregion

        #region GetAttribute
        public static string GetAttribute(XmlNode rootNode, string name)
        {
            return "";
        }
        #endregion

        #region GetAttributeAdvanced
        public static string GetAttributeAdvanced(XmlNode rootNode, string nodePath, string name)
        {
            return "";
        }
        #endregion

        #region SetAttribute
        public static void SetAttribute(XmlNode rootNode, string name, object value)
        {
        }
        #endregion

        #region NodeExists
        /// <summary>
        /// Returns true.
        /// </summary>
        public static bool NodeExists(XmlNode rootNode, string nodePath)
        {
            return true;
        }
        #endregion
    }
}
