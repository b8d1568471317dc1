using System;
using SharpGL;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;


using core;

namespace doctor_ui
{

    /// <summary>
    ///     Třída, která má za úkol kreslení grafu pro eeg záznam<br />
    ///     Tato třída zapouzdřuje OpenGLControl pro kreslení grafu, panely pro osy Y a X
    /// </summary>
    public class GraphPanel : System.Windows.Forms.Panel
    {

        /// <summary>
        /// This is the spacing in seconds of the time lines in paintLabels. It must stay above zero
        /// or that loop never ends.
        /// </summary>
        public static float TIME_LABELS = 1.0f; //počet sekund mezi jednotlivýma svislejma čarama

        //konstatny zvyraznovacich vlajek
        public int highlightFlagSize = 4;

        // orezani okna OpenGL, aby bylo posune o trochu vyse a tim se pracovalo i s okrajama. Vetsinou se pritom prichazelo o spodni pulku pisma. tohle to kompaenzuje
        private int OpenGLHeightOffset = 90;



        private int c = 0;

        //singleon
        public static GraphPanel gp;

        //zapouzdřuje implentaci kreslení v OpenGL pomocí vrstvy SharpGL
        private OpenGLControl openGLControl1;

        //pocet vzorku na jeden radek v segmentu. 
        private int length;

        //konfigurace openGL
        private OpenGL gl;

        //panel pro Y osu
        private GraphAxis leftContext;
        //panel pro X osu
        private GraphAxis bottomAxis;

        private System.Collections.Generic.List<core.EEGEvent> events;

        private DoctorView dv;
        public System.Drawing.Point mousePosition = new Point();
        private core.Core core = global::core.Core.getCore();
        private EventControler ec = EventControler.getControler();

        private core.Signal[] signals;




        //nechá se tu kvůli monitoringu debug informací kolem events
        private bool isDebuggingEvents = false;
        //to co events ale pro osy
        private bool isDebuggingAxis = false;

        public System.Drawing.Point mousePositionPoint = new Point();

        /// <summary>
        ///     Konstruktor pro panel vykreslujicí graf.<br />
        /// Vytvoření vráací novou instanci.<br />
        /// </summary>
        /// <param name="p">panel pro nadřazenou třídu</param>
        /// <param name="length">pocet vzorku na jeden radek v segmentu</param>
        /// <param name="h">Výška GraphPanelu</param>
        /// <param name="w">Šířka GraphPanelu</param>
        public GraphPanel(Panel p, int length, int h, int w)
        {
            // This last-created panel becomes the shared instance.
            GraphPanel.gp = this;
            events = core.EegEvents;
            this.length = length;

            this.Width = w;
            this.Height = h;

            dv = ((DoctorModule)core.getView(doctor_ui.Properties.Settings.Default.viewName)).view;

            leftContext = new GraphAxis(1);
            leftContext.Width = 50;
            leftContext.Dock = System.Windows.Forms.DockStyle.Left;
            leftContext.BackColor = System.Drawing.Color.White;

            /// pripoji panel pro X osu pod panel pro OpenGL. stejne uzitecne to je i pro tisk eventu, ktery je vsak pro lepsi manipulaci v samostatne tride. 
            p.Controls.Add(leftContext);

            bottomAxis = new GraphAxis(2);
            this.bottomAxis.AccessibleRole = System.Windows.Forms.AccessibleRole.ScrollBar;
            this.bottomAxis.AllowDrop = true;
            this.bottomAxis.Size = new System.Drawing.Size(w, 30);
            this.bottomAxis.TabIndex = 3;
            this.bottomAxis.Dock = System.Windows.Forms.DockStyle.Bottom;

            p.Controls.Add(bottomAxis);
            p.Controls.SetChildIndex(this.bottomAxis, 0);

            // The constructor uses this instead of prepocitejOsy, because openGLControl1 does not
            // exist yet and prepocitejOsy resizes it. dv must already be set, since winWidth and
            // winHeight read it.
            this.createNewView();


            openGLControl1 = new OpenGLControl();
            ((System.ComponentModel.ISupportInitialize)(this.openGLControl1)).BeginInit();
            this.SuspendLayout();

            /// openGLControl1
            this.openGLControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.openGLControl1.BitDepth = 32;
            this.openGLControl1.DrawFPS = false;
            this.openGLControl1.FrameRate = 0F;
            this.openGLControl1.Location = new System.Drawing.Point(50, 0);
            this.openGLControl1.Name = "openGLControl1";
            this.openGLControl1.RenderContextType = RenderContextType.NativeWindow;
            this.openGLControl1.Size = new System.Drawing.Size((int)winWidth, (int)(winHeight + this.OpenGLHeightOffset));
            this.openGLControl1.TabIndex = 0;
            this.openGLControl1.OpenGLDraw += new System.Windows.Forms.PaintEventHandler(this.openGLControl1_OpenGLDraw);

            // Invalidating the panel also redraws the graph, on top of the control's own
            // OpenGLDraw.
            this.Invalidated += new InvalidateEventHandler(this.Invalidate_OpenGLDraw);

            this.Controls.Add(openGLControl1);
            ((System.ComponentModel.ISupportInitialize)(this.openGLControl1)).EndInit();
            this.PerformLayout();


            // gl is valid only once the control exists; every drawing method depends on it.
            gl = openGLControl1.OpenGL;
            // nastavení barev panelu
            openGLControl1.BackColor = Color.Purple;
        }

