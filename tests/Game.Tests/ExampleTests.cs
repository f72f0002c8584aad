using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The start as a player uses it: the example's scenes driven by its own commands.
public class ExampleTests : EngineTest
{
	[Fact]
	public void PlayFromTheMainMenuShowsTheLoadingScreenThenTheBattle()
	{
		StartExample();
		Do("frames 60", "click Back", "click Single", "click Play");
		Assert.Contains("screen: Single (loading)", Printed);
		Do("frames 5");
		Assert.Equal(Scenes.Game, Application.loadedLevelName);
		Assert.Equal(new[] { "GameGUI" }, ActiveNodes());
		Assert.Equal("Level 1", Find<UILabel>("LevelLabel").text);
		Assert.Equal(3, Object.FindObjectsOfType<Target>().Length);
	}
}
