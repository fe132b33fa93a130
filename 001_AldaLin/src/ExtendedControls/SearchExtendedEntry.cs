using Xamarin.Forms;

namespace AldaLin.ExtendedControls
{
    /// <summary>
    /// The search bar's entry: its border the platform renderer can hide, and its keyboard action
    /// key the renderer reports through <see cref="InvokeCompleted"/>.
    /// </summary>
    public class SearchExtendedEntry : Entry
    {
        /// <summary>
        /// The border style the renderer draws.
        /// </summary>
        public static readonly BindableProperty EntryBorderStyleProperty =
            BindableProperty.Create(nameof(EntryBorderStyle), typeof(EntryBorderStyleTypes), typeof(SearchExtendedEntry), EntryBorderStyleTypes.DefaultStyle);

        public EntryBorderStyleTypes EntryBorderStyle
        {
            get { return (EntryBorderStyleTypes)GetValue(EntryBorderStyleProperty); }
            set { SetValue(EntryBorderStyleProperty, value); }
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
