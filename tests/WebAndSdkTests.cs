/*
 * Checks the web-facing and SDK helper types without any config setup: hydrobaseASP table
 * creation, saving, searching and binding to GridView controls, WareFormASP menu lookup by name,
 * the typed plugin collections, plugin settings folders, and the obsolete DataSetCollection. Table
 * tests create .hbt files in fresh temp folders and attach them into a DataSet. The table is keyed
 * by the file name without its extension, and the same path and a table index are then passed back
 * to the library. SDKBase paths and loaded plugins are static, so values set here remain for later
 * tests.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using Hydrobase;
using HydrobaseSDK;
using Xunit;

public class WebAndSdkTests
{
    /// <summary>
    /// A minimal concrete plugin that gives the collections distinct instances to hold; its members
    /// only return fixed values.
    /// </summary>
    class TestPlugin : GeneralPluginSDK
    {
        public override string HydroPluginKind { get { return "GeneralPlugin"; } }
        public override string Name { get { return "Test"; } }
        public override void MakeAction(PluginContent plugcontent, WareForms.WareForm tForm, object tobj, params string[] tparam) { }
        public override string GetHydroPluginVersion() { return "1"; }
        public override void Dispose() { }
    }

    [Fact]
    public void AspTableIsSavedSearchedAndSentToAGridView()
    {
        hydrobaseASP asp = new hydrobaseASP();
        string path = Path.Combine(TestFolder.Create(), "springs.hbt");
        // TableCreation is expected to return 1. The "_.id" column created here is the one later
        // swapped with name.
        Assert.Equal(1, asp.TableCreation(path, new[] { "_.id", "name" }, "Web"));
        DataSet set = new DataSet();
        asp.AttachDataBaseinDataSet(set, path);
        // The table is cleared first so that only the two added rows are present.
        set.Tables["springs"].Rows.Clear();
        set.Tables["springs"].Rows.Add("1", "Castalia");
        set.Tables["springs"].Rows.Add("2", "Arethusa");
        asp.SaveTable(set, path, 0, "Web");
        Assert.Equal(2, set.Tables["springs"].Rows.Count);
        // The set holds only one table, so index 5 gives -1.
        Assert.Equal(-1, asp.SaveTable(set, path, 5, "Web"));
        // The application name given at creation is read back from the file.
        Assert.Equal("Web", asp.FindApplicationInfo(path, 2));

        GridView grid = new GridView();
        // The two bound rows come from the file at path, not from the empty DataSet that is passed
        // in.
        Assert.Equal(1, asp.SendtoDataGrid(grid, new DataSet(), path, 0));
        Assert.Equal(2, grid.Rows.Count);

        DataSet found = new DataSet();
        asp.AttachDataBaseinDataSet(found, path);
        // Only Arethusa starts with "Are".
        Assert.Single(asp.SeatchStartsWith2(found, "name", "Are", "springs", 0));
        // The suffix search that returns rows needs no earlier search to have made the tmp folder.
        string tmp = Path.Combine(Path.GetDirectoryName(typeof(hydrobaseASP).Assembly.Location), System.Environment.UserName, "tmp");
        if (Directory.Exists(tmp)) Directory.Delete(tmp, true);
        Assert.Single(asp.SeatchEndsWith2(found, "name", "usa", "springs", 0));

        GridView grid2 = new GridView();
        // This variant binds the in-memory table, picked by its name, and reports 1.
        Assert.Equal(1, asp.SendtoDataGrid2(grid2, set, "springs", 0));
        Assert.Equal(2, grid2.Rows.Count);

        found = new DataSet();
        asp.AttachDataBaseinDataSet(found, path);
        GridView results = new GridView();
        // The search writes its results to an XML file in the user's tmp folder, beside the
        // library, named after the table and column, and binds the single match to the results
        // grid.
        asp.Search(found, "name", "Castalia", "springs", results, new DataSet(), 0);
        string library = Path.GetDirectoryName(typeof(hydrobaseASP).Assembly.Location);
        Assert.True(File.Exists(library + "\\" + System.Environment.UserName + "\\tmp\\springs__name apotelesmata.xml"));
        Assert.Equal(1, results.Rows.Count);
        Assert.Single(asp.Search2(found, "name", "Arethusa", "springs", 0));
        // The grid-bound searches are expected to leave the searched table's two rows in place.
        asp.SeatchStartsWith(found, "name", "Cas", "springs", new GridView(), new DataSet(), 0);
        asp.SeatchEndsWith(found, "name", "usa", "springs", new GridView(), new DataSet(), 0);
        Assert.Equal(2, found.Tables["springs"].Rows.Count);
        // An unknown table name gives null rather than an exception.
        Assert.Null(asp.Search2(found, "name", "Castalia", "lakes", 0));

        // Swapping the two columns moves name to position 0.
        asp.MovePositionBetweenTwoCollumns(found.Tables["springs"], "_.id", "name");
        Assert.Equal("name", found.Tables["springs"].Columns[0].ColumnName);
        DataTable names = new DataTable("names");
        // The copied name values keep the source row order.
        asp.MoveCelltoAnotherTable(found.Tables["springs"], names, "name");
        Assert.Equal(new[] { "Castalia", "Arethusa" }, names.Rows.Cast<DataRow>().Select(r => r["name"]));
        DataTable upgraded = new DataTable("springs");
        // The empty target table, of the same name, receives both source rows.
        asp.UpgradeDataBase(set.Tables["springs"], upgraded);
        Assert.Equal(2, upgraded.Rows.Count);
    }

    [Fact]
    public void WareFormAspFindsMenuItemsByName()
    {
        // Both finders return the item's position among its siblings, matched by Name.
        WareFormASP page = new WareFormASP();
        MenuStrip menu = new MenuStrip();
        menu.Items.Add(new ToolStripMenuItem("File") { Name = "file" });
        menu.Items.Add(new ToolStripMenuItem("Tools") { Name = "tools" });
        ContextMenuStrip context = new ContextMenuStrip();
        context.Items.Add(new ToolStripMenuItem("Copy") { Name = "copy" });
        context.Items.Add(new ToolStripMenuItem("Paste") { Name = "paste" });

        Assert.Equal(1, page.FindToolStripMenuItem("tools", menu));
        Assert.Equal(1, page.FindContextMenu("paste", context));
        // An unknown name is expected to give 0.
        Assert.Equal(0, page.FindContextMenu("missing", context));
        // The reported version is that of the assembly containing WareFormASP.
        Assert.Equal(typeof(WareFormASP).Assembly.GetName().Version.ToString(), page.GetWareFormsVersion());
    }

    [Fact]
    public void PluginCollectionsKeepTypedPlugins()
    {
        TestPlugin first = new TestPlugin(), second = new TestPlugin(), third = new TestPlugin();
        // Inserting at 0 shifts the other plugins along, so second ends up at index 2.
        PluginCollection plugins = new PluginCollection(new GeneralPluginSDK[] { first, second });
        plugins.Insert(0, third);
        Assert.Equal(new GeneralPluginSDK[] { third, first, second }, plugins.ToArray());
        Assert.Equal(2, plugins.IndexOf(second));
        plugins.Remove(first);
        Assert.False(plugins.Contains(first));
        // Building a collection from another one keeps the order.
        Assert.Equal(new GeneralPluginSDK[] { third, second }, new PluginCollection(plugins).Cast<GeneralPluginSDK>());
        // Stored in the static HBLoadedPlugins, so this collection stays visible after the test.
        SDKBase.HBLoadedPlugins = plugins;

        PluginCollectionASP web = new PluginCollectionASP();
        web.AddRange(new GeneralPluginSDK[] { first, second });
        // Inserting at 1 and then removing the same plugin leaves first and second in their
        // original order.
        web.Insert(1, third);
        Assert.Equal(1, web.IndexOf(third));
        web.Remove(third);
        GeneralPluginSDK[] copy = new GeneralPluginSDK[2];
        web.CopyTo(copy, 0);
        Assert.Equal(new GeneralPluginSDK[] { first, second }, copy);
        Assert.Equal(typeof(SDKBase).Assembly.GetName().Version.ToString(), new SDKBase().GetHydrobaseSDKversion());
    }

    [Fact]
    public void PluginSettingsFoldersAreCreatedUnderThePreferences()
    {
        string prefs = TestFolder.Create();
        // The preferences folder must be set first, because FindSettingsDir builds
        // PluginsSettingsDir beneath it and creates that folder.
        SDKBase.ApplicationPreferencesDir = prefs;
        pluginSettingsManager manager = new pluginSettingsManager();
        manager.FindSettingsDir();
        Assert.Equal(prefs + "\\" + pluginSettingsManager.PluginsFolder, SDKBase.PluginsSettingsDir);
        Assert.True(Directory.Exists(SDKBase.PluginsSettingsDir));

        // Each plugin gets a subfolder named after it inside the settings folder, created on
        // request.
        string plugin = manager.FindPluginSettingsDir("Pump");
        Assert.Equal(SDKBase.PluginsSettingsDir + "\\Pump", plugin);
        Assert.True(Directory.Exists(plugin));
    }

    [Fact]
    public void DataSetCollectionFindsSelectsAndRemovesByNameOrIndex()
    {
#pragma warning disable 612
        // The warning suppression covers only this obsolete constructor.
        DataSetCollection sets = new DataSetCollection();
#pragma warning restore 612
        DataSet rivers = new DataSet("rivers"), lakes = new DataSet("lakes");
        sets.Add(rivers);
        sets.Add(lakes);
        Assert.Equal(new[] { rivers, lakes }, sets.Cast<DataSet>());
        // IndexOf accepts either a DataSet name or the DataSet itself.
        Assert.Equal(1, sets.IndexOf("lakes"));
        Assert.Same(lakes, sets.SelectDataSet("lakes"));
        // SelectDataSet takes either a name or a zero-based index.
        Assert.Same(rivers, sets.SelectDataSet(0));
        sets.Remove(rivers);
        Assert.False(sets.Contains(rivers));
        Assert.Equal(0, sets.IndexOf(lakes));
        // After the removal, lakes moves to index 0, and a name that is gone gives -1.
        Assert.Equal(-1, sets.IndexOf("rivers"));
        sets.Clear();
        // A name lookup on the emptied collection returns null.
        Assert.Null(sets.SelectDataSet("lakes"));
    }
}
