/*
 * Describes each licensable module by the names of its enabled flag and license key and by their
 * current values. Each subclass sets the four protected fields in its constructor, copying values
 * from a ModuleChange that the base creates for each object. Callers read these values through
 * read-only properties, and the values are not refreshed after construction.
 */
namespace Welsavex.Autobahn.Common
{
	public class ModuleBaseClass
	{

		/// <summary>
		/// Field initializers run before a derived constructor body, so SingleModule is already set
		/// when Core and the other subclasses read from it.
		/// </summary>
		protected ModuleChange SingleModule = ModuleChange.CreateModuleChange();
		
		protected string enabledName = string.Empty;
		protected string keyName = string.Empty;
		protected string enabledValue = string.Empty;
		protected string keyvalue = string.Empty;

		public string EnabledName
		{
			get { return enabledName; }
		}

		public string KeyName
		{
			get { return keyName; }
		}

		public string EnabledValue
		{
			get { return enabledValue; }
		}

		public string Keyvalue
		{
			get { return keyvalue; } 
		}
	}

	class Core : ModuleBaseClass
	{
		public Core()
		{
			enabledName = "core_enabled";
			keyName  = "core_license_key";
			enabledValue =  SingleModule.Core_Enabled;
			keyvalue = SingleModule.Core_License_Key;
		}
	}

	class OCR : ModuleBaseClass
	{
		public OCR()
		{
			enabledName = "ocr_enabled";
			keyName = "ocr_license_key";
			enabledValue = SingleModule.Ocr_Enabled;
			keyvalue = SingleModule.Ocr_License_Key;
		}
	}

	class JobManager : ModuleBaseClass
	{
		public JobManager()
		{
			enabledName = "job_manager_enabled";
			keyName = "job_manager_license_key";
			enabledValue = SingleModule.Job_Manager_Enabled;
			keyvalue = SingleModule.Job_Manager_License_Key;
		}
	}

	class ExtendedOcr : ModuleBaseClass
	{
		public ExtendedOcr()
		{
			enabledName = "extendedocr_enabled";
			keyName = "extendedocr_license_key";
			enabledValue = SingleModule.ExtendedOcr_Enabled;
			keyvalue = SingleModule.ExtendedOcr_License_Key;
		}
	}

}
