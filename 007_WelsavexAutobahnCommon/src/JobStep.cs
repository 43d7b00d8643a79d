using System;
using System.Xml;

namespace Welsavex.Autobahn.Common
{
    /// <summary>
    /// Description of a job step in XML format.
    /// </summary>
    public class JobStep
    {
        #region Public Properties

        /// <summary>
        /// StepSequence property.
        /// </summary>
        public string StepSequence
        {
            get
            {
                return mStepSequence;
            }
            set
            {
                mStepSequence = value;
            }

        }

        /// <summary>
        /// StepType property.
        /// </summary>
        public string StepType
        {
            get
            {
                return mStepType;
            }
            set
            {
                mStepType = value;
            }

        }

        /// <summary>
        /// StepDetails property.
        /// </summary>
        public JobStepDetails StepDetails
        {
            get
            {
                return mStepDetails;
            }
            set
            {
                mStepDetails = value;
            }
        }

        /// <summary>
        /// AttributeValues property.
        /// </summary>
        public JobStepAttributeValues AttributeValues
        {
            get
            {
                return mAttributeValues;
            }
            set
            {
                mAttributeValues = value;
            }
        }

        #endregion

        #region Private Fields
        /// <summary>
        /// Tag name of Job Step node.
        /// </summary>
        private readonly string TagJobStep = "jobstep";

        /// <summary>
        /// Tag name of StepSequence node.
        /// </summary>
        private readonly string TagStepSequence = "stepsequence";

        /// <summary>
        /// Tag name of StepType node.
        /// </summary>
        private readonly string TagStepType = "steptype";

        /// <summary>
        /// Tag name of StepDetails node.
        /// </summary>
        private readonly string TagStepDetails = "stepdetails";

        /// <summary>
        /// Tag name for the attribute values.
        /// </summary>
        private readonly string TagAttributeValues = "attributevalues";

        // Data fields
        private string mStepSequence = string.Empty;
        private string mStepType = string.Empty;

        /// <summary>
        /// Job step details for every job step, like operation, input source/folder, output target/folder.
        /// </summary>
        public JobStepDetails mStepDetails = null;

        /// <summary>
        /// Attribute values are used to set PDF/A(s) and other settings in a job step.
        /// </summary>
        private JobStepAttributeValues mAttributeValues = null;

        /// <summary>
        /// Marked whether this step will to save job definition to job manager.
        /// </summary>
        public static Boolean isSaveToJobManager = false;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="JobStep"/> class.
        /// </summary>
        public JobStep()
        {
        }

        /// <summary>
        /// Load job step description from a XML document.
        /// </summary>
        /// <param name="stepDetailsDef">Job step description in XML format.</param>
        /// <returns>True if succeed to load, else false.</returns>
        public bool Load(string stepDetailsDef)
        {
            XmlDocument stepDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed or empty input instead of returning false.
            // The return value only reports the loaders below.
            stepDoc.LoadXml(stepDetailsDef);

            XmlElement root = stepDoc.DocumentElement;
            if (null == root)
            {
                return false;
            }

            return this.SetProperties(root);
        }

        /// <summary>
        /// Set properties by an XML node.
        /// </summary>
        /// <param name="root">Root node of the source XML.</param>
        /// <returns>True if sucessful set properties, else false.</returns>
        private bool SetProperties(XmlNode root)
        {
            // A missing tag leaves the field as it was, so a fresh step keeps the empty string and
            // a reloaded step keeps its earlier value.
            if (null != root[this.TagStepSequence])
            {
                this.mStepSequence = root[this.TagStepSequence].InnerText;
            }

            if (null != root[this.TagStepType])
            {
                this.mStepType = root[this.TagStepType].InnerText;
            }

            // The type comes from the text just read, or from the earlier value when the steptype
            // tag is absent. It is needed to recognise password attributes.
            StepType stepType = Common.StepType.GetStepTypeByName(mStepType);

            // Details must load first, because attribute loading reads mStepDetails. The && stops
            // after a failed details load, so attribute values are then left untouched.
            return this.SetStepDetails(root) && this.SetAttributes(stepType, root);
        }

        /// <summary>
        /// Set StepDetails property.
        /// </summary>
        /// <param name="root">XML root node.</param>
        /// <returns>True if successful load, else false.</returns>
        private bool SetStepDetails(XmlNode root)
        {
            // No stepdetails tag counts as success and leaves mStepDetails as it was, which may be
            // null.
            if (null != root[this.TagStepDetails])
            {
                if (null == mStepDetails)
                {
                    mStepDetails = new JobStepDetails();
                }

                return this.mStepDetails.Load(root[this.TagStepDetails].OuterXml);
            }

            // no step details tag found
            return true;
        }

        /// <summary>
        /// Set AttributeValues property.
        /// </summary>
        /// <param name="stepType">Step type.</param>
        /// <param name="root">XML root node.</param>
        /// <returns>True if successful load, else false.</returns>
        private bool SetAttributes(StepType stepType, XmlNode root)
        {
            if (null != root[this.TagAttributeValues])
            {
                if (null == mAttributeValues)
                {
                    mAttributeValues = new JobStepAttributeValues();
                }

                // mStepDetails is passed here even when no stepdetails tag was read, so it can be
                // null or hold details from an earlier load.
                return this.mAttributeValues.Load(stepType, this.mStepDetails, root[this.TagAttributeValues].OuterXml);
            }

            // no attribute values tag found
            return true;
        }

        /// <summary>
        /// Write XML format description to a XmlWriter.
        /// </summary>
        /// <param name="writer">XmlWriter to write to.</param>
        /// <param name="includeRoot">True if includes root tag.</param>
        public void WriteTo(XmlWriter writer, bool includeRoot)
        {
            // With includeRoot false the elements go straight into whatever element the caller has
            // open.
            if (includeRoot)
            {
                writer.WriteStartElement(TagJobStep);
            }

            WriteElement(writer, TagStepSequence, mStepSequence);
            WriteElement(writer, TagStepType, mStepType);
            // Both mStepDetails and mAttributeValues are used without a null check, so both must
            // be set before writing, either by Load with the matching tags or by the setters.
            this.mStepDetails.WriteTo(writer, true);
            this.mAttributeValues.WriteTo(mStepDetails, writer, true);

            if (includeRoot)
            {
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Write a XML element. for example: '&lt;mLogFile&gt;{value of mLogFile}&lt;/mLogFile&gt;'.
        /// </summary>
        /// <param name="xw">XmlWriter to write to.</param>
        /// <param name="tagName">Tag name of the element.</param>
        /// <param name="text">Text value of the element.</param>
        private void WriteElement(XmlWriter xw, string tagName, string text)
        {
            xw.WriteStartElement(tagName);
            // WriteString escapes markup characters in the text.
            xw.WriteString(text);
            xw.WriteEndElement();
        }
    }
}
