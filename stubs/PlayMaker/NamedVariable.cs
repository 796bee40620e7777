// Stand-in for PlayMaker's HutongGames.PlayMaker.NamedVariable: base of the Fsm* variable types.
// An action field either holds its own value (Name empty) or is the very instance of a named FSM
// variable (Name set), so writing Value through the field writes the FSM variable.
namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        protected NamedVariable()
        {
            Name = string.Empty;
        }

        public string Name { get; set; }

        /// <summary>The value as an object, for the definition loader.</summary>
        internal abstract object RawValue { get; set; }
    }
}
