// Stand-in for MWX.XamForms.HtmlLabel, which NuGet does not serve here. Only the members the
// app calls: a Label whose HtmlText becomes its FormattedText. b/strong, i/em and u become
// span styles, br and the end of p a line break; other tags are dropped, entities decoded.
using System.Net;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace MWX.XamForms.Controls
{
    public class HtmlLabel : Label
    {
        public static readonly BindableProperty HtmlTextProperty = BindableProperty.Create(
            nameof(HtmlText), typeof(string), typeof(HtmlLabel),
            propertyChanged: (label, oldValue, newValue) => ((HtmlLabel)label).FormattedText = Format((string)newValue));

        public string HtmlText
        {
            get => (string)GetValue(HtmlTextProperty);
            set => SetValue(HtmlTextProperty, value);
        }

        static FormattedString Format(string html)
        {
            var text = new FormattedString();
            int bold = 0, italic = 0, underline = 0;
            foreach (var part in Regex.Split(html ?? "", @"(<[^>]*>)"))
            {
                var tag = Regex.Match(part, @"^<\s*(/?)\s*([a-zA-Z0-9]+)");
                if (!tag.Success)
                {
                    if (part.Length > 0 && !part.StartsWith("<"))
                        text.Spans.Add(new Span
                        {
                            Text = WebUtility.HtmlDecode(part),
                            FontAttributes = (bold > 0 ? FontAttributes.Bold : 0) | (italic > 0 ? FontAttributes.Italic : 0),
                            TextDecorations = underline > 0 ? TextDecorations.Underline : TextDecorations.None
                        });
                    continue;
                }
                var step = tag.Groups[1].Value == "/" ? -1 : 1;
                switch (tag.Groups[2].Value.ToLowerInvariant())
                {
                    case "b": case "strong": bold += step; break;
                    case "i": case "em": italic += step; break;
                    case "u": underline += step; break;
                    case "br": text.Spans.Add(new Span { Text = "\n" }); break;
                    case "p": if (step < 0) text.Spans.Add(new Span { Text = "\n" }); break;
                }
            }
            return text;
        }
    }
}

namespace MWX.XamForms.HtmlLabel
{
    // The package's own namespace, which pages import.
    static class Namespace
    {
    }
}
