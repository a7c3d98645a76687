/*
 * Wraps the values of enum T. Enumerating yields them in Enum.GetValues order, while GetNext
 * cycles through them on its own single cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VallaTra.Utils
{
	public class EnumGenerator<T> : IEnumerable<T>
	{
		private readonly IEnumerable<T> enumValues;
		private readonly IEnumerator<T> enumEnumerator;
		
		public EnumGenerator()
		{
			this.enumValues = this.GetEnumValues();
			this.enumEnumerator = this.enumValues.GetEnumerator();
		}
		
		private IEnumerable<T> GetEnumValues()
		{
			return Enum.GetValues(typeof(T)).Cast<T>();
		}
 
		public IEnumerator<T> GetEnumerator()
		{
			return this.enumValues.GetEnumerator();
		}
 
		/// <summary>
		/// The first call returns the first value; after the last it resets and returns the first
		/// again, so with A and B it yields A, B, A.
		/// </summary>
		public T GetNext()
		{
			if (!this.enumEnumerator.MoveNext())
			{
				this.enumEnumerator.Reset();
				this.enumEnumerator.MoveNext();
			}
			return this.enumEnumerator.Current;
		}
 
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
