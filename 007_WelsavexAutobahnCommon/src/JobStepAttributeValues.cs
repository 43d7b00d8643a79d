/*
 * Keeps a table of JobStepAttributeValue entries keyed by attribute id, filled from an XML
 * fragment and written back out as XML. Load walks the elements under the root and decrypts a
 * value when the step type marks its attribute as a password. WriteElement encrypts such values on
 * the way out. Attribute ids are mapped to job-option tag names, and tag names to attribute types,
 * by scanning the step type's attribute list.
 */
using System;
using System.Collections;
using System.Xml;
using System.Diagnostics;

namespace Welsavex.Autobahn.Common
{	
	/// <summary>
	/// Summary description for JobStepAttributeValues.
	/// </summary>
	public class JobStepAttributeValues
	{
		/// <summary>
		/// Reading an unknown id returns null, because that is what the Hashtable indexer does;
		/// setting replaces any entry with the same id.
		/// </summary>
		public JobStepAttributeValue this[string attributeId]
		{
			get{return (JobStepAttributeValue)mAttributeValues[attributeId];}
			set{mAttributeValues[attributeId] = value;}
		}
		private readonly string TagAttributeValues = "attributevalues";
		private readonly string TagAttribute = "attribute";
		private readonly string TagAttributeId = "attributeid";
		private readonly string TagCurrentValue = "currentvalue";
	
		private Hashtable mAttributeValues = null;
	
		/// <summary>
		/// Constructor
		/// </summary>
		public JobStepAttributeValues()
		{
			mAttributeValues = new Hashtable();
			Debug.Assert(true != (null == mAttributeValues));
		}

		public bool Load(StepType stepType, JobStepDetails jobstepdetails, string attributeValuesXml)
		{
			XmlDocument doc = new XmlDocument();
			Debug.Assert(true != (null == doc));
			// With no resolver, the parser does not fetch external resources, such as DTDs, that
			// the input refers to.
			doc.XmlResolver = null;
			doc.LoadXml(attributeValuesXml);
			XmlNode valuesNode = doc.DocumentElement;
			if((null == valuesNode))
				return false;

			// Only the first child named attribute is looked up by name; after that the loop
			// follows NextSibling, so every later sibling is read whatever its name.
			XmlNode attrElement = valuesNode[TagAttribute];
			if(null != attrElement)
			{
				do
				{
					JobStepAttributeValue attrValue = new JobStepAttributeValue();
					if(null != attrElement[TagAttributeId])
						attrValue.AttributeId = attrElement[TagAttributeId].InnerText;
					if(null != attrElement[TagCurrentValue])
					{
						// The id becomes a tag name and the tag name becomes a type, so a value is
						// decrypted only when the step type lists this id with the password type;
						// it is trimmed both before and after decryption.
						string tagName = GetTagNameByAttributeId(stepType, attrValue.AttributeId);
						if(StepTypeAttribute.Password == GetAttributeTypeTagName(stepType, tagName))
							attrValue.CurrentValue = PasswordHelper.Dencrypt(attrElement[TagCurrentValue].InnerText.Trim()).Trim();
						else
							attrValue.CurrentValue = attrElement[TagCurrentValue].InnerText;
					}
					// A later element with the same id replaces an earlier one, and an element
					// without attributeid is stored under the empty string.
					mAttributeValues[attrValue.AttributeId] = attrValue;
					XmlNode nextElement = attrElement.NextSibling;
					attrElement = nextElement;
				}while(null != attrElement);
			}

			return true;
		}

		public void WriteTo(JobStepDetails stepDetails, XmlWriter writer, bool includeRoot)
		{
			if(includeRoot) writer.WriteStartElement(TagAttributeValues);
			// Entries come out in Hashtable key order, which need not match the order in which
			// they were loaded.
			IEnumerator enumerator = mAttributeValues.Keys.GetEnumerator();
			while(enumerator.MoveNext())
				WriteElement(stepDetails, writer, mAttributeValues[enumerator.Current] as JobStepAttributeValue);
			if(includeRoot) writer.WriteEndElement();
		}

		private static string GetJobDetailValue(JobStepDetails jobStepDetails, StepType stepType, string attributeId)
		{
			// Any failure, including a tag that is not in the details, gives an empty string.
			try
			{
				return jobStepDetails[GetTagNameByAttributeId(stepType, attributeId)].ToString();
			}
			catch
			{
				return string.Empty;
			}
		}
	
		private static string GetTagNameByAttributeId(StepType stepType, string attributeId)
		{
			// Linear scan that returns the first matching attribute's job-option tag, or an empty
			// string when no id matches.
			ArrayList attributes = stepType[StepType.Attributes] as ArrayList;
			foreach(object attribute in attributes)
			{
				StepTypeAttribute sta = attribute as StepTypeAttribute;
				if(sta[StepTypeAttribute.AttributeId].ToString() == attributeId)
					return sta[StepTypeAttribute.AttributeJobOptionsTag].ToString();
			}
			return string.Empty;
		}

		public static string GetAttributeTypeTagName(StepType stepType, string tagName)
		{
			ArrayList attributes = stepType[StepType.Attributes] as ArrayList;
			foreach(object attribute in attributes)
			{
				StepTypeAttribute sta = attribute as StepTypeAttribute;
				if(sta[StepTypeAttribute.AttributeJobOptionsTag].ToString() == tagName)
					return sta[StepTypeAttribute.AttributeType].ToString();
			}
			return string.Empty;
		}
	
		private void WriteElement(JobStepDetails stepDetails, XmlWriter xw, JobStepAttributeValue attrValue)
		{
			xw.WriteStartElement(TagAttribute);
			xw.WriteStartElement(TagAttributeId);
			xw.WriteString(attrValue.AttributeId);
			xw.WriteEndElement();    
			xw.WriteStartElement(TagCurrentValue);

			// The step type comes from the details' operation, not from a passed step type, and a
			// password is taken from stepDetails under the mapped tag rather than from attrValue.
			StepType stepType = StepType.GetStepTypeByOperation(stepDetails[JobStepDetails.TagOperation]);
			string tagName = GetTagNameByAttributeId(stepType, attrValue.AttributeId);
			if(StepTypeAttribute.Password == GetAttributeTypeTagName(stepType, tagName))
				xw.WriteString(PasswordHelper.Encrypt(stepDetails[tagName].ToString().Trim()).Trim());
			else
				xw.WriteString(attrValue.CurrentValue);
			xw.WriteEndElement();    
			xw.WriteEndElement();    
		}

	}
}
