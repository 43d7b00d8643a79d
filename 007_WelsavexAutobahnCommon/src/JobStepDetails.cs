/*
 * Holds the fields of one job step's stepdetails element as a name-to-text table and converts them
 * to and from XML. Load parses the fragment, takes the step type from its operation child, and
 * stores each child element's text, decrypting fields the step type marks as passwords; the
 * indexer then reads and edits entries by lower-cased name. WriteTo emits the known tags in a
 * fixed order, with the remaining entries, re-encrypted where needed, slotted between
 * advancedflags and docoptions, so a loaded object can be written back out in that layout.
 */
using System;
using System.Collections;
using System.Xml;

namespace Welsavex.Autobahn.Common
{
    /// <summary>
    /// Summary description for JobStepDetails.
    /// </summary>
    public class JobStepDetails
    {
        #region Public Properties

        public static readonly String TagOperation = "operation";
        public static readonly String TagSourceType = "sourcetype";
        public static readonly String TagSourceFiles = "source";
        public static readonly String TagTarget = "target";
        public static readonly String TagInError = "inerror";
        public static readonly String TagReturnStructure = "returnstructure";
        public static readonly String TagErrors = "errors";
        public static readonly String TagTempFolder = "tempfolder";
        public static readonly String TagJobOptions = "joboptions";
        public static readonly String TagAdvancedFlags = "advancedflags";
        public static readonly String TagDocOptions = "docoptions";
        public static readonly String TagCustom_script = "custom_script";
        public static readonly String TagCustom_script_pre_job = "custom_script_pre_job";
        public static readonly String TagCustom_script_post_job = "custom_script_post_job";
        public static readonly String TagCustom_script_pre_folder = "custom_script_pre_folder";
        public static readonly String TagCustom_script_post_folder = "custom_script_post_folder";
        public static readonly String TagCustom_script_pre_file = "custom_script_pre_file";
        public static readonly String TagCustom_script_post_file = "custom_script_post_file";
        public static readonly String TagCustom_script_on_error = "custom_script_on_error";
        public static readonly string TagLogFile = "logfile";

        #endregion

        private readonly string TagStepDetails = "stepdetails";

        /// <summary>
        /// The twenty tags that WriteTo writes itself; any key outside this list is treated as an
        /// extra tag by WriterOtherTags. Adding a name here without also writing it in WriteTo
        /// would drop that entry from the output.
        /// </summary>
        public static System.Collections.ArrayList ExistingTags = new System.Collections.ArrayList(new string[] { TagOperation, TagSourceType, TagSourceFiles, TagTarget, TagInError, TagReturnStructure, TagErrors, TagTempFolder, TagJobOptions, TagAdvancedFlags, TagDocOptions, TagCustom_script, TagCustom_script_pre_job, TagCustom_script_post_job, TagCustom_script_pre_folder, TagCustom_script_post_folder, TagCustom_script_pre_file, TagCustom_script_post_file, TagCustom_script_on_error, TagLogFile });

