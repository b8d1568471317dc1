using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.Transformations;

namespace core
{
    /// <summary>
    /// фильтры на основе ДПФ: полосовые, высокочастотный/низкочастотный и режекторный 50 гц
    /// </summary>
    public class Filter50: Filter
    {

        /// <summary>
        /// использование полосовых фильтров
        /// </summary>
        /// <param name="s"></param>
        /// <param name="freq_from"></param>
        /// <param name="freq_to"></param>
        /// <param name="freq_from2"></param>
        /// <param name="freq_to2"></param>
        /// <param name="time_offset"></param>
        /// <param name="timeScale"></param>
        public void applyFilterPP(Signal s, double freq_from, double freq_to, double freq_from2, double freq_to2, float time_offset, float timeScale)
        {
            int startIndex = 0;
            int endIndex = 0;

            // The window runs from one timeScale before time_offset to three timeScales after it,
            // so it is four timeScales wide. It is clamped at 0 and at s.numberOfSamples.
            float time_from = time_offset - timeScale;
            float time_to = time_offset + (3f * timeScale);

            if (time_from < 0) { time_from = 0; }
            if (time_to > s.numberOfSamples) { time_to = s.numberOfSamples; }

            // Times are converted to sample indices with SamplesPerRecord. For example, offset 10
            // and scale 5 give the range 5..25, which at 256 per record becomes indices
            // 1280..6400.
            startIndex = (int)(time_from * s.SamplesPerRecord);
            endIndex = (int)(time_to * s.SamplesPerRecord);

            applyFilterPP(s, freq_from, freq_to, freq_from2, freq_to2, time_offset, timeScale, startIndex, endIndex);

        }

        /// <summary>
        /// применение полосовых фильтров
        /// </summary>
        /// <param name="s"></param>
        /// <param name="freq_from"></param>
        /// <param name="freq_to"></param>
        /// <param name="freq_from2"></param>
        /// <param name="freq_to2"></param>
        /// <param name="time_offset"></param>
        /// <param name="timeScale"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        public void applyFilterPP(Signal s, double freq_from, double freq_to, double freq_from2, double freq_to2, float time_offset, float timeScale, int startIndex, int endIndex)
        {
            //Проверяем корректность диапазонов записей
            int i = 0;

            // Reversed bounds are swapped and then clamped to the records. endIndex is capped at
            // the last index, and that sample is never read, because the copy loop stops before
            // endIndex.
            if (startIndex > endIndex)
            {
                i = startIndex; startIndex = endIndex; endIndex = i;
            }

            if (startIndex < 0)
            {
                startIndex = 0;
            }

            if (endIndex >= s.records.Length)
            {
                endIndex = s.records.Length - 1;
            }
            double temp = 0;

            // The bounds of each band are put in order so that hi - lo below is never negative
            // when it sizes the zero arrays.
            if (freq_from > freq_to)
            {
                temp = freq_from;
                freq_from = freq_to;
                freq_to = temp;
            }

            if (freq_from2 > freq_to2)
            {
                temp = freq_from2;
                freq_from2 = freq_to2;
                freq_to2 = temp;
            }
            

            //Определяем необходимую длину для ДПФ (должна быть кратна степени 2)
            int newLength = endIndex - startIndex;
            // The transform length is endIndex - startIndex rounded up to a power of two, so 5120
            // samples become 8192. Slots past the copied samples stay zero.
            newLength = this.IntPow2(this.IntLog2(newLength));
            double[] data = new double[newLength];
            data.Initialize();
            int j = 0;

            //Записываем данные в массив data для применения ДПФ
            for (i = startIndex; i < endIndex; i++)
            {
                // Input always comes from origRecord and results go to fftRecord, so filtering
                // again starts from unfiltered samples instead of stacking on earlier output.
                data[j] = s.origRecord.records[i];
                j += 1;
            }

            double[] real;
            double[] img;

            // One dpf instance does both the forward and the backward transform, so both use the
            // InverseExponent convention.
            RealFourierTransformation dpf = new RealFourierTransformation();
            dpf.Convention = TransformationConvention.InverseExponent;

            //Применяем дискретное преобразование фурье и получаем реальную и мнимую части
            dpf.TransformForward(data, out real, out img);


            int lo = 0;
            int hi = 0;
            int lo2 = 0;
            int hi2 = 0;

            //1.Отдаляем от нуля (запись 0 это Sampling Rate Hz)
            //2. найдем привязку ДПФ к частоте
            double freqOfData = s.SamplesPerRecord / 2;
            // Frequencies above half of SamplesPerRecord are capped there, which keeps hi at or
            // below newLength / 2.
            if (freq_to > freqOfData) freq_to = freqOfData;
            if (freq_from > freqOfData) freq_from = freqOfData;
            if (freq_to2 > freqOfData) freq_to2 = freqOfData;
            if (freq_from2 > freqOfData) freq_from2 = freqOfData;
            // Frequency maps to bin as (newLength / 2) * f / freqOfData. With 8192 points and 256
            // samples per record that is 32 bins per Hz, so 50 Hz is bin 1600.
            lo = (int)((newLength / 2) * (freq_from / freqOfData));
            hi = (int)((newLength / 2) * (freq_to / freqOfData));
            lo2 = (int)((newLength / 2) * (freq_from2 / freqOfData));
            hi2 = (int)((newLength / 2) * (freq_to2 / freqOfData));
            // These arrays hold only zeros. CopyTo widens them to double and overwrites hi - lo
            // bins starting at lo, which clears the band. A zero-width band clears nothing.
            int[] newArray = new int[hi - lo];
            int[] newArray2 = new int[hi2 - lo2];
            
            //nullify band (removing)
            newArray.CopyTo(real, lo);
            newArray.CopyTo(img, lo);
            newArray2.CopyTo(real, lo2);
            newArray2.CopyTo(img, lo2);
            // The same number of bins is cleared again starting at newLength - hi, in the upper
            // half of the arrays, which holds the mirrored frequencies.
            hi = newLength - hi;
            newArray.CopyTo(real, hi);
            newArray.CopyTo(img, hi);
            hi2 = newLength - hi2;
            newArray2.CopyTo(real, hi2);
            newArray2.CopyTo(img, hi2);
            //2 применяем то же самое для фильтра 50 гц
            if (f50)
            {         
                freqOfData = s.SamplesPerRecord / 2;

                clear50HzBands(real, img, newLength, freqOfData);

            
            }

            //получение обратного результата
            double[] invRecord;
            // invRecord has newLength values. Only the first endIndex - startIndex of them are
            // written back, and the zero padding is dropped.
            dpf.TransformBackward(real, img, out invRecord);

            // Every WriteValue call below sits between StartWrite and EndWrite.
            s.fftRecord.records.StartWrite();

            // Where the block does not touch the start or end of the recording, 50 samples at that
            // edge are left out of the written range.
            int first = startIndex;
            if (startIndex > 0)
            {
                startIndex += 50;
            }

            if (endIndex < s.records.Length - 1)
            {
                endIndex -= 50;
            }

            for (i = startIndex; i < endIndex; i++)
            {
                s.fftRecord.records.WriteValue(i, (float)invRecord[i - first]);
            }

            s.fftRecord.records.EndWrite();
        }


