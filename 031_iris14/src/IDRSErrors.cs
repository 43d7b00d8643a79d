/*
 * Turns a numeric status code into a readable message. GetErrorMessage points Console.Out at an
 * in-memory writer, lets PrintErrorMessage write the matching line into it, puts the previous
 * writer back, then echoes the captured text to the real console and returns it trimmed.
 * PrintErrorMessage is one switch on exact code values, grouped into regions by subsystem, with a
 * default message for every value not listed. The only shared state it touches is the process-wide
 * Console output, which is swapped and restored around each lookup.
 */
using System;
using System.IO;

namespace iris14
{
    /// <summary>
    /// Has only static members and no fields, so nothing needs to be created or set up before a
    /// lookup.
    /// </summary>
    class IDRSErrors
    {
        /// <summary>
        /// Prints the message for the code and returns it. A case label may appear only once in
        /// the switch, so a new code has to be an unused number.
        /// </summary>
        public static string GetErrorMessage(int errorCode)
        {
            // Keeps the writer that is active on entry so it can be put back afterwards; whatever
            // Console.Out was at call time is restored, not necessarily the standard output.
            TextWriter console = Console.Out;
            StringWriter message = new StringWriter();
            // Console.SetOut is process-wide, so anything else written through Console while
            // PrintErrorMessage runs also lands in this buffer and becomes part of the returned
            // text.
            Console.SetOut(message);
            // The finally puts the saved writer back even when PrintErrorMessage throws; without
            // it, Console output for the rest of the process would keep going into a buffer nobody
            // reads.
            try { PrintErrorMessage(errorCode); }
            finally { Console.SetOut(console); }
            // Writes the captured text, trailing newline included, to the restored writer, so each
            // lookup is shown once on the console as well as returned. Passing the StringWriter
            // itself works because Console.Write(object) writes its ToString(), which is the
            // buffer contents.
            Console.Write(message);
            // Trim strips the trailing spaces that some messages carry and the newline added by
            // WriteLine; for code 0 the buffer holds "Success. " plus a newline, and the returned
            // string is "Success.".
            return message.ToString().Trim();
        }

