/*
 * Five buttons set the main vehicle's sand container to fixed cargo ratios. The delegates are
 * built only after the vehicle service reports the vehicle ready, and polling stays off until
 * then.
 */
using SimulatorRelease_Asset.Assets.Scripts.ClassScripts;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using System;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class MineSimCargoInput : BasicPIInputProxy
{
	[Inject]
	private IVehicleService _vehicleService;

	[Inject]
	private INetworkMessageService _netService;

	private Action _weight0;

	private Action _weight25;

	private Action _weight50;

	private Action _weight75;

	private Action _weight100;

	/// <summary>
	/// Only OnVehicleReady sets this flag. Until then IsReady is false, so Tick never invokes the
	/// still-null weight delegates.
	/// </summary>
	private bool _isReady;

	protected override void Init()
	{
		_vehicleService.SubscribeVehicleReady(OnVehicleReady);
	}

	protected override bool IsReady()
	{
		return _isReady;
	}

	protected override void Tick()
	{
		CheckInputAndDo(164, _weight0);
		CheckInputAndDo(167, _weight25);
		CheckInputAndDo(166, _weight50);
		CheckInputAndDo(165, _weight75);
		CheckInputAndDo(168, _weight100);
	}

	private void OnVehicleReady()
	{
		// All five delegates capture this container. Ratios are passed on a 0 to 100 scale.
		CCargoContainer cargoContainer = _vehicleService.MainVehicle.GetComponentInVehicle<SandContainer>();
		_weight0 = delegate
		{
			cargoContainer.SetCargoRatio(0f);
		};
		_weight25 = delegate
		{
			cargoContainer.SetCargoRatio(25f);
		};
		_weight50 = delegate
		{
			cargoContainer.SetCargoRatio(50f);
		};
		_weight75 = delegate
		{
			cargoContainer.SetCargoRatio(75f);
		};
		_weight100 = delegate
		{
			cargoContainer.SetCargoRatio(100f);
		};
		_isReady = true;
	}
}
