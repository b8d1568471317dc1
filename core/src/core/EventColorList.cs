/*
 * Keeps EventColor items in two parallel lists, the CollectionBase inner list reached as base.List
 * and the public typed field List, and raises IBindingList ListChanged events so bound views
 * follow edits. Writes go through base.List. The CollectionBase hooks (OnInsertComplete,
 * OnSetComplete, OnRemoveComplete, OnClear) copy each change into the typed list and raise the
 * matching event. Reads use the typed list. AddNew allows one blank item at a time, and sorting
 * orders items with CompareRecords by a PropertyDescriptor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace core {
    public class EventColorList : CollectionBase, IBindingList {

        private ListChangedEventHandler onListChanged;
        /// <summary>
        /// A single Reset args object, reused for every reset raised by LoadEventColors and
        /// OnClearComplete.
        /// </summary>
        private ListChangedEventArgs resetEvent = new ListChangedEventArgs(ListChangedType.Reset, -1);
        private Boolean isSorted = false;
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        /// <summary>
        /// This public field hides CollectionBase.List. Inside the class, this.List is the typed
        /// list and base.List is the inner IList whose changes run the hooks below.
        /// </summary>
        public List<EventColor> List = new List<EventColor>();

        /// <summary>
        /// Only raises Reset so bound views reread every item; no items are loaded here.
        /// </summary>
        public void LoadEventColors() {
            OnListChanged(this.resetEvent);
        }
        /// <summary>
        /// Both accessors ignore an index at or past the typed list's count, and the getter returns
        /// null for it. A negative index is passed on to the lists, which throw.
        /// </summary>
        public EventColor this[int index] {
            get {
                if (index >= this.List.Count) {
                    return null;
                }
                return this.List[index];
            }

            set {
                if (index >= this.List.Count) {
                    return;
                }
                // OnSetComplete puts the item into the typed list too.
                base.List[index] = value;
            }
        }
        /// <summary>
        /// The item goes into the typed list first, so when base.List.Add runs OnInsertComplete the
        /// new index is already below List.Count and ItemAdded is raised. The return value is the
        /// inner list's index.
        /// </summary>
        public int Add(EventColor value) {
            this.List.Add(value);
            return base.List.Add(value);
        }
        public EventColor AddNew() {
            return (EventColor)((IBindingList)this).AddNew();
        }
        public void Remove(EventColor value) {
            // OnRemoveComplete removes the item from the typed list too.
            base.List.Remove(value);
        }

        /// <summary>
        /// The length comes from the inner list and the items from the typed indexer, so a slot
        /// past the typed list's count would hold null.
        /// </summary>
        public EventColor[] ToArray() {
            int arrLength = base.List.Count;
            EventColor[] arr = new EventColor[arrLength];
            for (int i = 0; i < arrLength; i++) {
                arr[i] = this[i];
            }
            return arr;
        }

        #region IBindingList Members
        protected virtual void OnListChanged(ListChangedEventArgs ev) {
            if (this.onListChanged != null) {
                this.onListChanged(this, ev);
            }
        }
        /// <summary>
        /// Runs before CollectionBase empties its inner list, so both lists end up empty together;
        /// OnClearComplete then raises Reset.
        /// </summary>
        protected override void OnClear() {
            this.List.Clear();
        }
        protected override void OnClearComplete() {
            this.OnListChanged(resetEvent);
        }
        protected override void OnInsertComplete(int index, Object value) {
            if (index < 0 || index >= this.List.Count) return;
            EventColor obj = (EventColor)value;
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }
        /// <summary>
        /// The item is still in the typed list when this runs, so ItemDeleted is raised first and
        /// the typed copy is removed after. List.Remove drops the first equal item.
        /// </summary>
        protected override void OnRemoveComplete(int index, Object value) {
            if (index < 0 || index > this.List.Count) return;
            EventColor obj = (EventColor)value;
            this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
            this.List.Remove(obj);
        }
        /// <summary>
        /// Assigning the same reference again raises nothing. Otherwise the typed slot takes the
        /// new value and ItemChanged is raised for that index.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue) {
            if (oldValue == newValue)
                return;
            if (index >= 0 && index < this.List.Count) {
                this.List[index] = (EventColor)newValue;
                this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
            }
        }
        /// <summary>
        /// Lets an item report an edit. Its position is found in the inner list by IndexOf, and
        /// ItemChanged is raised only if it is found and lies inside the typed list.
        /// </summary>
        internal void EventColorChanged(EventColor cust) {
            int index = base.List.IndexOf(cust);
            if (index >= 0 && index < this.List.Count) {
                this.OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
            }
        }
        bool IBindingList.AllowEdit {
            get {
                return true;
            }
        }
        bool System.ComponentModel.IBindingList.AllowNew {
            get {
                return true;
            }
        }
        bool System.ComponentModel.IBindingList.AllowRemove {
            get {
                return true;
            }
        }
        bool System.ComponentModel.IBindingList.SupportsChangeNotification {
            get {
                return true;
            }
        }
        bool System.ComponentModel.IBindingList.SupportsSearching {
            get {
                return false;
            }
        }
        bool System.ComponentModel.IBindingList.SupportsSorting {
            get {
                return true;
            }
        }
        public event ListChangedEventHandler ListChanged {
            add {
                this.onListChanged += value;
            }
            remove {
                this.onListChanged -= value;
            }
        }
        /// <summary>
        /// Returns null while the last item is still marked isNew, so at most one blank item is
        /// pending. The blank item is added to the inner list before the typed list, so
        /// OnInsertComplete's bounds check returns early and no ItemAdded event is raised for it.
        /// </summary>
        object System.ComponentModel.IBindingList.AddNew() {
            if (base.List.Count > 0) {
                EventColor c = (EventColor)base.List[base.List.Count - 1];
                if (c.isNew) {
                    return null;
                }
            }
            EventColor cust = new EventColor(true);
            base.List.Add(cust);
            this.List.Add(cust);
            return cust;

        }
        bool System.ComponentModel.IBindingList.IsSorted {
            get {
                return this.isSorted;
            }
        }
        System.ComponentModel.ListSortDirection System.ComponentModel.IBindingList.SortDirection {
            get {
                return sortDirection;
            }
        }
        System.ComponentModel.PropertyDescriptor System.ComponentModel.IBindingList.SortProperty {
            get {
                return sortProperty;
            }
        }
        void System.ComponentModel.IBindingList.AddIndex(System.ComponentModel.PropertyDescriptor property) {
            throw new System.NotSupportedException();
        }
        /// <summary>
        /// Stores the property and direction that CompareRecords reads and sets the flag that
        /// IsSorted reports. RemoveSort only clears that flag.
        /// </summary>
        void System.ComponentModel.IBindingList.ApplySort(System.ComponentModel.PropertyDescriptor property, System.ComponentModel.ListSortDirection direction) {
            this.sortProperty = property;
            this.sortDirection = direction;
            base.List.Clear();
            this.List.Sort(CompareRecords);
            foreach (EventColor r in this.List) {
                base.List.Add(r);
            }
            this.isSorted = true;
        }
        /// <summary>
        /// Example: ascending, with a null and b set, returns 1 * -1 = -1, so the null item sorts
        /// first; descending returns 1, so it sorts last. The "Color" property is compared by the
        /// color's ToString text. Any other property is compared by its GetValue result through
        /// Comparer.Default, which throws for values that are not IComparable.
        /// </summary>
        private int CompareRecords(EventColor a, EventColor b) {
            // The multiplier is -1 for descending and 1 otherwise. A null item counts as smaller
            // than any item in descending order, and as larger in ascending order.
            int direction = this.sortDirection == ListSortDirection.Descending ? -1 : 1;
            if (a == null) {
                if (b == null) {
                    return 0;
                }
                return (direction * -1);
            }
            if (b == null) {
                return direction;
            }
            String first;
            String second;
            Object firstValue;
            Object secondValue;
            if (sortProperty.Name.Equals("Color")) {
                first = a.color.ToString();
                second = b.color.ToString();
                return direction * System.Collections.Comparer.Default.Compare(first, second);
            }
            firstValue = sortProperty.GetValue(a);
            secondValue = sortProperty.GetValue(b);
            return direction * System.Collections.Comparer.Default.Compare(firstValue, secondValue);
        }
        int System.ComponentModel.IBindingList.Find(System.ComponentModel.PropertyDescriptor property, object key) {
            throw new System.NotSupportedException();
        }
        void System.ComponentModel.IBindingList.RemoveIndex(System.ComponentModel.PropertyDescriptor property) {
            throw new System.NotSupportedException();
        }
        void System.ComponentModel.IBindingList.RemoveSort() {
            this.isSorted = false;
        }
        #endregion
    }
}
