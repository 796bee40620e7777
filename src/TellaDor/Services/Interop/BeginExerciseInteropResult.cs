/*
 * Adds no members to InterOpResult; both constructors only forward to the matching base
 * constructors.
 */
using System.Xml.Serialization;

namespace TellaDor.Services.Interop
{
    internal class BeginExerciseInteropResult : InterOpResult
    {
        public BeginExerciseInteropResult() : base() { }

        public BeginExerciseInteropResult(int returnCode, string message, bool hastointerrupt) : base(returnCode, message, hastointerrupt) { }
    }
}
