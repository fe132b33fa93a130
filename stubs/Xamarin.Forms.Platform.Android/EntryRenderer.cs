// Stand-in for Xamarin.Forms.Platform.Android's EntryRenderer: the native text field (an EditText) behind an
// Entry. It keeps the field's text and the entry's Text the same, moves the input focus when the entry asks
// for it and reports it back (IsFocused), and on the keyboard's action key clears the focus, hides the keyboard
// and sends the entry's Completed. Effects attached to the entry get the field as their Control.
using System.ComponentModel;
using Android.Content;
using Android.Views.InputMethods;
using Android.Widget;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Entry), typeof(Xamarin.Forms.Platform.Android.EntryRenderer))]

namespace Xamarin.Forms.Platform.Android
{
    public class EntryRenderer : IEffectControlProvider, TextView.IOnEditorActionListener
    {
        AViewGroup container;

        public EntryRenderer(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Entry Element { get; private set; }

        public EditText Control { get; private set; }

        public void SetElement(Entry element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
                oldElement.FocusChangeRequested -= OnFocusChangeRequested;
            }
            Element = element;
            element.PropertyChanged += OnElementPropertyChanged;
            element.FocusChangeRequested += OnFocusChangeRequested;
            OnElementChanged(new ElementChangedEventArgs<Entry>(oldElement, element));
            element.EffectControlProvider = this;
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            if (e.NewElement == null)
            {
                return;
            }
            if (Control == null)
            {
                container = new AViewGroup(Context);
                Control = new EditText(Context);
                Control.SetOnEditorActionListener(this);
                Control.TextChanged += (sender, args) =>
                {
                    if (Element != null && Element.Text != args.Text)
                    {
                        Element.SetValueFromRenderer(Entry.TextProperty, args.Text);
                    }
                };
                Control.FocusChange += (sender, args) =>
                {
                    Element?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, args.HasFocus);
                };
            }
            Control.Text = e.NewElement.Text;
            Control.ImeOptions = GetImeAction(e.NewElement.ReturnType);
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Text and ReturnType reach the field in this stub, whereas Xamarin.Forms on
            // Android also carries over entry properties such as Placeholder, TextColor,
            // IsPassword and Keyboard.
            if (e.PropertyName == Entry.TextProperty.PropertyName)
            {
                Control.Text = Element.Text;
            }
            else if (e.PropertyName == Entry.ReturnTypeProperty.PropertyName)
            {
                Control.ImeOptions = GetImeAction(Element.ReturnType);
            }
        }

        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            if (e.Focus)
            {
                e.Result = Control.RequestFocus();
            }
            else
            {
                Control.ClearFocus();
                e.Result = true;
            }
        }

        bool TextView.IOnEditorActionListener.OnEditorAction(TextView v, ImeAction actionId)
        {
            // With ReturnType.Next this stub clears the focus and hides the keyboard, whereas
            // Xamarin.Forms on Android first tries to move the focus to the next view.
            if (actionId == ImeAction.Done || actionId == Control.ImeOptions)
            {
                Control.ClearFocus();
                var inputMethodManager = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
                inputMethodManager?.HideSoftInputFromWindow(v.WindowToken, HideSoftInputFlags.None);
                ((IEntryController)Element).SendCompleted();
            }
            return true;
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(container);
                platformEffect.SetControl(Control);
            }
        }

        static ImeAction GetImeAction(ReturnType returnType)
        {
            switch (returnType)
            {
                case ReturnType.Go:
                    return ImeAction.Go;
                case ReturnType.Next:
                    return ImeAction.Next;
                case ReturnType.Search:
                    return ImeAction.Search;
                case ReturnType.Send:
                    return ImeAction.Send;
                default:
                    return ImeAction.Done;
            }
        }
    }
}
