using System;
using System.Collections;
using System.Collections.Generic;


namespace Evtaria.Common.Collections
{
    public class CollectionHelper
    {
        public delegate bool EqualityComparerDelegate<T>(T item1, T item2);

       

        /// <summary>
        /// Order follows the dictionary's enumeration order, which Dictionary does not guarantee.
        /// </summary>
        public static T[] ConvertDictionaryToArray<T>(Dictionary<string,T> dictionary)
        {
            List<T> values = new List<T>();
            foreach (T val in dictionary.Values)
            {
                values.Add(val);
            }
            return values.ToArray();
        }

        ///<summary>
        ///Creates the intersection of two arrays.
        ///</summary>
        ///<param name="array1">First array.</param>
        ///<param name="array2">Second array.</param>
        ///<param name="comparer">Comparer delegate.</param>
        ///<returns>Intersection array.</returns>
        public static T[] Intersect<T>( T[] array1, T[] array2, EqualityComparerDelegate<T> comparer )
        {
            return Intersect<T>( (IEnumerable)array1, (IEnumerable)array2, comparer ).ToArray();
        }

        ///<summary>
        ///Creates the intersection of two collections.
        ///</summary>
        ///<param name="col1">First collection.</param>
        ///<param name="col2">Second collection.</param>
        ///<param name="comparer">Comparer delegate.</param>
        ///<returns>Intersection list.</returns>
        public static List<T> Intersect<T>( IEnumerable col1, IEnumerable col2, EqualityComparerDelegate<T> comparer )
        {
            List<T> intersection = new List<T>();
            // Compares every pair, so the cost grows with both sizes. element1 is added once per
            // matching element2, so [1] against [1, 1] gives [1, 1]. Result order follows col1,
            // and items that are not T throw InvalidCastException.
            foreach (T element1 in col1 )
            {
                foreach (T element2 in col2 )
                {
                    if( comparer.Invoke( element1, element2 ) )
                        intersection.Add( element1 );
                }
            }
            return intersection;
        }

        ///<summary>
        ///Creates the complement of two arrays.
        ///</summary>
        ///<param name="array1">First array.</param>
        ///<param name="array2">Second array.</param>
        ///<param name="comparer">Comparer delegate.</param>
        ///<returns>Complement array.</returns>
        public static T[] Complement<T>( T[] array1, T[] array2, EqualityComparerDelegate<T> comparer )
        {
            return Complement<T>( (IEnumerable)array1, (IEnumerable)array2, comparer ).ToArray();
        }

        ///<summary>
        ///Creates the complement of two collections.
        ///</summary>
        ///<param name="colMain">Main collection.</param>
        ///<param name="colSub">Collection whose elements are excluded.</param>
        ///<param name="comparer">Comparer delegate.</param>
        ///<returns>Complement list.</returns>
        public static List<T> Complement<T>( IEnumerable colMain, IEnumerable colSub, EqualityComparerDelegate<T> comparer )
        {
            List<T> complement = new List<T>();
            // Keeps the order and duplicates of colMain. The inner loop stops at the first match,
            // so duplicates in colSub change nothing.
            foreach (T element1 in colMain )
            {
                bool bExists = false;
                foreach (T element2 in colSub )
                {
                    if( comparer.Invoke( element1, element2 ) )
                    { bExists = true; break; }
                }
                if( !bExists )
                    complement.Add( element1 );
            }
            return complement;
        }
    }

    /// <summary>
    /// Equals goes through CaseInsensitiveComparer: strings are compared ignoring case in the
    /// chosen culture, and other objects through IComparable.
    /// </summary>
    public class EqualityComparerIgnoreCase : System.Collections.IEqualityComparer
    {
        public System.Collections.CaseInsensitiveComparer m_Comparer;
        private System.Globalization.CultureInfo m_Culture;

        public EqualityComparerIgnoreCase( )
        {
            m_Comparer = System.Collections.CaseInsensitiveComparer.DefaultInvariant;
            m_Culture = System.Globalization.CultureInfo.InvariantCulture;
        }
        public EqualityComparerIgnoreCase( System.Globalization.CultureInfo culture )
        {
            m_Comparer = new System.Collections.CaseInsensitiveComparer( culture );
            m_Culture = culture;
        }



        public bool Equals(object x, object y)
        {
            if (m_Comparer.Compare(x, y) == 0)
                return true;
            return false;
        }

        public int GetHashCode( object obj )
        {
            // Lower-cased text makes strings that differ only by case hash alike, as Equals
            // requires; a null obj throws.
            return obj.ToString().ToLower( m_Culture ).GetHashCode();
        }
    }
}
