/*
 * The first test sends events through EventController to a collecting EventCollectorInGame; the
 * second boots the host with its own player-prefs file and checks which meta counters the test
 * server ends with, and Dispose shuts the host down.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Game events on their way to the run's collector, and the meta event counters on their way to the server.
/// </summary>
public class GameEventsTests : IDisposable
{
	public GameEventsTests()
	{
		TestLoop.Reset();
	}

	public void Dispose()
	{
		GameHost.Shutdown();
	}

	[Fact]
	public void CardEffectWithoutACardNameIsNotCountedAndDispatchGoesOn()
	{
		EventCollectorInGame collector = Singleton<EventCollectorInGame>.Instance;
		collector.StartCollect();

		// A CardEffect with no name is sent first to show it is skipped without stopping the two
		// events after it.
		Singleton<EventController>.Instance.EventOccurred(GameEvent.CardEffect);
		Singleton<EventController>.Instance.EventOccurred(GameEvent.CardEffect, GameEventString.TornadoAttack);
		Singleton<EventController>.Instance.EventOccurred(GameEvent.StompableKilled);

		Assert.Equal(1, collector.GetCardActived()[GameEventString.TornadoAttack]);
		Assert.Equal(1, collector.GetCardCount());
		Assert.Equal(1, collector.GetStompableKilledCount());
		collector.StopCollect();
	}

	[Fact]
	public void CounterSetWhileACommitIsInFlightIsSentByTheNextCommit()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "events-tests-" + Guid.NewGuid() + ".json"));
		Assert.True(GameHost.Boot());
		CustomMetaEventHandler meta = Singleton<GameController>.Instance.MetaEventsHandler;

		meta.SetMetaEventData("first", 1);
		meta.CommitPendingChanges();
		meta.SetMetaEventData("second", 2);
		// The second counter was set while the first commit was out, so only the commit after this
		// wait can carry it.
		GameHost.Wait(2);
		meta.CommitPendingChanges();
		GameHost.Wait(2);

		Assert.Equal(1, GameHost.Server.State.MetaEvents["first"]);
		Assert.Equal(2, GameHost.Server.State.MetaEvents["second"]);
	}
}
