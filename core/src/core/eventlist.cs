using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using core;

using System.ComponentModel;

namespace core
{
      /// <summary>
      /// Keeps two parallel collections. The public field List is the data source, and base.List is
      /// CollectionBase's inner list, which drives the notifications. Inside this class, this.List
      /// means the field. Both must hold the same records in the same order.
      /// </summary>
      public class  EventList : System.Collections.CollectionBase, IBindingList
    {               
        // The event raised when the list changes.
        private ListChangedEventHandler onListChanged;
        /// <summary>
        /// A single Reset argument object is reused for every reset notification.
        /// </summary>
        ListChangedEventArgs resetEvent = new ListChangedEventArgs(ListChangedType.Reset, -1);
        private bool isSorted = false;
        /// <summary>
        /// While ApplySort rebuilds the inner list, no change is raised: Mono's grid would take
        /// its new-row line for a row the user added and add an event in the middle of the sort.
        /// </summary>
        private bool sorting = false;
        Core core;

        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        /// <summary>
        /// Event records shown by the bound list views.
        /// </summary>
        public List<EventRecord> List = new List<EventRecord>();

        public void LoadEvents()
        {
            OnListChanged(this.resetEvent);
        }
       

        /// <summary>
        /// Gets the item at an index as an EventRecord.
        /// </summary>
        public EventRecord this[int index]
        {
            get
            {
                // Indexes the field list. Indexes past the end yield null or are ignored. Negative
                // indexes throw.
                if (index >= List.Count)
                    return null;

                return List[index];
            }
            set
            {
                if (index >= List.Count)
                    return;

                // OnSetComplete puts the record into the field list and notifies the views.
                base.List[index] = value;
            }
        }
        public int Add(EventRecord value)
        {


            return 1;
        }
        /// <summary>
        /// Adds a new event to the list.
        /// </summary>
        public int Add(EEGEvent value)
        {
            EventRecord customerValue = new EventRecord(value, false);
            // The field list is filled first, because the base add calls OnInsertComplete, which
            // checks the index against the field list's count.
            List.Add(customerValue);
            base.List.Add(customerValue);

            return 1;
            
        }
        /// <summary>
        /// Exposes AddNew operation for this container.
        /// </summary>
        public EventRecord AddNew()
        {
            // Goes through the interface implementation, so this may return null while a new
            // record is pending.
            return (EventRecord)((IBindingList)this).AddNew();
        }
        /// <summary>
        /// Removes an event by the EventRecord value.
        /// </summary>
        /// <param name="value"></param>
        public void Remove(EventRecord value)
        {
            // Removing from base.List calls OnRemoveComplete. That already drops the record from
            // the field list and the core event buffer, so the next line usually finds nothing.
            base.List.Remove(value); // remove it from the list views
            List.Remove(value);      // remove it from the data source
        }
        /// <summary>
        /// Exports event records to an array.
        /// </summary>
        public EventRecord[] ToArray()
        {
            // Count comes from the inner list, while this[i] reads the field list. The result is
            // correct only while both are in sync.
            int count = Count;
            EventRecord[] value = new EventRecord[count];
            for (int i = 0; i < count; i++)
            {
                value[i] = this[i];
            }
            return value;
        }

