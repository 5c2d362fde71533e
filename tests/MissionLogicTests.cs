/*
 * Runs the mission editor's model and map logic without its window, on the sp_test mission:
 * trigger parsing, renaming and saving, mouse drags on a MissionMapEditor, and inserting and
 * removing through the selection. OpenSpTest opens a fresh game copy each time and resets the
 * Selection singleton, whose objects and mode would otherwise carry over between tests. Drag plays
 * a user's drag by calling OnMouseDown, OnMouseMove and OnMouseUp, with the cursor and held button
 * set through HoldMouse because OnMouseMove reads them itself. Positions go through
 * GetWinFromWorld and GetWorldFromWin, so assertions are in world units.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Editor;
using Editor.GameObjects;
using MissionEditor.EditorLogic;
using MissionEditor.Forms.Render;
using MissionEditor.Objects;
using MissionEditor.TriggerEditor;
using MissionEditor.TriggerEditor.Parser;
using Xunit;

/// <summary>
/// The mission editor's logic without its window: trigger documents, the map editor's mouse
/// handling and the selection.
/// </summary>
public class MissionLogicTests
{
    /// <summary>Opens sp_test from a fresh copy of the game as the editor's current mission.</summary>
    static Mission OpenSpTest()
    {
        TestGame.Open();
        // Root is started once per process; a null CmdEnv means Init has not run yet.
        if (Root.Instance.CmdEnv == null)
            Root.Instance.Init(false);
        // Empties the selection and restores unit mode and default options before each test.
        Selection.Instance.ClearAll();
        Selection.Instance.EditMode = EditMode.Units;
        Selection.Instance.Options = Selection.DefaultOptions;
        // MissionSDI.OpenMission makes the mission current, and MissionSDI.Mission is read back
        // from it.
        MissionSDI.OpenMission(Path.Combine(ACDataRequests.MissionsFullPath, "singlemissions", "sp_test", "Mission.xml"));
        return MissionSDI.Mission;
    }

    static TriggerStatement[] Statements(Trigger trigger)
    {
        var result = new System.Collections.Generic.List<TriggerStatement>();
        // Only the trigger's top-level elements are looked at; statements nested deeper are not
        // collected.
        foreach (ISyntaxConstruct element in trigger.SyntaxTree.Elements)
            if (element is TriggerStatement)
                result.Add((TriggerStatement)element);
        return result.ToArray();
    }

    /// <summary>
    /// Depth-first: each child is checked before its own descendants, and earlier siblings'
    /// subtrees before later siblings; null when the tree has no SyntaxError.
    /// </summary>
    static SyntaxError FirstError(ISyntaxConstruct element)
    {
        foreach (ISyntaxConstruct child in element.Elements)
        {
            if (child is SyntaxError)
                return (SyntaxError)child;
            SyntaxError error = FirstError(child);
            if (error != null)
                return error;
        }
        return null;
    }

    [Fact]
    public void TheStatementsOfAnOpenedMissionsTriggerNameTheTriggersTheyRun()
    {
        TriggerDoc doc = OpenSpTest().TriggerDoc;

        TriggerStatement[] statements = Statements(doc.TriggerInit);

        Assert.Single(statements);
        Assert.Equal("RunTrigger", statements[0].Text);
        // The statement's parameter is resolved to the Trigger object itself, not only its name.
        Assert.Same(doc.GetTrigger("attack"), statements[0].ParamTrigger);
    }

    [Fact]
    public void StatementsWrittenWithoutSpacesEachKeepTheirOwnTriggerName()
    {
        TriggerDoc doc = OpenSpTest().TriggerDoc;
        // defend is added first, so every name in the text below refers to an existing trigger.
        doc.AddNewTrigger("defend");

        // Written with no spaces, each statement must still end its trigger name at the closing
        // parenthesis or comma.
        doc.TriggerInit.Text = "RunTrigger(attack)\nCallTrigger(defend)\nDestroyTriggerInstance(attack,first)";

        TriggerStatement[] statements = Statements(doc.TriggerInit);
        Assert.Equal(3, statements.Length);
        Assert.Equal("attack", statements[0].TriggerName);
        Assert.Equal("defend", statements[1].TriggerName);
        Assert.Equal("attack", statements[2].TriggerName);
    }

    [Fact]
    public void AStatementWithoutItsTriggerNameReportsASyntaxError()
    {
        TriggerDoc doc = OpenSpTest().TriggerDoc;

        doc.TriggerInit.Text = "Halt\nRunTrigger(";

        TriggerStatement statement = Statements(doc.TriggerInit)[0];
        SyntaxError error = FirstError(statement);
        Assert.NotNull(error);
        Assert.Equal("missing TriggerName", error.Text);
        // The text is 16 characters long, so the expected index 15 is the open parenthesis, after
        // which the name is missing.
        Assert.Equal("Halt\nRunTrigger(".Length - 1, error.Index);
        Assert.Null(statement.ParamTrigger);
    }

    [Fact]
    public void RenamingATriggerRewritesTheStatementsThatNameIt()
    {
        TriggerDoc doc = OpenSpTest().TriggerDoc;

        // Setting Name renames the trigger and rewrites the init trigger's text to the new name.
        doc.GetTrigger("attack").Name = "assault";

        Assert.Null(doc.GetTrigger("attack"));
        Assert.Contains("assault", doc.TriggerInit.Text);
        Assert.Same(doc.GetTrigger("assault"), Statements(doc.TriggerInit)[0].ParamTrigger);
        // Names are unique ignoring case: the next free one is numbered.
        Assert.Equal("ASSAULT_1", doc.GetUniqueTriggerName("ASSAULT"));
    }

    [Fact]
    public void TriggersAndTheirDiagramAreSavedAndReadBack()
    {
        Mission mission = OpenSpTest();
        TriggerDoc doc = mission.TriggerDoc;
        Trigger defend = doc.AddNewTrigger("defend");
        defend.Text = "CallTrigger(attack)\nHalt";
        // The node is moved and the diagram marked modified so Save writes the new position.
        doc.TriggerDiagramm.GetNode(defend).Rect = new RectangleF(300, 20, 100, 40);
        doc.TriggerDiagramm.Modified = true;

        doc.Save();
        // A new document on the same mission reads what Save wrote, so the comparisons are against
        // the file.
        TriggerDoc reloaded = new TriggerDoc(mission);
        reloaded.Open(doc.FileName);

        Trigger reread = reloaded.GetTrigger("defend");
        Assert.Equal("CallTrigger(attack)\nHalt", reread.Text);
        Assert.Same(reloaded.GetTrigger("attack"), Statements(reread)[0].ParamTrigger);
        // An open diagram view may have shifted the nodes; they are read back as they were saved.
        Assert.Equal(doc.TriggerDiagramm.GetNode(defend).Rect, reloaded.TriggerDiagramm.GetNode(reread).Rect);
        Assert.Equal(doc.TriggerDiagramm.GetNode(doc.GetTrigger("attack")).Rect,
            reloaded.TriggerDiagramm.GetNode(reloaded.GetTrigger("attack")).Rect);
    }

    /// <summary>
    /// The map editor reads the held button and the cursor from the windowing system; the test
    /// puts the cursor on the given window point and sets the held button, as the windowing
    /// system would while the user drags.
    /// </summary>
    static void HoldMouse(Control view, MouseButtons buttons, Point client)
    {
        // Cursor.Position takes screen coordinates, so the window point is converted first.
        Cursor.Position = view.PointToScreen(client);
        // Sets the private static MouseState field of the X11 driver of System.Windows.Forms by
        // reflection; if that type is absent, GetType returns null and the call throws.
        typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
            .GetField("MouseState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, buttons);
    }

    /// <summary>A map editor on a 320 by 240 view, showing about 200 world units around (x, y).</summary>
    static MissionMapEditor CreateMapEditor(Mission mission, float x, float y, out DirectXWindowControl view)
    {
        view = new DirectXWindowControl(true);
        view.Size = new Size(320, 240);
        view.OnMapChanged(mission);
        // The editor is built on a view that already knows the mission, then told of the mission
        // and given its initial zoom.
        MissionMapEditor editor = new MissionMapEditor(view);
        editor.OnMissionChanged();
        editor.InitZoomView();
        editor.ZoomView(0.1f, PointF.Empty);
        // Centres the view on x: the left edge lies half the region's width left of it.
        editor.ViewRegion.X = x - editor.ViewRegion.Width / 2;
        // Region y runs opposite to world y, so the centre is TexHeight minus y; this is why
        // dragging upward on screen raises a unit's world y.
        editor.ViewRegion.Y = view.TexHeight - y - editor.ViewRegion.Height / 2;
        // Applies the changed region so window and world coordinates map through it.
        editor.UpdateViewRect(false);
        return editor;
    }

    static Point ToWin(MissionMapEditor editor, float x, float y)
    {
        PointF win = editor.GetWinFromWorld(x, y);
        // Rounded to the nearest pixel, so a window x of 12.6 becomes 13.
        return new Point((int)Math.Round(win.X), (int)Math.Round(win.Y));
    }

    static void Drag(MissionMapEditor editor, Control view, Point from, Point to)
    {
        bool redraw = false;
        // The real cursor position is saved so it can be put back after the drag.
        Point cursor = Cursor.Position;
        editor.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
        try
        {
            HoldMouse(view, MouseButtons.Left, to);
            // OnMouseMove takes no coordinates; it reads the cursor and held button set just
            // before.
            editor.OnMouseMove(ref redraw);
        }
        finally
        {
            // Runs even if OnMouseMove throws, so no held button or moved cursor is left for later
            // tests.
            HoldMouse(view, MouseButtons.None, view.PointToClient(cursor));
        }
        // The button is released at the target point, ending the drag.
        editor.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0), ref redraw);
    }

    [Fact]
    public void ClickingAUnitOnTheMapSelectsItAndDraggingMovesIt()
    {
        Mission mission = OpenSpTest();
        DirectXWindowControl view;
        MissionMapEditor editor = CreateMapEditor(mission, 1000, 400, out view);
        MissionUnit unit = mission.GetUnit("panzer");
        // A free place, so nothing else lies under the cursor.
        unit.Point.Value = new PointF(1000, 400);
        Point from = ToWin(editor, 1000, 400);
        // 30 pixels right and 15 up on the screen.
        Point to = new Point(from.X + 30, from.Y - 15);

        Drag(editor, view, from, to);

        Assert.True(Selection.Instance.Contains(unit));
        Assert.True(unit.IsSelected());
        // The expected move is the world distance between the two pixel points, since rounding to
        // pixels keeps it from matching a fixed number of world units.
        PointF expected = editor.GetWorldFromWin(to.X, to.Y);
        PointF offset = editor.GetWorldFromWin(from.X, from.Y);
        Assert.Equal(1000 + expected.X - offset.X, unit.Point.X, 2);
        Assert.Equal(400 + expected.Y - offset.Y, unit.Point.Y, 2);
        Assert.True(unit.Point.Y > 400);
        Assert.True(mission.Modified);
    }

    [Fact]
    public void DraggingTheFormationHandleMovesAllSelectedObjectsTogether()
    {
        Mission mission = OpenSpTest();
        DirectXWindowControl view;
        MissionMapEditor editor = CreateMapEditor(mission, 1010, 400, out view);
        MissionUnit unit = mission.GetUnit("panzer");
        MissionPoint point = mission.Points.GetPoint("Point_1");
        unit.Point.Value = new PointF(1000, 400);
        point.Value = new PointF(1020, 400);
        Selection.Instance.Add(unit);
        Selection.Instance.Add(point);
        // The formation handle is a point of the whole selection; dragging it moves every selected
        // object.
        PointF handle = Selection.Instance.Formation.GetWorldPoint();
        Point from = ToWin(editor, handle.X, handle.Y);

        Drag(editor, view, from, new Point(from.X + 20, from.Y + 10));

        Assert.Same(Selection.Instance.Formation, Selection.Instance.DragObject);
        // 20 pixels right and 10 down on the screen raise x and lower world y; the 20-unit gap
        // between the two objects stays.
        Assert.True(unit.Point.X > 1000 && unit.Point.Y < 400, unit.Point.ToString());
        Assert.Equal(20, point.X - unit.Point.X, 2);
        Assert.Equal(0, point.Y - unit.Point.Y, 2);
    }

    [Fact]
    public void DraggingARectsLeftBorderInRectModeResizesItAndKeepsTheRightBorder()
    {
        Mission mission = OpenSpTest();
        DirectXWindowControl view;
        MissionMapEditor editor = CreateMapEditor(mission, 650, 650, out view);
        Selection.Instance.EditMode = EditMode.Rects;
        MissionRect rect = mission.GetRectByName("Rect_1");
        // The asserts imply Rect_1 spans x 600 to 700 and y 600 to 700; the drag starts on its
        // left border.
        Point from = ToWin(editor, 600, 650);

        // 30 pixels to the left moves the left border below 595 while the right border stays at
        // 700 and y and height are unchanged.
        Drag(editor, view, from, new Point(from.X - 30, from.Y));

        Assert.Same(rect, Selection.Instance.First);
        Assert.True(rect.X < 595, "the left border moved left: " + rect.X);
        Assert.Equal(700, rect.X + rect.Width, 2);
        Assert.Equal(600, rect.Y);
        Assert.Equal(100, rect.Height);
    }

    [Fact]
    public void DraggingTheLeftBorderPastTheRightOneMirrorsTheRect()
    {
        Mission mission = OpenSpTest();
        DirectXWindowControl view;
        MissionMapEditor editor = CreateMapEditor(mission, 675, 650, out view);
        Selection.Instance.EditMode = EditMode.Rects;
        MissionRect rect = mission.GetRectByName("Rect_1");
        Point from = ToWin(editor, 600, 650);
        // Dragging the left border from 600 to 750 passes the right border at 700: the old right
        // border becomes the left one and the new right border lies where the mouse was released.
        Point to = ToWin(editor, 750, 650);

        Drag(editor, view, from, to);

        Assert.Equal(700, rect.X, 2);
        Assert.Equal(editor.GetWorldFromWin(to.X, to.Y).X, rect.X + rect.Width, 2);
    }

    [Fact]
    public void TheUnitToInsertGoesIntoTheGroupOfTheFirstSelectedObjectInUnitMode()
    {
        Mission mission = OpenSpTest();
        MissionUnit panzer = mission.GetUnit("panzer");
        MissionGroup group = panzer.OwnerGroup;
        int count = group.Units.Count;
        // A clone of panzer is the unit waiting to be inserted.
        Selection.Instance.UnitToInsert = panzer.Clone(mission);

        // With nothing selected there is no group to take the unit.
        Assert.Equal(Selection.UNIT_TO_INSERT_RESULT.ERR_NO_GROUP_TO_INSERT, Selection.Instance.InsertUnitToInsert(false, mission));
        Selection.Instance.Add(panzer);
        // With panzer selected in unit mode the clone joins panzer's group, adding one unit.
        Assert.Equal(Selection.UNIT_TO_INSERT_RESULT.OK, Selection.Instance.InsertUnitToInsert(false, mission));
        Assert.Equal(count + 1, group.Units.Count);
        Selection.Instance.EditMode = EditMode.Rects;
        // In rect mode the insert is refused and the group keeps its count.
        Assert.Equal(Selection.UNIT_TO_INSERT_RESULT.ERR_BAD_MODE, Selection.Instance.InsertUnitToInsert(false, mission));
        Assert.Equal(count + 1, group.Units.Count);
        // The army composition takes the unit in any mode.
        Assert.Equal(Selection.UNIT_TO_INSERT_RESULT.OK, Selection.Instance.InsertUnitToInsert(true, mission));
        // A group holding a tractor and the unit it tows is removed whole.
        MissionArmy army = group.Army;
        // The group's first unit is set to tow its second before the group is removed.
        group.Units[0].SetUnitToAttach(group.Units[1]);
        group.Remove();
        Assert.DoesNotContain(group, army.Groups.Cast<MissionGroup>());
    }

    [Fact]
    public void RemoveSelectedDeletesEveryObjectOfTheSelection()
    {
        Mission mission = OpenSpTest();
        MissionRect rect = mission.GetRectByName("Rect_1");
        MissionPoint point = mission.Points.GetPoint("Point_1");
        Selection.Instance.Add(rect);
        Selection.Instance.Add(point);

        // Remove Selected is expected as the first item of the selection's context menu.
        MenuItem removeSelected = Selection.Instance.GetContextMenu().MenuItems[0];
        Assert.Equal("Remove Selected", removeSelected.Text);
        removeSelected.PerformClick();

        // Both objects are gone from the mission, the selection is emptied and the mission is
        // marked modified.
        Assert.Null(mission.GetRectByName("Rect_1"));
        Assert.Null(mission.Points.GetPoint("Point_1"));
        Assert.True(Selection.Instance.IsEmpty());
        Assert.True(mission.Modified);
    }
}
