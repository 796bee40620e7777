/*
 * HUD event button that saves the linked parameters component, when one is set, before running the
 * base click; ApplyData ignores its data.
 */
using TellaDor.HUD;
using UnityEngine;

public class HButtonAcceptExerciseAction : HFsmEventButton {
    [HideInInspector]
    public AbstractParametersHComponent ExerciseParametersComponent;

    public override void ProcessOnClick() {
        if (ExerciseParametersComponent != null) {
            ExerciseParametersComponent.SaveParameters();
        }
        base.ProcessOnClick();
    }

    public override void ApplyData(object data) {}
}
