/*
 * Holds one attribute id and its current value as a plain pair, both starting as empty strings
 * rather than null.
 */
namespace Welsavex.Autobahn.Common
{
	/// <summary>
	/// Summary description for JobStepAttributeValue.
	/// </summary>
	public class JobStepAttributeValue
	{
		public string AttributeId
		{
			get{return mAttributeId;}
			set{mAttributeId = value;}
		}
		public string CurrentValue
		{
			get{return mCurrentValue;}
			set{mCurrentValue = value;}
		}
		private string mAttributeId = string.Empty;
		private string mCurrentValue = string.Empty;
	}
}
