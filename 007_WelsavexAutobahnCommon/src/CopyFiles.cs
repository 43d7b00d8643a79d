/*
 * Copies a job's input files from a source folder into a destination folder, using the filter mode
 * that GetFilterFile picks: include by wildcard patterns, exclude by patterns (copy everything,
 * then delete the matches), or include only PDFs that lack a metadata marker. IncludeFiles walks
 * the folder tree, skips folders that fail the merge-flag check and files accessed too recently,
 * runs CheckFileLength before each copy, and stops once the document limit is reached.
 * JobDocumentCount, longPathFiles and Count are instance state that builds up across calls on the
 * same object, while limitSpecified is static and shared. GetFilterFile stores the log path that
 * CopyTargetDirectory later writes to, so it has to run first.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using iTextSharp.text.pdf;
using System.Linq;

namespace Welsavex.Autobahn.Common
{
    public class CopyFiles
    {
        public CopyFiles() { }

        /// <summary>
        /// Number of files IncludeFiles has copied on this instance, including copies made by its
        /// recursive calls; nothing shown resets it, so it keeps counting across GetFilterFile
        /// calls on the same object.
        /// </summary>
        private int JobDocumentCount = 0;
/// <summary>
/// Log path stored by GetFilterFile; CopyTargetDirectory logs its errors here, so it stays empty
/// until GetFilterFile has run.
/// </summary>
private string mlogFile = string.Empty;
        private static bool debug = false;
/// <summary>
/// Number of long-path reports CheckFileLength has returned; while it is zero a report carries the
/// header and folder-length table, and later reports list only the files.
/// </summary>
int Count = 0;

        /// <summary>
        /// Source or computed target paths that CheckFileLength judged too long, in the order they
        /// were found, with duplicates kept; LongFiles returns them.
        /// </summary>
        private List<string> longPathFiles = new List<string>();

        /// <summary>
        /// Static, so shared by every instance; GetFilterFile sets it to true only when
        /// JobFilterLimit is greater than 0.
        /// </summary>
        public static bool limitSpecified = false;


        static int m_pdf;
        static int v_pdf;
        /// <summary>
        /// Returns true, and logs the file, when its last access was fewer seconds ago than the
        /// configured input delay, which makes IncludeFiles skip it; for example, with a 30-second
        /// delay a file read 12.5 seconds ago is excluded.
        /// </summary>
        bool recentAccess(string logFile, string f)
        {
            try
            {
	        FileInfo fi = new FileInfo(f);
	        DateTime n = DateTime.UtcNow;
	        DateTime la = fi.LastAccessTimeUtc;
                int jobInputDelayInSec = 0;
                try
                {
                    // If the setting cannot be parsed, the delay stays 0 and no file with a past
                    // access time is excluded.
                    jobInputDelayInSec = Int32.Parse(ConfigSetting.GetInputDelay());
                }catch(Exception eInt) { }
                TimeSpan li = n-la;
                // Elapsed time in fractional seconds, so 12500 ms gives 12.5.
                double tid = li.TotalMilliseconds / 1000.0;
                if (tid < jobInputDelayInSec)
                {
                    AppendToFile(logFile, "Excluding the following file as it was accessed less than " + jobInputDelayInSec + " seconds ago : " + f);
                    return true;
                }
                return false;                
            }
            catch (PathTooLongException e)
            {
                // A path too long to inspect is not excluded here; CheckFileLength reports it
                // later. Any other exception reaches the caller's catch.
                return false;
            }
        }

	/// <summary>
	/// Returns the long-path text built up from CheckFileLength (empty when every path fits), the
	/// exception message followed by that text on failure, or null once the document limit is
	/// reached. Only reports from this call's own folder and direct subfolders are returned; the
	/// return values of the recursive calls are not collected.
	/// </summary>
	private string IncludeFiles(string logFile, int JobFilterLimit, string filterType,
                                    string sourceDir, string destDir,
                                    bool includeSubDirs, bool unprocessedPDFOnly, JobDefinition jobDef)
        {
            // used to return info
            string fi = string.Empty;
            string progress = string.Empty;

	    // This check comes first so a recursive call stops before it deletes or creates any
	    // folders once the limit has been reached.
	    if (limitSpecified && JobDocumentCount >= JobFilterLimit) 
		{ 
			AppendToFile(logFile, 
				"Exiting IncludeFiles for " + 
				sourceDir + 
				" /LS="+limitSpecified+
				"/JDC="+JobDocumentCount+
				"/JFL="+JobFilterLimit); 
			return null;
		}
            try
            {
                // Patterns are separated by single spaces, so "*.pdf *.tif" gives two searches; a
                // file that matches two patterns is processed once for each.
                string[] fileTypes = filterType.Split(' ');
                // Only when the merge-flag check passes is the destination cleared and this
                // folder's own files copied; its subfolders are still handled further down either
                // way.
                if(CheckMergeFlag(logFile, sourceDir, jobDef))
                {
                    // The destination is emptied and recreated, so anything already in it is lost,
                    // including output from an earlier pass.
                    if (Directory.Exists(destDir))
                    {
                        Directory.Delete(destDir, true);
                    }
                    Directory.CreateDirectory(destDir);
		
		    foreach (string wc in fileTypes)
		    {	
		        string[] filePaths = Directory.GetFiles(sourceDir, wc);
		
		        if (filePaths != null && 0 < filePaths.Length)
		        {
		            for (int i = 0; i < filePaths.Length; i++)
		            {
		                // When the limit is reached mid-folder, the method returns at once and the
		                // destination keeps the files copied so far.
		                if (limitSpecified && JobDocumentCount >= JobFilterLimit) return null;
		
				if (recentAccess(logFile, filePaths[i]) == true)
				{
					continue;
				}


                            // In this mode a file is copied only when pdfIsUnprocessed says so; a
                            // file it cannot read as a PDF also counts as unprocessed.
                            if (unprocessedPDFOnly)
                            {
                                if (pdfIsUnprocessed(logFile, filePaths[i]))
                                {
					// An empty result means all paths fit; any other text is added to the report
					// and the file is not copied or counted.
					progress = CheckFileLength(filePaths[i], jobDef);
					fi += progress;
					if(progress == string.Empty){
                                    		File.Copy(filePaths[i], Path.Combine(
                                        		destDir, Path.GetFileName(filePaths[i])), true);
                                    JobDocumentCount++;
					AppendToFile(logFile, "Added " + filePaths[i] + 
						" /LS="+limitSpecified+
						"/JDC="+JobDocumentCount+
						"/JFL="+JobFilterLimit);
					}
                                }
                            }
                            else
                            {
					progress = CheckFileLength(filePaths[i], jobDef);
					fi += progress;
					if(progress == string.Empty){
					          File.Copy(filePaths[i], Path.Combine(
                                        		destDir, Path.GetFileName(filePaths[i])), true);
                                    JobDocumentCount++;
					AppendToFile(logFile, "Added " + filePaths[i] +
						" /LS="+limitSpecified+
						"/JDC="+JobDocumentCount+
						"/JFL="+JobFilterLimit);
					}
                            }
                        }
                     }
                }
                }
                else
                {
                AppendToFile(logFile,"Skipping Folder with name = '" +sourceDir + "' because the folder does not contain ther mergeflag file.");
                }
                // Subfolders are scanned even when the parent folder failed the merge-flag check.
                if (includeSubDirs)
                {
                    string[] subDirs = Directory.GetDirectories(sourceDir);
                    if (subDirs != null && 0 < subDirs.Length)
                    {
                        string dirName = string.Empty;

                        for (int j = 0; j < subDirs.Length; j++)
                        {
                                if (CheckMergeFlag(logFile, subDirs[j], jobDef))
                                {
                                    // Builds the matching target folder: source "C:\in", subfolder
                                    // "C:\in\a" gives "\a", then "a" after trimming, then
                                    // destDir\a.
                                    dirName = subDirs[j].Substring(sourceDir.Length);
                                    dirName = dirName.TrimStart('\\', '/');

                                    dirName = Path.Combine(destDir, dirName);

                                    if (Directory.Exists(dirName))
                                    {
                                        Directory.Delete(dirName, true);
                                    }
                                    Directory.CreateDirectory(dirName);

                                    foreach (string wc in fileTypes)
                                    {
                                        string[] filePaths = Directory.GetFiles(subDirs[j], wc);
                                        if (filePaths != null && 0 < filePaths.Length)
                                        {
                                            for (int i = 0; i < filePaths.Length; i++)
                                            {
                                                if (limitSpecified && JobDocumentCount >= JobFilterLimit) return null;

						if (recentAccess(logFile, filePaths[i]) == true)
						{
							continue;
						}

                                                if (unprocessedPDFOnly)
                                                {
                                                    if (pdfIsUnprocessed(logFile, filePaths[i]))
                                                    {
					            progress = CheckFileLength(filePaths[i], jobDef);
					            fi += progress;
					            if(progress == string.Empty){
                                    		              File.Copy(filePaths[i], Path.Combine(
                                        		              dirName, Path.GetFileName(filePaths[i])), true);
                                              JobDocumentCount++;
					      AppendToFile(logFile, "Added " + filePaths[i] +
						" /LS="+limitSpecified+
						"/JDC="+JobDocumentCount+
						"/JFL="+JobFilterLimit);
					    }
                                                    }
                                                }
                                                else
                                                {
					            progress = CheckFileLength(filePaths[i], jobDef);
					            fi += progress;
					            if(progress == string.Empty){
						          File.Copy(filePaths[i], Path.Combine(
                                        			  dirName, Path.GetFileName(filePaths[i])), true);
                                    JobDocumentCount++;
					      AppendToFile(logFile, "Added " + filePaths[i] +
						" /LS="+limitSpecified+
						"/JDC="+JobDocumentCount+
						"/JFL="+JobFilterLimit);
					            }
                                                }
                                            }
                                        }
                                    }
                                }
                            
                                else
                                {
                            // Nothing is copied from this subfolder, but its own subfolders below
                            // are still visited.
                            AppendToFile(logFile,"Skipping Folder with name = " + subDirs[j] + ". Because the flag is not set to ready.");
                                }


                            // this section allows recursive folder processing
                            string[] subSubDirs = Directory.GetDirectories(subDirs[j]);
                            // Grandchild folders are handled by recursion only when there are
                            // fewer than 248 of them; each one gets its own IncludeFiles call that
                            // shares JobDocumentCount.
                            if (subSubDirs != null && 0 < subSubDirs.Length && subSubDirs.Length < 248)
                            {
                                string dirSubName = string.Empty;
                                for (int i2 = 0; i2 < subSubDirs.Length; i2++)
                                {
                                    try
                                    {
                                        // Mirrors the path one level down: destDir "D:\out", child
                                        // "C:\in\a", grandchild "C:\in\a\b" gives "D:\out\a\b".
                                        dirSubName = subSubDirs[i2].Substring(subDirs[j].Length);
                                        dirSubName = dirSubName.TrimStart('\\', '/');

                                        dirSubName = Path.Combine(Path.Combine(destDir, subDirs[j].Substring(sourceDir.Length).TrimStart('\\', '/')), dirSubName);

                                        // This target folder is cleared before the recursive call,
                                        // even if the grandchild then fails its own merge-flag
                                        // check.
                                        if (Directory.Exists(dirSubName))
                                        {
                                            Directory.Delete(dirSubName, true);
                                        }
                                        Directory.CreateDirectory(dirSubName);

                                        // Checked before each recursive call so no further folders
                                        // are created once the limit is reached.
                                        if (limitSpecified && JobDocumentCount >= JobFilterLimit) return null;
                                        AppendToFile(logFile, "Calling " + subSubDirs[i2] +
                                            " /LS=" + limitSpecified +
                                            "/JDC=" + JobDocumentCount +
                                            "/JFL=" + JobFilterLimit);
                                        // The recursive call clears the same target again if it
                                        // passes the flag check, and it handles its own subfolders
                                        // in the same way.
                                        IncludeFiles(logFile, JobFilterLimit, filterType, subSubDirs[i2], dirSubName,
                                            includeSubDirs, unprocessedPDFOnly, jobDef);
                                    }
                                    catch (Exception ee)
                                    {
                                    }
                                }


                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged with their stack trace, and the message is placed in front of
                // the report text gathered so far.
                AppendToFile(logFile, "Error: " + e.Message + ":" + e.StackTrace);
                return e.Message + fi;
            }
        return fi;
        }

        /// <summary>
        /// Decides whether a folder may be processed. Only the first job step whose operation
        /// contains "merge" (in any case) is examined, and the method returns there. It returns
        /// false only when the configured flag ends with "adx.merge", UseWorkFolder is exactly
        /// "True", and the folder has no file whose bare name equals the flag (compared
        /// case-insensitively). Every other path returns true, including when there is no merge
        /// step or the flag setting is empty.
        /// </summary>
        private bool CheckMergeFlag(string logFile, string dir, JobDefinition jobDef) {
             
            JobStep[] jobSteps = jobDef.AllJobSteps;
            string op = string.Empty;
            string mergeFlag = string.Empty;
            foreach (JobStep step in jobSteps)
            {
            op = step.StepDetails[global::Welsavex.Autobahn.Common.JobStepDetails.TagOperation];
            if (op.ToLower().Contains("merge"))
            {
                mergeFlag = ConfigSetting.GetMergeFlag();
                if (!string.IsNullOrEmpty(mergeFlag))
                {
                    if (mergeFlag.ToLower().EndsWith("adx.merge"))
                    {
                        if (jobDef.UseWorkFolder == "True")
                        {
                            DirectoryInfo d = new DirectoryInfo(dir);
                            foreach (FileInfo f in d.GetFiles())
                            {
                                if (f.Name.ToLower() == mergeFlag.ToLower())
                                {
                                    return true;
                                }
                            }
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // An unsuitable flag value only produces a log line, and the folder is
                        // still processed.
                        AppendToFile(logFile, "Merge flag value does not end with 'adx.merge'. See section 13 in Reference Guide for more information. Merge Flag Feature will not be used.");
                    return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            }
            return true;
        }
        /// <summary>
        /// Copies every file from the source and then deletes the copies that match any pattern;
        /// the source files are never deleted. Only the top folder and its immediate subfolders are
        /// handled, with no recursion. Any exception abandons the rest of the work and writes only
        /// a console message, not a log entry.
        /// </summary>
        private void ExcludeFiles(string logFile, string filterType, string sourceDir, string destDir,
                                  bool includeSubDirs)
        {
            try
            {

                if (Directory.Exists(destDir))
                {
                    Directory.Delete(destDir, true);
                }
                Directory.CreateDirectory(destDir);

                string[] fileTypes = filterType.Split(' ');

                // No pattern is given here, so every file is copied before the filtering step.
                string[] filePaths = Directory.GetFiles(sourceDir);
                if (filePaths != null && 0 < filePaths.Length)
                {

                    for (int i = 0; i < filePaths.Length; i++)
                    {
                        File.Copy(filePaths[i], Path.Combine(
                                destDir, Path.GetFileName(filePaths[i])), true);
                    }
                }

                foreach (string wc in fileTypes)
                {
                    // The patterns are matched against the destination copies, not the source.
                    filePaths = Directory.GetFiles(destDir, wc);

                    if (filePaths != null && 0 < filePaths.Length)
                    {
                        for (int i = 0; i < filePaths.Length; i++)
                        {
                            File.Delete(filePaths[i]);
                        }
                    }
                }
                if (includeSubDirs)
                {
                    string[] subDirs = Directory.GetDirectories(sourceDir);
                    if (subDirs != null && 0 < subDirs.Length)
                    {
                        string dirName = string.Empty;

                        for (int j = 0; j < subDirs.Length; j++)
                        {
                            dirName = subDirs[j].Substring(sourceDir.Length);
                            dirName = dirName.TrimStart('\\', '/');
                            dirName = Path.Combine(destDir, dirName);

                            if (Directory.Exists(dirName))
                            {
                                Directory.Delete(dirName, true);
                            }
                            Directory.CreateDirectory(dirName);

                            string[] subFilePaths = Directory.GetFiles(subDirs[j]);
                            for (int i = 0; i < subFilePaths.Length; i++)
                            {
                                File.Copy(subFilePaths[i], Path.Combine(
                                        dirName, Path.GetFileName(subFilePaths[i])), true);
                            }




                            foreach (string wc in fileTypes)
                            {
                                filePaths = Directory.GetFiles(dirName, wc);

                                if (filePaths != null && 0 < filePaths.Length)
                                {
                                    for (int i = 0; i < filePaths.Length; i++)
                                    {
                                        File.Delete(filePaths[i]);
                                    }
                                }
                            }


                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine("Please Input The Right Filter Expression");
            }
        }


        /// <summary>
        /// Returns a snapshot of every too-long path that CheckFileLength has recorded on this
        /// instance so far.
        /// </summary>
        public string[] LongFiles()
        {
		return longPathFiles.ToArray();
        }



        /// <summary>
        /// Checks in two stages whether copying sourceFile could produce a path that is too long.
        /// First, each job folder length, plus the allowance added below, must not be over 247, or
        /// the list of offending folders is returned without logging and without changing Count.
        /// Second, the longest adjusted folder length is added to the source path length and to
        /// each expanded output-name template; a sum over 259 is recorded. Returns an empty string
        /// when everything fits, otherwise the report text, which IncludeFiles uses to skip the
        /// copy.
        /// </summary>
        public string CheckFileLength(string sourceFile, JobDefinition jobDef)
        {
            string MaxWinMsg = "The following path lengths have exceeded the maximum path length of 248 set by windows\r\n";
            string PathTooLongMsg = " because the concatenation of the following file(s) and one of the folders below should not exceed 260 characters. See details below: \r\n";

            string finalMsg = null;

            int maximum = 0;

            string csPathLenght = "";
            string fileNameErrorFile = "";
            string targetFileName = "";
            bool flag = false;

            int Source = jobDef.JobSource.Length;
            int Target = jobDef.JobTarget.Length;
            int Archive = jobDef.JobArchive.Length;
            // Work, Error and Temp folders get fixed extra lengths of 6, 7 and 5 characters on top
            // of their configured path lengths.
            int Work = jobDef.JobWork.Length + 6;
            int Error = jobDef.JobErrors.Length + 7;
            int Temp = jobDef.JobTemp.Length + 5;

            
            // Table of folder lengths that is included only in the first long-path report, while
            // Count is 0.
            csPathLenght = "\r\nSource Folder : " + jobDef.JobSource + " \tLength : " + Source + "\r\n" +
                    "Target Folder : " + jobDef.JobTarget + "\t Length : " + Target + "\r\n" +
                    "Archive Folder : " + jobDef.JobArchive + "\t Length : " + Archive + "\r\n" +
                    "Work Folder : " + jobDef.JobWork + "\t Length : " + Work + "\r\n" +
                    "Error Folder : " + jobDef.JobErrors + "\t Length : " + Error + "\r\n" +
                    "Temp Folder : " + jobDef.JobTemp + "\t Length : " + Temp + "\r\n";

            if (Work > 247)
            {
                MaxWinMsg = MaxWinMsg + "Work: " + jobDef.JobWork + "\r\n";
                flag = true;
            }
            if (Source > 247)
            {
                MaxWinMsg = MaxWinMsg + "Source: " + jobDef.JobSource + "\r\n";
                flag = true;
            }
            if (Target > 247)
            {
                MaxWinMsg = MaxWinMsg + "Target: " + jobDef.JobTarget + "\r\n";
                flag = true;
            }
            if (Archive > 247)
            {
                MaxWinMsg = MaxWinMsg + "Archive: " + jobDef.JobArchive + "\r\n";
                flag = true;
            }
            if (Error > 247)
            {
                MaxWinMsg = MaxWinMsg + "Error: " + jobDef.JobErrors + "\r\n";
                flag = true;
            }
            if (Temp > 247)
            {
                MaxWinMsg = MaxWinMsg + "Temp: " + jobDef.JobTemp + "\r\n";
                flag = true;
            }
            if (flag == true)
            {
                return MaxWinMsg;
            }

            List<long> First_Values = new List<long>();
            First_Values.Add(Temp);
            First_Values.Add(Work);
            First_Values.Add(Archive);
            First_Values.Add(Error);
            First_Values.Add(Source);
            First_Values.Add(Target);

            // Worst case is the longest adjusted folder; for example, a work folder of 114
            // characters becomes 120 and is the maximum if no other folder is longer.
            maximum = (int)First_Values.Max();
            // sourceFile is a full path from Directory.GetFiles, so its whole length counts: 120 +
            // 150 = 270, which is over 259, so the source is recorded and the templates are not
            // checked.
            if ((maximum + sourceFile.Length) > 259)
            {
                fileNameErrorFile += string.Format("\r\nFile: {0}\t Length : {1}\r\n", sourceFile, sourceFile.Length);
                longPathFiles.Add(sourceFile);
            }
            else
            {
                try{
                foreach (string JobOutputFileNameTemplate in jobDef.OutputFileNameList)
                {
                    // Placeholders are filled from the source: %FILENAME with the name without
                    // extension, %EXT with the extension including its dot, and %DIRNAME with the
                    // full source folder path.
                    targetFileName = JobOutputFileNameTemplate.Replace("%FILENAME", Path.GetFileNameWithoutExtension(sourceFile));
                    targetFileName = targetFileName.Replace("%EXT", Path.GetExtension(sourceFile));
                    targetFileName = targetFileName.Replace("%DIRNAME", Path.GetDirectoryName(sourceFile));
                    int uniqueSize = 0;
                    // The digit after %UNIQUE sets the width; only the placeholder is replaced
                    // with width-1 zeros, and the digit stays, so "inv_%UNIQUE4" becomes
                    // "inv_0004". A missing or non-digit character, 0, or a value over 6 gives a
                    // width of 6.
                    if (JobOutputFileNameTemplate.Contains("%UNIQUE"))
                    {
                        int uniquestartIndex = JobOutputFileNameTemplate.IndexOf("%UNIQUE");
                        try
                        {
                            char test = JobOutputFileNameTemplate[(uniquestartIndex + 7)];
                            uniqueSize = Int32.Parse(test.ToString());
                            if (uniqueSize > 6 || uniqueSize == 0)
                            {
                                uniqueSize = 6;
                            }
                        }
                        catch
                        {
                            uniqueSize = 6;
                        }
                        targetFileName = targetFileName.Replace("%UNIQUE", (new StringBuilder()).Insert(0, "0", (uniqueSize - 1)).ToString());

                    }
                    int pageSize = 0;
                    // %PAGE is sized the same way, so "%PAGE3" becomes "003".
                    if (JobOutputFileNameTemplate.Contains("%PAGE"))
                    {
                        int pagestartIndex = JobOutputFileNameTemplate.IndexOf("%PAGE");
                        try
                        {
                            char test = JobOutputFileNameTemplate[(pagestartIndex + 5)];
                            pageSize = Int32.Parse(test.ToString());
                            if (pageSize > 6 || pageSize == 0)
                            {
                                pageSize = 6;
                            }
                        }
                        catch
                        {
                            pageSize = 6;
                        }

                        targetFileName = targetFileName.Replace("%PAGE", (new StringBuilder()).Insert(0, "0", (pageSize - 1)).ToString());
                    }
                    if (JobOutputFileNameTemplate.Contains("%TIMESTAMP"))
                    {
                        DateTime DT = DateTime.Now;
                        // Fourteen date-time digits followed by the three millisecond digits; at
                        // 57 ms the suffix is "0", "5", "7", giving 17 characters.
                        string datestamp = String.Format(DT.ToString("yyyyMMddHHmmss") + "{0}{1}{2}", (DT.Millisecond / 100), (DT.Millisecond % 100) / 10, (DT.Millisecond % 100) % 10);
                        targetFileName = targetFileName.Replace("%TIMESTAMP", datestamp);
                    }
                    // %BOOKMARK cannot be expanded, so it stays as literal text in the measured
                    // name.
                    if (JobOutputFileNameTemplate.Contains("%BOOKMARK"))
                    {
                         AppendToFile(jobDef.JobLogFile, "Detected %BOOKMARK rename template. Cannot check file length.");
                    }

                    FileInfo TargetFile = new FileInfo(targetFileName);
                    // When the expanded name has no extension, the source extension is added so
                    // the measured length matches the real output name.
                    if (String.IsNullOrEmpty(TargetFile.Extension))
                        targetFileName += Path.GetExtension(sourceFile);
                    // Target name length plus the longest adjusted folder length must not be over
                    // 259, the same limit used for the source path.
                    int maxLength = Convert.ToInt16(targetFileName.Length) + maximum;
                    if (maxLength > 259)
                    {
                        fileNameErrorFile += string.Format("\r\nFile: {0}\t Length : {1}\r\n", targetFileName, targetFileName.Length);
                        longPathFiles.Add(targetFileName);
                    }
                }
                }catch(PathTooLongException pe)
                {
                fileNameErrorFile += string.Format("\r\nFile: {0}\t Length : {1}\r\n", targetFileName, targetFileName.Length);
                longPathFiles.Add(targetFileName);
                if(Count == 0)
                    finalMsg = PathTooLongMsg + csPathLenght + fileNameErrorFile;
                else
                    finalMsg = fileNameErrorFile;
                AppendToFile(jobDef.JobLogFile, finalMsg);
                Count++;
                return finalMsg;
                }catch(System.Exception ee)
                {
                    AppendToFile(jobDef.JobLogFile, "Error: " + ee.Message+":"+ee.StackTrace);
                    // Any other failure returns its message, which is never empty, so the caller
                    // does not copy the file.
                    return ee.Message;
                }
            }

            // Reports are logged and counted only in this stage; the first one includes the
            // explanation and the folder table, and later ones list only the file lines.
            if (fileNameErrorFile != string.Empty)
            {
                if(Count == 0)
                    finalMsg = PathTooLongMsg + csPathLenght + fileNameErrorFile;
                else
                    finalMsg = fileNameErrorFile;
                AppendToFile(jobDef.JobLogFile, finalMsg);
                Count++;
                return finalMsg;
            }
            return string.Empty;
        }
        /// <summary>
        /// Entry point that runs one filter pass. It resets the static limit flag and turns it on
        /// when JobFilterLimit is positive, and it stores the log path for CopyTargetDirectory.
        /// "include" and "includelimit" copy matches, "unprocessedpdf" and "unprocessedpdflimit"
        /// also require an unmarked PDF, and "exclude" copies the files that do not match. "text"
        /// or any other mode does nothing and returns an empty string.
        /// </summary>
        public string GetFilterFile(string logFile, int JobFilterLimit, string FilterFile, string filterType,
                                    string sourceDir, string destDir,
                                    bool includeSubDirs, JobDefinition jobDef)
        {
	    string result = string.Empty;
	    limitSpecified = false;
	    mlogFile = logFile;
	    if (JobFilterLimit > 0) limitSpecified = true;
            // The "limit" modes behave the same as the plain ones; only JobFilterLimit decides
            // whether a limit applies.
            if (filterType != string.Empty)
            {
                switch (FilterFile)
                {
                    case "include":
                    case "includelimit":
                        result = IncludeFiles(logFile, JobFilterLimit, filterType, sourceDir, destDir,
                                  includeSubDirs, false, jobDef);
                        break;
                    case "exclude":
                        ExcludeFiles(logFile, filterType, sourceDir, destDir, includeSubDirs);
                        break;
                    case "unprocessedpdf":
                    case "unprocessedpdflimit":
                        result = IncludeFiles(logFile, JobFilterLimit, filterType, sourceDir, destDir,
                                  includeSubDirs, true, jobDef);
                        break;
                    case "text":
                        break;
                }
            }
            else
            {
                // With no patterns every file matches "*.*", and only the exact mode
                // "unprocessedpdf" adds the PDF check, so "unprocessedpdflimit" copies every file
                // here.
                if (FilterFile == "unprocessedpdf")
                    result = IncludeFiles(logFile, JobFilterLimit, "*.*", sourceDir,
                                  destDir, includeSubDirs, true, jobDef);
                else
                    result = IncludeFiles(logFile, JobFilterLimit, "*.*", sourceDir,
                                  destDir, includeSubDirs, false, jobDef);
            }
            return result;
        }

        /// <summary>
        /// Copies a folder tree into destDir, overwriting existing files, and prints each file or
        /// folder to the console as it goes. For a subfolder that has its own subfolders, its files
        /// reach the same target both through the recursive call and through the loop below;
        /// overwrite is on, so the second copy replaces the first. Per-file copy failures are
        /// logged to mlogFile and skipped, while any other exception ends the method with only a
        /// stack trace in the log.
        /// </summary>
        public void CopyTargetDirectory(string sourceDir, string destDir, bool includeSubDirs)
        {

            if (!Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }
            try
            {
                string[] filePaths = Directory.GetFiles(sourceDir);
                if (filePaths != null && 0 < filePaths.Length)
                {
                    for (int i = 0; i < filePaths.Length; i++)
                    {
                        Console.WriteLine("[Job Execution State]");
                        Console.WriteLine("\t" + filePaths[i]);                        
                        File.Copy(filePaths[i], Path.Combine(
                                        destDir, Path.GetFileName(filePaths[i])), true);
                    }
                }

                if(includeSubDirs)
                {
                    string[] subDirs = Directory.GetDirectories(sourceDir);
                    if (subDirs != null && 0 < subDirs.Length)
                    {
                        string dirName = string.Empty;
                        for (int j = 0; j < subDirs.Length; j++)
                        {
                            String[] inner_directories = Directory.GetDirectories(subDirs[j]);
                            String[] directories_files = Directory.GetFiles(subDirs[j]);
                            FileInfo path;
                            if (inner_directories.Length > 0)
                            {
                                Console.WriteLine("[Job Execution State]");
                                Console.WriteLine("\t"+subDirs[j]);
                                dirName = subDirs[j].Substring(sourceDir.Length);
                                dirName = dirName.TrimStart('\\', '/');
                                dirName = Path.Combine(destDir, dirName);
                                Directory.CreateDirectory(dirName);
                                CopyTargetDirectory(subDirs[j], dirName, includeSubDirs);
                            }
                            if (directories_files.Length > 0)
                            {
                                for (int i = 0; i < directories_files.Length; i++)
                                {
                                    // The relative path is taken from sourceDir rather than the
                                    // subfolder, so it keeps the subfolder name: "C:\in\a\x.pdf"
                                    // becomes destDir\a\x.pdf.
                                    dirName = directories_files[i].Substring(sourceDir.Length);
                                    dirName = dirName.TrimStart('\\', '/');
                                    dirName = Path.Combine(destDir, dirName);
                                    path = new System.IO.FileInfo(dirName);
                                    // A subfolder without child folders was not created above, so
                                    // its target folder is created here before the copy.
                                    if (!path.Directory.Exists)
                                    {
                                    Directory.CreateDirectory(path.DirectoryName);
                                    }

                                    try{
                                    File.Copy(directories_files[i].ToString(), dirName, true);}
                                    catch(Exception e) 
                                    { 
                                        AppendToFile(mlogFile, "Error copying file:" + directories_files[i].ToString() +" to:" + dirName);
                                        AppendToFile(mlogFile, e.ToString());
                                    }
                                }

                            }
                            
                        }
                    }
                }
            }
            catch (Exception e)
            { 
                AppendToFile(mlogFile, e.StackTrace);
            }
        }


        /// <summary>
        /// Opens the file with iTextSharp's PdfReader and reads the document Info entry under the
        /// key given in the code; a non-empty value marks the PDF as already processed, and the
        /// method returns false. Any exception, such as a file that is not a readable PDF, leaves
        /// the result true, so such files still count as unprocessed.
        /// </summary>
        public static bool pdfIsUnprocessed(string logFile, string pdf)
        {
            bool unprocessed = true;
            string result = "";
            try
            {
                PdfReader p = new PdfReader(pdf);
                result = p.Info["TORSANIA"];
                if (!string.IsNullOrEmpty(result))
                    unprocessed = false;
                AppendToFile(logFile, "FILE:" + pdf + " AF:" + result + ":" + unprocessed);

                p.Close();
            }
            catch (Exception x)
            {
                AppendToFile(logFile, "Error Reading Metadata from :" + 
                                     pdf + " AF:" + result + ":" + unprocessed);
            }

            return unprocessed;
        }

        private static void doError(int e)
        {
            debugWrite("Error: " + e);
        }

        private static void doWarning(int e)
        {
            debugWrite("Warning Code : " + e);
        }

        private static void debugWrite(string s)
        {
        }
	/// <summary>
	/// Opens the log for appending (creating it if needed), writes one line and closes it again, so
	/// each log entry reopens the file.
	/// </summary>
	private static void AppendToFile(string f, string s){
	  StreamWriter sw = File.AppendText(f);
	  sw.WriteLine(s);
	  sw.Close();
	}

    }
}
