/*
 * Reads one XML step type definition into a table of properties, then offers static lookups that
 * find a definition on disk by operation, name or id. The constructor parses at once, so the
 * indexer only returns what that parse stored, and a key with no stored value reads as null.
 * Simple child elements of the root are stored as their text. The attributes section becomes an
 * ArrayList of StepTypeAttribute bags, and each bag can hold an ArrayList of
 * StepTypeAttributeOption bags. The string constants are both XML element names and the keys into
 * these tables.
 */
using System;
using System.IO;
using System.Collections;
using Welsavex.Autobahn.IO;
using System.Diagnostics;
using System.Xml;
using Welsavex.Autobahn.Common;


namespace Welsavex.Autobahn.Common
{
	/// <summary>
	/// Used to parse stepType.xml into ArrayList just for view..
	/// </summary>
	public class StepType
	{
		#region Class Member Declarations
		/// <summary>
		/// Element names used only inside the attributes section; AttributeCategoryName has the
		/// same text as StepTypeAttribute.AttributeCategory, so a category name is stored under the
		/// key it was read from.
		/// </summary>
		private readonly string AttributeCategory = "attributecategory";
		private readonly string AttributeCategoryName = "attributecategoryname";
		private readonly string Attribute = "attribute";

		/// <summary>
		/// Each of these names a direct child of the root element and is also the key under which
		/// its text is stored.
		/// </summary>
		public static readonly string StepTypeId = "steptype";
		public static readonly string Name = "stepname";
		public static readonly string Command = "command";
		public static readonly string Operation = "operation";
		public static readonly string JobOptions = "joboptions";
		public static readonly string Wrapper = "wrapper";
		public static readonly string Multithread = "multithread";
		public static readonly string ValidInputType = "validinputtype";
		public static readonly string OutputType = "outputtype";
		public static readonly string IconFile = "iconfile";
		public static readonly string Attributes = "attributes";

		private string mStepTypeDef = string.Empty;
		/// <summary>
		/// Holds a string for each simple element found and, under Attributes, the ArrayList of
		/// StepTypeAttribute objects.
		/// </summary>
		private Hashtable mProperties = null;
		#endregion

		#region Constructors
		/// <summary>
		/// Parsing happens here, so a malformed string makes the constructor throw the XmlException
		/// from LoadXml, which the directory scan relies on to skip that file.
		/// </summary>
		public StepType(string stepTypeDef)
		{
			this.mStepTypeDef = stepTypeDef;
			this.mProperties = new Hashtable();
			Debug.Assert(this.mProperties != null);

			ParseStepTypeDef();
		}
		#endregion

		#region Class Property Implementations
		public object this[string propertyName]
		{
			get
			{
				return this.mProperties[propertyName];
			}
		}

		#endregion

		#region Class Method Implementations

