/*
 * Joins several sequences end to end into one sequence. MultyEnumerable keeps the sources,
 * skipping nulls. Each time it is enumerated it asks every source for an enumerator at once and
 * hands them to a new MultyEnumerator. The enumerator finishes one inner enumerator before moving
 * on to the next. Dispose does nothing, so the inner enumerators are not disposed by it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Editor.Utils
{
	//*****************************************************************************
	//*****************************************************************************
	public class MultyEnumerable<T> : IEnumerable<T>
	{
		/// <summary>
		/// The sources in the order added. Each call to GetEnumerator builds a fresh enumerator
		/// over them, so several passes or nested loops do not interfere.
		/// </summary>
		private List<IEnumerable<T>> enumerables;

		//*************************************************************************
		public MultyEnumerable() {
			this.enumerables = new List<IEnumerable<T>>();
		}
		//*************************************************************************
		public MultyEnumerable(int capacity) {
			// Capacity only presizes the source list; it does not limit how many sources can be
			// added.
			this.enumerables = new List<IEnumerable<T>>(capacity);
		}
		//*************************************************************************
		public MultyEnumerable(IEnumerable<T> enumerable1, IEnumerable<T> enumerable2) : this(2) {
			this.AddEnumerable(enumerable1);
			this.AddEnumerable(enumerable2);
		}

		//*************************************************************************
		public void AddEnumerable(IEnumerable<T> enumerable) {
			// Null sources are ignored, so the two-argument constructor accepts null for either
			// one.
			if (enumerable != null) {
				this.enumerables.Add(enumerable);
			}
		}

		//*************************************************************************
		#region IEnumerable Members
		public IEnumerator GetEnumerator() {
			return this.CreateEnumerator();
		}

		private MultyEnumerator<T> CreateEnumerator() {
			MultyEnumerator<T> result = new MultyEnumerator<T>(this.enumerables.Count);
			// A source added after a pass has begun is not part of that pass.
			foreach (IEnumerable<T> enm in this.enumerables) {
				result.AddEnumerator(enm.GetEnumerator());
			}
			return result;
		}
		#endregion
		
		#region IEnumerable<T> Members
		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			// Both GetEnumerator methods use this one builder, so generic and non-generic loops
			// behave the same.
			return this.CreateEnumerator();
		}
		#endregion
	}

	//*****************************************************************************
	//*****************************************************************************
	public class MultyEnumerator<T> : IEnumerator<T>
	{
		private IEnumerator<T> curEnumerator;
		private List<IEnumerator<T>> enumerators;
		/// <summary>
		/// Starts at 0, pointing at the first inner enumerator.
		/// </summary>
		private int iCurEnumerator;

		//*************************************************************************
		public MultyEnumerator() {
			this.enumerators = new List<IEnumerator<T>>();
		}

		//*************************************************************************
		public MultyEnumerator(int capacity) {
			this.enumerators = new List<IEnumerator<T>>(capacity);
		}

		//*************************************************************************
		public MultyEnumerator(IEnumerator<T> enumerator1, IEnumerator<T> enumerator2) : this(2) {
			this.AddEnumerator(enumerator1);
			this.AddEnumerator(enumerator2);
		}
		//*************************************************************************
		public void AddEnumerator(IEnumerator<T> enumerator) {
			if (enumerator != null) {
				this.enumerators.Add(enumerator);
				// Points back at the first enumerator after every add, so enumeration always
				// starts with the first source.
				this.curEnumerator = this.enumerators[0];
			}
		}

		//*************************************************************************
		#region IEnumerator Members
		public void Reset() {
			foreach (IEnumerator<T> enm in this.enumerators) {
				enm.Reset();
			}
			this.iCurEnumerator = 0;
			if (this.iCurEnumerator < this.enumerators.Count) {
				// With no inner enumerators, curEnumerator stays null and MoveNext returns false.
				this.curEnumerator = this.enumerators[this.iCurEnumerator];
			}
		}

		//-------------------------------------------------------------------------
		public object Current {
			get {
				// Only meaningful after MoveNext has returned true.
				return this.curEnumerator.Current;
			}
		}

		//-------------------------------------------------------------------------
		public bool MoveNext() {
			bool result = false;
			// Empty inner sequences are skipped. For sources [1,2], [] and [3], the calls return
			// 1, 2, 3 and then false.
			while (this.curEnumerator != null) {
				result = this.curEnumerator.MoveNext();
				if (result) break;
				this.iCurEnumerator++;
				// On the end of the last source the index passes the count and curEnumerator stays
				// on the last enumerator, so later calls keep returning false.
				if (this.iCurEnumerator >= this.enumerators.Count)
					break;
				this.curEnumerator = this.enumerators[this.iCurEnumerator];
			}
			return result;
		}
		#endregion

		//*************************************************************************
		#region IEnumerator<T> Members

		T IEnumerator<T>.Current {
			get {
				return this.curEnumerator.Current;
			}
		}
		#endregion
		
		#region IDisposable Members
		/// <summary>
		/// Empty; it does not dispose the inner enumerators.
		/// </summary>
		public void Dispose() {
		}
		#endregion
	}
}
