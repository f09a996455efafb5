using UnityEngine;

public static class StringUtilities 
{
    /// <summary>
    /// Gets a trimmed version of input, up to just before the appearance of the characters "//".
    /// This is useful as a convenience when reading lines from a file that may contain comments.
    /// </summary>
    public static string GetStringBeforeComment(string input)
    {
        return GetStringBeginning(input, "//").Trim();
    }

    /// <summary>
    /// Returns the input unchanged when the delimiter is absent. Otherwise it cuts before the first
    /// match without trimming, so "a // b" gives "a ".
    /// </summary>
    public static string GetStringBeginning(string input, string delimiter)
    {
        var result = input;
        int delimStart = result.IndexOf(delimiter);
        if (delimStart >= 0) result = result.Substring(0, delimStart);
        return result;
    }
}
