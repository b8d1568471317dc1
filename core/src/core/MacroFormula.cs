/*
 * A named formula kept in a montage's macro list, identified by a Guid created when the object is
 * built. The copy constructor copies the name and formula text but gets its own new ID.
 */
using System;

namespace core
{
    public class MacroFormula : MontageFormula
    {
        string name;
        Guid id = Guid.NewGuid();

        /// <summary>
        /// The copy does not take over mf's montage, so it has to be attached again, for example
        /// through Montage.addMacro.
        /// </summary>
        public MacroFormula(MacroFormula mf)
        {
            this.name = mf.name;
            this.formula = mf.formula;
        }

        public MacroFormula(string Name, string Formula)
        {
            this.name = Name;
            this.formula = Formula;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Formula
        {
            get { return formula; }
            set { formula = value; }
        }

        public Guid ID
        {
            get { return id; }
        }

        public bool computeFormula()
        {
            return true;
        }
        
    }
}
