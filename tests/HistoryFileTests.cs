/*
 * Builds history files in temporary storage and checks CReader, CWriter and private MainWnd
 * members against them. Private members are reached through reflection. historyFile writes a file
 * whose rainfall values follow from each record's position, so traced numbers can be asserted.
 * read and open load such a file into either a standalone table or the window's own dataTable.
 * Each test then saves, drags, removes or edits, and compares the resulting rows, config area or
 * file length.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using eWS2300;
using Xunit;

public class HistoryFileTests
{
    /// <summary>
    /// A Type target means a static call with a null instance. Only non-public methods are found,
    /// so a wrong or public name makes GetMethod return null and Invoke throw.
    /// </summary>
    static object call(object target, string name, params object[] args)
    {
        Type type = target as Type ?? target.GetType();
        return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance)
            .Invoke(target is Type ? null : target, args);
    }

    static DataTable newTable()
    {
        DataTable dt = new DataTable();
        // Gives the table MainWnd's columns, so the ten values from readRecord fit one row.
        call(typeof(MainWnd), "formatDataTable", dt);
        return dt;
    }

    static BackgroundWorker newWorker()
    {
        // readRecords calls ReportProgress, which throws unless reporting is enabled. CancelAsync
        // likewise needs cancellation support.
        return new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
    }

    /// <summary>
    /// A history.dat whose records have the given dates and rainfall 0.5, 1.5, ...
    /// </summary>
    static string historyFile(params uint[] dates)
    {
        string path = Path.GetTempFileName();
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            for (int i = 0; i < dates.Length; ++i)
            {
                // Writes 36 bytes per record, in CRecord's field order. Rainfall at index 5 is i +
                // 0.5, so the records hold 0.5, 1.5, 2.5, and so on.
                w.Write(1u); w.Write(dates[i]); w.Write(1013.5f); w.Write(12.25f); w.Write(7u);
                w.Write(i + 0.5f); w.Write(21.5f); w.Write(-3.25f); w.Write((ushort)45); w.Write((ushort)90);
            }
            w.Write(5u); w.Write(6u); w.Write(7.5f); w.Write(8u);
            // dates[0] requires at least one date. With an empty array, this line throws.
            w.Write((uint)dates.Length); w.Write(dates[0]); w.Write(dates[dates.Length - 1]);
        }
        return path;
    }

    static DataTable read(string path, out CRecord.info info)
    {
        DataTable dt = newTable();
        Assert.True(CReader.read(path, dt, out info, newWorker()));
        return dt;
    }

    /// <summary>
    /// What MainWnd_Load and readWorker do to the window's dataTable.
    /// </summary>
    static DataTable open(MainWnd wnd, string path)
    {
        // The window's private table is used, so its handlers act on the same rows that are
        // asserted.
        DataTable dataTable = (DataTable)typeof(MainWnd).GetField("dataTable", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wnd);
        call(typeof(MainWnd), "formatDataTable", dataTable);
        CRecord.info info;
        Assert.True(CReader.read(path, dataTable, out info, newWorker()));
        return dataTable;
    }

    [Fact]
    public void OpenThenSaveGivesTheFileBackByteForByte()
    {
        // 3155673600 seconds is 2000-01-01. The dates are already ascending, so a save keeps their
        // order.
        string path = historyFile(100, 200, 3155673600);
        CRecord.info info;
        DataTable dt = read(path, out info);

        Assert.Equal(3, dt.Rows.Count);
        Assert.Equal(new DateTime(2000, 1, 1), dt.Rows[2][1]);
        Assert.Equal(1.5f, dt.Rows[1][5]);
        Assert.Equal((ushort)90, dt.Rows[0][9]);
        Assert.Equal(7.5f, info.unknown3);

        string saved = Path.GetTempFileName();
        Assert.True(CWriter.write(saved, dt, info, newWorker()));
        // Equal bytes follow because the unknown fields are copied, nbRecords is 3, and the first
        // and last dates match dates[0] and dates[2].
        Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(saved));
    }

    [Fact]
    public void SaveWritesRecordsInDateOrderAndCountsThem()
    {
        CRecord.info info;
        DataTable dt = read(historyFile(100, 200), out info);
        // Appended last, as createRecord and a drop do, but dated first.
        object[] values = dt.Rows[1].ItemArray;
        // 50 s is earlier than the 100 s of the first record, so the sorted save should move this
        // row to the front.
        values[1] = new DateTime(1900, 1, 1, 0, 0, 50);
        dt.Rows.Add(values);
        // As a click on the grid's Date header sorts it.
        dt.DefaultView.Sort = "Date DESC";

        string saved = Path.GetTempFileName();
        Assert.True(CWriter.write(saved, dt, info, newWorker()));
        CRecord.info savedInfo;
        DataTable back = read(saved, out savedInfo);

        // The row dated 50 s comes first despite the DESC sort on the default view. It keeps
        // rainfall 1.5 from the row it was copied from.
        Assert.Equal(new DateTime(1900, 1, 1, 0, 0, 50), back.Rows[0][1]);
        Assert.Equal(1.5f, back.Rows[0][5]);
        Assert.Equal(3u, savedInfo.nbRecords);
        Assert.Equal(50u, savedInfo.firstDate);
        Assert.Equal(200u, savedInfo.lastDate);
        Assert.Equal(8u, savedInfo.unknown4);
    }

    [Fact]
    public void ClosingWaitsForARunningSave()
    {
        using (MainWnd wnd = new MainWnd())
        {
            // 50000 records (1800000 bytes) keep the save busy while the window closes. The dates
            // run from 1 to 50000.
            uint[] dates = new uint[50000];
            for (int i = 0; i < dates.Length; ++i)
                dates[i] = (uint)i + 1;
            open(wnd, historyFile(dates));
            string saved = Path.GetTempFileName();
            typeof(MainWnd).GetField("fileName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wnd, saved);

            call(wnd, "saveFile");
            call(wnd, "MainWnd_FormClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));

            // 50000 × 36 + 28 = 1800028 bytes, which is the complete file.
            Assert.Equal(dates.Length * CRecord.recordSize + CRecord.infoSize, new FileInfo(saved).Length);
        }
    }

    [Fact]
    public void DraggedRecordsAreAppendedToTheTargetAndDeletedFromTheSource()
    {
        using (MainWnd wnd = new MainWnd())
        {
            CRecord.info info;
            DataTable source = open(wnd, historyFile(100, 200, 300));
            DataTable target = read(historyFile(400), out info);

            string tempFile = Path.GetTempFileName();
            // Rows 1 and 2 (200 s and 300 s) are selected, so the one-row target grows to three
            // rows.
            bool[] selection = { false, true, true };
            CWriter.serialize(tempFile, source, selection);
            CReader.deserialize(tempFile, target, newWorker());

            Assert.Equal(3, target.Rows.Count);
            Assert.Equal(source.Rows[1].ItemArray, target.Rows[1].ItemArray);
            Assert.Equal(source.Rows[2].ItemArray, target.Rows[2].ItemArray);

            // Dropped on their own grid, then deleted there: the copies appended by the drop stay.
            CReader.deserialize(tempFile, source, newWorker());
            // This deletes source rows 1 and 2. Row 0 (100 s, that is 00:01:40) remains, and the
            // copies appended at rows 3 and 4 move up to rows 1 and 2.
            call(wnd, "removeWorker_DoWork", newWorker(), new DoWorkEventArgs(selection));

            Assert.Equal(3, source.Rows.Count);
            Assert.Equal(new DateTime(1900, 1, 1, 0, 1, 40), source.Rows[0][1]);
            Assert.Equal(target.Rows[1].ItemArray, source.Rows[1].ItemArray);
            Assert.Equal(target.Rows[2].ItemArray, source.Rows[2].ItemArray);
        }
    }

    [Fact]
    public void UnreadableFilesAndCancellationFailTheRead()
    {
        CRecord.info info;
        string wrongLength = historyFile(100);
        // One extra byte makes the length 36 + 28 + 1, which is not a whole number of records, so
        // the read fails.
        File.AppendAllText(wrongLength, "x");
        Assert.False(CReader.read(wrongLength, newTable(), out info, newWorker()));
        Assert.False(CReader.read(wrongLength + ".missing", newTable(), out info, newWorker()));

        BackgroundWorker cancelled = newWorker();
        // CancellationPending is set before reading starts. readRecords checks it at record 0 and
        // stops after the first row.
        cancelled.CancelAsync();
        Assert.False(CReader.read(historyFile(100), newTable(), out info, cancelled));
    }

    [Fact]
    public void SaveSelectionWritesTheSelectedRecordsWithAFreshConfigArea()
    {
        using (MainWnd wnd = new MainWnd())
        {
            open(wnd, historyFile(100, 200, 300));

            string selectionFile = Path.GetTempFileName();
            // The arguments are the flags and the path. They select the records at 100 s and 300
            // s.
            DoWorkEventArgs e = new DoWorkEventArgs(new object[] { new[] { true, false, true }, selectionFile });
            call(wnd, "writeSelectionWorker_DoWork", newWorker(), e);

            Assert.True((bool)e.Result);
            CRecord.info info;
            DataTable selection = read(selectionFile, out info);
            Assert.Equal(2, selection.Rows.Count);
            // 2.5 is the rainfall of the third record. unknown1 is 0 rather than the file's 5,
            // which shows the config area was fresh.
            Assert.Equal(2.5f, selection.Rows[1][5]);
            Assert.Equal(0u, info.unknown1);
            Assert.Equal(2u, info.nbRecords);
            Assert.Equal(100u, info.firstDate);
            Assert.Equal(300u, info.lastDate);
        }
    }

    [Fact]
    public void EditedRainfallMovesEveryLaterRecord()
    {
        using (MainWnd wnd = new MainWnd())
        {
            DataTable dataTable = open(wnd, historyFile(100, 200, 300));
            // An older record appended last, as a drop does: the grid shows it first.
            object[] values = dataTable.Rows[0].ItemArray;
            // A record dated 50 s with rainfall 0.25 is appended, making data row 3.
            values[1] = new DateTime(1900, 1, 1, 0, 0, 50);
            values[5] = 0.25f;
            dataTable.Rows.Add(values);

            // Grid row 2 is the record of 200 s.
            call(wnd, "recordsGrid_CellBeginEdit", null, new DataGridViewCellCancelEventArgs(5, 2));
            // Rainfall 1.5 becomes 2, a change of +0.5. The later 300 s record goes from 2.5 to 3,
            // while the 100 s record and the older appended record keep their values.
            dataTable.Rows[1][5] = 2f;
            call(wnd, "recordsGrid_CellEndEdit", null, new DataGridViewCellEventArgs(5, 2));

            Assert.Equal(0.5f, dataTable.Rows[0][5]);
            Assert.Equal(3f, dataTable.Rows[2][5]);
            Assert.Equal(0.25f, dataTable.Rows[3][5]);
            Assert.True(((Button)typeof(MainWnd).GetField("save", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wnd)).Enabled);
        }
    }
}
