/*
 * Eight buttons call the spawn point service with fixed indices 1 to 8. Two more compute a pose
 * ahead of or behind the user vehicle and send it to the server. Init registers PI_SPAWNRESPONSE
 * for the server to broadcast to the other stations and adds a client handler for it. Only a
 * station in instructor mode acts on a received pose. Dispose removes that handler using the id
 * saved in Init.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using System;
using UnityEngine;
using Zenject;

public class SpawnInput : BasicPIInputProxy, IDisposable
{
	/// <summary>
	/// Signed offset handed to the traffic service. The negative value is used for spawning behind
	/// and the positive 50 for in front.
	/// </summary>
	private const float BehindDistance = -30f;

	private const float InFrontDistance = 50f;

	[Inject]
	private ISpawnPointService spawnPointService;

	[Inject]
	private ITrafficService trafficService;

	[Inject]
	private INetworkMessageService netService;

	[Inject]
	private ISimulatorModes simMode;

	private NetworkMessageID networkMessageId;

	private Action spawnAt1;

	private Action spawnAt2;

	private Action spawnAt3;

	private Action spawnAt4;

	private Action spawnAt5;

	private Action spawnAt6;

	private Action spawnAt7;

	private Action spawnAt8;

	protected override void Init()
	{
		spawnAt1 = delegate
		{
			spawnPointService.SpawnAt(1);
		};
		spawnAt2 = delegate
		{
			spawnPointService.SpawnAt(2);
		};
		spawnAt3 = delegate
		{
			spawnPointService.SpawnAt(3);
		};
		spawnAt4 = delegate
		{
			spawnPointService.SpawnAt(4);
		};
		spawnAt5 = delegate
		{
			spawnPointService.SpawnAt(5);
		};
		spawnAt6 = delegate
		{
			spawnPointService.SpawnAt(6);
		};
		spawnAt7 = delegate
		{
			spawnPointService.SpawnAt(7);
		};
		spawnAt8 = delegate
		{
			spawnPointService.SpawnAt(8);
		};
		netService.RegisterServerBroadcastOthers<PISpawnPositionNetMessage>(NetMessageType.PI_SPAWNRESPONSE);
		networkMessageId = netService.RegisterClientMessageHandler<PISpawnPositionNetMessage>(NetMessageType.PI_SPAWNRESPONSE, OnReceiveSpawnPosition);
	}

	public void Dispose()
	{
		netService.UnRegisterClientMessageHandler(networkMessageId);
	}

	private void OnReceiveSpawnPosition(BaseNetMessage netMsg)
	{
		// Stations not in instructor mode ignore the received pose entirely.
		if (simMode.IsInstructorMode())
		{
			PISpawnPositionNetMessage pISpawnPositionNetMessage = netMsg as PISpawnPositionNetMessage;
			spawnPointService.SpawnAt(pISpawnPositionNetMessage.position, pISpawnPositionNetMessage.rotation);
		}
	}

	protected override bool IsReady()
	{
		return spawnPointService.IsServiceReady;
	}

	protected override void Tick()
	{
		CheckInputAndDo(156, spawnAt1);
		CheckInputAndDo(157, spawnAt2);
		CheckInputAndDo(158, spawnAt3);
		CheckInputAndDo(159, spawnAt4);
		CheckInputAndDo(212, spawnAt5);
		CheckInputAndDo(213, spawnAt6);
		CheckInputAndDo(214, spawnAt7);
		CheckInputAndDo(215, spawnAt8);
		CheckInputAndDo(219, SpawnInFront);
		CheckInputAndDo(220, SpawnBehind);
	}

	private void SpawnBehind()
	{
		SpawnPI(BehindDistance);
	}

	private void SpawnInFront()
	{
		SpawnPI(InFrontDistance);
	}

	private void SpawnPI(float distance)
	{
		Vector3? position = Vector3.zero;
		Quaternion? rotation = Quaternion.identity;
		trafficService.GetPositionRelativeToUserVehicle(distance, out position, out rotation);
		// If either output comes back without a value, a SPAWN error is sent and no spawn message
		// goes out.
		if (!position.HasValue || !rotation.HasValue)
		{
			netService.ClientSendErrorMessage(NetError.SPAWN);
			return;
		}
		PISpawnPositionNetMessage message = new PISpawnPositionNetMessage(position.Value, rotation.Value);
		// No spawn happens in this method. The pose travels as PI_SPAWNRESPONSE and is applied by
		// OnReceiveSpawnPosition on stations in instructor mode.
		netService.ClientSendMessageToServer(NetMessageType.PI_SPAWNRESPONSE, message);
	}
}
