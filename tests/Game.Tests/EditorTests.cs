// The level editor and the cutscene editor, started as the designer starts them: the Editor object activated,
// then its immediate-mode GUI pressed and typed into, and the mouse on the level's objects. The levels are saved as
// L41 (past the forty shipped levels, a name that the game gives no special part) and the file goes again at the end.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

public class EditorTests
{
	/// <summary>
	/// Deleted in each test's finally, so a failing test leaves no L41 behind for the next run.
	/// </summary>
	static readonly string Saved = Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets", "Levels", "L41.xml");

	// the editor's tool toggles are statics: each test starts with them off, as a fresh start of the game has them
	public EditorTests() { EditorController.EditWayPoints = EditorController.EditBuildings = EditorController.EditDecors = false; }

	static string[] Rows(XDocument level, string element)
	{
		// One row per element: its attributes in document order as "name=value", joined by spaces;
		// an element without attributes gives "".
		return level.Descendants(element).Select(e => string.Join(" ", e.Attributes().Select(a => a.Name + "=" + a.Value))).ToArray();
	}

	// The editor opened from the menu, with a shipped level loaded by its name and its clock started.
	static Session Editing(string level)
	{
		var s = Session.AtMap();
		s.Do("activate Editor\nguitext 0 " + level + "\ngui Load\nwait 2\nclick UI/root/pause/collider\nwait 1");
		return s;
	}

	[Fact]
	public void ALevelBuiltInTheEditorIsSavedAndLoadedBackEqual()
	{
		var s = Session.AtMenu();
		try
		{
			// name, background (tab 0), start values and caps (tab 1)
			s.Do("activate Editor\nguitext 0 L41\ngui Level03");
			// Fields 1, 2 and 3 become tree 5, treemax 20 and food 3; the file lists them in its
			// own order, tree, food, treemax.
			s.Do("gui #1\nguitext 1 5\nguitext 2 20\nguitext 3 3\ngui Установить как текущие");
			// waypoints (tab 2): two by F at the cursor, one by the button dragged into place; each of the outer ones
			// dragged onto the middle one and held there a second; the middle one made the exit in its parameters
			s.Do("gui #2\ngui редактировать точки\nmouse 483 384\nkey F\nmouse 783 384\nkey F\ngui добавить");
			// The cursor maps to level units as ((x - 683) * 2, (y - 384) * 2), with y not
			// flipped: 483,384 is -400,0; 783,384 is 200,0; 783,584 is 200,400.
			s.Do("down Level/WayPoints/wp(Clone)#2/collider\nmouse 783 584\nup");
			// The wait of 1.2 s is just over the second the hold needs; moving back before the
			// release leaves the waypoint where it was.
			s.Do("mouse 483 384\ndown Level/WayPoints/wp(Clone)#0/collider\nmouse 783 384\nwait 1.2\nmouse 483 384\nup");
			s.Do("mouse 783 584\ndown Level/WayPoints/wp(Clone)#2/collider\nmouse 783 384\nwait 1.2\nmouse 783 584\nup");
			s.Do("down Level/WayPoints/wp(Clone)#1/collider\nup\ngui Точка выхода");
			// buildings (tab 3) dragged onto the waypoints; the town hall's level set in its parameters; a goal for the tree
			s.Do("gui #3\ngui редактировать постройки\ngui main\nmouse 683 384");
			s.Do("down Level/Buildings/mainbuilding(Clone)/_colliders/c0\nmouse 483 384\nup\nguislider 1 1");
			s.Do("gui tree\nmouse 683 384\ndown Level/Buildings/tree(Clone)/_colliders/c0\nmouse 783 584\nup");
			Assert.Contains("Параметры (ресурсы или блокеры)", Engine.GuiLabels);
			s.Do("gui + RTree\nguitext 2 DELETE\nguitext 3 Task.L41.1");
			// a decor (tab 4) from the first pack, dragged and scaled
			s.Do("gui #4\ngui редактировать декор\ngui 1\ngui decorfire\nmouse 683 384");
			s.Do("down Level/Decors/decorfire(Clone)\nmouse 583 484\nup\nguislider 2 1.5");
			// time limits, stars and a speed bonus (tab 5)
			s.Do("gui #5\nguitext 1 400\nguitext 2 350\nguitext 4 45\nguitext 6 60\nguitext 7 30\ngui #6\nguislider 1 30");
			s.Do("gui Save");

			var level = XDocument.Load(Saved);
			Assert.Equal("Level03", level.Root.Element("backgroundimage").Attribute("filename").Value);
			Assert.Equal(new[] { "name=tree amount=5", "name=food amount=3", "name=treemax amount=20" },
				Rows(level, "resource").Where(r => !r.EndsWith("amount=0")));
			Assert.Equal(new[] { "x=-400 y=0 index=0", "x=200 y=0 index=1 exit=", "x=200 y=400 index=2" }, Rows(level, "waypoint"));
			// wp0 links to 1, wp1 to 0 and 2, and wp2 to 1: each link is kept on both of its
			// waypoints.
			Assert.Equal(new[] { "1", "0", "2", "1" }, level.Descendants("connected").Select(c => c.Attribute("index").Value));
			Assert.Equal(new[] { "type=main level=1 x=-400 y=0 connectedTo=0", "type=tree level=0 x=200 y=400 connectedTo=2" },
				Rows(level, "building"));
			// Dragged from 683,384 to 583,484, that is -200,200 by the mapping above.
			Assert.Equal(new[] { "collection=Decors name=decorfire x=-200 y=200 scale=1.5" }, Rows(level, "decoration"));
			Assert.Equal(new[] { "limit=400 limitpro=350 bonuslimit=45 stars3=60 stars2=30" }, Rows(level, "timers"));
			Assert.Equal(new[] { "type=speed pos=30" }, Rows(level, "bonus"));
			Assert.Equal(new[] { "building=RTree condition=DELETE text=Task.L41.1" }, Rows(level, "task"));

			// a change, then Load: the saved level comes back as it was
			string saved = File.ReadAllText(Saved);
			// Load drops the unsaved edit, so the second save must write the first file's text
			// exactly.
			s.Do("guitext 6 99\ngui Load\nwait 2\ngui Save");
			Assert.Equal(saved, File.ReadAllText(Saved));
			Assert.Equal(3, WayPointsController.instance.WayPoints.Length);
			Assert.NotNull(Session.At("Level/Decors/decorfire(Clone)"));
		}
		finally { File.Delete(Saved); }
	}

