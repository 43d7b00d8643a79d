/*
 * Static helpers for the administration UI: message boxes, text box scrolling, and building the
 * XML job definition kept in the shared properties under KeyJobBeingEdited. CreateJobFile reserves
 * a numeric job ID, using next_job_id.xml and the highest numbered file in the job definition
 * folder, then stamps that ID into a template definition and stores the XML as the job being
 * edited. GetXmlJobDefinition and GetXmlJobDefinitionForJobManager reload that XML, rebuild one
 * JobStep per step type from the property states, and write the result back to the same key.
 * SaveJobDefinition then passes the XML to the creator or the updater. The shared entry must
 * already hold job definition XML before either builder runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Welsavex.Autobahn.Common;
using System.Windows.Forms;
using Welsavex.Autobahn.Administration.Globals;
using Welsavex.Autobahn.Administration.UserControls;
using System.Xml;

using System.Collections;
using System.ServiceProcess;
using System.Diagnostics;
using Welsavex.Autobahn.Common.Exceptions;
using Welsavex.Autobahn.IO;

namespace Welsavex.Autobahn.Administration
{
    /// <summary>
    /// All members are static and the class keeps no fields of its own; several methods read and
    /// write the AdministrationGlobals shared properties and the static fields of FilesGet.
    /// </summary>
    public class CommonOperation
    {
        /// <summary>
        /// Moves the caret to the end of the text and scrolls it into view, so the last appended
        /// line shows; an empty box is left untouched.
        /// </summary>
        public static void ScrollToCurrentLine(TextBox textBox)
        {
            if (textBox.Text.Length == 0) return;
            textBox.SelectionStart = textBox.Text.Length;
            textBox.SelectionLength = 0;
            textBox.ScrollToCaret();
        }

        /// <summary>
        /// Returns a decimal string of a non-negative int taken from a Random with a fresh seed per call.
        /// </summary>
        public static string CreateJobID()
        {
            // Seeding from a new Guid's hash gives calls made in quick succession different seeds,
            // unlike the default time-based seed of Random.
            Random rd = new Random(Guid.NewGuid().GetHashCode());
            return rd.Next().ToString();
        }

        /// <summary>
        /// Removes the length of the last extension from the name, so 'C:\jobs\report.final.pdf'
        /// gives 'report.final' because Extension is only '.pdf'; a name without a dot comes back
        /// whole.
        /// </summary>
        public static string GetFileNameWithoutExtension(string fileFullPath)
        {
            // Any exception from FileInfo, such as a null, empty or malformed path, yields an
            // empty string instead of propagating.
            try
            {
                FileInfo fileInfo = new FileInfo(fileFullPath);
                return fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The four Show helpers differ only in their icon; each uses the same caption and a single
        /// OK button, and blocks until the user dismisses it.
        /// </summary>
        public static void ShowSimpleMessage( string message )
        {
            MessageBox.Show( message, "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.None );
        }

        public static void ShowMessage(string message)
        {
            MessageBox.Show(message, "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarningMessage(string message)
        {
            MessageBox.Show(message, "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ShowInfomationMessage(string message)
        {
            MessageBox.Show(message, "Autobahn Administration", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

       

        /// <summary>
        /// Gives the right panel the width the left panel leaves; e.g. a 900 wide tab with a 250
        /// wide left panel gets a 650 wide right panel. The explorer height is then matched to the
        /// left panel.
        /// </summary>
        public static void HandleMainWindowSizeChanged( AutobahnTabPageBase tab, AutobahnExplorer explorer )
        {
            tab.RightPanel.Width = tab.Width - tab.LeftPanel.Width;

            explorer.SetHeight( tab.LeftPanel.Height );
        }

        /// <summary>
        /// Fills jobStepAttributeValues with one entry per property state, keyed by attribute id,
        /// taking each value from the step details rather than the grid. The id is mapped to its
        /// job options tag, the detail under that lowercased tag is read, and the result is
        /// translated back to an option value. A repeated id overwrites the earlier entry, and the
        /// caller's object itself is filled because the ref is never reassigned.
        /// </summary>
        public static void BuildAttributeValues(StepType stepType, StepPropertyState[] tempStepPropertyStates, ref JobStepAttributeValues jobStepAttributeValues, JobStepDetails jobStepDetails)
        {
            JobStepAttributeValue jobStepAttributeValue;

            for( int i = 0; i < tempStepPropertyStates.Length; i++ )
            {
                jobStepAttributeValue = new JobStepAttributeValue();

                // Each property state's Tag is expected to hold the StepTypeAttribute it edits;
                // the as-cast gives null for anything else.
                StepTypeAttribute stepTypeAttribute = tempStepPropertyStates[i].Tag as StepTypeAttribute;

                jobStepAttributeValue.AttributeId = stepTypeAttribute[StepTypeAttribute.AttributeId] as string;

                string currentValue = GetValueByAttributeIdAndAttributeJobOptions(stepType, jobStepAttributeValue.AttributeId, GetJobDetailValue(jobStepDetails, stepType, jobStepAttributeValue.AttributeId));

                jobStepAttributeValue.CurrentValue = currentValue;

                jobStepAttributeValues[jobStepAttributeValue.AttributeId] = jobStepAttributeValue;
            }
        }

        /// <summary>
        /// Reads the detail stored under the attribute's job options tag, lowercased; any
        /// exception, including ToString on a missing or null entry, yields an empty string.
        /// </summary>
        private static string GetJobDetailValue( JobStepDetails jobStepDetails, StepType stepType, string attributeId )
        {
            try
            {
                return jobStepDetails[GetTagNameByAttributeId(stepType, attributeId).ToLower()].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Scans the step type's attribute list in order and returns the job options tag of the
        /// first attribute with a matching id, or an empty string when none matches.
        /// </summary>
        private static string GetTagNameByAttributeId( StepType stepType, string attributeId )
        {
            ArrayList alStepTypeAttributes = stepType[StepType.Attributes] as ArrayList;

            foreach( object o in alStepTypeAttributes )
            {
                StepTypeAttribute stepTypeAttribute = o as StepTypeAttribute;

                if( stepTypeAttribute[StepTypeAttribute.AttributeId].ToString() == attributeId )
                {
                    return stepTypeAttribute[StepTypeAttribute.AttributeJobOptionsTag].ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Turns a stored job option back into the option value the user picks. For an attribute
        /// with this id and no option list, the value is returned unchanged. Otherwise options are
        /// tried in list order, and the first whose job options text equals the value (ignoring
        /// case) is returned. If an attribute matches but none of its options do, scanning moves on
        /// to later attributes, and the method ends with an empty string.
        /// </summary>
        private static string GetValueByAttributeIdAndAttributeJobOptions( StepType stepType, string attributeId, string value )
        {
            ArrayList alStepTypeAttributes = stepType[StepType.Attributes] as ArrayList;

            ArrayList alOptions = new ArrayList();

            foreach( object o in alStepTypeAttributes )
            {
                StepTypeAttribute stepTypeAttribute = o as StepTypeAttribute;

                if( stepTypeAttribute[StepTypeAttribute.AttributeId].ToString() == attributeId )
                {
                    if( stepTypeAttribute[StepTypeAttribute.AttributeOptions] is ArrayList )
                    {
                        alOptions = stepTypeAttribute[StepTypeAttribute.AttributeOptions] as ArrayList;

                        foreach( StepTypeAttributeOption option in alOptions )
                        {
                            if( option[StepTypeAttributeOption.AttributeJobOptions] != null && option[StepTypeAttributeOption.AttributeJobOptions].ToString().ToLower() == value.ToLower() )
                            {
                                return option[StepTypeAttributeOption.Value].ToString();
                            }
                            // For an attribute tagged permissions, an option also matches when its
                            // text appears anywhere in the value. So with value '-p print -p copy'
                            // and options '-p print' then '-p copy', the first is returned because
                            // it is tried first and is contained.
                            if(option[StepTypeAttributeOption.AttributeJobOptions] != null && value.ToLower().IndexOf(option[StepTypeAttributeOption.AttributeJobOptions].ToString().ToLower()) >= 0
                                && stepTypeAttribute[StepTypeAttribute.AttributeJobOptionsTag].ToString().ToLower() == "permissions")
                                return option[StepTypeAttributeOption.Value].ToString();
                        }
                    }
                    else
                    {
                        return value;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the definition for the job manager. For each step it points FilesGet's source and
        /// target at the job's work folders, fills step details from the XML FilesGet.GetJobDetails
        /// returns, and maps those details back to attribute values. The result replaces the shared
        /// definition XML.
        /// </summary>
        public static void GetXmlJobDefinitionForJobManager( ArrayList mStepStepType, ArrayList mStepStepProperties )
        {
            Hashtable sharedProperties = AdministrationGlobals.GetSharedProperties();

            Welsavex.Autobahn.Common.JobDefinition theJobDefinition = new Welsavex.Autobahn.Common.JobDefinition();

            // Loading the current shared XML keeps the job-level fields that this method does not
            // rebuild.
            theJobDefinition.Load( sharedProperties[AdministrationGlobals.KeyJobBeingEdited].ToString() );

            theJobDefinition.JobSteps = mStepStepType.Count.ToString();

            ArrayList alAllJobSteps = new ArrayList();

            for(int i = 0; i < mStepStepType.Count; i++)
            {
                StepType stepType = mStepStepType[i] as StepType;

                JobStepDetails jobStepDetails = new JobStepDetails();
                JobStep jobStep = new JobStep();
                // Takes the text after the last backslash of the current FilesGet.source; because
                // source is rewritten below, later steps reuse the same file name from the rebuilt
                // path.
                string sourceName = FilesGet.source.Substring(FilesGet.source.LastIndexOf("\\") + 1);
                // The second step (i == 1) reads work2 and writes work3, with the pdfprops
                // operation and a _copy output name. Every other step reads work1 and writes
                // work2; e.g. with work dir W, ID 42 and 'a.pdf', step 0 maps W\42\work1\a.pdf to
                // W\42\work2\a.pdf.
                if( i == 1 )
                {
                    FilesGet.operation = "pdfprops";
                    FilesGet.output = "%FILENAME_copy.pdf";
                    FilesGet.target = ConfigSetting.GetWorkDir() + @"\" + FilesGet.IDNumber + @"\work3\" + sourceName;
                    FilesGet.source = ConfigSetting.GetWorkDir() + @"\" + FilesGet.IDNumber + @"\work2\" + sourceName;
                }

                else
                {
                    FilesGet.target = ConfigSetting.GetWorkDir() + @"\" + FilesGet.IDNumber + @"\work2\" + sourceName;
                    FilesGet.source = ConfigSetting.GetWorkDir() + @"\" + FilesGet.IDNumber + @"\work1\" + sourceName;
                }

                // Called only after the FilesGet fields above have been set for this step.
                GetDetialsForJobManager(stepType, theJobDefinition, jobStepDetails, jobStep, FilesGet.GetJobDetails("stepdetails"), i);

                StepPropertyState[] tempStepPropertyStates = mStepStepProperties[i] as StepPropertyState[];

                // Each pass rebuilds the values from the whole property array and replaces
                // jobStep.AttributeValues, so the last pass decides the result; with no property
                // states, no attribute values are set here.
                for( int j = 0; j < tempStepPropertyStates.Length; j++ )
                {
                    JobStepAttributeValues jobStepAttributeValues = new JobStepAttributeValues();
                    BuildAttributeValues(stepType, (StepPropertyState[])mStepStepProperties[i], ref jobStepAttributeValues, jobStepDetails);
                    jobStep.AttributeValues = jobStepAttributeValues;
                }

                jobStep.StepDetails = jobStepDetails;

                // Inserting at index i into a list that holds i items appends, which keeps the
                // steps in sequence order.
                alAllJobSteps.Insert( i, jobStep );
            }

            theJobDefinition.AllJobSteps = (JobStep[])alAllJobSteps.ToArray(typeof(JobStep));

            // Written back under the same shared key it was loaded from, so the next reader sees
            // the rebuilt steps.
            AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyJobBeingEdited] = theJobDefinition.ToString();
        }

        /// <summary>
        /// Builds the definition from the editor grid. For each step, AddTagsToJobDetail supplies
        /// the base tags, then every property state adds its job options text and records its
        /// current value. Value and Password attributes go through a job options template when
        /// there is one. Option attributes append the options text of the chosen option. Read-only
        /// properties record their value but add no options.
        /// </summary>
        public static void GetXmlJobDefinition(ArrayList mStepStepType, ArrayList mStepStepProperties)
        {
            Hashtable sharedProperties = AdministrationGlobals.GetSharedProperties();

            Welsavex.Autobahn.Common.JobDefinition theJobDefinition = new Welsavex.Autobahn.Common.JobDefinition();
            Debug.Assert(null != theJobDefinition);

            // Loading the current shared XML keeps the job-level fields that this method does not
            // rebuild.
            theJobDefinition.Load( sharedProperties[AdministrationGlobals.KeyJobBeingEdited].ToString() );

            theJobDefinition.JobSteps = mStepStepType.Count.ToString();

            ArrayList alAllJobSteps = new ArrayList();
            Debug.Assert(null != alAllJobSteps);

            for(int i = 0; i < mStepStepType.Count; i++)
            {
                StepType stepType = mStepStepType[i] as StepType;

                JobStepDetails jobStepDetails = new JobStepDetails();
                JobStep jobStep = new JobStep();

                AddTagsToJobDetail(mStepStepType, stepType, theJobDefinition, jobStepDetails, jobStep, i);

                StepPropertyState[] tempStepPropertyStates = mStepStepProperties[i] as StepPropertyState[];

                #region Processed the value of custom properties;

                JobStepAttributeValues jobStepAttributeValues = new JobStepAttributeValues();
                Debug.Assert(null != jobStepAttributeValues);

                for( int j = 0; j < tempStepPropertyStates.Length; j++ )
                {
                    JobStepAttributeValue jobStepAttributeValue = new JobStepAttributeValue();
                    Debug.Assert(null != jobStepAttributeValue);

                    StepTypeAttribute stepTypeAttribute = tempStepPropertyStates[j].Tag as StepTypeAttribute;

                    string attributeJobOptions = stepTypeAttribute[StepTypeAttribute.AttributeJobOptions] as string;

                    if (StepTypeAttribute.Value == stepTypeAttribute[StepTypeAttribute.AttributeType] as string ||
                        StepTypeAttribute.Password == stepTypeAttribute[StepTypeAttribute.AttributeType] as string)
                    {
                        string attributeValue = tempStepPropertyStates[j].CurrentValue as string;

                        if (false == tempStepPropertyStates[j].IsReadOnly)
                        {
                            if (null != attributeJobOptions)
                            {
                                // E.g. template '-r %ATTRIBUTEVALUE%' with value '300' gives '-r
                                // 300', which is appended after a space to the detail named by the
                                // attribute's job options tag; an empty value appends nothing.
                                attributeJobOptions = attributeJobOptions.Replace("%ATTRIBUTEVALUE%", attributeValue);

                                if (String.Empty != attributeValue)
                                {
                                    jobStepDetails[stepTypeAttribute[StepTypeAttribute.AttributeJobOptionsTag] as string] += (" " + attributeJobOptions.Trim());
                                }
                            }
                            else
                            {
                                // Without a template, the raw value goes to the general job
                                // options even when it is empty, which adds a lone space.
                                jobStepDetails[JobStepDetails.TagJobOptions] += (" " + attributeValue);
                            }
                            // An exception from these detail lookups is shown in a message box
                            // instead of stopping the build.
                            try
                            {
                                jobStepDetails[stepTypeAttribute[StepTypeAttribute.AttributeJobOptionsTag] as string].Trim();
                                jobStepDetails[JobStepDetails.TagJobOptions].Trim();
                            }
                            catch (Exception e)
                            {
                                MessageBox.Show(e.Message);
                            }
                        }

                        jobStepAttributeValue.AttributeId = stepTypeAttribute[StepTypeAttribute.AttributeId] as string;
                        // A null current value is stored as an empty string.
                        jobStepAttributeValue.CurrentValue = ((StepPropertyState)tempStepPropertyStates[j]).CurrentValue == null ?
                             String.Empty : ((StepPropertyState)tempStepPropertyStates[j]).CurrentValue as string;
                    }
                    else if (StepTypeAttribute.Option == stepTypeAttribute[StepTypeAttribute.AttributeType] as string)
                    {
                        // The selected option is found by comparing each option's value with the
                        // grid collection's DefaultValue; the first match supplies both the
                        // options text and the stored value.
                        ArrayList al = stepTypeAttribute[StepTypeAttribute.AttributeOptions] as ArrayList;

                        StepTypeAttributeOption option = null;

                        for (int k = 0; k < al.Count; k++)
                        {
                            option = al[k] as StepTypeAttributeOption;

                            if( option[StepTypeAttributeOption.Value] as string == ((AutobahnPropertyGridColl)tempStepPropertyStates[j].CurrentValue).DefaultValue)
                            {

                                if (false == tempStepPropertyStates[j].IsReadOnly)
                                {
                                    // The option's tag-specific job options take precedence over
                                    // its general job options, and only one of the two is
                                    // appended.
                                    if (null != option[StepTypeAttributeOption.AttributeJobOptions])
                                    {
                                        jobStepDetails[stepTypeAttribute[StepTypeAttribute.AttributeJobOptionsTag] as string] += (" " + option[StepTypeAttributeOption.AttributeJobOptions]);
                                    }
                                    else if (null != option[StepTypeAttributeOption.JobOptions])
                                    {
                                        jobStepDetails[JobStepDetails.TagJobOptions] += (" " + option[StepTypeAttributeOption.JobOptions]);
                                    }
                                }

                                jobStepAttributeValue.AttributeId = stepTypeAttribute[StepTypeAttribute.AttributeId] as string;
                                jobStepAttributeValue.CurrentValue = ((AutobahnPropertyGridColl)tempStepPropertyStates[j].CurrentValue).DefaultValue;

                                break;
                            }
                            jobStepDetails[stepTypeAttribute[StepTypeAttribute.AttributeJobOptionsTag] as string].Trim();
                            jobStepDetails[JobStepDetails.TagJobOptions].Trim();
                        }
                    }
                    // Values are keyed by attribute id, so a repeated id keeps only the last
                    // entry.
                    jobStepAttributeValues[jobStepAttributeValue.AttributeId] = jobStepAttributeValue;
                }

                #endregion
                jobStep.AttributeValues = jobStepAttributeValues;
                jobStep.StepDetails = jobStepDetails;

                alAllJobSteps.Insert( i, jobStep );
            }

            theJobDefinition.AllJobSteps = (JobStep[])alAllJobSteps.ToArray(typeof(JobStep));

            AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyJobBeingEdited] = theJobDefinition.ToString();
        }

        /// <summary>
        /// Sets the 1-based step sequence and the step type id, then copies each child element of
        /// the supplied XML into the step details by element name.
        /// </summary>
        private static void GetDetialsForJobManager( StepType stepType, Welsavex.Autobahn.Common.JobDefinition jobDef, JobStepDetails jobStepDetails, JobStep jobStep, string xmlJobDetails, int i )
        {
            System.Diagnostics.Debug.WriteLine( string.Format( "step{0}--StepType {1}", 1, stepType[StepType.StepTypeId] as string ) );

            jobStep.StepSequence = string.Format( "{0}", ( i + 1 ) );
            jobStep.StepType = stepType[StepType.StepTypeId] as string;

            string sourceName = string.Empty;

            if (jobDef.JobSource.IndexOf("\\") > -1)
            {
                sourceName = jobDef.JobSource.Substring(jobDef.JobSource.LastIndexOf("\\") + 1);
            }

            ArrayList alStepTypeAttributes = stepType[StepType.Attributes] as ArrayList;
            TagsToJobDetailForJobManager( jobStepDetails, xmlJobDetails );        
        }


        /// <summary>
        /// Fills the standard detail tags for step i from the definition and the step type:
        /// operation, source type, source and target paths, error and temp settings, and the step
        /// type's base job options. It also adds an empty tag for each extra attribute tag and sets
        /// every custom script flag to N.
        /// </summary>
        private static void AddTagsToJobDetail( ArrayList mStepStepType, StepType stepType, Welsavex.Autobahn.Common.JobDefinition jobDef, JobStepDetails jobStepDetails, JobStep jobStep, int i )
        {
			int step = i+1;

            System.Diagnostics.Debug.WriteLine( string.Format( "step{0}--StepType {1}", ( i + 1 ), stepType[StepType.StepTypeId] as string ) );
            Debug.Assert(null != jobStepDetails);
            Debug.Assert(null != jobStep);

            jobStep.StepSequence = string.Format( "{0}", ( i + 1 ) );
            StepType st = mStepStepType[i] as StepType;
            jobStep.StepType = st[StepType.StepTypeId] as string;

            string sourceName = string.Empty;

            // sourceName stays empty when the source contains no separator, so the work paths then
            // name the work folder itself.
            if (jobDef.JobSource.IndexOf(Path.DirectorySeparatorChar) > -1)
            {
                sourceName = (jobDef.JobSource.Substring(jobDef.JobSource.LastIndexOf(Path.DirectorySeparatorChar) + 1));
            }

            jobStepDetails[JobStepDetails.TagOperation] = st[StepType.Operation] as string;
            jobStepDetails[JobStepDetails.TagSourceType] = jobDef.JobSourceType;

            // With a work folder, or with more than one step (JobSteps is set to the step count
            // before this runs), step i reads work{i+1} and writes work{i+2} under the job work
            // folder. So i=0 goes from work1 to work2 and i=1 from work2 to work3, chaining the
            // steps. Otherwise the step reads the job source directly and writes the job target.
            if( jobDef.UseWorkFolder.ToLower() == "true" || int.Parse( jobDef.JobSteps ) > 1 )
            {
                jobStepDetails[JobStepDetails.TagSourceFiles] = Path.Combine( jobDef.JobWork, string.Format( "work{0}" + Path.DirectorySeparatorChar + "{1}", (i+1), sourceName ) );
                jobStepDetails[JobStepDetails.TagTarget] = Path.Combine( jobDef.JobWork, string.Format( "work{0}" + Path.DirectorySeparatorChar + "{1}", (i + 2), sourceName ) );
            }
            else if( jobDef.UseWorkFolder.ToLower() == "true" )
            {
                jobStepDetails[JobStepDetails.TagSourceFiles] = jobDef.JobWork;
                jobStepDetails[JobStepDetails.TagTarget] = jobDef.JobTarget;
            }
            else
            {
                jobStepDetails[JobStepDetails.TagSourceFiles] = jobDef.JobSource;
                jobStepDetails[JobStepDetails.TagTarget] = jobDef.JobTarget;
            }

            jobStepDetails[JobStepDetails.TagInError] = jobDef.JobInError;
            jobStepDetails[JobStepDetails.TagReturnStructure] = jobDef.JobReturnStructure;
            jobStepDetails[JobStepDetails.TagErrors] = jobDef.JobErrors;
            jobStepDetails[JobStepDetails.TagTempFolder] = jobDef.JobTemp;
            // Seeds the general job options with the step type's base options; GetXmlJobDefinition
            // appends attribute options after these.
            jobStepDetails[JobStepDetails.TagJobOptions] = st[StepType.JobOptions] as string;

            jobStepDetails[JobStepDetails.TagAdvancedFlags] = string.Empty;

            ArrayList alStepTypeAttrs = st[StepType.Attributes] as ArrayList;
            // Runs before the attribute loop in GetXmlJobDefinition, so each attribute's tag
            // already exists when options are appended to it.
            AddOtherTagsToJobDetail( jobStepDetails, alStepTypeAttrs );

            jobStepDetails[JobStepDetails.TagDocOptions] = string.Empty;
            jobStepDetails[JobStepDetails.TagCustom_script] = string.Empty;
            jobStepDetails[JobStepDetails.TagCustom_script_pre_job] = "N";
            jobStepDetails[JobStepDetails.TagCustom_script_post_job] = "N";
            jobStepDetails[JobStepDetails.TagCustom_script_pre_folder] = "N";
            jobStepDetails[JobStepDetails.TagCustom_script_post_folder] = "N";
            jobStepDetails[JobStepDetails.TagCustom_script_pre_file] = "N";
            jobStepDetails[JobStepDetails.TagCustom_script_post_file] = "N";
            jobStepDetails[JobStepDetails.TagCustom_script_on_error] = "N";

            jobStepDetails[JobStepDetails.TagLogFile] = string.Empty;
        }

        /// <summary>
        /// For each attribute's job options tag entry, creates an empty detail under that name
        /// unless it is a standard tag or already has a value. A tag shared by several attributes
        /// is therefore created once and never cleared.
        /// </summary>
        private static void AddOtherTagsToJobDetail( JobStepDetails jobStepDetails, ArrayList stepTypeAttrs )
        {
            IEnumerator attrEnum = stepTypeAttrs.GetEnumerator();

            IDictionaryEnumerator iEnum = null;
            StepTypeAttribute attr = null;

            while( attrEnum.MoveNext() )
            {
                attr = attrEnum.Current as StepTypeAttribute;
                iEnum = attr.GetEnumerator();

                while( iEnum.MoveNext() )
                {
                    if( iEnum.Key.ToString().Equals( StepTypeAttribute.AttributeJobOptionsTag ) )
                    {
                        if( !JobStepDetails.IsKeyInExistingTags( iEnum.Value.ToString() ) && null == jobStepDetails[iEnum.Value.ToString()] )
                        {
                            jobStepDetails[iEnum.Value.ToString()] = string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each direct child of the root becomes a detail named after the element and holding its
        /// inner text, so '&lt;d&gt;&lt;target&gt;x&lt;/target&gt;&lt;/d&gt;' sets target to 'x'; a
        /// later duplicate name overwrites an earlier one. Clearing the resolver stops any external
        /// resources from being fetched during parsing.
        /// </summary>
        private static void TagsToJobDetailForJobManager( JobStepDetails jobStepDetails, string xmlJobDetails )
        {
            XmlDocument x = new XmlDocument();
            x.XmlResolver = null;
            x.LoadXml( xmlJobDetails );
            XmlElement e = x.DocumentElement;

            IEnumerator childEnumerator = e.ChildNodes.GetEnumerator();

            while( childEnumerator.MoveNext() )
            {
                XmlNode n = childEnumerator.Current as XmlNode;

                jobStepDetails[n.Name] = n.InnerText;
            }
        }

        /// <summary>
        /// Passes the shared definition XML to the creator for a new job or to the updater for an
        /// existing one, and returns their result. A CreateJobDefinitionException or
        /// UpdateJobDefinitionException shows an error box; any other exception returns false
        /// without a message.
        /// </summary>
        public static bool SaveJobDefinition( bool mIsCreating )
        {
            bool state = false;

            if( true == mIsCreating )

            {
                try
                {
                    JobDefinition.JobDefinitionCreator theJobDefinitionCreator = new Autobahn.JobDefinition.JobDefinitionCreator();
                    Debug.Assert(null != theJobDefinitionCreator);

                    state = theJobDefinitionCreator.CreateJobDefinition( ConfigSetting.GetJobDefineDir(),
                                                                    AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyJobBeingEdited].ToString(),
                                                                    ConfigSetting.GetJobStatusDir() );
                }
                catch (CreateJobDefinitionException)
                {
                    state = false;
                    ShowMessage("Error creating Job Definition.");
                }
                 catch (Exception)
                 {
                     state = false;
                 }

            }
            else
            {
                try
                {
                    Autobahn.JobDefinition.JobDefinitionUpdater theJobDefinitionUpdater = new Autobahn.JobDefinition.JobDefinitionUpdater();
                    Debug.Assert(null != theJobDefinitionUpdater);

                    state = theJobDefinitionUpdater.UpdateJobDefinition( ConfigSetting.GetJobDefineDir(), 
                                                                    AdministrationGlobals.GetSharedProperties()[AdministrationGlobals.KeyJobBeingEdited].ToString(),
                                                                    ConfigSetting.GetSetting("jobstatusdir") );
                }
                catch (UpdateJobDefinitionException)
                {
                    state = false;
                    ShowMessage("Error updating Job Definition.");
                }
                catch (Exception)
                {
                    state = false;
                }
            }

            return state;
        }
        
      

        /// <summary>
        /// Reserves the next job ID, records it in FilesGet.IDNumber, and stores a template
        /// definition stamped with that ID as the job being edited. If stamping yields an empty
        /// string, the shared entry keeps its previous value.
        /// </summary>
        public static void CreateJobFile()
        {
            string jobDefinitionElement = string.Empty;

            int intID = GetIDFromXML(Path.Combine(ConfigSetting.GetTempDir(), "next_job_id.xml"));
            FilesGet.IDNumber = intID.ToString();

            if (int.MinValue != intID)
            {
                jobDefinitionElement = SetJobIDToDefinition(ConfigSetting.GetTempDir(), "jobtmplt", intID);     //Set next new id to the definenton XML
                if (String.Empty != jobDefinitionElement)
                {
                    Hashtable sharedProperties = AdministrationGlobals.GetSharedProperties();
                    sharedProperties[AdministrationGlobals.KeyJobBeingEdited] = jobDefinitionElement;
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the largest number among the .xml file names in the job definition folder, or
        /// int.MinValue when there are none; e.g. 7.xml and 12.xml give 12. A file name that is not
        /// an integer makes int.Parse throw.
        /// </summary>
        private static int GetIDFormJobDefDir()
        {
            int compareInteger = Int32.MinValue;
            int integer = Int32.MinValue;
            string name = string.Empty;
            string dirPath = ConfigSetting.GetJobDefineDir();
            string[] filePaths = Directory.GetFiles(dirPath, "*.xml");
            for (int i = 0; i < filePaths.Length; i++)
            {
                name = Path.GetFileNameWithoutExtension(filePaths[i]);
                integer = int.Parse(name);

                if (compareInteger < integer)
                {
                    compareInteger = integer;
                }
                name = string.Empty;
            }
            return compareInteger;
        }

        /// <summary>
        /// Loads the template definition by passing the folder and the 'jobtmplt' name to the
        /// loader, then sets the job ID and a default name of 'Job ' followed by the ID.
        /// </summary>
        private static string SetJobIDToDefinition(string Dir, string mutexName, int jobID)
        {
            JobDefinition.JobDefinitionLoader loader = new Autobahn.JobDefinition.JobDefinitionLoader();
            Welsavex.Autobahn.Common.JobDefinition jd = new Welsavex.Autobahn.Common.JobDefinition();
            jd.Load(loader.LoadJobDefinition(Dir, mutexName));
            jd.JobId = jobID.ToString();
            jd.JobName = "Job " + jobID.ToString();
            return jd.ToString();
        }


        /// <summary>
        /// Reads the stored next ID and raises it above the highest existing definition file number
        /// if needed. It then writes back that ID plus one and returns the reserved ID; e.g. stored
        /// 10 with 12.xml present gives 13, and 14 is saved. Any failure in loading, parsing or
        /// saving is rethrown as CreateJobDefinitionException.
        /// </summary>
        public static int GetIDFromXML(string filePath)
        {
            int ID = Int32.MinValue;
            int integerFileName = Int32.MinValue;
            AutobahnFile file = new AutobahnFile();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(file.LoadTextFile("Next_Job_ID", filePath));
                integerFileName = GetIDFormJobDefDir();
                ID = int.Parse(doc.DocumentElement.InnerText);

                if (ID <= integerFileName)
                {
                    ID = integerFileName + 1;
                }
                // Saving ID + 1 before returning means the next call starts past this ID even if
                // no definition file is ever written for it.
                doc.DocumentElement.InnerText = Convert.ToString(ID + 1);
                file.UpdateFile("Next_Job_ID", filePath, doc.InnerXml);
            }
            catch
            {
                throw new CreateJobDefinitionException("Error Get the Job ID.");
            }
            return ID;
        }
    }
}
