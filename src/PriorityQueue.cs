/*
 * A priority queue that groups elements by a key, computed once from each element on Enqueue. Keys
 * live in a sorted dictionary, so Dequeue always takes from the smallest key under the key type's
 * default ordering. Each key holds a FIFO queue, so equal keys come out in the order they went in.
 * A key is removed once its queue is empty, so an empty dictionary means an empty priority queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

//Based on:
//https://stackoverflow.com/questions/19549277/how-to-implement-priorityqueue-using-c-sharp

public class PriorityQueue<TElement, TKey>
{
    SortedDictionary<TKey, Queue<TElement>> dictionary = new SortedDictionary<TKey, Queue<TElement>>();
    Func<TElement, TKey> selector;

    public PriorityQueue(Func<TElement, TKey> selector)
    {
        this.selector = selector;
    }

    public void Enqueue(TElement item)
    {
        var key = selector(item);
        Queue<TElement> itemsOfPriority;
        if (!dictionary.TryGetValue(key, out itemsOfPriority))
        {
            itemsOfPriority = new Queue<TElement>();
            dictionary.Add(key, itemsOfPriority);
        }
        itemsOfPriority.Enqueue(item);
    }

    public TElement Dequeue()
    {
        // Dequeuing from an empty queue throws rather than returning a default element.
        if (dictionary.Count == 0)
        { throw new Exception("No items to Dequeue:"); }

        // The dictionary is not empty here, so this is the pair with the smallest key. Example:
        // enqueuing A, B, C with keys 3, 1, 1 dequeues B, then C, then A.
        var pair = dictionary.FirstOrDefault();
        var queue = pair.Value;

        var element = queue.Dequeue();
        if (queue.Count == 0)
        { dictionary.Remove(pair.Key); }

        return element;
    }
}
