using System;
using System.Collections;
using System.IO;
using System.Diagnostics;

using Welsavex.Autobahn.IO;
using Welsavex.Autobahn.Common;

namespace Welsavex.Autobahn.Service.States
{
    /// <summary>
    /// This class loads all step definitions when the service is created.
    /// Any step definitions added when the service is running is not picked up.
    /// </summary>
    public class StepDefinitionSet
    {
        static private ArrayList mStepTypes = null;
        private static System.Threading.Mutex mMutex = null;

        /// <summary>
        /// Reads the step definition file and creates a new
        /// Common.StepType instance from its contents.
        /// </summary>
        /// <param name="filePath">A valid step definition file.</param>
        /// <returns>A reference to a new instance of the Common.StepType class
        /// on success, otherwise null.</returns>
        private static Welsavex.Autobahn.Common.StepType LoadStepType(String filePath)
        {
            // All failures while reading or parsing the file end in null with an event log entry,
            // so one unreadable or malformed definition does not stop the others from loading.
            Welsavex.Autobahn.IO.AutobahnFile f = null;
            StepType stepType = null;
            String contents = String.Empty;

            try
            {
                f = new AutobahnFile();
                Debug.Assert(null != f);

                // The first argument to LoadTextFile is passed through unchanged as a fixed
                // string.
                contents = f.LoadTextFile("LoadStepType184", filePath);
                stepType = new StepType(contents);
            }
            catch (System.UnauthorizedAccessException e)
            {
                try
                {
                    System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, "[UnauthorizedAccessException]In StepDefinitionSet.LoadStepType. AUTOBAHN ERROR:" + e.Message, System.Diagnostics.EventLogEntryType.Error);
                }
                catch (System.Exception)
                {
                }
                return null;
            }
            catch (System.Exception e)
            {
                try
                {
                    System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, "[Exception]In StepDefinitionSet.LoadStepType. AUTOBAHN ERROR:" + e.Message, System.Diagnostics.EventLogEntryType.Error);
                }
                catch (System.Exception)
                {
                }
                return null;
            }

            Debug.Assert(null != stepType);

            return stepType;
        }

        /// <summary>
        /// Creates the list before the mutex so that Get and LoadAllStepDefinitions never see a
        /// null list.
        /// </summary>
        static StepDefinitionSet()
        {
            mStepTypes = new ArrayList();
            Debug.Assert(null != mStepTypes);

            mMutex = new System.Threading.Mutex(false, typeof(StepDefinitionSet).Name);
            Debug.Assert(null != mMutex);
        }
        /// <summary>
        /// This method, called when the Autobahn Service is loaded, loads all
        /// step type definitions contained in the given directory.
        /// Logs the names of all step definitions that could be loaded.
        /// </summary>
        /// <returns>False if the directory does not exist, otherwise true.</returns>
        public static bool LoadAllStepDefinitions(String stepDefDir)
        {
            String message = String.Empty;

            try
            {
                // Only a missing directory returns false. An empty directory or files that fail to
                // load still return true.
                if (Directory.Exists(stepDefDir))
                {
                    // extract all definitions that are XML files
                    string[] definitions = Directory.GetFiles(stepDefDir, "*.xml");
                    if (null != definitions && definitions.Length > 0)
                    {
                        String fullPath = String.Empty;
                        String fileName = String.Empty;
                        StepType stepType = null;

                        for (int index = 0; index < definitions.Length; ++index)
                        {
                            fullPath = Path.GetFullPath(definitions[index]);
                            // fileName is assigned on each pass but never read.
                            fileName = Path.GetFileNameWithoutExtension(fullPath);

                            stepType = LoadStepType(fullPath);
                            if (null != stepType)
                            {
                                // Step types are appended without checking for duplicates, so
                                // calling this method again adds a second copy of every
                                // definition.
                                mStepTypes.Add(stepType);
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (System.UnauthorizedAccessException ex)
            {
                // Both catch branches build the same message, so an access failure and any other
                // error are logged with the same text.
                message = String.Format(Welsavex.Autobahn.Service.AutobahnService.SERVICE_NAME + " is not authorized to load Job Definitions. AUTOBAHN ERROR:{0}", ex.Message);
            }
            catch (System.Exception ex)
            {
                message = String.Format(Welsavex.Autobahn.Service.AutobahnService.SERVICE_NAME + " is not authorized to load Job Definitions. AUTOBAHN ERROR:{0}", ex.Message);
            }

            // After any exception, the definitions loaded before it stay in the list, and the
            // method still returns true.
            if (String.Empty != message)
            {
                try
                {
                    System.Diagnostics.EventLog.WriteEntry(AutobahnService.SERVICE_NAME, message, System.Diagnostics.EventLogEntryType.Error);
                }
                catch (System.Exception)
                {
                }
                System.Console.Error.WriteLine("[Error]");
                System.Console.Error.WriteLine("\t" + message);
            }

            System.Console.WriteLine("[Step Type Definitions]");
            for (int index = 0; index < mStepTypes.Count; ++index)
            {
                // Every stored item is a StepType, so this cast is never null here.
                System.Console.WriteLine("\t" + (mStepTypes[index] as StepType)[Welsavex.Autobahn.Common.StepType.Name]);
            }

            return true;
        }
        /// <summary>
        /// This method returns a step definition instance that matches the
        /// first parameter.
        /// </summary>
        /// <param name="stepTypeId">A step definition id.</param>
        /// <returns>A reference to a valid Autobahn.Common.StepType instance
        /// on success otherwise null.</returns>
        public static Welsavex.Autobahn.Common.StepType Get(String stepTypeId)
        {
            StepType result = null;
            // This is a linear search, and the first match in load order wins. An id with no match
            // returns null.
            foreach (StepType stepType in mStepTypes)
            {
                // The == operator on two strings compares their values, not their references, and
                // the comparison is case-sensitive.
                if (stepTypeId == (string)stepType[StepType.StepTypeId])
                {
                    result = stepType;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// This is used when locking/unlocking any accesses to the static members
        /// of this class.
        /// </summary>
        /// <returns>True if the lock was acquired, otherwise False.</returns>
        public static bool Lock()
        {            
            return mMutex.WaitOne();
        }
        /// <summary>
        /// This is used when locking/unlocking any accesses to the static members
        /// of this class.
        /// </summary>
        /// <returns>True if successfully unlocked, otherwise false.</returns>
        public static bool Unlock()
        {
            // Like any mutex release, this throws when the calling thread did not acquire the
            // mutex through Lock, so it never returns false.
            mMutex.ReleaseMutex();
            return true;
        }
    }
}