        /// <summary>
        /// использование высокочастотного/низкочастотного фильтра
        /// </summary>
        /// <param name="s"></param>
        /// <param name="freq_from"></param>
        /// <param name="freq_to"></param>
        /// <param name="time_offset"></param>
        /// <param name="timeScale"></param>
        public  void applyFilterHPDP(Signal s, double freq_from, double freq_to, float time_offset, float timeScale)
        {
            // This uses the same window as applyFilterPP: one timeScale before time_offset to
            // three after, converted to indices with SamplesPerRecord.
            int startIndex = 0;
            int endIndex = 0;

            float time_from = time_offset - timeScale;
            float time_to = time_offset + (3f * timeScale);

            if (time_from < 0) { time_from = 0; }
            if (time_to > s.numberOfSamples) { time_to = s.numberOfSamples; }

            startIndex = (int)(time_from * s.SamplesPerRecord);
            endIndex = (int)(time_to * s.SamplesPerRecord);

            applyFilterHPDP(s, freq_from, freq_to, time_offset, timeScale, startIndex, endIndex);

        }

        /// <summary>
        /// фильтрация с диапазоном
        /// </summary>
        /// <param name="s"></param>
        /// <param name="freq_from"></param>
        /// <param name="freq_to"></param>
        /// <param name="time_offset"></param>
        /// <param name="timeScale"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        public void applyFilterHPDP(Signal s, double freq_from, double freq_to, float time_offset, float timeScale, int startIndex, int endIndex)
        {
            //Проверяем корректность диапазонов записей
            int i = 0;

            // Index clamping and bound ordering are the same as in applyFilterPP, but here for a
            // single band.
            if (startIndex > endIndex)
            {
                i = startIndex; startIndex = endIndex; endIndex = i;
            }

            if (startIndex < 0)
            {
                startIndex = 0;
            }

            if (endIndex >= s.records.Length)
            {
                endIndex = s.records.Length - 1;
            }

            double temp = 0;

            if (freq_from > freq_to)
            {
                temp = freq_from;
                freq_from = freq_to;
                freq_to = temp;
            }

            //Определяем необходимую длину для ДПФ (должна быть кратна степени 2)
            int newLength = endIndex - startIndex;
            // The length is rounded up to a power of two with zero padding, as in applyFilterPP.
            // For example, 5120 samples become 8192.
            newLength = this.IntPow2(this.IntLog2(newLength));
            double[] data = new double[newLength];
            data.Initialize();
            int j = 0;

            //Записываем данные в массив data для применения ДПФ
            for (i = startIndex; i < endIndex; i++)
            {
                // This reads origRecord, so repeated calls do not compound earlier filtering.
                data[j] = s.origRecord.records[i];
                j += 1;
            }

            double[] real;
            double[] img;

            RealFourierTransformation dpf = new RealFourierTransformation();
            dpf.Convention = TransformationConvention.InverseExponent;

            //Применяем дискретное преобразование фурье и получаем реальную и мнимую части
            dpf.TransformForward(data, out real, out img);


            int lo = 0;
            int hi = 0;

            //Отдаляем от нуля (запись 0 это Sampling Rate Hz, там везде 0)
            double freqOfData = s.SamplesPerRecord / 2;
            if (freq_to > freqOfData) freq_to = freqOfData;
            if (freq_from > freqOfData) freq_from = freqOfData;
            //2. найдем привязку ДПФ к частоте
            lo = (int)((newLength / 2) * (freq_from / freqOfData));
            hi = (int)((newLength / 2) * (freq_to / freqOfData));
            int[] newArray = new int[hi - lo];
           
                //3 удаление полосы
                newArray.CopyTo(real, lo);
                newArray.CopyTo(img, lo);
                // This clears the mirrored block starting at newLength - hi, as in applyFilterPP.
                hi = newLength - hi;
                newArray.CopyTo(real, hi);
                newArray.CopyTo(img, hi);
            
            //4 применяем то же самое для фильтра 50 гц
            if (f50)
            {
                //1.Отдаляем от нуля (запись 0 это Sampling Rate Hz)
               
                freqOfData = s.SamplesPerRecord / 2;

                // The same 50 Hz harmonic bands as in applyFilterPP, cleared only when f50 is set.
                clear50HzBands(real, img, newLength, freqOfData);

            
            }

            double[] invRecord;
            dpf.TransformBackward(real, img, out invRecord); //получение обратного результата

            //запись в данные полученных результатов
            s.fftRecord.records.StartWrite();

            // Unlike applyFilterPP, the whole range from startIndex to endIndex is written, with
            // no 50-sample edge trim.
            for (i = startIndex; i < endIndex; i++)
            {
                s.fftRecord.records.WriteValue(i, (float)invRecord[i - startIndex]);
            }

            s.fftRecord.records.EndWrite();
        }

