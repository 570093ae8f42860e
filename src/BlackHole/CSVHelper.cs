using System.Collections.Generic;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// Reads a comma-separated config table from Resources.
    /// </summary>
    public class CSVHelper
    {
        /// <summary>
        /// One entry a row, keyed by its first column and holding all its columns. The first row is
        /// the header and is skipped, as are empty lines.
        /// </summary>
        public static Dictionary<string, string[]> Read(string path)
        {
            var table = new Dictionary<string, string[]>();
            var lines = Resources.Load<TextAsset>(path).text.Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                var line = lines[i].TrimEnd('\r');
                if (line.Length == 0)
                {
                    continue;
                }
                var values = line.Split(',');
                table[values[0]] = values;
            }
            return table;
        }
    }
}
