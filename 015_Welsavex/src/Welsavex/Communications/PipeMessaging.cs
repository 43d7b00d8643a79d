/*
 * Defines a serializable message that carries a source name, an arbitrary body and an outcome,
 * plus the three outcome values a message can report.
 */
using System;
using System.IO.Pipes;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters.Binary;

namespace Welsavex.Communications
{
    [Serializable]
    public class PipeMessage
    {
        public string _source;
        public Object _body;
        public Outcome _outcome;

        public PipeMessage(string source, Object body, Outcome value)
        {
            _source = source;
            _body = body;
            _outcome = value;
        }
    }

	public enum Outcome
	{
		Success,
		Failure,
		Exception
	}
}
