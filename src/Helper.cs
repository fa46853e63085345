/*
 * Static string helpers that group a cost's digits and change the case of a first character, plus
 * one shared Random instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public static class Helper
{
    public static Random Random = new Random();

    /// <summary>
    /// Reverses the digits, adds a space before every third one, and reverses back. So 1234567
    /// gives "1 234 567 " with a trailing space. A minus sign is grouped like a digit.
    /// </summary>
    public static string GetCostView(int cost)
    {
        var charSequence = StringBuilderChars(cost.ToString().Reverse());
        var result = String.Empty;
        for (int i = 0; i < charSequence.Count(); ++i)
        {
            if (i % 3 == 0)
            {
                result += " ";
            }
            result += charSequence[i];
        }
        return StringBuilderChars(result.Reverse());
    }

    private static string StringBuilderChars(IEnumerable<char> charSequence)
    {
        var builder = new StringBuilder();
        foreach (var item in charSequence)
        {
            builder.Append(item);
        }
        return builder.ToString();
    }

    /// <summary>
    /// LINQ First throws on an empty string, and ToUpper uses the current culture.
    /// </summary>
    public static string FirstCharToUpper(string input)
    {
        var firstChar = input.First();
        return firstChar.ToString().ToUpper() + input.Substring(1);
    }

    public static string FirstCharToLower(string input)
    {
        var firstChar = input.First();
        return firstChar.ToString().ToLower() + input.Substring(1);
    }
}
