/*
 * Converts between Unity colors and hex text. colorToHex writes six uppercase digits for red,
 * green and blue and leaves out alpha, and hexToColor reads six or eight digits back.
 */
using System;
using UnityEngine;

namespace LorvaTor
{
    public static class ColorUtils
    {
        public static string colorToHex(Color32 color)
        {
            return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        }

		public static Color hexToColor(string hex)
		{
            // Both prefixes are removed, so "#FF8800" and "0xFF8800" parse the same. Eight digits
            // set alpha from the last pair, and otherwise alpha stays 255.
            hex = hex.Replace ("0x", string.Empty);
            hex = hex.Replace ("#", string.Empty);
            byte a = 255;
            byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
            if(hex.Length == 8){
                a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
            }
            return new Color32(r,g,b,a);
		}
    }
}
