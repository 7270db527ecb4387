/*
 * Converts between the binary layout of a history file and DataTable rows. readRecord and readInfo
 * consume fields from a BinaryReader in a fixed order, and writeRecord and writeInfo emit the same
 * fields in the same order, so a read followed by a write gives back the same bytes. Dates go
 * through toSeconds and origin in both directions. The reader's position is the only state between
 * calls, so all records must be read before the config area.
 */
using System;
using System.Data;
using System.IO;

namespace eWS2300
{
    /// <summary>
    /// Layout of history.dat, little-endian: records of 36 bytes from offset 0, then the config
    /// area of 28 bytes. Values are copied as they stand, in the column order of
    /// MainWnd.formatDataTable.
    /// </summary>
    class CRecord
    {
        /// <summary>
        /// Eight 4-byte fields (uint or float) and two 2-byte ushorts: 8 × 4 + 2 × 2 = 36.
        /// </summary>
        public const int recordSize = 36;
        /// <summary>
        /// Seven 4-byte fields of info, stored after the last record.
        /// </summary>
        public const int infoSize = 28;
        /// <summary>
        /// Dates are stored as seconds since this moment, with no time-zone conversion.
        /// </summary>
        private static DateTime origin = new DateTime(1900, 1, 1, 0, 0, 0);

        /// <summary>
        /// Config area; a fresh one holds zeros.
        /// </summary>
        public class info
        {
            // meaning unknown: kept as read
            public uint unknown1;
            public uint unknown2;
            public float unknown3;
            public uint unknown4;
            public uint nbRecords;
            public uint firstDate;
            public uint lastDate;
        }

        static public uint toSeconds(DateTime date)
        {
            // The cast drops fractions of a second. For example, 2000-01-01 gives 3155673600,
            // which still fits in a uint.
            return (uint)(date - origin).TotalSeconds;
        }

        static public object[] readRecord(BinaryReader reader)
        {
            // Ten values, one per column, so the array can be passed straight to
            // DataTable.Rows.Add.
            object[] values = new object[10];
            values[0] = reader.ReadUInt32();
            values[1] = origin.AddSeconds(reader.ReadUInt32());
            values[2] = reader.ReadSingle();
            values[3] = reader.ReadSingle();
            values[4] = reader.ReadUInt32();
            values[5] = reader.ReadSingle();
            values[6] = reader.ReadSingle();
            values[7] = reader.ReadSingle();
            values[8] = reader.ReadUInt16();
            values[9] = reader.ReadUInt16();
            return values;
        }

        static public void writeRecord(BinaryWriter writer, DataRow row)
        {
            // Each cast unboxes, so the column must hold exactly this type, or
            // InvalidCastException is thrown.
            writer.Write((uint)row[0]);
            writer.Write(toSeconds((DateTime)row[1]));
            writer.Write((float)row[2]);
            writer.Write((float)row[3]);
            writer.Write((uint)row[4]);
            writer.Write((float)row[5]);
            writer.Write((float)row[6]);
            writer.Write((float)row[7]);
            writer.Write((ushort)row[8]);
            writer.Write((ushort)row[9]);
        }

        static public info readInfo(BinaryReader reader)
        {
            // The fields are read in the same order writeInfo writes them. Reordering either
            // method would shift every field of the config area.
            info info = new info();
            info.unknown1 = reader.ReadUInt32();
            info.unknown2 = reader.ReadUInt32();
            info.unknown3 = reader.ReadSingle();
            info.unknown4 = reader.ReadUInt32();
            info.nbRecords = reader.ReadUInt32();
            info.firstDate = reader.ReadUInt32();
            info.lastDate = reader.ReadUInt32();
            return info;
        }

        static public void writeInfo(BinaryWriter writer, info info)
        {
            writer.Write(info.unknown1);
            writer.Write(info.unknown2);
            writer.Write(info.unknown3);
            writer.Write(info.unknown4);
            writer.Write(info.nbRecords);
            writer.Write(info.firstDate);
            writer.Write(info.lastDate);
        }
    }
}