        /// <summary>
        /// Case-insensitive membership test: for example "LogFile" matches "logfile" because both
        /// sides are upper-cased before comparing. A null key throws at key.ToUpper.
        /// </summary>
        public static bool IsKeyInExistingTags(String key)
        {
            foreach (string item in ExistingTags.ToArray(typeof(string)))
            {
                if (item.ToUpper().Equals(key.ToUpper()))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Keyed by element name exactly as Load read it, or by lower-cased name when set through
        /// the indexer; every value stored by this class is a string.
        /// </summary>
        private Hashtable mProperties = null;

        public JobStepDetails()
        {
			mProperties = new Hashtable();

			System.Diagnostics.Debug.Assert( null != this.mProperties );
		}


		/// <summary>
        /// Load job step XML.
		/// </summary>
		/// <param name="stepDetailsXml">The step details XML.</param>
		/// <returns>True if succeed to load, else false.</returns>
		public bool Load( string stepDetailsXml )
		{
			// LoadXml sits outside the try below, so malformed XML propagates an XmlException
			// instead of returning false.
			XmlDocument stepDoc = new XmlDocument();
			stepDoc.LoadXml( stepDetailsXml );

			XmlNode root = stepDoc.DocumentElement;
			if ( null == root )
			{
				return false;
			}

			// Any exception while reading the step type or filling the table, such as
			// Hashtable.Add rejecting a repeated element name, becomes a false result; entries
			// stored before the failure remain in the table.
			try
			{
				StepType stepType = this.GetStepType( root );
				this.SetProperties( stepType, root );
				return true;
			}
			catch
			{
				return false;
			}
		}


	    /// <summary>
		/// Get step type object.
		/// </summary>
		/// <param name="root">XML root node.</param>
		/// <returns>StepType object.</returns>
		private StepType GetStepType(XmlNode root )
		{
			// Only the first child named operation, matched regardless of case, decides the type;
			// with no such child the result is null and SetProperties stores every value
			// unchanged.
			foreach ( XmlNode node in root.ChildNodes )
			{
				if( node != null ) if(node.Name.ToLower() == TagOperation.ToLower())
				{
						return StepType.GetStepTypeByOperation( node.InnerText.ToString() );
				}
			}

			return null;
		}


        /// <summary>
		/// Set properties from root node.
		/// </summary>
		/// <param name="root">XML node.</param>
		private void SetProperties(StepType stepType, XmlNode root )
		{
			foreach ( XmlNode node in root.ChildNodes )
			{
				// The else belongs to the inner if, so non-element children such as text or
				// comments are skipped, and element values are decrypted only when a step type is
				// known and reports the tag as a password.
				if ( node != null && node.NodeType == XmlNodeType.Element )if ( stepType != null && JobStepAttributeValues.GetAttributeTypeTagName(stepType, node.Name) == StepTypeAttribute.Password)
				{
					// The stored text is trimmed before decryption and the result trimmed again,
					// so surrounding whitespace never reaches the kept password.
					mProperties.Add( node.Name, PasswordHelper.Dencrypt( node.InnerText.Trim() ).Trim());
				}
				else
				{    
					mProperties.Add( node.Name, node.InnerText );
				}
			}
		}

		/// <summary>
        /// Write XML format description to a XmlWriter.
		/// </summary>
		/// <param name="writer">XmlWriter to write to.</param>
		/// <param name="includeRoot">True if includes root node.</param>
		public void WriteTo( XmlWriter writer, bool includeRoot)
		{
			if ( includeRoot )
			{
				writer.WriteStartElement( this.TagStepDetails );
			}

			// A missing entry gives null here, and WriteString writes no content for null, so each
			// fixed tag still appears, as an empty element.
			this.WriteElement( writer, TagOperation, mProperties[ TagOperation ] as string );
			this.WriteElement( writer, TagSourceType, mProperties[ TagSourceType ] as string );
            this.WriteElement(writer, TagSourceFiles, mProperties[TagSourceFiles] as string);
			this.WriteElement( writer, TagTarget, mProperties[ TagTarget ] as string );
			this.WriteElement( writer, TagInError, mProperties[ TagInError ] as string );
			this.WriteElement( writer, TagReturnStructure, mProperties[ TagReturnStructure ] as string );
			this.WriteElement( writer, TagErrors, mProperties[ TagErrors ] as string );
			this.WriteElement( writer, TagTempFolder, mProperties[ TagTempFolder ] as string );
			this.WriteElement( writer, TagJobOptions, mProperties[ TagJobOptions ] as string );
            this.WriteElement(writer, TagAdvancedFlags, mProperties[TagAdvancedFlags] as string);

            // Extra tags go between advancedflags and docoptions; their order among themselves
            // follows Hashtable enumeration and is not fixed.
            WriterOtherTags(writer);

            this.WriteElement( writer, TagDocOptions, mProperties[ TagDocOptions ] as string );
		    this.WriteElement( writer, TagCustom_script, mProperties[ TagCustom_script ] as string );
		    this.WriteElement( writer, TagCustom_script_pre_job, mProperties[ TagCustom_script_pre_job ] as string );
		    this.WriteElement( writer, TagCustom_script_post_job, mProperties[ TagCustom_script_post_job ] as string );
		    this.WriteElement( writer, TagCustom_script_pre_folder, mProperties[ TagCustom_script_pre_folder ] as string );
		    this.WriteElement( writer, TagCustom_script_post_folder, mProperties[ TagCustom_script_post_folder ] as string );
		    this.WriteElement( writer, TagCustom_script_pre_file, mProperties[ TagCustom_script_pre_file ] as string );
		    this.WriteElement( writer, TagCustom_script_post_file, mProperties[ TagCustom_script_post_file ] as string );
			this.WriteElement( writer, TagCustom_script_on_error, mProperties[ TagCustom_script_on_error ] as string );

			this.WriteElement( writer, TagLogFile, mProperties[ TagLogFile ] as string );

			if (includeRoot)
			{
				writer.WriteEndElement();
			}
		}


        /// <summary>
        /// Write NOT exist tags.
        /// </summary>
        /// <param name="writer">XmlWriter to write to.</param>
        private void WriterOtherTags(XmlWriter writer)
        {
            // Expects an operation entry, since ToString is called on it directly and a table
            // without one fails here. The resulting type decides which extra tags get encrypted.
            StepType stepType = StepType.GetStepTypeByOperation(mProperties[TagOperation].ToString());

            IDictionaryEnumerator iDEnum = mProperties.GetEnumerator();

            while (iDEnum.MoveNext())
            {
                if (!IsKeyInExistingTags(iDEnum.Key.ToString()))
                {
                    // Values are trimmed before writing, so whitespace that Load kept is not
                    // preserved for extra tags.
                    WriteElement(stepType, writer, iDEnum.Key.ToString(), mProperties[iDEnum.Key.ToString()].ToString().Trim());

                }
            }
        }

		/// <summary>
        /// Write XML format description to a XmlWriter.
        /// </summary>
        /// <example> Output look like ...
        ///     &lt;mLogFile&gt;{value of mLogFile}&lt;/mLogFile&gt;
        ///</example>
		/// <param name="xw">XmlWriter to write to.</param>
        /// <param name="tagName">Tag name of the element.</param>
        /// <param name="text">Text value of the element.</param>
		private void WriteElement( XmlWriter xw, string tagName, string text )
		{
			xw.WriteStartElement( tagName );
			xw.WriteString( text );
			xw.WriteEndElement();
		}
		
        /// <summary>
        /// Write XML format description to a XmlWriter.
        /// </summary>
        /// <example> Output format look like ...
        ///     &lt;mLogFile&gt;{value of mLogFile}&lt;/mLogFile&gt;
        ///</example>
        /// <param name="stepType">Step type used to find password attributes.</param>
        /// <param name="xw">XML writer to write to.</param>
        /// <param name="tagName">Tag name of the element.</param>
        /// <param name="text">Text value of the element.</param>
        private void WriteElement(StepType stepType, XmlWriter xw, string tagName, string text)
        {
            xw.WriteStartElement(tagName);
            // Password values are encrypted again on output, mirroring the decryption in
            // SetProperties, so a Load followed by WriteTo keeps those extra tags encrypted in the
            // XML.
            if (JobStepAttributeValues.GetAttributeTypeTagName(stepType, tagName) == StepTypeAttribute.Password)
                text = PasswordHelper.Encrypt(text.Trim());           
            xw.WriteString(text);
            xw.WriteEndElement();
        }


		
        /// <summary>
        /// This is an indexer. Used to get and set job step property in hashtable.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                // Lookups lower-case the name, so an entry Load stored under a mixed-case element
                // name is not found this way; an absent name returns null.
                return (string)mProperties[propertyName.ToLower()];
            }
            set
            {
                // Assigning replaces or adds the lower-cased key, unlike Load, which uses Add and
                // fails on a repeated name.
                mProperties[propertyName.ToLower()] = value;

            }
        }
    }
}
