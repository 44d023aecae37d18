// J26 designer tools in edit mode, J27 test scenes: scenes from tests/Data/Editor, run through the Player.
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests
{
	/// <summary>
	/// Passes no prefs file, so the harness makes a fresh temporary one and deletes it on dispose.
	/// The flag is written with bool's own text, so Scene("RegionEditor", true) sends
	/// "--edit-mode=True". "--scenes" points the Player at tests/Data/Editor, where the named scene
	/// is booted from.
	/// </summary>
	private static GameHarness Scene(string scene, bool editMode = false)
	{
		return new GameHarness(null, scene, "--server=off", "--edit-mode=" + editMode, "--scenes=" + GameHarness.Data("Editor"));
	}

	[Fact]
	public void RegionToolsAddLandmarkPathJunctionAndLevelInEditMode()
	{
		using (GameHarness game = Scene("RegionEditor", true))
		{
			// Two frames let the scene's editors build their child objects before the hierarchy
			// paths below are looked up.
			game.Wait(2);
			Assert.NotNull(GameObject.Find("Region/Paths/Junctions"));
			Assert.NotNull(GameObject.Find("Region/Objects"));
			// Each editor flag is set first, and "wait 2" lets the editors act before the new
			// BlankLandmark is renamed. After the rename and "wait 1", the paths "Pyramid" and
			// "Pyramid_entrance" exist for the later commands. The path's start and end are given
			// as JSON references to objects by their hierarchy path.
			game.Run("set Region/Landmarks LandmarksEditor._addLandmark true",
				"set Region/Paths PathsEditor._curveType LaGrange",
				"set Region/Paths PathsEditor._addPath true",
				"set Region/Paths/Junctions JunctionsEditor._addJunction true",
				"wait 2",
				"set Region/Landmarks/BlankLandmark Landmark._landmarkName Pyramid",
				"wait 1",
				"set Region/Landmarks/Pyramid_entrance Transform.position [1,0,-2]",
				"set Region/Paths/Junctions/JunctionObject(Clone) Transform.position [6,3,0]",
				"set Region/Paths/LandmarkPath(Clone) LandmarkPath._startPoint {\"child\":\"Region/Landmarks/Pyramid\"}",
				"set Region/Paths/LandmarkPath(Clone) LandmarkPath._endPoint {\"child\":\"Region/Paths/Junctions/JunctionObject(Clone)\"}",
				"set Region/Paths/LandmarkPath(Clone) DebugLineCurveRenderer._rebuildManually true",
				"set Region/Landmarks/Pyramid LevelEditor._addLevel true",
				"wait 1");
			// The entrance child was moved to [1,0,-2], and the landmark reports that same point
			// as its _entrancePos.
			Assert.Equal(new Vector3(1, 0, -2), GameObject.Find("Region/Landmarks/Pyramid").GetComponent<Landmark>()._entrancePos);
			// The junction was set at y = 3, yet its height reads back as Region.OBJECT_HEIGHT, so
			// a junction's y does not keep a value set from outside.
			Assert.Equal(Region.OBJECT_HEIGHT, GameObject.Find("Region/Paths/Junctions/JunctionObject(Clone)").transform.position.y);
			Assert.NotNull(GameObject.Find("Region/Landmarks/Pyramid/MazeLevel(Clone)"));
			PathCurve curve = GameObject.Find("Region/Paths/LandmarkPath(Clone)").GetComponent<LaGrangeCurve>();
			// A fresh path between two ends holds two control-point handles, each a child of the
			// "LandmarkPath(Clone)_controlPoints" object.
			Assert.Equal(2, GameObject.Find("LandmarkPath(Clone)_controlPoints").transform.childCount);
			// One curve sample is kept so the test can show that moving a handle reshapes the
			// curve, not just the stored point.
			float before = curve.GetPosition(1).z;
			game.Run("set LandmarkPath(Clone)_controlPoints/ControlPoint(Clone) Transform.position [2,0,3]", "wait 2");
			// The handle moved to [2,0,3] is stored as the path's first control point, with y
			// replaced by Region.OBJECT_HEIGHT.
			Assert.Equal(new Vector3(2, Region.OBJECT_HEIGHT, 3), GameObject.Find("Region/Paths/LandmarkPath(Clone)").GetComponent<LandmarkPath>()._controlPoints[0]);
			Assert.NotEqual(before, curve.GetPosition(1).z);
			// a control point added in the inspector gets a handle on its own place
			game.Run("set Region/Paths/LandmarkPath(Clone) LandmarkPath._controlPoints [[2,0.5,3],[4,0.5,-1],[5,0.5,2]]", "wait 2");
			// Writing three points into the list makes a third handle. The third point [5,0.5,2]
			// reads back with OBJECT_HEIGHT as its y.
			Assert.Equal(3, GameObject.Find("LandmarkPath(Clone)_controlPoints").transform.childCount);
			Assert.Equal(new Vector3(5, Region.OBJECT_HEIGHT, 2), GameObject.Find("Region/Paths/LandmarkPath(Clone)").GetComponent<LandmarkPath>()._controlPoints[2]);
			// The boasting list is given as JSON with only its type, and _updateBoastings is set
			// after it. The new TakeNoDamage boasting then reports InProgress.
			game.Run("set Region/Landmarks/Pyramid/MazeLevel(Clone) MazeLevel._boastings [{\"_boastingType\":\"TakeNoDamage\"}]",
				"set Region/Landmarks/Pyramid/MazeLevel(Clone) BoastingEditor._updateBoastings true", "wait 1");
			Boasting boasting = GameObject.Find("Region/Landmarks/Pyramid/MazeLevel(Clone)").GetComponent<MazeLevel>()._boastings[0];
			Assert.Equal(BoastingStatus.InProgress, boasting.GetStatus());
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void ShapeBuilderSavesHotspotsByLevelLoadsThemBackAndPreviewsInPlay()
	{
		using (GameHarness game = Scene("ShapeBuilder", true))
		{
			// _addHotspot is set twice with a frame after each, and this gives two hotspots, as
			// the two spree levels below show. Only the first hotspot's proxy gets spree level 2
			// before the shape is built.
			game.Run("wait 2", "set ShapeBuilder ShapeBuilder._addHotspot true", "wait 1", "set ShapeBuilder ShapeBuilder._addHotspot true", "wait 1",
				"set ShapeBuilder/HotspotContainer/Hotspot/HotspotProxy ShapeEditorController._spreeLevel 2",
				"set ShapeBuilder ShapeBuilder._buildShape true", "wait 1");
			BuiltShape shape = GameObject.Find("BuiltShape").GetComponent<BuiltShape>();
			// The built shape keeps one spree level per hotspot: 0 for the one left as it was and
			// 2 for the one set.
			Assert.Equal(new[] { 0, 2 }, shape._spreeLevels);
			// Loading the shape back rebuilds the hotspots under new names with an index suffix.
			// "Hotspot1" is the one that carries level 2.
			game.Run("set ShapeBuilder ShapeBuilder._loadShape {\"child\":\"BuiltShape\"}", "wait 1");
			Assert.Equal(2, GameObject.Find("ShapeBuilder/HotspotContainer/Hotspot1/HotspotProxy").GetComponent<ShapeEditorController>()._spreeLevel);
			Assert.Equal(0, game.Exceptions);
		}
		// A second harness, without edit mode, plays the preview scene.
		using (GameHarness game = Scene("ShapePreview"))
		{
			game.Wait(3);
			// Assert.False takes the GameObject through Unity's bool conversion, which is false
			// for null, so this checks that the builder's container is absent in play.
			Assert.False(GameObject.Find("ShapeBuilder/HotspotContainer"));
			Assert.Contains(Object.FindObjectsOfType(typeof(Hotspot)).Cast<Hotspot>(), h => h.name == "HotspotGoodBlue(Clone)" && h.gameObject.activeInHierarchy);
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void TestScenesPlayCutscenesMaskAnimateMeasureSpaceReachGreeAndRunTheMaze()
	{
		// A normal boot with the editor scene folder. StartSession reaches a map first, then each
		// "load" switches to a test scene.
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Editor")))
		{
			game.StartSession();
			// The 20 frames after "click Intro" give the intro cutscene time to reach the door
			// animation that is checked in the log.
			game.Run("load CutsceneTester", "wait 3", "click Intro", "wait 20", "click Win", "wait 3");
			Assert.True(game.Logged("[anim] Door: Play open"));
			Assert.False(GameObject.Find("CutsceneTester/Cutscenes/Win/Banner").renderer.enabled);

			game.Run("load MaskedItemTester", "wait 3", "set MaskedItemTester MaskedItemTester._advanceTexture true", "wait 1");
			Assert.True(game.Shows("HealthBar"));
			// The expected x is 0.5 - 300 / 1280 = 0.5 - 0.234375 = 0.265625, compared to three
			// decimal places.
			Assert.Equal(0.5f - 0.75f * 400 / 1280, GameObject.Find("HealthBar").GetComponent<MaskedTexture>().GetRelativeScreenPosition().x, 3);

			game.Run("load AnimatedItemTester", "wait 3");
			Assert.True(game.Shows("Sparkle"));
			// The sparkle is visible right after the load and gone ten frames later.
			game.Wait(10);
			Assert.False(game.Shows("Sparkle"));

			// The field is clicked by its text "/mnt/sdcard/", which is 12 characters. Eleven
			// backspaces leave "/", and typing "dev/shm" then gives "/dev/shm".
			game.Run("load FreeSpaceDemo", "wait 2", "click /mnt/sdcard/", "type \\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\bdev/shm\\n", "click Check Free Space");
			Assert.Contains(game.Screen(), i => i.Name == "TextField" && i.Text == "/dev/shm");
			// The expected text comes from the same CheckDriveSpace call, so the assert does not
			// depend on how much space the machine has free.
			Assert.True(game.Shows(CheckDriveSpace.getAvailableSpaceInBytes("/dev/shm").ToString()));

			game.Run("load SocialSample", "wait 3", "click Login", "wait 2");
			// The login ends in the sample's error callback, which this log line shows.
			Assert.True(game.Logged("SocialSample - OnError"));

			game.Run("load LevelRunner", "wait 3");
			// The player spawns at (9,0,7) with the main camera parented under CameraHook.
			Assert.Equal(new Vector3(9, 0, 7), GameObject.Find("Player").transform.position);
			Assert.Equal("CameraHook", GameObject.Find("Main Camera").transform.parent.name);
			// Entry 6 of the grid array is null; this is the blocked cell the walk below must
			// avoid.
			Assert.Null(GameObject.Find("LevelRunner").GetComponent<AStarGrid>().aStarGrid[6]);
			// The spawned player walks the grid to an open tile, and not onto the wall's.
			Transform player = GameObject.Find("Player").transform;
			game.Run("tap 3 0 7");
			// The walk may take up to 120 frames, and it counts as arrived within 0.1 units of the
			// tapped point.
			Assert.True(game.WaitFor(() => Vector3.Distance(player.position, new Vector3(3, 0, 7)) < 0.1f, 120), "the player does not walk");
			// After 60 frames the player must still stand at the first target: the tap on the
			// blocked tile moved it nowhere.
			game.Run("tap 7 0 5", "wait 60");
			Assert.True(Vector3.Distance(player.position, new Vector3(3, 0, 7)) < 0.1f, "the player entered the wall");
			Assert.Equal(0, game.Exceptions);
		}
	}

	[Fact]
	public void WeaponMenuGivesThePurseSwitchesClassAndStartsTheWorldMapAndPinchTestScales()
	{
		using (GameHarness game = new GameHarness(null, GamePlayer.FIRST_SCENE, "--scenes=" + GameHarness.Data("Editor")))
		{
			game.StartSession();
			PlayerData player = GameManager.GetCurrentPlayer();
			// Gold is read before WeaponMenu loads, because loading that scene grants exactly 500.
			int gold = player.GetItemCount(ItemType.Gold);
			game.Run("load PinchTest", "wait 3", "pinch 640 400 100 300");
			Assert.True(game.Logged("Pinching grow: 290"));
			// The logged growth value and the box's x scale must match.
			Assert.Equal(290f, GameObject.Find("PinchBox").transform.localScale.x);

			game.Run("load WeaponMenu", "wait 3");
			Assert.Equal(gold + 500, player.GetItemCount(ItemType.Gold));
			// At most five OK dialogs are dismissed, and the loop stops as soon as none is shown.
			for (int i = 0; i < 5 && game.Shows("OK"); i++)
			{
				game.Run("click OK", "wait 3");
			}
			game.Run("click button_large_up", "wait 3");
			// The class button switches to Warrior, and a WeaponData named "Scepter" ends up among
			// the equipped items.
			Assert.True(game.Shows("Warrior"));
			Assert.Contains(player.GetEquippedItems().Values, item => item is WeaponData && item._itemName == "Scepter");
			game.Run("click button_green_large_up");
			// Leaving for the world map may take up to 300 frames.
			Assert.True(game.WaitFor(() => Application.loadedLevelName == "WorldMapScene", 300));
			Assert.Equal(Vector3.one, player.transform.localScale);
			// The wizard's emptied feet slot is saved empty, so a load does not bring the boots back.
			GameManager.GetInstance().SaveGame();
			game.Wait(2);
			// An empty string, not a missing key, is what the saved feet slot holds.
			Assert.Equal("", PlayerPrefs.GetString("Player1_equipFeet"));
		}
	}
}
