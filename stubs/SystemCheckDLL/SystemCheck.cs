// Stand-in for the maker's SystemCheckDLL licence check (SystemCheck.Authorize, authStruct). The
// licence stays in force: Authorize always refuses with a refusal code greater than 1, whatever the
// product model, memory size, setting or date.

namespace SystemCheckDLL
{
    /// <summary>The check's answer: result 0 grants, 1 is a failed check, above 1 a refusal.</summary>
    public struct authStruct
    {
        public int result;
        public string message;
    }

    public class SystemCheck
    {
        /// <summary>Code of a refused licence (no valid licence found for the product).</summary>
        public const int RefusedCode = 2;

        /// <summary>Always refuses; nothing can make it grant.</summary>
        public authStruct Authorize(int model, int memorySize)
        {
            return new authStruct
            {
                result = RefusedCode,
                message = "Licence refused: no valid licence for product model " + model
                    + (memorySize == -1 ? string.Empty : " (memory size " + memorySize + ")")
            };
        }
    }
}