	[Fact]
	public void ACinemationAddedInTheCutsceneEditorIsPlayedAndSavedWithTheLevel()
	{
		var s = Editing("L07");
		try
		{
			// saved under another name; a new cinemation named "start", ten seconds long
			s.Do("guitext 0 L41\ngui +\nguitext 0 start\nguitext 1 10");
			s.Do("gui Fade\nguitext 2 1\nguitext 3 2\ngui добавить");
			s.Do("gui Диалог\nguitext 2 3\nguitext 3 Dialog.L07.1\ngui авто.переключение\ngui добавить");
			s.Do("gui Камера\nguitext 2 5\nguitext 3 2\nguitext 5 1.5\nguitext 8 100\nguitext 9 -50\ngui добавить");
			s.Do("gui Юнит\nguitext 2 7\ngui Работник\ngui идти\nguitext 3 1\nguitext 4 2\ngui добавить");
			// the dialogue (the second event on the timeline) moved up
			s.Do("gui .#1\ngui up");
			s.Do("gui Play\nwait 1");
			Assert.True(CinemaController.instance.IsPlaying);
			s.Do("gui Pause\nwait 1");
			Assert.False(CinemaController.instance.IsPlaying);
			Assert.Contains("Continue", Engine.GuiLabels.TakeWhile(l => l != "Редактор"));
			s.Do("gui Continue\ngui Stop\nwait 2");
			Assert.Contains("Play", Engine.GuiLabels);
			s.Do("gui Save");

			var level = XDocument.Load(Saved);
			Assert.Equal(new[] { "name=start length=10" }, Rows(level, "cinemation"));
			Assert.Equal(new[] {
				"type=dialogue start=3 text=Dialog.L07.1 autoSwitch=1",
				"type=fade",
				"type=cameraMove start=5 length=2 startP=0,0 endP=100,-50 scale=1,1.5",
				"type=unitMove start=7 unitType=worker animType=go startWP=1 endWP=2" }, Rows(level, "event"));
			// The 13 waypoints of L07 are saved along with the new cinemation.
			Assert.Equal(13, Rows(level, "waypoint").Length);
		}
		finally { File.Delete(Saved); }
	}

	[Fact]
	public void ContinueLeavesTheEditorAndPlaysTheEditedLevel()
	{
		var s = Editing("L07");
		// Field 1 sets the trees to 6; gathering the tree adds 2, to the 8 checked below.
		s.Do("gui #1\nguitext 1 6\ngui Установить как текущие\ngui Continue\nwait 1");
		Assert.False(Session.At("Editor").activeSelf);
		Assert.False(EditorController.EditMode);
		Assert.DoesNotContain("Редактор", Engine.GuiLabels);
		Assert.Equal("6", Session.Text("UI/root/resources_panel/back/tree/num"));
		s.Do("click Level/Buildings/tree(Clone)/_colliders/c0\nwait 8");
		Assert.Equal("8", Session.Text("UI/root/resources_panel/back/tree/num"));
		Assert.Null(Session.At("Level/Buildings/tree(Clone)"));
	}

	[Fact]
	public void DraggingAConnectedWaypointOntoItsNeighbourDisconnectsThemAndDeleteRemovesWhatIsDragged()
	{
		var s = Editing("L07");
		// This is the array taken before the edits, so points[12] below is the waypoint that gets
		// deleted.
		var points = WayPointsController.instance.WayPoints;
		// Holding an already connected waypoint on its neighbour disconnects the two instead of
		// connecting them.
		s.Do("gui #2\ngui редактировать точки\nmouse 983 424\ndown Level/WayPoints/wp(Clone)#4/collider\nmouse 833 424\nwait 1.2\nmouse 983 424\nup");
		Assert.False(WayPointsController.instance.Connected(points[3], points[4]));
		// Delete pressed while dragging removes the dragged waypoint: 13 waypoints become 12.
		s.Do("mouse 833 594\ndown Level/WayPoints/wp(Clone)#12/collider\nmouse 853 594\nkey Delete\nup");
		Assert.Equal(12, WayPointsController.instance.WayPoints.Length);
		Assert.DoesNotContain(points[12], points[3].ConnectedWayPoints);
		s.Do("gui #3\ngui редактировать постройки\nmouse 833 204\ndown Level/Buildings/crystall(Clone)/_colliders/c0\nmouse 853 204\nkey Delete\nup");
		Assert.Equal(7, BuildingsController.instance.Buildings.Length);
		// Removing a task leaves one, whose building is checked to be Well.
		s.Do("gui -#1");
		Assert.Equal(1, Tasks.instance.GetTasksCount());
		Assert.Equal("Well", Tasks.instance.GetTask(0).building);
	}
}
