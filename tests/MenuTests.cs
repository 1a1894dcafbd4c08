// The intro scene Bridge and the level menu Title.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void TheFirstStartFadesTheLogosShowsTheIntroTextsSignsInAndLoadsTheTitle()
	{
		// Each logo sprite and intro text is recorded the first time it is fully opaque, until
		// Title loads, so the lists keep the order in which they appeared.
		Load("Bridge");
		var logo = Find<Image>("Logo");
		var text = Find<Text>("Intro Text");
		var logos = new List<string>();
		var texts = new List<string>();
		RunUntil(() =>
		{
			if (logo.color.a == 1 && !logos.Contains(logo.sprite.name)) logos.Add(logo.sprite.name);
			if (text.color.a == 1 && !texts.Contains(text.text)) texts.Add(text.text);
			return Engine.loadedScene == "Title";
		});
		Assert.Equal(new[] { "studio logo", "publisher logo" }, logos);
		Assert.Equal(new[] { "intro text 1", "intro text 2" }, texts);
		// The first start sets the ad countdown to 9 and signs the player in.
		Assert.Equal(9, PlayerPrefs.GetInt("AD_int"));
		Assert.True(Social.localUser.authenticated);
	}

	[Fact]
	public void AStoredRecordSkipsTheIntroTextsAndLeavesFourRunsToTheFirstAd()
	{
		// With a stored record the intro text never becomes visible before Title loads, and the
		// countdown starts at 4 instead.
		PlayerPrefs.SetFloat("NewRecord0", 12);
		Load("Bridge");
		var text = Find<Text>("Intro Text");
		Assert.True(RunUntil(() => text.color.a > 0 || Engine.loadedScene == "Title"));
		Assert.Equal("Title", Engine.loadedScene);
		Assert.Equal(4, PlayerPrefs.GetInt("AD_int"));
	}

	/// <summary>
	/// After one frame, a seen intro goes to S01 for levels 3 and 0 and to Title for -1, and an
	/// unseen intro with level 2 also goes straight to S01.
	/// </summary>
	[Theory]
	[InlineData(true, 3, "S01")]
	[InlineData(true, 0, "S01")]
	[InlineData(true, -1, "Title")]
	[InlineData(false, 2, "S01")]
	public void LaterVisitsAndAChosenLevelGoStraightOn(bool visited, int level, string scene)
	{
		BridgeScriptNew.once = visited;
		Load("Bridge", level);
		Engine.Frame();
		Assert.Equal(scene, Engine.loadedScene);
	}

	static Renderer[] Letters => Find<TitleScript>().letters.Select(l => l.GetComponent<Renderer>()).ToArray();
	static string TitleText => Find<TextMesh>("Title Text").text;

	static void Title(int progress, params float[] records)
	{
		// Sets progress and records from level 0 upward, opens Title with no level chosen and
		// waits out its intro.
		PlayerPrefs.SetInt("Progress Int", progress);
		for (int i = 0; i < records.Length; i++) PlayerPrefs.SetFloat("NewRecord" + i, records[i]);
		Load("Title", -1);
		Run(2.5f);
	}

	[Fact]
	public void TheIntroColoursEachLetterByProgressAndRecord()
	{
		// With progress 3 and records 65 and 20, letter 0 is yellow, letter 1 cyan, letter 2 not
		// green, letter 3 green and every later letter black.
		Title(3, 65, 20);
		var face = Letters.Select(r => r.materials[0].color).ToArray();
		Assert.Equal(Color.yellow, face[0]);
		Assert.Equal(Color.cyan, face[1]);
		Assert.NotEqual(Color.green, face[2]);
		Assert.Equal(Color.green, face[3]);
		Assert.All(face.Skip(4), c => Assert.Equal(Color.black, c));
		Assert.Equal("super fast avoid-‘em-up", TitleText);
	}

	[Fact]
	public void TwoClicksOnAnOpenLetterLaunchItThroughTheBridge()
	{
		// The intro is marked seen so Bridge passes straight to S01 after the second click.
		BridgeScriptNew.once = true;
		Title(0);
		Assert.Equal("tap the first letter", TitleText);
		Click("Letter 0");
		Run(0.5f);
		Assert.Equal("^\nand again", TitleText);
		Assert.True(Find<TitleScript>().side_menu.interactable);
		Click("Letter 0");
		var loaded = new List<string>();
		// Each change of loaded scene is recorded, so the list shows Title, Bridge and S01 in that
		// order.
		RunUntil(() => { if (loaded.LastOrDefault() != Engine.loadedScene) loaded.Add(Engine.loadedScene); return Engine.loadedScene == "S01"; }, 5);
		Assert.Equal(new[] { "Title", "Bridge", "S01" }, loaded);
		Assert.Equal(0, TitleScript.levelIndex);
	}

	[Fact]
	public void TheSideMenuTellsTheRecordOrThatTheLevelIsNewOrLocked()
	{
		// A record of 1.07 shows as "best 1:07"; with progress 1, letter 1 is new and letter 4 is
		// locked and gray.
		Title(1, 1.07f);
		string Pick(string letter) { Click(letter); Run(0.5f); return TitleText; }
		Assert.Equal("^\nbest 1:07", Pick("Letter 0"));
		Assert.Equal("^\nnew", Pick("Letter 1"));
		Assert.Equal("^\nlocked", Pick("Letter 4"));
		Assert.Equal(Color.gray, Letters[4].materials[0].color);
	}

	[Fact]
	public void ASecondClickOnALockedLetterOrAClickOnEmptySpaceResetsTheLetters()
	{
		Title(0);
		var menu = Find<TitleScript>().side_menu;
		// Clicking a locked letter twice, or clicking empty space after picking letter 0, puts the
		// letters back, restores the title text and makes the side menu non-interactable.
		Click("Letter 5");
		Run(0.5f);
		Click("Letter 5");
		Run(1);
		Assert.Equal(Color.black, Letters[5].materials[0].color);
		Assert.Equal("super fast avoid-‘em-up", TitleText);
		Assert.False(menu.interactable);
		Click("Letter 0");
		Run(0.5f);
		Engine.Click(640, 650);
		Run(1);
		Assert.Equal("super fast avoid-‘em-up", TitleText);
		Assert.False(menu.interactable);
	}

	[Fact]
	public void TheSideMenusLeaderboardButtonShowsThatLevelsBoard()
	{
		Title(2, 40, 35);
		// Before any letter is picked the Leaderboard button cannot be pressed.
		Assert.False(Engine.PressButton("Leaderboard"));
		Click("Letter 2");
		Run(0.5f);
		Button("Leaderboard");
		Assert.Contains("Social: show leaderboard level2", log.ToString());
	}

	[Fact]
	public void PropsFlyPastAndShakeTheTitleWhileTheLineJitters()
	{
		Title(0);
		Run(2);
		var props = Find<Simple_Towards>();
		// The props move toward smaller z each frame.
		float z = props.child.localPosition.z;
		Engine.Frame();
		Assert.True(props.child.localPosition.z < z);
		// With the shake at 0 and the props at z 100, one frame later they are back between 2000
		// and 3000 and the shake is set between 0.5 and 1.25.
		Find<TitleScript>().shakeMgt = 0;
		props.child.localPosition = new Vector3(0, 0, 100);
		Engine.Frame();
		Assert.InRange(props.child.localPosition.z, 2000, 3000);
		Assert.InRange(props.t.position.y, 0.5f, 1.5f);
		Assert.InRange(Find<TitleScript>().shakeMgt, 0.5f, 1.25f);
		// The title line's heights stay within 0.25 of 0 and vary.
		var line = Find<MeshFilter>("Title Line").mesh.vertices.Select(v => v.y).ToArray();
		Assert.All(line, y => Assert.InRange(y, -0.25f, 0.25f));
		Assert.True(line.Distinct().Count() > 1);
	}
}
