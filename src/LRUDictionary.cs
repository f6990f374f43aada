/*
 * Caches values and evicts the least recently used ones once the summed Size() of the stored
 * values exceeds a maximum. _dict holds the values, and _queue holds the keys from oldest to
 * newest use. Add and GetValue move a key to the back of _queue. _CheckCapacity then removes
 * entries from the front and passes each one to the optional dispose callback. Every method that
 * changes state takes _lock; the nested locks in Add and Remove re-enter the same lock, which
 * Monitor allows.
 */
using System;
using System.Collections.Generic;
// 自動破棄の機能付きのDictionary
public class LRUDictionary<TKEY, TVALUE> where TVALUE : ILRUDictionaryValue
{
    Dictionary<TKEY, TVALUE> _dict;
    /// <summary>
    /// Key order from least to most recently used; eviction takes from the front.
    /// </summary>
    LinkedList<TKEY> _queue = new LinkedList<TKEY>();
    readonly object _lock = new object();
    readonly int _maxCapacity;
    /// <summary>
    /// Sum of Size() over the stored values, not a count of entries.
    /// </summary>
    int _capacity;
    Action<TVALUE> _dispose;

    public LRUDictionary(int maxCapacity, Action<TVALUE> dispose = null)
    {
        this._dict = new Dictionary<TKEY, TVALUE>();
        this._maxCapacity = maxCapacity;
        this._capacity = 0;
        this._dispose = dispose;
    }

    public int MaxCapacity
    {
        get { return _maxCapacity; }
    }

    public int Capacity
    {
        get { return _capacity; }
    }
    
    // 破棄要素つきDictionaryにデータを追加する
    public void Add(TKEY key, TVALUE value)
    {
        lock (this._lock)
        {
            // Re-adding a key moves it to the back, and the old value's size is subtracted
            // before the new one is added.
            TVALUE old;
            if (this._dict.TryGetValue(key, out old))
                this._capacity -= old.Size();
            this._queue.Remove(key);
            this._queue.AddLast(key);
            this._dict[key] = value;
            this._capacity += value.Size();
            // Eviction runs after the new value is counted. A value whose Size alone exceeds the
            // maximum is evicted along with every other entry, which leaves the dictionary empty.
            this._CheckCapacity();
        }
    }

    // 破棄要素つきDictionaryの中身をチェックして、有効数を超えていたら破棄する
    private void _CheckCapacity()
    {
        lock (this._lock)
        {
            // Example: with a maximum of 100 and entries sized 40 and 40, adding 30 makes the
            // total 110, so the oldest 40 is evicted and the total becomes 70.
            while (this._capacity > this._maxCapacity)
            {
                LinkedListNode<TKEY> key = this._queue.First;
                TVALUE value;
                // A key queued without a stored value is simply dropped from the queue.
                if (!this._dict.TryGetValue(key.Value, out value))
                {
                    this._queue.RemoveFirst();
                    continue;
                }
                if (this._dispose != null)
                    this._dispose(value);
                this._dict.Remove(key.Value);
                this._capacity -= value.Size();
                this._queue.RemoveFirst();
            }
        }
    }
    
    // 破棄要素つきDictionaryから特定のデータを削除する
    public void Remove(TKEY key)
    {
        lock (this._lock)
        {
            // A missing key yields default, which ends the call. Reading through GetValue also
            // moves the key to the back just before it is removed.
            TVALUE value = this.GetValue(key);
            if (value == null)
                return;

            if (this._dispose != null)
                this._dispose(value);
            this._dict.Remove(key);
            this._queue.Remove(key);
            this._capacity -= value.Size();
        }
    }
    
    // 破棄要素つきDictionaryから特定のデータを取得する
    public TVALUE GetValue(TKEY key)
    {
        lock (this._lock)
        {
            TVALUE value;
            if (this._dict.TryGetValue(key, out value))
            {
                // LinkedList.Remove(key) scans the list, so each access takes time proportional to
                // the number of entries.
                this._queue.Remove(key);
                this._queue.AddLast(key);
            }

            return value;
        }
    }
    
    // 破棄要素つきDictionaryに要素のキーが存在するか
    public bool ContainsKey(TKEY key)
    {
        return this._dict.ContainsKey(key);
    }

    public void Dump()
    {
        foreach (TKEY item in _queue)
        {
            Console.WriteLine(item);
        }
    }

    public void Clear()
    {
        lock (this._lock)
        {
            // Clear drops every entry without passing any of them to the dispose callback.
            this._dict.Clear();
            this._queue.Clear();
            this._capacity = 0;
        }
    }
}
