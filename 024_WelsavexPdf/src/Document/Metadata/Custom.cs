/*
 * Stores custom metadata as name/value strings in the Hashtable behind DictionaryBase. Add throws
 * on a duplicate name, while the indexer setter inserts a new name or overwrites an existing one.
 */
using System;
using System.Collections;

namespace Welsavex.Pdf.Document.Metadata
{
	public class Custom : System.Collections.DictionaryBase
	{

		public void Add(string name, string value)
		{
			Dictionary.Add(name, value);
		}

		public bool Contains(string name)
		{
			return(Dictionary.Contains(name));
		}

		public void Remove(string name)
		{
			Dictionary.Remove(name); 
		}

		public string this[string name]
		{	
			// A name that is absent reads back as null from Dictionary, so ToString throws
			// NullReferenceException.
			get { return Dictionary[name].ToString(); }
			set{ Dictionary[name] = value;}  
		}

		public ICollection names
		{
			get
			{
				return(Dictionary.Keys); 
			}
		}

		public ICollection values
		{
			get
			{ 
				return(Dictionary.Values); 
			}
		}
	}

}
