// Part of the replacements for Aspose.Email and Aspose.Words: the text of an HTML page, as the
// stand-ins need it for a message body and a loaded document.
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

internal static class HtmlText
{
    public static string ToText(string html)
    {
        string text = Regex.Replace(html, @"<(head|style|script|title)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<!--.*?-->", "", RegexOptions.Singleline);
        text = Regex.Replace(text, @"\s+", " ");
        text = Regex.Replace(text, @"<br\s*/?>|<hr[^>]*>|</(p|div|tr|table|h[1-6]|li|ul|ol|blockquote)\s*>", "\n", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"</td\s*>", " ", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<[^>]*>", "");
        text = WebUtility.HtmlDecode(text).Replace('\u00A0', ' ');
        string[] lines = text.Split('\n').Select(l => Regex.Replace(l, @"[ \t]+", " ").Trim()).ToArray();
        return Regex.Replace(string.Join("\n", lines), @"\n{3,}", "\n\n").Trim('\n');
    }
}
