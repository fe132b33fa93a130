namespace AldaLin.Behaviors
{
    using System.Text.RegularExpressions;
    using AldaLin.ExtendedControls;
    using Xamarin.Forms;

    /// <summary>
    /// <see cref="Behavior{T}"/> is a class that handles password validation.
    /// </summary>
    public class PasswordValidationBehavior : Behavior<ExtendedEntry>
    {
        /// <summary>
        /// The IsValid property.
        /// </summary>
        static readonly BindableProperty IsValidProperty =
            BindableProperty.Create("IsValid", typeof(bool), typeof(EmailValidatorBehavior), false, BindingMode.OneWay);

        /// <summary>
        /// The IsValidTenChar property.
        /// </summary>
        static readonly BindableProperty IsValidTenCharProperty =
            BindableProperty.Create("IsValidTenChar", typeof(bool), typeof(EmailValidatorBehavior), false, BindingMode.OneWay);

        /// <summary>
        /// The IsValidCapital property.
        /// </summary>
        static readonly BindableProperty IsValidCapitalProperty =
            BindableProperty.Create("IsValidCapital", typeof(bool), typeof(EmailValidatorBehavior), false, BindingMode.OneWay);

        /// <summary>
        /// The IsValidNum property.
        /// </summary>
        static readonly BindableProperty IsValidNumProperty =
            BindableProperty.Create("IsValidNum", typeof(bool), typeof(EmailValidatorBehavior), false, BindingMode.OneWay);

        /// <summary>
        /// The IsValidSpecial property.
        /// </summary>
        static readonly BindableProperty IsValidSpecialProperty =
            BindableProperty.Create("IsValidSpecial", typeof(bool), typeof(EmailValidatorBehavior), false, BindingMode.OneWay);

        /// <summary>
        /// The IsValidLower property.
        /// </summary>
        static readonly BindableProperty IsValidLowerProperty =
            BindableProperty.Create("IsValidLower", typeof(bool), typeof(EmailValidatorBehavior), false, BindingMode.OneWay);

        /// <summary>
        /// The password regex.
        /// </summary>
        const string passwordRegex = @"^((?=.*?[A-Z])(?=.*?[a-z])(?=.*?\d)|(?=.*?[A-Z])(?=.*?[a-z])(?=.*?[^a-zA-Z0-9])|(?=.*?[A-Z])(?=.*?\d)(?=.*?[^a-zA-Z0-9])|(?=.*?[a-z])(?=.*?\d)(?=.*?[^a-zA-Z0-9])).{10,}$";

        /// <summary>
        /// The tencharregex regex.
        /// </summary>
        const string tenCharRegex = @"(?=.{10,}$)";

        /// <summary>
        /// The capitalregex.
        /// </summary>
        const string capitalRegex = @"(?=.*[A-Z])";

        /// <summary>
        /// The numberregex.
        /// </summary>
        const string numberregex = @"(?=(.*\d){1,})";

        /// <summary>
        /// The specialregex.
        /// </summary>
        const string specialregex = @"(?=.*\W)";

        /// <summary>
        /// The lowerregex.
        /// </summary>
        const string lowerregex = @"(?=.*[a-z])";

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get { return (bool)this.GetValue(PasswordValidationBehavior.IsValidProperty); }

            set { this.SetValue(PasswordValidationBehavior.IsValidProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text has at least ten characters.
        /// </summary>
        /// <value><c>true</c> if the text has at least ten characters; otherwise, <c>false</c>.</value>
        public bool IsValidTenChar
        {
            get { return (bool)this.GetValue(PasswordValidationBehavior.IsValidTenCharProperty); }

            set { this.SetValue(PasswordValidationBehavior.IsValidTenCharProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text has a capital letter.
        /// </summary>
        /// <value><c>true</c> if the text has a capital letter; otherwise, <c>false</c>.</value>
        public bool IsValidCapital
        {
            get { return (bool)this.GetValue(PasswordValidationBehavior.IsValidCapitalProperty); }

            set { this.SetValue(PasswordValidationBehavior.IsValidCapitalProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text has a digit.
        /// </summary>
        /// <value><c>true</c> if the text has a digit; otherwise, <c>false</c>.</value>
        public bool IsValidNum
        {
            get { return (bool)this.GetValue(PasswordValidationBehavior.IsValidNumProperty); }

            set { this.SetValue(PasswordValidationBehavior.IsValidNumProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text has a special character.
        /// </summary>
        /// <value><c>true</c> if the text has a special character; otherwise, <c>false</c>.</value>
        public bool IsValidSpecial
        {
            get { return (bool)this.GetValue(PasswordValidationBehavior.IsValidSpecialProperty); }

            set { this.SetValue(PasswordValidationBehavior.IsValidSpecialProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text has a lower case letter.
        /// </summary>
        /// <value><c>true</c> if the text has a lower case letter; otherwise, <c>false</c>.</value>
        public bool IsValidLower
        {
            get { return (bool)this.GetValue(PasswordValidationBehavior.IsValidLowerProperty); }

            set { this.SetValue(PasswordValidationBehavior.IsValidLowerProperty, value); }
        }

        /// <summary>
        /// This event attaches event bindings for the behaviour.
        /// </summary>
        /// <param name="bindable">Bindable element for binding</param>
        protected override void OnAttachedTo(ExtendedEntry bindable)
        {
            bindable.TextChanged += this.HandleTextChanged;
            base.OnAttachedTo(bindable);
        }

        /// <summary>
        /// This event handles the text change for the target element
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event argument</param>
        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue ?? string.Empty;
            this.IsValid = Regex.IsMatch(text, passwordRegex);
            this.IsValidTenChar = Regex.IsMatch(text, tenCharRegex);
            this.IsValidCapital = Regex.IsMatch(text, capitalRegex);
            this.IsValidNum = Regex.IsMatch(text, numberregex);
            this.IsValidSpecial = Regex.IsMatch(text, specialregex);
            this.IsValidLower = Regex.IsMatch(text, lowerregex);

            ((Entry)sender).TextColor = !this.IsValid ? Color.Red : Color.FromHex("0f69af");
        }

        /// <summary>
        /// This event removes the event bindings for the behaviour.
        /// </summary>
        /// <param name="bindable">Bindable element for binding</param>
        protected override void OnDetachingFrom(ExtendedEntry bindable)
        {
            bindable.TextChanged -= this.HandleTextChanged;
            base.OnDetachingFrom(bindable);
        }
    }
}
