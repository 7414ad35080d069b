using System.Collections;
using System.Collections.Specialized;

namespace NucUtils;

/// <summary>
/// Dictionary that keeps its entries in insertion order and raises CollectionChanged with the
/// key/value pair on every add, replace and remove.
/// </summary>
public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged
    where TKey : notnull
{
    private readonly List<KeyValuePair<TKey, TValue>> _items = [];

    public event NotifyCollectionChangedEventHandler? CollectionChanged;

    public TValue this[TKey key]
    {
        get => TryGetValue(key, out var value) ? value : throw new KeyNotFoundException(key.ToString());
        set
        {
            var index = IndexOf(key);
            if (index < 0)
            {
                Add(key, value);
                return;
            }

            var old = _items[index];
            _items[index] = new(key, value);
            CollectionChanged?.Invoke(this, new(NotifyCollectionChangedAction.Replace, _items[index], old, index));
        }
    }

    public ICollection<TKey> Keys => _items.Select(item => item.Key).ToList();

    public ICollection<TValue> Values => _items.Select(item => item.Value).ToList();

    public int Count => _items.Count;

    public bool IsReadOnly => false;

    public void Add(TKey key, TValue value)
    {
        if (ContainsKey(key))
            throw new ArgumentException($"An item with the key {key} has already been added.", nameof(key));

        var item = new KeyValuePair<TKey, TValue>(key, value);
        _items.Add(item);
        CollectionChanged?.Invoke(this, new(NotifyCollectionChangedAction.Add, item, _items.Count - 1));
    }

    public bool Remove(TKey key)
    {
        var index = IndexOf(key);
        if (index < 0)
            return false;

        var item = _items[index];
        _items.RemoveAt(index);
        CollectionChanged?.Invoke(this, new(NotifyCollectionChangedAction.Remove, item, index));
        return true;
    }

    public void Clear()
    {
        _items.Clear();
        CollectionChanged?.Invoke(this, new(NotifyCollectionChangedAction.Reset));
    }

    public bool ContainsKey(TKey key) => IndexOf(key) >= 0;

    public bool TryGetValue(TKey key, out TValue value)
    {
        var index = IndexOf(key);
        value = index < 0 ? default! : _items[index].Value;
        return index >= 0;
    }

    public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

    public bool Contains(KeyValuePair<TKey, TValue> item) => _items.Contains(item);

    public bool Remove(KeyValuePair<TKey, TValue> item) => Contains(item) && Remove(item.Key);

    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private int IndexOf(TKey key) => _items.FindIndex(item => EqualityComparer<TKey>.Default.Equals(item.Key, key));
}