		public void ParseStepTypeDef()
		{
			XmlDocument doc = new XmlDocument();
			Debug.Assert(doc != null);
			// With no resolver, external resources such as a referenced DTD are not fetched while
			// loading.
			doc.XmlResolver = null;
			doc.LoadXml(this.mStepTypeDef);

			if (doc.DocumentElement==null) return;

            // The element indexer returns only the first child with that exact, case-sensitive
            // name, so a repeated element after the first is ignored and a missing one leaves its
            // key null.
            if (null != doc.DocumentElement[StepTypeId])
            {
                this.mProperties[StepTypeId] = doc.DocumentElement[StepTypeId].InnerText;
            }

			if (null != doc.DocumentElement[Name])
			{
				this.mProperties[Name] = doc.DocumentElement[Name].InnerText;
			}

			if (null != doc.DocumentElement[Command])
			{
				this.mProperties[Command] = doc.DocumentElement[Command].InnerText;
			}

			if (null != doc.DocumentElement[Operation])
			{
				this.mProperties[Operation] = doc.DocumentElement[Operation].InnerText;
			}

			if (null != doc.DocumentElement[JobOptions])
			{
				this.mProperties[JobOptions] = doc.DocumentElement[JobOptions].InnerText;
			}

			if (null != doc.DocumentElement[Wrapper])
			{
				this.mProperties[Wrapper] = doc.DocumentElement[Wrapper].InnerText;
			}

			if (null != doc.DocumentElement[Multithread])
			{
				this.mProperties[Multithread] = doc.DocumentElement[Multithread].InnerText;
			}
            
			if (null != doc.DocumentElement[ValidInputType])
			{
				this.mProperties[ValidInputType] = doc.DocumentElement[ValidInputType].InnerText;
			}

			if (null != doc.DocumentElement[OutputType])
			{
				this.mProperties[OutputType] = doc.DocumentElement[OutputType].InnerText;
			}

			if (null != doc.DocumentElement[IconFile])
			{
				this.mProperties[IconFile] = doc.DocumentElement[IconFile].InnerText;
			}

			// The list is stored at the end even when empty, so a completed parse always leaves a
			// non-null Attributes entry.
			var stepTypeAttributes = new ArrayList();

			System.Xml.XmlElement attributesNode = doc.DocumentElement[Attributes];
			if (null != attributesNode)
			{
				System.Xml.XmlNode attributeCategory = attributesNode[AttributeCategory];
				if (null != attributeCategory)
				{
					// The walk starts at the first attributecategory and then follows NextSibling,
					// so every later sibling node is visited as a category whatever its name.
					do
					{
						System.Xml.XmlNode attributeNode = attributeCategory[Attribute];

						if (null != attributeNode)
						{
							// Attributes are found the same way: from the first attribute element
							// through all of its following siblings.
							do
							{
								var stepTypeAttribute = new StepTypeAttribute();

								// The category name is copied into each attribute, so an attribute
								// carries it without a link back to its category.
								if (null != attributeCategory[AttributeCategoryName])
								{
									stepTypeAttribute[StepTypeAttribute.AttributeCategory] = attributeCategory[AttributeCategoryName].InnerText;
								}

								if (null != attributeNode[StepTypeAttribute.AttributeEdit])
								{
									stepTypeAttribute[StepTypeAttribute.AttributeEdit] = attributeNode[StepTypeAttribute.AttributeEdit].InnerText;
								}

								if (null != attributeNode[StepTypeAttribute.AttributeId])
								{
									stepTypeAttribute[StepTypeAttribute.AttributeId] = attributeNode[StepTypeAttribute.AttributeId].InnerText;
								}

								if (null != attributeNode[StepTypeAttribute.AttributeName])
								{
									stepTypeAttribute[StepTypeAttribute.AttributeName] = attributeNode[StepTypeAttribute.AttributeName].InnerText;
								}

								if (null != attributeNode[StepTypeAttribute.AttributeType])
								{
									stepTypeAttribute[StepTypeAttribute.AttributeType] = attributeNode[StepTypeAttribute.AttributeType].InnerText;
								}

								if (null != attributeNode[StepTypeAttribute.AttributeJobOptionsTag])
								{
									stepTypeAttribute[StepTypeAttribute.AttributeJobOptionsTag] = attributeNode[StepTypeAttribute.AttributeJobOptionsTag].InnerText;
								}

								if (null != attributeNode[StepTypeAttribute.AttributeJobOptions])
								{
									stepTypeAttribute[StepTypeAttribute.AttributeJobOptions] = attributeNode[StepTypeAttribute.AttributeJobOptions].InnerText;
								}

								if (null != attributeNode[StepTypeAttribute.AttributeDefaultValue])
								{
									stepTypeAttribute[StepTypeAttribute.AttributeDefaultValue] = attributeNode[StepTypeAttribute.AttributeDefaultValue].InnerText;
								}

								if (null != attributeNode[StepTypeAttribute.AttributeToolTip])
								{
									stepTypeAttribute[StepTypeAttribute.AttributeToolTip] = attributeNode[StepTypeAttribute.AttributeToolTip].InnerText;
								}

								XmlNode attributeOptions = attributeNode[StepTypeAttribute.AttributeOptions];
								if (null != attributeOptions)
								{
									var attributeOptionsObjs = new ArrayList();

									#region options
									// Each child node of attributeoptions becomes one option in
									// document order, whatever its element name, and only the
									// fields found in it are set.
									for (int x = 0; x < attributeOptions.ChildNodes.Count; x++)
									{
										var optionOption = new StepTypeAttributeOption();

										if (null != attributeOptions.ChildNodes[x][StepTypeAttributeOption.Password])
										{
											optionOption[StepTypeAttributeOption.Password] = attributeOptions.ChildNodes[x][StepTypeAttributeOption.Password].InnerText;
										}

										if (null != attributeOptions.ChildNodes[x][StepTypeAttributeOption.Value])
										{
											optionOption[StepTypeAttributeOption.Value] = attributeOptions.ChildNodes[x][StepTypeAttributeOption.Value].InnerText;
										}

										if (null != attributeOptions.ChildNodes[x][StepTypeAttributeOption.JobOptions])
										{
											optionOption[StepTypeAttributeOption.JobOptions] = attributeOptions.ChildNodes[x][StepTypeAttributeOption.JobOptions].InnerText;
										}

										if (null != attributeOptions.ChildNodes[x][StepTypeAttributeOption.AttributeJobOptions])
										{
											optionOption[StepTypeAttributeOption.AttributeJobOptions] = attributeOptions.ChildNodes[x][StepTypeAttributeOption.AttributeJobOptions].InnerText;
										}

										attributeOptionsObjs.Add(optionOption);
									}
									#endregion
									// The options key is set only when an attributeoptions element
									// exists, so callers must expect null here.
									stepTypeAttribute[StepTypeAttribute.AttributeOptions] = attributeOptionsObjs;
								}

								// An attribute without an attributename child is built but not
								// kept; a sibling such as a category name element placed after the
								// first attribute is dropped this way.
								if (null != attributeNode[StepTypeAttribute.AttributeName])
								{
									stepTypeAttributes.Add(stepTypeAttribute);
								}

								System.Xml.XmlNode nextAttribute = attributeNode.NextSibling;
								attributeNode = nextAttribute;

							} while (null != attributeNode);

						}

						System.Xml.XmlNode nextAttributeCategory = attributeCategory.NextSibling;
						attributeCategory = nextAttributeCategory;

					}
					while (null != attributeCategory);
				}
			}
			this.mProperties[Attributes] = stepTypeAttributes;
		}

