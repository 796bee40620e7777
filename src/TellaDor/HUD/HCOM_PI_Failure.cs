/*
 * Drives an instructor HUD panel of failure buttons: every button's HCOM_PI_Value click event goes
 * to one handler, which marks the pressed button with ToggleVisualActivation(true) and disables
 * its HCOM_PI_Value, while a restore button resets all of them. InitializeComponent must run
 * first, because it casts and stores the descriptor that every other method reads. ShowComponent
 * and OnEnable attach the click handlers and a network error handler, and OnDisable detaches the
 * same set. The last one or two presses are kept on a small stack, so a BREAKDOWN network error
 * can undo the most recent press. A separate repair callback maps a breakdown Id to its button and
 * resets only that button's visual state.
 */
using System.Collections.Generic;
using VehicleDynamics.Breakdown;
using Zenject;
using UnityEngine.UI;
using UnityEngine;
using TellaDor.Services;


namespace TellaDor.HUD
{
    /// <summary>
    /// Holds no vehicle state of its own. Every effect is a ToggleVisualActivation call or a change
    /// to a button's HCOM_PI_Value.enabled flag, and the button is chosen by comparing a Selectable
    /// against the descriptor's fields.
    /// </summary>
    public class HCOM_PI_Failure : InstructorHComponent
    {
        /// <summary>
        /// Filled by Zenject field injection. AddHandlers subscribes to onNetError without a null
        /// check, so injection must be complete before the panel is shown, or enabled after its
        /// descriptor is set.
        /// </summary>
        [Inject] INetworkMessageService networkMessageService;

		/// <summary>
		/// Assigned only in InitializeComponent, through a hard cast, so a descriptor of another
		/// type fails there. It stays null until then, and OnEnable uses that to skip wiring.
		/// </summary>
		HDES_PI_Failure failureDescriptor;
        /// <summary>
        /// Holds the presses that can still be undone. OnClickPIButton keeps it at one or two
        /// entries, and OnNetError pops at most one per error. Restore presses are pushed as well,
        /// like any other click.
        /// </summary>
        Stack<Selectable> selectables = new Stack<Selectable>();
        /// <summary>
        /// Adds nothing to the base constructor. Setup that needs the screen and descriptor waits
        /// for InitializeComponent.
        /// </summary>
        public HCOM_PI_Failure() : base()
        {

        }

        /// <summary>
        /// Must run before ShowComponent, before OnEnable does any wiring, and before OnDisable,
        /// because all three read failureDescriptor.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            failureDescriptor = (HDES_PI_Failure)descriptor;
        }

