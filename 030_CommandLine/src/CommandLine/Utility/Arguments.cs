using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace CommandLine.Utility
{
    /// <summary>
    /// Parses switches written as -Name, --Name or /Name. A value can follow after = or :, or come
    /// as the next argument. A switch left with no value is stored as "true".
    /// </summary>
    public class Arguments
    {
        StringDictionary Parameters;

        public Arguments(string[] Args)
        {
            Parameters = new StringDictionary();
            // The split limit of three keeps the rest of the text whole, so "-Out:a=b" gives "",
            // "Out" and "a=b".
            Regex Spliter = new Regex(@"^-{1,2}|^/|=|:",
                                        RegexOptions.IgnoreCase | RegexOptions.Compiled);


            // Strips at most one quote at each end, so "'x'" becomes x.
            Regex Remover = new Regex(@"^['""]?(.*?)['""]?$",
                                        RegexOptions.IgnoreCase | RegexOptions.Compiled);

            string Parameter = null;
            string[] Parts;


            foreach (string Txt in Args)
            {
                // Look for new parameters (-,/ or --) and a
                // possible enclosed value (=,:)
                Parts = Regex.IsMatch(Txt, @"^(-{1,2}|/)") ? Spliter.Split(Txt, 3) : new string[] { Txt };

                // One part is a bare value, two are a switch alone, and three are a switch with
                // its own value.
                switch (Parts.Length)
                {
                    // Found a value (for the last parameter 
                    // found (space separator))
                    case 1:
                        if (Parameter != null)
                        {
                            // The first occurrence wins, so later repeats of the same switch are
                            // ignored.
                            if (!Parameters.ContainsKey(Parameter))
                            {
                                Parts[0] =
                                    Remover.Replace(Parts[0], "$1");

                                Parameters.Add(Parameter, Parts[0]);
                            }
                            Parameter = null;
                        }
                        // else Error: no parameter waiting for a value (skipped)
                        break;

                    // Found just a parameter
                    case 2:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                                Parameters.Add(Parameter, "true");
                        }
                        Parameter = Parts[1];
                        break;

                    // Parameter with enclosed value
                    case 3:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                                Parameters.Add(Parameter, "true");
                        }

                        Parameter = Parts[1];

                        // Remove possible enclosing characters (",')
                        if (!Parameters.ContainsKey(Parameter))
                        {
                            Parts[2] = Remover.Replace(Parts[2], "$1");
                            Parameters.Add(Parameter, Parts[2]);
                        }

                        Parameter = null;
                        break;
                }
            }
            // In case a parameter is still waiting
            if (Parameter != null)
            {
                if (!Parameters.ContainsKey(Parameter))
                    Parameters.Add(Parameter, "true");
            }
        }

        // Retrieve a parameter value if it exists 
        // (overriding C# indexer property)
        public string this[string Param]
        {
            get
            {
                // StringDictionary keys are case-insensitive, and a missing key returns null,
                // which callers test for.
                return (Parameters[Param]);
            }
        }
    }
}
