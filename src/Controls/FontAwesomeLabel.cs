/*
 * Shows a Font Awesome icon by name. Setting IconName runs the property-changed callback, which
 * passes the new name to ShowIcon, and ShowIcon writes the matching glyph into Text. ShowIcon is
 * virtual, so a subclass can turn the same IconName into Text its own way.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace TORDARIX.Controls
{
    /// <summary>
    /// A Label showing the Font Awesome icon named by IconName, as its glyph in that font.
    /// </summary>
    public class FontAwesomeLabel : Label
    {
        /// <summary>
        /// Only these five names have glyphs. Any other name, including one of these written in
        /// different case, leaves the label blank, because the dictionary's default comparer is
        /// case-sensitive.
        /// </summary>
        static readonly Dictionary<string, string> Glyphs = new Dictionary<string, string>
        {
            { "fa-group", "\uf0c0" },
            { "fa-bullhorn", "\uf0a1" },
            { "fa-list-ul", "\uf0ca" },
            { "fa-tty", "\uf1e4" },
            { "fa-plus-circle", "\uf055" }
        };

        public static readonly BindableProperty IconNameProperty = BindableProperty.Create(
            nameof(IconName), typeof(string), typeof(FontAwesomeLabel),
            propertyChanged: (label, oldValue, newValue) => ((FontAwesomeLabel)label).ShowIcon((string)newValue));

        public static readonly BindableProperty NormalColorProperty = BindableProperty.Create(
            nameof(NormalColor), typeof(Color), typeof(FontAwesomeLabel), Color.Default);

        public static readonly BindableProperty PressedColorProperty = BindableProperty.Create(
            nameof(PressedColor), typeof(Color), typeof(FontAwesomeLabel), Color.Default);

        public FontAwesomeLabel()
        {
            FontFamily = "FontAwesome";
        }

        public string IconName
        {
            get { return (string)GetValue(IconNameProperty); }
            set { SetValue(IconNameProperty, value); }
        }

        public Color NormalColor
        {
            get { return (Color)GetValue(NormalColorProperty); }
            set { SetValue(NormalColorProperty, value); }
        }

        public Color PressedColor
        {
            get { return (Color)GetValue(PressedColorProperty); }
            set { SetValue(PressedColorProperty, value); }
        }

        protected virtual void ShowIcon(string iconName)
        {
            // A null or unknown name sets Text to null rather than showing the raw name. For
            // example, "fa-group" gives its glyph, but "fa-users" gives an empty label.
            Text = iconName != null && Glyphs.TryGetValue(iconName, out var glyph) ? glyph : null;
        }
    }
}
