/*
 * Turns vehicle events into localized EventHistoryLog entries raised through OnEvent. The events
 * are a cargo load change, a completed spawn, fuel reserve, a bus stop request and all breakdowns
 * repaired. The constructor calls Init, which subscribes to those sources, and Dispose removes the
 * same subscriptions. Each kind of event has a fixed numeric log type, and its body text comes
 * from localization keys.
 */
using TellaDor.EventLog;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Vehicles;
using System;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Cargo;

namespace TellaDor.EventLog
{
	public class VehicleEventLogFactory : IEventFactory
	{
		private IVehicleService vehicleService;

		/// <summary>
		/// This is the cargo of the first vehicle found with one during Init. Only this cargo's
		/// load changes raise events, although the event text sums the main vehicle's and trailers'
		/// cargos.
		/// </summary>
		private ICargo cargoQuery;

		private ILocalizationService localization;

		private IInfractionService infractionService;

		private IBusPassengersController busPassengersController;

		private IFuelTank fuelTank;

		public event Action<EventHistoryLog> OnEvent;

		public VehicleEventLogFactory(ILocalizationService localization, IVehicleService vehicleService, IBusPassengersController busPassengersController)
		{
			this.localization = localization;
			this.vehicleService = vehicleService;
			this.busPassengersController = busPassengersController;
			Init();
		}

		public void Init()
		{
			// The loop stops at the first vehicle that has a cargo component, so a second
			// cargo-carrying vehicle is never subscribed.
			foreach (IUserVehicle allVehicle in vehicleService)
			{
				ICargo interiorComponent = allVehicle.Dynamics.GetInteriorComponent<ICargo>();
				if (interiorComponent != null)
				{
					cargoQuery = interiorComponent;
					cargoQuery.OnLoadChanged += OnCargoChanged;
					break;
				}
			}
			// Requires a main vehicle with a fuel tank when the factory is built. fuelTank is used
			// without a null check both here and in Dispose.
			fuelTank = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFuelTank>();
			vehicleService.MainVehicle.BreakdownController.OnRepairedAll += OnRepairedAll;
			vehicleService.OnCompletedSpawn += OnCompletedSpawn;
			fuelTank.OnReserve += OnReserve;
			// The bus passenger controller is optional. Without it, no bus stop events are raised.
			if (ObjectUtil.IsNotNull(busPassengersController))
			{
				busPassengersController.OnStopRequested += OnBusStopRequest;
			}
		}

		public void Dispose()
		{
			if (cargoQuery != null)
			{
				cargoQuery.OnLoadChanged -= OnCargoChanged;
			}
			vehicleService.OnCompletedSpawn -= OnCompletedSpawn;
			fuelTank.OnReserve -= OnReserve;
			if (ObjectUtil.IsNotNull(busPassengersController))
			{
				busPassengersController.OnStopRequested -= OnBusStopRequest;
			}
			vehicleService.MainVehicle.BreakdownController.OnRepairedAll -= OnRepairedAll;
		}

		private void OnCargoChanged()
		{
			// Each handler builds an entry only when OnEvent has a subscriber, so no localization
			// lookup happens otherwise.
			if (ObjectUtil.IsNotNull(this.OnEvent))
			{
				this.OnEvent(CreateLoadChangeEvent());
			}
		}

		private void OnCompletedSpawn()
		{
			if (ObjectUtil.IsNotNull(this.OnEvent))
			{
				this.OnEvent(CreateSpawnEvent());
			}
		}

		private void OnReserve()
		{
			if (ObjectUtil.IsNotNull(this.OnEvent))
			{
				this.OnEvent(CreateFuelLevelEvent());
			}
		}

		private void OnBusStopRequest(bool request)
		{
			// The request flag is ignored. Every stop request produces the same entry.
			if (ObjectUtil.IsNotNull(this.OnEvent))
			{
				this.OnEvent(CreateBusStopEvent());
			}
		}

		private void OnDoorToggled(int num, Door door)
		{
		}

		private void OnRepairedAll()
		{
			if (ObjectUtil.IsNotNull(OnEvent))
			{
				OnEvent(CreateAllBreakDownRepairedEvent());
			}
		}

