/*
 * List that raises Added or Removed after the new Add and Remove; calls made through a List<T>
 * reference bypass both events.
 */
using System;
using System.Collections.Generic;

namespace VallaTra.Utils
{
    public class ObservableList<T> : List<T>
    {
        public event Action Added;
        public event Action Removed;
        
        public new void Add(T item)
        {
            base.Add(item);
            Added?.Invoke();
        }

        public new void Remove(T item)
        {
            base.Remove(item);
            // Fires even when base.Remove found nothing to remove.
            Removed?.Invoke();
        }
    }
}
