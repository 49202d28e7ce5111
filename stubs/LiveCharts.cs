// Stand-in for LiveCharts and LiveCharts.Wpf, which no package registry here serves. It holds only
// the members that the player stats page uses and draws no chart: PieChart lists each series'
// title and its current value as text, and shows the new values as soon as a series is refilled.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LiveCharts
{
    public class SeriesCollection : ObservableCollection<Wpf.PieSeries>
    {
    }

    public class ChartValues<T> : ObservableCollection<T>
    {
    }
}

namespace LiveCharts.Defaults
{
    public class ObservableValue
    {
        public ObservableValue(double value)
        {
            Value = value;
        }

        public double Value { get; set; }
    }
}

namespace LiveCharts.Wpf
{
    public class PieSeries
    {
        public string Title { get; set; }
        public IList Values { get; set; }
        public bool DataLabels { get; set; }
    }

    /// <summary>
    /// Shows one line per series, "Title: value", in place of a drawn pie.
    /// </summary>
    public class PieChart : TextBlock
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            "Series", typeof(SeriesCollection), typeof(PieChart), new PropertyMetadata(OnSeriesChanged));

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }

        private static void OnSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (PieChart)d;
            if (chart.Series != null)
            {
                foreach (var series in chart.Series)
                    ((INotifyCollectionChanged)series.Values).CollectionChanged += (sender, args) => chart.ShowValues();
            }
            chart.ShowValues();
        }

        private void ShowValues()
        {
            Text = Series == null ? "" : string.Join("\n", Series.Select(s =>
                s.Title + ": " + s.Values.OfType<Defaults.ObservableValue>().Sum(v => v.Value)));
        }
    }
}
