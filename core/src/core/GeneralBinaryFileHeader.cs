/*
 * Pairs a column name with its declared data type, so that values for a binary file column can be
 * checked against that type.
 */
using System;

namespace core
{
    /// <summary>
    /// tato třída je kvůli tomu, že je třeba v binárním souboru u každého sloupce mít zadaný datový typ
    /// </summary>
    public class GeneralBinaryFileHeader
    {
        /// <summary>
        /// název sloupce
        /// </summary>
        string name;

        /// <summary>
        /// datový typ sloupce
        /// </summary>
        GeneralBinaryFile.ColumnTyp type;

        /// <summary>
        /// Name and type are fixed at construction and exposed only through read-only properties.
        /// </summary>
        public GeneralBinaryFileHeader(String name, GeneralBinaryFile.ColumnTyp type)
        {
            this.name = name;
            this.type = type;
        }

        public String Name
        {
            get
            {
                return name;
            }
        }

        public GeneralBinaryFile.ColumnTyp Type
        {
            get
            {
                return type;
            }
        }

        /// <summary>
        /// Checks the value's runtime type without conversion, so an int never passes for a DOUBLE
        /// column and null fails every type. FLOAT and SINGLE both accept float, and a type not
        /// listed falls through to false.
        /// </summary>
        public bool isValid(Object compare)
        {
            switch (type)
            {
                case GeneralBinaryFile.ColumnTyp.DOUBLE:
                    return (compare is Double);
                case GeneralBinaryFile.ColumnTyp.FLOAT:
                    return (compare is float);
                case GeneralBinaryFile.ColumnTyp.INT:
                    return (compare is int);
                case GeneralBinaryFile.ColumnTyp.SINGLE:
                    return (compare is float);
                case GeneralBinaryFile.ColumnTyp.STRING:
                    return (compare is String);
                case GeneralBinaryFile.ColumnTyp.UINT:
                    return (compare is uint);
            }
            return false;
        }
    }
}
