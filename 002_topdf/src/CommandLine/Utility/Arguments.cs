using System;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace CommandLine.Utility
{
    public class Arguments
    {
        // Variables
        private StringDictionary Parameters;
        
        // Constructor
        public Arguments(string[] Args)
        {
            Parameters = new StringDictionary();
            // Splits off a leading -, -- or / and any = or :. With a limit of 3, /p:"a:b" gives
            // "", p and "a:b", so colons inside a value survive. A switch like -p gives two parts,
            // and a bare value gives one.
            Regex Spliter = new Regex(@"^-{1,2}|^/|=|:",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);
        
            // Strips at most one leading and one trailing quote, each independently, so 'x"
            // becomes x.
            Regex Remover= new Regex(@"^['""]?(.*?)['""]?$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);
        
            string Parameter = null;
            string[] Parts;
        
            // Valid parameters forms:
            // {-,/,--}param{ ,=,:}((",')value(",'))
            // Examples: 
            // -param1 value1 --param2 /param3:"Test-:-work" 
            //   /param4=happy -param5 '--=nice=--'
            foreach(string Txt in Args)
            {
                // Look for new parameters (-,/ or --) and a
                // possible enclosed value (=,:)
                if(Parameter != null && !Txt.StartsWith("-") && !Txt.StartsWith("/"))
                    Parts = new string[] { Txt };
                else
                    Parts = Spliter.Split(Txt,3);
            
                switch(Parts.Length){
                    // Found a value (for the last parameter 
                    // found (space separator))
                    case 1:
                        if(Parameter != null)
                        {
                            // The first value for a name wins. StringDictionary keys ignore case,
                            // so -A and -a collide.
                            if(!Parameters.ContainsKey(Parameter)) 
                            {
                                Parts[0] = 
                                    Remover.Replace(Parts[0], "$1");
                                Parameters.Add(Parameter, Parts[0]);
                            }
                            Parameter=null;
                        }
                        // else Error: no parameter waiting for a value (skipped)
                        break;
                
                    // Found just a parameter 
                    case 2:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if(Parameter!=null)
                        {
                            // A pending parameter followed by another switch is a flag and gets
                            // "true".
                            if(!Parameters.ContainsKey(Parameter)) 
                                Parameters.Add(Parameter, "true");
                        }
                        Parameter=Parts[1];
                        break;
                
                    // Parameter with enclosed value
                    case 3:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if(Parameter != null)
                        {
                            if(!Parameters.ContainsKey(Parameter)) 
                                Parameters.Add(Parameter, "true");
                        }
                
                        Parameter = Parts[1];
                
                        // Remove possible enclosing characters (",')
                        if(!Parameters.ContainsKey(Parameter)) 
                        {
                            Parts[2] = Remover.Replace(Parts[2], "$1");
                            Parameters.Add(Parameter, Parts[2]);
                        }
                
                        Parameter=null;
                        break;
                }
            }
            // In case a parameter is still waiting
            if(Parameter != null)
            {
                if(!Parameters.ContainsKey(Parameter)) 
                    Parameters.Add(Parameter, "true");
            }
        }

        // Retrieve a parameter value if it exists 
        // (overriding C# indexer property)
        public string this [string Param]
        {
            get
            {
                // Absent names return null rather than throwing.
                return(Parameters[Param]);
            }
        }
    }
}
