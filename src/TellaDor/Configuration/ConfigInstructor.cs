using System;
using UnityEngine;

namespace TellaDor.Configuration {
	/// <summary>
	/// Concrete impelentations of interface IConfigInstructor.
	/// </summary>
	public class ConfigInstructor : IConfigInstructor {
		private string _productInstructorVehicle;
		private InstructorBillboard _productInstVehicleBillboard;
		private TransmissionType _productInstVehicleTransmission;

		///<summary>
		///This constructor instantiate a IConfigInstructor object from strings with field values and convert it to a proper type.
		///</summary>
		///<param name="vehicle"> vehicle's name of which the Instructor is capable.</param>
		///<param name="transmissionType"> type of the transmission is capable to control.</param>
		///<param name="billboard"> indicate if instructor is capable to control levels of SC, SAD and/or SENAT lights (or ST, SC and SENAT).</param>
		public ConfigInstructor(String vehicle, String transmissionType, String billboard) {
			this._productInstructorVehicle = vehicle;
		
			// Enum.Parse throws on a name not in TransmissionType; any parsed value other than
			// MANUAL becomes AUTOMATIC.
			if ((TransmissionType)Enum.Parse(typeof(TransmissionType), transmissionType) == TransmissionType.MANUAL)
				this._productInstVehicleTransmission = TransmissionType.MANUAL;
			else
                this._productInstVehicleTransmission = TransmissionType.AUTOMATIC;

            // Parsed three times; an invalid name throws here, and any valid name other than ST,
            // SC or SENAT becomes NONE.
            if ((InstructorBillboard)Enum.Parse(typeof(InstructorBillboard), billboard) == InstructorBillboard.ST)
                _productInstVehicleBillboard = InstructorBillboard.ST;
            else if ((InstructorBillboard)Enum.Parse(typeof(InstructorBillboard), billboard) == InstructorBillboard.SC)
                _productInstVehicleBillboard = InstructorBillboard.SC;
            else if ((InstructorBillboard)Enum.Parse(typeof(InstructorBillboard), billboard) == InstructorBillboard.SENAT)
                _productInstVehicleBillboard = InstructorBillboard.SENAT;
            else
                _productInstVehicleBillboard = InstructorBillboard.NONE;
		}

        public String ProductInstructorVehicle {
			get { return this._productInstructorVehicle; }
		}

		/// <summary>
		/// Explicit interface implementation: these are reachable only through an IConfigInstructor
		/// reference.
		/// </summary>
		InstructorBillboard IConfigInstructor.ProductInstVehicleBillboard {
			get { return this._productInstVehicleBillboard; }
		}

		TransmissionType IConfigInstructor.ProductInstVehicleTransmission {
			get { return this._productInstVehicleTransmission; }
		}

	}
}
