/*
 * Node contract holding its own readable and writable index within a min-heap.
 */
namespace Leap.Unity {
  
  public interface IMinHeapNode {
    int heapIndex { get; set; }
  }

}
