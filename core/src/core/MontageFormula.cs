/*
 * Turns a text formula into a computed signal. Signal and macro references written in braces are
 * rewritten into indexes into the current file's signal array or the montage's macro list. The
 * resulting expression is placed into a C# class template, compiled in memory and invoked by
 * reflection, and the result is stored in the signal field. testFormula and performTest check a
 * formula up front: one by character rules, the other by compiling without running.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Text.RegularExpressions;
//ze cs
using Microsoft.CSharp;
using System.CodeDom.Compiler;

namespace core
{
    /**
     * provadi vypocet signalu na zaklade zadaneho vzorce.
     * je ekvivalentni multithreadove zpracovani jednotlivych vzorcu
     * pri zobrazovani v montazi
     **/
    public class MontageFormula
    {
        public String formula;

        /// <summary>
        /// Holds the result of calculateSignal. It stays unchanged when compilation fails, and
        /// becomes null when the invocation throws or the formula returns null.
        /// </summary>
        public Signal signal;

        public Montage montage;

        public Thread thread;

        private bool isCompleted = false;

        /// <summary>
        /// Starts true and is cleared only after calculateSignal produces a non-null signal.
        /// </summary>
        public bool needCompute = true;

        /**
         * vypocet signalu. komponuje filtry a operace nad signaly a
         * nasledne provadi jejich vypocet. do atributu signal da vysledek
         **/
        public void calculateSignal(Object ID)
        {
            // The single object parameter matches ParameterizedThreadStart, so this method can
            // serve as a thread entry point.
            object dyn_class = GenerateDynamicComputeClass(parseFormula(this.formula));
            
            // Null here means compilation failed; the compiler errors have already been shown in a
            // message box.
            if (dyn_class == null)
            {
                Console.WriteLine("Nelze vygenerovat tridu, chyba v dynamickem kodu.");
                return;
            }
            else
            {
                try
                {
                    // The order must match getSignalFromLabel, which numbers macros by their
                    // position in macro_list. A reference rewritten to macros[2] reads the third
                    // entry of this list.
                    List<Signal> macros = montage.macro_list.ConvertAll(mf => mf.signal);
                    // The generated method catches its own exceptions and returns null, so a
                    // runtime failure in the formula usually surfaces as the null check below
                    // rather than in this catch.
                    signal = (Signal)dyn_class.GetType().InvokeMember("ComputeSignal", System.Reflection.BindingFlags.InvokeMethod, null, dyn_class, new object[] { macros });

                    // Results that are not already ModularSignal are wrapped, so the field always
                    // holds a ModularSignal after success.
                    if (!(signal is ModularSignal))
                    {
                        ModularSignal ms = new ModularSignal(signal);
                        signal = ms;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    MessageBox.Show("Exc: Signal " + ID + " nebyl vygenerovan.");
                }
                if (signal == null)
                {
                    Console.WriteLine("Chyba v konverzi, signal nebyl vygenerovan.");
                    MessageBox.Show("Signal " + ID + " nebyl vygenerovan.");
                }
                else
                {
                    // Non-int IDs still produce a signal, but its ID is left unset.
                    if (ID is int) signal.ID = (int)ID;
                    needCompute = false;
                }
            }
        }

        /**
         * desifrovani formule a vyhledavani referenci na jednotlive signaly
         **/
        public String parseFormula(String formula)
        {
            // Group 1 captures the label between the "s:" or "m:" prefix and the closing brace.
            // The prefix letter does not affect the lookup.
            string patt = @"{[sm]:([\w-+_?.,~! ]+)}";
            Match m = Regex.Match(formula ?? "", patt);

            // Matches are searched in the argument, but the substitutions are applied to the text
            // of the formula field.
            String s = this.formula;

            while (m.Success)
            {
                // Example: for "{s:Fp1} - {m:avg}", where Fp1 is the first channel and avg is the
                // third macro, the result is "signals[0] - macros[2]".
                String replacer = getSignalFromLabel(m.Groups[1].Value);
                if (replacer != null)
                {
                    // Replace substitutes every occurrence, so a repeated reference is rewritten
                    // on its first match.
                    s = s.Replace(m.Groups[0].Value, replacer);
                }
                else
                {
                    // A single unknown label rejects the whole formula. The callers then
                    // concatenate nothing after "return" in the template, so compilation reports
                    // errors.
                    return null;
                }
                m = m.NextMatch();
            }
            return s;
        }

        /**
         * metoda pouziva pri desifrovani vzorce pro testovani zda existuje
         * dany signal na kterem je zavislost
         **/

        public String getSignalFromLabel(String label)
        {

            // projdu makrosignaly v montazi
            int i = 0;
            // Macros are searched before channels, so a macro whose name equals a channel label
            // wins.
            foreach (MacroFormula mSignal in montage.macro_list)
            {
                if (mSignal.Name.Equals(label))
                {
                    return "macros[" + i + "]";
                }
                i++;
            }

            // projdu kanaly
            Core c = Core.getCore();
            i = 0;
            // The index counts positions in getSignals(), which is the same array the generated
            // code reads as signals.
            foreach (Signal s in c.currentFile.getSignals())
            {
                if (s.label.Equals(label))
                {
                    return "signals[" + i + "]";
                }
                i++;
            }

            return null;
        }

        /**
         * pomoci automaticke kompilace cs kodu se vytvori trida k provedeni 
         * operaci. trida se kompiluje v pameti, pokud se nezdari kompilace je navraceno <b>null</b>
         **/
        public Object GenerateDynamicComputeClass(string formulaCode)
        {
            // The formula becomes the expression after "return". The names signals and macros are
            // the ones the rewritten references index into. Any exception inside the expression
            // yields null.
            string include = @"
                using System;
                using System.IO;
                using System.Collections.Generic;

                namespace core {
                    public class DynamicCompute {

                        public Signal ComputeSignal(List<Signal> macros){
                            Core c = Core.getCore();
                            Signal[] signals = c.currentFile.getSignals();
                            try{
                                return " + formulaCode + ";}catch(Exception){return null;}}}}";

            CodeDomProvider cs_provider = new CSharpCodeProvider();
            ICodeCompiler compiler = cs_provider.CreateCompiler();

            CompilerParameters properts = new CompilerParameters();
            properts.GenerateExecutable = false;
            properts.GenerateInMemory = true;
            properts.ReferencedAssemblies.Add("System.dll");
            // Referencing the assembly that contains Core lets the generated code resolve Core,
            // Signal and the other types it uses.
            properts.ReferencedAssemblies.Add(typeof(Core).Assembly.Location);

            CompilerResults compile_result = compiler.CompileAssemblyFromSource(properts, include);

            if (compile_result.Errors.HasErrors)
            {
                Console.WriteLine("Objevily se chyby pri dynamicke kompilaci.");
                string errors = "";
                foreach (CompilerError ce in compile_result.Errors)
                {
                    errors += ce.ErrorText + "\n";
                }
                MessageBox.Show(errors);
                return null;
            }
            else
            {
                System.Reflection.Assembly ass = compile_result.CompiledAssembly;

                // The name must match the namespace and class written in the template above.
                return ass.CreateInstance("core.DynamicCompute");
            }
        }

        /**
         * vygeneruje testovaci tridu s formulí - testuje pouze uspesnost kompilace a chyby ktere z ni pochazi
         * vystupni parametr je zprava o chybach
         * */
        public bool GenerateDummyDynamicComputeClass(string formulaCode, out string errmsg)
        {
            // This template is the same as the one in GenerateDynamicComputeClass. Here it is only
            // compiled: no instance is created, so the formula never runs.
            string include = @"
                using System;
                using System.IO;
                using System.Collections.Generic;

                namespace core {
                    public class DynamicCompute {

                        public Signal ComputeSignal(List<Signal> macros){
                            Core c = Core.getCore();
                            Signal[] signals = c.currentFile.getSignals();
                            try{
                                return " + formulaCode + ";}catch(Exception){return null;}}}}";

            // pokusim se zkompilovat
            CodeDomProvider cs_provider = new CSharpCodeProvider();
            ICodeCompiler compiler = cs_provider.CreateCompiler();

            CompilerParameters properts = new CompilerParameters();
            properts.GenerateExecutable = false;
            properts.GenerateInMemory = true;
            properts.ReferencedAssemblies.Add("System.dll");
            properts.ReferencedAssemblies.Add(typeof(Core).Assembly.Location);

            CompilerResults compile_result = compiler.CompileAssemblyFromSource(properts, include);

            errmsg = "";

            if (compile_result.Errors.HasErrors) // chyby samotnou formalou
            {
                foreach (CompilerError ce in compile_result.Errors)
                {
                    errmsg += ce.ErrorText + "\n";
                }
                return false;
            }
            return true;
        }

        /**
         * vraci logickou hodnotu, zda je vzorec ve spravnem tvaru.
         * pokud je zadano extendedTest = true, testuje se takte, zda
         * pouze odpovida spravne syntaxi pri odstraneni textu ve slozenych zavorkach
         **/
        public bool testFormula(bool extendedTest = false)
        {
            // Without extendedTest, the method always returns true.
            if (extendedTest)
            {
                // nejprve si prevedu formulace na cisla
                String pattern = @"{[sm]:[ ]*([\w]+[\w-+_?.,~! \d]*)}";

                Match m = Regex.Match(formula, pattern);

                String s = formula;

                while (m.Success)
                {
                    String replacer = getSignalFromLabel(m.Groups[1].Value.Trim());
                    if (replacer != null)
                    {
                        // Each resolved reference becomes "0", so only the arithmetic around it is
                        // checked. Example: "{s:Fp1} * 2" becomes "0 * 2".
                        s = s.Replace(m.Groups[0].Value.Trim(), "0");
                    }
                    else
                    {
                        return false;
                    }
                    m = m.NextMatch();
                }

                // potom testuj na ostatni znaky
                pattern = "[^+\\-\\*/ \\}\\{\\)\\(\\]\\[0-9.]";
                Match m2 = Regex.Match(s, pattern);
                if (m2.Success)
                {
                    return false;
                }
            }
            return true;
        }

        /**
         *  test existence signalu a generovania kodu. v pripade chyboveho hlaseni vrati false a msg
         *  obsahuje popis chyby
         *  */

        public bool performTest(out String msg)
        {
            msg = "";

            string errtxt;
            // An unknown label makes parseFormula return null, which leads to a compile failure.
            // The test therefore also reports missing signals, as compiler error text.
            if (!GenerateDummyDynamicComputeClass(parseFormula(this.formula), out errtxt))
            {
                msg = errtxt;
                return false;
            }
            return true;
        }

    }
}
