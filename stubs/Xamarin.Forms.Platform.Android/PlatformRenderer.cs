// Stand-in for Xamarin.Forms.Platform.Android's renderers of pages and views (the Platform behind
// FormsAppCompatActivity.LoadApplication). After each piece of work on the main thread it brings the screen up to
// date: the pages shown now (the top modal page or the main page, and inside it the navigation page's current
// page, the flyout page's flyout and detail, the tabbed page's current page) get the platform, IsPlatformEnabled
// and their layout, those that went away get Disappearing and those that came get Appearing. The views on them
// get what their renderers would do: entries their ExportRenderer (or EntryRenderer), elements with effects a
// native view that the effects attach to, scroll views finish the scrolls they are asked for, and collection
// views make a view from their item template for each item. Alerts and action sheets (DisplayAlert,
// DisplayActionSheet) are shown until one of their buttons is tapped or back dismisses them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content;
using Xamarin.Forms.Internals;
using AListView = Android.Widget.ListView;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
#pragma warning disable CS0618
    internal sealed class PlatformRenderer : IPlatform
#pragma warning restore CS0618
    {
        readonly Context context;
        readonly Application application;
        readonly List<ShownDialog> dialogs = new List<ShownDialog>();
        readonly ConditionalWeakTable<Entry, EntryRenderer> entryRenderers = new ConditionalWeakTable<Entry, EntryRenderer>();
        readonly ConditionalWeakTable<ScrollView, object> scrollViews = new ConditionalWeakTable<ScrollView, object>();
        readonly ConditionalWeakTable<ItemsView, ItemViews> itemViews = new ConditionalWeakTable<ItemsView, ItemViews>();
        List<Page> shownPages = new List<Page>();

        public PlatformRenderer(Context context, Application application)
        {
            this.context = context;
            this.application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (sender, arguments) => dialogs.Add(ShownDialog.Alert(arguments)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (sender, arguments) => dialogs.Add(ShownDialog.ActionSheet(arguments)));
            // A new main page gets a new platform, as the activity's SetMainPage does: the modal pages over the old one go.
            application.PropertyChanged += (sender, e) =>
            {
                while (e.PropertyName == nameof(Application.MainPage) && application.NavigationProxy.ModalStack.Count > 0)
                {
                    application.NavigationProxy.PopModalAsync();
                }
            };
        }

        public Application Application
        {
            get { return application; }
        }

        // The pages shown now, outermost first.
        public IReadOnlyList<Page> ShownPages
        {
            get { return shownPages; }
        }

        // The alerts and action sheets shown now; the last is on top.
        public IReadOnlyList<ShownDialog> Dialogs
        {
            get { return dialogs; }
        }

        // The page that fills the screen: the innermost page of the top modal page or the main page.
        public Page CurrentPage
        {
            get { return Innermost(application.NavigationProxy.ModalStack.LastOrDefault() ?? application.MainPage); }
        }

        // The flyout page whose flyout (its menu) is open, if any.
        public FlyoutPage PresentedFlyoutPage
        {
            get { return shownPages.OfType<FlyoutPage>().LastOrDefault(p => p.IsPresented && p.Flyout != null); }
        }

        public void Stop()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        // The back key: it dismisses the dialog on top, else goes to the top modal page (popping it when it does
        // not handle the key), else to the main page. False when nothing handled it.
        public bool SendBackButtonPressed()
        {
            if (dialogs.Count > 0)
            {
                Dismiss(dialogs[dialogs.Count - 1], null);
                return true;
            }
            var modal = application.NavigationProxy.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    application.NavigationProxy.PopModalAsync();
                }
                return true;
            }
            return application.MainPage != null && application.MainPage.SendBackButtonPressed();
        }

        // A tap on a dialog's button (null: the dialog is dismissed) closes it with that answer.
        public void Dismiss(ShownDialog dialog, string button)
        {
            dialogs.Remove(dialog);
            dialog.Answer(button);
        }

        public void Update()
        {
            for (var pass = 0; pass < 10; pass++)
            {
                var pages = CollectShownPages();
                foreach (var page in pages)
                {
                    Prepare(page);
                }
                var before = shownPages;
                if (pages.SequenceEqual(before))
                {
                    return;
                }
                shownPages = pages;
                foreach (var page in Enumerable.Reverse(before))
                {
                    if (!pages.Contains(page))
                    {
                        page.SendDisappearing();
                    }
                }
                foreach (var page in pages)
                {
                    if (!before.Contains(page))
                    {
                        page.SendAppearing();
                    }
                }
            }
        }

        List<Page> CollectShownPages()
        {
            var pages = new List<Page>();
            Collect(application.NavigationProxy.ModalStack.LastOrDefault() ?? application.MainPage, pages);
            return pages;
        }

        static void Collect(Page page, List<Page> pages)
        {
            if (page == null)
            {
                return;
            }
            pages.Add(page);
            switch (page)
            {
                case NavigationPage navigationPage:
                    Collect(navigationPage.CurrentPage, pages);
                    break;
                case FlyoutPage flyoutPage:
                    Collect(flyoutPage.Flyout, pages);
                    Collect(flyoutPage.Detail, pages);
                    break;
                case TabbedPage tabbedPage:
                    Collect(tabbedPage.CurrentPage, pages);
                    break;
            }
        }

        static Page Innermost(Page page)
        {
            switch (page)
            {
                case NavigationPage navigationPage:
                    return Innermost(navigationPage.CurrentPage);
                case FlyoutPage flyoutPage:
                    return Innermost(flyoutPage.Detail);
                case TabbedPage tabbedPage:
                    return Innermost(tabbedPage.CurrentPage);
                default:
                    return page;
            }
        }

        // What the page's renderer and the renderers of its views set up.
        void Prepare(Page page)
        {
#pragma warning disable CS0618 // Xamarin.Forms still reads the platform of a page for native sizes.
            if (page.Platform != this)
            {
                page.Platform = this;
            }
#pragma warning restore CS0618
            if (!page.IsPlatformEnabled)
            {
                page.IsPlatformEnabled = true;
            }
            foreach (var element in Descendants(page, false))
            {
                if (element is VisualElement visualElement && !visualElement.IsPlatformEnabled)
                {
                    visualElement.IsPlatformEnabled = true;
                }
                switch (element)
                {
                    case Entry entry:
                        if (!entryRenderers.TryGetValue(entry, out _))
                        {
                            var rendererType = Registrar.Registered.GetHandlerType(entry.GetType()) ?? typeof(EntryRenderer);
                            var renderer = (EntryRenderer)Activator.CreateInstance(rendererType, context);
                            entryRenderers.Add(entry, renderer);
                            renderer.SetElement(entry);
                        }
                        break;
                    case ScrollView scrollView:
                        if (!scrollViews.TryGetValue(scrollView, out _))
                        {
                            scrollViews.Add(scrollView, null);
                            ((IScrollViewController)scrollView).ScrollToRequested += OnScrollToRequested;
                        }
                        break;
                }
                if (element.Effects.Count > 0 && element.EffectControlProvider == null)
                {
                    element.EffectControlProvider = new NativeView(element is ListView ? new AListView(context) : new AViewGroup(context), new AViewGroup(context));
                }
            }
            if (page.Bounds.Width <= 0 && Device.Info != null)
            {
                var screen = Device.Info.ScaledScreenSize;
                page.Layout(new Rectangle(0, 0, screen.Width, screen.Height));
            }
        }

        // Android scrolls at once; the scroll view is told where it is and that the scroll finished.
        static void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            var scrollView = (ScrollView)sender;
            var controller = (IScrollViewController)scrollView;
            var position = e.Mode == ScrollToMode.Element
                ? controller.GetScrollPositionForElement((VisualElement)e.Element, e.Position)
                : new Point(e.ScrollX, e.ScrollY);
            Device.BeginInvokeOnMainThread(() =>
            {
                controller.SetScrolledPosition(position.X, position.Y);
                controller.SendScrollFinished();
            });
        }

        public EntryRenderer GetRenderer(Entry entry)
        {
            return entryRenderers.TryGetValue(entry, out var renderer) ? renderer : null;
        }

        // Every element under the given one, in the order they are laid out (visibleOnly: only those shown).
        public IEnumerable<Element> Descendants(Element element, bool visibleOnly)
        {
            foreach (var child in Children(element))
            {
                if (visibleOnly && child is VisualElement visualElement && !IsShown(visualElement))
                {
                    continue;
                }
                yield return child;
                foreach (var descendant in Descendants(child, visibleOnly))
                {
                    yield return descendant;
                }
            }
        }

        public static bool IsShown(VisualElement element)
        {
            return element.IsVisible && element.Opacity > 0;
        }

        // The children of an element as its renderer shows them: a page's title view and content, a list's
        // header, rows and footer, a cell's view, else its logical children.
        public IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case Page page:
                    var titleView = NavigationPage.GetTitleView(page);
                    if (titleView != null)
                    {
                        yield return titleView;
                    }
                    // The pages inside other pages are shown (or not) by themselves.
                    if (page is ContentPage contentPage && contentPage.Content != null)
                    {
                        yield return contentPage.Content;
                    }
                    yield break;
                case ListView listView:
                    if (listView.HeaderElement != null)
                    {
                        yield return listView.HeaderElement;
                    }
                    foreach (var row in Rows(listView))
                    {
                        yield return row.Root;
                    }
                    if (listView.FooterElement != null)
                    {
                        yield return listView.FooterElement;
                    }
                    yield break;
                case ItemsView itemsView:
                    foreach (var row in Rows(itemsView))
                    {
                        yield return row.Root;
                    }
                    yield break;
                case ViewCell viewCell:
                    if (viewCell.View != null)
                    {
                        yield return viewCell.View;
                    }
                    yield break;
                case Cell _:
                    yield break;
            }
            foreach (var child in element.LogicalChildren.ToList())
            {
                yield return child;
            }
        }

        // The rows of a list view or collection view (group headers included), each with its item.
        public IReadOnlyList<ListRow> Rows(Element list)
        {
            var rows = new List<ListRow>();
            if (list is ListView listView)
            {
                var templatedItems = ((ITemplatedItemsView<Cell>)listView).TemplatedItems;
                if (listView.IsGroupingEnabled)
                {
                    for (var g = 0; g < templatedItems.Count; g++)
                    {
                        var group = templatedItems.GetGroup(g);
                        if (group.HeaderContent != null)
                        {
                            rows.Add(new ListRow(list, group.BindingContext, group.HeaderContent, g, -1));
                        }
                        for (var i = 0; i < group.Count; i++)
                        {
                            rows.Add(new ListRow(list, group[i].BindingContext, group[i], g, i));
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < templatedItems.Count; i++)
                    {
                        rows.Add(new ListRow(list, templatedItems[i].BindingContext, templatedItems[i], -1, i));
                    }
                }
            }
            else if (list is ItemsView itemsView)
            {
                rows.AddRange(itemViews.GetValue(itemsView, v => new ItemViews(v)).Refresh());
            }
            return rows;
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return Device.PlatformServices.GetNativeSize(view, widthConstraint, heightConstraint);
        }

        // The native view an element with effects has; its effects get it as their Control.
        sealed class NativeView : IEffectControlProvider
        {
            readonly AView control;
            readonly AViewGroup container;

            public NativeView(AView control, AViewGroup container)
            {
                this.control = control;
                this.container = container;
            }

            public void RegisterEffect(Effect effect)
            {
                if (effect is PlatformEffect platformEffect)
                {
                    platformEffect.SetContainer(container);
                    platformEffect.SetControl(control);
                }
            }
        }

        // The views a collection view shows: one made from its item template (or its selector's choice) for each
        // item, kept while the item stays, with the item as binding context; group headers and footers when it
        // is grouped; the empty view when there are no items; its header and footer.
        sealed class ItemViews
        {
            readonly ItemsView itemsView;
            readonly List<ListRow> rows = new List<ListRow>();
            object emptySource;
            View emptyView;
            object headerSource;
            View headerView;
            object footerSource;
            View footerView;

            public ItemViews(ItemsView itemsView)
            {
                this.itemsView = itemsView;
            }

            public List<ListRow> Refresh()
            {
                var structured = itemsView as StructuredItemsView;
                var result = new List<ListRow>();
                if (structured != null)
                {
                    headerView = Supplementary(structured.Header, structured.HeaderTemplate, ref headerSource, headerView);
                    if (headerView != null)
                    {
                        result.Add(new ListRow(itemsView, structured.Header, headerView, -1, -1));
                    }
                }
                var old = new List<ListRow>(rows);
                rows.Clear();
                var grouped = itemsView as GroupableItemsView;
                var source = itemsView.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                if (grouped != null && grouped.IsGrouped)
                {
                    for (var g = 0; g < source.Count; g++)
                    {
                        if (grouped.GroupHeaderTemplate != null)
                        {
                            rows.Add(Row(old, source[g], grouped.GroupHeaderTemplate, g, -1));
                        }
                        var items = (source[g] as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                        for (var i = 0; i < items.Count; i++)
                        {
                            rows.Add(Row(old, items[i], itemsView.ItemTemplate, g, i));
                        }
                        if (grouped.GroupFooterTemplate != null)
                        {
                            rows.Add(Row(old, source[g], grouped.GroupFooterTemplate, g, -2));
                        }
                    }
                }
                else
                {
                    for (var i = 0; i < source.Count; i++)
                    {
                        rows.Add(Row(old, source[i], itemsView.ItemTemplate, -1, i));
                    }
                }
                foreach (var gone in old.Where(o => !rows.Contains(o)))
                {
                    itemsView.RemoveLogicalChild(gone.Root);
                }
                result.AddRange(rows);
                if (source.Count == 0)
                {
                    emptyView = Supplementary(itemsView.EmptyView, itemsView.EmptyViewTemplate, ref emptySource, emptyView);
                    if (emptyView != null)
                    {
                        result.Add(new ListRow(itemsView, itemsView.EmptyView, emptyView, -1, -1));
                    }
                }
                if (structured != null)
                {
                    footerView = Supplementary(structured.Footer, structured.FooterTemplate, ref footerSource, footerView);
                    if (footerView != null)
                    {
                        result.Add(new ListRow(itemsView, structured.Footer, footerView, -1, -1));
                    }
                }
                return result;
            }

            ListRow Row(List<ListRow> old, object item, DataTemplate template, int group, int index)
            {
                var kept = old.FirstOrDefault(r => ReferenceEquals(r.Item, item) && r.Group == group && r.Index == index);
                if (kept != null)
                {
                    old.Remove(kept);
                    return kept;
                }
                if (template is DataTemplateSelector selector)
                {
                    template = selector.SelectTemplate(item, itemsView);
                }
                var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                itemsView.AddLogicalChild(view);
                return new ListRow(itemsView, item, view, group, index);
            }

            // A header, footer or empty view: a view as it is, text as a label, else the template made for it.
            View Supplementary(object content, DataTemplate template, ref object madeFor, View made)
            {
                if (content == null && template == null)
                {
                    return null;
                }
                if (template == null && content is View view)
                {
                    if (view.Parent == null)
                    {
                        itemsView.AddLogicalChild(view);
                    }
                    return view;
                }
                if (made != null && ReferenceEquals(madeFor, content))
                {
                    return made;
                }
                if (made != null)
                {
                    itemsView.RemoveLogicalChild(made);
                }
                madeFor = content;
                made = template?.CreateContent() as View ?? new Label { Text = content?.ToString() };
                made.BindingContext = content;
                itemsView.AddLogicalChild(made);
                return made;
            }
        }
    }

    // A row of a list: its item, the cell or view that shows it, its group and its index in the group (-1 for a
    // header).
    internal sealed class ListRow
    {
        public ListRow(Element list, object item, Element root, int group, int index)
        {
            List = list;
            Item = item;
            Root = root;
            Group = group;
            Index = index;
        }

        public Element List { get; }

        public object Item { get; }

        public Element Root { get; }

        public int Group { get; }

        public int Index { get; }
    }

    // An alert or action sheet on screen: its title, message and buttons, and the answer a tap gives.
    internal sealed class ShownDialog
    {
        Action<string> answer;

        public string Kind { get; private set; }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public IReadOnlyList<string> Buttons { get; private set; }

        public void Answer(string button)
        {
            answer(button);
        }

        // Android's alert: the cancel button (negative) then the accept button (positive); back answers false.
        public static ShownDialog Alert(AlertArguments arguments)
        {
            return new ShownDialog
            {
                Kind = "Alert",
                Title = arguments.Title,
                Message = arguments.Message,
                Buttons = new[] { arguments.Cancel, arguments.Accept }.Where(b => b != null).ToList(),
                answer = button => arguments.SetResult(button != null && button == arguments.Accept)
            };
        }

        // Android's action sheet: the buttons, then destruction and cancel; back answers null.
        public static ShownDialog ActionSheet(ActionSheetArguments arguments)
        {
            return new ShownDialog
            {
                Kind = "Action sheet",
                Title = arguments.Title,
                Buttons = (arguments.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { arguments.Destruction, arguments.Cancel }).Where(b => b != null).ToList(),
                answer = arguments.SetResult
            };
        }
    }
}