        /// <summary>
        /// When true, applyFilterPP and applyFilterHPDP also clear the 50 Hz harmonics. filter50
        /// applies its notch regardless of this flag.
        /// </summary>
        public bool f50 = false;
        
        /// <summary>
        /// применение режекторного фильтра только для 50 гц
        /// Rejector filter
        /// </summary>
        /// <param name="s"></param>
        /// <param name="time_offset"></param>
        /// <param name="timeScale"></param>
        public void filter50(Signal s, float time_offset, float timeScale)
        {
            // This uses the same window as the other filters: one timeScale before time_offset to
            // three after.
            int startIndex = 0;
            int endIndex = 0;

            float time_from = time_offset - timeScale;
            float time_to = time_offset + (3f * timeScale);

            if (time_from < 0) { time_from = 0; }
            if (time_to > s.numberOfSamples) { time_to = s.numberOfSamples; }

            startIndex = (int)(time_from * s.SamplesPerRecord);
            endIndex = (int)(time_to * s.SamplesPerRecord);

            int newLength = endIndex - startIndex;
            newLength = this.IntPow2(this.IntLog2(newLength));
            double[] data = new double[newLength];
            data.Initialize();
            int j = 0;

            // This reads from s.records rather than origRecord and stops at s.records.Length. Any
            // slots left over stay zero.
            for (int i = startIndex; i < Math.Min(endIndex, s.records.Length); i++)
            {
                data[j] = s.records[i];
                j += 1;
            }

            double[] real;
            double[] img;

            RealFourierTransformation dpf = new RealFourierTransformation();
            dpf.Convention = TransformationConvention.InverseExponent;
            dpf.TransformForward(data, out real, out img); //сырой результат преобразования

            double freqOfData = s.SamplesPerRecord / 2;

            // Every 50 Hz multiple is notched, whatever f50 is set to.
            clear50HzBands(real, img, newLength, freqOfData);

            double[] invRecord;
            dpf.TransformBackward(real, img, out invRecord); //получение обратного результата

            s.fftRecord.records.StartWrite();

            for (int i = startIndex; i < endIndex; i++)
            {
                s.fftRecord.records.WriteValue(i, (float)invRecord[i - startIndex]);
            }

            s.fftRecord.records.EndWrite();
        }

