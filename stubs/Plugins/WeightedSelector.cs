// Stand-in for the Ether.WeightedSelector plug-in (not on this machine): a real weighted random choice
// as the pack filler uses it, drawing from UnityEngine.Random so that a seeded run repeats.
using System.Collections.Generic;

namespace Ether.WeightedSelector
{
    public class WeightedItem<T>
    {
        public T Value;
        public int Weight;
    }

    public class SelectorOptions
    {
        /// <summary>When false, each item is drawn at most once.</summary>
        public bool AllowDuplicates;
    }

    public class WeightedSelector<T>
    {
        public List<WeightedItem<T>> Items = new List<WeightedItem<T>>();
        public SelectorOptions Options = new SelectorOptions();

        public void Add(T item, int weight) => Items.Add(new WeightedItem<T> { Value = item, Weight = weight });

        /// <summary>Draws count items, each with a chance proportional to its weight; without duplicates,
        /// fewer when fewer items (of positive weight) are left.</summary>
        public List<T> SelectMultiple(int count)
        {
            var left = Items.FindAll(i => i.Weight > 0);
            var drawn = new List<T>();
            while (drawn.Count < count && left.Count > 0)
            {
                int total = 0;
                foreach (var item in left) total += item.Weight;
                int pick = UnityEngine.Random.Range(0, total), index = 0;
                while (pick >= left[index].Weight) pick -= left[index++].Weight;
                drawn.Add(left[index].Value);
                if (!Options.AllowDuplicates) left.RemoveAt(index);
            }
            return drawn;
        }
    }
}
