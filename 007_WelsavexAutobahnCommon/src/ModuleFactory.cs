/*
 * Maps a ModuleType to a new instance of the matching module class; any other value, such as an
 * undefined integer cast to the enum, throws an Exception naming it.
 */
using System;

namespace Welsavex.Autobahn.Common
{

	public class ModuleFactory
	{

		public static ModuleBaseClass CreateModule(ModuleType moduleType)
		{
			switch(moduleType)
			{
				case ModuleType.Core:
					return new Core();
				case ModuleType.OCR:
					return new OCR();
				case ModuleType.JobManager:
					return new JobManager();
				case ModuleType.ExtendedOcr:
					return new ExtendedOcr();
				default:
					throw new Exception("The ModuleType " + moduleType + " is invalid.");
			}
		}
	}
}
