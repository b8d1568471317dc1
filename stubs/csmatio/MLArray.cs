// Stand-in for the csmatio MAT-file library (not served): the MLArray base type with the members
// that core/src/csmatio/types/MLCell.cs and core.Matfile call.
namespace csmatio.types
{
    public class MLArray
    {
        public const int mxDOUBLE_CLASS = 6;

        private string name;
        private int[] dims;
        private int type;
        private int attributes;

        public MLArray(string name, int[] dims, int type, int attributes)
        {
            this.name = name;
            this.dims = (int[])dims.Clone();
            this.type = type;
            this.attributes = attributes;
        }

        public string Name { get { return name; } }
        public int[] Dimensions { get { return dims; } }
        public int M { get { return dims.Length > 0 ? dims[0] : 0; } }
        public int N { get { return dims.Length > 1 ? dims[1] : 0; } }

        /// <summary>
        /// Column-major position of (m, n).
        /// </summary>
        public int GetIndex(int m, int n)
        {
            return m + n * M;
        }

        public virtual string ContentToString()
        {
            return Name + " = []";
        }

        /// <summary>
        /// The values as an m by n array of doubles; null for arrays without numeric content.
        /// </summary>
        public virtual object convertToArray(int m, int n)
        {
            return null;
        }
    }

    public class MLEmptyArray : MLArray
    {
        public MLEmptyArray() : base(null, new int[] { 0, 0 }, 0, 0) { }
    }

    /// <summary>
    /// A numeric matrix, its values kept as doubles in column-major order.
    /// </summary>
    public class MLNumericArray : MLArray
    {
        private double[] real;

        public MLNumericArray(string name, int[] dims, double[] real) : base(name, dims, mxDOUBLE_CLASS, 0)
        {
            this.real = real;
        }

        public override string ContentToString()
        {
            return Name + " = [" + string.Join(" ", real) + "]";
        }

        public override object convertToArray(int m, int n)
        {
            double[,] result = new double[m, n];
            for (int i = 0; i < m; i++)
                for (int j = 0; j < n; j++)
                    result[i, j] = real[GetIndex(i, j)];
            return result;
        }
    }
}
