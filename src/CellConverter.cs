/*
 * Turns a statistic string into a hex color string for a bound cell. Placeholder text maps to
 * white, and numeric text is placed into one of six bands.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Just_a_Tool
{
    class CellConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string number = value as string;

            // Non-string inputs, including null, are shown as white.
            if (number == null)
                return "#FFFFFF";

            return CalculateForeGroundColor(number);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public string CalculateForeGroundColor(string wr)
        {
            string brush;
            // These are the placeholder texts that can reach the cell, for example "No data" from
            // the model's defaults. They skip parsing.
            if (wr == "No data" || wr == "hidden" || wr == "" || wr == "no data")
            {
                brush = "#FFFFFF";
                return brush;
            }

            // Any other non-numeric text makes double.Parse throw a FormatException. Parsing uses
            // the current culture.
            double progressValue = double.Parse(wr);
            
            // The bands are checked in ascending order, so the first bound the value is below
            // wins. Example: "49.50" parses to 49.5. It fails the tests for 47 and 49 and passes
            // the test for 52, giving "#F8F400". Negative values land in the first band.
            if (progressValue < 47)
            {
                brush = "#FE0E00";
            }
            else if (progressValue < 49)
            {
                brush = "#FE7903";
            }
            else if (progressValue < 52)
            {
                brush = "#F8F400";
            }
            else if (progressValue < 57)
            {
                brush = "#60FF00";
            }
            else if (progressValue < 65)
            {
                brush = "#02C9B3";
            }
            else if (progressValue < 101)
            {
                brush = "#D042F3";
            }
            else
            {
                // Values of 101 or more fall back to white.
                brush = "#FFFFFF";
            }
            return brush;
        }
    }
}
