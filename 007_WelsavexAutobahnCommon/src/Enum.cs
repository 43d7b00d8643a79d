/*
 * Shared module and step kinds with explicit integer values, plus callback delegate signatures for
 * passing messages and for triggering a send.
 */
using System;

namespace Welsavex.Autobahn.Common
{
	public enum ModuleType : int
	{
		Core	     = 0,
		OCR		     = 1,
		JobManager   = 2,
        ExtendedOcr  = 3
	}
	
	public enum StepTypeEnum : int
	{
		ReadMailbox	     = 0,
		SendDocs		 = 1
	}

	public delegate void MessageHandle(string msg);
	public delegate void ReturnMessage(String message);
	public delegate void Send();
}
