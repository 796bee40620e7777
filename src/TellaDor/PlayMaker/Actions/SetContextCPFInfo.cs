/*
 * When the state is entered, writes the FSM string's value into the ID of either the context's
 * current student or its current instructor, then finishes.
 */
using TellaDor.Services;
using System;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// Action to set CPF info in context
    /// </summary>
    [ActionCategory("JALTALOR ContextService")]
    [Tooltip("Set CPF code in context")]
    public class SetContextCPFInfo : ContextFsmStateAction
    {
        #region public properties
        /// <summary>
        /// True targets CurrentStudent.ID and false targets CurrentInstructor.ID. The other record
        /// is left unchanged.
        /// </summary>
        public bool IsStudentCPFCode;

        [UIHint(UIHint.FsmString)]
        public FsmString CPFStringContainer;
        #endregion

        public override void ExecuteContextOperation()
        {
            if (IsStudentCPFCode)
            {
                this.ContextService.CurrentStudent.ID = CPFStringContainer.Value;
            }
            else
            {
                this.ContextService.CurrentInstructor.ID = CPFStringContainer.Value;
            }
            Finish();
        }
    }
}