		/// <summary>
		/// Matches the operation element first and falls back to the step type id.
		/// </summary>
		public static StepType GetStepTypeByOperation(string operation)
		{
			return GetStepTypeByNameOrOperation(false, operation);
		}

		/// <summary>
		/// Matches either the step name or the step type id.
		/// </summary>
		public static StepType GetStepTypeByName(string stepTypeName)
		{
			return GetStepTypeByNameOrOperation(true, stepTypeName);
		}

		/// <summary>
		/// Every .xml file in the configured directory is parsed in the order Directory.GetFiles
		/// returns, and the first match wins. For example, if two files both have operation "copy",
		/// the one listed first is returned. Null is returned when the directory has no .xml files
		/// or none match.
		/// </summary>
		private static StepType GetStepTypeByNameOrOperation(bool isByStepName, string text)
		{
			StepType stepType = null;
			string dir = ConfigSetting.GetStepTypeDefineDir();

			try
			{
				string[] list = System.IO.Directory.GetFiles(dir, "*.xml");
				AutobahnFile file = new AutobahnFile();
				if (list.Length > 0)
				{
					for (int i = 0; i < list.Length; ++i)
					{
						try
						{
							stepType = new StepType(file.LoadTextFile(System.IO.Path.GetFileName(list[i]), list[i]));
						}
						catch (System.Xml.XmlException)
						{
							// A malformed definition is passed over, so it does not hide the others.
							continue;
						}

						// ToString on a missing operation or steptype element throws, which the
						// outer catch turns into the generic exception and so ends the whole scan.
						// In name mode the string casts give null for a missing element and the
						// comparison just fails.
						if (!isByStepName && text == stepType[Operation].ToString())
						{
							return stepType;
						}
						else if (!isByStepName && text == stepType[StepTypeId].ToString())
						{
							return stepType;
						}
						//Found StepType
						else if (isByStepName && (text == (string)stepType[Name] || text == (string)stepType[StepTypeId]))
						{
							return stepType;
						}

						// Cleared after each file that does not match, so the final return gives
						// null when no file matched.
						stepType = null;
					}
				}
			}
			catch (Exception)
			{
				// Any other failure, including a missing directory, unreadable file or missing
				// element, is replaced by this exception and the inner exception is not kept.
				throw new Exception("Error Calling Step Type.");
			}

			return stepType;
		}
		#endregion
	}

	/// <summary>
	/// A property bag for one attribute of a step type, filled by ParseStepTypeDef with string
	/// values keyed by these constants and, under AttributeOptions, an ArrayList of options.
	/// </summary>
	public class StepTypeAttribute
	{
		#region Constants
		public static readonly string Option = "option";
		public static readonly string Value = "value";
		public static readonly string Password = "password";
		public static readonly string AttributeCategory = "attributecategoryname";
		public static readonly string AttributeEdit = "attributeedit";
		public static readonly string AttributeId = "attributeid";
		public static readonly string AttributeName = "attributename";
		public static readonly string AttributeType = "attributetype";
		public static readonly string AttributeJobOptionsTag = "attributejoboptionstag";
		public static readonly string AttributeJobOptions = "attributejoboptions";
		public static readonly string AttributeDefaultValue = "attributedefault_value";
		public static readonly string AttributeOptions = "attributeoptions";
		public static readonly string AttributeToolTip = "attributetooltip";
		#endregion

		private Hashtable mProperties = new Hashtable();

		#region Class Property Implementations
		public object this[string propertyName]
		{
			get
			{
				return this.mProperties[propertyName];
			}
			set
			{
				this.mProperties[propertyName] = value;
			}
		}
		#endregion


		/// <summary>
		/// Having a public GetEnumerator lets foreach walk all stored key and value pairs, in
		/// Hashtable order rather than XML order.
		/// </summary>
		public System.Collections.IDictionaryEnumerator GetEnumerator()
		{
			return this.mProperties.GetEnumerator();
		}
	}

	/// <summary>
	/// A property bag for one entry under attributeoptions, keyed by the child element names it was
	/// read from.
	/// </summary>
	public class StepTypeAttributeOption
	{
		#region Constants
		public static readonly string Value = "value";
		public static readonly string Password = "password";
		public static readonly string JobOptions = "joboptions";
		public static readonly string AttributeJobOptions = "attributejoboptions";
		#endregion
		private Hashtable mProperties = new Hashtable();

		#region Class Property Implementations
		public object this[string propertyName]
		{
			get
			{
				return this.mProperties[propertyName];
			}
			set
			{
				this.mProperties[propertyName] = value;
			}
		}
		#endregion
	}
}