        /// <summary>
        /// Clears every multiple of 50 Hz up to half the rate (freqOfData) as a 1 Hz wide band, and
        /// its mirror in the upper half of the arrays. At 32 bins per Hz the 50 Hz band is bins
        /// 1584..1615.
        /// </summary>
        private static void clear50HzBands(double[] real, double[] img, int newLength, double freqOfData)
        {
            for (int freq50 = 50; freq50 <= freqOfData; freq50 += 50)
            {
                double freq_from = freq50 - 0.5;
                double freq_to = freq50 + 0.5;
                var lo = (int)((newLength / 2) * (freq_from / freqOfData));
                var hi = (int)((newLength / 2) * (freq_to / freqOfData));
                var newArray = new int[hi - lo];
                //nullify band (removing)
                newArray.CopyTo(real, lo);
                newArray.CopyTo(img, lo);
                newArray.CopyTo(real, newLength - hi);
                newArray.CopyTo(img, newLength - hi);
            }
        }

        #region integer math
        /// <summary>
        /// Returns the ceiling log2 of a positive integer. 
        /// Does not check if the input is zero, or negative: in both cases returns 0 
        /// </summary>
        /// <param name="x">a number larger than 0</param>
        /// <returns>log2(x), rounded up</returns>
        public int IntLog2(int x)
        {
            // This is a binary search over powers of two using strict comparisons, so exact powers
            // keep their exponent: 8 gives 3, 9 gives 4, and 5120 gives 13. Values above 1 << 30
            // give 31, which IntPow2 rejects with an exception.
            if (x > (1 << 16))
            {
                if (x > (1 << 24))
                {
                    if (x > (1 << 28))
                    {
                        if (x > (1 << 30))
                        {
                            return 31;
                        }
                        else if (x > (1 << 29))
                        {
                            return 30;
                        }
                        else
                            return 29;
                    }
                    else if (x > (1 << 26))
                    {
                        if (x > (1 << 27))
                        {
                            return 28;
                        }
                        else
                            return 27;
                    }
                    else if (x > (1 << 25))
                    {
                        return 26;
                    }
                    else
                        return 25;
                }
                else if (x > (1 << 20))
                {
                    if (x > (1 << 22))
                    {
                        if (x > (1 << 23))
                        {
                            return 24;
                        }
                        else
                            return 23;
                    }
                    else if (x > (1 << 21))
                    {
                        return 22;
                    }
                    else
                        return 21;
                }
                else if (x > (1 << 18))
                {
                    if (x > (1 << 19))
                    {
                        return 20;
                    }
                    else
                        return 19;
                }
                else if (x > (1 << 17))
                {
                    return 18;
                }
                else
                    return 17;
            }
            else if (x > (1 << 8))
            {
                if (x > (1 << 12))
                {
                    if (x > (1 << 14))
                    {
                        if (x > (1 << 15))
                        {
                            return 16;
                        }
                        else
                            return 15;
                    }
                    else if (x > (1 << 13))
                    {
                        return 14;
                    }
                    else
                        return 13;
                }
                else if (x > (1 << 10))
                {
                    if (x > (1 << 11))
                    {
                        return 12;
                    }
                    else
                        return 11;
                }
                else if (x > (1 << 9))
                {
                    return 10;
                }
                else
                    return 9;
            }
            else if (x > (1 << 4))
            {
                if (x > (1 << 6))
                {
                    if (x > (1 << 7))
                    {
                        return 8;
                    }
                    else
                        return 7;
                }
                else if (x > (1 << 5))
                {
                    return 6;
                }
                else
                    return 5;
            }
            else if (x > (1 << 2))
            {
                if (x > (1 << 3))
                {
                    return 4;
                }
                else
                    return 3;
            }
            else if (x > (1 << 1))
            {
                return 2;
            }
            else if (x > 1)
            {
                return 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// returns 2^exponent as an integer (supports exponents in the range 0..30)
        /// </summary>
        /// <param name="exponent">
        /// A <see cref="System.Int32"/>, the exponent, >= 0 and < 31
        /// </param>
        /// <returns>
        /// 2^exponent (=1&lt;&lt;exponent = Math.Pow(2,exponent))
        /// </returns>
        public int IntPow2(int exponent)
        {
            // 31 is excluded because 1 << 31 overflows to a negative int.
            if (exponent < 0 || exponent >= 31)
            {
                throw new ArgumentOutOfRangeException("exponent");
            }

            return (1 << exponent);
        }
        #endregion
    }


}
