/*
 * Keeps a back-and-forward history as an ordered list plus a cursor index that is -1 while empty.
 * Pushing cuts off every item after the cursor before appending, so stepping back and then pushing
 * discards the forward branch. The cursor moves by steps in either direction only within the list
 * bounds. Every cursor change goes through one setter that raises PositionChanged, whose arguments
 * carry the new index. The range getters return copies of the items before or after the cursor.
 */
using System;
using System.Collections.Generic;

namespace BelraVex.ObmeRix.Standalone
{
    /// <summary>
    /// Represents a displaceable collection
    /// </summary>
    public class DisplaceableQueue<T>
    {
        /// <summary>
        /// Items in push order; index 0 is the oldest, and entries after the cursor are the ones
        /// MoveToNextItem can reach.
        /// </summary>
        readonly List<T> _positions = new List<T>();

        int _currentPosition = -1;
        /// <summary>
        /// Every assignment raises PositionChanged, even one that keeps the same value, so cursor
        /// moves should go through this setter rather than the field.
        /// </summary>
        int CurrentPosition
        {
            get
            {
                return _currentPosition;
            }
            set
            {
                _currentPosition = value;
                OnPositionChanged();
            }
        }

        public event PositionChangedEventHandler PositionChanged;
        void OnPositionChanged()
        {
            if (PositionChanged != null)
            {
                PositionChanged(this, new PositionChangedEventArgs(CurrentPosition));
            }
        }

        /// <summary>
        /// While the queue is empty this returns default(T), which is null for reference types.
        /// </summary>
        public T GetCurrent()
        {
            if (CurrentPosition >= 0)
            {
                return _positions[CurrentPosition];
            }
            return default(T);
        }

        /// <summary>
        /// Example: with [a, b, c] and the cursor on a, pushing d removes b and c, leaving [a, d]
        /// with the cursor on d.
        /// </summary>
        public void PushNew(T position)
        {
            if (CurrentPosition < _positions.Count - 1)
            {
                _positions.RemoveRange(CurrentPosition + 1, _positions.Count - CurrentPosition - 1);
            }
            _positions.Add(position);
            CurrentPosition++;
        }

        public bool IsLastItem
        {
            // Also true on an empty queue, where both sides are -1.
            get { return (CurrentPosition == _positions.Count - 1); }
        }

        public bool IsFirstItem
        {
            get { return (CurrentPosition <= 0); }
        }

        /// <summary>
        /// The target position is checked against the bounds, so a step greater than 1 cannot
        /// move past the end of the list.
        /// </summary>
        public T MoveToNextItem(int step=1)
        {
            // With [a, b, c] at index 0, a step of 2 reaches c, while a step of 3 fails the second
            // test and returns default without moving.
            if (CurrentPosition < _positions.Count-1 && CurrentPosition + step < _positions.Count)
            {
                CurrentPosition += step;
                return _positions[CurrentPosition];
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// From an empty queue (-1), or with a step past the start, the position does not move.
        /// </summary>
        public T MoveToPrevItem(int step=1)
        {
            if (CurrentPosition != 0 && CurrentPosition - step >= 0)
            {
                CurrentPosition -= step;
                return _positions[CurrentPosition];
            }
            else
            {
                return default(T);
            }
        }

        public List<T> GetRemainingItems()
        {
            // Example: with four items and the cursor at 1, this returns copies of items 2 and 3.
            if (CurrentPosition >= 0 && !IsLastItem)
            {
                return _positions.GetRange(CurrentPosition + 1, _positions.Count - CurrentPosition - 1);
            }
            else
            {
                return new List<T>();
            }
        }
		
        public List<T> GetPreviousItems()
        {
            if (!IsFirstItem)
            {
                // At index 2 this returns items 0 and 1; neither range getter includes the current
                // item.
                return _positions.GetRange(0, CurrentPosition);
            }
            else
            {
                return new List<T>();
            }
        }

    }
    public class PositionChangedEventArgs : EventArgs
	{
	    public readonly int NewPosition;
	
	    public PositionChangedEventArgs(int newPosition)
	    {
	        NewPosition = newPosition;
	    }
	}	
}