        /// <summary>
        ///     Funkce vraci podlouvaci instanci OpenGLControl
        /// </summary>
        /// <returns name="OpenGLControlValue">Instance OpenGLControl</returns>
        public OpenGLControl OpenGLControl
        {
            get
            {
                return openGLControl1;
            }
        }


        /// <summary>
        /// 
        /// Vraci acualni sirku vnitrniho okna openGL. Prototo co chci mit volne misto nalevo vytvorim osu Y, tim padem je na vypocet nutne to prave tuto very i odecist. 
        /// </summary>
        /// <see cref="Property winHeight"/>
        public float winWidth
        {
            get
            {
                // The 50 px matches the width of the left axis panel and the control's x offset.
                return dv.viewSize.Width - 50;
            }
        }

        /// <summary>
        /// 
        /// Vraci acualni vysku vnitrniho okna openGL. Prototo co chci mit volne misto dole vytvorim osu X, tim padem je na vypocet nutne to prave tuto very i odecist. 
        /// To same i pro jednotlive signaly. Navic jeste odecitam pult, trochu i sirky timelinu
        /// </summary>
        /// <see cref="Property winWidth"/>
        public float winHeight
        {
            get
            {
                // The 30 px is the bottom axis height; a further 20 px is reserved below the
                // traces.
                return dv.viewSize.Height - 30 - 20;
            }
        }

        /// <param name="number">Cislo pouzite jako check</param>
        /// <param name="start">Start rozmezi ve ktermez se testuje panost</param>
        /// <param name="end">Stop rozmezi ve ktermez se testuje panost</param>
        /// <returns>True/false podle toho zda se number nachazi v danem range</returns>
        private bool isBetween(float number, float start, float end)
        {
            return number >= start && number <= end;
        }

        /// <summary>
        ///     Rati zda je zadana hodnota viditelna v panelu<br />
        /// </summary>
        /// <param name="number">Cislo pouzite jako check</param>
        /// <returns>True/false podle toho zda se number nachazi v nastavenem viditelnem rozmezi</returns>
        private bool isVisible(float number)
        {
            return isBetween(number, core.time_offset, core.time_offset + core.timeScale);
        }

        /// <summary>
        ///     Rati zda je zadane range viditelne v panelu<br />
        /// </summary>
        /// <param name="number1">Rozmezi cisla pouzite jako check</param>
        /// <param name="number2">Rozmezi cisla pouzite jako check</param>
        /// <returns>True/false podle toho zda se number nachazi v nastavenem viditelnem rozmezi</returns>
        private bool isVisible(float number1, float number2)
        {
            float start = number1;
            float end = number2;
            //ringl v rozmezi <start; end> pokud bude zadáno opačně
            if (start > end)
            {
                start = number2;
                end = number1;
            }

            // The range is visible if either end lies in the window or it spans the whole window.
            // Example: window 10..20 and event 5..25 passes only by the third test.
            return isVisible(start) || isVisible(end) || (start < core.time_offset && end > (core.time_offset + core.timeScale));
        }

        /// <summary>
        ///     Funkce prevadi aktualni casovou pozici na pixelovou vezlu
        /// </summary>
        /// <param name="position">Pozice v sekundach</param>
        /// <returns>Pixelova pozice ve vnitrnim okne openGL</returns>
        public int convertTimePositionToXYPosition(float position)
        {
            // This scales by winWidth, as the traces and events do. Example: width 1050 and
            // timeScale 10 give 105 px per second, so 2 s maps to 210.
            float x = (winWidth / core.timeScale);
            return (int)(x * position);
        }

