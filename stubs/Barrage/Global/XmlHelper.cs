// Stand-in for the Barrage engine: Barrage.Global.XmlHelper, attribute reading and writing for the
// game's XML files (real: invariant culture; a missing or unreadable attribute gives the default).
using System;
using System.Globalization;
using System.Xml;
using Microsoft.Xna.Framework;

namespace Barrage.Global
{
    public static class XmlHelper
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>The attribute's text, or defaultValue when the node has no such attribute.</summary>
        public static string GetXMLAttribute(XmlNode xn, string name, string defaultValue)
        {
            XmlAttribute a = xn == null || xn.Attributes == null ? null : xn.Attributes[name];
            return a == null ? defaultValue : a.Value;
        }

        public static float ParseXMLFloatAttribute(XmlNode xn, string name, float defaultValue)
        {
            float v;
            string s = GetXMLAttribute(xn, name, null);
            return s != null && float.TryParse(s, NumberStyles.Float, Invariant, out v) ? v : defaultValue;
        }

        public static int ParseXMLIntAttribute(XmlNode xn, string name, int defaultValue)
        {
            int v;
            string s = GetXMLAttribute(xn, name, null);
            return s != null && int.TryParse(s, NumberStyles.Integer, Invariant, out v) ? v : defaultValue;
        }

        /// <summary>"true"/"false" (any case) or "1"/"0"; else defaultValue.</summary>
        public static bool ParseXMLBoolAttribute(XmlNode xn, string name, bool defaultValue)
        {
            string s = GetXMLAttribute(xn, name, null);
            if (s == null) return defaultValue;
            s = s.Trim();
            if (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
            if (s == "0" || s.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
            return defaultValue;
        }

        public static Vector2 ParseXMLVector2Attribute(XmlNode xn, string name)
        {
            return ParseXMLVector2Attribute(xn, name, Vector2.Zero);
        }

        /// <summary>"X,Y" as GameMath.VectorToString writes it; else defaultValue.</summary>
        public static Vector2 ParseXMLVector2Attribute(XmlNode xn, string name, Vector2 defaultValue)
        {
            string s = GetXMLAttribute(xn, name, null);
            if (s == null) return defaultValue;
            string[] parts = s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            float x, y;
            if (parts.Length != 2
                || !float.TryParse(parts[0], NumberStyles.Float, Invariant, out x)
                || !float.TryParse(parts[1], NumberStyles.Float, Invariant, out y))
                return defaultValue;
            return new Vector2(x, y);
        }

        /// <summary>Sets (adding when missing) the attribute on the node.</summary>
        public static void SetXMLAttribute(XmlNode xn, string name, string value, XmlDocument xd)
        {
            XmlAttribute a = xn.Attributes[name];
            if (a == null)
            {
                a = xd.CreateAttribute(name);
                xn.Attributes.Append(a);
            }
            a.Value = value ?? "";
        }

        public static void SetXMLIntAttribute(XmlNode xn, string name, int value, XmlDocument xd)
        {
            SetXMLAttribute(xn, name, value.ToString(Invariant), xd);
        }

        public static void SetXMLVector2Attribute(XmlNode xn, string name, Vector2 value, XmlDocument xd)
        {
            SetXMLAttribute(xn, name, GameMath.VectorToString(ref value), xd);
        }

        /// <summary>The text ParseXMLBoolAttribute reads back: "true" or "false".</summary>
        public static string GetBoolValue(bool value)
        {
            return value ? "true" : "false";
        }
    }
}
