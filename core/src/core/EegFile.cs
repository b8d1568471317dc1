using System;
using System.Collections.Generic;

namespace core
{
    /// <summary>
    /// Классы, считывающие/записывающие записи
    /// </summary>
    public class SignalReader
    {
        /// <summary>
        /// SignalReader keeps the Signal it was built for and a SignalRecords object created from
        /// that same Signal.
        /// </summary>
        private SignalRecords int_records;
        private Signal signal;

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="s"></param>
        public SignalReader(Signal s)
        {
            signal = s;
            int_records = new SignalRecords(signal);
        }

        public SignalRecords records
        {
            get { return int_records; }
            // The setter replaces only the records object, and the stored Signal stays the same.
            set { int_records = value; }
        }
    }
    
    
    /// <summary>
    /// This is the contract for a recording file: reading, saving and closing it, plus its signals,
    /// events, start time, name and length.
    /// </summary>
    public interface EegFile
    {
        /// <summary>
        /// закрывает файл
        /// </summary>
        void CloseFile();

        /// <summary>
        /// показывает сигналы
        /// </summary>
        /// <returns></returns>
        Signal[] getSignals();

        /// <summary>
        /// показывает активные сигналы
        /// </summary>
        /// <returns></returns>
        Signal[] getActiveSignals();

        Signal getSignal(int id);

        /// <summary>
        /// читает записи
        /// </summary>
        void readFile();

        /// <summary>
        /// сохраняет файл записей
        /// </summary>
        /// <param name="saveFile"></param>
        void saveFile(string saveFile);
        void addEvent(EEGEvent e);
        void removeEvent(EEGEvent e);
        System.DateTime StartDateTime { get; }
        string FileName { get; }

        List<EEGEvent> getEvents();

        /// <summary>
        /// определяет длину
        /// </summary>
        /// <returns></returns>
        int getLength();
        
        /// <summary>
        /// устанавливает записи, которые считаются стабильными и которые выбраны вручную
        /// </summary>
        void initializeRecords();        

    }
}
