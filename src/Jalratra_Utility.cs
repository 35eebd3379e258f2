/*
 * Static helpers for thousands separators, for converting seconds to whole days, hours or minutes,
 * and for rounding floats to a number of decimals.
 */
using UnityEngine;
using UnityEngine.UI;

public static class  Jalratra_Utility 
{
    public static string GetCommaTextFromNumber(int num)
    {
        string numText = string.Empty + num;
        string finalText = string.Empty;

        int commaUtility = 0;

        // Walks the digits from the right and puts a comma before every third one: 1234567 becomes
        // "1,234,567". 123456 first builds ",123,456", and the leading comma is removed below.
        for (int i = numText.Length - 1; i >= 0; i--)
        {
            finalText = numText[i] + finalText;
            commaUtility++;
            if (commaUtility % 3 == 0)
            {
                finalText = "," + finalText;
            }
        }
        if (finalText[0] == ',')
        {
            finalText = finalText.Substring(1, finalText.Length - 1);
        }
        finalText = finalText.Replace("-,", "-");
        return finalText;
    }

    const int SECONDS_IN_A_DAY=86400;
    const int SECOND_IN_AN_HOUR=3600;
    public static int GetDaysFromSeconds(int allSecond)
    {
        // These are totals, not remainders: 90000 seconds give 1 day, 25 hours or 1500 minutes.
        return allSecond / SECONDS_IN_A_DAY;
    }

    public static int GetHoursFromSeconds(int allSecond)
    {
        return allSecond / SECOND_IN_AN_HOUR;
    }

    public static int GetMinuteFromSeconds(int allSecond)
    {
        return allSecond / 60;
    }

    public static float RoundFloat(float value, int digits)
    {
        // 3.14159 with 2 digits becomes 314.159, rounds to 314 and divides back to 3.14.
        float mult = Mathf.Pow(10.0f, digits);
        return Mathf.Round(value * mult) / mult;
    }


}
