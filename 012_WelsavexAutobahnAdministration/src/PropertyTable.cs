/*
 * String-keyed property store behind a property grid. Keys and values live in two parallel lists
 * that always grow together, so the same index links a key to its value. The indexer and the grid
 * callbacks share these lists, so a value set in code shows in the grid, and an edit in the grid
 * can be read back by key.
 */
using System;
using System.Collections ;

using System.ComponentModel.Design;

using System.Diagnostics;
using PropertyGridEx;

namespace Welsavex.Autobahn.Administration
{
	public class PropertyTable: PropertyBag
	{
		private ArrayList	mKeys = null;
		private ArrayList	mValues = null;
		public PropertyTable():  base()
		{
			mKeys = new ArrayList();
			Debug.Assert(null != this.mKeys);
			mValues = new ArrayList();
			Debug.Assert(null != this.mKeys);
		}
		/// <summary>
		/// Linear, ordinal match. A missing key returns null, so a stored null and an absent key
		/// look the same.
		/// </summary>
		public object this[string key] 
		{
			get
			{
				object keyReturn = null;
				Debug.Assert(this.mKeys.Count == this.mValues.Count);
				for(int index = 0; index <this.mKeys.Count ; index++)
				{
					if( key == (string)this.mKeys[index])
					{
						// get the corresping value
						keyReturn = this.mValues[index];
						break;
					}
				} // for
				return keyReturn;
			}
			set
			{
				// A null key is silently ignored; an existing key keeps its position and only its
				// value is replaced.
				if(null != key)
				{
					if(this.mKeys.Contains(key))
					{
						int index = this.mKeys.IndexOf(key);
						this.mValues[index] = value; 
					}
					else
					{
						this.mKeys.Add(key);
						this.mValues.Add(value);
					}
				}
			}
		}
		/// <summary>
		/// Leaves e.Value untouched when no key matches the property name.
		/// </summary>
		protected override void OnGetValue(PropertySpecEventArgs e)
		{
			Debug.Assert(this.mKeys.Count == this.mValues.Count);
			for(int index = 0; index <this.mKeys.Count ; index++)
			{
				if( e.Property.Name == (string)this.mKeys[index])
				{
					e.Value = this.mValues[index];
					break;
				}
			} // for
		}

		/// <summary>
		/// Writes through the same key and value lists as the indexer, then lets the base class
		/// finish its own handling.
		/// </summary>
		protected override void OnSetValue(PropertySpecEventArgs e)
		{  
			// Save the property value. 
			if(null != e.Property.Name)
			{
				if(this.mKeys.Contains(e.Property.Name))
				{
					int index = this.mKeys.IndexOf(e.Property.Name);
					this.mValues[index] = e.Value; 
				}
				else
				{
					this.mKeys.Add(e.Property.Name);
					this.mValues.Add(e.Value);
				}
			}
			base.OnSetValue (e);   
		}
	}
}
