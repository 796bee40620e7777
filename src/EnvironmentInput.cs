/*
 * Init builds one delegate for each fixed environment setting. Each frame the environment service
 * is ready, Tick polls button ids and calls the matching service method. The four snow thickness
 * buttons instead go out as a network broadcast and do not touch the local service.
 */
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Network.Messages;
using System;
using UnityEngine;
using Zenject;
using EnvironmentService = TellaDor.Services.EnvironmentService;

/// <summary>
/// Maps panel buttons to environment changes: road modifiers, time of day, weather, effect
/// intensity and the snow thickness of the deformable ground.
/// </summary>
public class EnvironmentInput : BasicPIInputProxy
{
	[Inject]
	private IEnvironmentService environmentService;

	[Inject]
	private INetworkMessageService netService;

	/// <summary>
	/// Each of these delegates is null until Init assigns it. If Tick ran before Init,
	/// CheckInputAndDo would invoke a null delegate on a press.
	/// </summary>
	private Action fogAction;

	private Action aquaplaningAction;

	private Action oilAction;

	private Action asphaltAction;

	private Action duskAction;

	private Action dayAction;

	private Action dawnAction;

	private Action nightAction;

	private Action sunnyAction;

	private Action cloudyAction;

	private Action rainyAction;

	private Action icyAction;

	private Action hailAction;

	private Action snowAction;

	private Action lowIntensityAction;

	private Action moderateIntensityAction;

	private Action highIntensityAction;

	/// <summary>
	/// The same SetModifier call takes road modifiers, times of day and weathers. The enum value
	/// passed decides which group of settings changes.
	/// </summary>
	protected override void Init()
	{
		fogAction = delegate
		{
			environmentService.SetModifier(TModifier.FOG);
		};
		aquaplaningAction = delegate
		{
			environmentService.SetModifier(TModifier.AQUAPLANNING);
		};
		oilAction = delegate
		{
			environmentService.SetModifier(TModifier.OIL);
		};
		asphaltAction = delegate
		{
			environmentService.SetModifier(TModifier.DEGRADEDASPHALT);
		};
		duskAction = delegate
		{
			environmentService.SetModifier(TDaytime.DUSK);
		};
		dayAction = delegate
		{
			environmentService.SetModifier(TDaytime.DAY);
		};
		dawnAction = delegate
		{
			environmentService.SetModifier(TDaytime.DAWN);
		};
		nightAction = delegate
		{
			environmentService.SetModifier(TDaytime.NIGHT);
		};
		sunnyAction = delegate
		{
			environmentService.SetModifier(TWeather.SUNNY);
		};
		cloudyAction = delegate
		{
			environmentService.SetModifier(TWeather.CLOUDY);
		};
		icyAction = delegate
		{
			environmentService.SetModifier(TWeather.ICY);
		};
		rainyAction = delegate
		{
			environmentService.SetModifier(TWeather.RAINY);
		};
		hailAction = delegate
		{
			environmentService.SetModifier(TWeather.HAIL);
		};
		snowAction = delegate
		{
			environmentService.SetModifier(TWeather.SNOW);
		};
		// Intensity can be set here directly to one of three levels, or stepped relative to its
		// current value with UpIntensity and DownIntensity in Tick.
		lowIntensityAction = delegate
		{
			environmentService.SetIntensity(EnvironmentService.TActionIntensity.LOW);
		};
		moderateIntensityAction = delegate
		{
			environmentService.SetIntensity(EnvironmentService.TActionIntensity.MODERATE);
		};
		highIntensityAction = delegate
		{
			environmentService.SetIntensity(EnvironmentService.TActionIntensity.HIGH);
		};
	}

	/// <summary>
	/// Gates all polling in Tick. While the environment service is not ready, none of the buttons
	/// here is read.
	/// </summary>
	protected override bool IsReady()
	{
		return environmentService.IsServiceReady;
	}

	/// <summary>
	/// Every id is checked each frame in this order, so buttons held down together in one frame all
	/// act, in sequence. For example, 152 and 155 together call sunny first and rainy after it.
	/// </summary>
	protected override void Tick()
	{
		// Ids 65 and 116 cycle to the next daytime and the next weather instead of setting a fixed
		// value.
		CheckInputAndDo(65, delegate
		{
			environmentService.NextDaytime();
		});
		CheckInputAndDo(116, delegate
		{
			environmentService.NextWeather();
		});
		CheckInputAndDo(127, fogAction);
		CheckInputAndDo(147, aquaplaningAction);
		CheckInputAndDo(129, oilAction);
		CheckInputAndDo(195, asphaltAction);
		CheckInputAndDo(149, duskAction);
		CheckInputAndDo(148, dayAction);
		CheckInputAndDo(151, dawnAction);
		CheckInputAndDo(150, nightAction);
		CheckInputAndDo(152, sunnyAction);
		CheckInputAndDo(154, cloudyAction);
		CheckInputAndDo(155, rainyAction);
		CheckInputAndDo(153, icyAction);
		CheckInputAndDo(206, hailAction);
		CheckInputAndDo(227, snowAction);
		CheckInputAndDo(228, lowIntensityAction);
		CheckInputAndDo(230, moderateIntensityAction);
		CheckInputAndDo(229, highIntensityAction);
		CheckInputAndDo(225, delegate
		{
			environmentService.UpIntensity();
		});
		CheckInputAndDo(226, delegate
		{
			environmentService.DownIntensity();
		});
		// The snow thickness ids run 0 at 270, 30 at 271, 15 at 272 and 40 at 273.
		CheckInputAndDo(270, () => SetSnowThickness(ThicknessSnowMode.Snow0));
		// These checks run in ascending thickness order, not in id order.
		CheckInputAndDo(272, () => SetSnowThickness(ThicknessSnowMode.Snow15));
		CheckInputAndDo(271, () => SetSnowThickness(ThicknessSnowMode.Snow30));
		CheckInputAndDo(273, () => SetSnowThickness(ThicknessSnowMode.Snow40));
	}

	/// <summary>
	/// The deformable ground takes the thickness on every station: the host sends it to all.
	/// </summary>
	private void SetSnowThickness(ThicknessSnowMode thickness)
	{
		// This method does not call environmentService. The thickness leaves only as a
		// DeformableSurfaceMessage, with its flag set to true.
		netService.ServerSendMessageToAll(NetMessageType.ENVIRONMENT_DEFORMABLE_SURFACE, new DeformableSurfaceMessage(true, thickness));
	}
}
