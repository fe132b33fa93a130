// Stand-in for Mono.Android's Android.Text.TextChangedEventArgs: the text a text view holds after it changed.
using System;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