        /// <summary>
        /// Raises the ListChanged event.
        /// </summary>
        protected virtual void OnListChanged(ListChangedEventArgs ev)
        {
            if (this.onListChanged != null && !sorting)
            {
                try
                {
                    // The sender is the field list, not this object. Handler exceptions are
                    // swallowed so a failing grid handler cannot interrupt the change.
                    this.onListChanged(this.List, ev);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Clear() empties only the inner list. The field list and core buffer keep their entries.
        /// </summary>
        protected override void OnClear()
        {
        }
        /// <summary>
        /// Updates the list views.
        /// </summary>
        protected override void OnClearComplete()
        {
            this.OnListChanged(this.resetEvent);
        }
        /// <summary>
        /// Updates the change event.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            // Any insertion invalidates the sort order.
            this.isSorted = false;

            if (index >= 0 && index < this.List.Count)
            {
                EventRecord data = (EventRecord)value;

                this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
            }
        }
        /// <summary>
        /// Updates the change events and removes
        /// the deleted event from the core event buffer.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            this.isSorted = false;
            this.core = Core.getCore();
            // Accepts index equal to Count, because the field list still holds the record at this
            // point.
            if (index >= 0 && index <= this.List.Count)
            {
                EventRecord data = (EventRecord)value;

                // Handlers are notified before the record leaves the field list.
                this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
                // Only the first buffered event with a matching ID is removed.
                EEGEvent ev = this.core.EegEvents.Find(e => e.ID == data.eventID);
                
                this.List.Remove(data);
                if (ev != null)
                {
                    this.core.EegEvents.Remove(ev);
                }
            }
        }

        /// <summary>
        /// Updates the change events.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            // Reference comparison, so assigning the same instance raises nothing.
            if (oldValue != newValue){

            if (index >= 0 && index < this.List.Count)
            {
                this.List[index] = (EventRecord)newValue;
                this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
            }
                }
        }
        /// <summary>
        /// Called by an individual event record to force the
        /// list to send a data change notification.
        /// </summary>
        internal void EventChanged(EventRecord cust)
        {
            int i = this.List.IndexOf(cust);

            // Records not in the field list raise no notification.
            if (i >= 0 && i < this.List.Count)
            {
                this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, i));
            }
        }

        #region IBindingList Members

        bool IBindingList.AllowEdit
        {
            get { return true; }
        }

        bool IBindingList.AllowNew
        {
            get { 
                // Only one pending new record is allowed. Another is refused while the last record
                // is still marked new.
                if(List.Count > 0 && List[List.Count-1].isNew){
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        bool IBindingList.AllowRemove
        {
            get { return true; }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }

        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }

        bool IBindingList.SupportsSorting
        {
            get { return true; }
        }

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }

        // Returns a new event as EventRecord
        object IBindingList.AddNew()
        {
            if (List.Count > 0)
            {
                if (List[List.Count - 1].isNew)
                {
                    // Null signals that no new row can be added yet.
                    return null;
                }
            }
            this.isSorted = false;
            this.core = Core.getCore();
            EEGEvent ev = new EEGEvent();
            // The ID follows the highest ID in the buffer, so it stays unique after deletions.
            ev.ID = this.core.EegEvents.Count == 0 ? 1 : this.core.EegEvents.Max(e => e.ID) + 1;
            // Requires an active montage with at least one signal. Its first signal is attached.
            ev.addSignal(this.core.activeMontage.getSignals()[0]);
            try
            {
                ev.color = Settings.EVENT_COLORS[0];
            }
            catch (Exception)
            {
                // Red is the fallback when no event colour can be read.
                ev.color = new EventColor(255, 0, 0, "default");
            }
            ev.montageId = this.core.activeMontage.id;
            ev.montage = this.core.activeMontage.Label;
            // The note becomes label, separator, first signal ID, then either " - " plus the last
            // ID and a separator, or just a separator. Signals 3 to 7 give label, separator, "3 -
            // 7", separator.
            ev.Note = this.core.activeMontage.Label + CONSTANT.DefaultMontageLabelSeparator;
            if (ev.Signals.Length > 0)
            {
                ev.Note = ev.Note + ev.Signals[0].ID;
                if (ev.Signals.Length > 1)
                {
                    ev.Note += " - " + ev.Signals[ev.Signals.Length-1].ID + CONSTANT.DefaultMontageLabelSeparator;
                }
                else
                {
                    ev.Note += CONSTANT.DefaultMontageLabelSeparator;
                }
            }

            // Stored in the core buffer before the grid sees the record, so removal can find it by
            // ID.
            this.core.EegEvents.Add(ev);
            
            EventRecord customer = new EventRecord(ev, true);
          
            // The field list comes first for the same index check as in Add.
            this.List.Add(customer);
            // Add the new event to the original list too.
            base.List.Add(customer);

            // Return the newly created event.
            return customer;
        }

        bool IBindingList.IsSorted
        {
            get { return this.isSorted; }
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { return this.sortDirection; }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { return this.sortProperty; }
        }
        #endregion

        #region IBindingList Members


        public event ListChangedEventHandler ListChanged
        {
            add
            {
                this.onListChanged += value;
            }
            remove
            {
                this.onListChanged -= value;
            }
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            this.sortProperty = property;
            this.sortDirection = direction;

            // The inner list is rebuilt in sorted order, then one Reset is raised.
            sorting = true;
            base.List.Clear();
            // List.Sort is not stable, so equal keys may change relative order.
            this.List.Sort(this.CompareRecords);

            foreach (var item in this.List)
            {
                base.List.Add(item);
            }
            sorting = false;
            this.OnListChanged(this.resetEvent);
            // Set after the loop, because each re-add clears isSorted in OnInsertComplete.
            this.isSorted = true;

        }

        /// <summary>
        /// Compares records for sort
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private int CompareRecords(EventRecord a, EventRecord b)
        {
            // The multiplier is 1 for Ascending and -1 for Descending. Every branch scales its
            // natural comparison by it.
            int compareResult = this.sortDirection ==
                ListSortDirection.Descending ? -1 : 1;

            if (a != null)
            {
                
                // Both are non-null
                if (b != null)
                {
                    if (this.sortProperty.Name.Equals("ChannelsIds"))
                    {
                        // A first channel of 0 means no real channel. Such records compare as
                        // greater than any real channel before scaling.
                        if (a.channelsID[0] == 0)
                        {
                            if (b.channelsID[0] == 0)
                            {
                                return 0;  // no real channel
                            }
                            return compareResult;
                        }
                        else
                        {
                            if (b.channelsID[0] == 0)
                                return (-1) * compareResult;
                            else
                            {
                                if(a.channelsID[0] == b.channelsID[0]){
                                    // The second channel breaks ties, so channelsID needs at least
                                    // two entries when the first ones match.
                                    if (a.channelsID[1] == b.channelsID[1])
                                    {
                                        return 0;
                                    }
                                    else if (a.channelsID[1] > b.channelsID[1])
                                    {
                                        return compareResult;
                                    }
                                    else
                                    {
                                        return -compareResult;
                                    }
                                }
                                else if (a.channelsID[0] > b.channelsID[0])
                                {
                                    return compareResult;
                                }
                                else
                                {
                                    return (-1) * compareResult;
                                }
                            }
                            
                        }
                    }
                    else
                    {
                        // Return result buy comparing the column with
                        // the sortProperty.
                        object valueA = this.sortProperty.GetValue(a);
                        object valueB = this.sortProperty.GetValue(b);

                        if (sortProperty.Name.Equals("Duration"))
                        {
                            // Durations are parsed with the current culture and compared as
                            // numbers, so "10" orders after "9".
                            float fA = float.Parse(valueA.ToString());
                            float fB = float.Parse(valueB.ToString());

                            return compareResult * fA.CompareTo(fB);
                        }
                        // Other columns need mutually comparable values. A null value orders
                        // before any other.
                        return compareResult *
                            System.Collections.Comparer.Default.Compare(valueA, valueB);
                    }
                }

                // a is not null and b is null.
                else
                    return compareResult;

            }
            else
            {
                // a is null and b is not null.
                if (b != null)
                    return (-1) * compareResult;

                // Both are null.
                else
                    return 0;
            }
            
            
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// This class does not support any remove index operation.
        /// </summary>
        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Allows the DataGrid to remove the Sort arrow headers.
        /// </summary>
        void IBindingList.RemoveSort()
        {
            // Only the flag is cleared. The current order of both lists is kept.
            this.isSorted = false;
        }
        #endregion
    }
}
