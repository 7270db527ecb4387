using System;
using System.ComponentModel;
using System.Data;
using System.IO;

namespace eWS2300
{
    class CWriter
    {
        /// <summary>
        /// Writes the rows of dt in date order, then the config area: info's unknown values as
        /// given, with the number of records and the first and last dates written. Returns false
        /// when the file cannot be written.
        /// </summary>
        static public bool write(string fileName, DataTable dt, CRecord.info info, BackgroundWorker worker)
        {
            try
            {
                // Not the default view, whose order a click on a grid header changes.
                DataView view = new DataView(dt, "", "Date ASC", DataViewRowState.CurrentRows);
                CRecord.info written = new CRecord.info();
                written.unknown1 = info.unknown1;
                written.unknown2 = info.unknown2;
                written.unknown3 = info.unknown3;
                written.unknown4 = info.unknown4;
                written.nbRecords = (uint)view.Count;

                using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
                {
                    for (int i = 0; i < view.Count; ++i)
                    {
                        CRecord.writeRecord(writer, view[i].Row);

                        if (i % 500 == 0)
                            worker.ReportProgress((int)((100 * i) / (float)view.Count));
                    }

                    if (view.Count > 0)
                    {
                        written.firstDate = CRecord.toSeconds((DateTime)view[0][1]);
                        written.lastDate = CRecord.toSeconds((DateTime)view[view.Count - 1][1]);
                    }
                    CRecord.writeInfo(writer, written);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the rows of dt whose flag is set, with no config area, for a drag to another
        /// window.
        /// </summary>
        static public void serialize(string file, DataTable dt, bool[] selection)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
            {
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    if (selection[i] == true)
                        CRecord.writeRecord(writer, dt.Rows[i]);
                }
            }
        }
    }
}
