/// <summary>
/// Lazily creates one shared T with its parameterless constructor on first read.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T instance;
    public static T Instance
    {
        get
        {
            return instance ?? (instance = new T());
        }
    }
}
