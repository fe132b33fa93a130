// Stand-in for Mono.Android's Android.Widget.TextView: a view showing text, and for an editable one the
// keyboard's action key (OnEditorAction). As on Android, the action goes to the one listener set last (the
// EditorAction event is such a listener, handling the action unless it says otherwise); an action nobody
// handled does what the key says (Done hides the keyboard).
using System;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        IOnEditorActionListener editorActionListener;
        EventHandler<EditorActionEventArgs> editorAction;

        public TextView(Context context) : base(context)
        {
        }

        public string Text
        {
            get { return text; }
            set
            {
                value = value ?? "";
                // Setting the text the view already holds raises no TextChanged here; Android
                // notifies its text watchers on every set.
                if (text == value)
                {
                    return;
                }
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs(value));
            }
        }

        /// <summary>
        /// Defaults to Done here; Android's default is 0, no action given.
        /// </summary>
        public ImeAction ImeOptions { get; set; } = ImeAction.Done;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction
        {
            add
            {
                editorAction += value;
                editorActionListener = new EditorActionEventDispatcher(this);
            }
            remove
            {
                editorAction -= value;
            }
        }

        public void SetOnEditorActionListener(IOnEditorActionListener listener)
        {
            editorActionListener = listener;
        }

        public virtual void OnEditorAction(ImeAction actionCode)
        {
            if (editorActionListener != null && editorActionListener.OnEditorAction(this, actionCode))
            {
                return;
            }
            // Only Done is acted on here; when no listener handles Next or Previous, Android also
            // moves the focus to the next or previous field.
            if (actionCode == ImeAction.Done)
            {
                var inputMethodManager = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
                inputMethodManager?.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
            }
        }

        public interface IOnEditorActionListener
        {
            bool OnEditorAction(TextView v, ImeAction actionId);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId)
            {
                Handled = handled;
                ActionId = actionId;
            }

            public bool Handled { get; set; }

            public ImeAction ActionId { get; }
        }

        sealed class EditorActionEventDispatcher : IOnEditorActionListener
        {
            readonly TextView owner;

            public EditorActionEventDispatcher(TextView owner)
            {
                this.owner = owner;
            }

            public bool OnEditorAction(TextView v, ImeAction actionId)
            {
                var handler = owner.editorAction;
                if (handler == null)
                {
                    return false;
                }
                var args = new EditorActionEventArgs(true, actionId);
                handler(v, args);
                return args.Handled;
            }
        }
    }
}
