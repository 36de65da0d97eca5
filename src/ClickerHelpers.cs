/*
 * Static helpers for a Unity clicker game. They reparent game objects and reset their layers and
 * local transforms, turn a count of seconds into clock or localized text, and shorten large
 * doubles into a number plus a scale word. All the number printers go through
 * ClickerDoubleFormattedComponents, which returns the number text and the suffix as two strings;
 * the callers differ only in whether they join the parts, add a dollar sign or write into NGUI
 * labels. Formatting reads LocalizationManager.Instance, so that singleton must exist before any
 * of them run.
 */
using System;
using System.Globalization;
using UnityEngine;

using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

public static class ClickerHelpers
{
    //number words starting at million
    static string[] wordSuffixes = { "Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion", "Octillion", "Nonillion", "Decillion",
                                    "Undecillion", "Duodecillion", "Tredecillion", "Quattuordecillion", "Quindecillion", "Sexdecillion", "Septdecillion", "Octodecillion", "Novemdecillion", "Vigintillion",
                                    "Unvigintillion", "Duovigintillion", "Trevigintillion", "Quattuorvigintillion", "Quinvigintillion", "Sexvigintillion", "Septvigintillion", "Octovigintillion", "Novemvigintillion", "Trigintillion", 
                                    "Untrigintillion", "Duotrigintillion", "Tretrigintillion", "Quattuortrigintillion", "Quintrigintillion", "Sextrigintillion" };
    

    /**
     * Move a game object around and control its layer and rotation
     */
    public static void AttachObjectToObject(GameObject child,
                                                      GameObject root,
                                                      bool show = true,
                                                      bool blankRotation = true,
                                                      bool setLayer = true,
                                                      bool blankRotationRecursive = false)
    {
        // Both objects are required; a null on either side is only logged and nothing is moved.
        if (child == null || root == null) {
            Debug.Log("child=" + child + " --> root=" + root);
            return;
        }
        
        // Detaching first means the rotation reset below happens in world space, and Unity's
        // parent setter keeps the world pose, so the child enters root still at identity world
        // rotation.
        child.transform.parent = null;
        
        if (blankRotation) {
            child.transform.rotation = Quaternion.identity;
        }
        
        child.transform.parent = root.transform;
        
        if (setLayer) {
            // The child and every descendant take root's layer, so layer masks see the whole
            // attached hierarchy as part of root's layer.
            SetLayerRecursively(child, root.layer);
        }
        
        NGUITools.SetActiveSelf(child, show);
        
        // The recursive reset takes priority and resets position, rotation and scale on the child
        // and all its descendants, while the else branch resets only the child itself; with both
        // flags false the child keeps the world pose it had before attaching.
        if (blankRotationRecursive)
        {
            BlankTransformRecursively(child);
        }
        else if (blankRotation) {
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
            child.transform.localScale = Vector3.one;
        }
    }