        /// <summary>
        /// Writes exactly one line to Console.Out per call, because every case ends in break and
        /// the default covers all other values, so the captured buffer is never empty.
        /// </summary>
        private static void PrintErrorMessage(int errorCode)
        {
            // Matching is on exact int values only, with no ranges; the regions below are not in
            // numeric order, and their order has no effect on which case is chosen.
            switch (errorCode)
            {



                #region Generic errors
                // Code 0 takes the same path as a failure code, so a lookup for it still prints
                // and returns a message rather than an empty string.
                case 0:
                    Console.WriteLine("Success. ");
                    break;

                case 1:
                    Console.WriteLine("The function failed.");
                    break;

                case 2:
                    Console.WriteLine("Could not allocate memory required.");
                    break;

                case 3:
                    Console.WriteLine("This method isn't available yet. ");
                    break;

                case 4:
                    Console.WriteLine("A dll is missing. ");
                    break;

                case 5:
                    Console.WriteLine("This method isn't available yet on linux ");
                    break;

                case 6:
                    Console.WriteLine("This method isn't available yet on mactel ");
                    break;

                case 7:
                    Console.WriteLine("This method isn't available yet on win32 ");
                    break;

                case 8:
                    Console.WriteLine("This method isn't available on the current version of the OS.");
                    break;

                case 9:
                    Console.WriteLine("The buffer used is too small. ");
                    break;

                case 10:
                    Console.WriteLine("No imaging module has been set up.");
                    break;
                #endregion

                #region Licensing errors
                // Covers 1201 to 1215 with gaps: 1212 and 1213 have no case and so produce the
                // default text.
                case 1201:
                    Console.WriteLine("DRS already initialized ");
                    break;

                case 1202:
                    Console.WriteLine("DRS is not ready ");
                    break;

                case 1203:
                    Console.WriteLine("Invalid DRS software key. ");
                    break;

                case 1204:
                    Console.WriteLine("Unable to load a recognition environment. ");
                    break;

                case 1205:
                    Console.WriteLine("Unable to load a decision environment. ");
                    break;

                case 1206:
                    Console.WriteLine("DRS failure ");
                    break;

                case 1207:
                    Console.WriteLine("The Asian OCR add-on is not ready. ");
                    break;

                case 1208:
                    Console.WriteLine("The Hebrew OCR add-on is not ready. ");
                    break;

                case 1209:
                    Console.WriteLine("The ICR module is not ready. ");
                    break;

                case 1210:
                    Console.WriteLine("The banking fonts recognition add-on is not ready.");
                    break;

                case 1211:
                    Console.WriteLine("The arabic fonts recognition add-on is not ready. ");
                    break;

                case 1214:
                    Console.WriteLine("Unable to load an Asian recognition environment because another Asian recognition environment is already loaded.");
                    break;

                case 1215:
                    Console.WriteLine("Unable to load an Arabic recognition environment because another Arabic recognition environment is already loaded.");
                    break;
                #endregion

                #region Image File Errors
                // Five contiguous codes, 1001 to 1005; any other 10xx value falls to the default.
                case 1001:
                    Console.WriteLine("Unable to seek in the file. ");
                    break;

                case 1002:
                    Console.WriteLine("Unable to load the specified file. Please check its path.");
                    break;

                case 1003:
                    Console.WriteLine("Invalid file format.");
                    break;

                case 1004:
                    Console.WriteLine("Read operation failed.");
                    break;

                case 1005:
                    Console.WriteLine("Write operation failed. ");
                    break;

                #endregion

                #region Barcode Errors
                // Barcode codes run from 1301 to 1307 without gaps.
                case 1301:
                    Console.WriteLine("BCode already initialized ");
                    break;

                case 1302:
                    Console.WriteLine("BCode is not ready ");
                    break;

                case 1303:
                    Console.WriteLine("Invalid barcode software key. ");
                    break;

                case 1304:
                    Console.WriteLine("BCode PDF 417 is not ready ");
                    break;

                case 1305:
                    Console.WriteLine("BCode QR code is not ready ");
                    break;
                    
                case 1306:
                    Console.WriteLine("BCode failure.");
                    break;

                case 1307:
                    Console.WriteLine("BCode DataMatrix is not ready ");
                    break;
                #endregion

                #region Miscellaneous Errors

                // Covers 1401 to 1407 and also 1999 and 2000, which sit outside the 14xx band but
                // are kept in this region.
                case 1401:
                    Console.WriteLine("Pre-process already initialized.");
                    break;

                case 1402:
                    Console.WriteLine("Pre-process is not ready.");
                    break;

                case 1403:
                    Console.WriteLine("Invalid pre-process software key.");
                    break;

                case 1404:
                    Console.WriteLine("Advanced preprocessing module is not ready.");
                    break;

                case 1405:
                    Console.WriteLine("Invalid advanced pre-process software key.");
                    break;

                case 1406:
                    Console.WriteLine("Prepro failure.");
                    break;

                case 1407:
                    Console.WriteLine("Prepro despeckle failure.");
                    break;

                // The text for 1999, and for 2000 below, names a bound of the numbering rather
                // than a particular failure.
                case 1999:
                    Console.WriteLine("Maximum error number (J2KMaxError).");
                    break;

                case 2000:
                    Console.WriteLine("Minimum error number.");
                    break;





                #endregion

                #region Fingerprint errors
                // Sits above the 5000 to 5003 region, which is fine because case order in the
                // source does not matter; these cases cover 5101 to 5104.
                case 5101:
                    Console.WriteLine("Fingerprint module already initialized.");
                    break;
                
                case 5102:
                    Console.WriteLine("Fingerprint module is not ready.");
                    break;
                
                case 5103:
                    Console.WriteLine("Fingerprint module error.");
                    break;
                
                case 5104:
                    Console.WriteLine("Invalid Fingerprint module software key.");
                    break;
                #endregion

                #region Snowbound Errors
                // As with 1999, the text for 5000 names a bound rather than a failure.
                case 5000:
                    Console.WriteLine("Maximum error number.");
                    break;

                case 5001:
                    Console.WriteLine("Snowbound module already initialized. ");
                    break;

                case 5002:
                    Console.WriteLine("Snowbound module is not ready. ");
                    break;

                case 5003:
                    Console.WriteLine("Snowbound error. ");
                    break;
                #endregion

                #region Sentinel Licensing Errors
                // Labels in this region are out of numeric order (6301, 6401, 6318, and so on);
                // any 6xxx code not listed here or in the later licensing regions falls to the
                // default.
                case 6301:
                    Console.WriteLine("The client handle refers to an invalid licensing system context.");
                    break;

                case 6401:
                    Console.WriteLine("An unknown idrs sentinel error occured.");
                    break;

                case 6318:
                    Console.WriteLine("The feature cannot run as the total number of hours allowed in the grace period have been consumed.");
                    break;

                case 6403:
                    Console.WriteLine("The license is not correct.");
                    break;

                case 6404:
                    Console.WriteLine("The license server name is too long.");
                    break;

                // The text for 6906 names the top of this code family, and 6001 further down names
                // the bottom; neither describes a specific failure.
                case 6906:
                    Console.WriteLine("Sentinel errors max value.");
                    break;

                case 6402:
                    Console.WriteLine("The license volume limit is reached. ");
                    break;

                case 6405:
                    Console.WriteLine("The volume license has nearly reached its limit.");
                    break;
                #endregion

                #region Formatting Engine Errors
                // Formatting codes 1501 to 1507, contiguous.
                case 1501:
                    Console.WriteLine("Formatting module already initialized.");
                    break;

                case 1502:
                    Console.WriteLine("Formatting module is not ready.");
                    break;

                case 1503:
                    Console.WriteLine("Format error.");
                    break;

                case 1504:
                    Console.WriteLine("Invalid formatting module software key.");
                    break;

                case 1505:
                    Console.WriteLine("Specified certificate not found.");
                    break;

                case 1506:
                    Console.WriteLine("Advanced formatting module is not ready.");
                    break;

                case 1507:
                    Console.WriteLine("Invalid advanced formatting software key.");
                    break;



                #endregion

                #region Image File Errors Part 2
                // A second image-file block, 1601 to 1606, separate from the 1001 to 1005 file I/O
                // codes above.
                case 1601:
                    Console.WriteLine("Image file module is already initialized.");
                    break;

                case 1602:
                    Console.WriteLine("Image file module is not ready. ");
                    break;

                case 1603:
                    Console.WriteLine("Image file error.");
                    break;

                case 1604:
                    Console.WriteLine("Invalid Image file module software key.");
                    break;

                case 1605:
                    Console.WriteLine("Image file error while compressing a line.");
                    break;

                case 1606:
                    Console.WriteLine("Image file jpeg extension not ready.");
                    break;
                #endregion

                #region Leadtools Errors Part 2
                // Codes 1701 to 1703.
                case 1701:
                    Console.WriteLine("Leadtools module is ready.");
                    break;

                case 1702:
                    Console.WriteLine("Leadtools module is not ready. ");
                    break;

                case 1703:
                    Console.WriteLine("Leadtools error.");
                    break;
                #endregion

                #region Miscellaneous Args Errors Pt. 2
                // Only 1800 is handled in this region, and it has the same text as 2000, so these
                // two codes produce an identical message.
                case 1800:
                    Console.WriteLine("Minimum error number.");
                    break;
                #endregion

                #region Further Miscellaneous Args Errors

                // Argument and call-validity codes 1101 to 1104.
                case 1101:
                    Console.WriteLine("Invalid arguments for the method.");
                    break;

                case 1102:
                    Console.WriteLine("Invalid call to this method.");
                    break;
                       
                case 1103:
                    Console.WriteLine("The index is not valid.");
                    break;

                case 1104:
                    Console.WriteLine("The resolution is not valid.");
                    break;
                #endregion

                #region Sentinel Errors

                case 6001:
                    Console.WriteLine("Sentinel errors min value.");
                    break;

                #endregion

                #region Custom Sentinel Errors

                // These codes are scattered between 6003 and 6218; values between them that have
                // no case here get the default message.
                case 6218:
                    Console.WriteLine("License data do not exist already. ");
                    break;

                case 6005:
                    Console.WriteLine("Cannot talk to the license server on the specified host. The license server is not running. ");
                    break;
                    
                case 6217:
                    Console.WriteLine("License data changed during computation.");
                    break;

                case 6131:
                    Console.WriteLine("Client library not in initialized state.");
                    break;

                case 6018:
                    Console.WriteLine("No license code is available for the specified feature on this host.");
                    break;

                case 6141:
                    Console.WriteLine("Specified feature/license has active client(s).");
                    break;

                case 6150:
                    Console.WriteLine("The specified lock code is invalid.");
                    break;

                case 6092:
                    Console.WriteLine("The given license code is invalid. Hence, it could not be added to this license server.");
                    break;

                case 6093:
                    Console.WriteLine("The given license code is already added to the specified license server.");
                    break;

                case 6051:
                    Console.WriteLine("The specified host name is either not valid or cannot be resolved.");
                    break;

                case 6003:
                    Console.WriteLine("Failed to resolve the specified server host.");
                    break;

                case 6026:
                    Console.WriteLine("Request denied due to clock tamper detection.");
                    break;

                case 6039:
                    Console.WriteLine("Returned all the tokens for this feature. ");
                    break;

                case 6019:
                    Console.WriteLine("The given license code could not be added to the specified license server.");
                    break;

                case 6037:
                    Console.WriteLine("The duration of the specified trial license is exhausted.");
                    break;
                #endregion

                // Any unlisted value, negative numbers included, gets this generic text, so by the
                // message alone an unknown code cannot be told apart from a real processing
                // failure.
                default:
                    Console.WriteLine("Error in OCR processing");
                    break;
            }
        }
    }
}
