/*
 * Main window for viewing and editing weather records: a DataTable sorted by date backs a
 * DataGridViewEx, and five BackgroundWorkers read, write, export a selection, add dropped records
 * and remove records. Each operation unbinds the grid or disables the buttons on the UI thread,
 * runs its worker, then rebinds and re-enables in the completion handler. All workers report to
 * one progress handler. Row selections travel as bool arrays indexed by position in
 * dataTable.Rows, converted from grid positions through the sorted default view. The save button's
 * enabled state doubles as the unsaved-changes flag that is checked before opening and closing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Threading;

namespace eWS2300
{
    public partial class MainWnd : Form
    {
        /// <summary>
        /// Used as the window title and as the caption of every message box.
        /// </summary>
        public static string appName = "eWS2300 - V1.3.3 beta - Welberex Welnorel";
        
        /// <summary>
        /// Empty until a file is opened or chosen in the save dialog. The read and write workers
        /// take the path from here.
        /// </summary>
        private string fileName = "";
        /// <summary>
        /// Holds every record in insertion order. Its DefaultView, sorted by date, is what the grid
        /// shows.
        /// </summary>
        private DataTable dataTable = new DataTable();
        /// <summary>
        /// Filled by CReader.read and passed back unchanged to CWriter.write for the whole file. A
        /// selection export writes a fresh default one instead.
        /// </summary>
        private CRecord.info info = new CRecord.info(); // infos from config area
        private DataGridViewEx recordsGrid = new DataGridViewEx();
        /// <summary>
        /// Set at CellBeginEdit and used by CellEndEdit to compute the rainfall shift or to revert
        /// a rejected value.
        /// </summary>
        private object oldValue; // old value in gridview
        /// <summary>
        /// Reused for each selection export: [0] holds the bool flags and [1] holds the target
        /// path.
        /// </summary>
        private object[] param = new object[2];
        private BackgroundWorker removeWorker;
        private BackgroundWorker addWorker;
        private BackgroundWorker readWorker;
        private BackgroundWorker writeWorker;
        private BackgroundWorker writeSelectionWorker;
        /// <summary>
        /// Area around the header mouse-down point that the pointer must leave before a drag
        /// starts. Rectangle.Empty means no drag can start.
        /// </summary>
        private Rectangle dragBoxFromMouseDown;

        public MainWnd()
        {
            InitializeComponent();

            // The grid is built in code rather than in the designer, and these handlers attach the
            // editing and drag-and-drop logic below.
            recordsGrid.Name = "recordsGrid";
            recordsGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            recordsGrid.BorderStyle = BorderStyle.Fixed3D;
            recordsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            recordsGrid.ShowEditingIcon = false;
            recordsGrid.AllowUserToAddRows = false;
            // Needed so that records dragged from this grid or another window can be dropped.
            recordsGrid.AllowDrop = true;
            recordsGrid.AllowUserToResizeRows = false;
            recordsGrid.AllowUserToOrderColumns = false;
            recordsGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            recordsGrid.Location = new Point(12, 12);
            recordsGrid.Size = new Size(603, 333);
            recordsGrid.RowHeadersWidth = 70;
            recordsGrid.DragDrop += new DragEventHandler(this.recordsGrid_DragDrop);
            recordsGrid.DragOver += new DragEventHandler(this.recordsGrid_DragOver);
            recordsGrid.MouseDown += new MouseEventHandler(this.recordsGrid_MouseDown);
            recordsGrid.MouseMove += new MouseEventHandler(this.recordsGrid_MouseMove);
            recordsGrid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.recordsGrid_CellBeginEdit);
            recordsGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.recordsGrid_CellEndEdit);
            recordsGrid.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.recordsGrid_UserDeletedRow);
            Controls.Add(recordsGrid);

            // Each worker can report progress and accept a cancel request. Cancellation is only
            // requested from FormClosing.
            addWorker = new BackgroundWorker();
            addWorker.WorkerReportsProgress = true;
            addWorker.WorkerSupportsCancellation = true;
            addWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(addWorker_DoWork);
            addWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(addWorker_RunWorkerCompleted);
            addWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(workers_ProgressChanged);

            removeWorker = new BackgroundWorker();
            removeWorker.WorkerReportsProgress = true;
            removeWorker.WorkerSupportsCancellation = true;
            removeWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(removeWorker_DoWork);
            removeWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(removeWorker_RunWorkerCompleted);
            removeWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(workers_ProgressChanged);

            readWorker = new BackgroundWorker();
            readWorker.WorkerReportsProgress = true;
            readWorker.WorkerSupportsCancellation = true;
            readWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(readWorker_DoWork);
            readWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(readWorker_RunWorkerCompleted);
            readWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(workers_ProgressChanged);

            writeWorker = new BackgroundWorker();
            writeWorker.WorkerReportsProgress = true;
            writeWorker.WorkerSupportsCancellation = true;
            writeWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(writeWorker_DoWork);
            writeWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(writeWorker_RunWorkerCompleted);
            writeWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(workers_ProgressChanged);

            writeSelectionWorker = new BackgroundWorker();
            writeSelectionWorker.WorkerReportsProgress = true;
            writeSelectionWorker.WorkerSupportsCancellation = true;
            writeSelectionWorker.DoWork += new DoWorkEventHandler(writeSelectionWorker_DoWork);
            writeSelectionWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(writeSelectionWorker_RunWorkerCompleted);
            writeSelectionWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(workers_ProgressChanged);
        }

        private void MainWnd_Load(object sender, EventArgs e)
        {
            CultureInfo culture = new CultureInfo("en-US");
            // Fixes number and date formatting for the UI thread, so the grid shows and parses
            // values with '.' as the decimal separator.
            Thread.CurrentThread.CurrentCulture = culture;

            // The schema must exist before binding, because bindData sets column formats by index.
            formatDataTable(dataTable);
            bindData();

            Text = MainWnd.appName;
        }

        /// <summary>
        /// The column order fixes the indices used throughout: 0 is hidden, 1 is the date, 2
        /// pressure, 3 wind speed, 4 wind direction, 5 rainfall, 6 and 7 temperatures, 8 and 9
        /// humidity.
        /// </summary>
        static private void formatDataTable(DataTable dt)
        {
            dt.Columns.Add(new DataColumn("Unknown", System.Type.GetType("System.UInt32")));
            dt.Columns.Add(new DataColumn("Date", System.Type.GetType("System.DateTime")));
            dt.Columns.Add(new DataColumn("Abs. Pressure\n(hPa)", System.Type.GetType("System.Single")));
            dt.Columns.Add(new DataColumn("Wind speed\n(km/h)", System.Type.GetType("System.Single")));
            dt.Columns.Add(new DataColumn("Wind direction\n(0..15)", System.Type.GetType("System.UInt32")));
            dt.Columns.Add(new DataColumn("Abs. Rainfall\n(mm)", System.Type.GetType("System.Single")));
            dt.Columns.Add(new DataColumn("In. Temperature\n(°C)", System.Type.GetType("System.Single")));
            dt.Columns.Add(new DataColumn("Out. Temperature\n(°C)", System.Type.GetType("System.Single")));
            dt.Columns.Add(new DataColumn("In. Humidity\n(%)", System.Type.GetType("System.UInt16")));
            dt.Columns.Add(new DataColumn("Out. Humidity\n(%)", System.Type.GetType("System.UInt16")));

            // Sorting the view by date makes grid row i equal to DefaultView[i], which the edit,
            // export and drag code rely on. dataTable.Rows keeps insertion order.
            dt.DefaultView.Sort = "Date ASC";
        }

        private void open_Click(object sender, EventArgs e)
        {
            // Offers to save pending edits before the table is replaced.
            checkSave();

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileName = openFileDialog.FileName;

                // check & copy file
                try
                {
                    // A backup is made before any reading. Declining to overwrite an existing
                    // backup cancels the open.
                    if (File.Exists(fileName + ".bak"))
                    {
                        if (MessageBox.Show("The backup file " + fileName + ".bak already exists.\n" +
                                            "Do you really want to overwrite it ?",
                                            MainWnd.appName, MessageBoxButtons.YesNo) == DialogResult.No)
                            return;
                        else
                            File.Delete(fileName + ".bak");
                    }

                    // The backup is a plain copy of the opened file, placed next to it with .bak
                    // appended.
                    File.Copy(fileName, fileName + ".bak");
                }
                catch (IOException ex)
                {
                    // After a copy failure the current data stays bound and the controls stay
                    // unchanged.
                    MessageBox.Show(ex.Message, MainWnd.appName, MessageBoxButtons.OK);
                    return;
                }

                Text = MainWnd.appName + " - " + fileName;
                // The grid is detached so the worker can fill dataTable without the bound grid
                // reacting from the worker thread.
                this.unbindData();
                this.disableControls();
                this.readWorker.RunWorkerAsync();
            }
        }

        private void save_Click(object sender, EventArgs e)
        {
            this.saveFile();
        }

        private void checkSave()
        {
            if (this.save.Enabled == true)
            {
                if (MessageBox.Show("Do you want save your changes ?", MainWnd.appName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    this.saveFile();
                    // Opening or closing goes on only once the save has ended.
                    while (this.writeWorker.IsBusy)
                        Application.DoEvents();
                }
            }
        }

        private void saveFile()
        {
            // Empty when records were created without opening a file. Cancelling the dialog then
            // writes nothing and leaves the controls enabled.
            if (this.fileName == "")
            {
                if (this.saveFileDialog.ShowDialog() == DialogResult.Cancel)
                    return;

                this.fileName = this.saveFileDialog.FileName;
            }

            Text = MainWnd.appName + " - " + fileName;
            this.disableControls();
            this.writeWorker.RunWorkerAsync();
        }

        private void saveSelectionAs_Click(object sender, EventArgs e)
        {
            
            // Only full-row selections, made from the row headers, count.
            if (this.recordsGrid.SelectedRows.Count == 0)
                return;

            if (this.saveFileDialog.ShowDialog()== DialogResult.OK)
            {
                this.disableControls();

                // Selected flags are copied here because the worker must not touch the grid. Grid
                // row i is row i of the default view; its flag goes to its index in dataTable.Rows.
                bool[] selection = new bool[this.recordsGrid.Rows.Count];
                for (int i = 0; i < this.recordsGrid.Rows.Count; ++i)
                    selection[this.dataTable.Rows.IndexOf(this.dataTable.DefaultView[i].Row)] = this.recordsGrid.Rows[i].Selected;

                this.param[0] = selection;
                this.param[1] = this.saveFileDialog.FileName;

                // The worker copies the flagged rows into a new table and writes that table to the
                // chosen path. dataTable itself is not changed.
                this.writeSelectionWorker.RunWorkerAsync(this.param);
            }
        }

        private void recordsGrid_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Enabling save marks unsaved changes for checkSave.
            save.Enabled = true;
        }

        private void recordsGrid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Read through the view because e.RowIndex is a grid position, which is the same as a
            // view position.
            oldValue = dataTable.DefaultView[e.RowIndex][e.ColumnIndex];
        }

        private void recordsGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // If modified "Abs. Rainfall" column
            if (e.ColumnIndex == 5)
            {
                // Example: an old value of 12.5 and a new value of 13.0 give a diff of 0.5.
                float diff = (float)dataTable.DefaultView[e.RowIndex][e.ColumnIndex] - (float)oldValue;

                // A value below the previous-dated record is reverted. The first row has no
                // predecessor and is not checked. A rejected edit returns before save is enabled.
                if (e.RowIndex >= 1 && (float)dataTable.DefaultView[e.RowIndex][e.ColumnIndex] < (float)dataTable.DefaultView[e.RowIndex-1][e.ColumnIndex])
                {
                    MessageBox.Show("The value is less than the previous record. You can't do that !",
                        MainWnd.appName, MessageBoxButtons.OK);
                    dataTable.DefaultView[e.RowIndex][e.ColumnIndex] = (float)oldValue;
                    return;
                }

                // Later records keep their increments: with a diff of 0.5, a following 14.2
                // becomes 14.7. Results are rounded to three decimals, like the column format. The
                // view has no filter, so its count equals Rows.Count.
                for (int rowIdx = e.RowIndex + 1; rowIdx < dataTable.Rows.Count; ++rowIdx)
                {
                    dataTable.DefaultView[rowIdx][e.ColumnIndex] =
                        (float)Math.Round((float)dataTable.DefaultView[rowIdx][e.ColumnIndex] + diff, 3);
                }
            }
            this.save.Enabled = true;
        }

        private void recordsGrid_MouseDown(object sender, MouseEventArgs e)
        {
            // allow to drag & drop records
            int columnIndex = this.recordsGrid.HitTest(e.X, e.Y).ColumnIndex;
            // Column -1 is the row-header area and row -1 is the column-header row.
            int rowIndex = this.recordsGrid.HitTest(e.X, e.Y).RowIndex;
            switch (columnIndex)
            {
                case -1:
                    // Header clicks allow multi-row selection for dragging and export. Cell clicks
                    // restrict selection to a single cell.
                    this.recordsGrid.MultiSelect = true;
                    if (rowIndex != -1)
                    {
                        this.recordsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

                        Size dragSize = SystemInformation.DragSize;
                        // The box is centred on the click, with its size taken from the system
                        // drag threshold.
                        dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
                    }
                    else
                        dragBoxFromMouseDown = Rectangle.Empty;

                    break;
                default:
                    this.recordsGrid.MultiSelect = false;
                    dragBoxFromMouseDown = Rectangle.Empty;
                    break;
            }
        }

        private void recordsGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // DataGridViewEx raises this event only over the row headers, so a drag can only start
            // there.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                if (dragBoxFromMouseDown != Rectangle.Empty &&
                    !dragBoxFromMouseDown.Contains(e.X, e.Y))
                {
                    // Flags are indexed by position in dataTable.Rows, matching the indices
                    // removeWorker later deletes.
                    bool[] selection = new bool[this.recordsGrid.Rows.Count];
                    for (int i = 0; i < this.recordsGrid.Rows.Count; ++i)
                        selection[this.dataTable.Rows.IndexOf(this.dataTable.DefaultView[i].Row)] = this.recordsGrid.Rows[i].Selected;
                    // Only this path is passed as the drag payload; the receiving grid reads the
                    // records from the file.
                    string tempFile = Environment.GetEnvironmentVariable("TEMP") + "\\eWS2300.tmp";
                    CWriter.serialize(tempFile, dataTable, selection);
                    // Blocks until the drop ends. Move comes back when a target accepted the drop,
                    // and this grid's own DragOver always accepts.
                    DragDropEffects dropEffect = this.recordsGrid.DoDragDrop(tempFile, DragDropEffects.Move);
                    if (dropEffect == DragDropEffects.Move)
                        if (MessageBox.Show("Do you want to delete dropped records ?", MainWnd.appName,
                            MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            // A drop on this same grid has started addWorker; the removal waits
                            // for it, so the two never change dataTable at once.
                            while (this.addWorker.IsBusy)
                                Application.DoEvents();
                            this.unbindData();
                            this.disableControls();
                            // Deletion uses the flags taken before the drag.
                            this.removeWorker.RunWorkerAsync(selection);
                        }
                }
            }
        }

        private void recordsGrid_DragOver(object sender, DragEventArgs e)
        {
            // Accepts any dragged data as a move, so DoDragDrop reports Move even for a drop on
            // the source grid.
            e.Effect = DragDropEffects.Move;
        }

        private void recordsGrid_DragDrop(object sender, DragEventArgs e)
        {
            // If the data is a file
            if (e.Effect == DragDropEffects.Move)
            {
                // The payload is the temp file path set in recordsGrid_MouseMove.
                string tempFile = (string)e.Data.GetData(typeof(string));

                // start async
                this.unbindData();
                this.disableControls();
                // addWorker deserializes the file's records into dataTable.
                this.addWorker.RunWorkerAsync(tempFile);
            }
        }

        private void createRecord_Click(object sender, EventArgs e)
        {
            DataRow row = dataTable.NewRow();
            // The new record is dated now and copies the other values from the latest-dated
            // record, so cumulative rainfall does not drop.
            row[1] = DateTime.Now;

            if (dataTable.Rows.Count != 0)
            {
                // Sorting by Date DESC puts the latest record first.
                DataRow latestRow = dataTable.Select("", "Date DESC")[0];
                row[0] = latestRow[0];
                row[2] = latestRow[2];
                row[5] = latestRow[5];
                row[8] = latestRow[8];
                row[6] = latestRow[6];
                row[9] = latestRow[9];
                row[7] = latestRow[7];
                row[4] = latestRow[4];
                row[3] = latestRow[3];
            }
            else
            {
                // A record added to an empty table gets 1 in the hidden column and zero everywhere
                // else.
                row[0] = (uint)1;
                row[2] = (float)0;
                row[5] = (float)0;
                row[8] = (ushort)0;
                row[6] = (float)0;
                row[9] = (ushort)0;
                row[7] = (float)0;
                row[4] = (uint)0;
                row[3] = (float)0;
            }
            dataTable.Rows.Add(row);

            recordsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Column 1 is used because column 0 is hidden. The last grid row is the new record
            // when no record is dated after now.
            recordsGrid.CurrentCell = recordsGrid[1, recordsGrid.Rows.Count - 1];
            recordsGrid.Rows[recordsGrid.Rows.Count - 1].Selected = true;
            this.save.Enabled = true;
        }

        private void bindData()
        {
            // The grid is disabled while columns are set and the progress loop pumps messages, so
            // it ignores input during DoEvents.
            this.recordsGrid.Enabled = false;

            recordsGrid.DataSource = dataTable;
            // The hidden column is Unknown. The formats give pressure and temperatures one
            // decimal, wind speed two and rainfall three.
            recordsGrid.Columns[0].Visible = false;
            recordsGrid.Columns[1].DefaultCellStyle.Format = "yyyy/MM/dd HH:mm";
            recordsGrid.Columns[2].DefaultCellStyle.Format = "0.0";
            recordsGrid.Columns[3].DefaultCellStyle.Format = "0.00";
            recordsGrid.Columns[6].DefaultCellStyle.Format = "0.0";
            recordsGrid.Columns[5].DefaultCellStyle.Format = "0.000";
            recordsGrid.Columns[7].DefaultCellStyle.Format = "0.0";

            // prepare progressbar
            for (int i = 0; i < this.recordsGrid.Rows.Count; ++i)
            {
                // Progress is updated every 100 rows: with 250 rows it shows 0, 40 and 80, then
                // 100 below. DoEvents lets the bar repaint.
                if (i % 100 == 0)
                {
                    int progress = (int)((100 * i) / (float)this.recordsGrid.Rows.Count);
                    this.progressBar.Value = progress;
                    Application.DoEvents();
                }
            }

            // Set to full even for an empty table, where the loop reports nothing.
            this.progressBar.Value = 100;

            this.recordsGrid.Enabled = true;
        }

        private void unbindData()
        {
            // Detaches the grid before a worker changes dataTable; bindData reattaches it.
            recordsGrid.DataSource = null;
        }

        private void disableControls()
        {
            // Stops a second operation from starting while a worker runs. The completion handlers
            // re-enable these buttons.
            this.open.Enabled = false;
            this.save.Enabled = false;
            this.saveSelectionAs.Enabled = false;
            this.createRecord.Enabled = false;
        }

        private void readWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            worker.ReportProgress(0);
            // CReader.read returns whether it succeeded and fills both dataTable and info. The
            // worker is passed in so it can report progress.
            e.Result = CReader.read(this.fileName, dataTable, out info, worker);
            worker.ReportProgress(100);
        }

        private void readWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure the grid stays unbound and only the open button is re-enabled.
            if ((bool)e.Result == true)
                this.bindData();
            else
            {
                MessageBox.Show("Unable to read the file.", MainWnd.appName, MessageBoxButtons.OK);
                this.open.Enabled = true;
                return;
            }

            this.open.Enabled = true;
            // Freshly read data has no unsaved changes.
            this.save.Enabled = false;
            this.saveSelectionAs.Enabled = true;
            this.createRecord.Enabled = true;
        }

        private void writeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            worker.ReportProgress(0);
            // Writes the whole table together with the info read at open time.
            e.Result = CWriter.write(this.fileName, dataTable, info, worker);
            worker.ReportProgress(100);
        }

        private void writeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On failure save stays enabled, so the unsaved-changes state is kept and the save can
            // be retried.
            if ((bool)e.Result == false)
            {
                MessageBox.Show("Unable to save the file.", MainWnd.appName, MessageBoxButtons.OK);

                this.open.Enabled = true;
                this.save.Enabled = true;
                this.saveSelectionAs.Enabled = true;
                this.createRecord.Enabled = true;
                return;
            }

            this.open.Enabled = true;
            this.save.Enabled = false;
            this.saveSelectionAs.Enabled = true;
            this.createRecord.Enabled = true;
        }

        private void writeSelectionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // Create temp data table
            DataTable selectionDataTable = new DataTable();
            // Uses the same schema as dataTable, so ItemArray copies fit column by column.
            formatDataTable(selectionDataTable);

            object[] param = (object[])e.Argument;
            bool[] selection = (bool[])param[0];
            string selectionFile = (string)param[1];

            worker.ReportProgress(0);
            // selection is indexed by position in dataTable.Rows, so the export keeps insertion
            // order, not the displayed order.
            for (int i = 0; i < this.dataTable.Rows.Count; ++i)
            {
                if (selection[i] == true)
                    selectionDataTable.Rows.Add(this.dataTable.Rows[i].ItemArray);

                // Progress and cancel are checked every 500 rows: with 2000 rows, i=1000 reports
                // 50.
                if (i % 500 == 0)
                {
                    int progress = (int)((100 * i) / (float)this.dataTable.Rows.Count);
                    worker.ReportProgress(progress);
                    if (worker.CancellationPending)
                        return;
                }
            }

            worker.ReportProgress(100);

            // Written with a default info rather than the one read from the opened file.
            e.Result = CWriter.write(selectionFile, selectionDataTable, new CRecord.info(), worker);

            worker.ReportProgress(100);
        }

        private void writeSelectionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((bool)e.Result == false)
            {
                MessageBox.Show("Unable to save the file.", MainWnd.appName, MessageBoxButtons.OK);
            }
           
            // enable controls
            this.save.Enabled = true;
            // Save is enabled after an export whether or not there were edits.
            this.open.Enabled = true;
            this.saveSelectionAs.Enabled = true;
            this.createRecord.Enabled = true;
        }

        private void addWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            
            BackgroundWorker worker = sender as BackgroundWorker;

            string tempFile = (string)e.Argument;

            worker.ReportProgress(0);

            // Appends the records in the temp file to dataTable. An exception thrown here reaches
            // the completion handler as e.Error.
            CReader.deserialize(tempFile, dataTable, worker);

            worker.ReportProgress(100);
        }

        private void addWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The grid is rebound even after an error and shows whatever rows dataTable holds.
            if (e.Error != null)
                MessageBox.Show("Unable to read the dropped records.", MainWnd.appName, MessageBoxButtons.OK);

            this.bindData();

            // enable controls
            this.open.Enabled = true;
            // Added rows count as unsaved changes.
            this.save.Enabled = true;
            this.saveSelectionAs.Enabled = true;
            this.createRecord.Enabled = true;
        }

        private void removeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            bool[] selection = (bool[])e.Argument;
            // Rows appended since the flags were taken, by a drop on this same grid, lie past them
            // and stay.
            int nbRowsTotal = selection.Length;

            worker.ReportProgress(0);

            // Deleting from the end keeps the lower indices pointing at the rows they flagged.
            for (int i = nbRowsTotal - 1; i >= 0; --i) // delete from end
            {
                if (selection[i] == true)
                    dataTable.Rows.RemoveAt(i);

                if (i % 500 == 0)
                {
                    // Example: with 1000 flags, i=500 reports 50 and i=0 reports 100.
                    int progress = (int)((100 * (nbRowsTotal-i)) / (float)nbRowsTotal);
                    worker.ReportProgress(progress);
                    if (worker.CancellationPending)
                        return;
                }
            }

            worker.ReportProgress(100);
        }

        private void removeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Removed rows are unsaved changes, so save is enabled below.
            this.bindData();

            // enable controls
            this.open.Enabled = true;
            this.save.Enabled = true;
            this.saveSelectionAs.Enabled = true;
            this.createRecord.Enabled = true;
        }

        private void workers_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread for every worker. Every worker reports values between 0 and
            // 100.
            progressBar.Value = e.ProgressPercentage;
        }

        private void MainWnd_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A write is waited for, so that closing does not cut its file short.
            while (this.writeWorker.IsBusy || this.writeSelectionWorker.IsBusy)
                Application.DoEvents();

            // Closing is never cancelled: other busy workers only get a cancel request.
            bool close = true;
            if (this.readWorker.IsBusy == true)
            {
                this.readWorker.CancelAsync();
                close = false;
            }
            if (this.writeWorker.IsBusy == true)
            {
                this.writeWorker.CancelAsync();
                close = false;
            }
            if (this.writeSelectionWorker.IsBusy == true)
            {
                this.writeSelectionWorker.CancelAsync();
                close = false;
            }
            if (this.addWorker.IsBusy == true)
            {
                this.addWorker.CancelAsync();
                close = false;
            }
            if (this.removeWorker.IsBusy == true)
            {
                this.removeWorker.CancelAsync();
                close = false;
            }

            // The save prompt appears only when no worker was busy.
            if (close == true)
                checkSave();
        }
    }
}
