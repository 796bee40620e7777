/*
 * Lists the causes that end an exercise execution. No member has an explicit value, so numbering
 * follows declaration order from zero, and inserting a member shifts every later number.
 */
namespace TellaDor.PlayMaker.Actions
{
    public enum ExecutionExitCause
    {
        EXERCISE_TIME_OUT,
        SESSION_TIME_OUT,
        INACTIVITY_TIME_OUT,
        ESCAPE_PRESSED,
        CANCEL_PRESSED,
        EXERCISE_DONE,
        UNIT_DONE,
        ESCAPE_PRESSED_DEMO,
        INACTIVITY_TIME_OUT_DEMO,
        SESSION_TIME_OUT_DEMO
    }
}
