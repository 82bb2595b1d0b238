/*
 * Tests hydrobaseADO on .hbt table files. It covers creation with captions and a primary key taken
 * from the column names, loading through several attach overloads, saving with optional sorting,
 * and searching by equal, starts-with and ends-with matches. It also covers showing tables in a
 * DataGridView, moving and merging columns, and table version tracking. Each test builds its own
 * rivers file in a fresh folder through CreateRivers and loads it into a DataSet, so no test
 * depends on another's files. A loaded table is named after its file without the extension.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Hydrobase;
using Xunit;

public class TableTests
{
    /// <summary>
    /// A leading "_." marks the key column: "_.id" gets the caption "&amp;id", and an underscore in
    /// other names becomes a space, giving "river name".
    /// </summary>
    static readonly string[] Cells = { "_.id", "river_name", "sea" };

    /// <summary>Creates rivers.hbt with three rows and returns its path.</summary>
    static string CreateRivers(hydrobaseADO ado)
    {
        string path = Path.Combine(TestFolder.Create(), "rivers.hbt");
        // TableCreation returns 1 for a new file and 0 when the file already exists.
        Assert.Equal(1, ado.TableCreation(path, Cells, "Tests 1.0"));
        DataSet set = LoadSet(ado, path);
        DataTable table = set.Tables["rivers"];
        // A created table already holds a row, cleared here so the file ends with exactly the
        // three rivers.
        table.Rows.Clear();
        table.Rows.Add("1", "Nile", "Mediterranean");
        table.Rows.Add("2", "Danube", "Black");
        table.Rows.Add("3", "Dnieper", "Black");
        ado.SaveTable(set, path, 0, "Tests 1.0");
        return path;
    }

    static DataSet LoadSet(hydrobaseADO ado, string path)
    {
        DataSet set = new DataSet();
        ado.AttachDataBaseinDataSet(set, path);
        return set;
    }

    static DataTable Load(hydrobaseADO ado, string path)
    {
        // Tables in a loaded set are named after the file, so the name without extension finds the
        // table.
        return LoadSet(ado, path).Tables[Path.GetFileNameWithoutExtension(path)];
    }

    [Fact]
    public void CreatedTableLoadsWithKeyCaptionsAndFileName()
    {
        hydrobaseADO ado = new hydrobaseADO();
        string path = Path.Combine(TestFolder.Create(), "lakes.hbt");
        Assert.Equal(1, ado.TableCreation(path, Cells, "Tests 1.0"));
        Assert.Equal(0, ado.TableCreation(path, Cells, "Tests 1.0"));

        DataTable table = Load(ado, path);
        Assert.NotNull(table);
        Assert.Equal("_.id", table.PrimaryKey.Single().ColumnName);
        Assert.Equal("&id", table.Columns["_.id"].Caption);
        Assert.Equal("river name", table.Columns["river_name"].Caption);
        // GetPrimaryIndexes gives the position of each key column: 0 here, and 1 for streams,
        // where the key is listed second.
        Assert.Equal(new[] { 0 }, hydrobaseADO.GetPrimaryIndexes(table));
        // The application text given at creation is stored in the file and read back by
        // FindApplicationInfo.
        Assert.Equal("Tests 1.0", ado.FindApplicationInfo(path, 2));

        string streams = Path.Combine(TestFolder.Create(), "streams.hbt");
        ado.TableCreation(streams, new[] { "stream_name", "_.id" }, "Tests 1.0");
        Assert.Equal(new[] { 1 }, hydrobaseADO.GetPrimaryIndexes(Load(ado, streams)));
    }

    [Fact]
    public void OtherAttachOverloadsLoadTheTable()
    {
        hydrobaseADO ado = new hydrobaseADO();
        string path = CreateRivers(ado);

        DataSet byRef = new DataSet();
        ado.AttachDataBaseinDataSet(ref byRef, path);
        Assert.Equal(3, byRef.Tables["rivers"].Rows.Count);

        DataSet caseSet = new DataSet();
        // With the flags true and false, the loaded table is case-sensitive.
        ado.AttachDataBaseinDataSet(caseSet, path, true, false);
        Assert.True(caseSet.Tables["rivers"].CaseSensitive);

        // A table named with recordtag and carrying the file's columns is filled and renamed after
        // the file.
        DataTable table = new DataTable(BaseClass.recordtag);
        foreach (string cell in Cells) table.Columns.Add(cell);
        ado.AttachDataBaseinDataTable(table, path);
        Assert.Equal("rivers", table.TableName);
        Assert.Equal(3, table.Rows.Count);

        DataSet schemaOnly = new DataSet();
        // AttachDataBaseinNewDataTable brings in the table name and columns without any rows.
        ado.AttachDataBaseinNewDataTable(schemaOnly, path);
        Assert.Equal("rivers", schemaOnly.Tables[0].TableName);
        Assert.Equal(0, schemaOnly.Tables[0].Rows.Count);
        Assert.True(schemaOnly.Tables[0].Columns.Contains("river_name"));
    }

    [Fact]
    public void SavedRowsLoadAgainAndCloseClearsThem()
    {
        hydrobaseADO ado = new hydrobaseADO();
        string path = CreateRivers(ado);
        DataSet set = LoadSet(ado, path);
        Assert.Equal(new[] { "Nile", "Danube", "Dnieper" }, set.Tables["rivers"].Rows.Cast<DataRow>().Select(r => (string)r["river_name"]));

        // CloseDataBase empties the rows but leaves the table in the set.
        ado.CloseDataBase(set);
        Assert.Equal(0, set.Tables["rivers"].Rows.Count);
    }

    [Fact]
    public void SortedSaveWritesRowsInAscendingOrDescendingOrder()
    {
        hydrobaseADO ado = new hydrobaseADO();
        string path = CreateRivers(ado);
        DataSet set = LoadSet(ado, path);
        // The sort column and order apply to the saved file, which is checked by loading it again.
        ado.SaveTable(set, path, 0, "Tests 1.0", "river_name", enumSortType.Ascending);
        Assert.Equal(new[] { "Danube", "Dnieper", "Nile" }, Load(ado, path).Rows.Cast<DataRow>().Select(r => (string)r["river_name"]));

        set = LoadSet(ado, path);
        ado.SaveTable(set, path, 0, "Tests 1.0", "river_name", enumSortType.Descending);
        Assert.Equal(new[] { "Nile", "Dnieper", "Danube" }, Load(ado, path).Rows.Cast<DataRow>().Select(r => (string)r["river_name"]));
    }

    [Fact]
    public void FailedSaveOrCreationLeavesNoBrokenFile()
    {
        hydrobaseADO ado = new hydrobaseADO();
        string path = CreateRivers(ado);
        string saved = File.ReadAllText(path);
        // Passing 5 where the other calls pass 0, or sorting by a column the table lacks, returns
        // -1 and leaves the saved text unchanged.
        Assert.Equal(-1, ado.SaveTable(LoadSet(ado, path), path, 5, "Tests 1.0"));
        Assert.Equal(-1, ado.SaveTable(LoadSet(ado, path), path, 0, "Tests 1.0", "depth", enumSortType.Ascending));
        Assert.Equal(saved, File.ReadAllText(path));

        string lakes = Path.Combine(TestFolder.Create(), "lakes.hbt");
        // A column list of only "lake name" is refused with -1. No file remains, since a later
        // creation at the same path returns 1 rather than 0.
        Assert.Equal(-1, ado.TableCreation(lakes, new[] { "lake name" }, "Tests 1.0"));
        Assert.Equal(1, ado.TableCreation(lakes, Cells, "Tests 1.0"));
    }

    [Fact]
    public void DataBaseCreationMakesTheDatabaseFolder()
    {
        string parent = TestFolder.Create();
        // The database is a folder named after the first argument, created inside the parent
        // folder.
        new hydrobaseADO().DataBaseCreation("Water", parent);
        Assert.True(Directory.Exists(parent + "\\Water"));
    }

    [Fact]
    public void SearchesReturnOnlyMatchingRows()
    {
        hydrobaseADO ado = new hydrobaseADO();
        string path = CreateRivers(ado);

        DataSet set = LoadSet(ado, path);
        // Search2 returns only the matching rows, while the loaded table keeps all three.
        DataRowCollection equal = ado.Search2(set, "sea", "Black", "rivers", 0);
        Assert.Equal(new[] { "Danube", "Dnieper" }, equal.Cast<DataRow>().Select(r => (string)r["river_name"]));
        Assert.Equal(3, set.Tables["rivers"].Rows.Count);
        // A table name missing from the set gives null rather than an exception.
        Assert.Null(ado.Search2(set, "sea", "Black", "lakes", 0, true));

        // The set is reloaded before each search, so each one starts from the three saved rows.
        set = LoadSet(ado, path);
        DataRowCollection starts = ado.SeatchStartsWith2(set, "river_name", "Dn", "rivers", 0);
        Assert.Equal("Dnieper", (string)starts.Cast<DataRow>().Single()["river_name"]);

        set = LoadSet(ado, path);
        DataRowCollection ends = ado.SeatchEndsWith2(set, "river_name", "be", "rivers", 0);
        Assert.Equal("Danube", (string)ends.Cast<DataRow>().Single()["river_name"]);
    }

    [Fact]
    public void SearchQuotesValuesAndHonoursCaseSensitivity()
    {
        hydrobaseADO ado = new hydrobaseADO();
        string path = CreateRivers(ado);

        DataSet set = LoadSet(ado, path);
        // A value with a quote is matched as plain text, giving no rows instead of breaking the
        // filter.
        Assert.Empty(ado.Search2(set, "river_name", "O'Nile", "rivers", 0));

        set = LoadSet(ado, path);
        // With the last flag true the match is case-sensitive, so "nile" misses "Nile"; with false
        // it finds the one row.
        Assert.Empty(ado.Search2(set, "river_name", "nile", "rivers", 0, true));

        set = LoadSet(ado, path);
        Assert.Single(ado.Search2(set, "river_name", "nile", "rivers", 0, false));
    }

    [Fact]
    public void SearchWritesItsResultFileBesideTheLibraryAndFillsAGrid()
    {
        hydrobaseADO ado = new hydrobaseADO();
        string path = CreateRivers(ado);
        string library = Path.GetDirectoryName(typeof(hydrobaseADO).Assembly.Location);
        using (Form form = new Form())
        {
            DataGridView grid = new DataGridView();
            form.Controls.Add(grid);
            form.Show();

            DataSet set = LoadSet(ado, path);
            // Search also writes the matches to an XML file under the library folder, in the
            // user's tmp subfolder. The file is named after the table and column, and the call
            // returns its path.
            string result = ado.Search(set, "sea", "Black", "rivers", grid, new DataSet(), 0);
            Assert.Equal(library + "\\" + System.Environment.UserName + "\\tmp\\rivers__sea apotelesmata.xml", result);
            Assert.True(File.Exists(result));
            Assert.Equal(new[] { "Danube", "Dnieper" }, GridValues(grid, "river_name"));

            set = LoadSet(ado, path);
            // The starts-with and ends-with searches bind the grid to their matches in the same
            // way, replacing the earlier results.
            ado.SeatchStartsWith(set, "river_name", "Dn", "rivers", grid, new DataSet(), 0);
            Assert.Equal(new[] { "Dnieper" }, GridValues(grid, "river_name"));

            set = LoadSet(ado, path);
            ado.SeatchEndsWith(set, "river_name", "le", "rivers", grid, new DataSet(), 0);
            Assert.Equal(new[] { "Nile" }, GridValues(grid, "river_name"));
        }
    }

    static string[] GridValues(DataGridView grid, string column)
    {
        // The placeholder row of an editable grid is skipped, so only data rows are compared.
        return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells[column].Value).ToArray();
    }

    [Fact]
    public void TableIsShownInADataGridViewAndRemoved()
    {
        hydrobaseADO ado = new hydrobaseADO();
        string path = CreateRivers(ado);
        using (Form form = new Form())
        {
            DataGridView grid = new DataGridView();
            form.Controls.Add(grid);
            form.Show();

            // SendtoDataGrid loads the file into the given set and binds the grid to its table,
            // and the column captions become header texts.
            Assert.Equal(1, ado.SendtoDataGrid(grid, new DataSet(), path, 0));
            Assert.Equal("rivers", grid.DataMember);
            Assert.Equal(3, grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            Assert.Equal("river name", grid.Columns["river_name"].HeaderText);

            // Removing the table clears the grid's data source.
            ado.RemoveTableFromDataGrid(grid);
            Assert.Null(grid.DataSource);

            DataSet set = LoadSet(ado, path);
            // SendtoDataGrid2 binds a set that is already loaded, naming the table to show.
            Assert.Equal(1, ado.SendtoDataGrid2(grid, set, "rivers", 0));
            Assert.Equal("rivers", grid.DataMember);

            // SendDataTabletoDataGrid binds the table itself rather than the set.
            Assert.Equal(1, ado.SendDataTabletoDataGrid(grid, set.Tables["rivers"]));
            Assert.Same(set.Tables["rivers"], grid.DataSource);

            // The default handlers fill an empty cell of a new record with "-".
            set.Tables["rivers"].Rows.Add("4", "", "North");
            Assert.Equal("-", set.Tables["rivers"].Rows[3]["river_name"]);

            // A record made with NewRow is left for its caller to add.
            DataRow row = set.Tables["rivers"].NewRow();
            row.ItemArray = new object[] { "5", "Rhine", "North" };
            set.Tables["rivers"].Rows.Add(row);
            Assert.Equal(5, set.Tables["rivers"].Rows.Count);
        }
    }

    [Fact]
    public void ColumnsMoveSwapAndMerge()
    {
        hydrobaseADO ado = new hydrobaseADO();
        DataTable source = Load(ado, CreateRivers(ado));
        DataTable target = new DataTable("target");

        // MoveCelltoAnotherTable removes the column from the source and adds it, with its values
        // row by row, to the target.
        ado.MoveCelltoAnotherTable(source, target, "sea");
        Assert.False(source.Columns.Contains("sea"));
        Assert.Equal(new[] { "Mediterranean", "Black", "Black" }, target.Rows.Cast<DataRow>().Select(r => r["sea"]));

        // The two named columns trade places in the table's column order.
        ado.MovePositionBetweenTwoCollumns(source, "_.id", "river_name");
        Assert.Equal(new[] { "river_name", "_.id" }, source.Columns.Cast<DataColumn>().Select(c => c.ColumnName));

        DataTable upgraded = new DataTable("rivers");
        upgraded.Columns.Add("_.id");
        // UpgradeDataBase adds to the upgraded table the columns it lacks and copies in all rows
        // of the source.
        ado.UpgradeDataBase(source, upgraded);
        Assert.True(upgraded.Columns.Contains("river_name"));
        Assert.Equal(3, upgraded.Rows.Count);
    }

    [Fact]
    public void TableVersionAndLastUpdateAreKept()
    {
        hydrobaseADO ado = new hydrobaseADO();
        string path = CreateRivers(ado);
        ado.SetTableVersion(path, "2.1", "77");
        Assert.Equal("2.1", ado.GetTableVersion(path));
        // Setting a version again replaces the stored one.
        ado.SetTableVersion(path, "2.2", "78");
        Assert.Equal("2.2", ado.GetTableVersion(path));

        // The last-update values are the file's last write time as a long date string and a long
        // time string.
        string[] updated = ado.GetTimeAndDateTableLastUpdated(path);
        Assert.Equal(File.GetLastWriteTime(path).ToLongDateString(), updated[0]);
        Assert.Equal(File.GetLastWriteTime(path).ToLongTimeString(), updated[1]);
    }
}