    /**
     * Set the layer number for a game object
     */
    public static void SetLayerRecursively(GameObject go, int layerNumber) {
        if (go == null) return;
        go.layer = layerNumber;
        
        Transform trans = go.transform;
        
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            Transform child = trans.GetChild(i);
            if (child == null) continue;
            SetLayerRecursively(child.gameObject, layerNumber);
        }
    }

    /**
     * Blank the transform for a game object
     */
    public static void BlankTransformRecursively(GameObject go) {
        if (go == null) return;
        
        Transform trans = go.transform;
        
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
        
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            Transform child = trans.GetChild(i);
            if (child == null) continue;
            BlankTransformRecursively(child.gameObject);
        }
    }

    //
    // Time Helpers
    //
    public static string DoubleToTime(double toConvert) {
        // For 3725 seconds, hours is 1, the remainder 125 gives 2 minutes, and 3725 mod 60 gives 5
        // seconds, so the result is 01:02:05; hours of 100 or more print in full.
        double hours = Math.Floor(toConvert / 3600);
        double derivedMinutes = toConvert % 3600;
        double minutes = Math.Floor(derivedMinutes / 60);
        double seconds = Math.Floor(toConvert % 60);

        return string.Format("{0:#00}:{1:#00}:{2:00}", hours, minutes, seconds);
    }

    public static string DoubleToTimeLongVersion(double toConvert) {
        double hours = Math.Floor(toConvert / 3600);
        double derivedMinutes = toConvert % 3600;
        double minutes = Math.Floor(derivedMinutes / 60);
        double seconds = Math.Floor(toConvert % 60);
        
        // Only the largest non-zero unit picks the template, so an hour or more shows hours and
        // minutes and drops the seconds: 3725 gives 1 hours 2 minutes with the given English
        // template, and 45 gives 45 seconds.
        if (hours > 0) {
            string timeString = LocalizationManager.Instance.GetLocalizedText("Time_Formatted_Hours_Minutes", "{0} hours {1} minutes");
            timeString = string.Format(timeString, hours.ToString(), minutes.ToString());
            return timeString;
        } else if (minutes > 0) {
            string timeString = LocalizationManager.Instance.GetLocalizedText("Time_Formatted_Minutes", "{0} minutes");
            timeString = string.Format(timeString, minutes.ToString());
            return timeString;
        } else {
			string timeString = LocalizationManager.Instance.GetLocalizedText("Time_Formatted_Seconds", "{0} seconds");
            timeString = string.Format(timeString, seconds.ToString());
            return timeString;
        }

    }
    
    public static string FormatCost(double amount, ClickerConstants.CashType cashType, int precision = 2)
    {
        // Other cash types print as a bare quantity, and with an empty item that string ends in
        // one space.
        if (cashType == ClickerConstants.CashType.Dollar)
        {
            return ClickerHelpers.PrettyPrintCash(amount, precision);
        }
        
        // These need a lot of info in one string.  Print them out that way.
        return ClickerHelpers.PrettyPrintQuantity(amount, string.Empty, precision);
    }


    //Double Pretty Printing => 120.99 Million
    public static string PrettyPrintCash(double a, int precision = 2) {
        return "$" + PrettyPrintDouble(a, precision);
    }

    public static string PrettyPrintQuantity(double a, string item, int precision = 2) {
        return PrettyPrintDouble(a, precision) + " " + item;
    }

    public static string PrettyPrintDouble(double a, int precision = 2)
    {
        string[] counterStringComponents = ClickerDoubleFormattedComponents(a, precision);
        // Below a million the suffix is empty, and Trim removes the space left by the join.
        return (counterStringComponents[0] + " " + counterStringComponents[1]).Trim();
    }

    public static void PrettyPrintDoubleWithTwoLabels(double a, UILabel amountLabel, UILabel suffixLabel, int precision = 2) {
        string[] counterStringComponents = ClickerDoubleFormattedComponents(a, precision);
        if (amountLabel != null) {
            amountLabel.text = counterStringComponents[0].Trim();
        }
        
        if (suffixLabel != null) {
            suffixLabel.text = counterStringComponents[1].Trim();
        }
    }

    public static void PrettyPrintDoubleWithLabel(double a, UILabel amountLabel, int precision = 2)
    {
        string[] counterStringComponents = ClickerDoubleFormattedComponents(a, precision);
        if (amountLabel != null) {
            amountLabel.text = (counterStringComponents[0] + " " + counterStringComponents[1]).Trim();
        }
    }
    
    public static void PrettyPrintDoubleWithLabelStrippingZeros(double a, UILabel amountLabel, int precision = 2)
    {
        string[] counterStringComponents = ClickerDoubleFormattedComponents(a, precision);
        if (amountLabel != null) {
            // Removes the culture's decimal separator followed by "00", e.g. ",00" under German.
            amountLabel.text = (counterStringComponents[0].Replace(LocalizationManager.Instance.CurrentCulture.NumberFormat.NumberDecimalSeparator + "00", string.Empty) + " " + counterStringComponents[1]).Trim();
        }
    }

    /// <summary>
    /// Values under a million keep all their digits and get no word, values up to 1E+111 get a word
    /// from wordSuffixes chosen by the exponent, and larger values get an E+ exponent as the word.
    /// </summary>
    public static string[] ClickerDoubleFormattedComponents(double a, int precision = 2)
    {
        string numberString;
        string suffix;
        
        string format = "N" + precision;
        CultureInfo cultureInfo = LocalizationManager.Instance.CurrentCulture;

        // Any positive precision becomes two decimals here, so 1234.5 prints as 1,234.50 under an
        // English culture; precision 0 keeps N0 and rounds to a whole number.
        if (a < 1000000)
        {
            if (precision > 0)
            {
                format = "N2";
            }
            numberString = a.ToString(format, cultureInfo);
            suffix = string.Empty;
        }
        else if (a < 1E+111)
        {
            // Four-decimal scientific notation splits the value into a mantissa from 1 to under 10
            // and a power of ten; 45600000 gives mantissa 4.56 and exponent 7.
            string x = a.ToString("e4", cultureInfo);
            string[] xArray = x.Split(new string[] { "e+" }, StringSplitOptions.None);
            // The mantissa is parsed with the same culture that printed it, so a comma decimal
            // separator reads back correctly.
            double firstPart = System.Convert.ToDouble(xArray[0], cultureInfo);
            int lastPart = System.Convert.ToInt32(xArray[1]);

            //find index of suffix array to use
            int i = lastPart/3;
            // Each three powers of ten moves one word along, starting from exponent 6: exponent 7
            // gives 7/3 = 2 and index 0, Million; exponent 9 gives index 1, Billion.
            suffix = wordSuffixes[i-2];
            suffix = LocalizationManager.Instance.GetLocalizedText("Suffix_" + suffix, suffix);
            
            //find number to use before suffix
            int l = lastPart%3;
            // The exponent's remainder shifts the mantissa back to the range 1 to 999: 4.56 with
            // remainder 1 becomes 45.6, which prints as 45.60 Million.
            numberString = (firstPart * (Math.Pow(10, l))).ToString(format, cultureInfo);
        }
        else
        {
            // Past the named range the value stays in scientific form, so 2.5E+120 gives the
            // number 2.50 and the suffix E+120 illion.
            string x = a.ToString("e2", cultureInfo);
            string[] xArray = x.Split(new string[] { "e+" }, StringSplitOptions.None);
            double firstPart = System.Convert.ToDouble(xArray[0], cultureInfo);
            int lastPart = System.Convert.ToInt32(xArray[1]);

            numberString = firstPart.ToString(format, cultureInfo);
            suffix = "E+" + lastPart + " illion";
        }

        return new string[] { numberString, suffix };
    }

    //
    // Localization Helpers
    //
    public static string GetLocaleForKey(string key)
    {
        // Get Culture Information
        string retVal = "Unknown";
        AndroidJavaClass javaLocale = new AndroidJavaClass("java.util.Locale");
        AndroidJavaObject userLocale = javaLocale.CallStatic<AndroidJavaObject>("getDefault");

        // The three known keys map to the full locale string, the language code and the country
        // code; any other key returns Unknown.
        if (key == "kCFLocaleIdentifierKey")
        {
            retVal = userLocale.Call<string>("toString");
        }
        else if (key == "kCFLocaleLanguageCodeKey")
        {
            retVal = userLocale.Call<string>("getLanguage");
        }
        else if (key == "kCFLocaleCountryCodeKey")
        {
            retVal = userLocale.Call<string>("getCountry");
        }
        
        return retVal;
    }

    public static bool TryParseEnum<TEnum>(string value, out TEnum result) where TEnum : struct
    {
        return TryParseEnum(value, false, out result);
    }

    /// <summary>
    /// A non-enum type still throws ArgumentException, but null, empty or whitespace input and any
    /// parse failure return false with result set to the enum's default value.
    /// </summary>
    public static bool TryParseEnum<TEnum>(string value, bool ignoreCase, out TEnum result) where TEnum : struct
    {
        var enumType = typeof(TEnum);
        if (enumType.IsEnum == false)
        {
            throw new ArgumentException(string.Format("Type '{0}' is not an enum",
                enumType.FullName));
        }

        if (IsNullOrWhiteSpace(value))
        {
            result = default(TEnum);
            return false;
        }
        try
        {
            result = (TEnum)Enum.Parse(enumType, value, ignoreCase);
            return true;
        }
        catch (Exception)
        {
            result = default(TEnum);
            return false;
        }
    }

    private static bool IsNullOrWhiteSpace(string value)
    {
        if (value == null) return true;
        if (value.Length == 0) return true;
        // Trim strips whitespace, so a string made only of spaces or tabs counts as blank.
        return string.IsNullOrEmpty(value.Trim());
    }

    /// <summary>
    /// The hash is taken over the UTF-8 bytes, and each byte becomes two lowercase hex digits,
    /// giving 32 characters in total.
    /// </summary>
    public static string GetMD5HashString(string unhashed)
    {
        byte[] unhashedBytes = System.Text.Encoding.UTF8.GetBytes(unhashed);
        MD5 md5 = MD5.Create();
        byte[] hashed = md5.ComputeHash(unhashedBytes);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hashed.Length; i++)
        {
            sb.Append(hashed[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
