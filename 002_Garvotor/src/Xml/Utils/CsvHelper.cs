/*
 * Parses comma-separated integers with the invariant culture: "1,,2" gives [1, 2], but "1, ,2"
 * throws because the blank entry survives the split.
 */
using System;
using System.Globalization;

namespace Garvotor.Xml.Utils
{
    public static class CsvHelper
    {
        public static int[] GetIntegers(string csv)
        {
            var items = csv.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
            var values = new int[items.Length];
            for (var i = 0; i < items.Length; i++)
                values[i] = int.Parse(items[i].Trim(), CultureInfo.InvariantCulture);

            return values;
        }
    }
}