        /// <summary>
        /// Attaches the click and network handlers each time the panel is shown.
        /// </summary>
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);
            // Each call adds one more subscription per event. A C# event -= takes off one
            // subscription at a time, so every AddHandlers call needs a matching OnDisable call,
            // or a click would reach OnClickPIButton more than once.
            AddHandlers();
        }

        /// <summary>
        /// Subscribes the same OnClickPIButton method to every button, so the handler tells buttons
        /// apart only by the Selectable it is passed. Buttons wrapped in IsNotNull checks may be
        /// missing from a descriptor. The rest are used directly and must be assigned.
        /// </summary>
        private void AddHandlers()
        {
            if (failureDescriptor.misalignmentWheelButton.IsNotNull())
            {
                failureDescriptor.misalignmentWheelButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }

            // prick, suspension, fuel and overheating are in the fixed set that the restore branch
            // resets without a null check.
            failureDescriptor.prickButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            failureDescriptor.suspensionButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            failureDescriptor.fuelButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            failureDescriptor.overheatingButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;

            // brakeButton, glassBreakButton, directionButton, fifthWheel and chargeDoor are
            // optional here, and the restore branch checks them the same way.
            if (failureDescriptor.brakeButton.IsNotNull())
            {
                failureDescriptor.brakeButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }

            failureDescriptor.lightsButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;

            if (failureDescriptor.glassBreakButton.IsNotNull())
            {
                failureDescriptor.glassBreakButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }

            failureDescriptor.leftRearviewButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            failureDescriptor.rightRearviewButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            failureDescriptor.gearButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            failureDescriptor.motorButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;

            if (failureDescriptor.directionButton.IsNotNull())
            {
                failureDescriptor.directionButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }

            if (failureDescriptor.fifthWheel.IsNotNull())
            {
                failureDescriptor.fifthWheel.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }

            if (failureDescriptor.chargeDoor.IsNotNull())
            {
                failureDescriptor.chargeDoor.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }

            // The restore button shares the handler. OnClickPIButton recognises it only in its
            // final branch, where it resets every button instead of activating one.
            failureDescriptor.restoreButton.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;


            // mudGlassSelectable is optional, but AbsSelectable and AsrSelectable just below are
            // required.
            if (failureDescriptor.mudGlassSelectable.IsNotNull())
            {
                failureDescriptor.mudGlassSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }
            failureDescriptor.AbsSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            failureDescriptor.AsrSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;

            if (failureDescriptor.EspSelectable.IsNotNull())
            {
                failureDescriptor.EspSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }

            // FrontBrakeSelectable, BackBrakeSelectable and HydraulicSystemSelectable are
            // optional, alongside the single brakeButton checked above.
            if (failureDescriptor.FrontBrakeSelectable.IsNotNull())
            {
                failureDescriptor.FrontBrakeSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }

            if (failureDescriptor.BackBrakeSelectable.IsNotNull())
            {
                failureDescriptor.BackBrakeSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }
            if (failureDescriptor.HydraulicSystemSelectable.IsNotNull())
            {
                failureDescriptor.HydraulicSystemSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }

            // Subscribed after all the buttons. OnDisable removes it only when the service
            // reference is set.
            networkMessageService.onNetError += OnNetError;
        }

        /// <summary>
        /// Runs for every network error raised by the injected service, but acts only on
        /// NetError.BREAKDOWN. Every other value is ignored.
        /// </summary>
        private void OnNetError(NetError obj)
        {
            if (obj == NetError.BREAKDOWN)
            {
                // Stack.Pop throws InvalidOperationException on an empty stack, so this guard is
                // needed. With nothing pressed, an error has nothing to undo.
                if (selectables.Count > 0)
                {
                    RestorePreviousState();
                }
            }
        }

        /// <summary>
        /// Undoes one press: it pops the newest Selectable, calls ToggleVisualActivation with
        /// false, and re-enables that button's HCOM_PI_Value. The entry is removed even when no
        /// branch matches. The restore button, for example, has no branch here, so an error right
        /// after a restore press just discards it. Example: after presses A then B, one error
        /// resets B and leaves [A], and a second error resets A.
        /// </summary>
        private void RestorePreviousState()
        {
            Selectable selectable = selectables.Pop();
            // Branches are tested in order and the first equal field wins. If two descriptor
            // fields held the same Selectable, only the earlier one would be reset.
            if (selectable == failureDescriptor.misalignmentWheelButton)
            {
                ToggleVisualActivation(failureDescriptor.misalignmentWheelButton, false);
                failureDescriptor.misalignmentWheelButton.GetComponent<HCOM_PI_Value>().enabled = true;           
            }
			else if (selectable == failureDescriptor.prickButton)
			{
				ToggleVisualActivation(failureDescriptor.prickButton, false);
                failureDescriptor.prickButton.GetComponent<HCOM_PI_Value>().enabled = true;
            }
			else if (selectable == failureDescriptor.suspensionButton)
			{
				ToggleVisualActivation(failureDescriptor.suspensionButton, false);
				failureDescriptor.suspensionButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (selectable == failureDescriptor.fuelButton)
			{
				ToggleVisualActivation(failureDescriptor.fuelButton, false);
				failureDescriptor.fuelButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (selectable == failureDescriptor.overheatingButton)
			{
				ToggleVisualActivation(failureDescriptor.overheatingButton, false);
				failureDescriptor.overheatingButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (selectable == failureDescriptor.brakeButton)
			{
				ToggleVisualActivation(failureDescriptor.brakeButton, false);
				failureDescriptor.brakeButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (selectable == failureDescriptor.lightsButton)
			{
				ToggleVisualActivation(failureDescriptor.lightsButton, false);
				failureDescriptor.lightsButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (selectable == failureDescriptor.glassBreakButton)
			{
				ToggleVisualActivation(failureDescriptor.glassBreakButton, false);
				failureDescriptor.glassBreakButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (selectable == failureDescriptor.leftRearviewButton)
			{
				ToggleVisualActivation(failureDescriptor.leftRearviewButton, false);
				failureDescriptor.leftRearviewButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (selectable == failureDescriptor.rightRearviewButton)
			{
				ToggleVisualActivation(failureDescriptor.rightRearviewButton, false);
				failureDescriptor.rightRearviewButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (selectable == failureDescriptor.gearButton)
			{
				ToggleVisualActivation(failureDescriptor.gearButton, false);
				failureDescriptor.gearButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (selectable == failureDescriptor.motorButton)
			{
				ToggleVisualActivation(failureDescriptor.motorButton, false);
				failureDescriptor.motorButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (selectable == failureDescriptor.directionButton)
			{
				ToggleVisualActivation(failureDescriptor.directionButton, false);
				failureDescriptor.directionButton.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (failureDescriptor.fifthWheel.IsNotNull() && selectable == failureDescriptor.fifthWheel)
			{
				ToggleVisualActivation(failureDescriptor.fifthWheel, false);
				failureDescriptor.fifthWheel.GetComponent<HCOM_PI_Value>().enabled = true;
			}
			else if (failureDescriptor.chargeDoor.IsNotNull() && selectable == failureDescriptor.chargeDoor)
			{
				ToggleVisualActivation(failureDescriptor.chargeDoor, false);
				failureDescriptor.chargeDoor.GetComponent<HCOM_PI_Value>().enabled = true;
            }
            else if (selectable == failureDescriptor.mudGlassSelectable)
            {
                ToggleVisualActivation(failureDescriptor.mudGlassSelectable, false);
                failureDescriptor.mudGlassSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
            }
            else if (selectable == failureDescriptor.AbsSelectable)
            {
                ToggleVisualActivation(failureDescriptor.AbsSelectable, false);
                failureDescriptor.AbsSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
            }
            else if (selectable == failureDescriptor.AsrSelectable)
            {
                ToggleVisualActivation(failureDescriptor.AsrSelectable, false);
                failureDescriptor.AsrSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
            }
            else if (selectable == failureDescriptor.EspSelectable)
            {
                ToggleVisualActivation(failureDescriptor.EspSelectable, false);
                failureDescriptor.EspSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
            }
            else if (selectable == failureDescriptor.FrontBrakeSelectable)
            {
                ToggleVisualActivation(failureDescriptor.FrontBrakeSelectable, false);
                failureDescriptor.FrontBrakeSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
            }
            else if (selectable == failureDescriptor.BackBrakeSelectable)
            {
                ToggleVisualActivation(failureDescriptor.BackBrakeSelectable, false);
                failureDescriptor.BackBrakeSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
            }
            else if (selectable == failureDescriptor.HydraulicSystemSelectable)
            {
                ToggleVisualActivation(failureDescriptor.HydraulicSystemSelectable, false);
                failureDescriptor.HydraulicSystemSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
            }
        }

        /// <summary>
        /// Entry point for every button click. A null Selectable is ignored and nothing is pushed.
        /// Otherwise the press is recorded on the stack first, and then its matching branch changes
        /// the button's state.
        /// </summary>
        private void OnClickPIButton(Selectable obj)
        {
            if (obj != null)
			{
                // A count above one means two entries are stored. Clearing them before the push
                // keeps the stack at one or two entries. Presses A, B, C give [A], then [A, B],
                // then [C], so an error after C can undo only C.
                if (selectables.Count > 1)
                {
                    selectables.Clear();
                }
                selectables.Push(obj);

                // A matched failure button gets ToggleVisualActivation(true) and its HCOM_PI_Value
                // disabled. RestorePreviousState and the restore branch below are what set enabled
                // back to true.
                if (obj == failureDescriptor.misalignmentWheelButton)
				{
					ToggleVisualActivation(failureDescriptor.misalignmentWheelButton, true);
                    failureDescriptor.misalignmentWheelButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.prickButton)
				{
					ToggleVisualActivation(failureDescriptor.prickButton, true);
                    failureDescriptor.prickButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.suspensionButton)
				{
					ToggleVisualActivation(failureDescriptor.suspensionButton, true);
					failureDescriptor.suspensionButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.fuelButton)
				{
					ToggleVisualActivation(failureDescriptor.fuelButton, true);
					failureDescriptor.fuelButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.overheatingButton)
				{
					ToggleVisualActivation(failureDescriptor.overheatingButton, true);
					failureDescriptor.overheatingButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.brakeButton)
				{
					ToggleVisualActivation(failureDescriptor.brakeButton, true);
					failureDescriptor.brakeButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.lightsButton)
				{
					ToggleVisualActivation(failureDescriptor.lightsButton, true);
					failureDescriptor.lightsButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.glassBreakButton)
				{
					ToggleVisualActivation(failureDescriptor.glassBreakButton, true);
					failureDescriptor.glassBreakButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.leftRearviewButton)
				{
					ToggleVisualActivation(failureDescriptor.leftRearviewButton, true);
					failureDescriptor.leftRearviewButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.rightRearviewButton)
				{
					ToggleVisualActivation(failureDescriptor.rightRearviewButton, true);
					failureDescriptor.rightRearviewButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.gearButton)
				{
					ToggleVisualActivation(failureDescriptor.gearButton, true);
					failureDescriptor.gearButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.motorButton)
				{
					ToggleVisualActivation(failureDescriptor.motorButton, true);
					failureDescriptor.motorButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (obj == failureDescriptor.directionButton)
				{
					ToggleVisualActivation(failureDescriptor.directionButton, true);
					failureDescriptor.directionButton.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (failureDescriptor.fifthWheel.IsNotNull() && obj == failureDescriptor.fifthWheel)
				{
					ToggleVisualActivation(failureDescriptor.fifthWheel, true);
					failureDescriptor.fifthWheel.GetComponent<HCOM_PI_Value>().enabled = false;
				}
				else if (failureDescriptor.chargeDoor.IsNotNull() && obj == failureDescriptor.chargeDoor)
				{
					ToggleVisualActivation(failureDescriptor.chargeDoor, true);
					failureDescriptor.chargeDoor.GetComponent<HCOM_PI_Value>().enabled = false;
				}
                else if (obj == failureDescriptor.mudGlassSelectable)
                {
                    ToggleVisualActivation(failureDescriptor.mudGlassSelectable, true);
                    failureDescriptor.mudGlassSelectable.GetComponent<HCOM_PI_Value>().enabled = false;
                }
                else if (obj == failureDescriptor.AbsSelectable)
                {
                    ToggleVisualActivation(failureDescriptor.AbsSelectable, true);
                    failureDescriptor.AbsSelectable.GetComponent<HCOM_PI_Value>().enabled = false;
                }
                else if (obj == failureDescriptor.AsrSelectable)
                {
                    ToggleVisualActivation(failureDescriptor.AsrSelectable, true);
                    failureDescriptor.AsrSelectable.GetComponent<HCOM_PI_Value>().enabled = false;
                }
                else if (obj == failureDescriptor.EspSelectable)
                {
                    ToggleVisualActivation(failureDescriptor.EspSelectable, true);
                    failureDescriptor.EspSelectable.GetComponent<HCOM_PI_Value>().enabled = false;
                }
                else if (obj == failureDescriptor.FrontBrakeSelectable)
                {
                    ToggleVisualActivation(failureDescriptor.FrontBrakeSelectable, true);
                    failureDescriptor.FrontBrakeSelectable.GetComponent<HCOM_PI_Value>().enabled = false;
                }
                else if (obj == failureDescriptor.BackBrakeSelectable)
                {
                    ToggleVisualActivation(failureDescriptor.BackBrakeSelectable, true);
                    failureDescriptor.BackBrakeSelectable.GetComponent<HCOM_PI_Value>().enabled = false;
                }
                else if (obj == failureDescriptor.HydraulicSystemSelectable)
                {
                    ToggleVisualActivation(failureDescriptor.HydraulicSystemSelectable, true);
                    failureDescriptor.HydraulicSystemSelectable.GetComponent<HCOM_PI_Value>().enabled = false;
                }
                else if (obj == failureDescriptor.restoreButton)
                {
					// Restore branch. It resets the 11 optional buttons, each behind IsNotNull,
					// and then the 11 fixed ones unconditionally, which covers every failure
					// button that AddHandlers wires. The stack is not cleared here, so a later
					// BREAKDOWN error first pops the restore entry, which matches nothing, and a
					// further error resets an earlier press again.
					if (failureDescriptor.misalignmentWheelButton.IsNotNull())
					{
						ToggleVisualActivation(failureDescriptor.misalignmentWheelButton, false);
                        failureDescriptor.misalignmentWheelButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    }
					if (failureDescriptor.fifthWheel.IsNotNull())
					{						
						ToggleVisualActivation(failureDescriptor.fifthWheel, false);
                        failureDescriptor.fifthWheel.GetComponent<HCOM_PI_Value>().enabled = true;
                    }
					if (failureDescriptor.chargeDoor.IsNotNull())
					{
						ToggleVisualActivation(failureDescriptor.chargeDoor, false);
                        failureDescriptor.chargeDoor.GetComponent<HCOM_PI_Value>().enabled = true;
                    }
                    if (failureDescriptor.FrontBrakeSelectable.IsNotNull())
                    {
                        ToggleVisualActivation(failureDescriptor.FrontBrakeSelectable, false);
                        failureDescriptor.FrontBrakeSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
                    }
                    if (failureDescriptor.BackBrakeSelectable.IsNotNull())
                    {
                        ToggleVisualActivation(failureDescriptor.BackBrakeSelectable, false);
                        failureDescriptor.BackBrakeSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
                    }
                    if (failureDescriptor.brakeButton.IsNotNull())
                    {
                        ToggleVisualActivation(failureDescriptor.brakeButton, false);
                        failureDescriptor.brakeButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    }
                    if (failureDescriptor.glassBreakButton.IsNotNull())
                    {
                        ToggleVisualActivation(failureDescriptor.glassBreakButton, false);
                        failureDescriptor.glassBreakButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    }
                    if (failureDescriptor.directionButton.IsNotNull())
                    {
                        ToggleVisualActivation(failureDescriptor.directionButton, false);
                        failureDescriptor.directionButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    }
                    if (failureDescriptor.EspSelectable.IsNotNull())
                    {
                        ToggleVisualActivation(failureDescriptor.EspSelectable, false);
                        failureDescriptor.EspSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
                    }
                    if (failureDescriptor.HydraulicSystemSelectable.IsNotNull())
                    {
                        ToggleVisualActivation(failureDescriptor.HydraulicSystemSelectable, false);
                        failureDescriptor.HydraulicSystemSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
                    }
                    if (failureDescriptor.mudGlassSelectable.IsNotNull())
                    {
                        ToggleVisualActivation(failureDescriptor.mudGlassSelectable, false);
                        failureDescriptor.mudGlassSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
                    }

                    // The fixed set: the buttons AddHandlers wires without a null check, except
                    // the restore button. Their visual state is reset first, then each
                    // HCOM_PI_Value is re-enabled below.
                    ToggleVisualActivation(failureDescriptor.prickButton, false);
                    ToggleVisualActivation(failureDescriptor.suspensionButton, false);
                    ToggleVisualActivation(failureDescriptor.fuelButton, false);
                    ToggleVisualActivation(failureDescriptor.overheatingButton, false);
                    ToggleVisualActivation(failureDescriptor.lightsButton, false);
                    ToggleVisualActivation(failureDescriptor.leftRearviewButton, false);
                    ToggleVisualActivation(failureDescriptor.rightRearviewButton, false);
                    ToggleVisualActivation(failureDescriptor.gearButton, false);
                    ToggleVisualActivation(failureDescriptor.motorButton, false);
                    ToggleVisualActivation(failureDescriptor.AbsSelectable, false);
                    ToggleVisualActivation(failureDescriptor.AsrSelectable, false);

                    // Re-enables the same 11 fixed buttons in the same order, which undoes the
                    // enabled = false set when any of them was pressed.
                    failureDescriptor.prickButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    failureDescriptor.suspensionButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    failureDescriptor.fuelButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    failureDescriptor.overheatingButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    failureDescriptor.lightsButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    failureDescriptor.leftRearviewButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    failureDescriptor.rightRearviewButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    failureDescriptor.gearButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    failureDescriptor.motorButton.GetComponent<HCOM_PI_Value>().enabled = true;
                    failureDescriptor.AbsSelectable.GetComponent<HCOM_PI_Value>().enabled = true;
                    failureDescriptor.AsrSelectable.GetComponent<HCOM_PI_Value>().enabled = true;

                }
            }
        }

		/// <summary>
		/// Maps a repaired breakdown's Id to its button and calls ToggleVisualActivation with
		/// false. It leaves the button's HCOM_PI_Value enabled flag and the undo stack unchanged,
		/// so a pressed button stays disabled after this runs.
		/// </summary>
		void OnVehicleRepair(Breakdown breakdown)
		{
            // Each case names exactly one descriptor field. Several Ids map to buttons with
            // different names, for example Puncture to prickButton, ClutchBroken to gearButton and
            // EngineFailure to motorButton, so check this table when adding an Id. An Id without a
            // case changes nothing.
            switch (breakdown.Id)
            {
                case Id.WheelMisalignment:
                    ToggleVisualActivation(failureDescriptor.misalignmentWheelButton, false);
                    break;
                case Id.Puncture:
                    ToggleVisualActivation(failureDescriptor.prickButton, false);
                    break;
                case Id.SuspensionFailure:
                    ToggleVisualActivation(failureDescriptor.suspensionButton, false);
                    break;
                case Id.NoFuel:
                    ToggleVisualActivation(failureDescriptor.fuelButton, false);
                    break;
                case Id.Overheating:
                    ToggleVisualActivation(failureDescriptor.overheatingButton, false);
                    break;
                case Id.BrakeFailure:
                    ToggleVisualActivation(failureDescriptor.brakeButton, false);
                    break;
                case Id.LightsFailure:
                    ToggleVisualActivation(failureDescriptor.lightsButton, false);
                    break;
                case Id.GlassBroken:
                    ToggleVisualActivation(failureDescriptor.glassBreakButton, false);
                    break;
                case Id.LeftMirrorBroken:
                    ToggleVisualActivation(failureDescriptor.leftRearviewButton, false);
                    break;
                case Id.RightMirrorBroken:
                    ToggleVisualActivation(failureDescriptor.rightRearviewButton, false);
                    break;
                case Id.ClutchBroken:
                    ToggleVisualActivation(failureDescriptor.gearButton, false);
                    break;
                case Id.EngineFailure:
                    ToggleVisualActivation(failureDescriptor.motorButton, false);
                    break;
                // SteeringBroken resets directionButton, and the two brake cases below reset the
                // front and back selectables rather than brakeButton.
                case Id.SteeringBroken:
                    ToggleVisualActivation(failureDescriptor.directionButton, false);
                    break;
                case Id.FifthWheelBroken:
                    ToggleVisualActivation(failureDescriptor.fifthWheel, false);
                    break;
                case Id.DoorBroken:
                    ToggleVisualActivation(failureDescriptor.chargeDoor, false);
                    break;
                // DiryGlass is the enum member as declared. It resets mudGlassSelectable.
                case Id.DiryGlass:
                    ToggleVisualActivation(failureDescriptor.mudGlassSelectable, false);
                    break;
                case Id.AbsBroken:
                    ToggleVisualActivation(failureDescriptor.AbsSelectable, false);
                    break;
                case Id.AsrBroken:
                    ToggleVisualActivation(failureDescriptor.AsrSelectable, false);
                    break;
                case Id.EspBroken:
                    ToggleVisualActivation(failureDescriptor.EspSelectable, false);
                    break;
                case Id.FrontBrakeFailure:
                    ToggleVisualActivation(failureDescriptor.FrontBrakeSelectable, false);
                    break;
                case Id.RearBrakeFailure:
                    ToggleVisualActivation(failureDescriptor.BackBrakeSelectable, false);
                    break;
                case Id.SnowPlowHydraulicFailure:
                    ToggleVisualActivation(failureDescriptor.HydraulicSystemSelectable, false);
                    break;
            }           
		}

        /// <summary>
        /// Rewires the panel whenever its GameObject becomes active again, provided a descriptor is
        /// already stored.
        /// </summary>
        private void OnEnable()
        {
            // Null means InitializeComponent has not run yet. Nothing can be wired without the
            // descriptor, so the later ShowComponent call does the wiring.
            if (failureDescriptor == null) return;
            OnDisable(); // drops handlers still attached (panel set up while inactive), so none is added twice
            // Adds the full handler set once, after the OnDisable call above has removed one copy
            // of each.
            AddHandlers();
        }

        /// <summary>
        /// Every handler added in AddHandlers is removed here with the same null checks, so the
        /// two lists must be changed together.
        /// </summary>
        private void OnDisable()
        {
            // Removal mirrors AddHandlers entry for entry, including the restore button and the
            // network handler. A -= for a delegate that was never added has no effect on a C#
            // event, so calling this from OnEnable before any subscription leaves the events
            // unchanged. The descriptor is read here without a check, so it must already be set.
            if (failureDescriptor.misalignmentWheelButton.IsNotNull())
            {
                failureDescriptor.misalignmentWheelButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            }

			failureDescriptor.prickButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			failureDescriptor.suspensionButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			failureDescriptor.fuelButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			failureDescriptor.overheatingButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;

			if (failureDescriptor.brakeButton.IsNotNull())
			{
				failureDescriptor.brakeButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			}

			failureDescriptor.lightsButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;

			if (failureDescriptor.glassBreakButton.IsNotNull())
			{
				failureDescriptor.glassBreakButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			}

			failureDescriptor.leftRearviewButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			failureDescriptor.rightRearviewButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			failureDescriptor.gearButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			failureDescriptor.motorButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;

			if (failureDescriptor.directionButton.IsNotNull())
			{
				failureDescriptor.directionButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			}

			if (failureDescriptor.fifthWheel.IsNotNull())
			{
				failureDescriptor.fifthWheel.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			}

			if (failureDescriptor.chargeDoor.IsNotNull())
			{
				failureDescriptor.chargeDoor.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
			}

			// The restore button is unsubscribed too, so no click reaches the handler while the
			// panel is inactive.
			failureDescriptor.restoreButton.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;


            if (failureDescriptor.mudGlassSelectable.IsNotNull())
            {
                failureDescriptor.mudGlassSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            }
            failureDescriptor.AbsSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            failureDescriptor.AsrSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;

            if (failureDescriptor.EspSelectable.IsNotNull())
            {
                failureDescriptor.EspSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            }

            if (failureDescriptor.FrontBrakeSelectable.IsNotNull())
            {
                failureDescriptor.FrontBrakeSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            }
            if (failureDescriptor.BackBrakeSelectable.IsNotNull())
            {
                failureDescriptor.BackBrakeSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            }
            if (failureDescriptor.HydraulicSystemSelectable.IsNotNull())
            {
                failureDescriptor.HydraulicSystemSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            }

            // Only the service reference is checked. When it is null, there is no onNetError
            // subscription to remove.
            if (networkMessageService.IsNotNull())
            {
                networkMessageService.onNetError -= OnNetError;
            }
        }

    }
}
