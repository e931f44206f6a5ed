/*
 * An observable collection for streaming measurement items. It writes directly to the inner list
 * and raises a single collection-changed event per call, so a batch add or a range removal gives
 * the view one notification. Because the inner list is modified directly, the base class's Count
 * and indexer property notifications are not raised. Every method swallows any exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace ControlSoftware.ViewModels
{
    public class RealTimeDataCollection<TMeasurementItem> : ObservableCollection<TMeasurementItem>
    {
        public void AddRange(IList<TMeasurementItem> items)
        {
            try
            {
                foreach (TMeasurementItem item in items)
                {
                    this.Items.Add(item);
                }

                // The start index is the new count minus the batch size; for example, 10 existing
                // items plus 3 new ones gives 13 − 3 = 10.
                this.OnCollectionChanged(
                    new(
                        NotifyCollectionChangedAction.Add,
                        (IList)items,
                        this.Items.Count - items.Count
                    )
                );
            }
            catch (Exception)
            {
            }
        }

        public void Add(TMeasurementItem item)
        {
            try
            {
                this.Items.Add(item);
                this.OnCollectionChanged(
                    new(
                        NotifyCollectionChangedAction.Add,
                        item,
                        this.Items.Count - 1
                    )
                );
            }
            catch (Exception)
            {
            }
        }

        public void RemoveRangeAt(int startingIndex, int count)
        {
            try
            {
                List<TMeasurementItem> items = new(count);

                for (int i = 0; i < count; i++)
                {
                    // Each pass reads and removes the same index because later items shift down.
                    // For example, a start of 2 with a count of 3 removes the former items 2, 3
                    // and 4.
                    items.Add(this.Items[startingIndex]);
                    this.Items.RemoveAt(startingIndex);
                }

                // A count of zero removes nothing and raises no event.
                if (count > 0)
                {
                    this.OnCollectionChanged(
                        new(
                            NotifyCollectionChangedAction.Remove,
                            (IList)items,
                            startingIndex
                        )
                    );
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
