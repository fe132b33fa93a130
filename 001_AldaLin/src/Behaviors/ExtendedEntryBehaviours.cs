using System;
using System.Text.RegularExpressions;
using AldaLin.ExtendedControls;
using Xamarin.Forms;

namespace AldaLin.Behaviors
{
    /// <summary>
    /// The Extended entry behaviours.
    /// </summary>
    public class ExtendedEntryBehaviours : Behavior<ExtendedEntry>
    {
        /// <summary>
        /// The is valid property key.
        /// </summary>
        private static readonly BindablePropertyKey IsValidPropertyKey =
       BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(ExtendedEntryBehaviours), false);

        /// <summary>
        /// The is valid property.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        /// <summary>
        /// The is range required property.
        /// </summary>
        public static readonly BindableProperty IsRangeRequiredProperty =
            BindableProperty.Create("IsRangeRequired", typeof(bool), typeof(ExtendedEntryBehaviours), false, BindingMode.OneWay, null);

        /// <summary>
        /// Gets or sets the max length.
        /// </summary>
        /// <value>The max length.</value>
        public int MaxLength { get; set; }

        /// <summary>
        /// Gets or sets the min range.
        /// </summary>
        /// <value>The min range.</value>
        public int MinRange { get; set; }

        /// <summary>
        /// Gets or sets the max range.
        /// </summary>
        /// <value>The max range.</value>
        public int MaxRange { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is numeric.
        /// </summary>
        /// <value><c>true</c> if is numeric; otherwise, <c>false</c>.</value>
        public bool IsNumeric { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is aplhaumeric with space.
        /// </summary>
        /// <value>
        ///   <c>true</c> if is aplhaumeric with space; otherwise, <c>false</c>.
        /// </value>
        public bool IsAplphaNumericWithSpace { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is aplpha numeric.
        /// </summary>
        /// <value><c>true</c> if is aplpha numeric; otherwise, <c>false</c>.</value>
        public bool IsAplphaNumeric { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is range required.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is range required; otherwise, <c>false</c>.
        /// </value>
        public bool IsRangeRequired {
            get { return (bool)this.GetValue(IsRangeRequiredProperty); }
            set { this.SetValue(IsRangeRequiredProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get { return (bool)this.GetValue(IsValidProperty); }
            private set { this.SetValue(IsValidPropertyKey, value); }
        }

        /// <summary>
        /// Ons the attached to.
        /// </summary>
        /// <param name="entry">The entry.</param>
        protected override void OnAttachedTo(ExtendedEntry entry)
        {
            entry.TextChanged += this.OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        /// <summary>
        /// Ons the detaching from.
        /// </summary>
        /// <param name="entry">The entry.</param>
        protected override void OnDetachingFrom(ExtendedEntry entry)
        {
            entry.TextChanged -= this.OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        /// <summary>
        /// Handles the text changed event.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The e.</param>
        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Called when Entry.Text has changed
        /// </summary>
        private void OnEntryTextChanged(object sender, EventArgs args)
        {
            var matchPeriod = new Regex(@"^(((0[1-9])|(1[0-2]))\/(\d{4})\-((0[1-9])|(1[0-2]))\/(\d{4}))$|^((Q[1-4])\,(\d{2}))$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));

            var entry = (ExtendedEntry)sender;
            if (entry.Text == null)
            {
                return;
            }

            this.IsValid = matchPeriod.IsMatch(entry.Text);
            entry.TextColor = this.IsValid ? Color.White : Color.Red;

            this.IsValid = true;

            var text = entry.Text;
            bool isValid = false;

            if (this.IsNumeric)
            {
                isValid = new Regex("^[0-9]*$").IsMatch(text);
            }
            else if (this.IsAplphaNumericWithSpace)
            {
                isValid = new Regex("^[A-Za-z0-9 ]*[A-Za-z0-9][A-Za-z0-9 ]*$").IsMatch(text);
            }
            else if (this.IsAplphaNumeric)
            {
                isValid = new Regex("^[a-zA-Z][a-zA-Z0-9]*$").IsMatch(text);
            }
            else
            {
                isValid = true;
            }

            if (isValid)
            {
                entry.TextColor = Color.White;
                this.IsValid = true;
                if (entry.Text.Length > this.MaxLength)
                {
                    string str = entry.Text;
                    str = str.Remove(str.Length - 1);
                    entry.Text = str;
                }
            }
            else
            {
                entry.TextColor = Color.Red;

                if (entry.Text.Length > 0)
                {
                    string str = entry.Text;
                    str = str.Remove(str.Length - 1);
                    entry.Text = str;
                }
                else
                {
                    entry.Text = string.Empty;
                }

                this.IsValid = false;
            }
        }
    }
}
