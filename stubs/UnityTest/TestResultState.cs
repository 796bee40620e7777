// Stand-in for the Unity test tools' result state (UnityTest.TestResultState), the type of the project's
// ITestResult.ResultState. No value is used.
namespace UnityTest
{
    public enum TestResultState
    {
    }
}
