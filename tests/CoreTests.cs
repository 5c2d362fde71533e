/*
 * Exercises the editor core with no plug-in window: the Options store, the plug-in list file, the
 * window manager's tab switching, and the SectFile and Xml helpers. OpenGame gives each test a
 * fresh game folder with the seed config and modules copied into the working directory. Tests that
 * start Root end with Uninit, which also restores the thread culture, and they check persistence
 * by initializing Root a second time or by reading the plug-in list after Uninit.
 */
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Editor;
using Editor.Configuration;
using Xunit;

/// <summary>
/// The editor shell: options, the plugin list, section and XML files, tab activation.
/// </summary>
public class CoreTests
{
    /// <summary>The game copy's bin gets the seed config and the plugin modules, as the real bin has.</summary>
    static void OpenGame()
    {
        TestGame.Open();
        // The same modules as the campaign tests copy, without campaigneditor.dll; File.Copy
        // throws if any is already there.
        foreach (string file in new[] { "editor.exe.config", "EditorLib.dll", "EditorLib.dll.config", "missioneditor.dll" })
            File.Copy(Path.Combine(TestGame.BinDir, file), file);
    }

    static void Uninit()
    {
        // Uninit runs before the culture is restored, since the culture read back is the one
        // recorded when Root started.
        Root.Instance.Uninit();
        Thread.CurrentThread.CurrentCulture = Root.Instance.InitialCurrentCulture;
    }

    [Fact]
    public void OptionsAreSavedAndReadBackByDottedName()
    {
        OpenGame();
        Root.Instance.Init(false);
        Options options = Root.Instance.Options;
        // The option object is changed in place; its new value is expected to be stored by Uninit
        // and read by the next Init.
        options.GetIntOption("Core.Test.Count", 1).Value = 5;
        options.GetOptionDotted("Core.Test.Names", typeof(string[]), new[] { "a" }).SetValueChecked(new[] { "x", "y" }, true);
        // A missing name gives the default 7, and the check at the reload shows that reading with
        // false did not add the option.
        Assert.Equal(7, options.GetOptionDottedValue("Core.Test.Missing", 7, false));
        Uninit();

        Root.Instance.Init(false);
        options = Root.Instance.Options;
        // After Init the options culture is en-US.
        Assert.Equal("en-US", options.Culture.Name);
        // Dotted names are looked up ignoring case: core.test.count finds Core.Test.Count and
        // gives the stored 5.
        Assert.Equal(5, options.GetOptionDottedValue("core.test.count", 0, false));
        Assert.Equal(new[] { "x", "y" }, options.GetOptionDottedValue("Core.Test.Names", null, false));
        Assert.Null(options.GetCategoryDotted("Core.Test", false).GetOption("Missing"));
        // Options just read from disk are not marked modified.
        Assert.False(options.Modified);
        Uninit();
    }

    class TestPlugin : Plugin
    {
        /// <summary>
        /// Each instance has its own menu, so the main window's menu shows which plug-in is active;
        /// the counters record activation calls.
        /// </summary>
        public MainMenu Menu = new MainMenu();
        public int Activated, Deactivated;
        public override Menu GetMenu() { return Menu; }
        /// <summary>
        /// base is called first so the window manager's own activation work still runs.
        /// </summary>
        public override void OnActivatePluginWindow() { base.OnActivatePluginWindow(); Activated++; }
        public override void OnDeactivatePluginWindow() { Deactivated++; }
    }

    [Fact]
    public void PluginListIsReadAndRewrittenInLoadOrder()
    {
        OpenGame();
        string list = Root.PluginsConfigFileName;
        Directory.CreateDirectory("settings");
        // Three entries: the mission editor switched off, a module that cannot be found, and the
        // Output plug-in from EditorLib.dll.
        File.WriteAllText(list, "<plugins>" +
            "<plugin module=\"missioneditor.dll\" class=\"MissionEditor.MissionEditorPlugin\" load=\"False\"/>" +
            "<plugin module=\"x.dll\" class=\"Missing.Plugin\" load=\"True\"/>" +
            "<plugin module=\"EditorLib.dll\" class=\"Editor.Plugins.Output.OutputPlugin\" load=\"True\"/>" +
            "</plugins>");
        Root.Instance.Init(true);
        PluginManager plugins = (PluginManager)Root.Instance.PluginManager;
        plugins.LoadPlugins(list);
        // Only Output is loaded: the switched-off entry and the missing module are not counted.
        Assert.Equal(1, plugins.GetCount());
        Assert.Equal("Output", plugins.GetPlugin(0).Info.Name);
        Assert.Equal("EditorLib.dll", plugins.GetPlugin(0).Info.FileName);
        Root.Instance.WindowManager.GetMainWindow().Dispose();
        Uninit();

        // After Uninit the list is rewritten with two entries in the original order: the missing
        // module is dropped and the switched-off entry keeps load False.
        XmlNodeList nodes = Editor.Xml.Xml.GetXmlNodeList(list, "plugins", "plugin");
        Assert.Equal(2, nodes.Count);
        Assert.Equal("MissionEditor.MissionEditorPlugin", nodes[0].Attributes["class"].Value);
        Assert.Equal("False", nodes[0].Attributes["load"].Value);
        Assert.Equal("Editor.Plugins.Output.OutputPlugin", nodes[1].Attributes["class"].Value);
    }

