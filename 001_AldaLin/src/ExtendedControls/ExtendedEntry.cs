using Xamarin.Forms;

namespace AldaLin.ExtendedControls
{
    /// <summary>
    /// An entry whose border the platform renderer can hide, and whose keyboard action key the
    /// renderer reports through <see cref="InvokeCompleted"/>.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        /// <summary>
        /// The border style the renderer draws.
        /// </summary>
        public static readonly BindableProperty EntryBorderStyleProperty =
            BindableProperty.Create(nameof(EntryBorderStyle), typeof(EntryBorderStyleTypes), typeof(ExtendedEntry), EntryBorderStyleTypes.DefaultStyle);

        /// <summary>
        /// The vertical alignment of the text inside the entry.
        /// </summary>
        public static readonly BindableProperty EntryVerticalTextAlignmentProperty =
            BindableProperty.Create(nameof(EntryVerticalTextAlignment), typeof(TextAlignment), typeof(ExtendedEntry), TextAlignment.Center,
                propertyChanged: OnEntryVerticalTextAlignmentChanged);

        public EntryBorderStyleTypes EntryBorderStyle
        {
            get { return (EntryBorderStyleTypes)GetValue(EntryBorderStyleProperty); }
            set { SetValue(EntryBorderStyleProperty, value); }
        }

        public TextAlignment EntryVerticalTextAlignment
        {
            get { return (TextAlignment)GetValue(EntryVerticalTextAlignmentProperty); }
            set { SetValue(EntryVerticalTextAlignmentProperty, value); }
        }

        private static void OnEntryVerticalTextAlignmentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ExtendedEntry)bindable).VerticalTextAlignment = (TextAlignment)newValue;
        }

        /// <summary>
        /// Raises <see cref="Entry.Completed"/>, as the keyboard's action key does.
        /// </summary>
        public void InvokeCompleted()
        {
            ((IEntryController)this).SendCompleted();
        }
    }
}
