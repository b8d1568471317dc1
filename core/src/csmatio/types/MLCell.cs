using System;
using System.Collections;
using System.Text;

namespace csmatio.types
{
    /// <summary>
    /// Represents the Matlab cell array type
    /// </summary>
    /// 
    /// <remarks>
    /// Each cell can hold any variable including other arrays
    /// </remarks>

    public class MLCell : MLArray
    {
        #region CONSTRUCTORS
        /// <summary>
        /// Constructor Parameters
        /// </summary>
        /// <param name="_Name">Name of the array</param>
        /// <param name="_Dims">Integer array with the dimensions of the array</param>
        public MLCell( string Name, int[] Dims ) : this( Name, Dims, 1, 0 ) { }

        /// <summary>
        /// Constructor Parameters
        /// </summary>
        /// <param name="_Name">Name of the array</param>
        /// <param name="_Dims">Integer array with the dimensions of the array</param>
        /// <param name="_Type">Matlab type of the elements</param>
        /// <param name="_Attributes">Attributes of the array</param>
        public MLCell( string Name, int[] Dims, int Type, int Attributes ) : base( Name, Dims, Type, Attributes )
        {
            // Cells are stored flat, M*N entries, each first filled with an empty array so every
            // position has a value.
            _cells = new ArrayList( M * N );

            //initialize cells
            for ( int i = 0; i < M * N; i++ )
                _cells.Add( new MLEmptyArray() );
        }
        #endregion

        #region ACCESORS
        /// <summary>
        /// Indexer
        /// </summary>
        /// <param name="i">index i</param>
        /// <param name="j">index i</param>
        /// <returns>Matlab array at position (i,j)</returns>
        public MLArray this[ int m, int n ]
        {
            // GetIndex maps (m,n) to the flat position; the single-index indexer uses that flat
            // position directly.
            get { return (MLArray)_cells[ this.GetIndex( m, n ) ]; }
            set { _cells[ this.GetIndex( m, n ) ] = value; }
        }

        /// <summary>
        /// Indexer - subscript indexing
        /// </summary>
        /// <param name="Index">Index</param>
        /// <returns>Matlab array at position (i,j)</returns>
        public MLArray this[ int Index ]
        {
            get { return (MLArray)_cells[ Index ]; }
            set { _cells[ Index ] = value; }
        }

        /// <summary>
        /// Gets arraylist of cells
        /// </summary>
        public ArrayList Cells
        {
            get { return _cells; }
        }
        #endregion

        #region ToSTRING
        /// <summary>
        /// To String
        /// </summary>
        /// <returns>String with the description of the matrix</returns>
        public override string ContentToString()
        {
            // Prints row by row with tab-separated cells, calling each nested array's own
            // ContentToString.
            StringBuilder buff = new StringBuilder();
            buff.Append( Name + " = \n" );

            for ( int i = 0; i < M; i++ )
            {
                buff.Append( "\t" );
                for ( int j = 0; j < N; j++ )
                {
                    buff.Append( this[ i, j ].ContentToString() );
                    buff.Append( "\t" );
                }
                buff.Append( "\n" );
            }
            return buff.ToString();
        }
        #endregion

        #region PRIVATE_MEMBERS
        private ArrayList _cells;
        #endregion
    }
}
