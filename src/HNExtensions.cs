using System;
using System.Collections.Generic;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Number formatting, growth curves and small helpers shared by the game.
/// </summary>
public static class HNExtensions
{
    private static readonly string[] NamedSuffixes = { "", "K", "M", "B", "T" };

    /// <summary>
    /// Idle-game notation with three significant digits, cut off rather than rounded so a value
    /// never shows more than it is: 999, 12.5, 1.23K, 45.6M, 789B, 1T, then aa, ab ... az, ba ...
    /// for every further factor of 1000. Negative values get a leading minus.
    /// </summary>
    public static string DoubleToFormattedString(this double value)
    {
        if (double.IsNaN(value))
        {
            return "0";
        }
        if (value < 0)
        {
            return "-" + DoubleToFormattedString(-value);
        }
        if (double.IsInfinity(value))
        {
            return "\u221E";
        }

        int tier = 0;
        double mantissa = value;
        if (value >= 1000)
        {
            tier = (int)Math.Floor(Math.Log10(value) / 3);
            mantissa = value / Math.Pow(1000, tier);
            // Floating point can land just under 1 or on 1000 at a tier boundary.
            if (mantissa < 1)
            {
                tier--;
                mantissa *= 1000;
            }
            else if (mantissa >= 1000)
            {
                tier++;
                mantissa /= 1000;
            }
        }

        double shown;
        if (mantissa >= 100)
        {
            shown = Math.Floor(mantissa);
        }
        else if (mantissa >= 10)
        {
            shown = Math.Floor(mantissa * 10) / 10;
        }
        else
        {
            shown = Math.Floor(mantissa * 100) / 100;
        }

        return shown.ToString("0.##", CultureInfo.InvariantCulture) + TierSuffix(tier);
    }

    /// <summary>
    /// Same as the double version, for encrypted values.
    /// </summary>
    public static string DoubleToFormattedString(this ObscuredDouble value)
    {
        return DoubleToFormattedString((double)value);
    }

    /// <summary>
    /// Suffix for 1000^tier: none, K, M, B, T, then two letters aa, ab ... zz.
    /// </summary>
    private static string TierSuffix(int tier)
    {
        if (tier < NamedSuffixes.Length)
        {
            return NamedSuffixes[tier];
        }

        int index = tier - NamedSuffixes.Length;
        char first = (char)('a' + (index / 26) % 26);
        char second = (char)('a' + index % 26);
        return new string(new[] { first, second });
    }

    /// <summary>
    /// Colours every fleet class name found in the text with that class's colour (the colours the
    /// fleet ships use), e.g. "Arcane" becomes "&lt;color=#RRGGBB&gt;Arcane&lt;/color&gt;". Text
    /// without a class name is returned unchanged.
    /// </summary>
    public static string ToNewColoredString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        ShipClass[] classes = { ShipClass.Arcane, ShipClass.Void, ShipClass.Infernal };
        foreach (ShipClass shipClass in classes)
        {
            string name = shipClass.ConvertToNewFleetClassName();
            if (string.IsNullOrEmpty(name) || !text.Contains(name))
            {
                continue;
            }

            text = text.Replace(name, "<color=" + GetClassColor(shipClass).ToRGBHex() + ">" + name + "</color>");
        }

        return text;
    }

    private static Color GetClassColor(ShipClass shipClass)
    {
        FleetManager fleet = Singleton<FleetManager>.Instance;
        switch (shipClass)
        {
            case ShipClass.Arcane:
                return fleet.ArcaneColor;
            case ShipClass.Void:
                return fleet.VoidColor;
            default:
                return fleet.InfernalColor;
        }
    }

    /// <summary>
    /// Display name of a fleet class, from the localization table; None has no name.
    /// </summary>
    public static string ConvertToNewFleetClassName(this ShipClass shipClass)
    {
        switch (shipClass)
        {
            case ShipClass.Arcane:
                return Language.Get("FLEET_CLASS_ARCANE");
            case ShipClass.Void:
                return Language.Get("FLEET_CLASS_VOID");
            case ShipClass.Infernal:
                return Language.Get("FLEET_CLASS_INFERNAL");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// baseValue compounded once per level: baseValue * coefficient^level. With 10, 1.07 and 2
    /// that is 11.449.
    /// </summary>
    public static double GetCompoundedValue(this double baseValue, float coefficient, int level)
    {
        return baseValue * Math.Pow(coefficient, level);
    }

    /// <summary>
    /// Closed form of the geometric sum of the first <paramref name="level"/> steps:
    /// baseValue * (coefficient^level - 1) / (coefficient - 1), i.e. baseValue * (1 + c + ... +
    /// c^(level-1)). Equals GetCompoundedValueSummated(level - 1), so it gives the damage of a ship
    /// at that level; 0 at level 0, baseValue at level 1.
    /// </summary>
    public static double GetCompoundedValueAlternate(this double baseValue, float coefficient, int level)
    {
        if (level <= 0)
        {
            return 0;
        }
        if (coefficient == 1f)
        {
            return baseValue * level;
        }
        return baseValue * (Math.Pow(coefficient, level) - 1) / (coefficient - 1);
    }

    /// <summary>
    /// Sum of the compounded values for steps 0 through <paramref name="level"/>:
    /// baseValue * (1 + c + ... + c^level). Step 0 alone gives baseValue; a negative level gives 0
    /// (a ship still at level 0 deals no damage).
    /// </summary>
    public static double GetCompoundedValueSummated(this double baseValue, float coefficient, int level)
    {
        double sum = 0;
        double step = baseValue;
        for (int i = 0; i <= level; i++)
        {
            sum += step;
            step *= coefficient;
        }
        return sum;
    }

    /// <summary>
    /// Compares dotted version numbers ("1.2", "1.10.3"); missing parts count as 0. Positive when
    /// <paramref name="other"/> is newer than <paramref name="self"/>, negative when it is older,
    /// 0 when equal. Parts that are not numbers are compared as text.
    /// </summary>
    public static int CompareVersion(this string self, string other)
    {
        string[] mine = (self ?? string.Empty).Trim().Split('.');
        string[] theirs = (other ?? string.Empty).Trim().Split('.');
        int count = Math.Max(mine.Length, theirs.Length);

        for (int i = 0; i < count; i++)
        {
            string a = i < mine.Length ? mine[i].Trim() : "0";
            string b = i < theirs.Length ? theirs[i].Trim() : "0";
            if (a.Length == 0)
            {
                a = "0";
            }
            if (b.Length == 0)
            {
                b = "0";
            }

            int result;
            long numberA;
            long numberB;
            if (long.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out numberA) &&
                long.TryParse(b, NumberStyles.Integer, CultureInfo.InvariantCulture, out numberB))
            {
                result = numberB.CompareTo(numberA);
            }
            else
            {
                result = string.CompareOrdinal(b, a);
            }

            if (result != 0)
            {
                return result > 0 ? 1 : -1;
            }
        }

        return 0;
    }

    /// <summary>
    /// "#RRGGBB" for use in a rich-text colour tag; alpha is left out.
    /// </summary>
    public static string ToRGBHex(this Color color)
    {
        return string.Format("#{0:X2}{1:X2}{2:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b));
    }

    private static int ToByte(float channel)
    {
        return (int)Math.Round(Math.Max(0f, Math.Min(1f, channel)) * 255f);
    }

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates with the engine's Random) and returns it.
    /// </summary>
    public static List<int> Shuffle(this List<int> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            int temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
        return list;
    }
}
