/*
 * Holds the client end of a named pipe together with the text reader and writer layered over it.
 */
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters.Binary;

namespace Welsavex.Communications
{
	public class PipeClientConnection
	{
		public NamedPipeClientStream pipeClient;
		public StreamReader streamReader;
		public StreamWriter streamWriter;
	}
}
