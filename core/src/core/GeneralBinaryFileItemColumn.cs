/*
 * Holds one typed column value of a GeneralBinaryFile record and moves it to and from binary
 * streams. The abstract base stores the value as an object together with its ColumnTyp. The
 * factory instance picks the generic subclass that matches a ColumnTyp. The subclass's Write and
 * Read switch on that ColumnTyp to write or read the matching primitive, so a file must be read
 * with the same column types it was written with. Read returns the value it read without storing
 * it in Value.
 */
using System;
using System.IO;


namespace core
{
    public abstract class GeneralBinaryFileItemColumn
    {
        protected object value;
        protected GeneralBinaryFile.ColumnTyp type;

        public abstract void Write(BinaryWriter bWriter);
        public abstract object Read(BinaryReader bReader);

        /// <summary>
        /// Returns null for a ColumnTyp that none of the cases covers. FLOAT and SINGLE both map to
        /// float and use 4 bytes.
        /// </summary>
        public static GeneralBinaryFileItemColumn instance( GeneralBinaryFile.ColumnTyp type)
        {
            GeneralBinaryFileItemColumn gbc = null;

            switch (type)
            {
                case GeneralBinaryFile.ColumnTyp.DOUBLE:    gbc = new GeneralBinaryFileItemColumn<double>(type); break;
                case GeneralBinaryFile.ColumnTyp.FLOAT:     gbc = new GeneralBinaryFileItemColumn<float>(type);break;
                case GeneralBinaryFile.ColumnTyp.INT:       gbc = new GeneralBinaryFileItemColumn<int>(type);break;
                case GeneralBinaryFile.ColumnTyp.SINGLE:    gbc = new GeneralBinaryFileItemColumn<float>(type);break;
                case GeneralBinaryFile.ColumnTyp.STRING:    gbc = new GeneralBinaryFileItemColumn<string>(type);break;        
                case GeneralBinaryFile.ColumnTyp.UINT:    gbc = new GeneralBinaryFileItemColumn<uint>(type);break;        
            }


            return gbc;
        }


        public virtual object Value 
        {
            get { return value; }
            set { this.value = value; }
        }
    }

    public class GeneralBinaryFileItemColumn<T> : GeneralBinaryFileItemColumn
    {

        public GeneralBinaryFileItemColumn(GeneralBinaryFile.ColumnTyp t)
        {
            this.type = t;
        }
        /// <summary>
        /// This constructor does not set type, so the column keeps the enum's default member, and
        /// that member decides what Write emits.
        /// </summary>
        public GeneralBinaryFileItemColumn(T value)
        {
            this.value = value;
        }

        public override void Write(BinaryWriter bWriter)
        {
            // A value never set is written as the column type's default ("" for text).
            object Value = this.Value ?? (object)default(T) ?? "";
            switch (type)
            {
                case GeneralBinaryFile.ColumnTyp.DOUBLE:
                    // Values are converted through text, so any value whose ToString parses as the
                    // column type can be written. For example, int 3 in a DOUBLE column is written
                    // as an 8-byte 3.0.
                    bWriter.Write(Double.Parse(Value.ToString()));
                    break;
                case GeneralBinaryFile.ColumnTyp.FLOAT:
                    bWriter.Write(float.Parse(Value.ToString()));
                    break;
                case GeneralBinaryFile.ColumnTyp.INT:
                    bWriter.Write(int.Parse(Value.ToString()));
                    break;
                case GeneralBinaryFile.ColumnTyp.SINGLE:
                    bWriter.Write(float.Parse(Value.ToString()));
                    break;
                case GeneralBinaryFile.ColumnTyp.STRING:
                    // BinaryWriter writes the string with a length prefix, which is exactly what
                    // ReadString expects on the way back.
                    bWriter.Write(Value.ToString());    
                    break;
                case GeneralBinaryFile.ColumnTyp.UINT:
                    bWriter.Write(uint.Parse(Value.ToString()));
                    break;
            }
        }

        public override object Read(BinaryReader bReader)
        {
            object res = null;

            // The bytes consumed depend only on the ColumnTyp (8 for DOUBLE, 4 for FLOAT, SINGLE,
            // INT and UINT). A type no case covers reads nothing and returns null.
            switch (type)
            {
                case GeneralBinaryFile.ColumnTyp.DOUBLE:
                    res = bReader.ReadDouble();
                    break;
                case GeneralBinaryFile.ColumnTyp.FLOAT:
                    res = bReader.ReadSingle();
                    break;
                case GeneralBinaryFile.ColumnTyp.INT:
                    res = bReader.ReadInt32();
                    break;
                case GeneralBinaryFile.ColumnTyp.SINGLE:
                    res = bReader.ReadSingle();
                    break;
                case GeneralBinaryFile.ColumnTyp.STRING:
                    res = bReader.ReadString();
                    break;
                case GeneralBinaryFile.ColumnTyp.UINT:
                    res = bReader.ReadUInt32();
                    break;
            }

            return res;
        }
    }
}
