/*
 * Checks an entry's text against an email pattern on every text change, stores the outcome in the
 * bindable IsValid property and colors the text red when it fails. The handler is subscribed on
 * attach and removed on detach, so checking happens only while the behavior is attached.
 */
using AldaLin.ExtendedControls;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace AldaLin.Behaviors
{
    public class EmailValidatorBehavior : Behavior<ExtendedEntry>
    {
        const string emailRegex = 
            @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" + 
               @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";



        /// <summary>
        /// Bindable so the page can bind to the result; it starts false and stays so until the
        /// first text change, since text present before attaching is never checked.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(
            propertyName: "IsValid", 
            returnType: typeof(bool), 
            declaringType: typeof(EmailValidatorBehavior), 
            defaultValue: false);

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        protected override void OnAttachedTo(ExtendedEntry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            base.OnAttachedTo(bindable);
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text is matched as empty and so fails; a match running past 250 ms throws
            // RegexMatchTimeoutException instead of returning.
            IsValid = Regex.IsMatch(e.NewTextValue ?? string.Empty, emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            ((Entry)sender).TextColor = !IsValid ? Color.Red : Color.FromHex("0f69af");
        }

        protected override void OnDetachingFrom(ExtendedEntry bindable)
        {
            // Removing the handler here drops the entry's reference to this behavior.
            bindable.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
