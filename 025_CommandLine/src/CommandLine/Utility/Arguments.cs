/*
 * Turns an argument array into a name/value lookup. A token starting with "-", "--" or "/" names a
 * parameter, and its value follows "=" or ":" in the same token or comes as the next token. A name
 * left without a value is stored as "true". Quotes around values are stripped, and only the first
 * value given for a name is kept.
 */
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace CommandLine.Utility
{
	///<summary>
	/// Arguments class
	///</summary>
    public class Arguments
    {
		///<summary> Member Parameters </summary>
        private StringDictionary Parameters;

		///<summary> Constructor</summary>
        public Arguments(string[] Args)
        {
            Parameters = new StringDictionary();
            Regex Spliter = new Regex("^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Regex Remover = new Regex("^['\"]?(.*?)['\"]?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            string Parameter = null;
            string[] Parts;

            foreach(string Txt in Args)
            {
				// The limit of 3 keeps later separators inside the value, so "-Out=a:b" gives "",
				// "Out" and "a:b".
				Parts = Spliter.Split(Txt,3);
				// A token without a leading "-", "--" or "/" after a pending name is taken whole as its value.
				if(Parameter != null && Parts[0].Length > 0) Parts = new string[] { Txt };
				switch(Parts.Length)
				{
					case 1 :
					if(Parameter != null) 
					{
						if(!Parameters.ContainsKey(Parameter)) 
						{
							// Strips one surrounding quote pair, so "'abc'" becomes abc.
							Parts[0] = Remover.Replace(Parts[0],"$1");
							Parameters.Add(Parameter,Parts[0]);
						}
						Parameter = null;
					}
					break;
					case 2:
					if(Parameter != null) 
					{
						if(!Parameters.ContainsKey(Parameter)) Parameters.Add(Parameter,"true");
					}
					Parameter = Parts[1];
					break;
					case 3:
					if(Parameter != null)
					{
						if(!Parameters.ContainsKey(Parameter)) Parameters.Add(Parameter,"true");
					}

					Parameter = Parts[1];

					if( ! Parameters.ContainsKey(Parameter))
					{
						Parts[2] = Remover.Replace(Parts[2],"$1");
						Parameters.Add(Parameter,Parts[2]);
					}

					Parameter = null;
					break;
				}
			}
			if(Parameter != null)
			{
				if(!Parameters.ContainsKey(Parameter)) Parameters.Add(Parameter,"true");
			}
        }
 
		///<summary> Parameter value by name</summary>
        public string this[string Param]
        {
            get 
            {
				// Returns null for an unknown name, and StringDictionary keys match regardless of
				// case.
				return(Parameters[Param]);
			}
		}
	}
}
