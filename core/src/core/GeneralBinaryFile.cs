/*
 * Writes a simple table file, and partly reads it back, through one FileStream shared by a
 * BinaryReader and a BinaryWriter. Columns are declared first; rows are then built with
 * GenerateItem or AddRow and kept in memory. Save writes the column count, the column names and
 * then every row's column values in order. Read restores only the column list. Neither method
 * rewinds the stream, so each works from wherever the shared position is. Close, or the finalizer,
 * releases the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace core
{
    public class GeneralBinaryFile
    {
        private GeneralFileAccess access;
        private BinaryReader bReader;
        private BinaryWriter bWriter;
        private FileStream fStream;
        private List<GeneralBinaryFileItem> items = new List<GeneralBinaryFileItem>();
        private List<GeneralBinaryFileHeader> columns = new List<GeneralBinaryFileHeader>();
        private string fileName = "";
        /// <summary>
        /// This fixed per-column size is used by HeaderLength; for example, three columns give 21.
        /// </summary>
        private int COLUMN_LENGTH_STRING = 7;

        public GeneralBinaryFile(string fileName, GeneralFileAccess access)
        {
            FileName = fileName;
            this.access = access;
            // A file to write is created anew, one to read is opened (or created when missing).
            // The reader and writer share this one stream, so they also share one position.
            fStream = new FileStream(FileName, access == GeneralFileAccess.Write ? FileMode.Create : FileMode.OpenOrCreate);
            bReader = new BinaryReader(fStream);
            bWriter = new BinaryWriter(fStream);
        }
        public GeneralBinaryFile(string fileName, GeneralBinaryFileHeader[] headers, GeneralFileAccess access)
            : this(fileName, access)
        {
            foreach (GeneralBinaryFileHeader header in headers)
            {
                AddColumn(header);
            }
        }
        /// <summary>
        /// Closes the stream if Close was not called, and ignores any error.
        /// </summary>
        ~GeneralBinaryFile()
        {
            try
            {
                fStream.Close();
                bReader.Close();
                bWriter.Close();
            }
            catch (Exception) { }
        }
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
        public int HeaderLength
        {
            get { return columns.Count * COLUMN_LENGTH_STRING; }
        }
        public GeneralBinaryFileHeader[] Header
        {
            get { return columns.ToArray(); }
        }
        /// <summary>
        /// Columns are fixed once the first row exists, because every row holds one value per
        /// column.
        /// </summary>
        public void AddColumn(string name, ColumnTyp type)
        {
            if (items.Count > 0)
            {
                throw new Exception("Item has beed added. U can not add column");
            }
            columns.Add(new GeneralBinaryFileHeader(name, type));
        }
        public void AddColumn(GeneralBinaryFileHeader column)
        {
            if (items.Count > 0)
            {
                throw new Exception("Item has beed added. U can not add column");
            }
            columns.Add(column);
        }
        public void AddRow(GeneralBinaryFileItem item)
        {
            // Only items made by GenerateItem on this same file are accepted; the check is by
            // reference.
            if (item.generalBinaryFile != this)
            {
                throw new Exception("Item does not fit with this object. Use Generate method.");
            }
            items.Add(item);
        }
        public void AddRow(params object[] obs)
        {
            // Values are given in column order, one per column. Each must pass that column's
            // isValid check, or an exception is thrown and the row is not added.
            if (obs.Length != columns.Count)
            {
                throw new Exception("Item does not fit with this object. Check number of parameters.");
            }
            GeneralBinaryFileItem item = GenerateItem();
            for (int i = 0; i < obs.Length; i++)
            {
                if (!columns[i].isValid(obs[i]))
                {
                    throw new Exception("Type in column " + i + " does not fit");
                }
                item.Columns[i].Value = obs[i];
            }
            AddRow(item);
        }
        public GeneralBinaryFileItem GenerateItem()
        {
            return new GeneralBinaryFileItem(this);
        }
        public List<GeneralBinaryFileItem> Rows
        {
            get { return items; }
        }
        public void Close()
        {
            try
            {
                fStream.Close();
                bReader.Close();
                bWriter.Close();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// The count is written as a 4-byte integer and each name in BinaryWriter's length-prefixed
        /// format, which is what Read expects. Written data may stay in the stream's buffer until
        /// Close.
        /// </summary>
        public void Save()
        {
            if (access != GeneralFileAccess.Write)
            {
                throw new Exception("File is not to write");
            }
            SaveInt(columns.Count);
            foreach (GeneralBinaryFileHeader column in columns)
            {
                SaveString(column.Name);
            }
            Rows.ForEach(SaveRow);
        }
        private void SaveRow(GeneralBinaryFileItem row)
        {
            Console.WriteLine("saving row");
            row.Columns.ForEach(SaveColumn);
        }
        private void SaveColumn(GeneralBinaryFileItemColumn col)
        {
            col.Write(bWriter);
        }
        private void SaveInt(int value)
        {
            bWriter.Write(value);
        }
        private void SaveString(string value)
        {
            bWriter.Write(value);
        }
        public void Read()
        {
            if (access != GeneralFileAccess.Read)
            {
                throw new Exception("File is not to read");
            }
            // Reads back only the header: row data after it stays unread, and column types are not
            // stored, so every column comes back as STRING. A missing file opened for reading is
            // created empty, and ReadInt32 then throws an EndOfStreamException.
            int count = bReader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                AddColumn(bReader.ReadString(), ColumnTyp.STRING);
            }
        }
        public enum ColumnTyp
        {
            INT = 0,
            STRING = 1,
            FLOAT = 2,
            UINT = 3,
            SINGLE = 4,
            DOUBLE = 5
        }
        public enum GeneralFileAccess
        {
            Read = 0,
            Write = 1
        }
    }
}
