using System;
using System.Collections;

namespace PdfDocument.Metadata
{
	/// <summary>
	/// A Dictionary like object that will represent the custom metadata
	/// information within a PDF document.
	///
	/// Deriving from the DictionaryBase makes this a true dictionary
	/// object with a dictionary interface.
	/// (i.e. Metadata["Title"] = "Updated Title";)
	/// </summary>
	public class Custom : DictionaryBase
	{
		/// <summary>
		/// Adds a new custom property with the specified name and
		/// value to the dictionary.
		/// </summary>
		/// <param name="name">Custom property name.</param>
		/// <param name="value">Custom property value.</param>
		public void Add( string name, string value )
		{
			// Throws an ArgumentException if the name is already present; use the indexer to
			// replace an existing value. A null name throws ArgumentNullException.
			Dictionary.Add( name, value );
		}

		/// <summary>
		/// Checks whether the Metadata contains the specified custom
		/// property or not.
		/// </summary>
		/// <param name="name">Custom property name.</param>
		/// <returns>Returns true if the specfied custom property is
		/// found, false otherwise.</returns>
		public bool Contains( string name )
		{
			return Dictionary.Contains( name );
		}

		/// <summary>
		/// Removes a custom property from the Metadata as specified
		/// in the parameter.
		/// </summary>
		/// <param name="name">Name of the custom property to remove.</param>
		public void Remove( string name )
		{
			Dictionary.Remove( name );
		}

		/// <summary>
		/// Gets or sets the value of the Metadata associated with the
		/// given property name.
		///
		/// If a request is made for a name for which there is no
		/// corresponding value, it will throw an exception.
		/// </summary>
		public string this[ string name ]
		{
			// A missing name yields null from the underlying Hashtable, so ToString throws
			// NullReferenceException rather than KeyNotFoundException. A stored null value throws
			// the same way.
			get { return Dictionary[ name ].ToString(); }
			// Unlike Add, this inserts or overwrites without complaint.
			set { Dictionary[ name ] = value; }
		}

		/// <summary>
		/// Returns an ICollection containing keys (metadata names) of the
		/// Metadata.
		/// </summary>
		public ICollection names
		{
			// Keys and values come back in hash order, not insertion order, and a change to the
			// dictionary can invalidate an enumeration in progress.
			get { return Dictionary.Keys; }
		}

		/// <summary>
		/// Returns an ICollection containing values (metadata values) of the
		/// Metadata.
		/// </summary>
		public ICollection values
		{
			get { return Dictionary.Values; }
		}
	}
}
