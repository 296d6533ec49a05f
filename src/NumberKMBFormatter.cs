/*
 * Shortens numbers for display with the thousands, millions, billions and trillions suffixes K, M,
 * B and T. Commas right before the decimal point in a custom format divide by 1000 each, so "0,.0
 * K" shows 12345 as "12.3 K". Each upper bound sits where one decimal would round up to 1000 of
 * the current unit. For example, 999949 still shows as "999.9 K", but 999950 would round to
 * "1000.0 K", so it moves to "1.0 M".
 */
using System.Globalization;
using UnityEngine;

public class NumberKMBFormatter
{
    public static string FormatNumber(double value)
    {
        string result;
        // Anything below 10000, including every negative value, is shown as a rounded whole
        // number.
        if (value < 1e4)
            result = value.ToString("0;-0;0", CultureInfo.InvariantCulture);
        else if (value < 999950)
            result = value.ToString("0,.0 K", CultureInfo.InvariantCulture);
        else if (value < 999950000)
            result = value.ToString("0,,.0 M", CultureInfo.InvariantCulture);
        else if (value < 999950000000)
            result = value.ToString("0,,,.0 B", CultureInfo.InvariantCulture);
        else
            result = value.ToString("###,###,###,###,###,###,###,#,,,, T", CultureInfo.InvariantCulture);
        return result;
    }
    public static string FormatNumber(int value)
    {
        string result;
        if (value < 1e4)
            result = value.ToString("0;-0;0", CultureInfo.InvariantCulture);
        else if (value < 999950)
            result = value.ToString("0,.0 K", CultureInfo.InvariantCulture);
        else if (value < 999950000)
            result = value.ToString("0,,.0 M", CultureInfo.InvariantCulture);
        else
            result = value.ToString("0,,,.0 B", CultureInfo.InvariantCulture);
        return result;
    }

    public static string FormatNumber(float value)
    {
        string result;
        if (value < 1e4)
            result = value.ToString("0;-0;0", CultureInfo.InvariantCulture);
        else if (value < 999950)
            result = value.ToString("0,.0 K", CultureInfo.InvariantCulture);
        else if (value < 999950000)
            result = value.ToString("0,,.0 M", CultureInfo.InvariantCulture);
        else if (value < 999950000000)
            result = value.ToString("0,,,.0 B", CultureInfo.InvariantCulture);
        else
            result = value.ToString("###,###,###,###,###,###,###,#,,,, T", CultureInfo.InvariantCulture);
        return result;
    }
}
