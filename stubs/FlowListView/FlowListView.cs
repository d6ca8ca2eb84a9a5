// Stand-in for DLToolkit.Forms.Controls.FlowListView, which NuGet does not serve here.
// Only the members the app calls: a ListView that lays FlowItemsSource out in rows of
// FlowColumnCount columns, each built from FlowColumnTemplate with its item as BindingContext.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = Create(nameof(FlowItemsSource), typeof(IEnumerable));
        public static readonly BindableProperty FlowColumnCountProperty = Create(nameof(FlowColumnCount), typeof(int), 1);
        public static readonly BindableProperty FlowColumnTemplateProperty = Create(nameof(FlowColumnTemplate), typeof(DataTemplate));
        public static readonly BindableProperty FlowLoadingTemplateProperty = Create(nameof(FlowLoadingTemplate), typeof(DataTemplate));
        public static readonly BindableProperty FlowItemTappedCommandProperty = Create(nameof(FlowItemTappedCommand), typeof(ICommand), rebuilds: false);
        public static readonly BindableProperty FlowLastTappedItemProperty = Create(nameof(FlowLastTappedItem), typeof(object), mode: BindingMode.TwoWay, rebuilds: false);
        public static readonly BindableProperty FlowColumnMinWidthProperty = Create(nameof(FlowColumnMinWidth), typeof(double), 0d, rebuilds: false);

        static BindableProperty Create(string name, System.Type type, object defaultValue = null, BindingMode mode = BindingMode.OneWay, bool rebuilds = true) =>
            BindableProperty.Create(name, type, typeof(FlowListView), defaultValue, mode,
                propertyChanged: rebuilds ? (view, oldValue, newValue) => ((FlowListView)view).Changed(oldValue, newValue) : (BindableProperty.BindingPropertyChangedDelegate)null);

        /// <summary>The package's start-up call; this stand-in needs nothing set up.</summary>
        public static void Init()
        {
        }

        public IEnumerable FlowItemsSource { get => (IEnumerable)GetValue(FlowItemsSourceProperty); set => SetValue(FlowItemsSourceProperty, value); }
        public int FlowColumnCount { get => (int)GetValue(FlowColumnCountProperty); set => SetValue(FlowColumnCountProperty, value); }
        public DataTemplate FlowColumnTemplate { get => (DataTemplate)GetValue(FlowColumnTemplateProperty); set => SetValue(FlowColumnTemplateProperty, value); }
        public DataTemplate FlowLoadingTemplate { get => (DataTemplate)GetValue(FlowLoadingTemplateProperty); set => SetValue(FlowLoadingTemplateProperty, value); }
        public ICommand FlowItemTappedCommand { get => (ICommand)GetValue(FlowItemTappedCommandProperty); set => SetValue(FlowItemTappedCommandProperty, value); }
        public object FlowLastTappedItem { get => GetValue(FlowLastTappedItemProperty); set => SetValue(FlowLastTappedItemProperty, value); }
        /// <summary>
        /// This stub stores FlowColumnMinWidth but never reads it. The library uses it to work out
        /// the column count from the list's width.
        /// </summary>
        public double FlowColumnMinWidth { get => (double)GetValue(FlowColumnMinWidthProperty); set => SetValue(FlowColumnMinWidthProperty, value); }

        void Changed(object oldValue, object newValue)
        {
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= ItemsChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += ItemsChanged;
            Rebuild();
        }

        void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        void Rebuild()
        {
            if (FlowItemsSource == null)
            {
                ItemTemplate = FlowLoadingTemplate;
                ItemsSource = FlowLoadingTemplate == null ? null : new object[] { null };
                return;
            }
            var columns = System.Math.Max(1, FlowColumnCount);
            var items = FlowItemsSource.Cast<object>().ToList();
            ItemTemplate = new DataTemplate(() => new ViewCell { View = new FlowRow(this) });
            ItemsSource = Enumerable.Range(0, (items.Count + columns - 1) / columns)
                .Select(row => items.Skip(row * columns).Take(columns).ToList()).ToList();
        }

        internal void Tapped(object item)
        {
            FlowLastTappedItem = item;
            if (FlowItemTappedCommand?.CanExecute(item) == true)
                FlowItemTappedCommand.Execute(item);
        }

        class FlowRow : Grid
        {
            readonly FlowListView list;

            public FlowRow(FlowListView list)
            {
                this.list = list;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                Children.Clear();
                ColumnDefinitions.Clear();
                if (!(BindingContext is IList row) || list.FlowColumnTemplate == null)
                    return;
                for (var column = 0; column < list.FlowColumnCount; column++)
                    ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                for (var column = 0; column < row.Count; column++)
                {
                    var item = row[column];
                    var view = (View)list.FlowColumnTemplate.CreateContent();
                    view.BindingContext = item;
                    view.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => list.Tapped(item)) });
                    Children.Add(view, column, 0);
                }
            }
        }
    }
}
