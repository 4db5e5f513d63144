/*
 * Holds tables of data and an attribute that can be tested as a condition. Table keeps sections in
 * an object-keyed dictionary: a missing key reads as null, and a null id is ignored on write.
 * TableT<T> wraps a Table and casts each section to T with `as`, so a section of another type
 * reads as null. Its accessors return null or do nothing when the wrapped table tests false, and
 * its enumerator yields the table's values cast the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;




[AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
public class JsonObjectAttribute : Attribute
{
    /// <summary>
    /// Lets an attribute reference be used directly as a condition: true when an instance is
    /// present, false for null.
    /// </summary>
    public static implicit operator bool(JsonObjectAttribute _attribute)
    {
        return _attribute != null;
    }
}




/*
 * CSVTable class:
 * Contains a table of data.
 */
public class Table : Conditionable
{

    public Type type;
    public string md5;
    /// <summary>
    /// Keys are objects, so the lookup uses each key's own equality; a boxed int 3 and the string
    /// "3" are different keys.
    /// </summary>
    protected Dictionary<object, object> sections;




    public object this[object id]
    {
        get { return GetSection(id); }
        set { SetSection(id, value); }
    }

    public int count { get { return sections.Count; } }




    public Table()
    {
        sections = new Dictionary<object, object>();
    }

    public object GetSection(object id)
    {
        // TryGetValue leaves the default value on a miss, so an unknown id returns null.
        object section;
        sections.TryGetValue(id, out section);
        return section;
    }

    //找表中id等于或比他小的最大项
    public object GetSectionEqualOrLess(object id)
    {
        // An exact match is tried first; a key stored with a null section falls through to the
        // scan. Otherwise every key must convert to int, and the scan keeps the largest key above
        // 0 and below id. Example: keys 1, 3, 7 and id 5 give 3. If no key qualifies, the lookup
        // uses key 0.
        object section;
        sections.TryGetValue(id, out section);
        if (section != null) return section;
        int second = 0;
        int key = Convert.ToInt32(id);
        foreach (var item in sections.Keys)
        {
            var r = Convert.ToInt32(item);
            if (r > second && r < key)
            {
                second = r;
            }
        }
        sections.TryGetValue(second, out section);
        return section;
    }

    public void SetSection(object id, object _section)
    {
        // A null key would make the dictionary throw, so it is dropped.
        if (id == null)
            return;
        sections[id] = _section;
    }

    public IEnumerator<object> GetEnumerator()
    {
        return sections.Values.GetEnumerator();
    }
}



/*
 * CSVTableT class:
 * Encapsulation of basic table class, which is safe to use even table is empty.
 */
public class TableT<T> : Conditionable where T : class
{
    private Table table;




    public TableT(Table _table)
    {
        table = _table;
    }

    public T this[object id]
    {
        // When the table tests false, reads return null and writes are skipped.
        get { return table ? (table[id] as T) : null; }
        set { if (table) table[id] = value; }
    }

    public int count { get { return table.count; } }




    public T GetSection(object id)
    {
        return table ? (table.GetSection(id) as T) : null;
    }
    //找表中id等于或比他小的最大项
    public T GetSectionEqualOrLess(object id)
    {
        return table ? (table.GetSectionEqualOrLess(id) as T) : null;
    }

    public void SetSection(object id, T _section)
    {
        if (table)
            table.SetSection(id, _section);
    }






    public IEnumerator<T> GetEnumerator()
    {
        return new Enumerator<T>(table.GetEnumerator());
    }

    [Serializable]
    public struct Enumerator<Q> : IEnumerator<Q> where Q : class
    {
        private IEnumerator<object> enumerator;




        public Enumerator(IEnumerator<object> _enumerator)
        {
            enumerator = _enumerator;
        }

        public Q Current
        {
            // A value that is not a Q comes out as null; it is not skipped.
            get { return enumerator.Current as Q; }
        }

        object IEnumerator.Current { get { return Current; } }




        public void Dispose()
        {
            enumerator.Dispose();
        }

        public bool MoveNext()
        {
            return enumerator.MoveNext();
        }

        public void Reset()
        {
            enumerator.Reset();
        }
    }
}