        /// <summary>
        ///     Funkce hleda signal, ktery je nejblize dane pixelove poloze
        /// </summary>
        /// <param name="p">Pixelova pozice ve vnitrnim okne openGL</param>
        /// <returns>Index signalu nejblize dane pixelove pozici</returns>
        public int signalAtXY(Point p)
        {
            return signalAtXY(p.X, p.Y);
        }

        /// <summary>
        ///     Funkce hleda signal, ktery je nejblize dane pixelove poloze
        /// </summary>
        /// <param name="X">Pixelova pozice X ve vnitrnim okne openGL</param>
        /// <param name="Y">Pixelova pozice Y ve vnitrnim okne openGL</param>
        /// <returns>Index signalu nejblize dane pixelove pozici</returns>
        public int signalAtXY(int X, int Y)
        {
            // Picks the active trace whose drawn y comes closest to Y within ±20 samples of the
            // cursor. With no active traces, signals[0] throws.
            core.MontageSignal[] signals = core.activeMontage.getActiveSignalTraces();
            int foundIndex = 0;
            // Any trace sample closer than 9999 px beats this start value; if none is closer,
            // index 0 is returned.
            double foundDelta = 9999;
            double startPositionPercent = X / winWidth;
            int inverseHelper = 1;
            if (core.inverse_amplitude)
            {
                inverseHelper = -1;
            }
            for (int i = 0; i < signals.Length; i++)
            {
                // This is the sample under the cursor. Example: offset 3, SamplesPerRecord 256,
                // timeScale 10, X at half of winWidth gives 768 + 1280 = 2048, so samples
                // 2028..2068 are scanned.
                int kurzor = (int)(core.time_offset * signals[i].signal.SamplesPerRecord + core.timeScale * startPositionPercent * signals[i].signal.SamplesPerRecord);
                int start = kurzor - 20;
                int stop = kurzor + 20;
                float calcValue = (float)(signals[i].signal.normalizeAmp * signals[i].signal.ampScale * core.ampScale);
                for (int j = start; j <= stop; j++)
                {
                    // A negative start is moved up to the first sample and the scan goes on from
                    // there.
                    if (j < 0)
                    {
                        j = 0;
                    }
                    if (j >= signals[i].signal.records.Length)
                    {
                        break;
                    }
                    // This must use the same y formula as printGraph (baseline plus amplitude ×
                    // calcValue, sign-flipped when inverted), or the picked trace will not match
                    // what is on screen.
                    double posunutiGrafu = signals[i].signal.osa + signals[i].signal.records[j, true] * calcValue * inverseHelper;
                    double delta = Math.Abs(posunutiGrafu - Y);
                    if (delta < foundDelta)
                    {
                        foundIndex = i;
                        foundDelta = delta;
                    }
                }

            }
            // This returns traceID - 1 rather than the loop index, so the caller gets the trace's
            // own number shifted to zero-based.
            return signals[foundIndex].traceID - 1;
        }

        /// <summary>
        ///     Funkce vraci index vzorku signalu, ktery lezi na dane pixelove pozici X ve vnitrnim okne openGL.<br />
        /// </summary>
        /// <param name="sig">Signal, jehoz vzorek hledame</param>
        /// <param name="position">Pozice v pixelech</param>
        /// <param name="d">Zda se maji vypsat ladici informace</param>
        /// <returns>Index vzorku signalu</returns>
        public int recordAtXY(core.Signal sig, float position, bool d = false)
        {

            float offsetTime = sig.SamplesPerRecord * core.time_offset;
            float imaginaryScreenSize = sig.SamplesPerRecord * core.timeScale;
            float percentPosition = position / winWidth;

            if (d)
            {
                Console.WriteLine("INSIDE=================================================");
                Console.WriteLine("offset: " + offsetTime);
                Console.WriteLine("atScreen: " + imaginaryScreenSize);
                Console.WriteLine("percentPosition: " + percentPosition);
                Console.WriteLine("position: " + position);
                Console.WriteLine("=================================================");
            }
            // The sample index is SamplesPerRecord × (time_offset + timeScale × position /
            // winWidth). Example: 256 × (3 + 10 × 0.25) = 1408.
            return (int)(offsetTime + imaginaryScreenSize * percentPosition);
        }

