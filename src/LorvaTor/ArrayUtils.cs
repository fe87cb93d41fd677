/*
 * Grows, shrinks and reorders arrays in place through ref parameters, so the caller's variable
 * ends up holding a resized copy made by Array.Resize. AddItem depends on IncreaseSize to append
 * an empty slot and then fills that last slot.
 */
using System;

namespace LorvaTor
{
	public static class ArrayUtils
	{
        public static void AddItem<T>(ref T[] array, T item)
        {
            IncreaseSize (ref array);
            array [array.Length-1] = item;
        }
        /// <summary>
        /// A null array is first replaced with an empty one, so adding to null gives a one-element
        /// array.
        /// </summary>
        public static void IncreaseSize<T>(ref T[] array)
        {
            if (array == null) {
                array = new T[0];
            }
            Array.Resize<T>(ref array, array.Length + 1);
        }
        /// <summary>
        /// Elements after index shift left one slot and the last slot is cut off: [a,b,c] with
        /// index 1 becomes [a,c]. An index outside the array shifts nothing, but the final element
        /// is still removed.
        /// </summary>
        public static void RemoveItem<T>(ref T[] array, int index)
        {
            int length = array.Length;
            bool found = false;
            for (int i = 0; i < length; i++)
            {
                if (found)
                {
                    array[i - 1] = array[i];
                }
                else if (i == index)
                {
                    found = true;
                }
            }
            Array.Resize<T>(ref array, length - 1);
        }
        /// <summary>
        /// Swaps the item with the one before it, and index 0 stays put. The item is read before
        /// the loop, so an out-of-range index throws.
        /// </summary>
        public static void MoveItemUp<T>(ref T[] array, int index)
        {
            int length = array.Length;
            T item = array[index];
            for (int i = 0; i < length; i++)
            {
                if (i == index)
                {
                    if (i != 0)
                    {
                        array[i] = array[i - 1];
                        array[i - 1] = item;
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Swaps the item with the next one, and the last element stays where it is.
        /// </summary>
        public static void MoveItemDown<T>(ref T[] array, int index)
        {
            int length = array.Length;
            T item = array[index];
            for (int i = 0; i < length; i++)
            {
                if (i == index)
                {
                    if (i != length - 1)
                    {
                        array[i] = array[i + 1];
                        array[i + 1] = item;
                    }
                    break;
                }
            }
        }
	}
}
