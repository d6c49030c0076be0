// Stand-in for the client's DoubleTable: numbers by name (attribute tables), added to, set and scaled.
using System.Collections.Generic;

namespace Qingame.Collections
{
    public class DoubleTable
    {
        public Dictionary<string, double> source = new Dictionary<string, double>();

        public double GetValue(string key)
        {
            double value;
            return key != null && source.TryGetValue(key, out value) ? value : 0;
        }

        public void SetValue(string key, double value)
        {
            source[key] = value;
        }

        public void AddValue(string key, double value)
        {
            source[key] = GetValue(key) + value;
        }

        public void MultiplyValue(string key, double ratio)
        {
            source[key] = GetValue(key) * ratio;
        }

        public void Reset()
        {
            source.Clear();
        }
    }
}