        /// <summary>
        ///     Funkce ktera volá "lepší" funkci pro spočítání výšek signálů\n
        ///     Pro signál, který se bude kreslit na počítaný bod (Y) je potřeba znát následující věci: \n
        ///         <p>1) počet signálů, minimum, maximum, střední hodnotu signálu (tj. Y)</p>
        ///         <p>2) rozliřecí schopnost monitoru</p>
        ///         <p>3) relativní a absolutní pozici signálu</p>
        /// 
        /// </summary>
        public void createNewView()
        {
            Console.WriteLine("START CREATE VIEW");
            core.Signal[] signals = core.getActiveSignals();
            // The plot height is split into equal bands with each baseline at the band's middle.
            // Example: winHeight 600 and 4 signals give bands of 150 and baselines at 75, 225, 375
            // and 525.
            double top = ((double)winHeight / signals.Length);
            for (int i = 0; i < signals.Length; i++)
            {
                core.Signal signal = signals[i];
                core.SignalRecords records = signal.getValues();
                signal.osa = (int)((top / 2) + top * i);
                signal.panelVyska = top;

                //korektuji medián. aby mi signal nějak nepřeskakoval. Náhledově se mi to docela osvědčilo
                float median = (float)signal.Median;
                signal.records.CorrectPoint = (int)median;
                signal.recalculateMedian();
            }
        }

        /// <summary>
        ///     Funkce, která opetovně rozděluje graf vzhledem k signálu. Používá se protože se mění signály, tj ty co se vykreslují, nebo se mění velikot okna a tak je vhodné upadtovat výšku. Protože i kdyby ne reálně se mění data
        /// Tato funklce je novější funkce oproti výžepočtu funkce pro vykreslování lineárních grafů. Pracuje celkem jednoduše s jednoduchý matematickým modelem.
        /// </summary>
        public void prepocitejOsy()
        {

            core.Signal[] signals = core.getActiveSignals();
            float top = ((float)winHeight / signals.Length);

            Console.WriteLine("==============================================");
            Console.WriteLine("SIGNAL OSY");
            Console.WriteLine("winWidth: " + winWidth);
            Console.WriteLine("winHeight: " + winHeight);
            Console.WriteLine("avgPanelHeight: " + top);
            Console.WriteLine("signals.Length: " + signals.Length);
            Console.WriteLine("==============================================");
            for (int i = 0; i < signals.Length; i++)
            {
                // Baselines are recomputed the same way as in createNewView, and the GL canvas is
                // resized to the new view.
                signals[i].osa = (int)Math.Truncate((top / 2 + top * i));
                signals[i].panelVyska = top;
            }
            openGLControl1.Size = new System.Drawing.Size((int)winWidth, (int)(winHeight + OpenGLHeightOffset));
            leftContext.Invalidate();
        }

        /// <param name="sender">Event objekt, který zveřejnil událost</param>
        /// <param name="e">Bližší popis eventu</param>
        /// <summary>
        ///     Volá vykreslení grafu signálu
        /// </summary>
        private void Invalidate_OpenGLDraw(object sender, InvalidateEventArgs e)
        {
            printGraph();
        }


        /// <param name="sender">Event objekt, který zveřejnil událost</param>
        /// <param name="e">Bližší popis eventu</param>
        /// <summary>
        ///     Volá vykreslení grafu signálu
        /// </summary>
        private void openGLControl1_OpenGLDraw(object sender, PaintEventArgs e)
        {

            printGraph();
        }


        /// <param name="osy">Jestli se má přepočítat výška signálů</param>
        /// <summary>
        ///     Metoda, která z vnějšku spustí na konkrétním módudulu overenderování zobrazení grafu
        /// </summary>
        public void repaintGraph(bool osy = false)
        {

            if (osy)
            {
                // Axes go first, because setFlagSize reads the panelVyska that prepocitejOsy has
                // just set.
                prepocitejOsy();
                setFlagSize();
            }
            this.openGLControl1.Invalidate();
        }

        /// <summary>
        ///     Metoda, která kalkuluje optimální velikost příznaků pro events
        /// </summary>
        public void setFlagSize()
        {
            try
            {
                // The flag is a sixth of a band, rounded down to even and held within 4..10.
                // Example: band 150 gives 25, then 24, then 10; band 40 gives 6. With no active
                // signals, [0] throws and the old size is kept.
                int high = (int)(core.getActiveSignals()[0].panelVyska / 6);
                // The shift right then left clears the lowest bit, so the flag halves used in
                // printEvent stay whole pixels.
                high = high >> 1 << 1; //jednou jsem nastaveno tak, aby otsavala sudá čísla
                if (high >= 4 && high <= 10)
                {
                    highlightFlagSize = high;
                }
                else if (high < 4)
                {
                    highlightFlagSize = 4;
                }
                else
                {
                    highlightFlagSize = 10;
                }
            }
            catch (Exception ex)
            {
            }
        }



