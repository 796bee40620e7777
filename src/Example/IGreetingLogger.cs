/*
 * Minimal contract whose single method logs a greeting and takes no arguments.
 */
namespace Example
{
    public interface IGreetingLogger
    {
        void LogGreeting();
    }
}
