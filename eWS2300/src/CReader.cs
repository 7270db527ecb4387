using System;
using System.ComponentModel;
using System.Data;
using System.IO;

namespace eWS2300
{
    class CReader
    {
        /// <summary>
        /// Replaces the rows of dt with the records of a history.dat and fills info from its
        /// config area. Returns false when the file cannot be read, its length does not fit, or
        /// the worker is cancelled.
        /// </summary>
        static public bool read(string fileName, DataTable dt, out CRecord.info info, BackgroundWorker worker)
        {
            info = new CRecord.info();
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
                {
                    long length = reader.BaseStream.Length - CRecord.infoSize;
                    if (length < 0 || length % CRecord.recordSize != 0)
                        return false;

                    dt.Clear();
                    if (!readRecords(reader, (int)(length / CRecord.recordSize), dt, worker))
                        return false;

                    info = CRecord.readInfo(reader);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends to dt every record of a file written by CWriter.serialize.
        /// </summary>
        static public void deserialize(string file, DataTable dt, BackgroundWorker worker)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
            {
                readRecords(reader, (int)(reader.BaseStream.Length / CRecord.recordSize), dt, worker);
            }
        }

        static private bool readRecords(BinaryReader reader, int nbRecords, DataTable dt, BackgroundWorker worker)
        {
            for (int i = 0; i < nbRecords; ++i)
            {
                dt.Rows.Add(CRecord.readRecord(reader));

                // Progress and cancellation are checked every 500 records, as in MainWnd.
                if (i % 500 == 0)
                {
                    worker.ReportProgress((int)((100 * i) / (float)nbRecords));
                    if (worker.CancellationPending)
                        return false;
                }
            }
            return true;
        }
    }
}
