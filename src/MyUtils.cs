using System.Text.RegularExpressions;

public static class MyUtils
{
    /// <summary>
    /// The number in a text, 0 where it holds none.
    /// </summary>
    public static int GetInt(string text)
    {
        Match match = Regex.Match(text ?? string.Empty, "-?[0-9]+");
        int value;
        return match.Success && int.TryParse(match.Value, out value) ? value : 0;
    }
}