        /// Overenderování eventového panelu na Y ose
        public void repaintEventPanel()
        {
            // A mark is drawn only if it overlaps the visible time, its colour is shown and it
            // belongs to the active montage. Events with channels are drawn per signal; the others
            // across the full height.
            foreach (EEGEvent evnt in events)
            {
                //nakolik je to v panelu viditelne
                if (this.isVisible(evnt.Position, evnt.End))
                {
                    if (!evnt.color.isShown)
                    {
                        continue;
                    }

                    //testování zda je to range nebo event
                    if (evnt.Channels > 0)
                    {
                        //rozhodnutí, zda se event může vykreslit - tj. patří do aktivního signálu
                        if (evnt.montageId == core.activeMontage.id)
                        {
                            printEventRange(evnt);
                        }
                    }
                    else
                    {

                        //rozhodnutí, zda se event může vykreslit - tj. patří do aktivního signálu
                        if (evnt.montageId == core.activeMontage.id)
                        {

                            printEvent(evnt);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Funkce vykreslujicí na Y osu konkretní event ve tvaru obdelniku
        /// </summary>
        /// <param name="evnt">Event, který vykreslujeme</param>
        public void printEvent(EEGEvent evnt)
        {
            int startPoint = evnt.StartPoint(winWidth);
            int endPoint = evnt.EndPoint(winWidth);
            // posunuto o 3 px aby měl event vždy nějakou délku
            if (endPoint == startPoint)
                endPoint += 3;

            double top = 0;
            double bottom = winHeight;

            //pokud je start vetší, než stop pak vyměním
            if (startPoint > endPoint)
            {
                int temp = startPoint;
                startPoint = endPoint;
                endPoint = temp;
            }

            /// povolit tento moc ( priozracnost)
            gl.Enable(OpenGL.GL_BLEND);
            /// nastaveni aktualniho giza pro smich 
            gl.BlendFunc(OpenGL.GL_SRC_ALPHA, OpenGL.GL_ONE_MINUS_SRC_ALPHA);

            // Alpha comes from the 0–255 opacity set in OpacitySetting; the blend function mixes
            // the mark over what is already drawn.
            gl.Color(evnt.color.r / 255f, evnt.color.g / 255f, evnt.color.b / 255f, evnt.color.opacity / 255f);
            gl.Rect(startPoint, top, endPoint, bottom);

            //pokud je event v edit modu, nebo je zvyraznen, pak nakresli i flagy. 
            if (ec.currentEvent == evnt || evnt.Highlighted)
            {
                gl.Color(0f, 0f, 0f, 1f);
                // The flag is a black square with white top-left and bottom-right quarters, drawn
                // 3 px below the top edge.
                gl.Rect(startPoint + 2, 3, startPoint + 2 + highlightFlagSize, 3 + highlightFlagSize);
                gl.Color(1f, 1f, 1f, 1f);
                gl.Rect(startPoint + 2, 3, startPoint + 2 + highlightFlagSize / 2, 3 + highlightFlagSize / 2);
                gl.Rect(startPoint + 2 + highlightFlagSize / 2, 3 + highlightFlagSize / 2, startPoint + 2 + highlightFlagSize, 3 + highlightFlagSize);
            }
            if (isDebuggingEvents)
            {

                Console.WriteLine("===============================");
                Console.WriteLine("PRINT EVENT");
                Console.WriteLine("OpenGL width: " + this.openGLControl1.Width);
                Console.WriteLine("start time: " + evnt.Position);
                Console.WriteLine("duration time: " + evnt.Duration);
                Console.WriteLine("end time: " + evnt.End);
                Console.WriteLine("start px: " + startPoint);
                Console.WriteLine("end px: " + endPoint);
                Console.WriteLine("top px: " + top);
                Console.WriteLine("bottom px: " + bottom);
                Console.WriteLine("===============================");
            }

            /// zakazeme blending
            gl.Disable(OpenGL.GL_BLEND);
            //Zase zaktivuju èernou barvu
            gl.Color(0f, 0f, 0f, 1f);
        }


        /// <summary>
        ///     Vyhrazeno pro vykreslení okraje eventu, zatím nic nekreslí
        /// </summary>
        /// <param name="evnt">Event, který vykreslujeme</param>
        public void printEventBorder(EEGEvent evnt)
        {
        }


        /// <summary>
        ///     Funkce vykreslujicí konkretní event na aktuálním signálu
        /// </summary>
        /// <param name="evnt">Event, který vykreslujeme</param>
        public void printEventRange(EEGEvent evnt)
        {
            // povolit tento moc ( priozracnost)
            gl.Enable(OpenGL.GL_BLEND);
            /// nastaveni aktualniho giza pro smich 
            gl.BlendFunc(OpenGL.GL_SRC_ALPHA, OpenGL.GL_ONE_MINUS_SRC_ALPHA);

            gl.Color(evnt.color.r / 255f, evnt.color.g / 255f, evnt.color.b / 255f, evnt.color.opacity / 255f);
            float startPoint = evnt.StartPoint(winWidth);
            float endPoint = evnt.EndPoint(winWidth);

            //pokud je zadaná hodnota opačně, pak se prohodí
            if (startPoint > endPoint)
            {
                float temp = startPoint;
                startPoint = endPoint;
                endPoint = temp;
            }

            if (startPoint < 0)
            {
                startPoint = 0;
            }


            core.Signal lpSig = null;
            core.Signal rpSig = null;

            int helperI = 1;
            core.Signal[] Signals = evnt.Signals;
            if (Signals.Length == 0)
            {
                Signals = evnt.Signals;
            }
            // zacatek cyklu testovani zda je zrovna aktualni
            lpSig = Signals[0];
            while (!lpSig.active)
            {
                if (helperI > Signals.Length - 1)
                {
                    return;
                }
                lpSig = Signals[helperI];
                helperI++;
            }
            // konec cyklu testovani, zda je zrovna aktualni
            // vyber posledniho signalu

            rpSig = Signals[Signals.Length - 1];
            helperI = Signals.Length - 1;
            while (!rpSig.active)
            {
                if (helperI < 0)
                {
                    return;
                }
                rpSig = Signals[helperI];
                helperI--;
            }
            // The band reaches a third of a panel above the first trace and below the last one.
            double pruhy = lpSig.panelVyska / 3;


            int inverseHelper = 1;
            if (core.inverse_amplitude)
            {
                inverseHelper = -1;
            }

            if (endPoint > lpSig.records.Length)
            {
                endPoint = lpSig.records.Length;
            }
            int yFlag = 0;
            // One 1-px column is drawn per pixel, so the band's top and bottom follow the two
            // traces' values at each x.
            for (float i = startPoint; i <= endPoint; i = i + 1)
            {

                int kurzor = recordAtXY(lpSig, i, false);

                if (kurzor > 0 && kurzor < lpSig.records.Length && kurzor < rpSig.records.Length)
                {
                    gl.Rect(i, lpSig.osa + (lpSig.records[kurzor, true] * inverseHelper) * lpSig.normalizeAmp * lpSig.ampScale * core.ampScale - pruhy,
                        1 + i, rpSig.osa + (rpSig.records[kurzor, true] * inverseHelper) * rpSig.normalizeAmp * rpSig.ampScale * core.ampScale + pruhy);
                }
            }

            //pro zvýrazňovací flag
            if (endPoint >= 5)
            {
                yFlag = (int)(lpSig.osa + (lpSig.records[recordAtXY(lpSig, startPoint), true] * inverseHelper) * lpSig.normalizeAmp * lpSig.ampScale * core.ampScale - pruhy + 3);
            }
            //pokud je event v edit modu, nebo je zvyraznen, pak nakresli i flagy. 
            if (ec.currentEvent == evnt || evnt.Highlighted)
            {
                gl.Color(0f, 0f, 0f, 1f);
                gl.Rect(startPoint + 2, yFlag, startPoint + 2 + highlightFlagSize, yFlag + highlightFlagSize);
                gl.Color(1f, 1f, 1f, 1f);
                gl.Rect(startPoint + 2, yFlag, startPoint + 2 + highlightFlagSize / 2, yFlag + highlightFlagSize / 2);
                gl.Rect(startPoint + 2 + highlightFlagSize / 2, yFlag + highlightFlagSize / 2, startPoint + 2 + highlightFlagSize, yFlag + highlightFlagSize);
            }

            /// zakazeme blending
            gl.Disable(OpenGL.GL_BLEND);
            //Zase zaktivuju èernou barvu
            gl.Color(0f, 0f, 0f, 1f);
        }

        /// <summary>
        ///     Vyhrazeno pro vykreslení hraničních bodů eventu, zatím nic nekreslí
        /// </summary>
        /// <param name="evnt">Event, který vykreslujeme</param>
        public void printRangeBorder(EEGEvent evnt)
        {
        }

        /// <summary>
        ///     Hlavní metoda pro vykreslování grafu signálu. Používá modul SharpGL, který zkracuje psaní funkcí z openGL.<br />
        ///     <remarks>Při kreslení je třeba dbát o maximální výkon a zároveň kvalitu grafu. Podle toho se k nějakému signálu přiřazuje barva</remarks>
        /// </summary>
        private void printGraph()
        {

            //clear of colors and buffer
            gl.Clear(OpenGL.GL_COLOR_BUFFER_BIT | OpenGL.GL_DEPTH_BUFFER_BIT);

            // The projection is rebuilt every frame, because winWidth and winHeight follow the
            // current view size.
            gl.MatrixMode(OpenGL.GL_PROJECTION);
            gl.LoadIdentity();

            // hard clipping, height extended by OpenGLHeightOffset
            gl.Ortho(0, winWidth, winHeight + this.OpenGLHeightOffset, 0, -1, 1);

            /// nastaveni bile barvy jako hlavni
            gl.ClearColor(1f, 1f, 1f, 1f);



            signals = core.getActiveSignals();


            // Draw order sets layering: grid and axes first, then translucent event marks, then
            // the traces over them, then the cursor on top.
            paintLabels();
            paintAxis(dv.axisCheckBox.Checked, true);

            bool fastrender = dv.fastRender.Checked;
            bool showEvents = false;
            if (dv.eventsBox.Checked)
                showEvents = true;

            int point = 0;
            if (showEvents)
            {
                point = signalAtXY(mousePositionPoint);
            }
            /**
             *
             * repaint graph
             * */
            if (core.showEvents)
            {
                this.repaintEventPanel();
            }

            // vykresleni linii


            gl.Color(0f, 0f, 0f);


            for (int i = 0; i < signals.Length; ++i)
            {
                gl.Begin(OpenGL.GL_LINE_STRIP);

                float r = signals[i].SamplesPerRecord * core.timeScale;
                // This is samples per pixel. Example: 256 × 10 = 2560 visible samples over 1280 px
                // gives a step of 2. It applies only in fast render; otherwise every sample is
                // drawn.
                int skip = (int)((float)r / (float)winWidth);

                if (skip < 1) skip = 1;

                if (!fastrender && skip > 1) skip = 1;

                float o = 0;
                if (core.time_offset > 0)
                {
                    o = core.time_offset * signals[i].SamplesPerRecord;
                }
                else
                {
                    o = 0;
                }
                // The end is capped at the record count, so a window past the end of the recording
                // does not index beyond the data.
                float hard_stop = o + r;
                if (hard_stop > signals[i].records.Length)
                {
                    hard_stop = signals[i].records.Length;
                }

                int inverseHelper = 1;
                if (core.inverse_amplitude)
                {
                    inverseHelper = -1;
                }

                float calcValue = (float)(signals[i].normalizeAmp * signals[i].ampScale * core.ampScale);
                // Colours are taken by the same index i, so trace_list must be in the order
                // returned by getActiveSignals.
                gl.Color(core.activeMontage.trace_list[i].color.R / 255.0f, core.activeMontage.trace_list[i].color.G / 255.0f, core.activeMontage.trace_list[i].color.B / 255.0f);

                for (int j = (int)o; j < hard_stop; j += skip)
                {
                    // The sample index is turned back into a pixel: (j - o) samples times winWidth
                    // / r pixels per sample.
                    gl.Vertex((float)((j - o) * (winWidth / r)), (float)(signals[i].osa + (signals[i].records[j, true] * inverseHelper) * calcValue));
                }

                gl.End();
            }

            if (dv.showCursor.Checked)
            {
                paintMouseCursor();
            }
            bottomAxis.Invalidate();
        }

        /// <summary>
        ///     Funkce pro kreslení časové osy pro sekundy (podle hodnoty TIME_LABELS)
        /// </summary>
        private void paintLabels()
        {
            gl.Color(0F, 1F, 0F);

            // Lines start at the window's left edge, not at whole seconds. Example: offset 3.5 and
            // scale 4 give lines at 0, 1, 2 and 3 s into the window.
            for (float s = core.time_offset; s < core.time_offset + core.timeScale; s = s + TIME_LABELS)
            {
                gl.Begin(OpenGL.GL_LINE_STRIP);
                float x = convertTimePositionToXYPosition(s - core.time_offset);
                gl.Vertex(x, 0);
                gl.Vertex(x, winHeight);
                gl.End();
            }
        }

        /// <summary>
        ///     Funkce pro kresleni osy pro vsechny signaly z nabidky aktivnich signalu
        /// </summary>
        /// <param name="X">Bool jestli ma vykreslit vodorovne osy signalu</param>
        /// <param name="Y">Bool jestli ma vykreslit svislou osu</param>
        private void paintAxis(bool X, bool Y)
        {
            if (X)
            {
                gl.Color(0.776F, 0.776F, 0.776F);

                for (int i = 0; i < signals.Length; i++)
                {
                    gl.Begin(OpenGL.GL_LINE_STRIP);

                    gl.Vertex(0, signals[i].osa);
                    // Baselines run across the whole GL control width, including space beyond
                    // winWidth.
                    gl.Vertex(openGLControl1.Width, signals[i].osa);

                    gl.End();
                }
                gl.Color(0F, 0F, 0F, 1F);
            }
            if (Y)
            {
                gl.Color(global::core.Settings.GRAPH_LABEL_COLOR_R, global::core.Settings.GRAPH_LABEL_COLOR_G, global::core.Settings.GRAPH_LABEL_COLOR_B);

                gl.Begin(OpenGL.GL_LINE_STRIP);
                // The vertical line sits at a fraction of winWidth given by GRAPH_LABEL_POSITION.
                gl.Vertex(winWidth * global::core.Settings.GRAPH_LABEL_POSITION, 0);
                gl.Vertex(winWidth * global::core.Settings.GRAPH_LABEL_POSITION, winHeight);
                gl.End();
                gl.Color(0F, 0F, 0F, 1F);
            }
        }

        /// <summary>
        ///     Funkce pro automatické nakreslení křížového kurzoru pomocí křížků vždy kreslených nad grafem (protože bylo efektivnější křížky kreslit než linky)
        /// </summary>
        private void paintMouseCursor()
        {
            Point p = dv.mouseControler.MousePosition;
            int distance = 20;
            int fineAdjust = 2;

            int point = this.signalAtXY(dv.mouseControler.MousePosition);
            int startPoint = 0;
            float desiredPosition = 0;
            if (point >= 0)
            {
                core.Signal signal = core.getSignal(point);
                startPoint = dv.mouseControler.MousePosition.X;
                int currentPositionSignal = recordAtXY(signal, startPoint, false);

                float position = signal.records[currentPositionSignal];
                float calcValue = (float)(signal.normalizeAmp * signal.ampScale * core.ampScale);
                int inverseHelper = 1;
                if (core.inverse_amplitude)
                {
                    inverseHelper = -1;
                }
                desiredPosition = (float)(signal.osa + (signal.records[currentPositionSignal, true] * inverseHelper) * calcValue);
                /// Nastaveni barvy vykreslowanych vertexu cervena
                gl.Color(1f, 0f, 0f, 1f);
                gl.Begin(OpenGL.GL_LINES);
                // Each crosshair arm runs from 20 px out to 2 px from the point, leaving a small
                // gap at its centre.
                gl.Vertex(startPoint - distance, desiredPosition);
                gl.Vertex(startPoint - fineAdjust, desiredPosition);
                gl.Vertex(startPoint + fineAdjust, desiredPosition);
                gl.Vertex(startPoint + distance, desiredPosition);
                gl.Vertex(startPoint, desiredPosition - distance);
                gl.Vertex(startPoint, desiredPosition - fineAdjust);
                gl.Vertex(startPoint, desiredPosition + fineAdjust);
                gl.Vertex(startPoint, desiredPosition + distance);
                gl.End();
            }

            // souèasný timeline
            gl.Color(1f, 0f, 0f, 1f);
            // The vertical time line is split around the crosshair. When no trace is found,
            // desiredPosition stays 0 and the gap sits at the top edge.
            gl.Begin(OpenGL.GL_LINE_STRIP);
            gl.Vertex(p.X, 0);
            gl.Vertex(p.X, desiredPosition - distance);
            gl.End();

            gl.Begin(OpenGL.GL_LINE_STRIP);
            gl.Vertex(p.X, desiredPosition + distance);
            gl.Vertex(p.X, winHeight);
            gl.End();
        }

    }

}
