/*
 * Loads four flags, checks each against the current time and an unknown key as inactive, then
 * reloads with only one flag to show that a load replaces the earlier set instead of adding to it.
 */
using UnityEngine;
using Weldarix.JSON;
using Xunit;

/// <summary>
/// Server event flags read through Weldarix.JSON, one of them with an end time that does not parse.
/// </summary>
public class EventFlagsHolderTests
{
	public EventFlagsHolderTests()
	{
		TestLoop.Reset();
	}

	[Fact]
	public void FlagsFollowTheirTimesAndABadEndTimeEndsTheFlag()
	{
		var flags = new EventFlagsHolder();
		flags.LoadFromJson(JSONObject.Parse(@"{""events"": [
			{""key"": ""sale"", ""start"": ""2000-01-01 00:00:00"", ""end"": ""2999-01-01 00:00:00"", ""extra"": {""discount"": 50}},
			{""key"": ""always""},
			{""key"": ""later"", ""start"": ""2998-01-01 00:00:00""},
			{""key"": ""broken"", ""start"": ""2000-01-01 00:00:00"", ""end"": ""next tuesday"", ""extra"": {""discount"": 90}}]}").GetArray("events"));

		Assert.True(flags.IsEventActive("sale"));
		Assert.Equal(50, flags.GetEventExtraArguments("sale").GetNumber("discount"));
		Assert.True(flags.IsEventActive("always"));
		Assert.False(flags.IsEventActive("later"));
		// Its start is past, yet the end that does not parse leaves it inactive, and its extra
		// arguments are not returned.
		Assert.False(flags.IsEventActive("broken"));
		Assert.Null(flags.GetEventExtraArguments("broken"));
		Assert.False(flags.IsEventActive("unknown"));

		flags.LoadFromJson(JSONObject.Parse(@"{""events"": [{""key"": ""always""}]}").GetArray("events"));
		Assert.False(flags.IsEventActive("sale"));
	}
}