    [Fact]
    public void WindowManagerActivatesPluginTab()
    {
        OpenGame();
        Root.Instance.Init(true);
        IWindowManager windows = Root.Instance.WindowManager;
        TestPlugin one = new TestPlugin(), two = new TestPlugin();
        Control tabOne = windows.NewWindow(), tabTwo = windows.NewWindow();
        // The Tag of a tab holds its plug-in, which the window manager asks for a menu and
        // notifies on activation.
        tabOne.Tag = one; tabOne.Text = "One"; tabOne.Controls.Add(new Label());
        tabTwo.Tag = two; tabTwo.Text = "Two"; tabTwo.Controls.Add(new Label());
        Form main = windows.GetMainWindow();
        main.Show();

        // Activating a control inside a tab activates the tab itself.
        windows.ActivateWindow(tabTwo.Controls[0]);
        Assert.Same(tabTwo, windows.GetActiveWindow());
        // The form takes the tab's text as its title and the plug-in's menu, and the plug-in is
        // activated once.
        Assert.Equal("Two", main.Text);
        Assert.Same(two.Menu, main.Menu);
        Assert.Equal(1, two.Activated);

        // ActivateWindow returns the tab that was active before, and the one left is deactivated
        // once.
        Assert.Same(tabTwo, windows.ActivateWindow(tabOne));
        Assert.Same(one.Menu, main.Menu);
        Assert.Equal(1, two.Deactivated);
        main.Dispose();
        Uninit();

        // A single tab's content goes onto the form, and the tab can still be activated again.
        Root.Instance.Init(true);
        windows = Root.Instance.WindowManager;
        tabOne = windows.NewWindow();
        tabOne.Tag = one;
        tabOne.Controls.Add(new Label());
        windows.ActivateWindow(tabOne);
        // Activating the only tab again returns that same tab as the one previously active.
        Assert.Same(tabOne, windows.ActivateWindow(tabOne));
        windows.GetMainWindow().Dispose();
        Uninit();
    }

    [Fact]
    public void SectionFileIsReadAndWritten()
    {
        OpenGame();
        // The file has a comment line, a value with extra spaces and a trailing comment, a key
        // without a value, and a blank line between sections.
        File.WriteAllText("test.ini", "; comment\n[Main]\nName  Tiger ; note\nAlone\n\n[Other]\nSpeed 40\n");
        Editor.SectFile.SectFile file = new Editor.SectFile.SectFile();
        // The comment symbol must be registered before loading, or the comment text would be read
        // as data.
        file.AddOneLineCommentSymbol(";");
        Assert.True(file.LoadFromFile("test.ini"));
        // Name gives Tiger: the spaces separate key and value, and the trailing ; note is dropped.
        Assert.Equal("Tiger", file.Data.GetSection("Main").GetValue("Name", null));
        // A key with no value yields the default passed in, here null.
        Assert.Null(file.Data.GetSection("Main").GetValue("Alone", null));
        file.Data.GetSection("Other").AddValue("Armor", "80");
        Assert.True(file.Write("out.ini"));

        Editor.SectFile.SectFile back = new Editor.SectFile.SectFile("out.ini");
        Assert.Equal("40", back.Data.GetSection("Other").GetValue("Speed", null));
        Assert.Equal("80", back.Data.GetSection("Other").GetValue("Armor", null));
        // A missing file makes LoadFromFile return false rather than throw.
        Assert.False(new Editor.SectFile.SectFile().LoadFromFile("missing.ini"));
    }

    [Fact]
    public void XmlHelpersWriteAndReadDocuments()
    {
        OpenGame();
        XmlDocument doc = new XmlDocument();
        XmlElement root = Editor.Xml.Xml.CreateNode(doc, "root");
        foreach (string name in new[] { "a", "b" })
        {
            XmlElement item = Editor.Xml.Xml.CreateNode(root, "item");
            Editor.Xml.Xml.AppendAttribute(item, "name", name);
            Editor.Xml.Xml.AppendNode(item, "size", 3);
        }
        Editor.Xml.Xml.WriteXmlDocument(doc, "doc.xml");
        // 0xEF is the first byte of the UTF-8 byte order mark, so the file must be written without
        // one.
        Assert.NotEqual(0xEF, File.ReadAllBytes("doc.xml")[0]);

        XmlNodeList items = Editor.Xml.Xml.GetXmlNodeList("doc.xml", "root", "item");
        Assert.Equal(2, items.Count);
        Assert.Equal("b", Editor.Xml.Xml.GetAttrValue(items[1], "name", null));
        // The child size is found by the name SIZE, ignoring case, and converted to the int type
        // of the default.
        Assert.Equal(3, Editor.Xml.Xml.GetValue(items[0], "SIZE", 0));
        // Both a missing file and malformed XML give null rather than an exception.
        Assert.Null(Editor.Xml.Xml.ReadXmlDocument("missing.xml"));
        File.WriteAllText("bad.xml", "<root>");
        Assert.Null(Editor.Xml.Xml.ReadXmlDocument("bad.xml"));
    }
}