		private EventHistoryLog CreateLoadChangeEvent()
		{
			// Weight is summed over the main vehicle and every trailer, fill level is the highest
			// among them, and the three positions come from the last cargo visited. For example, a
			// truck with 1000 at fill 0.4 and a trailer with 2000 at 0.7 give 3000 and 0.7, with
			// the trailer's positions. If the service is missing or not ready, the entry reports
			// 0, 0 and middle positions.
			EventHistoryLog eventHistoryLog = new EventHistoryLog(7);
			float num = 0f;
			float num2 = 0f;
			LoadPosition loadPosition = LoadPosition.Middle;
			LoadPosition loadPosition2 = LoadPosition.Middle;
			LoadPosition loadPosition3 = LoadPosition.Middle;
			if (ObjectUtil.IsNotNull(vehicleService) && vehicleService.IsServiceReady)
			{
				ICargo interiorComponent = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ICargo>();
				if (interiorComponent != null)
				{
					num2 += interiorComponent.LoadWeight;
					num = ((interiorComponent.FillLevel() > num) ? interiorComponent.FillLevel() : num);
					loadPosition = interiorComponent.LongitudinalPosition;
					loadPosition2 = interiorComponent.LateralPosition;
					loadPosition3 = interiorComponent.VerticalPosition;
				}
				foreach (IUserVehicle trailer in vehicleService.Trailers)
				{
					ICargo interiorComponent2 = trailer.Dynamics.GetInteriorComponent<ICargo>();
					if (interiorComponent2 != null)
					{
						num2 += interiorComponent2.LoadWeight;
						num = ((interiorComponent2.FillLevel() > num) ? interiorComponent2.FillLevel() : num);
						loadPosition = interiorComponent2.LongitudinalPosition;
						loadPosition2 = interiorComponent2.LateralPosition;
						loadPosition3 = interiorComponent2.VerticalPosition;
					}
				}
			}
			// The localized format string receives five arguments in this order: total weight,
			// highest fill level, then the longitudinal, lateral and vertical position texts.
			eventHistoryLog.Body = string.Format(localization.Get("Cargo_Weight_Changed"), num2, num, GetLocalizedLongitudinalPosition(loadPosition), GetLocalizedLateralPosition(loadPosition2), GetLocalizedVerticalPosition(loadPosition3));
			return eventHistoryLog;
		}

		private string GetLocalizedLongitudinalPosition(LoadPosition loadPos)
		{
			return GetLocalizedPosition(loadPos, "lon", new string[3]
			{
				"back",
				"center",
				"front"
			});
		}

		private string GetLocalizedLateralPosition(LoadPosition loadPos)
		{
			// A middle lateral or vertical position drops the region, so both resolve to
			// menu_load_distribution_center. A middle longitudinal position keeps its region and
			// resolves to menu_load_distribution_lon_center.
			return GetLocalizedPosition(region: (loadPos == LoadPosition.Middle) ? string.Empty : "lat", loadPos: loadPos, positions: new string[3]
			{
				"left",
				"center",
				"right"
			});
		}

		private string GetLocalizedVerticalPosition(LoadPosition loadPos)
		{
			return GetLocalizedPosition(region: (loadPos == LoadPosition.Middle) ? string.Empty : "ver", loadPos: loadPos, positions: new string[3]
			{
				"bottom",
				"center",
				"top"
			});
		}

		/// <summary>
		/// Builds the key as menu_load_distribution, then an optional _region, then _position.
		/// Inferior picks positions[0], Middle picks [1] and Superior picks [2]; for example, a
		/// Superior lateral position gives menu_load_distribution_lat_right. Any other LoadPosition
		/// value leaves the position empty, so the key ends in a bare underscore.
		/// </summary>
		private string GetLocalizedPosition(LoadPosition loadPos, string region, string[] positions)
		{
			string text = "menu_load_distribution";
			string text2 = string.Empty;
			if (loadPos == LoadPosition.Middle)
			{
				text2 += positions[1];
			}
			else if (loadPos == LoadPosition.Inferior)
			{
				text2 += positions[0];
			}
			else if (loadPos == LoadPosition.Superior)
			{
				text2 += positions[2];
			}
			region = (string.IsNullOrEmpty(region) ? region : ("_" + region));
			text2 = "_" + text2;
			string key = text + region + text2;
			return localization.Get(key);
		}

		private EventHistoryLog CreateSpawnEvent()
		{
			// The localized Point label is followed directly by the main vehicle's position as
			// text, with no separator added.
			return new EventHistoryLog(100)
			{
				Body = localization.Get("Point") + vehicleService.MainVehicle.Dynamics.VehicleTransform.Position.ToString()
			};
		}

		private EventHistoryLog CreateFuelLevelEvent()
		{
			EventHistoryLog eventHistoryLog = new EventHistoryLog(112);
			eventHistoryLog.Body = localization.Get("lack_of_fuel");
			return eventHistoryLog;
		}

		private EventHistoryLog CreateBusStopEvent()
		{
			EventHistoryLog eventHistoryLog = new EventHistoryLog(107);
			eventHistoryLog.Body = localization.Get("bus_stop_request");
			return eventHistoryLog;
		}

		private EventHistoryLog CreateAllBreakDownRepairedEvent()
		{
			EventHistoryLog eventHistoryLog = new EventHistoryLog(26);
			eventHistoryLog.Body = localization.Get("vehicle_restored");
			return eventHistoryLog;
		}
	}
}
