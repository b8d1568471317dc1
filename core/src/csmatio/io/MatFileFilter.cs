/*
 * Decides by name which arrays pass. An empty filter lets every name through; otherwise only names
 * added with AddArrayName match, compared exactly and case-sensitively.
 */
using System;
using System.Collections;

namespace csmatio.io
{
    public class MatFileFilter
    {
        private ArrayList _filter;

        public MatFileFilter()
        {
            _filter = new ArrayList();
        }

        public MatFileFilter(string[] Names):this()
        {
            foreach (var name in Names)
            {
                AddArrayName(name);
            }
        }


        public void AddArrayName(string Name)
        {
            _filter.Add(Name);
        }

        public bool Matches(String Name)
        {
            if (_filter.Count == 0) return true;
            return _filter.Contains(Name);
        }
    }
}
