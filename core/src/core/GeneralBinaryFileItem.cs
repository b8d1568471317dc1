using System;
using System.Collections.Generic;
using System.Linq;

namespace core
{
    /// <summary>
    /// This class represents a single item in a general binary file. Instance of 
    /// this class is created for each row of data from a general binary
    /// </summary>
    public class GeneralBinaryFileItem
    {
        /// <summary>
        /// The file whose header defined this row's columns.
        /// </summary>
        private GeneralBinaryFile binaryFile;

        /// <summary>
        /// A list of GeneralBinaryFileItemColumn data columns added through code.
        /// </summary>
        private List<GeneralBinaryFileItemColumn> columns = new List<GeneralBinaryFileItemColumn>();

        /// <summary>
        /// Default constructor for GeneralBinaryFileItem class. 
        /// </summary>
        /// <param name="binaryFile">The GeneralBinaryFile object.</param>
        public GeneralBinaryFileItem(GeneralBinaryFile binaryFile)
        {
            this.binaryFile = binaryFile;
            
            //Create a GeneralBinaryFileItemColumn for each column found in the GeneralBinaryFile.
            foreach (GeneralBinaryFileHeader hdr in binaryFile.Header)
            {
                columns.Add(GeneralBinaryFileItemColumn.instance(hdr.Type));
            }
        }

        public GeneralBinaryFile generalBinaryFile
        {
            get
            {
                return binaryFile;
            }
        }

        /// <summary>
        /// Gets the list of GeneralBinaryFileItemColumns.
        /// </summary>
        public List<GeneralBinaryFileItemColumn> Columns
        {
            // Returns the live list, so changes to it change this item.
            get
            {
                return columns;
            }
        }

        /// <summary>
        /// Prints the values in all columns.
        /// </summary>
        public void Print()
        {
            Console.Write("| ");
            foreach (GeneralBinaryFileItemColumn column in columns)
            {
                Console.Write(column.Value + " | ");
            }
            Console.WriteLine("");
        }

    }
}
