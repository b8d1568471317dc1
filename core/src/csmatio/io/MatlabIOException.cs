using System;
using System.IO;

namespace csmatio.io
{
    /// <summary>
    /// Exception raised on Matlab file input/output errors
    /// </summary>
    public class MatlabIOException : IOException
    {
        /// <summary>
        /// Derives from IOException, so callers catching IOException also catch Matlab errors.
        /// </summary>
        public MatlabIOException(string s) : base(s)
        {
        }
    }
}
